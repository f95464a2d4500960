/*
 * Records which custom parameter version, under an organization category, applies to one
 * measurement of a result, with who last edited it and when.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestResultCustomParameterMapping
    {
        public long ResultId { get; set; }
        public int MeasurementId { get; set; }
        public int OrganizationCategoryId { get; set; }
        public short ParameterId { get; set; }
        public short ParameterVersion { get; set; }
        public Nullable<int> EditedBy { get; set; }
        public Nullable<System.DateTime> EditedDate { get; set; }
    }
}
