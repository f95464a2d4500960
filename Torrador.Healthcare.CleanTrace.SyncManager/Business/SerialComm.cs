/*
 * Drives a serial-line exchange with an instrument. CommandNGL turns a command name into one or
 * more text lines, and DispatchMessage writes them field by field. After each line it waits for a
 * four-character acknowledgement, then reads until the text "NGL->PC Ready To Receive" appears.
 * For COLLRESSUMM, GETVERNO, COLLSPRES and COLLUPRES the reply lines are stored in the session
 * object from DeviceSession.GetInstance, which GetVerInfo and ProcessResponse later read back to
 * fill the session's version information. CheckHardware and StepUp open a port configured by
 * InitialiseCommSettings, run SETDATE or SETBAUDRATE, and close it again. The remaining helpers
 * convert between strings and two-byte-per-character arrays, pick fields out of comma-separated
 * lines and sum line checksums.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System.Windows.Forms;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    public class SerialComm
    {
        /// <summary>
        /// Session object captured once in the constructor; DispatchMessage writes reply lines into
        /// its ResultDataList and TotalResultSetCount, and ProcessResponse fills its
        /// VersionInformation.
        /// </summary>
        ISessionType CurrentSessionType;
        /// <summary>
        /// Port used by StepUp, which replaces it with a freshly configured port for each command;
        /// DispatchMessage and the other helpers take a port as a parameter instead of reading this
        /// field.
        /// </summary>
        System.IO.Ports.SerialPort ss = new System.IO.Ports.SerialPort();

        //logfile
        string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        /// <summary>
        /// Together with logFileBasePath, read from application settings when the object is built
        /// and passed to the Logger that DispatchMessage creates on each call.
        /// </summary>
        string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        public SerialComm()
        {
            // CommandNGL does not use this field for sample plan lookups; it calls
            // DeviceSession.GetInstance directly.
            this.CurrentSessionType = DeviceSession.GetInstance();
        }

        /// <summary>
        /// Runs GetBaud, then StepUp with the same command name. Because GetBaud always returns
        /// true, the result is StepUp's result, which is false for any command other than SETDATE
        /// or SETBAUDRATE.
        /// </summary>
        public bool CheckHardware(string strCommand)
        {
            bool bStatus = false;

            if (GetBaud())
            {
                if (StepUp(strCommand))
                {
                    bStatus = true;
                }
            }
            else
            {
                bStatus = false;
            }
            return bStatus;
        }

        /// <summary>
        /// Sends a bare line end through TrySettings. DispatchCr never reports failure, so this
        /// method returns true whatever happens on the port.
        /// </summary>
        public bool GetBaud()
        {
            this.TrySettings();
            return true;
        }

        /// <summary>
        /// Handles only SETDATE and SETBAUDRATE. Each one builds a new port from
        /// InitialiseCommSettings, opens it if needed, runs CommandNGL and closes it. Any other
        /// command leaves bResult false and touches no port.
        /// </summary>
        public bool StepUp(string strCommand)
        {
            bool bResult = false;
            if (strCommand == "SETDATE")
            {
                // Replaces the ss field, so the port configured here is the one that CommandNGL
                // and DispatchMessage receive.
                this.ss = InitialiseCommSettings();

                if (!ss.IsOpen)
                {
                    ss.Open();
                }
                // The 0 has no effect for SETDATE; CommandNGL only uses its rate argument to look
                // up sample plans for the collect and delete commands.
                if (CommandNGL("SETDATE", 0, this.ss))
                {
                    bResult = true;
                    // Reached only when DispatchMessage returned OK, meaning the ready text was
                    // read back from the instrument.
                    MessageBox.Show("Serial Communications is established with the instrument");
                }
                this.ss.Close();
            }
            if (strCommand == "SETBAUDRATE")
            {
                this.ss = InitialiseCommSettings();


                if (!ss.IsOpen)
                {
                    ss.Open();
                }
                // CommandNGL sends rate code 4 for SETBAUDRATE whatever is passed here. SetBaud
                // maps code 4 to 57600, the rate InitialiseCommSettings sets.
                bResult = this.CommandNGL(strCommand, 4, this.ss);
                this.ss.Close();
            }
            return bResult;
        }

        /// <summary>
        /// Returns a new port that has not been opened. When the session has no port name, none of
        /// the settings below are applied and the port keeps SerialPort's own defaults.
        /// </summary>
        public System.IO.Ports.SerialPort InitialiseCommSettings()
        {
            System.IO.Ports.SerialPort ss = new System.IO.Ports.SerialPort();

            if(!string.IsNullOrEmpty(CurrentSessionType.CommPortName))
            { 
                ss.PortName = this.CurrentSessionType.CommPortName;
                // Fixed link settings: 57600 baud, 8 data bits, one stop bit, no parity and no
                // handshake.
                ss.BaudRate = 57600;
                ss.DataBits = 8;
                ss.StopBits = System.IO.Ports.StopBits.One;
                ss.Handshake = System.IO.Ports.Handshake.None;
                ss.Parity = System.IO.Ports.Parity.None;
                // UTF-8 governs string writes and ReadChar; the byte-array writes in
                // DispatchMessage send raw bytes and do not use it.
                ss.Encoding = Encoding.UTF8;
                ss.ReadBufferSize = 2048;
                ss.WriteBufferSize = 6144;
        }
            return ss;
        }

        /// <summary>
        /// Sends every line of strNGLCommand and collects the instrument's reply. Returns OK once
        /// the ready text is seen, 401 - Port Closed if opening the port fails, and 410 if reading
        /// the ready text times out; otherwise it returns the error text recorded in message. For
        /// the four storing commands, the reply is also written into the session.
        /// </summary>
        public string DispatchMessage(string[] strNGLCommand, string strCommand, System.IO.Ports.SerialPort ss)
        {
            string message = null;              //Message to use on error.
            int z;
            string strNGLOut = "", strNGLIn = "";

            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            String UserName = String.Empty;

            // A port that is already open, as one from StepUp is, is reused as it stands. Only a
            // closed port gets its buffer sizes set and is opened here.
            if (!ss.IsOpen)
            {
                ss.ReadBufferSize = 2048;
                ss.WriteBufferSize = 6144;
                try
                {
                    ss.Open();
                }
                catch (Exception ex)
                {
                    System.String strMessage = "ComPort Connection Failed for: " + strCommand;
                    ExceptionManager.LogException(ex, "SyncManager", strMessage);
                    return "401 - Port Closed";
                }
            }

            // Sends a line end and discards pending input, so the first acknowledgement read below
            // starts from an empty buffer.
            DispatchCr(ss);        //added to initialise serial port after it is opened

            // 5000 ms bounds each ReadChar, and it is also the limit of the acknowledgement wait
            // after each line, which reads ReadTimeout back.
            ss.ReadTimeout = 5000;
            ss.WriteTimeout = 1000;
            int intLength = strNGLCommand.Length;

            try
            {
                for (int i = 0; i < intLength; i++)
                {
                    string[] chrSplit;
                    // Each line is split on commas so each field can be encoded on its own. The
                    // commas are written back between fields, so the text on the wire keeps its
                    // shape; for example COLLSPRES,DB1,5 is sent as three fields with two commas.
                    chrSplit = strNGLCommand[i].Split(',');
                    int m = chrSplit.Length;
                    char iin;

                    for (int ii = 0; ii < m; ii++)
                    {

                        byte[] fieldBytes;
                        byte[] asciiBytes = new byte[10];
                        // fieldBytes holds two bytes per character, character code first and then
                        // zero; for example SET gives 83,0,69,0,84,0.
                        fieldBytes = StringToByteArray(chrSplit[ii]);

                        if (fieldBytes.Length > 0 && containsunicode(fieldBytes))
                        {
                            // Frames the field with the characters 0 and 1 on each side, each
                            // written one at a time, and sends the byte pairs high byte first.
                            char[] cStart = { Convert.ToChar("0"), Convert.ToChar("1") };
                            char[] cEnd = { Convert.ToChar("0"), Convert.ToChar("1") };
                            ss.Write(cStart, 0, 1);
                            ss.Write(cStart, 1, 1);
                            // Swaps each pair, turning low-byte-first into high-byte-first. It
                            // relies on an even byte count, which StringToByteArray always
                            // produces.
                            for (int j = 0; j < fieldBytes.Length; j = j + 2)
                            {

                                byte cTemp;
                                cTemp = fieldBytes[j];
                                fieldBytes[j] = fieldBytes[j + 1];
                                fieldBytes[j + 1] = cTemp;
                            }
                            ss.Write(fieldBytes, 0, fieldBytes.Length);
                            ss.Write(cEnd, 0, 1);
                            ss.Write(cEnd, 1, 1);
                        }
                        else
                        {
                            // Keeps only the even-index bytes, recovering one byte per character;
                            // for example the 14 bytes for SETDATE become the 7 ASCII bytes that
                            // are written.
                            int intCounter = fieldBytes.Length / 2;
                            System.Array.Resize(ref asciiBytes, intCounter);
                            for (int ij = 0; ij < asciiBytes.Length; ij++)
                            {
                                asciiBytes[ij] = fieldBytes[ij * 2];
                            }
                            try
                            {
                                // Write errors are logged and sending goes on with the next field.
                                // Only the closed-port and access cases record text in message.
                                ss.Write(asciiBytes, 0, asciiBytes.Length);
                            }
                            catch (TimeoutException exTimeOut)
                            {
                                ExceptionManager.LogException(exTimeOut, "SyncManager", "ComPort TimeOut while Writing Data");
                            }
                            catch (InvalidOperationException exInvalidOperation)
                            {
                                string strMessage = exInvalidOperation.Message;
                                ExceptionManager.LogException(exInvalidOperation, "SyncManager", "Port is Closed");
                                message = "Failed while writing data as port is closed.";
                            }
                            catch (UnauthorizedAccessException exUnauthorizedAccess)
                            {
                                string strMessage = exUnauthorizedAccess.Message;
                                ExceptionManager.LogException(exUnauthorizedAccess, "SyncManager", "Port is Closed");
                                message = "Failed while reading data as port is closed.";
                            }
                        }
                        // A comma goes after every field except the last, rebuilding the
                        // separators that Split removed.
                        if (ii < (chrSplit.Length - 1))
                        {
                            ss.Write(",");

                        }

                    }

                    // The line end closes one command line, and the instrument's acknowledgement
                    // is expected after it.
                    ss.Write("\r\n");
                    strNGLIn = "";
                    strNGLOut = "";
                    iin = '\0';
                    // The acknowledgement wait is bounded by the port's ReadTimeout (5000 ms),
                    // measured with a stopwatch started here.
                    int ackTimeout = ss.ReadTimeout;
                    Stopwatch ackTimer = Stopwatch.StartNew();
                    // *Were * trying to look out for a complete response from the NGL...so 
                    // *some sort of time factor needed
                    //                            
                    do
                    {
                        // Exceptions while polling are logged, and the wait keeps looping until
                        // the four characters arrive or the timer runs out.
                        try
                        {
                            // Polls until at least four characters are buffered, then reads
                            // exactly four and leaves the wait. Until then it re-checks
                            // BytesToRead on each pass.
                            if (ss.BytesToRead > 3)
                            {
                                int l = 0;
                                do
                                {
                                    iin = Convert.ToChar(ss.ReadChar());
                                    strNGLIn += iin.ToString();
                                    l++;
                                } while (l < 4);
                                break;
                            }
                        }
                        catch (TimeoutException exceptionTimeOut)
                        {
                            ExceptionManager.LogException(exceptionTimeOut, "SyncManager", "ComPort TimeOut while Reading Data");
                        }
                        catch (InvalidOperationException ex)
                        {
                            string strMessage = ex.Message;
                            ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
                            message = "Failed while reading data as port is closed.";
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            string strMessage = ex.Message;
                            ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
                            message = "Failed while reading data as port is closed.";
                        }
                    } while (iin != '\n' && ackTimer.ElapsedMilliseconds < ackTimeout);

                    // A CD reply stops sending the remaining lines. RS waits 500 ms and steps i
                    // back before the loop's increment, so the same line is sent again. Any other
                    // reply, including nothing within the timeout, moves on to the next line.
                    if (strNGLIn.Trim() == "CD")
                    {
                        break;
                    }
                    else if (strNGLIn.Trim() == "RS")
                    {


                        System.Threading.Thread.Sleep(500);
                        i--; //resend line
                        continue;
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                string strMessage = ex.Message;
                ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
                message = "Failed while reading data as port is closed.";
            }
            catch (UnauthorizedAccessException ex)
            {
                string strMessage = ex.Message;
                ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
                message = "Failed while reading data as port is closed.";
            }
            // Gives the instrument two seconds before the final reply is read.
            System.Threading.Thread.Sleep(2000);
            //  *Couple of seconds for Clean Trace NGL software to respond...
            // *
            // * Got line back from NGL

            string strReturnValue;

            strNGLOut = "";
            z = 0;
            try
            {
                // Reads one character at a time until the accumulated text contains the ready
                // marker. Each ReadChar may wait up to the 5000 ms ReadTimeout, and a timeout ends
                // the method with 410.
                do
                {
                    strNGLOut += Convert.ToChar(ss.ReadChar()).ToString();
                    z = strNGLOut.IndexOf("NGL->PC Ready To Receive");
                } while ((z == -1));
                // Setting OK here replaces any error text recorded during the write and
                // acknowledgement steps.
                message = "OK"; // ************ OK
            }
            catch (TimeoutException exceptionTimeOut)
            {
                string strMessage = exceptionTimeOut.Message;
                ExceptionManager.LogException(exceptionTimeOut, "SyncManager", "ComPort TimeOut Reading");
                message = "Failed while reading data";
                return "410";
            }
            catch (InvalidOperationException ex)
            {
                string strMessage = ex.Message;
                ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
                message = "Failed while reading data as port is closed.";
            }
            catch (UnauthorizedAccessException ex)
            {
                string strMessage = ex.Message;
                ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
                message = "Failed while reading data as port is closed.";
            }
            strReturnValue = strNGLOut;
            // SENDSP replies are not parsed. For other commands the reply is split on CRLF, with
            // empty lines dropped.
            if (strCommand != "SENDSP")
            {
                string[] strLines;
                strLines = strReturnValue.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                if (strLines.Length > 1)
                {
                    int intIndex;
                    // Only these four commands store their reply; all other commands just return
                    // message.
                    if (strCommand == "COLLRESSUMM" || strCommand == "GETVERNO" || strCommand == "COLLSPRES" || strCommand == "COLLUPRES")
                    {
                        intIndex = 1;
                        int intMaxNoLines = strLines.Length - 3;
                        string[] strNGLResponse = new string[0];
                        CurrentSessionType.TotalResultSetCount = 0;
                        if (intMaxNoLines > 0)
                        {
                            System.Array.Resize(ref strNGLResponse, intMaxNoLines);
                            for (int intLoop = 0; intLoop < intMaxNoLines; intLoop++)
                            {
                                strNGLResponse[intLoop] = strLines[intIndex];
                                intIndex++;
                            }

                            if (strCommand == "COLLUPRES")
                            {
                                CurrentSessionType.ResultDataList.UPSPinfo = strNGLResponse;
                            }
                            if (strCommand == "COLLRESSUMM")
                            {
                                CurrentSessionType.ResultDataList.SpInfo = strNGLResponse;
                                CurrentSessionType.TotalResultSetCount = strNGLResponse.Length;
                            }

                            if (strCommand == "GETVERNO")
                            {
                                // GETVERNO keeps the whole raw reply text rather than the trimmed
                                // lines; GetVerInfo later splits it again.
                                CurrentSessionType.ResultDataList.VerInfo = strReturnValue;
                            }
                            if (strCommand == "COLLSPRES")
                            {
                                try
                                {
                                    // Skips the first two of the already trimmed lines, so exactly
                                    // two lines give an empty array. With one line the array size
                                    // is negative and the creation throws; the catch below only
                                    // logs it, so SpTestInfo keeps its earlier value.
                                    string[] Info2 = new string[strNGLResponse.Length - 2];
                                    int intIndex2 = 2;
                                    int J = 0;
                                    while (intIndex2 < strNGLResponse.Length)
                                    {
                                        Info2[J] = strNGLResponse[intIndex2];
                                        intIndex2++;
                                        J++;
                                    }
                                    CurrentSessionType.ResultDataList.SpTestInfo = Info2;
                                }
                                catch (Exception ex)
                                {
                                    ExceptionManager.LogException(ex, "SyncManager", "SerialComm");

                                }
                            }
                        }
                    }
                }
            }
            ss.Close();


            return message;
        }



        /// <summary>
        /// Splits on double quotes with empty pieces dropped and returns the first piece, so
        /// leading quotes are skipped. For example "abc" in quotes gives abc, and ab"cd gives ab;
        /// an empty or all-quote string gives an empty result.
        /// </summary>
        public string RemoveEscapeChar(string str)
        {
            string strRemoveEscapeChar = "";
            string[] strCharValue = null;
            strCharValue = str.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
            if (strCharValue.Length != 0)
            {
                strRemoveEscapeChar = strCharValue[0];

            }
            else
            {
                strRemoveEscapeChar = "";
            }
            return strRemoveEscapeChar;
        }

        /// <summary>
        /// Scans every element and returns the element after the last one that contains the label;
        /// IndexOf + 1 &gt; 0 is a contains test. The label must not sit on the final element,
        /// because the next element is read. Returns an empty string when nothing matches.
        /// </summary>
        public string TotalResult(string[] Array)
        {
            string res = "";
            if ((Array.Length != 0))
            {
                for (int i = 0; i < Array.Length; i++)
                {
                    if (Array[i].IndexOf("Total Number of Results") + 1 > 0)
                    {
                        res = Array[i + 1];
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Same scan as TotalResult, for the label Number of Result Sets.
        /// </summary>
        public string ResultSet(string[] Array)
        {
            string res = "";
            if ((Array.Length != 0))
            {
                for (int i = 0; i < Array.Length; i++)
                {
                    if (Array[i].IndexOf("Number of Result Sets") + 1 > 0)
                    {
                        res = Array[i + 1];
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Same scan as TotalResult, for the label Actual Number of Results.
        /// </summary>
        public string ActualResult(string[] Array)
        {
            string res = "";
            if ((Array.Length != 0))
            {
                for (int i = 0; i < Array.Length; i++)
                {
                    if (Array[i].IndexOf("Actual Number of Results") + 1 > 0)
                    {
                        res = Array[i + 1];
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Splits on CR and LF separately, so each CRLF leaves an empty piece and real lines sit at
        /// even indexes. For example, A CRLF B CRLF gives A, empty, B, empty, empty, so size is 2
        /// and GETVERNO takes indexes 0 and 2. A null input gives an empty array.
        /// </summary>
        public string[] StringToStringArray(string strCommand, string strResult)
        {
            string[] strArray = new string[0];
            char[] charSeparator = new char[] { '\r', '\n' };
            string[] response = new string[0];

            if (strResult != null)
            {
                string[] result = strResult.Split(charSeparator);
                int size = result.Length / 2;
                response = new string[size];
                if (strCommand == "GETVERNO")
                {
                    int k = 0;
                    for (int j = 0; j < size; j++)
                    {

                        response[j] = result[k];
                        k = k + 2;
                    }
                }
                else
                {
                    // COLLSPRES always yields three entries starting at piece 4. k moves on by two
                    // after an entry that does not contain COLLSPRES; an entry that does keeps k
                    // in place, so the next entry repeats it. Any other command returns the
                    // half-size array with every entry null.
                    if (strCommand == "COLLSPRES")
                    {
                        int k = 4;
                        System.Array.Resize(ref response, 3);
                        for (int j = 0; j < 3; j++)
                        {
                            response[j] = result[k];
                            if (result[k].IndexOf("COLLSPRES") + 1 <= 0)
                            {
                                k = k + 2;
                            }
                        }
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Needs an earlier GETVERNO exchange through DispatchMessage, which stores the raw reply
        /// in VerInfo; a null VerInfo yields an empty list.
        /// </summary>
        public List<string> GetVerInfo()
        {
            var strResult = CurrentSessionType.ResultDataList.VerInfo;
            string[] str = StringToStringArray("GETVERNO", strResult);
            return ProcessResponse(str, "GETVERNO", "", "");
        }

        /// <summary>
        /// Checks the second byte of each pair. The result starts true, and a zero at index 1 sets
        /// it false. After that the loop either keeps setting false or stops at a non-zero byte
        /// without changing it back, so the result is true only when index 1 is non-zero or the
        /// array is empty.
        /// </summary>
        public bool containsunicode(byte[] Bytes)
        {
            bool hasUnicode = true;
            for (int i = 1; i <= Bytes.Length; i += 2)
            {
                if (Bytes[i] > 0)
                {
                    break;
                }
                else
                {
                    hasUnicode = false;
                }
            }
            return hasUnicode;
        }

        /// <summary>
        /// Builds the command lines for strCommand and passes them to DispatchMessage, returning
        /// true only when that returns OK. An unrecognised command produces no lines, so nothing is
        /// sent, but DispatchMessage still waits for the ready text.
        /// </summary>
        public bool CommandNGL(string strCommand, int intRate, System.IO.Ports.SerialPort ss)
        {
            bool status = true;
            string[] strNGLCommand = new string[0];
            int intResent = 0;
            string planDatabaseId = string.Empty;

            switch (strCommand)
            {
                case "GETVERNO":
                    Array.Resize(ref strNGLCommand, 1);
                    strNGLCommand[0] = strCommand;
                    break;
        
                case "COLLUPRES":
                    {
                        Array.Resize(ref strNGLCommand, 1);
                        strNGLCommand[0] = strCommand;
                      
                    }
                    break;
                case "COLLRESSUMM":
                    {
                        Array.Resize(ref strNGLCommand, 1);
                        strNGLCommand[0] = strCommand;
                    }
                    break;
                case "COLLSPRES":
                    {

                        // Here intRate is a sample plan ID, and the matching plan's DatabaseID is
                        // sent with it. If no plan matches, or there are no plans, the ID field is
                        // left empty. For example, plan 5 with DatabaseID DB1 gives
                        // COLLSPRES,DB1,5, and no match gives COLLSPRES,,5.
                        if (DeviceSession.GetInstance().SamplePlans != null)
                        {
                            SamplePlan samplePlan = DeviceSession.GetInstance().SamplePlans.Find(expression => expression.SamplePlanID == intRate);
                            if (samplePlan != null)
                            {
                                planDatabaseId = samplePlan.DatabaseID;
                            }

                        }
                        Array.Resize(ref strNGLCommand, 1);
                        strNGLCommand[0] = strCommand + "," + planDatabaseId + "," + intRate.ToString();
                    }
                    break;

                case "DELSPRES":
                    {

                        // Same plan lookup and line format as COLLSPRES.
                        if (DeviceSession.GetInstance().SamplePlans != null)
                        {
                            SamplePlan samplePlan = DeviceSession.GetInstance().SamplePlans.Find(expression => expression.SamplePlanID == intRate);
                            if (samplePlan != null)
                            {
                                planDatabaseId = samplePlan.DatabaseID;
                            }

                        }
                        Array.Resize(ref strNGLCommand, 1);
                        strNGLCommand[0] = strCommand + "," + planDatabaseId + "," + intRate.ToString();
                    }
                    break;
                case "DELUPRES":
                    {

                      

                        // Same plan lookup and line format as COLLSPRES.
                        if (DeviceSession.GetInstance().SamplePlans != null)
                        {
                            SamplePlan samplePlan = DeviceSession.GetInstance().SamplePlans.Find(expression => expression.SamplePlanID == intRate);
                            if (samplePlan != null)
                            {
                                planDatabaseId = samplePlan.DatabaseID;
                            }

                        }
                        Array.Resize(ref strNGLCommand, 1);
                        strNGLCommand[0] = strCommand + "," + planDatabaseId + "," + intRate.ToString();
                    }
                    break;
                case "DELSP":
                    {

                        // Same plan lookup and line format as COLLSPRES.
                        if (DeviceSession.GetInstance().SamplePlans != null)
                        {
                            SamplePlan samplePlan = DeviceSession.GetInstance().SamplePlans.Find(expression => expression.SamplePlanID == intRate);
                            if(samplePlan != null)
                            {
                                planDatabaseId = samplePlan.DatabaseID;
                            }
                            
                        }
                        Array.Resize(ref strNGLCommand, 1);
                        strNGLCommand[0] = strCommand + "," + planDatabaseId + "," + intRate.ToString();
                    }
                    break;

                case "SETBAUDRATE":
                    // Sends three lines: the command, the rate field line, and the command again.
                    // The rate code is fixed at 4 whatever intRate holds.
                    Array.Resize(ref strNGLCommand, 3);
                    strNGLCommand[0] = strCommand;
                    strNGLCommand[1] = "<Baud Rate>," + 4.ToString();
                    strNGLCommand[2] = strCommand;
                    break;
                case "SETDATE":
                    // Same three-line framing as SETBAUDRATE, with the current local time as the
                    // field line.
                    Array.Resize(ref strNGLCommand, 3);
                    strNGLCommand[0] = strCommand;
                    // Two-digit year and a 24-hour hour without a leading zero. The invariant
                    // culture keeps "/" and ":" as the separators.
                    strNGLCommand[1] = "<Date>," + DateTime.Now.ToString("yy/MM/dd H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    strNGLCommand[2] = strCommand;
                    break;

                // DELALL and DELRES send just the command name, with no fields.
                case "DELALL":
                    Array.Resize(ref strNGLCommand, 1);
                    strNGLCommand[0] = strCommand;
                    break;

                case "DELRES":
                    Array.Resize(ref strNGLCommand, 1);
                    strNGLCommand[0] = strCommand;
                    break;
            }
            // The caller's port is passed through, so DispatchMessage opens it only if the caller
            // has not already done so.
            string StrReturn = DispatchMessage(strNGLCommand, strCommand, ss);
            status = (StrReturn == "OK");
            if (StrReturn == "RS")
            {
                this.CommandNGL(strCommand, intRate, ss);
            }
            intResent += 1;
            return status;
        }

        /// <summary>
        /// Handles only GETVERNO; any other command gives an empty list. Each line is tested
        /// against every label, and for each match the second comma field is stored in the
        /// session's VersionInformation and added as Label: value. For example, Detector Serial
        /// Number,X1 gives Detector Serial Number: X1. The scan stops once eight matches are
        /// counted.
        /// </summary>
        public List<string> ProcessResponse(string[] strNGLResponse, string strCommand, string strReturnError, string strPreviousCommand)
        {
            List<string> strResponse = new List<string>();

            if (strCommand == "GETVERNO")
            {
                string strData;
                int intCounter = 0;
                
                for (int j = 0; j < strNGLResponse.Length; j++)
                {
                    if (strNGLResponse[j].IndexOf("Instrument Serial Number") + 1 > 0)
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strInstSerialNumber = strData;
                        strData = "Instrument Serial Number: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("Instrument Hardware Revision") + 1 > 0)
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strInstHardwareRevision = strData;
                        strData = "Instrument Hardware Revision: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("FPGA Revision") + 1 > 0)
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strFPGARevision = strData;
                        strData = "FPGA Revision: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("Detector Serial Number") + 1 > 0)
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strDetectorSerialNumber = strData;
                        strData = "Detector Serial Number: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("House-keeping PIC Revision") + 1 > 0)
                    { 
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strHousekeepingRevision = strData;
                        strData = "House-keeping PIC Revision: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("Software Version Number") + 1 > 0)
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strSoftwareVersionNumber = strData;
                        strData = "Software Version Number: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("Digital Signature") + 1 > 0)
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strDigitalSignature = strData;
                        strData = "Digital Signature: " + strData;
                        strResponse.Add(strData);
                        intCounter++;
                    }
                    if (strNGLResponse[j].IndexOf("Bootcode Version Number") + 1 > 0) 
                    {
                        strData = GetDelimitedWord_TSB(strNGLResponse[j]);
                        CurrentSessionType.VersionInformation.strBootCode = strData;
                        strData = "Bootcode Version Number: " + strData;
                        strResponse.Add(strData);
                        // The cap keeps the counter from passing 8, the count that ends the scan
                        // below.
                        if (intCounter < 8)
                        {
                            intCounter++;
                        }
                    }
                    if (intCounter == 8)
                    {
                        break;
                    }
                }             
            }

            return strResponse;
        }

        /// <summary>
        /// Returns the second comma-separated field; text with no comma throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetDelimitedWord_TSB(string strin)
        {
            return strin.Split(',')[1];
        }

        public string NGLResponseCheck(string[] strNGLResponse, string strReturnError, int intResent, string strCommand)
        {
            long LCheckSum = 0;
            long LNGLCheckSum = 0;

            strReturnError = "";
            if (strNGLResponse.Length >= 4)
            {

                //CRC sum all line starting at [1] to ending before [len-1] of the total answer
                for (int i = 0; i < strNGLResponse.Length; i++)
                {
                    //The checksum is calculated from the ASCII code of each line plus the checksum separator  
                    //character - which equals 0x17 (ASCII code for End Transmission Block) or 23 (Decimal)
                    if ((i > 0) & (i < (strNGLResponse.Length - 1)))
                    {
                        LCheckSum = (LCheckSum + this.GetCheckSum(strNGLResponse[i]) + 23);
                    }
                    if (i == strNGLResponse.Length - 1)
                    {

                        LNGLCheckSum = Convert.ToInt64(strNGLResponse[i].Split(',')[1]);
                    }
                }
                if (LCheckSum != LNGLCheckSum)
                {

                    if (intResent == 4)
                    {
                        strReturnError = "Checksum";
                    }
                    return "ReSend";
                }
            }

            return "OK";

        }

        /// <summary>
        /// Adds the byte values of the two-byte form. The zero bytes add nothing, so this is the
        /// sum of the ASCII codes; for example AB gives 131. A character outside ASCII counts as
        /// 63, the ? that ASCII encoding substitutes.
        /// </summary>
        public long GetCheckSum(string strLineToCheckSum)
        {
            byte[] str;
            long sum = 0;
            str = this.StringToByteArray(strLineToCheckSum);
            for (int i = 0; i <= (str.Length - 1); i++)
            {
                sum = sum + Convert.ToInt64(str[i]);
            }
            return sum;
        }
        /// <summary>
        /// Returns field intIndex (counting from 1) of strIn, split by a one-character delimiter,
        /// walking both strings in their two-byte forms. j stays even, so j % 2 is 0 and each pair
        /// is compared with the delimiter's two bytes. For example, A,B,C with index 2 and a comma
        /// skips A, passes the comma, copies 66,0 into bout, and stops at the next comma.
        /// </summary>
        public string GetDelimitedWord(string strIn, int intIndex, string chrDelimit)
        {
            byte[] bAsc;
            byte[] bDely;
            byte[] bout = null;

            bAsc = this.StringToByteArray(strIn);
            bDely = this.StringToByteArray(chrDelimit);

            int j = 0;
            int x = 1;
            int i = 1;
            while ((i <= intIndex))
            {
                while ((bAsc[j] != bDely[j % 2]) || (bAsc[j + 1] != bDely[(j % 2 + 1)]))
                {
                    if (i == intIndex)
                    {
                        // Grows bout two bytes at a time. x starts at 1, so the sizes go 2, 4, 6,
                        // and each pair lands at x-1 and x.
                        System.Array.Resize(ref bout, x + 1);
                        bout[x - 1] = bAsc[j];
                        bout[x] = bAsc[j + 1];
                        x = x + 2;
                    }
                    j = j + 2;
                    if (j > bAsc.Length)
                    {
                        break;
                    }
                }
                j = j + 2;
                i = i + 1;
            }
            // bout keeps both bytes of each pair, and the zero bytes are decoded along with the
            // rest.
            return ByteArrayToString(bout);
        }

        /// <summary>
        /// Writes a line end, waits 500 ms and discards whatever came back, clearing stale input.
        /// Port errors are logged, and the method returns true in every case.
        /// </summary>
        public bool DispatchCr(System.IO.Ports.SerialPort ss)
        {
            bool isSuccess = false;
            string message = string.Empty;                      //Message to use on error.
            try
            {
                ss.Write("\r\n");

                System.Threading.Thread.Sleep(500);
                ss.ReadExisting();
            }
            catch (InvalidOperationException ex)
            {
                string strMessage = ex.Message;
                ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
            }
            catch (UnauthorizedAccessException ex)
            {
                string strMessage = ex.Message;
                ExceptionManager.LogException(ex, "SyncManager", "Port is Closed");
            }
            isSuccess = true; 
            return isSuccess;
        }



        /// <summary>
        /// Builds a freshly configured port and sends a line end through DispatchCr; the result is
        /// always true because DispatchCr always returns true.
        /// </summary>
        public bool TrySettings()
        {
            bool isSuccess = false;
            System.IO.Ports.SerialPort ss = this.InitialiseCommSettings();
            if (this.DispatchCr(ss))
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        #region Conversion
        /// <summary>
        /// Decodes the bytes as UTF-8.
        /// </summary>
        public string ByteToUTF16(byte[] ByteData)
        {
            return Encoding.UTF8.GetString(ByteData);
        }

        /// <summary>
        /// Encodes as UTF-16 little-endian, two bytes per character.
        /// </summary>
        public byte[] UTF16ToByte(string UtfData)
        {
            return Encoding.Unicode.GetBytes(UtfData);
        }

        /// <summary>
        /// Plain comma split; an input without commas gives a one-element array.
        /// </summary>
        public string[] CommaSplit(string StringToSplit)
        {
            string[] response = new string[0];
            return StringToSplit.Split(',');
        }


        /// <summary>
        /// Walks byte pairs and checks the second byte of each. Zero passes; 255 with a first byte
        /// from 97 to 159 rewrites the pair in place and sets the result to 1 (for example 100,255
        /// becomes 164,0). Any other non-zero second byte returns 2 at once, leaving earlier
        /// rewrites in the caller's array. Returns 0 when no pair was rewritten.
        /// </summary>
        public int KataCheck(byte[] Bytes)
        {
            int intret = 0;
            for (int i = 1; i <= Bytes.Length; i += 2)
            {
                if (Bytes[i] == 255)
                {
                    //its a kata
                    if (Bytes[i - 1] > 96 & Bytes[i - 1] < 160)
                    {
                        //its a kata
                        //answer lying in even numbered bytes
                        Bytes[i] = 0;
                        Bytes[i - 1] = Convert.ToByte(Bytes[i - 1] + 64);
                        intret = 1;
                    }
                    else
                    {
                        intret = 2;
                        return intret;
                    }
                }
                else if (Bytes[i] > 0)
                {
                    intret = 2;
                    return intret;
                 }
            }
            return intret;
        }

        /// <summary>
        /// Produces two bytes per character, the ASCII code followed by zero; for example AB gives
        /// 65,0,66,0. Non-ASCII characters become 63 through the ASCII encoding, and the result
        /// always has an even length.
        /// </summary>
        public byte[] StringToByteArray(string strInput)
        {
            byte[] strReturn = System.Text.Encoding.ASCII.GetBytes(strInput);
            int len = 2 * strReturn.Length;
            byte[] strUnicode = new byte[len];
            int j = 0;
            for (int i = 0; i <= len - 1; i += 2)
            {

                strUnicode[i] = strReturn[j];
                if (j < strReturn.Length)
                {
                    j = j + 1;
                }

            }
            return strUnicode;
        }


        /// <summary>
        /// Decodes each byte as one ASCII character, zero bytes included.
        /// </summary>
        public string ByteArrayToString(byte[] Bytebuf)
        {
            return System.Text.Encoding.ASCII.GetString(Bytebuf);
        }

        /// <summary>
        /// Maps rate codes 1 to 4 to 9600, 19200, 38400 and 57600; any other code returns null.
        /// </summary>
        public string SetBaud(int intBaud)
        {
            string strBaud = null;
            switch (intBaud)
            {
                case 1:
                    strBaud = "9600";
                    break;
                case 2:
                    strBaud = "19200";
                    break;
                case 3:
                    strBaud = "38400";
                    break;
                case 4:
                    strBaud = "57600";
                    break;
            }
            return strBaud;
        }

        #endregion
    }

}
