namespace Torrador.Healthcare.Spark.Common
{
    using System.Web.Security;

    /// <summary>
    /// Passwords the installer makes for the accounts it creates.
    /// </summary>
    public class EncryptionHelper
    {
        /// <summary>
        /// Generates a random password of 10 characters, 2 of them non-alphanumeric.
        /// </summary>
        /// <returns>Randomly generated password</returns>
        public static string GenerateRandomPass()
        {
            return Membership.GeneratePassword(10, 2);
        }
    }
}
