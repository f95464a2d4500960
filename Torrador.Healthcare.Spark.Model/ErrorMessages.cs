namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// Messages and codes the user and sample plan services answer with.
    /// </summary>
    public static class ErrorMessages
    {
        /// <summary>
        /// The message for an unknown workflow.
        /// </summary>
        public const string InvalidWorkFlowInstanceId = "Provided workflow id does not exist.";

        /// <summary>
        /// The source name put on answers.
        /// </summary>
        public const string ClientSource = "SPARK_WEBAPP";

        /// <summary>
        /// The resource key of the generic error message.
        /// </summary>
        public const string ApplicationData_GetApplicationData = "ApplicationData_GetApplicationData";

        /// <summary>
        /// The last active administrator cannot be deactivated (UserMessage.UserUpdateAtleastOneAdminUser).
        /// </summary>
        public const short USER_DEACTIVATED_CLIENTADMIN = 11;

        /// <summary>
        /// The password was reset and the mail sent (UserMessage.UserResetPasswordAndEmailSent).
        /// </summary>
        public const short USER_PASSWORD_RESET = 12;

        /// <summary>
        /// The password was reset but the mail failed (UserMessage.UserResetPasswordEmailFailed).
        /// </summary>
        public const short USER_PASSWORD_CANNOT_RESET = 13;

        /// <summary>
        /// The user was deleted (UserMessage.UserDeleted).
        /// </summary>
        public const short USER_DELETED = 14;

        /// <summary>
        /// The user could not be deleted (UserMessage.UserDeleteFailed).
        /// </summary>
        public const short USER_DELETE_FAILED = 15;
    }
}
