namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The results of a sample plan shown in the dashboard grid.
    /// </summary>
    public class TestGridDetails
    {
        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        public List<SamplePlanDetailsGridItem> GridData { get; set; }
    }
}
