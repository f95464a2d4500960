/*
 * Checks navigation as the administrator in three ways. A two-round crawl of anchor links starts
 * from the dashboard. Actions whose forms the pages render are posted to directly and must answer
 * JSON. Menu links must show or hide with role permissions. The crawl and the posts run inside
 * WithWizardDone, which saves the organization's wizard columns and puts them back in finally. The
 * permission test resets PermissionMaster rows the same way, so the restores run even when an
 * assertion fails.
 */
namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// The screens reached from the landing page by the links of the pages, as the administrator.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class NavigationTests
    {
        // The screens that no page linked to (or only a wizard page did).
        private static readonly string[] Screens =
        {
            "/Masters/LuminometerDetails", "/Masters/Location/GetLocationDetails", "/Masters/Variable", "/Masters/CapaComments",
            "/Masters/AuditLog", "/Masters/DataExport", "/Masters/DataArchival", "/Masters/EditResult", "/Masters/AssignUsers",
            "/ReconcilingFacility/Index", "/Masters/Reports", "/RandomPassword/Index", "/Synchronization/Index",
            "/Utilities/ServiceExecution", "/Masters/User/List", "/Masters/DataMigration", "/Masters/UserPreferences",
            "/Configuration/OrganizationConfiguration/OrganizationConfiguration", "/Configuration/OrganizationImage",
        };

        private readonly WebSiteFixture site;

        public NavigationTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task EveryScreenIsReachedByLinksFromTheLandingPage()
        {
            await this.WithWizardDone(async client =>
            {
                // The landing page's links, and the links of the pages they open.
                var linked = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "/Dashboard/Index" };
                // The frontier of pages still to fetch; linked holds every path seen.
                var pages = linked.ToList();
                // Round 0 fetches the dashboard and queues its links; round 1 fetches those. Links
                // found in round 1 join linked but are never fetched, so screens count as reached
                // up to two hops out.
                for (var depth = 0; depth < 2; depth++)
                {
                    var next = new List<string>();
                    foreach (var page in pages)
                    {
                        var html = await (await client.GetAsync(page)).Content.ReadAsStringAsync();
                        // The capture stops at a quote, ? or #, so /Masters/Variable?x=1 counts as
                        // /Masters/Variable. LogOff is dropped before Add so the crawl never ends
                        // its own session. Add returns false for a path already seen, ignoring
                        // case, so each path is queued once.
                        next.AddRange(Regex.Matches(html, "<a href=\"(/[^\"?#]*)").Cast<Match>().Select(m => m.Groups[1].Value).Where(a => !a.Contains("LogOff") && linked.Add(a)));
                    }

                    pages = next;
                }

                // Whatever remains lists the screens not reached.
                Assert.Empty(Screens.Where(screen => !linked.Contains(screen)));
            });
        }

        [Fact]
        public async Task ActionsAnsweringOnlyPostAreCalledByTheirPagesWithPost()
        {
            await this.WithWizardDone(async client =>
            {
                // Each page's button posts to its action, which answers JSON (an unknown luminometer
                // too: its error answer went only to a POST).
                var buttons = new Dictionary<string, string>
                {
                    { "/Masters/TestPoint/CreateTestPoint", "/Masters/TestPoint/PopulateTestTypes" },
                    { "/Masters/CapaComments/Index", "/Masters/CapaComments/GetAllCapaCommentsIds" },
                    { "/Masters/LuminometerDetails/EditLm?deviceSerialNumber=none&timezone=UTC", "/Masters/LuminometerDetails/GetLuminometerDetailsData" },
                };
                foreach (var button in buttons)
                {
                    // The page must render a form with exactly this action and post method.
                    Assert.Contains("<form action=\"" + button.Value + "\" method=\"post\">", await client.GetStringAsync(button.Key));
                    // An empty body is posted, so the action must answer 200 and a JSON object
                    // even without fields.
                    var answer = await client.PostAsync(button.Value, new StringContent(string.Empty));
                    Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                    Assert.StartsWith("{", await answer.Content.ReadAsStringAsync());
                }
            });
        }

        [Fact]
        public async Task LinkToAScreenShowsOnlyWithAccessToItsFeature()
        {
            // Role 2 without access to the activity log (feature 9), read-only on luminometers (14).
            ViewPagesTests.Query(this.site.Database, "UPDATE PermissionMaster SET Permission = 0 WHERE RoleId = 2 AND FeatureId = 9");
            ViewPagesTests.Query(this.site.Database, "UPDATE PermissionMaster SET Permission = 3 WHERE RoleId = 2 AND FeatureId = 14");
            try
            {
                using (var client = this.site.NewClient())
                {
                    // Posted without following the redirect, so the landing page is fetched from
                    // Location.
                    var landing = await client.PostAsync("/LogOn/LogOn", ViewPagesTests.Form("UserName=admin@spark.local&Password=Spark@123"));
                    var html = await client.GetStringAsync(landing.Headers.Location);

                    Assert.DoesNotContain("href=\"/Masters/AuditLog\"", html);
                    Assert.Contains("href=\"/Masters/LuminometerDetails\"", html);
                    Assert.Contains("href=\"/Masters/DataArchival\"", html);
                }
            }
            finally
            {
                // Every row of role 2 is set to 1, whatever its value before the test.
                ViewPagesTests.Query(this.site.Database, "UPDATE PermissionMaster SET Permission = 1 WHERE RoleId = 2");
            }
        }

        private async Task WithWizardDone(Func<HttpClient, Task> walk)
        {
            // Read before any change, so finally can write the same two values back.
            var wizard = ViewPagesTests.Query(this.site.Database, "SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1");
            try
            {
                using (var client = this.site.NewClient())
                {
                    await client.PostAsync("/LogOn/LogOn", ViewPagesTests.Form("UserName=admin@spark.local&Password=Spark@123"));
                    // Posted on the logged-on client to set the wizard's step before the walk
                    // runs.
                    await client.PostAsync("/Masters/SamplePlan/UpdateCurrentStep", ViewPagesTests.Form("currentStep=9"));
                    await walk(client);
                }
            }
            finally
            {
                // The saved values go back through parameters @p0 and @p1 in that order.
                ViewPagesTests.Query(this.site.Database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1", wizard[0], wizard[1]);
            }
        }
    }
}
