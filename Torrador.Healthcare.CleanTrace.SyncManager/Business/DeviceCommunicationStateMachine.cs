namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using System.Windows.Threading;
    using GalaSoft.MvvmLight.Command;
    using Torrador.Healthcare.CleanTrace.SyncManager.Data;
    using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
    using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
    using Torrador.Healthcare.CleanTrace.SyncManager.Services;
    using Stateless;
    using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

    /// <summary>
    /// Defines methods,properties and events used in state Machine for synchronize with device
    /// </summary>
    public class DeviceCommunicationStateMachine : StateMachine<States, Triggers>, INotifyPropertyChanged
    {
        /// <summary>
        /// Method for checking version in case of starting synchronize...
        /// </summary>
        private Action ValidateDeviceVersionAction;

        /// <summary>
        /// Method for checkingn serial number and image guid.
        /// </summary>
        private Action ValidateDeviceDetails;

        /// <summary>
        /// Method for checking sync mode in case of starting synchronize...
        /// </summary>
        private Action CheckModeAction;

        /// <summary>
        /// Method for retrieving result summary in case of starting synchronize...
        /// </summary>
        private Action RetrieveResultsAction;

        /// <summary>
        /// Method for synchronizing sample plan in case of starting synchronize...
        /// </summary>
        private Action SynchronizeSamplePlanAction;

        /// <summary>
        /// Method for confirming sample plan synchronize confirmation...
        /// </summary>
        private Action ConfirmSamplePlanSyncAction;

        /// <summary>
        /// Method for synchronizing application data in case of starting synchronize...
        /// </summary>
        private Action SyncApplicationDataAction;

        /// <summary>
        /// Method for synchronizing master data in case of starting synchronize...
        /// </summary>
        private Action SyncMasterDataAction;

        /// <summary>
        /// Method for completing synchronization in case of starting synchronize...
        /// </summary>
        private Action CompleteSyncDateAction;

        /// <summary>
        /// Method which will execute when sync manager disconnected...
        /// </summary>
        private Action DisConnectedAction;

        /// <summary>
        /// Method which will check require for test point image data.
        /// </summary>
        private Action CheckTestPointImageRequireAction;

        /// <summary>
        ///  Method which will send test point image.
        /// </summary>
        private Action SendTestPointImageDataAction;

        /// <summary>
        /// Gets or sets an object of message class for sending message to connected device
        /// </summary>
        public IMessage CommunicationMessage { get; set; }

        /// <summary> 
        /// Gets or sets a value indicating whether state machine to cancel
        /// </summary>
        public static bool CancelStateMachine { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether device request sync result only or device request application sync 
        /// </summary>
        public short DeviceSyncType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sample plan is manually synchronized 
        /// </summary>
        public int ManualSamplePlanSyncId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating communication mode of the sync
        /// </summary>
        public SyncMode CommunicationMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether to go to next command.
        /// </summary>
        public bool AllowNextCommand
        {
            // USB ignores CancelStateMachine entirely, and Bluetooth continues only while it is
            // false. Any other mode makes every step fire Cancel. CancelStateMachine is static, so
            // setting it stops every Bluetooth instance at its next step.
            get
            {
                if (this.CommunicationMode == SyncMode.USB)
                {
                    return true;
                }
                else if (this.CommunicationMode == SyncMode.Bluetooth && !CancelStateMachine)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Explains about property chnages in an element
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Constructor, The base class  requires the initial state
        /// </summary>
        /// <param name="GetVersionAction">  Method for checking version in case of starting synchronize... </param>
        public DeviceCommunicationStateMachine(Action GetVersionAction) : base(States.Connected)
        {
            // Each entry action fires the next trigger itself, and Stateless processes a Fire made
            // inside an entry action immediately. So one external Fire drives the whole exchange
            // on one call stack and returns only after the chain stops.
            this.ValidateDeviceVersionAction = new Action(() => this.ValidatingDeviceVersionState());
            this.ValidateDeviceDetails = new Action(() => this.ValidatingDeviceDetailsState());
            this.CheckModeAction = new Action(() => this.CheckingSyncModeState());
            this.RetrieveResultsAction = new Action(() => this.RetrievingResultSummaryState());
            this.SynchronizeSamplePlanAction = new Action(() => this.SynchronizingSamplePlanState());
            this.ConfirmSamplePlanSyncAction = new Action(() => this.ConfirmSamplePlanSynchronizationState());
            this.SyncApplicationDataAction = new Action(() => this.SyncingApplicationDataState());
            this.SyncMasterDataAction = new Action(() => this.SyncingMasterDataState());
            this.CompleteSyncDateAction = new Action(() => this.CompletingSyncState());
            this.DisConnectedAction = new Action(() => this.DisConnectedSyncState());
            this.CheckTestPointImageRequireAction = new Action(() => this.CheckTestPointImageRequireState());
            this.SendTestPointImageDataAction = new Action(() => this.SendTestPointImageDataState());
            // Connected has no entry action, so the chain halts whenever a step returns here.
            // These four triggers are the ways a new pass can be started from outside.
            this.Configure(States.Connected)
                .Permit(Triggers.CheckVersion, States.ValidatingDeviceVersion)
                .Permit(Triggers.GetResultSummary, States.RetrievingResultSummary)
                .Permit(Triggers.SyncSamplePlanResult, States.SynchronizingSamplePlan)
                .Permit(Triggers.SendApplicationData, States.SyncingApplicationData);

            // A trigger fired in a state that neither permits nor ignores it makes Stateless
            // throw, and the exception unwinds through all the nested Fire calls. The Ignore
            // entries let these triggers arrive without effect.
            this.Configure(States.ValidatingDeviceVersion)
                .OnEntry(this.ValidateDeviceVersionAction)
                .Permit(Triggers.CheckDevice, States.ValidatingDeviceDetails)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Ignore(Triggers.CheckMode)
                .Ignore(Triggers.GetResultSummary);

            // As a substate, entering it from ValidatingDeviceVersion does not rerun or exit the
            // parent. Leaving for CheckingSyncMode exits both, and any trigger not configured here
            // falls back to the parent's rules.
            this.Configure(States.ValidatingDeviceDetails)
                .SubstateOf(States.ValidatingDeviceVersion)
                .OnEntry(this.ValidateDeviceDetails)
                .Permit(Triggers.CheckMode, States.CheckingSyncMode)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Ignore(Triggers.GetResultSummary);

            this.Configure(States.CheckingSyncMode)
                .OnEntry(this.CheckModeAction)
                .Permit(Triggers.GetResultSummary, States.RetrievingResultSummary)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Permit(Triggers.Connected, States.Connected)
                .Ignore(Triggers.CheckMode);
            // The transition to Connected lets a DeviceSyncType of 0 return to waiting after this
            // step.
            this.Configure(States.RetrievingResultSummary)
                .OnEntry(this.RetrieveResultsAction)
                .Permit(Triggers.SyncSamplePlanResult, States.SynchronizingSamplePlan)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Permit(Triggers.Connected, States.Connected);

            this.Configure(States.SynchronizingSamplePlan)
                .OnEntry(this.SynchronizeSamplePlanAction)
                .Permit(Triggers.SendApplicationData, States.SyncingApplicationData)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Permit(Triggers.Connected, States.Connected);

            this.Configure(States.ConfirmSamplePlanSynchronization)
                .OnEntry(this.ConfirmSamplePlanSyncAction)
                .Permit(Triggers.SendApplicationData, States.SyncingApplicationData)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Permit(Triggers.SyncSamplePlanResult, States.SynchronizingSamplePlan);

            this.Configure(States.SyncingApplicationData)
                .OnEntry(this.SyncApplicationDataAction)
                .Permit(Triggers.SendMasterData, States.SyncingMasterData)
                .Permit(Triggers.Cancel, States.DisConnected);

            this.Configure(States.SyncingMasterData)
                .OnEntry(this.SyncMasterDataAction)
                .Permit(Triggers.CheckImageRequire, States.CheckTestPointImageRequire)
                .Permit(Triggers.CompleteSync, States.CompletingSync)
                .Permit(Triggers.Cancel, States.DisConnected);

            this.Configure(States.CompletingSync)
                .OnEntry(this.CompleteSyncDateAction)
                .Permit(Triggers.CompleteSync, States.DisConnected)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Permit(Triggers.Connected, States.Connected);

            // This state and SendTestPointImageData loop until the device answers 0. With nested
            // firing, each image adds two levels to the call stack, so 50 images nest about 100
            // entry calls.
            this.Configure(States.CheckTestPointImageRequire)
                .OnEntry(this.CheckTestPointImageRequireAction)
                .Permit(Triggers.SendImageData, States.SendTestPointImageData)
                .Permit(Triggers.Cancel, States.DisConnected)
                .Permit(Triggers.CompleteSync, States.CompletingSync);

            this.Configure(States.SendTestPointImageData)
                .OnEntry(this.SendTestPointImageDataAction)
                .Permit(Triggers.CheckImageRequire, States.CheckTestPointImageRequire)
                .Permit(Triggers.Cancel, States.DisConnected);

            // DisConnected permits and ignores no trigger, so any trigger fired here is unhandled.
            this.Configure(States.DisConnected)
                .OnEntry(this.DisConnectedAction);
        }

        /// <summary>
        /// Explains about property change in communication state machine
        /// </summary>
        /// <param name="propertyName">propert name of the device communication state machine in which the prpoerty changed</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Static method for creating a command that fires a trigger on the state machine
        /// </summary>
        /// <param name="stateMachine">state machine on which the trigger is fired</param>
        /// <param name="trigger">trigger fired by the command</param>
        /// <returns>command that fires the trigger when it can be fired</returns>
        public static ICommand CreateCommand(DeviceCommunicationStateMachine stateMachine, Triggers trigger)
        {
            // The command is enabled only while the current state can accept the trigger.
            // Executing it starts the self-driving chain set up in the constructor.
            return new RelayCommand(() => stateMachine.Fire(trigger), () => stateMachine.CanFire(trigger));
        }

        /// <summary>
        /// To validate the version of device
        /// </summary>
        private void ValidatingDeviceVersionState()
        {
            bool sent = this.CommunicationMessage.GetVersionMessage();
            // Stays 0 if the version request was not sent, which fails the check below and
            // disconnects.
            short clientVersioninformattion = 0;

            if (sent)
            {
                clientVersioninformattion = this.CommunicationMessage.GetVersionResponse();
            }

            // Only protocol version 1 is accepted; any other answer disconnects.
            if (clientVersioninformattion == 1 && this.AllowNextCommand)
            {
                this.Fire(Triggers.CheckDevice);
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// TO validate device details
        /// </summary>
        private void ValidatingDeviceDetailsState()
        {
            if (this.CommunicationMessage.ValidateDevice() && this.AllowNextCommand)
            {
                this.Fire(Triggers.CheckMode);
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To check for sync mode
        /// </summary>
        private void CheckingSyncModeState()
        {
            this.DeviceSyncType = this.CommunicationMessage.CheckSyncMode();

            switch (this.DeviceSyncType)
            {
                // Mode 0 returns to Connected without consulting AllowNextCommand. Mode 1
                // continues the full sequence, and any other value disconnects.
                case 0:
                    this.Fire(Triggers.Connected);
                    break;

                case 1:
                    if (this.AllowNextCommand)
                    {
                        this.Fire(Triggers.GetResultSummary);
                    }
                    else
                    {
                        this.Fire(Triggers.Cancel);
                    }

                    break;

                default:
                    this.Fire(Triggers.Cancel);
                    break;
            }
        }

        /// <summary>
        /// To retrieve the reult summary
        /// </summary>
        private void RetrievingResultSummaryState()
        {
            // The request goes out before AllowNextCommand is checked, so a cancelled Bluetooth
            // sync still performs this exchange before disconnecting.
            if (this.CommunicationMessage.RetrieveResultSummaryRequest() && this.AllowNextCommand)
            {
                if (this.DeviceSyncType == 0)
                {
                    this.Fire(Triggers.Connected);
                }
                else
                {
                    this.Fire(Triggers.SyncSamplePlanResult);
                }
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To synchronize sample plan
        /// </summary>
        private void SynchronizingSamplePlanState()
        {
            if (this.AllowNextCommand)
            {
                // Mode 0 passes ManualSamplePlanSyncId and ends back in Connected. Mode 1 passes 0
                // and moves on to application data.
                if (this.DeviceSyncType == 0)
                {
                    if (this.CommunicationMessage.SynchronizeSamplePlanResult(this.ManualSamplePlanSyncId))
                    {
                        this.Fire(Triggers.Connected);
                    }
                    else
                    {
                        this.Fire(Triggers.Cancel);
                    }
                }
                else
                {
                    if (this.CommunicationMessage.SynchronizeSamplePlanResult(0))
                    {
                        this.Fire(Triggers.SendApplicationData);
                    }
                    else
                    {
                        this.Fire(Triggers.Cancel);
                    }
                }
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To confirm sample plan synchronization
        /// </summary>
        private void ConfirmSamplePlanSynchronizationState()
        {
            if (this.AllowNextCommand)
            {
                this.Fire(Triggers.SendApplicationData);
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To synchronize application data
        /// </summary>
        private void SyncingApplicationDataState()
        {
            // AllowNextCommand is checked first here, so a cancelled sync sends no application
            // data.
            if (this.AllowNextCommand && this.CommunicationMessage.SyncApplicationData())
            {
                this.Fire(Triggers.SendMasterData);
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To synchronize master data.
        /// </summary>
        private void SyncingMasterDataState()
        {
            if (this.AllowNextCommand && this.CommunicationMessage.SyncMasterData())
            {
               this.Fire(Triggers.CheckImageRequire);
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To check whether need to send test point image data
        /// </summary>
        private void CheckTestPointImageRequireState()
        {
            // The query is sent before AllowNextCommand is read, so it happens even after the sync
            // has been cancelled.
            short requireTestPointImageData = this.CommunicationMessage.CheckTestPointImageDataRequire();
            if (this.AllowNextCommand)
            {
                // 0 means no image is needed and 1 means send one; any other answer disconnects.
                switch (requireTestPointImageData)
                {
                    case 0:
                        this.Fire(Triggers.CompleteSync);
                        break;

                    case 1:
                        this.Fire(Triggers.SendImageData);
                        break;

                    default:
                        this.Fire(Triggers.Cancel);
                        break;
                }
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To send test point image data
        /// </summary>
        private void SendTestPointImageDataState()
        {
            if (this.AllowNextCommand && this.CommunicationMessage.SendTestPointImageData())
            {
                this.Fire(Triggers.CheckImageRequire);
            }
            else
            {
                this.Fire(Triggers.Cancel);
            }
        }

        /// <summary>
        /// To COmpletion sync state
        /// </summary>
        private void CompletingSyncState()
        {
            // Sync details are recorded before disconnecting. From this state, Cancel and
            // CompleteSync both lead to DisConnected.
            this.CommunicationMessage.UpdateDeviceSyncDetail(this.CommunicationMode);

            ////// Allow to cancel the state machine to exit loop
            this.Fire(Triggers.Cancel);
        }

        /// <summary>
        /// Disconnected state
        /// </summary>
        private void DisConnectedSyncState()
        {
            // Notify the message handler that the device has disconnected
            this.CommunicationMessage.OnDeviceDisconnect();

            // On this path ExitStateMachine is fired unguarded, so whatever it raises propagates
            // and no communication service is stopped.
            if (this.DeviceSyncType == 1)
            {
                ////Only sync result
                this.Fire(Triggers.ExitStateMachine);
            }
            else
            {
                // The empty catch keeps anything raised by firing ExitStateMachine from skipping
                // StopClient below.
                try
                {
                    this.Fire(Triggers.ExitStateMachine);
                }
                catch
                {
                }
                
                // Only the service matching CommunicationMode is stopped; any other mode stops
                // neither service.
                if (this.CommunicationMode == SyncMode.Bluetooth)
                {
                    BluetoothCommunicationService.GetInstance().StopClient();
                }
                else if (this.CommunicationMode == SyncMode.USB)
                {
                    USBCommunicationService.GetInstance().StopClient();
                }
            }            
        }
    }
}
