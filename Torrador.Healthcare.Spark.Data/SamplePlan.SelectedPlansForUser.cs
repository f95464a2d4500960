/*
 * Builds one page of active sample plans that a user has selected, limited to plans reachable from
 * the given plant locations. The stored procedure GetLocationHierarchy expands the location ids
 * into final plan ids. Those ids feed GetTestPointListForSelectedLocations, whose rows become
 * entities that supply the allowed test plan ids. A second context then keeps the active
 * organization plans that are both allowed and selected, counts test points per plan version,
 * filters by search text and pages the list newest first.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Transactions;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Encapsulating the operations performed on test plan 
    /// </summary>
    public partial class SamplePlan
    {
        /// <summary>
        /// Returns an empty list when no plan passes every filter. A null selection also gives an
        /// empty list, unless the edit-page reload below replaces it.
        /// </summary>
        public List<ListSamplePlanEntity> GetSelectedSamplePlansListForUser(int organizationId, int UserId, PageViewModel pageViewModel, List<int> selectedSamplePlans, bool isEditUser, bool isEditPageTwoLoadingFirstTime, int[] locationPlantArray)
        {
            List<int> listOFTestPlans = new List<int>();
            List<ListSamplePlanEntity> testPlanLIst = new List<ListSamplePlanEntity>();
            using (var context = new DataModelContainer())
            {
                try
                {
                    // Location ids are sent as one comma-separated string, e.g. [3, 7] becomes
                    // "3,7"; a null array sends an empty string.
                    string idsSelectedPlants = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;
                    string sqlQuery = "GetLocationHierarchy";
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = sqlQuery;
                    DbParameter OrganizationId = cmd.CreateParameter();
                    OrganizationId.ParameterName = "@OrganizationId";
                    OrganizationId.Value = organizationId;
                    DbParameter LocationArray = cmd.CreateParameter();
                    LocationArray.ParameterName = "@LocationArray";
                    LocationArray.Value = idsSelectedPlants;
                    cmd.Parameters.Add(OrganizationId);
                    cmd.Parameters.Add(LocationArray);

                    // The raw command runs on the context's own connection, so it is opened by
                    // hand here. Each read closes it again in its finally block, which lets the
                    // second command reopen it.
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Each row's FinalPlanId becomes an int; a procedure returning no rows
                            // leaves the list empty.
                            if (reader.HasRows)
                            {
                                while (reader.Read()) 
                                {
                                    listOFTestPlans.Add(Convert.ToInt32(reader["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }

                    // The plan ids from the first procedure are joined the same way, so an empty
                    // list sends an empty string.
                    idsSelectedPlants = listOFTestPlans != null ? string.Join(",", listOFTestPlans) : string.Empty;
                    sqlQuery = "GetTestPointListForSelectedLocations";
                    cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = sqlQuery;
                    LocationArray = cmd.CreateParameter();
                    LocationArray.ParameterName = "@LocationArray";
                    LocationArray.Value = idsSelectedPlants;

                    cmd.Parameters.Add(LocationArray);
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps result columns to ListSamplePlanEntity properties by
                            // name. ToList enumerates the rows before the reader and connection
                            // are closed.
                            IEnumerable<ListSamplePlanEntity> posts = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)context).ObjectContext.Translate<ListSamplePlanEntity>(reader);
                            testPlanLIst = posts.ToList();
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Closes the connection even when creating or running either command throws.
                    context.Database.Connection.Close();
                }
            }

            // Only the plan ids are kept; they limit the plans returned below.
            List<int> testPlanIds = new List<int>();
            for (int i = 0; i < testPlanLIst.Count; i++)
            {
                testPlanIds.Add(testPlanLIst[i].TestPlanId);
            }

            // A null selection is treated as empty, so Contains fails for every plan and nothing
            // is returned unless the mappings are reloaded below.
            if (selectedSamplePlans == null)
            {
                selectedSamplePlans = new List<int> { };
            }

            using (var context = new DataModelContainer())
            {
                if (isEditUser)
                {
                    // Only on the first load of edit page two do the user's saved mappings replace
                    // the selection passed in.
                    if (isEditPageTwoLoadingFirstTime)
                    {
                        selectedSamplePlans = context.TestPlanUserMapping.Where(ex => ex.OrganizationId == organizationId &&
                                                                   ex.UserId == UserId).Select(ex => ex.TestPlanId).ToList();
                    }
                }

                // Both id lists become IN filters in the database query, so a plan must be in the
                // caller's selection and in the location results.
                var result = from testPlan in context.TestPlanMaster
                             where testPlan.OrganizationId == organizationId &&
                                    testPlan.TestPlanId != 1 &&
                                    testPlan.Status == (int)Common.TestPlanStatus.Active &&
                                    selectedSamplePlans.Contains(testPlan.TestPlanId) &&
                                    testPlanIds.Contains(testPlan.TestPlanId)
                             select new
                             {
                                 // Counts only test points mapped to the plan's current version,
                                 // so mappings for older versions are ignored.
                                 testPlan,
                                 testPointCount = context.TestPlanTestPointMapping.Where(testPlanMapping => (testPlanMapping.TestPlanId == testPlan.TestPlanId) && (testPlanMapping.TestPlanVersion == testPlan.TestPlanVersion)).Select(testPlanMapping => testPlanMapping.TestPointId).ToList().Count()
                             };

                var listResult = result.ToList();

                // The search runs in memory after the query and is case-insensitive through
                // ToLower on both sides.
                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    listResult = listResult.Where(row => row.testPlan.TestPlanName.ToLower().Contains(pageViewModel.SearchText.ToLower())).ToList();
                }

                int totalItem = listResult.Count();
                // A page size of 0 puts every item on one page, and page number 0 means page 1.
                int pageSize = pageViewModel.PageSize == 0 ? totalItem : pageViewModel.PageSize;
                int pageNumber = pageViewModel.PageNumber == 0 ? 1 : pageViewModel.PageNumber;
                double pageCount = Math.Ceiling((double)totalItem / pageSize);
                // A page beyond the end falls back to page 1. For example, 25 items with page size
                // 10 give 3 pages, so a request for page 5 becomes page 1 with skip 0.
                if (pageCount < pageNumber)
                {
                    pageNumber = 1;
                }

                int skipItem = (pageNumber - 1) * pageSize;

                // Sorting by CreatedDate happens before Skip and Take, so each page is a slice of
                // the newest-first order.
                var results = listResult.Select(x => new ListSamplePlanEntity()
                {
                    TestPlanId = x.testPlan.TestPlanId,
                    TestPlanName = x.testPlan.TestPlanName,
                    TestPlanStatus = x.testPlan.Status,
                    CreatedDate = x.testPlan.CreatedDate,
                    AssignedTestPointsCount = x.testPointCount
                }).OrderByDescending(expression => expression.CreatedDate).Skip(skipItem).Take(pageSize).ToList();

                return results;
            }
        }
    }
}
