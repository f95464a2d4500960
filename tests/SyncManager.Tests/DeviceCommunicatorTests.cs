namespace SyncManager.Tests
{
    using System;
    using System.Linq;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using InTheHand.Net.Sockets;
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Xunit;

    /// <summary>
    /// DeviceCommunicator over the stream a Bluetooth connection hands it (the stand-in's loopback
    /// TCP connection), with the test playing the device.
    /// </summary>
    [Collection(SyncManagerCollection.Name)]
    public class DeviceCommunicatorTests : IDisposable
    {
        private readonly BluetoothListener listener;
        private readonly TcpClient device;
        private readonly BluetoothClient connection;
        private readonly DeviceCommunicator communicator;

        public DeviceCommunicatorTests()
        {
            // As BluetoothCommunicationService.Listener does: accept, then wrap the stream.
            this.listener = new BluetoothListener(new Guid("0BBD41FE-3E1C-4A58-ACED-491C2B6801FE")) { ServiceName = "SparkService" };
            this.listener.Start();
            // The device side connects once the listener has started. The connection waits in the
            // backlog until AcceptBluetoothClient takes it; on this single thread the accept would
            // block if it came first.
            this.device = new TcpClient("127.0.0.1", 38399);
            this.connection = this.listener.AcceptBluetoothClient();
            this.communicator = new DeviceCommunicator(this.connection.GetStream());
            // Reads on the device side fail after 5 seconds instead of hanging when nothing
            // arrives.
            this.device.ReceiveTimeout = 5000;
        }

        public void Dispose()
        {
            this.device.Close();
            this.connection.Close();
            this.listener.Stop();
        }

        [Fact]
        public async Task TextMessagesAreFramedByTheEndMarkerAndKeepAlivesAreSkipped()
        {
            Assert.True(this.communicator.SendMsgToClient("{\"Type\":\"GetVersionRequest\"}", true));
            // 33 bytes: the 28-character JSON plus the 5-character #END# marker.
            Assert.Equal("{\"Type\":\"GetVersionRequest\"}#END#", this.ReadFromDevice(33));

            // The reply arrives split over two writes, after a keep-alive.
            var reply = Task.Run(() => this.communicator.ReceiveResponseFromClient(true));
            // The receive runs on its own task because it blocks until a whole message has
            // arrived.
            this.WriteFromDevice("KEEP_ALIVE#END#");
            this.WriteFromDevice("{\"StatusCode\":");
            this.WriteFromDevice("200}#END#");
            // This bounds the wait to 10 seconds. Same checks that the reply finished, not the
            // delay.
            Assert.Same(reply, await Task.WhenAny(reply, Task.Delay(10000)));
            Assert.Equal("{\"StatusCode\":200}", await reply);
        }

        [Fact]
        public async Task MessagesSharingAReadAreEachReturnedAndAClosedConnectionEndsTheRead()
        {
            // Two replies arrive in one write, then the device closes in the middle of a third.
            this.WriteFromDevice("{\"StatusCode\":200}#END#{\"StatusCode\":627}#END#{\"Sta");
            // Closed before reading: the first two replies come from data already received. The
            // third is the partial text returned when the stream ends.
            this.device.Close();
            var replies = Task.Run(() => new[] { this.communicator.ReceiveResponseFromClient(true), this.communicator.ReceiveResponseFromClient(true), this.communicator.ReceiveResponseFromClient(true) });
            Assert.Same(replies, await Task.WhenAny(replies, Task.Delay(10000)));
            Assert.Equal(new[] { "{\"StatusCode\":200}", "{\"StatusCode\":627}", "{\"Sta" }, await replies);
        }

        [Fact]
        public void BinaryDataGoesOutAfterItsLengthAndWithoutEndMarker()
        {
            byte[] firmware = new byte[1000];
            new Random(1).NextBytes(firmware);

            Assert.True(this.communicator.SendMsgToClient(firmware));

            // 1004 bytes: a 4-byte length followed by the 1000 bytes of data.
            byte[] sent = new byte[1004];
            int read = 0;
            while (read < sent.Length)
            {
                read += this.device.GetStream().Read(sent, read, sent.Length - read);
            }

            // The length is read in the machine's byte order, as BitConverter gives it.
            Assert.Equal(1000, BitConverter.ToInt32(sent, 0));
            Assert.Equal(firmware, sent.Skip(4).ToArray());
        }

        private void WriteFromDevice(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            this.device.GetStream().Write(data, 0, data.Length);
            this.device.GetStream().Flush();
            // This lets each write arrive before the next, so the reads see the pieces as they
            // were written.
            System.Threading.Thread.Sleep(200);
        }

        private string ReadFromDevice(int length)
        {
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                read += this.device.GetStream().Read(buffer, read, length - read);
            }

            return Encoding.UTF8.GetString(buffer);
        }
    }
}
