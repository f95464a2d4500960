namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A user a sample plan is assigned to.
    /// </summary>
    public class ListAssignedUsersEntity
    {
        /// <summary>
        /// The user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The user name.
        /// </summary>
        public string UserName { get; set; }
    }
}
