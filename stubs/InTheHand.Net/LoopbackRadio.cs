// Stand-in for the machine's Bluetooth radio behind 32feet.NET (the library is not served): the
// devices "in range", their PIN and the pairings are kept here, read from the host program's
// appSettings: BluetoothLoopbackDevices (device names, comma-separated), BluetoothLoopbackPin (the
// PIN the devices accept, default 0000) and BluetoothLoopbackPort (the 127.0.0.1 TCP port that
// stands for the RFCOMM service, default 38304).
namespace InTheHand.Net
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;

    /// <summary>
    /// The local radio: devices in range and the pairings made with them.
    /// </summary>
    internal static class LoopbackRadio
    {
        private static readonly object Sync = new object();

        private static readonly HashSet<BluetoothAddress> Paired = new HashSet<BluetoothAddress>();

        /// <summary>
        /// Gets the TCP port on 127.0.0.1 that an RFCOMM service listens on.
        /// </summary>
        internal static int Port
        {
            get
            {
                int port;
                return int.TryParse(ConfigurationManager.AppSettings["BluetoothLoopbackPort"], out port) ? port : 38304;
            }
        }

        /// <summary>
        /// Gets the devices in range, with their pairing state.
        /// </summary>
        internal static List<Sockets.BluetoothDeviceInfo> Devices()
        {
            string names = ConfigurationManager.AppSettings["BluetoothLoopbackDevices"] ?? string.Empty;
            var devices = new List<Sockets.BluetoothDeviceInfo>();
            long index = 0;
            foreach (string name in names.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()))
            {
                var address = new BluetoothAddress(++index);
                lock (Sync)
                {
                    devices.Add(new Sockets.BluetoothDeviceInfo(address, name, Paired.Contains(address)));
                }
            }

            return devices;
        }

        /// <summary>
        /// Pairs with a device in range when the PIN is the one it accepts.
        /// </summary>
        internal static bool Pair(BluetoothAddress address, string pin)
        {
            string accepted = ConfigurationManager.AppSettings["BluetoothLoopbackPin"] ?? "0000";
            if (address == null || pin != accepted || !Devices().Any(d => d.DeviceAddress.Equals(address)))
            {
                return false;
            }

            lock (Sync)
            {
                Paired.Add(address);
            }

            return true;
        }

        /// <summary>
        /// Removes a pairing; false when the device was not paired.
        /// </summary>
        internal static bool Remove(BluetoothAddress address)
        {
            lock (Sync)
            {
                return address != null && Paired.Remove(address);
            }
        }
    }
}
