/*
 * Serves the sample plan list and schedule screens, plus a JSON endpoint that feeds the
 * randomization section. All three depend on the "SamplePlanDetails" session entry: List clears
 * it, while Schedule and PopulateTestPlanDetails read it. Schedule sends the user back to List
 * when the entry or its plan model is missing. Both Schedule and PopulateTestPlanDetails call
 * UpdateTestPointSessions before they read test points, so they see refreshed data. Two private
 * helpers store and read the whole plan list under the "AllSamplePlans" session key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.SessionState;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        /// <summary>
        /// Action return to list view of sample plan screen.
        /// </summary>
        /// <returns>List ActionResult</returns>
        public ActionResult List()
        {
            PermissionLevel permissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.SPARK_SAMPLE_PLAN);
            ViewBag.Permission = permissionLevel;
            if (permissionLevel == PermissionLevel.None)
            {
                Response.Redirect("~/home/unauthorized");
            }
            // Clearing the working plan here means a later Schedule request made before a plan is
            // chosen again finds no entry and redirects back to this list.
            Session["SamplePlanDetails"] = null;
            UserModel loginUser = ((UserModel)Session["LoggedInUser"]);

            if (loginUser.OldDashboardFilter != null)
            {
                this.CopyOldDashboardFilter();
            }

            // Import defaults to off and is turned on only for the Edit permission level, so any
            // other level that passes the check above leaves it false.
            ViewBag.AllowImport = false;
            if (permissionLevel == PermissionLevel.Edit)
            {
                ViewBag.AllowImport = true;
            }

            ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();

            ViewBag.FilterStatus = CommonFunctions.GetEnumFilterStatus();

            CommonFunctions.RedirectToStep(8);    //Review step

            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            string companyCode = CommonFunctions.GetLanguageInformation(loginUser);

            bool isDeleteObject = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>().GetOrganizationConfigurationDeleteObjectValue(messageDetail, companyCode);
            bool inactiveStatus = ServiceHelper.GetServiceChannel<ISamplePlanService>().GetSamplePlanInactiveStatus(messageDetail, companyCode);

            // Deleting is enabled only when both service flags are true. For example,
            // isDeleteObject true with inactiveStatus false takes the second branch and gives
            // false; the first flag false gives false whatever the second is.
            if (!isDeleteObject)
            {
                ViewBag.isdeleteObject = false;
            }

            else if (!inactiveStatus)
            {
                ViewBag.isdeleteObject = false;
            }
            else
            {
                ViewBag.isdeleteObject = true;
            }

            ViewBag.LevelOne = GetLevelOneName();
            return View();
        }

        /// <summary>
        /// Action return to list view of schedule sample plan screen.
        /// </summary>
        /// <returns>List ActionResult</returns>
        public ActionResult Schedule(bool isSamplePlanToEdit = false, bool previousStateModified = false)
        {
            PermissionLevel permissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.SPARK_SAMPLE_PLAN);
            ViewBag.previousStateModified = previousStateModified;
            // The working plan must already be in session. A null entry, or an entry whose
            // SamplePlanModel is null, both send the user back to List before any ViewBag value
            // below is set.
            if (Session["SamplePlanDetails"] == null)
            {
                return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
            }
            else if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
            {
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName != null)
                {
                    ViewBag.PlanName = Convert.ToString(((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName).Trim();
                }
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints != null)
                {
                    // When TestPoints is null, CountTestPointsInPlan is never assigned, so the
                    // view must cope with a missing value.
                    ViewBag.CountTestPointsInPlan = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Count();
                }
                ViewBag.TestPlanStatus = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanStatus;                
            }
            else
            {
                return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
            }

            ViewBag.Permission = permissionLevel;
           
            // Without the parameter, Peek reads the stored flag but keeps it in TempData so it
            // survives later requests. With the parameter, the flag is stored so later calls that
            // omit it still open in edit mode.
            if (!isSamplePlanToEdit)
            {                
                ViewBag.IsSamplePlanToEdit = TempData.Peek("IsSamplePlanToEdit"); 
            }
            else
            {
                TempData["IsSamplePlanToEdit"] = true;
                ViewBag.IsSamplePlanToEdit = true;
            }

            UpdateTestPointSessions(); //Updates the Test Points Sessions List if the dashboard list is different.
            ViewBag.SchedulePattern = CommonFunctions.GetEnumSchedulePattern();
            ViewBag.MonthlySchedulePattern = CommonFunctions.GetEnumMonthlySchedulePattern();
            return View();
        }

        /// <summary>
        /// Store the all the samples plans in session
        /// </summary>
        /// <param name="samplePlans">List - List of samples plans</param>
        private void SetAllSamplePlansInSession(List<ListSamplePlanModel> samplePlans)
        {
            // Stores the list reference under "AllSamplePlans", the key that
            // GetAllSamplesPlansFromSession reads back.
            Session["AllSamplePlans"] = samplePlans;
        }

        /// <summary>
        /// Set all the sample plans in page variable from session
        /// </summary>
        private void GetAllSamplesPlansFromSession()
        {
            // Loads the stored list into the samplePlans field. The field becomes null if nothing
            // was stored under the key.
            samplePlans = (List<ListSamplePlanModel>)Session["AllSamplePlans"];
        }

        /// <summary>
        /// Grabs all information needed from session to update UI on Randomization section to correctly show the sample plan.
        /// </summary>
        [HttpPost]
        public JsonResult PopulateTestPlanDetails()
        {
            string displayMessage = string.Empty;
            RandomizationSamplePlanModel randomizationSamplePlanModel = new RandomizationSamplePlanModel();
            try
            {
                // Refreshing first ensures the TestPoints list read on the next line reflects the
                // current dashboard list.
                UpdateTestPointSessions(); //Updates the Test Points Sessions List if the dashboard list is different.
                List<SamplePlanTestPointModel> sampleTestPointsList = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;
                randomizationSamplePlanModel.TestPoints = ConvertSamplePlanTPToRandomizationSamplePlanModel(sampleTestPointsList);
                // Counts the test points whose IsRandom is false. For example, 5 points with 2
                // random give 3, and this is sent as CountRandomFixedTestPoints.
                int countRandomTPs = randomizationSamplePlanModel.TestPoints.Where(exp => exp.IsRandom == false).Count();
                bool isRandomizationApplicable = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.IsRandomizationApplicable;

                // The response combines the converted test points and their counts with flags, the
                // random point count and the schedule, all read straight from the session plan
                // model.
                return Json(new
                {
                    samplePlanTP = randomizationSamplePlanModel.TestPoints,
                    isRandomizationApplicable = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.IsRandomizationApplicable,
                    isScheduleApplicable = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.IsScheduleApplicable,
                    NoRepeat = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.IsNoRepeat,
                    CountTestPoints = randomizationSamplePlanModel.TestPoints.Count,
                    CountRandomFixedTestPoints = countRandomTPs,
                    RandomPointCount = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.RandomPointCount,
                    ScheduleInformation = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan
                });
            }
            catch (Exception exception)
            {
                // Any failure, including a missing session entry or plan model above, is logged.
                // The returned message is sent to the client with an empty Url instead of plan
                // data.
                displayMessage = CommonFunctions.LogException(exception, "SamplePlanController.PopulateTestPlanDetails");
                return Json(new { Message = displayMessage, Url = string.Empty }, JsonRequestBehavior.DenyGet);
            }
        }
    }
}
