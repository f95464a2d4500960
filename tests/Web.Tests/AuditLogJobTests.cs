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
                    // The administrator role (3) gets read, then full access to the activity log (feature 9).
                    var profile = await client.GetStringAsync("/Masters/User/UserProfile");
                    foreach (var access in new[] { "IsReadAccess", "IsAdminAccess" })
                    {
                        await PageForms.Post(client, profile, "SaveRolePermissions", "featurePermissionModels[0].RoleId=3", "featurePermissionModels[0].FeaturePermissions[0].FeatureId=9", "featurePermissionModels[0].FeaturePermissions[0]." + access + "=true");
                    }

                    var index = await client.GetStringAsync("/Masters/AuditLog/Index");
                    var list = await PageForms.Post(client, index, "GetAuditLog");
                    var entry = Regex.Match(list, "\"AuditLogId\":(\\d+),\"FullName\":\"Spark Administrator\",\"ModuleName\":\"User role management\",\"Date\":\"\\\\/Date\\(");
                    Assert.True(entry.Success, list);

                    await PageForms.Post(client, index, "GetAuditLogDetails", "auditLogId=" + entry.Groups[1].Value);
                    Assert.Contains("<td>Activity log</td><td>FeaturePermission_ReadAccess</td><td>FeaturePermission_FullAccess</td>", await client.GetStringAsync("/Masters/AuditLog/RolePermissions"));
                }
            });
        }
    }
}
