/*
 * Reads dashboard data for one organization in three independent ways, each opening and disposing
 * its own DataModelContainer, so there is no shared state and no required call order. One method
 * looks up the organization's level-1 location name. Another passes filter arrays as comma-joined
 * strings to the GetCustomDashboardData stored procedure and maps the returned rows onto
 * CustomDashBoardView. The last lists active users who share a user-wise location mapping with a
 * given user.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Dashboard
    {
        /// <summary>
        /// GetFirstLevelPlantName
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <returns>Plant Name</returns>
        public string GetFirstLevelPlantName(int organizationId)
        {
            string firstLevelPlantname = string.Empty;
            using (var context = new DataModelContainer())
            {
                // Takes the first LevelId 1 row for the organization, if any; when none exists,
                // the empty string set above is returned.
                var locationLevelMasters = context.LocationLevelMaster.Where(exp => exp.LevelId == 1 && exp.OrganizationId == organizationId).FirstOrDefault();
                if (locationLevelMasters != null)
                {
                    firstLevelPlantname = locationLevelMasters.LevelName;
                }

                return firstLevelPlantname;
            }
        }

        public List<CustomDashBoardView> GetCustomDashboardView(
        int organizationId, DateTime? utcStartDate, DateTime? utcEndDate, int[] testTypes, int[] samplePlans, int[] LocationPlantArray, int[] UsersArray)
        {
            // Start and end markers are logged only on the normal path; an exception skips the end
            // marker.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardView - Start");
            using (var context = new DataModelContainer())
            {
                var _dashboardView = new List<CustomDashBoardView>();
                // Unlike the other arrays, testTypes is joined without a null check, so
                // string.Join throws ArgumentNullException if it is null; for example, [3, 7]
                // becomes "3,7".
                string testTypesVal = string.Join(",", testTypes);
                string samplePlan = samplePlans != null ? string.Join(",", samplePlans) : string.Empty;
                // A null array becomes an empty string rather than a database null, so the
                // procedure receives "" for that filter.
                string locationPlant = LocationPlantArray != null ? string.Join(",", LocationPlantArray) : string.Empty;
                string userId = UsersArray != null ? string.Join(",", UsersArray) : string.Empty;
                string storedProcName = "GetCustomDashboardData";
                DbCommand command = context.Database.Connection.CreateCommand();
                // A timeout of 0 makes ADO.NET wait indefinitely for the procedure instead of the
                // default 30 seconds.
                command.CommandTimeout = 0;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = storedProcName;
                DbParameter organizationIdParam = command.CreateParameter();
                organizationIdParam.DbType = DbType.Int32;
                organizationIdParam.ParameterName = "@OrganizationId";
                organizationIdParam.Value = organizationId;
                DbParameter startDateIdParam = command.CreateParameter();
                startDateIdParam.DbType = DbType.DateTime2;
                startDateIdParam.ParameterName = "@StartDate";
                startDateIdParam.Value = utcStartDate;
                DbParameter endDateIdParam = command.CreateParameter();
                endDateIdParam.DbType = DbType.DateTime2;
                endDateIdParam.ParameterName = "@EndDate";
                endDateIdParam.Value = utcEndDate;
                DbParameter testTypeIdParam = command.CreateParameter();
                testTypeIdParam.DbType = DbType.String;
                testTypeIdParam.ParameterName = "@TestTypes";
                testTypeIdParam.Value = testTypesVal;
                DbParameter samplePlanIdParam = command.CreateParameter();
                samplePlanIdParam.DbType = DbType.String;
                samplePlanIdParam.ParameterName = "@samplePlans";
                samplePlanIdParam.Value = samplePlan;
                DbParameter locationPlantArrayParam = command.CreateParameter();
                locationPlantArrayParam.DbType = DbType.String;
                locationPlantArrayParam.ParameterName = "@LocationPlantArray";
                locationPlantArrayParam.Value = locationPlant;
                int default_plant_flag = 0;
                // The flag is 1 when the location list holds 0; for example, [0, 5] sends "0,5"
                // with @flag 1, while [5] or null sends @flag 0.
                if (LocationPlantArray != null && LocationPlantArray.Contains(0))
                {
                    default_plant_flag = 1;
                }

                DbParameter defaultePlantFlagParam = command.CreateParameter();
                defaultePlantFlagParam.DbType = DbType.Int32;
                defaultePlantFlagParam.ParameterName = "@flag";
                defaultePlantFlagParam.Value = default_plant_flag;
                DbParameter userIdParam = command.CreateParameter();
                userIdParam.DbType = DbType.String;
                userIdParam.ParameterName = "@userId";
                userIdParam.Value = userId;
                // The parameters are added by name, so their order here has no effect on the call.
                command.Parameters.Add(organizationIdParam);
                command.Parameters.Add(startDateIdParam);
                command.Parameters.Add(endDateIdParam);
                command.Parameters.Add(testTypeIdParam);
                command.Parameters.Add(samplePlanIdParam);
                command.Parameters.Add(locationPlantArrayParam);
                command.Parameters.Add(defaultePlantFlagParam);
                command.Parameters.Add(userIdParam);
                // The connection is opened by hand because ExecuteReader needs an open connection
                // and the context has not opened one.
                context.Database.Connection.Open();
                using (// Run the sproc
                DbDataReader result = command.ExecuteReader())
                {
                    try
                    {
                        // Translate maps each result column onto the CustomDashBoardView property
                        // of the same name, and ToList reads every row before the reader is
                        // closed.
                        _dashboardView = ((IObjectContextAdapter)context).ObjectContext.Translate<CustomDashBoardView>(result).ToList();
                    }
                    catch (Exception ex)
                    {
                        // Callers receive a new exception that carries the inner exception's
                        // message, or the caught exception's own message when there is no inner one.
                        PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, (ex.InnerException ?? ex).Message);
                        throw new Exception((ex.InnerException ?? ex).Message, ex);
                    }
                    finally
                    {
                        // The connection is closed whether translation succeeds or throws, before
                        // the reader itself is disposed.
                        context.Database.Connection.Close();
                    }
                }

                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardView - End");

                return _dashboardView;
            }
        }

        public List<KeyValuePair<int, string>> GetTesters(int organizationId, int userId)
        {
            var _Testers = new List<KeyValuePair<int, string>>();
            using (var context = new DataModelContainer())
            {
                // Keeps active users of the organization, other than user ID 2, who have a
                // user-wise mapping to at least one location that userId is also mapped to. The
                // requesting user therefore appears too when they meet these conditions. The
                // filter runs in a single query, and the matching entities are loaded into memory.
                var dbUsers = context.UserMaster.Where(x => x.DefaultOrganization == organizationId && x.Status == (int)UserStatus.Active && x.UserId != 2 && context.EntityLocationMapping.Any(l => l.EntityType == ((int)LocationMapping.UserWise) && x.UserId == l.EntityID && context.EntityLocationMapping.Where(e => e.EntityType == ((int)LocationMapping.UserWise) && e.LocationId == l.LocationId && e.EntityID == userId).Any())).Select(user => user).ToList();

                _Testers = dbUsers.Select(x =>
                {
                    // The display value is the first name, a space and the last name; the key is
                    // the user ID.
                    return new KeyValuePair<int, string>(x.UserId, x.FirstName + " " + x.LastName);
                }).ToList();
                return _Testers;
            }
        }
    }
}
