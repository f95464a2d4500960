using System;
using System.Globalization;
using System.Linq;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Date helpers the business services call.
    /// </summary>
    public static partial class CommonFunctions
    {
        /// <summary>
        /// The date format and 24-hour flag of a user: those of the user's primary location when
        /// it has preferences, else the organization's.
        /// </summary>
        public static Tuple<string, bool> getDateAndTimeFormat(int orgId, int userId)
        {
            using (Entities.DataModelContainer dcontext = new Entities.DataModelContainer())
            {
                int? locationId = GetUserPrimaryLocationId(dcontext, orgId, userId);
                var preference = dcontext.LocationPreference.FirstOrDefault(x => x.OrganizationId == orgId && x.LocationId == locationId);
                if (preference != null && !string.IsNullOrEmpty(preference.DateFormat))
                {
                    return new Tuple<string, bool>(preference.DateFormat, preference.IsMilitaryTime.GetValueOrDefault());
                }
            }

            return getDateAndTimeFormat(orgId);
        }

        /// <summary>
        /// A date in the given format, without a time zone name.
        /// </summary>
        public static string getDateString(DateTime? date, Tuple<string, bool> dateTimeFormat)
        {
            return getDateString(date, dateTimeFormat, string.Empty, false, string.Empty);
        }

        /// <summary>
        /// A date in the given format with a 24-hour time, followed by the time zone's short name.
        /// </summary>
        public static string getMilitrayDateString(DateTime? date, Tuple<string, bool> dateTimeFormat, string timeZoneShortName, bool isDateConvertedToOrgTimeZone, string orgTimeZoneShortName)
        {
            return getDateString(date, new Tuple<string, bool>(dateTimeFormat.Item1, true), timeZoneShortName, isDateConvertedToOrgTimeZone, orgTimeZoneShortName);
        }

        /// <summary>
        /// The first and last day of a date option (DashboardDateFilterOption: 1 today ... 10 last
        /// year), counted from the given local time. Another option gives that day twice.
        /// </summary>
        public static Tuple<DateTime, DateTime> GetSelectedDateRange(short dateOption, DateTime currentLocalTime)
        {
            DateTime today = currentLocalTime.Date;
            DateTime from = today;
            DateTime to = today;
            int quarter = (today.Month - 1) / 3;
            switch ((DashboardDateFilterOption)dateOption)
            {
                case DashboardDateFilterOption.Yesterday:
                    from = to = today.AddDays(-1);
                    break;
                case DashboardDateFilterOption.ThisWeek:
                    from = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
                    break;
                case DashboardDateFilterOption.LastWeek:
                    from = today.AddDays(-(((int)today.DayOfWeek + 6) % 7) - 7);
                    to = from.AddDays(6);
                    break;
                case DashboardDateFilterOption.ThisMonth:
                    from = new DateTime(today.Year, today.Month, 1);
                    break;
                case DashboardDateFilterOption.LastMonth:
                    to = new DateTime(today.Year, today.Month, 1).AddDays(-1);
                    from = new DateTime(to.Year, to.Month, 1);
                    break;
                case DashboardDateFilterOption.ThisQuarter:
                    from = new DateTime(today.Year, (quarter * 3) + 1, 1);
                    break;
                case DashboardDateFilterOption.LastQuarter:
                    to = new DateTime(today.Year, (quarter * 3) + 1, 1).AddDays(-1);
                    from = new DateTime(to.Year, to.Month, 1).AddMonths(-2);
                    break;
                case DashboardDateFilterOption.ThisYear:
                    from = new DateTime(today.Year, 1, 1);
                    break;
                case DashboardDateFilterOption.LastYear:
                    from = new DateTime(today.Year - 1, 1, 1);
                    to = new DateTime(today.Year - 1, 12, 31);
                    break;
            }

            return new Tuple<DateTime, DateTime>(from, to);
        }

        /// <summary>
        /// The time zone of a user's primary location, else the organization's.
        /// </summary>
        public static string GetUserPrimaryLocationTimeZone(int orgId, int userId)
        {
            using (Entities.DataModelContainer dcontext = new Entities.DataModelContainer())
            {
                int? locationId = GetUserPrimaryLocationId(dcontext, orgId, userId);
                string timezone = dcontext.LocationMaster.Where(x => x.OrganizationId == orgId && x.LocationId == locationId && x.IsCurrent).Select(x => x.Timezone).FirstOrDefault();
                if (string.IsNullOrEmpty(timezone))
                {
                    timezone = dcontext.OrganizationConfiguration.Where(x => x.OrganizationId == orgId).Select(x => x.TimezoneName).FirstOrDefault();
                }

                return timezone;
            }
        }

        private static int? GetUserPrimaryLocationId(Entities.DataModelContainer dcontext, int orgId, int userId)
        {
            return dcontext.EntityLocationMapping
                .Where(x => x.OrganizationId == orgId && x.EntityType == (int)LocationMapping.UserWise && x.EntityID == userId)
                .Select(x => x.PrimaryLocationId ?? x.LocationId)
                .FirstOrDefault();
        }
    }
}
