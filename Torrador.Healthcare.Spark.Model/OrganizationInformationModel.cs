namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Contact and product information of an organization.
    /// </summary>
    public class OrganizationInformationModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the contact person name.
        /// </summary>
        public string ContactPersonName { get; set; }

        /// <summary>
        /// Gets or sets the contact person e-mail.
        /// </summary>
        public string ContactPersonEmail { get; set; }

        /// <summary>
        /// Gets or sets the contact phone number.
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Gets or sets the fax number.
        /// </summary>
        public string FaxNumber { get; set; }

        /// <summary>
        /// Gets or sets the industry.
        /// </summary>
        public string Industry { get; set; }

        /// <summary>
        /// Gets or sets the registered products (luminometers).
        /// </summary>
        public List<ProductInformationModel> ProductsRegistration { get; set; }
    }
}
