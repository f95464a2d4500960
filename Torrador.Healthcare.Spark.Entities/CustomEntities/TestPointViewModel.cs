using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test point with its location, test types, thresholds and custom parameters.
    /// </summary>
    public class TestPointViewModel
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// The test point version.
        /// </summary>
        public short TestPointVersion { get; set; }

        /// <summary>
        /// The test point group id.
        /// </summary>
        public int TestPointGroupId { get; set; }

        /// <summary>
        /// The test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// The is current.
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// The hierarchical location name.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// The location status.
        /// </summary>
        public short LocationStatus { get; set; }

        /// <summary>
        /// The test point image.
        /// </summary>
        public byte[] TestPointImage { get; set; }

        /// <summary>
        /// The is having image.
        /// </summary>
        public bool IsHavingImage { get; set; }

        /// <summary>
        /// The image last edited date.
        /// </summary>
        public Nullable<DateTime> ImageLastEditedDate { get; set; }

        /// <summary>
        /// The is imported.
        /// </summary>
        public Nullable<bool> IsImported { get; set; }

        /// <summary>
        /// The import id.
        /// </summary>
        public Nullable<int> ImportId { get; set; }

        /// <summary>
        /// The change test point threshold.
        /// </summary>
        public bool ChangeTestPointThreshold { get; set; }

        /// <summary>
        /// The is dependent.
        /// </summary>
        public Nullable<bool> IsDependent { get; set; }

        /// <summary>
        /// The is associated to test plan.
        /// </summary>
        public bool IsAssociatedToTestPlan { get; set; }

        /// <summary>
        /// The associated to test plan.
        /// </summary>
        public bool AssociatedToTestPlan { get; set; }

        /// <summary>
        /// Whether an inactive test point of the group exists.
        /// </summary>
        public bool isInactiveTestPointAvailable { get; set; }

        /// <summary>
        /// The number of test points the list filter matched.
        /// </summary>
        public int FilteredTestPointCount { get; set; }

        /// <summary>
        /// The sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// The associated test type name.
        /// </summary>
        public string AssociatedTestTypeName { get; set; }

        /// <summary>
        /// The selected location ids.
        /// </summary>
        public List<int> SelectedLocationIds { get; set; }

        /// <summary>
        /// The inactive location ids.
        /// </summary>
        public List<int> InactiveLocationIds { get; set; }

        /// <summary>
        /// The selected test types.
        /// </summary>
        public List<int> SelectedTestTypes { get; set; }

        /// <summary>
        /// The selected parameter id of each category id.
        /// </summary>
        public Dictionary<string, string> SelectedParameterIds { get; set; }

        /// <summary>
        /// The custom parameter list.
        /// </summary>
        public List<TestPointCustomParameterMapping> CustomParameterList { get; set; }

        /// <summary>
        /// Whether each test type's thresholds are the point's own.
        /// </summary>
        public Dictionary<string, bool> IsThresholdOverridden { get; set; }

        /// <summary>
        /// The selected test type pass values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypePassValues { get; set; }

        /// <summary>
        /// The selected test type fail values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeFailValues { get; set; }

        /// <summary>
        /// The selected test type min values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMinValues { get; set; }

        /// <summary>
        /// The selected test type max values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMaxValues { get; set; }

        /// <summary>
        /// The selected test type pass threshold max values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypePassThresholdMaxValues { get; set; }

        /// <summary>
        /// The selected test type fail threshold min values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeFailThresholdMinValues { get; set; }

        /// <summary>
        /// The selected test type master pass values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterPassValues { get; set; }

        /// <summary>
        /// The selected test type master fail values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterFailValues { get; set; }

        /// <summary>
        /// The selected test type master min range values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterMinRangeValues { get; set; }

        /// <summary>
        /// The selected test type master max range values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterMaxRangeValues { get; set; }

        /// <summary>
        /// The selected test type master pass threshold max values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterPassThresholdMaxValues { get; set; }

        /// <summary>
        /// The selected test type master fail threshold min values.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeMasterFailThresholdMinValues { get; set; }

        /// <summary>
        /// The selected test threshold type.
        /// </summary>
        public Dictionary<string, string> SelectedTestThresholdType { get; set; }

        /// <summary>
        /// The selected test type short name.
        /// </summary>
        public Dictionary<string, string> SelectedTestTypeShortName { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The created by.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// The last edit date.
        /// </summary>
        public Nullable<DateTime> LastEditDate { get; set; }

        /// <summary>
        /// The last edited by.
        /// </summary>
        public Nullable<int> LastEditedBy { get; set; }
    }
}
