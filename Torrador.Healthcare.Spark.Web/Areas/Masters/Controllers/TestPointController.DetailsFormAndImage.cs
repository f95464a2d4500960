/*
 * Serves JSON to the test-point pages: lists of test methods, custom-parameter categories and
 * parameters, an uploaded test-point image, and the final save of a new test point. Data crosses
 * requests through the session: "StaticTestPointDetails" gathers id-to-name maps for test types
 * and categories plus the custom parameters, and "TestPointImage" and "imageName" hold a resized
 * upload until SaveTestPointDetails attaches and removes the image. Lists come from
 * ITestPointService, reached through ServiceHelper. Exceptions are logged with
 * CommonFunctions.LogException and returned as a JSON ErrorId instead of being thrown. An image
 * must be uploaded through SaveTestPointImage before SaveTestPointDetails runs, because the save
 * reads the image only from the session.
 */
using ImageResizer;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class TestPointController : BaseController
    {
        /// <summary>
        /// Holds the sorted test methods of the running action so they can be sent back in its JSON
        /// reply next to the select items built from them.
        /// </summary>
        private List<OrganizationTestMethodMasterModel> testMethods;

        public JsonResult PopulateTestTypes()
        {
            const ExceptionPolicyName TestPointServiceEx = ExceptionPolicyName.TestPointServiceExceptions;
            string exceptionId = string.Empty;
            try
            {
                UserModel userData = (UserModel)this.Session["LoggedInUser"];
                Dictionary<string, string> dataLocale = CommonFunctions.GetLocaleInformation(userData);
                ITestPointService service = ServiceHelper.GetServiceChannel<ITestPointService>();
                // Sorting first on whether Order is null puts methods with an Order ahead of those
                // without, because false sorts before true; ThenBy then sorts the numbered ones
                // upward. Example: Orders 3, null, 1 come out as 1, 3, null.
                testMethods = service.GetApplicableTestMethods(userData.DefaultOrganization, dataLocale).ToList().OrderBy(c => c.Order == null).ThenBy(c => c.Order).ToList();

                List<SelectListItem> selListItems_tests = new List<SelectListItem>();
                foreach (OrganizationTestMethodMasterModel item in testMethods)
                {
                    selListItems_tests.Add(new SelectListItem { Text = item.TestMethodName, Value = item.TestMethodId.ToString() });
                }
                // Both branches write the same names; entries are keyed by the test method id
                // parsed from Value and are only overwritten, never removed, so the map keeps
                // names from earlier calls in the session.
                if (this.Session["StaticTestPointDetails"] == null)
                {
                    this.Session["StaticTestPointDetails"] = new StaticSessionDataDetails();
                    foreach (SelectListItem obj in selListItems_tests)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedTestTypeNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }
                else
                {
                    foreach (SelectListItem obj in selListItems_tests)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedTestTypeNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }
                var jsonResult = new { testTypes = selListItems_tests, testMethods = this.testMethods };
                // Json without JsonRequestBehavior.AllowGet refuses GET requests, so the client
                // has to fetch this list with a POST.
                return Json(jsonResult);
            }
            catch (Exception ex)
            {
                // The returned id goes to the client in ErrorId so a failure on the page can be
                // matched to its log entry.
                exceptionId = CommonFunctions.LogException(ex, "TestPointController.PopulateTestTypes");
                return Json(new { ErrorId = exceptionId });
            }
        }

        public JsonResult PopulateAllApplicableCustomParameters()
        {
            string exceptionId = string.Empty;
            const ExceptionPolicyName TestPointServiceEx = ExceptionPolicyName.TestPointServiceExceptions;
            List<SelectListItem> selListItems_categories = new List<SelectListItem>();
            List<CustomParameterModel> customParameters = new List<CustomParameterModel>();
            try
            {
                UserModel userData = (UserModel)this.Session["LoggedInUser"];
                Dictionary<string, string> dataLocale = CommonFunctions.GetLocaleInformation(userData);
                ITestPointService service = ServiceHelper.GetServiceChannel<ITestPointService>();
                // The StaticTestPointDetails entry is created here if no earlier action in the
                // session has made it.
                customParameters = service.GetCustomParameters(userData.DefaultOrganization, dataLocale).ToList();
                // The session entry is created if needed before customParameters is set on it, and
                // the stored list is replaced on every call.
                if (this.Session["StaticTestPointDetails"] == null)
                {
                    this.Session["StaticTestPointDetails"] = new StaticSessionDataDetails();
                }
                ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).customParameters = customParameters;

                // Category ids from the parameters become keys in selectedCategoriesNames, the
                // same way test method ids are used for test type names.
                selListItems_categories = CategoryItems(customParameters);
                if (this.Session["StaticTestPointDetails"] == null)
                {
                    this.Session["StaticTestPointDetails"] = new StaticSessionDataDetails();
                    foreach (SelectListItem obj in selListItems_categories)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedCategoriesNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }
                else
                {
                    foreach (SelectListItem obj in selListItems_categories)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedCategoriesNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }

                var jsonResult = new { customParameters, categoryList = selListItems_categories };
                return Json(jsonResult);
            }
            catch (Exception ex)
            {
                exceptionId = CommonFunctions.LogException(ex, "TestPointController.PopulateAllApplicableCustomParameters");
                return Json(new { ErrorId = exceptionId });
            }
        }

        /// <summary>
        /// The categories of the custom parameters, for the category list.
        /// </summary>
        private static List<SelectListItem> CategoryItems(List<CustomParameterModel> customParameters)
        {
            // Keeps one item per category id, in order of first appearance, with the name of the
            // first parameter seen for that id. Example: parameters in categories (5,"A"),
            // (7,"B"), (5,"C") give items 5:A and 7:B. An empty input gives an empty list.
            List<SelectListItem> selListItems_categories = new List<SelectListItem>();
            foreach (CustomParameterModel item in customParameters)
            {
                if (selListItems_categories.Where(category => category.Value == item.CategoryId.ToString()).ToList().Count == 0)
                {
                    selListItems_categories.Add(new SelectListItem { Text = item.CategoryName, Value = item.CategoryId.ToString() });
                }
            }

            return selListItems_categories;
        }

        public JsonResult PopulateAllApplicableEntities(List<int> locationId, int? testPointId = null, bool? isEditMode = false)
        {
            string exceptionId = string.Empty;
            const ExceptionPolicyName TestPointServiceEx = ExceptionPolicyName.TestPointServiceExceptions;
            List<SelectListItem> selListItemsApplicableTests = new List<SelectListItem>();
            List<CustomParameterModel> customParameters = new List<CustomParameterModel>();
            List<SelectListItem> selListItems_categories = new List<SelectListItem>();
            List<SelectListItem> selListItems_params = new List<SelectListItem>();
            List<int> dashboardFilterLocations = new List<int>();
            try
            {
                UserModel userData = (UserModel)this.Session["LoggedInUser"];
                Dictionary<string, string> dataLocale = CommonFunctions.GetLocaleInformation(userData);
                ITestPointService service = ServiceHelper.GetServiceChannel<ITestPointService>();
                // When no locations are passed outside edit mode, the user's dashboard locations
                // are used instead. A null isEditMode does not equal false, so it skips this
                // default just as edit mode does.
                if (isEditMode == false && locationId == null && userData != null && userData.DashboardFilter != null && userData.DashboardFilter.LocationPlantArray != null && userData.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationId = userData.DashboardFilter.LocationPlantArray.ToList();
                }

                // The service returns test methods and custom parameters together, narrowed to the
                // given locations and, when set, to the given test point.
                var tests = service.GetAllApplicableEntities(userData.DefaultOrganization, dataLocale, locationId, testPointId);
                this.testMethods = tests.ApplicableTestMethods.ToList().OrderBy(c => c.Order == null).ThenBy(c => c.Order).ToList();
                foreach (var test in this.testMethods)
                {
                    // The method with this short name is marked Selected so the client list opens
                    // with it chosen; every other item is unselected.
                    if(test.ShortName == "UXL100")
                    {
                        selListItemsApplicableTests.Add(new SelectListItem { Text = test.TestMethodName, Value = test.TestMethodId.ToString(),Selected=true });
                    }
                    else { selListItemsApplicableTests.Add(new SelectListItem { Text = test.TestMethodName, Value = test.TestMethodId.ToString(), Selected=false }); }
                  
                }
                if (this.Session["StaticTestPointDetails"] == null)
                {
                    this.Session["StaticTestPointDetails"] = new StaticSessionDataDetails();
                    foreach (SelectListItem obj in selListItemsApplicableTests)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedTestTypeNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }
                else
                {
                    foreach (SelectListItem obj in selListItemsApplicableTests)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedTestTypeNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }

                customParameters = tests.ApplicableCustomParameters;
                // Category names are swapped for localized resource text, matched by trimmed,
                // upper-cased comparison. Because customParameters is the same list as
                // tests.ApplicableCustomParameters, the session copy and the reply both carry the
                // localized names. A null CategoryName throws here and ends in the catch.
                customParameters.ForEach(x =>
                {
                    if (x.CategoryName.ToUpper().Trim() == Constants.Chemical_Name.ToUpper().Trim())
                    {
                        x.CategoryName = Resources.ChemicalName_Text;
                    }
                    else if (x.CategoryName.ToUpper().Trim() == Constants.ToolName.ToUpper().Trim())
                    {
                        x.CategoryName = Resources.ToolName_Text;
                    }
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Method.ToUpper().Trim())
                    {
                        x.CategoryName = Resources.CleaningMethod_Text;
                    }
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Frequency.ToUpper().Trim())
                    {
                        x.CategoryName = Resources.VariableCleaningFrequency;
                    }
                });
                ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).customParameters = tests.ApplicableCustomParameters;

                // Built after localization so the category list shows the localized names too.
                selListItems_categories = CategoryItems(customParameters);

                if (this.Session["StaticTestPointDetails"] == null)
                {
                    this.Session["StaticTestPointDetails"] = new StaticSessionDataDetails();
                    foreach (SelectListItem obj in selListItems_categories)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedCategoriesNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }
                else
                {
                    foreach (SelectListItem obj in selListItems_categories)
                    {
                        ((StaticSessionDataDetails)this.Session["StaticTestPointDetails"]).selectedCategoriesNames[Convert.ToInt32(obj.Value)] = obj.Text;
                    }
                }

                foreach (CustomParameterModel list in tests.ApplicableCustomParameters)
                {
                    // Unlike PopulateCustomParametersForCategory, which uses ParameterName as the
                    // value, these items use UniqueId.
                    selListItems_params.Add(new SelectListItem { Text = list.ParameterName, Value = list.UniqueId.ToString() });
                }
                // filteredLocations is always the user's dashboard filter, whatever locationId
                // came in, or an empty list when no filter is set.
                if (userData.DashboardFilter != null && userData.DashboardFilter.LocationPlantArray != null)
                {
                    dashboardFilterLocations = userData.DashboardFilter.LocationPlantArray.ToList();
                }

                var jsonResult = new { testTypes = selListItemsApplicableTests, testMethods = this.testMethods, customParameters, categoryList = selListItems_categories, filteredLocations = dashboardFilterLocations, paramList = selListItems_params };
                return Json(jsonResult);
            }
            catch (Exception ex)
            {
                exceptionId = CommonFunctions.LogException(ex, "TestPointController.PopulateAllApplicableEntities");
                return Json(new { ErrorId = exceptionId });
            }
        }

        public JsonResult PopulateCustomParametersForCategory(int categoryId)
        {
            const ExceptionPolicyName TestPointServiceEx = ExceptionPolicyName.TestPointServiceExceptions;
            List<SelectListItem> selListItems_params = new List<SelectListItem>();
            string exceptionId = string.Empty;
            try
            {
                // Reads a separate "customParameters" session entry, not the list kept in
                // StaticTestPointDetails. If that entry is absent the cast yields null, Where
                // throws and the catch answers instead.
                foreach (CustomParameterModel list in ((List<CustomParameterModel>)this.Session["customParameters"]).Where(c => c.CategoryId == categoryId).ToList())
                {
                    // Both text and value are the parameter name, so the client gets names back,
                    // not ids.
                    selListItems_params.Add(new SelectListItem { Text = list.ParameterName, Value = list.ParameterName });
                }
                return Json(selListItems_params);
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex,"TestPointController.PopulateCustomParametersForCategory");
                return Json(new { ErrorId = exceptionId });
            }
        }

        public JsonResult GetAllTestPointLocations(int? locationId)
        {
            List<TreeViewItemModel> treeViewModel = new List<TreeViewItemModel>();
            string exceptionId = string.Empty;
            try
            {
                // The reply is an empty tree-view list; AllowGet lets it answer GET requests as
                // well.
                return Json(treeViewModel, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                exceptionId = CommonFunctions.LogException(ex, "TestPointController.GetAllLocations");
                return Json(new { ErrorId = exceptionId });
            }
        }

        /// <summary>
        /// Builds a location tree in place: each location gets as Children every entry of
        /// allLocations whose ParentLocationId equals its LocationId, then the same is done for
        /// those children. Example: A(1), B(2, parent 1), C(3, parent 2), starting from [A], gives
        /// A.Children=[B] and B.Children=[C], while C gets an empty list. Parent links must not
        /// form a cycle, or the recursion never ends. The same list that was passed in is returned.
        /// </summary>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(List<LocationModel> locations, List<LocationModel> allLocations)
        {
            List<LocationModel> locationModels = new List<LocationModel>();
            foreach (var location in locations)
            {
                // Children is reset on each visit, so links from an earlier run do not remain.
                // HasChildren is only ever set to true and is not cleared for leaves.
                location.Children = new List<LocationModel>();
                locationModels = allLocations.Where(loc => loc.ParentLocationId == location.LocationId).ToList();
                if (locationModels.Count > 0)
                {
                    location.Children = locationModels;
                    location.HasChildren = true;
                }

                if (locationModels.Count > 0)
                {
                    // Recurses only into locations that have children, which ends each branch at
                    // its leaves.
                    this.GetHasChildrenValueOfLocationModel(locationModels, allLocations);
                }
            }

            return locations;
        }

        [HttpPost]
        public ActionResult SaveTestPointImage()
        {
            string exceptionId = string.Empty;
            // With no file under "testPointImg" nothing in the session changes and an empty
            // ErrorId is returned.
            HttpPostedFileBase imgFile = this.Request.Files["testPointImg"];
            if (imgFile != null)
            {
                // The whole upload is read into memory only to check that it is not empty. The
                // resized result replaces these bytes later.
                byte[] img = new BinaryReader(imgFile.InputStream).ReadBytes((int)imgFile.InputStream.Length);
                try
                {
                    if (img != null && img.Length > 0)
                    {
                        Dictionary<string, string> width_headerSmall = new Dictionary<string, string>();
                        var resultsPath = this.Server.MapPath("~/Images/TempImages/");
                        width_headerSmall.Add("temp", "maxwidth=336&maxheight=202&format=jpg");
                        // ReadBytes left the stream at its end, so it is rewound before
                        // ImageResizer reads it again.
                        imgFile.InputStream.Seek(0, SeekOrigin.Begin);
                        // FileInfo.Name keeps only the last segment of whatever path the browser
                        // sent, so the temp file lands directly in TempImages.
                        string FinalisedPath_temp = new FileInfo(imgFile.FileName).Name;
                        FileInfo fi = new FileInfo(imgFile.FileName);

                        var fileName = string.Format("{0}", fi.Name);
                        // Writes a JPEG no larger than 336 by 202 pixels, keeping proportions, to
                        // the temp folder under the uploaded file's name.
                        ImageBuilder.Current.Build(new ImageJob(imgFile.InputStream, resultsPath + FinalisedPath_temp, new Instructions(width_headerSmall["temp"]), false, false));

                        var resultsPath_new = this.Server.MapPath("~/Images/TempImages/" + FinalisedPath_temp);
                        // The resized file is read back into memory and then deleted, so the
                        // session holds the image bytes and no file stays on disk.
                        img = System.IO.File.ReadAllBytes(resultsPath_new);
                        if (System.IO.File.Exists(resultsPath_new))
                        {
                            System.IO.File.Delete(resultsPath_new);
                        }

                        this.Session["imageName"] = fileName;
                        this.Session["TestPointImage"] = img;
                    }
                    else
                    {
                        // An empty upload clears any image stored earlier, so the next save has no
                        // image.
                        this.Session["imageName"] = null;
                        this.Session["TestPointImage"] = null;
                    }
                }
                catch (Exception ex)
                {
                    exceptionId = CommonFunctions.LogException(ex, "TestPointController.SaveTestPointImage");
                }
            }
            return Json(new { ErrorId = exceptionId }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult DeleteTestPointImage()
        {
            string exceptionId = string.Empty;
            try
            {
                if (this.Session["TestPointImage"] != null)
                {
                    // Only the image bytes are cleared; imageName stays in the session.
                    // SaveTestPointDetails then saves the test point without an image.
                    this.Session["TestPointImage"] = null;
                }
            }
            catch (Exception ex)
            {
                exceptionId = CommonFunctions.LogException(ex, "TestPointController.SaveTestPointImage");
            }
            return Json(new { ErrorId = exceptionId }, JsonRequestBehavior.AllowGet);
        }
        #region Create Test Point

        /// <summary>
        /// Saves the test point details.
        /// </summary>
        /// <param name="testPointDetails">The test point details.</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SaveTestPointDetails([Bind(Include = "TestPointName,Description,Status,IsCurrent,TestPointVersion,SelectedTestTypes,CustomParameterList,SelectedLocationIds,testPointImgPath,SelectedTestTypePassValues,SelectedTestTypeFailValues,SelectedTestTypePassThresholdMaxValues,SelectedTestTypeFailThresholdMinValues,SelectedTestTypeMinValues,SelectedTestTypeMaxValues,IsThresholdOverridden")] TestPointModel testPointDetails, bool addTPFromSP = false)
        {
            string returnMessage = string.Empty;
            string exceptionId = string.Empty;
            try
            {
                if (testPointDetails.IsThresholdOverridden == null)
                {
                    // The service is given an empty map when the form sent no threshold overrides,
                    // so it never gets null for this field.
                    testPointDetails.IsThresholdOverridden = new Dictionary<string, bool>();
                }

                UserModel userData = (UserModel)this.Session["LoggedInUser"];
                ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                testPointDetails.CreatedDate = DateTime.UtcNow;

                using (MemoryStream ms = new MemoryStream())
                {
                    if (this.Session["TestPointImage"] != null)
                    {
                        // The image comes only from the session, as set by SaveTestPointImage; its
                        // edit date is set only when an image is present, otherwise both are null.
                        testPointDetails.TestPointImage = (byte[])this.Session["TestPointImage"];
                        testPointDetails.ImageLastEditedDate = DateTime.UtcNow;
                    }
                    else
                    {
                        testPointDetails.TestPointImage = null;
                        testPointDetails.ImageLastEditedDate = null;
                    }
                }

                MessageDetail message = CommonFunctions.GetMessageDetailInstance(false);
                // AddTestPoint returns the ids of the created test points, which are needed below
                // when the request comes from a sample plan.
                List<int> testPointIds = serviceChannel.AddTestPoint(message, testPointDetails, CommonFunctions.GetLanguageInformation(userData));
                if (addTPFromSP)
                {
                    // The ids are joined with commas for the lookup. Example: ids 12 and 15 give
                    // "12,15". The details found are added to the sample plan kept in the session,
                    // if one is there, and the "addTPFromSP" flag is cleared.
                    List<SamplePlanTestPointModel> tpObj = serviceChannel.GetTestPointDetailsById(message, CommonFunctions.GetLanguageInformation(userData), string.Join(",", testPointIds));
                    if (this.Session["SamplePlanDetails"] != null && ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel != null)
                    {
                        ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.AddRange(tpObj);
                    }
                    this.Session["addTPFromSP"] = null;
                }

                returnMessage = Resources.TestPointCreation_SuccessMessage;
                // The image is removed after a successful save so the next test point created in
                // this session starts with no image; on failure it stays in the session for a
                // retry.
                this.Session.Remove("TestPointImage");
            }
            catch (Exception ex)
            {
                exceptionId = CommonFunctions.LogException(ex, "TestPointController.SaveTestPointDetails");
            }
            // On success ErrorId is empty and SuccessMessage is set; on failure the reverse, which
            // is how the client tells the two outcomes apart.
            return Json(new { ErrorId = exceptionId, SuccessMessage = returnMessage }, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
