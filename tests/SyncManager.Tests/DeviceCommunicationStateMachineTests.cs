namespace SyncManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
    using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model.Json;
    using Torrador.Healthcare.Spark.Common;
    using Xunit;

    /// <summary>
    /// The Spark sync sequence as the USB listener starts it: a state machine in USB mode fired with
    /// CheckVersion, each step answered by a device message stand-in that records the call.
    /// </summary>
    public class DeviceCommunicationStateMachineTests
    {
        /// <summary>
        /// SyncType 1 takes the automatic path, so the whole sequence runs without any user step.
        /// </summary>
        [Fact]
        public void AutomaticSyncRunsEveryStepFromVersionToDisconnect()
        {
            // ImagesWanted 1 makes the image check answer 1 once and then 0, so one image is sent
            // between two checks.
            var device = new RecordingMessage { SyncType = 1, ImagesWanted = 1 };
            var machine = NewUsbMachine(device);

            // The sequence ends by firing ExitStateMachine in DisConnected, which permits nothing:
            // the exception is what ends the listener's connection.
            Assert.IsType<InvalidOperationException>(Record.Exception(() => machine.Fire(Triggers.CheckVersion)));

            // The automatic path uploads plan 0 because no plan is chosen. The image check and
            // send repeat until the check answers 0.
            Assert.Equal(
                new[] { "GetVersionMessage", "GetVersionResponse", "ValidateDevice", "CheckSyncMode", "RetrieveResultSummaryRequest", "SynchronizeSamplePlanResult(0)", "SyncApplicationData", "SyncMasterData", "CheckTestPointImageDataRequire", "SendTestPointImageData", "CheckTestPointImageDataRequire", "UpdateDeviceSyncDetail(Usb)", "OnDeviceDisconnect" },
                device.Calls);
            Assert.Equal(States.DisConnected, machine.State);
        }

        [Fact]
        public void ManualSyncWaitsForTheUserAndUploadsTheChosenPlan()
        {
            // SyncType 0 takes the manual path. It stops in Connected after CheckSyncMode and
            // waits for the user's steps to be fired.
            var device = new RecordingMessage { SyncType = 0 };
            var machine = NewUsbMachine(device);

            machine.Fire(Triggers.CheckVersion);
            Assert.Equal(States.Connected, machine.State);

            // The connection view's steps: result summary, then the plan the user uploads.
            machine.Fire(Triggers.GetResultSummary);
            // Set this before firing: the plan id is read when SyncSamplePlanResult runs, as the
            // recorded 7 shows.
            machine.ManualSamplePlanSyncId = 7;
            machine.Fire(Triggers.SyncSamplePlanResult);

            Assert.Equal(States.Connected, machine.State);
            Assert.Equal(
                new[] { "GetVersionMessage", "GetVersionResponse", "ValidateDevice", "CheckSyncMode", "RetrieveResultSummaryRequest", "SynchronizeSamplePlanResult(7)" },
                device.Calls);
        }

        private static DeviceCommunicationStateMachine NewUsbMachine(IMessage device)
        {
            // As USBCommunicationService.Listener sets it up.
            var machine = new DeviceCommunicationStateMachine(GetVersionAction: () => { });
            machine.CommunicationMessage = device;
            // This mode is passed on to UpdateDeviceSyncDetail, which the automatic test expects
            // to see as Usb.
            machine.CommunicationMode = SyncMode.Usb;
            return machine;
        }

        /// <summary>
        /// A device that answers every step with success and records the calls.
        /// </summary>
        private sealed class RecordingMessage : IMessage
        {
            public List<string> Calls { get; } = new List<string>();

            public short SyncType { get; set; }

            public int ImagesWanted { get; set; }

            public bool GetVersionMessage() => this.Record(true);

            public short GetVersionResponse() => this.Record((short)1);

            public bool ValidateDevice() => this.Record(true);

            public short CheckSyncMode() => this.Record(this.SyncType);

            public bool RetrieveResultSummaryRequest() => this.Record(true);

            public bool SynchronizeSamplePlanResult(int samplePlanId) => this.Record(true, "SynchronizeSamplePlanResult(" + samplePlanId + ")");

            public bool SyncApplicationData() => this.Record(true);

            public bool SyncMasterData() => this.Record(true);

            /// <summary>
            /// Post-decrement: with ImagesWanted 1, the first call sees 1 and answers 1. Every
            /// later call sees 0 or less and answers 0.
            /// </summary>
            public short CheckTestPointImageDataRequire() => this.Record((short)(this.ImagesWanted-- > 0 ? 1 : 0));

            public bool SendTestPointImageData() => this.Record(true);

            public bool UpdateDeviceSyncDetail(SyncMode communicationMode) => this.Record(true, communicationMode == SyncMode.Usb ? "UpdateDeviceSyncDetail(Usb)" : "UpdateDeviceSyncDetail(" + communicationMode + ")");

            public bool OnDeviceDisconnect() => this.Record(true);

            /// <summary>
            /// The sequence does not use these members, so they throw and any call to one of them
            /// fails the test.
            /// </summary>
            public bool SendBaudrateMessage() => throw new NotSupportedException();

            public List<string> GetVersion(string strCommand, int index, SerialPort SP) => throw new NotSupportedException();

            public List<SamplePlan> CollectResultSummary() => throw new NotSupportedException();

            public SamplePlan CollectSPResult(SamplePlan sp) => throw new NotSupportedException();

            public ResultSummaryMessage resultSummaryInfo() => throw new NotSupportedException();

            public void DeleteSP(string strCommand, int index, SerialPort SP) => throw new NotSupportedException();

            /// <summary>
            /// CallerMemberName records the member's own name. The call argument replaces it where
            /// the record must show an argument, as in SynchronizeSamplePlanResult(7).
            /// </summary>
            private T Record<T>(T answer, string call = null, [System.Runtime.CompilerServices.CallerMemberName] string member = null)
            {
                this.Calls.Add(call ?? member);
                return answer;
            }
        }
    }
}
