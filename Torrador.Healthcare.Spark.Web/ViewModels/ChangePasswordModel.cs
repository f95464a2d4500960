namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The change password form.
    /// </summary>
    public class ChangePasswordModel
    {
        /// <summary>Gets or sets the current password.</summary>
        public string OldPassword { get; set; }

        /// <summary>Gets or sets the new password.</summary>
        public string NewPassword { get; set; }

        /// <summary>Gets or sets the new password typed again.</summary>
        public string ReenterPassword { get; set; }
    }
}
