/*
 * Checks through the site's forms that changing one role's access to one feature writes an audit
 * log entry, and that the entry's detail shows the access before and after. Saving the seeded
 * access unchanged must write nothing. Three saves then step the access from none to read to full,
 * and each one is read back from the log list and from its detail page.
 */
namespace Web.Tests
{
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;

    [Collection(WebSiteCollection.Name)]
    public class AuditLogJobTests
    {
        private readonly WebSiteFixture site;

        public AuditLogJobTests(WebSiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public Task RolePermissionChangeIsListedWithItsUserAndDateAndShownBeforeAndAfter()
        {
            return PageForms.WithWizardDone(this.site, async () =>
            {
                using (var client = await PageForms.LogOn(this.site))
                {
                    // The administrator role (3), as seeded, saved unchanged leaves no entry; then no access,
                    // read and full access to the activity log (feature 9) each show the access before and after.
                    var profile = await client.GetStringAsync("/Masters/User/UserProfile");
                    var index = await client.GetStringAsync("/Masters/AuditLog/Index");
                    await PageForms.Post(client, profile, "SaveRolePermissions", "featurePermissionModels[0].RoleId=3", "featurePermissionModels[0].FeaturePermissions[0].FeatureId=9", "featurePermissionModels[0].FeaturePermissions[0].IsAdminAccess=true");
                    Assert.DoesNotContain("User role management", await PageForms.Post(client, index, "GetAuditLog"));
                    // The starting value is the seeded full access. Each pass checks the change
                    // from the previous access to the new one, so none, read and full must run in
                    // this order.
                    var before = "FeaturePermission_FullAccess";
                    foreach (var (access, shown) in new[] { ("IsNoAccess", "FeaturePermission_NoAccess"), ("IsReadAccess", "FeaturePermission_ReadAccess"), ("IsAdminAccess", "FeaturePermission_FullAccess") })
                    {
                        await PageForms.Post(client, profile, "SaveRolePermissions", "featurePermissionModels[0].RoleId=3", "featurePermissionModels[0].FeaturePermissions[0].FeatureId=9", "featurePermissionModels[0].FeaturePermissions[0]." + access + "=true");
                        var list = await PageForms.Post(client, index, "GetAuditLog");
                        // Takes the first entry in the list for this module by the administrator,
                        // and captures its AuditLogId for the details request.
                        var entry = Regex.Match(list, "\"AuditLogId\":(\\d+),\"FullName\":\"Spark Administrator\",\"ModuleName\":\"User role management\",\"Date\":\"\\\\/Date\\(");
                        Assert.True(entry.Success, list);

                        // The RolePermissions page read next is expected to show this entry, so
                        // this post has to come first. Its own answer is not checked.
                        await PageForms.Post(client, index, "GetAuditLogDetails", "auditLogId=" + entry.Groups[1].Value);
                        Assert.Contains("<td>Activity log</td><td>" + before + "</td><td>" + shown + "</td>", await client.GetStringAsync("/Masters/AuditLog/RolePermissions"));
                        // The access just set becomes the before value for the next pass.
                        before = shown;
                    }
                }
            });
        }
    }
}
