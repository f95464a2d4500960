using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Sample plans the result import matches against.
    /// </summary>
    public partial class DataMigration
    {
        /// <summary>
        /// The organization's current, not deleted sample plans.
        /// </summary>
        public List<TestPlanMaster> GetDBSamplePlans(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                return context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && !x.IsDeleted).ToList();
            }
        }

        /// <summary>
        /// Every version of every sample plan of the organization.
        /// </summary>
        public List<TestPlanMaster> GetAllDBSamplePlans(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                return context.TestPlanMaster.Where(x => x.OrganizationId == organizationId).ToList();
            }
        }
    }
}
