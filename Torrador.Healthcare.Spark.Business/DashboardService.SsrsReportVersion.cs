/*
 * Builds the data behind the result report (row set, per-plan trend values, per-round overview
 * counts) and the rows of the result-details grid from DashboardManager queries. GenerateReport
 * takes one of two paths, chosen by whether the request comes from the unknown-results view. Each
 * path fixes an end date, a day window, a highest test round and the raw faulty-report rows. The
 * method then filters and maps those rows, computes trends and round summaries, and sets the
 * output order. On the non-unknown path the selected organizations' MaxRetestExpirationDate values
 * are filled in place before the filters read them. GetResultDetails formats each detail row's
 * thresholds and value by test method and looks up tester names, and GetTestResults pairs each
 * TestResult value with its resource text.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using Common;
    using Data;
    using Entities;
    using Entities.CustomEntities;
    using Model;
    using Resources;
    using Services.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    /// <summary>
    /// Dashboard service class
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Generates the Report Result
        /// </summary>
        /// <param name="parameter">The search parameter</param>
        /// <returns>Returns the Generates report result</returns>
        public SSRSReportModel GenerateReport(SSRSReportSearchParameter parameter)
        {
            #region variableDeclarartion
            // Every list on the result is created up front, so callers get empty lists rather than
            // nulls when no rows match.
            SSRSReportModel resultSet = new SSRSReportModel();
            resultSet.TestPlanTrend = new List<TestPlanTrendModel>();
            resultSet.PrintSetting = new List<PrintSettingModel>();
            resultSet.ResultOverview = new List<AllResultOverviewModel>();
            resultSet.ReportData = new List<RDLCReportColumnModel>();
            Tuple<string, bool> trendDateTime;
            int DaysCountFromCreationDate;
            DateTime? RetestExpirationDate;
            List<DashBoardView> faultyReports;
            List<SparkReportModel> reportDataSet = new List<SparkReportModel>();
            Tuple<string, bool> endDateTime;
            Common.ReportType reportType;
            List<KeyValuePair<int, string>> mappingList;
            int MaxTestOrder;
            #endregion variableDeclarartion
            //Get Selected OrgId and ExternalId
            var selectedOrganizationId = parameter.OrganizationIds;
            // selectedOrganizationId refers to the same collection as parameter.OrganizationIds,
            // so property changes made to its items further down are visible through the parameter
            // too.
            var externalId = parameter.ExternalIds;

            //// Get the value when calling for specific Measurement results only for expired measurement
            if (parameter.From == SSRSReportGenerator.ReportFrom.UnknownResults)
            {
                // On this path the report type comes straight from the request; on the other path
                // it is taken from the first filtered row.
                reportType = parameter.UnknownResultTypes;

                // The cutoff is derived from the current date in the Eastern Standard Time zone,
                // not the caller's selected zone; GetEnddate returns a string date plus a flag
                // that later picks between <= and < comparisons.
                var endDateTimeOnlyForUnknowns = DateTimeCustomFormat.GetEnddate(CommonFunctions.GetCurrentDate(), CommonFunctions.GetTimeZoneInfo(Constants.EasternStandardTime));

                // Only the two report types below are accepted here; any other value throws an
                // ArgumentException carrying the type name.
                switch (parameter.UnknownResultTypes)
                {
                    case Common.ReportType.UnplannedSamplePlan:
                        endDateTime = endDateTimeOnlyForUnknowns;
                        break;
                    case Common.ReportType.ExpiredMeasurements:
                        // For partially integrated plans, each selected organization's
                        // MaxRetestExpirationDate is shifted by OrgStartDateTime using its own
                        // time-zone short name, and the latest of these is taken; for other plan
                        // types there is no expiry to consider.
                        var maxRetestExpirationDate = parameter.TestPlanReportType == Common.ReportType.PartiallyIntegrated ? parameter.OrganizationIds.Select(osTP => DateTimeCustomFormat.OrgStartDateTime(osTP.MaxRetestExpirationDate, osTP.TimeZoneShortName)).Max() : (DateTime?)null;
                        // The earlier of the two dates wins. Example: if today's cutoff is the
                        // 10th and the latest expiry is the 8th, the expiry string is used with
                        // the cutoff's flag; if the expiry is the 12th or absent, today's cutoff
                        // is kept.
                        endDateTime = !maxRetestExpirationDate.HasValue || maxRetestExpirationDate > endDateTimeOnlyForUnknowns.Item1.AToDateTime() ? endDateTimeOnlyForUnknowns : new Tuple<string, bool>(maxRetestExpirationDate.Value.ToString(), endDateTimeOnlyForUnknowns.Item2);
                        break;

                    default:
                        throw new ArgumentException(parameter.UnknownResultTypes.ToString());
                }

                // On this path the trend query and the end date share the same cutoff.
                trendDateTime = endDateTime;
                // The day count is inclusive: a FromDate of today gives 1, yesterday gives 2.
                // FromDate.Value throws when FromDate is null, so callers on this path must set
                // it.
                DaysCountFromCreationDate = (DateTime.UtcNow.Date - parameter.FromDate.Value.Date).Days + 1;

                // Expired measurements use the requested retest count plus one. Otherwise, when
                // measurement ids are given, the retest count stored for them plus one is used.
                // Otherwise a single round is assumed. Example: NumberOfRetest 2 gives
                // MaxTestOrder 3.
                MaxTestOrder = parameter.UnknownResultTypes == Common.ReportType.ExpiredMeasurements ?
                  parameter.NumberOfRetest + 1 :
                  !string.IsNullOrWhiteSpace(parameter.MeasurementIdString) ?
                    DashboardManager.GetNumberOfRetestByMeasurementId(parameter.MeasurementIdString) + 1 : 1;

                // Unplanned-sample-plan requests fetch rows by external id and day window only;
                // expired-measurement requests also pass the measurement id string.
                faultyReports = parameter.UnknownResultTypes == Common.ReportType.UnplannedSamplePlan ?
                    DashboardManager.GetFaultyReports(externalId, DaysCountFromCreationDate) :
                    DashboardManager.GetFaultyReports(
                    externalId, DaysCountFromCreationDate, parameter.MeasurementIdString);
            }
            else
            {
                //// Get the value from Dashboard/All Results grid
                DateTime? endDate = parameter.ToDate != null ? ((DateTime)parameter.ToDate).AddDays(1) : parameter.ToDate;
                // The requested ToDate is moved one day forward before conversion, so the end
                // bound covers the whole selected last day.
                endDateTime = DateTimeCustomFormat.GetEnddate(endDate, parameter.SelectedTimeZone);

                // The trend cutoff on this path is always based on the current Eastern Standard
                // Time date, independent of the requested range.
                var dateTimeForTrendPerFailedTestPoint = DateTimeCustomFormat.GetEnddate(CommonFunctions.GetCurrentDate(), CommonFunctions.GetTimeZoneInfo(Constants.EasternStandardTime));

                trendDateTime = dateTimeForTrendPerFailedTestPoint;

                // All-results requests for a specific plan type look back to a fixed start date,
                // giving a window that grows each day; every other request uses the inclusive
                // count from FromDate.
                DaysCountFromCreationDate = parameter.ReportType == Common.ReportType.AllResults && parameter.TestPlanReportType != Common.ReportType.All ?
                                                      (int)(DateTime.UtcNow.Date - new DateTime(2015, 1, 1)).TotalDays : // calculating the difference based on 1st january 2015
                                                      (DateTime.UtcNow.Date - parameter.FromDate.Value.Date).Days + 1;

                // Partially integrated plans take the highest retest count stored for the selected
                // organizations plus one; other plan types use the requested count plus one.
                MaxTestOrder = parameter.TestPlanReportType == Common.ReportType.PartiallyIntegrated ?
                  DashboardManager.GetNumberOfRetestByOrganizationId(selectedOrganizationId) + 1 :
                  parameter.NumberOfRetest + 1;

                faultyReports = DashboardManager.GetFaultyReports(externalId, DaysCountFromCreationDate);
                // The fallback expiry comes from application settings and must be written as
                // MM/dd/yyyy; when the setting is present but in another form, ParseExact throws a
                // FormatException. When it is missing, the fallback is null.
                RetestExpirationDate = ConfigurationManager.AppSettings["ParticallyintegratedRetestExpirationDate"].IsNotNull() ? DateTime.ParseExact(ConfigurationManager.AppSettings["ParticallyintegratedRetestExpirationDate"], "MM/dd/yyyy", null) : (DateTime?)null;
                // The master data is fetched once and matched per organization by ExternalId in
                // the loop below.
                var OrganizationStudyMasterData = DashboardManager.OrganizationStudyMasterData();
                int index = 0;
                // Each selected organization gets a MaxRetestExpirationDate here, and the filter
                // further down reads it. An organization's own expiry is used when it is set and
                // not DateTime.MinValue; otherwise the configured fallback is used, which may be
                // null.
                while (index <= selectedOrganizationId.Count - 1)
                {
                    var matchedOrgData = OrganizationStudyMasterData.FirstOrDefault(a => a.ExternalId == selectedOrganizationId[index].ExternalId);
                    if (matchedOrgData.IsNotNull())
                    {
                        selectedOrganizationId[index].MaxRetestExpirationDate = matchedOrgData.RetestExpirationDate.HasValue && matchedOrgData.RetestExpirationDate.Value != DateTime.MinValue ? matchedOrgData.RetestExpirationDate : RetestExpirationDate;
                    }
                    else
                    {
                        selectedOrganizationId[index].MaxRetestExpirationDate = RetestExpirationDate;
                    }

                    index++;
                }
            }

            // Fail trends are looked up by external id, trend cutoff and measurement ids, then
            // matched to rows per test point, method and plan during row building.
            var trendPerFailedTestPoint = DashboardManager.GetFailTrendPerTestPoints(externalId, trendDateTime, parameter.MeasurementIdString);
            #region Generate Result Reports
            // The organization time-zone short name and the cutoff tuple below are both passed to
            // getDateString for every row, so they are fetched once outside the loop.
            var orgTimeZoneShortName = DashboardManager.GetOrganizationTimeZoneShortName();
            var dateTimeFormat = DateTimeCustomFormat.GetEnddate(null, parameter.SelectedTimeZone);
            if (parameter.From == SSRSReportGenerator.ReportFrom.UnknownResults)
            {
                // A row is kept when any one of these holds: an unplanned-sample-plan request and
                // a planned row; an expired request, an unplanned row, and the current time in the
                // row's zone past its organization's expiry start; organization id 0; the
                // measurement id text not found in the id string; a result date at or before the
                // cutoff (strictly before when the flag is false); or an unplanned row whose
                // result is none of the four tested outcomes.
                faultyReports = faultyReports.Where(
                    r =>
                    (parameter.UnknownResultTypes == Common.ReportType.UnplannedSamplePlan && !r.TestPlanName.Equals(Constants.UnplannedTestPlanName, StringComparison.InvariantCultureIgnoreCase)) ||
                    (parameter.UnknownResultTypes == Common.ReportType.ExpiredMeasurements && r.TestPlanName.Equals(Constants.UnplannedTestPlanName, StringComparison.InvariantCultureIgnoreCase) && TimeZoneInfo.ConvertTime(DateTime.UtcNow, CommonFunctions.GetTimeZoneInfo(r.TimeZoneShortName)) > DateTimeCustomFormat.OrgStartDateTime(selectedOrganizationId.Where(s => s.OrganizationId == r.OrganizationId).Select(s => s.MaxRetestExpirationDate).FirstOrDefault(), r.TimeZoneShortName)) ||
                    r.OrganizationId.Equals(0) ||
                    (!parameter.MeasurementIdString.Contains(r.MeasurementId.ToString())) ||
                    (r.ResultDate <= dateTimeFormat.Item1.AToDateTime() && dateTimeFormat.Item2) ||
                    (r.ResultDate < dateTimeFormat.Item1.AToDateTime() && !dateTimeFormat.Item2) ||
                    (r.TestPlanName.Equals(Constants.UnplannedTestPlanName, StringComparison.InvariantCultureIgnoreCase) &&
                        r.Result != (short)TestResult.Fail && r.Result != (short)TestResult.Caution && r.Result != (short)TestResult.Pass && r.Result != (short)TestResult.Pass_)).ToList();
                // With an empty mapping list every row's UniqueId lookup falls back to a default
                // key of 0, so ids on this path look like "R42_0".
                mappingList = new List<KeyValuePair<int, string>>();
            }
            else
            {
                // Four cases. All-results requests for non-integrated plans drop unplanned rows.
                // Expired requests for partially integrated or non-integrated plans keep only
                // unplanned rows. All-results requests for partially integrated plans use the date
                // predicate below. Every other request leaves the rows unchanged.
                faultyReports = parameter.ReportType == Common.ReportType.AllResults && parameter.TestPlanReportType == Common.ReportType.NonIntegrated ? // check if AllResults for NI else check if Expired measurement for PartialltIntegrated
                                faultyReports.Where(r => !r.TestPlanName.Equals(Constants.UnplannedTestPlanName, StringComparison.InvariantCultureIgnoreCase)).ToList() :
                                parameter.ReportType == Common.ReportType.ExpiredMeasurements && (parameter.TestPlanReportType == Common.ReportType.PartiallyIntegrated || parameter.TestPlanReportType == Common.ReportType.NonIntegrated) ?
                                faultyReports.Where(r => r.TestPlanName.Equals(Constants.UnplannedTestPlanName, StringComparison.InvariantCultureIgnoreCase)).ToList() : (parameter.ReportType == Common.ReportType.AllResults && parameter.TestPlanReportType == Common.ReportType.PartiallyIntegrated) ? faultyReports.Where(
                                     r => 
                                     (TimeZoneInfo.ConvertTime(DateTime.UtcNow, CommonFunctions.GetTimeZoneInfo(r.TimeZoneShortName))
                                     <= (selectedOrganizationId.Where(s => s.OrganizationId == r.OrganizationId && r.ReTestOrder == 1).Select(s => s.MaxRetestExpirationDate).FirstOrDefault().IsNotNull() ?
                                     DateTimeCustomFormat.OrgStartDateTime(selectedOrganizationId.Where(s => s.OrganizationId == r.OrganizationId && r.ReTestOrder == 1).Select(s => s.MaxRetestExpirationDate).
                                     FirstOrDefault(), r.TimeZoneShortName) : TimeZoneInfo.ConvertTime(DateTime.UtcNow, CommonFunctions.GetTimeZoneInfo(r.TimeZoneShortName)))) && (r.ReTestOrder * 14) <= DaysCountFromCreationDate || DateTime.UtcNow.Date <= selectedOrganizationId.Where(s => s.OrganizationId == r.OrganizationId && r.ReTestOrder > 1).Select(s => s.MaxRetestExpirationDate).FirstOrDefault()?.Date || r.ResultDate == null
                                     ).ToList() : faultyReports;

                // After the time-zone loop, index is also the seed for mappingList keys below. It
                // stays 0 when one organization is selected and ends at faultyReports.Count when
                // several are.
                int index = 0;
                // The time-zone rewrite runs only when more than one organization is selected.
                // Each row's UTC ResultDate is converted to its organization's zone and the short
                // name is replaced. Rows whose organization has no zone name are left as they are.
                if (selectedOrganizationId.Count > 1)
                {
                    //// Check if the organization time zone name is not null and update the reportresult dataset value
                    while (index <= faultyReports.Count - 1)
                    {
                        var orgMatchedData = selectedOrganizationId.FirstOrDefault(z => z.OrganizationId.Equals(faultyReports[index].OrganizationId));
                        if (orgMatchedData != null && !orgMatchedData.TimeZoneName.IsNullOrWhiteSpace())
                        {
                            faultyReports[index].ResultDate = DateTimeCustomFormat.GetTimeFromUTC(faultyReports[index].ResultDate, orgMatchedData.TimeZoneName);
                            faultyReports[index].TimeZoneShortName = orgMatchedData.TimeZoneShortName;
                        }
                        index++;
                    }
                }

                // An empty row list defaults the report type to AllResults. The mapping list below
                // numbers every result, test point and method triple in TestPlanId order. It uses
                // Union, so triples with identical values appear once. Keys come from index++ at
                // enumeration time. Example: with index 0, the first triple in plan order gets key
                // 0, and its row's UniqueId becomes "R" + ResultId + "_0".
                reportType = faultyReports.FirstOrDefault().IsNotNull() ? faultyReports.FirstOrDefault().ReportType : Common.ReportType.AllResults;
                // grouping testPlandId and uniqueId to be used for later
                mappingList = faultyReports.Where(b => (b.TestPlanId * -1) == b.LocationId).Select(b => new
                {
                    TestPlanId = b.TestPlanId,
                    UniqueId = b.ResultId + "_" + b.TestPointUniqueId + "_" + b.TestMethodId,
                    LocationId = (b.TestPlanId * -1)
                })
                .Union(
                faultyReports.Where(g => (g.TestPlanId != (g.LocationId ?? 0) * -1)).Select(d => new
                {
                    TestPlanId = d.TestPlanId,
                    UniqueId = d.ResultId + "_" + d.TestPointUniqueId + "_" + d.TestMethodId,
                    LocationId = (d.TestPlanId != 1 ? d.TestPlanId : (d.LocationId == null ? 0 : (d.LocationId.Value * -1)))
                }))
                .OrderBy(
                c => c.TestPlanId)
                .Select(
                a => new KeyValuePair<int, string>(index++, a.UniqueId)).ToList();
            }
            // Rows are added in faultyReports order, and that order matters. For expired reports,
            // a retest row's ResultDate is copied from an already added first-round row with the
            // same result, original measurement, test point and organization, and falls back to
            // its own date when none was added before it.
            faultyReports.ForEach(d =>
            {
                // TrendByTestPlan reads whatever TestPlanTrend holds at this moment and is 0 when
                // no entry has this row's TestPlanId.
                var testPlan = resultSet.TestPlanTrend.FirstOrDefault(x => x.TestPlanId == d.TestPlanId);
                // The trend match ignores case on the test point id and requires the same method
                // and plan. Without a match FailTrendByTestPoint is 0.
                var latestFailedMethod = trendPerFailedTestPoint.FirstOrDefault(z => z.TestPointUniqueId.Equals(d.TestPointUniqueId, StringComparison.InvariantCultureIgnoreCase)
                && z.TestMethodType == d.TestMethodId && z.TestPlanId == d.TestPlanId);
                // Each count column is 1 or 0 for this single row. The "Int" variants are set only
                // for non-retest rows, and AdditionalfailCol only for failed retests.
                // NormalizedResultValue caps outliers: with FailThreshold 10, a value of 25 stays
                // 25, while 40 or a missing value becomes 10. TestPlanid keeps any plan id other
                // than 1; for plan 1 it becomes the negated LocationId, or 0 without one
                // (LocationId 5 gives -5). A leading asterisk is added to TestPointName unless the
                // flag read on that line is set.
                reportDataSet.Add(new SparkReportModel
                {
                    AdditionalfailCol = Convert.ToInt16((d.Retest && d.Result == (int)TestResult.Fail) ? 1 : 0),
                    CapaComments = d.CapaComments,
                    CautionCol = Convert.ToInt16((d.Result == (int)TestResult.Caution) ? 1 : 0),
                    CautionIntCol = Convert.ToInt16((!d.Retest && d.Result == (int)TestResult.Caution) ? 1 : 0),
                    failCol = Convert.ToInt16((d.Result == (int)TestResult.Fail) ? 1 : 0),
                    failIntCol = Convert.ToInt16((!d.Retest && d.Result == (int)TestResult.Fail) ? 1 : 0),
                    FailThreshold = d.FailThreshold,
                    FailTrendByTestPoint = Convert.ToInt16(latestFailedMethod.IsNull() ? 0 : latestFailedMethod.TrendValue),
                    LocationId = d.LocationId,
                    LocationName = d.LocationName,
                    MeasurementId = d.MeasurementId,
                    NormalizedResultValue = d.ResultValue != null && Convert.ToDecimal(d.ResultValue.Value) <= (d.FailThreshold * 3) ?
                                                                  (decimal)d.ResultValue.Value : d.FailThreshold,
                    OrganizationId = d.OrganizationId,
                    OriginalMeasurementId = d.OriginalMeasurementId,
                    passCol = Convert.ToInt16((d.Result == (int)TestResult.Pass) ? 1 : 0),
                    PassColIdentifier = Convert.ToInt16((d.Result == (int)TestResult.Pass) ? 1 : 0),
                    passIntCol = Convert.ToInt16((!d.Retest && d.Result == (int)TestResult.Pass) ? 1 : 0),
                    PassThreshold = d.PassThreshold,
                    Result = d.Result,
                    ResultDate = (reportType != Common.ReportType.ExpiredMeasurements) ? d.ResultDate : (!d.Retest) ? d.ResultDate : (reportDataSet.Where(r => r.ResultId == d.ResultId && r.MeasurementId == d.OriginalMeasurementId && r.TestPointUniqueId == d.TestPointUniqueId && r.OrganizationId == d.OrganizationId && r.ReTestOrder == 1).FirstOrDefault() != null) ? reportDataSet.Where(r => r.ResultId == d.ResultId && r.MeasurementId == d.OriginalMeasurementId && r.TestPointUniqueId == d.TestPointUniqueId && r.OrganizationId == d.OrganizationId && r.ReTestOrder == 1).FirstOrDefault().ResultDate : d.ResultDate,
                    ResultDateString = CommonFunctions.getDateString(d.ResultDate, dateTimeFormat, d.TimeZoneShortName, d.TimeZoneName == null, orgTimeZoneShortName),
                    ResultId = (long)d.ResultId,
                    ResultValue = d.ResultValue,
                    ReTest = d.Retest,
                    TesterId = d.TesterId,
                    TesterName = d.TesterName,
                    TestIntCol = Convert.ToInt16(!d.Retest ? 1 : 0),
                    TestPlanid = (d.TestPlanId != 1) ? d.TestPlanId : ((d.LocationId == null) ? 0 : ((d.LocationId.Value * -1))),
                    TestPlanName = d.TestPlanName,
                    TestPointId = d.TestPointId,
                    TestPointName = d.Is3MSwab ? d.TestPointName : string.Concat("*", d.TestPointName),
                    TestType = d.TestMethodName,
                    TestTypeId = d.TestMethodId,
                    TrendByTestPlan = Convert.ToInt16(testPlan == null ? 0 : testPlan.TrendByTestPlan),
                    UntestedCol = Convert.ToInt16(d.Result == 0 ? 1 : 0),
                    ReTestOrder = d.ReTestOrder == null ? (long?)null : d.ReTestOrder,
                    TestPointUniqueId = d.TestPointUniqueId,
                    UnitName = d.UnitName,
                    UniqueId = "R" + d.ResultId.ToString() + "_" + mappingList.FirstOrDefault(z => z.Value == d.ResultId + "_" + d.TestPointUniqueId + "_" + d.TestMethodId).Key
                });
            });

            //// Converting Rework to Retest for count logic
            var modifiedResultPoints = reportDataSet.Select(d =>
                          new SparkReportModel
                          {
                              AdditionalfailCol = d.AdditionalfailCol,
                              CapaComments = d.CapaComments,
                              CautionCol = d.CautionCol,
                              CautionIntCol = d.CautionIntCol,
                              failCol = d.failCol,
                              failIntCol = d.failIntCol,
                              FailThreshold = d.FailThreshold,
                              FailTrendByTestPoint = d.FailTrendByTestPoint,
                              LocationId = d.LocationId,
                              LocationName = d.LocationName,
                              MeasurementId = d.MeasurementId,
                              NormalizedResultValue = d.NormalizedResultValue,
                              OrganizationId = d.OrganizationId,
                              OriginalMeasurementId = d.OriginalMeasurementId,
                              passCol = d.passCol,
                              passIntCol = d.passIntCol,
                              PassThreshold = d.PassThreshold,
                              Result = d.Result,
                              ResultDate = d.ResultDate,
                              ResultDateString = d.ResultDateString,
                              ResultId = d.ResultId,
                              ResultValue = d.ResultValue,
                              ReTest = d.ReTest,
                              TesterId = d.TesterId,
                              TesterName = d.TesterName,
                              TestIntCol = d.TestIntCol,
                              TestPlanid = d.TestPlanid,
                              TestPlanName = d.TestPlanName,
                              TestPointId = d.TestPointId,
                              TestPointName = d.TestPointName,
                              TestType = d.TestType,
                              TestTypeId = d.TestTypeId,
                              TrendByTestPlan = d.TrendByTestPlan,
                              UntestedCol = d.UntestedCol,
                              ReTestOrder = d.ReTestOrder,
                              TestPointUniqueId = d.TestPointUniqueId,
                              UnitName = d.UnitName,
                              UniqueId = d.UniqueId,
                              MaxFaultyMeasurementId = !DashboardManager.ReTestOrderByFaultyMeasurement.ContainsKey(d.MeasurementId) ? d.MeasurementId :
                                                        DashboardManager.ReTestOrderByFaultyMeasurement[d.MeasurementId]
                          }).AsEnumerable();
            // Rows are grouped by TestPlanid in ascending order. MeasurementInfo then decides per
            // row whether it stays, given the row, its plan id and whether the plan type is
            // non-integrated or partially integrated.
            var resultList = modifiedResultPoints.GroupBy(g => g.TestPlanid, (tp, grp) => new { grp, tp }).OrderBy(g => g.tp).SelectMany(s => s.grp.Where(r => MeasurementInfo(r, s.tp, parameter.TestPlanReportType == Common.ReportType.NonIntegrated, parameter.TestPlanReportType == Common.ReportType.PartiallyIntegrated))).ToList();

            //// Get the Failed points based on the trend
            var Ids = DashboardManager.DashboardViewByCondition(d =>
                d.TestCount > 1 &&
                //// First get the last test order
                d.TestOrder == d.TestCount &&
                externalId.Contains(d.ExternalId));
            // For each plan, the trend is its highest last-round TestOrder plus one. Example: plan
            // 7 with last rounds 2 and 3 gets TrendByTestPlan 4.
            if (Ids.Count > 0)
            {
                var testPlanIds = Ids.Select(d => d.TestPlanId).Distinct();
                var countByTestPlan = testPlanIds.Select(i =>
                    new
                    {
                        Id = i,
                        Max = (Ids.Where(d => d.TestPlanId == i).OrderByDescending(o => o.TestOrder).FirstOrDefault().TestOrder) + 1
                    }).ToList();

                foreach (var r in countByTestPlan)
                {
                    resultSet.TestPlanTrend.Add(new TestPlanTrendModel()
                    {
                        TestPlanId = r.Id,
                        TrendByTestPlan = r.Max
                    });
                }
            }

            //// Get the number of tests
            //// Get the overview details starts
            var orderByDescending = from rd in Ids group rd by new { rd.TestOrder } into grp orderby grp.Key.TestOrder descending select grp;

            // Ids holds only last-round rows of points tested more than once. When there is no
            // such row, the round count computed earlier is kept.
            if (orderByDescending.Any())
            {
                // MaxTestOrder now tracks the highest round actually stored, which also decides
                // which overview row is labelled as the final retest.
                MaxTestOrder = orderByDescending.Max(t => t.Key.TestOrder);
            }

            // Ids is reused for a different query; the overview below works from all faulty
            // results for the external ids, not only last-round rows.
            Ids = DashboardViewFaultyResult(externalId);

            // Only the three highest rounds are summarised, newest first. Example: MaxTestOrder 4
            // keeps rounds 4, 3 and 2 in that order, while MaxTestOrder 1 keeps only round 1.
            Ids.GroupBy(g => g.TestOrder)
                .Where(i => i.Key >= (MaxTestOrder - 2))
                .OrderBy(o => o.Key).Reverse()
                .Select(x => new ResultOverviewEntity()
                {
                    CautionCount = x.AsEnumerable().Where(w => w.Result == (short)TestResult.Caution).Count(),
                    CumulativePercentage = x.AsEnumerable().Where(w => w.Result == (short)TestResult.Caution).Count(),
                    FailCount = x.AsEnumerable().Where(w => w.Result == (short)TestResult.Fail).Count(),
                    PassCount = x.AsEnumerable().Where(w => w.Result == (short)TestResult.Pass).Count(),
                    TestCount = x.AsEnumerable().Count(),
                    TestOrder = x.Key,
                    UntestedCount = x.AsEnumerable().Where(w => w.Result == (short)TestResult.None).Count()
                }).ToList().ForEach(x =>
                {
                    // Round 1 is always labelled as the first test, even when it is also the
                    // highest round. The highest round gets the final-retest label, and rounds in
                    // between show their retest number, so round 3 becomes the retest label
                    // followed by "(2)".
                    resultSet.ResultOverview.Add(new AllResultOverviewModel()
                    {
                        CautionCount = x.CautionCount,
                        CumulativePercentage = x.CumulativePercentage,
                        FailCount = x.FailCount,
                        PassCount = x.PassCount,
                        TestCount = x.TestCount,
                        TestOrder = x.TestOrder,
                        TestName = x.TestOrder == 1 ? Messages.Dashboard_FirstTest :
                            x.TestOrder == MaxTestOrder ? Messages.Dashboard_FinalRetest :
                                                    Messages.ReportDashboard_Retest + "(" + (x.TestOrder - 1) + ")",
                        UntestedCount = x.UntestedCount
                    });
                });

            #endregion Generate Result Reports
            //// Pack the result set into one object and return
            List<SparkReportModel> result = new List<SparkReportModel>();
            // GroupBy keeps groups in the order their keys first appear and keeps row order inside
            // each group. Each group is reversed before being appended.
            resultList.GroupBy(g => g.MaxFaultyMeasurementId, (x, y) => y.ToList()).ToList().ForEach(x =>
            {
                x.Reverse();
                result.AddRange(x);
            });

            // Missing tester ids become 0, and blank tester names are replaced by the deleted-user
            // constant.
            resultSet.ReportData = result.Select(d => new RDLCReportColumnModel()
            {
                AdditionalfailCol = d.AdditionalfailCol,
                CapaComments = d.CapaComments,
                CautionCol = d.CautionCol,
                CautionIntCol = d.CautionIntCol,
                failCol = d.failCol,
                failIntCol = d.failIntCol,
                FailThreshold = d.FailThreshold,
                FailTrendByTestPoint = d.FailTrendByTestPoint,
                LocationId = d.LocationId,
                LocationName = d.LocationName,
                MeasurementId = d.MeasurementId,
                NormalizedResultValue = d.NormalizedResultValue,
                OrganizationId = d.OrganizationId,
                OriginalMeasurementId = d.OriginalMeasurementId,
                passCol = d.passCol,
                PassColIdentifier = d.PassColIdentifier,
                passIntCol = d.passIntCol,
                PassThreshold = d.PassThreshold,
                Result = d.Result,
                ResultDate = d.ResultDate,
                ResultDateString = d.ResultDateString,
                ResultId = d.ResultId,
                ResultValue = d.ResultValue,
                ReTest = d.ReTest,
                TesterId = d.TesterId ?? 0,
                TesterName = string.IsNullOrWhiteSpace(d.TesterName) ? Constants.DashboardViewDeletedUserFilterString : d.TesterName,
                TestIntCol = d.TestIntCol,
                TestPlanname = d.TestPlanName,
                TestPointId = d.TestPointId,
                TestPointName = d.TestPointName,
                TestType = d.TestType,
                TestTypeId = d.TestTypeId,
                TrendByTestPlan = d.TrendByTestPlan,
                UntestedCol = d.UntestedCol,
                ReTestOrder = d.ReTestOrder,
                UniqueId = d.UniqueId
            }).ToList();

            // The final reverse undoes the per-group reversal and flips the group order. Example:
            // groups A[a1,a2] and B[b1] become [a2,a1,b1] above and [b1,a1,a2] here.
            resultSet.ReportData.Reverse();

            // The returned model holds the report rows, per-plan trends and the round overview;
            // PrintSetting is still the empty list created at the start.
            return resultSet;
        }

        /// <summary>
        /// Get result details
        /// </summary>
        /// <param name="parameter">Search Parameters</param>
        /// <returns>Result details</returns>
        public IEnumerable<ResultDetailsGridModel> GetResultDetails(ResultDetailsSearchParameters parameter)
        {
            // One grid row is built per detail row returned by DashboardManager.GetResultDetails
            // for the given parameters.
            var resultList = new List<ResultDetailsGridModel>();
            // Tester names are resolved from this list by key. A tester id without an entry yields
            // a default pair, so its name stays null.
            var userList = GetUserList();
            // The same cutoff tuple and organization short name used by the report are passed to
            // getDateString, so both views format dates the same way.
            var dateTimeFormat = DateTimeCustomFormat.GetEnddate(null, parameter.SelectedTimeZone);
            var orgTimeZoneShortName = DashboardManager.GetOrganizationTimeZoneShortName();

            DashboardManager.GetResultDetails(parameter).ForEach(y =>
            {
                // When ThresholdType is 1, the pass and fail columns show text labels, or "0" for
                // the unplanned sample plan id, and the result value is blank. Otherwise numbers
                // are formatted by method short name: "UXL100", "AQF" and "AQT" use no decimals,
                // "Temp" uses one decimal plus the unit name's first letter on the result, and
                // every other method uses two. Example: a "Temp" value of 21.456 with unit
                // "Celsius" shows "21.5C". RetestOrder is shifted down by one, so stored order 3
                // shows 2, and a null Result becomes 0.
                resultList.Add(new ResultDetailsGridModel()
                {
                    TestPointName = String.Concat(y.Is3MSwab ? "" : "*", y.TestPointName),
                    TestType = y.TestMethodName,
                    TestMethodShortName = y.TestMethodShortName,
                    SamplePlanName = y.TestPlanName,
                    Result = y.Result == null ? (short)0 : (short)y.Result,
                    ResultDateString =
                        CommonFunctions.getDateString(
                            y.ResultDate != null ? y.ResultDate : (DateTime?)null,
                            dateTimeFormat,
                            y.TimeZoneShortName,
                            y.TimeZoneName == null,
                            orgTimeZoneShortName),
                    Time = y.ResultDate == null ? (DateTime?)null : (DateTime?)y.ResultDate,
                    PValue =
                        (y.ThresholdType != null && (int)y.ThresholdType == 1) ?
                            y.TestPlanId == Constants.UnplannedSamplePlanId ? "0" : Messages.SamplePlan_TestType_Pass
                        : !y.PassThreshold.HasValue ? string.Empty :
                                y.TestMethodShortName == "UXL100" ||
                                y.TestMethodShortName == "AQF" || y.TestMethodShortName == "AQT" ?
                                y.PassThreshold.Value.ToString("F0") :
                                y.TestMethodShortName == "Temp" ?
                                y.PassThreshold.Value.ToString("F1") : y.PassThreshold.Value.ToString("F2"),
                    FValue = (y.ThresholdType != null && (int)y.ThresholdType == 1) ?
                                 y.TestPlanId == Constants.UnplannedSamplePlanId ? "0" : Messages.SamplePlan_TestType_Fail
                             : !y.FailThreshold.HasValue ? string.Empty :
                                    y.TestMethodShortName == "UXL100" ||
                                    y.TestMethodShortName == "AQF" || y.TestMethodShortName == "AQT" ?
                                    y.FailThreshold.Value.ToString("F0") :
                                    y.TestMethodShortName == "Temp" ?
                                    y.FailThreshold.Value.ToString("F1") : y.FailThreshold.Value.ToString("F2"),
                    ResultValue = (y.ThresholdType != null && (int)y.ThresholdType == 1) ? string.Empty :
                                          !y.ResultValue.HasValue ? string.Empty :
                                          y.TestMethodShortName == "UXL100" ||
                                          y.TestMethodShortName == "AQF" || y.TestMethodShortName == "AQT" ? y.ResultValue.Value.ToString("F0") :
                                          y.TestMethodShortName == "Temp" ?
                                          y.ResultValue.Value.ToString("F1") + (!string.IsNullOrEmpty(y.UnitName) ? y.UnitName.Substring(0, 1) : string.Empty) :
                                          y.ResultValue.Value.ToString("F2"),
                    Retest = y.Retest,
                    RetestOrder = y.ReTestOrder == null ? (int?)null : y.ReTestOrder - 1,
                    TesterName = userList.Find(user => user.Key == y.TesterId).Value,
                    Comment = y.CapaComments,
                    ResultId = y.ResultId,
                    TestpointId = y.TestPointUniqueId,
                    TestPlanId = y.TestPlanId,
                    TestMethodId = (int)y.TestMethodId,
                    MeasurementId = y.MeasurementId,
                    LocationName = y.LocationName,
                    HierarchicalLocationName = y.HierarchicalLocationName,
                    TimeZoneShortName = y.TimeZoneShortName,
                    ThresholdType = y.ThresholdType,
                    TestPointDescription = y.TestPointDescription,
                    TestPointCustomId = y.TestPointCustomId
                });
            });

            // Rows are grouped by MaxFaultyMeasurementId in first-appearance order and each group
            // is reversed. Unlike GenerateReport, no final whole-list reverse follows.
            var result = new List<ResultDetailsGridModel>();
            resultList.GroupBy(g => g.MaxFaultyMeasurementId, (x, y) => y.ToList()).ToList().ForEach(x =>
            {
                x.Reverse();
                result.AddRange(x);
            });

            // The method returns the regrouped list, not resultList.
            return result;
        }

        /// <summary>
        /// Get the test results with their display names
        /// </summary>
        /// <returns>Test results</returns>
        private static IEnumerable<KeyValuePair<short, string>> GetTestResults()
        {
            // The resource manager is created on each call and used for every enum value.
            var resourceMgr = Utilities.InitResource();
            // Every TestResult value is paired with the resource text whose key is "FiterSave1_"
            // plus the value's name; a value named Pass reads the key "FiterSave1_Pass". ToList
            // runs the lookups before the method returns.
            return Enum.GetValues(typeof(TestResult))
                       .Cast<TestResult>()
                       .Select(x => new KeyValuePair<short, string>((short)x, resourceMgr.GetResourceKeyValue("FiterSave1_" + x.ToString()))).ToList();
        }
    }
}
