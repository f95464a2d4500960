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

            // A request of no known type (none set) checks no credentials, so it is refused too.
            Assert.Throws<ProtocolException>(() => LogOn(AdministratorPassword, 0));

            // A user name check (request type 3) takes no password, so its workflow may not call a service.
            var nameChecked = new MessageDetail { Type = "EstablishConnection", Source = LogOn(string.Empty, 3).Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<ILocationService>().GetCountryName(nameChecked, "en-US", 1)));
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

            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<ICustomParameterService>().GetAllTestMethodIds(message, "en-US")));

            // Its plants check and the country of a plant answer the same fault, not a null reference or nothing.
            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<IUserService>().CheckUserWithPlantAccess(message, "en-US", new System.Collections.Generic.List<int>())));
            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<ILocationService>().GetCountryName(message, "en-US", 1)));
        }

        /// <summary>
        /// The error message of the fault a call answers: the client's own, or that of the MessageDetail in the response.
        /// </summary>
        private static string FaultMessage(Action call)
        {
            var fault = Assert.ThrowsAny<CommunicationException>(call);
            var response = (fault.InnerException as WebException)?.Response;
            if (response == null)
            {
                return fault.Message;
            }

            using (var body = response.GetResponseStream())
            {
                return ((MessageDetail)new DataContractJsonSerializer(typeof(MessageDetail)).ReadObject(body)).ErrorMessage;
            }
        }

        /// <summary>
        /// Logs on as the web app does: a new workflow from IEstablishConnection, then
        /// IUserAuthentication with the encrypted password.
        /// </summary>
        private static MessageDetail LogOn(string password, short requestType = 1)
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
            var user = new LoginUserModel { UserName = AdministratorUserName, Password = EncryptionHelper.Encrypt(password), RequestType = requestType };
            return ServiceHelper.GetServiceChannel<IUserAuthentication>().AuthenticateUser(message, user, "en-US");
        }
    }
}
