/*
 * Outcome messages for adding, activating, updating, resetting the password of and deleting a
 * user, including whether a follow-up email went out. Each member's Description holds a string
 * built from its own name.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common.Enums
{
    public enum UserMessage
    {
        /// <summary>
        /// Only UserAdded has an explicit value, and the rest count up by one from it, so
        /// UserDeleted is 14 and UserDeleteFailed 15. Inserting a member mid-list renumbers every
        /// later one.
        /// </summary>
        [Description("enumUserMessage_UserAdded")]
        UserAdded = 1,

        [Description("enumUserMessage_UserAddedAndEmailSent")]
        UserAddedAndEmailSent,

        [Description("enumUserMessage_UserAddedEmailFailed")]
        UserAddedEmailFailed,

        [Description("enumUserMessage_UserActivatedEmailSent")]
        UserActivatedEmailSent,

        [Description("enumUserMessage_UserActivatedEmailFailed")]
        UserActivatedEmailFailed,

        [Description("enumUserMessage_UserUpdated")]
        UserUpdated,

        [Description("enumUserMessage_UserAddFailed")]
        UserAddFailed,

        [Description("enumUserMessage_UserUpdateFailed")]
        UserUpdateFailed,

        [Description("enumUserMessage_UserUpdatedAndEmailSent")]
        UserUpdatedAndEmailSent,

        [Description("enumUserMessage_UserUpdatedEmailFailed")]
        UserUpdatedEmailFailed,

        [Description("enumUserMessage_UserUpdateAtleastOneAdminUser")]
        UserUpdateAtleastOneAdminUser,

        [Description("enumUserMessage_UserResetPasswordAndEmailSent")]
        UserResetPasswordAndEmailSent,

        [Description("enumUserMessage_UserResetPasswordEmailFailed")]
        UserResetPasswordEmailFailed,

        [Description("enumUserMessage_UserDeleted")]
        UserDeleted,

        [Description("enumUserMessage_UserDeleteFailed")]
        UserDeleteFailed,
    }
}
