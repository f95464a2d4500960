namespace Business.Tests
{
    using Spark.Tests;
    using System;
    using System.Data.SQLite;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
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

        private readonly ServicesFixture services;

        public ServiceTests(ServicesFixture services)
        {
            this.services = services;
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
        public void TheMultiLocationPlanFlagIsThatOfTheCallersOrganization()
        {
            // A second organization has plans over several locations, the seeded one none; the session stands for its user.
            var message = new MessageDetail { Type = "EstablishConnection", Source = LogOn(AdministratorPassword).Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            Sql("INSERT OR IGNORE INTO OrganizationMaster (OrganizationId, OrganizationName, IsHavingMultiLocationSamplePlan, Status, CreatedDate) VALUES (2, 'Second', 1, 1, @p0)", DateTime.UtcNow);
            Sql("UPDATE WorkFlowMaster SET OrganizationId = 2, OrganizationName = 'Second' WHERE OrganizationId = 1");

            Assert.True(ServiceHelper.GetServiceChannel<IReconcilingFacilityService>().isHavingMultiLocationSamplePlan(message, "en-US"));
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

        [Fact]
        public void AScheduledPdfWithNoTrendDataListsNoneOfAnEarlierReportsTrend()
        {
            // An ATP result of yesterday, which the dashboard loads and the report PDFs' trend chart reads.
            var session = LogOn(AdministratorPassword);
            DateTime today = DateTime.UtcNow.Date;
            Sql("INSERT INTO TestPlanResult (OrganizationId, TestPlanId, TestPlanVersion, TestPlanName, LocationId, LocationVersion, Status, OpenedDate, OpenedBy) VALUES (1, 1, 1, 'Trend plan', 1, 1, 1, @p0, 2)", today.AddDays(-1).AddHours(8));
            Sql("INSERT INTO TestPointResult (ResultId, MeasurementId, TestPointId, TestPointVersion, TestPointName, TestPointLocationId, TestMethodId, TestMethodVersion, TestMethodName, TestType, IsRetest, IsAdhoc, Status, Result, ResultValue, ResultDate, Is3MSwab, TestOrder) SELECT MAX(ResultId), 1, 1, 1, 'Trend sink', 1, 1, 1, 'UXL 100 (Surface ATP)', 0, 0, 0, 1, 1, 123, @p0, 1, 1 FROM TestPlanResult", today.AddDays(-1).AddHours(8));
            var message = new MessageDetail { Type = "EstablishConnection", Source = session.Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            ServiceHelper.GetServiceChannel<IDashboardService>().GetDashboardData(new DashboardFilter { OrganizationId = 1, UserId = 2, StartDate = today.AddDays(-2), EndDate = today, TimeZoneName = "UTC" }, message, "en-US", (int)ReportType.MSSReport, false, false);

            // Two saved reports, each scheduled daily as a PDF saved to its own folder: the first of
            // the last three days, the second of three days in 2001, which have no result.
            var folders = new[] { today.AddDays(-2), new DateTime(2001, 1, 1) }.Select((start, i) =>
            {
                string folder = Directory.CreateDirectory(Path.Combine(ServicesFixture.RunFolder, "trend-report-" + i)).FullName;
                Array.ForEach(Directory.GetFiles(folder), File.Delete);
                Sql("INSERT INTO ReportFilterMaster (OrganizationId, ReportFilterId, FilterName, ReportId, IsFavorite, TimePeriod, StartDate, EndDate, SamplePlans, ResultFilter, TestTypes, IncludeRetest, Locations, Parameters, AdditionalResultFilter, Testers, CreatedDate, CreatedBy, DateOptionSelected, ReportStatus) VALUES (1, @p0, @p1, 1, 0, 5, @p2, @p3, '1', 1, '1', 0, '1', '', '', '', @p3, 2, 11, 1)", 900 + i, "Trend" + i, start, start.AddDays(2));
                Sql("INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleName, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions, ScheduleFormat, DeliveryOption, PdfSection, RecipientsId, ScheduleReportPath) VALUES (1, @p0, @p1, 2, 1, @p2, '00:00:00', 1, @p2, @p0, 0, @p2, 2, 0, '2', '1', '3', '2', @p3)", 900 + i, "Trend" + i, today, folder);
                return folder;
            }).ToList();
            ServiceHelper.GetServiceChannel<IReportService>().ExecuteScheduler();

            // The first lists its day with a result between the range's two ends; the second only
            // the empty row a report with no trend data gets.
            var pdfs = folders.Select(folder => PdfText(File.ReadAllBytes(Directory.GetFiles(folder, "*.pdf").Single()))).ToList();
            Assert.Contains("dsTrendData \\(3 rows\\)", pdfs[0]);
            Assert.Contains("dsTrendData \\(1 rows\\)", pdfs[1]);
        }

        [Fact]
        public void TheReportsAdHocRowsTakeTheTrendOfTheirOwnLocation()
        {
            // Ad hoc (plan 1) results over two days at two plants, one a result, of test method 0 (the
            // one the report's trend reads): getting worse at plant 281, better at plant 282.
            var outcomes = new[] { "PPPPFPFFFF", "FFFFPFPPPP" };
            for (int i = 0; i < 20; i++)
            {
                Result(92800 + i, 281 + i / 10, 1, "Wall", 0, false, outcomes[i / 10][i % 10] == 'P' ? 1 : 3, 10, new DateTime(2005, 5, 9).AddHours(5 * (i % 10)));
            }

            var filter = new DashboardFilter { OrganizationId = 1, UserId = 2, TimePeriod = 5, StartDate = new DateTime(2005, 5, 9), EndDate = new DateTime(2005, 5, 10), TimeZoneName = "UTC", SamplePlanArray = new[] { 1 } };
            string pdf = PdfCells(ServiceHelper.GetServiceChannel<IDashboardService>().GetReportData(filter, new AdditionalDashboardFilter { LocationId = new[] { 281, 282 } }, (short)ReportType.Summary, "en-US"));

            // Each row's plan (the plant's negated id) and its plan trend, eleven columns after its
            // tester: worsening (2) at 281, improving (1) at 282.
            var trends = Regex.Matches(pdf, @"\|-(28\d)\|.*?\|Ann\|(?:\d+\|){10}(\d)\|").Cast<Match>().Select(m => m.Groups[1].Value + ":" + m.Groups[2].Value);
            Assert.Equal(new[] { "281:2", "282:1" }, trends.Distinct().OrderBy(x => x));
        }

        [Fact]
        public void EveryRecipientOfAScheduledPdfEndingTodayGetsTodaysFailures()
        {
            // A failure today, in a report of this week (saved with today as its end date) mailed
            // to two users.
            Result(93100, 31, 2, "Drain", 1, false, 3, 700, DateTime.Today.AddMinutes(30));
            Sql("INSERT INTO UserMaster (UserId, LoginName, FirstName, LastName, Email, Status, DefaultOrganization, CurrentRole, ResetPassword, IsLoginRequired, IsEnableLuminometerPin, PreferencesSet, IsUserNotifiedForPasswordExpiry, IsDashboardLoaded, CreatedDate, CreatedBy) VALUES (3, 'second@spark.local', 'Second', 'Reader', 'second@spark.local', 1, 1, 2, 0, 1, 0, 1, 0, 0, @p0, 2)", DateTime.Today);
            ScheduleReport(931, 31, 2, 11, DateTime.Today.AddDays(-2), DateTime.Today, false, false, "2,3");

            string mail = Directory.CreateDirectory(Path.Combine(ServicesFixture.RunFolder, "report-mail")).FullName;
            Array.ForEach(Directory.GetFiles(mail), File.Delete);
            using (var sink = Process.Start(new ProcessStartInfo("python3", "scripts/smtp-sink.py " + mail + " 2525") { UseShellExecute = false, WorkingDirectory = this.services.Root }))
            {
                while (!Listens(2525) && !sink.HasExited)
                {
                    Thread.Sleep(100);
                }

                ServiceHelper.GetServiceChannel<IReportService>().ExecuteScheduler();
                sink.Kill();
            }

            // Both mails' PDFs list the failure.
            var pdfs = Directory.GetFiles(mail, "*.eml").Select(file => PdfCells(Convert.FromBase64String(Regex.Match(File.ReadAllText(file), @"filename=\S+\.pdf\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)").Groups[1].Value))).ToList();
            Assert.Equal(2, pdfs.Count);
            Assert.All(pdfs, pdf => Assert.Contains("|dsAllFailureGrid (1 rows)|", pdf));
        }

        [Fact]
        public void AScheduledPdfOfTheCurrentWeekLabelsItsFirstTestPassRatesByDay()
        {
            string folder = ScheduleReport(933, 1, 5, 3, DateTime.Today, DateTime.Today, false, false);
            ServiceHelper.GetServiceChannel<IReportService>().ExecuteScheduler();

            // One pass rate a day from Monday to today, each under its day's name.
            string pdf = PdfCells(File.ReadAllBytes(Directory.GetFiles(folder, "*.pdf").Single()));
            Assert.Contains("|dsFirstTestPassPer (" + (((int)DateTime.Today.DayOfWeek + 6) % 7 + 1) + " rows)|", pdf);
            Assert.Contains("|MonthValue|PassRate|Mon|", pdf);
        }

        [Fact]
        public void AScheduledPdfOfFinalAndFirstTestsListsAPointOnlyRetestedInItsDays()
        {
            // A tap failing its first test and passing its retest; a sink whose first test was the
            // day before the report's, failing its retest.
            var day = new DateTime(2003, 3, 10);
            Result(94000, 40, 2, "Tap 40", 1, false, 3, 400, day.AddHours(8));
            Result(94000, 40, 2, "Tap 40", 1, true, 1, 50, day.AddHours(9));
            Result(94001, 40, 2, "Sink 40", 1, false, 3, 300, day.AddHours(-16));
            Result(94001, 40, 2, "Sink 40", 1, true, 3, 500, day.AddHours(8));
            string folder = ScheduleReport(940, 40, 5, 11, day, day.AddDays(1), true, true);
            ServiceHelper.GetServiceChannel<IReportService>().ExecuteScheduler();

            // The top failures (point, failed, tested, %, trend, average, plan) hold both, each
            // averaging its failed values alone.
            string pdf = PdfCells(File.ReadAllBytes(Directory.GetFiles(folder, "*.pdf").Single()));
            Assert.Contains("|TestPlanName|Sink 40|1|1|100|NoChange|500|Plan 2|Tap 40|1|2|50|NoChange|400|Plan 2|", pdf);
        }

        [Fact]
        public void AScheduledPdfOfFinalTestsAveragesEachPointsOwnFailure()
        {
            var day = new DateTime(2004, 4, 12);
            Result(94800, 48, 2, "Tap 48", 1, false, 3, 400, day.AddHours(8));
            Result(94801, 48, 2, "Sink 48", 1, false, 3, 600, day.AddHours(9));
            string folder = ScheduleReport(948, 48, 5, 11, day, day.AddDays(1), false, true);
            ServiceHelper.GetServiceChannel<IReportService>().ExecuteScheduler();

            string pdf = PdfCells(File.ReadAllBytes(Directory.GetFiles(folder, "*.pdf").Single()));
            Assert.Contains("|TestPlanName|Sink 48|1|1|100|NoChange|600|Plan 2|Tap 48|1|1|100|NoChange|400|Plan 2|", pdf);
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
        /// The text of a PDF: its content streams, inflated.
        /// </summary>
        private static string PdfText(byte[] pdf)
        {
            var latin1 = Encoding.GetEncoding(28591);
            return string.Concat(Regex.Matches(latin1.GetString(pdf), "FlateDecode>>stream\r?\n(.*?)endstream", RegexOptions.Singleline).Cast<Match>().Select(stream =>
            {
                var bytes = latin1.GetBytes(stream.Groups[1].Value);
                using (var inflated = new System.IO.Compression.DeflateStream(new MemoryStream(bytes, 2, bytes.Length - 2), System.IO.Compression.CompressionMode.Decompress))
                {
                    return new StreamReader(inflated, latin1).ReadToEnd();
                }
            }));
        }

        /// <summary>
        /// The strings a PDF shows, in order, each followed by "|": its table cells, cut where they wrap.
        /// </summary>
        private static string PdfCells(byte[] pdf)
        {
            return "|" + string.Concat(Regex.Matches(PdfText(pdf), @"\(((?:\\.|[^\\)])*)\)Tj").Cast<Match>().Select(cell => Regex.Replace(cell.Groups[1].Value, @"\\(.)", "$1") + "|"));
        }

        private static bool Listens(int port)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// A measurement by Ann at a plant (made when missing) of a result (made with the first),
        /// numbered in its result, as is its test point at the plant.
        /// </summary>
        private void Result(int resultId, int plant, int plan, string point, int method, bool retest, int result, double value, DateTime date)
        {
            Sql("INSERT OR IGNORE INTO LocationMaster (OrganizationId, LocationId, LocationVersion, LocationName, Description, Level, ParentLocationId, Status, IsCurrent, CountryId, StateId, CityId, Timezone, CreatedDate, CreatedBy) VALUES (1, @p0, 1, @p1, @p1, 1, 0, 1, 1, 0, 0, 0, 'Atlantic/Reykjavik', @p2, 2)", plant, "Plant " + plant, date);
            Sql("INSERT OR IGNORE INTO TestPlanResult (ResultId, OrganizationId, TestPlanId, TestPlanVersion, TestPlanName, LocationId, LocationVersion, Status, OpenedDate, OpenedBy) VALUES (@p0, 1, @p1, 1, @p2, @p3, 1, 1, @p4, 2)", resultId, plan, plan == 1 ? "Ad hoc" : "Plan " + plan, plant, date);
            Sql("INSERT INTO TestPointResult (ResultId, MeasurementId, TestPointId, TestPointVersion, TestPointName, TestPointLocationId, TestMethodId, TestMethodVersion, TestMethodName, TestType, IsRetest, IsAdhoc, Status, Result, ResultValue, ResultDate, ResultTakenBy, ResultTakenByName, Is3MSwab, TestOrder) "
                + "SELECT @p0, COUNT(*) + 1, COALESCE((SELECT MAX(TestPointId) FROM TestPointResult WHERE TestPointName = @p1 AND TestPointLocationId = @p2), (SELECT IFNULL(MAX(TestPointId), 0) + 1 FROM TestPointResult)), 1, @p1, @p2, @p3, 1, 'UXL 100 (Surface ATP)', 0, @p4, 1, 1, @p5, @p6, @p7, 2, 'Ann', 1, COUNT(*) + 1 FROM TestPointResult WHERE ResultId = @p0",
                resultId, point, plant, method, retest ? 1 : 0, result, value, date);
        }

        /// <summary>
        /// Saves a report of sample plan 2's results at a plant, with the time period, date option,
        /// dates and tests given, and schedules it daily as a PDF of its failures and trends: mailed
        /// to the recipients or, with none, saved to a new, empty folder, which it returns.
        /// </summary>
        private string ScheduleReport(int id, int plant, short timePeriod, int dateOption, DateTime start, DateTime end, bool firstTests, bool finalTests, string recipients = null)
        {
            string folder = Directory.CreateDirectory(Path.Combine(ServicesFixture.RunFolder, "report-" + id)).FullName;
            Array.ForEach(Directory.GetFiles(folder), File.Delete);
            Sql("INSERT INTO ReportFilterMaster (OrganizationId, ReportFilterId, FilterName, ReportId, IsFavorite, TimePeriod, StartDate, EndDate, SamplePlans, ResultFilter, TestTypes, IncludeRetest, Locations, Parameters, AdditionalResultFilter, Testers, CreatedDate, CreatedBy, DateOptionSelected, includeFirstTest, includeFinalTest, ReportStatus) VALUES (1, @p0, @p1, 1, 0, @p2, @p3, @p4, '2', 1, '1', 0, @p5, '', '', '', @p4, 2, @p6, @p7, @p8, 1)", id, "Report" + id, timePeriod, start, end, plant.ToString(), dateOption, firstTests ? 1 : 0, finalTests ? 1 : 0);
            Sql("INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleName, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions, ScheduleFormat, DeliveryOption, PdfSection, RecipientsId, ScheduleReportPath) VALUES (1, @p0, @p1, 2, 1, @p2, '00:00:00', 1, @p2, @p0, 0, @p2, 2, 0, '2', @p3, '2,3', @p4, @p5)", id, "Report" + id, DateTime.Today, recipients == null ? "1" : "2", recipients ?? "2", folder);
            return folder;
        }

        private void Sql(string sql, params object[] values)
        {
            using (var database = new SQLiteConnection("Data Source=" + this.services.DatabasePath))
            using (var command = new SQLiteCommand(sql, database))
            {
                database.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i] is DateTime ? ((DateTime)values[i]).ToString("yyyy-MM-dd HH:mm:ss") : values[i]);
                }

                command.ExecuteNonQuery();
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

        [Fact]
        public void TopFailuresOfFirstTestsAverageTheFailedFirstTestsAlone()
        {
            // A tap failing its first test and, the same day, its retest: a report of first tests alone.
            var day = new DateTime(2006, 6, 12);
            Result(95300, 53, 2, "Tap 53", 1, false, 3, 400, day.AddHours(8));
            Result(95300, 53, 2, "Tap 53", 1, true, 3, 600, day.AddHours(9));
            string folder = ScheduleReport(953, 53, 5, 11, day, day.AddDays(1), true, false);
            ServiceHelper.GetServiceChannel<IReportService>().ExecuteScheduler();

            // The PDF's top failures and its failure grid, and the report page's top failures, give
            // one failure of one first test, of 400.
            string pdf = PdfCells(File.ReadAllBytes(Directory.GetFiles(folder, "*.pdf").Single()));
            Assert.Contains("|TestPlanName|Tap 53|1|1|100|NoChange|400|Plan 2|", pdf);
            Assert.Contains("|TrendValue|1|1|100|Tap 53|Plan 2|UXL 100 (Surface ATP)|400|NoChange|", pdf);
            var filter = new DashboardFilter { OrganizationId = 1, UserId = 2, TimePeriod = 5, DateOptionSelected = "11", StartDate = day, EndDate = day.AddDays(1), TimeZoneName = "UTC", ResultFilter = 1, SamplePlanArray = new[] { 2 }, TestTypeArray = new[] { 1 }, LocationPlantArray = new[] { 53 } };
            var failure = ServiceHelper.GetServiceChannel<IDashboardService>().GetAllReportTopFailures(filter, new PageModel(), null, new AdditionalDashboardFilter { IncludeFirstTest = true, LocationId = new[] { 53 } }).Single();
            Assert.Equal(new object[] { "Tap 53", 1, 1, 400d }, new object[] { failure.TestPointName, failure.FailedCount, failure.TotalTest, failure.FailAverage });
        }

        [Fact]
        public void APlantNameCheckThatCannotReadThePlantsIsAFault()
        {
            // The plants' table cannot be read (renamed away), so the check answers the generic
            // fault, not the false of a name another plant has.
            var message = new MessageDetail { Type = "EstablishConnection", Source = LogOn(AdministratorPassword).Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            Sql("ALTER TABLE LocationMaster RENAME TO LocationMasterAway");
            try
            {
                Assert.Contains("unknown error", FaultMessage(() => ServiceHelper.GetServiceChannel<ILocationService>().isValidPlantName(message, "en-US", 0, "Another Plant")));
            }
            finally
            {
                Sql("ALTER TABLE LocationMasterAway RENAME TO LocationMaster");
            }
        }

        [Fact]
        public void ATestPointsPlanLinkChangeThatFailsIsAFault()
        {
            // A workflow the services no longer know (an ended session): unlinking a test point from
            // its plans, making those plans inactive and reading location descriptions each answer
            // the fault, not nothing.
            var unknown = new MessageDetail { Type = "EstablishConnection", Source = Guid.NewGuid().ToString(), Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<ITestPointService>().DeleteTestPointLinkForSamplePlan(unknown, "en-US", 1, 1, 1, "Sink", new[] { "1" })));
            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<ITestPointService>().MakeSamplePlanInactive(unknown, "en-US", 1, 1, 1, new[] { "1" })));
            Assert.Contains("workflow id not exist", FaultMessage(() => ServiceHelper.GetServiceChannel<ITestPointService>().GetLocationDescription(unknown, "en-US", new[] { "1" })));

            // An error of no message of its own (a location id that is no number) answers the generic one.
            var message = new MessageDetail { Type = "EstablishConnection", Source = LogOn(AdministratorPassword).Destination, Destination = "SPARK_WEBAPP", SessionType = "SPARK" };
            Assert.Contains("unknown error occurred", FaultMessage(() => ServiceHelper.GetServiceChannel<ITestPointService>().DeleteTestPointLinkForSamplePlan(message, "en-US", 1, 1, 1, "Sink", new[] { "x" })));
        }
    }
}
