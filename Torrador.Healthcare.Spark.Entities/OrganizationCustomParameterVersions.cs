/*
 * Holds one version of a custom parameter, keyed by organization, category, parameter and version
 * number. It carries a name, an optional numeric value, a status and the IsCurrent flag.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationCustomParameterVersions
    {
        public int OrganizationId { get; set; }
        public int OrganizationCategoryId { get; set; }
        public int ParameterId { get; set; }
        public short ParameterVersion { get; set; }
        public string ParameterName { get; set; }
        public Nullable<decimal> ParameterNumericValue { get; set; }
        public short Status { get; set; }
        public bool IsCurrent { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
    }
}
