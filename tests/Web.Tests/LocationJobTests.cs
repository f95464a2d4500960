namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Locations through the forms of the location page, checked in the services' database.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class LocationJobTests
    {
        private readonly WebSiteFixture site;

        public LocationJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task PlantAndZoneAddedFromThePageKeepTheirStateWhenThePlantIsRenamed()
        {
            return PageForms.WithWizardDone(this.site, this.AddAndRename);
        }

        private async Task AddAndRename()
        {
            var plant = "Plant " + DateTime.Now.Ticks;
            using (var client = await PageForms.LogOn(this.site))
            {
                var page = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails");

                var added = await PageForms.Post(client, page, "AddLocationChildren", "LocationId=0", "LocationName=" + plant, "stateName=Ohio", "cityName=Columbus");
                Assert.Contains("\"Success\":\"" + plant + " Add\"", added);
                var place = this.Query("SELECT LocationId, StateId, CityId FROM LocationMaster WHERE LocationName = @p0", plant);
                Assert.Equal("Ohio", this.Query("SELECT Name FROM States_Master WHERE StateId = @p0", place[1])[0]);
                Assert.Equal("20", this.Query("SELECT SessionTimeout FROM LocationPreference WHERE LocationId = @p0", place[0])[0]);

                // The form's zone is the organization's; another one chosen is kept when the
                // plant's edit, opened with its id, is saved as it comes.
                var zone = this.Query("SELECT TimezoneName FROM OrganizationConfiguration WHERE OrganizationId = 1");
                Assert.Equal(zone, this.Query("SELECT Timezone FROM LocationMaster WHERE LocationId = @p0", place[0]));
                await PageForms.Post(client, page, "AddLocationChildren", "LocationId=0", "LocationName=" + plant + " East", "timeZone=(UTC+09:00) Osaka, Sapporo, Tokyo", "stateName=Ohio", "cityName=Columbus");
                var east = this.Query("SELECT LocationId, StateId, CityId FROM LocationMaster WHERE LocationName = @p0", plant + " East");
                var edit = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails?locationId=" + east[0]);
                await PageForms.Post(client, edit, "UpdateLocationData", "locationId=" + east[0], "locationName=" + plant + " Far East", "stateId=" + east[1], "cityId=" + east[2]);
                Assert.Equal("Asia/Tokyo", this.Query("SELECT Timezone FROM LocationMaster WHERE LocationName = @p0", plant + " Far East")[0]);

                await PageForms.Post(client, page, "AddLocationChildren", "LocationId=" + place[0], "LocationName=Packing", "stateId=" + place[1], "cityId=" + place[2]);
                var states = this.Query("SELECT count(*) FROM States_Master");
                var renamed = await PageForms.Post(client, page, "UpdateLocationData", "locationId=" + place[0], "locationName=" + plant + " Works", "stateId=" + place[1], "cityId=" + place[2]);

                Assert.Contains("hierarchy saved successfully", renamed);
                Assert.Equal(states, this.Query("SELECT count(*) FROM States_Master"));
                Assert.Equal(new[] { plant + " Works>Packing", place[1], zone[0] }, this.Query("SELECT Description, StateId, Timezone FROM LocationMaster WHERE ParentLocationId = @p0", place[0]));

                // A level saved unchanged leaves no audit entry; renamed, it leaves one.
                await PageForms.Post(client, page, "AddLevel", "LevelName=" + plant + " Tier");
                var level = this.Query("SELECT LevelId FROM LocationLevelMaster WHERE LevelName = @p0", plant + " Tier")[0];
                await PageForms.Post(client, page, "UpdateLevel", "LevelId=" + level, "LevelName=" + plant + " Tier");
                await PageForms.Post(client, page, "UpdateLevel", "LevelId=" + level, "LevelName=" + plant + " Rack");
                await PageForms.Post(client, page, "DeleteLevel", "selectedLevel=" + level);
                Assert.Equal(plant + " Tier>" + plant + " Rack", this.Query("SELECT group_concat(OldValue || '>' || NewValue) FROM AuditLogDetails WHERE FieldName = 'LevelName' AND OperationType = 'Modified' AND NewValue LIKE @p0", plant + " %")[0]);

                // A zone holding a test point is deleted after the page's check, with the
                // dashboard page opened (its filter has no plants until the dashboard's run).
                await PageForms.Post(client, page, "AddLocationChildren", "LocationId=1", "LocationName=" + plant + " Dock", "stateId=0", "cityId=0");
                var dock = this.Query("SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", plant + " Dock")[0];
                await client.PostAsync("/Masters/TestPoint/SaveTestPointDetails", new FormUrlEncodedContent(new Dictionary<string, string> { { "TestPointName", plant + " Ramp" }, { "Status", "1" }, { "IsCurrent", "true" }, { "TestPointVersion", "1" }, { "TestPointGroupId", "0" }, { "SelectedTestTypes", "1" }, { "SelectedLocationIds", dock }, { "SelectedTestTypePassValues[0].Key", "1" }, { "SelectedTestTypePassValues[0].Value", "100" }, { "SelectedTestTypeFailValues[0].Key", "1" }, { "SelectedTestTypeFailValues[0].Value", "250" }, { "IsThresholdOverridden[0].Key", "1" }, { "IsThresholdOverridden[0].Value", "true" } }));
                await client.GetStringAsync("/Dashboard/Index");
                Assert.Contains("\"HasDataAssociated\":true", await PageForms.Post(client, page, "CheckTestPointAssociation", "LocationId=" + dock));
                Assert.Contains("\"Success\":\"BatchEditSuccessMsg\"", await PageForms.Post(client, page, "DeleteLocation", "locationId=" + dock));
                Assert.Equal("2", this.Query("SELECT Status FROM LocationMaster WHERE LocationId = @p0", dock)[0]);
            }
        }

        private string[] Query(string sql, params object[] values)
        {
            return PageForms.Row(this.site, sql, values);
        }
    }
}
