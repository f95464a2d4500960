/*
 * Builds the user profile page and the data for the role permission dialog. It also saves role
 * permission changes. Each action reads the logged-in UserModel from Session["LoggedInUser"] and
 * gets service channels from ServiceHelper. UserProfile joins user details, decrypted preferences
 * and level-one locations, then picks one primary location for the view. GetUserRolesPermissions
 * uses FetchOrganizationRoles for the roles, passes them to RetrieveFeaturePermission, and groups
 * the features by type into one JSON reply. SaveRolePermissions stamps each posted permission with
 * the editor and organization, sends the list to the permission service, and returns the result as
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// User Controller for Master
    /// </summary>
    public partial class UserController : BaseController
    {
        /// <summary>
        /// User Profile Page
        /// </summary>
        /// <returns>User Profile Page</returns>
        public ActionResult UserProfile()
        {
            // Session must hold a logged-in user here, because this line and the next few run
            // outside the try block and dereference it directly.
            UserModel userModel = (UserModel)Session["LoggedInUser"];
            // Stores the user id and a strong-password flag in session, where other requests can
            // read them.
            Session["UserId"] = userModel.UserId;
            Session["enforceStrongPassword"] = true;
            IUserService userServiceChannel = ServiceHelper.GetServiceChannel<IUserService>();
            EditUserPreferencesModel editUserPreferencesModel = new EditUserPreferencesModel();
            editUserPreferencesModel = GetUserPreferences(userModel);
            // Editing is allowed only when the user's base organization equals their default
            // organization.
            ViewBag.AllowEdit = userModel.BaseOrganizationId == userModel.DefaultOrganization;
            ViewBag.ConfigurationComplete = userModel.IsConfigurationComplete;
            // The locale pairs built here go to GetUserInformation together with the
            // organization's timezone name.
            List<KeyValuePair<string, string>> localeInformation = CommonFunctions.GetLocaleInformationS(userModel); 
            try
            {

                UserListModel viewModel = userServiceChannel.GetUserInformation(userModel.BaseOrganizationId, userModel.UserId, localeInformation, userModel.OrganizationConfiguration.TimezoneName);
                viewModel.EditUserPreferences = editUserPreferencesModel;
                ViewBag.selectedsecurityquestion = editUserPreferencesModel.SecretQuestion;
                ViewBag.selectedLanguage = editUserPreferencesModel.LanguagePreference;
                // The secret answer is kept encrypted in the preferences model, so it is decrypted
                // before it is given to the view.
                ViewBag.Answer = EncryptionHelper.Decrypt(
                        editUserPreferencesModel.AnswerToSecretQuestion);

                List<KeyValuePair<int, string>> locationResult = new List<KeyValuePair<int, string>>();
                ILocationService locationServiceChannel = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo language = CultureInfo.CurrentCulture;
                // Each pair's key is a level-one location id and its value is the name, looked up
                // in the current culture's language.
                locationResult = locationServiceChannel.GetLevelOneLocationsAssignedByUserId(
                    messageDetail,
                    language.Name,
                    userModel.OrganizationConfiguration.OrganizationId,
                    userModel.UserId);
                int[] allLocationIds = locationResult.Select(x => x.Key).ToArray();
                // The device password requirement is set true when the service returns a positive
                // count for any of the user's locations, and false otherwise.
                if ((locationServiceChannel.GetPlantUserPreferenceForLuminometerPin(messageDetail, userModel.OrganizationConfiguration.OrganizationId, allLocationIds) > 0))
                {
                    userModel.OrganizationConfiguration.RequirePasswordforDevice = true;
                }
                else
                {
                    userModel.OrganizationConfiguration.RequirePasswordforDevice = false;
                }

                ServiceHelper.GetServiceChannel<IUserService>();
                List<int> levelId = new List<int>();
                // The dashboard's plant filter narrows the primary plant lookup when it has
                // entries, and otherwise an empty list is passed.
                if (userModel != null && userModel.DashboardFilter != null && userModel.DashboardFilter.LocationPlantArray != null && userModel.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    levelId = userModel.DashboardFilter.LocationPlantArray.ToList();
                }

                List<int> primaryPlantId = userServiceChannel.GetPrimaryPlantIdAssignedtoUser(messageDetail, language.Name, userModel.OrganizationConfiguration.OrganizationId, userModel.UserId, levelId);
                // The primary location is the largest positive id from the primary plant lookup.
                // For example, [0, 12, 7] gives 12. Otherwise it is the smallest assigned id, so
                // [5, 3, 9] gives 3. If both are empty, the value from GetUserInformation is kept.
                if (primaryPlantId.Count() > 0 && primaryPlantId.Max() > 0)
                {
                    viewModel.PrimaryLocation = primaryPlantId.Max();
                }
                else if (allLocationIds.Count() > 0)
                {
                    viewModel.PrimaryLocation = allLocationIds.Min();
                }

                List<KeyValuePair<int, string>> primaryLocationId = new List<KeyValuePair<int, string>>();
                // Keeps only the entries that match the chosen primary location. The check below
                // uses this together with the user's own location list.
                List<KeyValuePair<int, string>> assignedToUserList = locationServiceChannel.GetLevelOneLocationsAssignedToUser(messageDetail, language.Name).Where(kvp => kvp.Key == viewModel.PrimaryLocation).ToList(); 
                List<KeyValuePair<int, string>> primaryLocationList = locationResult.Where(kvp => kvp.Key == viewModel.PrimaryLocation).ToList();

                if (primaryLocationList.Count() > 0)
                {
                    ViewBag.PrimarylocationName = primaryLocationList[0].Value;
                }
                // When the chosen primary location is in neither list, it falls back to the lowest
                // assigned id. That id comes from locationResult, so index 0 below always exists.
                if (assignedToUserList.Count() < 1 && primaryLocationList.Count() < 1 && allLocationIds.Count() > 0)
                {
                    viewModel.PrimaryLocation = allLocationIds.Min();
                    primaryLocationId = locationResult.Where(kvp => kvp.Key == viewModel.PrimaryLocation).ToList();
                    ViewBag.PrimarylocationName = primaryLocationId[0].Value;
                }

                // The primary location is left out here, so the view can show it apart from the
                // other locations.
                ViewBag.AllLocations = locationResult.Where(x => x.Key != viewModel.PrimaryLocation).ToList();

                return View(viewModel);
            }
            catch (Exception ex)
            {
                // On any failure the message is logged and shown with an empty model, so the page
                // still renders.
                ViewBag.ErrorMessage = CommonFunctions.LogException(ex, "UserController.UserProfile");
                return View(new UserListModel());
            }
        }

        /// <summary>
        /// GetUserRolesPermissions method content the Organization roles and Role permissions 
        /// for those Organization roles.
        /// </summary>
        /// <returns>Returns two lists of FeaturePermissionMapping model as Json response.</returns>
        public JsonResult GetUserRolesPermissions()
        {
            try
            {
                List<OrganizationRolesModel> organizationRolesModel = FetchOrganizationRoles();
                IList<FeaturePermissionModel> featurePermissionModel = RetrieveFeaturePermission(organizationRolesModel);
                IList<FeaturePermissionMapping> featureList = GetFeatures();
                // Features are split by group key. Any feature whose group is not Alerts, Devices
                // or Admin is left out of the reply.
                List<FeaturePermissionMapping> alertFeatureList = featureList.Where(x => x.FeatureGroupKey == (int)FeatureType.Alerts).ToList();
                List<FeaturePermissionMapping> devicesFeatureList = featureList.Where(x => x.FeatureGroupKey == (int)FeatureType.Devices).ToList();
                List<FeaturePermissionMapping> adminFeatureList = featureList.Where(x => x.FeatureGroupKey == (int)FeatureType.Admin).ToList();
                // The outer list's positions 0, 1 and 2 hold the Alerts, Devices and Admin
                // features, in that order.
                List<List<FeaturePermissionMapping>> featureDetailsModelList = new List<List<FeaturePermissionMapping>>();
                featureDetailsModelList.Add(alertFeatureList);
                featureDetailsModelList.Add(devicesFeatureList);
                featureDetailsModelList.Add(adminFeatureList);

                // The anonymous object's property names become the JSON keys of the reply.
                var rolesPermissions = new
                {
                    organizationRolesModel,
                    featurePermissionModel,
                    featureDetailsModelList
                };

                // AllowGet lets this JSON be returned to a GET request.
                return Json(rolesPermissions, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                // After logging, the method returns null instead of a JSON body.
                ViewBag.Message = CommonFunctions.LogException(e, "UserController.GetOrganizationRoles");
            }

            return null;
        }

        /// <summary>
        /// Saving the Current Permission State of the Features for the roles in Manage Permissions Dialog
        /// </summary>
        /// <param name="featurePermissionModels">Feature permissions of the roles to save</param>
        /// <returns>Result as Json</returns>
        public JsonResult SaveRolePermissions(IList<FeaturePermissionModel> featurePermissionModels)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            // Nothing is saved when the list is null or no user is in session, and both messages
            // then stay empty.
            if (featurePermissionModels != null && (UserModel)Session["LoggedInUser"] != null)
            {
                try
                {
                    UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                    // Null entries are skipped. Each other entry gets the editor's id and default
                    // organization, which replace any values posted with it.
                    foreach (FeaturePermissionModel featurepermissionmodel in featurePermissionModels)
                    {
                        if (featurepermissionmodel != null)
                        {
                            featurepermissionmodel.editedBy = loggedInUser.UserId;
                            featurepermissionmodel.OrganizationId = loggedInUser.DefaultOrganization;
                        }
                    }

                    IFeaturePermissionService featurePermissionService = ServiceHelper.GetServiceChannel<IFeaturePermissionService>();

                    MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                    string language = CommonFunctions.GetLanguageInformation(loggedInUser);
                    // A true result gives the updated message, and false gives the failed-update
                    // message. An exception gives the logged message instead.
                    if (featurePermissionService.UpdateRolePermissions(messageDetail, featurePermissionModels, language))
                    {
                        successMessage = Resources.OrgPermission_Updated;
                    }
                    else
                    {
                        errorMessage = Resources.OrgPermission_FailedUpdate;
                    }
                }
                catch (Exception e)
                {
                    errorMessage = CommonFunctions.LogException(e, "UserController.SaveRolePermissions");
                }
            }

            // The notification state is read from session whatever the save outcome was, and its
            // popup flag is sent back with the messages.
            NotificationModelForUser notificationModelForUser = (NotificationModelForUser)Session["NotificationPopupStatus"];
            return Json(new { errorMessage, successMessage, statusEnableNotificationPopup = notificationModelForUser.DisplayLMManageSectionPopup }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// FetchOrganizationRoles gets organization roles using the organization roles service
        /// </summary>
        /// <returns>Returns the list of organization roles Model</returns>
        private List<OrganizationRolesModel> FetchOrganizationRoles()
        {
            try
            {
                // Roles are requested with the current culture's name, for example "en-US".
                MessageDetail message = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo language = CultureInfo.CurrentCulture;
                var service = ServiceHelper.GetServiceChannel<IOrganizationRoleService>();

                return service.GetOrganizationRoles(
                    message,
                    language.Name);
            }
            catch (Exception ex)
            {
                // Returns null on failure after logging, so the caller gets no roles list.
                ViewBag.Message = CommonFunctions.LogException(ex, "UserController.FetchOrganizationRoles");
                return null;
            }
        }
    }
}
