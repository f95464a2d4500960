/*
 * Reads an organization's date format and 24-hour flag, turns a date into text with a time zone
 * short name, and finds a zone's short name in TimezoneMaster. Each lookup opens and disposes its
 * own DataModelContainer.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public static partial class CommonFunctions
    {
        public static Tuple<string, bool> getDateAndTimeFormat(int orgId)
        {
            using (Entities.DataModelContainer dcontext = new Entities.DataModelContainer())
            {
                var format = dcontext.OrganizationConfiguration.Where(x => x.OrganizationId == orgId).FirstOrDefault();
                // Item1 is the date pattern, and Item2 being true makes getDateString use 24-hour
                // time.
                return new Tuple<string, bool>(format.DateFormat, format.IsMilitaryTime);
            }
        }

        public static string getDateString(DateTime? date, Tuple<string, bool> dateTimeFormat, string timeZoneShortName, bool isDateConvertedToOrgTimeZone, string orgTimeZoneShortName)
        {
            string result = "";

            if (date != null)
            {
                if (dateTimeFormat.Item2)
                {
                    // The pattern gets " H:mm", so 2:05 PM prints as 14:05, followed by the
                    // organization's zone name when the date was converted and the given zone name
                    // otherwise.
                    result = ((DateTime)date).ToString(dateTimeFormat.Item1 + " H:mm", new DateTimeFormatInfo()) + " " + (isDateConvertedToOrgTimeZone == true ? orgTimeZoneShortName : timeZoneShortName);
                }
                else
                {
                    // With " h:mmtt" and the designators set here, 2:05 PM prints as 2:05PM.
                    result = ((DateTime)date).ToString(dateTimeFormat.Item1 + " h:mmtt", new DateTimeFormatInfo() { AMDesignator = "AM", PMDesignator = "PM" }) + " " + (isDateConvertedToOrgTimeZone == true ? orgTimeZoneShortName : timeZoneShortName);
                }
            }
            // A null date gives an empty string, and Trim drops the trailing space when the zone
            // name is empty.
            return result.Trim();
        }


        public static string getTimeZoneShortName(string timezone)
        {
            using (Entities.DataModelContainer dcontext = new Entities.DataModelContainer())
            {
                string result = string.Empty;
                var timeZoneShortName = dcontext.TimezoneMaster.Where(expression => expression.Timezone == timezone).FirstOrDefault();
                if (timeZoneShortName != null)
                {
                    result = timeZoneShortName.TimeZoneShortName;
                }
                // Empty when no TimezoneMaster row matches the zone.
                return result;
            }
           
        }
    }
}
