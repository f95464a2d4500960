namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// The organization's set-up wizard walked through its pages, its configuration and its logo.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class WizardTests
    {
        private const string LogOn = "UserName=admin@spark.local&Password=Spark@123";
        private const string Tokyo = "(UTC+09:00) Osaka, Sapporo, Tokyo";

        private readonly WebSiteFixture site;

        public WizardTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task NewOrganizationWalksItsWizardToTheDashboard()
        {
            await this.KeepingTheSeededOrganization(async client =>
            {
                // Each page's wizard button does what its script does: posts the form (or address)
                // it names, then its step, and opens the address the answer gives.
                var pages = new List<string>();
                var page = "/home/Introduction2";
                var html = await client.GetStringAsync(page);
                List<KeyValuePair<string, string>> configuration = null;
                // The walk ends on the first page without a wizardStep form; a page that lost its
                // button would stop the walk early and fail the page list below.
                while (html.Contains("class=\"wizardStep\""))
                {
                    var button = Regex.Match(html, "<form action=\"([^\"]*)\" class=\"wizardStep\"[^>]*>").Value;
                    // A missing attribute gives an empty string.
                    Func<string, string> data = name => WebUtility.HtmlDecode(Regex.Match(button, name + "=\"([^\"]*)\"").Groups[1].Value);
                    var before = data("data-before");
                    // data-before is either the id of a form on this page, whose fields are posted
                    // as a browser would send them, or an address that is posted with an empty
                    // body. An empty value posts nothing.
                    if (html.Contains("id=\"" + before + "\""))
                    {
                        configuration = Fields(html, before);
                        // Only the name and time zone change; every other field goes back as read,
                        // so the read-back check below can compare them.
                        var edited = configuration.Select(f => f.Key == "OrganizationName" ? Field(f.Key, "Spark Foods") : f.Key == "TimezoneName" ? Field(f.Key, Tokyo) : f).ToList();
                        Assert.Contains("\"Success\"", await (await client.PostAsync(Regex.Match(html, "<form action=\"([^\"]*)\" id=\"" + before).Groups[1].Value, new FormUrlEncodedContent(edited))).Content.ReadAsStringAsync());
                    }
                    else if (before != string.Empty)
                    {
                        await client.PostAsync(before, new StringContent(string.Empty));
                    }

                    // Single throws unless the wizardStep form holds exactly one field, which
                    // carries the current step.
                    var answer = await (await client.PostAsync(data("action"), ViewPagesTests.Form("currentStep=" + Fields(html, "wizardStep").Single().Value))).Content.ReadAsStringAsync();
                    // The answer is JSON; the key named by data-key holds the next address. When
                    // it is missing or empty, data-next is used instead.
                    var next = Regex.Match(answer, "\"" + data("data-key") + "\":\"([^\"]+)\"").Groups[1].Value;
                    // The next address is resolved against the action address, so relative answers
                    // work; AbsolutePath drops any query string.
                    page = new Uri(new Uri(new Uri(WebSiteFixture.BaseAddress), data("action")), next == string.Empty ? data("data-next") : next).AbsolutePath;
                    pages.Add(page);
                    html = await client.GetStringAsync(page);
                }

                Assert.Equal(
                    new[] { "/configuration/OrganizationConfiguration/OrganizationConfiguration", "/Masters/User/List", "/Masters/DataMigration/Index", "/Masters/Location/GetLocationDetails", "/Masters/Variable", "/Masters/Variable/DefaultValues", "/Masters/TestPoint", "/Masters/SamplePlan/List", "/Dashboard/Index" },
                    pages);
                // Nine pages walked leave CurrentStep at 9, read back as a short, with the
                // configuration marked complete.
                Assert.Equal(new object[] { (short)9, true }, ViewPagesTests.Row(this.site.Database, "SELECT CurrentStep, ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1"));

                // The configuration reads back as it was, but for the name, the time zone and its
                // completion.
                var saved = Fields(await client.GetStringAsync("/Configuration/OrganizationConfiguration/OrganizationConfiguration"), "organizationConfiguration");
                var changed = new[] { "OrganizationName", "TimezoneName", "IsConfigurationComplete" };
                // Fields keeps document order, so the untouched fields must match in order as well
                // as in value.
                Assert.Equal(configuration.Where(f => !changed.Contains(f.Key)), saved.Where(f => !changed.Contains(f.Key)));
                Assert.Contains(Field("OrganizationName", "Spark Foods"), saved);
                Assert.Contains(Field("TimezoneName", Tokyo), saved);
            });
        }

        [Fact]
        public async Task UploadedLogoIsServedAfterTheNextLogOn()
        {
            await this.KeepingTheSeededOrganization(async client =>
            {
                var html = await client.GetStringAsync("/Configuration/OrganizationConfiguration/OrganizationConfiguration");
                var logoPage = await client.GetStringAsync(Regex.Match(html, "<iframe src=\"([^\"]*)\"").Groups[1].Value);
                var upload = Regex.Match(logoPage, "<form action=\"([^\"]*)\" enctype=\"multipart/form-data\"").Groups[1].Value;

                // A file that is no picture is refused; a picture is kept, and the configuration's
                // save (the fields the logo page's script sets) stores it.
                Assert.Contains("class=\"error\"", await (await client.PostAsync(upload, Logo(new byte[] { 1, 2, 3 }, "logo.txt"))).Content.ReadAsStringAsync());
                Assert.Contains("UpdateLogo.value = 'true'", await (await client.PostAsync(upload, Logo(File.ReadAllBytes(Path.Combine(this.site.Root, "Torrador.Healthcare.Spark.Web/Images/3m_blank.png")), "logo.png"))).Content.ReadAsStringAsync());
                var fields = Fields(html, "organizationConfiguration").Select(f => f.Key == "UpdateLogo" ? Field(f.Key, "true") : f.Key == "LogoFileName" ? Field(f.Key, "logo.png") : f);
                await client.PostAsync("/Configuration/OrganizationConfiguration/SetOrganizationConfiguration", new FormUrlEncodedContent(fields));

                // The logo is expected only after a fresh log on, so the session is ended and
                // started again.
                await client.GetAsync("/LogOn/LogOff");
                await client.PostAsync("/LogOn/LogOn", ViewPagesTests.Form(LogOn));
                var served = await client.GetByteArrayAsync("/home/GetImage");
                var stored = ViewPagesTests.Row(this.site.Database, "SELECT Logo, LogoFileName FROM OrganizationImageMaster WHERE OrganizationId = 1");
                // The bytes served must be the bytes stored.
                Assert.Equal(new object[] { served, "logo.png" }, stored);
            });
        }

        private static KeyValuePair<string, string> Field(string name, string value)
        {
            return new KeyValuePair<string, string>(name, value);
        }

        // What a browser posts from the form of that id or class: its inputs (checked boxes only)
        // and the chosen option of each list.
        private static List<KeyValuePair<string, string>> Fields(string html, string form)
        {
            var fields = new List<KeyValuePair<string, string>>();
            // The form is found by any quoted attribute value equal to the id or class. The lazy
            // match stops at the first closing form tag, and no match gives an empty list.
            var content = Regex.Match(html, "<form[^>]*\"" + form + "\"[^>]*>(.*?)</form>", RegexOptions.Singleline).Groups[1].Value;
            foreach (Match field in Regex.Matches(content, "<input([^>]*)>|<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Func<string, string, string> attribute = (tag, name) => WebUtility.HtmlDecode(Regex.Match(tag, " " + name + "=\"([^\"]*)\"").Groups[1].Value);
                var input = field.Groups[1].Value;
                if (field.Groups[2].Success)
                {
                    var options = Regex.Matches(field.Groups[3].Value, "<option([^>]*)>([^<]*)</option>").Cast<Match>();
                    // As in a browser, the selected option is posted, or else the first; a list
                    // with no options posts an empty string.
                    var chosen = options.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? options.FirstOrDefault();
                    // An option without a value attribute posts its text.
                    fields.Add(Field(field.Groups[2].Value, chosen == null ? string.Empty : chosen.Groups[1].Value.Contains("value=") ? attribute(chosen.Groups[1].Value, "value") : WebUtility.HtmlDecode(chosen.Groups[2].Value)));
                }
                else if (!input.Contains("type=\"checkbox\"") || input.Contains("checked"))
                {
                    fields.Add(Field(attribute(input, "name"), attribute(input, "value")));
                }
            }

            return fields;
        }

        private static MultipartFormDataContent Logo(byte[] file, string name)
        {
            return new MultipartFormDataContent { { new ByteArrayContent(file), "OrganizationLogo", name } };
        }

        // Signs in to an organization at its wizard's first step, runs the walk, then puts back the seeded organization's wizard step, name, time
        // zone, logo and the mail settings file its save writes.
        private async Task KeepingTheSeededOrganization(Func<HttpClient, Task> walk)
        {
            // Read before anything changes, so the finally block can restore it.
            var organization = ViewPagesTests.Row(this.site.Database, "SELECT CurrentStep, ConfigurationComplete, OrganizationName FROM OrganizationMaster WHERE OrganizationId = 1");
            var timeZone = ViewPagesTests.Row(this.site.Database, "SELECT TimezoneName FROM OrganizationConfiguration WHERE OrganizationId = 1");
            var mailSettings = Path.Combine(this.site.Root, "Torrador.Healthcare.Spark.Business/EmailConfig.config");
            var mail = File.ReadAllBytes(mailSettings);
            // Step 1 and not complete make the log on land on the wizard's first page.
            ViewPagesTests.Row(this.site.Database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1", 1, 0);
            try
            {
                using (var client = this.site.NewClient())
                {
                    await client.PostAsync("/LogOn/LogOn", ViewPagesTests.Form(LogOn));
                    await walk(client);
                }
            }
            finally
            {
                // The read values fill @p0 to @p2 in the order they were selected.
                ViewPagesTests.Row(this.site.Database, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1, OrganizationName = @p2 WHERE OrganizationId = 1", organization);
                ViewPagesTests.Row(this.site.Database, "UPDATE OrganizationConfiguration SET TimezoneName = @p0 WHERE OrganizationId = 1", timeZone);
                // This removes every stored logo, not only organization 1's.
                ViewPagesTests.Row(this.site.Database, "DELETE FROM OrganizationImageMaster");
                // The configuration save rewrites this file, so its bytes are put back.
                File.WriteAllBytes(mailSettings, mail);
            }
        }
    }
}
