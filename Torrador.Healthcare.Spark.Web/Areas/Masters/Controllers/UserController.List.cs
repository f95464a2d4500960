/*
 * Serves the master-data user list page. List fills ViewBag with the permission level, the base
 * URL, the user status, the role choices and the top-level location name, then clears several
 * session entries and renders the view. The grid then calls GetUserList, which filters by plant,
 * keeps the sort order in session between requests, merges two user-service queries and returns
 * one page of users as JSON with totals and a page count. GetCreateUserRoles supplies the
 * localized role choices for List. List, GetUserList and UpdateCurrentStep all read the logged-in
 * user from Session["LoggedInUser"].
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    #region usings
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Web;
    using System.Web.Mvc;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Torrador.Healthcare.Spark.Web.App_LocalResources;
    #endregion
    #region class section
    public partial class UserController : BaseController
    {
        #region Create
        /// <summary>
        /// Fetches the create-user drop-down data for the current culture and relabels each
        /// organization role from resources. It returns null on any exception after logging it into
        /// ViewBag.Message, so callers must handle a null model.
        /// </summary>
        private CreateDDlModel GetCreateUserRoles()
        {
            try
            {
                CreateDDlModel createDDlModel = new CreateDDlModel();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                // Replaces the process-wide certificate check so that outgoing TLS calls accept a
                // server certificate only when there are no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = delegate (Object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
                {
                    return error == SslPolicyErrors.None;
                };
                createDDlModel = serviceChannel.GetCreateUserDdlData(
                                            messageDetail,
                                            cultureInfo.Name);

                // Each role's label is replaced by the resource keyed on its numeric key: a role
                // with key 3 gets the value of "RoleLevel_3". The keys are kept unchanged.
                createDDlModel.OrganizationRoles = createDDlModel.OrganizationRoles.Select(x => new KeyValuePair<short, string>(x.Key, CommonFunctions.GetResourceKeyValue("RoleLevel_" + x.Key.ToString()))).ToList<KeyValuePair<short, string>>();

                return createDDlModel;
            }
            catch (Exception ex)
            {
                // The error text from logging goes to ViewBag.Message, and execution falls through
                // to the null return below.
                ViewBag.Message = CommonFunctions.LogException(ex, "UserController.GetOrganizationRoles");
            }

            return null;
        }
        #endregion Create
        /// <summary>
        /// Action Method for User list.
        /// </summary>
        /// <returns>User list Acrive view.</returns>
        public ActionResult List()
        {
            // Entry action for the user list view. The permission level for organization
            // management goes to the view, which can use it to gate editing.
            PermissionLevel permissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.OrganizationManagement);
            ViewBag.Permission = permissionLevel;
            Uri url = new Uri(HttpContext.Request.Url.ToString());
            // GetLeftPart(Authority) keeps only the scheme, host and port of the request URL,
            // dropping the path and the query, so the view has a base address for building links.
            ViewBag.ApplicationUrl = url.GetLeftPart(UriPartial.Authority);
            CommonFunctions.RedirectToStep(2);
            ViewBag.LevelOne = GetLevelOneLocation();
            CommonFunctions.GetEnumStatusForUser();
            // Only the Active status value is passed here.
            ViewBag.UserStatus = UserStatus((short)Torrador.Healthcare.Spark.Common.UserStatus.Active);
            CreateDDlModel organizationUserRoles = GetCreateUserRoles();
            // GetCreateUserRoles returns null on failure, so the view then gets null roles rather
            // than the page failing.
            ViewBag.Roles = organizationUserRoles != null ? organizationUserRoles.OrganizationRoles : null;
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
            string languageInfo = CommonFunctions.GetLanguageInformation((UserModel)(Session["LoggedInUser"]));
            ILocationService serviceChannel = ServiceHelper.GetServiceChannel<ILocationService>();
            // This replaces the ViewBag.LevelOne value from GetLevelOneLocation above, so the view
            // receives the name returned by the location service.
            ViewBag.LevelOne = serviceChannel.GetLevelOneName(messageDetail, languageInfo);
            // These session entries are cleared each time the list page opens, so later pages that
            // read them start without values left from before.
            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;

            return View();
        }
        /// <summary>
        /// Method to Get User list data.
        /// </summary>
        /// <param name="pageModel">List of User data to show.</param>
        /// <param name="isPageLoadingFirstime">is Page Loading First time?</param>
        /// <returns>User data list.</returns>
        public JsonResult GetUserList(PageModel pageModel, bool isPageLoadingFirstime, List<int> userRoles)
        {
            // pageCount, adminUserCount and filteredUserList are declared outside the try so the
            // return statement can reach them.
            double pageCount = 0;
            int adminUserCount = 0;
            int[] assignedPlantIds = null;
            string userStatus = string.Empty;
            List<UserListModel> filteredUserList = new List<UserListModel>();
            try
            {
                // A page number of 0 is treated as the first page.
                pageModel.PageNumber = (pageModel.PageNumber == 0) ? 1 : pageModel.PageNumber;
                List<UserListModel> userList = new List<UserListModel>();
                List<UserListModel> userWithSpecificRoleType = new List<UserListModel>();
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                // With no logged-in user in session, all of this is skipped and the generic error
                // JSON at the end is returned.
                if (loggedInUser != null)
                {
                    ServicePointManager.ServerCertificateValidationCallback = delegate (Object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
                    {
                        return error == SslPolicyErrors.None;
                    };
                    MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                    System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                    //get the plant ids from session,apply filter to show the user list wrt plant filter
                    if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        // Zero entries are dropped from the filter.
                        assignedPlantIds = loggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                    }
                    else
                    {
                        // Until the dashboard has run, the session's filter has no plants: the user's
                        // top-level locations are taken, as the dashboard's run would.
                        assignedPlantIds = locationService.GetLevelOneLocationsAssignedToUser(messageDetail, cultureInfo.Name).Select(x => x.Key).ToArray();
                    }

                    // On the first load the client's sort order is stored. On a header click the
                    // stored order flips based on the incoming value: "Asc" becomes "Desc", and
                    // anything else becomes "Asc". On any other request, such as paging, the
                    // stored order replaces whatever the client sent.
                    if (isPageLoadingFirstime)
                    {
                        Session["SortingOrder"] = pageModel.Sorting;
                    }
                    else
                    {
                        if (pageModel.IsHeaderClick)
                        {
                            if (pageModel.Sorting == "Asc")
                            {
                                Session["SortingOrder"] = "Desc";
                            }
                            else
                            {
                                Session["SortingOrder"] = "Asc";
                            }

                            pageModel.Sorting = (string)Session["SortingOrder"];
                        }
                        else
                        {
                            pageModel.Sorting = (string)Session["SortingOrder"];
                        }
                    }

                    // First query: users linked to the chosen plants, limited to the requested
                    // roles and already paged and sorted by pageModel.
                    userList = serviceChannel.GetUsersByOrganizationIdLocation(
                        messageDetail,
                        cultureInfo.Name,
                        loggedInUser.OrganizationConfiguration.TimezoneName,
                        assignedPlantIds,
                        pageModel,
                        userRoles);

                    // Second query: organization-wide users whose PlantIds is null. userRoles is
                    // not passed here, so these users are added whatever the role filter.
                    userWithSpecificRoleType = serviceChannel.GetUsersByOrgId(
                      messageDetail,
                      cultureInfo.Name,
                      loggedInUser.OrganizationConfiguration.TimezoneName,
                      null,
                      pageModel).Where(x => (x.PlantIds == null)).ToList();

                    //Union of both issue resolved for not displaying the admin user those associated with locations which are not in dashboard filter.
                    userList = userList.Union(userWithSpecificRoleType).Where(x => x.UserId != 1 && x.UserId != 2).GroupBy(x => x.UserId).Select(x => x.FirstOrDefault()).ToList();

                    // Only the logged-in user's own record gets a primary location, and the loop
                    // stops once that record is handled.
                    foreach (UserListModel user in userList)
                    {
                        //This logic is for getting the primary location from user's location collection
                        if (user.UserId == loggedInUser.UserId)
                        {
                            // If every plant id in the filter was zero, the array is empty and the
                            // primary location is left as the service returned it.
                            if (assignedPlantIds != null && assignedPlantIds.Length > 0)
                            {
                                List<int> primaryPlantId = serviceChannel.GetPrimaryPlantIdAssignedtoUser(messageDetail,
                                 cultureInfo.Name,
                                 loggedInUser.OrganizationConfiguration.OrganizationId,
                                 user.UserId, assignedPlantIds.ToList());
                                List<int> plantIds = serviceChannel.GetPlantIdAssignedtoUser(messageDetail,
                                                 cultureInfo.Name,
                                                 loggedInUser.OrganizationConfiguration.OrganizationId,
                                                 user.UserId, assignedPlantIds.ToList());

                                // The primary plant is the largest primary id, but only when some
                                // primary id is also among the user's assigned plants. Otherwise
                                // it is the smallest assigned plant. For example, primary {4,9}
                                // with assigned {2,9} gives 9, and primary {} with assigned {2,9}
                                // gives 2. If both lists are empty, PrimaryLocation is not
                                // changed.
                                bool isHaveCommonPlantId = primaryPlantId.Any(x => plantIds.Any(y => y == x));
                                if (primaryPlantId.Count() > 0 && primaryPlantId.Max() > 0 && isHaveCommonPlantId)
                                {
                                    user.PrimaryLocation = primaryPlantId.Max();
                                }
                                else if (plantIds.Count() > 0)
                                {
                                    user.PrimaryLocation = plantIds.Min();
                                }
                                // The display name comes from the user's assigned top-level
                                // locations whose key matches the chosen primary location. If none
                                // match, PrimaryLocationName keeps its earlier value.
                                var assignedLocations = locationService.GetLevelOneLocationsAssignedByUserId(
                                    messageDetail,
                                    cultureInfo.Name,
                                    loggedInUser.OrganizationConfiguration.OrganizationId,
                                    user.UserId).Where(kvp => kvp.Key == user.PrimaryLocation).ToList();

                                if (assignedLocations.Count() > 0)
                                {
                                    user.PrimaryLocationName = assignedLocations[0].Value;
                                }
                            }
                            break;
                        }
                    }
                    // Only records with a role level of 3 or more reach filteredUserList, so users
                    // below that level are left out of the JSON.
                    foreach (UserListModel userRecord in userList.Where(x => x.RoleLevel >= 3))
                    {

                        // For the logged-in user's own record, once their configuration step is
                        // past 1, the last login time shown is the one held in session. This
                        // applies whether that value is null or not, because the branch below
                        // covers the null case.
                        if (Session["LoggedInUser"] != null && ((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).LastLoginDateTime != null && ((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).DefaultOrganizationConfigurationStep > 1 && ((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).UserId == userRecord.UserId)
                        {
                            userRecord.LastLoginDateTime = ((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).LastLoginDateTime;
                        }
                        else
                        {
                            if (Session["LoggedInUser"] != null)
                            {
                                if (((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).LastLoginDateTime == null && ((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).DefaultOrganizationConfigurationStep > 1 && ((Torrador.Healthcare.Spark.Model.UserModel)(Session["LoggedInUser"])).UserId == userRecord.UserId)
                                {
                                    userRecord.LastLoginDateTime = null;
                                }
                            }
                        }
                        // Role names for levels 3, 7 and 6 come from resources. Other levels keep
                        // the name returned by the service.
                        if (userRecord.RoleLevel == 3)
                        {
                            userRecord.RoleName = Resources.AdministratorRole_Text;
                        }
                        else if (userRecord.RoleLevel == 7)
                        {
                            userRecord.RoleName = Resources.SupervisorRole_Text;
                        }
                        else if (userRecord.RoleLevel == 6)
                        {
                            userRecord.RoleName = Resources.TechnicianRole_Text;
                        }
                        // adminUserCount counts only the listed records with RoleId 2 and Status
                        // 1, so it reflects the current page and filter, not the whole
                        // organization.
                        if (userRecord.RoleId == 2 && userRecord.Status == 1)
                        {
                            adminUserCount++;
                        }
                        filteredUserList.Add(userRecord);
                    }

                    foreach (UserListModel user in filteredUserList)
                    {
                        if (user.RoleLevel == 3)
                        {
                            // This makes one service call per level-3 user on the page, to set the
                            // flag that tells the client whether that user is the only admin with
                            // plant access.
                            bool isOnlyAdmin = serviceChannel.CheckOnlyAdminUserWithPlantAccess(messageDetail,
                              cultureInfo.Name,
                                user.UserId);
                            user.isOnlyAdminWithPlantAccess = isOnlyAdmin;
                        }
                    }
                    if (filteredUserList != null)
                    {
                        var userCount = 0;
                        if (userList != null && userList.Count() > 0)
                        {
                            // The total is read from UsersCount on the first merged record. With
                            // no records it stays 0.
                            userCount = userList.FirstOrDefault().UsersCount;
                        }

                        // A page size of 0 means everything on one page: the page size becomes the
                        // total count. For example, 23 users with page size 10 gives
                        // Math.Ceiling(2.3) = 3 pages. With 0 users and size 0, the page count is
                        // 0 and no division happens.
                        var updatedPageSize = pageModel.PageSize == 0 ? userCount : pageModel.PageSize;
                        //-------Calculate Page count-----//                        
                        pageCount = updatedPageSize == 0 ? 0 : Math.Ceiling(Convert.ToDouble(userCount) / updatedPageSize);
                        // A requested page beyond the last one resets to 1. For example, page 5
                        // with 3 pages returns page 1.
                        if (pageModel.PageNumber > pageCount)
                        {
                            pageModel.PageNumber = 1;
                        }

                        // The admin count for this result is stored in session for later requests
                        // to read.
                        Session["AdminUserCount"] = adminUserCount;
                        // FetchTypeSize echoes the page size the client sent, while PageSize is
                        // the size actually used, so a request with size 0 can be told apart from
                        // one with a real size.
                        return Json(
                            new
                            {
                                Users = filteredUserList,
                                PageCount = pageCount,
                                PageNumber = pageModel.PageNumber,
                                TotalRecordsCount = userCount,
                                PageSize = updatedPageSize,
                                FetchTypeSize = pageModel.PageSize,
                                SortingParam = pageModel.Sorting,
                                SortingColumn = pageModel.SortingColumn
                            },
                            JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are returned in a Kendo DataSourceResult so a Kendo grid can show them,
                // carrying the value returned by the error logging.
                return Json(new Kendo.Mvc.UI.DataSourceResult { Errors = CommonFunctions.LogException(ex, "UserController.GetUserList") });
            }

            // This is reached when no logged-in user is in session.
            return Json(new { ErrorMsg = Resources.General_Exception }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves the given setup step for the logged-in user through
        /// CommonFunctions.UpdateCurrentStep, with false as its third argument.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                CommonFunctions.UpdateCurrentStep(currentStep, loggedInUser, false);
            }
            catch (Exception ex)
            {
                // On failure the client receives the value returned by logging instead of the
                // navigation target.
                string errorID = CommonFunctions.LogException(ex, "UserController.UpdateCurrentStep");
                return Json(new { Error = errorID }, JsonRequestBehavior.AllowGet);
            }

            // On success the client is told to go to the data migration index page.
            return Json(new { NextUrl = "/Masters/DataMigration/Index", Result = "Success" }, JsonRequestBehavior.AllowGet);
        }
    }
    #endregion
}
