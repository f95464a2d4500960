/*
 * Serves the pages and AJAX endpoints for creating, deleting and viewing test points, and for
 * listing their locations. CreateTestPoint clears any stored test point image, fills the model
 * from GetLocations and PopulateTestTypes, and records whether it was opened from a sample plan.
 * Deletion takes two posts: GetTestPointDeletionConfirmationMessage fetches the text to confirm,
 * then DeleteTestPoints removes the ids. Both call ITestPointService through a channel from
 * ServiceHelper. ViewTestPoint builds the top-level location list, filtered by the user's
 * dashboard filter, then loads the test point and any editing details held in session. Errors are
 * logged and sent back as JSON carrying errorMessage.
 */
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.UI.WebControls;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers;
using Torrador.Healthcare.Spark.Common;
using System.Globalization;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class TestPointController : BaseController
    {
        /// <summary>
        ///  GET: Masters/TestPoint/CreateTestPoint
        /// </summary>
        /// <returns>returns action result.</returns>
        public ActionResult CreateTestPoint(bool addTPFromSP = false)
        {
            CommonFunctions.RedirectToStep((int)WizardStep.AddTestPoint);
            TestPointModel testPointModel = new TestPointModel();

            string errorMessage = string.Empty;

            try
            {
                // Drops an image kept in session by an earlier page, so the new test point starts
                // without one.
                if (Session["TestPointImage"] != null)
                {
                    Session.Remove("TestPointImage");
                }

                testPointModel = GetLocations();
                // PopulateTestTypes returns a JsonResult whose Data carries testTypes and
                // testMethods; dynamic reads those members without a named type.
                dynamic testTypes = this.PopulateTestTypes().Data;
                ((dynamic)ViewBag).SelectedTestTypeNames = testTypes.testTypes;
                ((dynamic)ViewBag).TestMethods = testTypes.testMethods;

                ((dynamic)ViewBag).ChangeTestPointThreshold = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.ChangeTestPointThreshold;
                ((dynamic)ViewBag).addTPFromSP = addTPFromSP;
                // ViewBag lasts only for this render, so the flag is also kept in session for
                // later requests.
                Session["addTPFromSP"] = addTPFromSP;
                // Peek reads TempData without marking it for removal, so the value is still there
                // on the next request. The null check guards the bool cast, and a missing or null
                // entry counts as false.
                if (addTPFromSP && TempData.ContainsKey("IsSamplePlanToEdit") && TempData.Peek("IsSamplePlanToEdit") != null && (bool)TempData.Peek("IsSamplePlanToEdit"))
                {
                    ((dynamic)ViewBag).IsSamplePlanToEdit = true;
                }
                else
                {
                    ((dynamic)ViewBag).IsSamplePlanToEdit = false;
                }
                // On success this is an HTML view. The catch below returns JSON instead, which
                // needs AllowGet because this action answers GET.
                return View(testPointModel);
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "TestPointController.CreateTestPoint");
                return Json(new { errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Gets all the locations that are not deleted.
        /// </summary>
        /// <returns>Action Result to Get Locations with tags.</returns>
        [HttpPost]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResult GetLocationList()
        {
            string errorMessage = string.Empty;
            try
            {
                TestPointModel testPointModel = new TestPointModel();
                testPointModel = this.GetLocations();
                JsonResult result = this.Json(new { allTestPointLocations = testPointModel.AllTestPointLocations }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit far above its default, close to
                // int.MaxValue, so a large location tree is not rejected during serialization.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "TestPointController.CreateTestPoint");
                return this.Json(new { errorMessage });
            }
        }

        /// <summary>
        /// Gets the test point deletion confirmation message.
        /// </summary>
        /// <param name="testPointId">The test point identifier.</param>
        /// <returns>Confirmation message.</returns>
        [HttpPost]
        public ActionResult GetTestPointDeletionConfirmationMessage(int[] testPointId)
        {
            string testPointConfirmationMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                UserModel user = (UserModel)Session["LoggedInUser"];
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                // Sets a static callback that covers every outgoing HTTPS connection in the
                // application domain, not just this call. It accepts a server certificate only
                // when there are no policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) => { return error == SslPolicyErrors.None; };
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // The id array goes to the service unchanged; this code does not check it for null
                // or for being empty.
                testPointConfirmationMessage = testPointService.GetTestPointDeletionMessage(messageDetail, CommonFunctions.GetLanguageInformation(user), testPointId);
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "TestPointController.DeleteTestPoints");
            }

            // Both fields are always sent. On failure the confirmation text stays empty and
            // errorMessage holds the logged message.
            return Json(new { errorMessage, testPointConfirmationMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        ///  Delete the test points.
        /// </summary>
        /// <param name="testPointId">The test point ids that needs to be deleted.</param>
        /// <returns>Action result.</returns>
        [HttpPost]
        public ActionResult DeleteTestPoints(int[] testPointId)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                UserModel user = (UserModel)Session["LoggedInUser"];
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) => { return error == SslPolicyErrors.None; };
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                testPointService.DeleteTestPoint(messageDetail, testPointId, CommonFunctions.GetLanguageInformation(user));
                // The success text is set only after DeleteTestPoint returns without throwing, so
                // the client never gets both messages filled.
                successMessage = Resources.TestPointDeletion_SuccessMessage;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "TestPointController.DeleteTestPoints");
            }

            return Json(new { errorMessage, successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Test pointes the view test point.
        /// </summary>
        /// <param name="testPointId">The test point identifier.</param>
        /// <param name="testPointVersion">The test point version.</param>
        /// <returns>Action result.</returns>
        public ActionResult ViewTestPoint(string testPointId, string testPointVersion)
        {
            TestPointModel viewTestPointModel = new TestPointModel();
            List<LocationModel> allLocations = new List<LocationModel>();
            List<LocationModel> mainPrentLocations = new List<LocationModel>();
            viewTestPointModel.AllTestPointLocations = new List<LocationModel>();
            string errorMessage = string.Empty;
            try
            {
                UserModel user = (UserModel)Session["LoggedInUser"];
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) => { return error == SslPolicyErrors.None; };
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // The current culture's name, for example "en-US", is what the location service
                // receives.
                var responseCulture = System.Globalization.CultureInfo.CurrentCulture;
                allLocations = locationService.GetLocationDetail(messageDetail, responseCulture.Name).ToList();
                //Fetching locations that user have rights for removed locations which are set to zero 
                if (user.DashboardFilter != null)
                {
                    if (user.DashboardFilter.LocationPlantArray != null)
                    {
                        // Keeps only top-level locations (ParentLocationId 0) that appear in the
                        // user's allowed array. For example, with allowed ids [3, 7] and top-level
                        // ids 3, 5 and 7, the result is 3 and 7. The array is copied to a list for
                        // each location tested.
                        mainPrentLocations = allLocations.Where(x => user.DashboardFilter.LocationPlantArray.ToList().Contains(x.LocationId) && x.ParentLocationId == 0).ToList();
                    }
                    else
                    {
                        // A dashboard filter without a location array applies no restriction, so
                        // every top-level location is kept.
                        mainPrentLocations = allLocations.FindAll(current => current.ParentLocationId == 0);
                    }
                }
                else
                {
                    // With no dashboard filter at all, every top-level location is kept as well.
                    mainPrentLocations = allLocations.FindAll(current => current.ParentLocationId == 0);
                }
                // Receives the chosen roots together with the full list, so child locations can be
                // looked up among all locations and not only the filtered ones.
                viewTestPointModel.AllTestPointLocations = GetHasChildrenValueOfLocationModel(mainPrentLocations, allLocations);
                // GetTestPointForPage gets the model that already holds the location list, and its
                // result replaces viewTestPointModel.
                viewTestPointModel = this.GetTestPointForPage(viewTestPointModel, testPointId, testPointVersion);
                ViewBag.TestPointId = testPointId;
                ViewBag.TestPointVersion = testPointVersion;

                // User is working on the editing existing measurement pattern.
                if (Session["StaticTestPointDetails"] != null)
                {
                    // The session details hold dictionaries from numeric id to name. Each entry
                    // becomes a select item with the id as Value, in the dictionary's enumeration
                    // order.
                    List<SelectListItem> selectedCategories = new List<SelectListItem>();
                    List<SelectListItem> selectedTestType = new List<SelectListItem>();
                    foreach (int key in ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).selectedCategoriesNames.Keys)
                    {
                        selectedCategories.Add(new SelectListItem() { Text = ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).selectedCategoriesNames[key], Value = key.ToString() });
                    }

                    foreach (int key in ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).selectedTestTypeNames.Keys)
                    {
                        selectedTestType.Add(new SelectListItem() { Text = ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).selectedTestTypeNames[key], Value = key.ToString() });
                    }

                    // Swaps known category names for localized resource text. The match ignores
                    // case and surrounding spaces, so a name that differs from Constants.ToolName
                    // only in those ways becomes Resources.ToolName_Text. Names that match none of
                    // the four constants keep their stored text.
                    foreach (SelectListItem item in selectedCategories)
                    {
                        if (item.Text.ToUpper().Trim() == Constants.Chemical_Name.ToUpper().Trim())
                        {
                            item.Text = Resources.ChemicalName_Text;
                        }
                        else if (item.Text.ToUpper().Trim() == Constants.ToolName.ToUpper().Trim())
                        {
                            item.Text = Resources.ToolName_Text;
                        }
                        else if (item.Text.ToUpper().Trim() == Constants.Cleaning_Method.ToUpper().Trim())
                        {
                            item.Text = Resources.CleaningMethod_Text;
                        }
                        else if (item.Text.ToUpper().Trim() == Constants.Cleaning_Frequency.ToUpper().Trim())
                        {
                            item.Text = Resources.VariableCleaningFrequency;
                        }
                    }
                    ViewBag.SelectedCategories = selectedCategories;
                    // Custom parameters go to the view as stored in session, without conversion.
                    ViewBag.CustmParameters = ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).customParameters;
                    ViewBag.SelectedTestTypeNames = selectedTestType;
                }

                return View(viewTestPointModel);
            }
            catch (Exception ex)
            {
                // Same failure path as CreateTestPoint: the error is logged and a JSON body with
                // the message replaces the view.
                errorMessage = CommonFunctions.LogException(ex, "TestPointController.ViewTestPoint");
                return Json(new { errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
