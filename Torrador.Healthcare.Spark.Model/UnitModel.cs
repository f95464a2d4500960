namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A unit of measure.
    /// </summary>
    public class UnitModel
    {
        /// <summary>
        /// Gets or sets the application id.
        /// </summary>
        public short ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the unit id.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }
    }
}
