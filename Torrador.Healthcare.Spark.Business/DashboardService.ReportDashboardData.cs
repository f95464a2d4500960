/*
 * Builds the report dashboard's widget data for one request. It either loads the favorite-report
 * grid alone, or pages through the dashboard view rows for the filter's organization and date
 * range, narrows them with the grid filters and groups them by retest order. Up to three tasks
 * then share those rows and groups to fill the test summary, result overview and MSS grid parts of
 * one result model, each writing its own property under a common lock. The tasks are created
 * unstarted, then all started and awaited before the model is returned. A missing workflow or any
 * other failure is logged and turned into a bad-request web fault that carries the request's
 * message details.
 */
namespace Torrador.Healthcare.Spark.Business
{
    #region  Using Namespaces

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceModel;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using System.Threading.Tasks;
    using System.Net;

    #endregion

    /// <summary>
    ///  DashboardService Class 
    /// </summary>
    public partial class DashboardService : IDashboardService
    {

        /// <summary>
        /// This method will return all dashboard widget data
        /// </summary>
        /// <param name="messageDetails">Message Detail parameter with all request related information</param>
        /// <param name="language">User's Language Code</param>
        /// <param name="dashboardFilter">Filter property for dashboard fields</param>
        /// <param name="additionalFilter">Specific filters to load widget data</param>
        /// <param name="requestedData">List of requested data data(ReportType)</param>
        /// <param name="dateFormat">Date Format of Current location</param>
        /// <param name="applyGlobalFilter">Flag for checking result with global filters</param>
        /// <returns>Model report containig all dahsboard widget data</returns>
        public ReportDashboardModel GetReportDashboardData(
            MessageDetail messageDetails,
            string language,
            DashboardFilter dashboardFilter,
            AdditionalDashboardFilter additionalFilter,
            List<short> requestedData,
            string dateFormat,
            bool applyGlobalFilter = false)
        {
            // Timing markers bracket the method; the end marker is written on the success path and
            // before the trailing null return, but not when a fault is thrown.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Business-GetReportDashboardData - Start");

            // A null request list returns null before the workflow lookup, so the caller gets no
            // fault for it.
            if (requestedData == null)
            {
                return null;
            }

            // Declared outside the try so the catch blocks can name the organization in the log
            // and the final fault can use a status code set inside.
            WorkFlowMaster workflow = null;
            short statusCode = 0;
            var message = string.Empty;
            var filteredResultCollection = new List<ReportDashBoardView>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                // The workflow is looked up from the message source; a missing one sets status
                // 609, which the fault thrown at the end carries instead of the default 608.
                workflow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflow == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Shared by all widget tasks; each task assigns a different property of the result
                // model inside it.
                object threadLock = new object();

                var dashboardData = new Dashboard();
                // One slot per widget task in the non-favorite branch; the favorite branch
                // replaces the array with a single slot.
                int threadCount = 3;
                var scoreCardDataTask = new Task[threadCount];
                // In the favorite branch this instance is the one returned, so that path returns a
                // model even if the favorites part stays unset; the other branch reassigns it.
                ReportDashboardModel result = new ReportDashboardModel();

                #region load dashboard data
                bool flag = requestedData.Any(x => x == (short)ReportType.FavoriteReports); // To Not load other widget data if Favorite Report is loaded.
                if (!flag)
                {
                    // Start and end are read from the range by their keys; the MSS task reads the
                    // same range again for its day count.
                    var dateRange = GetDateRange(dashboardFilter);
                    DateTime startDate = Convert.ToDateTime(dateRange["startDate"]);
                    DateTime endDate = Convert.ToDateTime(dateRange["endDate"]);

                    // The filter's test type array is overwritten in place with ids from the data
                    // layer, and that new array is what the paging query uses.
                    dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId, dashboardFilter.TestTypeArray, dashboardFilter.UserId, startDate, endDate);
                    short resultFilter = MapResultFilter(dashboardFilter.ResultFilter);
                    List<KeyValuePair<int, int>> chemicalInfo = additionalFilter.ParameterDetail != null ? additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;
                    int offset = 0;
                    var tempResult = new List<ReportDashBoardView>();
                    PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Data-GetDashboardView - Start");

                    // Pages are fetched until one comes back empty, with the offset advanced by
                    // each page's row count: pages of 500, 500 and 120 rows give offsets 0, 500,
                    // 1000 and 1120, so four queries in total.
                    do
                    {
                        tempResult = dashboardData.GetReportDashboardView(dashboardFilter.OrganizationId, startDate, endDate, dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, chemicalInfo, dashboardFilter.UsersArray, offset);
                        offset = offset + tempResult.Count;
                        filteredResultCollection.AddRange(tempResult);
                    }
                    while (tempResult.Count > 0);

                    PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Data-GetDashboardView - End");

                    List<KeyValuePair<int, string>> allUsers = dashboardData.GetUserList(dashboardFilter.OrganizationId).Select(x => new KeyValuePair<int, string>(x.UserId, x.FirstName + " " + x.LastName)).ToList();

                    // With no rows at all the method returns null and starts no tasks.
                    if (filteredResultCollection.Count == 0)
                    {
                        return null;
                    }

                    #region MSS Grid Additional filters
                    if (additionalFilter != null)
                    {
                        // Each list stays null when its filter is absent; the predicates below
                        // test the filter property for null first, so a null list is never
                        // searched.
                        List<int> testerList = null;
                        if (additionalFilter.TesterId != null)
                        {
                            testerList = additionalFilter.TesterId.ToList();
                        }

                        List<short> resultList = null;
                        if (additionalFilter.ResultFilter != null)
                        {
                            resultList = additionalFilter.ResultFilter.ToList();
                        }

                        List<int> locationList = null;
                        if (additionalFilter.LocationId != null)
                        {
                            locationList = additionalFilter.LocationId.ToList();

                            // Location zero is added to the requested locations when the sample
                            // plan filter includes All or is absent, so rows whose location is
                            // zero can pass the location test.
                            if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains((int)SamplePlanType.All) && locationList != null && !locationList.Contains(Constants.ZeroValue))
                            {
                                locationList.Insert(0, Constants.ZeroValue);
                            }

                            if (dashboardFilter.SamplePlanArray == null && locationList != null && !locationList.Contains(Constants.ZeroValue))
                            {
                                locationList.Insert(0, Constants.ZeroValue);
                            }

                            // The global location set is the hierarchy of the filter's plant
                            // locations, ignoring zero, with zero put first. Without
                            // applyGlobalFilter the requested locations are kept only where they
                            // are also in that set; with it the set replaces the request. Example:
                            // request [5, 7] with no sample plan becomes [0, 5, 7], hierarchy [5,
                            // 9] becomes [0, 5, 9], and the intersection leaves [0, 5].
                            List<int> globalFilterLocationList = new Locations().GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray.Where(x => x != Constants.ZeroValue).ToArray()) ?? new List<int>();
                            if (globalFilterLocationList != null)
                            {
                                globalFilterLocationList.Insert(0, Constants.ZeroValue);
                            }

                            if (!applyGlobalFilter)
                            {
                                locationList = locationList.Intersect(globalFilterLocationList).ToList();
                            }
                            else
                            {
                                locationList = globalFilterLocationList;
                            }
                        }

