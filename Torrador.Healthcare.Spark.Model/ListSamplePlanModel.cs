namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A sample plan as listed and edited on the sample plan pages, with its users, test points and schedule.
    /// </summary>
    public class ListSamplePlanModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the sample plan.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the version of the sample plan.
        /// </summary>
        public short TestPlanVersion { get; set; }

        /// <summary>
        /// Gets or sets the type of the sample plan.
        /// </summary>
        public short TestPlanTypeId { get; set; }

        /// <summary>
        /// Gets or sets the name of the sample plan.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the description of the sample plan.
        /// </summary>
        public string TestPlanDescription { get; set; }

        /// <summary>
        /// Gets or sets the status of the sample plan.
        /// </summary>
        public short TestPlanStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the current version.
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the name was refused.
        /// </summary>
        public bool IsPlanNameInvalid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether random points are used.
        /// </summary>
        public bool IsRandomizationApplicable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether random points do not repeat.
        /// </summary>
        public bool IsNoRepeat { get; set; }

        /// <summary>
        /// Gets or sets the number of random points.
        /// </summary>
        public short RandomPointCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plan has a schedule.
        /// </summary>
        public bool IsScheduleApplicable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plan was saved from the schedule button.
        /// </summary>
        public bool SaveOnScheduleBtn { get; set; }

        /// <summary>
        /// Gets or sets the schedule of the plan.
        /// </summary>
        public ScheduleModel ScheduleForSamplePlan { get; set; }

        /// <summary>
        /// Gets or sets the schedule pattern as text.
        /// </summary>
        public string TestPlanSchedulePattern { get; set; }

        /// <summary>
        /// Gets or sets the schedule pattern (0 none, 1 daily, 2 weekly, 3 monthly).
        /// </summary>
        public short TestPlanScheduleType { get; set; }

        /// <summary>
        /// Gets or sets the days of a weekly schedule.
        /// </summary>
        public bool[] ScheduleWeeklyPattern { get; set; }

        /// <summary>
        /// Gets or sets the week of the month of a monthly schedule.
        /// </summary>
        public short? ScheduleMonthlyOrder { get; set; }

        /// <summary>
        /// Gets or sets the day of the week of a monthly schedule.
        /// </summary>
        public short? ScheduleMonthlyPattern { get; set; }

        /// <summary>
        /// Gets or sets the next scheduled date.
        /// </summary>
        public DateTime? NextScheduledDate { get; set; }

        /// <summary>
        /// Gets or sets the date of the last result sync.
        /// </summary>
        public DateTime? LastSyncDate { get; set; }

        /// <summary>
        /// Gets or sets the scheduled dates before the schedule was changed.
        /// </summary>
        public List<DateTime> OldScheduleDates { get; set; }

        /// <summary>
        /// Gets or sets the scheduled dates after the schedule was changed.
        /// </summary>
        public List<DateTime> NewScheduleDates { get; set; }

        /// <summary>
        /// Gets or sets the scheduled dates shown in the preview.
        /// </summary>
        public List<DateTime> ScheduleDatesForPreview { get; set; }

        /// <summary>
        /// Gets or sets the tree of locations and test points of the plan.
        /// </summary>
        public List<LocationModel> SamplePlanTestPointsByLocCombinedTreeDS { get; set; }

        /// <summary>
        /// Gets or sets the ids of the assigned users.
        /// </summary>
        public List<int> AssignedUserIDsList { get; set; }

        /// <summary>
        /// Gets or sets the assigned users.
        /// </summary>
        public List<ListAssignedUsersModel> AssignedUsers { get; set; }

        /// <summary>
        /// Gets or sets the names of the assigned users.
        /// </summary>
        public List<string> AllAssignedUsers { get; set; }

        /// <summary>
        /// Gets or sets the names of the assigned users as text.
        /// </summary>
        public string AssignUserList { get; set; }

        /// <summary>
        /// Gets or sets the number of assigned users.
        /// </summary>
        public int AssignedUsersCount { get; set; }

        /// <summary>
        /// Gets or sets the number of assigned test points.
        /// </summary>
        public int AssignedTestPointsCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plan has test points.
        /// </summary>
        public bool IsAssociatedToTestPoint { get; set; }

        /// <summary>
        /// Gets or sets the test points of the plan.
        /// </summary>
        public List<SamplePlanTestPointModel> TestPoints { get; set; }

        /// <summary>
        /// Gets or sets the number of test points of the plan.
        /// </summary>
        public int PlanSize { get; set; }

        /// <summary>
        /// Gets or sets the first-level locations of the plan, by id.
        /// </summary>
        public Dictionary<string, string> LevelOneLocations { get; set; }

        /// <summary>
        /// Gets or sets the ids of the first-level locations of the plan.
        /// </summary>
        public List<string> LevelOneLocationIds { get; set; }

        /// <summary>
        /// Gets or sets the id of the first-level location of the plan.
        /// </summary>
        public int LocationIds { get; set; }

        /// <summary>
        /// Gets or sets the locations of the plan.
        /// </summary>
        public List<LocationModel> Locations { get; set; }

        /// <summary>
        /// Gets or sets the total number of sample plans (for paging).
        /// </summary>
        public int SamplePlanCount { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the plan.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the plan.
        /// </summary>
        public int? LastEditedBy { get; set; }

        /// <summary>
        /// Gets or sets the date of the last edit.
        /// </summary>
        public DateTime? LastEditDate { get; set; }
    }
}
