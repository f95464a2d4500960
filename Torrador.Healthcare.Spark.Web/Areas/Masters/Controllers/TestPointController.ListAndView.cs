/*
 * Serves the test point list and detail screens as JSON and image endpoints, and each one reads
 * the logged-in user from Session["LoggedInUser"] before calling an ITestPointService channel.
 * PopulateTestPointDetails loads the full list once, caches it in Session["TestPointResult"], and
 * lets later grid requests page, sort and filter that cached copy. GetTestPointsDetailList instead
 * asks the service for one page at a time and keeps the sort direction in Session["SortingOrder"]
 * between calls. Most endpoints narrow results to a set of location ids taken from the request or
 * from the user's dashboard filter. Several of them also copy the organization's
 * ChangeTestPointThreshold into the StaticTestPointDetails session object, which UpdateCurrentStep
 * removes.
 */
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class TestPointController : BaseController
    {
        /// <summary>
        /// Feeds a Kendo grid. The Bind attribute limits model binding to the listed grid
        /// properties. When isFirstTime is true the list is fetched from the service and cached.
        /// Otherwise the list cached by an earlier call is reused, so paging and sorting need no
        /// new service call. Errors are logged and returned as an error field instead of grid data.
        /// </summary>
        public JsonResult PopulateTestPointDetails([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")] [DataSourceRequest] DataSourceRequest request, bool isFirstTime, bool onlyActive = false, bool viewInactiveFlag = false)
        {
            string responseString = string.Empty;
            List<TestPointModel> testPointsList = new List<TestPointModel>();
            int[] locationIds = null;

            try
            {
                // Only a first load clears the cached image and the cached list, so a first-time
                // call must come before any later grid request.
                if (isFirstTime)
                {
                    Session.Remove("TestPointImage");
                    ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                    // This sets a process-wide callback on ServicePointManager, not one for this
                    // request: a server certificate is accepted only when the SSL policy reports
                    // no errors.
                    ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                    MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                    CultureInfo culture = CultureInfo.CurrentCulture;
                    UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                    if (loggedInUser.DashboardFilter != null)
                    {
                        locationIds = loggedInUser.DashboardFilter.LocationPlantArray;
                    }

                    // locationIds stays null when the user has no dashboard filter, and the
                    // service then receives null for the location list.
                    testPointsList = serviceChannel.GetTestPointsList(messageDetail, culture.Name,locationIds).ToList();

                    // The two status filters run in sequence. If both flags are true, the result
                    // holds only Status 1 rows, because the second filter keeps a subset of those.
                    if (onlyActive)
                    {
                        testPointsList = testPointsList.Where(x => x.Status == 1).ToList();
                    }
                    // Keeps rows with Status 1 or 2 and orders them by Status, so Status 1 rows
                    // come first.
                    if (viewInactiveFlag)
                    {
                        testPointsList = testPointsList.Where(x => x.Status == 2 || x.Status == 1).ToList().OrderBy(x => x.Status).ToList();
                    }

                    // The list is cached after the status filters, so later non-first calls page
                    // over the filtered list and not the raw service result.
                    Session["TestPointResult"] = testPointsList;
                    // The StaticTestPointDetails session object is updated only when it exists.
                    // Its ChangeTestPointThreshold is refreshed from the logged-in user's
                    // organization configuration.
                    if ((StaticSessionDataDetails)Session["StaticTestPointDetails"] != null)
                    {
                        ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).ChangeTestPointThreshold = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.ChangeTestPointThreshold;
                    }
                }
                else
                {
                    // The cast returns null if nothing was cached under this key.
                    testPointsList = (List<TestPointModel>)Session["TestPointResult"];
                }
                // ToDataSourceResult applies the request's filters, sorts, groups and paging in
                // memory to the whole list.
                DataSourceResult result = testPointsList.ToDataSourceResult(request);
                JsonResult returndata = Json(result, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit far above its default, so large lists are
                // serialized instead of exceeding the limit.
                returndata.MaxJsonLength = 2147483644;
                return returndata;
            }
            catch (Exception e)
            {
                responseString = CommonFunctions.LogException(e, "TestPointController.PopulateTestPointDetails");
                return Json(new { error = responseString });
            }
        }
        /// <summary>
        /// Returns one page of test points along with paging metadata. Paging, sorting and
        /// searching are passed to the service through pageModel, testTypes and TpOrOp. The total
        /// row count and the inactive-available flag arrive inside the list itself, on a marker row
        /// whose TestPointId is -999.
        /// </summary>
        public JsonResult GetTestPointsDetailList(PageModel pageModel, int TpOrOp, List<int> testTypes, bool isPageLoadingFirstime = true)
        {
            string responseString = string.Empty;
            string details = string.Empty;
            List<TestPointModel> testPointsList = new List<TestPointModel>();
            int[] locationIds = null;
            try
            {
                Session.Remove("TestPointImage");
                details = Resources.TestPointUpdation_SuccessMessage;
                ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                //Change Location dropdown based on Plant and Location
                if (loggedInUser.DashboardFilter != null)
                {
                    //if pagemodel has location id then only that location is selected
                    //else display the selected location from Plant and Location 
                    if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0 && loggedInUser.DashboardFilter.isSelectedNone)
                    {
                        // This branch runs when the user selected no dashboard locations
                        // (isSelectedNone). The request's locations are then used unchanged.
                        locationIds = pageModel.LocationID.ToArray();
                    }
                    else if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0 && !loggedInUser.DashboardFilter.isSelectedNone && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        // The request's locations are limited to those the dashboard filter
                        // allows. For example, a request of {3,5} against a filter of {0,5,7}
                        // gives {5}.
                        var selectedLocation = pageModel.LocationID.ToArray().Intersect(loggedInUser.DashboardFilter.LocationPlantArray).ToArray();
                        if (selectedLocation.Length > 0)
                        {
                            locationIds = selectedLocation.ToArray();
                        }
                        else
                        {
                            // If nothing overlaps, for example a request of {3} against {0,5,7},
                            // the whole dashboard filter is used with zeros dropped, giving {5,7}.
                            locationIds = (from val in loggedInUser.DashboardFilter.LocationPlantArray where val != 0 select val).ToArray();
                        }
                    }
                    else if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        // With no request locations, the dashboard filter is used with zero
                        // entries removed.
                        locationIds = (from val in loggedInUser.DashboardFilter.LocationPlantArray where val != 0 select val).ToArray();
                    }
                }
                else if (pageModel.LocationID != null)
                {
                    // Without any dashboard filter, the request's locations are passed through,
                    // and locationIds stays null when the request has none.
                    locationIds = pageModel.LocationID.ToArray();
                }

                // Page number 0 is treated as page 1 and written back to pageModel, so the service
                // receives page 1.
                int pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                pageModel.PageNumber = pageNumber;

                // A first load stores the client's sort direction. Later calls either flip it on a
                // header click or reuse the stored value, and ignore what the client sent.
                if (isPageLoadingFirstime)
                {
                    Session["SortingOrder"] = pageModel.Sorting;
                }
                else if (pageModel.IsHeaderClick)
                {
                    // The flip is based on the incoming Sorting value. "Asc" becomes "Desc", and
                    // any other value, including null, becomes "Asc".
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

                // The returned list holds the requested page plus the -999 marker row.
                testPointsList = serviceChannel.GetTestPointsDetailList(messageDetail, culture.Name, locationIds, pageModel, testTypes,TpOrOp).ToList();
                if ((StaticSessionDataDetails)Session["StaticTestPointDetails"] != null)
                {
                    ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).ChangeTestPointThreshold = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.ChangeTestPointThreshold;
                }

                int total = 0;
                bool isInactiveTestPointAvailable = false;
                if (testPointsList != null && testPointsList.Count() > 0)
                {
                    // Both values are read from the -999 marker row. With an empty or null list,
                    // total stays 0 and the flag stays false.
                    total = testPointsList.FirstOrDefault(tp => tp.TestPointId == -999).TestPointCount;
                    isInactiveTestPointAvailable = testPointsList.FirstOrDefault(ex => ex.TestPointId == -999).isInactiveTestPointAvailable;
                }

                // Page size 0 means one page holding everything. For example, total 45 with size
                // 20 gives ceil(2.25) = 3 pages, and total 45 with size 0 gives size 45 and 1
                // page.
                int pageSize = pageModel.PageSize == 0 ? total : pageModel.PageSize;
                double pageCount = pageSize == 0 ? 0 : Math.Ceiling((double)total / pageSize);
                // A requested page beyond the last page is reported as page 1. With 3 pages, a
                // request for page 5 returns pageNumber 1. With total 0 the count is 0, so page 1
                // is also reset to 1.
                if (pageNumber > pageCount)
                    pageNumber = 1;

                // Removes the marker row so only real test points reach the client.
                testPointsList.Remove(testPointsList.FirstOrDefault(ex => ex.TestPointId == -999));

                // When TpOrOp is 1, rows are kept only where the name equals the search text
                // exactly. This runs after total and pageCount were computed, so those still
                // describe the unfiltered result.
                if (pageModel.SearchText != null && pageModel.SearchText != "" && TpOrOp == 1)
                {
                    testPointsList = testPointsList.Where(x => x.TestPointName == pageModel.SearchText).ToList();
                }

                // passedPageSize echoes the client's original value, which may be 0, while
                // pageSize is the size actually used.
                JsonResult returndata = Json(new { data = testPointsList, pageCount = pageCount, pageNumber = pageNumber, totalRecords = total, pageSize = pageSize, isInactiveTestPointAvailable = isInactiveTestPointAvailable, passedPageSize = pageModel.PageSize, detailMessage = details, sortingOrder = pageModel.Sorting, sortingColumn = pageModel.SortingColumn }, JsonRequestBehavior.AllowGet);
                returndata.MaxJsonLength = 2147483644;
                return returndata;
            }
            catch (Exception e)
            {
                responseString = CommonFunctions.LogException(e, "TestPointController.GetTestPointDetails");
                return Json(new { error = responseString });
            }
        }
        /// <summary>
        /// Returns only the matching test point ids for the same filters, with no paging metadata
        /// or session sort state.
        /// </summary>
        public JsonResult GetFilteredTestPointIds(PageModel pageModel, int TpOrSp, List<int> testTypes, bool isPageLoadingFirstime = true)
        {
            string details = string.Empty;
            string responseString = string.Empty;
            List<int> filteredTestPointIds = new List<int>();
            int[] locationIds = null;
            try
            {
                details = Resources.TestPointUpdation_SuccessMessage;
                ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                // Location selection here is simpler than in GetTestPointsDetailList. Request
                // locations win outright, and otherwise the dashboard filter is used with zeros
                // removed. When neither applies, null is sent.
                if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                {
                    locationIds = pageModel.LocationID.ToArray();
                }
                else if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationIds = (from val in loggedInUser.DashboardFilter.LocationPlantArray where val != 0 select val).ToArray();
                }

                // The same threshold refresh as in the other endpoints follows the service call.
                filteredTestPointIds = serviceChannel.GetFilteredTestPointIds(messageDetail, culture.Name, locationIds, pageModel, testTypes,TpOrSp).ToList();
                if ((StaticSessionDataDetails)Session["StaticTestPointDetails"] != null)
                {
                    ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).ChangeTestPointThreshold = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.ChangeTestPointThreshold;
                }
                JsonResult returndata = Json(new { data = filteredTestPointIds, detailMessage = details }, JsonRequestBehavior.AllowGet);
                returndata.MaxJsonLength = 2147483644;
                return returndata;
            }
            catch (Exception e)
            {
                responseString = CommonFunctions.LogException(e, "TestPointController.GetFilteredTestPointIds");
                return Json(new { error = responseString });
            }
        }

        /// <summary>
        /// Returns name suggestions for a search box. Its location rules match
        /// GetFilteredTestPointIds: request locations first, otherwise the nonzero dashboard
        /// locations.
        /// </summary>
        public JsonResult GetTestPointSearchSuggestion(PageModel pageModel, List<int> testTypes, int TpOrSp)
        {
            string details = string.Empty;
            string responseString = string.Empty;
            List<string> gettestPointSuggestion = new List<string>();
            int[] locationIds = null;
            try
            {
                details = Resources.TestPointUpdation_SuccessMessage;
                ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                // Request locations are used as given, without intersecting them with the
                // dashboard filter.
                if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                {
                    locationIds = pageModel.LocationID.ToArray();
                }
                else if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationIds = (from val in loggedInUser.DashboardFilter.LocationPlantArray where val != 0 select val).ToArray();
                }

                // The suggestion list is passed back to the client unchanged.
                gettestPointSuggestion = serviceChannel.GetTestPointSearchSuggestion(messageDetail, culture.Name, locationIds, pageModel, testTypes,TpOrSp).ToList();
                if ((StaticSessionDataDetails)Session["StaticTestPointDetails"] != null)
                {
                    ((StaticSessionDataDetails)Session["StaticTestPointDetails"]).ChangeTestPointThreshold = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.ChangeTestPointThreshold;
                }
                JsonResult returndata = Json(new { data = gettestPointSuggestion, detailMessage = details }, JsonRequestBehavior.AllowGet);
                returndata.MaxJsonLength = 2147483644;
                return returndata;
            }
            catch (Exception e)
            {
                responseString = CommonFunctions.LogException(e, "TestPointController.GetFilteredTestPointIds");
                return Json(new { error = responseString });
            }
        }

        /// <summary>
        /// Combines two service flags. Both service calls sit outside any try block, so their
        /// exceptions are not logged or turned into an error response here.
        /// </summary>
        public JsonResult GetTestPointInactiveStatus()
        {
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
            string culture = CommonFunctions.GetLanguageInformation((UserModel)Session["LoggedInUser"]);
            bool viewTestPointStatus = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>().GetOrganizationConfigurationDeleteObjectValue(messageDetail, culture);
            bool tpStatus = ServiceHelper.GetServiceChannel<ITestPointService>().GetTestPointInactiveStatus(messageDetail, culture);
            bool statusTp = false;
            // statusTp is true only when both the organization setting and the test point flag are
            // true. For example, true and false give false.
            if (viewTestPointStatus == false)
            {
                statusTp = false;
            }
            else if (tpStatus == false)
            {
                statusTp = false;
            }
            else
            {
                statusTp = true;
            }
            // status carries the raw test point flag alone, while statusTp carries the combined
            // result.
            JsonResult returndata = Json(new { status = tpStatus, statusTp = statusTp }, JsonRequestBehavior.AllowGet);
            returndata.MaxJsonLength = 2147483644;
            return returndata;
        }
        /// <summary>
        /// Fetches one version of a test point for the user's default organization, using locale
        /// settings derived from the user.
        /// </summary>
        [HttpPost]
        public JsonResult ViewSelectedTestPointDetails(int testPointId, short testPointVersion, List<int> locationId)
        {
            string responseString = string.Empty;
            TestPointModel testPoint = new TestPointModel();
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                Dictionary<string, string> locale = CommonFunctions.GetLocaleInformation(loggedInUser);
                ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                // locationId is forwarded unchanged, and a null list is not replaced.
                testPoint = serviceChannel.GetSelectedTestPointDetails(loggedInUser.DefaultOrganization, testPointId, testPointVersion, locale,locationId);
                ViewBag.LastEditDateTP = testPoint.LastEditDate.ToString();
                return Json(testPoint, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                responseString = CommonFunctions.LogException(e, "TestPointController.ViewSelectedTestPointDetails");
                return Json(new { error = responseString });
            }
        }

        /// <summary>
        /// Streams a test point image. If the service has no image, it falls back to a placeholder
        /// file from the site's Images folder.
        /// </summary>
        public FileContentResult ViewSelectedTestPointImage(int testPointId, short testPointVersion)
        {
            byte[] testPointImageByteArray = null;
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                Dictionary<string, string> locale = CommonFunctions.GetLocaleInformation(loggedInUser);
                ITestPointService serviceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                testPointImageByteArray = serviceChannel.GetSelectedTestPointImage(loggedInUser.DefaultOrganization, testPointId, testPointVersion, locale);
                // A null result from the service selects the placeholder.
                if (testPointImageByteArray == null)
                {
                    testPointImageByteArray = System.IO.File.ReadAllBytes(Server.MapPath("~/Images/no_image.png"));
                }
                else
                {
                    // Only real images are cached in Session["TestPointImage"]. The list endpoints
                    // remove this entry when they load.
                    Session["TestPointImage"] = testPointImageByteArray;
                }
                // The response is always labelled image/jpeg, whatever format the bytes actually
                // have, including the PNG placeholder.
                return new FileContentResult(testPointImageByteArray, "image/jpeg");
            }
            catch (Exception e)
            {
                CommonFunctions.LogException(e, "TestPointController.ViewSelectedTestPointImage");
                // On failure the exception is logged and null is returned instead of file content.
                return null;
            }
        }
        
        /// <summary>
        /// Moves the user to another step, then points the client back to the test point index.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep, bool forceUpdateStep = false)
        {
            try
            {
                // Removes the cached StaticTestPointDetails before the step changes, so later
                // threshold refreshes skip it until it is set again.
                Session.Remove("StaticTestPointDetails");
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                CommonFunctions.UpdateCurrentStep(currentStep, loggedInUser, forceUpdateStep);
                // The relative nextUrl is resolved by the client against its current address.
                return Json(new { nextUrl = "./TestPoint/Index", status = "Success" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                string responseString = CommonFunctions.LogException(e, "UserPreferences.UpdateCurrentStep");
                return Json(new { error = responseString }, JsonRequestBehavior.AllowGet);
            }
        }

    }
}
