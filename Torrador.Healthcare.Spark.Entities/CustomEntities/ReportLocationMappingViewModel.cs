using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A location that a report can be mapped to.
    /// </summary>
    public class ReportLocationMappingViewModel
    {
        /// <summary>
        /// The location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// The location version.
        /// </summary>
        public short LocationVersion { get; set; }

        /// <summary>
        /// The parent location id.
        /// </summary>
        public Nullable<int> ParentLocationId { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// The location test point count.
        /// </summary>
        public int LocationTestPointCount { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The is selected.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
