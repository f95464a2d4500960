namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// A test point added to or removed from a sample plan, as the audit log detail lists it.
    /// </summary>
    public class TestPointAudit
    {
        /// <summary>Gets or sets the row number.</summary>
        public int RowId { get; set; }

        /// <summary>Gets or sets the test point name.</summary>
        public string TestPointName { get; set; }

        /// <summary>Gets or sets the location name.</summary>
        public string LocationName { get; set; }

        /// <summary>Gets or sets a value indicating whether the test point is tested at random.</summary>
        public bool IsRandom { get; set; }
    }
}
