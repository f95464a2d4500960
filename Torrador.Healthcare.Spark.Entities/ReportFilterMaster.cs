/*
 * Saves one named set of report filter choices for an organization and report: a time period or
 * explicit dates, sample plans, test types, locations, parameters and testers held as strings,
 * retest and first or final test options, and result value bounds.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ReportFilterMaster
    {
        public int ReportFilterId { get; set; }
        public int OrganizationId { get; set; }
        public string FilterName { get; set; }
        public short ReportId { get; set; }
        public bool IsFavorite { get; set; }
        public short TimePeriod { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        /// <summary>
        /// Each list-like choice, such as sample plans here, is kept as one string field rather
        /// than as a related collection.
        /// </summary>
        public string SamplePlans { get; set; }
        public short ResultFilter { get; set; }
        public string TestTypes { get; set; }
        public bool IncludeRetest { get; set; }
        public string Locations { get; set; }
        public string Parameters { get; set; }
        public string AdditionalResultFilter { get; set; }
        /// <summary>
        /// ResultValueMax and ResultValueMin are nullable doubles, the same type as ResultValue on
        /// TestPointResult.
        /// </summary>
        public Nullable<double> ResultValueMax { get; set; }
        public Nullable<double> ResultValueMin { get; set; }
        public string Testers { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<int> DateOptionSelected { get; set; }
        public Nullable<bool> includeFirstTest { get; set; }
        public Nullable<bool> includeFinalTest { get; set; }
        public Nullable<System.DateTime> LastViewedDate { get; set; }
        public int ReportStatus { get; set; }
    }
}
