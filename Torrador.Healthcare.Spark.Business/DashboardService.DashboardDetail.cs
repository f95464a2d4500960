/*
 * Builds the dashboard model for one filter request. When the request is not from a report and the
 * global filter changed, this is a first load, or more filters were clicked, it first saves the
 * filter as JSON. It then works out the location list and runs two tasks in parallel: one loads
 * and narrows the dashboard rows, the other loads the sample plan, location and user lists. After
 * both finish, the shared rows are reduced to result counts, top failures and a test plan grid
 * that joins planned plans with plan id 1 rows grouped by location.
 */
using Microsoft.Reporting.WinForms;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Provides the protocol for Dashboard services
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Returns Dashboard Detail for a given filter
        /// </summary>
        public DashboardModel GetDashboardDetail(DashboardFilter dashboardFilter, MessageDetail messageDetails, string language,
            bool isGlobalFilterChanged, bool firstTimeload, bool IsSelectNone, bool fromReport, AdditionalDashboardFilter additionalFilter, bool moreFlitersClicked = false, bool applyGlobalFilter = false)
        {
            // The stopwatch only feeds the elapsed-millisecond figures in the log lines, so each
            // message shows the time since the method started.
            var watch = System.Diagnostics.Stopwatch.StartNew();

            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - Start");

            Log.LogHelper.Log("DashboardService::GetDashboardDetail Started GetReportInformation " + watch.ElapsedMilliseconds);

            // Both tasks write their results into the locals declared below. Those locals are read
            // only after Task.WaitAll, which keeps the reads after the writes.
            Task[] taskArray = new Task[2];

            List<CustomDashBoardView> dashboardView = null;

            List<KeyValuePair<int, string>> samplePlanList = null;
            List<KeyValuePair<int, string>> userList = null;
            List<KeyValuePair<int, string>> locationPlantList = null;

            Data.Dashboard dashboardService = new Data.Dashboard();
            DashboardModel processedData = new DashboardModel();
            TimeZoneInfo timezone = dashboardFilter.TimeZone;
            string saveDashboardJson = string.Empty;

            // Attached before serializing, so the saved JSON and every later call see the
            // additional filter.
            dashboardFilter.AdditionalFilter = additionalFilter;

            // Report calls never save filters. The JSON built here is also reused by the second
            // save near the end.
            if ((isGlobalFilterChanged || firstTimeload || moreFlitersClicked) && !fromReport)
            {
                saveDashboardJson = SerializeDashboardFilter(dashboardFilter);

                Log.LogHelper.Log("DashboardService::GetDashboardDetail SerializeDashboardFilter " + watch.ElapsedMilliseconds);

                dashboardService.SaveDashboardFilters(saveDashboardJson, dashboardFilter.LocationPlantArray, dashboardFilter.UserId, IsSelectNone);

                Log.LogHelper.Log("DashboardService::GetDashboardDetail Post saving SerializeDashboardFilter " + watch.ElapsedMilliseconds);
            }

            // The mapped short is compared against each row's Result and passed to the sample plan
            // view. The raw dashboardFilter.ResultFilter is still used to test for
            // ResultFilter.All.
            short resultFilter = MapResultFilter(dashboardFilter.ResultFilter);

            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post Mapping Filters " + watch.ElapsedMilliseconds);

            // Stays null when there is no additional filter or it has no LocationId, and null is
            // then passed as the location set to every data call.
            List<int> combinedLocList = null;
            int[] combinedLocs = null;

            if (additionalFilter != null && additionalFilter.LocationId != null)
            {
                combinedLocList = additionalFilter.LocationId.ToList();

                // Location 0 is added when sample plan 1 is selected or no sample plans are given.
                // For example, LocationId {5,7} with SamplePlanArray {1,3} becomes {0,5,7}.
                if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1) &&
                        combinedLocList != null && !combinedLocList.Contains(0))
                {
                    combinedLocList.Insert(0, 0);
                }

                if (dashboardFilter.SamplePlanArray == null && combinedLocList != null && !combinedLocList.Contains(0))
                {
                    combinedLocList.Insert(0, 0);
                }

                // Entry 0 is left out of the hierarchy lookup and then put back at the front of
                // the result, so 0 survives the intersection below.
                List<int> locationIdList = new Data.Locations().GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray.Where(x => x != 0).ToArray());

                Log.LogHelper.Log("DashboardService::GetDashboardDetail Post ParentChildlocationIds " + watch.ElapsedMilliseconds);
                if (locationIdList != null)
                {
                    locationIdList.Insert(0, 0);
                }

                // Without a global filter change (or when more filters were clicked), the user's
                // extra locations are kept only where they fall inside the global hierarchy. For
                // example, {0,5,7} intersected with {0,5,9} gives {0,5}.
                if ((!isGlobalFilterChanged && !applyGlobalFilter) || moreFlitersClicked)
                {
                    combinedLocList = combinedLocList.Intersect(locationIdList).ToList();
                    // A report call with applyGlobalFilter reaches here only when more filters
                    // were clicked, and then it uses the global LocationPlantArray unchanged.
                    combinedLocs = fromReport && applyGlobalFilter ? dashboardFilter.LocationPlantArray : combinedLocList.ToArray();
                }
                else
                {
                    // When the global filter changed or is being applied, the full hierarchy
                    // replaces the extra locations.
                    combinedLocList = locationIdList;
                    combinedLocs = combinedLocList.ToArray();
                }
            }

            taskArray[0] = new Task((Action)(() => //// Get the dashboard view.
            {
                Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);

                // Overwrites the filter's TestTypeArray. The sample plan view call after WaitAll
                // therefore gets these ids rather than the ones passed in.
                dashboardFilter.TestTypeArray = new Data.Dashboard().GetTestTypeIdsForSamplePlanGrid(dashboardFilter.TestTypeArray, dashboardFilter.OrganizationId).ToArray();
                dashboardView = dashboardService.GetCustomDashboardView(dashboardFilter.OrganizationId, dateRange["startDate"], dateRange["endDate"],
                    dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, combinedLocs, dashboardFilter.UsersArray);
                Log.LogHelper.Log("DashboardService::GetDashboardDetail Post Task1 " + watch.ElapsedMilliseconds);

                if (additionalFilter != null)
                {
                    Data.Dashboard dataDashboard = new Data.Dashboard();
                    var parameterCategoryIdValues = additionalFilter.ParameterDetail != null ?
                        additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;
                    // The chemical and min/max pass runs only if at least one category/parameter
                    // pair or either bound is present.
                    if ((parameterCategoryIdValues != null && parameterCategoryIdValues.Count > 0) || additionalFilter.ResultMin != null || additionalFilter.ResultMax != null)
                    {
                        dashboardView = dataDashboard.ApplyChemicalAndMinMaxFilterOnData(dashboardView, parameterCategoryIdValues, additionalFilter.ResultMin, additionalFilter.ResultMax);
                        Log.LogHelper.Log("DashboardService::GetDashboardDetail Post ApplyChemicalAndMinMaxFilterOnData " + watch.ElapsedMilliseconds);
                    }

                    // A non-null ResultFilter keeps only rows whose Result is in it and drops rows
                    // with no Result. An empty but non-null ResultFilter therefore drops every
                    // row. A null ResultFilter keeps all rows.
                    List<short> results = additionalFilter.ResultFilter != null ? additionalFilter.ResultFilter.ToList() : null;
                    dashboardView = dashboardView.AsParallel().Where(x =>
                    {
                        if (additionalFilter.ResultFilter != null)
                        {
                            if (x.Result == null)
                            {
                                return false;
                            }

                            return results.Contains(x.Result.Value);
                        }
                        else
                        {
                            return true;
                        }
                    }).ToList();

                    // Retests are narrowed only when exactly one of IncludeFirstTest or
                    // IncludeOnlyRTestFilter is set and IncludeOnlyFinalTest is not. Any other mix
                    // of flags keeps first tests and retests alike.
                    var includeFirstTest = additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeOnlyFinalTest;
                    var includeOnlyRTest = !additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeOnlyFinalTest;
                    if (includeFirstTest)
                    {
                        dashboardView = dashboardView.Where(x => !x.Retest).ToList();
                    }
                    else if (includeOnlyRTest)
                    {
                        dashboardView = dashboardView.Where(x => x.Retest).ToList();
                    }
                }

                // Publishes the filtered rows to DashboardViewData as well as to the local used
                // after the tasks finish.
                DashboardViewData = dashboardView;

                Log.LogHelper.Log("DashboardService::GetDashboardDetail Post GettingDashboardViewData " + watch.ElapsedMilliseconds);
            }));

            taskArray[1] = new Task((Action)(() => //// Get the sample plan, location and user lists.
            {
                Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);
                // A missing StartDate falls back to midnight today. A missing EndDate falls back
                // to one second before tomorrow, that is 23:59:59 today.
                var fetchArray = dashboardService.GetData(dashboardFilter.OrganizationId, dashboardFilter.UserId, combinedLocs, !dashboardFilter.StartDate.HasValue ? DateTime.Today : dateRange["startDate"], dashboardFilter.EndDate.HasValue ? dateRange["endDate"] : DateTime.Today.AddDays(1).AddSeconds(-1));
                Log.LogHelper.Log("DashboardService::GetDashboardDetail Post GetData " + watch.ElapsedMilliseconds);

                samplePlanList = fetchArray.samplePlanList;
                locationPlantList = fetchArray.locationPlantList;
                userList = fetchArray.userList;
            }));

            // The tasks are created unstarted with new Task, so they must be started here or
            // WaitAll would block forever.
            foreach (Task t in taskArray)
            {
                t.Start();
            }

            // If either task throws, WaitAll raises an AggregateException and nothing below runs.
            Task.WaitAll(taskArray);

            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post FetchArray " + watch.ElapsedMilliseconds);

            KeyValueExtractor.SetLocaleInformation(language);

            // Counts use first tests only. The ParallelQuery is re-evaluated for each Count. For
            // example, three passing and one failing first test plus two retests give total 4,
            // passed 3, failed 1.
            ParallelQuery<CustomDashBoardView> nonRTestsList = dashboardView.AsParallel().Where(x => !x.Retest);
            int totalPointsCount = nonRTestsList.Count();
            int cautionPointsCount = nonRTestsList.Count(x => x.Result == cautionValue);
            int failedPointsCount = nonRTestsList.Count(x => x.Result == failValue);
            int passedPointsCount = nonRTestsList.Count(x => x.Result == passValue);

            // Unlike the counts above, this check covers retest rows too.
            bool containsNon3MSwabData = dashboardView.Any(x => !x.Is3MSwab);

            processedData.TotalPointsCount = totalPointsCount;
            processedData.CautionPointsCount = cautionPointsCount;
            processedData.FailedPointsCount = failedPointsCount;
            processedData.PassedPointsCount = passedPointsCount;
            processedData.ContainsNon3MSwabData = containsNon3MSwabData;
            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post ProcessArray[0] " + watch.ElapsedMilliseconds);

            KeyValueExtractor.SetLocaleInformation(language);
            var topFailures = GetTopFailures(dashboardView, false, null, false, null); //// Get the top failures data.

            processedData.SamplePlanList = samplePlanList;
            processedData.LocationPlantList = locationPlantList;
            processedData.TopFailures = topFailures;
            processedData.UsersList = userList;

            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post ProcessArray[1] " + watch.ElapsedMilliseconds);

            KeyValueExtractor.SetLocaleInformation(language);
            // Loaded once and passed to every GetNextScheduledDate call in both grid projections.
            List<ScheduleDefinitionMaster> scheduleList = dashboardService.GetScheduledMasterList(dashboardFilter.OrganizationId);
            List<Model.TestPlanGridItem> testPlanData = null;
            List<Model.TestPlanGridItem> RtestPlanData = null;
            // With ResultFilter.All any row qualifies. Otherwise at least one row must match the
            // mapped result. If none does, testPlanData stays null.
            if (dashboardView.Any(x => dashboardFilter.ResultFilter != (int)ResultFilter.All ? x.Result == resultFilter : true))
            {
                Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);
                // Retests are asked for only when all results are shown.
                bool retest = dashboardFilter.ResultFilter == (int)ResultFilter.All;
                // Plan id 1 rows are excluded from the data-layer grid because they are built from
                // the local rows below. A next scheduled date of DateTime.MaxValue becomes a null
                // ScheduleDate; any other date is converted from UTC into the filter's time zone.
                testPlanData = dashboardService.GetCustomDashboardSamplePlanView(dashboardFilter.OrganizationId,
                    dateRange["startDate"], dateRange["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, combinedLocs,
                     dashboardFilter.UsersArray, retest, resultFilter).Where(x => x.TestPlanId != 1).Select(x => new TestPlanGridItem
                     {
                         TestPlanId = x.TestPlanId,
                         TestPlanName = x.TestPlanName,
                         TotalTests = x.TotalTests,
                         PassCount = x.PassCount,
                         FailCount = x.FailCount,
                         CautionCount = x.CautionCount,
                         TotalTestpoints = x.TotalTestpoints,
                         HierarchicalLocation = x.HierarchicalLocationName,
                         ScheduleDate = (dashboardService.GetNextScheduledDate(dashboardFilter.OrganizationId, x.TestPlanId, scheduleList) != DateTime.MaxValue ? TimeZoneInfo.ConvertTimeFromUtc(dashboardService.GetNextScheduledDate(x.OrganizationId, x.TestPlanId, scheduleList), timezone) : (System.Nullable<DateTime>)null),
                         LocationId = x.LocationId
                     }).ToList();
            }

            if (dashboardView.Any(x => dashboardFilter.ResultFilter != (int)ResultFilter.All ? x.Result == resultFilter : true))
            {
                // Plan id 1 rows are grouped by location, with the group holding the latest
                // ResultDate first. The name comes from the row with the highest ResultId, so rows
                // 10 (name A) and 12 (name B) give name B and TotalTests 2. A null location counts
                // ad hoc test points for 0, and rows with Result 0 are counted as unplanned.
                RtestPlanData = dashboardView.Where(x => x.TestPlanId == 1).Where(x => dashboardFilter.ResultFilter != (int)ResultFilter.All ? x.Result == resultFilter : true).GroupBy(x => x.LocationId).OrderByDescending(x => x.Max(y => y.ResultDate)).Select(x => new TestPlanGridItem()
                {
                    TestPlanId = x.FirstOrDefault().TestPlanId,
                    TestPlanName = x.FirstOrDefault(y => y.ResultId == x.Max(z => z.ResultId)).TestPlanName,
                    TotalTests = x.Count(),
                    PassCount = x.Count(y => y.Result == passValue),
                    FailCount = x.Count(y => y.Result == failValue),
                    CautionCount = x.Count(y => y.Result == cautionValue),
                    TotalTestpoints = dashboardService.GetAdhocTestpointsCount(dashboardFilter.OrganizationId, x.FirstOrDefault().LocationId == null ? 0 : x.FirstOrDefault().LocationId.Value),
                    HierarchicalLocation = x.FirstOrDefault().HierarchicalLocationName,
                    ScheduleDate = (dashboardService.GetNextScheduledDate(dashboardFilter.OrganizationId, x.FirstOrDefault().TestPlanId, scheduleList) != DateTime.MaxValue ? TimeZoneInfo.ConvertTimeFromUtc(dashboardService.GetNextScheduledDate(x.FirstOrDefault().OrganizationId, x.FirstOrDefault().TestPlanId, scheduleList), timezone) : (System.Nullable<DateTime>)null),
                    LocationId = x.FirstOrDefault().LocationId,
                    UnplannnedAtpCount = x.Count(y => y.Result == 0)
                }).ToList();
            }

            // The grouped plan id 1 rows are appended after the planned rows, keeping both orders.
            if (RtestPlanData != null && RtestPlanData.Count > 0)
            {
                foreach (TestPlanGridItem item in RtestPlanData)
                {
                    testPlanData.Add(item);
                }
            }

            processedData.TestPlanData = testPlanData;
            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post ProcessArray[2] " + watch.ElapsedMilliseconds);

            KeyValueExtractor.SetLocaleInformation(language);
            // Built from the filter and additional filter rather than from the rows already loaded
            // here.
            var topFailuresList = GetAllTopFailures(dashboardFilter, null, null, additionalFilter, fromReport);

            processedData.AllTopFailures = topFailuresList;
            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post ProcessArray[3] " + watch.ElapsedMilliseconds);
            Log.LogHelper.Log("DashboardService::GetDashboardDetail Post Completing all tasks " + watch.ElapsedMilliseconds);

            // When the global filter changed, the JSON computed at the start is saved again after
            // all results are built.
            if (isGlobalFilterChanged && !fromReport)
            {
                dashboardService.SaveDashboardFilters(saveDashboardJson, dashboardFilter.LocationPlantArray, dashboardFilter.UserId, IsSelectNone);

                Log.LogHelper.Log("DashboardService::GetDashboardDetail After saving dashboard filters " + watch.ElapsedMilliseconds);
            }

            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - End");

            Log.LogHelper.Log("DashboardService::GetDashboardDetail before sending results " + watch.ElapsedMilliseconds);
            return processedData;
        }
    }
}
