/*
 * Serves the user manager's JSON endpoints and helpers for feature permissions, location hierarchy
 * data, the session's location filter and a duplicate check on user details. Most methods follow
 * one pattern: they read the logged-in user from Session["LoggedInUser"], get a service channel
 * from ServiceHelper, build a message detail and call the service with the current culture or the
 * user's language code. Session state is shared between calls. GetLevelOneLocationsAssignedToUser
 * and SaveLocationFilter write DashboardFilter.LocationPlantArray and its flags, and
 * GetRefreshedTree and GetSelectedPlantIds read that array to narrow their results.
 * SaveUserDetails leaves the posted user in Session["UserDetails"] for later requests.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

#endregion

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Controller for user manager
    /// Functionality includes adding user in Spark Admin/dealer and adding permission to roles available for it
    /// </summary>
    public partial class UserController : BaseController
    {
        /// <summary>
        ///  Get  Feature Permission
        /// </summary>
        /// <returns>IList<FeaturePermissionModel></returns>
        private IList<FeaturePermissionModel> RetrieveFeaturePermission(IList<OrganizationRolesModel> organizationroleList)
        {
            // Three outcomes are possible: an empty list when no user is in session, the service's
            // list otherwise, or null after an exception. Callers must therefore handle both an
            // empty list and null.
            try
            {
                IList<FeaturePermissionModel> featurePermissionList = new List<FeaturePermissionModel>();
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                var cultureInfo = CultureInfo.CurrentCulture;

                var loggedInuser = (UserModel)Session["LoggedInUser"];

                if (loggedInuser != null)
                {
                    // The language code is taken from the logged-in user, not from
                    // CultureInfo.CurrentCulture as the location endpoints below do.
                    var langcod = CommonFunctions.GetLanguageInformation(loggedInuser);
                    var featurePermissionService = ServiceHelper.GetServiceChannel<IFeaturePermissionService>();
                    // ServicePointManager.ServerCertificateValidationCallback is process-wide, so
                    // this replaces any callback set elsewhere. It accepts a server certificate
                    // only when SslPolicyErrors is None, and it is set before the service call
                    // that may open the connection.
                    ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                    featurePermissionList = featurePermissionService.GetRoleFeaturePermissionModels(messageDetailInstance, organizationroleList, langcod);
                }

                return featurePermissionList;
            }
            catch (Exception e)
            {
                // The logged message goes to ViewBag.Message so the action that renders the view
                // can show it; the null return signals the failure to the caller.
                ViewBag.Message = CommonFunctions.LogException(e, "UserController.RetrieveFeaturePermission");
                return null;
            }
        }

        /// <summary>
        /// Uses the same session check, callback and error handling as RetrieveFeaturePermission,
        /// but fetches the full feature mapping list without taking any roles as input.
        /// </summary>
        private IList<FeaturePermissionMapping> GetFeatures()
        {           
            try
            {
                IList<FeaturePermissionMapping> featurePermissionList = new List<FeaturePermissionMapping>();
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                var cultureInfo = CultureInfo.CurrentCulture;

                var loggedInuser = (UserModel)Session["LoggedInUser"];

                if (loggedInuser != null)
                {
                    var langcod = CommonFunctions.GetLanguageInformation(loggedInuser);
                    var featurePermissionService = ServiceHelper.GetServiceChannel<IFeaturePermissionService>();
                    ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                    featurePermissionList = featurePermissionService.GetRoleFeaturesList(messageDetailInstance, langcod);
                }
                return featurePermissionList;
            }
            catch (Exception e)
            {
                ViewBag.Message = CommonFunctions.LogException(e, "UserController.GetFeatures");
                return null;
            }
        }
        
        

        /// <summary>
        /// Returns the level-one locations for the tree, narrowed to the plants in the session's
        /// dashboard filter when that filter holds any, otherwise unfiltered.
        /// </summary>
        public JsonResult GetRefreshedTree()
        {
            string message = string.Empty;

            try
            {
                var userModel = (UserModel)Session["LoggedInUser"];

                var locationFilterId = new List<int>();

                // Each link in the chain may be null, and an empty array counts as no filter, so
                // all of these cases fall through to the unfiltered list.
                if (userModel != null
                     && userModel.DashboardFilter != null
                      && userModel.DashboardFilter.LocationPlantArray != null
                       && userModel.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationFilterId = userModel.DashboardFilter.LocationPlantArray.ToList();
                }

                var levelOneLocationsAssignedToUser = new List<KeyValuePair<int, string>>();

                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();

                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                var cultureInfo = CultureInfo.CurrentCulture;

                // Getting level one location assigned to user
                if (locationFilterId.Count > 0)
                {
                    // The service list is filtered in memory by key. For example, a filter of [3,
                    // 7] against service keys 3, 5 and 7 keeps the entries for 3 and 7, and a
                    // filter whose ids match no key yields an empty list.
                    levelOneLocationsAssignedToUser = locationService.GetLevelOneLocationsAssignedToUser(messageDetailInstance, cultureInfo.Name).Where(ex => locationFilterId.Contains(ex.Key)).ToList();
                }
                else
                {
                    levelOneLocationsAssignedToUser = locationService.GetLevelOneLocationsAssignedToUser(messageDetailInstance, cultureInfo.Name);
                }

                // Wrapping the list in an anonymous object makes the JSON property name
                // levelOneLocationsAssignedToUser, which the client reads.
                var result = new
                {
                    levelOneLocationsAssignedToUser
                };

                var rtn = this.Json(result, JsonRequestBehavior.AllowGet);
                // The serializer's length limit is raised here so that a large location list is
                // not rejected during serialization.
                rtn.MaxJsonLength = 2147483644;
                return rtn;
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "LocationController.GetRefreshedTree");
                // Errors come back as an object with an error property instead of the list, so the
                // client must check which shape it received.
                return this.Json(new { error = message });
            }
        }

        /// <summary>
        /// Returns the plants assigned to the selected user within the logged-in user's
        /// organization, limited by the session's location filter, or by the logged-in user's plants
        /// when the session has none.
        /// </summary>
        [HttpPost]
        public JsonResult GetSelectedPlantIds(int selectedUserId)
        {
            string message = string.Empty;
            // The user is read outside the try, but it is first dereferenced inside it. A missing
            // session user therefore ends in the catch's error response rather than an unhandled
            // exception.
            UserModel userModel = (UserModel)Session["LoggedInUser"];
            try
            {
                var userService = ServiceHelper.GetServiceChannel<IUserService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();
                var cultureInfo = CultureInfo.CurrentCulture;
                var locationFilterId = new List<int>();

                if (userModel != null
                     && userModel.DashboardFilter != null
                      && userModel.DashboardFilter.LocationPlantArray != null
                       && userModel.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationFilterId = userModel.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    locationFilterId = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(messageDetailInstance, cultureInfo.Name).Select(x => x.Key).ToList();
                }

                // The organization comes from the logged-in user's configuration, so a selected
                // user is looked up only within the caller's organization and against the location
                // ids chosen above.
                var plantIds = userService.GetPlantIdAssignedtoUser(messageDetailInstance, cultureInfo.Name, userModel.OrganizationConfiguration.OrganizationId, selectedUserId, locationFilterId);
                var rtn = this.Json(plantIds, JsonRequestBehavior.AllowGet);
                rtn.MaxJsonLength = 2147483644;
                return rtn;
            }
            catch (Exception exc)
            {
                message = CommonFunctions.LogException(exc, "SamplePlanController.GetSelectedSamplePlanIds");
                // The error object carries an empty locationCount, matching the error shape of the
                // other location endpoints in this file.
                return this.Json(new { error = message, locationCount = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// To get the Hierarchy level names
        /// </summary>
        /// <returns>Level names of Locations</returns>
        [HttpPost]
        public JsonResult GetLevelNames()
        {
            string message = string.Empty;
            var userModel = (UserModel)Session["LoggedInUser"];
            // AllowEdit is true only when the user's base organization equals their default
            // organization.
            ViewBag.AllowEdit = userModel.BaseOrganizationId == userModel.DefaultOrganization;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            try
            {
                var levelNames = new List<LocationLevelModel>();
                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                var cultureInfo = CultureInfo.CurrentCulture;

                levelNames = locationService.GetLevelName(messageDetailInstance, cultureInfo.Name);

                // Level names are returned under the property name
                // levelOneLocationsAssignedToUser, the same key the tree endpoints use, so the
                // client reads them from that field.
                return this.Json(new { levelOneLocationsAssignedToUser = levelNames });
            }
            catch (Exception exc)
            {
                message = CommonFunctions.LogException(exc, "LocationController.GetLocationDetails");
                return this.Json(new { error = message, locationCount = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]

        public JsonResult GetLevelOneLocationsAssignedToUser()
        {
            // Normalises the session's location filter and returns it together with the user's
            // level-one locations.
            string message = string.Empty;
            UserModel userModel = (UserModel)Session["LoggedInUser"];
            var locationFilterId = new List<int>();
            try
            {
                var levelOneLocationsAssignedToUser = new List<KeyValuePair<int, string>>();

                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                var cultureInfo = CultureInfo.CurrentCulture;

                // The full level-one list is fetched before the filter is checked, because the
                // else branch reuses its keys.
                levelOneLocationsAssignedToUser = locationService.GetLevelOneLocationsAssignedToUser(messageDetailInstance, cultureInfo.Name);

                // The stored plants are kept only when the filter has at least one and neither the
                // all-plants nor the none flag is set. In every other case the filter is reset to
                // all level-one locations.
                if (userModel.DashboardFilter != null
                    && userModel.DashboardFilter.LocationPlantArray != null
                     && userModel.DashboardFilter.LocationPlantArray.Length > 0
                       && !userModel.DashboardFilter.SelectedAllPlants
                       && !userModel.DashboardFilter.isSelectedNone)
                {
                    locationFilterId = userModel.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // For example, an empty filter with service keys 1 and 2 becomes [1, 2], and
                    // SelectedAllPlants is set to true.
                    locationFilterId = levelOneLocationsAssignedToUser.Select(x => x.Key).ToList();
                    if (userModel.DashboardFilter != null)
                    {
                        userModel.DashboardFilter.SelectedAllPlants = true;
                    }
                }

                // When DashboardFilter is null nothing is stored in the session, but the response
                // still carries the computed ids.
                if (userModel.DashboardFilter != null)
                {
                    userModel.DashboardFilter.LocationPlantArray = locationFilterId.ToArray();
                }

                // Despite its name, locationCount holds the list of location ids, not a number.
                return this.Json(new { levelOneLocationsAssignedToUser, locationCount = locationFilterId, isSelectedNone = userModel.DashboardFilter != null && userModel.DashboardFilter.isSelectedNone });
            }
            catch (Exception exc)
            {
                message = CommonFunctions.LogException(exc, "LocationController.GetLevelOneLocationsAssignedToUser");
                return this.Json(new { error = message, locationCount = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]

        public JsonResult SaveLocationFilter(List<int> SelectedLocations, bool selectAllLocations, bool isSelectNone)
        {
            // Persists a location selection through the service and mirrors the chosen ids and
            // flags into the session's dashboard filter.
            string message = string.Empty;
            UserModel userModel = (UserModel)Session["LoggedInUser"];
            bool saveLocations = false;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            try
            {
                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                var cultureInfo = CultureInfo.CurrentCulture;

                // The service save is called only for a non-empty selection, so the result is true
                // only in that branch. The other branches update just the session and return
                // false.
                if (SelectedLocations != null && SelectedLocations.Count > 0)
                {
                    saveLocations = locationService.SaveGlobalLocationFilter(messageDetailInstance, cultureInfo.Name, SelectedLocations, isSelectNone);
                }
                else if (userModel.DashboardFilter != null
                    && userModel.DashboardFilter.LocationPlantArray != null
                     && userModel.DashboardFilter.LocationPlantArray.Length > 0
                       && !selectAllLocations)
                {
                    // With a non-empty stored filter and select-all unset, choosing none stores
                    // all level-one keys; otherwise the stored plants are kept unchanged.
                    if (isSelectNone)
                    {
                        SelectedLocations = locationService.GetLevelOneLocationsAssignedToUser(messageDetailInstance, cultureInfo.Name).Select(x => x.Key).ToList();
                    }
                    else
                    {
                        SelectedLocations = userModel.DashboardFilter.LocationPlantArray.ToList();
                    }
                }
                else
                {
                    // This branch covers select-all and any case without a usable stored filter:
                    // the session receives every level-one key.
                    SelectedLocations = locationService.GetLevelOneLocationsAssignedToUser(messageDetailInstance, cultureInfo.Name).Select(x => x.Key).ToList();
                }
                // A filter is created when absent so that the assignments below always have a
                // target and later reads find session state.
                if (userModel.DashboardFilter == null)
                {
                    userModel.DashboardFilter = new DashboardFilter();
                }

                userModel.DashboardFilter.LocationPlantArray = SelectedLocations.ToArray();
                userModel.DashboardFilter.SelectedAllPlants = selectAllLocations;
                // The flags are stored as passed, even when a branch above replaced the ids. A
                // "none" request can thus leave all level-one ids in the array with isSelectedNone
                // set, which GetLevelOneLocationsAssignedToUser then treats as a reset to all.
                userModel.DashboardFilter.isSelectedNone = isSelectNone;
                return this.Json(new { result = saveLocations });

            }
            catch (Exception exc)
            {
                message = CommonFunctions.LogException(exc, "LocationController.SaveLocationFilter");
                // resultLocation reports the save flag reached before the exception, so it may be
                // true if the service save succeeded and a later step threw.
                return this.Json(new { error = message, locationCount = string.Empty, resultLocation = saveLocations }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult GetLevelOneName()
        {
            // Start and end timings go to PerfLogger. The end entry is written only on success, so
            // a start entry without a matching end marks a failed call.
            PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetLevelOneName - Start");
            string message = string.Empty;
            var userModel = (UserModel)Session["LoggedInUser"];
            ViewBag.AllowEdit = userModel.BaseOrganizationId == userModel.DefaultOrganization;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            try
            {
                string LevelOneName = string.Empty;
                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();
                var cultureInfo = CultureInfo.CurrentCulture;

                // Only the name of the top hierarchy level is returned, under levelOneName.
                LevelOneName = locationService.GetLevelOneName(messageDetailInstance, cultureInfo.Name);
                PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetLevelOneName - END");
                return this.Json(new { levelOneName = LevelOneName });
            }
            catch (Exception e)
            {
                message = CommonFunctions.LogException(e, "LocationController.GetLevelOneName");
                return this.Json(
                    new
                    {
                        error = message,
                        locationCount = string.Empty
                    }, JsonRequestBehavior.AllowGet);
            }
        }
     
        /// <summary>
        /// Bind Include limits model binding to the listed properties, so any other posted field of
        /// UserListModel keeps its default value.
        /// </summary>
        [HttpPost]
        public JsonResult SaveUserDetails(
          [Bind(Include = "UserId,FirstName,LastName,LoginName,Email,Pin,RoleId,RoleLevel,RoleName,"
          + "Status,Password,LanguagePreference,IsLoginRequired,IsEnableLuminometerPin,"
          + "PlantIds,SensitiveInfo,RoleNameOld,CreatedBy,PrimaryLocation")] UserListModel user)
        {
            var jsonResult = string.Empty;
            string message = string.Empty;
            try
            {
                var loggedinuser = (UserModel)Session["LoggedInUser"];
                int userId = user.UserId;
                var userService = ServiceHelper.GetServiceChannel<IUserService>();
                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();
                // The duplicate check receives the user's id along with the login name and email,
                // and its result only sets the message text; nothing is saved here.
                var isDuplicateuser = userService.CheckUserExists(userId, user.LoginName, user.Email, messageDetailInstance);
                if (isDuplicateuser)
                {
                    message = Resources.DuplicateUserError_Text;
                }

                // The posted user is stored in the session whether or not a duplicate was found;
                // only an exception thrown earlier skips this step.
                Session["UserDetails"] = user;
            }
            catch (Exception e)
            {
                message = CommonFunctions.LogException(e, "UserController.SaveUserDetails");
            }

            // jsonResult is always empty. An empty message means no duplicate and no error, while
            // a non-empty one holds either the duplicate text or the logged exception message.
            return this.Json(new { message, jsonResult }, JsonRequestBehavior.AllowGet);
        }
    }
}
