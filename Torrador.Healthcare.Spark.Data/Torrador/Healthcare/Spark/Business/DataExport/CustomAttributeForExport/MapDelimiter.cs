using System;

namespace Torrador.Healthcare.Spark.Business.DataExport.CustomAttributeForExport
{
    /// <summary>
    /// Map Delimiter to each class so we will be able to change the name on run time in case if we required
    /// after particular version
    /// </summary>
    public class MapDelimiter : Attribute
    {
        /// <summary>
        /// Map the current Delimiter with class name
        /// </summary>
        public string MapCurrentDelimiter { get; set; }

        /// <summary>
        /// Constructor for mapping the current delimiter
        /// </summary>
        /// <param name="delimiter">this will replace the entity name for Delimiter</param>
        public MapDelimiter(string delimiter)
        {
            // Stores the value exactly as given. Nothing here checks it for null or empty, so
            // readers of MapCurrentDelimiter must handle both.
            this.MapCurrentDelimiter = delimiter;
        }
    }
}
