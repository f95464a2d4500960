using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A custom parameter (test variable) of an organization with its current version and locations.
    /// </summary>
    public class CustomParameterViewModel
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The id of the parameter's master row.
        /// </summary>
        public int CustomParameterMasterId { get; set; }

        /// <summary>
        /// The category id.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// The category name.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// The parameter id.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// The parameter version.
        /// </summary>
        public int ParameterVersion { get; set; }

        /// <summary>
        /// The parameter name.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// The parameter numeric value.
        /// </summary>
        public Nullable<decimal> ParameterNumericValue { get; set; }

        /// <summary>
        /// The status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// The is applicable.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// The ids of the locations the parameter is assigned to.
        /// </summary>
        public List<int> AssignedLocation { get; set; }

        /// <summary>
        /// The ids of the parameter's locations that have a test point using it.
        /// </summary>
        public List<int> CleaningVariableLocationIdHasAssociatedTestPoint { get; set; }

        /// <summary>
        /// Whether a test point uses the parameter.
        /// </summary>
        public bool IsAssociatedToTestPlan { get; set; }

        /// <summary>
        /// The position of the parameter's category in the user defined fields.
        /// </summary>
        public int ParametesBtwLevelId { get; set; }

        /// <summary>
        /// The unique id.
        /// </summary>
        public short UniqueId { get; set; }

        /// <summary>
        /// The created by.
        /// </summary>
        public int CreatedBy { get; set; }
    }
}
