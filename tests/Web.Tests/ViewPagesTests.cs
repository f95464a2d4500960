namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Every screen the controllers return a view for, opened as the seeded administrator.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class ViewPagesTests
    {
        // The GET actions that return a view, with the arguments they need, in the order a user
        // reaches them; a "POST" line stands for what the screen before posts first (the set-up
        // wizard's last step, a report's data, the plan being made; "JSON" where its page sends
        // JSON), "LOGON" for signing in again.
        private static readonly string[] Walk =
        {
            // Finishing the wizard (its last step also assigns the administrators to the plants).
            "POST /Masters/SamplePlan/UpdateCurrentStep?currentStep=9", "LOGON",
            "/About/Index", "/Contact/TechnicalSupport", "/Contact/ContactClientAdmin",
            "/Dashboard/Index", "/Dashboard/AddResultComment?timeZone=UTC&samplePlanId=1_1&location=Main Plant~null&resultId=1&data=a~b~c~d~e~f~g&fromLocation=Dashboard",
            "/Home/Introduction1", "/Home/Introduction2", "/Home/Unauthorized", "/Home/ErrorPage",
            "/Password/ChangePassword", "/Password/ChangePasswordFirst",
            "/RandomPassword/Index", "/ReconcilingFacility/Index", "/Synchronization/Index", "/Utilities/ServiceExecution/Index",
            "/Configuration/OrganizationConfiguration/OrganizationConfiguration", "/Configuration/OrganizationImage/Index",
            "/Masters/AssignUsers/Index", "/Masters/AuditLog/Index", "/Masters/AuditLog/TestPlanTestPoint", "/Masters/AuditLog/RolePermissions", "/Masters/AuditLog/TestPlanUser",
            "/Masters/CapaComments/Index", "/Masters/CapaComments/AddCapaComment",
            "POST /Masters/CapaComments/AddComment?CommentText=Wiped down&AssignedPlantIds=1", "/Masters/CapaComments/EditCapaComment?commentId=1",
            "/Masters/DataArchival/Index", "/Masters/DataExport/Index",
            "/Masters/DataMigration/Index", "/Masters/DataMigration/Mapping", "/Masters/DataMigration/Result", "/Masters/DataMigration/TimeZoneMapping", "/Masters/DataMigration/AddNG3ConversionTool",
            "/Masters/EditResult/Index", "/Masters/EditResult/List", "/Masters/EditResult/AddResult",
            "/Masters/Location/GetLocationDetails", "/Masters/Location/AddNewLocationDetails",
            "/Masters/LuminometerDetails/Index", "/Masters/LuminometerDetails/AddLuminometer", "/Masters/LuminometerDetails/EditLuminometer", "/Masters/LuminometerDetails/EditLm?deviceSerialNumber=1&timezone=UTC",
            "/Masters/Report/Index", "POST /Masters/Report/GetDashboardData?TimePeriod=3&isGlobalFilterChanged=false&applyGlobalFilter=false",
            "/Masters/Report/ReportBasics", "/Masters/Report/ReportGroupingAveraging", "/Masters/Report/ReportScheduling", "/Masters/Report/ReportSummary",
            "/Masters/Report/ReportViewer?fileName=report.pdf", "/Masters/Report/ViewReport", "/Masters/Report/ViewDashboardReport?reportType=1", "/Masters/Report/DownloadData?reportType=1",
            "/Masters/Report/ReportDownload?reportId=1&reportName=r", "/Masters/Report/ReportPrint?reportId=1&reportName=r", "/Masters/Report/ReportNotImplemented", "/Masters/Report/ExportReport",
            "/Masters/ScheduleReport/Index?reportName=r&reportId=1&editSchedule=false",
            "/Masters/Reports/Index", "/Masters/Reports/ReportBasics", "/Masters/Reports/ReportGroupingAveraging", "/Masters/Reports/ReportScheduling", "/Masters/Reports/ReportsSummary", "/Masters/Reports/ExportReport",
            "/Masters/SamplePlan/Index", "/Masters/SamplePlan/Create",
            "POST /Masters/SamplePlan/SaveSamplePlanDataInMemory?TestPlanName=Daily&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true",
            "/Masters/SamplePlan/AssignUser", "/Masters/SamplePlan/Schedule", "/Masters/SamplePlan/Edit", "/Masters/SamplePlan/ApplyPassFailCriteria",
            "/Masters/SamplePlan/List", "POST /Masters/SamplePlan/PopulateSamplePlanList?pageModel.PageNumber=1&pageModel.PageSize=20&isPageLoadingFirstime=true",
            "POST /Masters/SamplePlan/GetBatchEditSamplePlans?SamplePlanModels[0].SamplePlanId=1", "/Masters/SamplePlan/BatchEditSamplePlan",
            "/Masters/TestPoint/Index", "/Masters/TestPoint/CreateTestPoint",
            "POST /Masters/TestPoint/SaveTestPointDetails?TestPointName=Sink&Status=1&IsCurrent=true&TestPointVersion=1&SelectedTestTypes=1&SelectedLocationIds=1",
            "/Masters/TestPoint/ViewTestPoint?testPointId=1&testPointVersion=1",
            "/Masters/TestPoint/EditTestPoint?testPointId=1&testPointVersion=1&isAssociatedToTestPlan=false",
            "POST /Masters/TestPoint/GetBatchEditTestPoints?pageModel.PageNumber=1&pageModel.PageSize=20&TpOrOp=1&SelectedTps[0]=1", "/Masters/TestPoint/BatchEditTestPoints",
            "/Masters/User/List", "/Masters/User/Add", "/Masters/User/Edit?userId=2&fromLocation=List", "/Masters/User/UserProfile", "/Masters/User/AssignPlans",
            "/Masters/UserPreferences/Index", "/Masters/UserPreferences/UserPreferences",
            "/Masters/Variable/Index", "/Masters/Variable/GetCleaningVariable", "/Masters/Variable/DefaultValues", "/Masters/Variable/AddTestType",
            "/Masters/Variable/EditTestType?testMethodId=1", "/Masters/Variable/AddTestVariable",
            "JSON /Masters/Variable/AddTestVariable {\"variableName\":\"Wet wipe\",\"assignedLocation\":[1]}",
            "/Masters/Variable/EditTestVariable?categoryId=8&parameterId=1&parameterVersion=1",
        };

        private readonly WebSiteFixture site;

        public ViewPagesTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task EveryScreenOpensWithoutAnErrorPage()
        {
            // Failures are collected rather than asserted, so one run lists every broken screen.
            var failures = new List<string>();
            var database = this.site.Database;
            // The walk finishes the wizard, so its state is saved here for the finally to write
            // back.
            var wizard = Query(database, "SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1");
            try
            {
                using (var client = this.site.NewClient())
                {
                    // Sign in before the walk, whose first step finishes the wizard and signs in
                    // again.
                    foreach (var step in new[] { "LOGON" }.Concat(Walk))
                    {
                        if (step == "LOGON")
                        {
                            // The answer is not checked. A failed sign-in shows up as every screen
                            // lacking the logOff mark.
                            await client.PostAsync("/LogOn/LogOn", Form("UserName=admin@spark.local&Password=Spark@123"));
                        }
                        else if (step.StartsWith("POST "))
                        {
                            // The path comes before the '?' and the form after it. A POST line
                            // without a '?' throws here.
                            var parts = step.Substring(5).Split('?');
                            await client.PostAsync(parts[0], Form(parts[1]));
                        }
                        else if (step.StartsWith("JSON "))
                        {
                            // Split at the first space only, so a body such as
                            // {"variableName":"Wet wipe",...} stays whole.
                            var parts = step.Substring(5).Split(new[] { ' ' }, 2);
                            await client.PostAsync(parts[0], new StringContent(parts[1], System.Text.Encoding.UTF8, "application/json"));
                        }
                        else
                        {
                            // A screen opens when it answers 200 with the layout of a signed-in
                            // user (Sign Out) and no ASP.NET error page.
                            await Open(client, step, "id=\"logOff\"", failures);
                        }
                    }
                }
            }
            finally
            {
                // Other tests read the seeded organization as one that has not run its wizard.
                Query(database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1", wizard[0], wizard[1]);
            }

            // The forgot-password screens come before log-on, once the log-on page took a name.
            using (var client = this.site.NewClient())
            {
                await client.PostAsync("/LogOn/LogOnUserNameOrEmail", Form("UserName=admin@spark.local"));
                // This client is not signed in, so the mark is a heading rather than the logOff
                // link.
                await Open(client, "/Password/ForgotPassword", "<h1>", failures);
                await Open(client, "/Password/ResetPassword?userNameEmail=x", "<h1>", failures);
            }

            // Asserted last, so the failure message shows every address that failed.
            Assert.Empty(failures);
        }

        private static async Task Open(HttpClient client, string address, string mark, List<string> failures)
        {
            var response = await client.GetAsync(address);
            var html = await response.Content.ReadAsStringAsync();
            // A screen fails if the answer is not 200, lacks the mark, or carries an
            // exceptionMessage.
            if (response.StatusCode != HttpStatusCode.OK || !html.Contains(mark) || html.Contains("exceptionMessage"))
            {
                // The Location header is empty unless the answer is a redirect. When set, it shows
                // where a screen sent the user instead.
                failures.Add(address + " -> " + (int)response.StatusCode + " " + response.Headers.Location);
            }
        }

        /// <summary>
        /// Reads the first two columns of the first row as longs, so a one-column query needs a
        /// filler column. It gives null when no row comes back, as for INSERT, UPDATE and DELETE,
        /// which are run through it too.
        /// </summary>
        internal static long[] Query(string database, string sql, params long[] values)
        {
            var row = Row(database, sql, values.Cast<object>().ToArray());
            return row == null ? null : new[] { Convert.ToInt64(row[0]), Convert.ToInt64(row[1]) };
        }

        internal static object[] Row(string database, string sql, params object[] values)
        {
            using (var db = new SQLiteConnection(database).OpenAndReturn())
            using (var command = new SQLiteCommand(sql, db))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    // Values bind by position: the first to @p0, the next to @p1, and so on.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                using (var row = command.ExecuteReader())
                {
                    // Only the first row is read. Its columns come back as objects, DBNull
                    // included, or null when there is no row.
                    return row.Read() ? Enumerable.Range(0, row.FieldCount).Select(row.GetValue).ToArray() : null;
                }
            }
        }

        internal static FormUrlEncodedContent Form(string query)
        {
            // Each pair is split at '=', and only the text before a second '=' is kept as the
            // value. A pair without '=' throws. Values are taken raw and encoded here, so
            // "CommentText=Wiped down" posts the space as '+'.
            return new FormUrlEncodedContent(query.Split('&').Select(pair => pair.Split('=')).Select(pair => new KeyValuePair<string, string>(pair[0], pair[1])));
        }
    }

    /// <summary>
    /// The tests that share one running web app.
    /// </summary>
    [CollectionDefinition(Name)]
    public class WebSiteCollection : ICollectionFixture<WebSiteFixture>
    {
        /// <summary>
        /// Every class marked with this name shares one WebSiteFixture, and xUnit runs their tests
        /// one at a time. So the wizard changes one test makes and undoes do not overlap another's.
        /// </summary>
        public const string Name = "web app";
    }
}
