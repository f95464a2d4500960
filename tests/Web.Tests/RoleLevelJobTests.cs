/*
 * For each role level from 5 to 8, adds a user through the add-user endpoint as the administrator
 * and logs that user on with a separate client. A tick-count tag keeps the emails and the device
 * serial unique per run. It then starts the local SMTP sink and inserts a device-sync row dated 40
 * days back. It calls the services' notification endpoint directly and expects exactly one
 * captured mail, addressed to the level-7 user and naming the device. Everything runs inside
 * PageForms.WithWizardDone.
 */
namespace Web.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Xunit;
    using static ServicesFoundationTests;

    /// <summary>
    /// The organization's roles of levels 5 to 8 (the seed's copies of the application's template
    /// roles): a user of each is added from the user page and logs on, and the supervisor (level 7)
    /// is mailed the devices not synced lately, as a scheduler tick has them sent.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class RoleLevelJobTests
    {
        private readonly WebSiteFixture site;

        public RoleLevelJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task UsersOfLevelsFiveToEightAreAddedAndLogOnAndTheSupervisorIsMailedTheDevicesNotSynced()
        {
            var tag = DateTime.Now.Ticks.ToString();
            return PageForms.WithWizardDone(this.site, async () =>
            {
                using (var admin = await PageForms.LogOn(this.site))
                {
                    var page = await admin.GetStringAsync("/Masters/User/Add");
                    foreach (var level in new[] { 5, 6, 7, 8 })
                    {
                        // The add page must offer each level as an option before a user of it is
                        // posted.
                        Assert.Contains("<option value=\"" + level + "\">", page);
                        var email = "level" + level + "." + tag + "@spark.org";
                        Assert.Contains("Added Successfully", await Post(admin, "/Masters/User/Add", "FirstName=Lev&LastName=El&Email=" + email + "&RoleLevel=" + level + "&Status=1&IsLoginRequired=true&LanguagePreference=1&PlantIds=1&PrimaryLocation=1"));
                        using (var user = this.site.NewClient())
                        {
                            // Log-on is two steps, the user name or email first and then the
                            // password, on the same client.
                            await Post(user, "/LogOn/LogOnUserNameOrEmail", "UserName=" + email);
                            // The redirect's body text marks a successful log-on.
                            Assert.Contains("Object moved", await Post(user, "/LogOn/LogOn", "UserName=" + email + "&Password=Level@2024"));
                        }
                    }
                }

                var folder = Path.Combine(Path.GetTempPath(), "spark-mail-" + tag);
                var sink = StartSink(this.site.Root, folder);
                try
                {
                    // IsAdminNotified 0 with a sync 40 days old makes the device a candidate for
                    // the notice; the trailing SELECT changes() gives Row the row it asserts on.
                    PageForms.Row(this.site, "INSERT INTO DeviceSyncDetails (OrganizationId, DeviceSerialNumber, DeviceName, LastSyncTime, SyncMode, SyncBy, IsAdminNotified) VALUES (1, @p0, 'Dock', datetime('now', '-40 days'), 1, 2, 0); SELECT changes()", "SN" + tag);
                    using (var client = new HttpClient())
                    {
                        var answer = await client.PostAsync("http://127.0.0.1:8081/OrganizationConfigurationService.svc/NotifyAdminForDeviceNotSync", new StringContent("{}", Encoding.UTF8, "application/json"));
                        Assert.True(answer.IsSuccessStatusCode);
                    }

                    // Single fails on zero or several matches; the CRLF after the address keeps a
                    // longer address that starts the same from matching.
                    var mail = Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText).Single(text => text.Contains("To: level7." + tag + "@spark.org\r\n"));
                    Assert.Contains("SN" + tag, mail);
                }
                finally
                {
                    // The sink is killed even when the endpoint call or the mail checks fail.
                    sink.Kill();
                }
            });
        }
    }
}
