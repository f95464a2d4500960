namespace SyncManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model.Json;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// A Spark luminometer for one sync: over USB it listens where the sync manager connects (the
    /// ADB/RNDIS port), over Bluetooth it connects to the sync manager's RFCOMM stand-in. It answers
    /// each message of the sync (JSON framed by #END#) from the result sets it holds, takes the
    /// upgrade file it asks for, and keeps every message it was sent by its type.
    /// </summary>
    public sealed class StandInSpark
    {
        /// <summary>
        /// Holds the text read past the last #END#. One read can hold more than one message or part
        /// of the next, so the rest is kept for the following Read.
        /// </summary>
        private string pending = string.Empty;

        public StandInSpark(string serialNumber)
        {
            this.SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }

        /// <summary>
        /// Gets the versions the device reports it runs (CheckCurrentSoftwareRequest).
        /// </summary>
        public string ApplicationVersion { get; set; } = "0.9.0";

        /// <summary>
        /// Gets the result sets: each a plan's id and name and the measurements taken in it.
        /// </summary>
        public List<Tuple<int, string, TestResultModel[]>> ResultSets { get; } = new List<Tuple<int, string, TestResultModel[]>>();

        /// <summary>
        /// Gets the messages received, by type, in their order.
        /// </summary>
        public List<KeyValuePair<string, JObject>> Received { get; } = new List<KeyValuePair<string, JObject>>();

        /// <summary>
        /// Gets the upgrade file the sync manager sent.
        /// </summary>
        public byte[] Upgrade { get; private set; }

        public IEnumerable<JObject> All(string type)
        {
            return this.Received.Where(message => message.Key == type).Select(message => message.Value);
        }

        /// <summary>
        /// Waits on 127.0.0.1:port for the sync manager (USB) and syncs once.
        /// </summary>
        public Task ServeOnce(int port)
        {
            // Started before the task, so the port already listens when ServeOnce returns and
            // before the sync manager connects.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            return Task.Run(() =>
            {
                try
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        this.Sync(client.GetStream());
                    }
                }
                finally
                {
                    // Frees the port even when the sync fails, so a later sync can listen on it
                    // again.
                    listener.Stop();
                }
            });
        }

        /// <summary>
        /// Connects to the sync manager's Bluetooth service on 127.0.0.1:port and syncs once.
        /// </summary>
        public Task ConnectTo(int port)
        {
            return Task.Run(() =>
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    this.Sync(client.GetStream());
                }
            });
        }

        private void Sync(NetworkStream stream)
        {
            // A read waits up to 600000 ms, ten minutes, before it fails.
            stream.ReadTimeout = 600000;
            string type;
            do
            {
                var text = this.Read(stream);
                var message = JObject.Parse(text);
                // A message carries Type either at the top or inside MessageDetail; a message with
                // neither throws.
                type = (string)(message["Type"] ?? message["MessageDetail"]["Type"]);
                this.Received.Add(new KeyValuePair<string, JObject>(type, message));
                var answer = this.Answer(type, message);
                // A null answer means the message gets no reply, as for MarkResultUploaded and
                // Disconnect.
                if (answer != null)
                {
                    Write(stream, answer);
                }

                // For an upgrade with a file name, the file information is sent first. Then the
                // 4-byte length and the file are read, and only after that is
                // SoftwareUpgradeResponse written.
                if (type == "SoftwareUpgradeRequest" && !string.IsNullOrEmpty((string)message["ApplicationFileName"]))
                {
                    var length = new byte[4];
                    ReadExactly(stream, length);
                    // The length is read in BitConverter's byte order, the order
                    // DeviceCommunicator uses ahead of binary data.
                    this.Upgrade = new byte[BitConverter.ToInt32(length, 0)];
                    ReadExactly(stream, this.Upgrade);
                    Write(stream, JsonHelper.JsonSerializer(new MessageDetail { Type = "SoftwareUpgradeResponse", StatusCode = 200 }));
                }
            }
            while (type != "Disconnect");
        }

        private string Answer(string type, JObject message)
        {
            switch (type)
            {
                case "CONNECTED":
                    // CONNECTED is answered with plain text, not JSON.
                    return "APP_CONNECTED";
                case "GetVersionRequest":
                    return JsonHelper.JsonSerializer(new GetVersionResponse
                    {
                        MessageDetail = new MessageDetail { Type = "GetVersionResponse", StatusCode = 200, OSType = "Android" },
                        Version = new DevVersionInfo { strInstSerialNumber = this.SerialNumber, strSoftwareVersionNumber = "1.0.9.15", strLMFullVersionName = "1.0.9.15", strInstHardwareRevision = "2", strOS = "7.1", strFirmware = "1.0.0", PlatformModelNo = "Spark", isDBClear = false }
                    });
                case "RetrieveResultSummaryRequest":
                    // ResultSetId is the set's place in ResultSets, counted from 1;
                    // CollectSamplePlanResultRequest subtracts 1 to find it. Every set reports the
                    // same fixed date.
                    var sets = this.ResultSets.Select((set, index) => new ResultSetInformation { ResultSetId = index + 1, SPId = set.Item1, MeasurementCount = set.Item3.Length, ResultSetDate = new DateTime(2020, 3, 2, 8, 0, 0, DateTimeKind.Utc) }).ToList();
                    return JsonHelper.JsonSerializer(new ResultSummaryMessage
                    {
                        MessageDetail = new MessageDetail { Type = "RetrieveResultSummaryResponse", StatusCode = 200 },
                        SPResults = this.ResultSets.Select(set => new SamplePlanInformation { SPId = set.Item1, SPName = set.Item2 }).ToList(),
                        ResultsSet = sets,
                        TotalResultSets = sets.Count,
                        TotalMeasurementCount = sets.Sum(set => set.MeasurementCount)
                    });
                case "CollectSamplePlanResultRequest":
                    // An id below 1 or past the last set throws.
                    var measurements = this.ResultSets[(int)message["ResultSetId"] - 1].Item3;
                    return JsonHelper.JsonSerializer(new SamplePlanResultData
                    {
                        MessageDetail = new MessageDetail { Type = "CollectSamplePlanResultResponse", StatusCode = 200 },
                        Results = measurements.Select(result => new SamplePlanResults { Result = result, CommentsText = string.Empty, Parameters = new List<CustomParameterModel>() }).ToList()
                    });
                case "CheckTestPointImageRequireRequest":
                    // Zero images are required, so the sync manager sends no image data.
                    return JsonHelper.JsonSerializer(new DeviceTestPointImageRequest { ImageCount = 0, TestPointDetail = new List<TestPointImageList>() });
                case "CheckCurrentSoftwareRequest":
                    return JsonHelper.JsonSerializer(new SoftwareUpgradeInformation { CurrentApplicationversion = this.ApplicationVersion, CurrentFirmwareVersion = "1.0.0", CurrentOSVersion = "1.0.0", CurrentSparkServiceVersion = "1.0.0" });
                case "SoftwareUpgradeRequest":
                    return JsonHelper.JsonSerializer(new DownloadFileInfomation { FileName = (string)message["ApplicationFileName"] });
                case "MarkResultUploaded":
                case "Disconnect":
                    return null;
                default:
                    // Any other request gets a 200 reply whose type has Request turned into
                    // Response; for example, ApplicationDataRequest gives ApplicationDataResponse.
                    return JsonHelper.JsonSerializer(new MessageDetail { Type = type.Replace("Request", "Response"), StatusCode = 200 });
            }
        }

        private string Read(Stream stream)
        {
            var buffer = new byte[8192];
            int end;
            // Reads until the buffered text holds a whole message. The search is ordinal, so
            // culture does not affect the match.
            while ((end = this.pending.IndexOf("#END#", StringComparison.Ordinal)) < 0)
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0)
                {
                    // A connection closed before the marker ends the sync with the text received
                    // so far.
                    throw new EndOfStreamException("The sync manager closed the connection after: " + this.pending);
                }

                this.pending += Encoding.UTF8.GetString(buffer, 0, read);
            }

            var message = this.pending.Substring(0, end);
            // 5 is the length of #END#; the marker itself is dropped.
            this.pending = this.pending.Substring(end + 5);
            return message;
        }

        private static void ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                // Read can return fewer bytes than asked for, so it is called until the buffer is
                // full.
                read += stream.Read(buffer, read, buffer.Length - read);
            }
        }

        private static void Write(Stream stream, string message)
        {
            // Every message, plain text included, ends with the marker the reading side splits on.
            var data = Encoding.UTF8.GetBytes(message + "#END#");
            stream.Write(data, 0, data.Length);
        }
    }
}
