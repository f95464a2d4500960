namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// A user assigned to or removed from a sample plan, as the audit log detail lists it.
    /// </summary>
    public class UserAudit
    {
        /// <summary>Gets or sets the row number.</summary>
        public int RowId { get; set; }

        /// <summary>Gets or sets the user name.</summary>
        public string userName { get; set; }
    }
}
