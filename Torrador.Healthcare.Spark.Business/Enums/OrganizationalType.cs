namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Kinds of organization a user belongs to.
    /// </summary>
    public enum OrganizationalType
    {
        /// <summary>
        /// A facility.
        /// </summary>
        Facility = 1,

        /// <summary>
        /// A trade partner.
        /// </summary>
        TradePartner = 2
    }
}
