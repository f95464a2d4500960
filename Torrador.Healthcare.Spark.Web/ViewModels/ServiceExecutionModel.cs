using System;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// A row of the service execution grid.
    /// </summary>
    public class ServiceExecutionModel
    {
        /// <summary>Gets or sets the name.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets when it first ran.</summary>
        public DateTime InitialRunDateTime { get; set; }

        /// <summary>Gets or sets when it last ran.</summary>
        public DateTime LastRunDateTime { get; set; }
    }
}
