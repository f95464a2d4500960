/*
 * Finds the test plans, reachable from a set of locations, that a given user is not yet assigned
 * to. A stored procedure first maps the locations to sample plan rows, read through a raw ADO.NET
 * command on the Entity Framework connection, and their TestPlanId values are collected. A second
 * context then narrows those ids to non-deleted plans of the organization that have a test point
 * mapping in that organization. It pairs each plan with its active assigned users for the same
 * plan version and keeps plans whose user list lacks UserId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Data.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        /// <summary>
        /// Returns the ids of plans the user could be added to; locationIds must not be null, since
        /// string.Join is called on it directly.
        /// </summary>
        public List<int> GetAssignedPlansIdsListForEditUser(Int32 organizationId, Int32 UserId, List<Int32> locationIds)
        {
            List<int> testplanIds = new List<int>();

            List<ListSamplePlanEntity> samplePlanList = new List<ListSamplePlanEntity>();

            using (var _spark_Entities = new DataModelContainer())
            {
                try
                {
                    // The procedure takes all locations as one comma-separated string, so location
                    // ids [3, 7] are sent as "3,7".
                    string locationList = string.Join(",", locationIds);

                    //Stored procedure Name
                    string storedProcedureName = "GetTestPointListForSelectedLocations";

                    //ADO .Net Connect with Entity FrameWork
                    var storedProcedureCall = _spark_Entities.Database.Connection.CreateCommand();

                    //Set StoreProcedure Name
                    storedProcedureCall.CommandType = CommandType.StoredProcedure;
                    storedProcedureCall.CommandText = storedProcedureName;

                    //Array of location id


                    DbParameter param1 = storedProcedureCall.CreateParameter();
                    param1.ParameterName = "@LocationArray";
                    param1.Value = locationList;
                    storedProcedureCall.Parameters.Add(param1);
                    
                    // The connection is opened here because ExecuteReader on a command created
                    // from the underlying connection needs that connection already open.
                    _spark_Entities.Database.Connection.Open();
                    
                    //Call Stored procedure
                    using (var reader = storedProcedureCall.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps reader columns to ListSamplePlanEntity properties by
                            // name, and ToList reads every row before the connection is closed in
                            // the finally block below.
                            List<ListSamplePlanEntity> sampleplanList = ((IObjectContextAdapter) _spark_Entities).ObjectContext.Translate<ListSamplePlanEntity>(reader).ToList();
                            
                            samplePlanList = sampleplanList.ToList();
                        }
                        finally
                        {
                            _spark_Entities.Database.Connection.Close();
                        }
                    }

                   
                }
                finally
                {
                    // Also closes the connection when setting up the command or opening the reader
                    // throws before the inner finally is reached.
                    _spark_Entities.Database.Connection.Close();
                }
            }


            var testPlanIds = new List<int>();

            //Get TestPlanIds from given sampleplan List
            for (int i = 0; i < samplePlanList.Count; i++)

                testPlanIds.Add(samplePlanList[i].TestPlanId);

            using (var _spark_Entities = new DataModelContainer())
            {
                // The query stays deferred, and testPlanIds.Contains is turned into a SQL IN list.
                // A plan must have a mapping whose test point exists in the same organization, and
                // plan id 1 is always left out.
                var unassignedTestPlanIdsList = (from testPlan in _spark_Entities.TestPlanMaster
                                                 where (testPlan.OrganizationId == organizationId &&
                                                      _spark_Entities.TestPlanTestPointMapping.Where(TPM => TPM.OrganizationId == organizationId && _spark_Entities.TestPointMaster.Where(TP => TP.OrganizationId == organizationId).Any(TP => TP.TestPointId == TPM.TestPointId)).Any(TPM => TPM.TestPlanId == testPlan.TestPlanId) &&
                                                      (testPlan.TestPlanId != 1) &&
                                                      (testPlan.Status != (int)TestPlanStatus.Deleted) &&
                                                      testPlanIds.Contains(testPlan.TestPlanId))
                                                 select testPlan);

                // Only users mapped to the plan's current TestPlanVersion count, and only while
                // they are active and have that organization as their default.
                var samplePlanUserDetails = from testPlan in unassignedTestPlanIdsList

                        select new
                        {
                            testPlan = testPlan,

                            UserIds
                            = (from user in _spark_Entities.TestPlanUserMapping.Where(expression =>
                                   expression.OrganizationId == organizationId &&
                                   expression.TestPlanId == testPlan.TestPlanId &&
                                   expression.TestPlanVersion == testPlan.TestPlanVersion)
                               from userMaster in _spark_Entities.UserMaster.Where(usr =>
                                   usr.UserId == user.UserId &&
                                   usr.DefaultOrganization == user.OrganizationId &&
                                   usr.Status == (int)UserStatus.Active)
                               select userMaster.UserId).ToList()
                        };

                // ToList runs the composed query once, materializing each plan together with its
                // list of user ids.
                var UnAssignedSamplePlanDetailsToUser = samplePlanUserDetails.ToList();



                // The user check runs in memory: a plan with users [4, 9] is kept for UserId 5 and
                // dropped for UserId 9.
                testplanIds =
                    (from userIds in UnAssignedSamplePlanDetailsToUser
                     where !userIds.UserIds.Contains(UserId)
                     select userIds.testPlan.TestPlanId).ToList();

                return testplanIds;
            }
        }
    }
} 
