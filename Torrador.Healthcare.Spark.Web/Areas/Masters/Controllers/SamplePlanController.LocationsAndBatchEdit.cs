/*
 * Keeps per-user sample plan editing state in Session and serves it to the views as JSON.
 * UpdateSessionByLocation moves test points between the "SP_TestPointResult" and
 * "SP_SelectedTestPointResult" lists, and GetLocationsForSamplePlan reads the selected list's
 * plant ids to build the location tree. Batch editing is a sequence: GetBatchEditSamplePlans fills
 * "SamplePlansToEdit" from "AllSamplePlansForBatchEdit", and BatchEditSamplePlan,
 * GetSatusValueForBatchEdit and UpdateSamplePlanStatus then read that list, so the first call must
 * run before the others. Failures are logged, and the logged id is returned under errorMessage.
 */
#region Usings

using Kendo.Mvc.Extensions;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;

#endregion

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        /// <summary>
        /// When isAdd is true, the test points whose ids are in selectedIds move from the selected
        /// list back to the test point list; when it is false, they move the other way. For
        /// example, with test points {1,2,3}, selectedIds {2} and isAdd false, the test point list
        /// becomes {1,3} and 2 is put in front of any earlier selections.
        /// </summary>
        private bool UpdateSessionByLocation(List<int> selectedIds, bool isAdd)
        {
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            List<TestPointTestPlanModel> selectedTestpointDetails = new List<TestPointTestPlanModel>();

            if (Session["SP_TestPointResult"] != null)
            {
                // The list read from Session is changed and then written back to the same key, so
                // both session lists stay in step after each call.
                testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];
            }

            if (isAdd)
            {
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    selectedTestpointDetails = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                }

                // Matches are copied into the test point list before being removed from the
                // selected list, so no item is dropped in between.
                testpointDetails.AddRange(selectedTestpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList());
                // ToList takes a snapshot first, because removing items from the list while the
                // Where query is still enumerating it would throw InvalidOperationException.
                selectedTestpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList().ForEach(x => selectedTestpointDetails.Remove(x));

                Session["SP_SelectedTestPointResult"] = selectedTestpointDetails;
                Session["SP_TestPointResult"] = testpointDetails;
            }
            else
            {
                // In this branch the newly selected items come first, followed by the items that
                // were already selected in Session.
                selectedTestpointDetails = testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList();
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    selectedTestpointDetails.AddRange((List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"]);
                }
                Session["SP_SelectedTestPointResult"] = selectedTestpointDetails;

                testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList().ForEach(x => testpointDetails.Remove(x));
                Session["SP_TestPointResult"] = testpointDetails;
            }

            // In the add branch this checks the test points that are still selected; in the remove
            // branch it checks the whole updated selected list.
            return selectedTestpointDetails.Any(x => x.Status == (int)TestpointStatus.Active);
        }

        public JsonResult GetLocationsForSamplePlan()
        {
            List<LocationModel> locationList = new List<LocationModel>();
            List<LocationModel> subAreaList = new List<LocationModel>();
            List<LocationModel> areaList = new List<LocationModel>();
            string errorMessage = string.Empty;
            try
            {
                List<int> selecetedTPPlant = new List<int>();
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    // One plant id per selected test point, so the same plant can appear more than
                    // once; Contains below is unaffected by duplicates.
                    selecetedTPPlant = ((List<TestPointTestPlanModel>)(Session["SP_SelectedTestPointResult"])).Select(tp => tp.PlantId).ToList();
                }
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;

                subAreaList = locationService.GetLocationDetail(messageDetail, culture.Name).ToList();

                // With no selected test points, areaList stays empty, and an empty list is passed
                // on below.
                if (selecetedTPPlant.Count() > 0)
                {
                    // Keeps only root locations (ParentLocationId 0) whose LocationId equals a
                    // plant id of a selected test point.
                    areaList = subAreaList.Where(x =>
                    {
                        if (selecetedTPPlant.Contains(x.LocationId)
                            && x.ParentLocationId == 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                        ).ToList();
                }
                locationList = GetHasChildrenValueOfLocationModel(areaList, subAreaList);

                return Json(new { result = locationList }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The client gets the id of the logged error rather than the exception text.
                string errorId = CommonFunctions.LogException(ex, "SamplePlan.GetLocationsForSamplePlan");
                return Json(new { errorMessage = errorId }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult GetTestPointAdditionalInfoForTestPlan(int testPointId)
        {
            string errorMessage = string.Empty;
            List<TestPointTestPlanModel> testPointDetailList = new List<TestPointTestPlanModel>();
            List<SamplePlanTestPointModel> testPointAdvanceInfoList = new List<SamplePlanTestPointModel>();

            // Stays null when the user has no dashboard plant filter, and is passed to the service
            // as null.
            int[] plantIds = null;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                UserModel loggedInuser = (UserModel)(Session["LoggedInUser"]);
                ITestPointService testPointService = ServiceHelper.GetServiceChannel<ITestPointService>();
                if (loggedInuser.DashboardFilter != null
                    && loggedInuser.DashboardFilter.LocationPlantArray != null
                    && loggedInuser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    // Zero entries are removed; if every entry is zero, the result is an empty
                    // array, not null.
                    plantIds = loggedInuser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }

                testPointDetailList = testPointService.GetTestPointAdditionalInfoForTestPlan(messageDetail, culture.Name, testPointId, plantIds);
                var result = Json(new { result = testPointDetailList }, JsonRequestBehavior.AllowGet);
                // Raises the serializer length limit so that large test point lists serialize
                // instead of failing on the default maximum.
                result.MaxJsonLength = Int32.MaxValue - 3;
                return result;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetTestPointAdditionalInfoForTestPlan");
                return Json(new { errorMessage = errorMessage });
            }
        }

        [HttpPost]
        public JsonResult GetBatchEditSamplePlans(List<SamplePlanBatchEditModel> SamplePlanModels)
        {
            string errorId = "";
            List<ListSamplePlanModel> allSamplePlans = new List<ListSamplePlanModel>();
            try
            {
                // The inner join matches each posted SamplePlanId to a session TestPlanId. Posted
                // ids with no match are dropped, results follow the posted order, and only the id
                // is kept from the request while the name and status come from Session. If the
                // session list is absent, Join throws and the exception is logged below.
                allSamplePlans = (List<ListSamplePlanModel>)Session["AllSamplePlansForBatchEdit"];
                //filling in the TestPlanName and Status
                SamplePlanModels = SamplePlanModels.Join(
                    allSamplePlans,
                    totalplan => totalplan.SamplePlanId,
                    spM => spM.TestPlanId,
                    (totalplan, spM) => new { totalplan.SamplePlanId, spM.TestPlanName, spM.TestPlanStatus })
                    .Select(x => new SamplePlanBatchEditModel { SamplePlanId = x.SamplePlanId, SamplePlanName = x.TestPlanName, Status = x.TestPlanStatus }).ToList();

                // Later batch-edit actions read this list rather than trusting ids sent by the
                // client.
                Session["SamplePlansToEdit"] = SamplePlanModels;
            }
            catch (Exception ex)
            {
                errorId = CommonFunctions.LogException(ex, "SamplePlanController.GetBatchEditSamplePlans");
            }

            // errorMessage is an empty string on success, so the client can test it to decide what
            // to do.
            return Json(new { errorMessage = errorId }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult BatchEditSamplePlan(string fromLocation)
        {
            // fromLocation reaches the view only when it is non-empty.
            if (fromLocation != "" && fromLocation != null)
            {
                ViewBag.fromLocation = fromLocation;
            }
            // Depends on GetBatchEditSamplePlans having stored this list earlier in the session.
            List<SamplePlanBatchEditModel> Sampleplans = (List<SamplePlanBatchEditModel>)Session["SamplePlansToEdit"];
            ViewBag.Sampleplans = Sampleplans;
            ViewBag.TestPointsCount = Sampleplans.Count();
            List<int> SamplePlanIds = new List<int>();
            List<string> SamplePlanNames = new List<string>();
            foreach (var SamplePlan in Sampleplans)
            {
                SamplePlanIds.Add(SamplePlan.SamplePlanId);
                SamplePlanNames.Add(SamplePlan.SamplePlanName);
            }
            ViewBag.SamplePlanIds = SamplePlanIds;
            ViewBag.SamplePlanNames = SamplePlanNames;
            // For example, names A, B, A give 2 distinct names against 3 in total, so
            // hasDuplicateTpName is true.
            if (SamplePlanNames.Distinct().Count() == SamplePlanNames.Count())
                ViewBag.hasDuplicateTpName = false;
            else
                ViewBag.hasDuplicateTpName = true;

            return View();
        }

        [HttpPost]
        public JsonResult GetSatusValueForBatchEdit()
        {
            string errorMessage = "";
            bool isMultipleLocation = false;
            bool hasActiveTestPoints = false;

            try
            {
                //------------------------------------------------------------------------
                //getting all sample plans to edit
                List<SamplePlanBatchEditModel> SamplePlansToEdit = (List<SamplePlanBatchEditModel>)Session["SamplePlansToEdit"];
                UserModel loggedInuser = (UserModel)(Session["LoggedInUser"]);
                //defining variables---------------------------------
                ISamplePlanService samplePlanService = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                string languageCode = CommonFunctions.GetLanguageInformation(loggedInuser);

                //--------------------------------
                List<int> SamplePlanIds = new List<int>();
                foreach (var plan in SamplePlansToEdit)
                {
                    SamplePlanIds.Add(plan.SamplePlanId);
                }
                // Both service checks run on the same id list, built from the session plans.
                isMultipleLocation = samplePlanService.CheckTestPointsForMultipleLocation(SamplePlanIds, messageDetail);
                hasActiveTestPoints = samplePlanService.CheckActiveTestPointsForTestPlan(SamplePlanIds, messageDetail);
                //--------------------------------

                short updatedstatus = -1;
                // updatedstatus stays -1 unless every plan shares one status.
                bool sameStatus = true;
                // With an empty list, indexing [0] throws ArgumentOutOfRangeException, which the
                // catch block logs and returns as errorMessage.
                int currentstatus = SamplePlansToEdit[0].Status;  //taking the status of first(0th) plan for comparing
                // The loop does not stop at the first mismatch. For example, statuses [1, 1, 2]
                // leave sameStatus false, so samplePlanStatus is returned as -1.
                for (int i = 1; i < SamplePlansToEdit.Count; i++)
                {
                    if (currentstatus != SamplePlansToEdit[i].Status)  //if the sttaus of a sampleplan is not same, set boolean as false;
                    {
                        sameStatus = false;
                    }
                }
                if (sameStatus)  //means all selected sampleplans have same status
                {
                    updatedstatus = SamplePlansToEdit[0].Status;  //also haeders will be set to status of 0th sampleplans
                }
                //------------------------------------------------------------------------
                return Json(new { editStatus = sameStatus, samplePlanStatus = updatedstatus, isMultipleLocation = isMultipleLocation, hasActiveTestPoints = hasActiveTestPoints }); //send the response back
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetSatusValueForBatchEdit");
                return Json(new { errorMessage = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult UpdateSamplePlanStatus(int updatedStatus, List<int> SamplePlanIds)
        {
            string responseMsg = string.Empty;
            string errorMsg = string.Empty;
            var currentUser = (UserModel)(Session["LoggedInUser"]);

            try
            {
                //defining variables---------------------------------
                ISamplePlanService samplePlanService = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                string languageCode = CommonFunctions.GetLanguageInformation(currentUser);

                //------------------------------------------------
                //only the sample plans chosen for batch edit in this session are updated
                List<SamplePlanBatchEditModel> Sampleplans = (List<SamplePlanBatchEditModel>)Session["SamplePlansToEdit"];
                // Ids not in the session list are discarded. For example, posted {5, 7, 9} with
                // session plans {5, 9} gives {5, 9}.
                SamplePlanIds = SamplePlanIds.Where(id => Sampleplans.Any(p => p.SamplePlanId == id)).ToList();
                if (samplePlanService.SaveSamplePlanBatchEditStatus(SamplePlanIds, updatedStatus, messageDetail, languageCode)) // call to service method
                {
                    //call to respective service method success
                    //make status of all plans same in the json list of samplePlans
                    Sampleplans = (Sampleplans.Select(x => { x.Status = (short)updatedStatus; return x; })).ToList();
                    Session["SamplePlansToEdit"] = Sampleplans;
                    responseMsg = Resources.BatchEditSuccessMsg;
                }
                else
                {
                    // When the service reports failure, the session list is left unchanged and
                    // only the generic error text is returned.
                    errorMsg = Resources.General_Exception;
                }
            }
            catch (Exception ex)
            {
                errorMsg = CommonFunctions.LogException(ex, "SamplePlanController.UpdateSamplePlanStatus");
            }
            // Both keys are always present; normally exactly one of them is non-empty, which tells
            // the client whether the update succeeded.
            return Json(new { errorMessage = errorMsg, responseMsg = responseMsg }, JsonRequestBehavior.AllowGet); // sending the response back. 
        }
    }
}
