/*
 * Serves the sample plan grid and plan deletion as JSON actions. The list action asks the sample
 * plan service for plans in a resolved set of locations and stores that raw list in session. It
 * then sorts and filters the list, keeps the filtered list through SetAllSamplePlansInSession,
 * cuts out one page and returns it with paging totals. Sort direction is kept in session between
 * calls, so plain paging requests reuse it and header clicks flip it. The confirmation and delete
 * actions each open a service channel, pass message details and the current culture name, and
 * report a logged error under Status when the call throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Globalization;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        #region Public Methods
        /// <summary>
        /// Builds one grid page: resolves sort direction and locations, fetches and stores the full
        /// list, sorts and filters it, clamps the page number, then slices and re-sorts the page.
        /// </summary>
        public JsonResult PopulateSamplePlanList(PageModel pageModel, bool isPageLoadingFirstime, List<string> SamplePlanFilterArray)
        {
            string errorMessage = string.Empty;
            int[] locationIds = null;
            var user = (UserModel)Session["LoggedInUser"];
            try
            {
                // Page 0 is treated as page 1 and written back so later steps see the corrected
                // value.
                int pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

                pageModel.PageNumber = pageNumber;
                // On first load the client's direction is stored as is. A header click stores the
                // opposite of what the client sent, so "Asc" becomes "Desc". Any other call, such
                // as a page change, takes the direction from session and ignores the client's
                // value.
                if (isPageLoadingFirstime)
                {
                    Session["SortingOrder"] = pageModel.Sorting;
                }
                else if (pageModel.IsHeaderClick)
                {
                    if (pageModel.Sorting == "Asc")
                    {
                        Session["SortingOrder"] = "Desc";
                    }
                    else
                    {
                        Session["SortingOrder"] = "Asc";
                    }
                    pageModel.Sorting = (string)Session["SortingOrder"];
                }
                else
                {
                    pageModel.Sorting = (string)Session["SortingOrder"];
                }

                var samplePlanServiceClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var cultureName = CultureInfo.CurrentCulture;

                // Location resolution: requested IDs are narrowed to those also in the dashboard
                // filter. For example, requested {3,5} and dashboard {0,5,7} give {5}. If nothing
                // overlaps, such as requested {3}, the dashboard IDs other than 0 are used, giving
                // {5,7}.
                if (user.DashboardFilter != null)
                {
                    if (pageModel.LocationID != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length != 0)
                    {
                        var commonLocationArray = pageModel.LocationID.ToArray().Intersect(user.DashboardFilter.LocationPlantArray).ToArray();
                        if (commonLocationArray.Length != 0)
                        {
                            locationIds = commonLocationArray.ToArray();
                        }
                        else
                        {
                            locationIds = user.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                        }

                    }
                    else if (pageModel.LocationID == null && user.DashboardFilter.LocationPlantArray != null)
                    {
                        locationIds = user.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                    }
                }
                else if (pageModel.LocationID != null)

                {
                    // without dashboard Filter
                    locationIds = pageModel.LocationID.ToArray();
                }

                ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
                ViewBag.FilterStatus = CommonFunctions.GetEnumFilterStatus();
                // The last three arguments are passed as null, so only culture, time zone and
                // locations narrow the service query here.
                samplePlans = samplePlanServiceClient.GetSamplePlansListForOrganization(messageDetail, cultureName.Name,user.OrganizationConfiguration.TimezoneName, locationIds, null, null,null);

                // Stored before any sorting or filtering, so this session entry holds every plan
                // fetched for the resolved locations.
                Session["AllSamplePlansForBatchEdit"] = samplePlans;

                // The whole list is sorted before paging, so each page is a slice of the globally
                // ordered list. A column name outside the four known ones sorts by status then
                // name ascending. No column at all sorts by status descending, then name.
                if (!string.IsNullOrEmpty(pageModel.SortingColumn))
                {
                    switch (pageModel.SortingColumn)
                    {
                        case "TestPlan":
                            {
                                if (pageModel.Sorting == "Asc")
                                {
                                    samplePlans = samplePlans.OrderBy(x => x.TestPlanName).ToList();
                                }
                                else
                                {
                                    samplePlans = samplePlans.OrderByDescending(x => x.TestPlanName).ToList();
                                }
                                break;
                            }
                        case "PlanSize":
                            {
                                if (pageModel.Sorting == "Asc")
                                {
                                    samplePlans = samplePlans.OrderBy(x => x.PlanSize).ToList();
                                }
                                else
                                {
                                    samplePlans = samplePlans.OrderByDescending(x => x.PlanSize).ToList();
                                }
                                break;
                            }
                        case "Status":
                            {
                                if (pageModel.Sorting == "Asc")
                                {
                                    samplePlans = samplePlans.OrderBy(x => x.TestPlanStatus).ToList();
                                }
                                else
                                {
                                    samplePlans = samplePlans.OrderByDescending(x => x.TestPlanStatus).ToList();
                                }
                                break;
                            }
                        case "Location":
                            {
                                if (pageModel.Sorting == "Asc")
                                {
                                    // Sorts by the first value the plan's LevelOneLocations
                                    // dictionary yields. A plan with no entries gets the default
                                    // value.
                                    samplePlans = samplePlans.OrderBy(x => x.LevelOneLocations.Values.FirstOrDefault()).ToList();
                                }
                                else
                                {
                                    samplePlans = samplePlans.OrderByDescending(x => x.LevelOneLocations.Values.FirstOrDefault()).ToList();
                                }
                                break;
                            }
                        default:
                            {
                                samplePlans = samplePlans.OrderBy(y => y.TestPlanStatus).ThenBy(x => x.TestPlanName).ToList();
                                break;
                            }
                    }
                }
                else
                {
                    samplePlans = samplePlans.OrderByDescending(y => y.TestPlanStatus).ThenBy(x => x.TestPlanName).ToList();
                }
                // Each entry "1" maps to true and any other string maps to false. Plans are kept
                // when their IsRandomizationApplicable value is in that set. ["1","0"] keeps both
                // kinds, and an empty array keeps none.
                if (SamplePlanFilterArray != null)
                {
                    List<bool> Filter = new List<bool>();
                    foreach (var trigger in SamplePlanFilterArray)
                    {
                        bool random;
                        if (trigger.Equals("1"))
                        {
                            random = true;
                        }
                        else
                        {
                            random = false;
                        }
                        Filter.Add(random);
                    }
                    samplePlans = samplePlans.Where(x => Filter.Contains(x.IsRandomizationApplicable)).ToList();
                }

                if (pageModel.Status != null)
                {
                    // Compares the integer value of each plan's status against the requested
                    // status codes.
                    samplePlans = samplePlans.Where(x => pageModel.Status.Contains((int)x.TestPlanStatus)).ToList();
                }
                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    // Uses exact, case-sensitive string equality on the plan name, not a substring
                    // match.
                    samplePlans = samplePlans.Where(x => x.TestPlanName.Equals(pageModel.SearchText)).ToList();
                }
                // Receives the sorted and filtered list before it is cut down to one page.
                SetAllSamplePlansInSession(samplePlans);
                var totalRecords = samplePlans.Count();
                // A page size of 0 puts every record on one page. For example, 45 records with
                // size 20 give 3 pages. A requested page 5 is clamped to 3, and 40 rows are
                // skipped.
                var pageSize = pageModel.PageSize == 0 ? totalRecords : pageModel.PageSize;
                var totalPageCount = pageSize == 0 ? 0 : Math.Ceiling((double)totalRecords / pageSize);
                if (totalPageCount < pageNumber)
                {
                    pageNumber = (int)totalPageCount;
                }
                // With no records, the page is clamped to 0 and skipRows goes negative. LINQ's
                // Skip treats a negative count as zero, so the result is simply empty.
                var skipRows = (pageNumber - 1) * pageSize;

                var sortColumns = new[] { "TestPlan", "PlanSize", "Status", "Location" };
                // The slice is sorted again by the same key as the whole list. OrderBy is stable,
                // so the page keeps the order it already had within the full list.
                if (pageModel.Sorting == "Asc" && sortColumns.Contains(pageModel.SortingColumn))
                {
                    if (pageModel.SortingColumn == "TestPlan")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderBy(y => y.TestPlanName).ToList();
                    }
                    if (pageModel.SortingColumn == "PlanSize")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderBy(y => y.PlanSize).ToList();
                    }
                    if (pageModel.SortingColumn == "Status")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderBy(y => y.TestPlanStatus).ToList();
                    }
                    if (pageModel.SortingColumn == "Location")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderBy(x => x.LevelOneLocations.Values.FirstOrDefault()).ToList();
                    }
                }
                else if (pageModel.Sorting == "Desc" && sortColumns.Contains(pageModel.SortingColumn))
                {
                    if (pageModel.SortingColumn == "TestPlan")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderByDescending(y => y.TestPlanName).ToList();
                    }
                    if (pageModel.SortingColumn == "PlanSize")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderByDescending(y => y.PlanSize).ToList();
                    }
                    if (pageModel.SortingColumn == "Status")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderByDescending(y => y.TestPlanStatus).ToList();
                    }
                    if (pageModel.SortingColumn == "Location")
                    {
                        samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderByDescending(x => x.LevelOneLocations.Values.FirstOrDefault()).ToList();
                    }
                }
                else if (pageModel.Sorting == "Asc" || pageModel.Sorting == "Desc")
                {
                    samplePlans = samplePlans.Skip(skipRows).Take(pageSize).ToList();
                }
                else
                {
                    // Any direction other than "Asc" or "Desc" re-sorts the slice by status
                    // descending, then name.
                    samplePlans = samplePlans.Skip(skipRows).Take(pageSize).OrderByDescending(y => y.TestPlanStatus).ThenBy(x => x.TestPlanName).ToList();
                }

                // Total and TotalRecords carry the same count. Page holds the clamped page number,
                // not necessarily the one requested.
                var jsonResult = Json(new { Data = samplePlans, TotalPageCount = totalPageCount, Page = pageNumber, Total = totalRecords, TotalRecords = totalRecords, PageSize = pageSize, Sorting = pageModel.Sorting, SortingColumn = pageModel.SortingColumn }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit to near the maximum int so a large plan
                // list is not rejected when serialized.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;

            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateSamplePlanList");
                
            }
            // Reached only after an exception. The response has Status set to the logged message
            // and no Data or paging fields, which clients can use to tell failure apart from an
            // empty page.
            return Json(new { Status = errorMessage, isSampleMissing = string.Empty },  JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the service's confirmation text for the selected plan IDs. Status is empty on
        /// success, and on failure it holds the logged error with Message empty.
        /// </summary>
        [HttpPost]
        public ActionResult GetSamplePlanDeletionConfirmationMessage(int[] testPlanId)
        {
            string messageString = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                var samplePlanServiceClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureName = CultureInfo.CurrentCulture;

                messageString = samplePlanServiceClient.GetSamplePlanDetionMessage(messageDetail, cultureName.Name, testPlanId);
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "VariableController.GetSamplePlanDeletionConfirmationMessage");
            }
            return Json(new { Status = errorMessage, Message = messageString }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletes the selected plans through the service and returns the localized success text.
        /// The text is assigned only after the service call returns, so on an exception Message
        /// stays empty and Status holds the logged error.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteSamplePlans(int[] testPlanId)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                var samplePlanServiceClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureName = CultureInfo.CurrentCulture;
                samplePlanServiceClient.DeleteSamplePlans(messageDetail, cultureName.Name, testPlanId);
                successMessage = Resources.SamplePlanDeleted_Text;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "VariableController.DeleteCustomTestTypes");
            }
            return Json(new { Status = errorMessage, Message = successMessage }, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
