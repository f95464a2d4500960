namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A custom parameter of a test point as a luminometer downloads it.
    /// </summary>
    public class DeviceCustomParameterEntity
    {
        /// <summary>
        /// The parameter's category id.
        /// </summary>
        public int categoryId { get; set; }

        /// <summary>
        /// The parameter id.
        /// </summary>
        public int ParameterId { get; set; }
    }
}
