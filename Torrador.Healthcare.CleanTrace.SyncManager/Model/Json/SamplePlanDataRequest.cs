using System;
using System.Collections.Generic;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model.Json
{
    /// <summary>
    /// Carries a sample plan's identity: DatabaseId, SamplePlanId and SamplePlanName. It is the
    /// only message in this file with a MessageHeader instead of a MessageDetail, so code that
    /// reads MessageDetail from the other messages does not apply to it.
    /// </summary>
    public class SamplePlanDataMessage
    {
        /// <summary>
        /// Gets/sets DatabaseID.
        /// </summary>
        /// <value>
        /// The database identifier.
        /// </value>
        public string DatabaseId { get; set; }

        /// <summary>
        /// Gets/sets SamplePlanId.
        /// </summary>
        /// <value>
        /// The sample plan identifier.
        /// </value>
        public int SamplePlanId { get; set; }

        /// <summary>
        /// Gets/sets SamplePlanName.
        /// </summary>
        /// <value>
        /// The name of the sample plan.
        /// </value>
        public string SamplePlanName { get; set; }
        /// <summary>
        /// Common.MessageHeaderSize measures a default-constructed MessageHeader, not this
        /// instance, so a header with its members filled in can serialize to a different length
        /// than that figure.
        /// </summary>
        public MessageHeader Header { get; set; }
    }
    /// <summary>
    /// ResultSummaryMessage.SPResults holds this type, not the SPResults class further down, even
    /// though both have SPId and SPName. Changing SPResults does not change what the summary
    /// message carries.
    /// </summary>
    public class SamplePlanInformation
    {
        /// <summary>
        /// Gets/sets SPId.
        /// </summary>
        /// <value>
        /// The sp identifier.
        /// </value>
        public int SPId { get; set; }

        /// <summary>
        /// Gets/sets SPName.
        /// </summary>
        /// <value>
        /// The name of the sp.
        /// </value>
        public string SPName { get; set; }
    }

    /// <summary>
    /// One result set entry in a summary. ResultSetId is an int here but a string in ResultsSets.
    /// When this is deserialized from JSON with no ResultSetDate member, Newtonsoft.Json leaves it
    /// at DateTime.MinValue, and lists that are missing stay null.
    /// </summary>
    public class ResultSetInformation
    {
        /// <summary>
        /// Gets/sets ResultSetId.
        /// </summary>
        /// <value>
        /// The result set identifier.
        /// </value>
        public int ResultSetId { get; set; }

        /// <summary>
        /// Gets/sets SPId.
        /// </summary>
        /// <value>
        /// The sample plan identifier.
        /// </value>
        public int SPId { get; set; }

        /// <summary>
        /// Gets/sets IsUploaded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is uploaded; otherwise, <c>false</c>.
        /// </value>
        public bool IsUploaded { get; set; }

        /// <summary>
        /// Gets/sets MeasurementCount.
        /// </summary>
        /// <value>
        /// The measurement count.
        /// </value>
        public int MeasurementCount { get; set; }

        /// <summary>
        /// Gets/sets ResultSetDate.
        /// </summary>
        /// <value>
        /// The result set date.
        /// </value>
        public DateTime ResultSetDate { get; set; }
    }

    /// <summary>
    /// TotalResultSets and TotalMeasurementCount are separate members, not computed from
    /// ResultsSet, so nothing keeps them consistent. For example, two entries with MeasurementCount
    /// 3 and 4 match totals of 2 and 7 only if the sender fills them in that way. Either list may
    /// be null.
    /// </summary>
    public class ResultSummaryMessage
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets SPResults.
        /// </summary>
        /// <value>
        /// The sp results.
        /// </value>
        public List<SamplePlanInformation> SPResults { get; set; }

        /// <summary>
        /// Gets/sets TotalResultSets.
        /// </summary>
        /// <value>
        /// The total result set.
        /// </value>
        public int TotalResultSets { get; set; }

        /// <summary>
        /// Gets/sets TotalMeasurementCount.
        /// </summary>
        /// <value>
        /// The total Measurement Count.
        /// </value>
        public int TotalMeasurementCount { get; set; }

        /// <summary>
        /// Gets/sets ResultsSet.
        /// </summary>
        /// <value>
        /// The results set.
        /// </value>
        public List<ResultSetInformation> ResultsSet { get; set; }
    }

    /// <summary>
    /// Asks for a single result set. ResultSetId, SPId and ResultSetDate are the same values that
    /// ResultSetInformation carries, so a request can be built from a summary entry.
    /// </summary>
    public class SamplePlanResultRequest
    {
        /// <summary>
        /// Gets/sets ResultSetId.
        /// </summary>
        /// <value>
        /// The result set identifier.
        /// </value>
        public int ResultSetId { get; set; }

        /// <summary>
        /// Gets/sets SPId.
        /// </summary>
        /// <value>
        /// The sample plan identifier.
        /// </value>
        public int SPId { get; set; }

        /// <summary>
        /// Gets/sets ResultSetDate.
        /// </summary>
        /// <value>
        /// The result set date.
        /// </value>
        public DateTime ResultSetDate { get; set; }

        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }
    }

    /// <summary>
    /// Reply that holds the results of one request. Results stays null when the member is missing,
    /// so check it before iterating rather than relying on an empty list.
    /// </summary>
    public class SamplePlanResultData
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets Results.
        /// </summary>
        /// <value>
        /// The results.
        /// </value>
        public List<SamplePlanResults> Results { get; set; }
    }

    /// <summary>
    /// One result together with its comment text and custom parameters. Parameters can be null as
    /// well as empty.
    /// </summary>
    public class SamplePlanResults
    {
        /// <summary>
        /// Gets/sets Result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public TestResultModel Result { get; set; }

        /// <summary>
        /// Gets/sets CommentsText.
        /// </summary>
        /// <value>
        /// The comments text.
        /// </value>
        public string CommentsText { get; set; }

        /// <summary>
        /// Gets/sets Parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        public List<CustomParameterModel> Parameters { get; set; }
    }

    /// <summary>
    /// Pairs the usual MessageDetail with an ApplicationData payload.
    /// </summary>
    public class DeviceApplicationData
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets ApplicationData.
        /// </summary>
        /// <value>
        /// The application data.
        /// </value>
        public ApplicationData ApplicationData { get; set; }
    }

    /// <summary>
    /// Pairs a MasterDataModel payload with MessageDetail. Unlike the other messages here, the
    /// payload is declared before MessageDetail.
    /// </summary>
    public class DeviceMasterData
    {
        /// <summary>
        /// Gets/sets the master data.
        /// </summary>
        /// <value>
        /// The master data.
        /// </value>
        public MasterDataModel MasterData { get; set; }

        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }
    }

    /// <summary>
    /// Version response message object.
    /// </summary>
    public class GetVersionResponse
    {
        /// <summary>
        /// Gets/sets Version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public DevVersionInfo Version { get; set; }

        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }
    }

    /// <summary>
    /// Set Baudrite command message object.
    /// </summary>
    public class SetBaudrateMessage
    {
        /// <summary>
        /// Gets/sets BaudRate.
        /// </summary>
        /// <value>
        /// The baud rate.
        /// </value>
        public int BaudRate { get; set; }
    }

    /// <summary>
    /// Result Data Fields
    /// </summary>
    public class SPResults
    {
        /// <summary>
        /// Gets/sets SPName.
        /// </summary>
        /// <value>
        /// The name of the sp.
        /// </value>
        public string SPName { get; set; }

        /// <summary>
        /// Gets/sets SPId.
        /// </summary>
        /// <value>
        /// The sp identifier.
        /// </value>
        public int SPId { get; set; }
    }

    /// <summary>
    /// ResultsSetId is text here but an int in ResultSetInformation and SamplePlanResultRequest.
    /// Moving between them needs parsing, and non-numeric text will fail int parsing.
    /// </summary>
    public class ResultsSets
    {
        /// <summary>
        /// Gets/sets ResultsSetId.
        /// </summary>
        /// <value>
        /// The results set identifier.
        /// </value>
        public string ResultsSetId { get; set; }

        /// <summary>
        /// Gets/sets MeasurementCount.
        /// </summary>
        /// <value>
        /// The measurement count.
        /// </value>
        public int MeasurementCount { get; set; }
    }

    /// <summary>
    /// TestPointImage requirement request.
    /// </summary>
    public class DeviceTestPointImageRequest
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets TestPointDetail.
        /// </summary>
        /// <value>
        /// The test point detail.
        /// </value>
        public List<TestPointImageList> TestPointDetail { get; set; }

        /// <summary>
        /// Gets/sets ImageCount.
        /// </summary>
        /// <value>
        /// The image count.
        /// </value>
        public short ImageCount { get; set; }
    }

    /// <summary>
    /// TestPoint data class.
    /// </summary>
    public class TestPointImageList
    {
        /// <summary>
        /// Gets/sets TestPointId.
        /// </summary>
        /// <value>
        /// The test point identifier.
        /// </value>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets/sets TestPointVersion.
        /// </summary>
        /// <value>
        /// The test point version.
        /// </value>
        public short TestPointVersion { get; set; }
    }

    /// <summary>
    /// Software upgrade information.
    /// </summary>
    public class SoftwareUpgradeInformation
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets CurrentFirmwareVersion.
        /// </summary>
        /// <value>
        /// The current firmware version.
        /// </value>
        public string CurrentFirmwareVersion { get; set; }

        /// <summary>
        /// Gets/sets CurrentApplicationversion.
        /// </summary>
        /// <value>
        /// The current applicationversion.
        /// </value>
        public string CurrentApplicationversion { get; set; }

        /// <summary>
        /// Gets/sets CurrentOSVersion.
        /// </summary>
        /// <value>
        /// The current os version.
        /// </value>
        public string CurrentOSVersion { get; set; }

        /// <summary>
        /// Gets/sets CurrentSparkServiceVersion.
        /// </summary>
        /// <value>
        /// The current spark service version.
        /// </value>
        public string CurrentSparkServiceVersion { get; set; }
    }

    /// <summary>
    /// File information to be downloaded.
    /// </summary>
    public class DownloadFileInfomation
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets FileName.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }
    }

    /// <summary>
    /// version request message.
    /// </summary>
    public class GetVersionRequest
    {
        /// <summary>
        /// Gets/sets MessageDetail.
        /// </summary>
        /// <value>
        /// The message detail.
        /// </value>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets/sets HostName.
        /// </summary>
        /// <value>
        /// The name of the host.
        /// </value>
        public string HostName { get; set; }

        /// <summary>
        /// Gets/sets CommonServicePort.
        /// </summary>
        /// <value>
        /// The common service port.
        /// </value>
        public string CommonServicePort { get; set; }

        /// <summary>
        /// Gets/sets DeviceServicePort.
        /// </summary>
        /// <value>
        /// The device service port.
        /// </value>
        public string DeviceServicePort { get; set; }

        /// <summary>
        /// Gets/sets DatabaseId.
        /// </summary>
        /// <value>
        /// The database identifier.
        /// </value>
        public string DatabaseId { get; set; }

        /// <summary>
        /// Gets/sets Interface.
        /// </summary>
        /// <value>
        /// The interface.
        /// </value>
        public string Interface { get; set; }
    }
}
