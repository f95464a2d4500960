namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A name with a short name, such as a city with its state's short name.
    /// </summary>
    public class NameTag
    {
        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The short name.
        /// </summary>
        public string ShortName { get; set; }
    }
}
