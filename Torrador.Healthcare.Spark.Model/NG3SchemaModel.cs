namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The data read from an NG3 import (Excel or MDB files).
    /// </summary>
    public class NG3SchemaModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NG3SchemaModel"/> class with empty lists, which
        /// the readers fill from the files they are given.
        /// </summary>
        public NG3SchemaModel()
        {
            this.TestPoints = new List<TestPointImport>();
            this.SamplePlans = new List<TestPlanImport>();
            this.TestPointResult = new List<TestResultImport>();
            this.AdHocResult = new List<TestResultImport>();
            this.Locations = new List<LocationImport>();
            this.TestMethod = new List<TestMethodImport>();
            this.CustomParameters = new List<CustomParameterImport>();
        }

        /// <summary>
        /// Gets or sets the test points.
        /// </summary>
        public List<TestPointImport> TestPoints { get; set; }

        /// <summary>
        /// Gets or sets the sample plans.
        /// </summary>
        public List<TestPlanImport> SamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the test point results.
        /// </summary>
        public List<TestResultImport> TestPointResult { get; set; }

        /// <summary>
        /// Gets or sets the ad hoc results.
        /// </summary>
        public List<TestResultImport> AdHocResult { get; set; }

        /// <summary>
        /// Gets or sets the locations.
        /// </summary>
        public List<LocationImport> Locations { get; set; }

        /// <summary>
        /// Gets or sets the test methods.
        /// </summary>
        public List<TestMethodImport> TestMethod { get; set; }

        /// <summary>
        /// Gets or sets the custom parameters.
        /// </summary>
        public List<CustomParameterImport> CustomParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data holds swab types the application cannot take.
        /// </summary>
        public bool IncompatibleSwabTypesExist { get; set; }
    }
}
