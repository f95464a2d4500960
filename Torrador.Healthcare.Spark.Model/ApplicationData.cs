namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The organization's master data handed to a device: users, locations, variables, CAPA comments and test types.
    /// </summary>
    public class ApplicationData
    {
        /// <summary>
        /// Gets or sets the message details of the call.
        /// </summary>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets or sets the organization's configuration.
        /// </summary>
        public OrgConfigurationModel OrganizationConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the users.
        /// </summary>
        public List<UserInformationModel> UserDetails { get; set; }

        /// <summary>
        /// Gets or sets the number of users.
        /// </summary>
        public int UserCount { get; set; }

        /// <summary>
        /// Gets or sets the locations.
        /// </summary>
        public List<DeviceLocationModel> Locations { get; set; }

        /// <summary>
        /// Gets or sets the number of locations.
        /// </summary>
        public int LocationCount { get; set; }

        /// <summary>
        /// Gets or sets the locations assigned to the user.
        /// </summary>
        public List<DeviceLocationModel> LocationsByUserId { get; set; }

        /// <summary>
        /// Gets or sets the number of locations assigned to the user.
        /// </summary>
        public int LocationCountByUserId { get; set; }

        /// <summary>
        /// Gets or sets the variable categories.
        /// </summary>
        public List<OrganizationCategoryModel> CustomCategories { get; set; }

        /// <summary>
        /// Gets or sets the number of variable categories.
        /// </summary>
        public int CategoryCount { get; set; }

        /// <summary>
        /// Gets or sets the variables (custom parameters).
        /// </summary>
        public List<DeviceParameterModel> CustomParameters { get; set; }

        /// <summary>
        /// Gets or sets the number of variables.
        /// </summary>
        public int ParameterCount { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comments.
        /// </summary>
        public List<DeviceCapaCommentModel> CapaComments { get; set; }

        /// <summary>
        /// Gets or sets the number of CAPA comments.
        /// </summary>
        public int CapaCommentCount { get; set; }

        /// <summary>
        /// Gets or sets the test types.
        /// </summary>
        public List<TestMethodModel> TestTypes { get; set; }

        /// <summary>
        /// Gets or sets the number of test types.
        /// </summary>
        public int TestTypeCount { get; set; }

        /// <summary>
        /// Gets or sets the first-level locations (plants) the luminometer is mapped to.
        /// </summary>
        public List<LmPlantMapping> LMPlantMapping { get; set; }
    }
}
