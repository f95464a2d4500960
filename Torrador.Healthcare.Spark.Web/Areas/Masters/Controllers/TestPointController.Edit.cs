/*
 * Loads a test point for editing and saves the edited test point through the test point service.
 * EditTestPoint reads the full location list from the location service and keeps the top-level
 * entries. It merges them with the saved test point details from GetTestPointForPage and fills
 * ViewBag from the "StaticTestPointDetails" session object. The two POST actions copy any pending
 * image from the "TestPointImage" session key onto the bound model, call the service, and clear
 * that key only after the call returns. GetLocations narrows the plant list by the user's
 * dashboard filter or by the plants of the sample plan held in session. Failures are logged and
 * returned as JSON with an errorMessage field rather than thrown.
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Web;
    using System.Web.Mvc;
    using App_LocalResources;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web;
    using Torrador.Healthcare.Spark.Web.App_Code;

    /// <summary>
    /// Test Point Controller.
    /// </summary>
    public partial class TestPointController : BaseController
    {
        /// <summary>
        /// Edit Test Point.
        /// </summary>
        /// <param name="testPointId">Test Point id.</param>
        /// <param name="testPointVersion">Test Point version.</param>
        /// <param name="isAssociatedToTestPlan">TestPoint is associated to Sample Plan or not.</param>
        /// <returns>Edit Test Point view.</returns>
        public ActionResult EditTestPoint(string testPointId, string testPointVersion, bool isAssociatedToTestPlan)
        {
            CommonFunctions.RedirectToStep(7);
            TestPointModel testPoint = new TestPointModel();
            List<LocationModel> tpLocationList = new List<LocationModel>();
            List<LocationModel> plantLocationList = new List<LocationModel>();
            List<SelectListItem> availableLocations = new List<SelectListItem>();
            string returnErrormessage = string.Empty;
            try
            {
                ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();

                // Get all locations in heirarchy
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                // The flat list of every location, with names for the current UI culture; it is
                // turned into a List so FindAll can be used below.
                tpLocationList = locationClient.GetLocationDetail(messageDetail, cultureInfo.Name).ToList();

                // Check if Locations in the heirarchy have any child location or not
                // Get all plant based location: Assign value 'False' to all Plant based locations for 'HasChildren' property 
                // Because we do not give option to user to select/deselect any line / assets
                testPoint.AllTestPointLocations = new List<LocationModel>();
                // ParentLocationId 0 marks a top-level (plant) location. For example, locations {1
                // parent 0, 2 parent 1, 3 parent 0} give the plant list {1, 3}.
                plantLocationList = tpLocationList.FindAll(current => current.ParentLocationId == 0);
                // The plants and the whole list both go in, so the helper can look below each
                // plant in the full hierarchy.
                testPoint.AllTestPointLocations = this.GetHasChildrenValueOfLocationModel(plantLocationList, tpLocationList);
                // testPoint is replaced by the object GetTestPointForPage returns, and only
                // AllTestPointLocations is carried over to it, so any other value set on the page
                // model before this line would be lost.
                testPoint = this.GetTestPointForPage(testPoint, testPointId, testPointVersion);

                // The id and version are passed to the view exactly as received, as strings.
                this.ViewBag.TestPointId = testPointId;
                this.ViewBag.TestPointVersion = testPointVersion;

                // Build the list of selected test types for ViewBag.SelectedTestTypeNames
                foreach (int testTypeIds in ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).selectedTestTypeNames.Keys)
                {
                    // Each entry of the session dictionary becomes one dropdown item, with the
                    // name as text and the id as value; {5: "pH"} gives Text "pH", Value "5". If
                    // the session entry is missing, the cast yields null and the member access
                    // throws, which lands in the catch below.
                    availableLocations.Add(new SelectListItem() { Text = ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).selectedTestTypeNames[testTypeIds], Value = testTypeIds.ToString() });
                }

                this.ViewBag.SelectedTestTypeNames = availableLocations;
                // Locations are shown read-only on this page.
                this.ViewBag.IsLocationEditable = false;
                this.ViewBag.IsAssociatedToTestPlan = isAssociatedToTestPlan;
                // On this page the threshold setting comes from the session object; GetLocations
                // reads the same setting from the user's organization configuration instead.
                this.ViewBag.ChangeTestPointThreshold = ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).ChangeTestPointThreshold;

                return this.View(testPoint);
            }
            catch (Exception e)
            {
                returnErrormessage = CommonFunctions.LogException(e, "TestPointController.EditTestPoint");
                // On failure the caller receives JSON instead of the view, so client code must
                // handle both response kinds.
                return this.Json(new { errorMessage = returnErrormessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Edit Test Point Details except Locations.
        /// </summary>
        /// <param name="testPointDetails">Test Point Details.</param>
        /// <param name="isLocationToBeUpdated">True if Locations are to be updated.</param>
        /// <param name="isToApplyChangesToAll">True if changes to be applied in all Test Plans.</param>
        /// <returns>Returns messages.</returns>
        [HttpPost]
        public ActionResult EditTestPointDetailsExceptLocations([Bind(Include = "TestPointName,TestPointId,TestPointGroupId,Status,IsCurrent,TestPointVersion,SelectedTestTypes,CustomParameterList,SelectedLocationIds,InactiveLocationIds,testPointImgPath,SelectedTestTypePassValues,SelectedTestTypeFailValues,SelectedTestTypePassThresholdMaxValues,SelectedTestTypeFailThresholdMinValues,isLocationToBeUpdated,isToApplyChangesToAll,IsThresholdOverridden,markSamplePlanAsInactive,Description")] TestPointModel testPointDetails, bool isLocationToBeUpdated, bool isToApplyChangesToAll)
        {
            // Both messages are always sent back; on success errorMessage stays empty, on failure
            // successMessage stays empty.
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                // The language information of the logged-in user goes to the service as userInfo
                // with each update.
                string userInfo = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
                ITestPointService testPointClient = ServiceHelper.GetServiceChannel<ITestPointService>();

                // A form that posts no override flags leaves this null; an empty dictionary is
                // sent instead, so the service never receives null here.
                if (testPointDetails.IsThresholdOverridden == null)
                {
                    testPointDetails.IsThresholdOverridden = new Dictionary<string, bool>();
                }

                // CreatedDate is set to the current UTC time on every update, not only when the
                // test point is created.
                testPointDetails.CreatedDate = DateTime.UtcNow;
                using (MemoryStream imgms = new MemoryStream())
                {
                    // An uploaded image waits in session until save. When none is there, the model
                    // goes to the service with a null image and a null edit date.
                    if (Session["TestPointImage"] != null)
                    {
                        testPointDetails.TestPointImage = (byte[])Session["TestPointImage"];
                        testPointDetails.ImageLastEditedDate = DateTime.UtcNow;
                    }
                    else
                    {
                        testPointDetails.TestPointImage = null;
                        testPointDetails.ImageLastEditedDate = null;
                    }
                }

                // The flag picks one of two service calls; isToApplyChangesToAll is passed only on
                // the path that leaves locations untouched.
                if (isLocationToBeUpdated)
                {
                    // Update Location method in Business layer
                    testPointClient.UpdateTestPointLocationDetails(messageDetail, testPointDetails, userInfo);
                }
                else
                {
                    // Update other Test Point Details except Location information
                    testPointClient.UpdateTestPointDetailsWithoutLocation(messageDetail, testPointDetails, isToApplyChangesToAll, userInfo);
                }

                // Gets the Success Message For Test Point Updation
                successMessage = Resources.TestPointUpdation_SuccessMessage;
                // Cleared only after the service call succeeds; if it throws, the image stays in
                // session and a retry sends it again.
                Session.Remove("TestPointImage");
            }
            catch (Exception e)
            {
                // Log Exception
                errorMessage = CommonFunctions.LogException(e, "TestPointController.EditTestPointDetailsExceptLocations");
            }

            return this.Json(new { errorMessage, successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The test point's saved details (as ViewSelectedTestPointDetails answers them) with the
        /// page's location tree; the organization's test types are put in the session (names) and the
        /// ViewBag (their limits) first.
        /// </summary>
        private TestPointModel GetTestPointForPage(TestPointModel page, string testPointId, string testPointVersion)
        {
            // Reads the testMethods member of PopulateTestTypes' JSON data through dynamic
            // binding; if that member is absent at runtime, a binder exception is thrown.
            this.ViewBag.TestMethods = ((dynamic)this.PopulateTestTypes().Data).testMethods;
            // Convert.ToInt32 gives 0 for a null id and throws on non-numeric text;
            // Convert.ToInt16 also throws above 32767. These exceptions reach EditTestPoint's
            // catch.
            TestPointModel details = (TestPointModel)this.ViewSelectedTestPointDetails(Convert.ToInt32(testPointId), Convert.ToInt16(testPointVersion), null).Data;
            // Only the location tree built by the caller is copied onto the loaded details.
            details.AllTestPointLocations = page.AllTestPointLocations;
            return details;
        }

        /// <summary>
        /// Get Locations.
        /// </summary>
        /// <returns>Returns Test Point Model.</returns>
        private TestPointModel GetLocations()
        {
            TestPointModel testPoint = new TestPointModel();
            List<LocationModel> tpLocationList = new List<LocationModel>();
            List<LocationModel> plantLocationList = new List<LocationModel>();
            string returnErrormessage = string.Empty;
            try
            {
                // If no user is in session, the first member access below throws, and the method
                // returns a model with an empty location list.
                UserModel _model = (UserModel)Session["LoggedInUser"];

                ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();

                // Get all locations in heirarchy
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                tpLocationList = locationClient.GetLocationDetail(messageDetail, cultureInfo.Name).ToList();

                // Check if Locations in the heirarchy have any child location or not
                // Get all plant based location: Assign value 'False' to all Plant based locations for 'HasChildren' property 
                // because we do not give option to user to select/deselect  any line / assets
                testPoint.AllTestPointLocations = new List<LocationModel>();
                bool isDashboardFiltered = false;
                // isDashboardFiltered becomes true only when "addTPFromSP" holds the boolean true;
                // a missing key or false leaves it false.
                if (Session["addTPFromSP"] != null)
                {
                    bool addTPFromSP = (bool)Session["addTPFromSP"];
                    if (addTPFromSP)
                    {
                        isDashboardFiltered = true;
                    }
                }

                // Without a dashboard filter and without the sample plan flag, every plant is
                // offered (the last else).
                if (_model.DashboardFilter != null || isDashboardFiltered)
                {
                    if (_model.DashboardFilter != null && _model.DashboardFilter.LocationPlantArray != null)
                    {
                        int[] LocationPlantArray = null;
                        // When coming from a sample plan that is in session, the plants are the
                        // distinct PlantIds of its test points; if it has none, the user's
                        // dashboard plants are used instead.
                        if (isDashboardFiltered && Session["SamplePlanDetails"] != null && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
                        {
                            if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints != null && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Count > 0)
                            {
                                List<int> dashboardPlantIds = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Select(tp => tp.PlantId).Distinct().ToList();
                                LocationPlantArray = dashboardPlantIds.ToArray();
                            }
                            else
                            {
                                // Zero entries are dropped, so {0, 4, 7} becomes {4, 7}.
                                LocationPlantArray = _model.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                            }
                        }
                        else
                        {
                            LocationPlantArray = _model.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                        }

                        // Keeps only top-level locations whose id is in the chosen plant array.
                        plantLocationList = tpLocationList.Where(x => (new List<int>(LocationPlantArray).Contains(x.LocationId) && x.ParentLocationId == 0)).ToList();
                    }
                    else
                    {
                        // The user has no plant array, so only the sample plan's plants can narrow
                        // the list here.
                        int[] LocationPlantArray = null;
                        if (isDashboardFiltered && Session["SamplePlanDetails"] != null && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
                        {
                            if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints != null && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Count > 0)
                            {
                                List<int> dashboardPlantIds = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Select(tp => tp.PlantId).Distinct().ToList();
                                LocationPlantArray = dashboardPlantIds.ToArray();
                            }
                        }

                        // With no sample plan plants found, this falls back to every top-level
                        // location, the same as no filter.
                        if (LocationPlantArray != null && LocationPlantArray.Count() > 0)
                        {
                            plantLocationList = tpLocationList.Where(x => (new List<int>(LocationPlantArray).Contains(x.LocationId) && x.ParentLocationId == 0)).ToList();
                        }
                        else
                        {
                            plantLocationList = tpLocationList.FindAll(current => current.ParentLocationId == 0);
                        }
                    }
                }
                else
                {
                    plantLocationList = tpLocationList.FindAll(current => current.ParentLocationId == 0);
                }

                // Same child marking as in EditTestPoint, applied to the filtered plants.
                testPoint.AllTestPointLocations = this.GetHasChildrenValueOfLocationModel(plantLocationList, tpLocationList);
                this.ViewBag.ChangeTestPointThreshold = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.ChangeTestPointThreshold;
            }
            catch (Exception e)
            {
                // Logged under the CreateTestPoint name. The model returned afterwards holds
                // whatever was set before the failure, and its location list starts as an empty
                // list.
                CommonFunctions.LogException(e, "TestPointController.CreateTestPoint");
            }

            return testPoint;
        }

        /// <summary>
        /// Edit Test Point Details With Locations.
        /// </summary>
        /// <param name="testPointDetails">Test Point Details.</param>
        /// <param name="isLocationToBeUpdated">True if Locations are to be updated.</param>
        /// <param name="isToApplyChangesToAll">True if changes to be applied in all Test Plans.</param>
        /// <returns>Returns messages.</returns>
        [HttpPost]
        public ActionResult EditTestPointDetailsWithLocations([Bind(Include = "TestPointName,TestPointId,TestPointGroupId,Status,IsCurrent,TestPointVersion,SelectedTestTypes,CustomParameterList,SelectedLocationIds,InactiveLocationIds,testPointImgPath,SelectedTestTypePassValues,SelectedTestTypeFailValues,SelectedTestTypePassThresholdMaxValues,SelectedTestTypeFailThresholdMinValues,isLocationToBeUpdated,isToApplyChangesToAll,IsThresholdOverridden,markSamplePlanAsInactive,IsAssociatedToTestPlan,SelectedTestTypeMinValues,SelectedTestTypeMaxValues,LocationId,Description")] TestPointModel testPointDetails, bool isLocationToBeUpdated, bool isToApplyChangesToAll)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            // Sent back unchanged, as -1 and false, when the service call throws.
            Tuple<int, bool> returnStatus = new Tuple<int, bool>(-1, false);
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                string userInfo = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
                ITestPointService testPointClient = ServiceHelper.GetServiceChannel<ITestPointService>();

                if (testPointDetails.IsThresholdOverridden == null)
                {
                    testPointDetails.IsThresholdOverridden = new Dictionary<string, bool>();
                }

                testPointDetails.CreatedDate = DateTime.UtcNow;
                using (MemoryStream imgms = new MemoryStream())
                {
                    if (Session["TestPointImage"] != null)
                    {
                        testPointDetails.TestPointImage = (byte[])Session["TestPointImage"];
                        testPointDetails.ImageLastEditedDate = DateTime.UtcNow;
                    }
                    else
                    {
                        testPointDetails.TestPointImage = null;
                        testPointDetails.ImageLastEditedDate = null;
                    }
                }

                // One service call saves the details and locations together. Its tuple reports a
                // count in Item1 and a flag in Item2, which go back to the client as
                // deletedSamplePlans and isDeletedSamplePlan.
                returnStatus = testPointClient.UpdateTestPointDetailsWithLocation(messageDetail, testPointDetails, isToApplyChangesToAll, userInfo);

                // Gets the Success Message For Test Point Updation
                successMessage = Resources.TestPointUpdation_SuccessMessage;
                // As in the other save action, the pending image is dropped only after a
                // successful update.
                Session.Remove("TestPointImage");
            }
            catch (Exception e)
            {
                // Log Exception
                errorMessage = CommonFunctions.LogException(e, "TestPointController.EditTestPointDetailsWithLocations");
            }

            return this.Json(new { deletedSamplePlans = returnStatus.Item1, isDeletedSamplePlan = returnStatus.Item2, errorMessage, successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get the Child Location / Location Description of the given Location.
        /// </summary>
        /// <param name="Location">Locations.</param>
        /// <returns>A list of strings that indicate the Locations hierarchy / Description.</returns>
        [HttpPost]
        public JsonResult GetLocationDescription(string[] Location)
        {
            string errorMessage = string.Empty;
            _ = (UserModel)Session["LoggedInUser"];

            try
            {
                List<string> locationDescription = new List<string>();
                ITestPointService testPointClient = ServiceHelper.GetServiceChannel<ITestPointService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                // The posted location values are passed straight through with the current culture
                // name; the service builds the description strings.
                locationDescription = testPointClient.GetLocationDescription(messageDetail, cultureInfo.Name, Location);
                // The success JSON is not marked AllowGet, which matches this action being
                // POST-only.
                return this.Json(new { info = locationDescription });
            }
            catch (Exception e)
            {
                // Log Exception
                errorMessage = CommonFunctions.LogException(e, "TestPointController.GetLocationDescription");
                return this.Json(new { errorMessage, successMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// DeleteTestPointLinkForSamplePlan for the given test point link id.
        /// </summary>
        /// <param name="testPointId">Test point Id.</param>
        /// <param name="testPointVersion">Test point version.</param>
        /// <param name="testPointName">Test point name.</param>
        /// <param name="locationId">List of location ids.</param>
        /// <returns>void.</returns>
        [HttpPost]
        public ActionResult DeleteTestPointLinkForSamplePlan(int testPointId, short testPointVersion, string testPointName, string[] locationId)
        {
            string errorMessage = string.Empty;
            UserModel _model = (UserModel)Session["LoggedInUser"];

            try
            {
                List<string> locationDescription = new List<string>();
                ITestPointService testPointClient = ServiceHelper.GetServiceChannel<ITestPointService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                // The organization comes from the logged-in user; if no user is in session, this
                // line throws inside the try and the error JSON is returned.
                testPointClient.DeleteTestPointLinkForSamplePlan(messageDetail, cultureInfo.Name, _model.DefaultOrganization, testPointId, testPointVersion, testPointName, locationId);
                // A null ActionResult is run by MVC as an empty result, so success sends an empty
                // body while failure sends JSON.
                return null;
            }
            catch (Exception e)
            {
                // Log Exception
                errorMessage = CommonFunctions.LogException(e, "TestPointController.DeleteTestPointLinkForSamplePlan");
                return this.Json(new { errorMessage, successMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
