namespace SyncManager.Tests
{
    using System.Data.SQLite;
    using System.Linq;
    using System.Threading;
    using GalaSoft.MvvmLight.Messaging;
    using Spark.Tests;
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model;
    using Torrador.Healthcare.CleanTrace.SyncManager.Services;
    using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Xunit;

    [CollectionDefinition(Name)]
    public class SyncManagerCollection : ICollectionFixture<ServicesFixture>
    {
        public const string Name = "Sync manager against the services";
    }

    /// <summary>
    /// Sign-in as the login window runs it: its view model, from the ViewModelLocator the window
    /// binds to, takes the name and password, connects, authenticates and downloads the
    /// application data, in which it finds the user for the main window.
    /// </summary>
    [Collection(SyncManagerCollection.Name)]
    public class SignInTests
    {
        private readonly ServicesFixture services;

        public SignInTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public void AUserWithTheLuminometerPinSignsInToTheApplicationData()
        {
            var locator = new ViewModelLocator();
            try
            {
                // A user with the luminometer PIN, added as the web app's user page adds one.
                FinishSetUp(this.services);
                SignInAdministrator();
                var user = new UserListModel { FirstName = "Lena", LastName = "Lumi", Email = "lena@spark.com", LoginName = "lena@spark.com", Pin = 4321, RoleLevel = 3, Status = 1, IsLoginRequired = true, IsEnableLuminometerPin = true, LanguagePreference = "en-us", PlantIds = new[] { 1 }, PrimaryLocation = 1, DefaultOrganization = 1, CreatedBy = 2, SensitiveInfo = EncryptionHelper.Encrypt("Lumi@1234") };
                ServiceHelper.GetServiceChannel<IUserService>().Add(new MessageDetail { Source = UserSession.GetInstance().SessionWorkflowID }, user, "en-US");

                Assert.Equal("Incorrect Password.", SignIn(locator, "lena@spark.com", "Lumi@0000"));
                var closed = false;
                Messenger.Default.Register<NotificationMessage>(this, message => closed |= message.Notification == "CloseWindow");
                Assert.Equal(string.Empty, SignIn(locator, "lena@spark.com", "Lumi@1234"));
                Assert.True(closed);
                Assert.Equal("Lena  Lumi", locator.CleanTraceView.CurrentUserName);
                var signedIn = UserSession.GetInstance().ResultDataList.WebApplicationData.UserDetails.Single();
                Assert.Equal(new object[] { "lena@spark.com", 4321, UserSession.GetInstance().LoggedInUserId }, new object[] { signedIn.UserName, signedIn.UserPin, signedIn.UserId });
            }
            finally
            {
                // The window's view models started the Bluetooth service, whose port the other tests use.
                BluetoothCommunicationService.GetInstance().Dispose();
            }
        }

        /// <summary>
        /// The organization's set-up wizard done, as its last step leaves it.
        /// </summary>
        internal static void FinishSetUp(ServicesFixture services)
        {
            using (var database = new SQLiteConnection("Data Source=" + services.DatabasePath))
            using (var command = new SQLiteCommand("UPDATE OrganizationMaster SET CurrentStep = 9, ConfigurationComplete = 1", database))
            {
                database.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Connects and authenticates the seeded administrator, as the login window's service
        /// does, so that the user session holds an authenticated workflow.
        /// </summary>
        internal static void SignInAdministrator()
        {
            var session = UserSession.GetInstance();
            session.UserName = "admin@spark.local";
            session.Password = "Spark@123";

            // The product details LoginUIViewModel.Authentication gives the user session.
            session.VersionInformation.strInstSerialNumber = "TKK532";
            session.VersionInformation.strSoftwareVersionNumber = "01";
            var client = new WebServiceClass(session);
            Assert.Equal(200, client.EstablishConnection().StatusCode);
            Assert.Equal(200, client.Authentication(false).StatusCode);
        }

        private static string SignIn(ViewModelLocator locator, string userName, string password)
        {
            var login = locator.LoginUIViewModel;
            login.UserName = userName;
            login.Password = password;
            login.AuthenticationCommand.Execute(null);
            for (int wait = 0; wait < 600 && !login.IsWindowEnabled; wait++)
            {
                Thread.Sleep(100);
            }

            return login.DisplayStatus;
        }
    }
}
