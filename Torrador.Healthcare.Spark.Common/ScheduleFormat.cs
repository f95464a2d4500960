using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Same values as ReportDeliveryOption: Csv is 1 and Pdf is 2.
    /// </summary>
    public enum ScheduleFormat
    {
        [Description("Csv")]
        Csv = 1,
        [Description("Pdf")]
        Pdf = 2,

        /// <summary>The business services' name for Csv (the scheduled mail's CSV attachment).</summary>
        CleanTrace = Csv,

        CSV = Csv,
        PDF = Pdf
    }
}
