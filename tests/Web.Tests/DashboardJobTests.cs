namespace Web.Tests
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web.Script.Serialization;
    using Xunit;

    /// <summary>
    /// The dashboard over results a luminometer gave (TestResultService.AddTestResult, as the sync
    /// manager calls it), through the dashboard page's forms.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class DashboardJobTests
    {
        private const string Services = "http://127.0.0.1:8081/";
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        private readonly WebSiteFixture site;

        public DashboardJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task DashboardNumbersFollowTheResultsForTheDatesAndLocationsChosen()
        {
            var database = "Data Source=" + Path.Combine(this.site.Root, "012_TorradorHealthcareSparkBusiness/src/App_Data/spark.db");
            var wizard = ViewPagesTests.Query(database, "SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1");
            try
            {
                using (var client = this.site.NewClient())
                {
                    await client.PostAsync("/LogOn/LogOn", ViewPagesTests.Form("UserName=admin@spark.local&Password=Spark@123"));
                    await client.PostAsync("/Masters/SamplePlan/UpdateCurrentStep", ViewPagesTests.Form("currentStep=9"));
                    await client.PostAsync("/LogOn/LogOn", ViewPagesTests.Form("UserName=admin@spark.local&Password=Spark@123"));

                    // Two test points (the plant, and a zone below it) in one sample plan.
                    const string Zone = "SELECT COALESCE(MAX(LocationId), 0), 0 FROM LocationMaster WHERE LocationName = 'Dash Zone'";
                    if (ViewPagesTests.Query(database, Zone)[0] == 0)
                    {
                        await client.GetAsync("/Masters/Location/GetLocationDetails");
                        await client.PostAsync("/Masters/Location/AddLocationChildren", ViewPagesTests.Form("LocationId=1&LocationName=Dash Zone&countryId=0&TimeZone=UTC"));
                    }

                    var zone = (int)ViewPagesTests.Query(database, Zone)[0];
                    foreach (var point in new[] { "Dash Sink&SelectedLocationIds=1", "Dash Mixer&SelectedLocationIds=" + zone })
                    {
                        await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", ViewPagesTests.Form("TestPointName=" + point + "&Status=1&IsCurrent=true&TestPointVersion=1&SelectedTestTypes=1"));
                    }

                    var sink = (int)ViewPagesTests.Query(database, "SELECT MAX(TestPointId), 0 FROM TestPointMaster WHERE TestPointName = 'Dash Sink'")[0];
                    var mixer = (int)ViewPagesTests.Query(database, "SELECT MAX(TestPointId), 0 FROM TestPointMaster WHERE TestPointName = 'Dash Mixer'")[0];
                    var plan = (int)ViewPagesTests.Query(database, "SELECT MAX(TestPlanId) + 1, 0 FROM TestPlanMaster")[0];
                    ViewPagesTests.Query(database, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, LocationId, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, @p0, 1, 1, 'Dash Plan', 1, 1, 1, 0, 0, 0, 0, '2024-01-01', 2, 0, 0)", plan);

                    // Sink fails twice and passes once, Mixer is a caution and a fail, on two days.
                    var workflow = await SignInAsSyncManager(database);
                    var results = new[] { new[] { sink, 1, 3, 400, 1 }, new[] { sink, 1, 3, 380, 2 }, new[] { mixer, zone, 2, 200, 1 }, new[] { sink, 1, 1, 50, 2 }, new[] { mixer, zone, 3, 350, 2 } };
                    for (var i = 0; i < results.Length; i++)
                    {
                        var r = results[i];
                        var date = "2020-03-0" + (r[4] + 1) + "T08:0" + i + ":00.000Z";
                        var measurement = new Dictionary<string, object>
                        {
                            { "TestPlanId", plan }, { "TestPlanName", "Dash Plan" }, { "SerialNo", "TKK532" }, { "PlanLocationId", 1 }, { "TestPointId", r[0] },
                            { "TestPointName", r[0] == sink ? "Dash Sink" : "Dash Mixer" }, { "TestPointLocationId", r[1] }, { "TestPointLocationName", "x" },
                            { "TestId", 1 }, { "Result", r[2] }, { "ResultValue", r[3] }, { "ResultDate", date }, { "CapturedLMResultDate", date }, { "OpenedDate", date },
                            { "ResultTakenBy", 2 }, { "OpenedBy", 2 }, { "TimeZoneName", "UTC" }
                        };
                        await Call("TestResultService", "AddTestResult", new { messageDetails = new { Source = workflow }, language = "en-US", testResultData = measurement, commentText = "", customParameterData = new object[0] });
                    }

                    await client.GetAsync("/Dashboard/Index");
                    const string Filter = "TimePeriod=5&DateOptionSelected=11&StartDate=03-02-2020&EndDate=03-03-2020&ResultFilter=1&SelectAllSamplePlans=true&SelectdAllTestTypes=true&SelectAllUser=true&ClientTimeOffset=0&isGlobalFilterChanged=true&applyGlobalFilter=false&additionalFilter.IncludeRetest=false";
                    var all = await Post(client, "/Dashboard/GetDashboardDetail", Filter + "&SelectedAllPlants=true");
                    Assert.Equal(new object[] { 5, 1, 1, 3 }, new[] { all["TotalPointsCount"], all["PassedPointsCount"], all["CautionPointsCount"], all["FailedPointsCount"] });
                    Assert.Equal(new[] { "Dash Sink 66.67", "Dash Mixer 50" }, Rows(all["AllTopFailures"]).Select(x => x["TestPointName"] + " " + x["FailedPercentage"]));
                    var grid = Rows(all["TestPlanData"]).Where(x => (int)x["TestPlanId"] == plan).Select(x => x["LocationId"] + ":" + x["TotalTests"] + "/" + x["FailCount"]);
                    Assert.Equal(new[] { "1:3/2", zone + ":2/1" }, grid);

                    var drillDown = await Post(client, "/Dashboard/GetSamplePlanResultDetails", "samplePlanId=" + plan + "&locationId=" + zone + "&ResultFilter=1&ClientTimeOffset=0");
                    Assert.Equal(new[] { "350", "200" }, Rows(drillDown["SamplePlanInfo"]).Select(x => x["LastResultValue"]));
                    var testType = (string)Rows(drillDown["SamplePlanInfo"]).First()["TestTypeName"];
                    var chart = await Post(client, "/Dashboard/GetTestPointChartData", "samplePlanId=" + plan + "&SamplePlanArray=" + plan + "&LocationPlantArray=1&testPointUniqueId=" + sink + "&testTypeName=" + testType + "&StartDate=03-02-2020&EndDate=03-03-2020&ResultFilter=1&ClientTimeOffset=0");
                    Assert.Equal(new object[] { 400d, 380d, 50d }, Rows(chart["LineChartData"]).Select(x => (object)System.Convert.ToDouble(x["ResultValue"])));

                    var atZone = await Post(client, "/Dashboard/GetDashboardDetail", Filter + "&LocationPlantArray=" + zone);
                    Assert.Equal(new object[] { 2, 1 }, new[] { atZone["TotalPointsCount"], atZone["FailedPointsCount"] });
                    var secondDay = await Post(client, "/Dashboard/GetDashboardDetail", Filter.Replace("02-2020", "03-2020") + "&SelectedAllPlants=true");
                    Assert.Equal(3, secondDay["TotalPointsCount"]);
                }
            }
            finally
            {
                ViewPagesTests.Query(database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1", wizard[0], wizard[1]);
                ViewPagesTests.Query(database, "DELETE FROM TestPointResult WHERE ResultId IN (SELECT ResultId FROM TestPlanResult WHERE TestPlanName = 'Dash Plan')");
                ViewPagesTests.Query(database, "DELETE FROM TestPlanResult WHERE TestPlanName = 'Dash Plan'");
                ViewPagesTests.Query(database, "DELETE FROM TestPlanMaster WHERE TestPlanName = 'Dash Plan'");
            }
        }

        // EstablishConnection and AuthenticateUser as the sync manager (SPARK_SM) sends them; the
        // password goes encrypted, as the administrator's is stored.
        private static async Task<string> SignInAsSyncManager(string database)
        {
            var version = new { Major = "0001", Minor = "0000", Build = "0000", Release = "0000" };
            var platform = new { RootEvent = "FSD", ConnectionTime = "2020/03/02 8:00:00", VersionInfo = version, ProductInfo = new { SerialNo = "TKK532", ModelNo = "" } };
            var connection = await Call("EstablishConnectionService", "EstablishConnection", new { messageDetails = new { Type = "EstablishConnection", Source = "SPARK_SM" }, interfaceInfo = version, platformInfo = platform });
            var workflow = (string)connection["Destination"];
            string password;
            using (var db = new SQLiteConnection(database).OpenAndReturn())
            {
                password = (string)new SQLiteCommand("SELECT Password FROM UserMaster WHERE LoginName = 'admin@spark.local'", db).ExecuteScalar();
            }

            await Call("UserAuthentication", "AuthenticateUser", new { messageDetails = new { Source = workflow }, userInformation = new { UserName = "admin@spark.local", Password = password, RequestType = 1 }, language = "en-US" });
            return workflow;
        }

        private static async Task<Dictionary<string, object>> Call(string service, string operation, object body)
        {
            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(Services + service + ".svc/" + operation, new StringContent(Json.Serialize(body), Encoding.UTF8, "application/json"));
                var text = await response.Content.ReadAsStringAsync();
                Assert.True(response.IsSuccessStatusCode, operation + ": " + text);
                return (Dictionary<string, object>)Json.Deserialize<Dictionary<string, object>>(text)[operation + "Result"];
            }
        }

        private static async Task<Dictionary<string, object>> Post(HttpClient client, string address, string form)
        {
            var text = await (await client.PostAsync(address, ViewPagesTests.Form(form))).Content.ReadAsStringAsync();
            return Json.Deserialize<Dictionary<string, object>>(text);
        }

        private static IEnumerable<Dictionary<string, object>> Rows(object list)
        {
            return ((IEnumerable)list).Cast<Dictionary<string, object>>();
        }
    }
}
