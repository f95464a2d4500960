namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The master data (sample plans) sent to a device.
    /// </summary>
    public class MasterDataModel
    {
        /// <summary>
        /// Gets or sets the message header.
        /// </summary>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets or sets the sample plans.
        /// </summary>
        public List<DeviceSamplePlanModel> SamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the number of sample plans.
        /// </summary>
        public int SamplePlanCount { get; set; }
    }
}
