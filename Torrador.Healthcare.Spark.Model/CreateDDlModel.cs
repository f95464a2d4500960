namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The lists that fill the drop-downs of the user pages.
    /// </summary>
    public class CreateDDlModel
    {
        /// <summary>
        /// Gets or sets the roles of the organization.
        /// </summary>
        public List<KeyValuePair<short, string>> OrganizationRoles { get; set; }

        /// <summary>
        /// Gets or sets the sample plans.
        /// </summary>
        public List<KeyValuePair<int, string>> SamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the languages.
        /// </summary>
        public List<KeyValuePair<string, string>> Languages { get; set; }

        /// <summary>
        /// Gets or sets the user statuses.
        /// </summary>
        public List<KeyValuePair<string, string>> UserStatus { get; set; }
    }
}
