using Torrador.Healthcare.Spark.Data;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary> Forms authentication class </summary>
    public class FormsAuthentication : IAuthentication
    {
        /// <summary>
        /// Authenticates a specified username and password
        /// </summary>
        /// <param name="userName">Login user name</param>
        /// <param name="password">password</param>
        /// <returns>true if user is authenticated</returns>
        public bool Authenticate(string userName, string password)
        {
            // A new instance is used for each call, so no state is kept between sign-ins.
            ApplicationAuthentication authentication = new ApplicationAuthentication();
            return authentication.Authenticate(userName, password);
        }
    }
}
