/*
 * Two attempt kinds, each with a Description key, numbered 1 and 2.
 */
namespace Torrador.Healthcare.Lumos.Common
{
    using System.ComponentModel;

    public enum AttemptType
    {
        [Description("AttemptType_1")]
        LogOn = 1,

        [Description("AttemptType_2")]
        ForgotPassword = 2,
    }
}
