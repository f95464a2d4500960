using InTheHand.Net.Sockets;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// A Bluetooth device found by discovery, as the pairing view lists it.
    /// </summary>
    public sealed class Device
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class.
        /// </summary>
        /// <param name="deviceInfo">The device as discovery reported it.</param>
        public Device(BluetoothDeviceInfo deviceInfo)
        {
            this.DeviceInfo = deviceInfo;
        }

        /// <summary>
        /// Gets the discovered device; pairing and removal use its address.
        /// </summary>
        public BluetoothDeviceInfo DeviceInfo { get; private set; }

        /// <summary>
        /// Gets the device's name.
        /// </summary>
        public string DeviceName
        {
            get { return this.DeviceInfo.DeviceName; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is paired with this machine.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return this.DeviceInfo.Authenticated; }
        }
    }
}
