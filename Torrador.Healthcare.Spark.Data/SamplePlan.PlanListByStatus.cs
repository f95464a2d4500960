/*
 * Builds the sample plan list for one organization and user. Plan rows come from the database, and
 * each plan is paired with three things: the names of its assigned users, its first schedule
 * definition, and the statuses of its mapped test points. The optional status and randomization
 * filters narrow that sequence before it is projected into ListSamplePlanEntity items. The whole
 * pipeline is deferred and only runs at the final ToList, so each plan's side queries are issued
 * one plan at a time during that enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;

    public partial class SamplePlan
    {
        /// <summary>
        /// Passing null for statusList or arrRandamizationApplicable skips that filter, while an
        /// empty list removes every plan. locationPlantArray is passed unchanged to GetTestPlanIds,
        /// and user names come back as first name, a space, then last name.
        /// </summary>
        public List<ListSamplePlanEntity> GetSamplePlansList(int organizationId, int UserId, int[] locationPlantArray = null, List<int> statusList = null, List<bool> arrRandamizationApplicable = null)
        {
            // The context must stay open until the final ToList, because every per-plan query in
            // the projection runs through it during that enumeration.
            using (DataModelContainer context = new DataModelContainer())
            {
                // Only plans whose ids are in this set survive the SQL filter below. Plan 1 and
                // plans marked Deleted are also dropped there.
                var testPlanIds = this.GetTestPlanIds(organizationId, UserId, locationPlantArray);
                // The plans are filtered in SQL; the projection and the optional filters below
                // run in memory, as a plan's first schedule and weekly pattern are whole rows,
                // which SQLite, having no APPLY join, cannot select beside the plan. A plan is listed only if it maps to at least one test point of this
                // organization. Users are matched on the plan's current version, and only active
                // users whose default organization matches are kept.
                var testPlanList =
                    context.TestPlanMaster
                    .Where(expression => expression.OrganizationId == organizationId &&
                    context.TestPlanTestPointMapping.Where(TPM => TPM.OrganizationId == organizationId &&
                    context.TestPointMaster.Where(TP => TP.OrganizationId == organizationId).Any(TP => TP.TestPointId == TPM.TestPointId))
                    .Any(TPM => TPM.TestPlanId == expression.TestPlanId) &&
                                         expression.TestPlanId != 1 &&
                                         expression.Status != (int)Common.TestPlanStatus.Deleted &&
                                         testPlanIds.Contains(expression.TestPlanId))
                    .AsEnumerable()
                    .Select(testPlan => new
                    {
                        testPlan = testPlan,
                        users = context.TestPlanUserMapping
                        .Where(expression => expression.OrganizationId == organizationId &&
                                             expression.TestPlanId == testPlan.TestPlanId &&
                                             expression.TestPlanVersion == (int)testPlan.TestPlanVersion)
                        .SelectMany(user => context.UserMaster
                                                            .Where(usr => usr.UserId == user.UserId &&
                                                                                usr.DefaultOrganization == user.OrganizationId &&
                                                                                usr.Status == (int)Common.UserStatus.Active),
                                                                                (user, userMaster) => userMaster.FirstName + " " + userMaster.LastName)
                        .ToList(),

                        schedule = context.ScheduleDefinitionMaster
                                                           .Where(expression => expression.OrganizationId == organizationId &&
                                                                                expression.ScheduleSourceId == (long)testPlan.TestPlanId)
                                                           .FirstOrDefault(),
                        testPlanMapping = context.TestPlanTestPointMapping
                        .Where(x => x.TestPlanId == testPlan.TestPlanId &&
                                                             x.TestPlanVersion == (int)testPlan.TestPlanVersion)
                        .SelectMany(testPlanMapping => context.TestPointMaster
                                    .Where(x => x.TestPointId == testPlanMapping.TestPointId &&
                                                             x.TestPointVersion == (int)testPlanMapping.TestPointVersion),
                        (testPlanMapping, testPoint) => testPoint.Status)
                        .ToList()

                    });
                // The status filter works on the in-memory sequence. For example, with statusList
                // {1, 3}, a plan of status 2 is dropped.
                if (statusList != null)
                {
                    testPlanList = testPlanList.Where(exp => statusList.Contains((int)exp.testPlan.Status));
                }
                // A plan is kept only when its randomization flag equals one of the listed values.
                // A list holding just true keeps only the plans flagged for randomization.
                if (arrRandamizationApplicable != null)
                {
                    testPlanList = testPlanList.Where(exp => arrRandamizationApplicable.Contains(exp.testPlan.IsRandomizationApplicable));
                }
                // When the plan is not schedule-applicable or has no schedule, the pattern falls
                // back to 0 and the next date to null. NextScheduledDate is the earliest schedule
                // date after the current UTC time. With dates yesterday, in 3 days and in 10 days,
                // it yields the one in 3 days, and it is null if none lie ahead.
                // IsAssociatedToTestPoint is true when any mapped test point carries status 1.
                return testPlanList.Select(x => new ListSamplePlanEntity
                {
                    OrganizationId = x.testPlan.OrganizationId,
                    TestPlanId = x.testPlan.TestPlanId,
                    TestPlanName = x.testPlan.TestPlanName,
                    TestPlanStatus = x.testPlan.Status,
                    TestPlanSchedulePattern = x.testPlan.IsScheduleApplicable == true && x.schedule != null ? x.schedule.ScheduleFrequencyId : (short)0,
                    NextScheduledDate = x.testPlan.IsScheduleApplicable == false || x.schedule == null ? null : context.SamplePlanSchedule.Where(expression => expression.OrganizationId == organizationId &&
                                            expression.ScheduleDate > DateTime.UtcNow &&
                                            expression.ScheduleDefinitionMasterId == x.schedule.ScheduleId
                                            ).Any()
                                            ? (DateTime?)context.SamplePlanSchedule.Where(expression => expression.OrganizationId == organizationId &&
                                            expression.ScheduleDate > DateTime.UtcNow &&
                                            expression.ScheduleDefinitionMasterId == x.schedule.ScheduleId
                                            ).OrderBy(expression => expression.ScheduleDate).FirstOrDefault().ScheduleDate
                                            : null,
                    CreatedDate = x.testPlan.CreatedDate,
                    UserName = x.users,
                    ScheduleWeeklyPattern = x.schedule == null ? null : context.ScheduleDaysOfWeek.Where(y => y.ScheduleId == x.schedule.ScheduleId).FirstOrDefault(),
                    IsAssociatedToTestPoint = x.testPlanMapping.Contains((short)1) ? true : false,
                    IsRandomizationApplicable = x.testPlan.IsRandomizationApplicable,
                    ScheduleForSamplePlan = x.schedule
                }).ToList();
            }
        }
    }
}
