using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using System;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        private static int testPointGroupId;

        public List<string> CheckTestPointNameExistAtLocation(int organizationId, string testPointName, List<int> locations)
        {
            using (var db = new DataModelContainer())
            {
                var locationsnames = new List<string>();
                // Rows with Status 3 are skipped here and in the reload below. With no match, an
                // empty list is returned.
                if (db.TestPointMaster.Count(expression => expression.OrganizationId == organizationId
                     && expression.TestPointName == testPointName
                     && (int)expression.Status != (int)TestPointStatus.Deleted) > 0)
                {
                    var testpointlocations = db.TestPointMaster.Where(expression => expression.OrganizationId == organizationId
                    && expression.TestPointName == testPointName
                    && (int)expression.Status != (int)TestPointStatus.Deleted).ToList();
                    // A null locations list throws here, but only when matching test points exist.
                    var locationList = (from point in testpointlocations
                             where (locations.Contains(point.LocationId))
                             select point.LocationId).ToList();

                    // Each site name comes back once, even when several test points share a
                    // location.
                    var result = db.LocationMaster.Where(expression => expression.OrganizationId == organizationId
                     && locationList.Contains(expression.LocationId));

                    locationsnames = result.Select(location => location.LocationName).ToList();
                }
                return locationsnames;
            }
        }

        /// <summary>
        /// E-mails the organization's administrators that a test point lost its last applicable
        /// test type. The mail goes through the SMTP settings of the host's configuration
        /// (system.net/mailSettings); a failure to send is traced and does not stop the caller.
        /// </summary>
        /// <param name="testPoint">The test point left without a test type.</param>
        /// <param name="userId">The user who switched the test type off.</param>
        public void SendEmailToTestPointManger(TestPointMaster testPoint, int userId)
        {
            this.SendToAdministrators(
                testPoint.OrganizationId,
                "Test point without test type",
                string.Format("The last test type of test point '{0}' was switched off by user {1}.", testPoint.TestPointName, userId));
        }

        /// <summary>
        /// E-mails the organization's administrators the names of test points that were made
        /// inactive. Runs on its own task, so a failure to send is traced only.
        /// </summary>
        /// <param name="testPointIds">Ids of the test points made inactive.</param>
        /// <param name="userId">The user whose change made them inactive.</param>
        public void SendNotificationForDeactivatedTestPoints(List<int> testPointIds, int userId)
        {
            using (var db = new DataModelContainer())
            {
                var testPoints = db.TestPointMaster.Where(expression => testPointIds.Contains(expression.TestPointId) && expression.IsCurrent).ToList();
                foreach (var organizationTestPoints in testPoints.GroupBy(testPoint => testPoint.OrganizationId))
                {
                    this.SendToAdministrators(
                        organizationTestPoints.Key,
                        "Test points deactivated",
                        string.Format("User {0} deactivated these test points: {1}.", userId, string.Join(", ", organizationTestPoints.Select(testPoint => testPoint.TestPointName).Distinct())));
                }
            }
        }

        /// <summary>
        /// Sends one mail to every administrator address of the organization (User.GetAdminEmailList).
        /// </summary>
        private void SendToAdministrators(int organizationId, string subject, string body)
        {
            try
            {
                var recipients = new User().GetAdminEmailList(organizationId);
                if (recipients.Count == 0)
                {
                    return;
                }

                using (var mail = new System.Net.Mail.MailMessage())
                using (var smtp = new System.Net.Mail.SmtpClient())
                {
                    recipients.Distinct().ToList().ForEach(address => mail.To.Add(address));
                    mail.Subject = subject;
                    mail.Body = body;
                    smtp.Send(mail);
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception);
            }
        }
    }
}
