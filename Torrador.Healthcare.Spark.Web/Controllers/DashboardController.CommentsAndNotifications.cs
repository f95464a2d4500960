/*
 * Controller actions that show and save comments on test results and that clear notification popup
 * flags kept in session. AddResultComment splits tilde-delimited strings from the client into
 * ViewBag fields, fetches location-wise comments from the organization service and renders the
 * view. That view can post the comment to AddResultCommentsData, which saves it through the
 * dashboard service and answers with JSON. updateNotificationStatus clears one flag on the
 * session's popup model.
 */
using System;
using System.Web.Mvc;
using System.Web;
using System.Collections.Generic;
using System.ServiceModel;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using ImageResizer;
using System.Globalization;
using System.Linq;
using System.Net.Security;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    public partial class DashboardController : BaseController
    {
        /// <summary>
        /// The field order in data depends on fromLocation, so both callers must send the layout
        /// that matches their branch.
        /// </summary>
        public ActionResult AddResultComment(string timeZone, string samplePlanId, string location, string resultId, string data, string fromLocation)
        {
            List<KeyValuePair<int, string>> comments = new List<KeyValuePair<int, string>>();
            string errorMsg = string.Empty;
            try
            {
                ViewBag.ResultID = resultId.Replace("-", "");
                // Asterisks become '#' before splitting, and the retest field drops '#' again
                // below.
                data = data.Replace("*", "#");
                string[] temp = data.Split('~');
                // If fromLocation matches neither resource string, no result fields are set on
                // ViewBag, though location, plan and comments still are.
                if (fromLocation == Resources.Dashboard)
                {
                    ViewBag.TestPointName = temp[2];
                    ViewBag.TesttypeName = temp[3];
                    ViewBag.ResultText = temp[4];
                    ViewBag.ResultVal = temp[5];
                    // Keeps the text after the last '(' and turns ')' into a space, so "Zone
                    // (UTC)" yields "UTC ".
                    string timezone = timeZone.Split('(').Last().Replace(')', ' ');
                    ViewBag.Date = temp[0] + " " + Resources.at_Text + " " + temp[1] + " " + timezone;
                    string retestval = temp[6].Replace("#", "");
                    if (retestval == "-")
                    {
                        ViewBag.RetestVal = retestval;
                    }
                    else
                    {
                        ViewBag.RetestVal = retestval;
                    }
                }
                else if (fromLocation == Resources.Menu_Reports)
                {
                    ViewBag.TestPointName = temp[0];
                    ViewBag.TesttypeName = temp[1];
                    ViewBag.ResultText = temp[5];
                    ViewBag.ResultVal = temp[4];
                    ViewBag.Date = temp[2] + " " + Resources.at_Text + " " + temp[3];
                    // A retest value of "0" from reports is shown as "-".
                    if (temp[6] == "0")
                    {
                        ViewBag.RetestVal = "-";
                    }
                    else
                    {
                        ViewBag.RetestVal = temp[6];
                    }
                }
                // location is "name~hierarchy"; the hierarchy gets spaces around each '>' for
                // display.
                string[] arrLocation = location.Split('~');
                ViewBag.LocationName = arrLocation[0];
                string locationHierarchy = arrLocation[1].Replace(">", " > ");
                ViewBag.LocationHierarchy = locationHierarchy;
                string testingLocation = "";
                // The literal text "null" marks a location with no hierarchy, so its own name is
                // the testing location.
                if (locationHierarchy == "null")
                {
                    testingLocation = arrLocation[0];
                }
                else
                {
                    // Takes the top-level segment; "A>B" becomes "A > B", so the segment is "A "
                    // with its trailing space.
                    testingLocation = locationHierarchy.Split('>').First();
                }
                // samplePlanId is "plan_measurement"; a value without '_' throws here.
                string[] arrSamplePlanData = samplePlanId.Split('_');
                ViewBag.SamplePlanId = arrSamplePlanData[0];
                ViewBag.MeasurementId = arrSamplePlanData[1];
                IOrganizationService serviceChannel = ServiceHelper.GetServiceChannel<IOrganizationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                comments = serviceChannel.GetLocationwiseCapaComments(messageDetail, testingLocation);
                ViewBag.Comments = comments;
            }
            catch (Exception ex)
            {
                // Any failure, including too few fields in the split input, is logged and the
                // action returns null instead of a view.
                CommonFunctions.LogException(ex, "DashboardController.AddResultComment");
                return null;
            }
            return View();
        }

        public JsonResult AddResultCommentsData(int ResultId, int SamplePlanId, int MeasurementId, string CommentText)
        {
            string msg = string.Empty;
            string errorMsg = string.Empty;
            try
            {
                IDashboardService serviceChannel = ServiceHelper.GetServiceChannel<IDashboardService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // The current culture's name is passed so the service gets the caller's locale
                // with the comment.
                CultureInfo loc = CultureInfo.CurrentCulture;
                if (serviceChannel.AddResultComment(messageDetail, loc.Name, ResultId, SamplePlanId, MeasurementId, CommentText))
                {
                    msg = Resources.CapaComment_DataSaved;
                }
                else
                {
                    errorMsg = Resources.General_Exception;
                }
            }
            catch (Exception ex)
            {
                errorMsg = CommonFunctions.LogException(ex, "DashboardController.AddResultCommentsData");
            }
            // Success carries a message only when the service returned true; otherwise Error holds
            // the general message or whatever LogException returned.
            return Json(new { Error = errorMsg, Success = msg }, JsonRequestBehavior.AllowGet);
        }

        public void updateNotificationStatus(string section)
        {
            // Assumes the popup model is already in session; a missing entry is null and throws
            // when a known section is set.
            NotificationModelForUser notificationPopupStatus = (NotificationModelForUser)Session["NotificationPopupStatus"];
            switch (section)
            {
                case "Location":
                    notificationPopupStatus.DisplayLocationPopup = false;
                    break;
                case "TestPoint":
                    notificationPopupStatus.DisplayTestPointPopup = false;
                    break;
                case "TestType":
                    notificationPopupStatus.DisplayTestTypePopup = false;
                    break;
                case "Chemical":
                    notificationPopupStatus.DisplayCleaningChemicalPopup = false;
                    break;
                // Several testing sections share one flag, so clearing any of them hides that
                // shared popup.
                case "SamplePlan":
                case "Comment":
                case "LmTestPoint":
                    notificationPopupStatus.DisplayLMTestingSectionPopup = false;
                    break;
                case "Luminometer":
                case "User":
                case "Roles":
                case "LmLocation":
                    notificationPopupStatus.DisplayLMManageSectionPopup = false;
                    break;
            }
            // Written back even when section matched no case, leaving the flags as they were.
            Session["NotificationPopupStatus"] = notificationPopupStatus;
        }
    }
}
