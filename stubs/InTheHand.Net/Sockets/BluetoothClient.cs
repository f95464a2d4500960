// Stand-in for 32feet.NET's InTheHand.Net.Sockets.BluetoothClient (the library is not served): an
// RFCOMM connection is a loopback TCP connection, discovery lists the stand-in radio's devices.
namespace InTheHand.Net.Sockets
{
    using System;
    using System.Net.Sockets;

    /// <summary>
    /// A Bluetooth connection, or the local radio when used for discovery.
    /// </summary>
    public class BluetoothClient : IDisposable
    {
        private readonly TcpClient connection;

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothClient"/> class for discovery.
        /// </summary>
        public BluetoothClient()
        {
        }

        internal BluetoothClient(TcpClient connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Lists the devices in range.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            return LoopbackRadio.Devices().ToArray();
        }

        /// <summary>
        /// Gets the stream of an accepted connection.
        /// </summary>
        public NetworkStream GetStream()
        {
            if (this.connection == null)
            {
                throw new InvalidOperationException("Not connected.");
            }

            return this.connection.GetStream();
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (this.connection != null)
            {
                this.connection.Close();
            }
        }
    }
}
