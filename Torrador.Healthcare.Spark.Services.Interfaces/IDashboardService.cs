namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of DashboardService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IDashboardService
    {
        /// <summary>
        /// This method gets the additional filter data.
        /// This method calls the method to fetch the diferent fitler values and
        /// then returns ReportIndexPageModel with all the required data.
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="language">language used to retrieve the resources</param>
        /// <returns>Report index page model object which holds all the additional filter data</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ReportIndexPageModel GetAdditionalFilterData(int organizationId, string language);

        /// <summary>
        /// Gets the first level plant name.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <returns>first level plant name</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetFirstLevelPlantName(int organizationId, MessageDetail messageDetails);

        /// <summary>
        /// Runs in two phases: first the result rows and lookup lists load in parallel, then three
        /// tasks build separate parts of the model from them. Mutates
        /// dashboardFilter.TestTypeArray.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        DashboardModel GetDashboardData(DashboardFilter dashboardFilter, MessageDetail messageDetails, string language, int reportType, bool isGlobalFilterChanged, bool IsSelectNone);

        /// <summary>
        /// Returns Dashboard Detail for a given filter
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        DashboardModel GetDashboardDetail(DashboardFilter dashboardFilter, MessageDetail messageDetails, string language, bool isGlobalFilterChanged, bool firstTimeload, bool IsSelectNone, bool fromReport, AdditionalDashboardFilter additionalFilter, bool moreFlitersClicked = false, bool applyGlobalFilter = false);

        /// <summary>
        /// Get trend chart details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TrendChartNewModel> GetTrendChartDetails(DateTime startDate, DateTime endDate, string dateSelected, string dateFormat, short? numberFormat, string language);

        /// <summary>
        /// Calculate trend chart details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        TrendChartNewModel CalculateTrendChartDetails(DateTime startDate, DateTime endDate, string dateSelected, string dateFormat, short? numberFormat, string language, int actualDateDiff = 0);

        /// <summary>
        /// Get trend value
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetTrendValue(string tpName, string testTypeName, DashboardFilter dashboardFilter, bool fromReport, AdditionalDashboardFilter additionalFilters);

        /// <summary>
        /// Get all top failures
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TopFailuresModel> GetAllTopFailures(DashboardFilter dashboardFilter, PageModel pageModel, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter, bool fromReport = false);

        /// <summary>
        /// Get top failures common
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TopFailuresModel> GetTopFailuresCommon(DashboardFilter dashboardFilter, PageModel pageModel, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter, bool fromReport = false, List<TopFailuresModel> allfailureRecords = null);

        /// <summary>
        /// Get download data
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<DownloadDataModel> GetDownloadData(MessageDetail messageDetails, string language, string timezoneName, int reportId);

        /// <summary>
        /// Get local start and end dates.
        /// </summary>
        /// <param name="dashboardFilter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, string> GetLocalDateRange(DashboardFilter dashboardFilter);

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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        ReportDashboardModel GetReportDashboardData(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, List<short> requestedData, string dateFormat, bool applyGlobalFilter = false);

        /// <summary>
        /// Returns data to render chart and grid
        /// </summary>
        /// <param name="dashboardFilter">Dashboard filter information</param>
        /// <param name="additionalFilter">Additional dashboard filter information</param>
        /// <param name="requestedData">Requested data from client side</param>
        /// <param name="language">Language</param>
        /// <returns>Dashboard data</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        byte[] GetReportData(DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short requestedData, string language);

        /// <summary>
        /// Get the details of sample plan for dashboard page
        /// </summary>
        /// <param name="dashboardFilter">Model for providing filter criteria</param>
        /// <param name="SamplePlanId">Sample plan select</param>
        /// <param name="locationId">Location id (will be zero for all plants)</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        TestGridDetails GetSamplePlanResultDetails(DashboardFilter dashboardFilter, int SamplePlanId, int locationId = 0);

        /// <summary>
        /// Fetch the details of the selected test point
        /// The time on the x-axis is in the selected organisation time
        /// </summary>
        /// <param name="dashboardFilter">Object containing all filter details</param>
        /// <param name="samplePlanId">Sample Plan Id</param>
        /// <param name="testPointUniqueId">Test point unique id</param>
        /// <param name="testTypeName">Test point type</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        TestPointChartModel GetTestPointChartData(DashboardFilter dashboardFilter, int samplePlanId, string testPointUniqueId, string testTypeName);

        /// <summary>
        /// Update the required flag of test point against sample plan
        /// </summary>
        /// <param name="messageDetails">MessageDetail containg request-response message</param>
        /// <param name="language">The locale Id</param>
        /// <param name="samplePlanId">Sample plan id</param>
        /// <param name="testPointId">Test point id</param>
        /// <param name="isTestPointRequired">Flas is test point required</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateRequiredFlagOfTestPointsMapping(MessageDetail messageDetails, string language, int samplePlanId, int testPointId, bool isTestPointRequired);

        /// <summary>
        /// Get additional filter data userwise
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ReportIndexPageModel GetAdditionalFilterDataUserwise(int organizationId, int userId, string language, int[] LocationPlantArrays);

        /// <summary>
        /// It fetches all sample plant List in the System
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetSamplePlantNameList(MessageDetail messageDetails, string language);

        /// <summary>
        /// It fetches all Active sample plant List in the System
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetActiveSamplePlantNameList(MessageDetail messageDetails, string language, int[] LocationPlantArray);

        /// <summary>
        /// Get search result for failure data
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetSearchResultForFailureData(DashboardFilter dashboardFilter, string searchText, List<int> rateFilterArray);

        /// <summary>
        /// Get pass rate
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        double GetPassRate(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId);

        /// <summary>
        /// Get total count
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetTotalCount(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId);

        /// <summary>
        /// Get total pass count
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetTotalPassCount(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId);

        /// <summary>
        /// Get test result data
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestResultData> GetTestResultData(DateTime startDate, DateTime endDate, string testPointId, string tpName, string testTypeName, int orgId, int userId, short? numberFormat);

        /// <summary>
        /// Save user testpoint filters
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void SaveUserTestpointFilters(string dateSelected, int userId);

        /// <summary>
        /// Get user test point filter
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetUserTestPointFilter(int userId);

        /// <summary>
        /// Add result comment
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool AddResultComment(MessageDetail messageDetails, string language, int resultId, int samplePlanId, int measurementId, string commentText);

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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ResultDetailsGridModel> GetReportDetailsData(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, List<short> requestedData, string dateFormat);

        /// <summary>
        /// This method returns the data for the report top failures grid.
        /// </summary>
        /// <param name="dashboardFilter">dashboard filter</param>
        /// <param name="pageModel">search and sorting options</param>
        /// <param name="rateFilterArray">array of fail rate filters</param>
        /// <param name="additionalFilter">additional filter</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TopFailuresModel> GetAllReportTopFailures(DashboardFilter dashboardFilter, PageModel pageModel, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter);

        /// <summary>
        /// This method fetches data for top 5 search result on test point details grid
        /// </summary>
        /// <param name="dashboardFilter">DashboardFilter</param>
        /// <param name="searchText">string</param>
        /// <param name="rateFilterArray">array of fail rate filters</param>
        /// <param name="additionalFilter">additional filter</param>
        /// <returns>Result List</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetSearchTopResultForFailureData(DashboardFilter dashboardFilter, String searchText, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter);

        /// <summary>
        /// This method calculates passrate for the the custom dashboard's tooltip.
        /// </summary>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <param name="testPointName">list of test point names</param>
        /// <param name="orgId">organization id</param>
        /// <param name="userId">user id</param>
        /// <param name="resultIds">list of result ids</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Tuple<double, double> GetPassRateForReport(DateTime startDate, DateTime endDate, List<String> testPointName, int orgId, int userId, List<long> resultIds);

        /// <summary>
        /// Method to get report name and time created
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="reportId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        ReportDetailsModel GetReportDetails(MessageDetail messageDetails, Int32 reportId);

        /// <summary>
        /// Get test result data for trends
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestResultData> GetTestResultDataForTrends(DateTime startDate, DateTime endDate, string testPointId, string testPointName, string testTypeName, int orgId, int userId, short? numberFormat, int locId, AdditionalDashboardFilter additionalFilter);
    }
}
