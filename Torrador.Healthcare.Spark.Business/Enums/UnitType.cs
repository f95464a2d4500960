namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Unit ids of test method thresholds (RLU as Common.Enums.Unit).
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// Relative light units (ATP).
        /// </summary>
        RLU = (int)Torrador.Healthcare.Spark.Common.Enums.Unit.RLU,

        /// <summary>
        /// Protein.
        /// </summary>
        Protein = 5
    }
}
