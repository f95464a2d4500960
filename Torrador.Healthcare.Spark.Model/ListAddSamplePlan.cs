namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A sample plan to add or update, with its test points, users and schedule.
    /// </summary>
    public class ListAddSamplePlan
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
        /// Gets or sets the ids of the assigned users.
        /// </summary>
        public List<int> AssignedUserIDsList { get; set; }

        /// <summary>
        /// Gets or sets the test points of the plan.
        /// </summary>
        public List<SamplePlanTestPointAddModel> TestPointIds { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the plan.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the plan.
        /// </summary>
        public int? LastEditedBy { get; set; }
    }
}
