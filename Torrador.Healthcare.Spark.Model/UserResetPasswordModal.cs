namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The password state of a user.
    /// </summary>
    public class UserResetPasswordModal
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the status of the user.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets when the password was last changed.
        /// </summary>
        public DateTime? LastChangePasswordDate { get; set; }
    }
}
