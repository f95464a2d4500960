/*
 * Serves JSON endpoints for the sample plan pages. One builds a one-month calendar of a plan's
 * schedule dates in the organization's time zone, and one saves pass/fail values for the test plan
 * held in TempData. Two more move test points between an available list and a selected list kept
 * in session: Session["SP_TestPointResult"] holds the available points and
 * Session["SP_SelectedTestPointResult"] the selected ones. Both lists are rewritten on each call,
 * and the reply tells whether the selected plants changed and whether any selected point is
 * active. The location helpers expand chosen location ids into those ids plus their active
 * descendants, recursing through a flat list. Errors are caught and returned in an errorMessage
 * field instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Model;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;
using System.Linq.Expressions;
using System.Data.SqlTypes;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System.Web.Routing;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        #region Actions

        #region "SamplePlan List & Operations"
        /// <summary>
        /// Method to display the Schedule dates on the status calendar on the Sample plan report page
        /// </summary>
        /// <param name="samplePlanId"></param>
        /// <returns></returns>
        public JsonResult PopulateScheduleDatesForSamplePlan(int samplePlanId)
        {
            // Every reply field is declared before the try block so the reply can be built after
            // it. On an error the date fields keep DateTime's default (year 1) and the day flags
            // stay all false.
            string errorMessage = string.Empty;
            string success = string.Empty;
            string result = string.Empty;
            ScheduleModel scheduleForSamplePlan = new ScheduleModel();
            List<DateTime> scheduleDatesForSamplePlan = new List<DateTime>();
            List<DateTime> scheduleDatesForCurrentMonth = new List<DateTime>();
            // One flag per day of the month, at index day minus 1, so 31 slots cover the longest
            // month.
            bool[] scheduleDatesInMonth = new bool[31];
            DateTime DateOnCalendar = new DateTime();
            DateTime startDateOfMonth = new DateTime();
            DateTime nearestDate = new DateTime();
            DateTime? nextScheduledDate = new DateTime(); string strDayOfWeek = string.Empty;
            try
            {
                //invoke sdk
                IScheduleService scheduleService = ServiceHelper.GetServiceChannel<IScheduleService>();


                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];


                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // Runs before Session["SamplePlanDetails"] is read below. The schedule and the
                // next scheduled date come from that session entry, not from a service call here.
                PopulateDetailsOfSamplePlan(samplePlanId);
                scheduleForSamplePlan = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan;
                // A plan with no schedule returns only the localized no-schedule text in result,
                // and no dates are fetched.
                if (scheduleForSamplePlan == null)
                {
                    result = Resources.Report_NoScheduleApplicable;
                }
                else if (scheduleForSamplePlan != null)
                {
                    // Dates are requested for the organization's time zone name, the same zone
                    // used below to find the current local month.
                    scheduleDatesForSamplePlan = scheduleService.GetScheduleDatesForSamplePlan(messageDetail, loggedInUser.OrganizationConfiguration.TimezoneName, samplePlanId);
                    // Min throws InvalidOperationException when no date qualifies; the general
                    // catch then logs it and returns it as errorMessage. Year and month are
                    // compared together.
                    DateTime currentLocalDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(loggedInUser.OrganizationConfiguration.TimezoneName));
                    // Because only year and month are compared, a date earlier in the current
                    // month still counts. With dates last month, this month and next month, the
                    // earliest date in this month is picked even if it has already passed.
                    nearestDate = scheduleDatesForSamplePlan.Where(x => x.Year > currentLocalDate.Year || (x.Year == currentLocalDate.Year && x.Month >= currentLocalDate.Month)).Select(x => x).Min();
                    // The match is by year and month.
                    scheduleDatesForCurrentMonth = scheduleDatesForSamplePlan.Where(expression2 => expression2.Year == nearestDate.Year && expression2.Month == nearestDate.Month).Select(expression2 => expression2).ToList();
                    // Falls back to the current UTC time when the plan has no next scheduled date.
                    nextScheduledDate = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.NextScheduledDate == null ? DateTime.UtcNow : ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.NextScheduledDate;
                    if (scheduleDatesForCurrentMonth.Count != 0)
                    {
                        DateOnCalendar = scheduleDatesForCurrentMonth.FirstOrDefault();
                        // Only the year and month are used, to build day 1. Its DayOfWeek name,
                        // such as "Wednesday", tells the client which weekday column the month
                        // starts in.
                        startDateOfMonth = new DateTime(DateOnCalendar.Year, DateOnCalendar.Month, 1);
                        strDayOfWeek = startDateOfMonth.DayOfWeek.ToString();
                    }
                    foreach (var schedule in scheduleDatesForCurrentMonth)
                    {
                        // Schedule dates on the 3rd and 17th set indexes 2 and 16.
                        scheduleDatesInMonth[schedule.Day - 1] = true;
                    }
                }
            }
            catch (FaultException fe)
            {
                errorMessage = fe.Message;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateScheduleDatesForSamplePlan");
            }
            // The full date list is sent alongside the one-month flags, so the client has both.
            return Json(new { errorMessage, success, result, scheduleDatesForSamplePlan, startDateOfMonth, strDayOfWeek, scheduleDatesInMonth, nextScheduledDate, nearestDate }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult SavePassFailValuesofTestPointsOfSelectedSamplePlan(List<ListTestMethodModel> passAndFailValues, bool isToUpdateValuesOfAllTestPoints)
        {
            string errorMessage = string.Empty;
            string success = string.Empty;

            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                ISamplePlanService samplePlanService = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                // ServerCertificateValidationCallback is static for the whole app domain. This
                // assignment affects every later HTTPS call that goes through ServicePointManager,
                // not only this one. The lambda accepts a certificate only when there are no SSL
                // policy errors.
                ServicePointManager.ServerCertificateValidationCallback =
            (sender, cert, chain, error) => error == SslPolicyErrors.None;
                // Peek reads the "SamplePlan" entry without marking it for removal, so later
                // requests can still read it. A missing entry fails the member access and lands in
                // the general catch. success is set only when the service returns true; a false
                // return leaves both fields empty.
                if (samplePlanService.SavePassFailValuesofTestPointsOfSelectedSamplePlan(messageDetail, culture.Name, ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanId, (int)((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanVersion, passAndFailValues, isToUpdateValuesOfAllTestPoints))
                {
                    success = "success";
                }
            }
            catch (FaultException fe)
            {
                errorMessage = fe.Message;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateDetailsOfSamplePlan");
            }
            return Json(new { errorMessage, success }, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// EndPoint Add Test Point search
        /// </summary>
        /// <param name="selectedIds"></param>
        /// pageModel is needed only when moveAllTestPoint as TRUE
        public JsonResult UpdateSelectedTestpointSession(List<int> selectedIds, PageModel pageModel, bool moveAllTestPoint = false)
        {
            try
            {
                // This call moves points from the available list to the selected list. If the
                // available list is not in session, its first use throws and the catch returns
                // errorMessage.
                List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
                List<TestPointTestPlanModel> selectedTestPointList = new List<TestPointTestPlanModel>();
                List<TestPointTestPlanModel> removeList = new List<TestPointTestPlanModel>();
                //get all the testpoint from the session             
                testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];


                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;

                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                bool isConfigured = false;

                if (moveAllTestPoint)
                {
                    // Move-all starts from the whole available list and narrows it by the page's
                    // location filter and search text, so only the points the user can currently
                    // see are moved. removeList is the session list itself until a filter makes a
                    // copy.
                    removeList = testpointDetails;

                    if (removeList.Count() > 0)
                    {
                        if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                        {
                            removeList = removeList.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                        }
                    }

                    if (!string.IsNullOrEmpty(pageModel.SearchText))
                    {
                        // The search text must equal the whole test point name, ignoring case; a
                        // partial name matches nothing.
                        removeList = removeList.Where(r => r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
                    }

                    // selectedIds is replaced by the filtered ids so the removal step below drops
                    // exactly the moved points from the available list.
                    selectedIds = removeList.Select(tp => tp.TestPointId).ToList();
                    selectedTestPointList = removeList.Where(x => selectedIds.Contains(x.TestPointId)).ToList();

                }
                else
                {
                    /* Fetching selected testpoints Details  */
                    selectedTestPointList = testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList();
                }
                List<int> selectedFirstPlantList = new List<int>();
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    // Plant ids are taken from the earlier selection before the new points are
                    // appended, so they describe the plant set as it was before this move.
                    selectedFirstPlantList = ((List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"]).Select(tp => tp.PlantId).Distinct().ToList();
                    selectedTestPointList.AddRange((List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"]);
                }

                #region update selectedTestpointDetails for Original

                // The stored selection holds the new points first, followed by the earlier ones.
                Session["SP_SelectedTestPointResult"] = selectedTestPointList;

                #endregion

                // sp AddTestpoint validations
                // ** Get all the Plants for the selected testpoint
                List<int> selectedTPPlantIds = new List<int>();
                if (selectedTestPointList.Count() > 0)
                {
                    selectedTPPlantIds = selectedTestPointList.Select(tp => tp.PlantId).Distinct().ToList();
                }
                bool isTPWithDifferentPlants = false;
                // The flag is raised when the plant sets before and after the move differ. With
                // {5} before and {5,7} after, every old plant is still present but the counts 1
                // and 2 differ, so it is true. With no earlier selection the old set is empty, so
                // any non-empty selection sets it.
                if (!selectedFirstPlantList.All(selectedTPPlantIds.Contains) || (selectedFirstPlantList.Count() != selectedTPPlantIds.Count()))
                {
                    isTPWithDifferentPlants = true;
                }
                // sp AddTestpoint validations end here 

                // Remove the Selected Ids from the main table                 
                testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)
                        || !selectedTPPlantIds.Contains(x.PlantId)).ToList().ForEach(x =>
                        {
                            // Removal walks the ToList copy, so changing testpointDetails here
                            // does not break the enumeration. Besides the moved points, any
                            // available point at a plant outside the selection is dropped, so the
                            // available list narrows to the selected plants. With an empty
                            // selection, no point stays.
                            testpointDetails.Remove(x); //remove from the testpoint list selected testpoint
                        });

                Session["SP_TestPointResult"] = testpointDetails;

                // True when at least one selected point, new or earlier, is active.
                isConfigured = selectedTestPointList.Any(x => x.Status == (int)TestpointStatus.Active);

                //end point search

                return Json(new { IsConfigured = isConfigured, IsTPWithDifferentPlants = isTPWithDifferentPlants }, JsonRequestBehavior.AllowGet);



            }
            catch (Exception ex)
            {
                string errorMessage = CommonFunctions.LogException(ex, "SamplePlan.UpdateSelectedTestpointSession");
                return Json(new { errorMessage }, JsonRequestBehavior.AllowGet);
            }


        }

        /// <summary>
        /// EndPoint Remove Test Point
        /// </summary>
        /// <param name="removeSelectedIds"></param>
        public JsonResult UpdateOriginalTestpointSession(List<int> removeSelectedIds)
        {
            try
            {

                bool isConfigured = false;
                // This is the reverse move: points in removeSelectedIds go from the selected list
                // back to the available list. Both session lists are edited in place when present,
                // and a missing available list starts empty instead of throwing.
                List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
                List<TestPointTestPlanModel> selectedTestpointDetails = new List<TestPointTestPlanModel>();
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                //get all the testpoint from the session 
                if (Session["SP_TestPointResult"] != null)
                {
                    testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];
                }
                List<int> selectedFirstPlantList = new List<int>();
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    // These are the plants of the selection before removal, compared with the
                    // remaining plants further down.
                    selectedFirstPlantList = ((List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"]).Select(tp => tp.PlantId).ToList().Distinct().ToList();
                    selectedTestpointDetails = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;

                // Returned points are appended to the end of the available list.
                testpointDetails.AddRange(selectedTestpointDetails.Where(x => removeSelectedIds.Contains(x.TestPointId)).ToList());
                selectedTestpointDetails.Where(x => removeSelectedIds.Contains(x.TestPointId))
                    .ToList().ForEach(x =>
                    {
                        // The matches were copied by ToList first, so removing them here does not
                        // modify the list being enumerated.
                        selectedTestpointDetails.Remove(x);
                    });

                List<int> selectedTPPlantIds = new List<int>();
                if (selectedTestpointDetails.Count() > 0)
                {
                    selectedTPPlantIds = selectedTestpointDetails.Select(tp => tp.PlantId).Distinct().ToList();
                }
                // Applies only while an existing plan is being edited and something is still
                // selected. The "IsSamplePlanToEdit" flag is read with Peek so it stays in
                // TempData. The available list is then cut back to the plants of the remaining
                // selection, which also drops returned points from other plants.
                if (selectedTPPlantIds.Count() > 0 &&
                    TempData.ContainsKey("IsSamplePlanToEdit") && TempData.Peek("IsSamplePlanToEdit") != null && (bool)TempData.Peek("IsSamplePlanToEdit"))
                {
                    testpointDetails.Where(x => !selectedTPPlantIds.Contains(x.PlantId)).ToList().ForEach(x =>
                    {
                        testpointDetails.Remove(x);
                    });
                }

                if (selectedTestpointDetails.Count() == 0 && Session["SP_AllAvailableTP"] != null)
                {
                    // Once nothing is selected, the available list is rebuilt from
                    // Session["SP_AllAvailableTP"]. A new list is made so later Remove calls on
                    // the available list leave that stored full list unchanged.
                    testpointDetails = new List<TestPointTestPlanModel>((List<TestPointTestPlanModel>)Session["SP_AllAvailableTP"]);
                }

                bool isTPWithDifferentPlants = false;
                // With {5,7} before, removing every plant-7 point leaves {5}; plant 7 is gone, so
                // the flag is true. Removing points without emptying a plant keeps it false.
                if (!selectedFirstPlantList.All(selectedTPPlantIds.Contains) || (selectedFirstPlantList.Count() != selectedTPPlantIds.Count()))
                {
                    isTPWithDifferentPlants = true;
                }
                #region update selectedTestpointDetails for Original 

                Session["SP_SelectedTestPointResult"] = selectedTestpointDetails;

                #endregion
                //update testpointDetails for MoveLeft  
                Session["SP_TestPointResult"] = testpointDetails;

                if (selectedTestpointDetails != null)
                {
                    isConfigured = selectedTestpointDetails.Any(x => x.Status == (int)TestpointStatus.Active);
                }
                else
                {
                    isConfigured = false;
                }
                return Json(new { IsConfigured = isConfigured, IsTPWithDifferentPlants = isTPWithDifferentPlants }, JsonRequestBehavior.AllowGet);


            }
            catch (Exception ex)
            {
                string errorMessage = CommonFunctions.LogException(ex, "SamplePlan.UpdateOriginalTestpointSession");
                return Json(new { errorMessage }, JsonRequestBehavior.AllowGet);
            }


        } 
        #endregion
        #region End point Searchable pickList

        /// <summary>
        /// Ids not found in allLocations are skipped. A listed location is kept whatever its
        /// status, while only its active descendants are added. Nothing is de-duplicated, so
        /// passing [10, 11] with 11 under 10 and no deeper children yields 10, 11, 11.
        /// </summary>
        public int[] GetLocationHierarchyIds(List<LocationModel> allLocations, int[] LocationPlantArray)
        {
            List<LocationModel> locationIdList = new List<LocationModel>();
            foreach (int locationId in LocationPlantArray)
            {
                LocationModel locationObj = allLocations.FirstOrDefault(expression => expression.LocationId == locationId);
                // Each location is followed by its own child locations.
                if (locationObj != null)
                {
                    locationIdList.Add(locationObj);
                    locationIdList.AddRange(GetChildLocations(allLocations, locationObj.LocationId));
                }
            }
            return locationIdList.Select(x => x.LocationId).ToArray();
        }


        /// <summary>
        /// Gets all child/sub locations recursively, for the specified parent location.
        /// </summary>
        /// <param name="masterLocationList">The master location list.</param>
        /// <param name="parentLocationId">The parent location identifier.</param>
        /// <returns>List of child/sub locations for the parent location.</returns>
        /// 

        public List<LocationModel> GetChildLocations(List<LocationModel> masterLocationList, int parentLocationId)
        {
            // Direct active children come first, then each child's own descendants in child order.
            // For 10 with children 11 and 12, and 13 under 11, the result is 11, 12, 13. An
            // inactive child is skipped together with its whole subtree, because recursion only
            // goes through active children.
            List<LocationModel> childLocationList = new List<LocationModel>();
            List<LocationModel> tempChildLocations = new List<LocationModel>();

            IEnumerable<LocationModel> childLocations;
            childLocations = masterLocationList.Where(expression => expression.ParentLocationId == parentLocationId && expression.Status == 1);

            childLocationList.AddRange(childLocations.ToList());
            // Descendants collect in a separate list so childLocationList is not changed while it
            // is being enumerated. Recursion stops only at locations with no active children, so
            // parent links must not form a cycle.
            foreach (var childLocation in childLocationList)
            {
                tempChildLocations.AddRange(GetChildLocations(masterLocationList, childLocation.LocationId));
            }
            childLocationList.AddRange(tempChildLocations);
            return childLocationList;
        }
        #endregion

        #endregion
    }
}
