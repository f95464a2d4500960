namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A first-level location (plant) a luminometer is mapped to.
    /// </summary>
    public class LmPlantMapping
    {
        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }
    }
}
