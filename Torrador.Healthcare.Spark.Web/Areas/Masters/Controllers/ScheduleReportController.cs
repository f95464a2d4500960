/*
 * Serves the schedule dialog for a report. Index renders the view with the report's details and,
 * when a dashboard filter is in session, its test filters and view names. The JSON actions read
 * and save the report's schedule through the schedule service channel, list a report's active
 * recipients, and check whether a path exists. Saving leaves outcome flags in session, and both
 * schedule actions return errors as text in the JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;

using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]//Session Filter
    public class ScheduleReportController : BaseController
    {
        #region Action Methods
        /// <summary>
        /// To load Generic Schedule
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="reportId"></param>
        /// <param name="editSchedule"></param>
        /// <param name="reportSaved"></param>
        /// <param name="currentView"></param>
        /// <param name="failureFullView"></param>
        /// <param name="trendFullView"></param>
        /// <returns>Schedule view</returns>
        public ActionResult Index(string reportName, int reportId, bool editSchedule, bool reportSaved = false, string currentView = "", string failureFullView = "", string trendFullView = "")
        {
            // The session entry is cast directly, so it must hold an AdditionalDashboardFilter or
            // be absent. When it is absent, the test flags and the three view names are left out
            // of ViewBag, even though they were passed in.
            AdditionalDashboardFilter additionalFilter = (AdditionalDashboardFilter)Session["ReportPrintDownloadAdditionalFilter"];
            if (additionalFilter != null)
            {
                ViewBag.includeFinalTest = additionalFilter.IncludeOnlyFinalTest;
                ViewBag.includeFirstTest = additionalFilter.IncludeFirstTest;
                ViewBag.includeonlyRetest = additionalFilter.IncludeOnlyRTestFilter;
                ViewBag.currentView = currentView;
                ViewBag.failureView = failureFullView;
                ViewBag.trendFullView = trendFullView;
            }
            //to save reportName
            ViewBag.ReportName = reportName;
            ViewBag.ReportId = reportId;
            ViewBag.ReportSaved = reportSaved;
            ViewBag.EditSchedule = editSchedule;
            return View();
        }



        /// <summary>
        /// This method Update Schedule and give response in Json
        /// </summary>
        /// <param name="scheduleModel">scheduleModel</param>
        /// <param name="reportschedule">reportschedule</param>
        /// <returns>Save Schedule</returns>
        [HttpPost]
        public JsonResult SaveReportSchedule(GenericScheduleModel scheduleModel, bool reportschedule)
        {
            string error = string.Empty;
            string schedularMessage = string.Empty;
            // An unnamed schedule saved from the report screen sets ScheduleFlag before the
            // service call, so the flag stays set even if the save later throws.
            if ((scheduleModel.ScheduleName == "" || scheduleModel.ScheduleName == null) && (reportschedule == true))
            {
                Session["ScheduleFlag"] = true;
            }
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                // This sets the static, process-wide callback. From here on, every outgoing HTTPS
                // connection accepts a certificate only when there are no SSL policy errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error1) => { return error1 == System.Net.Security.SslPolicyErrors.None; };
                // A missing session user makes the time zone lookup in the save call throw, and
                // the catch turns that into error text.
                UserModel userModel = (UserModel)Session["LoggedInUser"];
                IScheduleService serviceChannel = ServiceHelper.GetServiceChannel<IScheduleService>();

                // DeliveryOption is a comma-separated list of numeric codes. Recipient ids are
                // kept only when the SharePoint code is among them; otherwise RecipientsId is
                // cleared before saving.
                if (!scheduleModel.DeliveryOption.Split(',').Contains(((int)DeliveryOption.SharePoint).ToString()))
                {
                    scheduleModel.RecipientsId = string.Empty;
                }

                // The returned model replaces the posted one, so the response carries the stored
                // ScheduleId and enabled state.
                scheduleModel = serviceChannel.SaveSchedule(messageDetail, scheduleModel, userModel.OrganizationConfiguration.TimezoneName);
                // A schedule that is disabled after saving counts as a deletion, and this literal
                // message is the marker the two checks below test.
                schedularMessage = scheduleModel.ScheduleIsEnabled ? Resources.DataArchival_SuccessMsg : "Schedule delete.";
                if ((schedularMessage == "Schedule delete.") && (reportschedule == true))
                {
                    Session["ScheduleDeleteFlag"] = true;
                }

                // The update flag needs a name other than the empty string, a schedule that was
                // not deleted, and a call from the report screen.
                if (((scheduleModel.ScheduleName != "") && (schedularMessage != "Schedule delete.")) && (reportschedule == true))
                {
                    Session["ScheduleUpdateFlag"] = true;
                }
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "ScheduleReportController.SaveReportSchedule");
            }
            // The error field always starts with "error: ", so on success it holds just that
            // prefix.
            return Json(new { commandStatus = scheduleModel.ScheduleIsEnabled, scheduleId = scheduleModel.ScheduleId, error = "error: " + error, schedularMessage = schedularMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This method Read Schedule and give response in Json
        /// </summary>
        /// <param name="reportId">reportId</param>
        /// <returns>Schedule read result</returns>
        public JsonResult GetReportSchedule(int reportId)
        {
            string error = string.Empty;
            GenericScheduleModel singleScheduleModel = null;

            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error1) => { return error1 == System.Net.Security.SslPolicyErrors.None; };
                UserModel userModel = (UserModel)Session["LoggedInUser"];
                IScheduleService serviceChannel = ServiceHelper.GetServiceChannel<IScheduleService>();
                // If this call throws, scheduleDetails goes back as null alongside the logged
                // error text.
                singleScheduleModel = serviceChannel.GetScheduleBySourceId(messageDetail, userModel.OrganizationConfiguration.OrganizationId, reportId, (int)SourceType.Report);
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "ScheduleReportController.SaveReportSchedule");
            }

            return Json(new { error = "error: " + error, scheduleDetails = singleScheduleModel }, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// This method reads the active report recipients and gives response in Json
        /// </summary>
        /// <param name="reportId">reportId</param>
        /// <returns>Active recipients</returns>
        //Get the active report recipient
        [HttpPost]
        public JsonResult GetActiveEmailReportLocation(int reportId)
        {
            UserModel userModel = (UserModel)Session["LoggedInUser"];
            IScheduleService serviceChannel = ServiceHelper.GetServiceChannel<IScheduleService>();
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, err) => { return err == System.Net.Security.SslPolicyErrors.None; };
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            // There is no try/catch here, so a missing session user or a service failure
            // propagates out of the action.
            List<UserListModel> result = serviceChannel.GetActiveUserByReportId(userModel.OrganizationConfiguration.OrganizationId, reportId);

            return Json(new { result = result }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult ValidatePath(string path)
        {
            //Check Path exists
            bool IsExists = CommonFunctions.ValidatePath(path);

            return Json(new { IsExists = IsExists }, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
