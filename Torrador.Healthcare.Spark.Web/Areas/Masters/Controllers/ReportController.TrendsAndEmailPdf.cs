/*
 * Builds trend data for the dashboard results page and renders a landscape PDF report, working
 * from state kept in the ASP.NET session. Both trend actions read the result rows cached under
 * "ResultListData" and load each distinct sample plan's test points through the sample plan
 * service. They keep only points whose associated test type name contains ATP, then ask the
 * dashboard service for each point's results between the two dates. GetTrendsFullViewData caches
 * its list in session and returns one page of it; GetSearchTopResultForTrend rebuilds its list on
 * every call and returns up to five matching test point names. EmailPdf renders the report and
 * stores the PDF bytes in session, and all three actions read the user from "LoggedInUser".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Business.LanguageTransalation;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data.StringTranslation;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        
        #region Dashboard results page

        /// <summary>
        /// Gets the trends full view data.
        /// </summary>
        /// <param name="isFilterChanged">if set to <c>true</c> [is filter changed].</param>
        /// <param name="pageModel">The page model.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>
        /// trends full view data
        /// </returns>
        [HttpPost]
        public JsonResult GetTrendsFullViewData(bool isFilterChanged, PageModel pageModel, DateTime startDate, DateTime endDate)
        {
            string strExceptionInfo = string.Empty;
            try
            {
                List<TrendFullViewgraphData> objTrendFullViewListdata = new List<TrendFullViewgraphData>();
                // The list is rebuilt only when the filter changed or nothing is cached. Otherwise
                // the cached list is reused as it is, so the dates and search text passed on that
                // call have no effect on its contents.
                if (isFilterChanged || (Session["TrendsFullViewGridData"] == null))
                {
                    var messageList = CommonFunctions.GetMessageDetailInstance();
                    var culture = System.Globalization.CultureInfo.CurrentCulture;
                    var serviceInstance = ServiceHelper.GetServiceChannel<IDashboardService>();
                    var samplePlanTemplateInstance = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                    
                    var data = (UserModel)Session["LoggedInUser"];

                    // If no result list is in session, the loop is skipped and an empty list is
                    // cached and returned.
                    var resultData = (List<ResultDetailsGridModel>)Session["ResultListData"];
                    if (resultData != null)
                    {
                        // Distinct makes sure each sample plan's details are fetched once, even
                        // when many result rows share the same plan.
                        foreach (var samplePlanId in resultData.Select(x => x.TestPlanId).Distinct())
                        {
                            // A test point is kept when its type name contains either the
                            // localized ATP resource text or the literal "ATP".
                            List<SamplePlanTestPointModel> testPoints = samplePlanTemplateInstance.GetSamplePlanDetails(messageList, culture.Name, data.OrganizationConfiguration.TimezoneName, samplePlanId).TestPoints.Where(x => x.AssociatedTestTypeName.Contains(Resources.TestTypeATP) || x.AssociatedTestTypeName.Contains("ATP")).Select(y => y).ToList();

                            // Search text here is an exact, case-insensitive match on the whole
                            // test point name. An empty or missing search keeps every ATP point.
                            if (pageModel != null && !string.IsNullOrEmpty(pageModel.SearchText))
                            {
                                testPoints = testPoints.Where(exp => exp.TestPointName.ToLower().Equals(pageModel.SearchText.ToLower())).ToList();
                            }

                            foreach (var item in testPoints)
                            {
                                string associatedTestType = string.Empty;
                                // For a comma-separated list of types, only the pieces containing
                                // ATP are kept, trimmed and rejoined without spaces. For example,
                                // "ATP A, Swab, ATP B" becomes "ATP A,ATP B".
                                if (item.AssociatedTestTypeName.Contains(','))
                                {
                                    associatedTestType = string.Join(",", item.AssociatedTestTypeName.Split(',').Where(x => x.Contains(Resources.TestTypeATP) || x.Contains("ATP")).Select(y => y.Trim()));
                                }
                                else
                                {
                                    associatedTestType = item.AssociatedTestTypeName;
                                }

                                // The additional dashboard filter is read from session for each
                                // test point and passed to the service as it is, including when it
                                // is null.
                                var additionalFilter = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                                List<TestResultData> trendsResultData = serviceInstance.GetTestResultDataForTrends(startDate, endDate, item.TestPointId.ToString(), item.TestPointName, associatedTestType, data.OrganizationConfiguration.OrganizationId, data.UserId, data.OrganizationConfiguration.NumberFormat, item.TestPointLocationId, additionalFilter);
                                // Test points with no results in the date range are dropped, so
                                // they count toward neither the list nor totalItemCount.
                                if (trendsResultData.Count != 0)
                                {
                                    // The test point model is changed in place so the TestPoints
                                    // object stored below carries only the narrowed ATP type
                                    // names.
                                    item.AssociatedTestTypeName = associatedTestType;
                                    TrendFullViewgraphData trendGraphData = new TrendFullViewgraphData();
                                    // Because the rows are filtered on samplePlanId, testPlanId
                                    // always equals samplePlanId. The plan name comes from the
                                    // first result row for that plan.
                                    trendGraphData.testPlanId = resultData.Where(x => x.TestPlanId == samplePlanId).Select(t => t.TestPlanId).FirstOrDefault();
                                    trendGraphData.samplePlanName = resultData.Where(x => x.TestPlanId == samplePlanId).Select(t => t.SamplePlanName).FirstOrDefault();
                                    trendGraphData.resultData = trendsResultData;
                                    trendGraphData.TestPoints = item;
                                    trendGraphData.TestPointName = item.TestPointName;
                                    trendGraphData.TestTypeName = associatedTestType;
                                    objTrendFullViewListdata.Add(trendGraphData);
                                }
                            }
                        }
                    }

                    if (Session["TrendsFullViewGridData"] != null)
                    {
                        Session["TrendsFullViewGridData"] = null;
                    }

                    // The full, unpaged list is cached so that later calls with isFilterChanged
                    // false can page through it without calling the services again.
                    Session["TrendsFullViewGridData"] = objTrendFullViewListdata;
                }
                else
                {
                    objTrendFullViewListdata = (List<TrendFullViewgraphData>)Session["TrendsFullViewGridData"];
                }

                // The total is taken before paging and is returned as both totalItemCount and
                // filterCount.
                int totalItemCount = objTrendFullViewListdata.Count();
                // A page size of zero means a single page holding every item. For example, 23
                // items with PageSize 10 gives totalPages 3.
                var pageSize = pageModel.PageSize == 0 ? objTrendFullViewListdata.Count() : pageModel.PageSize;
                var pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                var totalPages = pageSize == 0 ? 0 : Math.Ceiling((double)objTrendFullViewListdata.Count() / (double)pageSize);

                // A page number beyond the last page is clamped to the last page, so asking for
                // page 5 of 3 returns page 3. With an empty list totalPages is 0 and pageNumber
                // becomes 0.
                if (totalPages < pageNumber)
                {
                    pageNumber = (int)totalPages;
                }

                // For page 3 with size 10, 20 items are skipped and the remaining 3 are taken.
                // When pageNumber is 0 the skip count is negative, and LINQ's Skip treats that as
                // skipping nothing.
                int toskip = (pageNumber - 1) * pageSize;
                objTrendFullViewListdata = objTrendFullViewListdata.Skip(toskip).Take(pageSize).ToList();
                // Sorting and SortingColumn are echoed back unchanged; this method does not
                // reorder the list.
                JsonResult jsonResult = Json(new { result = objTrendFullViewListdata, totalPages, pageNumber, totalItemCount, filterCount = totalItemCount, pageSize, pageModel.Sorting, pageModel.SortingColumn }, JsonRequestBehavior.AllowGet);
                // The JSON length limit is raised close to int.MaxValue so that large result sets
                // can be serialized past the default limit.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception exp)
            {
                // Failures are logged and reported as a JSON object with exceptionInfo instead of
                // an HTTP error, so the client has to check for that key.
                strExceptionInfo = CommonFunctions.LogException(exp, "TestPointController.ViewSelectedTestPointDetails");
                return Json(new { exceptionInfo = strExceptionInfo });
            }
        }

        /// <summary>
        /// Gets the search top result for trend.
        /// </summary>
        /// <param name="pageModel">The page model.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>
        /// search top result in trend
        /// </returns>
        [HttpPost]
        public JsonResult GetSearchTopResultForTrend(PageModel pageModel, DateTime startDate, DateTime endDate)
        {
            string strExceptionInfo = string.Empty;
            // Performance log entries are written before and after the work to record how long the
            // search takes.
            PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSearchResultForFailureData - Start");
            try
            {
                var data = (UserModel)Session["LoggedInUser"];
                var messageList = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                var serviceInstance = ServiceHelper.GetServiceChannel<IDashboardService>();

                var resultData = (List<ResultDetailsGridModel>)Session["ResultListData"];
                DashboardFilter dashBoardFilter = (DashboardFilter)Session["DashboardFilter"];
                var additionalFilter = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                var samplePlanTemplateInstance = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                List<TrendFullViewgraphData> trendGraphDataList = new List<TrendFullViewgraphData>();

                if (resultData != null)
                {
                    // The data is gathered the same way as in GetTrendsFullViewData, but only the
                    // localized ATP resource text is matched here, not the literal "ATP".
                    foreach (var samplePlanId in resultData.Select(x => x.TestPlanId).Distinct().ToList())
                    {
                        List<SamplePlanTestPointModel> testPoints = samplePlanTemplateInstance.GetSamplePlanDetails(messageList, culture.Name, data.OrganizationConfiguration.TimezoneName, samplePlanId).TestPoints.ToList().Where(x => x.AssociatedTestTypeName.Contains(Resources.TestTypeATP)).Select(y => y).ToList();
                        foreach (var item in testPoints.ToList())
                        {
                            string associatedTestType = string.Empty;
                            if (item.AssociatedTestTypeName.Contains(','))
                            {
                                associatedTestType = string.Join(",", item.AssociatedTestTypeName.Split(',').Where(x => x.Contains(Resources.TestTypeATP)).Select(y => y.Trim()).ToList());
                            }
                            else
                            {
                                associatedTestType = item.AssociatedTestTypeName;
                            }

                            // This service call takes no test point location and no additional
                            // filter, unlike the full-view trend query.
                            List<TestResultData> trendsResultData = serviceInstance.GetTestResultData(startDate, endDate, item.TestPointId.ToString(), item.TestPointName, associatedTestType, data.OrganizationConfiguration.OrganizationId, data.UserId, data.OrganizationConfiguration.NumberFormat);
                            if (trendsResultData.Count != 0)
                            {
                                TrendFullViewgraphData trendGraphData = new TrendFullViewgraphData();
                                trendGraphData.testPlanId = resultData.Where(x => x.TestPlanId == samplePlanId).Select(t => t.TestPlanId).FirstOrDefault();
                                trendGraphData.samplePlanName = resultData.Where(x => x.TestPlanId == samplePlanId).Select(t => t.SamplePlanName).FirstOrDefault();
                                trendGraphData.resultData = trendsResultData;
                                trendGraphData.TestPoints = item;
                                trendGraphData.TestPointName = item.TestPointName;
                                // TestTypeName keeps the point's full, unnarrowed type name, not
                                // the ATP-only joined value.
                                trendGraphData.TestTypeName = item.AssociatedTestTypeName;
                                trendGraphDataList.Add(trendGraphData);
                            }
                        }
                    }
                }

                // When no trend data is found, the response is data: [] and the search text is
                // never read.
                List<string> list = new List<string>();
                if (trendGraphDataList.Count > 0)
                {
                    // SearchText is lowercased here, so it must be non-null whenever trend data
                    // exists.
                    string searchkey = pageModel.SearchText.ToLower();
                    // This is a case-insensitive substring match. Names are not de-duplicated, so
                    // a point found in two plans is listed twice.
                    list = trendGraphDataList.Where(exp => exp.TestPointName.ToLower().Contains(searchkey)).Select(x => x.TestPointName).ToList();
                    // Sorting alphabetically first and then by match position gives names that
                    // start with the search text first. Names with the same position keep their
                    // alphabetical order.
                    list.Sort();
                    List<int> index = new List<int>();
                    foreach (var item in list)
                    {
                        // The position of the match in each name becomes its sort key, stored in
                        // the index list at the same position as the name.
                        int i = item.ToLower().IndexOf(searchkey.ToLower());
                        index.Add(i);
                    }

                    // This bubble sort moves names and their match positions together. It swaps
                    // only on a strict greater-than, so ties stay in alphabetical order. For
                    // example, searching "rim" over Brim, Rim seal and Trim gives positions 1, 0
                    // and 1, and the order becomes Rim seal, Brim, Trim.
                    for (int i = 0; i < list.Count - 1; i++)
                    {
                        for (int j = 0; j < list.Count - i - 1; j++)
                        {
                            if (index[j] > index[j + 1])
                            {
                                int tempInt = index[j];
                                string tempName = list[j];
                                index[j] = index[j + 1];
                                list[j] = list[j + 1];
                                index[j + 1] = tempInt;
                                list[j + 1] = tempName;
                            }
                        }
                    }

                    // At most five suggestions are returned.
                    list = list.Take(5).ToList();
                }

                JsonResult result = Json(new { data = list }, JsonRequestBehavior.AllowGet);
                result.MaxJsonLength = 2147483644;
                // This closing entry pairs with the start entry so the elapsed time can be
                // measured.
                PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSearchResultForTrend - Start");
                return result;
            }
            catch (Exception exp)
            {
                string errorMsg = CommonFunctions.LogException(exp, "DashboardController.GetSearchResultForTrend");
                // Errors return exceptionInfo together with an empty duplicateFail field.
                return Json(new { exceptionInfo = errorMsg, duplicateFail = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region PDF / Excel Report Creation

        /// <summary>
        /// Renders the report as PDF and keeps it in the session.
        /// </summary>
        /// <param name="reportId">The report unique identifier.</param>
        /// <returns>an empty result</returns>
        public JsonResult EmailPdf(int reportId)
        {
            // The viewer is created before the try block, so a failure while setting it up still
            // reaches the catch.
            ReportViewer viewer = new ReportViewer();
            try
            {
                // Report details are fetched only once per session. Later calls reuse the stored
                // details even when a different reportId is passed.
                if (Session["PDF_ReportDetails"] == null)
                {
                    var messageList = CommonFunctions.GetMessageDetailInstance();
                    var serviceInstance = ServiceHelper.GetServiceChannel<IDashboardService>();

                    ReportDetailsModel reportDetailsModel = serviceInstance.GetReportDetails(messageList, reportId);
                    Session["PDF_ReportDetails"] = reportDetailsModel;
                }

                // The current result list is also stored under the ResultDetailsData key before
                // rendering.
                Session["ResultDetailsData"] = Session["ResultListData"];
                var data = (UserModel)Session["LoggedInUser"];
                // Report strings are requested in the user's preferred locale, marked as coming
                // from PDF reports, before the report is rendered.
                var languageTranslator = new LanguageTranslationPdfReport();
                TranslateStringRequest translateStringRequest = new
                    TranslateStringRequest()
                {
                    UserId = Convert.ToString(data.UserId),
                    RequestedFrom = RequestedFrom.PdfReports,
                    Locale = data.Preferences.PreferredLocale
                };
                languageTranslator.GetTranslatedReportInLocale(translateStringRequest);
                // The report is processed locally from the RDLC file on the server, and it may
                // load external images.
                viewer.ProcessingMode = ProcessingMode.Local;
                viewer.LocalReport.ReportPath = Server.MapPath("~/ReportsViewer/RDLC/Landscape_MainReport.rdlc");
                viewer.LocalReport.EnableExternalImages = true;
                // No data sources are attached to the main report; subreports get their data
                // through the SubreportProcessing handler attached below.
                viewer.LocalReport.DataSources.Clear();
                // All four report sections are switched on, passed as the string "true" through
                // the report parameters.
                string isSummary = "true";
                string isResultList = "true";
                string isFailures = "true";
                string isTrend = "true";
                ReportParameter parameter1 = new ReportParameter("isSummary", isSummary);
                ReportParameter parameter2 = new ReportParameter("isResultList", isResultList);
                ReportParameter parameter3 = new ReportParameter("isFailures", isFailures);
                ReportParameter parameter4 = new ReportParameter("isTrend", isTrend);
                viewer.LocalReport.SetParameters(parameter1);
                viewer.LocalReport.SetParameters(parameter2);
                viewer.LocalReport.SetParameters(parameter3);
                viewer.LocalReport.SetParameters(parameter4);
                // A new viewer is built on each call, so this handler is attached to a fresh
                // report every time.
                viewer.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(SetSubDataSource);                
                var deviceInfo = "";
                // The page is 13.50in wide by 11.69in high, so it is landscape, with 0.25in
                // margins on every side.
                var strpaperheight = "11.69in";
                var strpaperwidth = "13.50in";
                var margin = "0.25in";
                deviceInfo = "<DeviceInfo>" + "<OutputFormat>PDF</OutputFormat>" + "<PageWidth>" + strpaperwidth + "</PageWidth>" + "<PageHeight>" + strpaperheight + "</PageHeight>" + "<MarginTop>" + margin + "</MarginTop>" + "<MarginLeft>" + margin + "</MarginLeft>" + "<MarginRight>" + margin + "</MarginRight>" + "<MarginBottom>" + margin + "</MarginBottom>" + "</DeviceInfo>";
                string mimeType;
                string encoding;
                string extension;
                string[] streams;
                Warning[] warnings;
                // Rendering to "pdf" returns the whole document as a byte array. The MIME type,
                // encoding, extension, streams and warnings returned with it are not used.
                var bytes = viewer.LocalReport.Render("pdf", deviceInfo, out mimeType, out encoding, out extension, out streams, out warnings);
                // The PDF bytes are kept in the session for later mailing. If any step above
                // throws, this key is cleared, so no earlier PDF is mailed.
                Session["Bytes_PDF_Report"] = bytes;
            }
            catch (Exception exp)
            {
                Session["Bytes_PDF_Report"] = null;
                string errorMsg = CommonFunctions.LogException(exp, "ReportController.EmailPdf");
                return Json(new { exceptionInfo = errorMsg }, JsonRequestBehavior.AllowGet);
            }

            // The caller gets an empty string when rendering succeeded; a failure returns
            // exceptionInfo instead.
            return Json(string.Empty, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
