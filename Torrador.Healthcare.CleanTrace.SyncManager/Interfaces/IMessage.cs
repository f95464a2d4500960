/*
 * Defines the sync protocol with a device as one method per step. The steps cover baud rate,
 * version, validation, sync mode, result summary, sample plan results, application and master
 * data, test point images, the sync detail update and disconnect. Most step methods return a bool.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Model.Json;
using System.Collections.Generic;
using System.IO.Ports;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface IMessage
    {
        /// <summary>
        /// GetVersion and DeleteSP take a command, an index and a SerialPort from the caller,
        /// unlike the parameterless step methods.
        /// </summary>
        List<string> GetVersion(string strCommand, int index, SerialPort SP);

        List<SamplePlan> CollectResultSummary();

        SamplePlan CollectSPResult(SamplePlan sp);

        ResultSummaryMessage resultSummaryInfo();

        bool SendBaudrateMessage();

        bool GetVersionMessage();

        /// <summary>
        /// This method, CheckSyncMode and CheckTestPointImageDataRequire return a short rather than
        /// a bool, so the caller must interpret the returned code.
        /// </summary>
        short GetVersionResponse();

        bool ValidateDevice();

        short CheckSyncMode();

        bool RetrieveResultSummaryRequest();

        bool SynchronizeSamplePlanResult(int samplePlanId);
        bool SyncApplicationData();

        bool SyncMasterData();

        short CheckTestPointImageDataRequire();

        bool SendTestPointImageData();

        bool UpdateDeviceSyncDetail(SyncMode communicationMode);

        bool OnDeviceDisconnect();
        void DeleteSP(string strCommand, int index, SerialPort SP);
    }
}
