/*
 * Serves the logged-in user's preference screens and the small JSON lookups around them. The full
 * page and the popup both load the stored record through GetUserPreferences, fill dropdowns from
 * the two list helpers, and decrypt the stored secret answer before showing it.
 * SaveUserPreferences reads the stored record again and, depending on whether one exists, calls
 * Add or Update. Both encrypt the answer, map the chosen language id to a locale, switch the
 * culture and send the record to the preferences service. The session's UserModel is the shared
 * state that these actions read and change in place, including names, pin, preferences and
 * PreferencesSet.
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Torrador.Healthcare.Spark.Web.App_LocalResources;
    using Torrador.Healthcare.Spark.Web.Enums;
    using EnumExtension = Torrador.Healthcare.Spark.Common.EnumExtension;

    /// <summary>
    /// Defines Methods for Users.
    /// </summary>
    [SessionFilter]
    public class UserPreferencesController : BaseController
    {
        /// <summary>
        /// Index method to render the add user preference screen
        /// </summary>
        /// <returns>Add User preference view</returns>
        public ActionResult Index()
        {
            // The session user is cast without a null check, so this action depends on the session
            // filter having put a logged-in user in place.
            var user = (UserModel)this.Session[Constants.LoggedInUser];
            // The view flag is true only when the user's authentication mode equals the SPARK
            // value of the enum.
            this.ViewBag.AuthenticationModeLDAP = user.ApplicationAuthenticationMode == (int)EnumAuthenticationMode.SPARK;
            this.ViewBag.SaveButtonName = Resources.UsrPref_Save;
            this.ViewBag.LanguagePreferences = this.GetLanguagePreferencesList();
            this.ViewBag.SecretQuestions = this.GetSecretQuestionsList();
            try
            {
                // The stored answer comes back encrypted, so it is decrypted here to fill the edit
                // form; a null answer is passed on unchanged.
                EditUserPreferencesModel response = this.GetUserPreferences(user);
                if (response.AnswerToSecretQuestion != null)
                {
                    response.AnswerToSecretQuestion = EncryptionHelper.Decrypt(response.AnswerToSecretQuestion);
                }

                return this.View(response);
            }
            catch (Exception ex)
            {
                // On any failure the view still renders with an empty model, and the logged
                // message is shown through ViewBag.
                this.ViewBag.Message = CommonFunctions.LogException(ex, "UserPreferencesController.GetUserPreferences");
                return this.View(new EditUserPreferencesModel());
            }
        }

        /// <summary>
        /// To render the user preferences poup for user pin change
        /// </summary>
        /// <returns>Add user preference popup view</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity is acceptable in this scenario as per business requirement.")]
        public ActionResult UserPreferences()
        {
            // Does the same setup as Index but uses the submit label, and adds the two luminometer
            // pin flags that the popup view needs.
            UserModel user = (UserModel)this.Session[Constants.LoggedInUser];
            this.ViewBag.AuthenticationModeLDAP = user.ApplicationAuthenticationMode == (int)EnumAuthenticationMode.SPARK;
            this.ViewBag.SaveButtonName = Resources.ChgPass_Submit;
            this.ViewBag.LanguagePreferences = this.GetLanguagePreferencesList();
            this.ViewBag.SecretQuestions = this.GetSecretQuestionsList();
            var client = ServiceHelper.GetServiceChannel<IUserService>();
            var parameters = CommonFunctions.GetLocaleInformationS(user);
            // The user information lookup supplies only the IsEnableLuminometerPin flag used
            // below.
            var userList = client.GetUserInformation(user.BaseOrganizationId, user.UserId, parameters, user.OrganizationConfiguration.TimezoneName);
            this.ViewBag.enableLuminometerPin = userList.IsEnableLuminometerPin;
            var locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
            var messageDetail = CommonFunctions.GetMessageDetailInstance();
            var culture = CultureInfo.CurrentCulture;
            // Only the keys of the level-one locations assigned to the user are kept; they form
            // the id array that the plant-level pin preference lookup is given.
            var listOrgIds = locationClient.GetLevelOneLocationsAssignedByUserId(messageDetail, culture.Name, user.OrganizationConfiguration.OrganizationId, user.UserId).Select(x => x.Key).ToArray();
            // The service decides from those locations whether a luminometer pin is required, and
            // the result is passed to the view unchanged.
            var isLuminometerPin = locationClient.GetPlantUserPreferenceForLuminometerPin(messageDetail, user.OrganizationConfiguration.OrganizationId, listOrgIds);
            this.ViewBag.requireLuminometerPin = isLuminometerPin;

            try
            {
                // Only this part is inside the try block, so a failing user or location service
                // call above is not caught by this handler.
                EditUserPreferencesModel response = this.GetUserPreferences(user);
                if (response.AnswerToSecretQuestion != null)
                {
                    response.AnswerToSecretQuestion = EncryptionHelper.Decrypt(response.AnswerToSecretQuestion);
                }

                return this.View(response);
            }
            catch (Exception ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "UserPreferencesController.GetUserPreferences");
                return this.View(new EditUserPreferencesModel());
            }
        }

        /// <summary>
        ///  Save the user preference
        /// </summary>
        /// <param name="inputData">Input data containing user preferences to be saved</param>
        /// <returns>redirect url and message for successfull operation</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Validated in Validation class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity is acceptable in this scenario as per business requirement.")]
        public JsonResult SaveUserPreferences([Bind(Include = "AnswerToSecretQuestion,LanguagePreference,NotificationPreference,SecretQuestion,OperatorPreference,Pin,FirstName,Lastname")] EditUserPreferencesModel inputData)
        {
            // The session user is changed in place throughout this action, so later requests see
            // the new names, pin, preferences and PreferencesSet without reloading it.
            var user = (UserModel)this.Session[Constants.LoggedInUser];
            var parameters = CommonFunctions.GetLocaleInformation(user);

            try
            {
                var userPreferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
                // A null result means no preference record exists yet, which sends the request to
                // Add rather than Update.
                var userPreferences = userPreferencesService.GetUserPreferences(user.UserId, parameters);
                if (inputData != null)
                {
                    // PreferencesSet is set before Add or Update runs, because both pass it on to
                    // the service call.
                    user.PreferencesSet = true;
                }

                if (userPreferences == null)
                {
                    // Add assigns user.Preferences itself, so only the task text needs refreshing
                    // after it.
                    this.Add(inputData, user, parameters);
                    CommonFunctions.UpdateCommonTaskText(user);
                }
                else
                {
                    // Update edits the fetched record in place; that same object then replaces the
                    // session's preferences below.
                    this.Update(inputData, userPreferences, user, parameters);
                    if (user.Preferences != null)
                    {
                        // The old locale is captured before the session preferences are replaced,
                        // so the task text is rebuilt only when the language actually changed, for
                        // example from one locale to a different one.
                        string currentLocale = user.Preferences.PreferredLocale;
                        user.Preferences = userPreferences;
                        if (currentLocale != userPreferences.PreferredLocale)
                        {
                            CommonFunctions.UpdateCommonTaskText(user);
                        }
                    }
                    else
                    {
                        user.Preferences = userPreferences;
                        CommonFunctions.UpdateCommonTaskText(user);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the JSON carries only an error field and no url, so the client must
                // check for error before redirecting.
                return this.Json(
                    new
                    {
                        error = CommonFunctions.LogException(ex, "UserPreferencesController.SaveUserPreferences")
                    },
                    JsonRequestBehavior.AllowGet);
            }

            // The redirect target is worked out from the updated session user, after the
            // preferences and flags above have been applied.
            string redirectUrl = CommonFunctions.RedirectToSpecificPage(user);

            return this.Json(
                new { url = redirectUrl, message = Resources.UsrPref_UpdateSuccess },
                JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Adds the logged in user preferences
        /// </summary>
        /// <param name="userPreferences">logged in user pin and password object</param>
        /// <param name="user">instance of User object</param>
        /// <param name="parameters">parameters for user preferences</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Null exceptions are handled.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Null exceptions are handled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity is acceptable in this scenario as per business requirement.")]
        private void Add(EditUserPreferencesModel userPreferences, UserModel user, Dictionary<string, string> parameters)
        {
            // A new record is stamped with the user as creator and the current UTC time.
            UserPreferencesMasterModel userPreference = new UserPreferencesMasterModel();
            userPreference.UserId = user.UserId;
            userPreference.CreatedBy = user.UserId;
            userPreference.CreatedDate = DateTime.UtcNow;

            // The pin is always copied from the input, even when it is empty, while the first and
            // last names below are only overwritten when they are non-empty.
            user.Pin = userPreferences.Pin;
            if (!string.IsNullOrEmpty(userPreferences.FirstName))
            {
                user.FirstName = userPreferences.FirstName;
            }

            if (!string.IsNullOrEmpty(userPreferences.LastName))
            {
                user.LastName = userPreferences.LastName;
            }

            // Finds the enum member whose short value equals the submitted language id and uses
            // its description as the locale; when none matches, PreferredLocale keeps whatever
            // value the new model starts with.
            foreach (var value in Enum.GetValues(typeof(LanguagePreference)))
            {
                if ((short)(LanguagePreference)value == userPreferences.LanguagePreference)
                {
                    userPreference.PreferredLocale = ((LanguagePreference)value).GetDescription();
                    break;
                }
            }

            if (userPreferences.AnswerToSecretQuestion != null)
            {
                // The answer is lowercased before it is encrypted, so the stored value does not
                // keep the letter case the user typed.
                userPreference.SecretAnswer = EncryptionHelper.Encrypt(userPreferences.AnswerToSecretQuestion.ToLower());
            }

            userPreference.SecretQuestion = userPreferences.SecretQuestion;
            // The request culture is switched to the new locale before the service call, so any
            // localized output after this point uses the chosen language.
            CommonFunctions.SetCulture(userPreference.PreferredLocale);

            var userPreferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
            userPreferencesService.AddUserPreferences(
                userPreference,
                user.Pin,
                user.FirstName,
                user.LastName,
                user.PreferencesSet,
                parameters);
            // The session is updated only after the add call returns; if the service throws, the
            // session keeps its previous preferences.
            user.Preferences = userPreference;
        }

        /// <summary>
        /// Modifies the logged in user Preferences
        /// </summary>
        /// <param name="userPreferences">logged in user pin and password object</param>
        /// <param name="existingUserPreferences">logged in user preferences object</param>
        /// <param name="user">instance of User object</param>
        /// <param name="parameters">parameters for user preferences</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "WCF Client Inheritance, not processing in constructor.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Null exceptions are handled.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Null exceptions are handled.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Null exceptions are handled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity is acceptable in this scenario as per business requirement.")]
        private void Update(EditUserPreferencesModel userPreferences, UserPreferencesMasterModel existingUserPreferences, UserModel user, Dictionary<string, string> parameters)
        {
            // When no answer was submitted the stored answer is cleared to null; otherwise the
            // lowercased answer is encrypted as in Add.
            if (userPreferences.AnswerToSecretQuestion != null)
            {
                existingUserPreferences.SecretAnswer = EncryptionHelper.Encrypt(userPreferences.AnswerToSecretQuestion.ToLower());
            }
            else
            {
                existingUserPreferences.SecretAnswer = userPreferences.AnswerToSecretQuestion;
            }

            existingUserPreferences.SecretQuestion = userPreferences.SecretQuestion;
            string preferredLocale = string.Empty;

            // Names are only overwritten when the input is non-empty, so blank fields keep the
            // session user's current names for the service call.
            if (!string.IsNullOrEmpty(userPreferences.FirstName))
            {
                user.FirstName = userPreferences.FirstName;
            }

            if (!string.IsNullOrEmpty(userPreferences.LastName))
            {
                user.LastName = userPreferences.LastName;
            }

            // Unlike Add this loop has no break, so the last matching member wins; if nothing
            // matches, preferredLocale stays empty and that empty value is both applied as the
            // culture and stored.
            foreach (var value in Enum.GetValues(typeof(LanguagePreference)))
            {
                if ((short)(LanguagePreference)value == userPreferences.LanguagePreference)
                {
                    preferredLocale = ((LanguagePreference)value).GetDescription();
                }
            }

            CommonFunctions.SetCulture(preferredLocale);
            existingUserPreferences.PreferredLocale = preferredLocale;
            existingUserPreferences.LastEditDate = DateTime.UtcNow;
            existingUserPreferences.LastEditedBy = user.UserId;
            // The pin from the input replaces the stored pin, and this same value is passed
            // separately to the service.
            existingUserPreferences.Pin = userPreferences.Pin;
            var userPreferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
            userPreferencesService.UpdateUserPreferences(
                existingUserPreferences,
                existingUserPreferences.Pin,
                user.FirstName,
                user.LastName,
                user.PreferencesSet,
                parameters);
        }

        /// <summary>
        /// update the current user step
        /// </summary>
        /// <param name="currentStep">current step of user</param>
        [HttpPost]
        [SuppressMessage("Microsoft.Security", "CA3147:MarkVerbHandlersWithValidateAntiForgeryTokenUsingOverride", Justification = "Not Required in this scenario.")]
        public void UpdateCurrentStep(short currentStep)
        {
            // The session lookup sits inside the try block, so any failure here is only logged;
            // the void POST gives the caller no result.
            try
            {
                var user = (UserModel)this.Session[Constants.LoggedInUser];
                CommonFunctions.UpdateCurrentStep(currentStep, user, false);
            }
            catch (Exception exception)
            {
                CommonFunctions.LogException(exception, "UserPreferences.UpdateCurrentStep");
            }
        }

        /// <summary>
        /// Gets the language id by its locale
        /// </summary>
        /// <param name="locale">parameter for the locale</param>
        /// <returns>returns number of language id by its locale</returns>
        private int GetLanguageIdByLocale(string locale)
        {
            // Returns 0 when no enum description matches the locale, including when the locale is
            // null.
            int languageId = 0;
            foreach (var value in Enum.GetValues(typeof(LanguagePreference)))
            {
                // The comparison ignores case, so for example a locale stored in lowercase still
                // matches an enum description written in mixed case.
                if (string.Equals(locale, ((LanguagePreference)value).GetDescription(), StringComparison.InvariantCultureIgnoreCase))
                {
                    languageId = (int)((LanguagePreference)value);
                    break;
                }
            }

            return languageId;
        }

        /// <summary>
        /// Gets the logged in user preferences
        /// </summary>
        /// <param name="user">instance of User object</param>
        /// <returns>returns user preferences object containing user preference detail</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Null exceptions are handled.")]
        private EditUserPreferencesModel GetUserPreferences(UserModel user)
        {
            EditUserPreferencesModel response = new EditUserPreferencesModel();
            UserPreferencesMasterModel userPreferences = new UserPreferencesMasterModel();

            var parameters = CommonFunctions.GetLocaleInformation(user);
            var userPreferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
            // The empty model created above is replaced by the service result, which is null when
            // the user has no stored record.
            userPreferences = userPreferencesService.GetUserPreferences(user.UserId, parameters);
            if (userPreferences != null)
            {
                if (userPreferences.SecretQuestion.HasValue)
                {
                    // Questions 2 to 5 are excluded from selection, the same set that
                    // GetSecretQuestionsList removes. A stored question from that set is cleared,
                    // so the form shows no question.
                    if (userPreferences.SecretQuestion != (short)SecretQuestion.Question2 &&
                        userPreferences.SecretQuestion != (short)SecretQuestion.Question3 &&
                        userPreferences.SecretQuestion != (short)SecretQuestion.Question4 &&
                        userPreferences.SecretQuestion != (short)SecretQuestion.Question5)
                    {
                        response.SecretQuestion = userPreferences.SecretQuestion.Value;
                    }
                    else
                    {
                        userPreferences.SecretQuestion = null;
                    }
                }

                if (userPreferences.SecretAnswer != null)
                {
                    response.AnswerToSecretQuestion = userPreferences.SecretAnswer;
                }

                // This check runs after the answer is copied, so a missing or cleared question
                // also removes the answer, and an answer never appears without its question.
                if (userPreferences.SecretQuestion == null)
                {
                    response.AnswerToSecretQuestion = null;
                }

                // The stored locale is turned back into the numeric language id that the dropdown
                // uses.
                response.LanguagePreference = this.GetLanguageIdByLocale(userPreferences.PreferredLocale);
                // The pin is read through a separate service call rather than from the preferences
                // record.
                response.Pin = userPreferencesService.GetUserPinCode(user.UserId);
                return response;
            }

            // When no record exists, the form gets defaults: a fixed time zone value and, when the
            // organization has a locale, the language that matches it.
            EditUserPreferencesModel editUserPreferences = new EditUserPreferencesModel();
            editUserPreferences.TimeZone = 10;
            if (user.OrganizationLocale != null)
            {
                editUserPreferences.LanguagePreference = this.GetLanguageIdByLocale(user.OrganizationLocale);
            }

            return editUserPreferences;
        }

        /// <summary>
        /// get list of time zones
        /// </summary>
        /// <returns>json containing list of time zones</returns>
        public JsonResult GetTimeZones()
        {
            // The list starts out empty, and the try block replaces it with the service result.
            var timezonesList = new List<TimezoneMasterModel>();
            try
            {
                var userSession = this.Session[Constants.LoggedInUser];
                var parameters = CommonFunctions.GetLocaleInformation((UserModel)userSession);
                var serviceChannel = ServiceHelper.GetServiceChannel<ITimeZoneService>();
                var messageDetail = CommonFunctions.GetMessageDetailInstance();
                timezonesList = serviceChannel.GetTimeZones(messageDetail);
            }
            catch (Exception exception)
            {
                this.ViewBag.Message = CommonFunctions.LogException(exception, "UserPreferencesController.GetTimeZones");
                // A failed lookup returns null rather than a JSON error, and the ViewBag message
                // is never rendered because no view is returned.
                return null;
            }

            // An empty list also gives null, so the client receives no items in either case.
            if (timezonesList.Count() > 0)
            {
                List<SelectListItem> timezoneItems = new List<SelectListItem>();
                foreach (var timeZone in timezonesList)
                {
                    // Each time zone becomes a dropdown item, with its display name as the text
                    // and its id as a string for the value.
                    timezoneItems.Add(new SelectListItem
                    {
                        Text = timeZone.DisplayTimezone,
                        Value = timeZone.TimezoneId.ToString()
                    });
                }

                return this.Json(timezoneItems, JsonRequestBehavior.AllowGet);
            }

            return null;
        }

        /// <summary>
        /// Gets the organization configuration data.
        /// </summary>
        /// <returns>returns json data of organization configuration</returns>
        public JsonResult GetOrganizationConfigurationData()
        {
            // Defaults to false, which is what gets returned when the session user has no
            // organization configuration or the lookup fails.
            bool requirePasswordforDevice = false;
            string error = string.Empty;

            try
            {
                var user = (UserModel)this.Session[Constants.LoggedInUser];
                if (user.OrganizationConfiguration != null)
                {
                    requirePasswordforDevice = user.OrganizationConfiguration.RequirePasswordforDevice;
                }
            }
            catch (Exception exception)
            {
                error = CommonFunctions.LogException(exception, "UserPreferencesController.GetOrganizationConfigurationData");
            }

            // The error field is always empty; any logged exception message is sent under ex
            // instead.
            return this.Json(new { error = string.Empty, requirePasswordforDevice, ex = error }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// save user grid's selected columns
        /// </summary>
        /// <param name="selectedColumns">list of selected columns</param>
        /// <param name="columnsOrder">order of columns</param>
        /// <returns>returns value to the view if column information has been saves succesfully or not </returns>
        public JsonResult SaveSelectedColumns(List<int> selectedColumns, List<int> columnsOrder)
        {
            bool isSaved = false;
            string error = string.Empty;
            var loggedInUser = (UserModel)this.Session[Constants.LoggedInUser];
            try
            {
                var serviceChannel = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
                var messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                // The service is given the user id and both lists together, so the selection and
                // the column order are saved in one call.
                isSaved = serviceChannel.SaveSelectedColumnsData(messageDetail, culture.Name, loggedInUser.UserId, selectedColumns, columnsOrder);
            }
            catch (Exception exception)
            {
                error = CommonFunctions.LogException(exception, "UserPreferencesController.SaveSelectedColumns");
            }

            // The flag goes out as the string "True" or "False", and it stays "False" when the
            // call throws, with the message in ex.
            return this.Json(new { data = isSaved.ToString(), ex = error }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// gets the language preferences list
        /// </summary>
        /// <returns>returns a list of languages</returns>
        private IList GetLanguagePreferencesList()
        {
            List<SelectListItem> languagePreference = new List<SelectListItem>();

            foreach (var value in CommonFunctions.GetEnumLanguagePreference())
            {
                // Each item's text is replaced by a localized resource; for example an item with
                // value "1" reads the key "UsrPref_Lang1".
                value.Text = CommonFunctions.GetResourceKeyValue("UsrPref_Lang" + value.Value);
                languagePreference.Add(value);
            }

            // The items are sorted by their localized text, and then by value when two texts are
            // equal. The projection copies each item into a new one.
            languagePreference =
                languagePreference.OrderBy(item => item.Text).ThenBy(item => item.Value).Select(item => new SelectListItem
                {
                    Text = item.Text,
                    Value = item.Value
                }).ToList();
            return languagePreference;
        }

        /// <summary>
        /// Function to get the list of secret questions.
        /// </summary>
        /// <returns>returns a list of secret questions</returns>
        private IList GetSecretQuestionsList()
        {
            List<SelectListItem> secretQuestionsList = new List<SelectListItem>();
            // These are the same questions 2 to 5 that GetUserPreferences clears. They are
            // compared as strings because the list item values are strings.
            var restrictedScQuestions = new List<string>() { ((short)SecretQuestion.Question2).ToString(), ((short)SecretQuestion.Question3).ToString(), ((short)SecretQuestion.Question4).ToString(), ((short)SecretQuestion.Question5).ToString() };
            var scList = CommonFunctions.GetSecretQuestionList();
            foreach (var value in scList.Where(p => !restrictedScQuestions.Contains(p.Value)))
            {
                // Only the allowed questions are localized, each through a "UsrPref_Ques" key
                // followed by its value.
                value.Text = CommonFunctions.GetResourceKeyValue("UsrPref_Ques" + value.Value);
                secretQuestionsList.Add(value);
            }

            return secretQuestionsList;
        }
    }
}
