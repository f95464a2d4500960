/*
 * Reads dashboard, search, report and graph rows from stored procedures and entity queries into
 * view models, and writes retest changes back. Null text from a procedure row usually becomes ""
 * and null ids become 0, and test point names are HTML-decoded after the rows are in memory. Many
 * public methods work on a DataModelContainer that the caller passes in and hand the outcome back
 * through an out parameter, while GetCustomResults, GetGraphTestResults and GetFinalResult each
 * open and dispose their own container. On the write path, SaveAllResults checks each row with
 * IsTestPointPastDue and then calls UpdateRetest or UpdateCalibrationByRetest. It calls
 * SaveChanges once at the end, so the tracked edits for all rows are saved together.
 */
namespace Torrador.Healthcare.Spark.Data
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using Data = Torrador.Healthcare.Spark.Entities;

    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.EntityModel;
    using Torrador.Healthcare.Spark.Model;

    #endregion


    /// <summary>
    /// Represents the DAL class for All Results components.
    /// </summary>
    public partial class Results
    {

        #region Public Methods

        /// <summary>
        /// Gets the Dashboard Top5 TestPoints list
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetDashboardtop5CalibrationTestpoints(out List<DashboardTop5Testpoints> results,
                                         DataModelContainer context)
        {
            // The procedure rows are copied into DashboardTop5Testpoints objects and the list is
            // materialised at once, so each row is read a single time. Null names become "" and
            // null ResultId, LocationId, TestPointId and LastResult become 0, so callers never
            // have to check those fields for null. Counts, percentage, average days and
            // TestMethodId are copied as they are.
            results = context.GetDashboardTop5CalibrationTestpoints().Select(
                                         dashboardTop5Testpoint => new DashboardTop5Testpoints
                                         {


                                             Location = (dashboardTop5Testpoint.LocationName ?? ""),
                                             TestMethodName = (dashboardTop5Testpoint.TestMethodName ?? ""),
                                             TestPointName = (dashboardTop5Testpoint.TestPointName ?? ""),
                                             NumberofAttempts = dashboardTop5Testpoint.NumberofAttempts,
                                             NumberofFails = dashboardTop5Testpoint.NumberofFails,
                                             PercentageOfFails = dashboardTop5Testpoint.PercentageOfFails,
                                             LastResult = dashboardTop5Testpoint.LastResult ?? 0,
                                             AvgDaysFailed = dashboardTop5Testpoint.AvgDaysFailed,
                                             ResultId = dashboardTop5Testpoint.ResultId ?? 0,
                                             TestMethodId = dashboardTop5Testpoint.TestMethodId,
                                             LocationId = dashboardTop5Testpoint.LocationId ?? 0,
                                             TestPointId = dashboardTop5Testpoint.TestPointId ?? 0
                                         }).ToList();
        }

        /// <summary>
        /// Builds the pending-results list from the dashboard pending procedure and then
        /// HTML-decodes each test point name. Every row gets Action set to 1, and null text fields
        /// such as CapaComments, DefectId and ApprovedBy become "".
        /// </summary>
        public void GetDashboardPendingResults(out List<DashboardPendingResults> results,
                                         DataModelContainer context)
        {
            // TimeZone uses TimeZonecode when it is present and falls back to TimeZoneName only
            // when the code is null. ApprovedDate and DaysPending are copied without defaults, so
            // they can stay empty.
            results = context.GetDashboardPendingResults().Select(
                                         dashboardPendingResult => new DashboardPendingResults
                                         {

                                             Result = dashboardPendingResult.ResultValue ?? 0,
                                             Location = (dashboardPendingResult.LocationName ?? ""),
                                             TestMethodName = (dashboardPendingResult.TestMethodName ?? ""),
                                             TestPointName = (dashboardPendingResult.TestPointName ?? ""),
                                             MeasurementId = dashboardPendingResult.MeasurementId,
                                             DaysPending = dashboardPendingResult.DaysPending,
                                             CapaComments = (dashboardPendingResult.CapaComments ?? ""),
                                             Action = 1,
                                             DefectId = (dashboardPendingResult.DefectId ?? ""),
                                             ApprovedBy = (dashboardPendingResult.ApprovedBy ?? ""),
                                             ApprovedDate = dashboardPendingResult.ApprovedDate,
                                             TimeZone = dashboardPendingResult.TimeZonecode == null ? dashboardPendingResult.TimeZoneName : dashboardPendingResult.TimeZonecode
                                         }).ToList();
            // The decoding runs after ToList on the materialised objects, so each
            // DashboardPendingResults in the returned list is changed in place.
            foreach (DashboardPendingResults results1 in results)
            {
                // An encoded name such as "x &lt; y" becomes "x < y". Names that contain no
                // entities come back unchanged.
                results1.TestPointName = System.Net.WebUtility.HtmlDecode(results1.TestPointName);
            }
        }


        /// <summary>
        /// Gets the dashboard procedure.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="resultDate">The result date.</param>
        /// <param name="resultDate1">The result date1.</param>
        /// <param name="locationIds">The location ids.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="stopTime">The stop time.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="viewId">The view id.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetDashboardProcedure(DateTime? resultDate, DateTime? resultDate1,
                                         List<int> locationIds, int organizationId, int userId, TimeSpan? startTime, TimeSpan? stopTime,
                                         int? offset, int? viewId, out List<DashBoardView> results,
                                         DataModelContainer context)
        {
            // The location ids go to the procedure as one comma-separated string, so [4, 9, 12] is
            // sent as "4,9,12", and an empty list is sent as "". The rows are materialised at once
            // because the loop below removes items from the list and changes ResultId values on
            // the row objects.
            List<DashBoardView> result = 
                context.GetDashBoardView(resultDate, resultDate1, string.Join(",", locationIds),
                                         organizationId, userId, startTime, stopTime, offset,
                                         viewId).ToList();
           
            // A row whose TestMethodName is the ImproperlySelected value marks a measurement; each
            // pass drops one marker row and flags one real row of the same measurement.
            // FirstOrDefault takes one marker row per pass, so several marker rows are handled one
            // at a time.
            DashBoardView soleNegative = result.FirstOrDefault(x => x.TestMethodName == NegativeResults.ImproperlySelected.ToString());
            // The loop stops once no marker row is left. Each pass removes one marker whether or
            // not a partner row was found, so the list gets shorter on every pass and the loop
            // cannot run forever.
            while (soleNegative != null)
            {
                // Only a row with a positive ResultId can be picked. A row that was negated on an
                // earlier pass no longer matches, so a second marker for the same measurement
                // flags a different row or none.
                DashBoardView toInvert = 
                    result.FirstOrDefault(x => (x.MeasurementId == soleNegative.MeasurementId) && (x.ResultId > 0));
                if (toInvert != null)
                {
                    // The sign flip marks the row for the rest of the loop. For example, ResultId
                    // 10 becomes -10 and is then skipped by the ResultId > 0 test when the next
                    // marker is handled.
                    toInvert.ResultId = toInvert.ResultId * -1;
                    result.Remove(soleNegative);
                }
                else
                {
                    result.Remove(soleNegative);
                }
                // The search starts again over the whole list each time, because the list has just
                // been changed by the Remove call.
                soleNegative = 
                result.FirstOrDefault(x => x.TestMethodName == NegativeResults.ImproperlySelected.ToString());
            }
            // ToList makes a new list, but it holds the same DashBoardView objects, so the sign
            // change below affects the same rows the loop worked on.
            results = result.ToList();
            // Every row with ResultId at or below zero is negated, which restores the rows flipped
            // in the loop: -10 goes back to 10, and 0 stays 0. Where is lazy, so ToList is needed
            // before List.ForEach can run.
            results.Where(x => x.ResultId <= 0).ToList().ForEach(x => x.ResultId = x.ResultId * -1);
        }

        /// <summary>
        /// Gets the historical search view results.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="model">The model.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetHistoricalSearchViewResults(int organizationId,
                                         ResultsViewModel model,
                                         out List<SearchResultsView> results,
                                          DataModelContainer context)
        {
            // SearchStartDate must have a value, because .Value is read before any filter check.
            // The upper bound is midnight after the start date, so a start of 10:30 on one day
            // gives a window that ends at 00:00 of the next day.
            DateTime resultDateTo = model.SearchStartDate.Value.Date.AddDays(1);
            // When any of the four filters is null, the method returns an empty list without
            // querying, as handled in the else branch.
            if (model.TestPlanId != null && model.SelectedTestPointIds != null && model.SelectedLocationIds != null && model.MeasurementId != null)
            {
                // The ids are converted to nullable ints only to build the comma-separated string;
                // string.Join gives the same text, for example "3,7", for either type.
                List<int?> locationIds = model.SelectedLocationIds.Select(location => (int?)location).ToList();
                // The test method versions are loaded once for model.OrganizationId and then
                // searched in memory for each row in the projection below.
                List<OrganizationTestMethodVersions> testMethodVersions = GetTestMethodVersions(model.OrganizationId, context);
                // The procedure receives the organizationId parameter, no user, empty start and
                // stop times, and no offset or view. The rows are then narrowed in memory to the
                // model's test plan, test method name and tester.
                var data = context.GetDashBoardView(model.SearchStartDate, resultDateTo,
                                         string.Join(",", locationIds), organizationId, default(int?), new TimeSpan(), new TimeSpan(), default(int?), default(int?)).Where(x => x.TestPlanId == model.TestPlanId && x.TestMethodName == model.TestMethodName
                                                    && x.TesterId == model.TesterId).ToList();
                // ResultId and TesterId are read with .Value, so each row kept here must have both
                // set. ThresholdType falls back to 0 when no version entry matches the row's test
                // method, and MinRange and MaxRange fall back to null. IsArchived is true only
                // when Archived is the string "1".
                results = data.Select(x => new SearchResultsView
                {
                    LocationName = x.LocationName,
                    MeasurementId = x.MeasurementId,
                    Result = x.Result,
                    ResultDate = x.ResultDate,
                    TimeZoneName = x.TimeZoneName,
                    ResultId = x.ResultId.Value,
                    ResultValue = x.ResultValue,
                    TesterId = x.TesterId.Value,
                    TesterName = x.TesterName,
                    TestMethodId = (int)x.TestMethodId,
                    TestMethodName = x.TestMethodName,
                    TestPointId = x.TestPointId.HasValue ? x.TestPointId.Value : 0,
                    TestPointName = x.TestPointName,
                    ResultComment = x.CapaComments,
                    IsAdhoc = x.Adhoc,
                    IsRetest = x.Retest,
                    IsMapped = x.Mapped,
                    ThresholdType = testMethodVersions != null ? testMethodVersions.Where(exp => exp.TestMethodId == x.TestMethodId).FirstOrDefault()?.ThresholdType ?? 0 : (short)0,
                    IsArchived = (x.Archived == "1" ? 1 : 0) == 1,
                    MinRange = testMethodVersions != null ? testMethodVersions.Where(exp => exp.TestMethodId == x.TestMethodId).FirstOrDefault()?.MinRange : null,
                    MaxRange = testMethodVersions != null ? testMethodVersions.Where(exp => exp.TestMethodId == x.TestMethodId).FirstOrDefault()?.MaxRange : null,
                    TimeZoneShortName = x.TimeZoneShortName
                }).ToList();
            }
            else
            {
                // The out parameter must be assigned on every path, so the no-filter case returns
                // an empty list rather than null.
                results = new List<SearchResultsView>();
            }
        }

        /// <summary>
        /// Updates the retest results.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="locationIds">The location ids.</param>
        /// <param name="context">The context.</param>
        public void UpdateRetestResults(int organizationId, int userId, List<int> locationIds,
                                         DataModelContainer context)
        {
            // The location ids are sent as one comma-separated string, as in the dashboard call.
            // For example, [3, 7] becomes "3,7" and an empty list becomes "". The procedure runs
            // at once on the given context.
            context.RESULT_RETEST_PENDING(organizationId, userId, String.Join(",", locationIds));
        }

        /// <summary>
        /// Gets the results historical search table lookup.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="testPlanIds">The test plan ids.</param>
        /// <param name="locationIds">The location ids.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetResultsHistoricalSearchViewLookup(int organizationId, List<int> testPlanIds,
                                         List<int> locationIds,
                                         out ResultsViewModel results,
                                          DataModelContainer context)
        {
            // A model is built and passed to GetFilterData so that the lookups are limited to the
            // given locations and test plans, instead of every location and plan mapped to the
            // organisation.
            ResultsViewModel model = new ResultsViewModel();
            model.SelectedLocationIds = locationIds;
            model.SelectedTestPlanIds = testPlanIds;
            // Because a model is passed in, GetFilterData sets startDateCheck to false in the
            // returned view model.
            GetFilterData(out results, organizationId, context, model);
        }

        /// <summary>
        /// Gets the review results view.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="viewId">The view id.</param>
        /// <param name="locationIds">The location ids.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetReviewResultsView(int organizationId, int? viewId, List<int> locationIds,
                                         out List<DashBoardView> results,
                                          DataModelContainer context)
        {
            results = new List<DashBoardView>();
        }

        /// <summary>
        /// Processes the dashboard view.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="offset">The offset.</param>
        public void ProcessDashboardView(out List<DashBoardView> results,
                                         TimeSpan? startTime, TimeSpan? endTime, int? offset)
        {
            results = new List<DashBoardView>();
            results = results.Select(x =>
                                         {
                                             x.ResultId = x.ResultId * -1;
                                             return x;
                                         }).ToList();
            List<DashBoardView> dashBoardViews = new List<DashBoardView>(results);
            List<DashBoardView> negatives = dashBoardViews.Where(x => (x.ResultId <= 0)).ToList();
            DashBoardView soleNegative = negatives.SingleOrDefault(x => x.TestMethodName == "ImproperlySelected");
            while (soleNegative != null)
            {
                DashBoardView toInvert = dashBoardViews.FirstOrDefault(x => (x.TestMethodId == soleNegative.TestMethodId) && (x.TestPointId == soleNegative.TestPointId));
                if (toInvert != null)
                {
                    toInvert.ResultId = toInvert.ResultId * -1;
                    dashBoardViews.Remove(soleNegative);
                }
                else
                {
                    dashBoardViews.Remove(soleNegative);
                }
                soleNegative = dashBoardViews.Where(x => (x.ResultId <= 0)).ToList().SingleOrDefault(x => x.TestMethodName == "ImproperlySelected");
            }
            results = dashBoardViews.ToList();
            results.Where(x => x.ResultId <= 0).ToList().ForEach(x => x.ResultId = x.ResultId * -1);
        }

        /// <summary>
        /// Selects the dashboard view results.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="viewId">The view id.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetDashBoardViewResults(int organizationId, int userId,
                                         DateTime? startDate, DateTime? endDate,
                                         TimeSpan? startTime, TimeSpan? endTime, int? viewId,
                                         int? offset, out List<DashBoardView> results,
                                          DataModelContainer context)
        {
            results = new List<DashBoardView>();
        }

        /// <summary>
        /// Gets the location ids.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="locationIds">The location ids.</param>
        /// <param name="context">The context.</param>
        public void GetLocationIds(int organizationId, int userId, out List<int> locationIds, DataModelContainer context)
        {
            // The out parameter starts as an empty list, so a caller still gets a non-null empty
            // list when the lookup throws and the error is only logged.
            locationIds = new List<int>();
            try
            {
                // Only the first plant id is used below. The query runs when FirstOrDefault is
                // called.
                System.Linq.IQueryable<Nullable<int>> plants = GetUserPlantids(organizationId,
                                                                               userId, context);
                // The plant id and organisation go to the location procedure, and its rows become
                // the returned id list.
                locationIds = context.usp_GetLocationIds(plants.FirstOrDefault() ?? Convert.ToInt32(string.Empty),
                                                         organizationId).ToList();
            }
            catch (Exception ex)
            {
                // Any exception is logged by message only and not rethrown. The caller cannot tell
                // a failure from a plant with no locations, because both give an empty list.
                ExceptionHandling.LogWindowsErrorEvent(ex.Message);
            }
        }

        /// <summary>
        /// Processes the location ids.
        /// </summary>
        /// <param name="locationIds">The location ids.</param>
        public void ProcessLocationIds(out List<int> locationIds)
        {
            locationIds = new List<int>();
        }

        /// <summary>
        /// Gets the calibration summary.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="testMethodId">The test method id.</param>
        /// <param name="testPointId">The test point id.</param>
        /// <param name="locationId">The location id.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetCalibrationSummary(int organizationId, int userId,
                                         DateTime? startDate, DateTime? endDate, string testMethodId,
                                          string testPointId, string locationId,
                                         out List<CalibrationSummaryReportModel> results, DataModelContainer context)
        {
            // A null start date is replaced by a fixed default start date, and a null end date by
            // the current local time. The filter ids are passed to the procedure as strings
            // without change. Each procedure row is mapped field for field into the report model,
            // including thresholds, threshold type and the three time zone fields.
            results = context.GetCalibrationSummary(organizationId, userId,
                                                    startDate == null ? new DateTime(2014, 12, 1) : startDate.Value, endDate == null ? DateTime.Now : endDate.Value, testMethodId, testPointId, locationId).
                Select(x => new CalibrationSummaryReportModel
                {
                    Result = x.Result,
                    ResultId = x.ResultID,
                    ResultTakenby = x.ResultTakenby,
                    ResultDate = x.ResultDate,
                    ResultValue = x.ResultValue,
                    Measurementid = x.MeasurementId,
                    TestPointName = x.TestPointName,
                    TestMethodName = x.TestMethodName,
                    LocationName = x.LocationName,
                    ATPfailthreshold = x.ATPFailThreshold,
                    ATPpassthreshold = x.ATPPassThreshold,
                    IsRetest = x.Retest,
                    ThresholdType = x.ThresholdType,
                    TimeZoneShortName = x.TimeZoneShortName,
                    TimeZoneName = x.TimeZoneName,
                    TimeZoneCode = x.TimeZonecode
                }).ToList();
        }

        /// <summary>
        /// Gets the measurements q results.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="testMethodId">The test method id.</param>
        /// <param name="testPointId">The test point id.</param>
        /// <param name="locationId">The location id.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void GetMeasurementQResults(int organizationId, int userId,
                                         DateTime? startDate, DateTime? endDate, string testMethodId,
                                          string testPointId, string locationId,
                                         out List<MeasurementQReportModel> results, DataModelContainer context)
        {
            // Uses the same default dates as GetCalibrationSummary. NumberofRetestsNotDone and
            // NumberofAttempts are copied into the helper fields NumberofRetestsNotDone2 and
            // NumberofAttempts2 so that the displayed NumberofAttempts can be worked out from them
            // afterwards.
            results = context.GetMesaurementQResults(organizationId, userId,
                                                    startDate == null ? new DateTime(2014, 12, 1) : startDate.Value,
                                                    endDate == null ? DateTime.Now : endDate.Value,
                                       testMethodId, testPointId, locationId).
                Select(x => new MeasurementQReportModel
                {
                    Result = x.Result,
                    ResultID = x.ResultId,
                    ResultTakenBy = x.ResultTakenby,
                    ResultDate = x.ResultDate,
                    ResultValue = x.ResultValue,
                    MeasurementID = x.MeasurementId,
                    TestPointName = x.TestPointName,
                    TestMethodName = x.TestMethodName,
                    LocationName = x.LocationName,
                    ATPFailThreshold = x.ATPFailThreshold,
                    ATPPassThreshold = x.ATPPassThreshold,
                    IsRetest = x.Retest,
                    NumberofRetestsNotDone2 = x.NumberofRetestsNotDone,
                    NumberofAttempts2 = x.NumberofAttempts,
                    NumberofTests = x.NumberofTests,
                    ThresholdType = x.ThresholdType,
                    TimeZoneName = x.TimeZoneName,
                    TimeZoneCode = x.TimeZoneCode,
                    TimeZoneShortName = x.TimeZoneShortName
                }).ToList();
            // When attempts equal retests not done, the count shown is 1; otherwise it is attempts
            // plus one. For example, 2 and 2 gives 1, and 2 and 0 gives 3.
            results.ForEach(x =>
                            x.NumberofAttempts = (x.NumberofAttempts2 == x.NumberofRetestsNotDone2)
                                                     ? 1
                                                     : x.NumberofAttempts2 + 1);
            // Decoding runs on the materialised list, so an encoded name such as "A &amp; B" is
            // shown as "A & B".
            results.ForEach(x => x.TestPointName = System.Net.WebUtility.HtmlDecode(x.TestPointName));
        }

        /// <summary>
        /// Gets the custom results.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="testTypeName">Name of the test type.</param>
        /// <param name="tpName">Name of the tp.</param>
        /// <param name="tpLocId">The tp loc id.</param>
        public List<List<string>> GetCustomResults(int organizationId, int userId, DateTime startDate, DateTime endDate, string testTypeName, string tpName, int tpLocId)
        {
            DateTime formatstartDate = startDate;
            DateTime formatendDate = endDate;
            DateTime formatEndDate = endDate;
            DateTime formatStartdate = startDate;
            var results = new List<List<string>>();
            List<Nullable<long>> testtypenameResultId = new List<Nullable<long>>();
            using (DataModelContainer context = new DataModelContainer())
            {

                // An empty location string and no view or offset go to the procedure, and the rows
                // are then narrowed in memory to one test point name, test method name and
                // location. Each row becomes four strings: the value or "", a status word (1 Pass,
                // 2 Caution, 3 Fail, 4 Notused, otherwise ""), the taker's name, and the formatted
                // date or "". The context is disposed when the using block ends, after ToList has
                // read the rows.
                results = context.GetDashBoardView(formatstartDate, formatEndDate, string.Empty,
                                         organizationId, userId, new TimeSpan(), new TimeSpan(), null,
                                         null).Where(x => (x.TestPointName == tpName && x.TestMethodName == testTypeName && x.LocationId == tpLocId))
                                            .Select(x => new List<string> { x.ResultValue == null ? "" : x.ResultValue.ToString(), x.Result == 1 ? "Pass" : x.Result == 2 ? "Caution" : x.Result == 3 ? "Fail" : x.Result == 4 ? "Notused" : "", x.ResultTakenByName, x.ResultDate == null ? "" : CommonFunctions.getDateString(x.ResultDate, null, null, false, null) }).ToList();
            }
            return results;
        }
        /// <summary>
        /// Returns graph points for one test point name, test method name and location, using the
        /// same procedure call and in-memory filter as GetCustomResults but keeping typed values
        /// instead of strings.
        /// </summary>
        public List<GraphTestRedDataModel> GetGraphTestResults(int organizationId, int userId, DateTime startDate, DateTime endDate, string testTypeName, string tpName, int tpLocId)
        {
            DateTime formatstartDate = startDate;
            DateTime formatendDate = endDate;
            DateTime formatEndDate = endDate;
            DateTime formatStartdate = startDate;
            var results = new List<GraphTestRedDataModel>();
            List<Nullable<long>> testtypenameResultId = new List<Nullable<long>>();
            using (DataModelContainer context = new DataModelContainer())
            {
                // A null Result becomes 0, and a null ResultDate becomes a fixed placeholder date
                // so that every point has a date. ResultValueHover shows the value when there is
                // one. Without a value it shows "0" for result 3 and the result code's text
                // otherwise, so null value with Result 2 gives "2".
                results = context.GetDashBoardView(formatstartDate, formatEndDate, string.Empty,
                                         organizationId, userId, new TimeSpan(), new TimeSpan(), null,
                                         null).Where(x => (x.TestPointName == tpName && x.TestMethodName == testTypeName && x.LocationId == tpLocId))
                                             .Select(x => new GraphTestRedDataModel { ResultValue = x.ResultValue, ATPFailThreshold = x.ATPFailThreshold, ATPPassThreshold = x.ATPPassThreshold, 
                                                 ResultTakenByName = x.ResultTakenByName, 
                                                 Result = x.Result == null ? 0 : (short)x.Result, 
                                                 ResultDate=x.ResultDate==null ? new DateTime(1800, 01,01) : x.ResultDate,
                                                 ThresholdType = x.ThresholdType, 
                                                 ResultValueHover=x.ResultValue==null ?(x.Result==3 ? "0" : x.Result.ToString()) : x.ResultValue.ToString(), 

                                               TimeZonecode=x.TimeZonecode}).ToList();
            }
            return results;
        }

        public List<RetestsViewModel> GetRetestInfo(int organizationId, int testplanid, int locationId, int testmethodId, int testpointId, int measurementId, DateTime retestDate, List<RetestsViewModel> SelectedRetestResults, bool retestformAllPlans)
        {
            List<long?> retestsNotToBeIncluded = SelectedRetestResults.Where(x => x.ResultDate.ToShortDateString() == retestDate.ToShortDateString()).Select(x => x.ResultId).ToList();
            int TestTypeId = (int)testmethodId;
            DateTime retestDayStart = new DateTime(retestDate.Year, retestDate.Month, retestDate.Day, 0, 0, 0, 0);
            DateTime retestDayEnd = retestDayStart.AddDays(1).AddMilliseconds(-50);
            int TestPointId = testpointId;
            return new List<RetestsViewModel>();
        }

        public List<RetestsViewModel> GetPendingRetests(int organizationId, int testplanid, List<int> selectedlocationids, List<int> retestMeasurementId, List<RetestsViewModel> SelectedRetestResults)
        {
            return new List<RetestsViewModel>();
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Gets the final result.
        /// </summary>
        /// <param name="resultId">The result id.</param>
        /// <param name="resultdate">The resultdate.</param>
        /// <param name="testpointid">The testpointid.</param>
        /// <param name="locationid">The locationid.</param>
        /// <param name="measurementid">The measurementid.</param>
        public Tuple<List<DashBoardView>, int> GetFinalResult(long resultId, DateTime resultdate, int testpointid, int locationid,
                                                       int measurementid)
        {
            List<DashBoardView> previousResults = new List<DashBoardView>();
            int organizationId = 0;
            // The window runs from midnight of the result's day to the next midnight. Both ends
            // are inclusive in the queries below, so a result at exactly the next midnight also
            // matches.
            DateTime startDate = new DateTime(resultdate.Year, resultdate.Month, resultdate.Day, 0, 0, 0);
            DateTime endDate = startDate.AddDays(1);
            int testPlanId = 0;
            using (DataModelContainer context = new DataModelContainer())
            {
                // The three queries below use the same filter and each takes the first match in
                // whatever order the database returns. When nothing matches, they give 0 for the
                // test method, organisation and test plan.
                int testMethodId = context.Results.Include(result => result.TestPoint)
                                    .Where(result => result.TestPointId == testpointid && result.LocationId == locationid && result.Archived != 1 && result.MeasurementId == measurementid
                                                     && result.ResultDate >= startDate
                                                     && result.ResultDate <= endDate)
                                    .Select(result => (int)result.TestPoint.TestMethodId).FirstOrDefault();
                // The organisation id found here selects the location mapping below and is also
                // returned as the second item of the tuple.
                organizationId = context.Results.Include(result => result.TestPoint)
                                    .Where(result => result.TestPointId == testpointid && result.LocationId == locationid && result.Archived != 1 && result.MeasurementId == measurementid
                                                     && result.ResultDate >= startDate
                                                     && result.ResultDate <= endDate)
                                    .Select(result => result.OrganizationId).FirstOrDefault();
                // The test plan comes from the matched result's test point, just as the test
                // method id does.
                testPlanId = context.Results.Include(result => result.TestPoint)
                                    .Where(result => result.TestPointId == testpointid && result.LocationId == locationid && result.Archived != 1 && result.MeasurementId == measurementid
                                                     && result.ResultDate >= startDate && result.ResultDate <= endDate)
                                    .Select(result => result.TestPoint.TestPlanId).FirstOrDefault();

                // The organisation's mapped location ids are joined into the procedure's location
                // string. A null id produces an empty entry between commas.
                List<int?> locationIds = context.FluidCarePlusUserMapping
                                               .Where(x => x.OrganizationID == organizationId)
                                               .Select(x => x.LocationID).ToList();

                // The procedure runs with user 0 and no times, view or offset. Its rows for the
                // whole day are then narrowed in memory to the same test plan, test method and
                // measurement.
                previousResults = context.GetDashBoardView(startDate, endDate, string.Join(",", locationIds),
                                         organizationId, 0, new TimeSpan(), new TimeSpan(), null,
                                         null)
                            .Where(x => x.TestPlanId == testPlanId && x.TestMethodId == testMethodId &&
                                        x.MeasurementId == measurementid).ToList();
                // Only rows with a positive ResultId get a ThresholdType fallback. The others are
                // returned as the procedure gave them.
                foreach (var x in previousResults.Where(result => result.ResultId > 0))
                {
                    // A missing ThresholdType is filled with the highest VersionNo among that test
                    // method's versions. This is a separate query for each row that needs it.
                    if (x.ThresholdType == null)
                        x.ThresholdType = context.TestMethodVersions
                                          .Where(testmethodData => testmethodData.TestMethodId == x.TestMethodId).Max(min => min.VersionNo);
                }
            }
            return new Tuple<List<DashBoardView>, int>(previousResults, organizationId);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the results.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="results">The results.</param>
        private void SaveAllResults(DataModelContainer context, DataSet results)
        {
            // Only the first table of the DataSet is read, and each row is handled on its own. A
            // row is changed only when its ResultId parses to a positive number.
            foreach (DataRow dtRow in results.Tables[0].Rows)
            {
                int testPointId;
                int locationId;
                long resultId;
                int measurementId;
                string testTypeId;
                int returncode;

                // Ids that are missing or cannot be parsed become 0 instead of throwing, and a
                // ResultId of 0 makes the row be skipped below.
                if (!int.TryParse(dtRow["TestPointId"].ToString(), out testPointId))
                    testPointId = 0;

                if (!int.TryParse(dtRow["LocationId"].ToString(), out locationId))
                    locationId = 0;

                if (!int.TryParse(dtRow["MeasurementId"].ToString(), out measurementId))
                    measurementId = 0;

                // The test method id is kept as text and handed on to the update helpers without
                // change.
                testTypeId = dtRow["TestMethodId"].ToString();

                if (!long.TryParse(dtRow["ResultId"].ToString(), out resultId))
                    resultId = 0;

                // For rows with a positive ResultId, the past-due check picks the update path.
                // When the measurement is in the Current status, the result goes through
                // UpdateRetest, which also clears the measurement's CapaActive flag. When the
                // measurement is past due, it goes through UpdateCalibrationByRetest.
                if (resultId > 0)
                {
                    // This calls the private static four-argument overload, not the public one
                    // with the out parameter.
                    if (Results.IsTestPointPastDue(testPointId, locationId,
                                                           measurementId, context) == false)
                    {
                        Results.UpdateRetest(dtRow, context, testTypeId);
                    }
                    else
                    {
                        Results.UpdateCalibrationByRetest(dtRow, context, testTypeId);
                    }


                }
            }
            // A single SaveChanges saves every tracked change made for all rows together. The
            // CapaActive updates in UpdateRetest are different: they were already run directly
            // against the database.
            context.SaveChanges();
        }

        /// <summary>
        /// Gets the filter data.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="orgId">The org id.</param>
        /// <param name="context">The context.</param>
        /// <param name="model">The model.</param>
        private void GetFilterData(out ResultsViewModel results, int orgId,
                                          DataModelContainer context, ResultsViewModel model = null)
        {
            results = new ResultsViewModel();
            // Without a model, every location and test plan mapped to the organisation is used.
            // With a model, only its selected location and test plan ids narrow the lookups below.
            List<int> locationIds = model == null ? (from locationData in context.FluidCarePlusUserMapping
                                                     where locationData.OrganizationID == orgId
                                                     select (int)locationData.LocationID).ToList() : model.SelectedLocationIds;
            // These test plan ids narrow only the test point lookup below. The TestPlans list
            // itself always holds every plan of the organisation.
            List<int> testPlanIds = model == null ? (from testPlanData in context.OrganizationTestPlanView
                                                     where testPlanData.OrganizationID == orgId
                                                     select testPlanData.TestPlanId).ToList() : model.SelectedTestPlanIds;

            // The start test type lookup id is filled the same way whether or not a model was
            // given.
            results.StartTestTypeId = CommonFunctions.GetLookUpId("StartTestType", context);
            // The test plans are sorted by name so that they appear in a stable order in the list.
            results.TestPlans = (from testPlanData in context.OrganizationTestPlanView
                                 where testPlanData.OrganizationID == orgId
                                 orderby testPlanData.TestPlanName
                                 select new TestPlans
                                 {
                                     TestPlanId = testPlanData.TestPlanId,
                                     TestPlanName = testPlanData.TestPlanName
                                 }).ToList();

            // Only test points and test methods with Archived not equal to 1 are kept. Distinct
            // removes repeats that come from several test points using the same method, and the
            // result is sorted by display name.
            results.TestMethods = (from locationData in context.FluidCarePlusUserMapping
                                   join testPointData in context.TestPoints on locationData.LocationID equals testPointData.LocationId
                                   join testMethodData in context.TestMethods on testPointData.TestMethodId equals testMethodData.TestMethodId
                                   where locationData.OrganizationID == orgId
                                         && testPointData.Archived != 1 && testMethodData.Archived != 1
                                         && locationIds.Contains((int)locationData.LocationID)
                                   select new TestMethodData
                                   {
                                       Name = testMethodData.DisplayName,
                                       TestMethodId = testMethodData.TestMethodId
                                   }).Distinct().OrderBy(x => x.Name).ToList();

            // ToArray brings the distinct id and name pairs into memory first, because LINQ to
            // Entities cannot translate WebUtility.HtmlDecode into SQL. The decoding then runs on
            // the loaded pairs.
            results.TestPointIds = (from locationData in context.FluidCarePlusUserMapping
                                    join testPointData in context.TestPoints on locationData.LocationID equals testPointData.LocationId
                                    where locationData.OrganizationID == orgId && testPointData.Archived != 1 && testPlanIds.Contains((int)testPointData.TestPlanId)
                                          && locationIds.Contains((int)locationData.LocationID)
                                    select new
                                    {
                                        Id = testPointData.TestPointId,
                                        Name = testPointData.Name
                                    }).Distinct()
                                    .ToArray()
                                    .Select(x => new
                                    {
                                        Id = x.Id,
                                        Name = System.Net.WebUtility.HtmlDecode(x.Name)
                                    })
                                    .Select(x => new TestPoints
                                    {
                                        TestPointId = x.Id,
                                        TestPointName = x.Name
                                    })
                                    .ToList();
            // Analyzers are the organisation's non-archived measurements at the chosen locations.
            // They are loaded before their AnalyzerId text is HTML-decoded, for the same reason as
            // the test points above.
            results.AnalyzerIds = (from locationData in context.FluidCarePlusUserMapping
                                   join testPointData in context.TestPoints on locationData.LocationID equals testPointData.LocationId
                                   join measurements in context.Measurements on testPointData.TestPointId equals measurements.TestPointId
                                   where locationData.OrganizationID == orgId
                                         && measurements.Archived != 1
                                         && locationIds.Contains((int)locationData.LocationID)
                                   select new
                                   {
                                       Id = measurements.MeasurementId,
                                       Name = measurements.AnalyzerId
                                   }).Distinct()
                                   .ToArray()
                                   .Select(x => new
                                   {
                                       Id = x.Id,
                                       Name = System.Net.WebUtility.HtmlDecode(x.Name)
                                   })
                                   .Select(x => new Analyzers
                                   {
                                       AnalyzerId = x.Id,
                                       AnalyzerName = x.Name
                                   })
                                   .ToList();


            // Only users whose RecordStatus is null are listed. The tester name is first and last
            // name joined by one space, and the list is sorted by first name.
            results.TesterIds = (from locationData in context.FluidCarePlusUserMapping
                                 join fUsers in context.FluidCareUsers on locationData.FCPLUSUserID equals fUsers.FCPLUSUserID
                                 where locationData.OrganizationID == orgId && fUsers.RecordStatus == null
                                       && locationIds.Contains((int)locationData.LocationID)
                                 orderby fUsers.FirstName ascending
                                 select new TestersDetails
                                 {
                                     TesterId = fUsers.FCPLUSUserID,
                                     TesterName = fUsers.FirstName + " " + fUsers.LastName
                                 }).Distinct().ToList();
            // startDateCheck is true only when no model was passed in.
            results.startDateCheck = model == null ? true : false;
            results.StopTestType = String.Empty;
        }

        /// <summary>
        /// Gets the test method versions of the organization.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// A list of OrganizationTestMethodVersions.
        /// </returns>
        private List<OrganizationTestMethodVersions> GetTestMethodVersions(int organizationId, DataModelContainer context)
        {
            // The list has one entry per test method that has versions in the organisation, with
            // the threshold type and ranges of its current version.
            List<OrganizationTestMethodVersions> results = context.TestMethodVersions
                                                        .Where(
                                                            testmethodData =>
                                                            testmethodData.OrganizationId == organizationId)
                                            .GroupBy(testmethodData => testmethodData.TestMethodId)
                                            .Select(y =>
                                                    new OrganizationTestMethodVersions
                                                    {
                                                        OrganizationId = organizationId,
                                                        TestMethodId = y.Key,
                                                        ThresholdType = y.OrderByDescending(v => v.IsCurrent).Select(v => v.ThresholdType).FirstOrDefault(),
                                                        MinRange = y.OrderByDescending(v => v.IsCurrent).Select(v => v.MinRange).FirstOrDefault(),
                                                        MaxRange = y.OrderByDescending(v => v.IsCurrent).Select(v => v.MaxRange).FirstOrDefault()
                                                    }).ToList();
            // When a test method has no version marked current, each field comes from whichever
            // version the ordering leaves first.
            return results;
        }
        /// <summary>
        /// Retests the result.
        /// </summary>
        /// <param name="dtRow">The dt row.</param>
        /// <param name="context">The context.</param>
        /// <param name="testTypeId">The test type id.</param>

        private static void UpdateRetest(DataRow dtRow, DataModelContainer context, string testTypeId)
        {
            DateTime resultDate;
            long resultId;
            // Unlike SaveAllResults, this line does not fall back to 0: MeasurementId must parse
            // as an int, or int.Parse throws.
            int measurementId = int.Parse(dtRow["MeasurementId"].ToString());
            // ExecuteSqlCommand sends this update straight away, turning {0} into a parameter. It
            // does not wait for the later SaveChanges, so it is saved even if that call fails.
            context.Database.ExecuteSqlCommand("UPDATE Measurement SET CapaActive = 0 WHERE MeasurementId = {0}", measurementId);
            // Each FirstOrDefault below queries again, but the context returns the same tracked
            // entity each time, so all the field changes build up on one object that SaveChanges
            // later writes.
            if (long.TryParse(dtRow["ResultId"].ToString(), out resultId) &&
                            context.Results.FirstOrDefault(result => result.ResultId == resultId) != null)
            {
                // The row's Result text "1" maps to 1, "2" maps to 2, and anything else maps to 4,
                // so "3" or an empty value is stored as 4.
                context.Results.FirstOrDefault(result => result.ResultId == resultId).Result = dtRow["Result"].ToString() == "1" ? (short)1 : dtRow["Result"].ToString() == "2" ? (short)2 : (short)4;

                // When the date text does not parse, the stored ResultDate is left unchanged.
                if (DateTime.TryParse(dtRow["ResultDate"].ToString(), out resultDate))
                {
                    context.Results.FirstOrDefault(result => result.ResultId == resultId).ResultDate = resultDate;
                }
                // ResultTakenBy must parse as an int, or int.Parse throws and the remaining fields
                // are not set.
                context.Results.FirstOrDefault(result => result.ResultId == resultId).ResultTakenBy = int.Parse(dtRow["ResultTakenBy"].ToString());
                context.Results.FirstOrDefault(result => result.ResultId == resultId).LastUpdatedOnDate = DateTime.Now;
                context.Results.FirstOrDefault(result => result.ResultId == resultId).LastUpdatedBy = (int)CommonFunctions.GetCurrentUser();
                // Approval is cleared so that the changed result has no approver or approval date.
                context.Results.FirstOrDefault(result => result.ResultId == resultId).ApprovedBy = null;
                context.Results.FirstOrDefault(result => result.ResultId == resultId).ApprovedDate = null;
            }
        }
        /// <summary>
        /// Measurements the exceeding test points.
        /// </summary>
        /// <param name="dtRow">The dt row.</param>
        /// <param name="context">The context.</param>
        /// <param name="testTypeId">The test type id.</param>
        private static void UpdateCalibrationByRetest(DataRow dtRow, DataModelContainer context, string testTypeId)
        {
            DateTime resultDate;
            long resultId;
            // The parsed MeasurementId is not used further here, but the parse still throws when
            // the value is not an int.
            int measurementId = int.Parse(dtRow["MeasurementId"].ToString());

            // This applies the same field changes as UpdateRetest, but the measurement's
            // CapaActive flag is left as it is.
            if (long.TryParse(dtRow["ResultId"].ToString(), out resultId) &&
                context.Results.FirstOrDefault(result => result.ResultId == resultId) != null)
            {
                if (context.Results.FirstOrDefault(result => result.ResultId == resultId) != null)
                {
                    // As in UpdateRetest, each lookup returns the same tracked entity, and a
                    // Result text other than "1" or "2" is stored as 4.
                    context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                .Result = dtRow["Result"].ToString() == "1" ? (short)1 : dtRow["Result"].ToString() == "2" ? (short)2 : (short)4;

                    if (DateTime.TryParse(dtRow["ResultDate"].ToString(), out resultDate))
                    {
                        context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                    .ResultDate = resultDate;
                    }
                    context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                .ResultTakenBy = int.Parse(dtRow["ResultTakenBy"].ToString());
                    context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                .LastUpdatedOnDate = DateTime.Now;
                    context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                .LastUpdatedBy = (int)CommonFunctions.GetCurrentUser();
                    context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                .ApprovedBy = null;
                    context.Results.FirstOrDefault(result => result.ResultId == resultId)
                                .ApprovedDate = null;
                }
                else
                {
                    Data.Results testPointResult =
                        context.Results.Find(long.Parse(dtRow["ResultId"].ToString()));
                    CopyResultData(context, testPointResult, testTypeId);
                }
            }
        }

        /// <summary>
        /// Copies the result data.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="testPointResult">The test point result.</param>
        /// <param name="testTypeId">The test type id.</param>
        private static void CopyResultData(DataModelContainer context, Data.Results testPointResult,
                                        string testTypeId)
        {
            Data.Results result = null;
            // The new row copies the source result's location, value, taker, measurement,
            // organisation and test point, is marked adhoc and is dated now. The id comes from
            // Generator.GetMaxId for the Results table. TestPlanExecutionId is taken from the
            // first execution row for the measurement, or 0 when there is none. ThresholdType is
            // the highest VersionNo of the test method parsed from testTypeId.
            result = new Data.Results()
            {
                ResultId = Generator.GetMaxId("Results", context),
                LocationId = testPointResult.LocationId,
                Result = testPointResult.Result,
                ResultComment = testPointResult.ResultComment,
                ResultDate = DateTime.Now,
                ResultTakenBy = testPointResult.ResultTakenBy,
                ResultValue = testPointResult.ResultValue,
                MeasurementId = testPointResult.MeasurementId,
                OrganizationId = testPointResult.OrganizationId,
                TestPointId = testPointResult.TestPointId,
                IsAdhoc = true,
                LastUpdatedBy = CommonFunctions.GetCurrentUser(),
                LastUpdatedOnDate = DateTime.Now,
                TestPlanExecutionId = (int)Math.Round((context.MeasurementExecution
                                                  .Where(execution => execution.TestPointMeasurementId == testPointResult.MeasurementId)
                                                  .Select(execution => (double?)execution.TestPlanExecutionId)
                                                  .FirstOrDefault()) ?? 0, 0),
                ThresholdType = context.TestMethodVersions
                                          .Where(testmethodData => testmethodData.TestMethodId == int.Parse(testTypeId))
                                          .Max(min => min.VersionNo)
            };
            // When the source Result is 3, the code GetCustomResults shows as Fail, both
            // thresholds are set to 0. Any other result keeps the source thresholds.
            if (testPointResult.Result == 3)
            {
                result.ATPPassThreshold = 0;
                result.ATPFailThreshold = 0;
            }
            else
            {
                result.ATPPassThreshold = testPointResult.ATPPassThreshold;
                result.ATPFailThreshold = testPointResult.ATPFailThreshold;
            }
            // The row is only added to the context here. It is written when the caller calls
            // SaveChanges.
            context.Results.Add(result);
        }

        /// <summary>
        /// Ises the test point past due.
        /// </summary>
        /// <param name="testPointId">The test point id.</param>
        /// <param name="locationId">The location id.</param>
        /// <param name="measurementId">The measurement id.</param>
        /// <returns>
        /// true or false based on test point past due.
        /// </returns>
        private static bool IsTestPointPastDue(int testPointId, int locationId,
                                        int measurementId, DataModelContainer context)
        {
            // The "Current" entry of the TestPointsStatus list must exist, because .ID is read
            // straight from FirstOrDefault.
            int currentLookupId = context.LOOKUPHEADERs
                                         .Where(headerData => headerData.ListName == "TestPointsStatus" &&
                                                              headerData.ListValue == "Current")
                                         .FirstOrDefault()
                                         .ID;

            // A measurement counts as past due when any non-archived measurement with these ids
            // has a status other than Current. For example, one matching row in a non-Current
            // status gives true. This version loads the matching rows to count them, while the
            // public overload stops at the first match with Any.
            bool isPastDue = context.Measurements
                                    .Where(data => data.LocationId == locationId
                                                   && data.MeasurementId == measurementId
                                                   && data.Archived != 1
                                                   && data.TestPointId == testPointId
                                                   && data.TestPointStatusId != currentLookupId)
                                    .Select(data => data)
                                    .ToList().Count > 0 ? true : false;

            return isPastDue;
        }
                /// <summary>
                /// Gives a percentage score over the last 90 days: active test point and
                /// measurement pairs without failures, divided by all active pairs.
                /// </summary>
                private double? GetTestMethodMetrixScore(List<int> TestMethodIds,
                                                         DataModelContainer context)
        {
            double? result = 0;
            DateTime? today = DateTime.Now;
            // The window starts at midnight 90 days before today and ends now. Both ends are cut
            // to their dates before they go to the procedure.
            DateTime? resultStartDate = today.Value.Date.AddDays(-90);
            DateTime? resultEndDate = today;

            // A null or empty list falls back to every test method used by test points at the
            // current organisation's mapped locations.
            List<int> testMethodIds = (TestMethodIds != null && TestMethodIds.Count > 0)
                                      ? TestMethodIds : (from lUserData in context.FluidCarePlusUserMapping
                                                         join tP in context.TestPoints on lUserData.LocationID equals tP.LocationId
                                                         where lUserData.OrganizationID == CommonFunctions.GetCurrentOrgId()
                                                               && tP.TestMethodId != null
                                                         select (int)tP.TestMethodId).ToList();

            if (resultStartDate != null && resultEndDate != null)
            {
                // The fail counts come from the procedure for the whole date range and are not
                // narrowed to testMethodIds. A null count becomes 0.
                var results = context.GetDashboardTop5TestPointsForEachTestMethod(resultStartDate.Value.Date,
                                                                                  resultEndDate.Value.Date)
                                         .AsEnumerable()
                                         .Select(result1 => new DashboardTop5Testpoints
                                         {
                                             NumberofFails = result1.NumberofFails ?? 0
                                         }).ToList();

                // The cast to int? lets Sum give null for an empty list, and that null is then
                // turned into 0.
                int numOfFails = results.Sum(row => (int?)row.NumberofFails) ?? 0;
                // The count is the number of distinct pairs of test method and measurement. A pair
                // counts only when its test point is not archived, has a positive location and
                // belongs to one of the chosen methods, and its measurement is not archived and
                // has MeasurementQty 0.
                int totalActiveTps = (from testPoint in context.TestPoints
                                      join measurement in context.Measurements on testPoint.TestPointId equals measurement.TestPointId
                                      where testPoint.Archived != 1
                                            && testMethodIds.Contains((int)testPoint.TestMethodId)
                                            && testPoint.LocationId != null && (int)testPoint.LocationId > 0
                                            && (measurement.Archived == null || measurement.Archived != 1)
                                            && measurement.MeasurementQty != null && (int)measurement.MeasurementQty == 0
                                      select new { TestMethodId = testPoint.TestMethodId, MeasurementId = measurement.MeasurementId }).Distinct().Count();

                // For example, 40 active pairs and 6 fails give (40 - 6) / 40 * 100 = 85. When
                // there are no active pairs, the score is 0, which avoids dividing by zero.
                result = (totalActiveTps != 0) ? ((double)(totalActiveTps - numOfFails) / totalActiveTps) * 100 : 0;
            }
            // Math.Round rounds halves to the nearest even number by default, so 62.5 becomes 62
            // and 63.5 becomes 64.
            return (result == null) ? null : Math.Round(result.Value);
        }
        /// <summary>
        /// Turns version or range text into a decimal. When plain parsing fails, it also accepts
        /// comma-separated pieces in which one piece is a lone ".".
        /// </summary>
        private decimal convertToDecimal(string versionrange)
        {
            decimal result;
            bool num = Decimal.TryParse(versionrange, out result);
            // The comma path is tried only when plain parsing failed and the text holds at least
            // one comma. Text that fails and has no comma returns 0.
            if (!num && versionrange.Split(',').Count() > 1)
            {
                // The search runs from the last piece backwards and stops at the first piece that
                // is exactly ".". Index 0 is never checked, because there would be no piece before
                // it to use as the whole part.
                int indexToGet = versionrange.Split(',').Count() - 1;
                while (indexToGet > 0)
                {
                    if (versionrange.Split(',')[indexToGet] == ".")
                        break;
                    --indexToGet;
                }
                if (indexToGet > 0)
                {

                    // The pieces on either side of the "." are joined with a dot. For "1,.,5" the
                    // pieces are "1", "." and "5", the dot is at index 1, and the result is 1.5.
                    if (decimal.TryParse((versionrange.Split(',')[indexToGet - 1] + "." + versionrange.Split(',')[indexToGet + 1]), out result))
                    {
                        return Convert.ToDecimal((versionrange.Split(',')[indexToGet - 1] + "." + versionrange.Split(',')[indexToGet + 1]));
                    }
                }
            }
            else if (!num)
            {
                // This is reached only when parsing failed and the text had no comma.
                return 0;
            }
            return Convert.ToDecimal(versionrange);
        }
        /// <summary>
        /// Determines whether [is test point past due] [the specified test point id].
        /// </summary>
        /// <param name="testPointId">The test point id.</param>
        /// <param name="locationId">The location id.</param>
        /// <param name="measurementId">The measurement id.</param>
        /// <param name="results">The results.</param>
        /// <param name="context">The context.</param>
        public void IsTestPointPastDue(int testPointId, int locationId,
                                               int measurementId, out bool results,
                                                DataModelContainer context)
        {
            // The status id compared against comes from GetLookUpId for "TestPointsStatus", not
            // from the ListValue "Current" lookup the private overload uses.
            int currentLookupId = CommonFunctions.GetLookUpId("TestPointsStatus", context);

            // Any stops at the first matching measurement, so the database does not need to return
            // every row.
            bool isPastDue = context.Measurements
                                    .Where(data => data.LocationId == locationId
                                                   && data.MeasurementId == measurementId
                                                   && data.Archived != 1
                                                   && data.TestPointId == testPointId
                                                   && data.TestPointStatusId != currentLookupId)
                                    .Select(data => data)
                                    .Any();

            // The result goes back through the out parameter. It is true when at least one
            // matching non-archived measurement has a status id different from the looked-up one.
            results = isPastDue;
        }
        #endregion
    }
}
