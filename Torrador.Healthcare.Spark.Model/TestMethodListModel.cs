namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The test methods and custom parameters a test point can use.
    /// </summary>
    public class TestMethodListModel
    {
        /// <summary>
        /// Gets or sets the test methods.
        /// </summary>
        public List<OrganizationTestMethodMasterModel> ApplicableTestMethods { get; set; }

        /// <summary>
        /// Gets or sets the custom parameters.
        /// </summary>
        public List<CustomParameterModel> ApplicableCustomParameters { get; set; }
    }
}
