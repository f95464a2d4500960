/*
 * Controller actions for the report pages. They build report PDFs and CSV exports through
 * WCF-style service channels from ServiceHelper, check report names for duplicates, and load the
 * option lists for the additional-filter panel. Most actions read the logged-in UserModel from
 * Session and keep their working state in other Session keys. GenerateSSRSReport and
 * CreatePDFSession share GetReportPDF, which fills in the filter from the session user before
 * calling the dashboard service. Some actions must run in order: GenerateSSRSReport before
 * Download for the returned name, CreatePDFSession before SendPDF, and the CSV session keys must
 * be filled before GetCSVFile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Mvc;
using System.Web.UI;
using Torrador.Healthcare.Spark.Web.Log;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// This action is used to cancel the report
        /// </summary>
        /// <returns>Action Result</returns>
        public JsonResult CancelReportData()
        {
            string success = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                // Removing the stored report definition is the whole cancel operation; nothing is
                // sent to a service.
                Session["ReportDefinitionDetails"] = null;
                success = Messages.Report_CancelSuccess;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "ReportController.CancelReportData");
            }

            // The client always gets both fields, and exactly one of them is non-empty: success on
            // the normal path, error when the session write threw.
            return Json(new { error = errorMessage, success }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This action is used to download rdlc Report
        /// </summary>
        /// <param name="file">File Name</param>
        /// <returns>File</returns>
        [HttpGet]
        public virtual ActionResult Download(string file)
        {
            // GetFullPath normalises the folder so the prefix test below compares two canonical
            // absolute paths.
            var basePath = Path.GetFullPath(Server.MapPath("~/ReportsViewer/RDLC/"));
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                // The trailing separator keeps a sibling folder from passing the prefix test;
                // without it, a path under "...\RDLC2\" would still start with "...\RDLC".
                basePath += Path.DirectorySeparatorChar;
            }

            // A name containing ".." can resolve outside the folder; in that case the prefix check
            // fails and the request gets a 404 rather than a file.
            var path = Path.GetFullPath(Path.Combine(basePath, file));
            if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return HttpNotFound();
            }

            string url = string.Empty;
            // Copies the validated full path character by character; url ends up equal to path.
            foreach (char n in path)
            {
                url += n;
            }
            // The file is always served as application/pdf under the requested name, which matches
            // the ".pdf" names produced by GenerateSSRSReport.
            return File(url, "application/pdf", file);
        }

        /// <summary>
        /// This action is used to view all data according to parameter reportType
        /// </summary>
        /// <param name="reportType">Report Type</param>
        /// <param name="chartType">Chart Type</param>
        /// <returns>Action Result</returns>
        public ActionResult DownloadData(int reportType, string chartType)
        {
            // Sets flags for the shared ViewReport view so it renders in download mode for a
            // dashboard report.
            ViewBag.IsDownloadData = true;
            ViewBag.ReportType = reportType;
            ViewBag.IsDashboardReport = true;
            if (!string.IsNullOrEmpty(chartType))
            {
                ViewBag.ChartTypeForSummaryRpt = chartType;
            }
            // The print, name and mail-attachment flags are copied only when the session user has
            // a saved ReportFilter; otherwise those ViewBag entries stay unset.
            if (((UserModel)Session["LoggedInUser"]).ReportFilter != null)
            {
                ViewBag.IsReportToPrint = ((UserModel)Session["LoggedInUser"]).ReportFilter.IsReportToPrint;
                ViewBag.ReportName = ((UserModel)Session["LoggedInUser"]).ReportFilter.ReportName;
                ViewBag.IsToAttachWithMail = ((UserModel)Session["LoggedInUser"]).ReportFilter.IsToAttachWithMail;
            }

            return View("ViewReport");
        }

        /// <summary>
        /// View method to check duplicate name on create/Edit
        /// </summary>
        /// <param name="reportName">reportName</param>
        /// <param name="reportFilterId">reportFilterId</param>
        /// <param name="isUpdate">isUpdate</param>
        /// <returns>bool value</returns>
        public JsonResult DuplicateNameExists(string reportName, int reportFilterId, bool isUpdate)
        {
            try
            {
                var duplicateNameExists = false;
                var user = (UserModel)Session["LoggedInUser"];
                var dashboardService = ServiceHelper.GetServiceChannel<IReportService>();
                // Sets the process-wide ServicePointManager callback, so it affects every outgoing
                // TLS call in the AppDomain and not just this one. It accepts a server certificate
                // only when there are no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    (sender, cert, chain, error) =>
                    {
                        return error == SslPolicyErrors.None;
                    });
                var msg = CommonFunctions.GetMessageDetailInstance();
                var objCulture = CultureInfo.CurrentCulture;
                // The service is queried only for a new report, with the id forced to 0. When
                // isUpdate is true the action returns false without calling the service.
                if (!isUpdate)
                {
                    if (!isUpdate)
                    {
                        reportFilterId = 0;
                    }

                    // The name is trimmed first, so "Weekly " and "Weekly" are checked as the same
                    // name within the user's default organization.
                    duplicateNameExists = dashboardService.DuplicateNameExists(
                       msg,
                       objCulture.Name,
                       user.DefaultOrganization,
                       reportName.Trim(),
                       reportFilterId);
                }
                return Json(duplicateNameExists, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string errorMessage = CommonFunctions.LogException(ex, "DashboardController.DuplicateNameExists");
                // Errors come back as a JSON object with an Error property instead of a bool, so
                // callers must check for that shape.
                return Json(new { Error = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ExportReport()
        {
            // Renders the view matching this action's name, with no model.
            return View();
        }

        /// <summary>
        /// This action is used to GenerateSSRSReport
        /// </summary>
        /// /// <param name="dashboardFilter">DashboardFilter</param>
        /// <param name="requestedData">RequestedData</param>
        /// <param name="reportOperation">ReportOperation</param>
        /// <returns>JsonResult</returns>
        [HttpPost]
        public ActionResult GenerateSSRSReport([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected")]DashboardFilter dashboardFilter,
            [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax")]AdditionalDashboardFilter additionalFilter, short requestedData, short reportOperation, bool preferSessionData = false)
        {
            try
            {
                // GetReportPDF may change dashboardFilter in place. Unless session data was
                // preferred, UserId on this same object is already the logged-in user's id by the
                // next lines.
                byte[] reportPdF = this.GetReportPDF(dashboardFilter, additionalFilter, requestedData, preferSessionData);

                string physicalPath = "/ReportsViewer/RDLC/{0}.rdlc";
                // Builds a unique file name, for example "Report42" + "638..." + ".pdf" for user
                // 42; the clock ticks keep repeated requests from the same user apart.
                string reportName = "Report" + dashboardFilter.UserId.ToString() + DateTime.Now.Ticks.ToString() + ".pdf";
                // Dropping everything after the last "/" turns the template into
                // "/ReportsViewer/RDLC/", so the PDF lands in the folder that Download serves
                // from.
                string path = this.Server.MapPath(Path.Combine(physicalPath.Remove(physicalPath.LastIndexOf("/") + 1), reportName));
                 this.SetPDF(reportPdF, path, reportOperation);
                // The client receives only the generated name and passes it back to Download as
                // the file argument.
                return this.Json(new { success = true, reportName = reportName }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string errormessage = CommonFunctions.LogException(ex, "DashboardController.GenerateSSRSReport");
                return Json(new { Error = errormessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This action is used to generate the report PDF and keep it in session
        /// </summary>
        /// /// <param name="dashboardFilter">DashboardFilter</param>
        /// <param name="requestedData">RequestedData</param>
        /// <param name="reportOperation">ReportOperation</param>
        /// <returns>JsonResult</returns>
        [HttpPost]
        public ActionResult CreatePDFSession([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected")]DashboardFilter dashboardFilter,
            [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax")]AdditionalDashboardFilter additionalFilter, short requestedData, short reportOperation = 0, bool preferSessionData = false)
        {
            try
            {
                byte[] reportPdF = this.GetReportPDF(dashboardFilter, additionalFilter, requestedData, preferSessionData);

                // The PDF bytes are kept in Session until SendPDF streams them, so the two calls
                // must come from the same session and in that order.
                this.Session["ReportPDF"] = reportPdF;
                return this.Json(new { success = true }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string errormessage = CommonFunctions.LogException(ex, "DashboardController.GenerateSSRSReport");
                return Json(new { Error = errormessage }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public FileResult SendPDF()
        {
            try
            {
                // SendPDF does not clear the key, so repeated calls return the same PDF until
                // CreatePDFSession overwrites it. It returns null when nothing was stored.
                if (this.Session["ReportPDF"] != null)
                {
                    byte[] reportPdF = (byte[])this.Session["ReportPDF"];
                    // The attachment header makes the browser save the file as Report.PDF rather
                    // than show it inline.
                    this.Response.AppendHeader("Content-Disposition", "attachment; filename=Report.PDF");
                    return this.File(reportPdF, "application/pdf");
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex, "DashboardController.GenerateSSRSReport");
                return null;
            }
        }

        private byte[] GetReportPDF(DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short requestedData, bool preferSessionData)
        {
            var msg = CommonFunctions.GetMessageDetailInstance();
            var objCulture = CultureInfo.CurrentCulture;
            var user = (UserModel)Session["LoggedInUser"];
            // When session data is preferred, the user's stored filter replaces the posted one,
            // but the client's current time offset is carried over so time-zone conversion still
            // matches the browser.
            if (preferSessionData && user.DashboardFilter != null)
            {
                user.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;
                dashboardFilter = user.DashboardFilter;
            }

            var dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
            var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                });

            // User and organization are always taken from the session user, whatever values were
            // posted.
            dashboardFilter.UserId = user.UserId;
            dashboardFilter.OrganizationId = user.DefaultOrganization;
            // The time-zone id is derived from the client offset, so an offset posted with the
            // request decides the zone used for the report dates.
            dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);

            if (additionalFilter.LocationId != null && additionalFilter.LocationId.Any())
            {
                var userLocationsAndPlants = locationService.GetUserwiseLocationDetail(msg, objCulture.Name).ToList();

                // Intersect removes duplicates, while the right side counts every row. For
                // example, with user locations {3,5}, a selection of {3,5,9} gives 2 == 2, so the
                // location list is cleared to null. A user with no locations also gives 0 == 0.
                if (
                    userLocationsAndPlants.Select(x => x.LocationId)
                                          .Intersect(additionalFilter.LocationId)
                                          .Count() == userLocationsAndPlants.Count())
                {
                    additionalFilter.LocationId = null;
                }
                else
                {
                    // For a partial selection, a 0 entry is put first when no sample-plan list was
                    // posted or it contains 1. For example, {3} becomes {0,3}, and {0,3} is left
                    // unchanged.
                    if (((dashboardFilter.SamplePlanArray != null
                        && dashboardFilter.SamplePlanArray.Contains(1))
                        || dashboardFilter.SamplePlanArray == null))
                    {
                        var locationPlants = new List<int>();
                        locationPlants = additionalFilter.LocationId.ToList();
                        if (!locationPlants.Contains(0))
                        {
                            locationPlants.Insert(0, 0);
                        }

                        additionalFilter.LocationId = locationPlants.ToArray();
                    }
                }
            }

            // Defaults apply only when the date option, start date and end date are all null; any
            // one of them being set leaves the dates as they came.
            if (dashboardFilter.DateOptionSelected == null)
            {
                if (dashboardFilter.StartDate == null)
                {
                    if (dashboardFilter.EndDate == null)
                    {
                        dashboardFilter.DateOptionSelected = "1";
                        // Option "1" is passed to GetSelectedDateRangeForDateChange, whose
                        // dictionary must contain the keys "startDate" and "endDate", otherwise
                        // the indexer throws.
                        Dictionary<string, DateTime> selectedDateRange = this.GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                        dashboardFilter.StartDate = selectedDateRange["startDate"];
                        dashboardFilter.EndDate = selectedDateRange["endDate"];
                        // The second assignment overwrites the first, so FinalEndDate ends up
                        // holding the end date's string form.
                        dashboardFilter.FinalEndDate = dashboardFilter.StartDate.ToString();
                        dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                    }
                }
            }

            // The dashboard service returns the finished report as bytes, formatted for the user's
            // preferred locale.
            return dashboardService.GetReportData(dashboardFilter, additionalFilter, requestedData, user.Preferences.PreferredLocale);
        }

        /// <summary>
        /// This action is used to fetch Additional Filters.
        /// </summary>
        /// <param name="LocationID">locationID</param>
        /// <param name="isCreateReport">Create Report</param>
        /// <returns>JsonResult</returns>
        public JsonResult GetAdditionalFilters(List<int> LocationID, bool isCreateReport)
        {
            var stopWatch = Stopwatch.StartNew();

            LogHelper.Log("ReportController::GetAdditionalFilters Start " + stopWatch.ElapsedMilliseconds);

            try
            {
                var user = (UserModel)Session["LoggedInUser"];
                int sessionReportType = -1;
                if (Session["ReportType"] != null)
                {
                    // The stored value is unboxed as short; when the key is missing the type
                    // counts as 0.
                    sessionReportType = (short)Session["ReportType"];
                }
                else
                {
                    sessionReportType = 0;
                }

                // For report type 0, CopyOldDashboardFilter runs first whenever an old dashboard
                // filter is stored, so it can affect the filter used below.
                if (sessionReportType == 0 && user.OldDashboardFilter != null)
                {
                    this.CopyOldDashboardFilter();
                }

                var dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    (sender, cert, chain, error) =>
                        {
                            return error == SslPolicyErrors.None;
                        });
                int[] locationIDarray;
                // The saved plant list is used only when the caller sends no locations. A list
                // that is sent replaces and is stored into the session filter. If both are null,
                // ToArray throws and the catch returns the Error JSON.
                if (user.DashboardFilter.LocationPlantArray != null && LocationID == null)
                {
                    locationIDarray = user.DashboardFilter.LocationPlantArray;
                }
                else
                {
                    locationIDarray = LocationID.ToArray();
                    user.DashboardFilter.LocationPlantArray = locationIDarray;
                }

                var reportIndexPage = dashboardService.GetAdditionalFilterDataUserwise(
                    user.DefaultOrganization,
                    user.UserId,
                    user.Preferences.PreferredLocale, locationIDarray);

                AdditionalDashboardFilter additionalFilter = null;

                LogHelper.Log("ReportController::GetAdditionalFilters Post calling " + stopWatch.ElapsedMilliseconds);

                // Reuses the additional filter saved in session so the panel shows earlier
                // selections; a new empty filter is used the first time.
                if (Session["AdditionalFilter"] != null)
                {
                    additionalFilter = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                }
                else
                {
                    additionalFilter = new AdditionalDashboardFilter();
                }

                if (additionalFilter.TesterId != null)
                {
                    reportIndexPage.SelectedTestersData = additionalFilter.TesterId.ToList();
                }

                if (user.DashboardFilter.LocationPlantArray != null)
                {
                    reportIndexPage.SelectedLocationsData = user.DashboardFilter.LocationPlantArray.ToList();
                }
                else if (Session["LocationHierarchy"] != null)
                {
                    var locations = (List<LocationModel>)Session["LocationHierarchy"];
                    reportIndexPage.SelectedLocationsData = locations.Select(x => x.LocationId).ToList();
                }

                if (additionalFilter.ParameterDetail != null)
                {
                    reportIndexPage.SelectedParametersData = additionalFilter.ParameterDetail.Select(x => x.CompositeId).ToList();
                }

                if (additionalFilter.ResultFilter != null)
                {
                    reportIndexPage.SelectedResultData = additionalFilter.ResultFilter.ToList();
                }

                // IncludeRetest and includeOnlyReTest are both taken from IncludeOnlyRTestFilter.
                reportIndexPage.IncludeRetest = additionalFilter.IncludeOnlyRTestFilter;
                reportIndexPage.ResultMin = additionalFilter.ResultMin.HasValue ? additionalFilter.ResultMin.Value : (double?)null;
                reportIndexPage.ResultMax = additionalFilter.ResultMax.HasValue ? additionalFilter.ResultMax.Value : (double?)null;

                // On the create-report screen, first tests are always included; otherwise the
                // saved flag decides.
                if (isCreateReport)
                {
                    reportIndexPage.includeFirstTest = true;
                }
                else
                {
                    reportIndexPage.includeFirstTest = additionalFilter.IncludeFirstTest;
                }

                reportIndexPage.includeOnlyFinalTest = additionalFilter.IncludeOnlyFinalTest;
                reportIndexPage.includeOnlyReTest = additionalFilter.IncludeOnlyRTestFilter;

                // Writing the filter back means a newly created empty filter also persists for
                // later calls in this session.
                this.Session["AdditionalFilter"] = additionalFilter;

                LogHelper.Log("ReportController::GetAdditionalFilters Post Adding AddtionalFilter " + stopWatch.ElapsedMilliseconds);

                return this.Json(reportIndexPage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string errorMessage = CommonFunctions.LogException(ex, "DashboardController.GetSamplePlanList");
                return Json(new { Error = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This action is used to get CSV file
        /// </summary>
        /// <returns>CSV file</returns>
        public FileResult GetCSVFile()
        {
            try
            {
                var user = (UserModel)Session["LoggedInUser"];

                // Normalises the session user's plant list before export. A null list becomes {0};
                // an empty list or one with all plants selected gets 0 put first, for example
                // {4,7} becomes {0,4,7}.
                if (user.DashboardFilter != null)
                {
                    if (user.DashboardFilter.LocationPlantArray == null || user.DashboardFilter.LocationPlantArray.Length == 0
                        || user.DashboardFilter.SelectedAllPlants)
                    {
                        if (user.DashboardFilter.LocationPlantArray == null)
                        {
                            user.DashboardFilter.LocationPlantArray = new int[1];
                        }
                        else
                        {
                            var tempLocationArray = user.DashboardFilter.LocationPlantArray.ToList();
                            tempLocationArray.Insert(0, 0);
                            user.DashboardFilter.LocationPlantArray = tempLocationArray.ToArray();
                        }
                    }
                }

                var reportService = ServiceHelper.GetServiceChannel<IReportService>();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    (sender, cert, chain, error) =>
                        {
                            return error == SslPolicyErrors.None;
                        });
                var msg = CommonFunctions.GetMessageDetailInstance();
                var objCulture = CultureInfo.CurrentCulture;
                // CSVDashboardFilter, CSVAdditionalFilter and CSVReportName must already be in
                // Session. When they are missing, the code throws and ends in the catch, which
                // returns null.
                var dashboardFilter =
                    (DashboardFilter)Session["CSVDashboardFilter"];

                // The export filter takes the user's normalised plant list only when it has none
                // of its own.
                if (dashboardFilter.LocationPlantArray == null)
                {
                    dashboardFilter.LocationPlantArray = user.DashboardFilter.LocationPlantArray;
                }

                bool showCHC = false;
                // CHC output is switched on for every number format other than 1.
                if (((UserModel)this.Session["LoggedInUser"]).OrganizationConfiguration.NumberFormat != 1)
                {
                    showCHC = true;
                }

                string fileString = reportService.GetCSVFileString(
                    msg,
                    objCulture.Name,
                    dashboardFilter,
                    (AdditionalDashboardFilter)Session["CSVAdditionalFilter"],
                    showCHC);

                // Every occurrence of "Chemical Residue" in the generated text is relabelled
                // "Allergens".
                if (fileString.Contains("Chemical Residue"))
                {
                    fileString = fileString.Replace("Chemical Residue", "Allergens");
                }

                // The UTF-8 byte-order mark is put before the text so spreadsheet programs detect
                // the encoding when they open the CSV.
                byte[] buffer = Encoding.UTF8.GetPreamble()
                            .Concat(Encoding.UTF8.GetBytes(fileString))
                            .ToArray();
                FileContentResult fileContentResult = new FileContentResult(buffer, "text/csv");
                // Spaces in the report name become underscores, so "Monthly Summary" downloads as
                // "Monthly_Summary.csv".
                var reportName = ((string)Session["CSVReportName"]).Replace(" ", "_");
                fileContentResult.FileDownloadName = reportName + ".csv";
                // Both CSV filters are cleared after the file is built, so a repeat download needs
                // them stored again; the report name is left in Session.
                Session["CSVDashboardFilter"] = null;
                Session["CSVAdditionalFilter"] = null;
                return fileContentResult;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the action returns null, so the client gets
                // no file rather than an error object.
                CommonFunctions.LogException(ex, "ReportController.GetCSVFile");
                return null;
            }
        }
    }
}
