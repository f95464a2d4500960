/*
 * Drives log-on through the running site's HTTP endpoints and checks the status codes and HTML
 * markers the pages return. Each test opens its own client from the shared site fixture and posts
 * form fields as a browser would. The session-time test also reads the organization's configured
 * minutes straight from the SQLite file under the site root. It compares them with the JSON answer
 * of the session reset, using the log-on and post helpers of ServicesFoundationTests.
 */
namespace Web.Tests
{
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Log-on through /LogOn/LogOn against the running web app and services.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class LogOnTests
    {
        // The administrator db/seed.sql creates.
        private const string AdministratorUserName = "admin@spark.local";
        private const string AdministratorPassword = "Spark@123";

        /// <summary>
        /// Shared fixture handed in by xUnit for every class in WebSiteCollection; it supplies
        /// clients, the site root and the database.
        /// </summary>
        private readonly WebSiteFixture site;

        public LogOnTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task SeededAdministratorReachesTheLandingPageWithItsMenu()
        {
            using (var client = this.site.NewClient())
            {
                var logOnPage = await client.GetStringAsync("/LogOn/LogOn");
                // Fetching the log-on page first proves the form renders its Password field before
                // anything is posted.
                Assert.Contains("name=\"Password\"", logOnPage);

                var response = await client.PostAsync("/LogOn/LogOn", Form(AdministratorUserName, AdministratorPassword));
                // The client hands back the 302 instead of following it, so the redirect target is
                // read from Location below.
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);

                // The landing page stands behind SessionFilter: it opens only with the session set.
                var landing = await client.GetAsync(response.Headers.Location);
                var html = await landing.Content.ReadAsStringAsync();
                Assert.Equal(HttpStatusCode.OK, landing.StatusCode);
                // Both markers appear only in the signed-in layout, so their presence proves the
                // session was set.
                Assert.Contains("id=\"logOff\"", html);
                Assert.Contains("class=\"menu\"", html);
            }
        }

        [Fact]
        public async Task WrongPasswordShowsTheError()
        {
            using (var client = this.site.NewClient())
            {
                // One extra character is enough to make the password differ from the seeded one.
                var response = await client.PostAsync("/LogOn/LogOn", Form(AdministratorUserName, AdministratorPassword + "x"));
                var html = await response.Content.ReadAsStringAsync();

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // A failed log-on re-renders the form with 200 rather than redirecting; the
                // pattern needs at least one character before the closing tag, so an empty error
                // element fails.
                Assert.Matches("id=\"errorMessage\" class=\"error\">[^<]+<", html);
                Assert.DoesNotContain("id=\"logOff\"", html);
            }
        }

        [Fact]
        public async Task SessionFilterPageWithoutSessionGoesToLogOn()
        {
            using (var client = this.site.NewClient())
            {
                var response = await client.GetAsync("/Masters/User/List");

                // Without a session the list page answers 302, and following Location must land on
                // the log-on form.
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                var logOn = await client.GetStringAsync(response.Headers.Location);
                Assert.Contains("name=\"Password\"", logOn);
            }
        }

        [Fact]
        public async Task SessionTimeIsTheOrganizationsMinutes()
        {
            using (var client = await ServicesFoundationTests.LogOn(this.site))
            using (var db = new SQLiteConnection("Data Source=" + Path.Combine(this.site.Root, "Torrador.Healthcare.Spark.Business/App_Data/spark.db")).OpenAndReturn())
            {
                var minutes = new SQLiteCommand("SELECT SessionTimeout FROM OrganizationConfiguration WHERE OrganizationId = 1", db).ExecuteScalar();
                // The scalar is concatenated through its string form, so 20 minutes expects
                // "SessionTimeout":20}; the closing brace pins it as the last property of the
                // answer.
                Assert.Contains("\"SessionTimeout\":" + minutes + "}", await ServicesFoundationTests.Post(client, "/Home/ResetSessionTime", "url=/Dashboard/Index"));
            }
        }

        private static FormUrlEncodedContent Form(string userName, string password)
        {
            // The keys match the input names the log-on form posts.
            return new FormUrlEncodedContent(new Dictionary<string, string> { { "UserName", userName }, { "Password", password } });
        }
    }
}
