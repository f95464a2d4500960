namespace Torrador.Healthcare.Spark.Web.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// Description holds the separator character itself; 0 matches no member.
    /// </summary>
    public enum LocationNumberFormat
    {
        /// <summary>
        /// The decimal point
        /// </summary>
        [DescriptionAttribute(".")]
        DecimalPoint = 1,

        /// <summary>
        /// The decimal comma
        /// </summary>
        [DescriptionAttribute(",")]
        DecimalComma = 2
    }
}
