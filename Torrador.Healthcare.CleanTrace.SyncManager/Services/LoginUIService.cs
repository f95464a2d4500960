/*
 * Runs the web-service authentication for the user session on the thread pool, so callers can
 * await it without blocking their own thread.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.Spark.Model;
using System.Threading.Tasks;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    /// <summary>
    /// The login service.
    /// </summary>
    public sealed class LoginUIService : ILoginUIService
    {
        /// <summary>
        /// the init the WebServiceClass
        /// </summary>
        private WebServiceClass wsc = new WebServiceClass(UserSession.GetInstance());

        /// <summary>
        /// Call webservice authentication
        /// </summary>
        /// <returns>MessageDetail</returns>
        public async Task<MessageDetail> AuthenticationService()
        {
           // The WebServiceClass is built once per service instance from the UserSession singleton
           // and is reused by every call. Authentication(false) runs synchronously inside
           // Task.Run.
           return await Task.Run(() =>
           {
               return wsc.Authentication(false);
           });
        }
    }
}
