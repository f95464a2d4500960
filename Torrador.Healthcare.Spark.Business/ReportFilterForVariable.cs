namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// A custom parameter (variable) a report is filtered by.
    /// </summary>
    public class ReportFilterForVariable
    {
        /// <summary>
        /// Gets or sets the organization.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the parameter's category.
        /// </summary>
        public int CategoryId { get; set; }
    }
}
