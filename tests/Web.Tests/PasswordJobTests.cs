/*
 * Walks new users through the log-on and password pages on fresh clients and checks the text of
 * the answers. Each test adds its own user through AddUser, with an address made unique by ticks.
 * The reset tests start a mail sink on a new temporary folder and read the mailed reset link from
 * the .eml files found there. In finally they kill the sink's process if it still runs.
 */
namespace Web.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;
    using static ServicesFoundationTests;

    /// <summary>
    /// Log-on and passwords as the log-on page runs them: the name first (LogOnUserNameOrEmail),
    /// then the password (LogOn); "Forgot Password" with its mail and the link in it.
    /// </summary>
    [Collection(WebSiteCollection.Name)]
    public class PasswordJobTests
    {
        private readonly WebSiteFixture site;

        public PasswordJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task FirstLogOnSetsThePasswordAndTheNextAsksForIt()
        {
            var email = await this.AddUser("first");
            // The same steps run twice. The first time, the name step reports a password change
            // due and the posted password becomes the user's. The second time it reports none, a
            // wrong password is refused, and the first password logs on.
            foreach (var first in new[] { true, false })
            {
                using (var client = this.site.NewClient())
                {
                    Assert.Contains("\"PasswordChange\":" + first.ToString().ToLower(), await Post(client, "/LogOn/LogOnUserNameOrEmail", "UserName=" + email));
                    if (!first)
                    {
                        Assert.Contains("id=\"errorMessage\"", await Post(client, "/LogOn/LogOn", "UserName=" + email + "&Password=Other@2024"));
                    }

                    // "Object moved" is the body of a redirect, which here marks a log-on that
                    // went through.
                    Assert.Contains("Object moved", await Post(client, "/LogOn/LogOn", "UserName=" + email + "&Password=First@2024"));
                }
            }
        }

        [Fact]
        public async Task ForgotPasswordMailsALinkThatOpensTheResetPage()
        {
            var folder = Path.Combine(Path.GetTempPath(), "spark-mail-" + Guid.NewGuid().ToString("N"));
            var sink = StartSink(this.site.Root, folder);
            try
            {
                var email = await this.AddUser("forgot");
                using (var client = this.site.NewClient())
                {
                    // Before any name step, the forgot page redirects.
                    Assert.Equal(HttpStatusCode.Found, (await client.GetAsync("/Password/ForgotPassword")).StatusCode);
                    await Post(client, "/LogOn/LogOnUserNameOrEmail", "UserName=" + email);
                    // After the name step the forgot page shows the user's address.
                    Assert.Contains("value=\"" + email + "\"", await client.GetStringAsync("/Password/ForgotPassword"));
                    Assert.Contains("Updated Successfully", await Post(client, "/Password/ResetPasswordSendEmail", "LoginName=" + email));
                }

                // Single fails unless exactly one mail in this run's folder holds a reset link.
                var mail = Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText).Single(text => text.Contains("resetpassword"));
                var link = Regex.Match(mail, "href=\"([^\"]*password/resetpassword[^\"]*)\"").Groups[1].Value;
                // A fresh client opens the link, so the link works without the session that asked
                // for it.
                using (var client = this.site.NewClient())
                {
                    Assert.Contains(email + "</p>", await client.GetStringAsync(link));

                    // An empty new password is refused under the organization's (not strong) rule.
                    Assert.Contains("ChgPass_CriteriaErr", await Post(client, "/Password/SubmitResetPassword", "NewPassword=&ReenterPassword=&userName=" + email));
                }
            }
            finally
            {
                if (!sink.HasExited)
                {
                    sink.Kill();
                }
            }
        }

        [Fact]
        public async Task ResetMailAskedAsTheLoggedInUserDoesNotLogOnAVisitorWhoOpenedTheResetLink()
        {
            var folder = Path.Combine(Path.GetTempPath(), "spark-mail-" + Guid.NewGuid().ToString("N"));
            var sink = StartSink(this.site.Root, folder);
            try
            {
                var email = await this.AddUser("visitor");
                using (var client = this.site.NewClient())
                {
                    await Post(client, "/LogOn/LogOnUserNameOrEmail", "UserName=" + email);
                    await Post(client, "/LogOn/LogOn", "UserName=" + email + "&Password=First@2024");
                }

                // The user logged on only in the first client; this second client never logs on.
                using (var client = this.site.NewClient())
                {
                    Assert.Contains("Updated Successfully", await Post(client, "/Password/ResetPasswordSendEmail", "LoginName=" + email));
                    var mail = Directory.GetFiles(folder, "*.eml").Select(File.ReadAllText).Single(text => text.Contains("resetpassword"));
                    await client.GetStringAsync(Regex.Match(mail, "href=\"([^\"]*password/resetpassword[^\"]*)\"").Groups[1].Value);

                    // No one is logged on in this session, so the flag logs no one on.
                    Assert.Contains("Updated Successfully", await Post(client, "/Password/ResetPasswordSendEmail", "LoginName=" + email + "&fromLoggedInUser=true"));
                    // The user list redirects, and the target of the redirect has the password
                    // field, so this session is still not logged on.
                    var response = await client.GetAsync("/Masters/User/List");
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                    Assert.Contains("name=\"Password\"", await client.GetStringAsync(response.Headers.Location));
                }
            }
            finally
            {
                if (!sink.HasExited)
                {
                    sink.Kill();
                }
            }
        }

        private async Task<string> AddUser(string name)
        {
            // The ticks keep the address unique across users and runs.
            var email = name + DateTime.Now.Ticks + "@spark.org";
            using (var admin = await LogOn(this.site))
            {
                Assert.Contains("Added Successfully", await Post(admin, "/Masters/User/Add", "FirstName=Fay&LastName=Lund&Email=" + email + "&RoleLevel=3&Status=1&IsLoginRequired=true&LanguagePreference=1"));
            }

            return email;
        }
    }
}
