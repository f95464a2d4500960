/*
 * Holds one flattened result row for a filtered result list. Nearly every field is text, so dates,
 * values and ids arrive already formatted. Only Time and ResultId are typed values.
 */
using System;

namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class ResultListFilterData
    {
        public string Comment { get; set; }
        public string FValue { get; set; }
        public string PValue { get; set; }
        public string Result { get; set; }
        public string ResultValue { get; set; }
        public string Retest { get; set; }
        public string Status { get; set; }
        public string TestPointName { get; set; }
        public string TestType { get; set; }
        /// <summary>
        /// The raw timestamp. ResultDateString holds a display form of the date beside it.
        /// </summary>
        public DateTime Time { get; set; }
        public string MinRange { get; set; }
        public string MaxRange { get; set; }
        public string TestMethodId { get; set; }

        public string UnitName { get; set; }
        public string Adhoc { get; set; }
        public string ThresholdType { get; set; }

        public string ResultDateString { get; set; }
        public string SamplePlanName { get; set; }
        public string RetestOrder { get; set; }
        public string TesterName { get; set; }
        public string LocationName { get; set; }
        public string HierarchicalLocationName { get; set; }
        public string TimeZoneShortName { get; set; }
        public string MeasurementId { get; set; }

        /// <summary>
        /// The only numeric id here. The test point, test plan and measurement ids are kept as
        /// strings.
        /// </summary>
        public long ResultId { get; set; }
        public string TestpointId { get; set; }

        public string TestPlanId { get; set; }
        public string TestMethodShortName { get; set; }
        public string TestPointDescription { get; set; }
        public string TestPointCustomId { get; set; }
        public string UniqueId { get; set; }

        public string ResultTextVal { get; set; }
    }
}
