/*
 * Drives the dashboard, report, schedule and archival pages over a fixed set of luminometer
 * results. Tests post forms over HTTP and check both the JSON answers and the database.
 * WithResults builds the data: a zone under plant 1, two test points, a sample plan made through
 * its page steps, and six results sent to TestResultService after signing in as the sync manager.
 * The test body receives the plan, Sink point and zone ids, and a finally step removes what was
 * added. Call posts JSON straight to the services host, Post posts a form and parses the JSON
 * reply, and PdfText inflates PDF streams so report contents can be checked as text. Report tests
 * also start a mail sink that writes .eml files to a temporary folder, and kill it when the test
 * ends.
 */
namespace Web.Tests
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Web.Script.Serialization;
    using Xunit;

    /// <summary>
    /// The dashboard and the reports over results a luminometer gave (TestResultService.AddTestResult,
    /// as the sync manager calls it), through their pages' forms.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class DashboardJobTests
    {
        /// <summary>
        /// Base address of the services host. Call appends the service's .svc name and the
        /// operation to it.
        /// </summary>
        private const string Services = "http://127.0.0.1:8081/";
        /// <summary>
        /// JavaScriptSerializer returns whole JSON numbers as int, so the assertions compare
        /// against boxed ints such as 5.
        /// </summary>
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        private readonly WebSiteFixture site;

        public DashboardJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task DashboardNumbersFollowTheResultsForTheDatesAndLocationsChosen()
        {
            return this.WithResults(async (client, plan, sink, zone) =>
            {
                await client.GetAsync("/Dashboard/Index");
                // The range of 2 and 3 March 2020 holds five of the six results. The one dated
                // three days before now falls outside it.
                const string Filter = "TimePeriod=5&DateOptionSelected=11&StartDate=03-02-2020&EndDate=03-03-2020&ResultFilter=1&SelectAllSamplePlans=true&SelectdAllTestTypes=true&SelectAllUser=true&ClientTimeOffset=0&isGlobalFilterChanged=true&applyGlobalFilter=false&additionalFilter.IncludeRetest=false";
                var all = await Post(client, "/Dashboard/GetDashboardDetail", Filter + "&SelectedAllPlants=true");
                // Of the five results, Sink 50 passes, Mixer 200 is a caution, and Sink 400, Sink
                // 380 and Mixer 350 fail, giving 5, 1, 1 and 3.
                Assert.Equal(new object[] { 5, 1, 1, 3 }, new[] { all["TotalPointsCount"], all["PassedPointsCount"], all["CautionPointsCount"], all["FailedPointsCount"] });
                // Sink fails 2 of 3 (66.67 percent) and Mixer fails 1 of 2 (50), and they are
                // listed in that order.
                Assert.Equal(new[] { "Dash Sink 66.67", "Dash Mixer 50" }, Rows(all["AllTopFailures"]).Select(x => x["TestPointName"] + " " + x["FailedPercentage"]));
                var grid = Rows(all["TestPlanData"]).Where(x => (int)x["TestPlanId"] == plan).Select(x => x["LocationId"] + ":" + x["TotalTests"] + "/" + x["FailCount"]);
                // Plant 1 holds Sink's three results with two failures, and the zone holds Mixer's
                // two results with one failure.
                Assert.Equal(new[] { "1:3/2", zone + ":2/1" }, grid);

                var drillDown = await Post(client, "/Dashboard/GetSamplePlanResultDetails", "samplePlanId=" + plan + "&locationId=" + zone + "&ResultFilter=1&ClientTimeOffset=0");
                // At the zone, Mixer's 350 from 3 March is listed before its 200 from 2 March.
                Assert.Equal(new[] { "350", "200" }, Rows(drillDown["SamplePlanInfo"]).Select(x => x["LastResultValue"]));

                // A CAPA comment of the plant is offered on the zone's row (its hierarchy names the plant as "Main Plant ") and added to its result.
                await client.PostAsync("/Masters/CapaComments/AddComment", ViewPagesTests.Form("CommentText=Dash Comment&AssignedPlantIds=1"));
                var row = Rows(drillDown["SamplePlanInfo"]).First();
                // Takes the part of UniqueId before the first underscore and drops its first
                // character to get the result id checked below.
                var resultId = ((string)row["UniqueId"]).Split('_')[0].Substring(1);
                // The data parameter repeats the row's date, time, point, test type, result and
                // value joined by ~, describing the 350 result taken at 08:04.
                var commentPage = await client.GetStringAsync("/Dashboard/AddResultComment?timeZone=UTC&fromLocation=Dashboard&samplePlanId=" + plan + "_" + row["MeasurementId"] + "&resultId=" + resultId
                    + "&location=" + row["LocationName"] + "~" + row["HierarchicalLocationName"] + "&data=03/03/2020~8:04AM~" + row["TestPointName"] + "~" + row["TestTypeName"] + "~3~350~0");
                Assert.Contains("<option>Dash Comment</option>", commentPage);
                await PageForms.Post(client, commentPage, "AddResultCommentsData", "CommentText=Dash Comment");
                // The chosen comment is stored on that result's TestPointResult row.
                Assert.Equal("Dash Comment", PageForms.Row(this.site, "SELECT CapaComments FROM TestPointResult WHERE ResultId = " + resultId)[0]);

                var testType = (string)Rows(drillDown["SamplePlanInfo"]).First()["TestTypeName"];
                var chart = await Post(client, "/Dashboard/GetTestPointChartData", "samplePlanId=" + plan + "&SamplePlanArray=" + plan + "&LocationPlantArray=1&testPointUniqueId=" + sink + "&testTypeName=" + testType + "&StartDate=03-02-2020&EndDate=03-03-2020&ResultFilter=1&ClientTimeOffset=0");
                // Values can come back as int or decimal, so each one is converted to double.
                // Sink's three results in date order are 400, 380 and 50.
                Assert.Equal(new object[] { 400d, 380d, 50d }, Rows(chart["LineChartData"]).Select(x => (object)System.Convert.ToDouble(x["ResultValue"])));

                var atZone = await Post(client, "/Dashboard/GetDashboardDetail", Filter + "&LocationPlantArray=" + zone);
                Assert.Equal(new object[] { 2, 1 }, new[] { atZone["TotalPointsCount"], atZone["FailedPointsCount"] });
                // Replacing 02-2020 turns the start date into 03-03-2020 and leaves the end date
                // unchanged, so only the three results of 3 March count.
                var secondDay = await Post(client, "/Dashboard/GetDashboardDetail", Filter.Replace("02-2020", "03-2020") + "&SelectedAllPlants=true");
                Assert.Equal(3, secondDay["TotalPointsCount"]);

                // The filter form's periods (1 day to 5 the dates given) are chosen; the last 24 hours have none of the results, the last 7 days the one of three days ago.
                var page = await client.GetStringAsync("/Dashboard/Index");
                Assert.Matches("<select name=\"TimePeriod\">(\\s*<option value=\"[1-5]\"[^>]*>[^<]+</option>){5}\\s*</select>", page);
                var totals = new List<object>();
                // Each period is posted separately through the page's GetDashboardData form, with
                // only TimePeriod filled.
                foreach (var period in new[] { "1", "2" })
                {
                    totals.Add(Json.Deserialize<Dictionary<string, object>>(await PageForms.Post(client, page, "GetDashboardData", "TimePeriod=" + period))["TotalPointsCount"]);
                }

                Assert.Equal(new object[] { 0, 1 }, totals);
            }, "DELETE FROM EntityLocationMapping WHERE EntityType = 4 AND EntityID IN (SELECT CommentId FROM CapaComments WHERE CommentText = 'Dash Comment')", "DELETE FROM CapaComments WHERE CommentText = 'Dash Comment'");
        }

        [Fact]
        public Task ReportIsRunSavedGivenAsPdfAndCsvMailedAndScheduled()
        {
            // A new folder for each run means the mails read below belong only to this test.
            var folder = Path.Combine(Path.GetTempPath(), "spark-mail-" + System.Guid.NewGuid().ToString("N"));
            var mailSink = ServicesFoundationTests.StartSink(this.site.Root, folder);
            return this.WithResults(async (client, plan, sink, zone) =>
            {
                // The report page's run, then its save form (dates and locations), then the saved report's PDF and CSV.
                const string Dates = "DateOptionSelected=11&TimePeriod=5&ResultFilter=1&ClientTimeOffset=0&StartDate=03-02-2020&EndDate=03-03-2020&additionalFilter.LocationId=1&additionalFilter.LocationId=";
                // Both plant 1 and the zone are ticked, so the run covers all five results.
                var run = await Post(client, "/Masters/Report/GetDashboardDetail", Dates + zone + "&requestedData=11");
                var firstTests = Rows(Rows(run["ResultOverview"]).First()["ResultGraph"]).Single();
                // The grading matches the dashboard: one pass, one caution and three failures.
                Assert.Equal(new object[] { 1, 1, 3 }, new[] { firstTests["PassedCount"], firstTests["CautionCount"], firstTests["FailedCount"] });

                // The top failures' second page of one row (Dash Mixer) comes with that row's first-test graph.
                var failures = await Post(client, "/Masters/Report/GetAllReportTopFailures", Dates + zone + "&OrganizationId=1&TimeZoneName=UTC&SelectAllSamplePlans=true&isPageLoadingFirstime=true&pageModel.PageSize=1&pageModel.PageNumber=2");
                // Each row's firstTestGraphResultValue, joined with commas, must equal the
                // ResultValue list of the matching graph in firsttestGraph.
                Assert.Equal(Rows(failures["Model"]).Select(x => string.Join(",", ((IEnumerable)x["firstTestGraphResultValue"]).Cast<object>())), ((IEnumerable)failures["firsttestGraph"]).Cast<object>().Select(g => string.Join(",", Rows(g).Select(p => p["ResultValue"]))));
                var saved = await Post(client, "/Masters/Report/SaveDashboardFilter", Dates + zone + "&OrganizationId=1&reportId=0&reportType=1&reportName=Dash Report&markAsFavorite=false");
                // The second-day filter moves both dates a day later and drops the plant, leaving
                // only the zone. On 3 March the zone has only Mixer's 350.
                var secondDay = await Post(client, "/Masters/Report/SaveDashboardFilter", Dates.Replace("StartDate=03-02-2020&EndDate=03-03-2020", "StartDate=03-03-2020&EndDate=03-04-2020").Replace("additionalFilter.LocationId=1&", string.Empty) + zone + "&OrganizationId=1&reportId=0&reportType=1&reportName=Dash Report Second Day&markAsFavorite=false");
                await client.PostAsync("/Masters/Report/LoadFilterToSession", ViewPagesTests.Form("reportFilterId=" + saved["ReportFilterId"]));
                await client.PostAsync("/Masters/Report/CreatePDFSession", ViewPagesTests.Form("requestedData=1&reportOperation=0&preferSessionData=true"));
                // A PDF body begins with %PDF.
                Assert.StartsWith("%PDF", await client.GetStringAsync("/Masters/Report/SendPDF"));

                // The view page's CSV form, as filled, gives the file the report's name.
                var view = await client.GetStringAsync("/Masters/Report/ViewReport");
                await PageForms.Post(client, view, "LoadCSVFilterToSession");
                var csvFile = await client.GetAsync("/Masters/Report/GetCSVFile");
                Assert.StartsWith("Dash_Report_", csvFile.Content.Headers.ContentDisposition.FileName);
                var csv = await csvFile.Content.ReadAsStringAsync();
                // The CSV has one line per result in the range, so five lines name the plan.
                Assert.Equal(5, csv.Split('\n').Count(line => line.Contains("\"Dash Plan\"")));

                // A new session makes the PDF of a report of the second day at the zone alone from the view page, and from its download page, whose script posts the forms it names as the page opens (as a browser runs it): each gives the zone's one result. It then opens the report from the saved list; the view page's print link opens the print page, its Save as PDF gives the report's five results, then its e-mail buttons mail the PDF.
                using (var opened = await PageForms.LogOn(this.site))
                {
                    var index = await opened.GetStringAsync("/Masters/Report/Index");
                    await PageForms.Post(opened, index, "LoadFilterToSession", "reportFilterId=" + secondDay["ReportFilterId"]);
                    var zoneView = await opened.GetStringAsync("/Masters/Report/ViewReport");
                    await PageForms.Post(opened, zoneView, "CreatePDFSession");
                    // In PDF text a parenthesis inside a string is escaped with a backslash, so
                    // this literal matches \(1 rows\). The second-day zone report has one result.
                    Assert.Contains("dsSparkReport \\(1 rows\\)", PdfText(System.Convert.ToBase64String(await opened.GetByteArrayAsync("/Masters/Report/SendPDF"))));
                    // The & signs in the link are written as &amp; in the HTML, so the address is
                    // decoded before it is requested.
                    var download = await opened.GetStringAsync(System.Net.WebUtility.HtmlDecode(Regex.Match(zoneView, "href=\"(/Masters/Report/ReportDownload[^\"]*)\"").Groups[1].Value));
                    // Each part the page names is posted in the page's order before the PDF is
                    // fetched again.
                    foreach (var part in Parts(download))
                    {
                        await PageForms.Post(opened, download, part);
                    }

                    Assert.Contains("dsSparkReport \\(1 rows\\)", PdfText(System.Convert.ToBase64String(await opened.GetByteArrayAsync("/Masters/Report/SendPDF"))));
                    var savedList = await PageForms.Post(opened, index, "GetSavedReportResults");
                    // The captured digits select the first saved report. The pattern cannot match
                    // the second-day report, whose name continues with a space after Dash Report.
                    await PageForms.Post(opened, index, "LoadFilterToSession", "reportFilterId=" + Regex.Match(savedList, "Dash Report_([0-9]+)").Groups[1].Value);
                    var openedView = await opened.GetStringAsync("/Masters/Report/ViewReport");
                    var print = await opened.GetStringAsync(System.Net.WebUtility.HtmlDecode(Regex.Match(openedView, "href=\"(/Masters/Report/ReportPrint[^\"]*)\"").Groups[1].Value));
                    // EmailPdf is posted after the page's own parts.
                    foreach (var part in Parts(print).Concat(new[] { "EmailPdf" }))
                    {
                        await PageForms.Post(opened, print, part);
                    }

                    // The print page's own SendPDF link gives the whole report of five rows.
                    Assert.Contains("dsSparkReport \\(5 rows\\)", PdfText(System.Convert.ToBase64String(await opened.GetByteArrayAsync(System.Net.WebUtility.HtmlDecode(Regex.Match(print, "href=\"([^\"]*/SendPDF)\"").Groups[1].Value)))));

                    var mailed = Json.Deserialize<Dictionary<string, object>>(await PageForms.Post(opened, print, "SendReportMail"));
                    Assert.Equal("Mail sent successfully", mailed["SuccessMessage"]);
                }

                // Its schedule link opens the saved report's schedule, saved for the administrator and run as a scheduler tick runs it.
                var schedule = await client.GetStringAsync(System.Net.WebUtility.HtmlDecode(Regex.Match(view, "href=\"(/Masters/ScheduleReport[^\"]*)\"").Groups[1].Value));
                // Two formats are chosen, so the scheduled mail must carry both a CSV and a PDF,
                // as checked below.
                await PageForms.Post(client, schedule, "SaveReportSchedule", "scheduleModel.ScheduleFormat=1,2", "scheduleModel.ScheduleStartDateTime=2020-03-01", "scheduleModel.RecipientsId=2");
                // The scheduler runs once here, called directly with an empty JSON body.
                await Call("ReportService", "ExecuteScheduler", new object());
                var mails = Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText).ToList();
                Assert.Contains(mails, mail => mail.Contains("Dash_Report") && mail.Contains("_Email.pdf"));
                // The subject must end with a bar and a date such as Mar 01, 2020.
                Assert.Contains(mails, mail => mail.Contains("_CleanTrace_ScheduleReport.csv") && mail.Contains("_CleanTrace_ScheduleReport.pdf") && Regex.IsMatch(mail, "Subject: .* \\| [A-Z][a-z]{2} [0-9]{2}, [0-9]{4}"));

                // The scheduled PDF lists the saved report's five results, and its first-test chart a point for each of its two days.
                var scheduledPdf = PdfText(mails.Select(mail => Regex.Match(mail, "filename=\"[^\"]*Dash Report_[0-9]+_CleanTrace_ScheduleReport\\.pdf\"\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)").Groups[1].Value).First(pdf => pdf.Length > 0));
                Assert.Contains("dsResultList \\(5 rows\\)", scheduledPdf);
                Assert.Contains("dsFirstTestPassPer \\(2 rows\\)", scheduledPdf);

                // The PDF mailed from the web lists the opened report's five results, its failures grid the two points, and its first-test chart its two days.
                var webPdf = PdfText(mails.Select(mail => Regex.Match(mail, "filename=Dash_Report_[0-9]+_Email\\.pdf\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)").Groups[1].Value).First(pdf => pdf.Length > 0));
                Assert.Contains("dsResultList \\(5 rows\\)", webPdf);
                Assert.Contains("dsAllFailureGrid \\(2 rows\\)", webPdf);
                Assert.Contains("dsFirstTestPassPer \\(2 rows\\)", webPdf);
            }, "DELETE FROM ScheduleDefinitionMaster WHERE ScheduleName LIKE 'Dash Report%'", "DELETE FROM ReportFilterMaster WHERE FilterName LIKE 'Dash Report%'").ContinueWith(job =>
            {
                mailSink.Kill();
                job.GetAwaiter().GetResult();
            });
        }

        [Fact]
        public Task ReportOfANewSessionRunsWithNoLocationTickedAndItsScheduleWithNoPlanIsMailed()
        {
            var folder = Path.Combine(Path.GetTempPath(), "spark-mail-" + System.Guid.NewGuid().ToString("N"));
            var mailSink = ServicesFoundationTests.StartSink(this.site.Root, folder);
            return this.WithResults(async (planClient, plan, sink, zone) =>
            {
                // A new session (its dashboard not run) opens the report page and runs its form as filled (no location ticked): its summary counts the zone's results too.
                using (var client = await PageForms.LogOn(this.site))
                {
                    var page = await client.GetStringAsync("/Masters/Report/Index");
                    // Only the dates are filled and no location is ticked.
                    var run = Json.Deserialize<Dictionary<string, object>>(await PageForms.Post(client, page, "GetDashboardDetail", "StartDate=03-02-2020", "EndDate=03-03-2020"));
                    // The count is five again, because Mixer's two results at the zone are
                    // included.
                    Assert.Equal(5, ((Dictionary<string, object>)run["DashboardModel"])["TotalPointsCount"]);
                    Assert.Equal(5, ((Dictionary<string, object>)run["TestSummary"])["TestedCount"]);

                    // Saved for a zone no plan covers, so no plan is chosen.
                    await planClient.GetAsync("/Masters/Location/GetLocationDetails");
                    await planClient.PostAsync("/Masters/Location/AddLocationChildren", ViewPagesTests.Form("LocationId=1&LocationName=Bare Zone&countryId=0&TimeZone=UTC"));
                    // MAX picks the newest Bare Zone, since each run adds another one.
                    var bare = this.Id("SELECT MAX(LocationId) FROM LocationMaster WHERE LocationName = 'Bare Zone'");
                    await PageForms.Post(client, page, "SaveDashboardFilter", "StartDate=03-02-2020", "EndDate=03-03-2020", "LocationPlantArray=" + bare, "reportName=No Plan Report");
                    var saved = PageForms.Row(this.site, "SELECT ReportFilterId, SamplePlans FROM ReportFilterMaster WHERE FilterName LIKE 'No Plan Report%'");
                    // Column 1 is SamplePlans, which is empty because no plan covers the bare
                    // zone.
                    Assert.Equal(string.Empty, saved[1]);
                    // The schedule is posted straight to its action, using the saved filter's id
                    // as its source.
                    await client.PostAsync("/Masters/ScheduleReport/SaveReportSchedule", ViewPagesTests.Form("reportschedule=true&scheduleModel.OrganizationId=1&scheduleModel.CreatedBy=2&scheduleModel.ScheduleType=2&scheduleModel.ScheduleSourceId=" + saved[0]
                        + "&scheduleModel.ScheduleSourceName=No Plan Report&scheduleModel.DeliveryOption=2&scheduleModel.ScheduleFormat=1&scheduleModel.SchedulePatternType=1&scheduleModel.ScheduleStartDateTime=2020-03-01&scheduleModel.ScheduleIsEnabled=true&scheduleModel.RecipientsId=2"));
                }

                await Call("ReportService", "ExecuteScheduler", new object());
                // The scheduled CSV is still mailed even though the report has no plan.
                Assert.Contains(Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText), mail => mail.Contains("No Plan Report_") && mail.Contains("_CleanTrace_ScheduleReport.csv"));
            }, "DELETE FROM ScheduleDefinitionMaster WHERE ScheduleName LIKE 'No Plan Report%'", "DELETE FROM ReportFilterMaster WHERE FilterName LIKE 'No Plan Report%'").ContinueWith(job =>
            {
                mailSink.Kill();
                job.GetAwaiter().GetResult();
            });
        }

        [Fact]
        public Task ArchivalOfAPlanChosenOnItsPageIsListedInTheHistoryOfANewSession()
        {
            return this.WithResults(async (planClient, plan, sink, zone) =>
            {
                // A new session (its dashboard not opened) saves the archival page's form as filled (due in half an hour) with the plan chosen from its list.
                using (var client = await PageForms.LogOn(this.site))
                {
                    var page = await client.GetStringAsync("/Masters/DataArchival/Index");
                    // The plan appears in the page's list under its own id.
                    Assert.Contains("<option value=\"" + plan + "\">Dash Plan</option>", page);
                    Assert.Contains("DataArchival_SuccessMsg", await PageForms.Post(client, page, "SaveArchivalData", "SamplePlan=" + plan));
                    var history = Json.Deserialize<Dictionary<string, object>>(await PageForms.Post(client, page, "GetArchivalDetails"));
                    Assert.Contains("Dash Plan", Rows(history["Data"]).Select(x => (string)x["SamplePlanName"]));
                }
            }, "DELETE FROM ArchivalMaster WHERE SamplePlan IN (SELECT TestPlanId FROM TestPlanMaster WHERE TestPlanName = 'Dash Plan')");
        }

        [Fact]
        public Task ReportPageOfAUserWithNoSavedFilterHasItsForms()
        {
            return PageForms.WithWizardDone(this.site, async () =>
            {
                // The clock ticks make the address new on every run.
                var email = "nofilter." + System.DateTime.UtcNow.Ticks + "@spark.org";
                using (var client = await PageForms.LogOn(this.site))
                {
                    await PageForms.Post(client, await client.GetStringAsync("/Masters/User/Add"), "Add", "FirstName=No", "LastName=Filter", "Email=" + email, "RoleLevel=3", "IsLoginRequired=true", "PlantIds=1", "PrimaryLocation=1", "Password=Filter@2024");
                }

                // A separate client is used so the new user signs in outside the administrator's
                // session.
                using (var user = this.site.NewClient())
                {
                    await UserJobTests.Post(user, "/LogOn/LogOnUserNameOrEmail", "UserName", email);
                    await UserJobTests.Post(user, "/LogOn/LogOn", "UserName", email, "Password", "Filter@2024");
                    // The page must still carry the report form even though this user has no saved
                    // filter.
                    Assert.Contains("action=\"/Masters/Report/GetDashboardDetail\"", await user.GetStringAsync("/Masters/Report/Index"));
                }
            });
        }

        // Gives the results (below) and runs the job as the administrator with the set-up wizard done; then removes them.
        private Task WithResults(System.Func<HttpClient, int, int, int, Task> job, params string[] cleanUp)
        {
            // Everything runs inside WithWizardDone. The finally step removes the plan's results,
            // mappings and the plan itself even when the job fails.
            return PageForms.WithWizardDone(this.site, async () =>
            {
                try
                {
                    using (var client = await PageForms.LogOn(this.site))
                    {
                        // The dashboard the log-on leads to, run as its form comes: it keeps the user's filter (its plants) the report page starts from.
                        await PageForms.Post(client, await client.GetStringAsync("/Dashboard/Index"), "GetDashboardDetail");

                        // Two test points (the plant, and a zone below it) in one sample plan.
                        const string Zone = "SELECT COALESCE(MAX(LocationId), 0) FROM LocationMaster WHERE LocationName = 'Dash Zone'";
                        // COALESCE gives 0 when no Dash Zone exists, so the zone is created once
                        // and reused by later tests.
                        if (this.Id(Zone) == 0)
                        {
                            await client.GetAsync("/Masters/Location/GetLocationDetails");
                            await client.PostAsync("/Masters/Location/AddLocationChildren", ViewPagesTests.Form("LocationId=1&LocationName=Dash Zone&countryId=0&TimeZone=UTC"));
                        }

                        var zone = this.Id(Zone);
                        // Sink sits at plant 1 and Mixer at the zone. Each run adds both points
                        // again, so the MAX queries below pick the newest.
                        foreach (var point in new[] { "Dash Sink&SelectedLocationIds=1", "Dash Mixer&SelectedLocationIds=" + zone })
                        {
                            await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", ViewPagesTests.Form("TestPointName=" + point + "&Status=1&IsCurrent=true&TestPointVersion=1&SelectedTestTypes=1"));
                        }

                        var sink = this.Id("SELECT MAX(TestPointId) FROM TestPointMaster WHERE TestPointName = 'Dash Sink'");
                        var mixer = this.Id("SELECT MAX(TestPointId) FROM TestPointMaster WHERE TestPointName = 'Dash Mixer'");

                        // The plan, made through the sample plan pages with both points and the administrator.
                        await client.GetAsync("/Masters/SamplePlan/Create");
                        // The final save's form names no test points, so the chosen points can
                        // only reach it through these earlier calls, which are made in the pages'
                        // order.
                        await client.PostAsync("/Masters/SamplePlan/UpdateSelectedTestpointSession", ViewPagesTests.Form("selectedIds=" + sink + "&selectedIds=" + mixer));
                        await client.PostAsync("/Masters/SamplePlan/SaveSamplePlanDataInMemory", ViewPagesTests.Form("TestPlanName=Dash Plan&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1&testPointsInPlan[0]=" + sink + "&testPointsInPlan[1]=" + mixer));
                        await client.GetAsync("/Masters/SamplePlan/AssignUser");
                        await client.PostAsync("/Masters/SamplePlan/SaveAssignedUsersInSession", ViewPagesTests.Form("selectedUserId=2"));
                        await client.GetAsync("/Masters/SamplePlan/Schedule");
                        await client.PostAsync("/Masters/SamplePlan/SaveSamplePlanModelDetails", ViewPagesTests.Form("AssignedUserIDsList=2&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1"));
                        var plan = this.Id("SELECT MAX(TestPlanId) FROM TestPlanMaster WHERE TestPlanName = 'Dash Plan'");

                        // Sink fails twice and passes once, Mixer is a caution and a fail, on two days; Sink fails once more three days ago (day 0).
                        var workflow = await this.SignInAsSyncManager();
                        // The plan's DBId is sent as each result's DatabaseId.
                        var databaseId = PageForms.Row(this.site, "SELECT DBId FROM TestPlanMaster WHERE TestPlanId = " + plan)[0];
                        // Each row is point, location, result, value and day. Day 1 is 2 March,
                        // day 2 is 3 March, and day 0 is three days before now.
                        var results = new[] { new[] { sink, 1, 3, 400, 1 }, new[] { sink, 1, 3, 380, 2 }, new[] { mixer, zone, 2, 200, 1 }, new[] { sink, 1, 1, 50, 2 }, new[] { mixer, zone, 3, 350, 2 }, new[] { sink, 1, 3, 420, 0 } };
                        for (var i = 0; i < results.Length; i++)
                        {
                            var r = results[i];
                            // The minute comes from the index, which keeps the results in order
                            // within a day. For example, i = 4 gives 2020-03-03T08:04.
                            var date = r[4] == 0 ? System.DateTime.UtcNow.AddDays(-3).ToString("yyyy-MM-dd'T'HH:mm:ss.000'Z'") : "2020-03-0" + (r[4] + 1) + "T08:0" + i + ":00.000Z";
                            var measurement = new Dictionary<string, object>
                            {
                                { "TestPlanId", plan }, { "TestPlanName", "Dash Plan" }, { "DatabaseId", databaseId }, { "SerialNo", "TKK532" }, { "PlanLocationId", 1 }, { "TestPointId", r[0] },
                                { "TestPointName", r[0] == sink ? "Dash Sink" : "Dash Mixer" }, { "TestPointLocationId", r[1] }, { "TestPointLocationName", "x" },
                                { "TestId", 1 }, { "Result", r[2] }, { "ResultValue", r[3] }, { "ResultDate", date }, { "CapturedLMResultDate", date }, { "OpenedDate", date },
                                { "ResultTakenBy", 2 }, { "OpenedBy", 2 }, { "TimeZoneName", "UTC" }
                            };
                            // The workflow id from the sync manager sign-in goes as the message
                            // source.
                            await Call("TestResultService", "AddTestResult", new { messageDetails = new { Source = workflow }, language = "en-US", testResultData = measurement, commentText = "", customParameterData = new object[0] });
                        }

                        // The body receives the plan, Sink point and zone ids.
                        await job(client, plan, sink, zone);
                    }
                }
                finally
                {
                    // The given cleanup statements run first. Then point results go before plan
                    // results, and the mappings go before the plan they refer to.
                    foreach (var sql in cleanUp.Concat(new[] { "DELETE FROM TestPointResult WHERE ResultId IN (SELECT ResultId FROM TestPlanResult WHERE TestPlanName = 'Dash Plan')", "DELETE FROM TestPlanResult WHERE TestPlanName = 'Dash Plan'",
                        "DELETE FROM TestPlanTestPointMapping WHERE TestPlanId IN (SELECT TestPlanId FROM TestPlanMaster WHERE TestPlanName = 'Dash Plan')", "DELETE FROM TestPlanUserMapping WHERE TestPlanId IN (SELECT TestPlanId FROM TestPlanMaster WHERE TestPlanName = 'Dash Plan')",
                        "DELETE FROM TestPlanMaster WHERE TestPlanName = 'Dash Plan'" }))
                    {
                        // SELECT changes() makes each batch end with a query, which returns the
                        // number of rows removed.
                        PageForms.Row(this.site, sql + "; SELECT changes()");
                    }
                }
            });
        }

        private int Id(string sql)
        {
            // Parses the first column of the first row as an int.
            return int.Parse(PageForms.Row(this.site, sql)[0]);
        }

        // EstablishConnection and AuthenticateUser as the sync manager (SPARK_SM) sends them; the
        // password goes encrypted, as the administrator's is stored.
        private async Task<string> SignInAsSyncManager()
        {
            // Each version field is sent as a four-digit string.
            var version = new { Major = "0001", Minor = "0000", Build = "0000", Release = "0000" };
            var platform = new { RootEvent = "FSD", ConnectionTime = "2020/03/02 8:00:00", VersionInfo = version, ProductInfo = new { SerialNo = "TKK532", ModelNo = "" } };
            var connection = await Call("EstablishConnectionService", "EstablishConnection", new { messageDetails = new { Type = "EstablishConnection", Source = "SPARK_SM" }, interfaceInfo = version, platformInfo = platform });
            // The connection's Destination is the workflow id that every later call sends as its
            // Source.
            var workflow = (string)connection["Destination"];
            // The password is sent exactly as stored, already encrypted.
            var password = PageForms.Row(this.site, "SELECT Password FROM UserMaster WHERE LoginName = 'admin@spark.local'")[0];
            await Call("UserAuthentication", "AuthenticateUser", new { messageDetails = new { Source = workflow }, userInformation = new { UserName = "admin@spark.local", Password = password, RequestType = 1 }, language = "en-US" });
            return workflow;
        }

        private static async Task<Dictionary<string, object>> Call(string service, string operation, object body)
        {
            using (var client = new HttpClient())
            {
                // The body is serialized to JSON and posted to the service's .svc address with the
                // operation name appended.
                var response = await client.PostAsync(Services + service + ".svc/" + operation, new StringContent(Json.Serialize(body), Encoding.UTF8, "application/json"));
                var text = await response.Content.ReadAsStringAsync();
                Assert.True(response.IsSuccessStatusCode, operation + ": " + text);
                // A void operation answers {}.
                object result;
                // TryGetValue leaves result null when the key is missing, so a void operation
                // returns null.
                Json.Deserialize<Dictionary<string, object>>(text).TryGetValue(operation + "Result", out result);
                return (Dictionary<string, object>)result;
            }
        }

        private static async Task<Dictionary<string, object>> Post(HttpClient client, string address, string form)
        {
            var text = await (await client.PostAsync(address, ViewPagesTests.Form(form))).Content.ReadAsStringAsync();
            return Json.Deserialize<Dictionary<string, object>>(text);
        }

        // The text of a base64 PDF: its content streams, inflated.
        private static string PdfText(string base64)
        {
            // Code page 28591 is ISO-8859-1, which maps each byte to one char and back, so binary
            // stream data survives the string round trip.
            var latin1 = Encoding.GetEncoding(28591);
            var pdf = latin1.GetString(System.Convert.FromBase64String(base64));
            // Only streams whose dictionary ends with FlateDecode right before the stream keyword
            // are read. All other streams are skipped.
            return string.Concat(Regex.Matches(pdf, "FlateDecode>>stream\r?\n(.*?)endstream", RegexOptions.Singleline).Cast<Match>().Select(stream =>
            {
                var bytes = latin1.GetBytes(stream.Groups[1].Value);
                // The first two bytes are the zlib header, which DeflateStream does not read, so
                // they are skipped.
                using (var inflated = new System.IO.Compression.DeflateStream(new MemoryStream(bytes, 2, bytes.Length - 2), System.IO.Compression.CompressionMode.Decompress))
                {
                    return new StreamReader(inflated, latin1).ReadToEnd();
                }
            }));
        }

        // The forms a print or download page's script posts as the page opens, in its order.
        private static IEnumerable<string> Parts(string page)
        {
            // Takes the words inside var parts = [...]. For ['A', 'B'] it gives A and then B, and
            // it gives nothing if the page has no such line.
            return Regex.Matches(Regex.Match(page, "var parts = \\[(.*)\\];").Groups[1].Value, "\\w+").Cast<Match>().Select(name => name.Value);
        }

        private static IEnumerable<Dictionary<string, object>> Rows(object list)
        {
            // JavaScriptSerializer gives each JSON object in a list as a Dictionary<string,
            // object>.
            return ((IEnumerable)list).Cast<Dictionary<string, object>>();
        }
    }
}
