namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    #region using

    using Microsoft.Reporting.WebForms;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.Controllers;
    using Torrador.Healthcare.Spark.Web.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Globalization;
    #endregion using

    /// <summary>
    /// Sample Plan Controller
    /// </summary>
    [Torrador.Healthcare.Spark.Web.App_Code.SessionFilter]
    public partial class SamplePlanController : App_Code.BaseController
    {
        public int samplePlanId;

        /// <summary>
        /// This action result is used to create a new Sample Plan.
        /// </summary>
        /// <returns>Action Type</returns>
        public ActionResult Create(bool isAlreadyModified = false)
        {
            try
            {
                List<LocationModel> master_LocationResults = new List<LocationModel>();

                #region Page Permissions

                //First view bag is used in the master to take care of header showing to diffrent user roles. if other view bags are there page title will not match.
                Torrador.Healthcare.Spark.Common.PermissionLevel samplePlanPermission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.SamplePlanManagement);
                //Check DEfine Testpoint Permssion to see wether contents of define Pass/Fail are Editable or viewable.
                Torrador.Healthcare.Spark.Common.PermissionLevel defineTestPointsPermission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.DEFINETESTPOINTS);

                ViewBag.Permission = samplePlanPermission;

                // Pass/fail criteria rights are checked separately from plan rights, so a user may
                // edit a plan but only view its criteria.
                ViewBag.testpointPermission = defineTestPointsPermission;

                #endregion Page Permissions

                ILocationService locationServiceChannel = App_Code.ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail message = Torrador.Healthcare.Spark.Web.CommonFunctions.GetMessageDetailInstance(false);
                // Get the location base on client (culture-specific)
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CurrentCulture;
                master_LocationResults = locationServiceChannel.GetLocationDetail(message, cult.Name).ToList();
                // The list is cached in the session using the culture of this request. A later
                // change of language keeps the old names until Create runs again.
                Session["LocationMaster"] = master_LocationResults;
                // Cleared on every entry to Create so a test point result picked during an earlier
                // visit in this session is not carried into the new plan.
                Session["SP_SelectedTestPointResult"] = null;

                // The session draft survives across requests. On the first visit it is seeded from
                // sessionDataObject. On later visits the name and description already entered are
                // restored, trimmed, with the invalid-name flag, so a return to this page keeps
                // the user's input.
                if (this.Session["SamplePlanDetails"] == null)
                {
                    this.Session["SamplePlanDetails"] = this.sessionDataObject;
                }
                else if (((Torrador.Healthcare.Spark.Model.StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel != null)
                {
                    if (((Torrador.Healthcare.Spark.Model.StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName != null)
                        ViewBag.PlanName = Convert.ToString(((Torrador.Healthcare.Spark.Model.StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName).Trim();
                    if (((Torrador.Healthcare.Spark.Model.StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPlanDescription != null)
                        ViewBag.PlanDesc = Convert.ToString(((Torrador.Healthcare.Spark.Model.StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPlanDescription).Trim();
                    ViewBag.IsPlanNameInvalid = ((Torrador.Healthcare.Spark.Model.StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.IsPlanNameInvalid;
                }

                ViewBag.Title = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.SamplePlan_Management;
                ViewBag.Heading = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.CreateNewSample_Plan;
                ViewBag.BreadCrumbFirstStep = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.CreateText;
                ViewBag.SamplePlanStatus = (short)FilterRecords.All;
                ViewBag.IsSamplePlanToEdit = false;
                ViewBag.isAlreadyModified = isAlreadyModified;
                // TempData holds this flag only for the next request.
                TempData["IsSamplePlanToEdit"] = false;
                this.PopulateTestPointGridsOfPage();

                return this.View();
            }
            catch (Exception ex)
            {
                string exMessage = CommonFunctions.LogException(ex, "SamplePlan.Create");
                // JsonRequestBehavior.AllowGet is required because Create is reached by GET, and
                // MVC refuses JSON on a GET without it. The caller gets the logged message as JSON
                // instead of the page.
                return this.Json(new Result<string>(exMessage), JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Only the plan permission is set here. Unlike Create, this action has no exception
        /// handling.
        /// </summary>
        public ActionResult ApplyPassFailCriteria()
        {
            #region Page Permissions

            //First view bag is used in the master to take care of header showing to diffrent user roles. if other view bags are there page title will not match.
            Torrador.Healthcare.Spark.Common.PermissionLevel samplePlanPermission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.SamplePlanManagement);

            ViewBag.Permission = samplePlanPermission;

            #endregion Page Permissions
            return View();
        }
    }
}
