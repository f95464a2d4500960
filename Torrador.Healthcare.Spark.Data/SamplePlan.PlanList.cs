using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Transactions;
using System.Dynamic;

/// <summary>
/// Torrador.Healthcare.Spark.Data
/// </summary>
namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Sample Plan DB Operations
    /// </summary>
    public partial class SamplePlan
    {        
        /// <summary>
        /// Gets the Sample plans List
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="UserId">User Id</param>
        /// <param name="locationPlantArray">customer facility selected</param>
        /// <returns>list of sample plans</returns>
        public List<ListSamplePlanEntity> GetSamplePlansList(int organizationId, int UserId, int[] locationPlantArray = null)
        {
            // Fetch the test plan IDs for the given user and customer facility (plant)
            List<int> testPlanIds = GetTestPlanIds(organizationId, UserId, locationPlantArray);

            // The context is disposed when this block ends, so ToList runs the query before the
            // list is returned. Returning a deferred query would fail once the context is gone.
            using (var context = new DataModelContainer())
            {
                // The plans are filtered in one SQL query (testPlanIds.Contains turns into an IN
                // list, so an empty id list gives an empty result); the projection runs in memory,
                // its look-ups one query each, as a plan's first schedule and weekly pattern are
                // whole rows, which SQLite, having no APPLY join, cannot select beside the plan. A plan is kept only if it
                // has a mapping to one of the organisation's test points, in any version.
                // IsAssociatedToTestPoint looks only at the plan's current version and needs a
                // test point with status 1. Assigned users are listed only if their status is 1
                // and their default organisation matches the mapping's. The schedule pattern is
                // the frequency id only when scheduling applies and a definition exists; otherwise
                // it is 0. The next date is taken from a schedule row later than the current UTC
                // time. Results are sorted by status descending, then by creation date with the
                // oldest first.
                var testPlansList = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId
                    && context.TestPlanTestPointMapping.Where(TPM => TPM.OrganizationId == organizationId
                        && context.TestPointMaster.Where(TP => TP.OrganizationId == organizationId).Any(TP => TP.TestPointId == TPM.TestPointId))
                        .Any(TPM => TPM.TestPlanId == expression.TestPlanId)
                    && expression.TestPlanId != 1
                    && expression.Status != (int)Common.TestPlanStatus.Deleted
                    && testPlanIds.Contains(expression.TestPlanId)).AsEnumerable().Select(testPlan => new
                 {
                     testPlan = testPlan,
                     users = (from user in context.TestPlanUserMapping.Where(expression => expression.OrganizationId == organizationId
                                  && expression.TestPlanId == testPlan.TestPlanId
                                  && expression.TestPlanVersion == testPlan.TestPlanVersion)
                              from userMaster in context.UserMaster.Where(usr => usr.UserId == user.UserId
                                  && usr.DefaultOrganization == user.OrganizationId
                                  && usr.Status == (int)Common.UserStatus.Active)
                              select userMaster.FirstName + " " + userMaster.LastName).ToList(),
                     schedule = context.ScheduleDefinitionMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId && expression.ScheduleSourceId == testPlan.TestPlanId),
                     testPlanMapping = (from testPlanMapping in context.TestPlanTestPointMapping.Where(x => x.TestPlanId == testPlan.TestPlanId && x.TestPlanVersion == testPlan.TestPlanVersion)
                                        from testPoint in context.TestPointMaster.Where(x => x.TestPointId == testPlanMapping.TestPointId && x.TestPointVersion == testPlanMapping.TestPointVersion)
                                        select testPoint.Status).ToList()
                 }).Select(x => new ListSamplePlanEntity()
                 {
                     OrganizationId = x.testPlan.OrganizationId,
                     TestPlanId = x.testPlan.TestPlanId,
                     TestPlanName = x.testPlan.TestPlanName,
                     TestPlanStatus = x.testPlan.Status,
                     TestPlanSchedulePattern = x.testPlan.IsScheduleApplicable == true && x.schedule != null ? x.schedule.ScheduleFrequencyId : (short)0,
                     NextScheduledDate = x.testPlan.IsScheduleApplicable == false || x.schedule == null ? null
                        : context.SamplePlanSchedule.Any(expression => expression.OrganizationId == organizationId && expression.ScheduleDate > DateTime.UtcNow && expression.ScheduleDefinitionMasterId == x.schedule.ScheduleId)
                            ? (DateTime?)context.SamplePlanSchedule.Where(expression => expression.OrganizationId == organizationId && expression.ScheduleDate > DateTime.UtcNow && expression.ScheduleDefinitionMasterId == x.schedule.ScheduleId).OrderBy(expression => expression.ScheduleDate).FirstOrDefault().ScheduleDate
                            : null,
                     CreatedDate = x.testPlan.CreatedDate,
                     UserName = x.users,
                     ScheduleWeeklyPattern = x.schedule == null ? null : context.ScheduleDaysOfWeek.Where(expression => expression.ScheduleId == x.schedule.ScheduleId).FirstOrDefault(),
                     IsAssociatedToTestPoint = x.testPlanMapping.Contains(1) ? true : false,
                     IsRandomizationApplicable = x.testPlan.IsRandomizationApplicable,
                     ScheduleForSamplePlan = x.schedule
                 }).OrderByDescending(expression => expression.TestPlanStatus).ThenBy(expression => expression.CreatedDate).ToList();
                return testPlansList;
            }
        }
    }
}
