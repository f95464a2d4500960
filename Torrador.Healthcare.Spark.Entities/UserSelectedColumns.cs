namespace Torrador.Healthcare.Spark.Entities
{
    /// <summary>
    /// The result grid columns a user chose, and their order (UserPref.SaveSelectedColumnsData,
    /// Report.GetSelectedColumnsForUser).
    /// </summary>
    public partial class UserSelectedColumns
    {
        /// <summary>The user.</summary>
        public int UserId { get; set; }

        /// <summary>The chosen columns.</summary>
        public string SelectedColumns { get; set; }

        /// <summary>The order of the columns.</summary>
        public string ColumnsOrder { get; set; }
    }
}
