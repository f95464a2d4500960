using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using Torrador.Healthcare.CleanTrace.SyncManager.Business.USBClass;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Finds the supported luminometers among the machine's plug-and-play devices: an NG3 is an
    /// FTDI USB serial port, a Spark is an Android device seen through its ADB or RNDIS interface
    /// (the drivers the installer ships: FTDI-Driver, ADB-Driver, RNDIS-Driver).
    /// </summary>
    public class DeviceManage
    {
        /// <summary>
        /// Lists the supported devices that are plugged in and working, NG3s first.
        /// </summary>
        /// <returns>The devices found; empty when none is found or the device list can't be read.</returns>
        public List<DeviceProperties> DetectSupportedUSBDevice()
        {
            var ng3Devices = new List<DeviceProperties>();
            var sparkDevices = new List<DeviceProperties>();
            foreach (DeviceInfo device in this.GetPlugAndPlayDevices())
            {
                string name = device.Name ?? string.Empty;
                Match port = Regex.Match(name, @"\((COM\d+)\)");
                if (port.Success && (device.Manufacturer ?? string.Empty).IndexOf(Constant.ftdi, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ng3Devices.Add(new DeviceProperties { COMPort = port.Groups[1].Value, DeviceHardwareModel = Constant.ng3Platform });
                }
                else if (name.IndexOf("ADB", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("RNDIS", StringComparison.OrdinalIgnoreCase) >= 0
                    || name.IndexOf("Remote NDIS", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    sparkDevices.Add(new DeviceProperties { COMPort = string.Empty, DeviceHardwareModel = Constant.SparkPlatform });
                }
            }

            ng3Devices.AddRange(sparkDevices);
            return ng3Devices;
        }

        /// <summary>
        /// Reads the plug-and-play devices that report no problem.
        /// </summary>
        private List<DeviceInfo> GetPlugAndPlayDevices()
        {
            var devices = new List<DeviceInfo>();
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Name, Manufacturer, DeviceID FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0"))
                {
                    foreach (ManagementBaseObject entity in searcher.Get())
                    {
                        devices.Add(new DeviceInfo
                        {
                            Name = Convert.ToString(entity["Name"]),
                            Manufacturer = Convert.ToString(entity["Manufacturer"]),
                            DeviceId = Convert.ToString(entity["DeviceID"])
                        });
                    }
                }
            }
            catch (Exception)
            {
                // No device list (no WMI on this system): no supported device.
            }

            return devices;
        }

        /// <summary>
        /// A plug-and-play device as Windows lists it.
        /// </summary>
        public class DeviceInfo
        {
            /// <summary>
            /// Gets or sets the device's display name, e.g. "USB Serial Port (COM3)".
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the driver's manufacturer, e.g. "FTDI".
            /// </summary>
            public string Manufacturer { get; set; }

            /// <summary>
            /// Gets or sets the plug-and-play device id.
            /// </summary>
            public string DeviceId { get; set; }
        }
    }
}
