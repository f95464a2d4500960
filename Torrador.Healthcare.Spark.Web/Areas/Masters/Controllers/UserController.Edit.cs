/*
 * Builds the edit screen for one user. It gathers permission, role, sample plan and status lists
 * into ViewBag, then fills a UserListModel either from the user service or from step-one details
 * kept in session, and renders the view. Location service calls decide the user's primary plant,
 * its display name and a hasAccess flag, which tells whether that plant is among the level-one
 * locations returned by GetLevelOneLocationsAssignedToUser. Session["LoggedInUser"] must hold the
 * signed-in UserModel, and Session["UserDetails"] is used once and then cleared. Failures inside
 * the try are logged, and the view is still returned with whatever model was built.
 */
#region Namespaces
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
#endregion Namespaces
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class UserController : BaseController
    {
        /// <summary>
        /// userId selects the user being edited, fromLocation is passed straight to the view, and
        /// stepOneModified only flags the view. The setup before the try, including the service
        /// calls that read the signed-in user's locations, is not covered by the catch, so an error
        /// there propagates to the caller.
        /// </summary>
        public ActionResult Edit(int userId, string fromLocation, bool stepOneModified = false)
        {
            PermissionLevel roleFeaturePermissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Users);
            ViewBag.stepOneAlreadyModified = stepOneModified;
            ViewBag.Permission = roleFeaturePermissionLevel;
            CommonFunctions.RedirectToStep(2);

            CreateDDlModel User_Roles = GetCreateUserRoles();
            // GetCreateUserRoles may return null, and both lists then reach the view as null.
            ViewBag.Roles = User_Roles != null ? User_Roles.OrganizationRoles : null;
            ViewBag.SamplePlans = User_Roles != null ? User_Roles.SamplePlans : null;
            ViewBag.Status = UserStatus(0);

            // A missing session entry is treated as zero admins.
            int? AdminUserCount = (int?)Session["AdminUserCount"];
            ViewBag.AdminUserCount = AdminUserCount.HasValue ? AdminUserCount : 0;
            UserListModel userlistmodel = new UserListModel();
            UserModel userModel = (UserModel)(Session["LoggedInUser"]);
            ILocationService objLocationServiceClient = ServiceHelper.GetServiceChannel<ILocationService>();            
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
            var currLang = CultureInfo.CurrentCulture;
            // Only the location keys are kept. These are the signed-in user's level-one plants,
            // and they serve as the filter for the luminometer PIN preference below.
            int[] filteredPlants = objLocationServiceClient.GetLevelOneLocationsAssignedByUserId(messageDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userModel.UserId).Select(x => x.Key).ToArray();

            // Any positive count turns on the device password requirement in the signed-in user's
            // organization configuration, and zero or less turns it off, so the flag is recomputed
            // on every visit.
            if (objLocationServiceClient.GetPlantUserPreferenceForLuminometerPin(messageDetail, userModel.OrganizationConfiguration.OrganizationId, filteredPlants) > 0)
            {
                userModel.OrganizationConfiguration.RequirePasswordforDevice = true;
            }
            else
            {
                userModel.OrganizationConfiguration.RequirePasswordforDevice = false;
            }
            try
            {
                IUserAuthentication client = ServiceHelper.GetServiceChannel<IUserAuthentication>();             

                ViewBag.ApplicationAuthenticationMode = client.GetAuthenticationMode();
                //if user is first time editing the details
                if (Session["UserDetails"] == null)
                {
                    IUserService userServiceClient = ServiceHelper.GetServiceChannel<IUserService>();
                    List<KeyValuePair<string, string>> locale = CommonFunctions.GetLocaleInformationS(userModel);

                    MessageDetail objMsgDetail = CommonFunctions.GetMessageDetailInstance(false);
                    // GetUserInformation supplies the base model, formatted with the signed-in
                    // user's locale and organization time zone. The steps below overwrite
                    // PrimaryLocation, PlantIds and LanguagePreference.
                    userlistmodel = userServiceClient.GetUserInformation(userModel.DefaultOrganization, userId, locale, userModel.OrganizationConfiguration.TimezoneName);
                    List<int> preFilerlisCount = new List<int>();

                    // When the signed-in user's dashboard has a plant filter, those ids narrow the
                    // plant lookups below; otherwise an empty list is passed.
                    if ((userModel != null) && (userModel.DashboardFilter != null) && (userModel.DashboardFilter.LocationPlantArray != null) && (userModel.DashboardFilter.LocationPlantArray.Length > 0))
                    {
                        preFilerlisCount = userModel.DashboardFilter.LocationPlantArray.ToList();
                    }

                    List<int> primaryPlantList = userServiceClient.GetPrimaryPlantIdAssignedtoUser(objMsgDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userId, preFilerlisCount);
                    // The primary location is the largest id among the primary plants, so [0, 7,
                    // 3] gives 7. If that list is empty or its maximum is 0 or less, the smallest
                    // assigned plant id is used instead, so [12, 5] gives 5. If both lists are
                    // empty, the value from GetUserInformation stays.
                    if (primaryPlantList.Count() > 0 && primaryPlantList.Max() > 0)
                    {
                        userlistmodel.PrimaryLocation = primaryPlantList.Max();
                    }
                    else
                    {
                        List<int> plantList = userServiceClient.GetPlantIdAssignedtoUser(objMsgDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userId, preFilerlisCount);
                        if (plantList.Count() > 0)
                        {
                            userlistmodel.PrimaryLocation = plantList.Min();
                        }
                    }
                    ViewBag.PrimaryLocationId = userlistmodel.PrimaryLocation;
                    List<KeyValuePair<int, string>> levelOnePlantList_UserList = new List<KeyValuePair<int, string>>();
                    List<KeyValuePair<int, string>> levelOnePlantList_Session = new List<KeyValuePair<int, string>>();
                    ILocationService objLocationServiceClient1 = ServiceHelper.GetServiceChannel<ILocationService>();
                    // This list, which takes no user id, feeds the hasAccess checks. The list for
                    // userId on the next line holds the edited user's own level-one plants and
                    // supplies both the ids and the names.
                    levelOnePlantList_UserList = objLocationServiceClient1.GetLevelOneLocationsAssignedToUser(objMsgDetail, currLang.Name);
                    levelOnePlantList_Session = objLocationServiceClient1.GetLevelOneLocationsAssignedByUserId(objMsgDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userId);
                    // The edit page comes with these, the user's plants, chosen.
                    userlistmodel.PlantIds = levelOnePlantList_Session.Select(x => x.Key).ToArray();
                    List<KeyValuePair<int, string>> primarylocation = levelOnePlantList_UserList.Where(kvp => kvp.Key == userlistmodel.PrimaryLocation).ToList();
                    // hasAccess is 0 only when the primary location is missing from the first list
                    // while the edited user has at least one level-one plant. A user with no
                    // level-one plants gets 1.
                    if (primarylocation.Count() < 1 && levelOnePlantList_Session.Count > 0)
                    {

                        ViewBag.hasAccess = 0;
                    }
                    else
                    {
                        ViewBag.hasAccess = 1;
                    }
                    List<KeyValuePair<int, string>> primaryPlantName_Session = levelOnePlantList_Session.Where(kvp => kvp.Key == userlistmodel.PrimaryLocation).ToList(); ;
                    if (primaryPlantName_Session.Count() > 0)
                    {
                        ViewBag.PrimarylocationName = primaryPlantName_Session[0].Value;
                    }

                    // When the primary location appears in neither list, it is reset to the
                    // smallest assigned plant id, and the name and access are worked out again for
                    // that id. The name comes from the first match in the edited user's list.
                    if (primarylocation.Count() < 1 && primaryPlantName_Session.Count() < 1)
                    {
                        List<int> plantList = userServiceClient.GetPlantIdAssignedtoUser(objMsgDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userId, preFilerlisCount);
                        if (plantList.Count() > 0)
                        {
                            userlistmodel.PrimaryLocation = plantList.Min();
                            ViewBag.PrimaryLocationId = userlistmodel.PrimaryLocation;
                            List<KeyValuePair<int, string>> levelOnePlantList_UserList2 = levelOnePlantList_Session.Where(kvp => kvp.Key == userlistmodel.PrimaryLocation).ToList();
                            ViewBag.PrimarylocationName = levelOnePlantList_UserList2[0].Value;
                            if (levelOnePlantList_UserList.Where(kvp => kvp.Key == userlistmodel.PrimaryLocation).ToList().Count() < 1)
                            {
                                ViewBag.hasAccess = 0;
                            }
                            else
                            {
                                ViewBag.hasAccess = 1;
                            }
                        }
                    }
                    // The service returns the language as description text, which is matched
                    // against each LanguagePreference value's description and stored as that
                    // value's number in string form. With no match, FirstOrDefault yields the
                    // enum's default value, and that number is stored.
                    var languagePreference = Enum.GetValues(typeof(LanguagePreference)).Cast<LanguagePreference>().FirstOrDefault(v => v.GetDescription() == userlistmodel.LanguagePreference);
                    userlistmodel.LanguagePreference = Convert.ToString((short)languagePreference);
                    ViewBag.selectedLanguage = userlistmodel.LanguagePreference;
                }
                else
                {
                    // On a return from step one, the model kept in session is reused as is, and
                    // only access, the primary location name and its id are worked out again.
                    userlistmodel = (UserListModel)Session["UserDetails"];
                    ILocationService objLocationServiceClient1 = ServiceHelper.GetServiceChannel<ILocationService>();
                    MessageDetail objMsgDetail = CommonFunctions.GetMessageDetailInstance(false);
                    List<KeyValuePair<int, string>> levelOnePlantList_UserList = new List<KeyValuePair<int, string>>();
                    levelOnePlantList_UserList = objLocationServiceClient1.GetLevelOneLocationsAssignedToUser(objMsgDetail, currLang.Name).Where(kvp => kvp.Key == userlistmodel.PrimaryLocation).ToList();
                    if (levelOnePlantList_UserList.Count() < 1)
                    {
                        ViewBag.hasAccess = 0;
                    }
                    else
                    {
                        ViewBag.hasAccess = 1;
                    }

                    List<KeyValuePair<int, string>> levelOnePlantList_Session = new List<KeyValuePair<int, string>>();
                    // With access, the name is looked up among the signed-in user's level-one
                    // plants; without it, among those of the edited user.
                    if (ViewBag.hasAccess == 0)
                    {
                        levelOnePlantList_Session = objLocationServiceClient1.GetLevelOneLocationsAssignedByUserId(objMsgDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userId);
                    }
                    else
                    {
                        levelOnePlantList_Session = objLocationServiceClient1.GetLevelOneLocationsAssignedByUserId(objMsgDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userModel.UserId);
                    }

                    List<KeyValuePair<int, string>> primaryPlantName_Session = levelOnePlantList_Session.Where(kvp => kvp.Key == userlistmodel.PrimaryLocation).ToList();
                    if (primaryPlantName_Session.Count() > 0)
                    {
                        ViewBag.PrimarylocationName = primaryPlantName_Session[0].Value;
                    }
                    ViewBag.PrimaryLocationId = userlistmodel.PrimaryLocation;
                    // This read must stay before the session entry is cleared below.
                    ViewBag.sessionLanguage = ((UserListModel)Session["UserDetails"]).LanguagePreference;
                    ViewBag.IsStepOneComplete = true;
                    // Clearing the entry makes the next Edit request load from the service again.
                    Session["UserDetails"] = null;
                }
                if (Session["LoggedInUser"] != null)
                {
                    // Only when the signed-in user is editing their own record and
                    // DefaultOrganizationConfigurationStep is above 1 is the session's last login
                    // time copied in. The two branches together copy it whether it is null or not;
                    // otherwise the service value stays.
                    if ((((UserModel)(Session["LoggedInUser"])).LastLoginDateTime != null) && (((UserModel)(Session["LoggedInUser"])).DefaultOrganizationConfigurationStep > 1) && (((UserModel)(Session["LoggedInUser"])).UserId == userlistmodel.UserId))
                    {
                        userlistmodel.LastLoginDateTime = ((UserModel)(Session["LoggedInUser"])).LastLoginDateTime;
                    }
                    else
                    {
                        if ((((UserModel)(Session["LoggedInUser"])).LastLoginDateTime == null) && (((UserModel)(Session["LoggedInUser"])).DefaultOrganizationConfigurationStep > 1) && (((UserModel)(Session["LoggedInUser"])).UserId == userlistmodel.UserId))
                        {
                            userlistmodel.LastLoginDateTime = null;
                        }
                    }
                }

                if (userlistmodel.LastLoginDateTime != null)
                {
                    // The kind is set to Unspecified, and the time is formatted with the
                    // organization's date format plus a 12-hour clock and AM/PM marker in the
                    // invariant culture, so 14:05:09 shows as 02:05:09 PM.
                    userlistmodel.LastLoginDateTime = DateTime.SpecifyKind( (DateTime)userlistmodel.LastLoginDateTime, DateTimeKind.Unspecified);
                    userlistmodel.LastLoginDateTimeDisplay = ((DateTime)userlistmodel.LastLoginDateTime).ToString(userModel.OrganizationConfiguration.DateFormat + " hh:mm:ss tt", CultureInfo.InvariantCulture);
                }
                ViewBag.fromLocation = fromLocation;
                // The plans the user has now: the form posts them back, as Update unassigns any left out.
                ViewBag.SamplePlanIds = ServiceHelper.GetServiceChannel<ISamplePlanService>().GetTestPlanAssignedtoUser(messageDetail, currLang.Name, userModel.OrganizationConfiguration.OrganizationId, userId);
                return View(userlistmodel);
            }
            catch (Exception ex)
            {
                // The message from LogException goes to ViewBag, and the view is rendered with
                // whatever model was built, which may be the empty UserListModel created before
                // the try.
                ViewBag.Message = CommonFunctions.LogException(ex, "UserController.Edit");
            }
            return View(userlistmodel);
        }
    }
}
