/*
 * Builds the dashboard model in two phases of tasks, each phase started and then awaited as a
 * group. The first phase loads the filtered dashboard rows and, in parallel, the sample plan,
 * location and user lookup lists. The second phase runs three tasks over those rows: point totals,
 * the failure watch list with the tester chart, and the test plan grid. The second phase reads
 * dashboardView and userList, so it can only start after the first phase has finished. Sibling
 * tasks write to the shared model only while holding one lock object. The serialized filter is
 * saved before loading, and for non-dashboard reports with a changed global filter it is saved
 * again at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Torrador.Healthcare.Spark.Business.Log;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Dashboard = Torrador.Healthcare.Spark.Data.Dashboard;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DashboardService : IDashboardService
    {
        public DashboardModel GetDashboardData(DashboardFilter dashboardFilter, MessageDetail messageDetails, string language, int reportType, bool isGlobalFilterChanged, bool IsSelectNone)
        {
            var timer = Stopwatch.StartNew();
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - Start");
            // Guards every write to dashboardModel from the second-phase tasks, which run at the
            // same time.
            object threadLock = new object();

            LogHelper.Log("DashboardService::GetDashboardData Started GetReportInformation " + timer.ElapsedMilliseconds);
            Task[] tasks = new Task[2];
            Task[] siblingTasks = new Task[3];

            List<CustomDashBoardView> dashboardView = null;

            List<KeyValuePair<int, string>> samplePlanList = null;

            List<KeyValuePair<int, string>> userList = null;

            List<KeyValuePair<int, string>> locationPlantList = null;
            //Database call for dashboard
            var dashboardService = new Dashboard();
            DashboardModel dashboardModel = new DashboardModel();
            TimeZoneInfo timezone = dashboardFilter.TimeZone;

            string serializedDashboardFilter = string.Empty;
            // The condition reduces to "dashboard report, or global filter changed", so saving
            // happens before any data is read.
            if (reportType == (int) ReportType.DashBoard || (isGlobalFilterChanged && (reportType != (int) ReportType.DashBoard)))
            {
                serializedDashboardFilter = SerializeDashboardFilter(dashboardFilter);
                dashboardService.SaveDashboardFilters(serializedDashboardFilter, dashboardFilter.LocationPlantArray, dashboardFilter.UserId, IsSelectNone); // need to save in db when it is dashboard and first time and update , if the time with watchlist and locationplant changes
            }
            // The mapped value is what the tester chart and test plan grid compare against each
            // row's Result when ResultFilter is not Default.
            var resultFilter = MapResultFilter(dashboardFilter.ResultFilter);

            // With no test types given, all three known types are used, so GetTestTypeIds always
            // receives a non-null array.
            if (dashboardFilter.TestTypeArray == null)
            {
                var testTypes = new List<int> { (int)TestType.DeepClean, (int)TestType.CleanRoom, (int)TestType.Custom };
                dashboardFilter.TestTypeArray = testTypes.ToArray();
            }
            // Narrows TestTypeArray to the ids GetTestTypeIds returns for the organization, user
            // and date range, then loads the view with that narrowed array. Task 1 never reads
            // TestTypeArray.
            tasks[0] = new Task(() =>
            {
                var dateRange = GetDateRange(dashboardFilter);
                dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId,
                                                                                dashboardFilter.TestTypeArray, dashboardFilter.UserId,
                                                                                dateRange["startDate"],
                                                                                dateRange["endDate"]);
                dashboardView = dashboardService.GetCustomDashboardView(dashboardFilter.OrganizationId,
                                                                        dateRange["startDate"],
                                                                        dateRange["endDate"],
                                                                        dashboardFilter.TestTypeArray,
                                                                        dashboardFilter.SamplePlanArray,
                                                                        dashboardFilter.LocationPlantArray,dashboardFilter.UsersArray); //has db calls

                DashboardViewData = dashboardView;
            });

            tasks[1] = new Task(() =>
            {
                // A missing start date falls back to today at midnight. An end date is pushed to
                // the last second of its own day: midnight plus one day minus one second gives
                // 23:59:59 of the same date.
                var result = dashboardService.GetData(dashboardFilter.OrganizationId, dashboardFilter.UserId, dashboardFilter.LocationPlantArray,
                  dashboardFilter.StartDate.HasValue ? dashboardFilter.StartDate : DateTime.Today,
                  dashboardFilter.EndDate.HasValue ? dashboardFilter.EndDate.Value.AddDays(1).AddSeconds(-1) : (DateTime.Today.AddDays(1).AddSeconds(-1)));

                samplePlanList = result.samplePlanList;

                locationPlantList = result.locationPlantList;

                userList = result.userList;
            });

            // The tasks were created with new Task and are not running yet, so they must be
            // started here; WaitAll on an unstarted task would wait forever.
            foreach (Task task in tasks)
            {
                task.Start();
            }

            // If either task throws, WaitAll rethrows as an AggregateException and none of the
            // later steps run.
            Task.WaitAll(tasks); // need all the result from the above async to proceed



            // total test point

            siblingTasks[0] = new Task(() =>
            {
                // Each sibling task sets the locale from language before doing its own work.
                KeyValueExtractor.SetLocaleInformation(language);
                // Totals skip retest rows, so a point tested twice counts once. Rows whose Result
                // matches none of the three values add to the total but to no bucket.
                var totalPointsCount = dashboardView.Where(x => !x.Retest).Count();
                var cautionPointsCount = dashboardView.Where(x => !x.Retest).Count(x => x.Result == cautionValue);
                var failedPointsCount = dashboardView.Where(x => !x.Retest).Count(x => x.Result == failValue);
                var passedPointsCount = dashboardView.Where(x => !x.Retest).Count(x => x.Result == passValue);
                bool containsNon3MSwabData = dashboardView.Any(x => !x.Is3MSwab);
                lock (threadLock)
                {
                    dashboardModel.TotalPointsCount = totalPointsCount;
                    dashboardModel.CautionPointsCount = cautionPointsCount;
                    dashboardModel.FailedPointsCount = failedPointsCount;
                    dashboardModel.PassedPointsCount = passedPointsCount;
                    dashboardModel.ContainsNon3MSwabData = containsNon3MSwabData;
                }
            });

            //watch list

            siblingTasks[1] = new Task(() =>
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // Retests are not excluded here, so every failed result counts. Rows are grouped
                // per test point and the group is named from its first row. Only the
                // Constants.DashboardWatchListItemCount points with the most failures are kept.
                List<WatchListItem> watchList = dashboardView.Where(x => x.Result == failValue)
                    .GroupBy(x => x.TestPointUniqueId)
                    .Select(x => new WatchListItem() { Count = x.Count(), Name = x.FirstOrDefault().TestPointName })
                    .Where(x => x.Count > 0)
                    .OrderByDescending(x => x.Count)
                    .Take(Constants.DashboardWatchListItemCount).ToList();

                //tester chart
                var testers = dashboardView.Where(x => !x.Retest).Any(x => dashboardFilter.ResultFilter != (int)Constants.DashboardResultFilter.Default ? x.Result == resultFilter : true) ? dashboardView
                  .Where(x => dashboardFilter.ResultFilter != (int)Constants.DashboardResultFilter.Default ? x.Result == resultFilter : true)
                  .GroupBy(x => x.TesterId)
                  .AsParallel()
                   .Select(x => new StackedBarChartModel()
                   {
                       CategoryDisplayName = x.FirstOrDefault().TesterId != null && x.FirstOrDefault().TesterId > 0 ? userList.FirstOrDefault(y => y.Key == x.FirstOrDefault().TesterId).Value : "N/A",
                       CategoryFullName = x.FirstOrDefault().TesterId != null && x.FirstOrDefault().TesterId > 0 ? userList.FirstOrDefault(y => y.Key == x.FirstOrDefault().TesterId).Value : "N/A",
                       CautionCount = x.Count(y => y.Result == cautionValue),
                       FailedCount = x.Count(y => y.Result == failValue),
                       PassedCount = x.Count(y => y.Result == passValue),
                       UndefinedCount = x.Count(y => (y.Result == null || y.Result == 0)),
                       Id = x.FirstOrDefault().TesterId.GetValueOrDefault()
                   })
                  .OrderByDescending(x => x.FailedPercentage)
                  .ThenByDescending(x => x.CautionPercentage)
                  .ThenBy(x => x.PassedPercentage)
                  .Take(Constants.DashboardTestersItemCount).ToList() : null;
                // The task-1 lookup lists are copied into the model here, under the same lock.
                lock (threadLock)
                {
                    dashboardModel.WatchList = watchList;
                    dashboardModel.Testers = testers;
                    dashboardModel.SamplePlanList = samplePlanList;
                    dashboardModel.LocationPlantList = locationPlantList;
                    dashboardModel.UsersList = userList;
                }
            });

            //test plan grid
            siblingTasks[2] = new Task(() =>
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // The schedule list is fetched once and reused for every test plan group below.
                var scheduleList = dashboardService.GetScheduledMasterList(dashboardFilter.OrganizationId);
                // Uses the same gate as the tester chart and is null when it fails. Only rows with
                // ReTestOrder 1 are grouped per test plan. Groups are ordered by their latest
                // ResultDate, newest first.
                var testPlanData = dashboardView.Where(x => !x.Retest).Any(x => dashboardFilter.ResultFilter != (int)Constants.DashboardResultFilter.Default ? x.Result == resultFilter : true) ? dashboardView.Where(x => x.ReTestOrder == 1)
                    .Where(x => dashboardFilter.ResultFilter != (int)Constants.DashboardResultFilter.Default ? x.Result == resultFilter : true)
                    .GroupBy(x => x.TestPlanId)
                    .OrderByDescending(x => x.Max(y => y.ResultDate))
                    .Select(x => new TestPlanGridItem()
                    {
                        TestPlanChart = new List<StackedBarChartModel> {
                        new StackedBarChartModel {
                        // Counts cover only the ReTestOrder 1 rows of the plan that passed the
                        // result filter. A null or zero Result is counted as undefined.
                        Id = x.FirstOrDefault().TestPlanId,
                     CautionCount =  x.Count(y => y.Result == cautionValue),
                      FailedCount=  x.Count(y => y.Result == failValue),
                      PassedCount=  x.Count(y => y.Result == passValue),
                      UndefinedCount=  x.Count(y => (y.Result == null || y.Result == 0))
                        }
                        },
                        TestPlanId = x.FirstOrDefault().TestPlanId,
                        TestPlanName = x.FirstOrDefault(y => y.ResultId == x.Max(z => z.ResultId)).TestPlanName,
                        ScheduleDate = dashboardService.GetNextScheduledDate(dashboardFilter.OrganizationId, x.FirstOrDefault().TestPlanId, scheduleList) != DateTime.MaxValue ? TimeZoneInfo.ConvertTimeFromUtc(dashboardService.GetNextScheduledDate(x.FirstOrDefault().OrganizationId, x.FirstOrDefault().TestPlanId, scheduleList), timezone) : (DateTime?)null
                    }).ToList() : null;
                lock (threadLock)
                {
                    dashboardModel.TestPlanData = testPlanData;
                }
            });

            // These tasks are also created unstarted and must be started before they are awaited.
            foreach (Task task in siblingTasks)
            {
                task.Start();
            }

            Task.WaitAll(siblingTasks); // need all the result from the above async to proceed


            // The check is true only for non-dashboard reports with a changed global filter. That
            // same case ran the first save, so serializedDashboardFilter holds the serialized
            // filter rather than an empty string.
            if (reportType != (int) ReportType.DashBoard && isGlobalFilterChanged && reportType != (int) ReportType.DashBoard)
            {
                dashboardService.SaveDashboardFilters(serializedDashboardFilter, dashboardFilter.LocationPlantArray, dashboardFilter.UserId, IsSelectNone); // need to save in db , if the report is other than Dashboard
            }

            LogHelper.Log("DashboardService::GetDashboardData End  " + timer.ElapsedMilliseconds);
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - End");
            // The model is returned only after both phases have finished, so every field set by
            // the tasks is already filled in.
            return dashboardModel;
        }
    }
}
