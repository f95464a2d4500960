namespace Torrador.Healthcare.Spark.Entities.Enum
{
    /// <summary>
    /// Unit ids of UnitMaster rows that a result's unit is set to from its test type.
    /// </summary>
    public enum UnitOfMeasurement
    {
        /// <summary>
        /// Pounds per square inch: functional tests with a functional threshold.
        /// </summary>
        PSIUnitId = 5,

        /// <summary>
        /// Percent: loading fall-off thresholds.
        /// </summary>
        PercentageUnitId = 6
    }
}
