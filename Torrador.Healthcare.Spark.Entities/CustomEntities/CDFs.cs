using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The organization and location ids a location procedure is called with and returns.
    /// </summary>
    public class CDFs
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int organizationId { get; set; }

        /// <summary>
        /// The location ids.
        /// </summary>
        public List<int> locationIds { get; set; }
    }
}
