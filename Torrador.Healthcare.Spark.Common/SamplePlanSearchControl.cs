/*
 * Names each search grid of the two sample plan steps. The value is 2 × (step − 1), plus 1 for the
 * right grid, so RightGridStepTwo is 3.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum SamplePlanSearchControl
    {
        [Description("Search control on left grid of sample plan step 1")]
        LeftGridStepOne = 0,

        [Description("Search control on right grid of sample plan step 1")]
        RightGridStepOne = 1,

        [Description("Search control on left grid of sample plan step 2")]
        LeftGridStepTwo = 2,

        [Description("Search control on right grid of sample plan step 2")]
        RightGridStepTwo = 3
    }
}
