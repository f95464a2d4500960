/*
 * Exercises the result editing and CAPA comment screens with hand-built form posts, reading and
 * changing the SQLite database directly through Sql or PageForms.Row. Both tests create a test
 * point through its page, insert a plan and its point mapping straight into the database, add a
 * result at plant 1 through the add form, and check the stored rows. The first test saves the
 * organisation's wizard state and puts it back in a finally block itself; the second runs inside
 * PageForms.WithWizardDone. Names carry DateTime ticks so repeated runs against the shared
 * database do not collide.
 */
namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Results added, found and edited through the Masters/EditResult forms, with the fields their
    /// pages post, and CAPA comments edited from their page.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class EditResultJobTests
    {
        /// <summary>
        /// Shared fixture of the collection; its Database value is used as the SQLite connection
        /// string by Sql.
        /// </summary>
        private readonly WebSiteFixture site;

        public EditResultJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task ResultIsAddedFoundAndEditedWithItsPassFail()
        {
            var database = this.site.Database;
            // Both columns come back as one comma-joined string and are split, so wizard[0] is the
            // step and wizard[1] the completion flag restored in the finally block.
            var wizard = Sql(database, "SELECT CurrentStep || ',' || ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1").Split(',');
            var point = "Tap " + DateTime.UtcNow.Ticks;
            try
            {
                using (var client = this.site.NewClient())
                {
                    // The step is set to 9 between two log-ons of the same account; the saved step
                    // is put back afterwards whatever happens.
                    await client.PostAsync("/LogOn/LogOn", Form("UserName", "admin@spark.local", "Password", "Spark@123"));
                    await client.PostAsync("/Masters/SamplePlan/UpdateCurrentStep", Form("currentStep", "9"));
                    await client.PostAsync("/LogOn/LogOn", Form("UserName", "admin@spark.local", "Password", "Spark@123"));
                    // The point gets its own thresholds for test type 1 (pass 50, fail 200) with
                    // the override flag set; each list entry is posted as indexed Key and Value
                    // fields.
                    await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", Form("TestPointName", point, "Status", "1", "IsCurrent", "true", "TestPointVersion", "1", "SelectedTestTypes", "1", "SelectedLocationIds", "1",
                        "SelectedTestTypePassValues[0].Key", "1", "SelectedTestTypePassValues[0].Value", "50", "SelectedTestTypeFailValues[0].Key", "1", "SelectedTestTypeFailValues[0].Value", "200", "IsThresholdOverridden[0].Key", "1", "IsThresholdOverridden[0].Value", "true"));
                    // Sql gives the first column of the first row as a string, or an empty string
                    // when nothing matches.
                    var pointId = Sql(database, "SELECT TestPointId FROM TestPointMaster WHERE TestPointName = @p0", point);
                    // The name of the current version of test method 1, posted later with the
                    // result because the add form sends both id and name.
                    var type = Sql(database, "SELECT TestMethodName FROM OrganizationTestMethodVersions WHERE TestMethodId = 1 AND IsCurrent = 1");

                    // A plan holding the point, made in the database (the plan screens have their own test).
                    var planId = Sql(database, "SELECT MAX(TestPlanId) + 1 FROM TestPlanMaster");
                    Sql(database, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, @p0, 1, 1, @p1, 1, 1, 0, 0, 0, 0, '2024-01-01', 2, 0, 0)", planId, "Plan " + point);
                    // The point is mapped into the plan at location 1, first in order and not
                    // random, matching the location it was saved with.
                    Sql(database, "INSERT INTO TestPlanTestPointMapping (OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, CreatedBy, LocationId) VALUES (1, @p0, 1, @p1, 1, 1, 0, 2, 1)", planId, pointId);

                    // The dashboard sets the plants the result screens search in.
                    await client.PostAsync("/Dashboard/GetDashboardData", Form("TimePeriod", "3", "isGlobalFilterChanged", "false", "applyGlobalFilter", "false", "isFromDashboard", "true"));

                    var addPage = await client.GetStringAsync("/Masters/EditResult/AddResult");
                    // The add page must render inputs with these names, the ones the Add post
                    // below relies on.
                    foreach (var field in new[] { "TestPlanName", "TestPointName", "TestMethodName", "Result", "ResultDate", "ReasonToAdd" })
                    {
                        Assert.Contains("name=\"" + field + "\"", addPage);
                    }

                    // Result 3 with value 420 is posted with the plan, point and method both as
                    // ids and as names.
                    var added = await Answer(client.PostAsync("/Masters/EditResult/Add", Form("TestPlanId", planId, "TestPlanName", "Plan " + point, "TestPointId", pointId, "TestPointName", point, "TestMethodId", "1", "TestMethodName", type, "ResultValue", "420", "Result", "3", "ResultDate", "2024-05-02 09:15", "ReasonToAdd", "Paper record", "TimeZoneDisplayName", "UTC", "IsAdhoc", "false")));
                    // A successful add answers with JSON whose error field is an empty string.
                    Assert.Contains("\"error\":\"\"", added);
                    // The lookup filters on name, method and Result 3 so it finds just the row
                    // this post added.
                    var resultId = Sql(database, "SELECT ResultId FROM TestPointResult WHERE TestPointName = @p0 AND TestMethodName = @p1 AND Result = 3", point, type);

                    // A point with its own limits keeps them on its results.
                    Assert.Equal("50|200", Sql(database, "SELECT ATPPassThreshold || '|' || ATPFailThreshold FROM TestPointResult WHERE ResultId = @p0", resultId));

                    // The search's test type list starts with the entry that stands for every type.
                    var searchPage = await client.GetStringAsync("/Masters/EditResult/Index");
                    // The pattern captures the text of the first option of the TestMethodName
                    // select; without a match Value is an empty string.
                    var anyType = Regex.Match(searchPage, "name=\"TestMethodName\"><option>([^<]*)<").Groups[1].Value;
                    // The date window runs one day either side of the result's date, so the result
                    // falls inside it.
                    var found = await Answer(client.PostAsync("/Masters/EditResult/Search", Form("page", "1", "pageSize", "100", "TestPlanId", planId, "TestMethodName", anyType, "StartDate", "2024-05-01", "EndDate", "2024-05-03")));
                    Assert.Contains("\"TestPointName\":\"" + point + "\"", found);

                    // The edit page takes the result's current values from its query string and
                    // echoes them back as hidden fields, checked next.
                    var editPage = await client.GetStringAsync("/Masters/EditResult/List?ResultId=" + resultId + "&MeasurementId=1&Result=3&ResultValue=420&TesterId=2&TesterName=Spark%20Administrator");
                    Assert.Contains("name=\"OldResult\" value=\"3\"", editPage);
                    Assert.Contains("name=\"AssignedUserId\" value=\"2\"", editPage);
                    // The edit moves the result from grade 3 with value 420 to grade 1 with value
                    // 90, adds a comment and keeps user 2 as tester.
                    var edited = await Answer(client.PostAsync("/Masters/EditResult/Edit", Form("ResultId", resultId, "MeasurementId", "1", "IsAdhoc", "false", "OldResult", "3", "OldResultValue", "420", "NewResult", "1", "NewResultValue", "90", "NewCapaComments", "Re-cleaned", "AssignedUserId", "2", "AssignedUserName", "Spark Administrator", "ReasonForChange", "Misread")));
                    Assert.Contains("\"error\":\"\"", edited);
                    // ResultValue is stored as a real, so the concatenation prints 90.0;
                    // ResultTakenBy now holds the assigned user 2.
                    Assert.Equal("1|90.0|Re-cleaned|2", Sql(database, "SELECT Result || '|' || ResultValue || '|' || CapaComments || '|' || ResultTakenBy FROM TestPointResult WHERE ResultId = @p0", resultId));
                    // Each edit also writes an audit row holding the old and new grade and the
                    // reason.
                    Assert.Equal("3|1|Misread", Sql(database, "SELECT OldResult || '|' || NewResult || '|' || ReasonForChange FROM EditMeasurement WHERE ResultId = @p0", resultId));
                }
            }
            finally
            {
                // Runs even if an assertion failed, so later tests see the wizard state this test
                // found.
                Sql(database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1", wizard[0], wizard[1]);
            }
        }

        [Fact]
        public Task CapaCommentsEditedFromTheirPageKeepTheirPlants()
        {
            // The method group is handed to WithWizardDone, which awaits it as the test body.
            return PageForms.WithWizardDone(this.site, this.EditCapaComments);
        }

        private async Task EditCapaComments()
        {
            var text = "Wiped " + DateTime.UtcNow.Ticks;
            // Yields the comment's plant ids, sorted and comma-joined, for the comment whose text
            // is @p0; entity type 4 marks comment mappings.
            const string Plants = "SELECT group_concat(LocationId) FROM (SELECT LocationId FROM EntityLocationMapping WHERE EntityType = 4 AND EntityID = (SELECT CommentId FROM CapaComments WHERE CommentText = @p0) ORDER BY LocationId)";
            using (var client = await PageForms.LogOn(this.site))
            {
                // LocationId 0 asks for a new location, named with the unique text so it can be
                // found by name next.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/Location/AddNewLocationDetails"), "AddLocationChildren", "LocationId=0", "LocationName=" + text);
                var plant = PageForms.Row(this.site, "SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", text)[0];

                // The log-on lands on the dashboard, whose filter the comment screens read.
                await client.GetStringAsync("/Dashboard/Index");
                // The first comment gets plant 1 only; the second repeats AssignedPlantIds to post
                // a list of plant 1 and the new plant.
                await client.PostAsync("/Masters/CapaComments/AddComment", Form("CommentText", text, "AssignedPlantIds", "1"));
                await client.PostAsync("/Masters/CapaComments/AddComment", Form("CommentText", text + " twice", "AssignedPlantIds", "1", "AssignedPlantIds", plant));

                // Each comment's edit page comes with its plants chosen, so a save of the text alone keeps them.
                foreach (var comment in new[] { text, text + " twice" })
                {
                    // The plant list is read before saving so the edit can be shown to leave it
                    // unchanged.
                    var id = PageForms.Row(this.site, "SELECT CommentId FROM CapaComments WHERE CommentText = @p0", comment)[0];
                    var plants = PageForms.Row(this.site, Plants, comment)[0];
                    // Only the new text is posted on top of the edit page's own form, so the
                    // plants come from what the page preselected.
                    var edited = await PageForms.Post(client, await client.GetStringAsync("/Masters/CapaComments/EditCapaComment?commentId=" + id), "UpdateCapaComment", "CommentText=" + comment + " dried");
                    Assert.Contains("\"success\":\"\"", edited);
                    Assert.Equal(plants, PageForms.Row(this.site, Plants, comment + " dried")[0]);
                }

                // Sorted by id, the second comment's list reads plant 1 and then the new plant.
                Assert.Equal("1," + plant, PageForms.Row(this.site, Plants, text + " twice dried")[0]);
                var first = PageForms.Row(this.site, "SELECT CommentId FROM CapaComments WHERE CommentText = @p0", text + " dried")[0];
                // This post sends plants and no new text, replacing the first comment's plants
                // with the new plant only while its text stays the same.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/CapaComments/EditCapaComment?commentId=" + first), "UpdateCapaComment", "AssignedPlantIds=" + plant);
                Assert.Equal(plant, PageForms.Row(this.site, Plants, text + " dried")[0]);

                // A result at plant 1, its point in a plan made in the database.
                await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", Form("TestPointName", text, "Status", "1", "IsCurrent", "true", "TestPointVersion", "1", "SelectedTestTypes", "1", "SelectedLocationIds", "1"));
                // One query returns three columns: the point's id, the next free plan id and the
                // current name of test method 1, used as point[0], point[1] and point[2].
                var point = PageForms.Row(this.site, "SELECT TestPointId, (SELECT MAX(TestPlanId) + 1 FROM TestPlanMaster), (SELECT TestMethodName FROM OrganizationTestMethodVersions WHERE TestMethodId = 1 AND IsCurrent = 1) FROM TestPointMaster WHERE TestPointName = @p0", text);
                // Both inserts run as one batch; the closing SELECT changes() reports the one row
                // of the last insert, so the batch has a result row to return.
                PageForms.Row(this.site, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, @p0, 1, 1, @p1, 1, 1, 0, 0, 0, 0, '2024-01-01', 2, 0, 0); "
                    + "INSERT INTO TestPlanTestPointMapping (OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, CreatedBy, LocationId) VALUES (1, @p0, 1, @p2, 1, 1, 0, 2, 1); SELECT changes()", point[1], text, point[0]);
                // The result's date sits in the middle of the three-day window the new user
                // searches later.
                Assert.Contains("\"error\":\"\"", await Answer(client.PostAsync("/Masters/EditResult/Add", Form("TestPlanId", point[1], "TestPlanName", text, "TestPointId", point[0], "TestPointName", text, "TestMethodId", "1", "TestMethodName", point[2], "ResultValue", "420", "Result", "3", "ResultDate", "2023-02-14 09:15", "ReasonToAdd", "Paper record", "TimeZoneDisplayName", "UTC", "IsAdhoc", "false"))));

                // A new user of both plants, whose log-on has not landed on the dashboard, lists the comments, takes a plant away from one, is offered as a tester and finds the result with the search form as the page fills it.
                var email = "capa." + DateTime.UtcNow.Ticks + "@spark.org";
                // The new user is given both plants, with plant 1 as primary, so both comments and
                // the result fall in their reach.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/User/Add"), "Add", "FirstName=Ca", "LastName=Pa", "Email=" + email, "RoleLevel=4", "IsLoginRequired=true", "PlantIds=1", "PlantIds=" + plant, "PrimaryLocation=1", "Password=Capa@2024");
                using (var user = this.site.NewClient())
                {
                    await UserJobTests.Post(user, "/LogOn/LogOnUserNameOrEmail", "UserName", email);
                    await UserJobTests.Post(user, "/LogOn/LogOn", "UserName", email, "Password", "Capa@2024");
                    // The list holds the second comment because the user has every plant it is
                    // mapped to.
                    Assert.Contains(text + " twice dried", await PageForms.Post(user, await user.GetStringAsync("/Masters/CapaComments/Index"), "GetCapaCommentsList"));
                    var twice = PageForms.Row(this.site, "SELECT CommentId FROM CapaComments WHERE CommentText = @p0", text + " twice dried")[0];
                    // The user sets the second comment to plant 1 alone, which the next line
                    // confirms in the database.
                    await PageForms.Post(user, await user.GetStringAsync("/Masters/CapaComments/EditCapaComment?commentId=" + twice), "UpdateCapaComment", "AssignedPlantIds=1");
                    Assert.Equal("1", PageForms.Row(this.site, Plants, text + " twice dried")[0]);
                    // The tester list shows the new user by first and last name joined with a
                    // space.
                    Assert.Contains("\"Value\":\"Ca Pa\"", await user.GetStringAsync("/Masters/EditResult/GetTesters"));
                    var search = await user.GetStringAsync("/Masters/EditResult/Index");
                    var anyType = Regex.Match(search, "name=\"TestMethodName\"><option>([^<]*)<").Groups[1].Value;
                    // The search is posted on top of the page's own form, changing only the type
                    // and the dates, one day either side of the result.
                    Assert.Contains("\"TestPointName\":\"" + text + "\"", await PageForms.Post(user, search, "Search", "TestMethodName=" + anyType, "StartDate=2023-02-13", "EndDate=2023-02-15"));
                }
            }
        }

        /// <summary>
        /// Awaits the response and returns its body without checking the status code.
        /// </summary>
        private static async Task<string> Answer(Task<HttpResponseMessage> response)
        {
            return await (await response).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// pairs alternates name and value; an odd count throws on pairs[i + 1]. Repeated names
        /// stay separate fields, which the multi-plant comment post depends on.
        /// </summary>
        private static FormUrlEncodedContent Form(params string[] pairs)
        {
            var fields = new List<KeyValuePair<string, string>>();
            for (var i = 0; i < pairs.Length; i += 2)
            {
                fields.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            }

            return new FormUrlEncodedContent(fields);
        }

        private static string Sql(string database, string sql, params string[] values)
        {
            using (var db = new SQLiteConnection(database).OpenAndReturn())
            using (var command = new SQLiteCommand(sql, db))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                return Convert.ToString(command.ExecuteScalar());
            }
        }
    }
}
