/*
 * Serves the pages for listing, adding and editing test results, and the JSON endpoints their
 * scripts call to fill dropdowns, grids and time-zone fields. Many actions read the logged-in
 * UserModel from Session["LoggedInUser"], narrow the request to the plants in its dashboard
 * filter, open a service channel through ServiceHelper, and pass a MessageDetail and the current
 * culture name to that service. Cascading lookups run from plans to test points to test methods.
 * GetMasterOrganizationDetails returns the flattened lists, and the two detail actions reload
 * master data through GetUserMasterData to narrow it by the selected ids. Search, Edit and Add
 * forward bound models to IResultService, and most JSON actions catch exceptions, log them through
 * CommonFunctions.LogException and return the logged message in the JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Add/Edit result functionality implementation class
    /// </summary>
    [SessionFilter]
    public class EditResultController : BaseController
    {
        #region Private Member   
        /// <summary>
        /// Loads the master data for the plants selected by the current user
        /// </summary>
        /// <returns>Return MasterDataModel</returns>
        private MasterDataModel GetUserMasterData()
        {
            // Stays null when the session holds no plant filter, so in that case the service
            // receives null rather than an empty array.
            int[] plantIds = null;
            UserModel userInfo = (UserModel)Session["LoggedInUser"];
            // A new channel is obtained on every call, and nothing here caches the result, so each
            // of the two cascading detail actions reloads the whole master data set before
            // narrowing it.
            IMasterDataService client = ServiceHelper.GetServiceChannel<IMasterDataService>();
            MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
            System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
            // Each condition guards the next: a missing filter, a missing array or an empty array
            // all leave plantIds null.
            if (userInfo.DashboardFilter != null && userInfo.DashboardFilter.LocationPlantArray != null && userInfo.DashboardFilter.LocationPlantArray.Length > 0)
            {
                // Zero entries are dropped. An array holding only zeros becomes an empty array,
                // which is passed on as it is.
                plantIds = userInfo.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
            }

            // Returns the service model unchanged; callers walk its SamplePlans, their TestPoints
            // and each point's TestInfo to build the narrowed lists.
            return client.GetOrganizationMasterDataForFilter(detail, cult.Name, plantIds);
        }
        #endregion

        

        /// <summary>
        /// Index Page
        /// </summary>
        /// <returns>redirect to List view with required details</returns>
        public ActionResult List()
        {
            // Renders the default view with no model and no ViewBag data.
            return View();
        }

        /// <summary>
        /// This will get calls when its come to AddResult page
        /// </summary>
        /// <returns>Returns to AddResult.cshtml</returns>
        public ActionResult AddResult()
        {
            // The organisation's configured time-zone name is mapped to a display name by
            // CommonFunctions.GetTimeZoneName with the "timeZoneName" key. The session user is
            // cast and dereferenced directly, so this action needs a logged-in session.
            string time = CommonFunctions.GetTimeZoneName(((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.TimezoneName, "timeZoneName");
            // A null or empty display name falls back to a fixed UTC label, so the view always
            // receives some text in orgTimeZoneDisplayName.
            if (string.IsNullOrEmpty(time))
            {
                ViewBag.orgTimeZoneDisplayName = "(UTC) Coordinated Universal Time";
            }
            else
            {
                ViewBag.orgTimeZoneDisplayName = time;
            }
            return View();
        }

        /// <summary>
        /// GET: /EditResult/
        /// This will get calls when its come to EditResult page
        /// </summary>
        /// <returns>Returns to EditResult.cshtml</returns>
        public ActionResult Index()
        {            
            // Permission for the Review feature gates the page. NoAccess renders the LogOn view in
            // place without redirecting, and any other level is handed to the view in
            // ViewBag.Permission.
            PermissionLevel permission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Review);
            if (permission == PermissionLevel.NoAccess)
            {
                return View("LogOn");
            }

            ViewBag.Permission = permission;
            UserModel model = (UserModel)Session["LoggedInUser"];
            if (model != null)
            {
                // UTC now is converted into the organisation's zone and cut to its date, so the
                // view gets the organisation's calendar day rather than the server's. For example,
                // 23:30 UTC in a +05:30 zone gives 05:00 on the next day. FindSystemTimeZoneById
                // throws for an unknown id, and this action has no catch.
                ViewBag.CurrentDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(model.OrganizationConfiguration.TimezoneName)).Date;
            }            

            // Same fallback as AddResult: an empty name from the helper becomes the fixed UTC
            // label.
            string time = CommonFunctions.GetTimeZoneName(model.OrganizationConfiguration.TimezoneName, "timeZoneName");
            if (string.IsNullOrEmpty(time))
            {                
                ViewBag.orgTimeZoneDisplayName = "(UTC) Coordinated Universal Time";
            }
                else
                {                    
                    ViewBag.orgTimeZoneDisplayName = time;
                }

             return View();
        }

        /// <summary>
        /// API call to get list of result tester from service
        /// </summary>
        /// <returns>search list based on filter</returns>
        public JsonResult GetTesters()
        {
            try
            {
                int[] plantIds = null;
                UserModel userInfo = (UserModel)Session["LoggedInUser"];
                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;

                IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                // Same plant selection as GetUserMasterData, except that the empty case is filled
                // from the user's level-one locations instead of staying null.
                if (userInfo.DashboardFilter != null && userInfo.DashboardFilter.LocationPlantArray != null && userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = userInfo.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    plantIds = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(detail, cult.Name).Select(x => x.Key).ToArray();
                }

                // The service pairs are copied into a concrete list of KeyValuePair<int, string>,
                // which serializes as objects with Key and Value properties.
                List<KeyValuePair<int, string>> testers = client.GetTesterUsers(detail, cult.Name, plantIds).Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList();
                JsonResult jsonData = Json(testers, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit far above the JsonResult default, so a
                // large tester list does not fail during serialization.
                jsonData.MaxJsonLength = int.MaxValue - 3;
                return jsonData;
            }
            catch (Exception ex)
            {
                // The logged message goes back in an Error field inside a normal JSON response,
                // not as an HTTP error status, so the client must check for Error itself.
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetTesters");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// API call to get the Test plan list
        /// </summary>
        /// <returns>search list based on filter</returns>
        public JsonResult GetTestPlans()
        {
            try
            {
                int[] plantIds = null;
                UserModel userInfo = (UserModel)Session["LoggedInUser"];
                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;

                IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                // Unlike GetTesters there is no fallback to level-one locations here, so plantIds
                // stays null when the session filter has no plants.
                if (userInfo.DashboardFilter != null && userInfo.DashboardFilter.LocationPlantArray != null && userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = userInfo.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }

                // Same pair copying and length limit as GetTesters, applied to the sample test
                // plans.
                List<KeyValuePair<int, string>> testplans = client.GetSampleTestPlans(detail, cult.Name, plantIds).Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList();
                JsonResult jsonData = Json(testplans, JsonRequestBehavior.AllowGet);
                jsonData.MaxJsonLength = int.MaxValue - 3;
                return jsonData;
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetTestPlans");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }          
        }        

        /// <summary>
        /// This wil return list of Result status
        /// </summary>
        /// <returns>return list of result status</returns>
        public JsonResult GetResultStatus()
        {
            // Starts from the list built by CommonFunctions.GetTestResultEnum; the ForEach below
            // changes each item's Text in place.
            List<SelectListItem> result = CommonFunctions.GetTestResultEnum();

            // Texts equal to one of the four status constants are swapped for their localized
            // resource strings. The comparison is exact and case-sensitive, and any other item
            // keeps its original text.
            result.ForEach(x => 
            {
                if (x.Text == Constants.Pass_Text)
                {
                    x.Text = Resources.Legend_Pass;
                }
                else if (x.Text == Constants.Fail_Text)
                {
                    x.Text = Resources.FailText;
                }
                else if (x.Text == Constants.Caution_Text)
                {
                    x.Text = Resources.TestResult_Caution;
                }
                else if (x.Text == Constants.Undefined_Text)
                {
                    x.Text = Resources.Undefined_Text;
                }
            });

            // Removes the item whose Value is "4" after relabelling, so it never reaches the
            // client. Every other status keeps its enum order.
            result = result.Where(x => x.Value != "4").ToList();
            JsonResult jsonData = Json(result, JsonRequestBehavior.AllowGet);
            return jsonData;
        }

        /// <summary>
        /// This will get calls when its come to AddResult page
        /// This returns a list of test methods configured for the corresponding Organization
        /// </summary>
        /// <returns>Returns to AddResult/EditResult.cshtml</returns>
        public JsonResult GetTestTypes()
        {
            List<OrganizationTestMethodMasterModel> testType = new List<OrganizationTestMethodMasterModel>();
            try
            {
                ICustomParameterService client = ServiceHelper.GetServiceChannel<ICustomParameterService>();

                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                UserModel userInfo = (UserModel)Session["LoggedInUser"];
                // Starts as an empty list rather than null, so the service gets an empty list when
                // no filter is set. Zero entries are not removed here as they are in GetTesters.
                List<int> plantIds = new List<int>();
                if (userInfo != null && userInfo.DashboardFilter != null &&
                    userInfo.DashboardFilter.LocationPlantArray != null &&
                    userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = userInfo.DashboardFilter.LocationPlantArray.ToList();
                }

                // The first key sorts false before true, so methods with an Order come first in
                // ascending order and those without follow. For example, orders 3, null, 1 become
                // 1, 3, null. OrderBy is stable, so unordered methods keep the service's order.
                testType = client.GetTestTypesForResults(detail, cult.Name, plantIds).ToList().OrderBy(c => c.Order.HasValue == false).ThenBy(c => c.Order).ToList();
                return Json(testType, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Errors from this action are logged under the GetCustomType label, which is the
                // name to search for in the logs.
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetCustomType");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This function will return a cascading list of available masterdata items.
        /// </summary>
        /// <returns>Return MasterDataModel</returns>
        public JsonResult GetMasterOrganizationDetails()
        {
            // The containers are created before the try. Only the try block fills and returns
            // them, while the catch returns just the error.
            MasterDataModel masterData = new MasterDataModel();
            List<SelectListItem> samplePlans = new List<SelectListItem>();
            List<SelectListItem> testPoints = new List<SelectListItem>();
            List<SelectListItem> testTypes = new List<SelectListItem>();
            int[] plantIds = null;
            try
            {
                UserModel userInfo = (UserModel)Session["LoggedInUser"];
                IMasterDataService client = ServiceHelper.GetServiceChannel<IMasterDataService>();
                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                if (userInfo.DashboardFilter != null && userInfo.DashboardFilter.LocationPlantArray != null && userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = userInfo.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }

                // Same plant selection as GetUserMasterData, but the service call is made inline
                // here rather than through that helper.
                masterData = client.GetOrganizationMasterDataForFilter(detail, cult.Name, plantIds);

                // Only active plans that have at least one test point and are not the
                // Constants.TestPlanIdNone id are flattened. ToList materializes this filter
                // before the nested loops run.
                foreach (DeviceSamplePlanModel item in masterData.SamplePlans.Where(expression => expression.TestPlanStatus == (short)Enums.Status.Active && expression.TestPlanId != Constants.TestPlanIdNone && expression.TestPointCount > 0).ToList())
                {
                    samplePlans.Add(new SelectListItem()
                    {
                        Text = item.TestPlanName,
                        Value = item.TestPlanId.ToString()
                    });

                    // Test points and methods are appended flat across all qualifying plans with
                    // no de-duplication, so a test point present under two plans is added once per
                    // plan, along with its methods.
                    foreach (DeviceTestPointModel device in item.TestPoints)
                    {
                        testPoints.Add(new SelectListItem()
                        {
                            Text = device.TestPointName,
                            Value = device.TestPointId.ToString()
                        });

                        foreach (TestMethodModel test in device.TestInfo)
                        {
                            testTypes.Add(new SelectListItem()
                            {
                                Text = test.TestMethodName,
                                Value = test.TestMethodId.ToString()
                            });
                        }
                    }
                }

                // SamplePlan carries the full models of every active plan, including those the
                // loop skipped for having no test points or the none id.
                var finalData = new { samplePlans, testPoints, testTypes, SamplePlan = masterData.SamplePlans.Where(ex => ex.TestPlanStatus == (short)Enums.Status.Active) };

                JsonResult jsonData = Json(finalData, JsonRequestBehavior.AllowGet);
                // Same raised length limit, since the full plan tree can be large.
                jsonData.MaxJsonLength = int.MaxValue - 3;
                return jsonData;
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetMasterOrganizationDetails");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Trigger this function for Filter the test point with selected test plan id
        /// </summary>
        /// <param name="selectedPlanId">contains selectedPlanId</param>
        /// <returns>return only the test points coresponding to the selected plan id</returns>
        public JsonResult GetMasterOrganizationTestPointDetails(int selectedPlanId)
        {
            List<SelectListItem> tstPoint = new List<SelectListItem>();
            try
            {
                // Master data for the session's plants is reloaded from the service on each plan
                // selection.
                MasterDataModel masterData = GetUserMasterData();
                // If no plan has the selected id, FirstOrDefault returns null and reading
                // TestPoints throws. The catch then returns an Error object instead of a list.
                foreach (DeviceTestPointModel item in masterData.SamplePlans.Where(tstPt => tstPt.TestPlanId == selectedPlanId).FirstOrDefault().TestPoints)
                {
                    tstPoint.Add(new SelectListItem()
                     {
                         Text = item.TestPointName,
                         Value = item.TestPointId.ToString()
                     });
                }

                // Wrapped in an anonymous object, so the JSON has a single tstPoint property
                // holding the array.
                JsonResult jsonData = Json(new { tstPoint }, JsonRequestBehavior.AllowGet);
                jsonData.MaxJsonLength = int.MaxValue - 3;
                return jsonData;
            }
            catch (Exception ex)
            {
                // Logged under the GetMasterOrganizationDetails label, which two other actions
                // share.
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetMasterOrganizationDetails");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Trigger this function for Filter the test type with selected test plan id and selected test point id
        /// </summary>
        /// <param name="selectedPlanId">contains selectedPlanId</param>
        /// <param name="selectedPointId">contains selectedPointId</param>
        /// <returns>return only the test Type coresponding to the selected plan id and test point id</returns>
        public JsonResult GetMasterOrganizationTestTypeDetails(int selectedPlanId, int selectedPointId)
        {
            List<SelectListItem> testTypes = new List<SelectListItem>();
            List<TestMethodModel> testTypeModel = new List<TestMethodModel>();

            try
            {
                MasterDataModel masterData = GetUserMasterData();
                // Walks from the plan to the test point using the two selected ids; a miss at
                // either step throws, and the catch turns that into an Error object. Methods are
                // then ordered as in GetTestTypes: those with an Order first in ascending order,
                // then the rest.
                var testModels = masterData.SamplePlans.Where(tstPt => tstPt.TestPlanId == selectedPlanId).FirstOrDefault().TestPoints
                .Where(tstPt => tstPt.TestPointId == selectedPointId).FirstOrDefault().TestInfo.ToList().OrderBy(c => c.Order.HasValue == false).ThenBy(c => c.Order);

                foreach (TestMethodModel item in testModels)
                {
                    testTypes.Add(new SelectListItem()
                    {
                        Text = item.TestMethodName,
                        Value = item.TestMethodId.ToString()
                    });
                    // The full TestMethodModel is kept beside each dropdown entry, so both lists
                    // reach the client in the same order.
                    testTypeModel.Add(item);
                }

                // Initialised with four empty strings; the service call below replaces the whole
                // tuple.
                Tuple<string, string, string, string> timeZoneOffset = new Tuple<string, string, string, string>(string.Empty, string.Empty, string.Empty, string.Empty);
                ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
                // Repeats the plan and test-point lookup to read the test point's location id,
                // which is used as the facility whose country time zone is fetched.
                int facilityId = masterData.SamplePlans.Where(tstPt => tstPt.TestPlanId == selectedPlanId).FirstOrDefault().TestPoints
                .Where(tstPt => tstPt.TestPointId == selectedPointId).FirstOrDefault().TestPointLocationId;

                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                timeZoneOffset = locationClient.GetCountryTimeZoneByFacility(facilityId, detail);      

                // Only the first tuple item is sent, as timezoneOffset; the other three items are
                // not used.
                var finalData = new { testTypes, testTypeModel, timezoneOffset = timeZoneOffset.Item1 };                                    

                // No JsonRequestBehavior is given, so MVC refuses to send this result to a GET
                // request. The success path therefore answers POSTs only, while the error path
                // allows GET.
                return Json(finalData);
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetMasterOrganizationDetails");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This will get calls when its come to AddResult page
        /// This returns a list of test methods configured for the corresponding Organization
        /// </summary>
        /// <param name="testPointId">testPointId</param>
        /// <param name="resultId">resultId</param>
        /// <param name="measurementId">measurementId</param>
        /// <returns>Returns the list of all applicable custom paramters for Test point</returns>
        public JsonResult GetCustomParametersForTestResult(int testPointId, long resultId, Int16 measurementId)
        {
            // Read outside the try, so the session cast happens before any exception handling.
            UserModel userInfo = (UserModel)Session["LoggedInUser"];
            try
            {
                // Locale information is built from the user as a dictionary, rather than the
                // MessageDetail and culture name that the other actions pass.
                Dictionary<string, string> detail = CommonFunctions.GetLocaleInformation(userInfo);
                ICustomParameterService client = ServiceHelper.GetServiceChannel<ICustomParameterService>();

                List<int> plantIds = new List<int>();
                if (userInfo != null && userInfo.DashboardFilter != null &&
                    userInfo.DashboardFilter.LocationPlantArray != null &&
                    userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = userInfo.DashboardFilter.LocationPlantArray.ToList();
                }

                // The organisation comes from the session user's DefaultOrganization, and only
                // parameters flagged IsApplicable are kept.
                List<CustomParameterModel> data = client.GetCustomParametersForTestResult(userInfo.DefaultOrganization, resultId, measurementId, testPointId, detail, plantIds)
                                                  .Where(x => x.IsApplicable == true).ToList();

                // Known category names are replaced by localized resource texts. Both sides are
                // upper-cased and trimmed, so letter case and surrounding spaces do not affect the
                // match. Names that match no constant stay as the service sent them.
                data.ForEach(x =>
                {
                    if (x.CategoryName.ToUpper().Trim() == Constants.Chemical_Name.ToUpper().Trim())
                        x.CategoryName = Resources.ChemicalName_Text;
                    else if (x.CategoryName.ToUpper().Trim() == Constants.ToolName.ToUpper().Trim())
                        x.CategoryName = Resources.ToolName_Text;
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Method.ToUpper().Trim())
                        x.CategoryName = Resources.CleaningMethod_Text;
                                        else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Frequency.ToUpper().Trim())
                        x.CategoryName = Resources.VariableCleaningFrequency;
                });

                // Groups parameters by CategoryId into a list of lists. GroupBy orders groups by
                // each category's first appearance and keeps items in their original order, so
                // items in categories 2, 1, 2 become [[first, third], [second]].
                List<List<CustomParameterModel>> categoryWiseCustomParameters = data.GroupBy(x => x.CategoryId).Select(x => x.ToList()).ToList();
                JsonResult jsonData = Json(categoryWiseCustomParameters, JsonRequestBehavior.AllowGet);
                return jsonData;
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetApplicableCustomParameters");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This will get calls when its come to AddResult page
        /// This returns a list of test methods configured for the corresponding Organization
        /// </summary>
        /// <param name="testPointId">testPointId</param>
        /// <returns>Returns to AddResult/EditResult.cshtml</returns>
        public JsonResult GetCustomParametersForTestPoint(int testPointId)
        {
            UserModel userInfo = (UserModel)Session["LoggedInUser"];
            try
            {
                ICustomParameterService client = ServiceHelper.GetServiceChannel<ICustomParameterService>();

                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;

                List<int> plantIds = new List<int>();
                if (userInfo != null && userInfo.DashboardFilter != null &&
                    userInfo.DashboardFilter.LocationPlantArray != null &&
                    userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = userInfo.DashboardFilter.LocationPlantArray.ToList();
                }
                
                // Unlike GetCustomParametersForTestResult, this call passes MessageDetail and the
                // culture name, and takes neither a result, a measurement nor an organisation id.
                List<CustomParameterModel> data = client.GetCustomParametersForTestPoint(detail, testPointId, cult.Name, plantIds).Where(x => x.IsApplicable == true).ToList();

                data.ForEach(x =>
                {
                    if (x.CategoryName.ToUpper().Trim() == Constants.Chemical_Name.ToUpper().Trim())
                        x.CategoryName = Resources.ChemicalName_Text;
                    else if (x.CategoryName.ToUpper().Trim() == Constants.ToolName.ToUpper().Trim())
                        x.CategoryName = Resources.ToolName_Text;
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Method.ToUpper().Trim())
                        x.CategoryName = Resources.CleaningMethod_Text;
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Frequency.ToUpper().Trim())
                        x.CategoryName = Resources.VariableCleaningFrequency;
                });

                // Same category grouping as GetCustomParametersForTestResult, giving the client
                // one list per category.
                List<List<CustomParameterModel>> categoryWiseCustomParameters = data.GroupBy(x => x.CategoryId).Select(x => x.ToList()).ToList();
                JsonResult jsonData = Json(categoryWiseCustomParameters, JsonRequestBehavior.AllowGet);
                return jsonData;
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetApplicableCustomParameters");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This will get calls when its come to AddResult page
        /// This returns a list of test types configured for the corresponding Organization
        /// </summary>
        /// <param name="TestPointId">TestPointId</param>
        /// <param name="TestMethodId">testMethodId</param>
        /// <returns>Returns Thresholds value for Test types</returns>
        public JsonResult GetThresholdResultForTestTypes(int TestPointId, int TestMethodId)
        {
            TestMethodThresholdsModel testTypeModel = new TestMethodThresholdsModel();
            try
            {
                IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                // Test point and method ids go straight to the service, with no plant filter and
                // no session lookup.
                testTypeModel = client.GetThresholdsForResult(detail, cult.Name, TestPointId, TestMethodId);
                // Wrapped so the JSON has one testTypeModel property holding the thresholds.
                return Json(new { testTypeModel }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.GetThresholdsForTestTypes");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// API call to get search data from the service. 
        /// This returns a list of results configured for the corresponding search and filter criteria
        /// </summary>
        /// <param name="datasourceRequest">dataSource request</param>
        /// <param name="model">Result Model</param>
        /// <param name="TimeOffset">TimeOffset</param>
        /// <returns>search list based on filter</returns>        
        [HttpPost]
        public ActionResult Search([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")][DataSourceRequest]DataSourceRequest datasourceRequest, [Bind(Include = "TestMethodId,TesterId,TestPlanId,StartDate,EndDate,TestMethodName")]ResultsModel model, int TimeOffset = 0)
        {
            // A null model, or a session with no user, falls through to return null, so the grid
            // receives no data payload.
            if (model != null)
            {
                try
                {
                    int[] plantIds = null;
                    UserModel userInfo = (UserModel)Session["LoggedInUser"];
                    if (userInfo != null)
                    {
                        IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                        MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                        System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                        // A method name equal to the empty-dropdown label is cleared before the
                        // search, so the label is not sent as a filter value.
                        model.TestMethodName = model.TestMethodName == Resources.TestPointCreate_EmptyDropDownLabel ? string.Empty : model.TestMethodName;
                        if (userInfo.DashboardFilter != null && userInfo.DashboardFilter.LocationPlantArray != null && userInfo.DashboardFilter.LocationPlantArray.Length > 0)
                        {
                            plantIds = userInfo.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                        }
                        else
                        {
                            // Until the dashboard has run, the session's filter has no plants: the user's
                            // top-level locations are taken, as the dashboard's run would.
                            plantIds = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(detail, cult.Name).Select(x => x.Key).ToArray();
                        }

                        // The posted TimeOffset is mapped to a time-zone id by
                        // CommonFunctions.GetTimeZoneIdByOffset. The service returns the whole
                        // result list for the selected plants before any paging is applied.
                        List<SearchResultModel> data = client.GetSearchResults(model, detail, cult.Name, CommonFunctions.GetTimeZoneIdByOffset(TimeOffset), userInfo.UserId, plantIds);

                        // Only the first sort descriptor is checked. A sort on ResultDateString is
                        // redirected to the ResultMilitaryDateString member, so ordering uses that
                        // member's values instead of the displayed string.
                        if (datasourceRequest.Sorts != null && datasourceRequest.Sorts.Count() > 0 && datasourceRequest.Sorts[0].Member == "ResultDateString")
                        {
                            datasourceRequest.Sorts[0].Member = "ResultMilitaryDateString";
                        }

                        // Kendo applies the grid's paging, sorting, filtering and grouping to the
                        // in-memory list, so each request fetches the full set from the service.
                        DataSourceResult ds = data.ToDataSourceResult(datasourceRequest);
                        JsonResult jsonData = Json(ds);
                        jsonData.MaxJsonLength = int.MaxValue - 3;
                        return jsonData;
                    }
                }
                catch (Exception ex)
                {
                    string errorString = CommonFunctions.LogException(ex, "EditResultController.Search");
                    // Errors come back inside a DataSourceResult, in the shape the grid reads,
                    // rather than as a bare Error object.
                    return Json(new DataSourceResult { Errors = errorString });
                }
            }

            return null;
        }

        /// <summary>
        /// Rest call to Service to edit result
        /// </summary>
        /// <param name="resultEdit">Result Edit model</param>
        /// <returns>Action Result</returns>
        [HttpPost]
        public JsonResult Edit([Bind(Include = "ResultId,MeasurementId,OldResult,OldResultValue,NewResult,NewResultValue,OldCapaComments,NewCapaComments,OldTester,NewTester,AssignedUserId,AssignedUserName,ReasonForChange,SelectedOldCategoryParameterIds,SelectedNewCategoryParameterIds,IsAdhoc")]ResultsEditModel resultEdit)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;

            try
            {
                UserModel UserInfo = (UserModel)Session["LoggedInUser"];
                if (UserInfo != null)
                {
                    int organizationId = UserInfo.DefaultOrganization;
                    IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                    MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                    System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;

                    // Organisation and editor are set from the session after binding. Neither
                    // property is in the Bind list, so posted values cannot supply them.
                    resultEdit.OrganizationId = organizationId;
                    resultEdit.EditedBy = UserInfo.UserId;
                    // If the service returns false, both messages stay empty and the client gets a
                    // response with neither success text nor an error.
                    if (client.EditResult(resultEdit, detail, cult.Name))
                    {
                        // The success text depends only on IsAdhoc: one message for regular
                        // results and another for adhoc ones.
                        if (!resultEdit.IsAdhoc)
                        {
                            successMessage = Resources.Result_EditSuccess;
                        }
                        else if (resultEdit.IsAdhoc)
                        {
                            successMessage = Resources.ResultAdhoc_EditSuccess;
                        }
                    }

                    return Json(new { success = successMessage, error = errorMessage }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Errors here use a capitalised Error key, unlike the lowercase success and error
                // keys of the normal response, and are logged under the EditMeasurementController
                // label.
                errorMessage = CommonFunctions.LogException(ex, "EditMeasurementController.Edit");
                return Json(new { Error = errorMessage }, JsonRequestBehavior.AllowGet);
            }

            // Reached only when the session holds no user; the client then gets no JSON body.
            return null;
        }


        /// <summary>
        /// Rest call to Service to Add result
        /// </summary>
        /// <param name="resultAdd">Result Add model</param>
        /// <returns>Action Result</returns>
        [HttpPost]
        public ActionResult Add([Bind(Include = "ResultId,MeasurementId,Result,ResultValue,ResultDate,TestPointId,TestPointName,TestMethodId,TestMethodName,ResultCapaComment,IsRetest,IsAdhoc,IsMapped,ForMapping,SelectedCategoryParameterIds,TestPointVersion,TestPlanId,TestPlanName,ReasonToAdd,TimeZoneDisplayName")]ResultsAddModel resultAdd)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            bool proceed = false;

            try
            {
                UserModel UserInfo = (UserModel)Session["LoggedInUser"];
                if (UserInfo != null)
                {
                    IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                    MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                    System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;                    
                    // A result date left at DateTime.MinValue (the value of an unset DateTime) or
                    // at MaxValue is rejected with a FaultException. The first catch returns its
                    // message to the client unlogged.
                    if (resultAdd.ResultDate == DateTime.MinValue || resultAdd.ResultDate == DateTime.MaxValue)
                    {
                        throw new FaultException(Resources.Result_DateValid);
                    }

                    // Edit case not required for the below code                    
                    if (resultAdd.ResultId == 0)
                    {
                        // A new result (ResultId 0) must have a plan, a point and a method chosen;
                        // existing results skip this check.
                        if (resultAdd.TestPlanId == 0 || resultAdd.TestPointId == 0 || resultAdd.TestMethodId == 0)
                        {
                            throw new FaultException(Resources.Result_PlanPointTypeValid);
                        }
                    }

                    // Get the org timezone for timezone format
                    string timeZoneDisplayName = CommonFunctions.GetTimeZoneName(resultAdd.TimeZoneDisplayName, "timeZoneDisplayName");

                    // The posted display name is first mapped through GetTimeZoneName with the
                    // "timeZoneDisplayName" key. If that yields nothing, the service is given
                    // "UTC".
                    if (string.IsNullOrEmpty(timeZoneDisplayName))
                        timeZoneDisplayName = "UTC";

                    // The organisation's temperature unit from the session configuration is passed
                    // along with the result.
                    proceed = client.AddResult(resultAdd, detail, cult.Name, timeZoneDisplayName, UserInfo.OrganizationConfiguration.TemperatureUnit);

                    // The checks run in this order, so a new result reports the add message even
                    // when IsRetest or ForMapping is also set. A failed call, or an existing
                    // result that is neither a retest nor a mapping, leaves success empty.
                    if (proceed && resultAdd.ResultId == 0)
                    {
                        successMessage = Resources.Result_AddSuccess;
                    }
                    else if (proceed && resultAdd.IsRetest)
                    {
                        successMessage = Resources.ResultRetest_AddSuccess;
                    }
                    else if (proceed && resultAdd.ForMapping)
                    {
                        successMessage = Resources.Result_TestPointMappingSuccess;
                    }
                }
            }
            catch (FaultException ex)
            {
                // Validation faults raised above, and FaultExceptions coming back through the
                // service channel, return their message without being logged.
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and the logged text is returned. Unlike Edit, every
                // path here ends in the same JSON shape with error and success keys.
                errorMessage = CommonFunctions.LogException(ex, "EditMeasurementController.Add");
            }

            return Json(new { error = errorMessage, success = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Used to get the Selected Time Zone based on the User change
        /// </summary>
        /// <param name="TimezoneName">Selected Time Zone</param>
        /// <returns>Action Result</returns>
        public JsonResult selectedTimeZoneText(string TimezoneName)
        { 
            string errorMessage = string.Empty;

            try
            {
                //Get the org timezone selection for the user change                
                if (TimezoneName != null && TimezoneName != "")
                {
                    IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                    MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                    System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                    // The name is mapped through GetTimeZoneName, and the result must be a system
                    // time-zone id: FindSystemTimeZoneById throws otherwise, and the catch returns
                    // an Error object.
                    string timeZoneDisplayName = CommonFunctions.GetTimeZoneName(TimezoneName, "timeZoneDisplayName");
                    // Uses the offset in force at the current moment, so it reflects daylight
                    // saving as it stands now, not as of any result date.
                    TimeSpan timeDiff = TimeZoneInfo.FindSystemTimeZoneById(timeZoneDisplayName).GetUtcOffset(DateTime.Now);
                    // Round-trips the TimeSpan through its string form and takes its total
                    // minutes, so +05:30 gives 330 and -05:00 gives -300.
                    int timeDiffAdhoc = (int)TimeSpan.Parse(timeDiff.ToString()).TotalMinutes;
                    // The service returns a date string for the named zone, which is sent back as
                    // timefacilitydate alongside the minute offset.
                    string IndianTimeBasedDate = client.UTCTimezoneNameBasedDate(detail, cult.Name, timeZoneDisplayName);
                    return Json(new { timefacilitydate = IndianTimeBasedDate, timeDiffAdhoc = timeDiffAdhoc }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // A null or empty name returns null rather than JSON, so the client gets no
                    // body.
                    return null;
                }
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "EditResultController.selectedTimeZoneText");
                return Json(new { Error = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Used to get the Plamnt timeZone for Result Retest
        /// </summary>
        /// <param name="ResultId">ResultId</param>
        /// <param name="IsAdhoc">IsAdhoc</param>
        /// <returns>Action Result</returns>
        public JsonResult plantTimeZoneDateBound(int ResultId, bool IsAdhoc)
        {
            try
            {                
                IResultService client = ServiceHelper.GetServiceChannel<IResultService>();

                MessageDetail detail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                // The result id and adhoc flag go to RetestResultFacilityId, and the string it
                // returns is sent back as reTestPlandateTime.
                string plantTimeBasedDate = client.RetestResultFacilityId(ResultId, IsAdhoc, detail, cult.Name);
                // No JsonRequestBehavior is given, so this result is served only to non-GET
                // requests, while the error path below allows GET.
                return Json(new { reTestPlandateTime = plantTimeBasedDate });
            }
            catch (Exception ex)
            {
                string errorString = CommonFunctions.LogException(ex, "EditResultController.plantTimeZoneDateBound");
                return Json(new { Error = errorString }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
