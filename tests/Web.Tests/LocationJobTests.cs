namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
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
        private readonly WebSiteFixture site;

        public LocationJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task PlantAndZoneAddedFromThePageKeepTheirStateWhenThePlantIsRenamed()
        {
            var plant = "Plant " + DateTime.Now.Ticks;
            using (var client = this.site.NewClient())
            {
                await client.PostAsync("/LogOn/LogOn", new FormUrlEncodedContent(new Dictionary<string, string> { { "UserName", "admin@spark.local" }, { "Password", "Spark@123" } }));
                var page = await client.GetStringAsync("/Masters/Location/AddNewLocationDetails");

                var added = await Post(client, page, "AddLocationChildren", "LocationId=0", "LocationName=" + plant, "stateName=Ohio", "cityName=Columbus");
                Assert.Contains("\"Success\":\"" + plant + " Add\"", added);
                var plantId = this.Query("SELECT LocationId FROM LocationMaster WHERE LocationName = @p0", plant);
                var stateId = this.Query("SELECT StateId FROM LocationMaster WHERE LocationId = @p0", plantId);
                Assert.Equal("Ohio", this.Query("SELECT Name FROM States_Master WHERE StateId = @p0", stateId));
                Assert.Equal("20", this.Query("SELECT SessionTimeout FROM LocationPreference WHERE LocationId = @p0", plantId));

                var cityId = this.Query("SELECT CityId FROM LocationMaster WHERE LocationId = @p0", plantId);
                await Post(client, page, "AddLocationChildren", "LocationId=" + plantId, "LocationName=Packing", "stateId=" + stateId, "cityId=" + cityId);
                var states = this.Query("SELECT count(*) FROM States_Master");
                var renamed = await Post(client, page, "UpdateLocationData", "locationId=" + plantId, "locationName=" + plant + " Works", "stateId=" + stateId, "cityId=" + cityId);

                Assert.Contains("hierarchy saved successfully", renamed);
                Assert.Equal(states, this.Query("SELECT count(*) FROM States_Master"));
                Assert.Equal(new[] { plant + " Works>Packing", stateId }, this.Row("SELECT Description, StateId FROM LocationMaster WHERE ParentLocationId = @p0", plantId));
            }
        }

        // Posts the page's form for the action with its fields as the page fills them, some set.
        private static async Task<string> Post(HttpClient client, string page, string action, params string[] set)
        {
            var form = Regex.Match(page, "<form action=\"/Masters/Location/" + action + "\".*?</form>", RegexOptions.Singleline).Value;
            var fields = Regex.Matches(form, "<input type=\"text\" name=\"([^\"]+)\"(?: value=\"([^\"]*)\")?|<select name=\"([^\"]+)\"><option value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value + m.Groups[3].Value, m => m.Groups[2].Value + m.Groups[4].Value);
            foreach (var pair in set.Select(s => s.Split(new[] { '=' }, 2)))
            {
                Assert.True(fields.ContainsKey(pair[0]), action + " has no field " + pair[0]);
                fields[pair[0]] = pair[1];
            }

            var response = await client.PostAsync("/Masters/Location/" + action, new FormUrlEncodedContent(fields));
            return await response.Content.ReadAsStringAsync();
        }

        private string Query(string sql, params object[] values)
        {
            return this.Row(sql, values)[0];
        }

        private string[] Row(string sql, params object[] values)
        {
            var database = "Data Source=" + Path.Combine(this.site.Root, "012_TorradorHealthcareSparkBusiness/src/App_Data/spark.db");
            using (var db = new SQLiteConnection(database).OpenAndReturn())
            using (var command = new SQLiteCommand(sql, db))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read(), sql);
                    return Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i))).ToArray();
                }
            }
        }
    }
}
