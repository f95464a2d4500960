namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A state's short name, as the suggested plant name reads it.
    /// </summary>
    public class ShortName
    {
        /// <summary>
        /// The short name.
        /// </summary>
        public string ShortNameValue { get; set; }
    }
}
