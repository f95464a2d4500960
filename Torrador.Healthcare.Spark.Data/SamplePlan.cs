/*
 * Reads sample plan data for one organization through the entity model. Each query opens its own
 * DataModelContainer and disposes it before returning. The queries cover a plan's last result sync
 * date, whether a user's locations reach any active mapped plan, the full detail of a plan's
 * current version, and the plan ids available for scheduling. The location check has two steps: a
 * stored procedure runs on the first context's raw connection to gather location ids, then a
 * second context runs the mapping query against that list. The detail query runs several separate
 * queries and joins their results in memory, with test point rows coming from
 * TestPoint.GetTestPointDetailsById.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;using System.Data.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        
        /// <summary>
        /// Rows are matched on organization and plan id only, so the maximum is taken across every
        /// stored version of the plan, not only the current one.
        /// </summary>
        public DateTime? GetLastSyncDateForSamplePlan(int organizationId, int samplePlanId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Max over the nullable date returns null when no plan matches.
                var query = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.TestPlanId == samplePlanId).Max(x => x.LastResultSyncDate);
                return query;
            }
        }

        /// <summary>
        /// Collects the location IDs the procedure returns for this user, then checks whether any
        /// active plan maps to a test point in them.
        /// </summary>
        public bool GetSamplePlanListDetails(int organizationId, int UserId)
        {
            // cdf carries the organization id and the location list from the procedure step to the
            // mapping query. The list starts empty, so if the procedure returns no rows there is
            // nothing to match.
            CDFs cdf = new CDFs();
            cdf.organizationId = organizationId;
            cdf.locationIds = new List<int>();
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    string spname = "USP_UserWiseLocationHierarchyIds";
                    // The command runs on the context's underlying connection rather than through
                    // a query, so that connection has to be opened by hand further down.
                    DbCommand com = context.Database.Connection.CreateCommand();
                    com.CommandType = CommandType.StoredProcedure;
                    com.CommandText = spname;

                    var prm1 = com.CreateParameter();
                    prm1.ParameterName = "@OrganizationId";
                    prm1.Value = cdf.organizationId;

                    var prm2 = com.CreateParameter();
                    prm2.ParameterName = "@UserId";
                    prm2.Value = UserId;

                    com.Parameters.Add(prm1);
                    com.Parameters.Add(prm2);

                    // Opened here because ExecuteReader needs an open connection; both finally
                    // blocks below close it again.
                    context.Database.Connection.Open();
                    using (DbDataReader reader = com.ExecuteReader())
                    {
                        try
                        {
                            if (reader.HasRows)
                            {
                                // Each row adds its LocationId in read order. Duplicates are kept,
                                // which makes no difference to the Contains check later.
                                while (reader.Read())
                                {
                                    // A null LocationId would throw here, since Convert.ToInt32
                                    // rejects DBNull.
                                    cdf.locationIds.Add(Convert.ToInt32(reader["LocationId"]));
                                }
                            }
                        }
                        finally
                        {
                            // Always call Close when done reading.
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Also closes the connection when the command fails before reading starts.
                    context.Database.Connection.Close();
                }
            }
        

            // This is a fresh context, since the first one is disposed. Contains over
            // cdf.locationIds becomes a set-membership test in the generated query.
            using (DataModelContainer context = new DataModelContainer())
            {
                // True only when some plan in the organization that is not deleted is mapped to a
                // test point whose location is one the procedure returned. An empty location list
                // makes this false.
                bool isTestPointMapped = context.TestPlanMaster.Any(x => x.OrganizationId == cdf.organizationId && context.TestPlanTestPointMapping.Any(TPM => TPM.OrganizationId == cdf.organizationId && context.TestPointMaster.Where(TP => TP.OrganizationId == cdf.organizationId && cdf.locationIds.Contains(TP.LocationId)).Any(TP => TP.TestPointId == TPM.TestPointId) && TPM.TestPlanId == x.TestPlanId)&& x.IsDeleted == false);
               
                return isTestPointMapped;
            }
        }

        public ListSamplePlanEntity GetSamplePlanDetails(int organizationId, int samplePlanId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // The plan's current version with its users, test points (in order, with their
                // test types and thresholds, the point's own where overridden) and schedule, each
                // part a query of its own (SQLite has no APPLY join). The result is null if the
                // plan is not found.
                TestPlanMaster samplePlan = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId == samplePlanId)
                    .OrderByDescending(expression => expression.IsCurrent).ThenByDescending(expression => expression.TestPlanVersion).FirstOrDefault();
                if (samplePlan == null)
                {
                    return null;
                }

                // Only users mapped to the version chosen above are counted. Each name is the
                // first and last name joined by a single space.
                List<ListAssignedUsersEntity> users = (from mapping in context.TestPlanUserMapping
                                                       join user in context.UserMaster on mapping.UserId equals user.UserId
                                                       where mapping.OrganizationId == organizationId && mapping.TestPlanId == samplePlanId && mapping.TestPlanVersion == samplePlan.TestPlanVersion
                                                       select new ListAssignedUsersEntity { UserId = user.UserId, UserName = user.FirstName + " " + user.LastName }).ToList();
                // These are the point mappings of the chosen version, sorted by Order. Their ids
                // drive the test point lookup on the next line, and the loop below reads Order and
                // IsRandom from them.
                List<TestPlanTestPointMapping> mappings = context.TestPlanTestPointMapping.Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId == samplePlanId && expression.TestPlanVersion == samplePlan.TestPlanVersion).OrderBy(expression => expression.Order).ToList();
                List<ListTestPointEntity> testPoints = new TestPoint().GetTestPointDetailsById(organizationId, mappings.Select(mapping => mapping.TestPointId).ToList());
                // This loads the test method mappings of every test point in the organization,
                // joined to each method's current version, not just this plan's points. The loop
                // below narrows them to each point and its version.
                var testMethods = (from mapping in context.TestPointTestMethodMapping
                                   join method in context.OrganizationTestMethodVersions on new { mapping.OrganizationId, mapping.TestMethodId } equals new { method.OrganizationId, method.TestMethodId }
                                   where mapping.OrganizationId == organizationId && method.IsCurrent
                                   select new { mapping.TestPointId, mapping.TestPointVersion, method.TestMethodId, method.TestMethodName, mapping.IsThresholdOverridden, PassThreshold = mapping.IsThresholdOverridden ? mapping.ATPPassThreshold : method.PassThreshold, FailThreshold = mapping.IsThresholdOverridden ? mapping.ATPFailThreshold : method.FailThreshold }).ToList();
                // Takes the first schedule definition whose source id equals the plan id. When
                // there is none, the date list stays empty, and the pattern, next date and weekly
                // pattern fall back to 0 or null.
                ScheduleDefinitionMaster schedule = context.ScheduleDefinitionMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId && expression.ScheduleSourceId == samplePlanId);
                List<DateTime> scheduleDates = schedule == null ? new List<DateTime>() : context.SamplePlanSchedule.Where(expression => expression.OrganizationId == organizationId && expression.ScheduleDefinitionMasterId == schedule.ScheduleId).OrderBy(expression => expression.ScheduleDate).Select(expression => expression.ScheduleDate).ToList();
                foreach (ListTestPointEntity testPoint in testPoints)
                {
                    TestPlanTestPointMapping mapping = mappings.First(expression => expression.TestPointId == testPoint.TestPointId);
                    // A null Order becomes 0, which puts the point ahead of all ordered points
                    // when the list is sorted on return.
                    testPoint.Order = mapping.Order ?? 0;
                    testPoint.IsRandom = mapping.IsRandom;
                    // A method mapping must match both the point id and the point's own version,
                    // so mappings stored for other versions of the same point are dropped.
                    testPoint.TestMethods = testMethods.Where(method => method.TestPointId == testPoint.TestPointId && method.TestPointVersion == testPoint.TestPointVersion)
                        .Select(method => new ListTestMethodEntity { TestMethodId = method.TestMethodId, TestMethodName = method.TestMethodName, PassThreshold = method.PassThreshold, FailThreshold = method.FailThreshold, IsThresholdOverridden = method.IsThresholdOverridden }).ToList();
                }

                // NextScheduledDate is the first stored date later than the current UTC time.
                // Because the dates are sorted ascending, it is the nearest future date: with
                // dates on the 1st, 10th and 20th and today the 5th, it is the 10th. The schedule
                // pattern stays 0 unless the plan allows scheduling and a schedule exists.
                // IsAssociatedToTestPoint is true when any point has Status 1.
                return new ListSamplePlanEntity
                {
                    OrganizationId = samplePlan.OrganizationId,
                    TestPlanId = samplePlan.TestPlanId,
                    TestPlanVersion = samplePlan.TestPlanVersion,
                    TestPlanName = samplePlan.TestPlanName,
                    TestPlanDescription = samplePlan.Description,
                    TestPlanStatus = samplePlan.Status,
                    TestPlanSchedulePattern = samplePlan.IsScheduleApplicable && schedule != null ? schedule.ScheduleFrequencyId : (short)0,
                    NextScheduledDate = scheduleDates.Where(date => date > DateTime.UtcNow).Select(date => (DateTime?)date).FirstOrDefault(),
                    LastSyncDate = samplePlan.LastResultSyncDate,
                    LastResultSyncDate = samplePlan.LastResultSyncDate,
                    CreatedDate = samplePlan.CreatedDate,
                    UserName = users.Select(user => user.UserName).ToList(),
                    AssignedUsersCount = users.Count,
                    AssignedUsers = users,
                    AssignedTestPointsCount = testPoints.Count,
                    TestPoints = testPoints.OrderBy(testPoint => testPoint.Order).ToList(),
                    IsAssociatedToTestPoint = testPoints.Any(testPoint => testPoint.Status == 1),
                    IsRandomizationApplicable = samplePlan.IsRandomizationApplicable,
                    IsNoRepeat = samplePlan.IsNoRepeat,
                    RandomPointCount = samplePlan.RandomPointCount,
                    IsScheduleApplicable = samplePlan.IsScheduleApplicable,
                    IsScheduled = samplePlan.IsScheduled,
                    IsDeleted = samplePlan.IsDeleted,
                    ScheduleForSamplePlan = schedule,
                    ScheduleWeeklyPattern = schedule == null ? null : context.ScheduleDaysOfWeek.FirstOrDefault(expression => expression.OrganizationId == organizationId && expression.ScheduleId == schedule.ScheduleId),
                    ScheduleDates = scheduleDates
                };
            }
        }

        public List<int> GetSamplePlansForScheduleEnable(int organizationId, bool isScheduleApplicable)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // When isScheduleApplicable is false the flag filter is dropped, so every plan ID
                // in the organization is returned, not only plans without scheduling.
                var testPlanMasters = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId && (isScheduleApplicable ? expression.IsScheduleApplicable : true)).Select(samplePlan => samplePlan.TestPlanId);
                // ToList runs the query while the context is still open. Returning the deferred
                // query instead would fail once the context is disposed.
                return testPlanMasters.ToList();
            }
        }
    }
}
