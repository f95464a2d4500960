/*
 * Serves the sample plan screens with JSON: it moves schedule test points between two session
 * lists and rebuilds the location tree, and it returns paged sample plan lists for user editing.
 * Session["SP_TestPointBeforeRandomization"] holds the test points that stay in the tree, and
 * Session["SP_SelectedTestPointForSchedule"] holds the ones taken out of it.
 * UpdateTestPointSessions fills both lists from the sample plan in session, so it must run before
 * the refresh actions. UpdateSessionByLocationForSchedule then moves items between the two lists.
 * After each move, the tree is rebuilt from root locations and the remaining test points and
 * stored in the controller's combinedTreeDataSource field.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class SamplePlanController : BaseController
    {
        #region Public Methods And Events

        /// <summary>
        /// To remove the selected testpoints and refreshes the grid.
        /// </summary>
        /// <param name="selectedTestPoints">List of selected testpoint Ids for which grid is to be refreshed</param>
        /// <returns>JsonResult (Refreshed Testpoint list)</returns>
        public JsonResult RefreshDataSourceOfTreeAfterRemoveForSchedule(List<int> selectedTestPoints, int[] selectedLocationId)
        {
            string result = string.Empty;
            string message = string.Empty;
            // Tells the client whether, after the move, any test point in the taken-out list has
            // Active status.
            bool showSelectedTestPointGrideWithRecords = false;
            List<LocationModel> treeData = new List<LocationModel>();
            List<LocationModel> locationDetails = new List<LocationModel>();
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            try
            {
                // With a null or empty list nothing is moved, result stays empty, and data returns
                // whatever combinedTreeDataSource already holds.
                if (selectedTestPoints != null && selectedTestPoints.Count() > 0)
                {
                    // Incoming ids carry an offset of 100000 that is taken off before matching
                    // TestPointId; for example, 100042 becomes 42.
                    List<int> selectedIds = selectedTestPoints.Select(x => x = x - 100000).ToList();
                    // The false flag moves the matching test points out of the tree list and into
                    // the taken-out list.
                    showSelectedTestPointGrideWithRecords = this.UpdateSessionByLocationForSchedule(selectedIds, false);
                    ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
                    MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                    CultureInfo culture = CultureInfo.CurrentCulture;
                    // Every location for the current culture is fetched from the location service,
                    // not only the ones in the sample plan.
                    locationDetails = locationClient.GetLocationDetail(messageDetail, culture.Name).ToList();
                    // If the tree list is missing from session, the tree is built with an empty
                    // test point list.
                    if (Session["SP_TestPointBeforeRandomization"] != null)
                    {
                        testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
                    }

                    // Locations with ParentLocationId 0 are the roots the tree is built from; the
                    // full location list is passed as well so children can be found.
                    treeData = locationDetails.FindAll(current => current.ParentLocationId == 0);
                    this.combinedTreeDataSource = GetHasChildrenValueOfLocationModel(treeData, locationDetails, testpointDetails);
                    // result is set only after a successful rebuild, so an empty result together
                    // with a non-empty message signals a failure.
                    result = Resources.Loc_Delete;
                }
            }
            catch (FaultException ex)
            {
                // A service fault passes its own message straight to the client without logging
                // it.
                message = ex.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged, and the text that LogException returns becomes the
                // client message.
                message = CommonFunctions.LogException(ex, "SamplePlanController.RefreshDataSourceOfTree");
            }

            // data is the controller field, so on failure it carries whatever tree that field held
            // before the call.
            var jsonResult = this.Json(new { message, result, data = combinedTreeDataSource, showSelectedTestPointGrideWithRecords }, JsonRequestBehavior.AllowGet);
            // The serializer limit is raised close to int.MaxValue because the full location tree
            // with its test points can exceed the default JSON length.
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// To remove the selected testpoints and refreshes the grid.
        /// </summary>
        /// <param name="removedTestPoints">List of selected testpoint Ids for which grid is to be refreshed</param>
        /// <returns>JsonResult (Refreshed Testpoint list)</returns>
        public JsonResult RefreshDataSourceOfTreeAfterAddForSchedule(List<int> removedTestPoints)
        {
            List<LocationModel> treeData = new List<LocationModel>();
            List<LocationModel> locationDetails = new List<LocationModel>();
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            string result = string.Empty;
            string message = string.Empty;
            bool showSelectedTestPointGrideWithRecords = false;
            try
            {
                // The true flag moves matching test points from the taken-out list back into the
                // tree list. Unlike the remove action, these ids are matched as given, with no
                // 100000 offset taken off.
                showSelectedTestPointGrideWithRecords = this.UpdateSessionByLocationForSchedule(removedTestPoints, true);
                ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The tree is rebuilt from the fresh service location list, in the same way as the
                // remove action.
                locationDetails = locationClient.GetLocationDetail(messageDetail, culture.Name).ToList();
                if (Session["SP_TestPointBeforeRandomization"] != null)
                {
                    testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
                }

                treeData = locationDetails.FindAll(current => current.ParentLocationId == 0);
                this.combinedTreeDataSource = GetHasChildrenValueOfLocationModel(treeData, locationDetails, testpointDetails);
                // Runs even when no ids match, since the session lists are rewritten and the tree
                // is rebuilt regardless.
                result = Resources.Loc_Delete;
            }
            catch (FaultException ex)
            {
                message = ex.Message;
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "SamplePlanController.RefreshDataSourceOfTree");
            }

            var jsonResult = this.Json(new { message, result, data = combinedTreeDataSource, showSelectedTestPointGrideWithRecords }, JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// To remove the selected testpoints and refreshes the grid as per all testpoints.
        /// </summary>
        /// <param name="testPointsBeforeRandomization">List of selected testpoint Ids for which grid is to be refreshed</param>
        /// <returns>JsonResult (Refreshed Testpoint list)</returns>
        public JsonResult RefreshDataSourceOfTreeAsPerRandomizedTPGrid(List<TestPointModel> testPointsBeforeRandomization)
        {
            // Read before the try block, so a failed cast here is not caught by the handlers
            // below.
            List<TestPointTestPlanModel> testPointDetailsBeforeRandomization = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
            string result = string.Empty;
            string message = string.Empty;
            var treeData = new List<LocationModel>();
            try
            {
                // Starts from the tree cached in session, so that tree is returned if the rebuild
                // below throws.
                combinedTreeDataSource = (List<LocationModel>)Session["combinedTreeDataSourceForSchedule"];
                // Unlike the two actions above, the locations here come from the sample plan in
                // session rather than from the location service.
                treeData = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.Locations.FindAll(current => current.ParentLocationId == 0);
                // A non-empty tree list limits the tree to those test points; otherwise the other
                // overload of GetHasChildrenValueOfLocationModel is called without a test point
                // list.
                if (testPointDetailsBeforeRandomization != null && testPointDetailsBeforeRandomization.Count > 0)
                {
                    //Keep the testpoints in hirarchy for which random is unchecked or newly created testpoints
                    combinedTreeDataSource = GetHasChildrenValueOfLocationModel(treeData, ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.Locations, testPointDetailsBeforeRandomization);
                }
                else
                {
                    //Refreshes the testpoints hirarchy fully
                    combinedTreeDataSource = GetHasChildrenValueOfLocationModel(treeData, ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.Locations);
                }

                // The rebuilt tree is cached in session so that later calls of this action start
                // from it.
                Session["combinedTreeDataSourceForSchedule"] = combinedTreeDataSource;
                result = Resources.Loc_Delete;
            }
            catch (FaultException ex)
            {
                message = ex.Message;
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "SamplePlanController.RefreshDataSourceOfTreeAsPerAllTPGrid");
            }

            var jsonResult = this.Json(new { message, result, data = combinedTreeDataSource }, JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        #endregion Public Methods And Events

        #region Private Methods And Events

        /// <summary>
        /// To update session based upon selected testpoints
        /// </summary>
        /// <param name="selectedIds">List of selected testpoint Ids for which grid is to be refreshed</param>
        /// <param name="isAdd">selected criteria is to add or remove selected testpoints</param>
        private bool UpdateSessionByLocationForSchedule(List<int> selectedIds, bool isAdd)
        {
            // Both lists start empty, so a missing session entry behaves like an empty list. When
            // the session entries exist, the locals refer to the same list objects, and Add and
            // Remove change the session lists directly.
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            List<TestPointTestPlanModel> selectedTestpointDetails = new List<TestPointTestPlanModel>();
            if (Session["SP_TestPointBeforeRandomization"] != null)
            {
                testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
            }

            if (isAdd)
            {
                if (Session["SP_SelectedTestPointForSchedule"] != null)
                {
                    selectedTestpointDetails = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"];
                }

                // Add path: matching items are appended to the end of the tree list. For example,
                // tree [A1, B2], taken-out [C3, D4] and ids [3] give tree [A1, B2, C3] and
                // taken-out [D4].
                testpointDetails.AddRange(selectedTestpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList());
                // ToList takes a snapshot first, because removing from selectedTestpointDetails
                // while enumerating it would throw InvalidOperationException.
                selectedTestpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList().ForEach(x => selectedTestpointDetails.Remove(x));
                // Both keys are written back so the lists are stored even when they started as new
                // empty lists.
                Session["SP_SelectedTestPointForSchedule"] = selectedTestpointDetails;
                Session["SP_TestPointBeforeRandomization"] = testpointDetails;
            }
            else
            {
                // Remove path: the matching items form a new list and are placed ahead of the
                // items already taken out.
                selectedTestpointDetails = testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList();
                if (Session["SP_SelectedTestPointForSchedule"] != null)
                {
                    // For example, tree [A1, B2], taken-out [C3] and ids [2] give taken-out [B2,
                    // C3] here and tree [A1] after the removal below.
                    selectedTestpointDetails.AddRange((List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"]);
                }

                Session["SP_SelectedTestPointForSchedule"] = selectedTestpointDetails;
                // Again a ToList snapshot, so that testpointDetails can be changed while the
                // matches are walked.
                testpointDetails.Where(x => selectedIds.Contains(x.TestPointId)).ToList().ForEach(x => testpointDetails.Remove(x));
                Session["SP_TestPointBeforeRandomization"] = testpointDetails;
            }

            // Checks the whole taken-out list after the move, not only the items just moved, for
            // an Active status.
            return selectedTestpointDetails.Any(x => x.Status == (int)TestpointStatus.Active);
        }

        /// <summary>
        /// To update testpoint session based upon seleted samples
        /// </summary>
        private void UpdateTestPointSessions()
        {
            List<SamplePlanTestPointModel> testPoints = new List<SamplePlanTestPointModel>();
            List<TestPointTestPlanModel> allTestPoints = new List<TestPointTestPlanModel>();
            // The taken-out list is cleared first; if reading the sample plan throws, the session
            // is left with that list null.
            Session["SP_SelectedTestPointForSchedule"] = null;

            // Casts Session["SamplePlanDetails"] directly, so this needs that entry to be present.
            if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
            {
                testPoints = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;
            }

            if (testPoints != null && testPoints.Count > 0)
            {
                for (int i = 0; i < testPoints.Count; i++)
                {
                    TestPointTestPlanModel testPointTestPlanModel = new TestPointTestPlanModel();
                    testPointTestPlanModel.TestPointId = testPoints[i].TestPointId;
                    testPointTestPlanModel.Status = testPoints[i].Status;
                    testPointTestPlanModel.TestPointName = testPoints[i].TestPointName;
                    // The sample plan's TestPointLocationId becomes LocationId, which is the field
                    // the tree build matches test points by.
                    testPointTestPlanModel.LocationId = testPoints[i].TestPointLocationId;
                    testPointTestPlanModel.Order = testPoints[i].Order;
                    testPointTestPlanModel.IsRandom = testPoints[i].IsRandom;
                    testPointTestPlanModel.HierarchicalLocationName = testPoints[i].HierarchicalLocationName;
                    testPointTestPlanModel.SamplePlanName = testPoints[i].SamplePlanName;
                    testPointTestPlanModel.AssociatedTestTypeName = testPoints[i].AssociatedTestTypeName;
                    allTestPoints.Add(testPointTestPlanModel);
                }
            }

            // OrderBy is stable, so test points with equal Order keep the sample plan's order.
            allTestPoints = allTestPoints.OrderBy(tp => tp.Order).ToList();
            // The IsRandom flag splits the sorted points. Non-random ones go into the tree list;
            // for example, orders 1, 2 and 3 with only 2 random give a tree list of [1, 3].
            List<TestPointTestPlanModel> testpointbeforeRandomization = new List<TestPointTestPlanModel>(allTestPoints.Where(x => x.IsRandom == false));
            List<TestPointTestPlanModel> selectedTestPoints = new List<TestPointTestPlanModel>(allTestPoints.Where(x => x.IsRandom == true));
            // The random test points start in the taken-out list ([2] in that example), so they
            // are not shown in the tree after a rebuild.
            Session["SP_SelectedTestPointForSchedule"] = selectedTestPoints;
            Session["SP_TestPointBeforeRandomization"] = testpointbeforeRandomization;
        }

        #endregion Private Methods And Events

        /// <summary>
        /// Copy Old Dashboard Filter properties data to Session
        /// </summary>
        private void CopyOldDashboardFilter()
        {
            // The user is read from session and changed in place through this reference.
            UserModel user = (UserModel)Session["LoggedInUser"];
            DashboardFilter currentFilter = new DashboardFilter();
            currentFilter.StartDate = user.OldDashboardFilter.StartDate;
            currentFilter.EndDate = user.OldDashboardFilter.EndDate;
            currentFilter.FinalStartDate = user.OldDashboardFilter.FinalStartDate;
            currentFilter.FinalEndDate = user.OldDashboardFilter.FinalEndDate;
            currentFilter.OrganizationId = user.OldDashboardFilter.OrganizationId;
            currentFilter.ResultFilter = user.OldDashboardFilter.ResultFilter;
            currentFilter.UserId = user.OldDashboardFilter.UserId;
            currentFilter.SamplePlanArray = user.OldDashboardFilter.SamplePlanArray;
            currentFilter.TestTypeArray = user.OldDashboardFilter.TestTypeArray;
            // Plant choices made in the current filter take priority: when its LocationPlantArray
            // is set, both it and SelectedAllPlants come from the current filter, and otherwise
            // from the old one.
            currentFilter.LocationPlantArray = user.DashboardFilter.LocationPlantArray != null ? user.DashboardFilter.LocationPlantArray : user.OldDashboardFilter.LocationPlantArray;
            currentFilter.TimePeriod = user.OldDashboardFilter.TimePeriod;
            currentFilter.TimeZoneName = user.OldDashboardFilter.TimeZoneName;
            // This is keyed on the same LocationPlantArray check, so the plant array and the
            // all-plants flag always come from the same filter.
            currentFilter.SelectedAllPlants = user.DashboardFilter.LocationPlantArray != null ? user.DashboardFilter.SelectedAllPlants : user.OldDashboardFilter.SelectedAllPlants;
            currentFilter.SelectAllSamplePlans = user.OldDashboardFilter.SelectAllSamplePlans;
            currentFilter.SelectdAllTestTypes = user.OldDashboardFilter.SelectdAllTestTypes;
            currentFilter.isSelectedNone = user.OldDashboardFilter.isSelectedNone;
            // Every other field is restored from OldDashboardFilter into a new object, and the new
            // object replaces the current filter.
            user.DashboardFilter = currentFilter;
        }

        /// <summary>
        /// To get user samples based upon active plans filter
        /// </summary>
        /// <param name="pageModel">page model containing page no</param>
        /// <param name="selectedSamplePlans">selected sampleplans</param>
        /// <returns>list of filtered samples</returns>
        [HttpPost]
        [OutputCache(Duration = 5, VaryByParam = "none")]
        public JsonResult GetActiveSamplePlansWithTestPoints(PageModel pageModel, List<int> selectedSamplePlans)
        {
            string resMessage = string.Empty;
            // Read outside the try block; the login user's TimezoneName is passed to the service
            // below.
            UserModel loginUser = (UserModel)Session["LoggedInUser"];
            try
            {
                ISamplePlanService samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo currentCulture = CultureInfo.CurrentCulture;

                // Page 0 is treated as the first page, and the corrected number is written back
                // into the model sent to the service.
                int currentPageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                pageModel.PageNumber = currentPageNumber;
                // Any page size from the client is replaced by Constants.PageSize.
                pageModel.PageSize = Constants.PageSize;

                bool isEdit = false;
                // The flags stay false when missing, so without the edit-user session state the
                // call runs in non-edit mode.
                if (Session["IsEditUser"] != null)
                {
                    isEdit = (bool)Session["IsEditUser"];
                }

                bool isPageTwoLoadingFirstTime = false;
                if (Session["IsEditUserPageTwoLoadingFirstTime"] != null)
                {
                    isPageTwoLoadingFirstTime = (bool)Session["IsEditUserPageTwoLoadingFirstTime"];
                }

                // Without UserDetails in session, the user id 0 and null plant ids are sent.
                int editUserId = 0;
                int[] plantIds = null;
                if (Session["UserDetails"] != null)
                {
                    plantIds = ((UserListModel)Session["UserDetails"]).PlantIds;
                    editUserId = ((UserListModel)Session["UserDetails"]).UserId;
                }

                // The result goes into the controller field samplePlans.
                samplePlans = samplePlanClient.GetSamplePlansListWithTestPointCount(
                    editUserId, messageDetail, currentCulture.Name, loginUser.OrganizationConfiguration.TimezoneName, pageModel, selectedSamplePlans, isEdit, isPageTwoLoadingFirstTime, plantIds);

                // The first time page two loads in edit mode, the active list is saved. The
                // first-load flag is cleared only once the assigned action has saved its list as
                // well.
                if (Session["IsEditUserPageTwoLoadingFirstTime"] != null)
                {
                    if ((bool)Session["IsEditUser"] && (bool)Session["IsEditUserPageTwoLoadingFirstTime"])
                    {
                        Session["ActivePlans"] = samplePlans;
                        // Clears nothing until Session["AssignedPlans"] is also set, so the order
                        // in which the two actions run does not matter.
                        ClearSessionAfterFirstTimeLoading();
                    }
                }

                int recordsCount = 0;
                if (samplePlans != null && samplePlans.Count() > 0)
                {
                    // The total record count is read from the SamplePlanCount of the first row,
                    // not from the number of rows returned on this page.
                    recordsCount = samplePlans.FirstOrDefault().SamplePlanCount;
                }

                // A page size of zero puts every record on one page. With zero records and zero
                // size there are 0 pages.
                int recordsPerPage = pageModel.PageSize == 0 ? recordsCount : pageModel.PageSize;
                // totalRecordCount holds a page count. For example, 23 records with page size 10
                // give Math.Ceiling(2.3) = 3 pages.
                double totalRecordCount = recordsPerPage == 0 ? 0 : Math.Ceiling(recordsCount / (double)recordsPerPage);
                // A page past the end falls back to page 1; for example, page 4 of 3 pages. With 0
                // records there are 0 pages, so any page becomes 1.
                if (currentPageNumber > totalRecordCount)
                {
                    currentPageNumber = 1;
                }

                // totalRecordCount is the page count, while totalRecordsCount and recordCount both
                // carry the record count.
                var jsonResult = this.Json(new
                {
                    sampleCounts = samplePlans,
                    totalRecordCount = totalRecordCount,
                    currentPageNumber = currentPageNumber,
                    totalRecordsCount = recordsCount,
                    recordCount = recordsCount,
                    pageSize = recordsPerPage,
                }, JsonRequestBehavior.AllowGet);
                // The limit is raised for large plan lists, as in the tree actions.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                string message = string.Empty;
                message = CommonFunctions.LogException(ex, "SamplePlanController.GetSamplePlansWithTestPoints");
                // A failure returns a different shape, with the logged text in result and an empty
                // data field, so the client must check for result.
                return this.Json(new { result = message, data = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// To get user samples based upon assigned plans filter
        /// </summary>
        /// <param name="pageModel">page model containing page no</param>
        /// <param name="selectedSamplePlans">selected sampleplans</param>
        /// <returns>list of filtered samples</returns>
        [HttpPost]
        [OutputCache(Duration = 5, VaryByParam = "none")]
        public JsonResult GetAssignedSamplePlansWithTestPoints(PageModel pageModel, List<int> selectedSamplePlans)
        {
            string resMessage = string.Empty;
            UserModel loginUser = (UserModel)Session["LoggedInUser"];
            try
            {
                ISamplePlanService samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo currentCulture = CultureInfo.CurrentCulture;

                // From here on, the logic matches the active-plans action, except for the service
                // call and the session key used on first load.
                int currentPageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                pageModel.PageNumber = currentPageNumber;
                pageModel.PageSize = Constants.PageSize;

                bool isEdit = false;
                if (Session["IsEditUser"] != null)
                {
                    isEdit = (bool)Session["IsEditUser"];
                }

                bool isPageTwoLoadingFirstTime = false;
                if (Session["IsEditUserPageTwoLoadingFirstTime"] != null)
                {
                    isPageTwoLoadingFirstTime = (bool)Session["IsEditUserPageTwoLoadingFirstTime"];
                }

                int editUserId = 0;
                int[] plantIds = null;
                if (Session["UserDetails"] != null)
                {
                    plantIds = ((UserListModel)Session["UserDetails"]).PlantIds;
                    editUserId = ((UserListModel)Session["UserDetails"]).UserId;
                }

                // The assigned list comes from GetSelectedSamplePlansList, with the same arguments
                // as the active list.
                samplePlans = samplePlanClient.GetSelectedSamplePlansList(
                    editUserId, messageDetail, currentCulture.Name, loginUser.OrganizationConfiguration.TimezoneName, pageModel, selectedSamplePlans, isEdit, isPageTwoLoadingFirstTime, plantIds);

                if (Session["IsEditUserPageTwoLoadingFirstTime"] != null)
                {
                    if ((bool)Session["IsEditUser"] && (bool)Session["IsEditUserPageTwoLoadingFirstTime"])
                    {
                        // Saving this list lets ClearSessionAfterFirstTimeLoading clear the
                        // first-load flag once the active list is saved too.
                        Session["AssignedPlans"] = samplePlans;
                        ClearSessionAfterFirstTimeLoading();
                    }
                }

                int recordsCount = 0;
                if (samplePlans != null && samplePlans.Count() > 0)
                {
                    recordsCount = samplePlans.FirstOrDefault().SamplePlanCount;
                }

                int recordsPerPage = pageModel.PageSize == 0 ? recordsCount : pageModel.PageSize;
                // Same page math: with zero records, or a zero page size and zero records, this
                // gives 0 pages.
                double totalRecordCount = recordsPerPage == 0 ? 0 : Math.Ceiling(recordsCount / (double)recordsPerPage);
                if (currentPageNumber > totalRecordCount)
                {
                    currentPageNumber = 1;
                }

                var jsonResult = this.Json(new
                {
                    sampleCounts = samplePlans,
                    totalRecordCount = totalRecordCount,
                    currentPageNumber = currentPageNumber,
                    totalRecordsCount = recordsCount,
                    recordCount = recordsCount,
                    pageSize = recordsPerPage,
                }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                string message = string.Empty;
                message = CommonFunctions.LogException(ex, "SamplePlanController.GetAssignedSamplePlansWithTestPoints");
                // The error shape matches the active-plans action.
                return this.Json(new { result = message, data = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// To get user plans for edit user
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="locationIds">location ids</param>
        /// <returns>assigned plan ids for edit user</returns>
        [HttpPost]
        public JsonResult GetAssignedPlansIdsListForEditUser(int userId, List<int> locationIds)
        {
            string message = string.Empty;
            UserModel loginUser = (UserModel)Session["LoggedInUser"];
            List<int> planIds = new List<int>();
            try
            {
                ISamplePlanService samplePlanClient = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo currentCulture = CultureInfo.CurrentCulture;
                // The location ids are passed straight to the service, with no paging or session
                // state.
                planIds = samplePlanClient.GetAssignedPlansIdsListForEditUser(userId, messageDetail, currentCulture.Name, locationIds);
                // Success returns only the ids under ids, while failure returns result and data
                // instead.
                var jsonResult = this.Json(new { ids = planIds }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "SamplePlanController.GetAssignedPlansIdsListForEditUser");
                return this.Json(new { result = message, data = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// To Clear Page two session after loading
        /// </summary>
        private void ClearSessionAfterFirstTimeLoading()
        {
            // Both cached lists must be present before anything is cleared, so the first of the
            // two actions to finish leaves everything in place.
            if (Session["AssignedPlans"] != null && Session["ActivePlans"] != null)
            {
                // Clearing the flag ends first-load mode for later page requests, and the cached
                // lists are dropped with it.
                Session["IsEditUserPageTwoLoadingFirstTime"] = null;
                Session["AssignedPlans"] = null;
                Session["ActivePlans"] = null;
            }
        }
    }
}
