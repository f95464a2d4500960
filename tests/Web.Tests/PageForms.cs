namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// A page's form posted as a browser posts it, and the services' database read back.
    /// </summary>
    internal static class PageForms
    {
        public static async Task<HttpClient> LogOn(WebSiteFixture site)
        {
            var client = site.NewClient();
            await client.PostAsync("/LogOn/LogOn", new FormUrlEncodedContent(new Dictionary<string, string> { { "UserName", "admin@spark.local" }, { "Password", "Spark@123" } }));
            return client;
        }

        // Runs the job with the organization's set-up wizard done (the location, test type and
        // default value screens refresh or open only then), and puts its wizard state back after:
        // other tests read the seeded organization as one that has not run its wizard.
        public static async Task WithWizardDone(WebSiteFixture site, Func<Task> job)
        {
            var wizard = Row(site, "SELECT CurrentStep, ConfigurationComplete + 0 FROM OrganizationMaster WHERE OrganizationId = 1");
            try
            {
                using (var client = await LogOn(site))
                {
                    await client.PostAsync("/Masters/SamplePlan/UpdateCurrentStep", new FormUrlEncodedContent(new Dictionary<string, string> { { "currentStep", "9" } }));
                }

                await job();
            }
            finally
            {
                Row(site, "UPDATE OrganizationMaster SET CurrentStep = @p0, ConfigurationComplete = @p1 WHERE OrganizationId = 1; SELECT changes()", wizard[0], wizard[1]);
            }
        }

        // Posts the page's form for the action with its fields as the page fills them (text and
        // hidden inputs, checked boxes, chosen options, text areas), the given ones set; a field
        // the form lacks fails the test.
        public static async Task<string> Post(HttpClient client, string page, string action, params string[] set)
        {
            var form = Regex.Match(page, "<form action=\"([^\"]*/" + action + "[^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline);
            Assert.True(form.Success, "no form for " + action);
            var fields = new List<KeyValuePair<string, string>>();
            var names = new HashSet<string>();
            foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input ([^>]*)>"))
            {
                var attributes = Regex.Matches(input.Groups[1].Value, "(\\w+)=\"([^\"]*)\"").Cast<Match>().ToDictionary(a => a.Groups[1].Value, a => WebUtility.HtmlDecode(a.Groups[2].Value));
                if (!attributes.ContainsKey("name"))
                {
                    continue;
                }

                names.Add(attributes["name"]);
                if (!attributes.ContainsValue("checkbox") || attributes.ContainsKey("checked"))
                {
                    fields.Add(new KeyValuePair<string, string>(attributes["name"], attributes.ContainsKey("value") ? attributes["value"] : string.Empty));
                }
            }

            foreach (Match select in Regex.Matches(form.Groups[2].Value, "<select name=\"([^\"]+)\"( multiple=\"multiple\")?[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                names.Add(select.Groups[1].Value);
                var options = Regex.Matches(select.Groups[3].Value, "<option value=\"([^\"]*)\"( selected=\"selected\")?").Cast<Match>().ToList();
                var chosen = options.Where(o => o.Groups[2].Success).Concat(select.Groups[2].Success ? new Match[0] : options.Take(1)).Take(select.Groups[2].Success ? options.Count : 1);
                fields.AddRange(chosen.Select(o => new KeyValuePair<string, string>(select.Groups[1].Value, o.Groups[1].Value)));
            }

            foreach (Match textarea in Regex.Matches(form.Groups[2].Value, "<textarea name=\"([^\"]+)\">(.*?)</textarea>", RegexOptions.Singleline))
            {
                names.Add(textarea.Groups[1].Value);
                fields.Add(new KeyValuePair<string, string>(textarea.Groups[1].Value, WebUtility.HtmlDecode(textarea.Groups[2].Value)));
            }

            // A name set more than once posts each of its values, as ticked boxes of one name do.
            var pairs = set.Select(s => s.Split(new[] { '=' }, 2)).ToList();
            foreach (var pair in pairs)
            {
                Assert.True(names.Contains(pair[0]), action + " has no field " + pair[0]);
                fields.RemoveAll(field => field.Key == pair[0]);
            }

            fields.AddRange(pairs.Select(pair => new KeyValuePair<string, string>(pair[0], pair[1])));

            var response = await client.PostAsync(WebUtility.HtmlDecode(form.Groups[1].Value), new FormUrlEncodedContent(fields));
            return await response.Content.ReadAsStringAsync();
        }

        // The first row the query finds in the services' database, as text.
        public static string[] Row(WebSiteFixture site, string sql, params object[] values)
        {
            using (var db = new SQLiteConnection(site.Database).OpenAndReturn())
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
