/*
 * Builds the sample-plan location tree as JSON for the client, in two flavours: one from the
 * request test points in session and one from the in-plan selected test points. Each endpoint gets
 * the flat location list, picks root locations (ParentLocationId 0), narrowed by the user's plant
 * filter when one is set, and passes them to a recursive builder. The builder links children onto
 * the same LocationModel objects it is given. It then attaches test points through
 * ConvertTestPointVMToModel. The request endpoint also writes the location list into the
 * SamplePlanDetails session object, so that entry must already exist before it is called.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.UI.WebControls;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class SamplePlanController : BaseController
    {
        #region Plan Combined refreshed tree -Request
        /// <summary>
        /// Returns the request tree plus the flat location list. It stores the tree in
        /// combinedTreeDataSource and the locations in the session sample-plan model. Any failure,
        /// including a missing session entry, becomes an error JSON instead of an HTTP error.
        /// </summary>
        [HttpPost]

        public JsonResult GetRefreshedCombinedTree()
        {
            List<LocationModel> MasterParentLocations = new List<LocationModel>();
            List<LocationModel> masterLocations = new List<LocationModel>();
            List<TestPointTestPlanModel> masterTestpointDetails = new List<TestPointTestPlanModel>();
            var listSamplePlanModel = new ListSamplePlanModel();
            string logMessage = string.Empty;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cInfo = System.Globalization.CultureInfo.CurrentCulture;
                var user = (UserModel)Session["LoggedInUser"];
                var testPointServiceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();

                // A cached location list in session is reused. When there is none, the service is
                // called, and the fresh list is not written back to LocationMaster here.
                if (Session["LocationMaster"] == null)
                {
                    var locationChannel = ServiceHelper.GetServiceChannel<ILocationService>();
                    masterLocations = locationChannel.GetLocationDetail(messageDetail, cInfo.Name).ToList();
                }
                else
                {
                    masterLocations = (List<LocationModel>)Session["LocationMaster"];
                }
                // With no cached test points, the list stays empty and the tree holds only
                // locations.
                if (Session["SP_TestPointResult"] != null)
                {
                    masterTestpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];
                }
                // Roots are narrowed to the user's plants only when both DashboardFilter and
                // LocationPlantArray are set; otherwise every root location is used. Deleted roots
                // are not excluded at this level.
                if (user.DashboardFilter != null)
                {
                    if (user.DashboardFilter.LocationPlantArray != null)
                    {
                        // Example: with LocationPlantArray {5} and roots 5 and 7, only location 5
                        // becomes a root. A location 5 with a non-zero parent is never a root.
                        MasterParentLocations = masterLocations.Where(x => user.DashboardFilter.LocationPlantArray.ToList().Contains(x.LocationId)
                        && x.ParentLocationId == 0).ToList();
                    }
                    else
                    {
                        MasterParentLocations = masterLocations.FindAll(current => current.ParentLocationId == 0);
                    }
                }
                else
                {
                    MasterParentLocations = masterLocations.FindAll(current => current.ParentLocationId == 0);
                }
                // The builder sets Children and HasChildren on the shared location objects
                // themselves, so masterLocations (and a session-cached list) carries the built
                // links afterwards.
                combinedTreeDataSource = GetHasChildrenValueOfLocationModel(MasterParentLocations, masterLocations, masterTestpointDetails);

                // The sample-plan model is created on first use; afterwards only its Locations
                // list is replaced.
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel == null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = listSamplePlanModel;
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.Locations = masterLocations;
                }
                else
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.Locations = masterLocations;
                }

                // masterLocations is serialised alongside the tree, and its objects already hold
                // the Children set by the builder.
                JsonResult result = Json(new { combinedTreeDataSource, masterLocations }, JsonRequestBehavior.AllowGet);
                // The JSON length cap is raised far above the serializer's default, so large trees
                // serialise instead of failing.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                logMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetRefreshedCombinedTree");
                return Json(new { error = logMessage });
            }
        }
        #endregion

        #region Plan Combined refreshed tree -InPlan 
        /// <summary>
        /// Returns the in-plan tree, the flat location list and isAlreadySelected. It differs from
        /// the request endpoint in its test-point source and in always querying the location
        /// service.
        /// </summary>
        [HttpPost]

        public JsonResult GetRefreshedCombinedTreeInPlan()
        {
            List<LocationModel> MasterParentLocations = new List<LocationModel>();
            List<LocationModel> masterLocations = new List<LocationModel>();
            List<TestPointTestPlanModel> masterTestpointDetails = new List<TestPointTestPlanModel>();
            var listSamplePlanModel = new ListSamplePlanModel();
            string logMessage = string.Empty;
            var isAlreadySelected = false;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cInfo = System.Globalization.CultureInfo.CurrentCulture;
                var user = (UserModel)Session["LoggedInUser"];
                var testPointServiceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();

                // Locations are always fetched fresh here, so the in-plan tree never reuses the
                // LocationMaster cache.
                var locationChannel = ServiceHelper.GetServiceChannel<ILocationService>();
                masterLocations = locationChannel.GetLocationDetail(messageDetail, cInfo.Name).ToList();

                // Selected test points come from their own session key; when it is absent the list
                // stays empty.
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    masterTestpointDetails = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                }
                if (masterTestpointDetails != null)
                {
                    if (user.DashboardFilter != null)
                    {
                        if (user.DashboardFilter.LocationPlantArray != null)
                        {
                            MasterParentLocations = masterLocations.Where(x => user.DashboardFilter.LocationPlantArray.ToList().Contains(x.LocationId)
                            && x.ParentLocationId == 0).ToList();
                        }
                        else
                        {
                            MasterParentLocations = masterLocations.FindAll(current => current.ParentLocationId == 0).ToList();
                        }
                    }
                    else
                    {
                        MasterParentLocations = masterLocations.FindAll(current => current.ParentLocationId == 0).ToList();
                    }
                    // The result goes to combinedTreeDataSourceInPlan rather than the request
                    // field.
                    combinedTreeDataSourceInPlan = GetHasChildrenValueOfSPLocationModel(MasterParentLocations, masterLocations, masterTestpointDetails);
                }
                // True when at least one selected test point has Active status. An empty list
                // gives false.
                isAlreadySelected = masterTestpointDetails.Any(e => e.Status == (int)TestpointStatus.Active);
                JsonResult result = Json(new { combinedTreeDataSourceInPlan, masterLocations, isAlreadySelected }, JsonRequestBehavior.AllowGet);
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                logMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetRefreshedCombinedTree");
                return Json(new { error = logMessage });
            }
        }
        #endregion

        #region Plant refreshed tree -Request
        /// <summary>
        /// Recursively links each location to its non-deleted children and that location's
        /// TestPointModel entries. It works in place and returns the same list it was given.
        /// </summary>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(List<LocationModel> locations, List<LocationModel> allLocations, List<TestPointModel> testpointDetails)
        {
            List<LocationModel> subLocations = new List<LocationModel>();
            List<TestPointModel> subTestpointDetails = new List<TestPointModel>();
            foreach (var location in locations)
            {
                // Children starts as an empty list, so a leaf serialises with an empty collection
                // rather than null.
                location.Children = new List<LocationModel>();
                // Children are matched by ParentLocationId, and deleted ones are skipped. Example:
                // A(1, parent 0), B(2, parent 1) and deleted C(3, parent 1) give A.Children = [B]
                // and HasChildren true.
                subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                subTestpointDetails = testpointDetails.Where(tp => tp.LocationId == location.LocationId).ToList();
                if (subLocations.Count > 0)
                {
                    location.Children = subLocations;
                    location.HasChildren = true;
                }
                // When the location has test points, Children is replaced by the converted result
                // built from both the child locations and those test points.
                if (subTestpointDetails.Count > 0)
                {
                    location.Children = ConvertTestPointVMToModel(subLocations, subTestpointDetails);
                    location.HasChildren = true;
                }
                if (subLocations.Count > 0)
                {
                    // The children are queried again and recursed into, so every level below is
                    // linked too. A parent cycle in the data would recurse without end.
                    subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                    GetHasChildrenValueOfLocationModel(subLocations, allLocations, testpointDetails);
                }
            }
            // The caller gets back its own list, now linked.
            return locations;
        }
        #endregion

        #region Plant refreshed tree -Request
        /// <summary>
        /// Same walk as the TestPointModel overload, but over TestPointTestPlanModel entries. The
        /// request endpoint uses this one.
        /// </summary>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(List<LocationModel> locations, List<LocationModel> allLocations, List<TestPointTestPlanModel> testpointDetails)
        {
            List<LocationModel> subLocations = new List<LocationModel>();
            List<TestPointTestPlanModel> subTestpointDetails = new List<TestPointTestPlanModel>();
            foreach (var location in locations)
            {
                location.Children = new List<LocationModel>();
                subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                subTestpointDetails = testpointDetails.Where(tp => tp.LocationId == location.LocationId).ToList();
                if (subLocations.Count > 0)
                {
                    location.Children = subLocations;
                    location.HasChildren = true;
                }
                if (subTestpointDetails.Count > 0)
                {
                    location.Children = ConvertTestPointVMToModel(subLocations, subTestpointDetails);
                    location.HasChildren = true;
                }
                if (subLocations.Count > 0)
                {
                    subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                    GetHasChildrenValueOfLocationModel(subLocations, allLocations, testpointDetails);
                }
            }
            return locations;
        }
        #endregion

        #region Plant refreshed tree -InPlan
        /// <summary>
        /// In-plan builder with the same steps as the TestPointTestPlanModel overload; it recurses
        /// into itself rather than the request version.
        /// </summary>
        public List<LocationModel> GetHasChildrenValueOfSPLocationModel(List<LocationModel> locations, List<LocationModel> allLocations, List<TestPointTestPlanModel> testpointDetails)
        {
            List<LocationModel> subLocations = new List<LocationModel>();
            List<TestPointTestPlanModel> subTestpointDetails = new List<TestPointTestPlanModel>();
            foreach (var location in locations)
            {
                location.Children = new List<LocationModel>();
                subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                subTestpointDetails = testpointDetails.Where(tp => tp.LocationId == location.LocationId).ToList();
                if (subLocations.Count > 0)
                {
                    location.Children = subLocations;
                    location.HasChildren = true;
                }
                if (subTestpointDetails.Count > 0)
                {
                    location.Children = ConvertTestPointVMToModel(subLocations, subTestpointDetails);
                    location.HasChildren = true;
                }
                if (subLocations.Count > 0)
                {
                    subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                    GetHasChildrenValueOfSPLocationModel(subLocations, allLocations, testpointDetails);
                }
            }
            return locations;
        }
        #endregion

        #region Plant refreshed tree -Request Paging
        /// <summary>
        /// Builds the hierarchy from locations alone, with no test points. A location's Children is
        /// either an empty list or its non-deleted child locations.
        /// </summary>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(List<LocationModel> locations, List<LocationModel> allLocations)
        {
            List<LocationModel> subLocations = new List<LocationModel>();
            foreach (var location in locations)
            {
                location.Children = new List<LocationModel>();
                subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                if (subLocations.Count > 0)
                {
                    location.Children = subLocations;
                    location.HasChildren = true;
                }
                if (subLocations.Count > 0)
                {
                    subLocations = allLocations.Where(loc => loc.ParentLocationId == location.LocationId && loc.State != (int)State.Deleted).ToList();
                    // Recursion stops at locations whose children are all deleted or absent,
                    // because subLocations is then empty.
                    GetHasChildrenValueOfLocationModel(subLocations, allLocations);
                }
            }
            return locations;
        }
        #endregion
    }
}
