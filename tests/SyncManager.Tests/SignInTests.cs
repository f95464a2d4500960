namespace SyncManager.Tests
{
    using Spark.Tests;
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model;
    using Xunit;

    /// <summary>
    /// Sign-in as the login window's view model runs it: the user session's name and password, a
    /// connection to the services, then the user authentication.
    /// </summary>
    public class SignInTests : IClassFixture<ServicesFixture>
    {
        [Fact]
        public void TheServicesAcceptTheSeededAdministratorsPasswordAndRefuseAnother()
        {
            UserSession session = UserSession.GetInstance();
            var services = new WebServiceClass(session);
            session.UserName = "admin@spark.local";

            // LoginUIViewModel.Authentication gives the user session these product details.
            session.VersionInformation.strInstSerialNumber = "TKK532";
            session.VersionInformation.strSoftwareVersionNumber = "01";

            // The right password passes; the seeded organization has not run its set-up wizard, so
            // the answer is 605 (organization configuration not completed), not a credential error.
            session.Password = "Spark@123";
            Assert.Equal(200, services.EstablishConnection().StatusCode);
            var accepted = services.Authentication(false);
            Assert.Equal(605, accepted.StatusCode);

            session.Password = "not the password";
            Assert.Equal(200, services.EstablishConnection().StatusCode);
            var refused = services.Authentication(false);
            Assert.Equal(604, refused.StatusCode);
            Assert.Equal("Incorrect Password.", refused.ErrorMessage);
        }
    }
}
