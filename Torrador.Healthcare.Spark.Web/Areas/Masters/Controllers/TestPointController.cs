/*
 * Supports batch editing of test points. GetBatchEditTestPoints asks the test point service for a
 * set of test points and stores the result in session under "TestPointsToEdit". The other actions
 * share that session list: the page action builds view data from it, removal edits it, the status
 * lookup reads it, and the update actions use it to narrow client-sent ids before calling the
 * service. Removal and the status lookup need the list to be there already; without it they take
 * their logged-error path, while the page action treats a missing list as empty. Every action that
 * catches an exception logs it and returns the logged text as objError in a POST-only JSON result.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Transactions;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Services;
using System.Net.Mail;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Web.Models;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class TestPointController : BaseController
    {
        /// <summary>
        /// Loads the batch and keeps it in session only; the JSON reply carries just objError,
        /// which stays empty on success, so the client has to fetch the list through other actions
        /// or the page.
        /// </summary>
        [HttpPost]
        public JsonResult GetBatchEditTestPoints(PageModel pageModel, int TpOrOp, List<int> testTypes, List<int> SelectedTps)
        {
            string objError = string.Empty;
            List<TestPointModel> testPoints = new List<TestPointModel>();
            int[] tpLocationId = null;
            try
            {
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                // Location ids are chosen in this order. With a dashboard filter whose
                // isSelectedNone is set, the page's non-empty list is used as sent. Otherwise the
                // page list is intersected with the filter's plant array, falling back to the
                // array's non-zero ids if nothing is shared. With no page list, the array's
                // non-zero ids are used. Example: page {3,5} and array {0,5,7} give {5}; page {4}
                // with the same array gives {5,7}.
                if (loggedInUser.DashboardFilter != null)
                {
                    // If the page sends locations but isSelectedNone is false and the filter's
                    // array is null or empty, no branch matches and tpLocationId stays null, so
                    // the page's locations are not passed on.
                    if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0 && loggedInUser.DashboardFilter.isSelectedNone)
                    {
                        tpLocationId = pageModel.LocationID.ToArray();
                    }
                    else if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0 && !loggedInUser.DashboardFilter.isSelectedNone && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Any())
                    {
                        var commonIds = pageModel.LocationID.ToArray().Intersect(loggedInUser.DashboardFilter.LocationPlantArray).ToArray();
                        if (commonIds.Any())
                        {
                            tpLocationId = commonIds.ToArray();
                        }
                        else
                        {
                            tpLocationId = loggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                        }
                    }
                    else if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Any())
                    {
                        tpLocationId = loggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                    }
                }
                else
                {
                    // Without a dashboard filter, the page list is passed even when it is empty;
                    // only a null list leaves tpLocationId null.
                    if (pageModel.LocationID != null)
                    {
                        tpLocationId = pageModel.LocationID.ToArray();
                    }
                }
                testPoints =
                   testPointService.GetTestPointsDataList(messageDetail, culture.Name, tpLocationId, testTypes, TpOrOp, SelectedTps)
                       .ToList();

                // Replaces any earlier batch. If the service call throws, this line is skipped and
                // the previous batch stays in session.
                Session["TestPointsToEdit"] = testPoints;
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.GetBatchEditTestPoints");
            }

            return Json(new
            {
                objError

            }, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Builds all view data for the batch edit page from the session batch: ids, names, whether
        /// names repeat, and whether every point sits under the same top-level location.
        /// </summary>
        public ActionResult BatchEditTestPoints(string fromLocation)
        {
            // fromLocation reaches the view only when it is neither null nor empty.
            if (fromLocation != "" && fromLocation != null)
            {
                ViewBag.fromLocation = fromLocation;
            }
            // The list comes from GetBatchEditTestPoints. An absent batch is treated as empty,
            // and testPoints[0] below is read only when the list is non-empty.
            List<TestPointModel> testPoints = (List<TestPointModel>)Session["TestPointsToEdit"] ?? new List<TestPointModel>();
            ViewBag.TestPoints = testPoints;
            ViewBag.TestPointsCount = testPoints.Count();
            List<int> testPointIds = new List<int>();
            List<string> testPointNames = new List<string>();
            foreach (var tp in testPoints)
            {
                testPointIds.Add(tp.TestPointId);
                testPointNames.Add(tp.TestPointName);
            }
            ViewBag.TestPointIds = testPointIds;
            ViewBag.TestPointNames = testPointNames;

            // Names A, B, A give 2 distinct of 3, so the view is told there are duplicates;
            // comparison is exact and case-sensitive.
            if (testPointNames.Distinct().Count() == testPointNames.Count())
            {
                ViewBag.hasDuplicateTpName = false;
            }
            else
            {
                ViewBag.hasDuplicateTpName = true;
            }
            // Points share a location when the text before the first '>' of each hierarchical name
            // matches exactly, without trimming. For example, "Plant1>Line2" and "Plant1>Line3"
            // both give "Plant1". An empty batch gives false, which leaves LocationName unset, so
            // null is passed as the location to the two helpers below.
            bool flag = testPoints.Count > 0;
            string loc = flag ? testPoints[0].HierarchicalLocationName.Split('>').First() : null;
            for (int i = 1; i < testPoints.Count; i++)
            {
                if (loc != testPoints[i].HierarchicalLocationName.Split('>').First())
                {
                    flag = false;
                }
            }
            ViewBag.IsSameLocation = flag;
            if (flag)
            {
                ViewBag.LocationName = testPoints[0].HierarchicalLocationName.Split('>').First();
            }
            // The plant's test types and cleaning variables with the batch's own, for the page's forms.
            ViewBag.TestTypes = new System.Web.Routing.RouteValueDictionary(GetTestTypesForBatchEdit((string)ViewBag.LocationName, testPointIds).Data);
            // Only the JsonResult's Data is used, so DenyGet plays no part here.
            // RouteValueDictionary turns the anonymous object's properties into keys, so on
            // failure the dictionary holds objError instead of customParameters,
            // selectedUnitPresentIds and customParams.
            ViewBag.CleaningVariables = new System.Web.Routing.RouteValueDictionary(GetCleaningChemicalsForBatchEdit((string)ViewBag.LocationName, testPointIds).Data);
            ViewBag.LevelOne = GetLevelOneLocation();
            return View();
        }

        /// <summary>
        /// Drops one point from the session batch. It looks by id first. If no id matches, Single
        /// keeps the points whose id or name equals the arguments, which can only be name matches
        /// by then. Zero or several matches throw, so the batch is left unchanged and objError is
        /// returned.
        /// </summary>
        [HttpPost]
        public JsonResult RemoveTestPointFromBatchEdit(int testPointId, string testPointName)
        {
            string objError = "";
            try
            {
                List<TestPointModel> testPoints = (List<TestPointModel>)Session["TestPointsToEdit"];

                var tpToRemove = testPoints.Where(ex => ex.TestPointId == testPointId).FirstOrDefault();
                if (tpToRemove == null)
                {
                    var tpToRemoveByName = testPoints.Where(ex => ex.TestPointId == testPointId || ex.TestPointName.Equals(testPointName)).Single();
                    testPoints.Remove(tpToRemoveByName); // entity is the object to be deleted 
                }
                else
                {
                    // List.Remove compares with Equals, and the object found above is itself in
                    // the list, so it is this instance that goes.
                    testPoints.Remove(tpToRemove); // entity is the object to be deleted 
                }
                Session["TestPointsToEdit"] = testPoints;
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.RemoveTestPointFromBatchEdit");
            }

            return Json(new
            {
                objError

            }, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Reports whether every point in the batch has the same status. status stays -1 unless
        /// they all match. Statuses 1, 1, 2 give sameStatus false and status -1. An empty or
        /// missing batch throws when index 0 is read and returns objError instead.
        /// </summary>
        [HttpPost]
        public JsonResult GetSatusValueForBatchEdit()
        {
            string objError = "";
            try
            {
                List<TestPointModel> testPoints = (List<TestPointModel>)Session["TestPointsToEdit"];
                short status = -1;
                bool sameStatus = true;
                int temp = testPoints[0].Status;
                for (int i = 1; i < testPoints.Count; i++)
                {

                    if (temp != testPoints[i].Status)
                    {
                        sameStatus = false;
                    }

                }
                if (sameStatus)
                {
                    status = testPoints[0].Status;
                }
                return Json(new
                {
                    sameStatus,
                    status

                }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.GetSatusValueForBatchEdit");
                return Json(new
                {
                    objError

                }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Sends a status change for the client's ids after narrowing them to the session batch.
        /// When the service reports success in Item1, the session copies are updated to match.
        /// Item2 is passed to the client unchanged.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateTestPointsStatus(int updatedStatus, List<int> testpointsIds)
        {

            string objMessage = String.Empty;
            string objError = String.Empty;
            Tuple<bool, bool> objStatus = new Tuple<bool, bool>(false, false);
            try
            {
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                testpointsIds = FilterToBatchEditTestPointIds(testpointsIds);
                objStatus = testPointService.UpdateTestPointsStatus(messageDetail, culture.Name, testpointsIds, updatedStatus);
                if (objStatus.Item1)
                {
                    List<TestPointModel> testPoints = (List<TestPointModel>)Session["TestPointsToEdit"];
                    // Every entry in the session batch gets the new status, whichever ids were
                    // sent.
                    foreach (var testPoint in testPoints)
                    {
                        // In the default unchecked context, a value outside the short range wraps
                        // instead of throwing.
                        testPoint.Status = (short)updatedStatus;
                    }
                    Session["TestPointsToEdit"] = testPoints;
                    objMessage = App_LocalResources.Resources.BatchEditSuccessMsg;
                }
                else
                {
                    objError = App_LocalResources.Resources.General_Exception;
                }
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.UpdateTestPointsStatus");
            }

            return Json(new
            {
                objError,
                objMessage,
                objStatus.Item2
            }, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Returns the cleaning parameters for the batch and location, with Item2 passed on as
        /// selectedUnitPresentIds. BatchEditTestPoints also calls this method directly for its
        /// Data.
        /// </summary>
        [HttpPost]
        public JsonResult GetCleaningChemicalsForBatchEdit(string tpLocation, List<int> testpointsIds)
        {
            string objError = String.Empty;
            List<CustomParameterModel> customParams = new List<CustomParameterModel>();
            List<SelectListItem> customParameters = new List<SelectListItem>();
            try
            {
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                var resultInformation = testPointService.GetCleaningChemicalsForBatchEdit(messageDetail, culture.Name, testpointsIds, tpLocation);
                customParams = resultInformation.Item1;
                var selectedUnitPresentIds = resultInformation.Item2;

                customParams.ForEach(x =>
                {

                    // Category names are compared with the constants after upper-casing and
                    // trimming both sides. A match is replaced with localized text, and a name
                    // with no match is kept as it is. A null CategoryName throws, and the whole
                    // call returns objError.
                    if (x.CategoryName.ToUpper().Trim() == Constants.Chemical_Name.ToUpper().Trim())
                    {
                        x.CategoryName = App_LocalResources.Resources.ChemicalName_Text;
                    }
                    else if (x.CategoryName.ToUpper().Trim() == Constants.ToolName.ToUpper().Trim())
                    {
                        x.CategoryName = App_LocalResources.Resources.ToolName_Text;
                    }
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Method.ToUpper().Trim())
                    {
                        x.CategoryName = App_LocalResources.Resources.CleaningMethod_Text;
                    }
                    else if (x.CategoryName.ToUpper().Trim() == Constants.Cleaning_Frequency.ToUpper().Trim())
                    {
                        x.CategoryName = App_LocalResources.Resources.VariableCleaningFrequency;
                    }
                });

                // The dropdown items use ParameterName as the visible text and UniqueId as the
                // value.
                foreach (var item in customParams)
                {
                    customParameters.Add(new SelectListItem
                    {
                        Text = item.ParameterName,
                        Value = item.UniqueId.ToString()
                    });
                }

                return Json(new
                {
                    customParameters,
                    selectedUnitPresentIds,
                    customParams
                }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.GetCleaningChemicalsForBatchEdit");
                return Json(new
                {
                    objError
                }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Follows the same pattern as the status update: ids are narrowed to the session batch and
        /// Item2 is returned. The session copies are not changed here.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateTPCleaningVariables(List<CustomParameterModel> customParameterSelected, List<int> testpointsIds)
        {
            string objMessage = String.Empty;
            string objError = String.Empty;
            Tuple<bool, bool> objStatus = new Tuple<bool, bool>(false, false);
            try
            {
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                testpointsIds = FilterToBatchEditTestPointIds(testpointsIds);
                objStatus = testPointService.UpdateTPCleaningVariables(messageDetail, culture.Name, testpointsIds, customParameterSelected);
                if (objStatus.Item1)
                {
                    objMessage = App_LocalResources.Resources.BatchEditSuccessMsg;

                }
                else
                {
                    objError = App_LocalResources.Resources.General_Exception;
                }
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.UpdateTPCleaningVariables");
            }

            return Json(new
            {
                objError,
                objMessage,
                objStatus.Item2
            }, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// Returns the test point locations whose LocationName exactly equals the trimmed argument.
        /// A null argument throws and returns objError. There is no HttpPost attribute, but DenyGet
        /// makes MVC refuse to write this JSON for a GET request, and that happens outside the try.
        /// </summary>
        public JsonResult GetLocationListForEatchEdit(string tpLocation)
        {
            string objError = string.Empty;
            try
            {
                List<LocationModel> allLocations = new List<LocationModel>();
                allLocations = GetLocations().AllTestPointLocations.Where(ex => ex.LocationName == tpLocation.Trim()).ToList();
                return Json(new
                {
                    allLocations
                }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.GetLocationListForEatchEdit");
                return Json(new
                {
                    objError
                }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Keeps only the ids that belong to the session batch, in their sent order and with
        /// duplicates. A null input comes back as null, and a missing batch gives an empty list.
        /// Example: batch {10,11} and input [11,12,11] give [11,11].
        /// </summary>
        private List<int> FilterToBatchEditTestPointIds(List<int> testpointsIds)
        {
            if (testpointsIds == null)
            {
                return testpointsIds;
            }
            List<TestPointModel> testPoints = (List<TestPointModel>)Session["TestPointsToEdit"];
            if (testPoints == null)
            {
                return new List<int>();
            }
            HashSet<int> batchIds = new HashSet<int>(testPoints.Select(tp => tp.TestPointId));
            return testpointsIds.Where(id => batchIds.Contains(id)).ToList();
        }

        /// <summary>
        /// Passes the client's ids to the service as sent, without narrowing them to the session
        /// batch, and returns the location ids it reports.
        /// </summary>
        [HttpPost]
        public JsonResult GetSelectedLocation(List<int> testpointsIds)
        {
            string objError = String.Empty;
            List<int> locationIds = new List<int>();
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                locationIds = testPointService.GetSelectedLocation(messageDetail, culture.Name, testpointsIds);
                return Json(new
                {
                    locationIds
                }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                objError = CommonFunctions.LogException(ex, "TestPointController.GetSelectedLocation");
                return Json(new
                {
                    objError
                }, JsonRequestBehavior.DenyGet);
            }
        }
    }
}
