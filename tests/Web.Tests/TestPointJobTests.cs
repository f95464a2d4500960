/*
 * Saves, edits, exports and batch-edits test points, and builds, edits and batch-edits sample
 * plans, by posting forms on a client that WithWizardDone logs on as the administrator. Most posts
 * build their body from a query string through Form, often with the Row fields after a name and
 * description. Posts that start from a page's own form go through PageForms.Post. Results are read
 * back with Rows, which returns every row of a query from the database file under the site's root.
 */
namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Test points, and the sample plans made of them, through their pages' forms.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class TestPointJobTests
    {
        /// <summary>
        /// The fields every test point form here shares, starting with '&amp;' so they follow the
        /// name and description: location 1, and test type 1 with pass 100, fail 250 and its
        /// thresholds overridden. Tests change it with string.Replace; "Value=100" matches only the
        /// pass value, since the fail value is 250.
        /// </summary>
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
                // The list links to batch edit only once test points are chosen for it; the
                // batch page itself opens empty before that.
                Assert.DoesNotContain("href=\"/Masters/TestPoint/BatchEditTestPoints\"", await client.GetStringAsync("/Masters/TestPoint/Index"));
                // "(0)" is the number of test points in the batch.
                Assert.Contains("(0)", await client.GetStringAsync("/Masters/TestPoint/BatchEditTestPoints"));

                // A nameless test point is refused and not saved; a named one is version 1.
                var refused = await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=&Description=Nameless" + Row);
                Assert.Contains("TestPointName is null or empty", refused);
                // Assert.Empty shows the refused point left no row.
                Assert.Empty(this.Rows("SELECT TestPointId FROM TestPointMaster WHERE Description = 'Nameless'"));
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Tap&Description=Cold tap" + Row);
                // saved holds TestPointId, TestPointVersion and TestPointGroupId; Single fails if
                // the name is found twice.
                var saved = this.Rows("SELECT TestPointId, TestPointVersion, TestPointGroupId FROM TestPointMaster WHERE TestPointName = 'Tap'").Single();
                Assert.Equal("1", saved[1]);

                // The edit page opens without the list first, filled with the test point.
                var edit = await client.GetStringAsync("/Masters/TestPoint/EditTestPoint?isAssociatedToTestPlan=false&testPointVersion=1&testPointId=" + saved[0]);
                Assert.Contains("value=\"Tap\"", edit);
                // The edit form renders the saved pass value into the first threshold field.
                Assert.Contains("name=\"SelectedTestTypePassValues[0].Value\" value=\"100\"", edit);

                // Its form renames the test point and keeps its description.
                await Post(client, "/Masters/TestPoint/EditTestPointDetailsExceptLocations", "isToApplyChangesToAll=false&isLocationToBeUpdated=false&TestPointId=" + saved[0]
                    + "&TestPointName=Tap B&Description=Cold tap" + Row.Replace("TestPointGroupId=0", "TestPointGroupId=" + saved[2]));
                // Single needs exactly one row for the id, holding the new name and the kept
                // description.
                Assert.Equal(new[] { "Tap B", "Cold tap" }, this.Rows("SELECT TestPointName, Description FROM TestPointMaster WHERE TestPointId = " + saved[0]).Single());

                // Saved again with its locations (the plant it stands at), it keeps its one row.
                Assert.Contains("\"errorMessage\":\"\"", await Post(client, "/Masters/TestPoint/EditTestPointDetailsExceptLocations", "isToApplyChangesToAll=false&isLocationToBeUpdated=true&TestPointId=" + saved[0]
                    + "&TestPointName=Tap B&Description=Cold tap" + Row.Replace("TestPointGroupId=0", "TestPointGroupId=" + saved[2])));
                // Every row of the point's group is listed, so a second row made by the save with
                // locations would show as a second name.
                Assert.Equal(new[] { "Tap B" }, this.Rows("SELECT TestPointName FROM TestPointMaster WHERE TestPointGroupId = " + saved[2]).Select(row => row[0]));
                var view = await client.GetStringAsync("/Masters/TestPoint/ViewTestPoint?testPointVersion=1&testPointId=" + saved[0]);
                Assert.Contains("Cold tap", view);

                // Without a photo of its own, the page shows the placeholder picture.
                var picture = await client.GetByteArrayAsync(WebUtility.HtmlDecode(Regex.Match(view, "<img src=\"([^\"]*ViewSelectedTestPointImage[^\"]*)\"").Groups[1].Value));
                // The image address comes from the view's img tag, HTML-decoded; only the first
                // four bytes of the answer are compared.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, picture.Take(4));
            });
        }

        [Fact]
        public Task AnEditThatCannotBeSavedShowsItsErrorAndChangesNothing()
        {
            return this.WithWizardDone(async client =>
            {
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Sieve&Description=Unsaved" + Row);
                var saved = this.Rows("SELECT TestPointId, TestPointGroupId FROM TestPointMaster WHERE TestPointName = 'Sieve'").Single();
                // The part shared by the three edits below: the point's id, its group id and the
                // Row fields. Each post adds a mode, a new name and one fault.
                var form = "isToApplyChangesToAll=false&TestPointId=" + saved[0] + "&Description=Unsaved" + Row.Replace("TestPointGroupId=0", "TestPointGroupId=" + saved[1]);

                // A pass value mistyped with a letter, and the form sent with no location chosen to
                // either save: each is refused, and the test point keeps its name.
                Assert.Contains("\"successMessage\":\"\"", await Post(client, "/Masters/TestPoint/EditTestPointDetailsExceptLocations", "isLocationToBeUpdated=false&TestPointName=Sieve B&" + form.Replace("Value=100", "Value=1o0")));
                // Removing "&SelectedLocationIds=1" leaves no location in the post.
                Assert.Contains("\"successMessage\":\"\"", await Post(client, "/Masters/TestPoint/EditTestPointDetailsExceptLocations", "isLocationToBeUpdated=true&TestPointName=Sieve C&" + form.Replace("&SelectedLocationIds=1", string.Empty)));
                Assert.Contains("\"successMessage\":\"\"", await Post(client, "/Masters/TestPoint/EditTestPointDetailsWithLocations", "isLocationToBeUpdated=true&TestPointName=Sieve D&" + form.Replace("&SelectedLocationIds=1", string.Empty)));
                // The group still holds one row, named Sieve, so none of the three refused saves
                // wrote anything.
                Assert.Equal(new[] { "Sieve" }, this.Rows("SELECT TestPointName FROM TestPointMaster WHERE TestPointGroupId = " + saved[1]).Select(row => row[0]));
            });
        }

        [Fact]
        public Task TestPointsAreExportedWithTheirAccentedNames()
        {
            return this.WithWizardDone(async client =>
            {
                // Form passes the accented text as it stands, and FormUrlEncodedContent
                // percent-encodes it as UTF-8.
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Crème brûlée bowl&Description=Café counter" + Row);
                // A new folder per run, named by ticks, so Single below finds only this export's
                // file.
                var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "export-" + DateTime.UtcNow.Ticks)).FullName;
                // The export form is posted from the page itself, with the test point option set
                // and the folder as the download path.
                Assert.Contains("\"IsSuccess\":true", await PageForms.Post(client, await client.GetStringAsync("/Masters/DataExport/Index"), "ExportDataBaseFiles", "isTestPointSelected=true", "downloadPath=" + folder));
                // File.ReadAllText reads UTF-8 unless a byte-order mark says otherwise, so the
                // accented names must come back as they were posted.
                var exported = File.ReadAllText(Directory.GetFiles(folder, "*TestPoints*").Single());
                Assert.Contains(",Café counter,", exported);
                Assert.Contains(",Crème brûlée bowl,", exported);
            });
        }

        [Fact]
        public Task SamplePlanIsMadeWithItsTestPointsInOrderUserAndDailyScheduleThenOpened()
        {
            return this.WithWizardDone(async client =>
            {
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Hob&Description=Plan" + Row);
                // The oven is also looked at (visual inspection, a test type without thresholds).
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Oven&Description=Plan" + Row.Replace("SelectedTestTypes=1", "SelectedTestTypes=1&SelectedTestTypes=2")
                    + "&SelectedTestTypePassValues[1].Key=2&SelectedTestTypePassValues[1].Value=&SelectedTestTypeFailValues[1].Key=2&SelectedTestTypeFailValues[1].Value=&IsThresholdOverridden[1].Key=2&IsThresholdOverridden[1].Value=false");
                // Ordered by name descending, points is Oven then Hob; that order is posted into
                // the plan and checked against the mapping's order.
                var points = this.Rows("SELECT TestPointId FROM TestPointMaster WHERE TestPointName IN ('Oven', 'Hob') ORDER BY TestPointName DESC").Select(row => row[0]).ToArray();
                // Three days ahead: the schedule's end date.
                var end = DateTime.Today.AddDays(3);

                // The pages in their order: test points picked and placed, users, schedule, finish;
                // a second plan is made of the same. A new plan's page links to its users once
                // saved, and to no pass/fail criteria.
                foreach (var name in new[] { "Kitchen", "Larder" })
                {
                    // The create page lists each test point as a selectedIds field carrying its
                    // id.
                    var create = await client.GetStringAsync("/Masters/SamplePlan/Create");
                    Assert.Contains("name=\"selectedIds\" value=\"" + points[0] + "\"", create);
                    Assert.DoesNotContain("href=\"/Masters/SamplePlan/AssignUser\"", create);
                    Assert.DoesNotContain("href=\"/Masters/SamplePlan/ApplyPassFailCriteria\"", create);
                    // Both ids go under one name; Form keeps repeated keys, so both are posted.
                    await Post(client, "/Masters/SamplePlan/UpdateSelectedTestpointSession", "selectedIds=" + points[0] + "&selectedIds=" + points[1]);
                    // testPointsInPlan[0] and [1] fix the order of the points in the plan.
                    Assert.Contains("CreateSamplePlan_Success", await Post(client, "/Masters/SamplePlan/SaveSamplePlanDataInMemory",
                        "TestPlanName=" + name + "&TestPlanDescription=Hot spots&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1&testPointsInPlan[0]=" + points[0] + "&testPointsInPlan[1]=" + points[1]));
                    Assert.Contains("name=\"selectedUserId\" value=\"2\"", await client.GetStringAsync("/Masters/SamplePlan/AssignUser"));
                    await Post(client, "/Masters/SamplePlan/SaveAssignedUsersInSession", "selectedUserId=2");
                    var schedule = await client.GetStringAsync("/Masters/SamplePlan/Schedule");
                    Assert.Contains("name=\"AssignedUserIDsList\" value=\"2\"", schedule);
                    // The start is today at 23:00 with pattern type 1, and range type 3 with an
                    // end date of end.
                    await Post(client, "/Masters/SamplePlan/SaveScheduleRandomizationData", "ScheduleName=" + name + "&ScheduleIsEnabled=true&SchedulePatternType=1&ScheduleStartDateTime=" + DateTime.Today.ToString("yyyy-MM-dd") + " 23:00"
                        + "&ScheduleRecurrenceRangeType=3&ScheduleEndDateTime=" + end.ToString("yyyy-MM-dd") + "&IsRandomizationApplicable=false&IsNoRepeat=false&TotalRandomPoints=0&IsScheduleApplicable=true&SaveOnScheduleBtn=true");
                    // The name, points and schedule of the plan come from the earlier steps on
                    // this client.
                    Assert.Contains("CreateSamplePlan_Success", await Post(client, "/Masters/SamplePlan/SaveSamplePlanModelDetails", "AssignedUserIDsList=2&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1"));
                }

                // Single works because the second pass of the loop used another name, so exactly
                // one row is named Kitchen.
                var plan = this.Rows("SELECT TestPlanId, TestPlanVersion FROM TestPlanMaster WHERE TestPlanName = 'Kitchen'").Single();
                Assert.Equal("1", plan[1]);
                // The mapping's [Order] gives back Oven then Hob, the order posted.
                Assert.Equal(points, this.Rows("SELECT TestPointId FROM TestPlanTestPointMapping WHERE TestPlanId = " + plan[0] + " ORDER BY [Order]").Select(row => row[0]).ToArray());
                Assert.Equal("2", this.Rows("SELECT UserId FROM TestPlanUserMapping WHERE TestPlanId = " + plan[0]).Single()[0]);
                Assert.Equal(new[] { end.ToString("yyyy-MM-dd"), "1", "1" }, this.Rows("SELECT date(EndDate), DailyInterval, OccuranceCount FROM ScheduleDefinitionMaster WHERE ScheduleSourceId = " + plan[0]).Single());

                // The saved plan opens for editing with its name and test points.
                Assert.Contains("success", await Post(client, "/Masters/SamplePlan/PopulateDetailsOfSamplePlan", "samplePlanId=" + plan[0]));
                var edit = await client.GetStringAsync("/Masters/SamplePlan/Edit");
                Assert.Contains("value=\"Kitchen\"", edit);
                // Hob is among the selected options of the edit page's test point list.
                Assert.Contains("<option value=\"" + points[1] + "\" selected=\"selected\">Hob</option>", edit);

                // Its pass/fail criteria page lists the plan's test points with their test types
                // and thresholds, and its form changes them.
                Assert.Contains("href=\"/Masters/SamplePlan/ApplyPassFailCriteria\"", edit);
                var criteria = await client.GetStringAsync("/Masters/SamplePlan/ApplyPassFailCriteria");
                // The grid's address is read from the criteria page and HTML-decoded, then fetched
                // before and after the change.
                var grid = WebUtility.HtmlDecode(Regex.Match(criteria, "href=\"(/Masters/SamplePlan/PopulateTestPointsForSamplePlan[^\"]*)\"").Groups[1].Value);
                // Oven lists test type 2, posted for it when it was saved.
                Assert.Contains("\"TestPointName\":\"Oven\",\"TestMethodId\":2,\"TestMethodName\":\"Visual inspection\"", await client.GetStringAsync(grid));
                // Thresholds of 120/280 for method 1 are posted with
                // isToUpdateValuesOfAllTestPoints set; the grid then shows Hob with them.
                Assert.Contains("success", await PageForms.Post(client, criteria, "SavePassFailValuesofTestPointsOfSelectedSamplePlan",
                    "passAndFailValues[0].TestMethodId=1", "passAndFailValues[0].PassThreshold=120", "passAndFailValues[0].FailThreshold=280", "isToUpdateValuesOfAllTestPoints=true"));
                Assert.Contains("\"TestPointName\":\"Hob\",\"TestMethodId\":1,\"TestMethodName\":\"UXL 100 (Surface ATP)\",\"PassThreshold\":\"120\",\"FailThreshold\":\"280\"", await client.GetStringAsync(grid));

                // Made inactive on its edit page (the status its select offers) and its schedule
                // started a day later, it is kept, and the list's Inactive filter finds it. The
                // page links to the users once saved, as the plan is saved from what the pages hold.
                Assert.DoesNotContain("href=\"/Masters/SamplePlan/AssignUser\"", edit);
                // Option finds the value of the Inactive choice in the status select, so the test
                // does not hard-code it.
                await PageForms.Post(client, edit, "SaveSamplePlanDataInMemory", "TestPlanStatus=" + Option(edit, "Inactive"));
                Assert.Contains("href=\"/Masters/SamplePlan/AssignUser\"", await client.GetStringAsync("/Masters/SamplePlan/Edit"));
                // The users page is posted as it renders.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/SamplePlan/AssignUser"), "SaveAssignedUsersInSession");
                // Only the start moves, to tomorrow at 12:00.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/SamplePlan/Schedule"), "SaveScheduleRandomizationData", "ScheduleStartDateTime=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + " 12:00");
                Assert.Contains("CreateSamplePlan_Success", await PageForms.Post(client, await client.GetStringAsync("/Masters/SamplePlan/Schedule"), "SaveSamplePlanModelDetails"));
                // The plan's current version has Status 0 and TestPlanTypeId 1.
                Assert.Equal(new[] { "0", "1" }, this.Rows("SELECT Status, TestPlanTypeId FROM TestPlanMaster WHERE IsCurrent = 1 AND TestPlanId = " + plan[0]).Single());
                Assert.Equal(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), this.Rows("SELECT date(StartDate) FROM ScheduleDefinitionMaster WHERE ScheduleSourceId = " + plan[0]).Single()[0]);
                var list = await client.GetStringAsync("/Masters/SamplePlan/List");
                // The filter is posted from the list page's own form, with the Inactive option and
                // filter 2.
                Assert.Contains("\"TestPlanName\":\"Kitchen\"", await PageForms.Post(client, list, "PopulateSamplePlanList", "pageModel.Status=" + Option(list, "Inactive"), "SamplePlanFilterArray=2"));

                // The batch edit link shows once plans are chosen on the list; its page sets the
                // two plans active, then inactive.
                var other = this.Rows("SELECT TestPlanId FROM TestPlanMaster WHERE TestPlanName = 'Larder'").Single()[0];
                Assert.DoesNotContain("href=\"/Masters/SamplePlan/BatchEditSamplePlan\"", list);
                // Both plans are chosen as SamplePlanModels[0] and [1].
                await PageForms.Post(client, list, "GetBatchEditSamplePlans", "SamplePlanModels[0].SamplePlanId=" + plan[0], "SamplePlanModels[1].SamplePlanId=" + other);
                Assert.Contains("href=\"/Masters/SamplePlan/BatchEditSamplePlan\"", await client.GetStringAsync("/Masters/SamplePlan/List"));
                var batch = await client.GetStringAsync("/Masters/SamplePlan/BatchEditSamplePlan");
                foreach (var status in new[] { "Active", "Inactive" })
                {
                    Assert.Contains("BatchEditSuccessMsg", await PageForms.Post(client, batch, "UpdateSamplePlanStatus", "updatedStatus=" + Option(batch, status)));
                    // Each pass expects both plans' Status to be "1" after Active and "0" after
                    // Inactive.
                    Assert.Equal(new[] { status == "Active" ? "1" : "0", status == "Active" ? "1" : "0" }, this.Rows("SELECT Status FROM TestPlanMaster WHERE IsCurrent = 1 AND TestPlanId IN (" + plan[0] + ", " + other + ")").Select(row => row[0]));
                }
            });
        }

        [Fact]
        public Task NewlyCreatedTestPointsJoinThePicksOfThePlanAndTheSuggestionsFindThem()
        {
            return this.WithWizardDone(async client =>
            {
                await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=Basin&Description=Newly" + Row);
                var point = this.Rows("SELECT TestPointId FROM TestPointMaster WHERE TestPointName = 'Basin'").Single()[0];
                // The create page is opened before the picks are posted, as in the plan flow.
                await client.GetStringAsync("/Masters/SamplePlan/Create");
                await Post(client, "/Masters/SamplePlan/UpdateSelectedTestpointSession", "selectedIds=" + point);

                // The points just made are added to those picked, and the search over the picks still answers.
                Assert.Contains("\"ErrorMessage\":\"\"", await client.GetStringAsync("/Masters/SamplePlan/GetNewlyCreatedTestPoints"));
                // "asi" is part of "Basin", so the suggestion search matches by substring.
                Assert.Contains("\"Suggestions\":[\"Basin\"]", await Post(client, "/Masters/SamplePlan/GetSelectTPSearchSuggestionInPlan", "SearchText=asi"));
            });
        }

        [Fact]
        public Task BatchEditChangesTheTestTypesWithLimitsAndTheCleaningVariableOfTheChosenTestPoints()
        {
            return this.WithWizardDone(async client =>
            {
                foreach (var name in new[] { "Shelf", "Door", "Till" })
                {
                    await Post(client, "/Masters/TestPoint/SaveTestPointDetails", "TestPointName=" + name + "&Description=Batch" + Row);
                }

                foreach (var name in new[] { "Soap", "Wipe" })
                {
                    // Each variable is added by a JSON post and assigned to location 1.
                    await client.PostAsync("/Masters/Variable/AddTestVariable", new StringContent("{\"variableName\":\"" + name + "\",\"assignedLocation\":[1]}", System.Text.Encoding.UTF8, "application/json"));
                }

                // Ordered by id; the last, points[2], is the one taken out of the batch.
                var points = this.Rows("SELECT TestPointId FROM TestPointMaster WHERE Description = 'Batch' ORDER BY TestPointId").Select(row => row[0]).ToArray();
                // Reads each Batch point's current-version test types as
                // "point/type/overridden/pass/fail", joined by spaces. A NULL threshold reads as
                // empty text, so a type without limits shows as "id/2/0//".
                Func<string> types = () => string.Join(" ", this.Rows("SELECT m.TestPointId, m.TestMethodId, m.IsThresholdOverridden + 0, m.ATPPassThreshold, m.ATPFailThreshold FROM TestPointTestMethodMapping m JOIN TestPointMaster p ON p.TestPointId = m.TestPointId AND p.TestPointVersion = m.TestPointVersion AND p.IsCurrent = 1"
                    + " WHERE p.Description = 'Batch' ORDER BY m.TestPointId, m.TestMethodId").Select(row => string.Join("/", row)));
                // Reads each Batch point's current-version variables as "point/name", joined by
                // spaces.
                Func<string> variables = () => string.Join(" ", this.Rows("SELECT m.TestPointId, v.ParameterName FROM TestPointCustomParameterMapping m JOIN TestPointMaster p ON p.TestPointId = m.TestPointId AND p.TestPointVersion = m.TestPointVersion AND p.IsCurrent = 1"
                    + " JOIN OrganizationCustomParameterVersions v ON v.OrganizationCategoryId = m.CategoryId AND v.ParameterId = m.ParameterId AND v.IsCurrent = 1 WHERE p.Description = 'Batch' ORDER BY m.TestPointId").Select(row => string.Join("/", row)));

                // The three are chosen from the list, and the last is taken out of the batch again.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/TestPoint/Index"), "GetBatchEditTestPoints", points.Select(id => "SelectedTps=" + id).ToArray());
                var before = await client.GetStringAsync("/Masters/TestPoint/BatchEditTestPoints");
                Assert.Contains("(3)", before);
                // Till is taken out of the batch by name and id.
                await Post(client, "/Masters/TestPoint/RemoveTestPointFromBatchEdit", "testPointName=Till&testPointId=" + points[2]);
                var page = await client.GetStringAsync("/Masters/TestPoint/BatchEditTestPoints");
                Assert.Contains("(2)", page);

                // UXL 100 overridden at 110/220 with visual inspection, which has no limits to post.
                Func<string, string, string> index = (field, key) => Regex.Match(page, "name=\"" + field + "\\[(\\d+)\\]\\.Key\" value=\"" + key + "\"").Groups[1].Value;
                Assert.Contains("BatchEditSuccessMsg", await PageForms.Post(client, page, "UpdateTPTestTypes", "SelectedTestTypes=1", "SelectedTestTypes=2",
                    "SelectedTestTypePassValues[" + index("SelectedTestTypePassValues", "1") + "].Value=110", "SelectedTestTypeFailValues[" + index("SelectedTestTypeFailValues", "1") + "].Value=220", "IsThresholdOverridden[" + index("IsThresholdOverridden", "1") + "].Value=true"));
                // The two points left in the batch get type 1 overridden at 110/220, and type 2
                // with no override and no limits. Till keeps the 1/1/100/250 it was saved with
                // from Row.
                Assert.Equal(points[0] + "/1/1/110/220 " + points[0] + "/2/0// " + points[1] + "/1/1/110/220 " + points[1] + "/2/0// " + points[2] + "/1/1/100/250", types());
                page = await client.GetStringAsync("/Masters/TestPoint/BatchEditTestPoints");
                // Reopened, the page shows type 2 ticked.
                Assert.Contains("name=\"SelectedTestTypes\" value=\"2\" checked=\"checked\"", page);

                // A variable saved from the page as it was before the removal reaches only the batch's; another then replaces it.
                Assert.Contains("BatchEditSuccessMsg", await PageForms.Post(client, before, "UpdateTPCleaningVariables", "customParameterSelected.index=" + Option(before, "Soap")));
                Assert.Equal(points[0] + "/Soap " + points[1] + "/Soap", variables());
                Assert.Contains("BatchEditSuccessMsg", await PageForms.Post(client, page, "UpdateTPCleaningVariables", "customParameterSelected.index=" + Option(page, "Wipe")));
                // Wipe replaces Soap, so each point shows one variable.
                Assert.Equal(points[0] + "/Wipe " + points[1] + "/Wipe", variables());
            });
        }

        /// <summary>
        /// Returns the numeric value of the option whose text is exactly the given one, or "" if
        /// there is none. The text goes into the pattern unescaped.
        /// </summary>
        private static string Option(string page, string text)
        {
            return Regex.Match(page, "<option value=\"(\\d+)\"[^>]*>" + text + "</option>").Groups[1].Value;
        }

        /// <summary>
        /// Returns the body whatever the status code.
        /// </summary>
        private static async Task<string> Post(HttpClient client, string address, string form)
        {
            return await (await client.PostAsync(address, Form(form))).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Splits on '&amp;' and then on '=' with no decoding, and repeated keys stay repeated.
        /// Only the first two parts of a pair are kept, so values must contain neither character.
        /// </summary>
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
            // Read before the wizard step is posted; Single fails unless exactly one row exists
            // for organization 1.
            var wizard = this.Rows("SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1").Single();
            using (var client = this.site.NewClient())
            {
                try
                {
                    await client.PostAsync("/LogOn/LogOn", Form("UserName=admin@spark.local&Password=Spark@123"));
                    await client.PostAsync("/Masters/SamplePlan/UpdateCurrentStep", Form("currentStep=9"));
                    await client.PostAsync("/LogOn/LogOn", Form("UserName=admin@spark.local&Password=Spark@123"));
                    // The job gets the same client, logged on after the wizard step, with its
                    // cookies.
                    await job(client);
                }
                finally
                {
                    // Other tests read the seeded organization as one that has not run its wizard.
                    this.Rows("UPDATE OrganizationMaster SET CurrentStep = " + wizard[0] + ", ConfigurationComplete = " + wizard[1] + " WHERE OrganizationId = 1");
                }
            }
        }

        /// <summary>
        /// Opens a new connection per call and returns every row, each column as text through
        /// ToString, so a NULL reads as empty. Inserts and deletes sent through it return an empty
        /// list. Values are written into the SQL text, not bound.
        /// </summary>
        private List<string[]> Rows(string sql)
        {
            var rows = new List<string[]>();
            using (var db = new SQLiteConnection("Data Source=" + Path.Combine(this.site.Root, "Torrador.Healthcare.Spark.Business/App_Data/spark.db")).OpenAndReturn())
            using (var reader = new SQLiteCommand(sql, db).ExecuteReader())
            {
                while (reader.Read())
                {
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetValue(i).ToString()).ToArray());
                }
            }

            return rows;
        }

        [Fact]
        public Task TheTestPointFormListsAVariableOfAFourDigitId()
        {
            return this.WithWizardDone(async client =>
            {
                // The thousandth variable the variables page adds (category 8, id 1000).
                this.Rows("INSERT INTO OrganizationCustomParameterMaster (OrganizationId, OrganizationCategoryId, ParameterId, IsApplicable, CreatedDate, CreatedBy) VALUES (1, 8, 1000, 1, '2024-01-01', 2)");
                this.Rows("INSERT INTO OrganizationCustomParameterVersions (OrganizationId, OrganizationCategoryId, ParameterId, ParameterVersion, ParameterName, Status, IsCurrent, CreatedDate, CreatedBy) VALUES (1, 8, 1000, 1, 'Brush', 1, 1, '2024-01-01', 2)");
                try
                {
                    var variables = await (await client.PostAsync("/Masters/TestPoint/PopulateAllApplicableCustomParameters", new StringContent(string.Empty))).Content.ReadAsStringAsync();
                    // UniqueId 81000 is the category 8 followed by the four-digit id 1000, so the
                    // whole id must come through.
                    Assert.Contains("\"ParameterName\":\"Brush\",\"ParameterNumericValue\":null,\"UniqueId\":81000", variables);
                }
                finally
                {
                    // In finally, the version rows are deleted before the master rows, so the
                    // variable is gone even when the check fails.
                    this.Rows("DELETE FROM OrganizationCustomParameterVersions WHERE OrganizationCategoryId = 8 AND ParameterId = 1000");
                    this.Rows("DELETE FROM OrganizationCustomParameterMaster WHERE OrganizationCategoryId = 8 AND ParameterId = 1000");
                }
            });
        }

        [Fact]
        public Task TheTestPointFormListsTheTestTypesOfItsLocation()
        {
            return this.WithWizardDone(async client =>
            {
                // The form of a new test point at the plant: its test types, UXL 100 chosen.
                Assert.Contains("\"Selected\":true,\"Text\":\"UXL 100 (Surface ATP)\"", await Post(client, "/Masters/TestPoint/PopulateAllApplicableEntities", "locationId=1"));
            });
        }
    }
}
