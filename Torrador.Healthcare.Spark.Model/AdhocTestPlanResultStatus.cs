namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The status of an unplanned (ad hoc) sample plan result.
    /// </summary>
    public enum AdhocTestPlanResultStatus
    {
        /// <summary>
        /// The result set is complete; results synced from a device carry the same 0.
        /// </summary>
        Completed = 0
    }
}
