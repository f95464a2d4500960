/*
 * Holds only a feature id in this partial class.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class FeatureMaster
    {
        public int FeatureId { get; set; }
    }
}
