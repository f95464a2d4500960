namespace Torrador.Healthcare.Spark.Web.Enums
{
    /// <summary>
    /// What IUserService.UpdateFlagAndStatusResetUserPassword answers (Model.ErrorMessages
    /// USER_PASSWORD_RESET and USER_PASSWORD_CANNOT_RESET).
    /// </summary>
    public enum ResetUserPassword
    {
        /// <summary>
        /// The password was reset and the mail sent.
        /// </summary>
        UserPasswordReset = 12,

        /// <summary>
        /// The password was reset but the mail could not be sent.
        /// </summary>
        EmailNotSent = 13
    }
}
