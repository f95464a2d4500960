/*
 * Suggests up to five names of active test plans that match a search text, limited to plans tied
 * to test points under the chosen locations. One stored procedure expands the organization and
 * location ids into a set of ids, and a second turns those ids into test point rows whose plan ids
 * gate the search. A LINQ to Entities query then narrows the organization's plans, and the names
 * are ranked in memory. Ranking puts names alphabetically first, then by where the search text
 * appears, so earlier matches come first.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {

        /// <summary>
        /// GetSearchResultForActiveSamplePlans
        /// </summary>
        public List<string> GetSearchResultForActiveSamplePlans(int organizationId, PageViewModel pageViewModel, List<int> selectedSamplePlans, int[] locationPlantArray)
        {
            // Holds the FinalPlanId values returned by the first procedure; these become the
            // location list sent to the second procedure.
            var locationArray = new List<int>();
            var testPointCountList = new List<ListSamplePlanEntity>();
            List<string> testPlanNameList = new List<string>();
            using (DataModelContainer entity = new DataModelContainer())
            {
                try
                {
                    // Ids go to the procedure as one comma-separated string, such as "3,7,12". A
                    // null array is sent as an empty string.
                    string locationList = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;

                    var proc = "GetLocationHierarchy";
                    var cmd = entity.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = proc;
                    System.Data.Common.DbParameter param = cmd.CreateParameter();
                    param.ParameterName = "@OrganizationId";
                    param.Value = organizationId;

                    System.Data.Common.DbParameter param1 = cmd.CreateParameter();
                    param1.ParameterName = "@LocationArray";
                    param1.Value = locationList;

                    cmd.Parameters.Add(param);
                    cmd.Parameters.Add(param1);

                    // The raw command needs an open connection, so it is opened by hand before
                    // each reader and closed in that reader's finally block.
                    entity.Database.Connection.Open();

                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    // If the procedure returns no rows, this list stays empty and
                                    // the second procedure receives an empty string.
                                    locationArray.Add(Convert.ToInt32(reader["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            entity.Database.Connection.Close();
                        }
                    }

                    locationList = locationArray != null ? string.Join(",", locationArray) : string.Empty;

                    proc = "GetTestPointListForSelectedLocations";
                    cmd = entity.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = proc;

                    param1 = cmd.CreateParameter();
                    param1.ParameterName = "@LocationArray";
                    param1.Value = locationList;

                    cmd.Parameters.Add(param1);

                    entity.Database.Connection.Open();

                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Translate builds ListSamplePlanEntity objects from the reader by
                            // matching column names to property names. Only TestPlanId is read
                            // from them later.
                            var testPointList = ((IObjectContextAdapter)entity).ObjectContext.Translate<ListSamplePlanEntity>(reader).ToList();
                            testPointCountList = testPointList.ToList();
                        }
                        finally
                        {
                            entity.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Closes the connection again if an exception skipped the inner finally blocks
                    // before the context is disposed.
                    entity.Database.Connection.Close();
                }
            }

            var testPlanIds = new List<int>();
            for (int i = 0; i < testPointCountList.Count; i++)
            {
                testPlanIds.Add(testPointCountList[i].TestPlanId);
            }

            // An empty list stands in for null so the exclusion test below can be built into the
            // query.
            if (selectedSamplePlans == null)
            {
                selectedSamplePlans = new List<int>();
            }

            using (DataModelContainer context = new DataModelContainer())
            {
                // Keeps the organization's active plans, other than plan id 1, whose names contain
                // the search text. It drops plans already selected and plans without a test point
                // under the chosen locations. Each plan is paired with the number of test points
                // mapped to its current version.
                var matchingPlans= context.TestPlanMaster.Where(
                     testPlan => testPlan.OrganizationId == organizationId
                          && testPlan.TestPlanId != 1
                          && testPlan.Status == (int)Common.TestPlanStatus.Active
                          && testPlan.TestPlanName.Contains(pageViewModel.SearchText)
                          && !selectedSamplePlans.Contains(testPlan.TestPlanId)
                          && testPlanIds.Contains(testPlan.TestPlanId)
               ).Select(testPlan => new
               {
                   testPlan,
                   testPointCount = context.TestPlanTestPointMapping.Where(
                                   x => x.TestPlanId == testPlan.TestPlanId
                                       && x.TestPlanVersion == testPlan.TestPlanVersion)
                                                      .Select(testPlanMapping => testPlanMapping.TestPointId)
                                                      .ToList()
                                                      .Count()
               }).ToList();

                testPlanNameList = new List<string>();
                if (matchingPlans.Count > 0)
                {
                    var searchkey = pageViewModel.SearchText.ToLower();

                    // Repeats the name match in memory with both sides lowercased, so the case
                    // rules here do not depend on how the database compares text.
                    testPlanNameList = matchingPlans.Where(x => x.testPlan.TestPlanName.ToLower().Contains(searchkey) || x.testPlan.TestPlanName.ToLower().IndexOf(searchkey.ToLower()) > -1)
                    .Select(x => x.testPlan.TestPlanName).ToList();
                    // The alphabetical sort comes first on purpose. The swap pass below only moves
                    // names whose match position is strictly greater, so names with equal
                    // positions keep this alphabetical order.
                    testPlanNameList.Sort();
                    var indexList = new List<int>();
                    foreach (var item in testPlanNameList)
                    {
                        // Records where the search text starts in each name, so that prefix
                        // matches get index 0.
                        var index = item.ToLower().IndexOf(searchkey.ToLower());
                        indexList.Add(index);
                    }

                    // This bubble sort orders names by match position. For search "ab", the sorted
                    // names Abby, Slab, Table have positions 0, 2, 1, and they come out as Abby,
                    // Table, Slab.
                    for (int i = 0; i < testPlanNameList.Count - 1; i++)
                    {
                        for (int j = 0; j < testPlanNameList.Count - i - 1; j++)
                        {
                            if (indexList[j] > indexList[j + 1])
                            {
                                var tempIndex = indexList[j];
                                var tempValue = testPlanNameList[j];

                                indexList[j] = indexList[j + 1];
                                testPlanNameList[j] = testPlanNameList[j + 1];

                                indexList[j + 1] = tempIndex;
                                testPlanNameList[j + 1] = tempValue;
                            }
                        }
                    }

                    // Only the five best-ranked names are returned. When no plan matches, the
                    // empty list made above is returned.
                    testPlanNameList = testPlanNameList.Take(5).ToList();
                }
            }
            return testPlanNameList;
        }
    }
}
