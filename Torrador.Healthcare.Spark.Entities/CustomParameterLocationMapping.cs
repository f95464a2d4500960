/*
 * Row linking an organization's custom parameter, by category and parameter id, to a location id.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class CustomParameterLocationMapping
    {
        public int OrganizationId { get; set; }
        public int CategoryId { get; set; }
        public int ParameterId { get; set; }
        public int LocationId { get; set; }
    }
}
