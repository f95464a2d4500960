namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// One entry in SamplePlanSummary.SamplePlans. EditTimestamp is held as text, so it is neither
    /// parsed nor checked here, and sorting by it compares strings, not times. DatabaseNumber is
    /// numeric while DatabaseId is text, and nothing here ties one to the other. The three result
    /// counts are independent members and are not derived from each other.
    /// </summary>
    public class SamplePlanModel
    {
        /// <summary>
        /// Gets/sets DatabaseNumber.
        /// </summary>
        /// <value>
        /// The database number.
        /// </value>
        public int DatabaseNumber { get; set; }

        /// <summary>
        /// Gets/sets DatabaseID.
        /// </summary>
        /// <value>
        /// The database identifier.
        /// </value>
        public string DatabaseId { get; set; }

        /// <summary>
        /// Gets/sets TestPlanId.
        /// </summary>
        /// <value>
        /// The test plan identifier.
        /// </value>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets/sets TestPlanName.
        /// </summary>
        /// <value>
        /// The test plan name.
        /// </value>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets/sets TestPlanStatus.
        /// </summary>
        /// <value>
        /// The test plan status.
        /// </value>
        public string TestPlanStatus { get; set; }

        /// <summary>
        /// Gets/sets EditTimestamp.
        /// </summary>
        /// <value>
        /// The test plan edit timestamp.
        /// </value>
        public string EditTimestamp { get; set; }

        /// <summary>
        /// Gets/sets TestPointCount.
        /// </summary>
        /// <value>
        /// The test point count.
        /// </value>
        public int TestPointCount { get; set; }

        /// <summary>
        /// Gets/sets NumberofResultSets.
        /// </summary>
        /// <value>
        /// The test result set count.
        /// </value>
        public int NumberofResultSets { get; set; }

        /// <summary>
        /// Gets/sets ActualNumberofResults.
        /// </summary>
        /// <value>
        /// The actual result Count.
        /// </value>
        public int ActualNumberofResults { get; set; }

        /// <summary>
        /// Gets/sets TotalNumberofResults.
        /// </summary>
        /// <value>
        /// The testresult count.
        /// </value>
        public int TotalNumberofResults { get; set; }
    }
}
