/*
 * Serves the sample plan screen's JSON endpoints for the test point grid, the available and
 * assigned user pickers, the schedule and randomization save, and the sample plan lists. Each
 * action reads the sample plan from the session entry "SamplePlanDetails" and calls services
 * obtained through ServiceHelper. The two user actions page in memory: the client's id list in
 * pageModel.LocationID comes back as GetAllUsers and is sent again on the next call.
 * SaveScheduleRandomizationData stores the schedule in session first and then calls
 * SaveRandomizationData, which updates the plan's test point IsRandom flags from lists kept in
 * other session entries. Failures are logged and answered with a JSON object holding errorTrack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// SamplePlanController class
    /// </summary>
    public partial class SamplePlanController : BaseController
    {
        #region Public Method

        /// <summary>
        /// Gets the list of test points
        /// </summary>
        /// <param name="request">holds the DataSourceRequest request</param>
        /// <returns>List of test points details</returns>
        [HttpPost]
        public ActionResult PopulateTestPointDetails(
            [Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")] [DataSourceRequest] DataSourceRequest request)
        {
            string errorTrack = string.Empty;
            try
            {
                // If the "SamplePlanDetails" session entry is missing, the cast yields null and
                // the member access throws. The catch below then returns an errorTrack object
                // instead of grid data.
                var testPointDetails = ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;

                // The session test points go through the class's conversion helper before the
                // Kendo grid sees them.
                var result = this.ConvertSamplePlanTPToRandomizationSamplePlanModel(testPointDetails);

                this.ViewBag.IsNoRepeat = false;

                this.ViewBag.TestPointsCount = false;
                // The Kendo ToDataSourceResult extension applies the request's paging, sorting,
                // filtering, grouping and aggregates in memory to the converted rows.
                var dataString = result.ToDataSourceResult(request);

                var res = this.Json(dataString, JsonRequestBehavior.AllowGet);
                // Raises the JSON serializer's length limit so a large grid payload is not
                // rejected by the default limit.
                res.MaxJsonLength = int.MaxValue - 3;
                return res;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. The client gets only the string returned by
                // LogException, inside an object with an errorTrack property.
                errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.PopulateTestPointDetails");
                return this.Json(new { errorTrack });
            }
        }

        /// <summary>
        /// Populates the AvailableUsers
        /// </summary>
        /// <param name="isFirstTime">holds bool value</param>
        /// <param name="pageModel">Pagination parameters for records</param>
        /// <param name="roleFilterArray">Role filter array to identify the user list to show.</param>
        /// <param name="moveAllFlag">flag to indication move all operation</param>
        /// <returns>picks the Available Users</returns>
        [HttpPost]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        public JsonResult PopulateAvailableUsers(bool isFirstTime, PageModel pageModel, List<string> roleFilterArray, bool moveAllFlag)
        {
            try
            {
                // The plant comes from the first session test point. With an empty list the
                // indexer throws, and the catch returns errorTrack.
                int plantId = ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPoints[0].PlantId;
                bool allFilterFlag = false;

                // Role names from the client become role ids through the class's mapping helper.
                // These ids are used by the move-all lookup and by the filtered user query, but
                // not by the search-free query.
                List<short> filteredRoleIds = this.GetMappedRoleIds(roleFilterArray);

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;
                IUserService service = ServiceHelper.GetServiceChannel<IUserService>();
                // Replaces the static, process-wide ServicePointManager callback, so outgoing TLS
                // connections accept a server certificate only when there are no SSL policy
                // errors. Every action here assigns it again.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                var loggedInUser = (UserModel)this.Session["LoggedInUser"];

                // On move-all, the ids of all users at the plant that match the search text and
                // role filter are added to the client's id list. AddRange does not remove
                // duplicates: [4,7] plus fetched [7,9] gives [4,7,7,9]. The list is sent back as
                // GetAllUsers.
                if (moveAllFlag)
                {
                    var getUsers = service.GetUsersIdForSamplePlan(messageDetail, culture.Name, plantId, pageModel.SearchText, filteredRoleIds);

                    if (pageModel.LocationID != null)
                    {
                        pageModel.LocationID.AddRange(getUsers);
                    }
                    else
                    {
                        // When the client sent no id list, the fetched ids become the list.
                        pageModel.LocationID = getUsers;
                    }

                    // Sent back as IsAllFilter, so the client can tell that the move-all path ran.
                    allFilterFlag = true;
                }

                // The client's page size is always replaced by the application constant before
                // either query runs.
                pageModel.PageSize = Constants.PageSize;

                // This query applies the search text, role ids and plant, and returns every
                // matching user. Paging happens below in memory, not in the service.
                var userList = service.GetUsersForTestPlan(messageDetail, culture.Name, pageModel, filteredRoleIds, plantId);

                // Get Total Record Count With out Filter
                PageModel pageModelWithoutFilter = new PageModel()
                {
                    IsHeaderClick = pageModel.IsHeaderClick,
                    LocationID = pageModel.LocationID,
                    PageNumber = pageModel.PageNumber,
                    PageSize = pageModel.PageSize,
                    SearchText = null,
                    ShowOnlyActive = pageModel.ShowOnlyActive,
                    Sorting = pageModel.Sorting,
                    SortingColumn = pageModel.SortingColumn,
                    Status = pageModel.Status
                };

                // This copy has no search text and no role filter. It shares the same LocationID
                // list object with pageModel, because List is a reference type. Its count is sent
                // as PageTotal.
                var allUsersList = service.GetUsersForTestPlan(messageDetail, culture.Name, pageModelWithoutFilter, null, plantId);

                // The count of the filtered list is sent as TotalRecordsWithoutFilter, and the
                // count of the search-free query as PageTotal. The client reads them under those
                // names.
                int totalRecordsWithoutFilter = userList.Count();

                int totalRecordsWithFilter = allUsersList.Count();

                // Pagination code 
                int pageSize = pageModel.PageSize == 0 ? userList.Count() : pageModel.PageSize;
                // A page number of 0 is treated as the first page.
                int pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

                // Example: 23 users with a page size of 10 gives Math.Ceiling(2.3) = 3 pages. If
                // the page size is 0 it falls back to the list count, and only an empty list gives
                // 0 pages.
                double totalPage = pageSize == 0 ? 0 : Math.Ceiling(userList.Count() / (double)pageSize);

                if (totalPage < pageNumber)
                {
                    // A requested page past the end is clamped to the last page: page 5 of 3
                    // becomes page 3. With no users the page becomes 0.
                    pageNumber = (int)totalPage;
                }

                // Page 3 of size 10 skips 20 rows. On page 0 the skip is negative, and LINQ Skip
                // with a count of zero or less skips nothing.
                int skip = (pageNumber - 1) * pageSize;

                // Continuing the example, rows 21 to 23 remain, which is three users on the last
                // page.
                userList = userList.Skip(skip).Take(pageSize).ToList();

                // The list goes out as assignedUserList alongside the paging values.
                // AllRecordShown carries the page size actually used.
                var res = this.Json(new { assignedUserList = userList, totalPage, currentPage = pageNumber, PageTotal = totalRecordsWithFilter, TotalRecordsWithoutFilter = totalRecordsWithoutFilter, AllRecordShown = pageSize, IsAllFilter = allFilterFlag, GetAllUsers = pageModel.LocationID }, JsonRequestBehavior.AllowGet);
                res.MaxJsonLength = int.MaxValue - 3;
                return res;
            }
            catch (Exception ex)
            {
                string errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.PopulateAvailableUsers");
                return this.Json(new { errorTrack }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Populates the AssignedUsers
        /// </summary>
        /// <param name="isFirstTime">holds bool value</param>
        /// <param name="pageModel">Pagination parameters for records</param>
        /// <param name="roleFilterArray">Role filter array to identify the user list to show.</param>
        /// <param name="removeAllFlag">holds bool value</param>
        /// <returns>picks the Assigned Users</returns>
        [HttpPost]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        public JsonResult PopulateAssignedUsers(bool isFirstTime, PageModel pageModel, List<string> roleFilterArray, bool removeAllFlag)
        {
            try
            {
                // Removes repeated ids, such as those left by move-all in the available list. A
                // null LocationID throws here, and the catch answers with errorTrack.
                pageModel.LocationID = pageModel.LocationID.Distinct().ToList();
                int plantId = ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPoints[0].PlantId;
                List<short> filteredRoleIds = this.GetMappedRoleIds(roleFilterArray);

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;
                IUserService service = ServiceHelper.GetServiceChannel<IUserService>();
                // Same process-wide certificate callback as in the other actions.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                var loggedInUser = (UserModel)this.Session["LoggedInUser"];

                // On remove-all, ids of plant users matching the search text and role filter are
                // dropped from the client's list. Except also removes duplicates: [3,5,8] minus
                // [5] gives [3,8].
                if (removeAllFlag)
                {
                    var getUsers = service.GetUsersIdForSamplePlan(messageDetail, culture.Name, plantId, pageModel.SearchText, filteredRoleIds);
                    pageModel.LocationID = pageModel.LocationID.Except(getUsers).ToList();
                }

                pageModel.PageSize = Constants.PageSize;

                // The assigned-user query gets the reduced id list, search text, role ids and
                // plant. It returns the whole match, which is paged below.
                var userList = service.GetAssignedUsersForTestPlan(messageDetail, culture.Name, pageModel, filteredRoleIds, plantId);

                // Get Total Record Count With out Filter
                PageModel pageModelWithoutFilter = new PageModel()
                {
                    IsHeaderClick = pageModel.IsHeaderClick,
                    LocationID = pageModel.LocationID,
                    PageNumber = pageModel.PageNumber,
                    PageSize = pageModel.PageSize,
                    SearchText = null,
                    ShowOnlyActive = pageModel.ShowOnlyActive,
                    Sorting = pageModel.Sorting,
                    SortingColumn = pageModel.SortingColumn,
                    Status = pageModel.Status
                };

                // Same search-free and role-free count query as in PopulateAvailableUsers, now for
                // assigned users. Its count is sent as PageTotal.
                var allUsersList = service.GetAssignedUsersForTestPlan(messageDetail, culture.Name, pageModelWithoutFilter, null, plantId);

                int totalRecordsWithoutFilter = userList.Count();

                int totalRecordsWithFilter = allUsersList.Count();

                // Pagination code 
                int pageSize = pageModel.PageSize == 0 ? userList.Count() : pageModel.PageSize;
                int pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

                // Same page arithmetic as the available list: 23 rows at 10 per page gives 3
                // pages, with out-of-range pages clamped.
                double totalPage = pageSize == 0 ? 0 : Math.Ceiling(userList.Count() / (double)pageSize);

                if (totalPage < pageNumber)
                {
                    pageNumber = (int)totalPage;
                }

                int skip = (pageNumber - 1) * pageSize;

                userList = userList.Skip(skip).Take(pageSize).ToList();

                // Same payload shape as the available list, but without IsAllFilter. GetAllUsers
                // carries the de-duplicated, possibly reduced id list.
                var res = this.Json(new { assignedUserList = userList, totalPage, currentPage = pageNumber, PageTotal = totalRecordsWithFilter, TotalRecordsWithoutFilter = totalRecordsWithoutFilter, AllRecordShown = pageSize, GetAllUsers = pageModel.LocationID }, JsonRequestBehavior.AllowGet);
                res.MaxJsonLength = int.MaxValue - 3;
                return res;
            }
            catch (Exception ex)
            {
                string errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.PopulateAssignedUsers");
                return this.Json(new { errorTrack }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Saves randomization data.
        /// </summary>
        /// <param name="isRandomizationApplicable">if set to <c>true</c> [is randomization applicable].</param>
        /// <param name="isNoRepeat">if set to <c>true</c> [is no repeat].</param>
        /// <param name="randomPointCount">Count of random test points.</param>
        private void SaveRandomizationData(bool isRandomizationApplicable, bool isNoRepeat, short randomPointCount)
        {
            // The method returns nothing. Exceptions inside the try are logged and swallowed here,
            // so the caller cannot see them.
            string successMessage = string.Empty;
            string errorTrack = string.Empty;

            var loggedInUser = (UserModel)this.Session["LoggedInUser"];
            // Editing is allowed when the user's base organization equals the default
            // organization. This read is outside the try, so a missing session user throws back to
            // the caller's catch.
            this.ViewBag.AllowEdit = loggedInUser.BaseOrganizationId == loggedInUser.DefaultOrganization;
            List<TestPointTestPlanModel> testPoints = new List<TestPointTestPlanModel>();
            // Same process-wide certificate callback as the actions above.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            try
            {
                // Set all randomized test point false and set those test point as true which needs to be randomize
                // On save schedule, update the sample plan test points and save randomization update.
                //// Feature 827198 - Adding Randomization in STP
                if ((testPoints == null || testPoints.Count == 0) && isRandomizationApplicable && (this.Session["SP_SelectedTestPointForSchedule"] != null))
                {
                    // testPoints starts as a new empty list, so this branch depends only on the
                    // randomization flag and on the session entry being present. The session list
                    // object itself is used, not a copy.
                    testPoints = (List<TestPointTestPlanModel>)this.Session["SP_SelectedTestPointForSchedule"];
                }

                List<SamplePlanTestPointModel> assignedTestPoints = ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;

                // Each assigned test point is flagged random exactly when its id appears in
                // testPoints. Example: selected ids {11,14} and assigned 11, 12, 14 give true,
                // false, true. With randomization off, testPoints stays empty and every point
                // becomes false.
                assignedTestPoints.ForEach(x =>
                {
                    if (testPoints != null)
                    {
                        if (testPoints.Select(y => y.TestPointId).Contains(x.TestPointId))
                        {
                            x.IsRandom = true;
                        }
                        else
                        {
                            x.IsRandom = false;
                        }
                    }
                    else
                    {
                        x.IsRandom = false;
                    }
                });

                //// Set selected test point to random as it is saved on current request
                if (this.Session["SP_SelectedTestPointForSchedule"] != null)
                {
                    // The schedule selection kept in session is flagged random and written back
                    // under the same key. This is the list that supplied the ids above.
                    List<TestPointTestPlanModel> scheduledTestPoints = (List<TestPointTestPlanModel>)this.Session["SP_SelectedTestPointForSchedule"];
                    scheduledTestPoints.ForEach(x =>
                    {
                        x.IsRandom = true;
                    });

                    this.Session["SP_SelectedTestPointForSchedule"] = scheduledTestPoints;
                }

                if (this.Session["SP_TestPointBeforeRandomization"] != null)
                {
                    // The snapshot taken before randomization is reset to non-random and stored
                    // back.
                    List<TestPointTestPlanModel> testPointsBeforeRandomization = (List<TestPointTestPlanModel>)this.Session["SP_TestPointBeforeRandomization"];
                    testPointsBeforeRandomization.ForEach(x =>
                    {
                        x.IsRandom = false;
                    });

                    this.Session["SP_TestPointBeforeRandomization"] = testPointsBeforeRandomization;
                }

                ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.TestPoints = assignedTestPoints;
                ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.IsNoRepeat = isNoRepeat;
                ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.IsRandomizationApplicable = isRandomizationApplicable;
                // The random point count is kept only when randomization applies. Otherwise it is
                // stored as 0, whatever count the client sent.
                if (!isRandomizationApplicable)
                {
                    ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.RandomPointCount = 0;
                }
                else
                {
                    ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.RandomPointCount = randomPointCount;
                }
            }
            catch (Exception ex)
            {
                // The logged error id stays in a local variable and is not returned. The session
                // plan may be partly updated when this runs.
                errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.SaveRandomizationData");
            }
        }

        /// <summary>
        /// saving schedule randomization data
        /// </summary>
        /// <param name="scheduleDetails">model holding schedule details</param>
        /// <param name="IsScheduleApplicable">if schedule applicable</param>
        /// <param name="SaveOnScheduleBtn">Is save from schedule button</param>
        /// <returns>Json data containing error or success</returns>
        [HttpPost]
        public JsonResult SaveScheduleRandomizationData([Bind(Include = "SamplePlanId,ScheduleId,ScheduleName,ScheduleIsEnabled,ScheduleStartDateTime," +
                            "ScheduleEndDateTime,SchedulePatternType,ScheduleRecurrenceRangeType,ScheduleDailyPatternTimes,ScheduleDailyPatternDays," +
                                   "ScheduleWeeklyPattern,ScheduleWeeklyPatternRecurrCount,ScheduleMonthlyPatternRecurrCount," +
                                   "ScheduleEndAfterOccurrenceCount,scheduleMonthlyPatternDayOfRecurrence,scheduleMonthlyOrder,ScheduleMonthlyDayWeek,IsNoRepeat,IsRandomizationApplicable,TotalRandomPoints")] ScheduleModel scheduleDetails, bool IsScheduleApplicable, bool SaveOnScheduleBtn)
        {
            string errorTrack = string.Empty;
            string successMessage = string.Empty;

            // Inside the try, the bound schedule replaces the plan's schedule in session.
            // ScheduleDates is not in the Bind list, so it is filled from the plan's
            // OldScheduleDates.
            try
            {
                ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan = scheduleDetails;

                ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.IsScheduleApplicable = IsScheduleApplicable;
                ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan.ScheduleDates = ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.OldScheduleDates;

                // In either branch, the model flag ends up equal to SaveOnScheduleBtn.
                if (SaveOnScheduleBtn)
                {
                    ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.SaveOnScheduleBtn = SaveOnScheduleBtn;
                }
                else
                {
                    ((StaticSessionDataDetails)this.Session["SamplePlanDetails"]).SamplePlanModel.SaveOnScheduleBtn = false;
                }

                // The randomization flags and TotalRandomPoints come from the bound schedule. The
                // selected test points come from session entries filled by other actions.
                this.SaveRandomizationData(scheduleDetails.IsRandomizationApplicable, scheduleDetails.IsNoRepeat, scheduleDetails.TotalRandomPoints);

                // Set whenever no exception reaches this catch. Errors swallowed inside
                // SaveRandomizationData still lead to this message.
                successMessage = "Sample Plan Randomization Data Saved Successfully";
            }
            catch (Exception ex)
            {
                errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.SaveScheduleRandomizationData");
            }

            // Both strings are always returned, and exactly one of them is non-empty. The client
            // can tell success from failure by which one is filled.
            return this.Json(new { errorTrack, successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets the sample plan names.
        /// </summary>
        /// <returns>holds the json result</returns>
        [HttpPost]
        [OutputCache(Duration = 5, VaryByParam = "none")]
        public JsonResult GetSamplePlanNames()
        {
            string errorTrack = string.Empty;
            // The session user is read outside the try, so a missing user throws out of the
            // action. OutputCache keeps one response for five seconds regardless of parameters.
            var loggedInUser = (UserModel)this.Session["LoggedInUser"];
            try
            {
                ISamplePlanService samplePlanService = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;
                // Loads the organization's sample plans with its time zone name and four null
                // arguments. The result is stored in the controller's samplePlans field.
                this.samplePlans = samplePlanService.GetSamplePlansListForOrganization(messageDetail, culture.Name, loggedInUser.OrganizationConfiguration.TimezoneName, null, null, null, null);
                // Only plans whose TestPlanStatus equals the Active status value are kept.
                this.samplePlans = this.samplePlans.Where(s => s.TestPlanStatus == (short)Enums.Status.Active)
                    .ToList();

                List<SelectListItem> samplePlanSelectItem = new List<SelectListItem>();

                // Each plan becomes a dropdown option, with the name as the text and the id as a
                // string value.
                samplePlanSelectItem = this.samplePlans.Select(item => new SelectListItem { Text = item.TestPlanName, Value = item.TestPlanId.ToString() }).ToList();

                var data = this.Json(samplePlanSelectItem, JsonRequestBehavior.AllowGet);
                data.MaxJsonLength = int.MaxValue - 3;
                return data;
            }
            catch (Exception ex)
            {
                errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.GetSamplePlanNames");
                return this.Json(new { errorTrack, successMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Gets the selected sample plan ids.
        /// </summary>
        /// <param name="selectedUserId">The selected user identifier.</param>
        /// <returns>JsonResult of list of sample plan ids associated with selected user.</returns>
        [HttpPost]
        [OutputCache(Duration = 5, VaryByParam = "selectedUserId")]
        public JsonResult GetSelectedSamplePlanIds(int selectedUserId)
        {
            string errorTrack = string.Empty;
            // OutputCache keeps a separate five-second response for each selectedUserId. The
            // session user is read outside the try.
            var loggedInUser = (UserModel)this.Session["LoggedInUser"];
            try
            {
                ISamplePlanService samplePlanService = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;
                // Fetches the ids of the sample plans assigned to the chosen user within the
                // logged-in user's organization.
                List<int> selectedSamplePlanIds = samplePlanService.GetTestPlanAssignedtoUser(messageDetail, culture.Name, loggedInUser.OrganizationConfiguration.OrganizationId, selectedUserId);

                var data = this.Json(selectedSamplePlanIds, JsonRequestBehavior.AllowGet);
                data.MaxJsonLength = int.MaxValue - 3;
                return data;
            }
            catch (Exception ex)
            {
                errorTrack = CommonFunctions.LogException(ex, "SamplePlanController.GetSelectedSamplePlanIds");
                return this.Json(new { errorTrack, successMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
