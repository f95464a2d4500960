namespace Business.Tests
{
    using Spark.Tests;
    using System;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.Text;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Xunit;

    /// <summary>
    /// The services over HTTP, called through ServiceHelper as the web app calls them.
    /// </summary>
    public class ServiceTests : IClassFixture<ServicesFixture>
    {
        // The administrator db/seed.sql creates, and its organization's plant.
        private const string AdministratorUserName = "admin@spark.local";
        private const string AdministratorPassword = "Spark@123";
        private const string SeededPlantName = "Main Plant";

        public ServiceTests(ServicesFixture services)
        {
        }

        [Fact]
        public void SeededAdministratorLogsOn()
        {
            MessageDetail answer = LogOn(AdministratorPassword);

            Assert.Equal(200, answer.StatusCode);
            Assert.Equal("AuthenticationServiceResponse", answer.Type);
            Assert.True(Guid.TryParse(answer.Destination, out Guid workflowId));
        }

        [Fact]
        public void WrongPasswordGetsTheServiceFault()
        {
            // A successful log-on first clears the failed attempts, so this one counts as the first.
            LogOn(AdministratorPassword);

            var fault = Assert.Throws<ProtocolException>(() => LogOn(AdministratorPassword + "x"));

            var response = (HttpWebResponse)((WebException)fault.InnerException).Response;
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            MessageDetail detail;
            using (var body = response.GetResponseStream())
            {
                detail = (MessageDetail)new DataContractJsonSerializer(typeof(MessageDetail)).ReadObject(body);
            }

            Assert.Contains(detail.StatusCode, new short[] { (short)ErrorStatusCode.AuthenticationDetailIncorrect, (short)ErrorStatusCode.FailedLoginAttemptWarning });
            Assert.False(string.IsNullOrEmpty(detail.ErrorMessage));
        }

        [Fact]
        public void PlantNameCheckTakesThePlantAndTheName()
        {
            MessageDetail session = LogOn(AdministratorPassword);
            var message = new MessageDetail { Type = "EstablishConnection", Source = session.Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            var locations = ServiceHelper.GetServiceChannel<ILocationService>();

            // The plant keeps its own name; a new plant (id 0) may not take it.
            Assert.True(locations.isValidPlantName(message, "en-US", 1, SeededPlantName));
            Assert.False(locations.isValidPlantName(message, "en-US", 0, SeededPlantName));
        }

        [Fact]
        public void TestTypeIdsOfAnUnknownWorkflowAreAFault()
        {
            // The variables page reads the ids with a workflow the services no longer know (an ended session).
            var message = new MessageDetail { Type = "EstablishConnection", Source = Guid.NewGuid().ToString(), Destination = "SPARK_WEBAPP", SessionType = "SPARK" };

            var fault = Assert.ThrowsAny<CommunicationException>(() => ServiceHelper.GetServiceChannel<ICustomParameterService>().GetAllTestMethodIds(message, "en-US"));
            Assert.Contains("workflow id not exist", fault.Message);
        }

        /// <summary>
        /// Logs on as the web app does: a new workflow from IEstablishConnection, then
        /// IUserAuthentication with the encrypted password.
        /// </summary>
        private static MessageDetail LogOn(string password)
        {
            var version = new SoftwareVersion { Build = "0000", Major = "0001", Minor = "0000", Release = "0000" };
            var platform = new PlatformInformation
            {
                ConnectionTime = DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'"),
                RootEvent = "FSD",
                VersionInfo = version,
                ProductInfo = new ProductInformation { MacId = string.Empty, PlatformCategory = string.Empty, ModelNo = string.Empty, SerialNo = AdministratorUserName }
            };
            var connection = ServiceHelper.GetServiceChannel<IEstablishConnection>()
                .EstablishConnection(new MessageDetail { Type = "EstablishConnection", Source = "SPARK_WEBAPP", Destination = "SPARK_WEBAPP", SessionType = "SPARK" }, version, platform);

            var message = new MessageDetail { Type = "EstablishConnection", Source = connection.Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            var user = new LoginUserModel { UserName = AdministratorUserName, Password = EncryptionHelper.Encrypt(password), RequestType = 1 };
            return ServiceHelper.GetServiceChannel<IUserAuthentication>().AuthenticateUser(message, user, "en-US");
        }
    }
}
