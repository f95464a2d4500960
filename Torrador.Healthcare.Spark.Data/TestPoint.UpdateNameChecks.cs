/*
 * Finds locations where a test point name is already used, for checking a rename during update,
 * and returns them as (location name, location id) pairs. The first method queries through Entity
 * Framework LINQ, looking only at test points of the same organization that are outside the given
 * group, not deleted and not mapped to any test plan. It then looks up those test points'
 * locations. The second method sends the check to a stored procedure along with the test point id,
 * a comma-separated location list and an apply-to-all flag, and reads location name and id columns
 * back.
 */
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        public List<System.Tuple<string, int>> CheckTestPointNameExistForLocationInUpdate(int organizationId, int testPointGroupId, string testPointName, List<int> locations)
        {
            List<System.Tuple<string, int>> list = new List<Tuple<string, int>>();
            using (var context = new DataModelContainer())
            {
                // ToList runs the server-side filter and loads the matching test points, so the
                // group check and LocationId projection after it run in memory; result is a
                // deferred sequence of location ids.
                var result = context.TestPointMaster.Where(expression =>
                   expression.OrganizationId == organizationId
                   && expression.TestPointName == testPointName
                   && expression.TestPointGroupId != testPointGroupId
                   && expression.Status != (int)Common.TestPointStatus.Deleted
                   && !context.TestPlanTestPointMapping.Any(x => x.TestPointId == expression.TestPointId)).Select(testPoint => testPoint).ToList()
                       .Where(point => point.TestPointGroupId != testPointGroupId).Select(point => point.LocationId);


                // Contains over the in-memory ids becomes a set-membership test in SQL, so a
                // location shared by several matching test points still appears once; no matches
                // gives an empty list.
                List<LocationMaster> selectloc = context.LocationMaster.Where(expression => expression.OrganizationId == organizationId && result.Contains(expression.LocationId)).Select(location => location).ToList();
                foreach (LocationMaster item in selectloc)
                {
                    list.Add(new System.Tuple<string, int>(item.LocationName, item.LocationId));
                }
                return list;
            }         
        }

        /// <summary>
        /// Returns the procedure's rows as (LocationName, LocationId) pairs in the order read; the
        /// context's connection is opened and closed by hand around the call.
        /// </summary>
        public List<Tuple<string, int>> CheckTestPointNameExistForLocationInUpdateForAssociatedToTestPlan(int organizationId, int testPointGroupId, string testPointName, List<int> locations, int testPointId, bool isToApplyChangesToAll)
        {
            List<Tuple<string, int>> list = new List<Tuple<string, int>>();
            string locationids = string.Empty;

            // Joins the ids with commas, e.g. [3, 7, 12] builds "3,7,12," and the trim below gives
            // "3,7,12".
            foreach (var data in locations)
            {
                locationids += Convert.ToString(data) + ",";
            }
            // Guards the trim so an empty locations list is passed as an empty string instead of
            // failing in Substring.
            if (locationids.Length > 0)
            {
                locationids = locationids.Substring(0, locationids.Length - 1);
            }

            using (var context = new DataModelContainer())
            {
                try
                {
                    string storedProcName = "Usp_CheckTestPointExistForLocation";
                    // The command is created on the context's own connection, so that connection
                    // must be opened before executing and closed in the finally below.
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = storedProcName;
                    DbParameter parameter1 = cmd.CreateParameter();
                    parameter1.ParameterName = "@organizationId";
                    parameter1.Value = organizationId;
                    DbParameter parameter2 = cmd.CreateParameter();
                    parameter2.ParameterName = "@testPointGroupId";
                    parameter2.Value = testPointGroupId;
                    DbParameter parameter3 = cmd.CreateParameter();
                    parameter3.ParameterName = "@testPointId";
                    parameter3.Value = testPointId;
                    DbParameter parameter4 = cmd.CreateParameter();
                    parameter4.ParameterName = "@testPointName";
                    parameter4.Value = testPointName;
                    DbParameter parameter5 = cmd.CreateParameter();
                    parameter5.ParameterName = "@locations";
                    parameter5.Value = locationids;
                    DbParameter parameter6 = cmd.CreateParameter();
                    parameter6.ParameterName = "@isToApplyChangesToAll";
                    // The flag is sent as 1 or 0, not as a boolean.
                    parameter6.Value = isToApplyChangesToAll ? 1 : 0;
                    cmd.Parameters.Add(parameter1);
                    cmd.Parameters.Add(parameter2);
                    cmd.Parameters.Add(parameter3);
                    cmd.Parameters.Add(parameter4);
                    cmd.Parameters.Add(parameter5);
                    cmd.Parameters.Add(parameter6);
                    context.Database.Connection.Open();
                    DbDataReader reader = cmd.ExecuteReader();
                    try
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // Convert.ToString turns a DBNull name into an empty string, while
                                // Convert.ToInt32 cannot convert a DBNull id.
                                list.Add(new Tuple<string, int>(Convert.ToString(reader["LocationName"]), Convert.ToInt32(reader["LocationId"])));
                            }
                        }
                    }
                    finally
                    {
                        reader.Dispose();
                    }
                }
                finally
                {
                    // Closes the connection even when parameter setup, execution or reading
                    // throws.
                    context.Database.Connection.Close();
                }
            }
            return list;
        }
    }
}
