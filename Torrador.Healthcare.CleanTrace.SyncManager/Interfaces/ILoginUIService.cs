/*
 * Runs authentication asynchronously and returns the outcome as a MessageDetail.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    using Torrador.Healthcare.Spark.Model;
    using System.Threading.Tasks;

    public interface ILoginUIService
    {
        Task<MessageDetail> AuthenticationService();
    }
}