                        List<ReportDashBoardView> lastTestCollection = new List<ReportDashBoardView>();

                        // For each (ResultId, TestPointUniqueId, TestMethodId) key, the row kept
                        // is the last one in fetched order that passes the tester, location,
                        // result and value-range tests; these rows are added back after the retest
                        // filter below.
                        if (additionalFilter.IncludeOnlyFinalTest)
                        {
                            // applying lastest result date filter on filtered collection
                            lastTestCollection =
                               filteredResultCollection
                               .Where(x =>
                                     (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value))) &&
                                     (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value))) &&
                                     (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value))) &&
                                     (!additionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value >= additionalFilter.ResultMin.Value)) &&
                                     (!additionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value <= additionalFilter.ResultMax.Value))
                                     )
                               .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId })
                               .Select(grp => grp.LastOrDefault()).ToList();
                        }

                        // The retest clause admits first tests only (Retest false) when just
                        // IncludeFirstTest is set, and retests only when just
                        // IncludeOnlyRTestFilter is set. It admits any row with a Retest value
                        // when both are set, or when none of the three flags is set. With
                        // IncludeOnlyFinalTest alone no clause matches, so the rows come entirely
                        // from the last-test set. GroupBy then SelectMany keeps every row but
                        // places rows of one key together, in order of first appearance.
                        filteredResultCollection = filteredResultCollection
                            .Where(x =>
                                    (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value))) &&
                                    (
                                    (additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && x.Retest == false) ||
                                    (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest == true) ||
                                    (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest && (x.Retest == true || x.Retest == false)) ||
                                    (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest && (x.Retest == true || x.Retest == false))
                                    ) &&
                                    (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value))) &&
                                    (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value))) &&
                                    (!additionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value >= additionalFilter.ResultMin.Value)) &&
                                    (!additionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value <= additionalFilter.ResultMax.Value))
                                    )
                            .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId })
                            .SelectMany(x => x).ToList();


                        if (lastTestCollection.Count > 0)
                        {
                            // Both lists hold rows from the same fetched collection, so Union
                            // keeps a row that passed both filters once.
                            filteredResultCollection = filteredResultCollection.Union(lastTestCollection).ToList();
                        }

                        // Applied last, after the grid filters, and only when parameter pairs were
                        // sent.
                        if (chemicalInfo != null && chemicalInfo.Count > 0)
                        {
                            filteredResultCollection = dashboardData.ApplyChemicalFilter(filteredResultCollection, chemicalInfo);
                        }
                    }
                    #endregion
                    // This view is lazy and read only by the MSS grid task. It keeps every row
                    // when the dashboard result filter is All, otherwise only rows whose Result
                    // equals the mapped filter value; the summary and overview tasks use the
                    // unlimited rows.
                    IEnumerable<ReportDashBoardView> resultLimitedResultCollection;

                    // Need full data set for calculating numbers
                    resultLimitedResultCollection = filteredResultCollection.Where(x => dashboardFilter.ResultFilter == (int)ResultFilter.All ? true : (int?)x.Result == resultFilter);

                    // Applying Retest Filters
                    var testBasedGroup = new List<IEnumerable<ReportDashBoardView>>();

                    // Highest retest order among the rows, or zero when none are left; it bounds
                    // the loop below and is passed to the test summary.
                    long maxRetests = filteredResultCollection.Any() ? filteredResultCollection.Max(x => x.ReTestOrder).Value : 0;

                    IEnumerable<IGrouping<int?, ReportDashBoardView>> groupedCollection = filteredResultCollection.GroupBy(x => x.ReTestOrder);

                    // Groups are added in ascending retest order, starting at the first-test
                    // order; an order with no rows adds nothing, so positions in testBasedGroup
                    // are not tied to order numbers.
                    for (long i = (long)RetestOrder.FirstTest; i <= maxRetests; i++)
                    {
                        if (groupedCollection.Any(x => x.FirstOrDefault().ReTestOrder.Value == i))
                        {
                            testBasedGroup.Add(groupedCollection.FirstOrDefault(x => x.FirstOrDefault().ReTestOrder.Value == i));
                        }
                    }
                    #endregion

                    // Returns null when the grid filters removed every row, so no widget task runs
                    // on an empty set.
                    result = filteredResultCollection.Any() ? new ReportDashboardModel() : null;

                    if (result == null)
                    {
                        return result;
                    }

                    #region Task
                    // Tasks are only built here; they start together after both branches.
                    scoreCardDataTask[0] = new Task(() =>
                    {
                        // Each task sets the locale again on the thread it runs on.
                        KeyValueExtractor.SetLocaleInformation(language);
                        if (requestedData.Any(x => x == (short)ReportType.TestSummaryWidget))
                        {
                            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestSummaryWidgetData - Start");
                            // The summary works from the retest groups, the three test flags and
                            // the maximum retest order.
                            TestSummaryModel tempSummary = GetTestSummaryWidgetData(testBasedGroup, additionalFilter.IncludeOnlyFinalTest, additionalFilter.IncludeOnlyRTestFilter, additionalFilter.IncludeFirstTest, maxRetests);
                            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestSummaryWidgetData - End");

                            lock (threadLock)
                            {
                                result.TestSummary = tempSummary;
                            }
                        }
                    });

                    scoreCardDataTask[1] = new Task(() =>
                    {
                        KeyValueExtractor.SetLocaleInformation(language);

                        List<ResultOverviewModel> resultOverview = null;

                        if (requestedData.Any(x => x == (short)ReportType.ResultOverview))
                        {
                            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetResultOverviewWidgetData - Start");
                            // The overview takes both the full filtered rows and the retest
                            // groups.
                            resultOverview = this.GetResultOverviewWidgetData(filteredResultCollection, testBasedGroup);
                            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetResultOverviewWidgetData - End");
                            lock (threadLock)
                            {
                                result.ResultOverview = resultOverview;
                            }
                        }
                    });

                    scoreCardDataTask[2] = new Task(() =>
                    {
                        KeyValueExtractor.SetLocaleInformation(language);

                        MSSGridModel msgGridModel = null;
                        if (requestedData.Any(x => x == (short)ReportType.MSSGrid))
                        {
                            // Below calculation is for validating the request (custom date range should be less or equal to 30 days and include only retest should include any other test along with it. otherwise recort count may go off the page.)
                            double diffInSpecificPeriod = Math.Ceiling(Convert.ToDateTime(dateRange["endDate"]).Subtract(Convert.ToDateTime(dateRange["startDate"]).AddHours(24).AddSeconds(-1)).TotalDays);

                            msgGridModel = new MSSGridModel();

                            // The day count above is the ceiling of end minus (start plus one day
                            // less one second): an end exactly 30 days after a midnight start
                            // gives 29 days and one second, rounded up to 30. A range over
                            // MaxDaysOfMonth, a retest-only request, or both, each store a
                            // distinct error message in the grid model instead of rows.
                            if (diffInSpecificPeriod > Constants.MaxDaysOfMonth && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest)
                            {
                                msgGridModel.ErrorMessage = Constants.Error_DateRangeAndRetest;
                            }
                            else if (diffInSpecificPeriod > Constants.MaxDaysOfMonth)
                            {
                                msgGridModel.ErrorMessage = Constants.Error_DateRange;
                            }
                            else if (additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest)
                            {
                                msgGridModel.ErrorMessage = Constants.Error_Retest;
                            }
                            else
                            {
                                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetMSSWidgetData - Start");
                                // The grid is null when no row passes the dashboard result filter.
                                msgGridModel = resultLimitedResultCollection.Any() ? GetMSSWidgetData(dashboardFilter, resultLimitedResultCollection.ToList(), additionalFilter) : null;
                                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetMSSWidgetData - End");
                            }

                            // Error models are stored too, so the caller reads the message from
                            // the MSS grid part.
                            lock (threadLock)
                            {
                                result.MSSGrid = msgGridModel;
                            }
                        }
                    });
                    #endregion
                }
                else
                {
                    // Report filters are loaded on the calling thread before the task is built;
                    // the task only reads them.
                    List<ReportFilterMaster> reportFilterList = new Report().GetReportFilterList(dashboardFilter.OrganizationId, dashboardFilter.UserId, false);

                    // Only the favorites task runs; its request check always passes here, since
                    // this branch is entered only when favorites were requested.
                    scoreCardDataTask = new Task[1];
                    #region Task
                    scoreCardDataTask[0] = new Task(() =>
                    {
                        KeyValueExtractor.SetLocaleInformation(language);
                        if (requestedData.Any(x => x == (short)ReportType.FavoriteReports))
                        {
                            var tempSummary = GetFavoriteReportGrid(dashboardFilter, reportFilterList, dateFormat, language);
                            lock (threadLock)
                            {
                                result.FavoriteReports = tempSummary;
                            }
                        }
                    });
                    #endregion
                }

                // All built tasks start at once and run in parallel; WaitAll blocks until all end
                // and, if any throws, raises an AggregateException that the general handler below
                // catches.
                foreach (Task scoreCardData in scoreCardDataTask)
                {
                    scoreCardData.Start();
                }

                Task.WaitAll(scoreCardDataTask);

                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Business-GetReportDashboardData - End");

                return result;
            }
            #region catch
            catch (FaultException exep)
            {
                // The logged message replaces the exception text, unless it is empty.
                message = ExceptionManager.LogException(exep, workflow != null ? workflow.OrganizationName : string.Empty, "DashboardService.GetReportDashboardData");
                // A FaultException falls back to its own message when logging returns none.
                if (string.IsNullOrEmpty(message))
                {
                    message = exep.Message;
                }
            }
            catch (Exception ex)
            {
                message = ExceptionManager.LogException(ex, workflow != null ? workflow.OrganizationName : string.Empty, "DashboardService.GetReportDashboardData");
                if (string.IsNullOrEmpty(message))
                {
                    // Other exceptions, task failures from WaitAll among them, fall back to a
                    // resource message.
                    message = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }
            #endregion

            // Source and destination are swapped so the fault goes back to the caller, carrying
            // status 609 for a missing workflow and 608 otherwise.
            if (!string.IsNullOrEmpty(message))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = message;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when a failure was logged but yielded no message, in which case null is
            // returned with no fault.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Business-GetReportDashboardData - End");

            return null;
        }
    }
}
