// Stand-in for 32feet.NET's InTheHand.Net.Sockets.BluetoothDeviceInfo (the library is not served):
// a device found by discovery.
namespace InTheHand.Net.Sockets
{
    /// <summary>
    /// A remote Bluetooth device as discovery reports it.
    /// </summary>
    public class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(BluetoothAddress address, string name, bool authenticated)
        {
            this.DeviceAddress = address;
            this.DeviceName = name;
            this.Authenticated = authenticated;
        }

        /// <summary>
        /// Gets the device's address.
        /// </summary>
        public BluetoothAddress DeviceAddress { get; private set; }

        /// <summary>
        /// Gets the device's name.
        /// </summary>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the device is paired with this machine.
        /// </summary>
        public bool Authenticated { get; private set; }
    }
}
