using System.Collections.Generic;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The outcome of a data import shown on the migration result page.
    /// </summary>
    public class DataMigrationResultView
    {
        /// <summary>Gets or sets the import log rows.</summary>
        public List<ImportLogContainer> ErrorRows { get; set; }

        /// <summary>Gets or sets the overall result text.</summary>
        public string ResultString { get; set; }
    }
}
