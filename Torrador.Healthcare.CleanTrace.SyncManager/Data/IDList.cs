namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    /// <summary>
    /// Result data is returned from the Server as array. This object structure will hold the data.
    /// </summary>
    public class IDList
    {
        /// <summary>
        /// Gets/sets SPResultArray.
        /// </summary>
        /// <value>
        /// The sp result array.
        /// </value>
        public int SPResultArray { get; set; }

        /// <summary>
        /// Gets/sets StatusInfo.
        /// </summary>
        /// <value>
        /// The status info.
        /// </value>
        public string StatusInfo { get; set; }

        /// <summary>
        /// Gets/sets SPResultSet.
        /// </summary>
        /// <value>
        /// The sp result set.
        /// </value>
        public int SPResultSet { get; set; }
    }
}
