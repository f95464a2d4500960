namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// Constants of the device master data service.
    /// </summary>
    public static class ApplicationConstants
    {
        /// <summary>
        /// The model number of an NG3 device.
        /// </summary>
        public const string MODEL_NG3 = "NG3";

        /// <summary>
        /// The source name of the sync manager.
        /// </summary>
        public const string SMSERVICE = "SPARK_SM";

        /// <summary>
        /// The source name of the web application.
        /// </summary>
        public const string WEBAPPSOURCE = "SPARK_WEBAPP";

        /// <summary>
        /// The message type of the master data response.
        /// </summary>
        public const string GETMASTERDATARESPONSE = "GetMasterDataResponse";

        /// <summary>
        /// The message type of the test point image response.
        /// </summary>
        public const string GETTESTPOINTIMAGEDATARESPONSE = "GetTestPointImageDataResponse";

        /// <summary>
        /// The organization name logged when the workflow is unknown.
        /// </summary>
        public const string TELNERIO = "TELNERIO";

        /// <summary>
        /// The format of dates sent to devices.
        /// </summary>
        public const string DATEFORMAT = @"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'";
    }
}
