using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Sets how a report picks test points: all of them, through a sample plan, or by physical
    /// location. Values start at 1.
    /// </summary>
    public enum ReportTestPointSelection
    {
        /// <summary>
        /// all TestPoints Selection
        /// </summary>
        [Description("All Test Points Selection")]
        AllTestPoint = 1,

        /// <summary>
        /// by Sample Plan TestPoints Selection
        /// </summary>
        [Description("Test Point Selection By Sample Plan")]
        BySamplePlan = 2,

        /// <summary>
        /// by Physical Location TestPoints Selection
        /// </summary>
        [Description("Test Point Selection By Physical Location")]
        ByLocation = 3
    }
}
