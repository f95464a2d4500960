/*
 * Manages sample plan batch editing and user assignment through session state. Two JSON actions
 * change the batch-edit list under "SamplePlansToEdit": one removes a single plan, the other
 * clears the list. AssignUser builds its page from the plan stored under "SamplePlanDetails",
 * which must be set before it is called or it redirects to the sample plan list. It also reads and
 * then clears one-shot session values. Index loads status choices and clears a set of session keys
 * before showing the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// This class is for Sample Plan .
    /// </summary>
    public partial class SamplePlanController : BaseController
    {
        [System.Web.Mvc.HttpPost]
        //To remove Sampleplan in batch edit
        public JsonResult RemoveSamplePlanFromBatchEdit(int samplePlanId)
        {
            string error = String.Empty;

            try
            {
                // Reads the batch-edit list that ResetSessionBatchEdit clears. Single needs
                // exactly one plan with this id, so a null list, no match or two matches throws
                // and is caught below, and the list is not stored back.
                List<SamplePlanBatchEditModel> deletedSamplePlanId = (List<SamplePlanBatchEditModel>)Session["SamplePlansToEdit"];
                var removeSamplePlanModel = deletedSamplePlanId.Single(ex =>ex.SamplePlanId == samplePlanId);
                deletedSamplePlanId.Remove(removeSamplePlanModel);
                // The shortened list is stored back under the same key, so later batch-edit
                // requests see it.
                Session["SamplePlansToEdit"] = deletedSamplePlanId;
            }
            catch (Exception ex)
            {
                // The logged text becomes the Error field. An empty Error tells the caller the
                // removal worked.
                error = CommonFunctions.LogException(ex, "SamplePlanController.RemoveSamplePlanFromBatchEdit");
            }

            return Json(new
            {
                Error = error,
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To reset session in batch edit .
        /// </summary>
        /// <returns></returns>
        public JsonResult ResetSessionBatchEdit()
        {
            string message = string.Empty;
            string error = string.Empty;

            try
            {
                ViewBag.fromLocation = "";
                // Nulling the key drops every plan queued for batch edit. A later
                // RemoveSamplePlanFromBatchEdit call then fails on the null list and returns an
                // error.
                Session["SamplePlansToEdit"] = null;
                message = "Sucessfully Reset!";
            }
            catch (FaultException ex)
            {
                // A FaultException's message is returned as it is, without logging. Any other
                // exception is logged and its logged text returned.
                error = ex.Message;
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "SamplePlanController.ResetSession");
            }


            return this.Json(new
            {
                Error = error,
                Message = message,
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To display list of users to assign to specific sample plans.
        /// </summary>
        /// <returns>List of users to show</returns>
        public ActionResult AssignUser(bool isSamplePlanToEdit = false, bool previousStateModified = false)
        {
            var permission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.BenchmarkTestPlanFeatureId);
            ViewBag.previousStateModified = previousStateModified;
            if (Session["SamplePlanDetails"] == null)
            {
                // The page cannot be built without the stored plan details. If they or their
                // SamplePlanModel are missing, the user is sent back to the sample plan list.
                return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
            }

            if (((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel != null)
            {
                if (((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel.TestPlanName != null)
                {
                    ViewBag.PlanName = Convert.ToString(((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel.TestPlanName).Trim();
                }

                var selectedTestPlanStatus = ((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel.TestPlanStatus;
                ViewBag.TestPlanStatus = ((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel.TestPlanStatus;
            }
            else
            {
                return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
            }

            if (((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel != null && ((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel.AssignedUsers != null)
            {
                // Preselected users are the ids of the plan's assigned users. For example,
                // assigned users 4 and 9 give the list [4, 9].
                ViewBag.usersSelected = ((StaticSessionDataDetails)(Session["SamplePlanDetails"])).SamplePlanModel.AssignedUsers.Select(user => user.UserId).ToList();
            }


            ViewBag.Permission = permission;
            // The users the plan can have (the page's list of available users, loaded with it; none
            // while the plan has no test point).
            ViewBag.AvailableUsers = new System.Web.Routing.RouteValueDictionary(this.PopulateAvailableUsers(true, new PageModel { PageNumber = 1 }, null, false).Data)["assignedUserList"];
            // Without the flag, Peek reads any earlier edit-mode flag and keeps it in TempData for
            // later requests. Passing true stores the flag there for them.
            if (isSamplePlanToEdit == false)
            {
                ViewBag.IsSamplePlanToEdit = TempData.Peek("IsSamplePlanToEdit");
            }
            else
            {
                TempData["IsSamplePlanToEdit"] = true;
                ViewBag.IsSamplePlanToEdit = true;
            }

            // The assigned users and back-click values last for one showing of this page. They are
            // copied into ViewBag here and cleared just below.
            if (Session["Sp_AssignedUsers"] != null)
            {
                ViewBag.AssignedUsers = (List<int>)Session["Sp_AssignedUsers"];
            }

            if (Session["Sp_BackClicked"] != null)
            {
                ViewBag.IsBackClicked = (bool)Session["Sp_BackClicked"];
            }
            else
            {
                // With no stored back-click value, the page treats the back button as not clicked.
                ViewBag.IsBackClicked = false;
            }

            Session["Sp_AssignedUsers"] = null;
            Session["Sp_BackClicked"] = null;

            return View();
        }

        /// <summary>
        /// To display list of Sample Plans
        /// </summary>
        /// <returns>List of Sample Plans</returns>
        public ActionResult Index()
        {
            ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
            ViewBag.FilterStatus = CommonFunctions.GetEnumFilterStatus();
            // Entering the list page clears these session keys, so values stored by earlier steps
            // do not carry into this visit.
            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;
            return View();

        }

    }
}
