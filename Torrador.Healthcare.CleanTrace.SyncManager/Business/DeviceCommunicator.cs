namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Configuration;
    using System.Net.Sockets;
    using System.Diagnostics;
    using Torrador.Healthcare.CleanTrace.SyncManager.Data;
    using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
    using Torrador.Healthcare.Spark.Common.Logging;

    /// <summary>
    /// A class that define the method used for communication between devide and Sync manager
    /// </summary>
    public class DeviceCommunicator : ICommunicator
    {
        /// <summary>
        /// base path of log file.
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];

        /// <summary>
        /// log file name.
        /// </summary>
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        /// <summary>
        /// A variable holds stream object of network to communicate
        /// </summary>
        private NetworkStream commStream;

        /// <summary>
        /// Text read after the end marker of the last message, kept for the next read.
        /// </summary>
        private string pendingText = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommunicator" /> class
        /// </summary>
        /// <param name="CommStream">network object.</param>
        public DeviceCommunicator(NetworkStream CommStream)
        {
            this.commStream = CommStream;
        }

        /// <summary>
        /// Gets or sets the transport stream used.
        /// </summary>
        public NetworkStream Stream
        {
            get
            {
                return this.commStream;
            }

            set
            {
                this.commStream = value;
            }
        }

        /// <summary>
        /// To send Message to device 
        /// </summary>
        /// <param name="data">This param will represent the in byte array format</param>
        /// <returns>true if message is sent successfully.</returns>
        public bool SendMsgToClient(byte[] data)
        {
            // Binary frames carry a 4-byte length prefix and no end marker. The prefix uses
            // BitConverter's host byte order, which is little-endian on x86. A 1000-byte payload
            // goes out as 4 + 1000 = 1004 bytes.
            Logger log = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);

            ////Send length of message as Int [4bytes] first 
            int length = data.Length;
            byte[] lenArray = new byte[4]; //reserved 4 byte for length;

            //// Convert length int to bytearray
            lenArray = BitConverter.GetBytes(length);

            //// Write the byte array to the stream
            this.commStream.Write(lenArray, 0, 4);

            //// Write data to stream
            bool sent = false;

            // The length prefix is written before this try, so an exception from that write
            // reaches the caller instead of making the method return false.
            try
            {
                //// Write the byte array to the stream
                this.commStream.Write(data, 0, data.Length);
                sent = true;
            }
            catch (System.IO.FileFormatException fileEx)
            {
                log.Log(Category.Information, fileEx.Message);                 
            }
            catch (System.ArrayTypeMismatchException arrayEx)
            {
                log.Log(Category.Information, arrayEx.Message);                 
            }
            catch (Exception ex)
            {
                log.Log(Category.Information, ex.Message);                 
            }

            return sent;
        }

        /// <summary>
        /// To send string message to device 
        /// </summary>
        /// <param name="msg">This param will represent the string data</param>
        /// <param name="logMessageRequire">true if require to log message.</param>
        /// <returns>true if message is sent successfully.</returns>
        public bool SendMsgToClient(string msg, bool logMessageRequire)
        {
            Logger log = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            // Text messages are framed only by this trailing marker. A reader that splits on the
            // first "#END#", as ReceiveResponseFromClient does, would cut a message that already
            // contains the marker.
            msg = msg + "#END#";

            //// log the message
            if (logMessageRequire)
            {
                log.Log(Category.Information, "Message to device :- " + msg);
            }

            byte[] data = Encoding.UTF8.GetBytes(msg);

            //// Write data to stream
            bool sent = false;

            try
            {
                //// Write the byte array to the stream
                this.commStream.Write(data, 0, data.Length);
                sent = true;
                // This logs the full message on every successful write, whatever logMessageRequire
                // says.
                log.Log(Category.Information, "Data Sent: " + msg);
            }
            catch (System.IO.FileFormatException fileEx)
            {
                log.Log(Category.Information, fileEx.Message);
            }
            catch (System.ArrayTypeMismatchException arrayEx)
            {
                log.Log(Category.Information, arrayEx.Message);
            }
            catch (ArgumentNullException argEx)
            {
                log.Log(Category.Information, argEx.Message);
            }
            catch (Exception ex)
            {
                log.Log(Category.Information, ex.Message);
            }

            return sent;
        }

        /// <summary>
        /// Recieving the data from client device 
        /// </summary>
        /// <param name="logMessageRequired">whther need to log message or not</param>
        /// <returns>message return from client</returns>
        public string ReceiveResponseFromClient(bool logMessageRequired)
        {
            // Stays empty only if the stream is not readable or nothing was read. If a closed
            // connection or an exception ends the loop, the text accumulated so far is returned
            // without a marker.
            string strText = string.Empty;
            Logger log = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);

            try
            {
                //// Read the buffer from stream
                int indexOfEndMessageStr = -1;
                if (this.commStream.CanRead)
                {
                    int recv = 0;
                    strText = this.pendingText;
                    this.pendingText = string.Empty;
                    indexOfEndMessageStr = strText.IndexOf("#END#");
                    //// loop until stream has remainig data
                    while (indexOfEndMessageStr == -1)
                    {
                        byte[] readbuff = new byte[1024 * 8];
                        // Read blocks until bytes arrive and returns 0 once the device has closed
                        // the connection.
                        recv = this.commStream.Read(readbuff, 0, 1024 * 8);               
                        
                        strText = strText + (Encoding.UTF8.GetString(readbuff, 0, recv));

                        //// check whether received data contains the end marker
                        indexOfEndMessageStr = strText.IndexOf("#END#");

                        // The loop gives up when the latest read returned no bytes, as the
                        // device has closed the connection.
                        if (recv <= 0)
                        {
                            // connection closed
                            break;
                        }
                    }

                    // Only text before the first marker is returned; anything read after it is
                    // kept for the next call.
                    if (indexOfEndMessageStr != -1)
                    {
                        //// log the recevied data
                        log.Log(Category.Information, "Data Received: " + strText);

                        //// Remove the end marker from recevied data
                        this.pendingText = strText.Substring(indexOfEndMessageStr + "#END#".Length);
                        strText = strText.Substring(0, indexOfEndMessageStr);

                        // for handle android device accidentally other response will receive
                        if (strText == "KEEP_ALIVE")
                        {
                            strText = string.Empty;
                            // A keep-alive is replaced by the next message. Each consecutive
                            // keep-alive adds one recursive call.
                            strText = this.ReceiveResponseFromClient(logMessageRequired);
                        }
                    }
                }
            }
            catch (System.IO.IOException ioException)
            {
                // Exceptions end the read without being rethrown, and they are logged only when
                // logMessageRequired is true.
                if (logMessageRequired)
                {
                    log.Log(Category.Information, "IO Exception occured while reading data from stream.");
                    log.Log(Category.Exception, ioException);
                }
            }
            catch (System.Net.Sockets.SocketException socketException)
            {
                if (logMessageRequired)
                {
                    log.Log(Category.Information, "Socket Exception occured while reading data from stream.");
                    log.Log(Category.Exception, socketException);
                }
            }
            catch (Exception ex)
            {
                if (logMessageRequired)
                {
                    log.Log(Category.Information, "General Exception occured.");
                    log.Log(Category.Exception, ex);
                }
            }

            //// log the recevied data
            if (logMessageRequired)
            {
                // When the marker was found, the raw text was already logged above, so with this
                // flag set a reply appears twice in the log.
                log.Log(Category.Information, "Receive message from device :- " + strText);
            }

            return strText;
        }
    }
}
