namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A test point with its locations, test types, thresholds and custom parameters.
    /// </summary>
    public class TestPointModel
    {
        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point group id.
        /// </summary>
        public int TestPointGroupId { get; set; }

        /// <summary>
        /// Gets or sets the test point version.
        /// </summary>
        public short TestPointVersion { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the status (see TestPointStatus).
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the current version.
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the location status.
        /// </summary>
        public short LocationStatus { get; set; }

        /// <summary>
        /// Gets or sets the full location path.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// Gets or sets the locations the test point can be placed at.
        /// </summary>
        public List<LocationModel> AllTestPointLocations { get; set; }

        /// <summary>
        /// Gets or sets the chosen locations.
        /// </summary>
        public List<int> SelectedLocationIds { get; set; }

        /// <summary>
        /// Gets or sets the chosen locations that are inactive.
        /// </summary>
        public List<int> InactiveLocationIds { get; set; }

        /// <summary>
        /// Gets or sets the chosen test types.
        /// </summary>
        public List<int> SelectedTestTypes { get; set; }

        /// <summary>
        /// Gets or sets the chosen custom parameters, keyed by category id.
        /// </summary>
        public Dictionary<string, string> SelectedParameterIds { get; set; }

        /// <summary>
        /// Gets or sets the pass thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypePassValues { get; set; }

        /// <summary>
        /// Gets or sets the fail thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeFailValues { get; set; }

        /// <summary>
        /// Gets or sets the lowest values, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMinValues { get; set; }

        /// <summary>
        /// Gets or sets the highest values, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMaxValues { get; set; }

        /// <summary>
        /// Gets or sets the upper pass thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypePassThresholdMaxValues { get; set; }

        /// <summary>
        /// Gets or sets the lower fail thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeFailThresholdMinValues { get; set; }

        /// <summary>
        /// Gets or sets the organization's pass thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterPassValues { get; set; }

        /// <summary>
        /// Gets or sets the organization's fail thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterFailValues { get; set; }

        /// <summary>
        /// Gets or sets the organization's lowest values, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterMinValues { get; set; }

        /// <summary>
        /// Gets or sets the organization's highest values, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterMaxValues { get; set; }

        /// <summary>
        /// Gets or sets the organization's upper pass thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterPassThresholdMaxValues { get; set; }

        /// <summary>
        /// Gets or sets the organization's lower fail thresholds, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterFailThresholdMinValues { get; set; }

        /// <summary>
        /// Gets or sets the short names, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeShortName { get; set; }

        /// <summary>
        /// Gets or sets the threshold types, keyed by test type id.
        /// </summary>
        public Dictionary<string, string> SelectedTestThresholdType { get; set; }

        /// <summary>
        /// Gets or sets whether the thresholds of a test type are the point's own, keyed by test type id.
        /// </summary>
        public Dictionary<string, bool> IsThresholdOverridden { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the thresholds may be changed.
        /// </summary>
        public bool ChangeTestPointThreshold { get; set; }

        /// <summary>
        /// Gets or sets the custom parameters.
        /// </summary>
        public List<CustomParameterModel> CustomParameterList { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public byte[] TestPointImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point has an image.
        /// </summary>
        public bool IsHavingImage { get; set; }

        /// <summary>
        /// Gets or sets when the image was last changed.
        /// </summary>
        public DateTime? ImageLastEditedDate { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        public DateTime? LastEditDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether other data depends on the test point.
        /// </summary>
        public bool? IsDependent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a sample plan uses the test point.
        /// </summary>
        public bool IsAssociatedToTestPlan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point is in a sample plan.
        /// </summary>
        public bool AssociatedToTestPlan { get; set; }

        /// <summary>
        /// Gets or sets the names of the test types, comma separated.
        /// </summary>
        public string AssociatedTestTypeName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the order in a sample plan.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether inactive test points exist.
        /// </summary>
        public bool isInactiveTestPointAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sample plans using the point are made inactive.
        /// </summary>
        public bool markSamplePlanAsInactive { get; set; }

        /// <summary>
        /// Gets or sets whether a change applies to every version (1) or not (0).
        /// </summary>
        public int isToApplyChangesToAll { get; set; }

        /// <summary>
        /// Gets or sets the total number of test points (carried on the row with id -999).
        /// </summary>
        public int TestPointCount { get; set; }
    }
}
