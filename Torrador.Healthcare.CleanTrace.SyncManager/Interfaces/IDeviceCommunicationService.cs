/*
 * Groups the asynchronous device operations: registering the device, gathering result summaries
 * and per-plan results, sending sample plans, reading device details, deleting results, and
 * fetching the level-one plant.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Model;

using Torrador.Healthcare.Spark.Model;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading.Tasks;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface IDeviceCommunicationService
    {
        /// <summary>
        /// For this call and GetDeviceDetail, the caller supplies the command string, the index and
        /// the SerialPort, so both act on a port the caller opens and owns.
        /// </summary>
        Task DeleteResultService(string strCommand, int index, SerialPort SP);

        Task CollectSamplePlanResult(List<SamplePlan> samplePlans);

        Task<MessageDetail> RegisterDeviceService();

        Task<List<SamplePlan>> GetSamplePlanResultSummary();

        Task SendSamplePlan();

        Task<List<string>> GetDeviceDetail(string strCommand, int index, SerialPort SP);

        Task<string> GetLevelOnePlant();
    }
}
