/*
 * Serves the report pages' Ajax and wizard-step requests. It lists a user's favorite reports for a
 * Kendo grid, removes a favorite, and returns the report definition held in session together with
 * an HTML summary of its settings. The definition lives in Session["ReportDefinitionDetails"]:
 * ReportBasics creates or loads it, refreshes its mapped locations from the location service and
 * writes it back, and PopulateReportData later reads it to prefill the wizard.
 * RenderSummaryForReport turns the definition's numeric option codes into localized text joined by
 * <br> tags. Failures are logged through CommonFunctions.LogException and returned to the client
 * as a MethodError JSON payload instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Kendo.Mvc.UI;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Web.UI.WebControls;
using System.Web.UI;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Kendo.Mvc.Extensions;
using Microsoft.CSharp;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// Returns the signed-in user's favorite reports as a Kendo DataSourceResult, so the grid
        /// request's paging, sorting, filtering and grouping are applied to the full list here in
        /// memory. Alongside the result it echoes Session["ReportName"] and
        /// Session["ReportFilterId"], so the page can restore which favorite was last selected.
        /// </summary>
        public JsonResult PopulateFavoriteReportsList([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")]  DataSourceRequest datasouceRequest)
        {
            string methodError = string.Empty;
             // The session user is read outside the try but only dereferenced inside it, at the
             // service call, so a missing session user ends up in the catch and is returned as
             // MethodError.
             var loggedInUser = (UserModel)Session["LoggedInUser"]; 
            List<ReportHistoryModel> favouriteReportsList = new List<ReportHistoryModel>();
            try
            {
                IReportService ReportService = ServiceHelper.GetServiceChannel<Torrador.Healthcare.Spark.Services.Interfaces.IReportService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);

                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                // The current request culture's name and the organization's time zone name are
                // passed along with the message detail to the service call.
                favouriteReportsList = ReportService.GetFavoriteReportsListForUser(messageDetail, culture.Name,loggedInUser.OrganizationConfiguration.TimezoneName);
                
               

            }
            catch (Exception ex)
            {
                methodError = CommonFunctions.LogException(ex, "ReportController.PopulateFavoriteReportsList");
                // The error payload has no DatasourceResult key, which lets the caller tell a
                // failure apart from an empty list.
                return Json(new { MethodError = methodError, StatusMessage = string.Empty },JsonRequestBehavior.AllowGet);
            }

            var ReportName = Session["ReportName"];
            var ReportFilterId = Session["ReportFilterId"];
           
            // Example: with 25 favorites and a request of Page 2, PageSize 10, the result holds
            // items 11 to 20 and a Total of 25.
            var result = favouriteReportsList.ToDataSourceResult(datasouceRequest);
            return Json(new { DatasourceResult = result, Name = ReportName,Id = ReportFilterId}, JsonRequestBehavior.AllowGet);
        }
		
        /// <summary>
        /// Gives the wizard pages the definition stored in session, its selected location ids and a
        /// summary string. The definition is null when none has been stored yet.
        /// </summary>
        [HttpPost]
        public JsonResult PopulateReportData()
        {
           
            string methodError = string.Empty;

            ReportDefinitionModel reportDefinition = new ReportDefinitionModel();
            List<int> selectedMappedLocations = new List<int>();

            ReportDefinitionModel _report = new ReportDefinitionModel();
            List<int> _selectedMappedLocations = new List<int>();

            // Assigning to the shared controller field means the rest of this method works on the
            // same instance that is held in session.
            reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];

            try
            {

                // With no stored definition the client receives a null ReportDefinitionModel. It
                // still gets an empty, non-null SelectedLocations list, because the fresh
                // placeholder's SelectedLocationIds is set to an empty list before it is read
                // below.
                if (reportDefinitionSessionObj == null)
                {
                    reportDefinition = null;

                    reportDefinitionSessionObj = _report;


                    reportDefinitionSessionObj.SelectedLocationIds = _selectedMappedLocations;
                }
                else
                {
                    reportDefinition = reportDefinitionSessionObj;
                }
                
                // A stored definition whose SelectedLocationIds is null is reported to the client
                // with SelectedLocations set to null.
                if (reportDefinitionSessionObj.SelectedLocationIds == null)
                {
                    selectedMappedLocations = null;
                }
                else
                {
                    selectedMappedLocations = reportDefinitionSessionObj.SelectedLocationIds;
                }
                
                string reportSummary = string.Empty;
                if (reportDefinition != null)
                {
                    // A ScheduleType of 0 leaves ReportSummaryMessage empty, so no summary is
                    // built for such a definition.
                    if (reportDefinition.ScheduleType != 0)
                    {
                        reportSummary = RenderSummaryForReport(reportDefinition);
                    }
                }
                
                return Json(new { ReportDefinitionModel = reportDefinition, SelectedLocations = selectedMappedLocations, ReportSummaryMessage = reportSummary });
            }
            catch (Exception ex)
            {
                methodError = CommonFunctions.LogException(ex, "ReportsController.PopulateReportData");

                return Json(new { MethodError = methodError, StatusMessage = string.Empty },JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deletes one favorite for the session user's default organization. The client sees
        /// StatusMessage "success" only when the service call returns without throwing; any
        /// failure, including a missing session user, comes back as MethodError.
        /// </summary>
        public JsonResult RemoveFavorite(int reportFilterId)
        {
            try
            {
                var loggedInUser = (UserModel)Session["LoggedInUser"];               
                IReportService ReportService = ServiceHelper.GetServiceChannel<Torrador.Healthcare.Spark.Services.Interfaces.IReportService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
               
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

                ReportService.RemoveFavorite(loggedInUser.DefaultOrganization, reportFilterId, messageDetail, culture);
            }
            catch (Exception ex)
            {
                string methodError = CommonFunctions.LogException(ex, "ReportController.RemoveFavorite");

                return Json(new { MethodError = methodError }, JsonRequestBehavior.AllowGet);
            }

            return Json(new { StatusMessage = "success" }, JsonRequestBehavior.AllowGet); 
        }

        /// <summary>
        /// Builds an HTML fragment describing a report definition. Each option code is compared
        /// with its enum values and replaced by a localized resource string, and the pieces are
        /// joined with "&lt;br&gt;". A code that matches no branch leaves its piece empty, which
        /// produces a blank line rather than an error. The Bind list only applies when this runs as
        /// an action; PopulateReportData calls it directly with the session object.
        /// </summary>
        public string RenderSummaryForReport([Bind(Include = "OrganizationId,UserId,ReportId,ReportName,ReportTitle,ReportType,ChartType,ChartDimension,ReportDateSelection,FromDate,ToDate,ReportTestPointSelection,TestPointGroupBy,DateGroupBy,DateGroupPeriod,ResultCategory,ScheduleType,ScheduleFrequency,CreatedDate,EditedDate,MappedLocations,SelectedLocationIds,Mode,TestMethodId,SamplePlanId,ResultValue,ResultValueStart,ResultValueEnd,Variable,TestersId")] ReportDefinitionModel report)
        {
            string reportType = string.Empty;
            string reportTestSelection = string.Empty;
            string chartType = string.Empty;
            string chartDimension = string.Empty;
            string chartSummary = string.Empty;
            string reportSummaryMessage = string.Empty;
            string reportDateSelection = string.Empty;
            string testPointgroup = string.Empty;
            string reportDateGrouping = string.Empty;
            string reportTestResult = string.Empty;
            string reportScheduleOption = string.Empty;

            // ReportType picks the first line of the summary. Only summary reports also read
            // ChartType and ChartDimension.
            if (report.ReportType == (int)ReportTypes.rt_BasicReport)
            {
                reportType = Resources.Report_RunRankingReport;
            }
            else if (report.ReportType == (int)ReportTypes.rt_RawdataReport)
            {
                reportType = Resources.Report_ReviewResults;
            }
            else if (report.ReportType == (int)ReportTypes.rt_SummaryReport)
            {
                reportType = Resources.Report_SummaryReport;
                if (report.ChartType == (int)ChartTypes.ct_BarChart)
                {
                    chartType = Resources.Report_Chart_Bar;
                }
                else if (report.ChartType == (int)ChartTypes.ct_PieChart)
                {
                    chartType = Resources.Report_Chart_Pie;
                }

                if (report.ChartDimension == (int)ChartDimensions.cd_2DChart)
                {
                    chartDimension = Resources.Report_Dimension_2D;
                }
                else if (report.ChartDimension == (int)ChartDimensions.cd_3DChart)
                {
                    chartDimension = Resources.Report_Dimension_3D;
                }
                // chartSummary carries its own leading "<br>", so for other report types it stays
                // empty and adds no blank line. Example: a 3D pie chart gives "<br>" + the 3D text
                // + " - " + the pie text, placed right after the test-point selection line.
                chartSummary = "<br>" + chartDimension + " - " + chartType;
            }
            else if (report.ReportType == (int)ReportTypes.rt_Trending)
            {
                reportType = Resources.Report_RunTrendReport;
            }

            if (report.ReportTestPointSelection == (int)TestPointSelection.tps_AllTestPoints)
            {
                reportTestSelection = Resources.Report_TestPointSelection_All;
            }
            else if (report.ReportTestPointSelection == (int)TestPointSelection.tps_BasedOnSamplePlan)
            {
                reportTestSelection = Resources.Report_TestPointSelection_SamplePlan;
            }
            else if (report.ReportTestPointSelection == (int)TestPointSelection.tps_BasedOnLocation)
            {
                reportTestSelection = Resources.Report_TestPointSelection_Location;
            }

            if (report.ReportDateSelection == (int)DateSelection.ds_24Hour)
            {
                reportDateSelection = Resources.Report_DateSelection_Text + " : " + Resources.Report_Date_24Hours;
            }
            else if (report.ReportDateSelection == (int)DateSelection.ds_07days)
            {
                reportDateSelection = Resources.Report_DateSelection_Text + " : " + Resources.Report_Date_07Days;
            }
            else if (report.ReportDateSelection == (int)DateSelection.ds_30days)
            {
                reportDateSelection = Resources.Report_DateSelection_Text + " : " + Resources.Report_Date_30Days;
            }
            else if (report.ReportDateSelection == (int)DateSelection.ds_60days)
            {
                reportDateSelection = Resources.Report_DateSelection_Text + " : " + Resources.Report_Date_60Days;
            }
            else if (report.ReportDateSelection == (int)DateSelection.ds_range)
            {
                // FromDate and ToDate are joined using their default string conversion, so their
                // printed format is whatever that conversion produces.
                reportDateSelection = Resources.Report_DateSelection_Text + " : " + Resources.Report_DateSelection_DateRange_Text + " : " + report.FromDate + " " + Resources.Report_DateSelection_DateRange_To_Text + " " + report.ToDate;
            }

            if (report.TestPointGroupBy == (int)TestPointGroupBy.tpgb_RLU)
            {
                testPointgroup = Resources.Report_TestPointGrouping + " : " + Resources.Report_TestPointGrouping_RLU;
            }
            else if (report.TestPointGroupBy == (int)TestPointGroupBy.tpgb_Average)
            {
                testPointgroup = Resources.Report_TestPointGrouping + " : " + Resources.Report_TestPointGrouping_Avg;
            }

            if (report.DateGroupBy == (int)DateGroupBy.dgb_RLU)
            {
                reportDateGrouping = Resources.Report_DateGrouping + " : " + Resources.Report_DataGrouping_RLU;
            }
            else if (report.DateGroupBy == (int)DateGroupBy.dgb_Average)
            {
                reportDateGrouping = Resources.Report_DateGrouping + " : " + Resources.Report_DataGrouping_Avg;
                // The moving period is appended only when averaging is chosen. With RLU date
                // grouping, DateGroupPeriod is not read.
                if (report.DateGroupPeriod == (int)DateGroupPeriod.dgp_WeekMoving)
                {
                    reportDateGrouping = reportDateGrouping + " " + Resources.Report_DataGrouping_Week;
                }
                else if (report.DateGroupPeriod == (int)DateGroupPeriod.dgp_MonthMoving)
                {
                    reportDateGrouping = reportDateGrouping + " " + Resources.Report_DataGrouping_Month;
                }
                else if (report.DateGroupPeriod == (int)DateGroupPeriod.dgp_YearMoving)
                {
                    reportDateGrouping = reportDateGrouping + " " + Resources.Report_DataGrouping_Year;
                }
            }

            if (report.ResultCategory == (int)TestRetest.tr_All)
            {
                reportTestResult = Resources.Report_ResultCategory_Text + " : " + Resources.Report_TestRetest_All;
            }
            else if (report.ResultCategory == (int)TestRetest.tr_FirstTimeTest)
            {
                reportTestResult = Resources.Report_ResultCategory_Text + " : " + Resources.Report_TestRetest_FirstTimeTest;
            }
            else if (report.ResultCategory == (int)TestRetest.tr_FirstTimeTestPass)
            {
                reportTestResult = Resources.Report_ResultCategory_Text + " : " + Resources.Report_TestRetest_FirstTimePasses;
            }

            if (report.ScheduleType == (int)ReportScheduleType.rst_Manual)
            {
                reportScheduleOption = Resources.Report_Manual_Text;
            }
            else if (report.ScheduleType == (int)ReportScheduleType.rst_Automatic)
            {
                reportScheduleOption = Resources.Report_Automatic_Text;
                // Frequency is likewise read only for automatic schedules; a manual schedule shows
                // just the manual text.
                if (report.ScheduleFrequency == (int)SchedulingFrequency.sf_Daily)
                {
                    reportScheduleOption = reportScheduleOption + " : " + Resources.Report_HowOften_Daily;
                }
                else if (report.ScheduleFrequency == (int)SchedulingFrequency.sf_Weekly)
                {
                    reportScheduleOption = reportScheduleOption + " : " + Resources.Report_HowOften_Weekly;
                }
                else if (report.ScheduleFrequency == (int)SchedulingFrequency.sf_Monthly)
                {
                    reportScheduleOption = reportScheduleOption + " : " + Resources.Report_HowOften_Monthly;
                }
            }

            // Seven segments, each followed by "<br>", so the string always ends with a trailing
            // "<br>". Example: a trend report with no chart yields
            // reportType<br>testSelection<br>dateSelection<br>testPointGroup<br>dateGrouping<br>result<br>schedule<br>.
            reportSummaryMessage = reportType + "<br>" + reportTestSelection + chartSummary + "<br>" + reportDateSelection + "<br>" + testPointgroup + "<br>" + reportDateGrouping + "<br>" + reportTestResult + "<br>" + reportScheduleOption + "<br>" + "";

            return reportSummaryMessage;
        }

        #region Power Reports
        /// <summary>
        /// First wizard step. Makes sure a report definition exists in session, loads the report
        /// locations for it from the location service, and renders the view with the tree built
        /// from those locations.
        /// </summary>
        public ActionResult ReportBasics()
        {
            ReportDefinitionModel _report = new ReportDefinitionModel();
            List<LocationModel> _mappedLocations = new List<LocationModel>();
            
            if ((ReportDefinitionModel)Session["ReportDefinitionDetails"] == null)
            {
                reportDefinitionSessionObj = _report;
            }
            else
            {
                reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            }
            
            string methodError = string.Empty;
            try
            {
                //MappedLocations Handling done here 
                ILocationService LocationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

                List<LocationModel> allLocations = new List<LocationModel>();
                List<LocationModel> parentLocation = new List<LocationModel>();
                List<LocationModel> locationInCompleteTree = new List<LocationModel>();

                // The placeholder gets an empty MappedLocations list so that, if it becomes the
                // session object, the Count check below reads a non-null list.
                _report.MappedLocations = _mappedLocations;
                reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
                if (reportDefinitionSessionObj == null)
                {
                    reportDefinitionSessionObj = _report;
                }
                if (reportDefinitionSessionObj.MappedLocations.Count > -1)
                {
                    // The fetched locations replace MappedLocations on the session definition, so
                    // later reads of the definition see this list.
                    allLocations = LocationService.GetLocationsForReport(messageDetail, culture.Name);
                    reportDefinitionSessionObj.MappedLocations = allLocations;

                    // Locations with ParentLocationId 0 are taken as roots. The roots and the full
                    // list go to GetHasChildrenValueOfLocationModel, and its result becomes the
                    // view model.
                    parentLocation = allLocations.FindAll(current => current.ParentLocationId == 0);
                    locationInCompleteTree = GetHasChildrenValueOfLocationModel(parentLocation, allLocations);
                }
                else
                {
                    allLocations = reportDefinitionSessionObj.MappedLocations;
                    parentLocation = allLocations.FindAll(current => current.ParentLocationId == 0);
                    locationInCompleteTree = GetHasChildrenValueOfLocationModel(parentLocation, allLocations);
                }

                // Writing the definition back to session lets PopulateReportData and later steps
                // see the definition created or updated here.
                Session["ReportDefinitionDetails"] = reportDefinitionSessionObj;
                return View(locationInCompleteTree);
            }
            catch (Exception ex)
            {
                methodError = CommonFunctions.LogException(ex, "ReportsController.ReportBasics");

                // On failure this action, which normally renders a view, returns a JSON error
                // payload instead of the page.
                return Json(new { MethodError = methodError, StatusMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// These wizard steps only render their views, with no model and no server-side setup.
        /// </summary>
        public ActionResult ReportGroupingAveraging()
        {
            return View();
        }

        public ActionResult ReportScheduling()
        {
            return View();
        }

        public ActionResult ReportSummary()
        {
            return View();
        }

        /// <summary>
        /// The file name is passed unchanged to the ReportViewer view through ViewBag.FileName.
        /// </summary>
        public ActionResult ReportViewer(string fileName)
        {
            ViewBag.FileName = fileName;
            return View("ReportViewer");
        }

        #endregion
    }
}
