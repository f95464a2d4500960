/*
 * Builds the list of test plans a user can pick for an organization, as id and name pairs. A
 * stored procedure first gives the user's location ids, held in a CDFs object. A second context
 * then uses those ids to filter test plans through their test point mappings.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Dashboard
    {
        public List<KeyValuePair<int, string>> GetSamplePlantNameList(int organizationId, int userId)
        {
            CDFs businessUnitLinq = new CDFs();
            businessUnitLinq.organizationId = organizationId;           
            // Starts empty; if the procedure returns no rows it stays empty, and the later filter
            // then matches only the plan with id 1.
            businessUnitLinq.locationIds = new List<int>();
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                try
                {
                    string sqlQuery = "USP_UserWiseLocationHierarchyIds";

                    var command = dataContext.Database.Connection.CreateCommand();
                    command.CommandType = CommandType.StoredProcedure; 
                    command.CommandText = sqlQuery;

                    var para1 = command.CreateParameter(); 
                    para1.ParameterName = "@OrganizationId";
                    para1.Value = businessUnitLinq.organizationId;

                    var para2 = command.CreateParameter();
                    para2.ParameterName = "@UserId";
                    para2.Value = userId;
                    command.Parameters.Add(para1);
                    command.Parameters.Add(para2);
                    dataContext.Database.Connection.Open();
                    using (var result = command.ExecuteReader())
                    {
                        if (result.HasRows)
                        {
                            while (result.Read())
                            {
                                businessUnitLinq.locationIds.Add(Convert.ToInt32(result["LocationId"]));
                            }
                        }
                    }
                }
                finally
                {
                    // Closes the connection opened above even when the procedure or the read
                    // throws; that error is not caught here and reaches the caller unlogged.
                    dataContext.Database.Connection.Close();
                }
            }

            using (DataModelContainer dataContext = new DataModelContainer())
            {
                try
                {
                    // A plan is kept if it belongs to the organization and either maps to a test
                    // point in the same organization whose LocationId is in locationIds, or has
                    // TestPlanId 1, which is kept for any set of locations.
                    var TestPlanList = dataContext.TestPlanMaster.Where(x => x.OrganizationId == businessUnitLinq.organizationId && 
                    (dataContext.TestPlanTestPointMapping.Where(TPM => TPM.OrganizationId == businessUnitLinq.organizationId && 
                    dataContext.TestPointMaster.Where(TP => TP.OrganizationId == businessUnitLinq.organizationId && businessUnitLinq.locationIds.Contains(TP.LocationId)).Any(TP =>
                    TP.TestPointId == TPM.TestPointId)).Any(TPM => TPM.TestPlanId == x.TestPlanId) || (x.TestPlanId == 1))).Select(testPlan => testPlan).ToList();

                    return TestPlanList.Select(x => new KeyValuePair<int, string>(x.TestPlanId, x.TestPlanName)).ToList();
                }
                catch (Exception ex)
                {
                    string message = (ex.InnerException ?? ex).Message;
                    PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, message);
                    // Rethrows as a plain Exception carrying only the message of the inner
                    // exception when there is one, else of the exception itself, so the original
                    // type and stack trace are not passed on.
                    throw new Exception(message);
                }
            };
        }
    }
}
