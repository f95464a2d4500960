namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    using System;
    using System.IO.Ports;
    using System.Linq;

    /// <summary>
    /// Handles send receive operation in the serial port
    /// </summary>
    public class SerialCommPort
    {
        /// <summary>
        /// Serial port handler
        /// </summary>
        private SerialPort SerialPortHandler;

        /// <summary>
        /// Initializes a new instance of the SerialCommPort class
        /// </summary>
        internal SerialCommPort() 
        { 
        }

        /// <summary>
        /// Close the serial port
        /// </summary>
        /// <returns>true if closed, false otherwise</returns>
        public Boolean Close()
        {
            Boolean bReturnValue = true;

            // try to close the port
            try
            {
                // close the port
                if (this.SerialPortHandler.IsOpen)
                {
                    this.SerialPortHandler.Close();
                }
            }
            catch
            {
                // set the return value
                bReturnValue = false;
            }

            // return the result
            return bReturnValue;
        }

        /// <summary>
        /// Open the serial port
        /// </summary>
        /// <returns>true if opened, false otherwise</returns>
        public Boolean Open(String portName)
        {
            // try to open the serial port
            try
            {
                // Any other port name opens nothing and still returns true.
                if (portName == "EMMC_FW_UPGRADE")
				{
					// variables

					Boolean found = false;

					Int32 numberOfFoundPorts = 2;

					Byte[] bytesReceived = new Byte[500];

					Byte[] enterCommand = { 0x0D };
					Byte[] fastbootAndEnterCommand = { 0x66, 0x61, 0x73, 0x74, 0x62, 0x6F, 0x6F, 0x74, 0x0D };

					// Only the last two names are used. The last one becomes the main port and the
					// one before it the secondary port.
					SerialPorts = SerialPort.GetPortNames();

					// get the serial ports
					foreach (String portNameToCheck in SerialPorts.Reverse())
					{
						// check if two ports found
						if (numberOfFoundPorts == 2)
						{
							// assign main port
							MainSerialPort = portNameToCheck;
							numberOfFoundPorts--;
						}
						else if (numberOfFoundPorts == 1)
						{
							// assign sceondary port
							SecondarySerialPort = portNameToCheck;
							numberOfFoundPorts--;
						}
					}

					// initialize serial port
					this.SerialPortHandler = new SerialPort(SecondarySerialPort, 115200, Parity.None, 8, StopBits.One);

					// when a driver sets the condition Data Terminal Ready (DTR) to false (low),
					// it means something abnormal happened.In such cases, the port has to be opened again
					this.SerialPortHandler.DtrEnable = true;
					this.SerialPortHandler.RtsEnable = true;

					// A read or write that passes these 2000 ms limits throws, and the catch below
					// turns that into false.
					this.SerialPortHandler.ReadTimeout = 2000;
					this.SerialPortHandler.WriteTimeout = 2000;

					// open serial port
					if (this.SerialPortHandler.IsOpen == false)
					{
						this.SerialPortHandler.Open();
						System.Threading.Thread.Sleep(100);
					}

					// Waits for the device to settle before the wake-up writes. Shortening these
					// delays changes the timing the device sees.
					System.Threading.Thread.Sleep(3000);

					// send enter command to wake up service port first
					this.SerialPortHandler.Write(enterCommand, 0, enterCommand.Length);
					System.Threading.Thread.Sleep(10);

					this.SerialPortHandler.Write(enterCommand, 0, enterCommand.Length);
					System.Threading.Thread.Sleep(100);
					this.SerialPortHandler.Close();
					System.Threading.Thread.Sleep(3000);

					this.SerialPortHandler = new SerialPort(MainSerialPort, 115200, Parity.None, 8, StopBits.One);

					this.SerialPortHandler.DtrEnable = true;
					this.SerialPortHandler.RtsEnable = true;

					// timeout value
					this.SerialPortHandler.ReadTimeout = 2000;
					this.SerialPortHandler.WriteTimeout = 2000;

					// open serial port
					if (this.SerialPortHandler.IsOpen == false)
					{
						this.SerialPortHandler.Open();
						System.Threading.Thread.Sleep(100);
					}

					// check if main serial port is in fastboot
					while (found == false && EmmcFwUpgradeCanceled == false)
					{
						this.SerialPortHandler.Write(enterCommand, 0, enterCommand.Length);
						System.Threading.Thread.Sleep(100);

						// if we get response
						int CountReceived = this.SerialPortHandler.BytesToRead;
						// Only a reply of 1 to 19 bytes is searched for the marker. Longer replies
						// are drained as noise.
						if (CountReceived > 0 && CountReceived < 20)
						{
							this.SerialPortHandler.Read(bytesReceived, 0, CountReceived);
							for (int i = 0; i < CountReceived && EmmcFwUpgradeCanceled == false; i++)
							{
								if (bytesReceived[i] == 0x55 && bytesReceived[i + 1] == 0x2D && bytesReceived[i + 2] == 0x42 && bytesReceived[i + 3] == 0x6F && bytesReceived[i + 4] == 0x6F && bytesReceived[i + 5] == 0x74)
								{
									// Stale input is cleared so the next search sees only the
									// reply to the command below.
									int n = 0;
									int bytesToClear = this.SerialPortHandler.BytesToRead;
									/* Read/clear uart RX buffer */
									for (n = 0; n < bytesToClear; n += 500)
									{
										this.SerialPortHandler.Read(bytesReceived, 0, 500);
									}

									// Send fastboot command again
									this.SerialPortHandler.Write(fastbootAndEnterCommand, 0, fastbootAndEnterCommand.Length);

									System.Threading.Thread.Sleep(100);

									// Ping till we are in fastboot and fastboot enter command doesn't return "waitng for any device" 
									while (found == false && EmmcFwUpgradeCanceled == false)
									{
										// check the response
										int BytesToRead = this.SerialPortHandler.BytesToRead;

										// if we received response
										if (BytesToRead > 0)
										{
											int l = 0;
											/* read byte by byte to search finished */
											// Read/clear uart RX buffer
											int bytesRead = this.SerialPortHandler.Read(bytesReceived, 0, Math.Min(BytesToRead, bytesReceived.Length));

											for (l = 0; l + 15 < bytesRead; l++)
											{
												/* Received respond "Fastboot entered" */
												if (bytesReceived[l] == 0x46 && bytesReceived[l + 1] == 0x61 && bytesReceived[l + 2] == 0x73 && bytesReceived[l + 3] == 0x74 && bytesReceived[l + 4] == 0x62 && bytesReceived[l + 5] == 0x6F && bytesReceived[l + 6] == 0x6F && bytesReceived[l + 7] == 0x74 && bytesReceived[l + 8] == 0x20 && bytesReceived[l + 9] == 0x65 && bytesReceived[l + 10] == 0x6e && bytesReceived[l + 11] == 0x74 && bytesReceived[l + 12] == 0x65 && bytesReceived[l + 13] == 0x72 && bytesReceived[l + 14] == 0x65 && bytesReceived[l + 15] == 0x64)
												{
													// all done
													return true;
												}
											}
										}

										System.Threading.Thread.Sleep(10);
									}
								}
							}
						}
						else if (CountReceived > 0)
						{
							/* Read/clear uart RX buffer */
							// Recieve some garbage data
							while (CountReceived > 0)
							{
								// The loop drains in steps of 100. For example, 250 pending bytes
								// take three reads.
								this.SerialPortHandler.Read(bytesReceived, 0, 100);

								if (CountReceived > 100)
								{
									CountReceived = CountReceived - 100;
								}
								else
								{
									CountReceived = 0;
								}
							}
						}
					}

					// close the port if the upgrade was canceled
					if (EmmcFwUpgradeCanceled)
					{
						// After a cancel the method still returns true. Callers must check
						// EmmcFwUpgradeCanceled to tell the two outcomes apart.
						this.Close();
					}
				}

                // all done
                return true;
            }
            catch
            {
                // found an exception
                this.Close();
                return false;
            }
        }

        /// <summary>
        /// The main serial port
        /// </summary>
        public static String MainSerialPort;

        /// <summary>
        /// The secondary serial port
        /// </summary>
        public static String SecondarySerialPort;

        /// <summary>
        /// All serial ports
        /// </summary>
        public static String[] SerialPorts;

        /// <summary>
        /// Flag on if EMMC fw ugrade is canceled by user
        /// </summary>
        public static Boolean EmmcFwUpgradeCanceled = false;
    }
}
