/*
 * Takes one luminometer through add, list, edit and delete as the administrator, using the same
 * endpoints the pages post to. A serial built from the current tick count marks this run's row
 * apart from earlier ones. The id is scraped from the list's JSON and reused for edit and delete.
 * After the edit and the delete the services' database is queried directly to confirm the stored
 * name, the plant mapping and the removal.
 */
namespace Web.Tests
{
    using System;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Luminometers through the forms of their pages: added with a plant, listed within the
    /// location filter, edited, deleted, checked in the services' database.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class LuminometerJobTests
    {
        private readonly WebSiteFixture site;

        public LuminometerJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task LuminometerIsAddedListedEditedAndDeleted()
        {
            var database = this.site.Database;
            // Ticks change on every run, so the serial and the search on it find only this run's
            // luminometer.
            var serial = "SN" + DateTime.Now.Ticks;
            using (var client = this.site.NewClient())
            {
                await UserJobTests.Post(client, "/LogOn/LogOn", "UserName", "admin@spark.local", "Password", "Spark@123");
                Assert.Contains("\"successMessage\":\"ADD LUMINOMETER\"", await UserJobTests.Post(client, "/Masters/LuminometerDetails/AddLuminometerDetails", "Name", "Lab", "DeviceSerialNumber", serial, "MappedPlants", "1"));

                // The list and the edit take the plants of the location filter the list page applies.
                Assert.Contains("action=\"/Masters/User/SaveLocationFilter\"", await client.GetStringAsync("/Masters/LuminometerDetails/Index"));
                // The filter is saved before the list call so the list has plants to show; false
                // for both flags picks neither all nor none.
                await UserJobTests.Post(client, "/Masters/User/SaveLocationFilter", "selectAllLocations", "false", "isSelectNone", "false");
                // Searching on the serial narrows the first page to this run's row.
                var list = await UserJobTests.Post(client, "/Masters/LuminometerDetails/GetLuminometerDataList", "pageModel.PageNumber", "1", "pageModel.PageSize", "20", "isPageLoadingFirstime", "true", "pageModel.SearchText", serial);
                // The pattern needs the properties in exactly this order; on no match the group
                // value is empty and long.Parse below throws.
                var id = Regex.Match(list, "\"LuminometerId\":(\\d+),\"OrganizationId\":\\d+,\"Name\":\"Lab\",\"DeviceSerialNumber\":\"" + serial).Groups[1].Value;

                Assert.Contains("<input type=\"text\" name=\"LuminometerId\" />", await client.GetStringAsync("/Masters/LuminometerDetails/EditLm?deviceSerialNumber=" + serial + "&timezone=UTC"));
                Assert.Contains("\"exceptionMessage\":\"\"", await UserJobTests.Post(client, "/Masters/LuminometerDetails/EditLuminometerDetails", "LuminometerId", id, "Name", "Lab Two", "DeviceSerialNumber", serial, "MappedPlants", "1"));
                // The join checks that the edit renamed the row and kept its mapping to location
                // 1, the plant posted as MappedPlants; the padding 0 column is ignored and only
                // the count is read.
                Assert.Equal(1, ViewPagesTests.Query(database, "SELECT COUNT(*), 0 FROM LuminometerMaster m JOIN LuminometerPlantMapping p ON p.LuminometerId = m.LuminometerId WHERE m.LuminometerId = @p0 AND m.Name = 'Lab Two' AND p.LocationId = 1", long.Parse(id))[0]);

                Assert.Contains("deleted", await UserJobTests.Post(client, "/Masters/LuminometerDetails/DeleteLuminometer", "LumiID", id));
                // After the delete no master row with the id may remain.
                Assert.Equal(0, ViewPagesTests.Query(database, "SELECT COUNT(*), 0 FROM LuminometerMaster WHERE LuminometerId = @p0", long.Parse(id))[0]);
            }
        }
    }
}
