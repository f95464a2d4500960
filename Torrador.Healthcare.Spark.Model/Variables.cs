namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A custom parameter (variable) a printed report is filtered on.
    /// </summary>
    public class Variables
    {
        /// <summary>
        /// Gets or sets the category id.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the parameter id.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        public string ParameterName { get; set; }
    }
}
