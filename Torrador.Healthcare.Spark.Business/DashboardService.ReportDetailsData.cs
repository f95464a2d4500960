/*
 * Builds the result-details grid rows for a dashboard widget from report dashboard views. The
 * method resolves the caller's workflow to an organization, pages in every matching view from the
 * data layer, and narrows the views with the optional tester, location, result, range, retest and
 * chemical filters. It then builds the rows on a single task that is started and awaited before
 * returning. The passed dashboardFilter and additionalFilter objects are changed along the way.
 * Any failure is logged and rethrown as an HTTP 400 web fault carrying the message details.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.Threading.Tasks;
    using Microsoft.Reporting.WinForms;
    using System.Net;
    using Accord.Statistics;

    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// GetReportDetailsData fetches sample result details for generating ResultDetailsHorizontalBarGraph
        /// </summary>
        /// <param name="messageDetails">Message details like request Id and source</param>
        /// <param name="language">locale for language specific data index </param>
        /// <param name="dashboardFilter">Filter details of sample plan,Test, users</param>
        /// <param name="additionalFilter">Additional Filter details like Tester, location, Result, Chemical and RMax </param>
        /// <param name="requestedData">widget count</param>
        /// <param name="dateFormat">User/Organization dateFormat</param>
        /// <returns>ResultDetailsGridModel </returns>
        public List<ResultDetailsGridModel> GetReportDetailsData(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, List<short> requestedData, string dateFormat)
        {
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Business-GetReportDetailsData - Start");
            // A null widget list returns before any locale setup or workflow lookup, and no end
            // marker is logged.
            if (requestedData == null)
            {
                return null;
            }

            WorkFlowMaster workFlowDetail = null;
            short statusCode = 0;
            string errorMessage = string.Empty;
            List<ReportDashBoardView> dashboardViewCollection = new List<ReportDashBoardView>();
           

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                var workFlowManger = new WorkflowManager();
                // The workflow is looked up by the message source; a missing one sets status 609,
                // which the fault thrown at the end keeps instead of the default 608.
                workFlowDetail = workFlowManger.GetWorkflowDetail(messageDetails.Source);

                if (workFlowDetail == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // The organization is written back onto the caller's filter, and every later data
                // call reads it from there.
                dashboardFilter.OrganizationId = (int)workFlowDetail.OrganizationId;
                object threadLock = new object();

                Dashboard dashboard = new Dashboard();
                // The single slot stays null when widget 10 is requested, so the start loop and
                // Task.WaitAll below find no task and run nothing.
                Task[] tasks = new Task[1];
                ReportDashboardModel reportDashboard = new ReportDashboardModel();

                // When widget 10 is in the list, all loading and filtering is skipped and the
                // method returns the ResultDetails of the freshly constructed model.
                if (!requestedData.Any(x => x == 10))
                {
                    Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);
                    // TestTypeArray on the caller's filter is replaced by the ids the data layer
                    // resolves for the date range and user.
                    dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId, dashboardFilter.TestTypeArray, dashboardFilter.UserId, dateRange["startDate"], dateRange["endDate"]);
                    short resultFilter = MapResultFilter(dashboardFilter.ResultFilter);

                    // Each selected parameter becomes a (CategoryId, ParameterId) pair; the list
                    // is null when no additional filter or parameter detail is given.
                    List<KeyValuePair<int, int>> parameterFilter = additionalFilter != null && additionalFilter.ParameterDetail != null
                        ? additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList()
                        : null;

                    int skipCount = 0;
                    List<ReportDashBoardView> pagedViews = new List<ReportDashBoardView>();
                    PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Data-GetDashboardView - Start");
                    // Pages are fetched by row offset until an empty page comes back; for example,
                    // pages of 500, 500 and 120 rows give offsets 0, 500, 1000 and 1120, and the
                    // fourth call ends the loop.
                    do
                    {
                        pagedViews = dashboard.GetReportDashboardView(dashboardFilter.OrganizationId, dateRange["startDate"], dateRange["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, parameterFilter, dashboardFilter.UsersArray, skipCount);
                        skipCount += pagedViews.Count;
                        dashboardViewCollection.AddRange(pagedViews);
                    }
                    while (pagedViews.Count > 0);
                    PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Data-GetDashboardView - End");

                    List<KeyValuePair<int, string>> userList = dashboard.GetUserList(dashboardFilter.OrganizationId)
                        .Select(x => new KeyValuePair<int, string>(x.UserId, x.FirstName + " " + x.LastName))
                        .ToList();

                    // No views at all is not an error: null is returned without a fault and
                    // without the end log entry.
                    if (dashboardViewCollection.Count == 0)
                    {
                        return null;
                    }

                    if (additionalFilter != null)
                    {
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

                        Locations locations = new Locations();
                        List<int> locationHierarchy = locations.GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray);
                        List<int> locationList = null;
                        // The caller's LocationId is overwritten with the hierarchy ids for the
                        // selected plants, so any value passed in is ignored.
                        additionalFilter.LocationId = locations.GetLocationHierarchyIds(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray.ToList()).ToArray();
                        if (additionalFilter.LocationId != null)
                        {
                            locationList = additionalFilter.LocationId.ToList();
                            // Location 0 is added when the sample plans include plan 1, or when no
                            // sample plan filter is given at all.
                            if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1) && locationList != null && !locationList.Contains(0))
                            {
                                locationList.Insert(0, 0);
                            }

                            if (dashboardFilter.SamplePlanArray == null && locationList != null && !locationList.Contains(0))
                            {
                                locationList.Insert(0, 0);
                            }

                            if (locationHierarchy != null)
                            {
                                // Adding 0 to the hierarchy keeps 0 through the intersection
                                // whenever the location list holds it; for example, list {0,5,7}
                                // and hierarchy {5,9} become {0,5} after the insert and the
                                // intersection.
                                locationHierarchy.Insert(0, 0);
                            }

                            // When a hierarchy is found, only ids in both the selected locations
                            // and the hierarchy remain, each once.
                            locationList = locationHierarchy != null ? locationList.Intersect(locationHierarchy).ToList() : locationList;
                        }

                        List<ReportDashBoardView> finalTestCollection = new List<ReportDashBoardView>();
                        // Final-test rows pass the same tester, location, result and range checks,
                        // then keep only the last row in page order for each result, test point
                        // and method.
                        if (additionalFilter.IncludeOnlyFinalTest)
                        {
                            finalTestCollection = dashboardViewCollection
                                .Where(x =>
                                    (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                                    && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                                    && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))
                                    && (!additionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value >= additionalFilter.ResultMin.Value))
                                    && (!additionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value <= additionalFilter.ResultMax.Value)))
                                .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId })
                                .Select(grp => grp.LastOrDefault())
                                .ToList();
                        }

                        // The retest clause keeps first tests only when just IncludeFirstTest is
                        // set, and retests only when just IncludeOnlyRTestFilter is set. It keeps
                        // all rows when both flags are set, or when neither is set and final-only
                        // is off. With only final-only set, no row passes here, so the final-test
                        // rows added below make up the whole result.
                        dashboardViewCollection = dashboardViewCollection
                            .Where(x =>
                                (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                                && ((additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && !x.Retest)
                                    || (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest)
                                    || (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest)
                                    || (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest))
                                && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                                && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))
                                && (!additionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value >= additionalFilter.ResultMin.Value))
                                && (!additionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value <= additionalFilter.ResultMax.Value)))
                            .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId })
                            .SelectMany(x => x)
                            .ToList();

                        if (finalTestCollection.Count > 0)
                        {
                            // Union drops rows already present by the element type's equality, so
                            // final tests that also passed the main filter are not repeated.
                            dashboardViewCollection = dashboardViewCollection.Union(finalTestCollection).ToList();
                        }

                        if (parameterFilter != null && parameterFilter.Count > 0)
                        {
                            // The chemical filter runs last, on the merged set, and only when
                            // parameter pairs were given.
                            dashboardViewCollection = dashboard.ApplyChemicalFilter(dashboardViewCollection, parameterFilter);
                        }
                    }

                    // The query is deferred, so it is evaluated inside the task against the fully
                    // filtered collection; the All filter keeps every row, and otherwise rows must
                    // match the mapped result code.
                    IEnumerable<ReportDashBoardView> fetchAllResultCollection = dashboardViewCollection
                        .Where(x => dashboardFilter.ResultFilter == (int)ResultFilter.All || x.Result == resultFilter);

                    List<IEnumerable<ReportDashBoardView>> retestGroupList = new List<IEnumerable<ReportDashBoardView>>();
                    long maxRetestOrder = dashboardViewCollection.Any() ? dashboardViewCollection.Max(x => x.ReTestOrder).Value : 0;
                    IEnumerable<IEnumerable<ReportDashBoardView>> retestGroups = dashboardViewCollection.GroupBy(x => x.ReTestOrder);

                    for (long i = 1; i <= maxRetestOrder; i++)
                    {
                        if (retestGroups.Any(x => x.FirstOrDefault().ReTestOrder.Value == i))
                        {
                            retestGroupList.Add(retestGroups.FirstOrDefault(x => x.FirstOrDefault().ReTestOrder.Value == i));
                        }
                    }

                    // The filters can empty the collection even though the load did not, and that
                    // case also returns null.
                    reportDashboard = dashboardViewCollection.Any() ? new ReportDashboardModel() : null;
                    if (reportDashboard == null)
                    {
                        return null;
                    }

                    // The task is only created here; it is started and awaited further down, after
                    // the task array is complete.
                    tasks[0] = new Task(() =>
                    {
                        // The locale is set again on the task's own thread before any localized
                        // rows are built.
                        KeyValueExtractor.SetLocaleInformation(language);

                        #region Result Detail

                        List<ResultDetailsGridModel> localResult = null;
                        // Result detail rows are built only when widget 4 is requested; otherwise
                        // ResultDetails keeps the model's initial value.
                        if (requestedData.Any(x => x == 4))
                        {
                            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetResultDetailsWidgetData - Start");
                            localResult = GetResultDetailsWidgetData(fetchAllResultCollection, dashboardFilter, userList);
                            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetResultDetailsWidgetData - End");
                            // Writes to the shared model are made under threadLock.
                            lock (threadLock)
                            {
                                reportDashboard.ResultDetails = localResult;
                            }
                        }
                        #endregion
                    });
                }

                foreach (Task runningTask in tasks.Where(t => t != null))
                {
                    runningTask.Start();
                }

                // An exception inside the task reaches this point wrapped in an
                // AggregateException, so the general catch handles it, not the FaultException
                // catch.
                Task.WaitAll(tasks.Where(t => t != null).ToArray());

                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Business-GetReportDetailsData - End");

                return reportDashboard.ResultDetails;
            }
            catch (FaultException ex)
            {
                // The logged message replaces the fault text returned to the caller, unless it is
                // empty.
                errorMessage = ExceptionManager.LogException(ex, workFlowDetail?.OrganizationName, "DashboardService.GetReportDetailsData");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = ex.Message;
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors fall back to a generic resource message when logging returns
                // no text.
                errorMessage = ExceptionManager.LogException(ex, workFlowDetail?.OrganizationName, "DashboardService.GetReportDetailsData");

                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            // Both catch branches leave a non-empty message unless the fallback text itself is
            // empty, so in practice every caught exception ends in the fault thrown here.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // The message is turned around so that it is addressed back to the original
                // source, with this service as the sender.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Status 609 is kept for a missing workflow; every other failure reports 608.
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // This is reached only when a caught exception leaves no error message, and it then
            // returns null instead of throwing.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "Business-GetReportDetailsData - End");
            return null;
        }
    }
}
