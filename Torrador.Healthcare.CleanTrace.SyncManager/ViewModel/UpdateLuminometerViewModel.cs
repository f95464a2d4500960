/*
 * Backs a view that either installs three USB device drivers or upgrades luminometer firmware,
 * chosen by IsLuminometerFirmwareSelected. The InstallDriver command calls InstallDeviceDriver,
 * which shows the progress bar and starts a BackgroundWorker. bg_DoWork then runs either the
 * elevated driver installers one after another or the firmware path. The firmware path checks for
 * six image files and steps through a small state machine held in _EmmcFwUpgradeState. Progress
 * strings reported by the worker become StatusText, and bg_RunWorkerCompleted hides the busy
 * indicator, logs and shows any unhandled error, and hides the progress bar.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Category = Torrador.Healthcare.Spark.Common.Logging.Category;
using Constant = Torrador.Healthcare.CleanTrace.SyncManager.Data.Constant;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class UpdateLuminometerViewModel : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// The firmware flag starts false, so the .Value reads in InstallDeviceDriver and bg_DoWork
        /// have a value and choose the driver path by default.
        /// </summary>
        public UpdateLuminometerViewModel()
        {
            _isLuminometerFirmwareSelected = false;
            _isUsbOptionSelected = true;
            _showProgressBar = false;
            _statusText = string.Empty;
        }

        #endregion

        #region Members

        /// <summary>
        /// These are state codes for _EmmcFwUpgradeState; RunEmmcFwUpgradeTimer_Tick acts on
        /// HANDSHAKE, CHECK_DEVICES and DONE, and any other value takes its default branch and ends
        /// the loop.
        /// </summary>
        private const int kEMMC_FW_UPGRADE_HANDSHAKE = 0x00;
        private const int kEMMC_FW_UPGRADE_CHECK_DEVICES = 0x01;
        private const int kEMMC_FW_UPGRADE_OEM_FORMAT = 0x02;
        private const int kEMMC_FW_UPGRADE_SPL_MLO = 0x03;
        private const int kEMMC_FW_UPGRADE_UBOOT = 0x04;
        private const int kEMMC_FW_UPGRADE_BOOT = 0x05;
        private const int kEMMC_FW_UPGRADE_SYTEM = 0x06;
        private const int kEMMC_FW_UPGRADE_CACHE = 0x07;
        private const int kEMMC_FW_UPGRADE_USERDATA = 0x08;
        private const int kEMMC_FW_UPGRADE_CANCELED = 0x09;
        private const int kEMMC_FW_UPGRADE_DONE = 0x0a;

        #endregion

        #region Private Variables

        private bool? _isUsbOptionSelected;
        private bool? _isLuminometerFirmwareSelected;
        private RelayCommand _installDriver;
        private bool _showProgressBar;
        private string _statusText;
        /// <summary>
        /// Log settings are read from app settings when the view model is built; each log call
        /// creates a new Logger from these two values.
        /// </summary>
        private string logFileBasePath = System.Configuration.ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        private string logFileName = System.Configuration.ConfigurationManager.AppSettings[Constant.LogFileNameKey];
        /// <summary>
        /// This is the current step of the firmware state machine; UpgradeLuminometerFirmware sets
        /// it to HANDSHAKE, and RunEmmcFwUpgradeTimer_Tick advances it on the worker thread.
        /// </summary>
        private int _EmmcFwUpgradeState;
        private System.Windows.Forms.Timer RunEmmcFwUpgradeTimer;
        #endregion
        #region Properties
        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                RaisePropertyChanged(() => StatusText);
            }
        }
        public bool ShowProgressBar
        {
            get
            {
                return _showProgressBar;
            }
            set
            {
                _showProgressBar = value;
                RaisePropertyChanged(() => ShowProgressBar);
            }
        }
        public bool? IsUsbOptionSelected
        {
            get
            {
                return _isUsbOptionSelected;
            }
            set
            {
                _isUsbOptionSelected = value;
                base.RaisePropertyChanged("IsUsbOptionSelected");
            }
        }
        public bool? IsLuminometerFirmwareSelected
        {
            get
            {
                return _isLuminometerFirmwareSelected;
            }
            set
            {
                _isLuminometerFirmwareSelected = value;
                base.RaisePropertyChanged(() => IsLuminometerFirmwareSelected);
            }
        }


        #endregion

        #region Commands

        /// <summary>
        /// The command is created on first read and then reused; its can-execute delegate returns
        /// true, so this class never disables it.
        /// </summary>
        public System.Windows.Input.ICommand InstallDriver
        {
            get
            {
                if (_installDriver == null)
                {
                    _installDriver = new RelayCommand(() => { InstallDeviceDriver(); }, () => { return true; });
                }
                return _installDriver;
            }

        }

        #endregion

        #region Command Methods
        /// <summary>
        /// ShowBusy is sent only for the firmware upgrade, while bg_RunWorkerCompleted sends
        /// HideBusy after every run. When this starts from the UI thread, the worker raises
        /// ProgressChanged and RunWorkerCompleted back on that thread.
        /// </summary>
        public void InstallDeviceDriver()
        {
            if (_isLuminometerFirmwareSelected.Value)
            {
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage("ShowBusy"));
            }
            // Clearing the status before the start means any message shown after completion comes
            // from this run.
            StatusText = string.Empty;
            ShowProgressBar = true;
            BackgroundWorker bg = new BackgroundWorker();
            bg.DoWork += new DoWorkEventHandler(bg_DoWork);
            bg.ProgressChanged += bg_ProgressChanged;
            bg.RunWorkerCompleted += bg_RunWorkerCompleted;
            // This must be true before RunWorkerAsync; otherwise the ReportProgress calls in the
            // firmware path throw InvalidOperationException.
            bg.WorkerReportsProgress = true;
            bg.RunWorkerAsync();

        }

        void bg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState carries the message string passed to ReportProgress; every call here
            // passes 0 as the percentage, and it is ignored.
            StatusText = Convert.ToString(e.UserState);
        }
        void bg_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Messenger.Default.Send<NotificationMessage>(new NotificationMessage("HideBusy"));
            // The status is cleared when a run starts, so any failure message the firmware
            // check reported stays visible after completion.
            if (e.Error != null)
            {
                Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
                logger.Log(Category.Exception, e.Error);
                StatusText = "Operation failed: " + e.Error.Message;
            }
            ShowProgressBar = false;
        }

        /// <summary>
        /// This runs on the worker thread. Exceptions inside the driver try block are caught and
        /// only logged, so they never set e.Error; the firmware path has no catch, so its
        /// exceptions reach bg_RunWorkerCompleted.
        /// </summary>
        void bg_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_isLuminometerFirmwareSelected.Value)
            {
                UpgradeLuminometerFirmware(sender as BackgroundWorker);
                return;
            }
            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            logger.Log(Category.Information, "Device drive installation started...");
            try
            {
                string folderPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                string dpInstPath = string.Empty;
                string driverPath = string.Empty;
                string ftdiProcessParameter = string.Empty;
                string adbDpInstPath = string.Empty;
                string adbDriverPath = string.Empty;
                string adbProcessParameter = string.Empty;
                string rndisDpInstPath = string.Empty;
                string rndisDriverPath = string.Empty;
                string rndisProcessParameter = string.Empty;

                string firmwaredir = folderPath + "\\DriverInstall\\FTDI-Driver";
                string adbfirmwaredir = folderPath + "\\DriverInstall\\ADB-Driver";
                string rndisfirmwaredir = folderPath + "\\DriverInstall\\RNDIS-Driver";
                // This picks the dpinst build that matches the OS bitness. With folderPath C:\App
                // on a 64-bit system, dpInstPath becomes
                // "C:\App\DriverInstall\FTDI-Driver\dpinst-amd64.exe" with its quotes, and
                // ftdiProcessParameter becomes /SE /SW /PATH "C:\App\DriverInstall\FTDI-Driver".
                if (Environment.Is64BitOperatingSystem)
                {
                    dpInstPath = firmwaredir + "\\dpinst-amd64.exe";
                    adbDpInstPath = adbfirmwaredir + "\\dpinst-amd64.exe";
                    rndisDpInstPath = rndisfirmwaredir + "\\dpinst-amd64.exe";
                }
                else
                {
                    dpInstPath = firmwaredir + "\\dpinst-x86.exe";
                    adbDpInstPath = adbfirmwaredir + "\\dpinst-x86.exe";
                    rndisDpInstPath = rndisfirmwaredir + "\\dpinst-x86.exe";
                }
                // The quotes keep a path containing spaces as one argument.
                dpInstPath = string.Format("\"{0}\"", dpInstPath);

                driverPath = folderPath + "\\DriverInstall\\FTDI-Driver";
                driverPath = string.Format("\"{0}\"", driverPath);
                // The FTDI installer gets the extra /SE switch; the ADB and RNDIS installers get
                // only /SW /PATH.
                ftdiProcessParameter = "/SE /SW /PATH " + driverPath;

                adbDpInstPath = string.Format("\"{0}\"", adbDpInstPath);

                adbDriverPath = folderPath + "\\DriverInstall\\ADB-Driver";
                adbDriverPath = string.Format("\"{0}\"", adbDriverPath);
                adbProcessParameter = "/SW /PATH " + adbDriverPath;

                rndisDpInstPath = string.Format("\"{0}\"", rndisDpInstPath);

                rndisDriverPath = folderPath + "\\DriverInstall\\RNDIS-Driver";
                rndisDriverPath = string.Format("\"{0}\"", rndisDriverPath);
                rndisProcessParameter = "/SW /PATH " + rndisDriverPath;

                logger.Log(Category.Information, "FTDI DpInst Folder Path : " + dpInstPath);
                logger.Log(Category.Information, "FTDI Folder Path : " + driverPath);
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(dpInstPath, ftdiProcessParameter);
                // The runas verb asks Windows to start the installer elevated, and a Verb is
                // honored only with UseShellExecute true. WaitForExit makes the FTDI, ADB and
                // RNDIS installers run strictly in that order.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();
                process.Close();

                logger.Log(Category.Information, "ADB DpInst Folder Path : " + adbDpInstPath);
                logger.Log(Category.Information, "ADB Folder Path : " + adbDriverPath);
                System.Diagnostics.Process adbProcess = new System.Diagnostics.Process();
                adbProcess.StartInfo = new System.Diagnostics.ProcessStartInfo(adbDpInstPath, adbProcessParameter);
                adbProcess.StartInfo.UseShellExecute = true;
                adbProcess.StartInfo.Verb = "runas";
                adbProcess.Start();
                adbProcess.WaitForExit();
                adbProcess.Close();

                logger.Log(Category.Information, "RNDIS DpInst Folder Path : " + rndisDpInstPath);
                logger.Log(Category.Information, "RNDIS Folder Path : " + rndisDriverPath);
                System.Diagnostics.Process rndisProcess = new System.Diagnostics.Process();
                rndisProcess.StartInfo = new System.Diagnostics.ProcessStartInfo(rndisDpInstPath, rndisProcessParameter);
                rndisProcess.StartInfo.UseShellExecute = true;
                rndisProcess.StartInfo.Verb = "runas";
                rndisProcess.Start();
                rndisProcess.WaitForExit();
                rndisProcess.Close();
            }
            catch (Exception ex)
            {
                // Any failure, such as a declined elevation prompt that makes Start throw, skips
                // the remaining installers and is only logged, so StatusText stays empty.
                logger.Log(Category.Information, "An error occured while installation of device driver.");
                logger.Log(Category.Exception, ex);
            }
        }

        

        #region Luminometer Firmware Upgrade
        /// <summary>
        /// This checks the six images under firmware in the application base directory in a fixed
        /// order, reports the first missing one and stops, so a run names at most one missing file.
        /// When all six exist, it starts the state machine at HANDSHAKE and runs it synchronously
        /// on this worker thread.
        /// </summary>
        private void UpgradeLuminometerFirmware(BackgroundWorker sender)
        {
            StringBuilder fullPath = new StringBuilder();
            string strDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\firmware\\";
            fullPath.Clear();
            fullPath.Append(strDirectory);
            fullPath.Append("MLO");
            if (File.Exists(fullPath.ToString()) == false)
            {
                sender.ReportProgress(0, "Firmware upgrade Failed, MLO does not exist!");
                return;
            }
            fullPath.Clear();
            fullPath.Append(strDirectory);
            fullPath.Append("u-boot.img");
            if (File.Exists(fullPath.ToString()) == false)
            {
                sender.ReportProgress(0, "Firmware upgrade Failed, u-boot.img does not exist!");
                return;
            }
            fullPath.Clear();
            fullPath.Append(strDirectory);
            fullPath.Append("boot.img");
            if (File.Exists(fullPath.ToString()) == false)
            {
                sender.ReportProgress(0, "Firmware upgrade Failed, boot.img does not exist!");
                return;
            }
            fullPath.Clear();
            fullPath.Append(strDirectory);
            fullPath.Append("system.img");
            if (File.Exists(fullPath.ToString()) == false)
            {
                sender.ReportProgress(0, "Firmware upgrade Failed, system.img does not exist!");
                return;
            }
            fullPath.Clear();
            fullPath.Append(strDirectory);
            fullPath.Append("cache.img");
            if (File.Exists(fullPath.ToString()) == false)
            {
                sender.ReportProgress(0, "Firmware upgrade Failed, cache.img does not exist!");
                return;
            }
            fullPath.Clear();
            fullPath.Append(strDirectory);
            fullPath.Append("userdata.img");
            if (File.Exists(fullPath.ToString()) == false)
            {
                sender.ReportProgress(0, "Firmware upgrade Failed, userdata.img does not exist!");
                return;
            }
            sender.ReportProgress(0, "Hand-shake into U-Boot");
            _EmmcFwUpgradeState = kEMMC_FW_UPGRADE_HANDSHAKE;
            // The worker is passed as sender so the tick method can report progress through it,
            // and null fills the unused event args.
            RunEmmcFwUpgradeTimer_Tick(sender, null);
        }
        /// <summary>
        /// This stops the USB communication service and waits 2 s, then loops over states until
        /// DONE or an unknown state sets isExitLoop. On the normal path the fixed waits add up to
        /// 2000 + 2000 + 1000 + 5000 ms plus three 100 ms pauses, about 10.3 s plus the time
        /// Fastboot.bat takes.
        /// </summary>
        private void RunEmmcFwUpgradeTimer_Tick(Object sender, EventArgs e)
        {
            // The caller must pass the BackgroundWorker, since the handshake step reports progress
            // through bgSender.
            BackgroundWorker bgSender = sender as BackgroundWorker;

            // The service comes from its own static GetInstance here, not from the container set
            // up in ViewModelLocator.
            USBCommunicationService _usbCommunicationService = USBCommunicationService.GetInstance();

            _usbCommunicationService.Stop();
            Thread.Sleep(2000);
            StringBuilder fullPath = new StringBuilder();
            string strDirectory = AppDomain.CurrentDomain.BaseDirectory;
            bool isExitLoop = false;
            do
            {
                switch (_EmmcFwUpgradeState)
                {
                    case kEMMC_FW_UPGRADE_HANDSHAKE:
                        SerialCommPort serialPort = new SerialCommPort();
                        
                        
                        // The port is opened with the name EMMC_FW_UPGRADE, and the SerialCommPort
                        // object lives only in this case block; the 2 s sleep comes before the
                        // fastboot step.
                        serialPort.Open("EMMC_FW_UPGRADE");
                         Thread.Sleep(2000);
                        bgSender.ReportProgress(0, "fastboot check devices");
                        _EmmcFwUpgradeState = kEMMC_FW_UPGRADE_CHECK_DEVICES;
                        break;
                    case kEMMC_FW_UPGRADE_CHECK_DEVICES:
                        Thread.Sleep(1000);                
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                       
                        process.StartInfo.UseShellExecute = true;
                        process.StartInfo.RedirectStandardOutput = false;
                        process.StartInfo.CreateNoWindow = true;
                        // This runs Fastboot.bat from the application base directory and blocks
                        // until it exits. Its exit code and output are not read, so the state
                        // moves to DONE whatever the script did.
                        process.StartInfo.FileName = strDirectory + "\\Fastboot.bat";
                        process.StartInfo.Arguments = "";
                        process.Start();
                        process.WaitForExit();                       
                        _EmmcFwUpgradeState = kEMMC_FW_UPGRADE_DONE;
                        break;

                    
                    case kEMMC_FW_UPGRADE_DONE:
                        // Clearing StatusText here ends a successful run with an empty status. The
                        // file-check failures return before this point, so they keep their
                        // message.
                        Thread.Sleep(5000);
                        isExitLoop = true;
                        StatusText = string.Empty;

                        break;
                    // Any state other than the three above ends the loop at once.
                    default:
                        isExitLoop = true;
                        StatusText = string.Empty;

                        break;
                }
                // This is a short pause between state transitions.
                Thread.Sleep(100);
            }
            while (!isExitLoop);
        }

        #endregion


        #endregion

    }
}
