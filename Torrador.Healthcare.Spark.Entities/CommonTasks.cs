/*
 * Holds a common task: its key, the feature group it belongs to, the URLs to add and to view, and
 * its image name.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class CommonTasks
    {
        public int CommonTaskId { get; set; }
        public short FeatureGroupKey { get; set; }
        public string CommonTaskKey { get; set; }
        public string AddUrl { get; set; }
        public string ViewUrl { get; set; }
        public string ImageName { get; set; }
    }
}
