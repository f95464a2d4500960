/*
 * Handles the session-backed parts of the multi-step add/edit user flow and the preference lookups
 * its views use. AssignPlans renders the plan assignment step from the UserDetails model an
 * earlier step left in session, while GetUserDetailsFromSession returns that model, or defaults
 * for a new user, as JSON; ResetSession clears the keys the flow writes. The other JSON actions
 * reset a password, clear the contract organization, list secret questions and languages, and
 * build user search suggestions through service channels from ServiceHelper, logging any exception
 * and returning its message as ErrorMessageString. GetUserPreferences and GetLanguageIdByLocale
 * turn stored preferences into the edit model that the secret question list is filtered against.
 */
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Web.Enums;
using Torrador.Healthcare.Spark.Web.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class UserController : BaseController
    {
        #region Public Actions

        /// <summary>
        /// Gets the Add/Edit User Assign Plans page
        /// </summary>
        /// <param name="stepOneModified">true if step one has been modified</param>
        /// <param name="IsEdit">true if is Editable else false</param>
        /// <param name="userId">the user id</param>
        /// <param name="fromLocation">value denotes which page user navigated from after landing on logout page Ex- login</param>
        /// <returns>Action Results for Add User Assign Plans View</returns>
        public ActionResult AssignPlans(bool stepOneModified = false, bool isEdit = false, int userId = 0, string fromLocation = null)
        {
            //Getting permission controls for this page
            PermissionLevel permission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Users);
            // These ViewBag values let the view know whether step one changed, whether it is
            // editing an existing user, and which user it is.
            ViewBag.stepOneModified = stepOneModified;
            ViewBag.Permission = permission;
            ViewBag.isEdit = isEdit;
            ViewBag.userId = userId;
            // Reaching this action means step one is treated as complete, so the flag is set
            // unconditionally.
            ViewBag.IsStepOneComplete = true;//set it true when step 1 complete
            // set which page user navigated from
            if (fromLocation != null)
            {
                // Left unset when no origin is passed, so the view must handle a missing
                // fromLocation.
                ViewBag.fromLocation = fromLocation;
            }

            // UserDetails is the UserListModel that an earlier step of the flow stores in session;
            // without it the page still renders, with an empty first name.
            if (Session["UserDetails"] != null)
            {
                ViewBag.FirstName = ((UserListModel)Session["UserDetails"]).FirstName;
                // plantIds is only set when session details exist; otherwise the view sees no
                // value at all.
                ViewBag.plantIds = ((UserListModel)Session["UserDetails"]).PlantIds;
            }
            else
            {
                ViewBag.FirstName = "";
            }
            CreateDDlModel userRoles = this.GetCreateUserRoles();
            // A null roles model yields null SamplePlans rather than an exception.
            ViewBag.SamplePlans = userRoles != null ? userRoles.SamplePlans : null;
            // These two session flags are what ResetSession clears, so they persist until the flow
            // is reset.
            Session["IsEditUser"] = isEdit;
            Session["IsEditUserPageTwoLoadingFirstTime"] = true;
            return View();
        }

        /// <summary>
        /// Method to get user details from session if exists otherwise from view model
        /// </summary>
        /// <returns>user details json</returns>
        public JsonResult GetUserDetailsFromSession()
        {
            string errorMessage = string.Empty;

            UserListModel userDetails = new UserListModel();
            try
            {
                if (Session["UserDetails"] != null)
                {
                    // An existing session model is returned as is, which keeps values entered on
                    // an earlier step.
                    userDetails = (UserListModel)Session["UserDetails"];
                }
                else
                {
                    // A new user starts with the luminometer PIN enabled, login required and role
                    // level 3; these are fixed defaults, not values read from any store.
                    userDetails.IsEnableLuminometerPin = true;
                    userDetails.IsLoginRequired = true;
                    userDetails.RoleLevel = 3;
                }
            }
            catch (Exception exceptionMessage)
            {
                // If the cast of the session value fails, the JSON still returns an empty model
                // together with the logged error text.
                errorMessage = CommonFunctions.LogException(exceptionMessage, "UserController.GetUserDetailsFromSession");
            }

            return Json(new
            {
                UserDetails = userDetails,
                ErrorMessageString = errorMessage
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Method to reset the session
        /// </summary>
        public void ResetSession()
        {
            // Clears every key the add/edit flow writes, including the assigned plans list, so the
            // next visit to the flow starts with no leftover data.
            Session["UserDetails"] = null;
            Session["IsEditUser"] = null;
            Session["IsEditUserPageTwoLoadingFirstTime"] = null;
            Session["UsersAssignedPlans"] = null;
        }

        /// <summary>
        /// to reset the password of the user
        /// </summary>
        /// <param name="user">the user details</param>
        /// <returns>the result as json result</returns>
        public JsonResult ResetUserPassword(UserListModel user)
        {
            string errorMessage = string.Empty;
            string successMessage = string.Empty;
            string generatedPassword = string.Empty;
            // Starts as (false, -1) so that if the service call throws, the response reports
            // Result false and no status-specific message.
            Tuple<bool, short> resultTuple = new Tuple<bool, short>(false, -1);
            string emailSendingErrorMessage = string.Empty;
            try
            {
                // The generated value is returned in the Password field of the JSON response.
                generatedPassword = GeneratePassword();

                IUserService _userService = ServiceHelper.GetServiceChannel<IUserService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // Item1 is the success flag returned to the client and Item2 a status code that
                // selects which message to show.
                resultTuple = _userService.UpdateFlagAndStatusResetUserPassword(
                    user,
                    messageDetail);

                // Only two codes produce a message; any other status leaves both SuccessMessage
                // and EmailSendingErrorMessage empty.
                switch (resultTuple.Item2)
                {
                    case (short)Enums.ResetUserPassword.UserPasswordReset: successMessage = Resources.ResetPasswordSuccessMessage_Text; break;
                    // This case lets the client tell that the reset itself went through while the
                    // notification email failed.
                    case (short)Enums.ResetUserPassword.EmailNotSent: emailSendingErrorMessage = Resources.UserResetPasswordEmailNotSent; break;
                }
            }
            catch (Exception exceptionMessage)
            {
                errorMessage = CommonFunctions.LogException(exceptionMessage, "UserController.ResetUserPassword");
            }

            return Json(new
            {
                Password = generatedPassword,
                Result = resultTuple.Item1,
                SuccessMessage = successMessage,
                EmailSendingErrorMessage = emailSendingErrorMessage,
                ErrorMessageString = errorMessage
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// to update the contract organization of the user
        /// </summary>
        public JsonResult updateContractOrganization()
        {
            string errorMessage = string.Empty;
            string successMessage = string.Empty;
            string generatedPassword = string.Empty;
            Tuple<bool, short> resultTuple = new Tuple<bool, short>(false, -1);
            string emailSendingErrorMessage = string.Empty;
            try
            {
                // Clears the contract organization through the service, then does the same on the
                // logged-in user held in session so the session copy matches.
                IUserService _userService = ServiceHelper.GetServiceChannel<IUserService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                _userService.UpdateContractOrganization(messageDetail);
                ((UserModel)Session["LoggedInUser"]).ContractOrganization = null;
            }
            catch (Exception exceptionMessage)
            {
                errorMessage = CommonFunctions.LogException(exceptionMessage, "UserController.ResetUserPassword");
            }

            // Uses the same JSON shape as ResetUserPassword; Password stays empty and Result stays
            // false because the tuple is never reassigned here.
            return Json(new
            {
                Password = generatedPassword,
                Result = resultTuple.Item1,
                SuccessMessage = successMessage,
                EmailSendingErrorMessage = emailSendingErrorMessage,
                ErrorMessageString = errorMessage
            }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to get user preferences for the specified user
        /// </summary>
        /// <param name="user">the user</param>
        /// <returns>the user preferences</returns>
        private EditUserPreferencesModel GetUserPreferences(UserModel user)
        {
            EditUserPreferencesModel editUserPreferences = new EditUserPreferencesModel();
            UserPreferencesMasterModel userPreferences = new UserPreferencesMasterModel();
            Dictionary<string, string> locale = CommonFunctions.GetLocaleInformation(user);
            IUserPreferencesService _userPreferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
            // The locale from CommonFunctions is passed through so the service can return
            // preferences for the user's language settings.
            userPreferences = _userPreferencesService.GetUserPreferences(user.UserId, locale);
            if (userPreferences != null)
            {
                if (userPreferences.SecretQuestion != null)
                {
                    // Questions 2 to 5 are no longer offered, so a stored choice among them is set
                    // to null, which forces the user to pick a new question when validation runs.
                    if (userPreferences.SecretQuestion == (short)SecretQuestion.Question2
                        || userPreferences.SecretQuestion == (short)SecretQuestion.Question3
                        || userPreferences.SecretQuestion == (short)SecretQuestion.Question4
                        || userPreferences.SecretQuestion == (short)SecretQuestion.Question5)
                    {
                        // 2 and 3 and 4 and 5 are old, so select value null to hit validations
                        userPreferences.SecretQuestion = null;
                    }
                    else
                    {
                        // editUserPreferences.SecretQuestion is only set for a question still in
                        // use; for one of the retired questions it keeps its default value.
                        editUserPreferences.SecretQuestion = userPreferences.SecretQuestion.Value;
                    }
                }

                if (userPreferences.SecretAnswer != null)
                {
                    editUserPreferences.AnswerToSecretQuestion = userPreferences.SecretAnswer;
                }

                // Runs after the answer is copied, so a retired or missing question also discards
                // any stored answer.
                if (userPreferences.SecretQuestion == null)
                {
                    editUserPreferences.AnswerToSecretQuestion = null;
                }

                editUserPreferences.LanguagePreference = GetLanguageIdByLocale(userPreferences.PreferredLocale);
                // The PIN is fetched by a separate service call, and only when stored preferences
                // exist.
                editUserPreferences.Pin = _userPreferencesService.GetUserPinCode(user.UserId);
                return editUserPreferences;
            }
            else
            {
                // A user with no saved preferences gets a fresh model with time zone 10 and, when
                // the organization has a locale, the matching language.
                EditUserPreferencesModel modifiedResult = new EditUserPreferencesModel();
                modifiedResult.TimeZone = 10;
                if (user.OrganizationLocale != null)
                {
                    // If the organization locale matches no language, GetLanguageIdByLocale
                    // returns 0.
                    modifiedResult.LanguagePreference = GetLanguageIdByLocale(user.OrganizationLocale);
                }

                return modifiedResult;
            }
        }

        /// <summary>
        /// To Get Secret Questions SelectList
        /// </summary>
        /// <returns>List of settings</returns>
        [HttpPostAttribute]
        public JsonResult GetSecretQuestionsListResult()
        {
            List<SelectListItem> secretQuesitons = new List<SelectListItem>();
            UserModel user = (UserModel)Session["LoggedInUser"];
            EditUserPreferencesModel model = new EditUserPreferencesModel();
            // Loads the user's current preferences so that the question they chose earlier can
            // stay in the list.
            model = GetUserPreferences(user);
            foreach (SelectListItem item in CommonFunctions.GetSecretQuestionList())
            {
                // Condition Applied on existing secrect questions to open them when user selects it , as old data is depricated
                if ((Convert.ToInt32(item.Value) > 1
                        && Convert.ToInt32(item.Value) < 7)
                    || (Convert.ToInt32(item.Value) > 7
                        && Convert.ToInt32(item.Value) < 15))
                {
                    if (model.SecretQuestion == Convert.ToInt32(item.Value))
                    {
                        // Display text comes from the resource key UsrPref_Ques followed by the
                        // value, e.g. UsrPref_Ques7.
                        item.Text = CommonFunctions.GetResourceKeyValue("UsrPref_Ques" + item.Value);
                        secretQuesitons.Add(item);
                    }
                }
                else if (item.Value != "2"
                        && item.Value != "3"
                        && item.Value != "4"
                        && item.Value != "5")
                {
                    item.Text = CommonFunctions.GetResourceKeyValue("UsrPref_Ques" + item.Value);
                    secretQuesitons.Add(item);
                }
            }

            secretQuesitons.OrderBy(x => x.Value);

            return Json(secretQuesitons, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To Get Language Preference Select List
        /// </summary>
        /// <returns>List</returns>
        [HttpPostAttribute]
        public JsonResult GetLanguagePreferencesList()
        {
            List<SelectListItem> filteredLanguageSelectListItem = new List<SelectListItem>();
            foreach (SelectListItem item in CommonFunctions.GetEnumLanguagePreference())
            {
                // Each language is relabelled from its resource key UsrPref_Lang plus the value,
                // so the list follows the current resource culture.
                item.Text = CommonFunctions.GetResourceKeyValue("UsrPref_Lang" + item.Value);
                filteredLanguageSelectListItem.Add(item);
            }

            // Sorts by the localized text, with the value breaking ties, and copies every item
            // into a new SelectListItem.
            filteredLanguageSelectListItem = filteredLanguageSelectListItem.OrderBy(item => item.Text)
                    .ThenBy(item => item.Value)
                    .Select(item => new SelectListItem { Text = item.Text, Value = item.Value }).ToList();
            return Json(filteredLanguageSelectListItem, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To Get Language Id from the Language Tag
        /// </summary>
        /// <param name="locale">Language tag</param>
        /// <returns>Language Id</returns>
        private int GetLanguageIdByLocale(string locale)
        {
            // Stays 0 when nothing matches, including a null locale, so callers get 0 instead of
            // an exception.
            int result = 0;
            foreach (LanguagePreference language in Enum.GetValues(typeof(LanguagePreference)))
            {
                // Compares against each enum member's description, ignoring case, so a tag that
                // differs only in letter case still matches.
                if (string.Equals(locale, language.GetDescription(), StringComparison.InvariantCultureIgnoreCase))
                {
                    result = (int)language;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// get the level one location name
        /// </summary>
        /// <returns>Level one Name</returns>
        private string GetLevelOneLocation()
        {
            UserModel user = (UserModel)Session["LoggedInUser"];
            // Editing is only allowed when the user's base organization is also their default
            // organization; this is set before the try, so it holds even when the lookup fails.
            ViewBag.AllowEdit = user.BaseOrganizationId == user.DefaultOrganization;
            try
            {
                ILocationService _locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo valueCulture = CultureInfo.CurrentCulture;
                List<LocationLevelModel> locationList = _locationService.GetLevelName(messageDetail, valueCulture.Name);
                // Only the first level name is used; an empty list throws here and is caught, so
                // the method returns null.
                return locationList[0].LevelName;
            }
            catch (Exception ex)
            {
                // The logged message is placed in ViewBag.Message for the view to show.
                ViewBag.Message = CommonFunctions.LogException(ex, "VariableController.GetLevelOneName");
                return null;
            }
        }

        /// <summary>
        /// Method to get user search suggestion
        /// </summary>
        /// <param name="pageModel">page model</param>
        /// <param name="userRoles">user roles</param>
        /// <returns>user search suggestion</returns>
        public JsonResult GetUserSearchSuggestion(PageModel pageModel, List<int> userRoles)
        {
            string searchSuggestionGenerationSuccessMessage = string.Empty;
            string searchSuggestionGenerationErrorMessage = string.Empty;
            List<string> userSearchSuggestions = new List<string>();
            // Stays null when neither the page model nor the dashboard filter gives locations, and
            // in that case null is passed on to the service.
            int[] filterLocationIds = null;

            try
            {
                searchSuggestionGenerationSuccessMessage = Resources.TestPointUpdation_SuccessMessage;
                IUserService _userService = ServiceHelper.GetServiceChannel<IUserService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo valueCulture = CultureInfo.CurrentCulture;
                UserModel user = (UserModel)Session["LoggedInUser"];
                // Locations chosen on the page take priority over the user's dashboard filter.
                if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                {
                    filterLocationIds = pageModel.LocationID.ToArray();
                }
                else if (user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    // Zero entries are removed, so {0, 5, 9} becomes {5, 9}; an array of only
                    // zeros gives an empty array, not null.
                    filterLocationIds = user.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }

                userSearchSuggestions = _userService.GetUserSearchSuggestion(
                    messageDetail,
                    valueCulture.Name,
                    filterLocationIds,
                    userRoles,
                    pageModel).ToList();
                JsonResult result = Json(new
                {
                    UserSearchSuggestions = userSearchSuggestions,
                    SearchSuggestionGenerationSuccessMessage = searchSuggestionGenerationSuccessMessage
                }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit so that a long list of suggestions is not
                // rejected by the default maximum.
                result.MaxJsonLength = 2147483644;

                return result;
            }
            catch (Exception exceptionMessage)
            {
                searchSuggestionGenerationErrorMessage = CommonFunctions.LogException(exceptionMessage, "UserController.GetUserSearchSuggestion");
                // The error response holds only ErrorMessageString, with no suggestions list or
                // success message.
                return Json(new
                {
                    ErrorMessageString = searchSuggestionGenerationErrorMessage
                });
            }
        }

        #endregion
    }
}
