/*
 * Holds one test result row. Numeric fields are nullable ints, so a missing column value reads as
 * null rather than 0, while pass and fail values stay text.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class TestResultEntity
    {
        public string TestPointName { get; set; }
        public string TestMethodName { get; set; }
        public string TesterName { get; set; }
        public string TestMethodShortName { get; set; }
        public int? Result { get; set; }
        public string ResultDateString { get; set; }
        public string PValue { get; set; }
        public string FValue { get; set; }
        public int? ResultValue { get; set; }
        public string Comment { get; set; }
        public int? Retest { get; set; }
        public int? ThresholdType { get; set; }
        public int? ReTestOrder { get; set; }
        public int? Is3MSwab { get; set; }
        public string TimeZoneShortName { get; set; }
        public int? TestType { get; set; }
    }
}
