using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;

using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary> Key value pair extractor class </summary>
    public class KeyValueExtractor
    {
        /// <summary>
        /// Sets the locale information to thread current culture
        /// </summary>
        /// <param name="parameters">key value pair of string array</param>
        public static void SetLocaleInformation(Dictionary<string, string> parameters)
        {
            // When no key matches, FirstOrDefault returns default(KeyValuePair), whose Key is
            // null. The comparison is ordinal-insensitive: it is culture-sensitive and
            // case-sensitive.
            KeyValuePair<string, string> localeInformation = parameters.FirstOrDefault(expression => string.Compare(expression.Key, Constants.LocaleKey) == 0);
            if (localeInformation.Key != null)
            {
                // An unknown culture name throws CultureNotFoundException. Only the current thread
                // changes, so later formatting on other threads is unaffected.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(localeInformation.Value);
                // The UI culture follows so that resource lookups use the same language as
                // formatting.
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
        }

        /// <summary>
        /// Sets the locale information to thread current culture
        /// </summary>
        /// <param name="language">localization language</param>
        public static void SetLocaleInformation(string language)
        {
            // A null or empty language leaves the thread culture unchanged.
            if (!string.IsNullOrEmpty(language))
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(language);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
        }

        /// <summary>
        /// Sets the locale information to thread current culture
        /// </summary>
        /// <param name="parameters">key value pair of string array</param>
        public static void SetLocaleInformation(List<KeyValuePair<string, string>> parameters)
        {
            // If the list holds the locale key more than once, the first entry wins.
            KeyValuePair<string, string> localeInformation = parameters.FirstOrDefault(expression => string.Compare(expression.Key, Constants.LocaleKey) == 0);
            if (localeInformation.Key != null)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(localeInformation.Value);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
        }

        /// <summary>
        /// Gets the organization name parameter from the parameter
        /// </summary>
        /// <param name="parameters">key value pair of string array</param>
        /// <returns>organization name as string</returns>
        public static string GetOrganizationNameParameter(Dictionary<string, string> parameters)
        {
            // A missing key yields an empty string, but a key that is present with a null value
            // yields null.
            string organizationName = string.Empty;
            KeyValuePair<string, string> organizationInformation = parameters.FirstOrDefault(expression => string.Compare(expression.Key, Constants.OrganizationNameKey) == 0);
            if (organizationInformation.Key != null)
            {
                organizationName = organizationInformation.Value;
            }

            return organizationName;
        }

        /// <summary>
        /// Gets the organization name parameter from the parameter
        /// </summary>
        /// <param name="parameters">key value pair of string array</param>
        /// <returns>organization name as string</returns>
        public static string GetOrganizationNameParameter(List<KeyValuePair<string, string>> parameters)
        {
            string organizationName = string.Empty;
            KeyValuePair<string, string> organizationInformation = parameters.FirstOrDefault(expression => string.Compare(expression.Key, Constants.OrganizationNameKey) == 0);
            if (organizationInformation.Key != null)
            {
                organizationName = organizationInformation.Value;
            }

            return organizationName;
        }

        /// <summary>
        /// Gets the time zone parameter from the parameter
        /// </summary>
        /// <param name="parameters">key value pair of string array</param>
        /// <returns>time zone name as string</returns>
        public static string GetTimeZoneNameParameter(List<KeyValuePair<string, string>> parameters)
        {
            string timeZoneName = string.Empty;
            // List.Find returns a default pair when nothing matches, so the null-key check detects
            // absence.
            KeyValuePair<string, string> timeZoneInformation = parameters.Find(expression => string.Compare(expression.Key, Constants.TimeZoneNameKey) == 0);
            if (timeZoneInformation.Key != null)
            {
                timeZoneName = timeZoneInformation.Value;
            }

            return timeZoneName;
        }

        /// <summary>
        /// Gets the incremental data fetching parameter from the parameter
        /// </summary>
        /// <param name="parameters">key value pair of string array</param>
        /// <returns>bitoption as short</returns>
        public static short GetIncrementalDataFetchingParameter(List<KeyValuePair<string, string>> parameters)
        {
            // A missing key gives 0. Convert.ToInt16 returns 0 for a null value, throws
            // FormatException on non-numeric text, and throws OverflowException outside
            // -32768..32767.
            short bitOption = 0;
            KeyValuePair<string, string> timeZoneInformation = parameters.Find(expression => string.Compare(expression.Key, Constants.IncreamentalDataFetchingKey) == 0);
            if (timeZoneInformation.Key != null)
            {
                bitOption = System.Convert.ToInt16(timeZoneInformation.Value);
            }

            return bitOption;
        }

        /// <summary>
        /// Gets the Email Id parameter from the parameter
        /// </summary>
        /// <param name="notificationInformation">key value pair of string array</param>
        /// <returns>email id as string</returns>
        public static List<string> GetEmailId(List<KeyValuePair<string, string>> notificationInformation)
        {
            List<string> emailId = new List<string>();
            // Compared against the enum member's name, "SendTo".
            KeyValuePair<string, string> emailDetails = notificationInformation.Find(expression => string.Compare(expression.Key, NotificationKey.SendTo.ToString()) == 0);
            if (emailDetails.Key != null)
            {
                // "a;b;;c" gives ["a","b","c"]. Entries are not trimmed, so "a; b" gives "a" and "
                // b". A missing key returns an empty list.
                emailId = emailDetails.Value.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            return emailId;
        }
    }
}
