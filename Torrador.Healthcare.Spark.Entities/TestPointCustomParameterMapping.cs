/*
 * Attaches a custom parameter, within a category and optionally at a given version, to one test
 * point version.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPointCustomParameterMapping
    {
        public int OrganizationId { get; set; }
        public int TestPointId { get; set; }
        public short TestPointVersion { get; set; }
        public int CategoryId { get; set; }
        public int ParameterId { get; set; }
        public Nullable<short> ParameterVersion { get; set; }
    }
}
