/*
 * Lists one organization's sample plans that have no test point mapping and are not deleted. Each
 * plan becomes a ListSamplePlanEntity holding its active user names, its first schedule
 * definition, the schedule frequency, the next future schedule date and the weekly pattern. A
 * first query collects the plan ids that appear in test point mappings. A second query takes every
 * non-deleted plan outside that set. The main query narrows those ids to the organization and
 * builds the rows, ordered by status from highest to lowest and then by creation date from oldest
 * to newest.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Transactions;
using System.Data.Entity.Core.Objects;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        /// <summary>
        /// Function to get inactive sample plan list
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <returns>returns List<ListSamplePlanEntity></returns>
        public List<ListSamplePlanEntity> GetInactiveSamplePlansList(int organizationId)
        {
            // Ends up holding only the unmapped plan ids gathered below, and the main query's
            // Contains filter checks against it, so an empty list gives an empty result.
            var testPlanIds = new List<int>();
            var singleSamplePlans = new List<int>();
            // All queries run on this context, including the per-plan lookups inside the in-memory
            // projection. That is why the final ToList stays inside the using block: the
            // projection must be fully enumerated before the context is disposed.
            using (DataModelContainer context = new DataModelContainer())
            {
                // Yields the TestPlanId of each mapping row whose plan exists, one entry per row,
                // so a plan with three test points appears three times. Duplicates do no harm,
                // since the list is only used for membership. It is materialized so the next query
                // can send it as a list of values in its filter.
                var samplePlanTestPointMapping = context.TestPlanTestPointMapping.Join(context.TestPlanMaster, TPTPM => TPTPM.TestPlanId, TPM => TPM.TestPlanId, (TPTPM, TPM) => TPTPM.TestPlanId).ToList();
                // Keeps plans with no mapping row and any status other than Deleted. For example,
                // with mapped ids {4, 4, 7} and plans 4 to 9, where plan 6 is deleted, the result
                // is [5, 8, 9].
                singleSamplePlans = context.TestPlanMaster.Where(x => !samplePlanTestPointMapping.Contains(x.TestPlanId) && x.Status != (int)TestPlanStatus.Deleted).Select(y => y.TestPlanId).ToList();
                // Any change to the set of candidate plans must be made through this list, since
                // it is the only id source the main query reads.
                testPlanIds.AddRange(singleSamplePlans);

                // Restricts to the given organization and leaves out plan id 1. Users count only
                // when they are mapped to the plan's current version, are active, and have this
                // organization as their default. Each user name is first name, a space, then last
                // name. The plans are filtered in SQL and projected in memory, as a plan's first
                // schedule and weekly pattern are whole rows, which SQLite, having no APPLY join,
                // cannot select beside the plan.
                var objCountdata = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId
                                                                               && testPlanIds.Contains(expression.TestPlanId)
                                                                               && expression.TestPlanId != 1).AsEnumerable().Select(testPlan => new
                                                                               {
                                                                                   testPlan,
                                                                                   users = context.TestPlanUserMapping.Where(expression => expression.OrganizationId == organizationId
                                                                                                                            && expression.TestPlanId == testPlan.TestPlanId
                                                                                                                            && expression.TestPlanVersion == testPlan.TestPlanVersion).SelectMany(user => context.UserMaster.Where(usr => usr.UserId == user.UserId && usr.DefaultOrganization == user.OrganizationId
                                                                                                                            && usr.Status == (int)UserStatus.Active), (user, userMaster) => userMaster.FirstName + " " + userMaster.LastName).ToList(),
                                                                                   schedule = context.ScheduleDefinitionMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                                                            && expression.ScheduleSourceId == testPlan.TestPlanId)
                                                                               }).Select(x => new ListSamplePlanEntity
                                                                               {
                                                                                   OrganizationId = x.testPlan.OrganizationId,
                                                                                   TestPlanId = x.testPlan.TestPlanId,
                                                                                   TestPlanName = x.testPlan.TestPlanName,
                                                                                   TestPlanStatus = x.testPlan.Status,
                                                                                   TestPlanSchedulePattern = x.testPlan.IsScheduleApplicable == true && x.schedule != null ? x.schedule.ScheduleFrequencyId : (short)0,
                                                                                   NextScheduledDate = x.testPlan.IsScheduleApplicable == false || x.schedule == null ? (DateTime?)null : context.SamplePlanSchedule.Any(expression => expression.OrganizationId == organizationId 
                                                                                                       && (expression.ScheduleDate > DateTime.UtcNow) && (expression.ScheduleDefinitionMasterId == x.schedule.ScheduleId))
                                                                                                       ? (DateTime?)context.SamplePlanSchedule.Where(expression => expression.OrganizationId == organizationId
                                                                                                       && (expression.ScheduleDate > DateTime.UtcNow) && (expression.ScheduleDefinitionMasterId == x.schedule.ScheduleId)).OrderBy(expression => expression.ScheduleDate).FirstOrDefault().ScheduleDate : (DateTime?)null,
                                                                                   CreatedDate = x.testPlan.CreatedDate,
                                                                                   UserName = x.users,
                                                                                   ScheduleWeeklyPattern = x.schedule == null ? null : context.ScheduleDaysOfWeek.Where(expression => expression.ScheduleId == x.schedule.ScheduleId).FirstOrDefault(),
                                                                                   IsAssociatedToTestPoint = false,
                                                                                   ScheduleForSamplePlan = x.schedule
                                                                               }).OrderByDescending(expression => expression.TestPlanStatus).ThenBy(expression => expression.CreatedDate).ToList();
                // The list is empty when the organization has no unmapped, non-deleted plan other
                // than plan id 1. Every row has IsAssociatedToTestPoint false because all rows
                // come from the unmapped set. TestPlanSchedulePattern is 0 unless schedules apply
                // and a definition exists. NextScheduledDate is the earliest SamplePlanSchedule
                // date after the current UTC time for that definition. It is null when no date
                // lies ahead, when IsScheduleApplicable is false, or when there is no schedule.
                return objCountdata;
            }
        }
    }
}
