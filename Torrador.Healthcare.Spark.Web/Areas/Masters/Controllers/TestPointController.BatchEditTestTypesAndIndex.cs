/*
 * Serves the batch-edit and index JSON endpoints of the test point controller. Each action builds
 * a message detail, takes the culture or session language, opens a service channel, and returns
 * JSON with an error or success string. The logged message from CommonFunctions.LogException is
 * sent back under "error". Session["TestPointsToEdit"] carries the batch selection between
 * requests: UpdateTestPointsLocation reads it and rewrites it with new ids, and ResetSession
 * clears it. Index resets several session keys so a new visit starts clean.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.ServiceModel;
using System.Globalization;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class TestPointController : BaseController
    {
        /// <summary>
        /// Returns every test type for the location, marked for the dropdown, along with the types
        /// the given test points already use.
        /// </summary>
        [HttpPost]
        public JsonResult GetTestTypesForBatchEdit(string tpLocation, List<int> testpointsIds)
        {
            string errorMessage = string.Empty;
            List<SelectListItem> testTypeIds = new List<SelectListItem>();
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo ci = CultureInfo.CurrentCulture;
                var serviceClient = ServiceHelper.GetServiceChannel<ITestPointService>();
                // Stores the list in the controller's testMethods member. Test types with an Order
                // value come first in ascending order, and those without one come last, because
                // false sorts before true; for example orders 2, null, 1 become 1, 2, null.
                testMethods = (serviceClient.GetTesttypeDataForBatchEdit(messageDetail, ci.Name, tpLocation)).OrderBy(c => !c.Order.HasValue).ThenBy(c => c.Order).ToList();

                foreach (var eachTestMethod in testMethods)
                {
                    // Only the test type with this exact short name starts selected; every other
                    // item is added unselected.
                    if (eachTestMethod.ShortName == "UXL100")
                    {
                        testTypeIds.Add(new SelectListItem { Text = eachTestMethod.TestMethodName, Value = eachTestMethod.TestMethodId.ToString(), Selected = true });
                    }
                    else
                    {
                        testTypeIds.Add(new SelectListItem { Text = eachTestMethod.TestMethodName, Value = eachTestMethod.TestMethodId.ToString(), Selected = false });
                    }
                }
                // Holds the test types currently selected for the given test point ids at this
                // location, sent to the client as "model".
                var model = serviceClient.GetSelectedTesttypes(messageDetail, ci.Name, testpointsIds, tpLocation);
                JsonResult jr = Json(new { testTypes = testTypeIds, testMethodList = testMethods, model = model });
                // Raises the serializer's length limit well above its default so large test type
                // lists can be serialized.
                jr.MaxJsonLength = 2147483644;
                return jr;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.GetTesttypeDataForBatchEdit");
                return Json(new { error = errorMessage });
            }
        }
        [HttpPost]
        public JsonResult UpdateTPTestTypes(TestPointModel testPointDetails, List<int> testpointsIds)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            // Starts as (false, false), so if the service call throws, the response still reports
            // isSoundChanged as false.
            Tuple<bool, bool> soundTypeIndicator = new Tuple<bool, bool>(false, false);
            try
            {
                var serviceClient = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo ci = CultureInfo.CurrentCulture;
                // Stamps the request in UTC and makes sure the override dictionary is never null
                // before the model goes to the service.
                testPointDetails.CreatedDate = DateTime.UtcNow;
                if (testPointDetails.IsThresholdOverridden == null)
                {
                    testPointDetails.IsThresholdOverridden = new Dictionary<string, bool>();
                }
                // Item1 says whether the update worked and chooses the message; Item2 is sent back
                // as isSoundChanged.
                soundTypeIndicator = serviceClient.UpdateTPTestTypes(messageDetail, ci.Name, testpointsIds, testPointDetails);

                if (soundTypeIndicator.Item1)
                {
                    successMessage = Resources.BatchEditSuccessMsg;
                }
                else
                {
                    errorMessage = Resources.General_Exception;
                }
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.UpdateTPTestTypes");
            }
            // Both paths return the same shape, and the code fills in only one of error or
            // success.
            return Json(new { error = errorMessage, success = successMessage, isSoundChanged = soundTypeIndicator.Item2 });
        }
        /// <summary>
        /// Applies one location list to every test point held in the batch-edit session, then
        /// records the ids the service returns.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateTestPointsLocation(List<int> SelectedLocationIds)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            List<int> tpIds = new List<int>();
            try
            {
                var serviceClient = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo ci = CultureInfo.CurrentCulture;
                // If the session entry is missing, the loop below throws and the catch returns the
                // logged error.
                List<TestPointModel> selectedTestPoints = (List<TestPointModel>)Session["TestPointsToEdit"];
                foreach (var eachTp in selectedTestPoints)
                {
                    eachTp.SelectedLocationIds = SelectedLocationIds;
                    eachTp.CreatedDate = DateTime.UtcNow;
                    if (eachTp.IsThresholdOverridden == null)
                    {
                        eachTp.IsThresholdOverridden = new Dictionary<string, bool>();
                    }
                }
                // Item1 is the success flag, and Item2 holds pairs that map a submitted test point
                // id (Key) to the id it has after the update (Value).
                Tuple<bool, List<KeyValuePair<int, int>>> response = serviceClient.UpdateTestPointsLocation(messageDetail, ci.Name, selectedTestPoints);

                if (response.Item1)
                {
                    // Each test point whose id matches a pair's Key takes that pair's Value. Every
                    // Value is added once per test point, so duplicates are expected; for example,
                    // with test points 5 and 6 and pairs 5→9 and 6→10, tpIds is 9, 10, 9, 10 and
                    // Distinct gives 9, 10.
                    foreach (var selectedTp in selectedTestPoints)
                    {
                        foreach (var resultItem in response.Item2)
                        {
                            if (resultItem.Key == selectedTp.TestPointId)
                            {
                                selectedTp.TestPointId = resultItem.Value;
                            }
                            tpIds.Add(resultItem.Value);
                        }
                    }
                    // Writes the renumbered list back so later requests in the session work with
                    // the new ids.
                    Session["TestPointsToEdit"] = selectedTestPoints;

                    successMessage = Resources.BatchEditSuccessMsg;
                    ViewBag.TestPointIds = tpIds.Distinct().ToList();
                }
                else
                {
                    errorMessage = Resources.General_Exception;
                }
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.UpdateTestPointsLocation");
            }
            return Json(new { error = errorMessage, success = successMessage, tpId = tpIds.Distinct().ToList() });
        }

        /// <summary>
        /// Sets ViewBag.AllowEdit to true only when the user's base organization equals their
        /// default organization. Returns the first level name from the location service; on any
        /// failure it puts the logged message in ViewBag.Message and returns null.
        /// </summary>
        private string GetLevelOneLocation()
        {
            UserModel currentuser = (UserModel)Session["LoggedInUser"];
            ViewBag.AllowEdit = (currentuser.BaseOrganizationId == currentuser.DefaultOrganization);
            try
            {
                var serviceClient = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo ci = CultureInfo.CurrentCulture;
                // Indexing [0] throws on an empty list, which the catch turns into a null result.
                return serviceClient.GetLevelName(messageDetail, ci.Name)[0].LevelName;
            }
            catch (Exception e)
            {
                ViewBag.Message = CommonFunctions.LogException(e, "VariableController.GetLevelOneName");
                return null;
            }
        }
        [HttpPost]
        public JsonResult CheckForInactiveSamplePlan(List<int> testpointsIds)
        {
            List<string> responses = new List<string>();
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                string languageId = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
                var serviceClient = ServiceHelper.GetServiceChannel<ITestPointService>();
                // Zero is passed for the group and apply-all arguments here, while the
                // single-point check below passes values from the model.
                string response = serviceClient.CheckTestpointAssociation(messageDetail, languageId, testpointsIds.ToArray(), 0, 0);
                if (!string.IsNullOrEmpty(response))
                {
                    // The service answers with a comma-separated string. Empty pieces are removed,
                    // so "A,,B," becomes ["A","B"], and a null or empty response gives an empty
                    // list.
                    responses = response.Split(',').ToList();
                }
                responses.RemoveAll(str => string.IsNullOrEmpty(str));
                // A success returns a bare array and a failure returns an object with "error", so
                // the client has to tell the two shapes apart.
                return Json(responses);

            }
            catch (Exception e)
            {
                string errorMessage = string.Empty;
                errorMessage = CommonFunctions.LogException(e, "TestPointController.CheckForInactiveSamplePlan");
                return Json(new { error = errorMessage });
            }
        }

        /// <summary>
        /// Clears the batch-edit selection, so a later UpdateTestPointsLocation has no test points
        /// to read until a new list is stored.
        /// </summary>
        public JsonResult ResetSession()
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                ViewBag.fromLocation = "";
                Session["TestPointsToEdit"] = null;
                successMessage = "Sucessfully Reset!";
            }
            catch (FaultException e)
            {
                errorMessage = e.Message;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.ResetSession");
            }
            return Json(new { error = errorMessage, success = successMessage });
        }
        /// <summary>
        /// Checks feature permission first and redirects users with no access before any session
        /// setup.
        /// </summary>
        public ActionResult Index()
        {
            PermissionLevel permissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.TestPoint);
            ViewBag.Permission = permissionLevel;
            if (permissionLevel == PermissionLevel.NoAccess)
            {
                Response.Redirect("~/home/unauthorized");
            }
            CommonFunctions.RedirectToStep(7);

            // Replaces any earlier StaticTestPointDetails with a fresh instance, so static data
            // from a previous visit is not reused.
            if (Session["StaticTestPointDetails"] != null)
            {
                Session.Remove("StaticTestPointDetails");
            }

            Session["StaticTestPointDetails"] = new StaticSessionDataDetails();
            TestPointModel testPoint = new TestPointModel();
            string errorMessage = string.Empty;
            Session.Remove("TestPointImage");
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                string languageId = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
                ViewBag.TestPointStatus = CommonFunctions.GetEnumTestStatus();
                var serviceClient = ServiceHelper.GetServiceChannel<ILocationService>();
                ViewBag.LevelOne = serviceClient.GetLevelOneName(messageDetail, languageId);
                // Resets these session keys so values left from an earlier visit do not carry into
                // this one.
                Session["AfterUploaderror"] = null;
                Session["NG3Level"] = null;
                Session["NG3RadioButton"] = null;
                Session["IsNG3Checked"] = null;
                Session["MDBConvertedFileName"] = null;
                Session["NoSampleID"] = null;
                Session["IsALreadyConverted"] = null;
                return View(testPoint);
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.Index");
                // AllowGet is required because Index is reached by GET, and MVC refuses JSON on
                // GET without it.
                return Json(new { error = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the built-in test type names followed by the custom test types for the user's
        /// dashboard locations.
        /// </summary>
        [HttpPost]
        public JsonResult GetTestTypes()
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                UserModel currentUser = (UserModel)Session["LoggedInUser"];
                List<int> locationIds = new List<int>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                string languageId = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
                var serviceClient = ServiceHelper.GetServiceChannel<ITestPointService>();
                List<KeyValuePair<string, string>> testTypes = new List<KeyValuePair<string, string>>();
                testTypes = CommonFunctions.GetEnumTestTypeNames();
                // Each link in the chain is checked, so a missing user, filter or plant array
                // leaves locationIds empty for the service call.
                if (currentUser != null && currentUser.DashboardFilter != null && currentUser.DashboardFilter.LocationPlantArray != null && currentUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationIds = currentUser.DashboardFilter.LocationPlantArray.ToList();
                }

                List<KeyValuePair<string, string>> customTestTypes = new List<KeyValuePair<string, string>>();
                customTestTypes = serviceClient.GetCustomTestTypesByLocation(messageDetail, languageId, locationIds);

                // Custom types are appended after the built-in names, so built-ins always come
                // first in the list.
                testTypes.AddRange(customTestTypes);
                return Json(testTypes);
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.EditTestPointDetailsExceptLocations");
            }
            // Reached only after an exception, since the success path returns inside the try.
            return Json(new { error = errorMessage, success = successMessage });
        }

        [HttpPost]
        public JsonResult CheckTestpointAssociation([Bind(Include = "TestPointName,TestPointId,TestPointGroupId,Status,IsCurrent,TestPointVersion," +
                                                        "SelectedTestTypes,SelectedParameterIds,SelectedLocationIds,InactiveLocationIds,testPointImgPath," +
                                                        "SelectedTestTypePassValues,SelectedTestTypeFailValues,SelectedTestTypePassThresholdMaxValues,SelectedTestTypeFailThresholdMinValues,"
                                                        + "isLocationToBeUpdated,isToApplyChangesToAll,IsThresholdOverridden,markSamplePlanAsInactive")]
                                                            TestPointModel testPointDetails)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                string languageId = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
                var serviceClient = ServiceHelper.GetServiceChannel<ITestPointService>();
                // Checks a single test point, wrapped in a one-element array, with its group id
                // and apply-to-all flag, and returns the service's string to the client as JSON.
                string response = serviceClient.CheckTestpointAssociation(messageDetail, languageId, new[] { testPointDetails.TestPointId }, testPointDetails.TestPointGroupId
                                                         , testPointDetails.isToApplyChangesToAll);
                return Json(response);

            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "TestPointController.EditTestPointDetailsExceptLocations");
            }
            return Json(new { error = errorMessage, success = successMessage });
        }
    }
}
