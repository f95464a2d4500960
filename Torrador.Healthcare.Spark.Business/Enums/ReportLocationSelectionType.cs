namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Test point selections of a report (as Common.ReportTestPointSelection).
    /// </summary>
    public enum ReportLocationSelectionType
    {
        /// <summary>
        /// Test points of the locations the user chose.
        /// </summary>
        Location = (short)ReportTestPointSelection.ByLocation
    }
}
