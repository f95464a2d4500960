namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A user assigned to a sample plan.
    /// </summary>
    public class ListAssignedUsersModel
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName { get; set; }
    }
}
