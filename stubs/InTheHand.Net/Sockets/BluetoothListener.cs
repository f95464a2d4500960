// Stand-in for 32feet.NET's InTheHand.Net.Sockets.BluetoothListener (the library is not served):
// the RFCOMM service is a TCP listener on 127.0.0.1 (port: appSettings BluetoothLoopbackPort), and
// each accepted connection is a BluetoothClient whose stream is the TCP stream.
namespace InTheHand.Net.Sockets
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Listens for connections to a Bluetooth service.
    /// </summary>
    public class BluetoothListener
    {
        private readonly TcpListener listener;

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothListener"/> class.
        /// </summary>
        /// <param name="service">The service class id clients connect to.</param>
        public BluetoothListener(Guid service)
        {
            this.ServiceClass = service;
            this.listener = new TcpListener(IPAddress.Loopback, LoopbackRadio.Port);
        }

        /// <summary>
        /// Gets the service class id.
        /// </summary>
        public Guid ServiceClass { get; private set; }

        /// <summary>
        /// Gets or sets the advertised service name.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Starts listening.
        /// </summary>
        public void Start()
        {
            this.listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.listener.Start();
        }

        /// <summary>
        /// Stops listening; a blocked accept throws.
        /// </summary>
        public void Stop()
        {
            this.listener.Stop();
        }

        /// <summary>
        /// Blocks until a device connects.
        /// </summary>
        public BluetoothClient AcceptBluetoothClient()
        {
            return new BluetoothClient(this.listener.AcceptTcpClient());
        }
    }
}
