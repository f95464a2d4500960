namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Users through the pages' forms as the administrator: added, listed, edited with their
    /// plans, deleted.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class UserJobTests
    {
        private readonly WebSiteFixture site;

        public UserJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task UserIsAddedListedEditedKeepingItsPlansAndDeleted()
        {
            var database = this.site.Database;
            // Saved so the finally can put the wizard back as it was.
            var wizard = ViewPagesTests.Query(database, "SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1");
            // Plan 900 is seeded straight into the database for the user to be given. The finally
            // deletes every row with this id, so no other plan may use it.
            ViewPagesTests.Query(database, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, 900, 1, 1, 'User job plan', 1, 1, 0, 0, 0, 0, '2024-01-01 00:00:00', 2, 0, 0)");
            // Eight hex digits of a new GUID make the email unique per run.
            var email = "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@spark.com";
            try
            {
                using (var client = this.site.NewClient())
                {
                    await Post(client, "/LogOn/LogOn", "UserName", "admin@spark.local", "Password", "Spark@123");
                    // Finishes the wizard, as the screen walk does, and signs in again after it.
                    await Post(client, "/Masters/SamplePlan/UpdateCurrentStep?currentStep=9");
                    await Post(client, "/LogOn/LogOn", "UserName", "admin@spark.local", "Password", "Spark@123");
                    // The plant is named after the email, so the lookup below finds this run's
                    // plant.
                    await PageForms.Post(client, await client.GetStringAsync("/Masters/Location/AddNewLocationDetails"), "AddLocationChildren", "LocationId=0", "LocationName=" + email);
                    var plant = PageForms.Row(this.site, "SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", email)[0];

                    // The role select of the add page posts the role's level, which the service maps to the role.
                    Assert.Contains("<select name=\"RoleLevel\">", await client.GetStringAsync("/Masters/User/Add"));
                    // The user gets two plants, 1 as primary, and plan 900. An empty Exception
                    // means the user was saved.
                    Assert.Contains("\"Exception\":\"\"", await Post(client, "/Masters/User/Add", "FirstName", "Ann", "LastName", "Lee", "Email", email, "RoleLevel", "3", "Status", "1", "IsLoginRequired", "true", "LanguagePreference", "1", "PlantIds", "1", "PlantIds", plant, "PrimaryLocation", "1", "SamplePlanIds", "900"));
                    // The same email again is refused as a login name already in use.
                    Assert.Contains("Login name already exists", await Post(client, "/Masters/User/Add", "FirstName", "Bo", "LastName", "Lee", "Email", email, "RoleLevel", "3", "Status", "1", "IsLoginRequired", "true", "LanguagePreference", "1"));

                    // Searching by the new email leaves only this user in the list, so the first
                    // UserId matched is its id.
                    var list = await Post(client, "/Masters/User/GetUserList", "pageModel.PageNumber", "1", "pageModel.PageSize", "20", "isPageLoadingFirstime", "true", "pageModel.SearchText", email);
                    var userId = Regex.Match(list, "\"UserId\":(\\d+)").Groups[1].Value;
                    Assert.Contains("\"RoleLevel\":3", list);
                    Assert.Contains("\"PrimaryLocationName\":\"Main Plant\"", list);

                    // The edit page shows the user's plan and plant chosen, and its form posts the plan back; a plant taken away before the dashboard has run is gone.
                    var edit = await client.GetStringAsync("/Masters/User/Edit?userId=" + userId + "&fromLocation=List");
                    Assert.Contains("<option value=\"900\" selected=\"selected\">", edit);
                    Assert.Contains("<option value=\"1\" selected=\"selected\">Main Plant</option>", edit);
                    // Edited with plant 1 only and status 2. The plant added above is dropped,
                    // which the mapping check below shows.
                    Assert.Contains("\"Warning\":\"\"", await Post(client, "/Masters/User/EditUserDetails", "UserId", userId, "FirstName", "Anne", "LastName", "Lee", "Email", email, "LoginName", email, "RoleLevel", "3", "Status", "2", "IsLoginRequired", "true", "LanguagePreference", "1", "PlantIds", "1", "PrimaryLocation", "1", "SamplePlanIds", "900"));
                    // Query always reads two numeric columns, hence the filler 0 after the count.
                    Assert.Equal(1, ViewPagesTests.Query(database, "SELECT COUNT(*), 0 FROM TestPlanUserMapping WHERE UserId = @p0 AND TestPlanId = 900", long.Parse(userId))[0]);
                    // group_concat gives "1" only when plant 1 is the user's sole plant.
                    Assert.Equal("1", PageForms.Row(this.site, "SELECT group_concat(LocationId) FROM EntityLocationMapping WHERE EntityType = 1 AND EntityID = @p0", userId)[0]);

                    // The location filter is saved before the dashboard has made the session's filter.
                    Assert.Contains("\"result\":true", await Post(client, "/Masters/User/SaveLocationFilter", "SelectedLocations", "1", "selectAllLocations", "false", "isSelectNone", "false"));
                    Assert.Contains("\"Success\":\"User", await Post(client, "/Masters/User/DeleteUsers", "UserIDs", userId));
                }
            }
            finally
            {
                // The wizard is restored before the plan rows go, so a failing delete still leaves
                // it restored.
                ViewPagesTests.Query(database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1", wizard[0], wizard[1]);
                // The mappings go before the plan they name.
                ViewPagesTests.Query(database, "DELETE FROM TestPlanUserMapping WHERE TestPlanId = 900");
                ViewPagesTests.Query(database, "DELETE FROM TestPlanMaster WHERE TestPlanId = 900");
            }
        }

        // Posts the fields (name, value, name, value ...) as a form and answers the body.
        internal static async Task<string> Post(HttpClient client, string address, params string[] fields)
        {
            // Fields come in name, value pairs, and an odd count throws on the last one. A
            // repeated name, such as PlantIds, is posted once per value.
            var pairs = new List<KeyValuePair<string, string>>();
            for (var i = 0; i < fields.Length; i += 2)
            {
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }

            // The status is not checked; callers assert on the body.
            var response = await client.PostAsync(address, new FormUrlEncodedContent(pairs));
            return await response.Content.ReadAsStringAsync();
        }
    }
}
