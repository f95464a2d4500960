// Stand-in for 32feet.NET's InTheHand.Net.Bluetooth.BluetoothSecurity (the library is not served):
// pairing with the stand-in radio's devices.
namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// Pairing with remote devices.
    /// </summary>
    public static class BluetoothSecurity
    {
        /// <summary>
        /// Pairs with a device; false when it is not in range or refuses the PIN.
        /// </summary>
        public static bool PairRequest(BluetoothAddress device, string pin)
        {
            return LoopbackRadio.Pair(device, pin);
        }

        /// <summary>
        /// Removes the pairing with a device; false when it was not paired.
        /// </summary>
        public static bool RemoveDevice(BluetoothAddress device)
        {
            return LoopbackRadio.Remove(device);
        }
    }
}
