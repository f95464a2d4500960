namespace Torrador.Healthcare.Spark.Data.StringTranslation
{
    /// <summary>
    /// Request from Enum to get translated string from request.
    /// </summary>
    public enum RequestedFrom
    {
        /// <summary>
        /// None
        /// </summary>
        None = 2,

        /// <summary>
        /// Application
        /// </summary>
        Application = 0,

        /// <summary>
        /// Service
        /// </summary>
        Service = 1,

        /// <summary>
        /// No requester (the business services' name for None)
        /// </summary>
        Unknown = None,

        /// <summary>
        /// A saved report
        /// </summary>
        SavedReport = 3,

        /// <summary>
        /// A scheduled PDF report
        /// </summary>
        SchedulePdfReport = 4,

        /// <summary>
        /// The web app's report pages, which send the user's own locale (as Application)
        /// </summary>
        Web = Application,

        /// <summary>
        /// The web app's report viewer page (as Application)
        /// </summary>
        Reports = Application,

        /// <summary>
        /// The web app's PDF reports (as Application)
        /// </summary>
        PdfReports = Application
    }
}
