/*
 * Exercises what the other job tests depend on. A user added from its page must be saved and get
 * its mail, captured by a local SMTP sink. A luminometer with an empty serial must have its
 * rejection shown in the JSON answer and counted in the services' log. The class also holds the
 * StartSink, Post and LogOn helpers that other test classes import statically or by name.
 */
namespace Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// What every job rests on, through the running site: a user added from its page is saved and
    /// mailed (the culture reaches the services, the mail goes out with its template), and a
    /// service's rejection reaches the page and the services' log.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class ServicesFoundationTests
    {
        // The services' log folder (their Web.config logFileBasePath, README).
        private const string ServicesLogs = "/tmp/torrador-services/logs/Logs";

        private readonly WebSiteFixture site;

        public ServicesFoundationTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task UserAddedFromItsPageIsSavedAndGetsItsMail()
        {
            // A fresh folder per run lets Single below see only this test's mail.
            var folder = Path.Combine(Path.GetTempPath(), "spark-mail-" + Guid.NewGuid().ToString("N"));
            var email = "user" + DateTime.Now.Ticks + "@spark.org";
            var sink = StartSink(this.site.Root, folder);
            try
            {
                using (var client = await LogOn(this.site))
                {
                    var answer = await Post(client, "/Masters/User/Add", "FirstName=Ann&LastName=Lee&Email=" + email + "&RoleLevel=3&Status=1&IsLoginRequired=true&LanguagePreference=1");
                    Assert.Contains("\"Success\":\"User has been Added Successfully.\"", answer);
                }

                // Single fails if no mail or more than one was written.
                var mail = File.ReadAllText(Directory.GetFiles(folder, "*.eml").Single());
                Assert.Contains("To: " + email, mail);
                Assert.Contains("Hello Ann Lee,", mail);
            }
            finally
            {
                // The sink is killed only if still running.
                if (!sink.HasExited)
                {
                    sink.Kill();
                }
            }
        }

        [Fact]
        public async Task LuminometerWithoutSerialNumberShowsTheRejectionAndLogsIt()
        {
            // Counts error entries by splitting on the marker: text holding it twice splits into
            // three pieces, giving 2. Counts are summed over every log file found recursively, and
            // a missing folder counts as 0.
            Func<int> logged = () => Directory.Exists(ServicesLogs)
                ? Directory.GetFiles(ServicesLogs, "SparkServices.log", SearchOption.AllDirectories).Sum(f => File.ReadAllText(f).Split(new[] { "ERROR DeviceService.AddLuminometerDetails" }, StringSplitOptions.None).Length - 1)
                : 0;
            var before = logged();
            using (var client = await LogOn(this.site))
            {
                var answer = await Post(client, "/Masters/LuminometerDetails/AddLuminometerDetails", "Name=Lumi&DeviceSerialNumber=&MappedPlants=1");
                Assert.Matches("\"exceptionMessage\":\"[^\"]+\",\"successMessage\":\"\"", answer);
            }

            // Strictly greater means the rejection added at least one entry.
            Assert.True(logged() > before);
        }

        internal static Process StartSink(string root, string folder)
        {
            // The script runs from the site root and takes the mail folder as its argument.
            var sink = Process.Start(new ProcessStartInfo("python3", "scripts/smtp-sink.py " + folder) { UseShellExecute = false, WorkingDirectory = root });
            // Polls port 2525 every 100 ms. Failures on tries 0 to 49 are caught, so after about
            // five seconds the 51st failure propagates.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", 2525).Close();
                    return sink;
                }
                catch (SocketException) when (tries < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        internal static async Task<string> Post(HttpClient client, string address, string form)
        {
            // Values are sent as given and FormUrlEncodedContent encodes them. A value holding '&'
            // or '=' would split wrongly, while an empty one such as DeviceSerialNumber= posts an
            // empty string.
            var pairs = form.Split('&').Select(p => p.Split('=')).Select(p => new KeyValuePair<string, string>(p[0], p[1]));
            var response = await client.PostAsync(address, new FormUrlEncodedContent(pairs));
            return await response.Content.ReadAsStringAsync();
        }

        internal static async Task<HttpClient> LogOn(WebSiteFixture site)
        {
            var client = site.NewClient();
            // The log-on answer is not checked; callers find out from their later requests.
            await Post(client, "/LogOn/LogOn", "UserName=admin@spark.local&Password=Spark@123");
            return client;
        }
    }
}
