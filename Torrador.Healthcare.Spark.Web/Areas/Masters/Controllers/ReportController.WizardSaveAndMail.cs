/*
 * Handles the POST steps of the report wizard and the report mail action, keeping the in-progress
 * report definition in session between requests. SaveReportBasicsData starts or updates the
 * ReportDefinitionDetails session object. SaveReportGroupingAveragingData and
 * SaveReportSchedulingData add to that object, and SaveReportFinalData sends it to the report
 * service and clears it once saved. SendReportMail fills gaps in the session dashboard filter with
 * defaults from the user and from services, then mails the PDF bytes held in session. The
 * remaining actions record attach or print choices on the logged-in user's ReportFilter or pass a
 * test point's required flag to the dashboard service, and every action answers with JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Controller for report related operations
    /// </summary>
    [SessionFilter]
    public partial class ReportController : BaseController
    {
        #region POST

        /// <summary>
        /// Mails the PDF report already stored in Session["Bytes_PDF_Report"] to the logged-in
        /// user, along with the schedule and favorite settings. Any exception is logged and
        /// returned as ErrorMessage. A false return from the service leaves both messages empty.
        /// </summary>
        [HttpPost]
        public JsonResult SendReportMail([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected,LocationPlantArray")]DashboardFilter dashboardFilter, [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax")]AdditionalDashboardFilter additionalFilter, [Bind(Include = "DayOfMonth,DaysOfWeek,OrganizationId,PeriodType,ReportFilterId,ScheduleId,TimeOfDay")]ReportScheduleModel schedule, short reportType, bool markAsFavorite, string reportName, int reportId, bool isGlobalFilterChanged)
        {
            // Both messages stay empty unless the service confirms dispatch or an exception is
            // caught, so the client can tell success, error and a false result apart.
            string sucessMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                // The filter bound from the request is replaced by the one held in session, so
                // only the session filter's values reach the service. A missing session filter
                // makes the following lines throw, which ends in the catch.
                dashboardFilter = (DashboardFilter)Session["DashboardFilter"];
                //user session object for retrieving session variables
                UserModel user = (UserModel)Session["LoggedInUser"];

                // Each service below is reached through a channel from ServiceHelper, and every
                // call gets the same message detail and culture name.
                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();

                MessageDetail msgDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureinfo = CultureInfo.CurrentCulture;
                ReportFilterAttributes reportFilter = new ReportFilterAttributes();

                // reportId is carried as ReportFilterId, and the schedule bound from the request
                // travels with the report name and type.
                reportFilter.IsFavorite = markAsFavorite;
                reportFilter.ReportFilterId = reportId;
                reportFilter.ReportType = reportType;
                reportFilter.FilterName = reportName;
                reportFilter.Schedule = schedule;

                // With no locations chosen, the user's stored default locations are used, and they
                // also scope the sample plan lookup below.
                if (dashboardFilter.LocationPlantArray == null)
                {
                    dashboardFilter.LocationPlantArray = user.DashboardFilter.LocationPlantArray;
                }

                IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();

                // No sample plans chosen means all active plans for those locations, and only the
                // keys of the returned pairs are kept as ids.
                if (dashboardFilter.SamplePlanArray == null)
                {
                    dashboardFilter.SamplePlanArray = dashboardService.GetActiveSamplePlantNameList(msgDetail, cultureinfo.Name, dashboardFilter.LocationPlantArray).Select(x => x.Key).ToArray();
                }

                // A missing or empty test type choice, or one flagged as all selected, is expanded
                // into an explicit id list built from configured test methods plus test types that
                // have results in the period.
                if (dashboardFilter.TestTypeArray == null || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes == true)
                {
                    ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                    var temptestTypelist = new List<int>();
                    var testTypeLocationFilter = new List<int>();
                    // Test types are scoped by the user's default locations rather than the
                    // filter's, and an empty list is passed when the user has none.
                    if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null
                        && user.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        testTypeLocationFilter = user.DashboardFilter.LocationPlantArray.ToList();
                    }

                    var testTypeList = new List<OrganizationTestMethodMasterModel>();
                    testTypeList = customParameterService.GetAllTestTypes(msgDetail, cultureinfo.Name, testTypeLocationFilter);

                    // The period ends one second before the day after EndDate, so an EndDate of
                    // the 10th at midnight becomes 23:59:59 on the 10th. A missing StartDate or
                    // EndDate falls back to today.
                    var resultTestTypes = customParameterService.GetResultTestTypes
                        (msgDetail, cultureinfo.Name, testTypeLocationFilter, user.UserId, dashboardFilter.StartDate ?? DateTime.Today, ((dashboardFilter.EndDate.HasValue ? dashboardFilter.EndDate.Value.AddDays(1) : DateTime.Today.AddDays(1)).AddSeconds(-1)));

                    // Keeps selected, non-deleted, named test methods and collapses
                    // case-insensitive duplicate names to the first one. It then appends the
                    // result test types and collapses names again, so a name found in both sources
                    // keeps the configured method's id. The descending sorts on true/false put the
                    // listed names first in the order written, for example "pH" ahead of
                    // "Temperature". All other names follow in their earlier order, because LINQ
                    // ordering is stable.
                    var resultTestTypeList = testTypeList
                        .Where(x => x.TestMethodSelected && x.TestMethodDeleted != true).ToList()
                        .Where(p => p.TestMethodName != null)
                        .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                        .Select(grp => grp.FirstOrDefault()).ToList()
                        .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                        .Union(resultTestTypes
                        .Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                        .Where(x => x.Value != null).GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                        .Select(grp => grp.FirstOrDefault()).ToList()
                        .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper())
                        .ToList();
                    // Only the ids go into the filter; the names served just for removing
                    // duplicates and ordering.
                    foreach (KeyValuePair<int, string> item in resultTestTypeList)
                    {
                        temptestTypelist.Add(item.Key);
                    }
                    dashboardFilter.TestTypeArray = temptestTypelist.ToArray();
                }

                // If no PDF bytes are in session, Convert.ToBase64String throws and the catch
                // returns the logged error.
                string base64 = Convert.ToBase64String((byte[])Session["Bytes_PDF_Report"]);
                // The recipient address, the name parts and the organization date format come from
                // the session user, and isGlobalFilterChanged is passed through unchanged.
                if (reportService.DispatchReportByEmail(msgDetail, cultureinfo.Name, user.Email, reportName, user.FirstName, user.LastName, user.OrganizationConfiguration.DateFormat, dashboardFilter, additionalFilter, reportFilter, isGlobalFilterChanged, base64))
                {
                    sucessMessage = "Mail sent successfully";
                }
            }
            catch (Exception ex)
            {
                // The value returned by LogException becomes the message shown to the client.
                errorMessage = CommonFunctions.LogException(ex, "ReportController.DisplayEmailSent");
            }
            return Json(new { ErrorMessage = errorMessage, SuccessMessage = sucessMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fuction to save report definition basics data
        /// </summary>
        /// <returns>Report basics save action result</returns>
        public ActionResult SaveReportBasicsData(short reportType, short reportTestPointSelection, short reportChartType, short reportChartDimension, short reportDateSelection, DateTime fromDate, DateTime toDate, List<int> selectedLocations)
        {
            // A fresh model is used only when no definition is in session yet, which makes this
            // step the one that starts a wizard definition.
            ReportDefinitionModel reportDefinitionModel = new ReportDefinitionModel();
            reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            if (reportDefinitionSessionObj == null)
            {
                reportDefinitionSessionObj = reportDefinitionModel;
            }
            reportDefinitionSessionObj.ReportType = reportType;
            reportDefinitionSessionObj.ReportTestPointSelection = reportTestPointSelection;
            reportDefinitionSessionObj.ChartType = reportChartType;
            reportDefinitionSessionObj.ChartDimension = reportChartDimension;
            reportDefinitionSessionObj.ReportDateSelection = reportDateSelection;
            // The organization is always taken from the logged-in user's default organization and
            // replaces any earlier value.
            reportDefinitionSessionObj.OrganizationId = (((UserModel)Session["LoggedInUser"]).DefaultOrganization);
            var mappedLocations = new List<LocationModel>();
            mappedLocations = reportDefinitionSessionObj.MappedLocations;
            // The id list is stored exactly as passed, including null.
            reportDefinitionSessionObj.SelectedLocationIds = selectedLocations;
            // With a null selection, the IsSelected flags already on the mapped locations are left
            // unchanged.
            if (selectedLocations != null)
            {
                foreach (LocationModel selectedLocation in mappedLocations)
                {
                    // A mapped location is marked selected only when its id appears in the list.
                    // For example, selections 3 and 7 against mapped locations 3, 5 and 7 select 3
                    // and 7 and unselect 5.
                    if (selectedLocations
                        .Where(expression => expression == selectedLocation.LocationId)
                        .ToList().Count > 0)
                    {
                        selectedLocation.IsSelected = true;
                    }
                    else
                    {
                        selectedLocation.IsSelected = false;
                    }
                }
            }
            //if report data selection is custom set From and To date 
            if (reportDateSelection == (short)ReportDateSelection.Custom)
            {
                // Other date selections keep whatever From and To dates the session object already
                // holds, and SaveReportFinalData overwrites those dates when it saves.
                reportDefinitionSessionObj.FromDate = fromDate;
                reportDefinitionSessionObj.ToDate = toDate;
            }

            // Writing the object back keeps the session entry set even when it was newly created
            // above.
            Session["ReportDefinitionDetails"] = reportDefinitionSessionObj;

            return Json(new { SuccessMessage = Messages.Report_BasicsDataSuccess }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Function to save report final data
        /// </summary>
        /// <param name="reportName">Name given for report</param>
        /// <returns>Report final action save json result</returns>
        public JsonResult SaveReportFinalData(string reportName)
        {
            // Expects a definition in session from the earlier wizard steps. Without one, setting
            // ReportName throws, and the general catch logs the error and returns it.
            string sucessMessage = string.Empty;
            string errorMessage = string.Empty;
            UserModel user = (UserModel)Session["LoggedInUser"];
            reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            ReportDefinitionModel reportDefinition = new ReportDefinitionModel();

            try
            {
                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();
                MessageDetail msgDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureinfo = CultureInfo.CurrentCulture;

                reportDefinitionSessionObj.ReportName = reportName;
                // reportDefinition now refers to the session definition, so the date stamps below
                // are applied to the object that is saved.
                reportDefinition = reportDefinitionSessionObj;

                // Non-custom date selections store the save time as both FromDate and ToDate,
                // while a custom selection keeps the dates chosen in the wizard. Both branches
                // stamp the created and edited times in UTC.
                if (reportDefinition.ReportDateSelection != (short)ReportDateSelection.Custom)
                {
                    reportDefinition.CreatedDate = DateTime.UtcNow;
                    reportDefinition.EditedDate = DateTime.UtcNow;
                    reportDefinition.FromDate = DateTime.UtcNow;
                    reportDefinition.ToDate = DateTime.UtcNow;
                }
                else
                {
                    reportDefinition.CreatedDate = DateTime.UtcNow;
                    reportDefinition.EditedDate = DateTime.UtcNow;
                }
                //save report data
                if (reportService.SaveReportData(msgDetail, cultureinfo.Name, user.OrganizationConfiguration.TimezoneName, reportDefinition))
                {
                    // Clearing the session on success lets the next wizard run start from an empty
                    // definition. On failure the definition stays in session, so the save can be
                    // retried.
                    sucessMessage = Messages.Report_Success;
                    Session["ReportDefinitionDetails"] = null;
                }
                else
                {
                    errorMessage = Messages.Report_Failure;
                }
            }
            catch (FaultException ex)
            {
                // A service fault's own message is returned as is; other exceptions are logged
                // first.
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "ReportController.SaveFinalReportData");
            }
            return Json(new { ErrorMessage = errorMessage, SuccessMessage = sucessMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fuction to save report definition grouping and averaging data
        /// </summary>
        /// <returns>Report grouping save action result</returns>
        public ActionResult SaveReportGroupingAveragingData(short testPointGroupBy, short dateGroupBy, short dateGroupPeriod, short resultCategory)
        {
            // Like the scheduling step, this assumes SaveReportBasicsData has already put a
            // definition in session. Without one, the assignments throw, and since there is no try
            // block no JSON message is returned.
            reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            reportDefinitionSessionObj.TestPointGroupBy = testPointGroupBy;
            reportDefinitionSessionObj.DateGroupBy = dateGroupBy;
            reportDefinitionSessionObj.ResultCategory = resultCategory;
            // DateGroupPeriod is stored only when grouping by period; for other groupings its
            // previous value stays.
            if (dateGroupBy == (short)ReportDateGroupBy.DateGroupPeriod)
            {
                reportDefinitionSessionObj.DateGroupPeriod = dateGroupPeriod;
            }
            Session["ReportDefinitionDetails"] = reportDefinitionSessionObj;
            return Json(new { SuccessMessage = Messages.Report_GroupingAveragingSuccess }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        ///  Fuction to save report definition scheduling data
        /// </summary>
        /// <returns>Report Schedule save action result</returns>
        public ActionResult SaveReportSchedulingData(short scheduleType, short scheduleFrequency)
        {
            // Only the schedule type and frequency are recorded here, and the definition reaches
            // the service only through SaveReportFinalData.
            reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            reportDefinitionSessionObj.ScheduleType = scheduleType;
            reportDefinitionSessionObj.ScheduleFrequency = scheduleFrequency;
            Session["ReportDefinitionDetails"] = reportDefinitionSessionObj;
            return Json(new { SuccessMessage = Messages.Report_SchedulingSuccess }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Function to taken report name and isToAttachWithMail value into session variable.
        /// </summary>
        public JsonResult UpdateSessionVariableWileAttachingReport(string reportName, bool isToAttachWithMail,short reportType)
        {
            string sucessMessage = string.Empty;
            string errorMessage = string.Empty;
            // A new ReportFilter replaces the user's previous one, so a print flag, report id or
            // axis labels set by the print action are dropped. The user object is read from
            // session on each line and changed in place.
            try
            {
                ((UserModel)Session["LoggedInUser"]).ReportFilter = new ReportFilter();
                ((UserModel)Session["LoggedInUser"]).ReportFilter.IsToAttachWithMail = isToAttachWithMail;
                ((UserModel)Session["LoggedInUser"]).ReportFilter.ReportName = reportName;
                ((UserModel)Session["LoggedInUser"]).ReportFilter.ReportType = reportType;
                // Success is reported as soon as the three values are stored, since nothing here
                // calls a service.
                sucessMessage = Messages.Report_Success;
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "ReportController.UpdateTheMandatoryFlagOfTestPoint");
            }
            return Json(new { ErrorMessage = errorMessage, SuccessMessage = sucessMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Function to store the flag which tells the printing of report into session variable.
        /// </summary>
        public JsonResult UpdateSessionVariableWilePrintingReport(bool isReportToPrint, string reportName, int reportId,string lblXAxis,string lblYAxis)
        {
            string sucessMessage = string.Empty;
            string errorMessage = string.Empty;
            // This also replaces the ReportFilter wholesale, which drops the attach-to-mail flag
            // and report type set by the attaching action, and stores the axis labels alongside
            // the print flag.
            try
            {
                ((UserModel)Session["LoggedInUser"]).ReportFilter = new ReportFilter();
                ((UserModel)Session["LoggedInUser"]).ReportFilter.IsReportToPrint = isReportToPrint;
                ((UserModel)Session["LoggedInUser"]).ReportFilter.ReportName = reportName;
                ((UserModel)Session["LoggedInUser"]).ReportFilter.ReportId = reportId;
                ((UserModel)Session["LoggedInUser"]).ReportFilter.LabelOfXAxis = lblXAxis;
                ((UserModel)Session["LoggedInUser"]).ReportFilter.LabelOfYAxis = lblYAxis;
                // As with the attaching action, success needs no service call; only a missing
                // session user can lead to the catch blocks.
                sucessMessage = Messages.Report_Success;
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "ReportController.UpdateTheMandatoryFlagOfTestPoint");
            }
            return Json(new { ErrorMessage = errorMessage, SuccessMessage = sucessMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fuction to update a given test points's "IS Required" flag 
        /// Cases Of Use: IN REPORT DEFINITION PAGE
        /// </summary>
        /// <param name="samplePlanId">Id of the sample plan this test point belongs to</param>
        /// <param name="testPointId">Id of the test point whose "is required" flag needs to be updated</param>
        /// <param name="isTestPointRequired">Is required flag status of the test point(on/off) to which it needs to be set to</param>
        /// <returns>Json result -- True/False</returns>
        public JsonResult UpdateTheMandatoryFlagOfTestPoint(int samplePlanId, int testPointId, bool isTestPointRequired)
        {
            string sucessMessage = string.Empty;
            string errorMessage = string.Empty;
            reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            try
            {
                // The required flag is changed through the dashboard service directly, and nothing
                // in the session definition is updated.
                IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                MessageDetail msgDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureinfo = CultureInfo.CurrentCulture;

                // A false result is turned into a FaultException so it reaches the catch that
                // returns the fault's message, rather than falling through to the success message.
                if (!dashboardService.UpdateRequiredFlagOfTestPointsMapping(msgDetail, cultureinfo.Name, samplePlanId, testPointId, isTestPointRequired))
                {
                    throw new FaultException();
                }
                sucessMessage = Messages.Report_Success;
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                // Exceptions other than faults are logged, and the text LogException returns is
                // sent back as ErrorMessage.
                errorMessage = CommonFunctions.LogException(ex, "ReportController.UpdateTheMandatoryFlagOfTestPoint");
            }
            return Json(new { ErrorMessage = errorMessage, SuccessMessage = sucessMessage }, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
