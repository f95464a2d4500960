/*
 * Produces up to five name suggestions for searching assigned sample plans. The method runs two
 * stored procedures on the context's raw connection. The first turns the organization and location
 * ids into a list of FinalPlanId values. The second returns sample plan rows for those values, and
 * their TestPlanIds become an allowed set. It then loads active test plans of the organization
 * that are in both the caller's selection and that set and whose names contain the search text.
 * Finally it orders the names by where the text first appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Transactions;
using System.Data.Entity.Infrastructure;
using System.Data;
using System.Data.Common;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        public List<string> GetSearchResultForAssignedSamplePlans(int organizationId, PageViewModel pageViewModel, List<int> selectedSamplePlans, int[] locationPlantArray)
        {
            List<int> ListLocationForSP = new List<int>();
            List<ListSamplePlanEntity> sampleplanlist = new List<ListSamplePlanEntity>();
            using (DataModelContainer context1 = new DataModelContainer())
            {
                try
                {
                    // A null array becomes an empty string; otherwise ids are joined with commas,
                    // so {3, 7} is sent as "3,7".
                    string str_locationPlantArray = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;
                    string Query2 = "GetLocationHierarchy";
                    var cmd2 = context1.Database.Connection.CreateCommand();
                    cmd2.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd2.CommandText = Query2;
                    DbParameter paramOrgId = cmd2.CreateParameter();
                    paramOrgId.ParameterName = "@OrganizationId";
                    paramOrgId.Value = organizationId;

                    // Despite its name, its direction is left at the ADO.NET default, so it is
                    // sent as an input value.
                    DbParameter outputValue = cmd2.CreateParameter();
                    outputValue.ParameterName = "@LocationArray";
                    outputValue.Value = str_locationPlantArray;

                    cmd2.Parameters.Add(paramOrgId);
                    cmd2.Parameters.Add(outputValue);
                    // The command uses the context's connection directly, so it must be opened by
                    // hand. The inner finally closes it so the second Open below does not fail on
                    // an already open connection.
                    context1.Database.Connection.Open();
                    using (var reader2 = cmd2.ExecuteReader())
                    {
                        try
                        {
                            if (reader2.HasRows)
                            {
                                while (reader2.Read())
                                {
                                    // Each FinalPlanId becomes one entry. If there are no rows,
                                    // the list stays empty and an empty string goes to the next
                                    // procedure.
                                    ListLocationForSP.Add(Convert.ToInt32(reader2["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            context1.Database.Connection.Close();
                        }
                    }

                    // The list is never null here, so this always joins its values, for example
                    // [4, 9] gives "4,9".
                    str_locationPlantArray = ListLocationForSP != null ? string.Join(",", ListLocationForSP) : string.Empty;

                    string Query = "GetTestPointListForSelectedLocations";
                    var cmd = context1.Database.Connection.CreateCommand();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = Query;
                    DbParameter outputValue1 = cmd.CreateParameter();
                    outputValue1.ParameterName = "@LocationArray";
                    outputValue1.Value = str_locationPlantArray;

                    cmd.Parameters.Add(outputValue1);
                    context1.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps result columns by name onto ListSamplePlanEntity
                            // properties.
                            var items = ((IObjectContextAdapter)context1).ObjectContext.Translate<ListSamplePlanEntity>(reader).ToList();
                            sampleplanlist = items.ToList();
                        }
                        finally
                        {
                            context1.Database.Connection.Close();
                        }
                    }


                }
                finally
                {
                    // This covers failures before a reader is opened. Closing a connection that is
                    // already closed is allowed.
                    context1.Database.Connection.Close();
                }
            }



            #region filter
            // Only these ids may appear in the result; Contains on this list becomes an IN filter
            // in the database query.
            List<int> testPlanIds = new List<int>();
            for (var i = 0; i < sampleplanlist.Count; i++)
            {
                testPlanIds.Add(sampleplanlist[i].TestPlanId);
            }
            #endregion


            using (var context = new DataModelContainer())
            {
                // Plans must satisfy every condition here at once: right organization, active, not
                // id 1, selected by the caller and present in the procedure's set.
                var dbQueryResult = context.TestPlanMaster.Where(testPlan => testPlan.OrganizationId == organizationId && testPlan.TestPlanId != 1 && testPlan.Status == (int)Common.TestPlanStatus.Active && testPlan.TestPlanName.Contains(pageViewModel.SearchText)
                && selectedSamplePlans.Contains(testPlan.TestPlanId) && testPlanIds.Contains(testPlan.TestPlanId))
                    .Select(testPlan =>
                        new
                        {
                            testPlan = testPlan,
                            testPointCount = context.TestPlanTestPointMapping.Where(testPlanMapping => testPlanMapping.TestPlanId == testPlan.TestPlanId && (Int32)testPlanMapping.TestPlanVersion == (Int32)testPlan.TestPlanVersion).Select(testPlanMapping => testPlanMapping.TestPointId).ToList().Count()
                        }).ToList();

                #region searchdropdown
                List<string> drpdwn = new List<string>();
                if (dbQueryResult.Count > 0)
                {
                    // The names are matched again in memory, ignoring case, and this lowercased
                    // key is reused for the positions below.
                    string searchkey = pageViewModel.SearchText.ToLower();
                    drpdwn = dbQueryResult.Where(x => x.testPlan.TestPlanName.ToLower().Contains(searchkey.ToLower())).Select(x =>
                    {
                        return x.testPlan.TestPlanName;
                    }).ToList();
                    // Sorting alphabetically first matters because the swap loop below moves items
                    // only on a strictly greater position. Names with equal positions therefore
                    // stay alphabetical.
                    drpdwn.Sort();
                    List<int> startWith = new List<int>();
                    foreach (var s in drpdwn)
                    {

                        // Every name here contains the key, so the index is never -1.
                        var number = s.ToLower().IndexOf(searchkey.ToLower());
                        startWith.Add(number);

                    }

                    //Sorting plan names by the position of the match
                    for (var i = 0; i < drpdwn.Count - 1; i++)
                    {
                        // Each swap moves a name and its position together so the two lists stay
                        // aligned. With key "pump", the names "Main Pump", "Pump A" and "Pumping"
                        // have positions 5, 0 and 0. They end as "Pump A", "Pumping", "Main Pump".
                        for (var j = 0; j < drpdwn.Count - i - 1; j++)
                        {
                            if (startWith[j] > startWith[j + 1])
                            {
                                var tempTestCaseIndex1 = startWith[j];
                                var tempTestCaseName = drpdwn[j];
                                startWith[j] = startWith[j + 1];
                                drpdwn[j] = drpdwn[j + 1];
                                startWith[j + 1] = tempTestCaseIndex1;
                                drpdwn[j + 1] = tempTestCaseName;

                            }

                        }
                    }
                    // Only the first five ranked names are returned.
                    drpdwn = drpdwn.Take(5).ToList();
                }
                #endregion
                // If no plan matched, the list is empty.
                return drpdwn;
            }
        }

    }

}
