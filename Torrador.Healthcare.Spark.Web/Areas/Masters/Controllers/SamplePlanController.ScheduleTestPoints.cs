/*
 * Keeps two session lists of test points and moves items between them:
 * "SP_TestPointBeforeRandomization" holds the points still available, and
 * "SP_SelectedTestPointForSchedule" holds the points picked for the schedule. The two Update
 * actions move points by id, or move every point matching the current location and name filter,
 * and both return the new size of each list. The Populate actions return one filtered, paged view
 * of one list for a grid. The refresh actions load all locations from the location service and
 * build a location tree from one of the two lists. When a session key is absent, the action works
 * from an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Data;
using System.Net;
using System.Web;
using Microsoft.Reporting.WebForms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;
using ImageResizer;
using System.Web.UI;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        #region Update Tree data in Session

        /// <summary>
        /// Moves test points from the available list to the selected list and returns whether any
        /// selected point is Active, along with the new count of each list.
        /// </summary>
        public JsonResult UpdateSelectedTestpointSessionForSchedule(List<int> selectedIds, PageModel pageModel, bool moveAllTestPoint = false)
        {
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            // With no available list in session, nothing matches, so only points already selected
            // are carried forward.
            if (Session["SP_TestPointBeforeRandomization"] != null)
            {
                testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
            }
            List<TestPointTestPlanModel> selectedTestpointDetails = new List<TestPointTestPlanModel>();
            List<TestPointTestPlanModel> testpointDetailsForSearching = new List<TestPointTestPlanModel>();
            bool allTestPointSelected = false;

            if (moveAllTestPoint)
            {
                // This assigns the same list object, so the filters below rebind the variable to
                // new lists and never shrink the available list itself.
                testpointDetailsForSearching = testpointDetails;
                // The location filter applies only when at least one location id is given; a null
                // or empty LocationID leaves every location in.
                if (testpointDetailsForSearching.Count() > 0 && ((pageModel.LocationID != null) && (pageModel.LocationID.Count() > 0)))
                {
                    testpointDetailsForSearching = testpointDetailsForSearching.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                }

                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    // The name must match SearchText exactly, ignoring case; partial text matches
                    // nothing.
                    testpointDetailsForSearching = testpointDetailsForSearching.Where(r => (r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase))).ToList();
                }

                // Replaces the caller's ids with the ids of every filtered point, so the removal
                // from the available list below uses the same set.
                selectedIds = testpointDetailsForSearching.Select(tp => tp.TestPointId).ToList();

                selectedTestpointDetails = testpointDetailsForSearching.Where(x => selectedIds.Contains(x.TestPointId)).ToList();
            }
            else
            {
                // Outside move-all mode, selectedIds must not be null; ids with no matching
                // available point are ignored.
                selectedTestpointDetails = testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList();
            }

            if (Session["SP_SelectedTestPointForSchedule"] != null)
            {
                // Points already selected are appended after the newly moved ones, so new picks
                // come first in the selected list.
                selectedTestpointDetails.AddRange((List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"]);
            }

            int selectedSchedulesCount = selectedTestpointDetails.Count();
            Session["SP_SelectedTestPointForSchedule"] = selectedTestpointDetails;
            // The matches are copied with ToList before removal, because removing items while
            // enumerating the same list would throw.
            testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList().ForEach(x => testpointDetails.Remove(x));
            // This is the count left in the available list, which the response reports as
            // ScheduledtestPointCount.
            int scheduledCount = testpointDetails.Count();
            Session["SP_TestPointBeforeRandomization"] = testpointDetails;
            // True as soon as any selected point has Active status, not only when all of them do.
            allTestPointSelected =  (selectedTestpointDetails.Any(x => x.Status == (int)TestpointStatus.Active));
            return Json(new { AllTestPointSelected = allTestPointSelected, ScheduledtestPointCount = scheduledCount, SelectedTestPointCount= selectedSchedulesCount }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Reverse of the method above: moves test points from the selected list back to the
        /// available list and returns the same three values.
        /// </summary>
        public JsonResult UpdateOriginalTestpointSessionForSchedule(List<int> removeSelectedIds, PageModel pageModel, bool moveAllTestPoint = false)
        {
            bool allTestPointSelected = false;
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            List<TestPointTestPlanModel> selectedTestpointDetails = new List<TestPointTestPlanModel>();
            List<TestPointTestPlanModel> selectedTestpointDetailsForSearching = new List<TestPointTestPlanModel>();

            if (Session["SP_TestPointBeforeRandomization"] != null)
            {
                testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
            }

            if (Session["SP_SelectedTestPointForSchedule"] != null)
            {
                selectedTestpointDetails = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"];
            }

            if (moveAllTestPoint)
            {
                // As in the forward move, filtering rebinds this variable and leaves the selected
                // list itself untouched until the removal below.
                selectedTestpointDetailsForSearching = selectedTestpointDetails;
                if (selectedTestpointDetailsForSearching.Count() > 0 && ((pageModel.LocationID != null) && (pageModel.LocationID.Count() > 0)))
                {
                    selectedTestpointDetailsForSearching = selectedTestpointDetailsForSearching.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                }

                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    selectedTestpointDetailsForSearching = selectedTestpointDetailsForSearching.Where(r => (r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase))).ToList();
                }

                // In move-all mode every selected point that passes the filters is returned;
                // otherwise removeSelectedIds must not be null.
                removeSelectedIds = selectedTestpointDetailsForSearching.Select(tp => tp.TestPointId).ToList();
            }

            // Returned points are appended to the end of the available list; they are not put back
            // in their earlier position.
            testpointDetails.AddRange(selectedTestpointDetails.Where(x => removeSelectedIds.Contains(x.TestPointId)).ToList());
            // The matches are copied with ToList before removal so the list is not changed while
            // it is being enumerated.
            selectedTestpointDetails.Where(x => removeSelectedIds.Contains(x.TestPointId)).ToList().ForEach(x => selectedTestpointDetails.Remove(x));
            int selectedSchedulesCount = selectedTestpointDetails.Count();
            Session["SP_SelectedTestPointForSchedule"] = selectedTestpointDetails;
            int scheduledCount = testpointDetails.Count();
            Session["SP_TestPointBeforeRandomization"] = testpointDetails;
            allTestPointSelected = selectedTestpointDetails.Any(x => x.Status == (int)TestpointStatus.Active);
            return Json(new { AllTestPointSelected = allTestPointSelected, ScheduledtestPointCount = scheduledCount, SelectedTestPointCount = selectedSchedulesCount }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns one page of the selected list after the location and name filters are applied;
        /// any failure is logged and returned as an Error field.
        /// </summary>
        public JsonResult PopulateSelectedTestPointForSchedule(PageModel pageModel)
        {
            string errorMessage = string.Empty;
            List<TestPointTestPlanModel> selectTestPointData = new List<TestPointTestPlanModel>();

            try
            {
                if (Session["SP_SelectedTestPointForSchedule"] != null)
                {
                    selectTestPointData = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"];
                }

                // Taken before filtering, so SelectedCount is the size of the whole selected list
                // and TotalCount is the filtered size.
                int totalScheduledRecordsCount = selectTestPointData.Count();

                if (selectTestPointData.Count() > 0 && ((pageModel.LocationID != null) && (pageModel.LocationID.Count() > 0)))
                {
                    selectTestPointData = selectTestPointData.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                }

                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    selectTestPointData = selectTestPointData.Where(r => (r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase))).ToList();
                }

                int totalSelectedRecordsCount = selectTestPointData.Count();

                // A filtered result of more than 4000 rows switches to the large-data page size;
                // the choice is written back into pageModel.
                if (totalSelectedRecordsCount > 4000)
                {
                    pageModel.PageSize = Common.Constants.PageSizeForLargeData;
                }
                else
                {
                    pageModel.PageSize = Common.Constants.PageSize;
                }

                // A page size of 0 means one page holding every row, and page 0 is treated as page
                // 1.
                int pgSize = pageModel.PageSize == 0 ? selectTestPointData.Count() : pageModel.PageSize;
                int pgNum = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                // For example, 23 rows with a page size of 10 give Ceiling(2.3) = 3 pages.
                double totalPageCount = Math.Ceiling((double)selectTestPointData.Count() / (double)pgSize);

                // A request past the last page is clamped: page 5 of 3 becomes page 3, so that
                // call skips 20 rows and returns 3. With no rows the page count is 0, and the page
                // becomes 0 as well.
                if (totalPageCount < pgNum)
                {
                    pgNum = Convert.ToInt32(totalPageCount);
                }

                // When the page is 0, the skip count is negative; LINQ Skip treats that as zero,
                // and the empty list comes back as is.
                int skippedTestPoints = (pgNum - 1) * pgSize;
                selectTestPointData = selectTestPointData.Skip(skippedTestPoints).Take(pgSize).ToList();

                var jsonResult = Json(new { Data = selectTestPointData, TotalPages = totalPageCount, PageNumber = pgNum, SelectedCount = totalScheduledRecordsCount, TotalCount = totalSelectedRecordsCount, PageSize = pgSize }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit above its default so large pages of test
                // points can be serialized.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                // The logger's returned message is sent in the Error field, and the response is
                // built with the default JSON behaviour, unlike the success path.
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateSelectedTestPointForSchedule");
                return Json(new { Error = errorMessage });
            }
        }

        /// <summary>
        /// Returns one page of the available list using the same filtering and paging steps as the
        /// selected-list view, with the rows put into Order sequence first.
        /// </summary>
        public JsonResult PopulateTestPointBeforeRandomization(PageModel pageModel)
        {
            string errorMessage = string.Empty;
            List<TestPointTestPlanModel> testPointData = new List<TestPointTestPlanModel>();

            try
            {
                if (Session["SP_TestPointBeforeRandomization"] != null)
                {
                    testPointData = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
                }

                // Taken before any filtering, and returned as ScheduledCount; TotalCount is the
                // count after the location and name filters.
                int totalOriginalRecordsCount = testPointData.Count();

                if (testPointData.Count() > 0 && ((pageModel.LocationID != null) && (pageModel.LocationID.Count() > 0)))
                {
                    testPointData = testPointData.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                }

                // Sorting before paging keeps the same rows on each page across calls, whatever
                // order the list was left in by earlier moves.
                testPointData = testPointData.OrderBy(tp => tp.Order).ToList();

                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    testPointData = testPointData.Where(r => (r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase))).ToList();
                }

                int totalSearchedRecordsCount = testPointData.Count();

                if (totalSearchedRecordsCount > 4000)
                {
                    pageModel.PageSize = Common.Constants.PageSizeForLargeData;
                }
                else
                {
                    pageModel.PageSize = Common.Constants.PageSize;
                }

                pageModel.PageSize = Common.Constants.PageSize;
                // A page size of 0 would mean one page with every row; the clamp and skip steps
                // below then work as in the selected-list view.
                int pgSize = pageModel.PageSize == 0 ? testPointData.Count() : pageModel.PageSize;
                int pgNum = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                double totalPageCount = Math.Ceiling((double)testPointData.Count() / (double)pgSize);

                if (totalPageCount < pgNum)
                {
                    pgNum = Convert.ToInt32(totalPageCount);
                }

                int skippedTestPoints = (pgNum - 1) * pgSize;
                testPointData = testPointData.Skip(skippedTestPoints).Take(pgSize).ToList();

                // The response carries the requested page of rows, the total page count, the page
                // number actually used after clamping, both counts and the page size used.
                var jsonResult = Json(new { Data = testPointData, TotalPages = totalPageCount, PageNumber = pgNum, ScheduledCount = totalOriginalRecordsCount, TotalCount = totalSearchedRecordsCount, PageSize = pgSize }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateTestPointBeforeRandomization");
                return Json(new { Error = errorMessage });
            }
        }
        #endregion


        #region Refresh_TreeData

        /// <summary>
        /// Loads every location, picks the top-level ones and builds the tree from the available
        /// list; the result is stored in the combinedTreeDataSource field before it is serialized.
        /// </summary>
        [HttpPost]
        public JsonResult GetRefreshedCombinedTreeForSchedule()
        {
            List<LocationModel> locationMasterlist = new List<LocationModel>();
            List<LocationModel> allLocationMasterlist = new List<LocationModel>();
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            string errorMessage = string.Empty;
            try
            {
                ILocationService locationServiceInstance = ServiceHelper.GetServiceChannel<ILocationService>();
                // ServicePointManager is static, so this callback applies to every later HTTPS
                // call in the process; it accepts a server certificate only when there are no SSL
                // policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cul = CultureInfo.CurrentCulture;
                // The current culture name is passed to the service, so the location details come
                // back for the user's culture.
                allLocationMasterlist = locationServiceInstance.GetLocationDetail(messageDetail, cul.Name).ToList();

                if(Session["SP_TestPointBeforeRandomization"] != null)
                {
                    testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
                }

                // Locations whose ParentLocationId is 0 are the roots; the full list is passed too
                // so children can be resolved under them.
                locationMasterlist = allLocationMasterlist.FindAll(delegate (LocationModel current)
                {
                    return current.ParentLocationId == 0;
                });

                // The same combinedTreeDataSource field is also set by the scheduled-point
                // refresh, so it holds whichever tree was built last.
                combinedTreeDataSource = GetHasChildrenValueOfLocationModel(locationMasterlist, allLocationMasterlist, testpointDetails);
              
                var jsonResult = Json(combinedTreeDataSource, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetRefreshedCombinedTree");
                return Json(new { Error = errorMessage });
            }
        }

        /// <summary>
        /// Same as the refresh above, except that the tree is built from the selected list instead
        /// of the available one.
        /// </summary>
        [HttpPost]
        public JsonResult GetRefreshedCombinedTreeForScheduledTestPoint()
        {
            List<LocationModel> locationMasterlist = new List<LocationModel>();
            List<LocationModel> allLocationMasterlist = new List<LocationModel>();
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            string errorMessage = string.Empty;
            try
            {
                ILocationService locationServiceInstance = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cul = CultureInfo.CurrentCulture;
                allLocationMasterlist = locationServiceInstance.GetLocationDetail(messageDetail, cul.Name).ToList();

                // With no selected list in session the tree is built with an empty point list,
                // while the location roots are still loaded.
                if (Session["SP_SelectedTestPointForSchedule"] != null)
                {
                    testpointDetails = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"];
                }

                locationMasterlist = allLocationMasterlist.FindAll(delegate (LocationModel current)
                {
                    return current.ParentLocationId == 0;
                });

                combinedTreeDataSource = GetHasChildrenValueOfLocationModel(locationMasterlist, allLocationMasterlist, testpointDetails);

                var jsonResult = Json(combinedTreeDataSource, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetRefreshedCombinedTreeForScheduledTestPoint");
                return Json(new { Error = errorMessage });
            }
        }
        #endregion
    }
}
