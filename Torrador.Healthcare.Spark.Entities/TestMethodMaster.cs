/*
 * Describes a test method for an application with its name, short name, threshold type, test type
 * and default pass and fail thresholds.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestMethodMaster
    {
        public TestMethodMaster()
        {
            // New objects start with a pass threshold of 250 instead of null.
            this.PassThreshold = 250;
        }

        public short TestMethodId { get; set; }
        public short ApplicationId { get; set; }
        public string TestMethodName { get; set; }
        public string ShortName { get; set; }
        public bool SwabTypeRequired { get; set; }
        public Nullable<int> PassThreshold { get; set; }
        public Nullable<int> FailThreshold { get; set; }
        public short ThresholdType { get; set; }
        public short TestType { get; set; }
    }
}
