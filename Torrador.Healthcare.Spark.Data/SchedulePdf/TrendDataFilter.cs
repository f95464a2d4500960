/*
 * Holds the report's start and end dates, its date and number formats, its creator and its
 * organization id.
 */
using System;

namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class TrendDataFilter
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string dateOptionSelected { get; set; }
        public string dateFormat { get; set; }
        /// <summary>
        /// Nullable, so no number format can be told apart from the value 0.
        /// </summary>
        public short? numberFormat { get; set; }
        public string CreatedBy { get; set; }
        public int organizationId { get; set; }
    }
}
