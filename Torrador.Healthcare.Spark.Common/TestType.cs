using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// TestType enum 
    /// </summary>
    public enum TestType
    {
        /// <summary>
        ///  ATP type test
        /// </summary>
        [Description("TestTypeATP")]
        ATP = 1,        

        /// <summary>
        /// other test type
        /// </summary>
        [Description("TestTypeOthers")]
        Other,

        /// <summary>
        /// Functional test, measured in PSI.
        /// </summary>
        [Description("TestTypeFunctional")]
        Functional,

        /// <summary>
        /// Functional test under load, measured as a fall-off in percent.
        /// </summary>
        [Description("TestTypeLoadedFunctional")]
        LoadedFunctional,

        /// <summary>
        /// Operational pressure test, measured as a fall-off in percent.
        /// </summary>
        [Description("TestTypeOperationalPressure")]
        OperationalPressure,

        /// <summary>
        /// Go/no-go test, graded without thresholds.
        /// </summary>
        [Description("TestTypeGoNoGo")]
        GoNoGo,

        /// <summary>
        /// Visual inspection (the dashboard's test type filter).
        /// </summary>
        [Description("TestTypeVI")]
        VI,

        /// <summary>Cleaning test types the dashboard counts apart.</summary>
        [Description("TestTypeDeepClean")]
        DeepClean,

        [Description("TestTypeCleanRoom")]
        CleanRoom,

        [Description("TestTypeCustom")]
        Custom,

        /// <summary>
        /// The dashboard's name for Other.
        /// </summary>
        OTHERS = Other
    }
}
