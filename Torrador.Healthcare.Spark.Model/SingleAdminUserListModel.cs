namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The answer to whether deleting users would remove the last administrator.
    /// </summary>
    public class SingleAdminUserListModel
    {
        /// <summary>
        /// Gets or sets which case applies (3, 4 and 5 stop the deletion).
        /// </summary>
        public int scenario { get; set; }

        /// <summary>
        /// Gets or sets the users that can be deleted.
        /// </summary>
        public int[] DeleteUserIds { get; set; }
    }
}
