namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A custom parameter category of an organization, sent to devices.
    /// </summary>
    public class OrganizationCategoryModel
    {
        /// <summary>
        /// Gets or sets the category id.
        /// </summary>
        public int OrganizationCategoryId { get; set; }

        /// <summary>
        /// Gets or sets the category name.
        /// </summary>
        public string CategoryName { get; set; }
    }
}
