using System.Configuration;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary> LDAP authentication class </summary>
    public class LDAPAuthentication : IAuthentication
    {
        /// <summary>
        /// Authenticates a specified username and password
        /// </summary>
        /// <param name="userName">Login user name</param>
        /// <param name="password">password</param>
        /// <returns>true if user is authenticated</returns>
        public bool Authenticate(string userName, string password)
        {
            return AuthenticateUsingPrincipalcontext(userName, password);
        }

        /// <summary>
        /// Authenticate using principal context
        /// </summary>
        /// <param name="userName">Login user name</param>
        /// <param name="password">password</param>
        /// <returns>true if user is authenticated</returns>
        private bool AuthenticateUsingPrincipalcontext(string userName, string password)
        {
            string domain = string.Empty;
            if (ConfigurationManager.AppSettings["Domain"] != null)
            {
                domain = ConfigurationManager.AppSettings["Domain"];
            }

            // The password arrives encrypted and is decrypted before it is used both to bind and
            // to validate.
            password = EncryptionHelper.Decrypt(password);
            
            // The context binds with the caller's own credentials, not a separate account.
            using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, domain, userName, password))
            {
            bool authenticated = false;
            // Valid credentials are not enough on their own. The account must also be found as a
            // user by SamAccountName.
            if (principalContext.ValidateCredentials(userName, password))
            {
                UserPrincipal userPrincipal = new UserPrincipal(principalContext) { SamAccountName = userName };
                PrincipalSearcher principalSearcher = new PrincipalSearcher(userPrincipal);
                object searchResult = principalSearcher.FindOne();

                // FindOne returns null when nothing matches, and `is` is false for null. A
                // non-user principal also fails this test.
                if (searchResult is UserPrincipal)
                {
                    authenticated = true;
                }
            }

            return authenticated;
            }
        }
    }
}
