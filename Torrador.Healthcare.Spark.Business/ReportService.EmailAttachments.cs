/*
 * Turns a stored report schedule into email attachments: a CSV of dashboard test results, a PDF
 * built by the report renderer, and a mapping from a schedule entity to its generic model. The CSV
 * path reads the saved filter and widens the test type and sample plan lists when none or all are
 * chosen. It then loads the dashboard rows for the schedule's date range, narrows them by the
 * optional tester, location, result and retest filters, and serializes what remains. Along the way
 * it writes the expanded lists back into the ReportFilterMaster passed in, so the caller's object
 * leaves changed and later steps read those written values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Security;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.Masters;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Csv Email Attachment
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <param name="reportFilter">The report filter.</param>
        /// <param name="org">The org.</param>
        /// <param name="categories">The categories.</param>
        /// <param name="currentLocalTime">Current Local Time</param>
        /// <param name="creatorTz">Schedule Creator Tz</param>
        public byte[] CsvEmailAttachment(ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilter, OrganizationConfiguration org, List<OrganizationCategoryMaster> categories, DateTime currentLocalTime, string creatorTz)
        {
            var dashBoardView = new List<DashBoardView>();
            Dashboard dashboardObj;
            //Mantis 1871
            //when 'Select all test types' checkbox is selected, TestTypeArray is null
            var dashBoardFilter = ExtractReportFilter(reportFilter, creatorTz, false);

            // Ids from the saved filter are expanded here, and both the working filter and the
            // comma-separated TestTypes string receive the result, because the dashboard query
            // further down parses the string, not the array.
            var testTypeIdList = FetchTotalTestTypes.GetTestTypeIdsForSamplePlanGrid(dashBoardFilter.Filter.TestTypeArray, dashBoardFilter.Filter.OrganizationId);

            dashBoardFilter.Filter.TestTypeArray = testTypeIdList.ToArray();
            reportFilter.TestTypes = string.Join(",", testTypeIdList.ToArray());

            // The list is rebuilt from the organization's configured methods plus those found in
            // results when expansion gives nothing or the user ticked all test types.
            if (dashBoardFilter.Filter.TestTypeArray == null || dashBoardFilter.Filter.TestTypeArray.Length == 0
                || (dashBoardFilter.Filter.SelectdAllTestTypes))
            {
                var testTypeIdListInput = new List<int>();
                var customParameterData = new CustomParameter();
                var organizationTestMethodMasterModelList = new List<OrganizationTestMethodMasterModel>();

                organizationTestMethodMasterModelList = customParameterData.GetAllTestTypes(reportFilter.OrganizationId, dashBoardFilter.Filter.LocationPlantArray.ToList());


                // The range covers whole days: a null start means today, and the end moves to the
                // last second of its day, so an end on the 10th becomes 23:59:59 on the 10th; a
                // null end uses the end of today.
                var testTypeIdNamePairMdl = customParameterData.GetResultTestTypes(reportFilter.OrganizationId, dashBoardFilter.Filter.LocationPlantArray.ToList(), reportFilter.CreatedBy, dashBoardFilter.Filter.StartDate == null ? DateTime.Today : dashBoardFilter.Filter.StartDate, (dashBoardFilter.Filter.EndDate != null) ? dashBoardFilter.Filter.EndDate.Value.AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                // Methods must be selected, not deleted and named. Names are deduplicated ignoring
                // case, keeping the first, then merged with the result test types and deduplicated
                // again the same way, so "PH" from results and "pH" from configuration yield one
                // entry carrying the configured id. The ordering puts the seven listed names first
                // in that order, and every other name follows in its earlier order because LINQ
                // ordering is stable.
                var testTypeIdNamePairMdlDistinct = organizationTestMethodMasterModelList
                    .Where(x => x.TestMethodSelected && !(x.TestMethodDeleted == true)).ToList()
                    .Where(p => p.TestMethodName != null)
                    .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                    .Select(grp => grp.FirstOrDefault()).ToList()
                    .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                    .Union(testTypeIdNamePairMdl.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                    .Where(p => p.Value != null)
                    .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                    .Select(grp => grp.FirstOrDefault()).ToList()
                    .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper());

                // Only the ids are kept, in sorted order, so TestTypes lists the ids of the fixed
                // names first.
                foreach (var testTypeKeyValuePair in testTypeIdNamePairMdlDistinct)
                {
                    testTypeIdListInput.Add(testTypeKeyValuePair.Key);
                }
                dashBoardFilter.Filter.TestTypeArray = testTypeIdListInput.ToArray();
                reportFilter.TestTypes = string.Join(",", dashBoardFilter.Filter.TestTypeArray);

                // A null plan list is filled with every active plan for the creator and chosen
                // locations, and the string copy is refreshed to match it.
                if (dashBoardFilter.Filter.SamplePlanArray == null)
                {
                    var dashboardData = new Dashboard();
                        dashBoardFilter.Filter.SamplePlanArray = dashboardData.GetActiveSamplePlantNameList(reportFilter.OrganizationId, reportFilter.CreatedBy,
                                dashBoardFilter.Filter.LocationPlantArray).Select(x => x.Key).ToArray();

                    reportFilter.SamplePlans = string.Join(",", dashBoardFilter.Filter.SamplePlanArray);
                }
                // When the saved end date formats the same as the current time under the
                // organization's date format, both end dates are pushed forward so that today's
                // results fall inside the range.
                if (Convert.ToDateTime(reportFilter.EndDate).ToString(org.DateFormat) == DateTime.Now.ToString(org.DateFormat))
                {
                    reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                    dashBoardFilter.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                }
                //Mantis 1871 ends
            }
            dashboardObj = new Dashboard();
            // A NumberFormat of 1 sets isFE to false and any other value sets it true;
            // GetExportData receives this flag.
            var isFE = org.NumberFormat == 1 ? false : true;
            // Without a Testers list, the schedule creator's id is the only one passed; otherwise
            // "3,7" becomes {3, 7}, and any non-integer entry makes int.Parse throw.
            var samplePlansIds = string.IsNullOrEmpty(reportFilter.Testers) ? new[] { schedule.CreatedBy } : Array.ConvertAll(reportFilter.Testers.Split(','), s => int.Parse(s));
            var endDate = "";
            // The end of the range comes from the selected date option and the local time, set to
            // 23:59 of that day, then goes through a string and back through DateTime.Parse in the
            // current culture.
            endDate = (CommonFunctions.GetSelectedDateRange((short)reportFilter.DateOptionSelected, currentLocalTime).Item2)
                        .Date.AddHours(23).AddMinutes(59).ToString();
            // TestTypes and Locations must each be a non-empty comma-separated list of integers,
            // because int.Parse runs on every entry. TestTypes already holds the expanded ids
            // written above. The plans go as the filter's list: none chosen (null) is every plan.
            var dashboardView = dashboardObj.GetDashboardView(schedule.OrganizationId, reportFilter.StartDate, DateTime.Parse(endDate), Array.ConvertAll(reportFilter.TestTypes.Split(','), s => int.Parse(s)),
                dashBoardFilter.Filter.SamplePlanArray, Array.ConvertAll(reportFilter.Locations.Split(','), s => int.Parse(s)),
                null, samplePlansIds);

            // dashBoardView is the list the optional filters narrow below, while dashboardView
            // keeps the full query result.
            dashBoardView = dashboardView.DashBoardView;

            // Mantis 1718 display opt data as per the filter
            if (dashBoardFilter.AdditionalFilter != null)
            {
                dashBoardFilter.Filter.AdditionalFilter = dashBoardFilter.AdditionalFilter;

                // Each list stays null when its filter is absent; the predicates below check the
                // filter itself for null first, so a null list is never searched.
                List<int> testerList = null;
                if (dashBoardFilter.AdditionalFilter.TesterId != null)
                    testerList = dashBoardFilter.Filter.AdditionalFilter.TesterId.ToList();

                List<short> resultList = null;
                if (dashBoardFilter.AdditionalFilter.ResultFilter != null)
                    resultList = dashBoardFilter.Filter.AdditionalFilter.ResultFilter.ToList();

                List<int> locationList = null;
                if (dashBoardFilter.AdditionalFilter.LocationId != null)
                {
                    locationList = dashBoardFilter.AdditionalFilter.LocationId.ToList();
                    // A 0 in the plant list adds 0 to the allowed locations, so rows with location
                    // id 0 pass the location test.
                    if (dashBoardFilter.Filter.LocationPlantArray.Contains(0))
                    {
                        locationList.Insert(0, 0);
                    }
                }

                var finalDashBoardView = new List<DashBoardView>();
                // With final-only on, rows passing the tester, location, result and value-range
                // tests are grouped by result, test point and method, and only the last row of
                // each group in query order is kept.
                if (dashBoardFilter.AdditionalFilter.IncludeOnlyFinalTest)
                {
                    finalDashBoardView = dashBoardView.Where(x =>
                        (
                        (
                        (dashBoardFilter.AdditionalFilter.TesterId == null || (x.TesterId.HasValue ? (testerList.Contains(Convert.ToInt32(x.TesterId))) : false))
                        && (dashBoardFilter.AdditionalFilter.LocationId == null || (x.LocationId.HasValue ? (locationList.Contains(Convert.ToInt32(x.LocationId))) : false))
                        && (dashBoardFilter.AdditionalFilter.ResultFilter == null || (x.Result.HasValue ? (resultList.Contains(Convert.ToInt16(x.Result))) : false))
                        && (!dashBoardFilter.AdditionalFilter.ResultMin.HasValue || ((x.ResultValue.HasValue && x.ResultValue.Value >= dashBoardFilter.AdditionalFilter.ResultMin.Value)))
                        && (!dashBoardFilter.AdditionalFilter.ResultMax.HasValue || ((x.ResultValue.HasValue && x.ResultValue.Value <= dashBoardFilter.AdditionalFilter.ResultMax.Value)))
                        )))
                        .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId }).Select(grp => grp.LastOrDefault()).ToList();
                }

                // The retest flags keep first tests only when first is on and retest-only is off,
                // retests only in the reverse case, both kinds when both are on, and all rows when
                // all three flags are off. With only final-only on, no branch matches, so this
                // list becomes empty and only the final rows remain after the union.
                dashBoardView = dashBoardView.Where(x =>
                       (
                       (
                       ((dashBoardFilter.AdditionalFilter.TesterId == null || (x.TesterId.HasValue ? (testerList.Contains(Convert.ToInt32(x.TesterId))) : false))
                       && ((dashBoardFilter.AdditionalFilter.IncludeFirstTest && !dashBoardFilter.AdditionalFilter.IncludeOnlyRTestFilter && !x.Retest)
                        || (!dashBoardFilter.AdditionalFilter.IncludeFirstTest && dashBoardFilter.AdditionalFilter.IncludeOnlyRTestFilter && x.Retest)
                        || (dashBoardFilter.AdditionalFilter.IncludeOnlyRTestFilter && dashBoardFilter.AdditionalFilter.IncludeFirstTest)
                        || (!dashBoardFilter.AdditionalFilter.IncludeOnlyRTestFilter && !dashBoardFilter.AdditionalFilter.IncludeFirstTest && !dashBoardFilter.AdditionalFilter.IncludeOnlyFinalTest)
                        )
                       && (dashBoardFilter.AdditionalFilter.LocationId == null || (x.LocationId.HasValue ? (locationList.Contains(Convert.ToInt32(x.LocationId))) : false))
                       && (dashBoardFilter.AdditionalFilter.ResultFilter == null || (x.Result.HasValue ? (resultList.Contains(Convert.ToInt16(x.Result))) : false))
                       && (!dashBoardFilter.AdditionalFilter.ResultMin.HasValue || ((x.ResultValue.HasValue && x.ResultValue.Value >= dashBoardFilter.AdditionalFilter.ResultMin.Value)))
                       && (!dashBoardFilter.AdditionalFilter.ResultMax.HasValue || ((x.ResultValue.HasValue && x.ResultValue.Value <= dashBoardFilter.AdditionalFilter.ResultMax.Value))))
                        ))
                   ).ToList();

                // Both lists hold rows taken from the same query result, and Union drops repeats,
                // so a row kept by both filters appears once.
                if (finalDashBoardView.Any())
                {
                    dashBoardView = dashBoardView.Union(finalDashBoardView).ToList();
                }
            }

            var categoryModel = new Report().GetOrganizationCategories(dashBoardFilter.Filter.OrganizationId);

            List<DataExportModel> exportData = new List<DataExportModel>();
            // GetExportData runs only when the query returned rows; otherwise the empty list still
            // goes to PrepareCsvString.
            if (dashboardView.DashBoardView.Count > 0)
            {
                exportData = GetExportData(dashBoardView, schedule.CreatedBy, isFE);
            }
            // Encoding.UTF8.GetBytes writes no byte order mark, so the attachment bytes start
            // directly with the CSV text.
            return Encoding.UTF8.GetBytes(PrepareCsvString(exportData, categoryModel));

        }

        //mantis-1609:Schedules- Attach the report as a PDF to the scheduled outlook report
        public byte[] PdfEmailAttachment(ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilter, OrganizationConfiguration org, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter)
        {
            // The PDF is built from the filters exactly as given; none of the CSV path's test type
            // or sample plan expansion runs here.
            var resultsPdfAttachment = GetRdlcReportAsByteArrayUsingReportId(schedule, reportFilter, org, dashboardFilter, additionalFilter);
            return resultsPdfAttachment;
        }

        /// <summary>
        /// Copies a schedule entity into GenericScheduleModel, adding a day-of-week pattern string
        /// for fixed weekly schedules.
        /// </summary>
        private GenericScheduleModel EntityToModel(ScheduleDefinitionMaster sdm)
        {
            var schedule = new Schedule();
            string pattern = string.Empty;

            // For fixed weekly schedules the day flags are loaded by schedule id and stored on the
            // entity passed in, so the caller's object changes too.
            if (sdm.ScheduleFrequencyId == (int)ScheduleFrequenceType.FixedWeekly)
            {
                sdm.ScheduleDaysOfWeek = schedule.GetScheduleDaysOfWeek(sdm.ScheduleId);
                // Seven flags run Sunday through Saturday, with null counting as 0; a schedule on
                // Monday and Friday gives "0,1,0,0,0,1,0". Other frequencies leave the pattern
                // empty.
                pattern = string.Format("{0},{1},{2},{3},{4},{5},{6}"
                                                                        , sdm.ScheduleDaysOfWeek.Sunday.HasValue ? sdm.ScheduleDaysOfWeek.Sunday.Value == true ? "1" : "0" : "0"
                                                                        , sdm.ScheduleDaysOfWeek.Monday.HasValue ? sdm.ScheduleDaysOfWeek.Monday.Value == true ? "1" : "0" : "0"
                                                                        , sdm.ScheduleDaysOfWeek.Tuesday.HasValue ? sdm.ScheduleDaysOfWeek.Tuesday.Value == true ? "1" : "0" : "0"
                                                                        , sdm.ScheduleDaysOfWeek.Wednesday.HasValue ? sdm.ScheduleDaysOfWeek.Wednesday.Value == true ? "1" : "0" : "0"
                                                                        , sdm.ScheduleDaysOfWeek.Thursday.HasValue ? sdm.ScheduleDaysOfWeek.Thursday.Value == true ? "1" : "0" : "0"
                                                                        , sdm.ScheduleDaysOfWeek.Friday.HasValue ? sdm.ScheduleDaysOfWeek.Friday.Value == true ? "1" : "0" : "0"
                                                                        , sdm.ScheduleDaysOfWeek.Saturday.HasValue ? sdm.ScheduleDaysOfWeek.Saturday.Value == true ? "1" : "0" : "0");
            }

            // Enum and nullable fields are cast or converted to the model's numeric and string
            // types, and the weekly pattern built above goes into ScheduleWeeklyPattern.
            var scheduleModel = new GenericScheduleModel
            {
                ScheduleId = sdm.ScheduleId,
                OrganizationId = sdm.OrganizationId,
                ScheduleName = sdm.ScheduleName,
                ScheduleType = (int)sdm.ScheduleType,
                SchedulePatternType = sdm.ScheduleFrequencyId,
                ScheduleStartDateTime = sdm.StartDate,
                ScheduleEndDateTime = sdm.EndDate,
                ScheduleIsEnabled = sdm.IsEnabled,
                ScheduleSourceId = (int)sdm.ScheduleSourceId,
                IsOnetime = sdm.IsOneTimeOnly,
                CreatedBy = sdm.CreatedBy,
                scheduleMonthlyOrder = (int)sdm.ScheduleMonthlyOrder,
                ScheduleMonthlyDayWeek = (int)sdm.ScheduleMonthlyPattern,
                ScheduleFormat = sdm.ScheduleFormat,
                DeliveryOption = sdm.DeliveryOption,
                PdfSection = sdm.PdfSection,
                RecipientsId = sdm.RecipientsId,
                ScheduleReportPath = sdm.ScheduleReportPath,
                ScheduleYearlyMonthPattern = Convert.ToString(sdm.MonthOfYear),
                RecurrenceMonthYearly = Convert.ToInt16(sdm.RecurrenceInMonth),
                ScheduleWeeklyPattern = pattern
            };

            return scheduleModel;
        }
    }
}
