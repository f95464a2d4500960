using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    public class CustomCategoryManager
    {
        /// <summary>
        /// To Get categories created by organization
        /// </summary>
        /// <param name="organizationId">Id of the organization to get the categories</param>
        /// <returns>List of respective categories</returns>
        public List<OrganizationCategoryMaster> GetOrganizationCategories(int organizationId)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // An organisation with no categories yields an empty list, not null.
                var categories = dbContext.OrganizationCategoryMaster.Where(category => category.OrganizationId == organizationId);

                // Materialise here, while the context is still open; returning the deferred query
                // would fail once the using block disposes the context.
                return categories.ToList();
            }
        }
    }
}
