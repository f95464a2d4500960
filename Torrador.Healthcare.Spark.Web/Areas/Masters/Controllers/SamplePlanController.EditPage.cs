/*
 * Handles the edit step of the sample plan pages and the JSON calls those pages make. Edit checks
 * the user's permission and stores the location list in session. It reads the plan kept in
 * Session["SamplePlanDetails"] into ViewBag and renders the shared Create view. Before rendering,
 * it loads both test point grids through PopulateTestPointGridsOfPage.
 * CreateSamplePlanPopulateSelectedTestPointGrid caches the plan's selected test points in
 * Session["SP_SelectedTestPointResult"]. Edit clears that key first, so each edit visit rebuilds
 * the list from the plan in session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Security;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    //// controller for sample plan management

    public partial class SamplePlanController : BaseController
    {
        #region "Public Methods"

        /// <summary>
        /// Edit Sample Plan
        /// </summary>
        /// <param name="isAlreadyModified"></param>
        /// <returns>Create Sample Plan view</returns>
        public ActionResult Edit(bool isAlreadyModified = false)
        {
            List<LocationModel> locationlist = new List<LocationModel>();
            try
            {
                // Only the sample plan permission decides which branch runs; the test point
                // permission is just passed to the view.
                PermissionLevel returnValue = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.SamplePlan);
                PermissionLevel testPointPermission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.TestPoint);
                ViewBag.Permission = returnValue;
                ViewBag.testpointPermission = testPointPermission;
                ViewBag.isAlreadyModified = isAlreadyModified;
                if (returnValue == PermissionLevel.NoAccess)
                {
                    // NoAccess renders the LogOn view, while ReadOnly users are sent back to the
                    // plan list.
                    return View("LogOn");
                }
                else if (returnValue == PermissionLevel.ReadOnly)
                {
                    return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
                }
                else if (Session["SamplePlanDetails"] != null && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel == null)
                {
                    // A session entry that exists but holds no plan model also sends the user back
                    // to the list instead of opening an empty editor.
                    return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
                }
                else
                {
                    CommonFunctions.RedirectToStep(8);
                    ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
                    MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                    CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                    locationlist = locationClient.GetLocationDetail(messageDetail, culture.Name).ToList();
                    // The location list is cached in session for later requests of this page.
                    Session["LocationMaster"] = locationlist;
                    // Clearing the cached selection makes the selected grid rebuild from the plan
                    // model below, instead of showing a list left over from an earlier plan.
                    Session["SP_SelectedTestPointResult"] = null;
                    if (Session["SamplePlanDetails"] == null)
                    {
                        Session["SamplePlanDetails"] = sessionDataObject;
                    }
                    else if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
                    {
                        if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName != null)
                        {
                            // Name and description are trimmed, and a null value leaves the
                            // matching ViewBag entry unset.
                            ViewBag.PlanName = System.Convert.ToString(((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName).Trim();
                        }

                        if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanDescription != null)
                        {
                            ViewBag.PlanDesc = System.Convert.ToString(((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanDescription).Trim();
                        }

                        ViewBag.SamplePlanStatus = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanStatus;
                    }

                    // This only holds when the entry was just set from sessionDataObject above,
                    // because an existing entry without a plan model already redirected to the
                    // list.
                    if (Session["SamplePlanDetails"] != null && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel == null)
                    {
                        if (TempData["SamplePlan"] != null)
                        {
                            // Peek reads the TempData entry without marking it for removal, so it
                            // is still there on the next request.
                            var samplePlanId = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanId;
                            this.PopulateDetailsOfSamplePlan(samplePlanId);
                        }
                    }

                    ViewBag.Title = Resources.SamplePlan_Management;
                    ViewBag.Heading = Resources.EditSamplePlan_Text;
                    ViewBag.BreadCrumbFirstStep = Resources.Breadcrum_EditText;
                    ViewBag.IsSamplePlanToEdit = true;
                    // The flag goes into TempData as well as ViewBag so that it can be read on a
                    // later request, not only by this view.
                    TempData["IsSamplePlanToEdit"] = true;
                    this.PopulateTestPointGridsOfPage();
                    // Editing reuses the Create view, and the ViewBag values set above switch it
                    // into edit mode.
                    return View("Create");
                }
            }
            catch (Exception ex)
            {
                string ret = CommonFunctions.LogException(ex, "SamplePlan.Edit");

                // Failures return a JSON status instead of a view; AllowGet is needed because Edit
                // answers GET requests.
                return Json(new { status = ret }, JsonRequestBehavior.AllowGet);
            }
        }

       /// <summary>
        /// Updates the current step.
        /// </summary>
        /// <param name="currentStep">The current step.</param>
        /// <returns>
        /// JSOn Result regarding success/failure of current step update
        /// </returns>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            try
            {
                // If the session has no logged-in user, the cast yields null and that null is
                // passed on.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                CommonFunctions.UpdateCurrentStep(currentStep, loggedInUser, false);

                // The client gets the dashboard URL to navigate to after the step is saved.
                return Json(new { redirectURL = "/Dashboard/Index", status = "Success" });
            }
            catch (Exception ex)
            {
                string ret = CommonFunctions.LogException(ex, "SamplePlan.UpdateCurrentStep");

                return Json(new { status = ret });
            }
        }

        /// <summary>
        /// Populates user list to select users to which Sample plan is to be published.
        /// </summary>
        /// <returns>JSON results of all the user names</returns>
        public JsonResult PopulateUsers()
        {
            try
            {
                ISamplePlanService samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                List<UserListModel> userList = samplePlanClient.GetAllTheUserListToAssign(messageDetail, culture.Name).ToList();
                List<SelectListItem> listItems = new List<SelectListItem>();
                foreach (var item in userList)
                {
                    // Each option shows "FirstName LastName" and carries the user id as its value.
                    listItems.Add(new SelectListItem() { Text = item.FirstName + " " + item.LastName, Value = item.UserId.ToString() });
                }

                var result = Json(new { items = listItems });
                // The serializer's default size limit is raised to near int.MaxValue so that a
                // long user list is not rejected.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex, "TestPointController.PopulateTestTypes");
                // On failure the client gets a JSON null rather than a status string.
                return Json(null);
            }
        }

        /// <summary>
        /// Loads the create and edit page's two grids as the page does when it opens: the test
        /// points the plan can take (first time) and those it has.
        /// </summary>
        private void PopulateTestPointGridsOfPage()
        {
            // An empty PageModel means no location or search filter.
            this.PopulateAllTestPointsToGrid(true, new PageModel());
            // The returned JsonResult is discarded; the call is made so that it caches the
            // selected test point list in session.
            this.CreateSamplePlanPopulateSelectedTestPointGrid(new PageModel());
        }

        /// <summary>
        /// Selected Test Point grid population when Sample Plan create operation while selecting test points first time
        /// </summary>
        /// <param name="pageModel">Page Model</param>
        /// <returns>Json Result of selected test point grid list</returns>
        public JsonResult CreateSamplePlanPopulateSelectedTestPointGrid(PageModel pageModel)
        {
            string returnStatus = string.Empty;
            List<TestPointTestPlanModel> lstProducts = new List<TestPointTestPlanModel>();
            List<SamplePlanTestPointModel> resultTestPointList = new List<SamplePlanTestPointModel>();
            int count = 0;
            try
            {
                List<int> plantIDs = new List<int>();
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    lstProducts = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                    // The count and plant ids come from the whole cached list, so RecordCount and
                    // PlantIDs ignore the location and search filters applied afterwards.
                    count = lstProducts.Count();
                    plantIDs = lstProducts.Select(tp => tp.PlantId).Distinct().ToList();
                    if (lstProducts.Count() > 0 && pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                    {
                        // Location filtering only applies when the list has items and the request
                        // names at least one location.
                        lstProducts = lstProducts.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                    }
                }
                else
                {
                    // This cast needs Session["SamplePlanDetails"] to be set; if it is missing,
                    // the resulting exception ends in the catch block below.
                    if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
                    {
                        resultTestPointList = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;
                    }

                    if (resultTestPointList != null && resultTestPointList.Count > 0)
                    {
                        // AsParallel does not keep the source order, so the list is sorted by
                        // Order before it is cached.
                        lstProducts = resultTestPointList.AsParallel().Select(x => new TestPointTestPlanModel
                        {
                            TestPointId = x.TestPointId,
                            Status = x.Status,
                            TestPointName = x.TestPointName,
                            LocationId = x.TestPointLocationId,
                            Order = x.Order,
                            HierarchicalLocationName = x.HierarchicalLocationName,
                            SamplePlanName = x.SamplePlanName,
                            PlantId = x.PlantId,
                            PlantName = x.PlantName,
                            AssociatedTestTypeName = x.AssociatedTestTypeName
                        }).ToList();
                        plantIDs = lstProducts.Select(tp => tp.PlantId).Distinct().ToList();
                    }

                    // The cached list is stored sorted, and later calls read it from session
                    // without sorting again.
                    lstProducts = lstProducts.OrderBy(tp => tp.Order).ToList();
                    count = lstProducts.Count();
                    // The list is cached before any location or search filter, so later requests
                    // filter the full selection.
                    Session["SP_SelectedTestPointResult"] = lstProducts;
                }

                bool status = false;
                // Status is true when at least one test point is active, and it is worked out
                // before the search filter narrows the list.
                status = lstProducts.Any(tp => tp.Status == (int)TestpointStatus.Active);
                if (!String.IsNullOrEmpty(pageModel.SearchText))
                {
                    // Search matches the whole name ignoring case, not a substring: "TP-1" matches
                    // "tp-1" but not "TP-10".
                    lstProducts = lstProducts.Where(r => r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                // The response carries the filtered list plus the unfiltered count and plant ids,
                // with the size limit raised as in PopulateUsers.
                var result = Json(new { TestPointList = lstProducts, Status = status, RecordCount = count, PlantIDs = plantIDs });
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                returnStatus = CommonFunctions.LogException(ex, "SamplePlanController.PopulateSelectedTestPointGrid");
                // On failure the response holds only the logged status, without TestPointList or
                // RecordCount.
                return Json(new { status = returnStatus });
            }
        }
        #endregion
    }
}
