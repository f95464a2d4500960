namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A variable (custom parameter) read from an import file.
    /// </summary>
    public class CustomParameterImport
    {
        /// <summary>
        /// Gets or sets the category (source table) of the variable.
        /// </summary>
        public string CustomParameterCategory { get; set; }

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        public string CustomParameterName { get; set; }
    }
}
