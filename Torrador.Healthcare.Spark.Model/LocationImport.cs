namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A location hierarchy row read from an import file: the plant and up to four levels below it.
    /// </summary>
    public class LocationImport
    {
        /// <summary>
        /// Gets or sets the first-level location.
        /// </summary>
        public string ParentLocation { get; set; }

        /// <summary>
        /// Gets or sets the second-level location.
        /// </summary>
        public string ChildLocation { get; set; }

        /// <summary>
        /// Gets or sets the third-level location.
        /// </summary>
        public string ChildLocation2 { get; set; }

        /// <summary>
        /// Gets or sets the fourth-level location.
        /// </summary>
        public string ChildLocation3 { get; set; }

        /// <summary>
        /// Gets or sets the fifth-level location.
        /// </summary>
        public string ChildLocation4 { get; set; }
    }
}
