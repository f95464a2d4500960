/*
 * Defines the web-side work: connecting, authenticating, updating device sync details and fetching
 * application data, with session state held in the settable sessionType.
 */
using Torrador.Healthcare.Spark.Model;
using System.Threading.Tasks;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface IWebConnectionService
    {
        ISessionType sessionType { get; set; }
        Task<MessageDetail> EstablishWebConnection();

        Task<MessageDetail> AuthenticationService();

        /// <summary>
        /// This is the only synchronous method here; it returns its MessageDetail directly.
        /// </summary>
        MessageDetail UpdateDeviceSyncDetailsService();

        Task<ApplicationData> GetApplicationDataService();
    }
}
