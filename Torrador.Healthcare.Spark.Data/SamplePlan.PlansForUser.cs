/*
 * Builds one page of active sample plans that a user can still be assigned, limited to plans
 * reachable from the chosen locations. A first stored procedure expands the organization and
 * location list into plan ids. A second procedure turns those ids into plan rows, from which only
 * the TestPlanId values are kept. A second context then filters TestPlanMaster by organization,
 * active status, those ids and the already selected plans, and counts the mapped test points for
 * each plan version. It then applies the search text in memory and returns the page sorted newest
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {

        /// <summary>
        /// Method to get list of test plans.
        /// </summary>
        /// <param name="organizationId">Organization Id is a user input from where the call is coming.</param>
        /// <param name="pageViewModel">Page View model consists of pagenumber , pagesize, search parm, sort column.</param>
        /// <returns>Returns List of Test Plans</returns>
        public List<ListSamplePlanEntity> GetSamplePlansListForUser(int organizationId, int UserId, PageViewModel pageViewModel, List<int> selectedSamplePlans, bool isEditUser, bool isEditPageTwoLoadingFirstTime, int[] locationPlantArray)
        {
            List<int> finalPlanIds = new List<int>();
            List<ListSamplePlanEntity> hierarchyselectSamplePlanList = new List<ListSamplePlanEntity>();

            using (var context = new DataModelContainer())
            {
                try
                {
                    // A null location array is sent as an empty string; otherwise the ids become a
                    // comma list, e.g. {3,7} gives "3,7".
                    var locationparam = locationPlantArray != null ? String.Join<int>(",", locationPlantArray) : String.Empty;
                    string sqlCommand = @"GetLocationHierarchy";
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = sqlCommand;
                    DbParameter orgparm = cmd.CreateParameter();
                    orgparm.ParameterName = "@OrganizationId";
                    orgparm.Value = organizationId;

                    DbParameter locationarray = cmd.CreateParameter();
                    locationarray.ParameterName = "@LocationArray";
                    locationarray.Value = locationparam;

                    cmd.Parameters.Add(orgparm);
                    cmd.Parameters.Add(locationarray);
                    // The connection is opened by hand because this raw command runs outside
                    // Entity Framework's own connection handling; each reader's finally block
                    // closes it again.
                    context.Database.Connection.Open();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // With no rows, finalPlanIds stays empty and the second procedure
                            // receives an empty string.
                            if (reader.HasRows)
                            {

                                while (reader.Read())
                                {
                                    finalPlanIds.Add(Convert.ToInt32(reader["FinalPlanId"]));
                                }

                            }
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }

                    // finalPlanIds is never null here, so this always joins; the plan ids are
                    // passed under the same @LocationArray parameter name.
                    locationparam = finalPlanIds != null ? String.Join<int>(",", finalPlanIds) : String.Empty;
                    sqlCommand = @"GetTestPointListForSelectedLocations";
                    cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = sqlCommand;
                    locationarray = cmd.CreateParameter();
                    locationarray.ParameterName = "@LocationArray";
                    locationarray.Value = locationparam;
                    cmd.Parameters.Add(locationarray);
                    context.Database.Connection.Open();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps reader columns to ListSamplePlanEntity properties by
                            // name, so the procedure's column names must match those properties.
                            var list = ((IObjectContextAdapter)context).ObjectContext.Translate<ListSamplePlanEntity>(reader).ToList();
                            hierarchyselectSamplePlanList = list.ToList();
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // This outer close also covers exceptions thrown before a reader exists, such
                    // as from ExecuteReader, where the inner finally blocks never run.
                    context.Database.Connection.Close();
                }
            }

            List<int> testPlanIds = new List<int>();
            for (int i = 0; i < hierarchyselectSamplePlanList.Count; i++)
            {
                testPlanIds.Add(hierarchyselectSamplePlanList[i].TestPlanId);
            }

            // A null selection is treated as no plans selected, so the Contains check in the query
            // below has a list to test.
            if (selectedSamplePlans == null)
            {
                selectedSamplePlans = new List<int>();
            }
            using (var context = new DataModelContainer())
            {
                // If Edit user, get all place mapping id for user id
                if (isEditUser)
                {
                    // Only on the first load of the edit page, the caller's selection is replaced
                    // by the user's existing mappings in this organization, so plans the user
                    // already has are excluded.
                    if (isEditPageTwoLoadingFirstTime)
                    {
                        // Get All places for user id + org id.
                        selectedSamplePlans = context.TestPlanUserMapping.Where(ex => ex.OrganizationId == organizationId && ex.UserId == UserId).Select(ex => ex.TestPlanId).ToList();
                    }
                }

                // The plan with id 1 is always excluded, and the test point count includes only
                // mappings whose TestPlanVersion matches the plan's current version.
                var preResult = context.TestPlanMaster
                                .Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId != 1 && expression.Status == (int)Common.TestPlanStatus.Active
                                && !selectedSamplePlans.Contains(expression.TestPlanId)
                                && testPlanIds.Contains(expression.TestPlanId)
                                ).Select(testPlan => new
                                {
                                    testPlan,
                                    testPointCount = context.TestPlanTestPointMapping.Where(testPlanMapping => testPlanMapping.TestPlanId == testPlan.TestPlanId
                                && testPlanMapping.TestPlanVersion == testPlan.TestPlanVersion).Select(testPlanMapping => testPlanMapping.TestPointId).ToList().Count()
                                });

                // The query runs here; search, counting and paging below work in memory on every
                // matching plan.
                var result = preResult.ToList();
                // The search is a case-insensitive substring match through ToUpper; once search
                // text is set, plans with empty names drop out.
                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    result = result
                    .Where(expression => !string.IsNullOrEmpty(expression.testPlan.TestPlanName) && expression.testPlan.TestPlanName.ToUpper().Contains(pageViewModel.SearchText.ToUpper())).ToList();
                }
                var records = result.Count();
                // A page size of 0 means one page holding all records, e.g. 25 records gives
                // pageSize 25; with 0 records, pageSize is 0, totalPages is NaN, and Take(0)
                // returns an empty list.
                var pageSize = pageViewModel.PageSize == 0 ? records : pageViewModel.PageSize;
                var pageNumber = pageViewModel.PageNumber == 0 ? 1 : pageViewModel.PageNumber;
                var totalPages = Math.Ceiling(records / Convert.ToDouble(pageSize));
                // A requested page beyond the last falls back to page 1, e.g. 25 records at size
                // 10 give 3 pages, so page 5 becomes page 1.
                pageNumber = totalPages < pageNumber ? 1 : pageNumber;
                // For example, page 3 at size 10 skips 20 rows.
                var skipRows = (pageNumber - 1) * pageSize;
                // The sort by CreatedDate descending comes before Skip and Take, so pages follow
                // newest-first order across the whole result.
                var pagedResult = result
                    .Select(x => new ListSamplePlanEntity
                    {
                        TestPlanId = x.testPlan.TestPlanId,
                        TestPlanName = x.testPlan.TestPlanName,
                        TestPlanStatus = x.testPlan.Status,
                        CreatedDate = x.testPlan.CreatedDate,
                        AssignedTestPointsCount = x.testPointCount
                    });
                /* Paging and Sorting */

                return pagedResult
                    .OrderByDescending(expression => expression.CreatedDate)
                    .Skip(skipRows)
                    .Take(pageSize).ToList();
            }
        }
    }
}
