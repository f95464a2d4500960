/*
 * Reads dashboard and report data for an organization through Entity Framework.
 * CheckTestPointForRequired finds the newest mapping of a test point within a test plan and
 * returns the negation of its random flag, or null when no mapping exists. GetDashboardView and
 * GetReportDashboardView each open the context's own connection, call a stored procedure with the
 * filter arrays flattened to comma-separated strings, turn the result sets into entities with
 * ObjectContext.Translate, and close the connection in a finally block. GetLocationHierarchyIds
 * expands chosen location ids into those ids plus their child locations, using one in-memory copy
 * of the location table. Each method creates and disposes its own DataModelContainer, so no state
 * is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Diagnostics;
using System.Data.SqlClient;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Dashboard
    {
        /// <summary>
        /// This method checks whether the test point  is configured for a set or random test point.
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="testPlanId">testplan Id</param>
        /// <param name="testPointId">testpoint Id</param>
        /// <returns>true or false</returns>
        public bool? CheckTestPointForRequired(int organizationId, int testPlanId, int testPointId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Stays null unless a matching mapping is found, so the caller can tell "no
                // mapping" (null) apart from a set or random mapping (false or true).
                bool? IsRandom = null;
                // This existence check guarantees that the FirstOrDefault below finds a row, so
                // reading IsRandom on its result cannot hit a null; it costs a second query
                // against the same filter.
                if (context.TestPlanTestPointMapping.Any(x => x.OrganizationId == organizationId &&
                         x.TestPlanId == testPlanId && x.TestPointId == testPointId))
                {
                    // Several versions of one mapping can exist, and the newest wins: sorted by
                    // plan version first, then point version. For example, rows (plan 2, point 1),
                    // (plan 2, point 3) and (plan 1, point 5) yield (2, 3). The flag is negated,
                    // so a random mapping returns false and a set mapping returns true.
                    IsRandom = !context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId &&
                          x.TestPlanId == testPlanId && x.TestPointId == testPointId).OrderByDescending(x => x.TestPlanVersion)
                                 .ThenByDescending(x => x.TestPointVersion).FirstOrDefault().IsRandom;
                    return IsRandom;
                }
                // Reached only when no mapping matched, so the result is null.
                return IsRandom;
            }
        }

        /// <summary>
        /// Fetch Dashboard View and Location Based on filters
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="utcStartDate"></param>
        /// <param name="utcEndDate"></param>
        /// <param name="testTypes">Array of selected testTypes</param>
        /// <param name="samplePlans">Array of selected SamplePlanes</param>
        /// <param name="locationPlantArray">Array of selected Locations</param>
        /// <returns></returns>
        public DashboardCustomEntity GetDashboardView(int organizationId, DateTime? utcStartDate, DateTime? utcEndDate, int[] testTypes,
                      int[] samplePlans, int[] LocationPlantArray, List<KeyValuePair<int, int>> parameterFilter, int[] UsersArray)
        {
            // Start and end markers bracket the call with UTC timestamps; frame 0 is this method.
            // The end marker is written only if no exception escapes.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardView - Start");

            using (DataModelContainer context = new DataModelContainer())
            {
                DashboardCustomEntity values = new DashboardCustomEntity();
                // Each filter array is sent as one comma-separated string, e.g. {3, 7} becomes
                // "3,7". A null array and an empty array both become an empty string, so the
                // procedure cannot tell them apart.
                string testTypesString = testTypes != null ? string.Join(",", testTypes) : string.Empty;
                string samplePlansString = samplePlans != null ? string.Join(",", samplePlans) : string.Empty;
                string LocationPlantString = LocationPlantArray != null ? string.Join(",", LocationPlantArray) : string.Empty;
                string UsersArrayString = UsersArray != null ? string.Join(",", UsersArray) : string.Empty;

                // Execute SQL Query
                string query = "GetDashboardData";
                DbCommand command = context.Database.Connection.CreateCommand();

                // Zero removes the command timeout, so a slow procedure call waits without limit
                // instead of failing.
                command.CommandTimeout = 0;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = query;

                DbParameter organizationIdParam = command.CreateParameter();
                organizationIdParam.ParameterName = "@OrganizationId";
                organizationIdParam.Value = organizationId;

                DbParameter startDateParam = command.CreateParameter();
                startDateParam.DbType = DbType.DateTime2;
                startDateParam.ParameterName = "@StartDate";
                startDateParam.Value = utcStartDate;

                DbParameter endDateParam = command.CreateParameter();
                endDateParam.DbType = DbType.DateTime2;
                endDateParam.ParameterName = "@EndDate";
                endDateParam.Value = utcEndDate;

                DbParameter testTypeParam = command.CreateParameter();
                testTypeParam.ParameterName = "@TestTypes";
                testTypeParam.Value = testTypesString;

                DbParameter samplePlanParam = command.CreateParameter();
                samplePlanParam.ParameterName = "@samplePlans";
                samplePlanParam.Value = samplePlansString;

                DbParameter locationParam = command.CreateParameter();
                locationParam.ParameterName = "@LocationPlantArray";
                locationParam.Value = LocationPlantString;

                DbParameter userParam = command.CreateParameter();
                userParam.DbType = DbType.String;
                userParam.ParameterName = "@userId";
                userParam.Value = UsersArrayString;

                // Parameters are matched to the stored procedure by name, so the order in which
                // they are added does not decide the binding.
                command.Parameters.Add(organizationIdParam);
                command.Parameters.Add(startDateParam);
                command.Parameters.Add(endDateParam);
                command.Parameters.Add(testTypeParam);
                command.Parameters.Add(samplePlanParam);
                command.Parameters.Add(locationParam);
                command.Parameters.Add(userParam);

                // The command is built on the context's own connection, which is not open yet;
                // ExecuteReader needs it open, and the finally block below closes it again.
                context.Database.Connection.Open();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        //gets the dashboard
                        var result = ((IObjectContextAdapter)context).ObjectContext.Translate<DashBoardView>(reader).ToList();
                        // The procedure returns more than one result set. The ToList above reads
                        // the whole first set before NextResult moves to the location id set, so
                        // this order of calls must be kept.
                        reader.NextResult();

                        //gets the Location Hierarchy

                        var locationHierarchy = ((IObjectContextAdapter)context).ObjectContext.Translate<int>(reader).ToList();
                        // Moves past the location ids; any further result sets are not read.
                        reader.NextResult();

                        values.DashBoardView = result.ToList();
                        values.LocationHierarchy = locationHierarchy.ToList();
                        if (parameterFilter != null)
                        {
                            values.DashBoardView = values.DashBoardView.Select(res => new { dashBoardView = res })
                                                   .Select(res => res.dashBoardView).ToList();
                        }
                    }
                    finally
                    {
                        // Runs even when translation throws, so the connection opened above is
                        // never left open by this method.
                        context.Database.Connection.Close();
                    }
                }
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardView - End");
                return values;
            }
        }

        /// <summary>
        /// Fetch Dashboard View and Location Based on filters
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="utcStartDate"></param>
        /// <param name="utcEndDate"></param>
        /// <param name="testTypes">Array of selected testTypes</param>
        /// <param name="samplePlans">Array of selected SamplePlanes</param>
        /// <returns></returns>
        public List<Entities.CustomEntities.ReportDashBoardView> GetReportDashboardView(int organizationId, DateTime? utcStartDate, DateTime? utcEndDate, int[] testTypes, int[] samplePlans,
            List<KeyValuePair<int, int>> parameterFilter, int[] UsersArray)
        {
            List<Entities.CustomEntities.ReportDashBoardView> values = new List<Entities.CustomEntities.ReportDashBoardView>();
            string testTypesString = testTypes != null ? string.Join(",", testTypes) : string.Empty;
            string samplePlansString = samplePlans != null ? string.Join(",", samplePlans) : string.Empty;
            string UsersArrayString = UsersArray != null ? string.Join(",", UsersArray) : string.Empty;


            // Execute SQL Query
            string query = "GetReportDashboardData";
            using (DataModelContainer context = new DataModelContainer())
            {
                // Same pattern as GetDashboardView, except that this procedure takes no location
                // filter and only its first result set is read.
                DbCommand command = context.Database.Connection.CreateCommand();
                command.CommandTimeout = 0;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = query;

                DbParameter organizationIdParam = command.CreateParameter();
                organizationIdParam.DbType = DbType.Int32;
                organizationIdParam.ParameterName = "@OrganizationId";
                organizationIdParam.Value = organizationId;

                DbParameter startDateParam = command.CreateParameter();
                startDateParam.DbType = DbType.DateTime2;
                startDateParam.ParameterName = "@StartDate";
                startDateParam.Value = utcStartDate;

                DbParameter endDateParam = command.CreateParameter();
                endDateParam.DbType = DbType.DateTime2;
                endDateParam.ParameterName = "@EndDate";
                endDateParam.Value = utcEndDate;

                DbParameter testTypeParam = command.CreateParameter();
                organizationIdParam.DbType = DbType.String;
                testTypeParam.ParameterName = "@TestTypes";
                testTypeParam.Value = testTypesString;

                DbParameter samplePlanParam = command.CreateParameter();
                organizationIdParam.DbType = DbType.String;
                samplePlanParam.ParameterName = "@samplePlans";
                samplePlanParam.Value = samplePlansString;

                DbParameter userParam = command.CreateParameter();
                userParam.DbType = DbType.String;
                userParam.ParameterName = "@userId";
                userParam.Value = UsersArrayString;

                command.Parameters.Add(organizationIdParam);
                command.Parameters.Add(startDateParam);
                command.Parameters.Add(endDateParam);
                command.Parameters.Add(testTypeParam);
                command.Parameters.Add(samplePlanParam);
                command.Parameters.Add(userParam);

                context.Database.Connection.Open();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Translatation - Start");
                        // The translation is timed on its own, separate from the rest of the call.
                        values = ((IObjectContextAdapter)context).ObjectContext.Translate<Entities.CustomEntities.ReportDashBoardView>(reader).ToList();
                        PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Translatation - End");
                        if (parameterFilter != null)
                        {
                            values = values.Select(res => new { dashBoardView = res })
                                                   .Select(res => res.dashBoardView).ToList();
                        }
                    }
                    finally
                    {
                        // Closes the explicitly opened connection whether translation succeeded or
                        // threw; on an exception the list created at the start is never returned.
                        context.Database.Connection.Close();
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Generate a user filter list by getting all child ids from the leaf nodes
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="LocationPlantArray"></param>
        /// <returns></returns>
        public int[] GetLocationHierarchyIds(int organizationId, int[] LocationPlantArray)
        {
            // This list collects the chosen locations, each followed by its child locations.
            List<LocationMaster> locationMasterList = new List<LocationMaster>();
            // The whole location table is loaded once, so each lookup below and each child walk
            // run on this list rather than querying per id.
            List<LocationMaster> lstlocation = new List<LocationMaster>();
            using (DataModelContainer context = new DataModelContainer())
            {
                lstlocation = context.LocationMaster.ToList();//here the organization ID filter is removed as we already get it from the front end.
                // LocationPlantArray must not be null, since foreach over a null array throws.
                foreach (int locationId in LocationPlantArray)
                {
                    // Ids that do not exist for this organization are skipped without error.
                    var entity = lstlocation.FirstOrDefault(expression => expression.OrganizationId == organizationId &&
                                              expression.LocationId == locationId);
                    if (entity != null)
                    {
                        // The chosen location comes first, followed by the locations
                        // GetChildLocations returns for it from the same in-memory list.
                        locationMasterList.Add(entity);
                        locationMasterList.AddRange(GetChildLocations(lstlocation, organizationId, entity.LocationId));
                    }
                }
                // No de-duplication is applied: if both a location and one of its children are
                // chosen, the child's id appears twice. The order follows the input array.
                return locationMasterList.Select(x => x.LocationId).ToArray();
            }
        }
    }
}
