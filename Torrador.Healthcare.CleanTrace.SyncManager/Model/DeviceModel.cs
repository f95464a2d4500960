using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;
using System;
using System.Collections.Generic;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Device session class
    /// </summary>
    /// <seealso cref="Interfaces.ISessionType" />
    public class DeviceSession : Interfaces.ISessionType
    {
        #region Properties
        /// <summary>
        /// Gets the type of the session.
        /// </summary>
        public short SessionType { get { return 2; } }
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }
        /// <summary>
        /// Gets or sets the version information.
        /// </summary>
        /// <value>
        /// The version information.
        /// </value>
        public DevVersionInfo VersionInformation { get; set; }
        /// <summary>
        /// Gets or sets the session workflow identifier.
        /// </summary>
        /// <value>
        /// The session workflow identifier.
        /// </value>
        public string SessionWorkflowID { get; set; }
        /// <summary>
        /// Gets or sets the total result set count.
        /// </summary>
        /// <value>
        /// The total result set count.
        /// </value>
        public int TotalResultSetCount { get; set; }
        /// <summary>
        /// Gets or sets the result data list.
        /// </summary>
        /// <value>
        /// The result data list.
        /// </value>
        public ResultData ResultDataList { get; set; }
        /// <summary>
        /// Gets or sets the synchronize mode.
        /// </summary>
        /// <value>
        /// The synchronize mode.
        /// </value>
        public SyncMode syncMode { get; set; }

        /// <summary>
        /// Gets or sets the sample plans.
        /// </summary>
        /// <value>
        /// The sample plans.
        /// </value>
        public List<SamplePlan> SamplePlans { get; set; }
        /// <summary>
        /// Gets or sets the name of the comm port.
        /// </summary>
        /// <value>
        /// The name of the comm port.
        /// </value>
        public string CommPortName { get; set; }

        /// <summary>
        /// Gets or sets the is database clear.
        /// </summary>
        /// <value>
        /// The is database clear.
        /// </value>
        public bool isDBClear { get; set; }

        /// <summary>
        /// Gets or sets the is plant mapped.
        /// </summary>
        /// <value>
        /// The is plant mapped.
        /// </value>
        public bool IsPlantMapped { get; set; }

        /// <summary>
        /// Gets or sets the mapped locations.
        /// </summary>
        /// <value>
        /// The mapped locations.
        /// </value>
        public List<int> MappedLocations { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is linux os.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is linux os; otherwise, <c>false</c>.
        /// </value>
        public bool IsLinuxOS { get; set; }
        #endregion
        #region Variables
        /// <summary>
        /// The device session
        /// </summary>
        private static DeviceSession deviceSession;
        #endregion
        #region Constructor
        /// <summary>
        /// Prevents a default instance of the <see cref="DeviceSession"/> class from being created.
        /// </summary>
        private DeviceSession()
        {
            // Same starting model as UserSession: every new device session reports "NG3" until
            // something overwrites it.
            VersionInformation = new DevVersionInfo { PlatformModelNo = "NG3" };
            // Created here so ResultDataList is never null on a fresh instance.
            ResultDataList = new ResultData();
        }
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static DeviceSession GetInstance()
        {
            // This singleton is separate from UserSession and shares no state with it, even though
            // both hold user name, sample plans and results. The field is private and nothing in
            // this class resets it, so one instance lives for the rest of the process.
            if (deviceSession == null)
            {
                deviceSession = new DeviceSession();
            }
            return deviceSession;
        }

        /// <summary>
        /// Cancels the bluetooth communication.
        /// </summary>
        public void CancelBluetoothCommunication()
        {
            // Both flags are static, so cancelling affects every user of the Bluetooth service and
            // the state machine, not only this session. Cancelling sets IsUSBConnected to true and
            // CancelStateMachine to true.
            BluetoothCommunicationService.IsUSBConnected = true;
            // Keep these two assignments paired with the two in EnableBluetoothCommunication so
            // both flags always move together.
            Business.DeviceCommunicationStateMachine.CancelStateMachine = true;
        }
        /// <summary>
        /// Enables the bluetooth communication.
        /// </summary>
        public void EnableBluetoothCommunication()
        {
            // This exactly reverses CancelBluetoothCommunication: both static flags go back to
            // false for every caller.
            BluetoothCommunicationService.IsUSBConnected = false;
            Business.DeviceCommunicationStateMachine.CancelStateMachine = false;
        }
        #endregion
    }
    /// <summary>
    /// Development Version Info Class
    /// </summary>
    public class DevVersionInfo
    {
        /// <summary>
        /// String Instance Serial Number
        /// </summary>
        /// <value>
        /// The string instance serial number.
        /// </value>
        public string strInstSerialNumber { get; set; }
        /// <summary>
        /// String Instance Hardware Revision
        /// </summary>
        /// <value>
        /// The string instance hardware revision.
        /// </value>
        public string strInstHardwareRevision { get; set; }
        /// <summary>
        /// String FPGA Revision
        /// </summary>
        /// <value>
        /// The string fpga revision.
        /// </value>
        public string strFPGARevision { get; set; }
        /// <summary>
        /// String Detector Serial Number
        /// </summary>
        /// <value>
        /// The string detector serial number.
        /// </value>
        public string strDetectorSerialNumber { get; set; }
        /// <summary>
        /// String Housekeeping Revision
        /// </summary>
        /// <value>
        /// The string housekeeping revision.
        /// </value>
        public string strHousekeepingRevision { get; set; }
        /// <summary>
        /// String Operation System
        /// </summary>
        /// <value>
        /// The string os.
        /// </value>
        public string strOS { get; set; }
        /// <summary>
        /// String Firmware
        /// </summary>
        /// <value>
        /// The string firmware.
        /// </value>
        public string strFirmware { get; set; }
        /// <summary>
        /// String Software Version Number
        /// </summary>
        /// <value>
        /// The string software version number.
        /// </value>
        public string strSoftwareVersionNumber { get; set; }
        /// <summary>
        /// String Luminometer Full Version Name
        /// </summary>
        /// <value>
        /// The string lm full version name.
        /// </value>
        public string strLMFullVersionName { get; set; }
        /// <summary>
        /// String Boot Code
        /// </summary>
        /// <value>
        /// The string boot code.
        /// </value>
        public string strBootCode { get; set; }
        /// <summary>
        /// String Digital Signature
        /// </summary>
        /// <value>
        /// The string digital signature.
        /// </value>
        public string strDigitalSignature { get; set; }
        /// <summary>
        /// Device Connection Status
        /// </summary>
        /// <value>
        /// The connection status.
        /// </value>
        public string ConnectionStatus { get; set; }
        /// <summary>
        /// Device Authentication Status
        /// </summary>
        /// <value>
        /// <c>true</c> if [device authentication]; otherwise, <c>false</c>.
        /// </value>
        public bool DeviceAuthentication { get; set; }
        /// <summary>
        /// Device Platform Model Number
        /// </summary>
        /// <value>
        /// The platform model no.
        /// </value>
        public string PlatformModelNo { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is database clear.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is database clear; otherwise, <c>false</c>.
        /// </value>
        public bool isDBClear { get; set; }
        /// <summary>
        /// Gets or sets the name of the luminometer.
        /// </summary>
        /// <value>
        /// The name of the luminometer.
        /// </value>
        public string LuminometerName { get; set; }
        /// <summary>
        /// Gets or sets the wifi mac address.
        /// </summary>
        /// <value>
        /// The wifi mac address.
        /// </value>
        public string wifiMacAddress { get; set; }


    }
}
