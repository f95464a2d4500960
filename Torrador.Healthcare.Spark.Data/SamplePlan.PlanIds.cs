/*
 * Reads sample plan and test plan IDs for an organization, mostly by calling stored procedures
 * through the Entity Framework context's raw connection and reading result columns by name. Each
 * method creates its own DataModelContainer, opens the connection itself and closes it in finally
 * blocks, so calls share no connection state. GetTestPlanIds chains two procedure calls: it
 * gathers location IDs, from the user's hierarchy or from the given array, then passes them as one
 * comma-separated string to a procedure whose rows yield test plan IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using System.Data;
using System.Data.Entity.Infrastructure;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Entities;
  
namespace Torrador.Healthcare.Spark.Data
{ 
    public partial class SamplePlan
    {
        /// <summary>
        /// Returns the first LocationId row of GetSamplePlanLocations as an int, or 0 when the
        /// procedure returns no rows; rows "12" then "7" give 12.
        /// </summary>
        public int GetLeveOneLocationIds(int organizationId, int samplPlanId)
        {
            List<string> locationIds = new List<string>();
            using (var context = new DataModelContainer())
            {
                try
                {
                    var commandName = "GetSamplePlanLocations";
                    var myCommand = context.Database.Connection.CreateCommand();
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandText = commandName;
                    // No DbType is set on these parameters, so the provider infers the type from
                    // the int values.
                    var param = myCommand.CreateParameter();
                    param.ParameterName = "@OrganizationId";
                    param.Value = organizationId;

                    var param2 = myCommand.CreateParameter();
                    param2.ParameterName = "@samplePlanId";
                    param2.Value = samplPlanId;

                    myCommand.Parameters.Add(param);
                    myCommand.Parameters.Add(param2);
                    // The connection is opened by hand because the command comes from the
                    // context's connection rather than a context query.
                    context.Database.Connection.Open();
                    using (var rd = myCommand.ExecuteReader())
                    {
                        try
                        {
                            if (rd.HasRows)
                            {
                                while (rd.Read())
                                {
                                    // Values are kept as strings and parsed at the end; a NULL
                                    // LocationId becomes an empty string, which makes int.Parse
                                    // throw FormatException.
                                    locationIds.Add(rd["LocationId"].ToString());
                                }
                            }
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // This outer close also runs when Open or ExecuteReader throws before the
                    // inner try is reached.
                    context.Database.Connection.Close();
                }
            }
            // Every row is parsed, even though only the first is returned.
            return locationIds.ConvertAll(int.Parse).FirstOrDefault();
        }

        public List<int> GetAllSamplePlansIds(int orgnizationId)
        {
            using (var context = new DataModelContainer())
            {
                // The query is deferred, so it must run inside the using block, before the context
                // is disposed.
                var testplanIds = context.TestPlanMaster.Where(samplePlan => samplePlan.OrganizationId == orgnizationId && samplePlan.Status != (int)TestPlanStatus.Draft).Select(samplePlan => samplePlan.TestPlanId);
                return testplanIds.ToList();
            }
        }


        /// <summary>
        /// Returns test plan IDs for locations: with a null array the locations come from the
        /// user's hierarchy, otherwise from the hierarchy of the listed locations.
        /// </summary>
        public List<int> GetTestPlanIds(int organizationId, int userId, int[] locationPlantArray)
        {
            // Despite its name, this list holds location IDs from either branch; they are the
            // input to the final procedure.
            List<int> planIds = new List<int>();
            List<ListSamplePlanEntity> finalplanIds = new List<ListSamplePlanEntity>();
            if (locationPlantArray == null)
            {
                using (var context = new DataModelContainer())
                {
                    try
                    {
                        var commandName = "USP_UserWiseLocationHierarchyIds";
                        var myCommand = context.Database.Connection.CreateCommand();
                        myCommand.CommandType = CommandType.StoredProcedure;
                        myCommand.CommandText = commandName;
                        var param = myCommand.CreateParameter();
                        param.ParameterName = "@OrganizationId";
                        param.Value = organizationId;

                        var param2 = myCommand.CreateParameter();
                        param2.ParameterName = "@UserId";
                        param2.Value = userId;

                        myCommand.Parameters.Add(param);
                        myCommand.Parameters.Add(param2);
                        context.Database.Connection.Open();
                        using (var rd = myCommand.ExecuteReader())
                        {
                            try
                            {
                                if (rd.HasRows)
                                {
                                    while (rd.Read())
                                    {
                                        // Convert.ToInt32 throws InvalidCastException if
                                        // LocationId is NULL.
                                        planIds.Add(Convert.ToInt32(rd["LocationId"]));
                                    }
                                }
                            }
                            finally
                            {
                                context.Database.Connection.Close();
                            }
                        }
                    }
                    finally
                    {
                        context.Database.Connection.Close();
                    }
                }
            }
            else
            {
                using (var context = new DataModelContainer())
                {
                    try
                    {
                        // An array {3, 5} becomes "3,5"; an empty array becomes an empty string,
                        // which is still sent to the procedure.
                        var locationIdString = (locationPlantArray != null) ? string.Join(",", locationPlantArray) : string.Empty;
                        var commandName = "GetLocationHierarchy";
                        var myCommand = context.Database.Connection.CreateCommand();
                        myCommand.CommandType = CommandType.StoredProcedure;
                        myCommand.CommandText = commandName;
                        var param = myCommand.CreateParameter();
                        param.ParameterName = "@OrganizationId";
                        param.Value = organizationId;

                        var param2 = myCommand.CreateParameter();
                        param2.ParameterName = "@LocationArray";
                        param2.Value = locationIdString;

                        myCommand.Parameters.Add(param);
                        myCommand.Parameters.Add(param2);
                        context.Database.Connection.Open();
                        using (var rd = myCommand.ExecuteReader())
                        {
                            try
                            {
                                if (rd.HasRows)
                                {
                                    while (rd.Read())
                                    {
                                        // This branch reads the FinalPlanId column, not
                                        // LocationId, yet stores it in the same list.
                                        planIds.Add(Convert.ToInt32(rd["FinalPlanId"]));
                                    }
                                }
                            }
                            finally
                            {
                                context.Database.Connection.Close();
                            }
                        }
                    }
                    finally
                    {
                        context.Database.Connection.Close();
                    }
                }
            }
            using (var context = new DataModelContainer())
            {
                try
                {
                   
                    // No duplicates are removed, so a location returned twice appears twice in
                    // this string; with no locations the string is empty.
                    string locationhierarchy = string.Join(",", planIds);
                    var commandName = "GetTestPointListForSelectedLocations";
                    var myCommand = context.Database.Connection.CreateCommand();
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandText = commandName;
                  
                    var param2 = myCommand.CreateParameter();
                    param2.ParameterName = "@LocationArray";
                    param2.Value = locationhierarchy;

                    myCommand.Parameters.Add(param2);
                    context.Database.Connection.Open();
                    using (var rd = myCommand.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps reader columns to ListSamplePlanEntity properties by
                            // name, and ToList reads all rows while the reader is still open,
                            // before the finally block closes the connection.
                            var testPointList = ((IObjectContextAdapter)context).ObjectContext.Translate<ListSamplePlanEntity>(rd).ToList();
                            finalplanIds = testPointList.ToList();
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }
            // Keeps only TestPlanId from each row, in the order the procedure returned them,
            // duplicates included.
            List<int> Testpoints = new List<int>();
            for (int i = 0; i < finalplanIds.Count; i++)
            {
                Testpoints.Add(finalplanIds[i].TestPlanId);
            }
            return Testpoints;
        }
    }
}
