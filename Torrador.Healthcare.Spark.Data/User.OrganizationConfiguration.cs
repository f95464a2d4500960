using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        /// <summary>
        /// Get user's organization configuration values that are timeZone and date format
        /// </summary>
        /// <returns>string configuration values for timeZone and date format</returns>
        public KeyValuePair<string, string> GetUserOrganziationConfigurationDetails(string loginName)
        {
            KeyValuePair<string, string> dictConfiguration;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                UserMaster user = dbContext.UserMaster.FirstOrDefault(expression => expression.LoginName == loginName);
                if (user != null)
                {
                    long organizationId = user.DefaultOrganization;
                    // The query runs inside the using block, before the context is disposed.
                    IQueryable<OrganizationConfiguration> orgConfiguration = dbContext.OrganizationConfiguration.Where(x =>
                        x.OrganizationId == organizationId);
                    var configuration = orgConfiguration.Select(x => new { x.DateFormat, x.TimezoneName });
                    // Key is the date format and value the time zone name. No configuration rows
                    // yields a pair with both null; otherwise the first configuration row is used.
                    dictConfiguration = configuration.AsEnumerable().Select(item => new KeyValuePair<string, string>(item.DateFormat, item.TimezoneName)).FirstOrDefault();
                }
                else
                {
                    // An unknown user gets a "default" date format marker with an empty time zone.
                    dictConfiguration = new KeyValuePair<string, string>("default", "");
                }
            }
            return dictConfiguration;
        }
    }
}
