/*
 * Static helpers for the web layer, most of which read the signed-in UserModel from the ASP.NET
 * session under "LoggedInUser" and the workflow id under "WorkFlowId". Locale helpers turn the
 * user's preferences into culture settings, a cookie and name/value pairs for service calls, and
 * GetResourceKeyValue fetches localized text for the UI culture that SetCulture puts on the
 * thread. Each service call gets a channel from ServiceHelper, first replaces the process-wide
 * server certificate callback, and then sends a MessageDetail built by GetMessageDetailInstance.
 * Configuration-step helpers keep the session user's setup step in line with the service and send
 * users to the page for that step, while permission helpers read the permission lists held on the
 * session user. Enum helpers turn enum values and their descriptions into dropdown items or
 * key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Web.Security;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// Common functions
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// The name a new sample plan starts with, before the user gives one.
        /// </summary>
        public static readonly string DefaultPlanName = string.Empty;

        /// <summary>
        /// This function will return culture, for which locale information is required
        /// </summary>
        /// <param name="loggedInUser">User object </param>
        /// <returns>Culture, for setting locale information</returns>
        public static string GetLanguageInformation(UserModel loggedInUser)
        {
            // Falls back to "en-US" when there is no user, no preferences or an empty preferred
            // locale, so callers always get a culture name.
            string preferredLocale = "en-US";
            // The checks run left to right and stop at the first false one, so Preferences is
            // never read on a null user and PreferredLocale is never read on null preferences.
            if (loggedInUser != null && loggedInUser.Preferences != null && !string.IsNullOrEmpty(loggedInUser.Preferences.PreferredLocale))
            {
                preferredLocale = loggedInUser.Preferences.PreferredLocale;
            }

            return preferredLocale;
        }

        /// <summary>
        /// Get locale information to be used in service calling
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetLocaleInformation(UserModel loggedInUser = null)
        {
            // Callers read the result by the keys "Locale" and "OrganizationName", so both keys
            // are always added.
            var locale = new Dictionary<string, string>();

            var preferredLocale = "en-US";
            var organizationName = "Contoso";
            // The organization name is taken from the user only when a preferred locale is also
            // set; a user with an empty locale keeps both defaults, including the default
            // organization name.
            if (loggedInUser != null && loggedInUser.Preferences != null && !string.IsNullOrEmpty(loggedInUser.Preferences.PreferredLocale))
            {
                preferredLocale = loggedInUser.Preferences.PreferredLocale;
                // This can be null or empty if the user's DefaultOrganizationName is; no further
                // check is made here.
                organizationName = loggedInUser.DefaultOrganizationName;
            }

            // Dictionary.Add would throw on a repeated key, but each key is added once on a fresh
            // dictionary.
            locale.Add("Locale", preferredLocale);
            locale.Add("OrganizationName", organizationName);

            return locale;
        }

        /// <summary>
        /// Sets culture of current thread
        /// </summary>
        public static void SetCulture(string preferredLocale)
        {
            //Set culture for UI
            HttpCookie cookie = new HttpCookie("UserLanguage");

            // Puts the chosen locale in the "UserLanguage" response cookie so the browser sends it
            // back on later requests; Set replaces any cookie of the same name already in the
            // response.
            cookie.Value = preferredLocale;
            // Needs a live HttpContext, so this method only works inside a web request.
            HttpContext.Current.Response.Cookies.Set(cookie);

            //Set culture to "en" as to ensure that
            //client format is set to en-US only
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en");
            // CurrentCulture (number and date formatting) stays fixed to the specific culture
            // created from "en", while CurrentUICulture follows the user's locale, so resource
            // lookups such as GetResourceKeyValue return translated text but parsing and
            // formatting do not change. The CultureInfo constructor throws
            // CultureNotFoundException for an unknown locale name.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(preferredLocale);
        }

        /// <summary>
        /// Get locale information to be used in service calling
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetLocaleInformationS(UserModel loggedInUser)
        {
            // Same data and fallback rules as GetLocaleInformation, but returned as an ordered
            // list of pairs with "Locale" first and "OrganizationName" second.
            var locale = new List<KeyValuePair<string, string>>();

            var preferredLocale = "en-US";
            var organizationName = "Contoso";
            // As in GetLocaleInformation, the organization name comes from the user only when the
            // preferred locale is non-empty.
            if (loggedInUser != null && loggedInUser.Preferences != null && !string.IsNullOrEmpty(loggedInUser.Preferences.PreferredLocale))
            {
                preferredLocale = loggedInUser.Preferences.PreferredLocale;
                organizationName = loggedInUser.DefaultOrganizationName;
            }

            locale.Add(new KeyValuePair<string, string>("Locale", preferredLocale));
            locale.Add(new KeyValuePair<string, string>("OrganizationName", organizationName));

            return locale;
        }

        /// <summary>
        /// Logs exception using logger.
        /// </summary>
        /// <param name="exception">Exception object.</param>
        /// <param name="source">Source function, which throws exception</param>
        /// <returns>Message to be displayed to user</returns>
        public static string LogException(Exception exception, string source)
        {
            // The log is written under an organization name: the signed-in user's default
            // organization if there is one, otherwise the built-in default name.
            string defaultLogOrganizationName = "Contoso";

            // Reads the session directly, so this requires a current HttpContext with session
            // state; a missing user just keeps the default name.
            if (System.Web.HttpContext.Current.Session["LoggedInUser"] != null)
            {
                defaultLogOrganizationName = ((UserModel)System.Web.HttpContext.Current.Session["LoggedInUser"]).DefaultOrganizationName;
            }

            // Stays empty for a ProtocolException whose inner exception is not a WebException,
            // because that branch sets nothing in that case.
            string responseMessage = string.Empty;

            // FaultException and ProtocolException both derive from CommunicationException, so
            // they must be tested before the CommunicationException branch or they would fall into
            // it and get the generic communication message.
            var faultException = exception as FaultException;
            if (faultException != null)
            {
                // Service faults carry a message meant for the user, so it is returned as it is
                // and is not written to the log.
                responseMessage = exception.Message;
            }
            else if (exception is ProtocolException)
            {
                // The is-check above guarantees this cast succeeds, so only the inner WebException
                // can be null in the next test.
                var protocolException = exception as ProtocolException;
                var webException = protocolException.InnerException as WebException;

                if (protocolException != null && webException != null)
                {
                    // Reads the raw HTTP error body the service sent back; the reader and the
                    // response stream are not disposed here.
                    responseMessage = new StreamReader(webException.Response.GetResponseStream()).ReadToEnd();
                    var serializer = new JavaScriptSerializer();
                    MessageDetail messageDetail = null;

                    try
                    {
                        // Tries to read the body as JSON MessageDetail; a body that is not valid
                        // JSON or does not match the type throws one of the exceptions caught
                        // below.
                        messageDetail = serializer.Deserialize<MessageDetail>(responseMessage);
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    // Uses the service's ErrorMessage when the body deserialized, otherwise the
                    // exception's own message. For example, a JSON body with ErrorMessage "Plan
                    // not found" returns that text, and an HTML error page returns
                    // exception.Message.
                    responseMessage = messageDetail != null ? messageDetail.ErrorMessage : exception.Message;
                }
            }
            else if (exception is CommunicationException)
            {
                // Only this branch and the one below write to the log; fault and protocol errors
                // are returned without logging.
                LogException(exception, source, defaultLogOrganizationName);
                // Other communication failures, such as an unreachable endpoint, show a localized
                // communication error instead of technical details.
                responseMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.Service_CommunicationError;
            }
            else
            {
                // Any other exception is logged with its source and replaced by a localized
                // general message, so internal details never reach the returned text.
                LogException(exception, source, defaultLogOrganizationName);
                responseMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.General_Exception;
            }

            return responseMessage;
        }

        /// <summary>
        /// This function is to log exception
        /// </summary>
        /// <param name="exception">exception object.</param>
        /// <param name="source">Source</param>
        /// <param name="defaultLogOrganizationName">default organization name</param>
        private static void LogException(Exception exception, string source, string defaultLogOrganizationName)
        {
            // A new logger is built on every call from the "logFileBasePath" and "logFileName" app
            // settings, scoped to the given organization name.
            Common.Logging.Logger logger =
                             new Common.Logging.Logger(
                                 System.Configuration.ConfigurationManager.AppSettings["logFileBasePath"],
                                 defaultLogOrganizationName,
                                 System.Configuration.ConfigurationManager.AppSettings["logFileName"]);

            // Always logs at Error level, together with the exception and the name of the failing
            // source.
            logger.Log(Common.Logging.Category.Error, exception, source);
        }

        /// <summary>
        /// Updates current step
        /// </summary>
        /// <param name="currentStep">Current step</param>
        /// <param name="forceUpdateStep">Used to specify whether to force step to its value,
        /// even if it is less than previous value</param>
        /// <param name="loggedInUser">cuurent user</param>
        public static void UpdateCurrentStep(short currentStep, UserModel loggedInUser, bool forceUpdateStep = false)
        {
            // Once setup is complete, steps are never sent to the service or written to the
            // session again. This reads loggedInUser before the null check below, so the caller
            // must pass a user.
            if (loggedInUser.IsConfigurationComplete)
            {
                return;
            }

            IOrganizationService objIOrganizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();

            // Default used only when the user has no preferences object.
            var preferredLocale = "en-us";
            // Step 9 follows the last setup step (8, sample plan setup, in RedirectToStep), so
            // reaching it marks configuration complete on the service and in the session.
            var configurationComplete = currentStep == 9;

            if (loggedInUser != null && loggedInUser.Preferences != null)
            {
                // Unlike GetLanguageInformation, this takes PreferredLocale whenever Preferences
                // exists, even if that value is null or empty.
                preferredLocale = loggedInUser.Preferences.PreferredLocale;
            }

            // Replaces the process-wide certificate callback for every outbound HTTPS call; it
            // accepts a server certificate only when there are no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == System.Net.Security.SslPolicyErrors.None;
            };

            MessageDetail message = GetMessageDetailInstance(false);
            // The service is told whether to force the step; the session is then updated with the
            // same rules in UpdateCurrentStepInSession, so the two stay in step.
            objIOrganizationService.UpdateCurrentStep(message, currentStep, configurationComplete, preferredLocale, forceUpdateStep);

            // Update step in session object also
            UpdateCurrentStepInSession(loggedInUser, currentStep, configurationComplete, forceUpdateStep);
        }

        /// <summary>
        /// Get the feature permission level
        /// </summary>
        /// <param name="task">common task</param>
        /// <returns>Permission level </returns>
        public static Common.PermissionLevel GetFeaturePermissionLevel(Common.CommonTask task)
        {
            // Reads the permission list stored on the session user; a missing user leaves the
            // level at None.
            UserModel userDetail = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            Common.PermissionLevel permissionLevel = Common.PermissionLevel.None;
            if (userDetail != null)
            {
                // Find returns the first entry whose CommonTaskId equals the enum's integer value,
                // or null if there is none.
                CommonTaskPermissionModel commonTask = userDetail.CommonTaskPermissions.Find(expression => expression.CommonTaskId == (int)task);
                if (commonTask != null)
                {
                    permissionLevel = (Common.PermissionLevel)commonTask.Permission;
                }
            }

            // A missing task entry and an explicit None both count as no access.
            if (permissionLevel == Common.PermissionLevel.None)
            {
                // The single-argument Redirect ends the response, so the current request stops
                // here and the return below is reached only for a level other than None.
                HttpContext.Current.Response.Redirect("~/home/unauthorized");
            }

            return permissionLevel;
        }

        /// <summary>
        /// Get the role feature permission level
        /// </summary>
        /// <param name="feature">feature name</param>
        /// <returns>Permission level </returns>
        public static Common.PermissionLevel GetRoleFeaturePermissionLevel(Common.RoleFeature feature)
        {
            // Unlike GetFeaturePermissionLevel, this only returns the level and leaves None for
            // the caller to handle; it never redirects.
            UserModel userDetail = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            Common.PermissionLevel permissionLevel = Common.PermissionLevel.None;
            if (userDetail != null)
            {
                // Looks the feature up by its integer id in the session user's role-feature list;
                // no matching entry yields None.
                PermissionMasterModel rolefeature = userDetail.RoleFeaturePermissions.Find(expression => expression.FeatureId == (int)feature);
                if (rolefeature != null)
                {
                    permissionLevel = (Common.PermissionLevel)rolefeature.Permission;
                }
            }

            return permissionLevel;
        }

        /// <summary>
        /// Check for the step and redirect the page accordingly
        /// </summary>
        /// <param name="pageStep">pageStep</param>
        public static void RedirectToStep(short pageStep)
        {
            // Assumes a user is in the session; a missing user would throw a
            // NullReferenceException on the next line.
            UserModel loggedInUser = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            int currentStep = loggedInUser.DefaultOrganizationConfigurationStep;

            // Redirects only when setup is unfinished and the page's step is ahead of the user's
            // saved step. For example, saved step 4 and pageStep 6 sends the user to location
            // setup, while pageStep 3 or a completed setup lets the page load.
            if (!loggedInUser.IsConfigurationComplete && currentStep < pageStep)
            {
                // Each case sends the user to the page for the step they have reached, so setup
                // pages are visited in order.
                switch (currentStep)
                {
                    case 0: // Introduction
                        HttpContext.Current.Response.Redirect("~/home/Introduction1");
                        break;
                    case 1: // Organization setup
                        HttpContext.Current.Response.Redirect("~/Configuration/OrganizationConfiguration/OrganizationConfiguration");
                        break;
                    case 2: // User Setup
                        HttpContext.Current.Response.Redirect("~/Masters/User/List");
                        break;
                    case 3: // Data Migration
                        HttpContext.Current.Response.Redirect("~/Masters/DataMigration/Index");
                        break;
                    case 4: // Location Setup
                        HttpContext.Current.Response.Redirect("~/Masters/Location/GetLocationDetails");
                        break;
                    case 5: // Variable Setup
                        HttpContext.Current.Response.Redirect("~/Masters/Variable");
                        break;
                    case 6: // Variable Defaults
                        HttpContext.Current.Response.Redirect("~/Masters/Variable/DefaultValues");
                        break;
                    case 7: // Test Point Setup
                        HttpContext.Current.Response.Redirect("~/Masters/TestPoint/Index");
                        break;
                    case 8: // Sample Plan Setup
                        HttpContext.Current.Response.Redirect("~/Masters/SamplePlan/List");
                        break;
                    // A saved step outside 0 to 8 has no setup page and is sent to the
                    // unauthorized page.
                    default: // Unauthorized
                        HttpContext.Current.Response.Redirect("~/home/unauthorized");
                        break;
                }
            }
        }

        /// <summary>
        /// Update the step in session.
        /// </summary>
        /// <param name="loggedInUser">logged In user</param>
        /// <param name="currentStep">current step</param>
        /// <param name="configurationComplete">configuration Complete</param>
        /// <param name="forceUpdateStep">force update step</param>
        public static void UpdateCurrentStepInSession(UserModel loggedInUser, short currentStep, bool configurationComplete, bool forceUpdateStep)
        {
            // A null user is ignored, so this can be called without checking the session first.
            if (loggedInUser != null)
            {
                // The step normally only moves forward. For example, saved step 5 with currentStep
                // 3 is left at 5 unless forceUpdateStep is true, in which case it becomes 3.
                if (forceUpdateStep || loggedInUser.DefaultOrganizationConfigurationStep < currentStep)
                {
                    loggedInUser.DefaultOrganizationConfigurationStep = currentStep;
                    // The completion flag changes only when the step is written, so a skipped
                    // backward update also leaves the flag as it was.
                    loggedInUser.IsConfigurationComplete = configurationComplete;
                }
            }
        }

        #region Masters - enum converstion - Reference - Status, TestPoint

        /// <summary>
        /// Gets the Status enum value.
        /// </summary>
        /// <returns>List of status of provided entity</returns>
        public static List<SelectListItem> GetEnumStatus()
        {
            //// return a list of Status enum.
            List<SelectListItem> listStatus = new List<SelectListItem>();
            // Enum.GetValues returns the values in order of their underlying numbers, and that is
            // the order of the dropdown items.
            foreach (Enums.Status status in Enum.GetValues(typeof(Enums.Status)))
            {
                // The enum's description is used as a resource key, not as display text, so every
                // description needs a matching entry in the web resources.
                string description = status.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                // GetResourceKeyValue returns null for a missing key, which would give an item
                // with no text.
                selectListItem.Text = GetResourceKeyValue(description);
                // The numeric value is sent back by the form; Convert.ToInt16 throws
                // OverflowException if an underlying value is outside the short range.
                selectListItem.Value = Convert.ToInt16(status).ToString();
                listStatus.Add(selectListItem);
            }

            return listStatus;
        }

        /// <summary>
        /// Gets the Status enum value.
        /// </summary>
        /// <returns>List of status of provided entity</returns>
        public static List<KeyValuePair<string, string>> GetEnumStatusForUser()
        {
            //// return a list of Status enum.
            List<KeyValuePair<string, string>> listStatus = new List<KeyValuePair<string, string>>();
            // Gives the same items as GetEnumStatus, but as pairs with the localized text as Key
            // and the number as Value.
            foreach (Enums.Status status in Enum.GetValues(typeof(Enums.Status)))
            {
                string description = status.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                selectListItem.Text = GetResourceKeyValue(description);
                selectListItem.Value = Convert.ToInt16(status).ToString();
                // The SelectListItem only holds the two strings before they go into the pair.
                listStatus.Add(new KeyValuePair<string, string>(selectListItem.Text, selectListItem.Value));
            }

            return listStatus;
        }

        /// <summary>
        /// Gets the TestStatus enum value.
        /// </summary>
        /// <returns>List of Test status</returns>
        public static List<KeyValuePair<string, string>> GetEnumTestStatus()
        {
            // Note the order of the pairs: the numeric value is the Key and the localized text is
            // the Value, the reverse of GetEnumStatusForUser.
            List<KeyValuePair<string, string>> lstEnum = new List<KeyValuePair<string, string>>();
            foreach (TestStatus status in Enum.GetValues(typeof(TestStatus)))
            {
                string description = status.GetDescription();
                SelectListItem item = new SelectListItem();
                item.Text = GetResourceKeyValue(description);
                item.Value = Convert.ToInt16(status).ToString();
                // Key is the number as a string, e.g. "1", and Value is the translated
                // description.
                lstEnum.Add(new KeyValuePair<string, string>(item.Value, item.Text));
            }

            return lstEnum;
        }

        /// <summary>
        /// Gets the TestTypeName enum value.
        /// </summary>
        /// <returns>List of enum as key value pair</returns>
        public static List<KeyValuePair<string, string>> GetEnumTestTypeNames()
        {
            // Same pattern as GetEnumTestStatus: Key is the numeric value and Value is the
            // localized description.
            List<KeyValuePair<string, string>> lstEnum = new List<KeyValuePair<string, string>>();
            foreach (TestTypeName status in Enum.GetValues(typeof(TestTypeName)))
            {
                string description = status.GetDescription();
                SelectListItem item = new SelectListItem();
                item.Text = GetResourceKeyValue(description);
                item.Value = Convert.ToInt16(status).ToString();
                lstEnum.Add(new KeyValuePair<string, string>(item.Value, item.Text));
            }

            return lstEnum;
        }

        /// <summary>
        /// Gets the TestType enum value.
        /// </summary>
        /// <returns>List of enum as key value pair</returns>
        public static List<KeyValuePair<string, string>> GetEnumTestTypes()
        {
            // Same pattern again for TestType: numeric Key, localized Value.
            List<KeyValuePair<string, string>> lstEnum = new List<KeyValuePair<string, string>>();
            foreach (TestType status in Enum.GetValues(typeof(TestType)))
            {
                string description = status.GetDescription();
                SelectListItem item = new SelectListItem();
                item.Text = GetResourceKeyValue(description);
                item.Value = Convert.ToInt16(status).ToString();
                lstEnum.Add(new KeyValuePair<string, string>(item.Value, item.Text));
            }

            return lstEnum;
        }

        /// <summary>
        /// Gets the TETypeDefaultValue enum value.
        /// </summary>
        /// <returns>List of enum as key value pair</returns>
        public static List<KeyValuePair<string, string>> GetEnumTestTypeDefaultValues(string shortName = null)
        {
            List<KeyValuePair<string, string>> tetypeDefaultValue = new List<KeyValuePair<string, string>>();
            // Starts from every defined value and narrows the list only for one special short
            // name.
            TestTypeDefaultValue[] masterIds = (TestTypeDefaultValue[])Enum.GetValues(typeof(TestTypeDefaultValue));
            // The comparison is ordinal and case-sensitive, so only "pH" exactly, not "PH" or
            // "ph", removes the nMol entry; a null or other short name keeps every value.
            if (shortName == "pH")
            {
                // Drops only the nMol member and keeps the rest in their original order.
                masterIds = masterIds.Where(key => key != TestTypeDefaultValue.nMol).ToArray();
            }

            foreach (TestTypeDefaultValue status in masterIds)
            {
                string description = status.GetDescription();
                SelectListItem item = new SelectListItem();
                item.Text = GetResourceKeyValue(description);
                item.Value = Convert.ToInt16(status).ToString();
                // Numeric Key and localized Value, as in the other test-type lists.
                tetypeDefaultValue.Add(new KeyValuePair<string, string>(item.Value, item.Text));
            }

            return tetypeDefaultValue;
        }

        /// <summary>
        /// Gets the resourse file data for the key
        /// </summary>
        /// <param name="key">resourse key</param>
        /// <returns>resourcekey value</returns>
        public static string GetResourceKeyValue(string key)
        {
            string environmentResourceValue;
            // A new ResourceManager is made for each lookup. GetString uses the thread's
            // CurrentUICulture, which SetCulture sets, and falls back to the neutral resources; a
            // key missing in all of them returns null.
            environmentResourceValue = new System.Resources.ResourceManager("Torrador.Healthcare.Spark.Web.App_LocalResources.Resources", Assembly.GetExecutingAssembly()).GetString(key);
            return environmentResourceValue;
        }

        /// <summary>
        /// Gets the DateFormat enum value.
        /// </summary>
        /// <returns>properties of javascript object with and value</returns>
        public static List<SelectListItem> GetDateFormats()
        {
            //// return a list of DateFormat enum.
            List<SelectListItem> listDateFormat = new List<SelectListItem>();
            // Date formats are not translated: the description itself is shown.
            foreach (Torrador.Healthcare.Spark.Common.Enums.DateFormat dtformat in Enum.GetValues(typeof(Torrador.Healthcare.Spark.Common.Enums.DateFormat)))
            {
                string description = dtformat.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                selectListItem.Text = description;
                // A direct (short) cast is used; it gives the same number as Convert.ToInt16 for
                // values in range.
                selectListItem.Value = ((short)dtformat).ToString();
                listDateFormat.Add(selectListItem);
            }

            return listDateFormat;
        }

        /// <summary>
        /// Gets the TestResult enum value.
        /// </summary>
        /// <returns>list of test result enum</returns>
        public static List<SelectListItem> GetTestResultEnum()
        {
            //// return a list of TestResult enum.
            List<SelectListItem> listDateFormat = new List<SelectListItem>();
            // Test results also show their raw descriptions rather than resource text.
            foreach (Torrador.Healthcare.Spark.Common.TestResult dtformat in Enum.GetValues(typeof(Torrador.Healthcare.Spark.Common.TestResult)))
            {
                string description = dtformat.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                selectListItem.Text = description;
                selectListItem.Value = ((short)dtformat).ToString();
                listDateFormat.Add(selectListItem);
            }

            return listDateFormat;
        }

        /// <summary>
        /// Gets the LanguagePreference enum value.
        /// </summary>
        /// <returns>List of Language preference</returns>
        public static List<SelectListItem> GetEnumLanguagePreference()
        {
            //// return a list of LanguagePreference enum.
            List<SelectListItem> listLanguagePreference = new List<SelectListItem>();
            // Language names show their descriptions as they are, without a resource lookup.
            foreach (Enums.LanguagePreference language in Enum.GetValues(typeof(Enums.LanguagePreference)))
            {
                string description = language.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                selectListItem.Text = description;
                selectListItem.Value = Convert.ToInt16(language).ToString();
                listLanguagePreference.Add(selectListItem);
            }

            return listLanguagePreference;
        }

        /// <summary>
        /// Gets the SecurityQuestion enum value.
        /// </summary>
        /// <returns>List of secret question</returns>
        public static List<SelectListItem> GetSecretQuestionList()
        {
            //// return a list of PasswordRecoveryQuestion enum.
            List<SelectListItem> listSecretQuestion = new List<SelectListItem>();
            // The security questions show their descriptions as they are, without a resource
            // lookup.
            foreach (Enums.PasswordRecoveryQuestion secretques in Enum.GetValues(typeof(Enums.PasswordRecoveryQuestion)))
            {
                string description = secretques.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                selectListItem.Text = description;
                // The number, not the question text, is what the form sends back.
                selectListItem.Value = Convert.ToInt16(secretques).ToString();
                listSecretQuestion.Add(selectListItem);
            }

            return listSecretQuestion;
        }

        /// <summary>
        /// Establishes connection to the service using the unique key
        /// The same key would be passed for all services
        /// </summary>
        /// <param name="userName">uniqueKey</param>
        /// <returns>Message detail</returns>
        public static MessageDetail EstablishConnectionToService(string userName)
        {
            // Opens the session with the service. The message header is built with
            // isEstablishConnection set to true, so its Source is the web application itself
            // rather than a workflow id.
            IEstablishConnection objService = ServiceHelper.GetServiceChannel<IEstablishConnection>();
            MessageDetail messageDetail = GetMessageDetailInstance(true);
            SoftwareVersion software = new SoftwareVersion();
            // Fixed version fields sent with every connection request.
            software.Build = "0000";
            software.Major = "0001";
            software.Minor = "0000";
            software.Release = "0000";

            ProductInformation productInfo = new ProductInformation();
            productInfo.MacId = string.Empty;
            productInfo.PlatformCategory = productInfo.ModelNo = string.Empty;
            // The user name serves as the product serial number, so it should be unique and, as
            // the note below says, free of special characters.
            productInfo.SerialNo = userName; // SerialNumber should be a unique number and not a constant
                                             // and it should not take any special character mostly in case of sql
            PlatformInformation platformInfo = new PlatformInformation();
            // UTC time in ISO 8601 form with milliseconds and a literal Z, formatted with
            // invariant culture so the thread culture cannot change the separators; for example
            // "2000-01-02T03:04:05.006Z".
            platformInfo.ConnectionTime = DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'", DateTimeFormatInfo.InvariantInfo);
            platformInfo.ProductInfo = productInfo;
            platformInfo.RootEvent = "FSD";
            platformInfo.VersionInfo = software;

            // Replaces the process-wide certificate callback before the call; only certificates
            // with no SSL policy errors are accepted.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == System.Net.Security.SslPolicyErrors.None;
            };

            // The service's returned MessageDetail replaces the one that was sent, and that is
            // what the caller gets.
            messageDetail = objService.EstablishConnection(messageDetail, software, platformInfo);

            return messageDetail;
        }

        /// <summary>
        /// Gets an instance of message detail object 
        /// Sets the Source, Destination and Session type
        /// </summary>
        /// <returns>MessageDetail</returns>
        public static MessageDetail GetMessageDetailInstance(bool isEstablishConnection = false)
        {
            string workflowId = string.Empty;
            // Requires an active session; without a stored workflow id the Source of ordinary
            // calls is an empty string.
            if (HttpContext.Current.Session["WorkFlowId"] != null)
            {
                workflowId = HttpContext.Current.Session["WorkFlowId"].ToString();
            }

            // The Type, Destination and SessionType fields are the same on every call; only Source
            // changes with the flag.
            MessageDetail messageDetail = new MessageDetail
            {
                Type = "EstablishConnection",
                Source = isEstablishConnection ? "SPARK_WEBAPP" : workflowId,
                Destination = "SPARK_WEBAPP",
                SessionType = "SPARK"
            };

            return messageDetail;
        }

        /// <summary>
        /// Generates the random password
        /// </summary>
        /// <returns>Generates the random password</returns>
        public static string GenerateRandomPassword()
        {
            // The generated password contains at least two non-alphanumeric characters.
            int numberOfNonAlphanumericCharacters = 2;
            Random random = new Random();
            // Random.Next's upper bound is exclusive, so the length is 6, 7, 8 or 9 characters.
            int length = random.Next(6, 10);
            // GeneratePassword throws ArgumentException if the non-alphanumeric count is larger
            // than the length, which cannot happen with a length of at least 6.
            return Membership.GeneratePassword(length, numberOfNonAlphanumericCharacters);
        }

        /// <summary>
        /// Method to lookup enum type by name
        /// </summary>
        /// <param name="enumName">enumName</param>
        /// <returns>enum type</returns>
        public static Type GetEnumType(string enumName)
        {
            // Searches every assembly loaded into the application domain; an assembly not yet
            // loaded is not searched.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assembly.GetType needs the namespace-qualified name, e.g. "Namespace.TypeName";
                // a short name returns null.
                var type = asm.GetType(enumName);
                // The first matching enum wins; a type with that name that is not an enum is
                // skipped, and null is returned if no enum is found.
                if (type != null && type.IsEnum)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Update the permission variable with translation text.
        /// </summary>
        /// <param name="user">loggedin user</param>
        public static void UpdateCommonTaskText(UserModel user)
        {
            // Rewrites each common task's display text in place on the user's list, choosing a
            // resource key from the task key and its permission.
            ResourceManager resourceManager = new ResourceManager();
            foreach (CommonTaskPermissionModel commonTask in user.CommonTaskPermissions)
            {
                switch (commonTask.CommonTaskKey)
                {
                    // For these tasks the text depends on the permission. For example, "CTUser"
                    // with Edit gets the text of "CTUserAdd", and with any other level gets
                    // "CTUserView".
                    case "CTTestPoint":
                    case "CTUser":
                    case "CTResult":
                    case "CTLuminometerDetail":
                    case "CTLogs":
                    case "CTOrgSetting":
                    case "CTCapaComment":
                    case "CTApplyPassFail":

                        if (commonTask.Permission == (short)Common.PermissionLevel.Edit)
                        {
                            commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTask.CommonTaskKey + "Add");
                        }
                        else
                        {
                            commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTask.CommonTaskKey + "View");
                        }

                        break;

                    // With Edit, the sample-plan editing task shows its own text on the dashboard
                    // menu and the add/edit text elsewhere; any other level gets the view text.
                    case "CTEditSamplePlan":
                        if (commonTask.Permission == (short)Common.PermissionLevel.Edit)
                        {
                            if (commonTask.MenuId == (int)Common.MenuId.Dashboard)
                            {
                                commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTask.CommonTaskKey);
                            }
                            else
                            {
                                commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue("CTAddEditSamplePlan");
                            }
                        }
                        else
                        {
                            commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue("CTSamplePlanView");
                        }

                        break;

                    // The add-sample-plan task is shown only with Edit; for any other level it is
                    // hidden and its display name is left unchanged.
                    case "CTSamplePlan":
                        if (commonTask.Permission == (short)Common.PermissionLevel.Edit)
                        {
                            commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTask.CommonTaskKey + "Add");
                        }
                        else
                        {
                            commonTask.IsDisplay = false;
                        }

                        break;

                    // ReadOnly gets the view-result text, Edit gets the task's own text, and any
                    // other level hides the task.
                    case "CTEditResult":
                        if (commonTask.Permission == (short)Common.PermissionLevel.ReadOnly)
                        {
                            commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue("CTViewResult");
                        }
                        else
                        {
                            if (commonTask.Permission == (short)Common.PermissionLevel.Edit)
                            {
                                commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTask.CommonTaskKey);
                            }
                            else
                            {
                                commonTask.IsDisplay = false;
                            }
                        }

                        break;

                    // Any other task key is used as its own resource key.
                    default:
                        commonTask.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTask.CommonTaskKey);
                        break;
                }
            }
        }

        /// <summary>
        /// Redirect To SpecificPage
        /// </summary>
        /// <param name="user">user</param>
        /// <returns>returns redirect page url</returns>
        public static string RedirectToSpecificPage(UserModel user)
        {
            // Stays 0 when the user has no role in the default organization, and 0 passes the
            // level check below.
            int operatorLevel = 0;
            // The loop does not stop at a match, so if several roles belong to the default
            // organization the last one's level is used.
            foreach (OrganizationRolesModel item in user.UserOrganizationRoles)
            {
                if (item.OrganizationId == user.DefaultOrganization)
                {
                    operatorLevel = item.RoleLevel;
                }
            }

            // Users with finished setup go to a landing page chosen by the service; others may be
            // sent to their setup step.
            if (user.IsConfigurationComplete)
            {
                // The name of the thread's current culture, e.g. "en-US", is sent to the service
                // as the locale.
                CultureInfo culture = CultureInfo.CurrentCulture;
                MessageDetail messageDetailObject = GetMessageDetailInstance(false);
                IReconcilingFacilityService reconcilingFacilityServiceClient = ServiceHelper.GetServiceChannel<IReconcilingFacilityService>();

                System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == System.Net.Security.SslPolicyErrors.None;
                };
                // True from the service sends the user to the reconciling facility page; false
                // sends them to the dashboard.
                var isMultiSampleOperator = reconcilingFacilityServiceClient.isHavingMultiLocationSamplePlan(messageDetailObject, culture.Name);

                if (isMultiSampleOperator)
                {
                    return "../../ReconcilingFacility/Index";
                }
                else
                {
                    return "../../dashboard/index";
                }
            }
            else if (operatorLevel <= 3)
            {
                // Returns a relative path for setup steps 1 to 8; step 0 or any other value has no
                // case and falls through to null.
                switch (user.DefaultOrganizationConfigurationStep)
                {
                    case 1: // Organization setup
                        return "../../configuration/OrganizationConfiguration/OrganizationConfiguration";
                    case 2: // User Setup
                        return "../../Masters/User/List";
                    case 3: // Data Migration
                        return "../../Masters/DataMigration/Index";
                    case 4: // Location Setup
                        return "../../Masters/Location/GetLocationDetails";
                    case 5: // Variable Setup
                        return "../../Masters/Variable/Index";
                    case 6: // Variable Defaults
                        return "../../Masters/Variable/DefaultValues";
                    case 7: // Test Point Setup
                        return "../../Masters/TestPoint/Index";
                    case 8: // Sample Plan Setup
                        return "../../Masters/SamplePlan/List";
                }
            }

            // Null tells the caller that no specific page applies.
            return null;
        }

        /// <summary>
        /// Gets the EnumSchedulePattern enum value.
        /// </summary>
        /// <returns>list of status of provided entity</returns>
        public static List<SelectListItem> GetEnumSchedulePattern()
        {
            //// return a list of SchedulePattern enum.
            List<SelectListItem> scheduleType = new List<SelectListItem>();
            foreach (SchedulePattern status in Enum.GetValues(typeof(SchedulePattern)))
            {
                string description = status.GetDescription();
                SelectListItem selectListItem = new SelectListItem();

                ////schedule patern None(0) is not required in the list
                if (Convert.ToInt16(status) != Convert.ToInt16(SchedulePattern.None))
                {
                    // The item is created on every pass but added only for values other than None.
                    selectListItem.Text = GetResourceKeyValue(description);
                    selectListItem.Value = Convert.ToInt16(status).ToString();
                    scheduleType.Add(selectListItem);
                }
            }

            return scheduleType;
        }

        /// <summary>
        /// Gets the EnumMonthlySchedulePattern enum value.
        /// </summary>
        /// <returns>List of month</returns>
        public static List<SelectListItem> GetEnumMonthlySchedulePattern()
        {
            //// return a list of MonthlySchedulePattern enum.
            List<SelectListItem> scheduleType = new List<SelectListItem>();
            foreach (ScheduleMonthDay status in Enum.GetValues(typeof(ScheduleMonthDay)))
            {
                string description = status.GetDescription();
                SelectListItem selectListItem = new SelectListItem();
                // Each item joins the localized day text and the localized "DayOftheMonth_Text"
                // with a single space between them.
                selectListItem.Text = GetResourceKeyValue(description) + " " + GetResourceKeyValue("DayOftheMonth_Text");
                // The numeric value of the month day is what the form sends back.
                selectListItem.Value = Convert.ToInt16(status).ToString();
                scheduleType.Add(selectListItem);
            }

            return scheduleType;
        }

        /// <summary>
        /// Update the current step for dashboard user that can see and perform all the operation.
        /// </summary>
        /// <param name="loggedInUser">logined user</param>
        public static void DashboardUpdateCurrentStep(UserModel loggedInUser)
        {
            int configurationComplete = 0;
            // Unlike UpdateCurrentStep, this does not stop when setup is already complete and does
            // not send a step; the service works out the step and returns it.
            IOrganizationService objIOrganizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();
            var preferredLocale = "en-us";

            if (loggedInUser != null && loggedInUser.Preferences != null)
            {
                // Takes PreferredLocale whenever preferences exist, even if it is null or empty.
                preferredLocale = loggedInUser.Preferences.PreferredLocale;
            }

            // Replaces the process-wide certificate callback before the service call, accepting
            // only certificates with no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == System.Net.Security.SslPolicyErrors.None;
            };

            MessageDetail message = GetMessageDetailInstance(false);
            // The integer the service returns is the step that gets stored in the session below.
            configurationComplete = objIOrganizationService.DashboardUpdateCurrentStep(message, preferredLocale);

            // Update step in session object also
            DashboardUpdateCurrentStepInSession(loggedInUser, configurationComplete);
        }

        /// <summary>
        /// Update the step in session.
        /// </summary>
        /// <param name="loggedInUser">logined user</param>
        /// <param name="currentStep">current step</param>
        public static void DashboardUpdateCurrentStepInSession(UserModel loggedInUser, int currentStep)
        {
            if (loggedInUser != null)
            {
                // Writes the step unconditionally, with no forward-only check and no change to
                // IsConfigurationComplete.
                loggedInUser.DefaultOrganizationConfigurationStep = currentStep;
            }
        }

        /// <summary>
        /// get time zone name based on time offset
        /// </summary>
        /// <param name="TimeOffset">time offset</param>
        /// <returns>TimeZone</returns>
        public static string GetTimeZoneIdByOffset(int TimeOffset)
        {
            // Returned when no listed zone matches the offset.
            string timeZone = "UTC";
            var loggedInUser = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            var locale = GetLocaleInformation(loggedInUser);
            // The time zone list comes from the service, not from the server's own list of zones.
            var timeZoneDetailsClient = ServiceHelper.GetServiceChannel<ITimeZoneService>();

            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == System.Net.Security.SslPolicyErrors.None;
            };
            try
            {
                // A service failure, an unknown zone id or a parse error in the loop all move to
                // the catch block.
                MessageDetail messageDetail = GetMessageDetailInstance(false);
                var timeZones = timeZoneDetailsClient.GetTimeZones(messageDetail);
                // The incoming offset is negated before the comparison. For example, an argument
                // of -330 matches a zone whose current UTC offset is +05:30, which is 330 minutes.
                TimeOffset = -TimeOffset;
                foreach (TimezoneMasterModel time in timeZones)
                {
                    // Uses the offset at the server's current local time, so a zone's
                    // daylight-saving state today decides whether it matches.
                    TimeSpan utcOffset = TimeZoneInfo.FindSystemTimeZoneById(time.Timezone).GetUtcOffset(DateTime.Now);
                    // The first zone in the service's order whose offset in whole minutes equals
                    // the target is chosen; several zones can share an offset.
                    if ((int)TimeSpan.Parse(utcOffset.ToString()).TotalMinutes == TimeOffset)
                    {
                        timeZone = time.Timezone;
                        break;
                    }
                }
            }
            catch
            {
                // On any failure the organization's configured time zone name is used; this reads
                // the session user, so it needs one to be present.
                timeZone = loggedInUser.OrganizationConfiguration.TimezoneName;
            }

            return timeZone;
        }

        /// <summary>
        /// used to get time zone name 
        /// </summary>
        /// <param name="timeZoneName">time zone name</param>
        /// <param name="inputType">input type</param>
        /// <returns>time zone value</returns>
        public static string GetTimeZoneName(string timeZoneName, string inputType)
        {
            // Converts in either direction between a zone's id and its display name, using the
            // service's list.
            var timeZones = new List<TimezoneMasterModel>();
            var loggedInUser = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            var locale = GetLocaleInformation(loggedInUser);
            var timeZoneDetailsClient = ServiceHelper.GetServiceChannel<ITimeZoneService>();

            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == System.Net.Security.SslPolicyErrors.None;
            };
            MessageDetail messageDetail = GetMessageDetailInstance(false);
            // The list is fetched from the service on every call.
            timeZones = timeZoneDetailsClient.GetTimeZones(messageDetail);

            // "timeZoneDisplayName" means the input is a display name and the id is returned.
            if (inputType == "timeZoneDisplayName")
            {
                foreach (TimezoneMasterModel time in timeZones)
                {
                    if (time.DisplayTimezone == timeZoneName)
                    {
                        return time.Timezone;
                    }
                }
            }
            else if (inputType == "timeZoneName")
            {
                foreach (TimezoneMasterModel time in timeZones)
                {
                    if (time.Timezone == timeZoneName)
                    {
                        return time.DisplayTimezone;
                    }
                }
            }

            // An unknown inputType or no match returns an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Gets the FilterStatus enum value.
        /// </summary>
        /// <returns>List of Filter status</returns>
        public static List<KeyValuePair<string, string>> GetEnumFilterStatus()
        {
            // Numeric Key and localized Value, the same shape as the test-status list.
            List<KeyValuePair<string, string>> lstEnum = new List<KeyValuePair<string, string>>();
            foreach (FilterStatus status in Enum.GetValues(typeof(FilterStatus)))
            {
                string description = status.GetDescription();
                SelectListItem item = new SelectListItem();
                item.Text = GetResourceKeyValue(description);
                item.Value = Convert.ToInt16(status).ToString();
                // Key is the enum's number as a string, Value its translated description.
                lstEnum.Add(new KeyValuePair<string, string>(item.Value, item.Text));
            }

            return lstEnum;
        }

        /// <summary>
        /// using this function user permission can be checked. 
        /// </summary>
        /// <returns>permission granted for all the arrayed modules</returns>
        public static bool CheckDeletePermissionForLocation()
        {
            // Delete is allowed unless a listed feature is present with a level other than Edit; a
            // missing user allows it as well.
            UserModel loggedInUser = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            bool canDelete = true;

            if (loggedInUser != null)
            {
                // Deleting a location is allowed only with Edit on every listed feature that the
                // user has.
                List<int> roles = new List<int>()
                    {
            (int)Common.RoleFeature.Locations,
          (int)Common.RoleFeature.Location,
          (int)Common.RoleFeature.Data_Migration,
          (int)Common.RoleFeature.SamplePlans,
          (int)Common.RoleFeature.TestPoints,
          (int)Common.RoleFeature.LocationManager,
          (int)Common.RoleFeature.TestPointManager,
          (int)Common.RoleFeature.SamplePlanManager
                    };
                foreach (var feature in roles)
                {
                    // A feature missing from the user's list does not block deletion; only a
                    // present entry with a lower level does.
                    PermissionMasterModel rolefeature = loggedInUser.RoleFeaturePermissions.Find(expression => expression.FeatureId == feature);
                    if (rolefeature != null && rolefeature.Permission != (int)Common.PermissionLevel.Edit)
                    {
                        // One non-Edit entry is enough to deny deletion, so the loop stops at the
                        // first one.
                        canDelete = false;
                        break;
                    }
                }
            }

            return canDelete;
        }

        /// <summary>
        /// using this function user permission can be checked. 
        /// </summary>
        /// <returns>permission granted for all the arrayed modules</returns>
        public static bool CheckDeletePermissionForChild()
        {
            // Same rule as CheckDeletePermissionForLocation, applied to the two test-point
            // features only.
            UserModel loggedInUser = (UserModel)HttpContext.Current.Session["LoggedInUser"];
            bool canDelete = true;

            if (loggedInUser != null)
            {
                List<int> roles = new List<int>()
                    {
                        (int)Common.RoleFeature.TestPoints,
                   (int)Common.RoleFeature.TestPointManager
                    };
                foreach (var feature in roles)
                {
                    // As above, a feature the user lacks does not count against deletion.
                    PermissionMasterModel rolefeature = loggedInUser.RoleFeaturePermissions.Find(expression => expression.FeatureId == feature);
                    if (rolefeature != null && rolefeature.Permission != (int)Common.PermissionLevel.Edit)
                    {
                        canDelete = false;
                        break;
                    }
                }
            }

            return canDelete;
        }

        /// <summary>
        /// by using this function can be verified both read and write access.
        /// </summary>
        /// <param name="path">exportserverlocation</param>
        /// <returns>permission granted for server location or no</returns>
        public static bool ValidatePath(string path)
        {
            try
            {
                // Creates a randomly named file in the folder with a one-byte buffer;
                // DeleteOnClose removes it when the stream closes at the end of the using block.
                // This shows that files can be created in the folder.
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }

                // Reaching this line means the create and close both succeeded.
                return true;
            }
            catch
            {
                // Any failure, such as a null or badly formed path, a missing folder or denied
                // access, returns false instead of throwing.
                return false;
            }
        }
        #endregion
    }
}
