namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Report date selections (as Common.ReportDateSelection): Custom is a date range.
    /// </summary>
    public enum ReportDateSelectionType
    {
        /// <summary>
        /// A date range.
        /// </summary>
        Custom = (short)ReportDateSelection.DateRange
    }
}
