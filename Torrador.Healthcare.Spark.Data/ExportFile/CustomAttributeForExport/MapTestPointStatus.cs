namespace Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport
{
    /// <summary>
    /// class for Map Test Point Status
    /// </summary>
    public class MapTestPointStatus : System.Attribute
    {
        /// <summary>
        /// Gets or sets a value indicating whether [map status as string].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [map status as string]; otherwise, <c>false</c>.
        /// </value>
        public bool MapStatusAsString { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapTestPointStatus"/> class.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        public MapTestPointStatus(bool status)
        {
            // The marker carries only this flag. TestPointEntity.Status in this layer passes true,
            // so the false case is never set here.
            this.MapStatusAsString = status;
        }
    }
}
