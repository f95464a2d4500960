/*
 * How a report groups test points: an RLU value per test point (1) or one average over all of them
 * (2).
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public  enum TestPointGroupBy
    {
        [Description("Test Point Grouping: RLU for each test point")]
        RluByTestPoint = 1,

        [Description("Test Point Grouping: Average of all test points")]
        AverageByTestPoint = 2
    }
}
