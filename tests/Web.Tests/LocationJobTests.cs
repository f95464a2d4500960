/*
 * Drives the location page, the facility page and the sample plan pages through a logged-on
 * client, and checks each result in the services' SQLite database. Posts go through PageForms,
 * which rebuilds a form from the page's HTML and overrides the fields a call names. Reads go
 * through Query, which returns the first row of a statement as text. The tests share one site
 * fixture and one database, so each puts back what it changes: the wizard state through
 * WithWizardDone, the whole database through a backup in the facility test, and a trigger through
 * its finally block.
 */
namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Locations through the forms of the location page, checked in the services' database.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class LocationJobTests
    {
        /// <summary>
        /// The shared site from the xUnit collection; its Database is the connection string every
        /// query here opens.
        /// </summary>
        private readonly WebSiteFixture site;

        public LocationJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task PlantAndZoneAddedFromThePageKeepTheirStateWhenThePlantIsRenamed()
        {
            // WithWizardDone runs AddAndRename inside a try, so the wizard state is put back even
            // when one of its assertions throws.
            return PageForms.WithWizardDone(this.site, this.AddAndRename);
        }

        private async Task AddAndRename()
        {
            // The ticks make the plant name unique per run. Every later lookup finds rows by this
            // name, and Query returns only the first match.
            var plant = "Plant " + DateTime.Now.Ticks;
            using (var client = await PageForms.LogOn(this.site))
            {
                // This add page is fetched once and reused for most posts. Those posts carry the
                // field values the page rendered then, overridden only by the fields each call
                // names.
                var page = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails");

                // Every "name=value" given must be a field of the AddLocationChildren form, or
                // Post fails the test; the other fields go as the page filled them.
                var added = await PageForms.Post(client, page, "AddLocationChildren", "LocationName=" + plant, "stateName=Ohio", "cityName=Columbus");
                Assert.Contains("\"Success\":\"" + plant + " Add\"", added);
                // place holds LocationId, StateId and CityId as text. Its state and city ids are
                // reused below as the ids of an existing state and city.
                var place = this.Query("SELECT LocationId, StateId, CityId FROM LocationMaster WHERE LocationName = @p0", plant);
                Assert.Equal("Ohio", this.Query("SELECT Name FROM States_Master WHERE StateId = @p0", place[1])[0]);
                // The post named no timeout field, so the 20 comes from the form as rendered or
                // from the save itself. The read also proves a LocationPreference row was made,
                // since Query fails when it finds no row.
                Assert.Equal("20", this.Query("SELECT SessionTimeout FROM LocationPreference WHERE LocationId = @p0", place[0])[0]);

                // The page checks a plant's name before its add or edit posts it: another active
                // plant's name is refused, a plant's own name is not.
                var check = Regex.Match(page, "request.open\\(\"POST\", \"([^\"]*/ValidatePlantName)\"\\)").Groups[1].Value;
                Assert.Contains("\"isValidPlantName\":false", await (await client.PostAsync(check, ViewPagesTests.Form("plantId=0&plantName=" + plant))).Content.ReadAsStringAsync());
                Assert.Contains("\"isValidPlantName\":true", await (await client.PostAsync(check, ViewPagesTests.Form("plantId=" + place[0] + "&plantName=" + plant))).Content.ReadAsStringAsync());

                // The form's zone is the organization's.
                var zone = this.Query("SELECT TimezoneName FROM OrganizationConfiguration WHERE OrganizationId = 1");
                // Both sides are one-element string arrays, so Assert.Equal compares them element
                // by element.
                Assert.Equal(zone, this.Query("SELECT Timezone FROM LocationMaster WHERE LocationId = @p0", place[0]));

                // A plant in Tokyo, Japan, with an area of India under it, renamed from its edit
                // (the page opened with its id) saved as the page fills it: the plant keeps its
                // country, state, city, zone and preferences, the area its country, state and zone.
                await PageForms.Post(client, page, "AddLocationChildren", "LocationId=0", "LocationName=" + plant + " East", "countryName=Japan", "timeZone=(UTC+09:00) Osaka, Sapporo, Tokyo", "stateName=Tokyo", "cityName=Minato", "locationPreference.SessionTimeout=15");
                // east holds LocationId, CountryId, StateId, CityId, Timezone and SessionTimeout.
                // Everything after the id is compared again once the plant is renamed.
                var east = this.Query("SELECT l.LocationId, CountryId, StateId, CityId, Timezone, SessionTimeout FROM LocationMaster l JOIN LocationPreference p ON p.LocationId = l.LocationId WHERE LocationName = @p0", plant + " East");
                // Posting LocationId as east's id adds Packing under that plant rather than as a
                // plant of its own. Its state and city go by id, reusing the Ohio plant's, while
                // its country goes by name.
                await PageForms.Post(client, page, "AddLocationChildren", "LocationId=" + east[0], "LocationName=Packing", "countryName=India", "stateId=" + place[1], "cityId=" + place[2]);
                // packing holds the area's CountryId, StateId and Timezone, found through its
                // parent's id.
                var packing = this.Query("SELECT CountryId, StateId, Timezone FROM LocationMaster WHERE ParentLocationId = @p0", east[0]);
                // One row with two scalar subqueries turns both country ids into names in a single
                // query.
                Assert.Equal(new[] { "Japan", "India" }, this.Query("SELECT (SELECT CountryName FROM CountryMaster WHERE CountryId = @p0), (SELECT CountryName FROM CountryMaster WHERE CountryId = @p1)", east[1], packing[0]));
                // Counted before the rename, so the count after it shows the edit's save added no
                // state row.
                var states = this.Query("SELECT count(*) FROM States_Master");
                // Opened with the plant's id, the edit page's form comes filled with that plant's
                // values, so the rename posts only the new name.
                var edit = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails?locationId=" + east[0]);
                var renamed = await PageForms.Post(client, edit, "UpdateLocationData", "locationName=" + plant + " Far East");

                Assert.Contains("hierarchy saved successfully", renamed);
                Assert.Equal(states, this.Query("SELECT count(*) FROM States_Master"));
                Assert.Equal(east.Skip(1), this.Query("SELECT CountryId, StateId, CityId, Timezone, SessionTimeout FROM LocationMaster l JOIN LocationPreference p ON p.LocationId = l.LocationId WHERE LocationName = @p0", plant + " Far East"));
                // The area's Description is its path, the parent's name and its own joined by '>'.
                // Renaming the parent rewrites it to "… Far East>Packing", while its country,
                // state and zone stay as packing recorded them.
                Assert.Equal(new[] { plant + " Far East>Packing" }.Concat(packing), this.Query("SELECT Description, CountryId, StateId, Timezone FROM LocationMaster WHERE ParentLocationId = @p0", east[0]));

                // Its edit saved with only its timeout changed keeps its name and the area's path.
                await PageForms.Post(client, await client.GetStringAsync("/Masters/Location/AddNewLocationDetails?locationId=" + east[0]), "UpdateLocationData", "locationPreference.SessionTimeout=25");
                // Joining LocationMaster to itself on ParentLocationId gives the plant's name and
                // its area's path in one row.
                Assert.Equal(new[] { plant + " Far East", plant + " Far East>Packing" }, this.Query("SELECT l.LocationName, a.Description FROM LocationMaster l JOIN LocationMaster a ON a.ParentLocationId = l.LocationId WHERE l.LocationId = @p0", east[0]));

                // A level saved unchanged leaves no audit entry; renamed, it leaves one.
                await PageForms.Post(client, page, "AddLevel", "LevelName=" + plant + " Tier");
                // The level's id is read back through its unique name, since the add's answer is
                // not parsed.
                var level = this.Query("SELECT LevelId FROM LocationLevelMaster WHERE LevelName = @p0", plant + " Tier")[0];
                // Posted with the name it already has, this update changes nothing, so it must
                // leave no audit entry.
                await PageForms.Post(client, page, "UpdateLevel", "LevelId=" + level, "LevelName=" + plant + " Tier");
                await PageForms.Post(client, page, "UpdateLevel", "LevelId=" + level, "LevelName=" + plant + " Rack");
                await PageForms.Post(client, page, "DeleteLevel", "selectedLevel=" + level);
                // group_concat joins every matching entry with commas. One extra entry for the
                // unchanged save would read "X Tier>X Tier,X Tier>X Rack" and fail the check. The
                // LIKE pattern keeps entries of earlier runs out.
                Assert.Equal(plant + " Tier>" + plant + " Rack", this.Query("SELECT group_concat(OldValue || '>' || NewValue) FROM AuditLogDetails WHERE FieldName = 'LevelName' AND OperationType = 'Modified' AND NewValue LIKE @p0", plant + " %")[0]);

                // A zone holding a test point is deleted after the page's check, with the
                // dashboard page opened (its filter has no plants until the dashboard's run).
                await PageForms.Post(client, page, "AddLocationChildren", "LocationId=1", "LocationName=" + plant + " Dock", "stateId=0", "cityId=0");
                // Dock was added under the seeded plant, LocationId 1, with state and city ids of
                // 0. Its id becomes the test point's location and the location that is checked and
                // deleted.
                var dock = this.Query("SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", plant + " Dock")[0];

                // The seeded plant's edit opens as an added plant's does: saved with only its timeout
                // changed it keeps its name; renamed, the zone's path follows (then named back).
                var main = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails?locationId=1");
                // main was read before the rename, so its form holds the seeded plant's values;
                // each of the three posts below starts from them.
                await PageForms.Post(client, main, "UpdateLocationData", "locationPreference.SessionTimeout=25");
                Assert.Equal("Main Plant", this.Query("SELECT LocationName FROM LocationMaster WHERE LocationId = 1")[0]);
                await PageForms.Post(client, main, "UpdateLocationData", "locationName=" + plant + " Works");
                // The dock's path is rebuilt from its parent's new name.
                Assert.Equal(plant + " Works>" + plant + " Dock", this.Query("SELECT Description FROM LocationMaster WHERE LocationId = @p0", dock)[0]);
                // main's form posted unchanged sends the name it rendered before the rename, which
                // names the seeded plant back.
                await PageForms.Post(client, main, "UpdateLocationData");
                // A raw form post puts a test point at the dock, so the dock holds associated data
                // for the association check.
                await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", new FormUrlEncodedContent(new Dictionary<string, string> { { "TestPointName", plant + " Ramp" }, { "Status", "1" }, { "IsCurrent", "true" }, { "TestPointVersion", "1" }, { "TestPointGroupId", "0" }, { "SelectedTestTypes", "1" }, { "SelectedLocationIds", dock }, { "SelectedTestTypePassValues[0].Key", "1" }, { "SelectedTestTypePassValues[0].Value", "100" }, { "SelectedTestTypeFailValues[0].Key", "1" }, { "SelectedTestTypeFailValues[0].Value", "250" }, { "IsThresholdOverridden[0].Key", "1" }, { "IsThresholdOverridden[0].Value", "true" } }));
                await client.GetStringAsync("/Dashboard/Index");
                // HasDataAssociated is true because of the test point just placed at the dock.
                Assert.Contains("\"HasDataAssociated\":true", await PageForms.Post(client, page, "CheckTestPointAssociation", "LocationId=" + dock));
                Assert.Contains("\"Success\":\"BatchEditSuccessMsg\"", await PageForms.Post(client, page, "DeleteLocation", "locationId=" + dock));
                // The deleted location stays in LocationMaster with Status 2; Query would fail the
                // test if the row were gone.
                Assert.Equal("2", this.Query("SELECT Status FROM LocationMaster WHERE LocationId = @p0", dock)[0]);
            }
        }

        [Fact]
        public async Task FacilityMadeWithItsFormsZoneIsInTheOrganizationsAndAPlanUnderItKeepsItsTime()
        {
            // The organization in India's zone (the session reads it at log-on). A facility makes
            // the organization multilevel (every location a level lower, the other plants' test
            // types deleted), so the database is put back after, for the other tests.
            using (var saved = new SQLiteConnection("Data Source=:memory:").OpenAndReturn())
            {
                // The whole database is copied into an in-memory SQLite connection before anything
                // changes. A page count of -1 copies every page in one step.
                using (var db = new SQLiteConnection(this.site.Database).OpenAndReturn())
                {
                    db.BackupDatabase(saved, "main", "main", -1, null, 0);
                }

                // Row needs a row back, so the update ends with SELECT changes(). A bare UPDATE
                // returns none, and Row's read assertion would fail.
                this.Query("UPDATE OrganizationConfiguration SET TimezoneName = 'Asia/Kolkata' WHERE OrganizationId = 1; SELECT changes()");
                try
                {
                    // WithWizardDone puts the wizard state back first; the finally below then
                    // overwrites the whole database anyway.
                    await PageForms.WithWizardDone(this.site, this.ReconcileAPlantWithAPlan);
                }
                finally
                {
                    using (var db = new SQLiteConnection(this.site.Database).OpenAndReturn())
                    {
                        // The copy goes back over the live database even when the job failed. The
                        // last argument is the wait in milliseconds before a busy step is retried.
                        saved.BackupDatabase(db, "main", "main", -1, null, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a plant, a test point and a plan scheduled at 10:00 local time. It then makes a
        /// facility over the plant and saves the plan again with a new date, checking the stored
        /// UTC start both times.
        /// </summary>
        private async Task ReconcileAPlantWithAPlan()
        {
            var plant = "Delhi " + DateTime.Now.Ticks;
            // Tomorrow, in the yyyy-MM-dd form that the schedule form takes and SQLite's
            // datetime() prints, so the expected text can be built by concatenation.
            var day = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            using (var client = await PageForms.LogOn(this.site))
            {
                // A plant added as the form fills it, a test point in it and a daily plan from
                // 10:00 its time (04:30 UTC).
                await PageForms.Post(client, await client.GetStringAsync("/Masters/Location/AddNewLocationDetails"), "AddLocationChildren", "LocationId=0", "LocationName=" + plant);
                var id = this.Query("SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", plant)[0];
                // The test point needs the id of the new plant's own test method whose version's
                // short name matches; Query fails if the plant got none.
                var type = this.Query("SELECT m.TestMethodId FROM OrganizationTestMethodMaster m JOIN OrganizationTestMethodVersions v ON v.TestMethodId = m.TestMethodId WHERE m.LocationId = @p0 AND v.ShortName = 'UXL100'", id)[0];
                await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", ViewPagesTests.Form("TestPointName=" + plant + "&Status=1&IsCurrent=true&TestPointVersion=1&TestPointGroupId=0&SelectedTestTypes=" + type + "&SelectedLocationIds=" + id
                    + "&SelectedTestTypePassValues[0].Key=" + type + "&SelectedTestTypePassValues[0].Value=100&SelectedTestTypeFailValues[0].Key=" + type + "&SelectedTestTypeFailValues[0].Value=250&IsThresholdOverridden[0].Key=" + type + "&IsThresholdOverridden[0].Value=false"));
                var point = this.Query("SELECT TestPointId FROM TestPointMaster WHERE TestPointName = @p0", plant)[0];
                // The plan pages keep their state between calls on this client, so these requests
                // must run in this order: the create page, the picked points, the plan details,
                // the users page and users, the schedule page and schedule, then the final save.
                // The final save itself posts only users and plan fields.
                await client.GetAsync("/Masters/SamplePlan/Create");
                await client.PostAsync("/Masters/SamplePlan/UpdateSelectedTestpointSession", ViewPagesTests.Form("selectedIds=" + point));
                await client.PostAsync("/Masters/SamplePlan/SaveSamplePlanDataInMemory", ViewPagesTests.Form("TestPlanName=" + plant + "&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1&testPointsInPlan[0]=" + point));
                await client.GetAsync("/Masters/SamplePlan/AssignUser");
                await client.PostAsync("/Masters/SamplePlan/SaveAssignedUsersInSession", ViewPagesTests.Form("selectedUserId=2"));
                await client.GetAsync("/Masters/SamplePlan/Schedule");
                await client.PostAsync("/Masters/SamplePlan/SaveScheduleRandomizationData", ViewPagesTests.Form("ScheduleName=" + plant + "&ScheduleIsEnabled=true&SchedulePatternType=1&ScheduleStartDateTime=" + day + " 10:00&ScheduleRecurrenceRangeType=1&IsRandomizationApplicable=false&IsNoRepeat=false&TotalRandomPoints=0&IsScheduleApplicable=true&SaveOnScheduleBtn=true"));
                await client.PostAsync("/Masters/SamplePlan/SaveSamplePlanModelDetails", ViewPagesTests.Form("AssignedUserIDsList=2&TestPlanStatus=1&TestPlanTypeId=1&IsCurrent=true&TestPlanVersion=1"));
                var plan = this.Query("SELECT TestPlanId FROM TestPlanMaster WHERE TestPlanName = @p0", plant)[0];
                // 10:00 in Asia/Kolkata, UTC+05:30, is stored as 10:00 − 5:30 = 04:30 UTC.
                // datetime() normalises the stored value to "yyyy-MM-dd HH:mm:ss" for the
                // comparison.
                Assert.Equal(day + " 04:30:00", this.Query("SELECT datetime(StartDate) FROM ScheduleDefinitionMaster WHERE ScheduleSourceId = @p0", plan)[0]);

                // A facility made with its form's zone, the plant moved under it, is in the
                // organization's zone, so the plan saved with only its date changed keeps its time.
                var facility = await client.GetStringAsync("/ReconcilingFacility/Index");
                // The facility gets one location, named after the plant, with the plant as its
                // child. The save that follows posts only the facility form's own fields.
                await PageForms.Post(client, facility, "GetTesttypesForReconciledFacility", "locations[0].LocationName=" + plant + " Campus", "locations[0].ChildLocationIds=" + id);
                Assert.Contains("\"saveAsSuccess\":true", await PageForms.Post(client, facility, "SaveReconciledFacility"));
                Assert.Equal("Asia/Kolkata", this.Query("SELECT Timezone FROM LocationMaster WHERE LocationName = @p0", plant + " Campus")[0]);
                // Loads the saved plan for editing. The edit, users and schedule pages are then
                // posted as they render, so their forms carry the plan's stored values.
                await client.PostAsync("/Masters/SamplePlan/PopulateDetailsOfSamplePlan", ViewPagesTests.Form("samplePlanId=" + plan));
                await PageForms.Post(client, await client.GetStringAsync("/Masters/SamplePlan/Edit"), "SaveSamplePlanDataInMemory");
                await PageForms.Post(client, await client.GetStringAsync("/Masters/SamplePlan/AssignUser"), "SaveAssignedUsersInSession");
                var schedule = await client.GetStringAsync("/Masters/SamplePlan/Schedule");
                // The schedule page turns the stored 04:30 UTC back into 10:00 local time.
                Assert.Contains("value=\"" + day + " 10:00\"", schedule);
                var later = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
                // Only the start date moves; the time is posted again as 10:00.
                await PageForms.Post(client, schedule, "SaveScheduleRandomizationData", "ScheduleStartDateTime=" + later + " 10:00");
                Assert.Contains("CreateSamplePlan_Success", await PageForms.Post(client, await client.GetStringAsync("/Masters/SamplePlan/Schedule"), "SaveSamplePlanModelDetails"));
                // The new date keeps 04:30 UTC, so the save still reads the plant's zone as
                // UTC+05:30 after the facility was made above it.
                Assert.Equal(later + " 04:30:00", this.Query("SELECT datetime(StartDate) FROM ScheduleDefinitionMaster WHERE ScheduleSourceId = @p0", plan)[0]);
            }
        }

        [Fact]
        public Task ALevelTheDatabaseRefusesToSaveShowsTheError()
        {
            return PageForms.WithWizardDone(this.site, async () =>
            {
                using (var client = await PageForms.LogOn(this.site))
                {
                    // The database refuses the levels' rows, so the level's save fails: the page
                    // answers the error, not an answer with neither error nor success.
                    var page = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails");
                    // The trigger aborts every insert into LocationLevelMaster. SELECT 1 is
                    // appended because Query needs a row back.
                    this.Query("CREATE TRIGGER RefuseLevels BEFORE INSERT ON LocationLevelMaster BEGIN SELECT RAISE(ABORT, 'refused'); END; SELECT 1");
                    try
                    {
                        // AddLevel's insert is aborted, and the answer must carry the error text.
                        Assert.Contains("\"Error\":\"An unknown error", await PageForms.Post(client, page, "AddLevel", "LevelName=Refused"));
                    }
                    finally
                    {
                        // Dropped in finally, so later level adds are not refused even when the
                        // assertion fails.
                        this.Query("DROP TRIGGER RefuseLevels; SELECT 1");
                    }
                }
            });
        }

        private string[] Query(string sql, params object[] values)
        {
            return PageForms.Row(this.site, sql, values);
        }
    }
}
