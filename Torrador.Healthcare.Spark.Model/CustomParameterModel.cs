namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A variable (custom parameter) of the organization with its category and assigned locations.
    /// </summary>
    public class CustomParameterModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the variable's category.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the name of the variable's category.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the category is selected.
        /// </summary>
        public bool CategorySelected { get; set; }

        /// <summary>
        /// Gets or sets the id of the variable.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the version of the variable.
        /// </summary>
        public int ParameterVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets the numeric value of the variable.
        /// </summary>
        public decimal? ParameterNumericValue { get; set; }

        /// <summary>
        /// Gets or sets the id that identifies the variable in lists.
        /// </summary>
        public long UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the status of the variable.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the variable applies.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a sample plan uses the variable.
        /// </summary>
        public bool IsAssociatedToTestPlan { get; set; }

        /// <summary>
        /// Gets or sets the ids of the first-level locations the variable is assigned to.
        /// </summary>
        public List<int> AssignedLocation { get; set; }

        /// <summary>
        /// Gets or sets the names of the first-level locations the variable is assigned to.
        /// </summary>
        public List<string> AssignedLocationNames { get; set; }

        /// <summary>
        /// Gets or sets the number of first-level locations the variable is assigned to.
        /// </summary>
        public int AssignedPlantsCount { get; set; }

        /// <summary>
        /// Gets or sets the ids of the assigned locations that have test points using the variable.
        /// </summary>
        public List<int> CleaningVariableLocationIdHasAssociatedTestPoint { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the variable.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the total number of variables (for paging).
        /// </summary>
        public int TestVariableMasterCount { get; set; }
    }
}
