/*
 * Drives the NG3 reader sync from the UI. Commands and SyncNow call the device communication
 * service to read sample plan summaries, upload results, clear the reader and send sample plans.
 * Status text, busy flags and progress are mirrored onto ViewModelLocator's CleanTraceView. The
 * _isBusy flag, exposed as IsBusy, is checked at the start of each device action, so an action
 * returns at once while another one runs. RetrieveSamplePlanSummary fills SamplePlans, which
 * RetrieveSamplePlan copies and uploads, so the summary must be read first. _samplePlanUploaded
 * carries the upload outcome from RetrieveSamplePlan to SyncNow's choice of whether to delete
 * everything on the reader.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Business.USBClass;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows.Input;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class ConnectionViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Does the reader I/O for these commands; only the delete-all inside SyncNow goes to
        /// NG3CommunicationService directly instead.
        /// </summary>
        private IDeviceCommunicationService deviceConnectionService;
        private readonly ILuminometerDetailsService iLuminometerDetailsService;
        public ICommand ConnectionCommand { get; private set; }
        public ICommand RegisterDeviceCommand { get; private set; }
        public ICommand RetrieveCommand { get; private set; }
        public ICommand SelectCommand { get; private set; }
        public ICommand DownloadSPCommand { get; private set; }
        public ICommand DeleteSPCommand { get; private set; }
        public ObservableCollection<DeviceNG3> deviceList { get; set; }
        public ObservableCollection<string> deviceName { get; set; }
        private string _displayStatus = string.Empty;
        /// <summary>
        /// Local status line; most methods write the same text to CleanTraceView.DisplayStatus
        /// right after, while DownloadSP sets only this one.
        /// </summary>
        public string DisplayStatus
        {
            get { return _displayStatus; }
            set { Set(() => DisplayStatus, ref _displayStatus, value); RaisePropertyChanged(() => DisplayStatus); }
        }

        private DeviceProperties _selectDevice;
        public DeviceProperties SelectDevice
        {
            get { return _selectDevice; }
            set { Set(() => SelectDevice, ref _selectDevice, value); }
        }
        private ObservableCollection<string> _deviceVersionInfo;
        public ObservableCollection<string> DeviceVersionInfo
        {
            get { return _deviceVersionInfo; }
            set { Set(() => DeviceVersionInfo, ref _deviceVersionInfo, value); }
        }
        /// <summary>
        /// Filled from the reader's result summary by RetrieveSamplePlanSummary and read in full by
        /// RetrieveSamplePlan; it must exist before either runs, which the constructor ensures.
        /// </summary>
        public ObservableCollection<SamplePlan> SamplePlans { get; set; }
        private List<SamplePlan> _selectSamplePlan;
        private bool _spDataGrid;
        private bool _registerButton = true;
        private bool _downloadSPButton;
        private bool _buttonVisibility=false;
        /// <summary>
        /// RetrieveSamplePlanSummary turns the grid and download button on and the register button
        /// off before it talks to the reader.
        /// </summary>
        public bool SPDataGrid
        {
            get { return _spDataGrid; }
            set { Set(() => SPDataGrid, ref _spDataGrid, value); RaisePropertyChanged(() => SPDataGrid); }
        }
        public bool RegisterButton
        {
            get { return _registerButton; }
            set { Set(() => RegisterButton, ref _registerButton, value); RaisePropertyChanged(() => RegisterButton); }
        }
        public bool DownloadSPButton
        {
            get { return _downloadSPButton; }
            set { Set(() => DownloadSPButton, ref _downloadSPButton, value); RaisePropertyChanged(() => DownloadSPButton); }
        }
        public bool ButtonVisibility
        {
            get { return _buttonVisibility; }
            set { Set(() => ButtonVisibility, ref _buttonVisibility, value); RaisePropertyChanged(() => ButtonVisibility); }
        }
        /// <summary>
        /// Rebuilt on each RetrieveSamplePlan as a copy of every entry in SamplePlans, then passed
        /// to CollectSamplePlanResult.
        /// </summary>
        public List<SamplePlan> SelectSamplePlan
        {
            get { return _selectSamplePlan; }
            set { Set(() => SelectSamplePlan, ref _selectSamplePlan, value); }
        }
        private bool _isBusy;
        /// <summary>
        /// True only when the last RetrieveSamplePlan ran to the upload step and found every plan
        /// either uploaded or without results; SyncNow reads it to decide on DELALL.
        /// </summary>
        private bool _samplePlanUploaded;

        /// <summary>
        /// On entry, each device action returns at once if the backing flag is already true. Change
        /// notification is raised only when the value actually changes.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                if (!_isBusy.Equals(value))
                {
                    _isBusy = value;
                    RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Read from app settings when the instance is created; every Logger built in this class
        /// writes under this path and file name.
        /// </summary>
        string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        public string Command
        {
            get { return _Command; }
            set { Set(() => Command, ref _Command, value); }
        }
        public void SetCommand(string command)
        {
            Command = command;
        }
        private string _Command;

        public ConnectionViewModel(IDeviceCommunicationService DeviceCommunicationService, ILuminometerDetailsService _ILuminometerDetailsService)
        {
            DisplayStatus = string.Empty;
            deviceConnectionService = DeviceCommunicationService;        
            iLuminometerDetailsService = _ILuminometerDetailsService;
            RegisterDeviceCommand = new RelayCommand(RegisterDevice);
                SamplePlans = new ObservableCollection<SamplePlan>();
                RetrieveCommand = new RelayCommand(RetrieveSamplePlanSummaryCmd);
                SelectCommand = new RelayCommand(RetrieveSamplePlanCmd);
                DownloadSPCommand = new RelayCommand(DownloadSPCmd);
                DeleteSPCommand = new RelayCommand(DeleteSP);
        }

        /// <summary>
        /// RelayCommand takes a plain Action, so these async void wrappers let the Task-returning
        /// methods run from a command; an exception in them goes to the synchronization context,
        /// not to the command.
        /// </summary>
        private async void DownloadSPCmd()
        {
            await DownloadSP();
        }

        private async void RetrieveSamplePlanCmd()
        {            
            await RetrieveSamplePlan();
        }

        private async void RetrieveSamplePlanSummaryCmd()
        {
            await RetrieveSamplePlanSummary();
        }
        private void DataGridCheckBoxColumn_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            var checkBox = (System.Windows.Forms.CheckBox)sender;            
        }

        /// <summary>
        /// Runs a full sync in a fixed order: read the summary to fill SamplePlans, upload their
        /// results, wipe the reader only if all uploaded, send sample plans, then read the summary
        /// again to refresh the grid. SyncNow does not set IsBusy itself, because each step returns
        /// at once while IsBusy is true; every step clears it in its finally before the next
        /// starts.
        /// </summary>
        public async void SyncNow()
        {
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = true;
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 5;
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 10;
            // Only the last of these values remains, so the bar shows 20 before the first device
            // call; the steps then move it to 40, 50, 60 and 80, and the end of the sync sets 90
            // and then 100.
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 20;
             
            await RetrieveSamplePlanSummary();            
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 40;
            await RetrieveSamplePlan();
            // This is false when RetrieveSamplePlan returned early or when a plan with results did
            // not upload, so in those cases the reader keeps its data.
            if (_samplePlanUploaded)
            {
                // Calls the NG3CommunicationService singleton directly with the same DELALL
                // arguments that DeleteSP passes to deviceConnectionService.
                NG3CommunicationService.GetInstance().DeleteSP("DELALL", 0,null);
            }
            await DownloadSP();
           
           // The second summary read shows the reader's state after the wipe and download.
           await RetrieveSamplePlanSummary();           
           new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 90;
           new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 100;
           // After a sync the luminometer list is reloaded, the toggle buttons are hidden, the
           // grid height is set to 198 and the view moves back to pairing with registration shown.
           ViewModelLocator viewModelLocator = new ViewModelLocator();
           viewModelLocator.LuminometerDetailsViewModel.GetLuminoMeterList();
           new ViewModelLocator().CleanTraceView.ShowToggleButtons = false;
            new ViewModelLocator().LuminometerDetailsViewModel.LmGridHeight = 198;
            viewModelLocator.CleanTraceView.MoveToPairView();
            new ViewModelLocator().CleanTraceView.ShowRegisterDevice = true;
        }

        /// <summary>
        /// Retrieve SamplePlan Results 
        /// </summary>
        public async Task RetrieveSamplePlan()
        {
            // Reset before the busy check, so a call that returns early leaves it false and
            // SyncNow skips the delete.
            _samplePlanUploaded = false;
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 50;
            SelectSamplePlan = new List<SamplePlan>();
            DisplayStatus = Resources.Resources.Uploading;
            new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.Uploading;
            // The status text and the 50 percent progress above are already shown even when this
            // returns early because another action is running.
            if (_isBusy)
            { return; }
            IsBusy = true;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = true;
            try
            {
            System.Threading.Thread.Sleep(1000);

            // Copies every summary entry, so all plans read from the reader are uploaded, not a
            // subset chosen by the user.
            for(int iCount=0; iCount<SamplePlans.Count; iCount++)
            {
                SelectSamplePlan.Add(SamplePlans[iCount]);
            }

            if (SelectSamplePlan != null)
            {
                // The TrueForAll check is true for an empty list, so with no plans the reader
                // still counts as uploaded and SyncNow issues DELALL. Example: one plan with
                // IsUploaded true and one with ActualResultNum "0" gives true; a plan with
                // ActualResultNum "5" that did not upload gives false.
                await deviceConnectionService.CollectSamplePlanResult(SelectSamplePlan);
                // A plan with results that did not upload keeps the reader from being wiped.
                _samplePlanUploaded = SelectSamplePlan.TrueForAll(plan => plan.IsUploaded || plan.ActualResultNum == "0");
                // The status shown comes from the shared DeviceSession result data rather than
                // from the list passed in.
                DisplayStatus = DeviceSession.GetInstance().ResultDataList.SPUploadStatus;
                new ViewModelLocator().CleanTraceView.DisplayStatus = DeviceSession.GetInstance().ResultDataList.SPUploadStatus;
            }
            else
            {
                DisplayStatus = "No sample plan is selected to Upload ";
                new ViewModelLocator().CleanTraceView.DisplayStatus = "No sample plan is selected to Upload ";
            }
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 60;
            }
            finally
            {
            IsBusy = false;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = false;
            }
        }
        /// <summary>
        /// Delete all NG3 Result Reports when single sync done.
        /// </summary>
        public async void DeleteSP()
        {
            // Clears every result report on the reader with DELALL. The success message with the
            // instrument serial number comes after the finally, so it appears only when the delete
            // call returns without throwing.
            if (_isBusy)
            { return; }
            DisplayStatus = Resources.Resources.DeletingSP;
            new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.DeletingSP;
            IsBusy = true;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = true;
            try
            {
            await deviceConnectionService.DeleteResultService("DELALL", 0,null);
            }
            finally
            {
            IsBusy = false;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = false;            
            }
            DisplayStatus = Resources.Resources.DeleteSuccess + " " + DeviceSession.GetInstance().VersionInformation.strInstSerialNumber;
            new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.DeleteSuccess + " " + DeviceSession.GetInstance().VersionInformation.strInstSerialNumber;
        }

        /// <summary>
        /// Download Sample plan
        /// </summary>
        public async Task DownloadSP()
        {
            // Sends sample plans to the reader. The status is cleared and the progress set to 80
            // only when SendSamplePlan completes; on an exception the downloading text stays,
            // though the busy flags are still cleared.
            if (_isBusy)
            { return; }
            IsBusy = true;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = true;
            Logger logManager = new Logger(logFileBasePath, "SyncManager", logFileName);
            DisplayStatus = Resources.Resources.DownloadingSP;
            logManager.Log(Category.Information, "SENDING_SAMPLE_PLAN_STARTED");
            try
            {
            await deviceConnectionService.SendSamplePlan();
           
            DisplayStatus = string.Empty;
            new ViewModelLocator().CleanTraceView.ProgressBarPercentage = 80;
            }
            finally
            {
            IsBusy = false;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = false; ;
            }
        }

        /// <summary>
        /// Retrieve Sample plan result summary
        /// </summary>
        public async Task RetrieveSamplePlanSummary()
        {
            if (_isBusy)
            { return; }
            IsBusy = true;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = true;
            Logger logManager = new Logger(logFileBasePath, "SyncManager", logFileName);            
            try
            {
            logManager.Log(Category.Information, "RETRIEVING_SAMPLEPLAN_RESULT_SUMMARY_STARTED");
             
            DisplayStatus = Resources.Resources.RetrievingSPSummary;
            new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.RetrievingSPSummary;
            // These UI switches happen before the reader answers, so they stay set even if the
            // summary call throws.
            SPDataGrid = true;
            RegisterButton = false;
            DownloadSPButton = true;
            var testResult = await deviceConnectionService.GetSamplePlanResultSummary();
            // SamplePlans is cleared only after the summary arrives, so the old list stays visible
            // during the wait. An empty summary leaves it empty and keeps the retrieving text as
            // the status.
            SamplePlans.Clear();
            var endIndex = testResult.Count;
            if (endIndex != 0)
            {
                for (int i = 0; i < endIndex; i++)
                {
                    SamplePlans.Add(testResult[i]);
                }
                // Example: a summary of three plans shows the RetrievedSPSuccess text followed by
                // 3.
                DisplayStatus = Resources.Resources.RetrievedSPSuccess + SamplePlans.Count.ToString();
                new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.RetrievedSPSuccess + SamplePlans.Count.ToString();
                logManager.Log(Category.Information, "RETRIEVED_RESULT_COUNT_IS" + SamplePlans.Count.ToString());
            }
            else {
                logManager.Log(Category.Information, "RETRIEVING_SAMPLEPLAN_RESULT_SUMMARY_END");
            }
            }
            finally
            {
            IsBusy = false;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = false;
            }
        }

        /// <summary>
        /// Registers the device.
        /// </summary>
        public async void RegisterDevice()
        {
            // Registers the connected reader through the service and maps the returned status code
            // to one of three messages: success, already registered, or failure for any other
            // code.
            if (_isBusy)
            { return; }
            IsBusy = true;
            Logger logManager = new Logger(logFileBasePath, "SyncManager", logFileName);
            logManager.Log(Category.Information, "DEVICE_REGISTRATION_STARTED");
           var response = await deviceConnectionService.RegisterDeviceService();
            // IsBusy is cleared as soon as the response is in, before the status code is checked,
            // so the next command can run.
            IsBusy = false;
            new ViewModelLocator().CleanTraceView.IsBusyNG3 = false;
            if (response.StatusCode == (short)StatusCode.SUCCESS)
            {
                DisplayStatus = Resources.Resources.DeviceRegistrationSuccess;
                new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.DeviceRegistrationSuccess;
            }
            else if (response.StatusCode == (short)StatusCode.ALREADY_REGISTERED)
            {
                DisplayStatus = Resources.Resources.AlreadyRegistered;
                new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.AlreadyRegistered;
            }
            else
            {
                DisplayStatus = Resources.Resources.DeviceRegistrationFail;
                new ViewModelLocator().CleanTraceView.DisplayStatus = Resources.Resources.DeviceRegistrationFail;
            }            
        }
    }
}
