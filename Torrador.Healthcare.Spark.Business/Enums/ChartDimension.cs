namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Chart dimension of a report (as Common.Dimension).
    /// </summary>
    public enum ChartDimension
    {
        /// <summary>
        /// Three-dimensional.
        /// </summary>
        ThreeD = (short)Dimension.ThreeD
    }
}
