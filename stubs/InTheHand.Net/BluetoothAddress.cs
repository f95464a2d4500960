// Stand-in for 32feet.NET's InTheHand.Net.BluetoothAddress (the library is not served): the 48-bit
// address of a radio, shown as six hex pairs.
namespace InTheHand.Net
{
    using System;

    /// <summary>
    /// The address of a Bluetooth device.
    /// </summary>
    public sealed class BluetoothAddress : IEquatable<BluetoothAddress>
    {
        private readonly long address;

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothAddress"/> class.
        /// </summary>
        /// <param name="address">The 48-bit address.</param>
        public BluetoothAddress(long address)
        {
            this.address = address & 0xFFFFFFFFFFFF;
        }

        /// <summary>
        /// Gets the address as a number.
        /// </summary>
        public long ToInt64()
        {
            return this.address;
        }

        /// <inheritdoc />
        public bool Equals(BluetoothAddress other)
        {
            return other != null && other.address == this.address;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return this.Equals(obj as BluetoothAddress);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return this.address.GetHashCode();
        }

        /// <summary>
        /// The address as six colon-separated hex pairs.
        /// </summary>
        public override string ToString()
        {
            string hex = this.address.ToString("X12");
            return string.Join(":", hex.Substring(0, 2), hex.Substring(2, 2), hex.Substring(4, 2), hex.Substring(6, 2), hex.Substring(8, 2), hex.Substring(10, 2));
        }
    }
}
