using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The items of the drop-down lists of the user form.
    /// </summary>
    public class CreateDDlEntity
    {
        /// <summary>
        /// The organization's roles, id and name.
        /// </summary>
        public List<KeyValuePair<short, string>> OrganizationRoles { get; set; }

        /// <summary>
        /// The organization's sample plans, id and name.
        /// </summary>
        public List<KeyValuePair<int, string>> SamplePlans { get; set; }
    }
}
