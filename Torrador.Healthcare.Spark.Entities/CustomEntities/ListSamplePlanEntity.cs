using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A sample plan as the sample plan list and form show it.
    /// </summary>
    public class ListSamplePlanEntity
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The test plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// The test plan version.
        /// </summary>
        public short TestPlanVersion { get; set; }

        /// <summary>
        /// The test plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// The test plan description.
        /// </summary>
        public string TestPlanDescription { get; set; }

        /// <summary>
        /// The test plan status.
        /// </summary>
        public short TestPlanStatus { get; set; }

        /// <summary>
        /// The schedule frequency: 0 none, 1 daily, 2 weekly, 3 monthly.
        /// </summary>
        public short TestPlanSchedulePattern { get; set; }

        /// <summary>
        /// The next scheduled date.
        /// </summary>
        public Nullable<DateTime> NextScheduledDate { get; set; }

        /// <summary>
        /// The last sync date.
        /// </summary>
        public Nullable<DateTime> LastSyncDate { get; set; }

        /// <summary>
        /// The last result sync date.
        /// </summary>
        public Nullable<DateTime> LastResultSyncDate { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The names of the users the plan is assigned to.
        /// </summary>
        public List<string> UserName { get; set; }

        /// <summary>
        /// The assigned users count.
        /// </summary>
        public int AssignedUsersCount { get; set; }

        /// <summary>
        /// The assigned users.
        /// </summary>
        public List<ListAssignedUsersEntity> AssignedUsers { get; set; }

        /// <summary>
        /// The assigned test points count.
        /// </summary>
        public int AssignedTestPointsCount { get; set; }

        /// <summary>
        /// The test points.
        /// </summary>
        public List<ListTestPointEntity> TestPoints { get; set; }

        /// <summary>
        /// Whether an active test point is mapped to the plan.
        /// </summary>
        public bool IsAssociatedToTestPoint { get; set; }

        /// <summary>
        /// The is randomization applicable.
        /// </summary>
        public bool IsRandomizationApplicable { get; set; }

        /// <summary>
        /// The is no repeat.
        /// </summary>
        public bool IsNoRepeat { get; set; }

        /// <summary>
        /// The random point count.
        /// </summary>
        public short RandomPointCount { get; set; }

        /// <summary>
        /// The is schedule applicable.
        /// </summary>
        public bool IsScheduleApplicable { get; set; }

        /// <summary>
        /// The is scheduled.
        /// </summary>
        public bool IsScheduled { get; set; }

        /// <summary>
        /// The is deleted.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// The plan's schedule definition.
        /// </summary>
        public ScheduleDefinitionMaster ScheduleForSamplePlan { get; set; }

        /// <summary>
        /// The week days of the plan's schedule.
        /// </summary>
        public ScheduleDaysOfWeek ScheduleWeeklyPattern { get; set; }

        /// <summary>
        /// The schedule dates.
        /// </summary>
        public List<DateTime> ScheduleDates { get; set; }
    }
}
