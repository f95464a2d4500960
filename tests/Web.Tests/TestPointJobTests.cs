namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Test points, and the sample plans made of them, through their pages' forms.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class TestPointJobTests
    {
        private const string Row = "&Status=1&IsCurrent=true&TestPointVersion=1&TestPointGroupId=0&SelectedTestTypes=1&SelectedLocationIds=1"
            + "&SelectedTestTypePassValues[0].Key=1&SelectedTestTypePassValues[0].Value=100&SelectedTestTypeFailValues[0].Key=1&SelectedTestTypeFailValues[0].Value=250"
            + "&IsThresholdOverridden[0].Key=1&IsThresholdOverridden[0].Value=true";

        private readonly WebSiteFixture site;

        public TestPointJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task TestPointIsSavedAsVersionOneOpenedAndEditedWithItsDescription()
        {
            return this.WithWizardDone(async client =>
            {
                // A nameless test point is refused and not saved; a named one is version 1.
                var refused = await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=&Description=Nameless" + Row);
                Assert.Contains("TestPointName is null or empty", refused);
                Assert.Empty(this.Rows("SELECT TestPointId FROM TestPointMaster WHERE Description = 'Nameless'"));
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Tap&Description=Cold tap" + Row);
                var saved = this.Rows("SELECT TestPointId, TestPointVersion, TestPointGroupId FROM TestPointMaster WHERE TestPointName = 'Tap'").Single();
                Assert.Equal("1", saved[1]);

                // The edit page opens without the list first, filled with the test point.
                var edit = await client.GetStringAsync("/Masters/TestPoint/EditTestPoint?isAssociatedToTestPlan=false&testPointVersion=1&testPointId=" + saved[0]);
                Assert.Contains("value=\"Tap\"", edit);
                Assert.Contains("name=\"SelectedTestTypePassValues[0].Value\" value=\"100\"", edit);

                // Its form renames the test point and keeps its description.
                await Post(client, "/Masters/TestPoint/EditTestPointDetailsExceptLocations", "isToApplyChangesToAll=false&isLocationToBeUpdated=false&TestPointId=" + saved[0]
                    + "&TestPointName=Tap B&Description=Cold tap" + Row.Replace("TestPointGroupId=0", "TestPointGroupId=" + saved[2]));
                Assert.Equal(new[] { "Tap B", "Cold tap" }, this.Rows("SELECT TestPointName, Description FROM TestPointMaster WHERE TestPointId = " + saved[0]).Single());
                Assert.Contains("Cold tap", await client.GetStringAsync("/Masters/TestPoint/ViewTestPoint?testPointVersion=1&testPointId=" + saved[0]));
            });
        }

        [Fact]
        public Task SamplePlanIsMadeWithItsTestPointsInOrderUserAndDailyScheduleThenOpened()
        {
            return this.WithWizardDone(async client =>
            {
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Hob&Description=Plan" + Row);
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Oven&Description=Plan" + Row);
                var points = this.Rows("SELECT TestPointId FROM TestPointMaster WHERE TestPointName IN ('Oven', 'Hob') ORDER BY TestPointName DESC").Select(row => row[0]).ToArray();
                var end = DateTime.Today.AddDays(3);

                // The pages in their order: test points picked and placed, users, schedule, finish.
                Assert.Contains("name=\"selectedIds\" value=\"" + points[0] + "\"", await client.GetStringAsync("/Masters/SamplePlan/Create"));
                await Post(client, "/Masters/SamplePlan/UpdateSelectedTestpointSession", "selectedIds=" + points[0] + "&selectedIds=" + points[1]);
                Assert.Contains("CreateSamplePlan_Success", await Post(client, "/Masters/SamplePlan/SaveSamplePlanDataInMemory",
                    "TestPlanName=Kitchen&TestPlanDescription=Hot spots&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1&testPointsInPlan[0]=" + points[0] + "&testPointsInPlan[1]=" + points[1]));
                Assert.Contains("name=\"selectedUserId\" value=\"2\"", await client.GetStringAsync("/Masters/SamplePlan/AssignUser"));
                await Post(client, "/Masters/SamplePlan/SaveAssignedUsersInSession", "selectedUserId=2");
                var schedule = await client.GetStringAsync("/Masters/SamplePlan/Schedule");
                Assert.Contains("name=\"AssignedUserIDsList\" value=\"2\"", schedule);
                await Post(client, "/Masters/SamplePlan/SaveScheduleRandomizationData", "ScheduleName=Kitchen&ScheduleIsEnabled=true&SchedulePatternType=1&ScheduleStartDateTime=" + DateTime.Today.ToString("yyyy-MM-dd") + " 23:00"
                    + "&ScheduleRecurrenceRangeType=3&ScheduleEndDateTime=" + end.ToString("yyyy-MM-dd") + "&IsRandomizationApplicable=false&IsNoRepeat=false&TotalRandomPoints=0&IsScheduleApplicable=true&SaveOnScheduleBtn=true");
                Assert.Contains("CreateSamplePlan_Success", await Post(client, "/Masters/SamplePlan/SaveSamplePlanModelDetails", "AssignedUserIDsList=2&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1"));

                var plan = this.Rows("SELECT TestPlanId, TestPlanVersion FROM TestPlanMaster WHERE TestPlanName = 'Kitchen'").Single();
                Assert.Equal("1", plan[1]);
                Assert.Equal(points, this.Rows("SELECT TestPointId FROM TestPlanTestPointMapping WHERE TestPlanId = " + plan[0] + " ORDER BY [Order]").Select(row => row[0]).ToArray());
                Assert.Equal("2", this.Rows("SELECT UserId FROM TestPlanUserMapping WHERE TestPlanId = " + plan[0]).Single()[0]);
                Assert.Equal(new[] { end.ToString("yyyy-MM-dd"), "1", "1" }, this.Rows("SELECT date(EndDate), DailyInterval, OccuranceCount FROM ScheduleDefinitionMaster WHERE ScheduleSourceId = " + plan[0]).Single());

                // The saved plan opens for editing with its name and test points.
                Assert.Contains("success", await Post(client, "/Masters/SamplePlan/PopulateDetailsOfSamplePlan", "samplePlanId=" + plan[0]));
                var edit = await client.GetStringAsync("/Masters/SamplePlan/Edit");
                Assert.Contains("value=\"Kitchen\"", edit);
                Assert.Contains("<option value=\"" + points[1] + "\" selected=\"selected\">Hob</option>", edit);
            });
        }

        private static async Task<string> Post(HttpClient client, string address, string form)
        {
            return await (await client.PostAsync(address, Form(form))).Content.ReadAsStringAsync();
        }

        private static FormUrlEncodedContent Form(string query)
        {
            return new FormUrlEncodedContent(query.Split('&').Select(pair => pair.Split('=')).Select(pair => new KeyValuePair<string, string>(pair[0], pair[1])));
        }

        /// <summary>
        /// Runs the job as the administrator once the set-up wizard is done (its last step, then a
        /// new log-on), and puts the wizard's state back after.
        /// </summary>
        private async Task WithWizardDone(Func<HttpClient, Task> job)
        {
            var wizard = this.Rows("SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1").Single();
            using (var client = this.site.NewClient())
            {
                try
                {
                    await client.PostAsync("/LogOn/LogOn", Form("UserName=admin@spark.local&Password=Spark@123"));
                    await client.PostAsync("/Masters/SamplePlan/UpdateCurrentStep", Form("currentStep=9"));
                    await client.PostAsync("/LogOn/LogOn", Form("UserName=admin@spark.local&Password=Spark@123"));
                    await job(client);
                }
                finally
                {
                    // Other tests read the seeded organization as one that has not run its wizard.
                    this.Rows("UPDATE OrganizationMaster SET CurrentStep = " + wizard[0] + ", ConfigurationComplete = " + wizard[1] + " WHERE OrganizationId = 1");
                }
            }
        }

        private List<string[]> Rows(string sql)
        {
            var rows = new List<string[]>();
            using (var db = new SQLiteConnection("Data Source=" + Path.Combine(this.site.Root, "012_TorradorHealthcareSparkBusiness/src/App_Data/spark.db")).OpenAndReturn())
            using (var reader = new SQLiteCommand(sql, db).ExecuteReader())
            {
                while (reader.Read())
                {
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetValue(i).ToString()).ToArray());
                }
            }

            return rows;
        }
    }
}
