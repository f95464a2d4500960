/*
 * String constants, described as log constants, that name stages of connecting, authenticating,
 * downloading application data, checking device availability, reading device version info,
 * registering devices, retrieving sample plan result summaries, fetching luminometer lists,
 * sending sample plans and baud rates, adding test results and reading level one data. Many stages
 * have a started tag paired with success and failure tags, and most values repeat their constant's
 * name. Because they are const, each value is compiled into every assembly that reads it, so a
 * changed string reaches other assemblies only after they are rebuilt. ExcludeFromCodeCoverage
 * only tells coverage tools to skip the class.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    /// <summary>
    /// Log constants.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LogConstants
    {
        /// <summary>
        /// ESTABLISH_CONNECTION_INITIATED
        /// </summary>
        public const string ESTABLISH_CONNECTION_INITIATED = "ESTABLISH_CONNECTION_INITIATED";

        /// <summary>
        /// AUTHENTICATION_STARTED
        /// </summary>
        public const string AUTHENTICATION_STARTED = "AUTHENTICATION_STARTED";

        /// <summary>
        /// AUTHENTICATION_IS_SUCCESSFUL
        /// </summary>
        public const string AUTHENTICATION_IS_SUCCESSFUL = "AUTHENTICATION_IS_SUCCESSFUL";

        /// <summary>
        /// DOWNLOAD_APPLICATION_DATA_STARTED
        /// </summary>
        public const string DOWNLOAD_APPLICATION_DATA_STARTED = "DOWNLOAD_APPLICATION_DATA_STARTED";

        /// <summary>
        /// DOWNLOADED_APPLICATION_DATA_IS_SUCCESSFUL
        /// </summary>
        public const string DOWNLOADED_APPLICATION_DATA_IS_SUCCESSFUL = "DOWNLOADED_APPLICATION_DATA_IS_SUCCESSFUL";

        /// <summary>
        /// ESTABLISH_CONNECTION_FAILED
        /// </summary>
        public const string ESTABLISH_CONNECTION_FAILED = "ESTABLISH_CONNECTION_FAILED";

        /// <summary>
        /// AUTHENTICATION_IS_FAILED
        /// </summary>
        public const string AUTHENTICATION_IS_FAILED = "AUTHENTICATION_FAILED";

        /// <summary>
        /// DOWNLOADING_APPLICATION_DATA_FAILED
        /// </summary>
        public const string DOWNLOADING_APPLICATION_DATA_FAILED = "DOWNLOADING_APPLICATION_DATA_FAILED";

        /// <summary>
        /// CHECK_DEVICE_AVAILABILTY_STARTED
        /// </summary>
        public const string CHECK_DEVICE_AVAILABILTY_STARTED = "CHECK_DEVICE_AVAILABILTY_STARTED";

        /// <summary>
        /// DEVICE_FOUND
        /// </summary>
        public const string DEVICE_FOUND = "DEVICE_FOUND";

        /// <summary>
        /// NO_DEVICE_FOUND
        /// </summary>
        public const string NO_DEVICE_FOUND = "NO_DEVICE_FOUND";

        /// <summary>
        /// GETTING_DEVICE_VERSIONINFO
        /// </summary>
        public const string GETTING_DEVICE_VERSIONINFO = "GETTING_DEVICE_VERSIONINFO "; 

        /// <summary>
        /// CONNECTED_DEVICE has no failure tag with the same prefix; the nearest failure tag is
        /// DEVICE_CONNECTION_FAILED just below, whose words run in a different order, so search for
        /// both names when tracing connection logging.
        /// </summary>
        public const string CONNECTED_DEVICE = "CONNECTED_DEVICE";

        /// <summary>
        /// DEVICE_CONNECTION_FAILED
        /// </summary>
        public const string DEVICE_CONNECTION_FAILED = "DEVICE_CONNECTION_FAILED";

        /// <summary>
        /// Failure counterpart of GETTING_DEVICE_VERSIONINFO, declared after the device connection
        /// tags rather than beside it, so rename or remove both together if the version-info stage
        /// changes.
        /// </summary>
        public const string GETTING_DEVICE_VERSIONINFO_FAILED = "GETTING_DEVICE_VERSIONINFO_FAILED";

        /// <summary>
        /// DEVICE_REGISTRATION_STARTED
        /// </summary>
        public const string DEVICE_REGISTRATION_STARTED = "DEVICE_REGISTRATION_STARTED";

        /// <summary>
        /// DEVICE_REGISTRATION_IS_SUCCESSFUL
        /// </summary>
        public const string DEVICE_REGISTRATION_IS_SUCCESSFUL = "DEVICE_REGISTRATION_IS_SUCCESSFUL";

        /// <summary>
        /// DEVICE_IS_ALREADY_REGISTERED
        /// </summary>
        public const string DEVICE_IS_ALREADY_REGISTERED = "DEVICE_IS_ALREADY_REGISTERED";

        /// <summary>
        /// DEVICE_REGISTRATION_FAILED
        /// </summary>
        public const string DEVICE_REGISTRATION_FAILED = "DEVICE_REGISTRATION_FAILED";

        /// <summary>
        /// First of four tags for retrieving the sample plan result summary: this started tag, a
        /// count tag, a failure tag and an end tag. Unlike most groups here, this one closes with
        /// END rather than an IS_SUCCESSFUL tag.
        /// </summary>
        public const string RETRIEVING_SAMPLEPLAN_RESULT_SUMMARY_STARTED = "RETRIEVING_SAMPLEPLAN_RESULT_SUMMARY_STARTED";

        /// <summary>
        /// The value ends at IS with no separator, so any count written after it in a log line must
        /// bring its own spacing or punctuation.
        /// </summary>
        public const string RETRIEVED_RESULT_COUNT_IS = "RETRIEVED_RESULT_COUNT_IS";

        /// <summary>
        /// Failure tag for the summary retrieval group, but its name says RESULT where its
        /// neighbours say RESULT_SUMMARY, so a search on the full summary prefix alone does not
        /// find it.
        /// </summary>
        public const string RETRIEVING_SAMPLEPLAN_RESULT_FAILED = "RETRIEVING_SAMPLEPLAN_RESULT_FAILED";

        /// <summary>
        /// Closing tag of the summary retrieval group; its name marks only the end of the stage and
        /// does not say whether retrieval succeeded.
        /// </summary>
        public const string RETRIEVING_SAMPLEPLAN_RESULT_SUMMARY_END = "RETRIEVING_SAMPLEPLAN_RESULT_SUMMARY_END";

        /// <summary>
        /// INTERNAL_SERVER_ERROR
        /// </summary>
        public const string INTERNAL_SERVER_ERROR = "INTERNAL_SERVER_ERROR";

        /// <summary>
        /// GETTING_LUMINOMETER_LIST_STARTED
        /// </summary>
        public const string GETTING_LUMINOMETER_LIST_STARTED = "GETTING_LUMINOMETER_LIST_STARTED";

        /// <summary>
        /// GETTING_LUMINOMETER_LIST_IS_SUCCESSFUL
        /// </summary>
        public const string GETTING_LUMINOMETER_LIST_IS_SUCCESSFUL = "GETTING_LUMINOMETER_LIST_IS_SUCCESSFUL";

        /// <summary>
        /// SENDING_SAMPLE_PLAN_STARTED
        /// </summary>
        public const string SENDING_SAMPLE_PLAN_STARTED = "SENDING_SAMPLE_PLAN_STARTED";

        /// <summary>
        /// GETTING_LUMINOMETER_LIST_FAILED
        /// </summary>
        public const string GETTING_LUMINOMETER_LIST_FAILED = "GETTING_LUMINOMETER_LIST_FAILED";

        /// <summary>
        /// ADDTESTRESULT_IS_SUCCESSFUL
        /// </summary>
        public const string ADDTESTRESULT_IS_SUCCESSFUL = "ADDTESTRESULT_IS_SUCCESSFUL";

        /// <summary>
        /// ADDTESTRESULT_FAILED
        /// </summary>
        public const string ADDTESTRESULT_FAILED = "ADDTESTRESULT_FAILED";

        /// <summary>
        /// SENT_SAMPLE_PLAN
        /// </summary>
        public const string SENT_SAMPLE_PLAN = "SENT_SAMPLE_PLAN";

        /// <summary>
        /// FAILED_TO_SEND_SAMPLE_PLAN
        /// </summary>
        public const string FAILED_TO_SEND_SAMPLE_PLAN = "FAILED_TO_SEND_SAMPLE_PLAN";

        /// <summary>
        /// SENDING_BAUDRATE_STARTED
        /// </summary>
        public const string SENDING_BAUDRATE_STARTED = "SENDING_BAUDRATE_STARTED";

        /// <summary>
        /// SENDING_BAUDRATE_IS_SUCCESSFUL
        /// </summary>
        public const string SENDING_BAUDRATE_IS_SUCCESSFUL = "SENDING_BAUDRATE_IS_SUCCESSFUL";

        /// <summary>
        /// SENDING_BAUDRATE_IS_FAILED
        /// </summary>
        public const string SENDING_BAUDRATE_IS_FAILED = "SENDING_BAUDRATE_IS_FAILED";

        /// <summary>
        /// GETVERSION_REQUEST_STARTED
        /// </summary>
        public const string GETVERSION_REQUEST_STARTED = "GETVERSION_REQUEST_STARTED";

        /// <summary>
        /// GETVERSION_REQUEST_IS_SUCCESSFUL
        /// </summary>
        public const string GETVERSION_REQUEST_IS_SUCCESSFUL = "GETVERSION_REQUEST_IS_SUCCESSFUL";

        /// <summary>
        /// GETVERSION_REQUEST_IS_FAILED
        /// </summary>
        public const string GETVERSION_REQUEST_IS_FAILED = "GETVERSION_REQUEST_IS_FAILED";

        /// <summary>
        /// GETVERSION_RESPONSE_STARTED
        /// </summary>
        public const string GETVERSION_RESPONSE_STARTED = "GETVERSION_RESPONSE_STARTED";

        /// <summary>
        /// GETVERSION_RESPONSE_IS_SUCCESSFUL
        /// </summary>
        public const string GETVERSION_RESPONSE_IS_SUCCESSFUL = "GETVERSION_RESPONSE_IS_SUCCESSFUL";

        /// <summary>
        /// GETVERSION_RESPONSE_IS_FAILED
        /// </summary>
        public const string GETVERSION_RESPONSE_IS_FAILED = "GETVERSION_RESPONSE_IS_FAILED";

        /// <summary>
        /// GETTING_LEVEL_ONE_IS_SUCCESSFUL
        /// </summary>
        public const string GETTING_LEVEL_ONE_IS_SUCCESSFUL = "GETTING_LEVEL_ONE_IS_SUCCESSFUL";

        /// <summary>
        /// GETTING_LEVEL_ONE_STARTED
        /// </summary>
        public const string GETTING_LEVEL_ONE_STARTED = "GETTING_LEVEL_ONE_STARTED";

        /// <summary>
        /// GETTING_LEVEL_ONE_FAILED
        /// </summary>
        public const string GETTING_LEVEL_ONE_FAILED = "GETTING_LEVEL_ONE_FAILED";
    }
}
