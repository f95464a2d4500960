/*
 * Serves JSON endpoints for the sample plan screens: paged search of active and assigned sample
 * plans, available and assigned users for a plan's plant, plan-name suggestions while typing, and
 * the ids of plans within a location scope. Most actions get a service channel from ServiceHelper,
 * build a MessageDetail, pass the current culture name, and wrap the service result as { Result =
 * ... } with a raised JSON length limit. Scope comes from session: UserDetails supplies plant ids,
 * the LoggedInUser dashboard filter supplies location plants, and SamplePlanDetails supplies the
 * plan being edited, so earlier requests must have stored those entries. Most failures are logged
 * and the log message is returned where data would be, so clients must tell a message string apart
 * from a result.
 */
using Kendo.Mvc.UI;
using Microsoft.CSharp.RuntimeBinder;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        /// <summary>
        /// MVC creates a new controller for each request, so these instance fields start empty
        /// every time and carry nothing between requests; anything that must persist is kept in
        /// Session instead.
        /// </summary>
        StaticSessionDataDetails sessionDataObject = new StaticSessionDataDetails();
        List<Torrador.Healthcare.Spark.Model.LocationModel> combinedTreeDataSource = new List<LocationModel>();
        List<Torrador.Healthcare.Spark.Model.LocationModel> combinedTreeDataSourceInPlan = new List<LocationModel>();
        List<Torrador.Healthcare.Spark.Model.LocationModel> completeTree = new List<LocationModel>();

        List<ListSamplePlanModel> samplePlans = new List<ListSamplePlanModel>();

        /// <summary>
        /// Reports whether removing the given plants touches existing sample plans. Result is true
        /// when the service returns at least one plan for userId with an assigned location among
        /// RemovedPlantIds, and false when it returns none. On error, Result holds the logged
        /// message string instead of a bool.
        /// </summary>
        [HttpPost]
        public JsonResult CheckChangeForAssignedSamplePlans(int userId, int[] RemovedPlantIds)
        {
            // Please dont remove this message variable as it is used in controller Exception Handling 
            string message = string.Empty;
            bool res = false;
            try
            {
                ISamplePlanService samplePlanClient;
                samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                // Sets the process-wide ServicePointManager callback, so it affects every later
                // HTTPS call made by the application, not just this one. It accepts a server
                // certificate only when SslPolicyErrors is None.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };
                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                // Only the number of plans matters here; the plans themselves are discarded after
                // counting.
                int result = samplePlanClient.GetSamplePlansWithAssignedLocation(userId, messageDetail, UICulture.Name, RemovedPlantIds).Count();
                if (result > 0)
                {
                    res = true;
                }
                var jsonResuult = Json(new { Result = res }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length cap so that large results are not rejected when
                // they are written as JSON.
                jsonResuult.MaxJsonLength = 2147483644;
                return jsonResuult;
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "SamplePlanController.GetSamplePlansWithAssignedLocation");
                return Json(new { Result = message, Id = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns one page of active sample plans for the grid, shaped by pageModel and
        /// selectedSamplePlans, and limited to the plant ids of the user held in session.
        /// </summary>
        [HttpPost]
        public JsonResult GetSearchResultForActiveSamplePlans(Torrador.Healthcare.Spark.Model.PageModel pageModel, List<int> selectedSamplePlans, string[] roleFilterArray)
        {
            var LoggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                ISamplePlanService samplePlanClient;
                samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };
                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                int[] locationPlantId = null;
                // Without a UserDetails entry, locationPlantId stays null and null is passed to
                // the service as the plant scope.
                if (Session["UserDetails"] != null)
                {
                    UserListModel sessionDataObject = (UserListModel)Session["UserDetails"];
                    locationPlantId = sessionDataObject.PlantIds;
                }
                var result = samplePlanClient.GetSearchResultForActiveSamplePlans(messageDetail, UICulture.Name, pageModel, selectedSamplePlans, locationPlantId);
                var jsonResuult = Json(new { Result = result }, JsonRequestBehavior.AllowGet);
                jsonResuult.MaxJsonLength = 2147483644;
                return jsonResuult;
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "SamplePlanController.GetSearchResultForActiveSamplePlans");
                return Json(new { Result = message, Id = string.Empty }, JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Works like the active-plan search, with the same session plant scope, but calls the
        /// service's assigned-plan query.
        /// </summary>
        [HttpPost]
        public JsonResult GetSearchResultForAssignedSamplePlans(Torrador.Healthcare.Spark.Model.PageModel pageModel, List<int> selectedSamplePlans)
        {
            var LoggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                ISamplePlanService samplePlanClient;
                samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };
                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                int[] locationPlantId = null;
                if (Session["UserDetails"] != null)
                {
                    UserListModel sessionDataObject = (UserListModel)Session["UserDetails"];
                    locationPlantId = sessionDataObject.PlantIds;
                }
                var result = samplePlanClient.GetSearchResultForAssignedSamplePlans(messageDetail, UICulture.Name, pageModel, selectedSamplePlans, locationPlantId);
                var jsonResuult = Json(new { Result = result }, JsonRequestBehavior.AllowGet);
                jsonResuult.MaxJsonLength = 2147483644;
                return jsonResuult;
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "SamplePlanController.GetSearchResultForAssignedSamplePlans");
                return Json(new { Result = message, Id = string.Empty }, JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Lists users who can be assigned to the plan being edited, filtered by the role names the
        /// UI sends and scoped to the plant of that plan's first test point.
        /// </summary>
        [HttpPost]
        public JsonResult GetSearchResultForAvailableUsers(PageModel pageModel, List<int> selectedUserId, List<string> roleFilterArray)
        {
            // This line runs before the try, so a missing SamplePlanDetails entry or a plan with
            // no test points throws out of the action instead of returning a logged message.
            int plantId = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints[0].PlantId;
            // Turns UI role names into role ids; a null filter stays null rather than becoming an
            // empty list.
            var roleArray = GetMappedRoleIds(roleFilterArray);
            var LoggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                IUserService userClient;
                userClient = ServiceHelper.GetServiceChannel<IUserService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };

                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                var result = userClient.GetSearchResultForAvailableUsers(messageDetail, UICulture.Name, pageModel, selectedUserId, roleArray, plantId);
                var jsonResuult = Json(new { Result = result }, JsonRequestBehavior.AllowGet);
                jsonResuult.MaxJsonLength = 2147483644;
                return jsonResuult;
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "SamplePlanController.GetSearchResultForAvailableUsers");
                return Json(new { Result = message, Id = string.Empty }, JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Counterpart of the available-user search, with the same plant lookup from session, the
        /// same role mapping and the same behaviour when SamplePlanDetails is absent.
        /// </summary>
        [HttpPost]
        public JsonResult GetSearchResultForAssignedUsers(PageModel pageModel, List<int> selectedUserId, List<string> roleFilterArray)
        {
            int plantId = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints[0].PlantId;
            var roleArray = GetMappedRoleIds(roleFilterArray);
            var LoggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                IUserService userClient;
                userClient = ServiceHelper.GetServiceChannel<IUserService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };

                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                var result = userClient.GetSearchResultForAssignedUsers(messageDetail, UICulture.Name, pageModel, selectedUserId, roleArray, plantId);
                var jsonResuult = Json(new { Result = result }, JsonRequestBehavior.AllowGet);
                jsonResuult.MaxJsonLength = 2147483644;
                return jsonResuult;
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "SamplePlanController.GetSearchResultForAssignedUsers");
                return Json(new { Result = message, Id = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Stores the chosen user ids under Sp_AssignedUsers and sets Sp_BackClicked to true, for
        /// later requests to read. A null or empty selection leaves any earlier session values
        /// unchanged and still reports IsSave true with an empty message.
        /// </summary>
        public JsonResult SaveAssignedUsersInSession(List<int> selectedUserId)
        {
            bool isSave = true;
            string message = "";
            try
            {

                if (selectedUserId != null && selectedUserId.Count > 0)
                {
                    Session["Sp_AssignedUsers"] = selectedUserId;
                    Session["Sp_BackClicked"] = true;
                }
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "SamplePlanController.SaveAssignedUsersInSession");
                isSave = false;
            }
            return Json(new { Result = message, IsSave = isSave }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the name of the first location level and, as a side effect, sets
        /// ViewBag.AllowEdit for the view being built.
        /// </summary>
        private string GetLevelOneName()
        {
            var LoggedInUser = (UserModel)Session["LoggedInUser"];
            // Editing is allowed only when the user's base organization equals their default
            // organization.
            ViewBag.AllowEdit = LoggedInUser.BaseOrganizationId == LoggedInUser.DefaultOrganization;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };
            try
            {
                List<LocationLevelModel> objLocationLevel = new List<LocationLevelModel>();
                ILocationService locationClient;
                locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };

                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                // Takes the first entry of the level list the service returns; an empty list
                // throws, and the catch then returns null.
                string result = locationClient.GetLevelName(messageDetail, UICulture.Name)[0].LevelName;
                return result;
            }
            catch (Exception ex)
            {
                // Failure is reported only through ViewBag.Message, so callers receive null as the
                // name and must handle it.
                ViewBag.Message = CommonFunctions.LogException(ex, "VariableController.GetLevelOneName");
                return null;
            }
        }

        /// <summary>
        /// Works out which location ids to scope by, then asks the service for every sample plan id
        /// within that scope. When a dashboard filter exists it takes priority and the requested
        /// LocationID values are narrowed by it. With no dashboard filter, the requested LocationID
        /// values are used as given. If no branch applies, treesIdArray stays null.
        /// </summary>
        public JsonResult GetAllSamplePlansIds(PageModel pageModel)
        {
            int[] treesIdArray = null;
            var LoggedInUser = (UserModel)Session["LoggedInUser"];
            if (LoggedInUser.DashboardFilter != null)
            {
                if (pageModel.LocationID != null && (LoggedInUser.DashboardFilter != null))
                {
                    if (LoggedInUser.DashboardFilter.LocationPlantArray != null)
                    {
                        if (LoggedInUser.DashboardFilter.LocationPlantArray.Length != 0)
                        {
                            // Keeps only requested locations that the dashboard filter also
                            // allows. For example, LocationID [3, 5] with filter [5, 7, 0] gives
                            // [5].
                            var locationsId = pageModel.LocationID.ToArray().Intersect(LoggedInUser.DashboardFilter.LocationPlantArray).ToArray();
                            if (locationsId.Length != 0)
                            {
                                treesIdArray = locationsId.ToArray();
                            }
                            else
                            {
                                // When none of the requested locations are allowed, the whole
                                // filter is used instead of an empty scope. For example,
                                // LocationID [4] with filter [5, 0] gives [5], because zero
                                // entries are dropped.
                                treesIdArray = LoggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                            }
                        }
                    }
                }
                else if (pageModel.LocationID == null && (LoggedInUser.DashboardFilter.LocationPlantArray != null))
                {
                    // With no LocationID requested, the dashboard plants minus zeros become the
                    // scope; an empty filter array gives an empty scope here rather than null.
                    treesIdArray = LoggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }
            }
            else if (pageModel.LocationID != null)
            {
                // Reached only when there is no dashboard filter, so the request's locations are
                // used unchanged.
                treesIdArray = pageModel.LocationID.ToArray();
            }
            List<int> result = new List<int>();
            try
            {
                ISamplePlanService samplePlanClient;
                samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };
                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                // The organization's timezone name is passed along with the scope; LoggedInUser
                // and its OrganizationConfiguration must already be in session.
                result = samplePlanClient.GetAllSamplePlansIds(messageDetail, UICulture.Name, LoggedInUser.OrganizationConfiguration.TimezoneName, treesIdArray);
            }
            catch (Exception ex)
            {
                // Errors come back in a DataSourceResult's Errors property, a different shape from
                // the { Result } object the success path returns.
                return Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "SamplePlanController.Read") });
            }
            var jsonResuult = Json(new { Result = result }, JsonRequestBehavior.AllowGet);
            jsonResuult.MaxJsonLength = 2147483644;
            return jsonResuult;
        }

        /// <summary>
        /// Builds up to five plan-name suggestions for the search box. Plans are scoped by the
        /// dashboard filter and pageModel's status and randomization filters, then by LocationID.
        /// Names are ranked first by where the typed text occurs and then alphabetically.
        /// </summary>
        public JsonResult GetSearchResults(PageModel pageModel)
        {
            List<ListSamplePlanModel> resultTemp = new List<ListSamplePlanModel>();
            try
            {
                int[] locationPlantId = null;
                var LoggedInUser = (UserModel)Session["LoggedInUser"];
                ISamplePlanService samplePlanClient;
                samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };
                if (LoggedInUser.DashboardFilter != null)
                {
                    if (LoggedInUser.DashboardFilter.LocationPlantArray != null)
                    {
                        if (LoggedInUser.DashboardFilter.LocationPlantArray.Length != 0)
                        {
                            // Zero entries are dropped from the dashboard plants; a null or empty
                            // filter leaves locationPlantId null for the service.
                            locationPlantId = LoggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                        }
                    }
                }
                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo UICulture;
                UICulture = CultureInfo.CurrentCulture;
                resultTemp = samplePlanClient.GetSamplePlansListForOrganization(messageDetail, UICulture.Name, LoggedInUser.OrganizationConfiguration.TimezoneName, locationPlantId, pageModel.Status, pageModel.RandamizationFilterArray, null);

                if (pageModel.LocationID != null)
                {
                    // Keeps a plan only if its LocationIds value is one of the requested
                    // locations.
                    resultTemp = resultTemp.Where(y => pageModel.LocationID.Contains(y.LocationIds)).ToList();
                }
                List<string> newList = new List<string>();
                if (resultTemp.Count > 0)
                {
                    // A null SearchText throws here and the catch returns the logged message. This
                    // line is reached only when at least one plan remains.
                    string searchkey = pageModel.SearchText.ToLower();
                    // Matching ignores case because both sides are lowered before Contains is
                    // applied.
                    newList = resultTemp.Where(exp => exp.TestPlanName.ToLower().Contains(searchkey)).Select(x => x.TestPlanName).ToList();
                    // The alphabetical order set here is the tie-breaker for the position ranking
                    // that follows.
                    newList.Sort();
                    List<int> matchPositions = new List<int>();
                    foreach (var item in newList)
                    {
                        // Records where the key first occurs in each name, kept at the same index
                        // as that name, as the value to rank by.
                        int temp = item.ToLower().IndexOf(searchkey.ToLower());
                        matchPositions.Add(temp);
                    }
                    // This bubble sort orders names by where the key first occurs, moving newList
                    // and matchPositions together because they are parallel by index. For key "ma", the
                    // alphabetical ["Alma", "Mask"] has positions [2, 0] and becomes ["Mask",
                    // "Alma"].
                    for (int i = 0; i < newList.Count - 1; i++)
                    {
                        for (int j = 0; j < newList.Count - i - 1; j++)
                        {
                            // Because the comparison is strict, names with equal positions never
                            // swap, so they stay in alphabetical order. For key "ma", "Mask" and
                            // "Mango" both score 0 and keep the order "Mango", "Mask".
                            if (matchPositions[j] > matchPositions[j + 1])
                            {
                                int temp = matchPositions[j];
                                string temp1 = newList[j];
                                matchPositions[j] = matchPositions[j + 1];
                                newList[j] = newList[j + 1];
                                matchPositions[j + 1] = temp;
                                newList[j + 1] = temp1;
                            }
                        }
                    }

                    // Distinct keeps the first copy of a repeated name, so a name shared by
                    // several plans appears once and keeps its rank; Take(5) then caps the
                    // suggestions at five.
                    newList = newList.Distinct().Take(5).ToList();

                }
                // When no plan survives the filters, newList stays empty and an empty array is
                // returned.
                var jsonResuult = Json(new { Result = newList }, JsonRequestBehavior.AllowGet);
                jsonResuult.MaxJsonLength = 2147483644;
                return jsonResuult;
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "SamplePlanController.GetSearchResults");
                return Json(new { Result = message, Id = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Maps UI role names to role ids by comparing them with localized resource strings, so the
        /// UI must send the text for the current culture.
        /// </summary>
        private List<short> GetMappedRoleIds(List<string> roleFilterArray)
        {
            List<short> result = new List<short>();
            if (roleFilterArray != null)
            {
                foreach (var role in roleFilterArray)
                {
                    if (Resources.AdministratorRole_Text == role)
                    {
                        result.Add(Convert.ToInt16(RoleEnum.Administrator));
                    }
                    else if (Resources.SupervisorRole_Text == role)
                    {
                        result.Add(Convert.ToInt16(RoleEnum.LabSupervisor));
                    }
                    else
                    {
                        // Any text that matches neither the administrator nor the supervisor
                        // resource string, including unrecognized text, maps to Coordinator.
                        result.Add(Convert.ToInt16(RoleEnum.Coordinator));
                    }
                }

            }
            else
            {
                // A null input gives null while an empty input gives an empty list, so callers can
                // tell "no filter" apart from "no roles".
                result = null;
            }
            return result;
        }
    }
}
