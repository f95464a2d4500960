/*
 * Serves JSON for the sample plan screen's location tree, in which each test point is a node whose
 * id is its test point id plus 100000, placed under the location it belongs to. The add and remove
 * actions first update session state through UpdateSessionByLocation, then load every location
 * from the location service and read the test point results from Session["SP_TestPointResult"].
 * They pick root locations (ParentLocationId 0), narrowed to the dashboard's plant selection when
 * one exists, and rebuild the tree into the shared combinedTreeDataSource field, which every
 * action returns with a message and an error string. The remaining helpers convert between test
 * point and node models in both directions, and add or remove child nodes in place by walking the
 * tree recursively.
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    #region Namespace
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IdentityModel.Selectors;
    using System.IO.Compression;
    using System.Linq;
    using System.Net.Mail;
    using System.Net.Security;
    using System.ServiceModel;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.ModelBinding;
    using System.Web.Security;
    using Kendo.Mvc.Extensions;
    using Kendo.Mvc.UI;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Torrador.Healthcare.Spark.Web.App_LocalResources;

    #endregion Namespace

    /// <summary>
    /// SamplePlanController
    /// </summary>
    public partial class SamplePlanController : BaseController
    {
        /// <summary>
        /// Refreshes the data source of tree.
        /// </summary>
        /// <param name="selectedTestPoints">The selected test points.</param>
        /// <param name="selectedLocationId">Location Identifier</param>
        /// <returns></returns>
        public JsonResult RefreshDataSourceOfTreeAfterRemove(List<int> selectedTestPoints, int[] selectedLocationId)
        {
            #region local variables
            string message = string.Empty;
            string error = string.Empty;
            // Holds the result of UpdateSessionByLocation so the client can tell whether its tab
            // counts need refreshing; it stays false if that call throws.
            bool isTabCountUpdated = false;
            #endregion local variables

            try
            {
                // When the list is null or empty, nothing is rebuilt: the response carries an
                // empty message and whatever combinedTreeDataSource already holds.
                if (selectedTestPoints != null && selectedTestPoints.Count > 0)
                {
                    // Tree node ids carry a 100000 offset, so it is removed to get test point ids
                    // back, e.g. node 100042 becomes test point 42; the false flag is passed to
                    // UpdateSessionByLocation on this removal path and true on the add path.
                    List<int> listOfTestPointsToRemove = selectedTestPoints.Select(x => x = x - 100000).ToList(); isTabCountUpdated = this.UpdateSessionByLocation(listOfTestPointsToRemove, false);
                    List<LocationModel> listOfTotalLocationsToDisplayPlant = new List<LocationModel>();
                    List<LocationModel> listOfTotalLocations = new List<LocationModel>();
                    List<TestPointTestPlanModel> testPointResult = new List<TestPointTestPlanModel>();
                    var messageDetail = CommonFunctions.GetMessageDetailInstance();
                    ServiceHelper.GetServiceChannel<ITestPointService>();
                    //get  hierarchicalLocationName. for test point models from location 
                    ILocationService locService = ServiceHelper.GetServiceChannel<ILocationService>();
                    // The full location list is fetched with the current culture name and serves
                    // both as the source of root nodes and as the pool the tree builder draws
                    // descendants from.
                    listOfTotalLocations = locService.GetLocationDetail(messageDetail, CultureInfo.CurrentCulture.Name).ToList();
                    // The session entry is only cast when present; otherwise testPointResult stays
                    // an empty list, and the tree is still rebuilt with no test point nodes.
                    if (Session["SP_TestPointResult"] != null)
                        testPointResult = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];

                    if (testPointResult != null)
                    {
                        // A missing user or dashboard filter is tolerated here and falls back to
                        // showing every root location.
                        UserModel user = (UserModel)Session["LoggedInUser"];

                        //Fetch the selected plant from dashboard
                        if (user != null && user.DashboardFilter != null)
                        {
                            if (user.DashboardFilter.LocationPlantArray != null)
                            {
                                // Keeps only top-level locations whose ids appear in the dashboard
                                // plant selection, e.g. plants {3, 7} keep roots 3 and 7 and drop
                                // root 5.
                                listOfTotalLocationsToDisplayPlant = listOfTotalLocations.Where(x => user.DashboardFilter.LocationPlantArray.ToList().Contains(x.LocationId) && x.ParentLocationId == 0).ToList();
                            }

                            else
                            {
                                listOfTotalLocationsToDisplayPlant = listOfTotalLocations.FindAll(current => current.ParentLocationId == 0).ToList();
                            }
                        }
                        else
                        {
                            listOfTotalLocationsToDisplayPlant = listOfTotalLocations.FindAll(current => current.ParentLocationId == 0).ToList();
                        }

                        // Replaces the shared tree field, so the serialized response reflects the
                        // updated session test points.
                        combinedTreeDataSource = this.GetHasChildrenValueOfSPLocationModel(listOfTotalLocationsToDisplayPlant, listOfTotalLocations, testPointResult);
                        message = Resources.Loc_Delete;
                    }
                }
            }
            catch (FaultException fex)
            {
                // Service faults pass their own message to the client without being logged.
                error = fex.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the text LogException returns is what the
                // client receives as the error.
                error = CommonFunctions.LogException(ex, "SamplePlanController.RefreshDataSourceOfTreeAfterRemove");
            }

            // The anonymous object's member names become the JSON property names the client reads.
            var data = new { error, message, combinedTreeDataSource, isTabCountUpdated };
            JsonResult result = Json(data, JsonRequestBehavior.AllowGet);
            // Raises the serializer's length limit so that a large tree is not rejected when the
            // result is written.
            result.MaxJsonLength = Int32.MaxValue - 3;
            return result;
        }

        /// <summary>
        /// Refreshes the data source of tree after delete from testpoints grid.
        /// </summary>
        /// <param name="testPointsOfAllTPGrid">The test points of all tp grid.</param>
        /// <returns></returns>
        public JsonResult RefreshDataSourceOfTreeAsPerAllTPGrid(List<TestPointModel> testPointsOfAllTPGrid)
        {
            // The posted parameter is replaced by the session value before anything else runs.
            testPointsOfAllTPGrid = Session["SP_TestPointResult"] as List<TestPointModel>;
            string message = string.Empty;
            string error = string.Empty;

            List<LocationModel> listOfTotalLocationsToDisplayPlant = new List<LocationModel>();
            List<LocationModel> listOfTotalLocations = new List<LocationModel>();
            try
            {
                UserModel user = (UserModel)Session["LoggedInUser"];
                // Takes the tree and location list cached in Session["SamplePlanDetails"]; a
                // missing entry or a missing user throws, and the general catch turns that into
                // the error text.
                combinedTreeDataSource = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.SamplePlanTestPointsByLocCombinedTreeDS;
                listOfTotalLocations = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.Locations;

                //Fetch the selected plant from dashboard
                if (user.DashboardFilter != null)
                {
                    if (user.DashboardFilter.LocationPlantArray != null)
                    {
                        listOfTotalLocationsToDisplayPlant = listOfTotalLocations.Where(x => user.DashboardFilter.LocationPlantArray.ToList().Contains(x.LocationId) && x.ParentLocationId == 0).ToList();
                    }

                    else
                    {
                        listOfTotalLocationsToDisplayPlant = listOfTotalLocations.FindAll(current => current.ParentLocationId == 0);
                    }
                }
                else
                {
                    listOfTotalLocationsToDisplayPlant = listOfTotalLocations.FindAll(current => current.ParentLocationId == 0);
                }

                ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.SamplePlanTestPointsByLocCombinedTreeDS =
                    combinedTreeDataSource;
                // The cached tree is written back to the session unchanged, so this action returns
                // the tree as the session last held it.
                message = Resources.Loc_Delete;
            }
            catch (FaultException fex)
            {
                error = fex.Message;
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "SamplePlanController.RefreshDataSourceOfTreeAsPerAllTPGrid");
            }

            // Unlike the add and remove actions, this response has no tab count flag.
            var data = new { error, message, combinedTreeDataSource };
            JsonResult result = Json(data, JsonRequestBehavior.AllowGet);
            result.MaxJsonLength = Int32.MaxValue - 3;
            return result;
        }

        /// <summary>
        /// Refreshes the state of the tree.
        /// </summary>
        /// <param name="removedTestPoints">The removed test points.</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult RefreshDataSourceOfTreeAfterAdd(List<int> removedTestPoints)
        {
            var treeData = new List<LocationModel>();
            string message = string.Empty;
            string error = string.Empty;
            bool isTabCountUpdated = false;

            try
            {
                // Ids are handed to UpdateSessionByLocation exactly as received, with no 100000
                // offset removed, and true marks this as the add path.
                isTabCountUpdated = UpdateSessionByLocation(removedTestPoints, true);
                List<LocationModel> listOfTotalLocationsToDisplayPlant = new List<LocationModel>();
                List<LocationModel> listOfTotalLocations = new List<LocationModel>();
                List<TestPointTestPlanModel> testPointResult = new List<TestPointTestPlanModel>();
                ListSamplePlanModel listSampleplanModel = new ListSamplePlanModel();
                var messageDetail = CommonFunctions.GetMessageDetailInstance();
                ServiceHelper.GetServiceChannel<ITestPointService>();
                //get  hierarchicalLocationName. for test point models from location 
                ILocationService locService = ServiceHelper.GetServiceChannel<ILocationService>();
                listOfTotalLocations = locService.GetLocationDetail(messageDetail, CultureInfo.CurrentCulture.Name).ToList();
                if (Session["SP_TestPointResult"] != null)
                    testPointResult = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];

                // The tree is rebuilt only when the session holds at least one test point;
                // otherwise combinedTreeDataSource is returned as it was.
                if (testPointResult != null && testPointResult.Count > 0)
                {
                    UserModel user = (UserModel)Session["LoggedInUser"];

                    //Fetch the selected plant from dashboard
                    if (user.DashboardFilter != null)
                    {
                        if (user.DashboardFilter.LocationPlantArray != null)
                        {
                            listOfTotalLocationsToDisplayPlant = listOfTotalLocations.Where(x => user.DashboardFilter.LocationPlantArray.ToList().Contains(x.LocationId) && x.ParentLocationId == 0).ToList();
                        }

                        else
                        {
                            listOfTotalLocationsToDisplayPlant = listOfTotalLocations.FindAll(current => current.ParentLocationId == 0).ToList();
                        }
                    }
                    else
                    {
                        listOfTotalLocationsToDisplayPlant = listOfTotalLocations.FindAll(current => current.ParentLocationId == 0).ToList();
                    }
                    combinedTreeDataSource = this.GetHasChildrenValueOfSPLocationModel(listOfTotalLocationsToDisplayPlant, listOfTotalLocations, testPointResult);
                }

                // The success message is set even when the tree was not rebuilt.
                message = "Updated Successfully!!";
            }
            catch (FaultException fex)
            {
                error = fex.Message;
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "SamplePlanController.RefreshDataSourceOfTreeAfterAdd");
            }

            var data = new { error, message, combinedTreeDataSource, isTabCountUpdated };
            JsonResult result = Json(data, JsonRequestBehavior.AllowGet);
            result.MaxJsonLength = Int32.MaxValue - 3;
            return result;
        }

        /// <summary>
        /// This function removes children nodes recursively from supplied tree.
        /// </summary>
        /// <param name="completeTreeData">tree.</param>
        /// <param name="childTestPoints">found test points in grid.</param>
        /// <param name="selectedLocationId">The selected node's ID.</param>
        /// <returns>
        /// Tree  view with removed children.
        /// </returns>
        [NonActionAttribute]
        public List<LocationModel> RemoveChildrenFromTree(List<LocationModel> completeTreeData, List<int> childTestPoints, int selectedLocationId)
        {
            // Walks the tree depth first and edits the given lists in place, so the returned list
            // is the same instance that was passed in.
            foreach (LocationModel location in completeTreeData)
            {
                // Nodes without children are skipped, so a selected node with no children is left
                // unchanged.
                if (location.Children != null && location.Children.Count > 0)
                {
                    if (location.LocationId == selectedLocationId)
                    {
                        // At the selected node, only its direct children whose ids are in the list
                        // are removed, and the search does not go below it; e.g. selected 5 with
                        // children [100042, 100043] and list {100042} leaves [100043].
                        location.Children.RemoveAll(y => childTestPoints.Contains(y.LocationId));
                    }
                    else
                    {
                        // Other nodes pass the same arguments down, so every occurrence of the
                        // selected id anywhere in the tree is handled.
                        RemoveChildrenFromTree(location.Children, childTestPoints, selectedLocationId);
                    }
                }
            }

            return completeTreeData;
        }

        /// <summary>
        /// This function Add the children nodes recursively at their approprite locations from supplied tree.
        /// </summary>
        /// <param name="completeTreeData">tree.</param>
        /// <param name="childrenNodes">The selected node's/testpoint children</param>
        /// <returns>Tree  view with added children.</returns>
        [NonActionAttribute]
        public List<LocationModel> AddChildrenToTree(List<LocationModel> completeTreeData, IList<LocationModel> childrenNodes)
        {
            int childrenCount = 0;
            List<LocationModel> childrenToNode = new List<LocationModel>();
            // Sorting by id descending before each node is inserted at index 0 leaves new siblings
            // in ascending order ahead of the existing ones; e.g. 100043 is inserted first, then
            // 100042, giving [100042, 100043, ...].
            childrenNodes = childrenNodes.OrderByDescending(x => x.LocationId).ToList();
            foreach (LocationModel parent in completeTreeData)
            {
                foreach (LocationModel location in childrenNodes)
                {
                    if (parent.Children != null)
                    {
                        // The snapshot is taken again for every candidate node, so it includes
                        // nodes inserted earlier in this loop and prevents adding the same id
                        // twice.
                        childrenToNode = parent.Children.ToList();
                    }
                    else
                    {
                        childrenToNode = new List<LocationModel>();
                    }

                    // A node is attached only to the parent whose LocationId equals its
                    // ParentLocationId, and only if that parent has no child with the same id.
                    if (parent.LocationId == location.ParentLocationId && !childrenToNode.Any(cl => cl.LocationId == location.LocationId))
                    {
                        if (parent.Children == null)
                        {
                            parent.Children = new List<LocationModel>();
                        }

                        parent.Children.Insert(0, location);
                        childrenCount++;
                        continue;
                    }
                    else if (childrenToNode != null && childrenToNode.Count > 0)
                    {
                        // Nonmatching candidates send the search into this parent's children with
                        // the full list; the duplicate check keeps the repeated descents from
                        // inserting the same node more than once.
                        this.AddChildrenToTree(childrenToNode, childrenNodes);
                    }
                }

                // The count is local to this call and counts only the inserts made at this level,
                // so the early exit fires only when every node was attached directly under these
                // parents.
                if (childrenCount == childrenNodes.Count)
                {
                    // all children nodes added
                    break;
                }
            }

            return completeTreeData;
        }

        /// <summary>
        /// Convert test point model into list of location model of child.
        /// </summary>
        /// <param name="childrenList">The children list.</param>
        /// <param name="testPointModel">The test point model.</param>
        /// <returns>
        /// returns list location model which
        /// includes all children nodes({0,childrenList}) that are to be added as children to the selected.
        /// </returns>
        public List<LocationModel> ConvertTestPointVMToModel(IList<LocationModel> childrenList, List<TestPointModel> testPointModel)
        {
            List<LocationModel> locations = new List<LocationModel>();
            if (testPointModel != null && testPointModel.Count > 0)
            {
                // Each test point becomes a child node of its location with id TestPointId +
                // 100000, named "TestPointName - SamplePlanName" when a plan name exists, e.g. 42,
                // "TP", "P1" gives 100042, "TP - P1"; AsParallel without AsOrdered does not keep
                // the input order.
                locations = testPointModel.AsParallel().Select(x => new LocationModel()
                {
                    LocationId = x.TestPointId + 100000,
                    LocationName = x.SamplePlanName != null ? x.TestPointName + " - " + x.SamplePlanName : x.TestPointName,
                    Description = x.Description,
                    ParentLocationId = x.LocationId,
                    LocationVersion = x.TestPointVersion,
                    LocationStatus = x.LocationStatus,
                    Status = x.Status,
                    HierarchialLocationForTestPoint = x.HierarchicalLocationName
                }).ToList();
            }

            // The existing children are appended after the converted test points, and childrenList
            // must not be null or AddRange throws.
            locations.AddRange(childrenList);
            return locations;
        }

        /// <summary>
        /// Convert test point model into list of location model of child.
        /// </summary>
        /// <param name="childrenList">The children list.</param>
        /// <param name="testPointModel">The test point model.</param>
        /// <returns>returns list location model which
        /// includes all children nodes({0,childrenList}) that are to be added as children to the selected
        /// </returns>
        public List<LocationModel> ConvertTestPointVMToModel(IList<LocationModel> childrenList, List<TestPointTestPlanModel> testPointModel)
        {
            List<LocationModel> locations = new List<LocationModel>();
            if (testPointModel != null && testPointModel.Count > 0)
            {
                // This overload copies fewer fields, with no plan name suffix, description,
                // version or location status, and uses the same 100000 id offset.
                locations = testPointModel.AsParallel().Select(x => new LocationModel()
                {
                    LocationId = x.TestPointId + 100000,
                    LocationName = x.TestPointName,
                    ParentLocationId = x.LocationId,
                    Status = x.Status,
                    HierarchialLocationForTestPoint = x.HierarchicalLocationName
                }).ToList();
            }

            // The existing nodes again follow the converted ones in the returned list.
            locations.AddRange(childrenList);
            return locations;
        }

        /// <summary>
        /// returns list of test point models
        /// </summary>
        /// <param name="testPointsOfLocationList">testpoints of location list</param>
        /// <returns>list of test point models which
        /// includes converted model of nodes that are to be added as children to the selected </returns>
        public JsonResult ConvertToTestPointModel(List<LocationModel> testPointsOfLocationList)
        {
            List<TestPointModel> testPointModel = new List<TestPointModel>();
            if (testPointsOfLocationList != null && testPointsOfLocationList.Count > 0)
            {
                for (int j = 0; j < testPointsOfLocationList.Count; j++)
                {
                    TestPointModel testPoint = new TestPointModel();
                    // Only test point nodes are converted; location nodes and an id of exactly
                    // 100000 fail this test and are skipped.
                    if (testPointsOfLocationList[j].LocationId > 100000)
                    {
                        testPoint.TestPointId = testPointsOfLocationList[j].LocationId - 100000;
                        testPoint.TestPointName = testPointsOfLocationList[j].LocationName;
                        testPoint.Description = testPointsOfLocationList[j].Description;
                        testPoint.LocationId = (int)testPointsOfLocationList[j].ParentLocationId;
                        testPoint.TestPointVersion = testPointsOfLocationList[j].LocationVersion;
                        testPoint.Status = testPointsOfLocationList[j].Status;
                        testPoint.HierarchicalLocationName = testPointsOfLocationList[j].HierarchialLocationForTestPoint;
                        // Every converted test point gets location status 1, whatever the node
                        // carried.
                        testPoint.LocationStatus = (short)1;
                        testPointModel.Add(testPoint);
                    }
                }
            }

            // Returns a JSON array of test points; an empty array results when the input is null,
            // empty or holds only location nodes.
            return Json(testPointModel, JsonRequestBehavior.AllowGet);
        }
    }
}
