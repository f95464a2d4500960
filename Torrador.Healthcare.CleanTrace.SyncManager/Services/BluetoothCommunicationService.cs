/*
 * Runs a Bluetooth server that waits for devices to connect and hands each accepted connection to
 * a new DeviceCommunicationStateMachine, starting the exchange by firing CheckVersion. Start
 * creates the listener and a cancellation source and launches Listener on a background task. Stop
 * cancels that source, and Dispose stops the listener and releases the source. Each connection
 * replaces the shared fields DeviceCommunicationMachine, client, communicator and responseMessage,
 * and the public trigger and sample-plan methods then act on those fields. While the static
 * IsUSBConnected flag is set, no new connections are accepted and any client that arrives is
 * closed.
 */
using GalaSoft.MvvmLight;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    // This service is used to communicate with device [Spark] using bluetooth  podule
    public class BluetoothCommunicationService : ObservableObject, IDisposable, IBluetoothCommunicationService
    {
        private readonly Guid _serviceClassId;

        //Bluetooth Listener
        private BluetoothListener _listener;

        //Cancellation sources 
        private CancellationTokenSource _cancelSource;

        //Service started or not
        private bool _wasStarted;

        /// <summary>
        /// Null until the first client is accepted, so SetManualSamplePlanSyncId and
        /// TransitionCommunicationStateMachine do nothing before then.
        /// </summary>
        private DeviceCommunicationStateMachine DeviceCommunicationMachine;

        
        public ICommand CancelStateMachine { get; set; }
        #region single instance
        private static BluetoothCommunicationService bluetoothService;
        #endregion
        private DeviceCommunicator communicator;
        private BluetoothClient client;
        public IMessage responseMessage { get; set; }

        /// <summary>
        /// Sets samplePlanId for manual syncs
        /// </summary>
        public void SetManualSamplePlanSyncId(int samplePlanId)
        {
            // The id is stored on the current machine only; Listener does not copy it to the
            // machine created for a later connection.
            if (DeviceCommunicationMachine != null)
                DeviceCommunicationMachine.ManualSamplePlanSyncId = samplePlanId;
        }

        /// <summary>
        /// return single instance of Bluetooth Service
        /// </summary>
        public static BluetoothCommunicationService GetInstance()
        {
            // Returns whichever instance was constructed last, or null if none has been.
            return bluetoothService;
        }

        public BluetoothCommunicationService()
        {
            _serviceClassId = new Guid("0BBD41FE-3E1C-4A58-ACED-491C2B6801FE");
            // Resets this class's own static flag, which is separate from
            // USBCommunicationService.IsUSBConnected; the loop in Listener reads only this one.
            IsUSBConnected = false;
            bluetoothService = this;
        }

        public static bool IsUSBConnected { get; set; }



        /// <summary>
        //  Fire event on bluetooth service
        /// </summary>
        public void TransitionCommunicationStateMachine(Triggers triggerEvent)
        {
            // Goes through the static instance rather than this, so the trigger reaches the
            // machine of the last constructed service.
            if (bluetoothService != null && bluetoothService.DeviceCommunicationMachine != null)
                bluetoothService.DeviceCommunicationMachine.Fire(triggerEvent);
        }
        /// <summary>
        /// Dictate if service was started or not
        /// </summary>
        public bool WasStarted
        {
            get { return _wasStarted; }
            set { this.Set(() => WasStarted, ref _wasStarted, value); }
        }

        /// <summary>
        /// Start the service
        /// </summary>
        public void Start()
        {
            WasStarted = true;
            //Start Listener if it is already closed due to stop or any exception cact
            if (_cancelSource != null && _listener != null)
            {
                // Stops and clears the listener and source from an earlier Start; the earlier loop
                // exits if its blocked accept call throws.
                Dispose(true);
            }
            try
            {
                //instance of blutooth listener
                _listener = new BluetoothListener(_serviceClassId)
                {
                    ServiceName = "SparkService"
                };

                _listener.Start();
                // The source is assigned only after the listener has been created and started, so
                // a non-null _cancelSource implies a non-null _listener, which Dispose relies on.
                _cancelSource = new CancellationTokenSource();
                Task.Run(() => Listener(_cancelSource));
            }
            catch (Exception ex)
            {
                // On any failure to create or start the listener the flag is cleared and the
                // exception is otherwise discarded.
                WasStarted = false;
                string errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// stop service
        /// </summary>
        public void Stop()
        {
            WasStarted = false;
            if (_cancelSource != null)
                _cancelSource.Cancel();
        }
        //Stop the client connection
        public bool StopClient()
        {
            try
            {
                if (client != null)
                {
                    client.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Listener(CancellationTokenSource token)
        {
            try
            {
                BluetoothClient cli = null;
                while (true)
                {
                    // While USB is connected no connection is accepted; the loop checks the flag
                    // again every 30 seconds.
                    if (IsUSBConnected)
                        System.Threading.Thread.Sleep(30000);
                    else
                    {
                        try
                        { 
                        // Blocks until a device connects; if accepting throws, the loop and its
                        // task end.
                        cli = _listener.AcceptBluetoothClient();
                        }
                        catch
                        { break; }
                        
                        if (token.IsCancellationRequested)
                            break;
                        try
                        {
                            // Checked again because the flag may have changed while the accept
                            // call was blocked.
                            if (IsUSBConnected)
                                cli.Close();
                            else
                            {                    
                                // A fresh machine is built for each connection; its version
                                // callback fires CheckVersion on whatever machine the field holds
                                // at that time.
                                DeviceCommunicationMachine = new DeviceCommunicationStateMachine(GetVersionAction: () => Connected());
                                client = cli;
                                DeviceSession.GetInstance().syncMode = SyncMode.Bluetooth;
                                DeviceSession.GetInstance().VersionInformation.PlatformModelNo = "Spark";

                                // The communicator wraps the client's network stream, and the same
                                // JsonMessage becomes both the machine's message and
                                // responseMessage.
                                communicator = new DeviceCommunicator(client.GetStream());
                                IMessage tempMessage = new JsonMessage(communicator, SyncMode.Bluetooth);
                                DeviceCommunicationMachine.CommunicationMessage = tempMessage;
                                DeviceCommunicationMachine.CommunicationMode = SyncMode.Bluetooth;
                                responseMessage = tempMessage;

                                DeviceCommunicationMachine.Fire(Triggers.CheckVersion);
                            }
                        }
                        catch (Exception)
                        {
                            // A setup failure closes the client field and ignores errors from
                            // closing; the loop then waits for the next device.
                            try
                            {
                                client.Close();
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex) {
                string errorMessage = ex.Message;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose communication resources
        /// </summary>
        /// <param name="disposing">To dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit dispose with a started source releases anything; a second call does
            // nothing because both fields are nulled.
            if (disposing && _cancelSource != null)
            {
                _listener.Stop();
                _listener = null;

                _cancelSource.Dispose();
                _cancelSource = null;
            }
        }

        /// <summary>
        /// Callback given to each state machine as GetVersionAction.
        /// </summary>
        private void Connected()
        {
            DeviceCommunicationMachine.Fire(Triggers.CheckVersion);
        }
    }
}
