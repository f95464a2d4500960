/*
 * Turns saved report filters, schedules and dashboard result records into display-ready text and
 * grid rows. FillAttributes expands a filter's comma-separated id lists into label/value pairs of
 * names. GetFavoriteReportGrid loads the organization's lookup lists and schedules once, then
 * builds one row per favorite filter. Each row's schedule text comes from
 * GetReportFilterDescription, which uses GetDayStringList for weekly schedules.
 * GetResultDetailsWidgetData maps each dashboard view record to a result grid row, chooses which
 * result text to show, and returns the rows grouped with the newest groups first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    using System.Collections;
    using System.Globalization;

    using Torrador.Healthcare.Spark.Business.Resources;
    using Entities = Torrador.Healthcare.Spark.Entities;
    using Data = Torrador.Healthcare.Spark.Data;

    /// <summary>
    /// DashboardService
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// The fill attributes.
        /// </summary>
        /// <param name="reportFilter">
        /// The report filter.
        /// </param>
        /// <param name="dateFormat">
        /// The date format.
        /// </param>
        /// <param name="locations">
        /// The locations.
        /// </param>
        /// <param name="samplePlans">
        /// The sample plans.
        /// </param>
        /// <param name="testTypes">
        /// The test types.
        /// </param>
        /// <param name="reportName">
        /// The report name.
        /// </param>
        /// <returns>
        /// The
        /// <see>
        ///     <cref>List</cref>
        /// </see>
        /// .
        /// </returns>
        internal List<KeyValuePair<string, string>> FillAttributes(
            Entities.ReportFilterMaster reportFilter,
            string dateFormat,
            List<Entities.LocationMaster> locations,
            List<Entities.TestPlanMaster> samplePlans,
            List<Entities.TestMethodMaster> testTypes,
            string reportName = "")
        {
            // Pairs are added in a fixed order: report name, optional date range, locations,
            // sample plans, then test types. Only the date range can be left out, so the list
            // holds either four or five entries.
            var attr = new List<KeyValuePair<string, string>>();

            string temp = "";
            // A null or empty name falls back to the untitled label, so the report-name pair is
            // always present.
            if (!string.IsNullOrEmpty(reportName))
            {
                temp = reportName;
                attr.Add(new KeyValuePair<string, string>(Messages.FiterSave_ReportName, temp));
            }
            else
            {
                attr.Add(new KeyValuePair<string, string>(Messages.FiterSave_ReportName, Messages.Untitled_Report_Name));
            }

            // Both dates must be set; a start date with no end date adds no date-range pair at
            // all. Each date is formatted with the caller's dateFormat and the two are joined with
            // " - ".
            if (reportFilter.StartDate != null)
            {
                if (reportFilter.EndDate != null)
                {
                    temp = reportFilter.StartDate.Value.ToString(dateFormat) + " - " + reportFilter.EndDate.Value.ToString(dateFormat);
                    attr.Add(new KeyValuePair<string, string>(Messages.FiterSave_DateRange, temp));
                }
            }

            // An empty id list means no restriction and shows the "all" label; otherwise the
            // comma-separated ids are parsed and matched against the locations list.
            if (reportFilter.Locations != "")
            {
                // Each entry must parse as an integer. Surrounding spaces are accepted, but an
                // empty entry, such as the middle of "3,,7", makes Convert.ToInt32 throw a
                // FormatException.
                var locationIds = reportFilter.Locations.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                // Names come out in the order of the locations list, not of the ids. With ids
                // "7,3" and a list holding 3 North then 7 East, the text is "North | East". Ids
                // with no matching location are dropped. Locations use " | " as the separator,
                // while plans and test types use ", ".
                temp = string.Join(" | ", locations.Where(y => locationIds.Contains(y.LocationId)).Select(y => y.LocationName).ToArray());
                attr.Add(new KeyValuePair<string, string>(Messages.Locations_Mail_ID, temp));
            }
            else
            {
                attr.Add(new KeyValuePair<string, string>(Messages.Locations_Mail_ID, Messages.FiterSave_All));
            }

            if (reportFilter.SamplePlans != "")
            {
                var samplePlanIds = reportFilter.SamplePlans.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                // Grouping by plan name keeps the first plan of each name, so several plans
                // sharing a name show that name once.
                temp = string.Join(", ", samplePlans.Where(y => samplePlanIds.Contains(y.TestPlanId)).GroupBy(y => y.TestPlanName, (key, group) => group.First()).Select(y => y.TestPlanName).ToArray());
                attr.Add(new KeyValuePair<string, string>(Messages.SamplePlans_Mail_ID, temp));
            }
            else
            {
                // With no selected plans the text lists every distinct plan name rather than an
                // "all" label, unlike locations.
                temp = string.Join(", ", samplePlans.GroupBy(y => y.TestPlanName, (key, group) => group.First()).Select(y => y.TestPlanName).ToArray());
                attr.Add(new KeyValuePair<string, string>(Messages.SamplePlans_Mail_ID, temp));
            }

            if (reportFilter.TestTypes != "")
            {
                var testTypeIds = reportFilter.TestTypes.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                // Uses the same matching and name de-duplication as sample plans; TestMethodId is
                // cast to int before it is compared with the parsed ids.
                temp = string.Join(", ", testTypes.Where(y => testTypeIds.Contains((int)y.TestMethodId)).GroupBy(y => y.TestMethodName, (key, group) => group.First()).Select(y => y.TestMethodName).ToArray());
                attr.Add(new KeyValuePair<string, string>(Messages.FiterSave_TestTypes, temp));
            }
            else
            {
                // As with plans, an empty selection lists every distinct test method name.
                temp = string.Join(", ", testTypes.GroupBy(y => y.TestMethodName, (key, group) => group.First()).Select(y => y.TestMethodName).ToArray());
                attr.Add(new KeyValuePair<string, string>(Messages.FiterSave_TestTypes, temp));
            }

            return attr;
        }

        /// <summary>
        /// The get day string list.
        /// </summary>
        /// <param name="days">
        /// The days.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The
        /// <see>
        ///     <cref>List</cref>
        /// </see>
        /// .
        /// </returns>
        private List<string> GetDayStringList(byte[] days, string language)
        {
            // Reads the first seven bytes of days as flags in DayNames order, which starts at
            // Sunday: index 0 is Sunday and index 6 is Saturday. Only a value of exactly 1 selects
            // a day. An array shorter than seven bytes throws IndexOutOfRangeException.
            var dayList = new List<string>();
            // Day names come from the culture named by language, so they are localized; an unknown
            // culture name throws CultureNotFoundException. For example, days {0,1,0,1,0,0,0} with
            // "en-US" gives Monday, Wednesday.
            var enCulture = new CultureInfo(language);
            var englishDayList = enCulture.DateTimeFormat.DayNames;
            if (days[0] == 1)
            {
                dayList.Add(englishDayList[0]);
            }

            if (days[1] == 1)
            {
                dayList.Add(englishDayList[1]);
            }

            if (days[2] == 1)
            {
                dayList.Add(englishDayList[2]);
            }

            if (days[3] == 1)
            {
                dayList.Add(englishDayList[3]);
            }

            if (days[4] == 1)
            {
                dayList.Add(englishDayList[4]);
            }

            if (days[5] == 1)
            {
                dayList.Add(englishDayList[5]);
            }

            if (days[6] == 1)
            {
                dayList.Add(englishDayList[6]);
            }

            return dayList;
        }

        /// <summary>
        ///     The get favorite report grid.
        /// </summary>
        /// <param name="dashboardFilter">
        ///     The dashboard filter.
        /// </param>
        /// <param name="reportFilterList">
        ///     The report filter list.
        /// </param>
        /// <param name="dateFormat">
        /// The date Format.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        ///     The
        ///     <see>
        ///         <cref>List</cref>
        ///     </see>
        ///     .
        /// </returns>
        private List<FavoritesGridRow> GetFavoriteReportGrid(
            DashboardFilter dashboardFilter,
            List<Entities.ReportFilterMaster> reportFilterList,
            string dateFormat,
            string language)
        {
            // All lookup lists and the schedule list are loaded once per call for the organization
            // and shared by every row. Later work per favorite is only in-memory searching.
            var dashboardService = new Data.Dashboard();
            var reportService = new Data.Report();

            var testTypes = dashboardService.GetTestTypes(dashboardFilter.OrganizationId);
            var samplePlans = dashboardService.GetSamplePlans(dashboardFilter.OrganizationId);
            var locations = dashboardService.GetLocations(dashboardFilter.OrganizationId);
            var parameters = dashboardService.GetParameters(dashboardFilter.OrganizationId);
            var testers = dashboardService.GetTesters(dashboardFilter.OrganizationId);
            var reportScheduleList = reportService.GetScheduleList(dashboardFilter.OrganizationId);

            // Only filters flagged IsFavorite become rows, in the order of reportFilterList. The
            // FillAttributes call passes eight arguments, so it resolves to an overload other than
            // the six-parameter one above. A filter with no schedule gets the literal text "None"
            // rather than a resource message. If several schedules match one filter, the first in
            // reportScheduleList is described. ModifiedDate is CreatedDate read as UTC and shifted
            // into the dashboard filter's time zone.
            var favoriteReportGrid =
                reportFilterList.Where(x => x.IsFavorite)
                    .Select(
                        x =>
                            new FavoritesGridRow
                                {
                                    FilterDetail =
                                        new FilterDetails
                                            {
                                                FilterName = x.FilterName,
                                                ReportFilterId = x.ReportFilterId,
                                                AttributeDetails = this.FillAttributes(x, dashboardFilter, dateFormat, testTypes, samplePlans, locations, parameters, testers)
                                            },
                                    ScheduleDetails =
                                        reportScheduleList.Any(y => y.ReportFilterId == x.ReportFilterId)
                                            ? this.GetReportFilterDescription(
                                                reportScheduleList.FirstOrDefault(
                                                    y => y.ReportFilterId == x.ReportFilterId),
                                                language)
                                            : "None",
                                    ModifiedDate =
                                        TimeZoneInfo.ConvertTimeFromUtc(
                                            x.CreatedDate,
                                            dashboardFilter.TimeZone),
                                    ReportType = x.ReportId,
                                    IsFavorite = x.IsFavorite
                                }).ToList();
            return favoriteReportGrid;
        }

        /// <summary>
        ///     The get report filter description.
        /// </summary>
        /// <param name="scheduleMaster">
        ///     The schedule master.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        ///     The <see cref="string" />.
        /// </returns>
        private string GetReportFilterDescription(Entities.ScheduleMaster scheduleMaster, string language)
        {
            // Only the hour and minute of TimeOfDay matter; they are placed on a fixed date so the
            // value can be formatted as a time. Without a TimeOfDay, the current UTC time is shown
            // instead.
            var contentDate = scheduleMaster.TimeOfDay != null ? new DateTime(2000, 1, 1, scheduleMaster.TimeOfDay.Value.Hours, scheduleMaster.TimeOfDay.Value.Minutes, 0) : DateTime.UtcNow;
            // PeriodType is compared as an integer: 0 is none, 1 daily, 2 weekly and 3 monthly.
            // Any other value falls through to the none text below.
            switch ((int)scheduleMaster.PeriodType)
            {
                case 0:
                    return Messages.Report_None;
                case 1:
                    // "hh:mm tt" is a 12-hour clock with the current culture's AM/PM designator,
                    // so 14:05 becomes "02:05 PM" under an English culture.
                    return Messages.Report_DailyAt + " " + Messages.Report_At + " " + contentDate.ToString("hh:mm tt");
                case 3:
                    // The monthly text places DayOfMonth between the day label and the at label.
                    // For example, day 15 at 09:30 reads as the monthly label, the day label,
                    // "15", the at label and "09:30 AM".
                    return Messages.Report_MonthlyOnDay + ", " + Messages.Report_Day + " " + scheduleMaster.DayOfMonth.ToString() + " " + Messages.Report_At + " " + contentDate.ToString("hh:mm tt");
                case 2:
                    // Weekly schedules list the selected days in Sunday-to-Saturday order,
                    // localized to language and joined with commas.
                    var dayNames = this.GetDayStringList(scheduleMaster.DaysOfWeek, language);
                    return Messages.Report_WeeklyOn + " " + string.Join(", ", dayNames.ToArray()) + " " + Messages.Report_At + " " + contentDate.ToString("hh:mm tt");
            }

            return Messages.Report_None;
        }

        /// <summary>
        /// The get result details widget data.
        /// </summary>
        /// <param name="dashboardView">
        /// The dashboard view.
        /// </param>
        /// <param name="dashboardFilter">
        /// The dashboard filter.
        /// </param>
        /// <param name="userList">
        /// The user list.
        /// </param>
        /// <returns>
        /// The
        /// <see>
        ///     <cref>List</cref>
        /// </see>
        /// .
        /// </returns>
        private List<ResultDetailsGridModel> GetResultDetailsWidgetData(
            IEnumerable<Entities.CustomEntities.ReportDashBoardView> dashboardView,
            DashboardFilter dashboardFilter,
            List<KeyValuePair<int, string>> userList)
        {
            // The organization's date/time format and time zone short name are fetched once and
            // used for every row; only Item1 of the format tuple is used below.
            var dateTimeFormat = Data.CommonFunctions.getDateAndTimeFormat(dashboardFilter.OrganizationId, dashboardFilter.UserId);
            string orgTimeZone = new Data.OrganizationConfigurationManager().GetTimezoneOfOrganization(dashboardFilter.OrganizationId);
            string orgTimeZoneShortName = Data.CommonFunctions.getTimeZoneShortName(orgTimeZone);

            var resultList = new List<ResultDetailsGridModel>();
            dashboardView.ToList().ForEach(
                values =>
                    {
                        // UniqueId joins tester name and result set id, so tester "T1" with result
                        // set 42 gives "T1-42", which becomes TestResultIdRow. ResultValue is
                        // converted to a string here so the emptiness test below works on text.
                        var data = new
                            {
                                UniqueId = values.TesterName + "-" + values.ResultSetId,
                                values.OperatorId,
                                values.ResultSetId,
                                values.ParameterId,
                                values.AnalyzerId,
                                values.OrganizationAdd3,
                                values.Time,
                                TimeOfDay = values.Time.HasValue ? values.Time.Value.TimeOfDay : (TimeSpan?)null,
                                values.SampleNumber,
                                ResultValue = Convert.ToString(values.ResultValue),
                                values.ParameterNameEn,
                                values.ParameterNameGb,
                                values.OrganizationAdd2,
                                values.OrganizationAdd4,
                                values.UnitsEn,
                                values.UnitsGb,
                                values.ResultInNormalRange,
                                values.StatusCode,
                                values.LotNumber,
                                values.TestMethodId,
                                values.RecordType,
                                values.TestPlanName,
                                values.SampleIdText,
                                values.ResultString,
                                values.ManualResult,
                                values.MultiComponentResultString,
                                values.TestPlanId
                            };

                        // TesterRow is empty when userList is empty. When the list has entries but
                        // none matches OperatorId, FirstOrDefault yields a default pair, so
                        // TesterRow is null.
                        var resultRow = new ResultDetailsGridModel
                            {
                                TesterRow = (userList.Count != 0) ? userList.FirstOrDefault(x => x.Key == data.OperatorId).Value : string.Empty,
                                TestResultIdRow = data.UniqueId,
                                ParameterIdRow = data.ParameterId,
                                AnalyzerIdRow = data.AnalyzerId,
                                LocationRow = data.OrganizationAdd3,
                                Time = data.Time,
                                SampleIdRow = data.SampleNumber,
                                TestTypeRow = data.ParameterNameEn,
                                ParameterRow = data.ParameterNameGb,
                                LocationGroupRow = data.OrganizationAdd4,
                                UnitsRow = data.UnitsEn,
                                UnitsGBRow = data.UnitsGb,
                                ResultInNormalRange = data.ResultInNormalRange,
                                StatusCode = data.StatusCode,
                                LotNumber = data.LotNumber,
                                TestMethodId = data.TestMethodId,
                                // The result, its test point and whether it is a retest, which
                                // the web's result list, first tests and failures read.
                                ResultId = values.ResultId,
                                TestPointName = values.TestPointName,
                                Result = values.Result.GetValueOrDefault(),
                                Retest = values.Retest
                            };

                        // A non-empty ManualResult wins, then a non-empty ResultValue. Failing
                        // both, record types 34 and 35 use MultiComponentResultString and every
                        // other type uses ResultString. For example, no manual result, an empty
                        // ResultValue and RecordType 35 give the multi-component string.
                        var resultValue = string.IsNullOrEmpty(data.ManualResult) ? data.ResultValue == "" || data.ResultValue == null
                            ? data.RecordType == 34 || data.RecordType == 35 ? data.MultiComponentResultString : data.ResultString : data.ResultValue : data.ManualResult;
                        // Only the exact texts "ERROR" and "SAMPLING ERROR" are replaced by
                        // localized messages. Matching is case-sensitive, and any other value,
                        // including null, is shown as is.
                        switch (resultValue)
                        {
                            case "ERROR":
                                resultRow.ResultRow = Messages.ErrorResult;
                                break;
                            case "SAMPLING ERROR":
                                resultRow.ResultRow = Messages.SamplingErrorResult;
                                break;
                            default:
                                resultRow.ResultRow = resultValue;
                                break;
                        }

                        resultRow.LocationGRow = data.OrganizationAdd2;

                        // Rows without a Time keep TimeOfDay, TimeConverted and Date unset.
                        if (resultRow.Time != null)
                        {

                            if (data.TimeOfDay != null)
                            {
                                resultRow.TimeOfDay = data.TimeOfDay.ToString();
                            }

                            // The stored Time is formatted with the organization's date/time
                            // format and followed by the zone's short name; no time-zone
                            // conversion happens here.
                            resultRow.TimeConverted = data.Time.Value.ToString(dateTimeFormat.Item1) + " " + orgTimeZoneShortName;
                            resultRow.Date = data.Time;
                        }

                        resultRow.TestPlan = data.TestPlanName;
                        resultRow.SampleIDText = data.SampleIdText;
                        resultRow.RecordType = Convert.ToString(data.RecordType);
                        resultRow.TestPlanId = data.TestPlanId;

                        resultList.Add(resultRow);
                    });

            // Rows are grouped by the model's UniqueId, and each group is sorted oldest first;
            // rows with no Time sort before timed ones.
            var resultDetailsWidget = resultList.GroupBy(x => x.UniqueId).Select(x => x.ToList().OrderBy(y => y.Time).ToList()).ToList();
            List<ResultDetailsGridModel> result = new List<ResultDetailsGridModel>();
            // Groups are ordered by the Time of their first, and so earliest, row, newest group
            // first, then flattened back into one list. For example, group A at 09:00 and 10:00
            // and group B at 11:00 give B, then A 09:00, then A 10:00.
            resultDetailsWidget.ToList().OrderByDescending(x => x.FirstOrDefault().Time)
                .ThenByDescending(x => x.FirstOrDefault().Time.HasValue ? x.FirstOrDefault().Time.Value.TimeOfDay : (TimeSpan?)null)
                .ToList().ForEach(x => result.AddRange(x.ToList()));
            return result;
        }
    }
}
