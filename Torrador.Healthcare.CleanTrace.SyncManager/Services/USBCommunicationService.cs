/*
 * Repeatedly tries to open a TCP connection to a device over USB and, on success, hands the socket
 * to a new DeviceCommunicationStateMachine and fires CheckVersion. The constructor registers the
 * static instance, sets IsUSBConnected and starts Listener on a background task at once, so
 * connection attempts begin without Start. Start and Stop only change WasStarted, which the loop
 * does not read. Each pass of the loop starts an adb.exe process if none is held, then tries the
 * ADB and RNDIS endpoints from the app settings in turn. IsManualMode pauses the attempts, and
 * KillADB ends the adb processes.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Input;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using GalaSoft.MvvmLight;
using Torrador.Healthcare.Spark.Common.Logging;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    // This service is used for syncing device using usb podule
    public class USBCommunicationService : ObservableObject, IDisposable, IUSBCommunicationService
    {
        /// <summary>
        /// Replaced on each successful connection; while it is null, the trigger and sample-plan
        /// methods do nothing.
        /// </summary>
        private DeviceCommunicationStateMachine USBStateMachine;

        #region single instance
        private static USBCommunicationService usbService = null;
        #endregion

        /// <summary>
        /// Read once when the type is initialized; a missing key leaves the field null.
        /// </summary>
        private static readonly string ADB_ip_address = ConfigurationManager.AppSettings.Get("ADB_ip_Address");
        private static readonly string RNDIS_ip_address = ConfigurationManager.AppSettings.Get("RNDIS_ip_Address");
        private static readonly string Config_ADBCommunication_port = ConfigurationManager.AppSettings.Get("ADB_port");
        private static readonly string Config_RNDISCommunication_port = ConfigurationManager.AppSettings.Get("RNDIS_port");

        public static USBCommunicationService GetInstance()
        {
            return usbService;
        }
        /// <summary>
        /// Initialize commands
        /// </summary>
        public ICommand CancelStateMachine { get; set; }

        //Service started or not
        private bool _wasStarted;
        private DeviceCommunicator communicator;
        public IMessage responseMessage { get; set; }

        /// <summary>
        /// Sets samplePlanId for manual syncs
        /// </summary>
        public void SetManualSamplePlanSyncId(int samplePlanId)
        {
            if (USBStateMachine != null)
                USBStateMachine.ManualSamplePlanSyncId = samplePlanId;
        }

        private static int ADBCommunication_Port;
        private static int RNDISCommunication_Port;

        /// <summary>
        /// Set to true by the constructor; separate from
        /// BluetoothCommunicationService.IsUSBConnected.
        /// </summary>
        public static bool IsUSBConnected { get; set; }

        /// <summary>
        /// Held so the loop starts adb only once; it is cleared by KillADB or by a failed loop
        /// pass, so a later pass starts it again.
        /// </summary>
        private Process adbProcess;
        /// <summary>
        /// While true the loop skips each pass immediately, with no delay between checks.
        /// </summary>
        public bool IsManualMode { get; set; }

        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        public USBCommunicationService()
        {
            IsUSBConnected = true;
            usbService = this;
            // The loop never returns, so it runs for the life of the process unless port parsing
            // fails before the loop starts.
            Task.Run(() => Listener());
        }

        public void TransitionCommunicationStateMachine(Triggers triggerEvent)
        {
            if (usbService != null)
            {
                if (usbService.USBStateMachine != null)
                {
                    usbService.USBStateMachine.Fire(triggerEvent);
                }
            }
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
        /// stop service
        /// </summary>
        public void Stop()
        {
            // Does not stop Listener; only the bound flag changes.
            WasStarted = false;
        }
        /// <summary>
        /// Start the service
        /// </summary>
        public void Start()
        {
            WasStarted = true;
        }

        //Stop the client connection
        public bool StopClient()
        {
            // Nothing is closed; the method always reports success.
            return true;
        }

        public void KillADB()
        {
            try
            {
                // Acts only when this service holds an adb process; it then kills every process
                // named adb, not just the one it started.
                if (adbProcess != null)
                {
                    adbProcess.Close();
                    adbProcess = null;
                    foreach (var process in Process.GetProcessesByName("adb"))
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message;
            }
        }

        private void Listener()
        {
            Socket deviceSocket = null;
            Socket clientSocket = null;
            IPEndPoint remoteEP = null;
            // These parses run outside any try block, so a missing or non-numeric port setting
            // ends the listener task before the loop begins.
            ADBCommunication_Port = Int32.Parse(Config_ADBCommunication_port);
            RNDISCommunication_Port = Int32.Parse(Config_RNDISCommunication_port);
            bool checkAdb = true;
            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            while (true)
            {
                try
                {
                    if (IsManualMode)
                    {
                        continue;
                    }

                    // Only started when none is held; the process is not waited on, so the loop
                    // goes straight on to connecting.
                    if (adbProcess == null)
                    {
                        // Runs adb.exe from the application directory with a fixed forward
                        // argument, hidden and without the shell.
                        ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "\\adb.exe", "forward tcp:38302 tcp:35002");
                        psi.CreateNoWindow = true;
                        psi.WindowStyle = ProcessWindowStyle.Hidden;
                        psi.UseShellExecute = false;
                        adbProcess = new Process();
                        adbProcess.StartInfo = psi;
                        adbProcess.Start();
                    }
                    // Toggling checkAdb alternates the target on each pass, so attempts go ADB,
                    // RNDIS, ADB and so on.
                    if (checkAdb)
                    {
                        remoteEP = new IPEndPoint(IPAddress.Parse(ADB_ip_address), ADBCommunication_Port);
                        checkAdb = false;
                    }
                    else
                    {
                        remoteEP = new IPEndPoint(IPAddress.Parse(RNDIS_ip_address), RNDISCommunication_Port);
                        checkAdb = true;
                    }
                    // Any socket kept from the previous pass is closed and released before a new
                    // one is made; an unbound one is just dropped.
                    if (deviceSocket != null && deviceSocket.IsBound)
                    {
                        deviceSocket.Close();
                        deviceSocket.Dispose();
                        deviceSocket = null;
                    }
                    if (deviceSocket != null && deviceSocket.IsBound == false)
                        deviceSocket = null;
                    try
                    {
                        // This socket connects outward to remoteEP, so the device side must be
                        // listening.
                        deviceSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        // ReuseAddress lets the socket bind to a local address still held by a
                        // recently closed socket.
                        deviceSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                        deviceSocket.Connect(remoteEP);
                        logger.Log(Category.Information, "remoteEP is-- " + remoteEP?.ToString());
                    }
                    catch
                    {
                        // A failed connect shuts the socket down, ignoring a SocketException from
                        // Shutdown, and the next pass tries the other endpoint.
                        if (deviceSocket != null)
                        {
                            try
                            {
                                deviceSocket.Shutdown(SocketShutdown.Both);
                            }
                            catch (SocketException)
                            {
                            }
                            deviceSocket.Close();
                            deviceSocket.Dispose();
                        }

                        deviceSocket = null;
                        continue;
                    }
                    clientSocket = deviceSocket;
                    try
                    {
                        USBStateMachine = new DeviceCommunicationStateMachine(GetVersionAction: () => Connected());
                        DeviceSession.GetInstance().syncMode = SyncMode.Usb;
                        DeviceSession.GetInstance().VersionInformation.PlatformModelNo = "Spark";
                        // The stream is built over the connected socket, and the same JsonMessage
                        // becomes both the machine's message and responseMessage.
                        communicator = new DeviceCommunicator(new NetworkStream(clientSocket));
                        IMessage tempMessage = new JsonMessage(communicator, SyncMode.Usb);
                        if (USBStateMachine != null)
                        {
                            USBStateMachine.CommunicationMessage = tempMessage;
                            USBStateMachine.CommunicationMode = SyncMode.Usb;
                            responseMessage = tempMessage;
                            USBStateMachine.Fire(Triggers.CheckVersion);
                        }
                    }
                    catch (Exception)
                    {
                        // If setting up the session fails, the socket is shut down and closed, and
                        // the loop tries again.
                        deviceSocket.Shutdown(SocketShutdown.Both);
                        deviceSocket.Close();
                    }
                }
                catch (Exception)
                {
                    // Any other failure in a pass discards the adb process, so the next pass
                    // starts a fresh one.
                    if (adbProcess != null)
                    {
                        adbProcess.Close();
                        adbProcess.Dispose();
                        adbProcess = null;
                    }
                }
            }
        }

        /// <summary>
        /// Callback given to each state machine as GetVersionAction; it fires CheckVersion on the
        /// machine the field holds when called.
        /// </summary>
        private void Connected()
        {
            USBStateMachine.Fire(Triggers.CheckVersion);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through an IDisposable reference;
        /// the protected overload releases nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
