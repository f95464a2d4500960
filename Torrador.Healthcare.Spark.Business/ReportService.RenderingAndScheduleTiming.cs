/*
 * Builds report parameters, renders dashboard reports to PDF through a local ReportViewer, and
 * decides whether a stored report schedule should run at the current moment. GetFilter turns a
 * saved report definition into web report parameters. GetSSRSReportBytes first widens the location
 * filter and then hands data retrieval to DashboardService. RenderReport loads number and date
 * preferences, picks an .rdlc definition by report type, sets its parameters and data sources, and
 * renders it. ScheduleToBeExecuted checks a run-time window and date range before testing the
 * frequency; monthly and quarterly schedules defer to MonthlyScheduleToBeExecuted, which relies on
 * CheckWeekOfTheDay and IsLastWeekOfMonth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Model;
using Microsoft.Reporting.WinForms;
using System.Configuration;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Gets the filter details.
        /// </summary>
        /// <param name="reportFilter">The report filter.</param>
        /// <returns>Report Parameter list</returns>
        private ArrayList GetFilter(ReportDefinitionModel reportFilter, MessageDetail messageDetails, string reportName)
        {
            // Collects web report parameters as untyped entries. Each one is added only when its
            // value is present and is not a sentinel such as null, "0", a zero result or
            // DateTime.MinValue text.
            ArrayList filter = new ArrayList();
            #region Sample Plan
            // Every sample plan ID visible for the current culture is joined into one
            // comma-separated string, so IDs 4, 7 and 9 become "4,7,9". This string is the
            // SamplePlanId value when no single plan is chosen.
            string samplePlanIds = string.Empty;
            var samplePlanService = new SamplePlanService();
            var currentCulture = System.Globalization.CultureInfo.CurrentCulture;
            samplePlanIds = string.Join(",", Array.ConvertAll(samplePlanService.GetAllTheSamplePlanIds(messageDetails, currentCulture.Name).ToArray(), x => x.ToString()));
            #endregion
            #region Parameter Filter List
            List<ReportFilterForVariable> reportVariablesFilter = new List<ReportFilterForVariable>();
            ReportFilterForVariable reportFilterForTestResult = new ReportFilterForVariable() { OrganizationId = 2, ParameterId = 1, CategoryId = 1 };
            ReportFilterForVariable reportFilterForTestResult1 = new ReportFilterForVariable() { OrganizationId = 2, ParameterId = 2, CategoryId = 2 };
            reportVariablesFilter.Add(reportFilterForTestResult);
            reportVariablesFilter.Add(reportFilterForTestResult1);
            #endregion
            // A missing or "0" organization ID means no OrganizationId parameter is sent at all.
            if (reportFilter.GetOrganizationId() != null && reportFilter.GetOrganizationId() != "0")
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("OrganizationId", reportFilter.GetOrganizationId()));
            }
            // The method ID is only checked for null, so a "0" value is still passed on as
            // MethodId.
            if (reportFilter.GetTestMethodId() != null)
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("MethodId", reportFilter.GetTestMethodId()));
            }
            if (reportFilter.GetStartDate() != null)
            {
                // Dates arrive as strings. A value equal to DateTime.MinValue formatted by
                // ToString stands for an unset date and is skipped.
                if (reportFilter.GetStartDate() != DateTime.MinValue.ToString())
                {
                    filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("StartDate", reportFilter.GetStartDate()));
                }
            }
            if (reportFilter.GetEndDate() != null)
            {
                if (reportFilter.GetEndDate() != DateTime.MinValue.ToString())
                {
                    filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("EndDate", reportFilter.GetEndDate()));
                }
            }
            // The user ID is sent under the parameter name TesterId, with the same null and "0"
            // exclusion as the organization.
            if (reportFilter.GetUserId() != null && reportFilter.GetUserId() != "0")
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("TesterId", reportFilter.GetUserId()));
            }
            // SamplePlanId is always added: either the single chosen plan, or the full
            // comma-separated list built above when the choice is null or "0".
            if (reportFilter.GetSamplePlanId() != null && reportFilter.GetSamplePlanId() != "0")
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("SamplePlanId", reportFilter.GetSamplePlanId()));
            }
            else
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("SamplePlanId", samplePlanIds));
            }
            if (reportFilter.GetResultValue() != null)
            {
                // Result values are compared as text against 0d.ToString(), so a result of zero
                // counts as no filter and is left out.
                if (reportFilter.GetResultValue() != 0d.ToString())
                {
                    filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("Result", reportFilter.GetResultValue()));
                }
            }
            if (reportFilter.GetResultValueStart() != null)
            {
                if (reportFilter.GetResultValueStart() != 0d.ToString())
                {
                    filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ResultValueStart", reportFilter.GetResultValueStart()));
                }
            }
            if (reportFilter.GetResultValueEnd() != null)
            {
                if (reportFilter.GetResultValueEnd() != 0d.ToString())
                {
                    filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ResultValueEnd", reportFilter.GetResultValueEnd()));
                }
            }
            // Chart parameters are added only for chart reports. The ReportType and ChartDimension
            // enum values are compared after conversion to short.
            if (reportFilter.ReportType == Convert.ToInt16(ReportType.Chart))
            {
                if (reportFilter.GetChartType() != null && reportFilter.GetChartType() != "0")
                {
                    filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ChartType", reportFilter.GetChartType()));
                }
                // Is3DChart is only ever sent as "true". For a two-dimensional chart the parameter
                // is omitted.
                if (reportFilter.ChartDimension == Convert.ToInt16(ChartDimension.ThreeD))
                {
                    if (reportFilter.GetChartType() != null && reportFilter.GetChartDimension() != "0")
                    {
                        filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("Is3DChart", "true"));
                    }
                }
            }
            // An explicit reportName takes precedence over the name stored on the filter. When
            // both are empty, no ReportTitle parameter is sent.
            if (!string.IsNullOrEmpty(reportName))
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ReportTitle", reportName));
            }
            else if (!string.IsNullOrEmpty(reportFilter.GetReportName()))
            {
                filter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ReportTitle", reportFilter.GetReportName()));
            }

            return filter;
        }

        /// <summary>
        /// Gets Report SSRS Bytes
        /// </summary>
        /// <param name="dashboardFilter">The dashboard filter.</param>
        /// <param name="additionalFilter">The additional dashboard filter.</param>
        /// <param name="requestedData">The requested report type.</param>
        /// <param name="language">The report language.</param>
        /// <returns>File in bytes</returns>
        private byte[] GetSSRSReportBytes(DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short requestedData, string language)
        {
            // When the selected locations cover every location of the organization, including the
            // unspecified bucket labelled with DataMigration_Unspecified, the location filter is
            // set to null so the data query runs without a location restriction. For example, if
            // the organization has locations 1, 2 and 3 and the filter holds 3, 2, 1, the
            // intersection counts 3, which equals the list count, so the filter becomes null.
            // Intersect is distinct, so duplicate IDs in the filter do not change the count.
            if (additionalFilter.LocationId != null && additionalFilter.LocationId.Any())
            {
                List<Torrador.Healthcare.Spark.Entities.LocationMaster> locationList = new List<Entities.LocationMaster>();
                Locations locationsData = new Locations();
                string nonAssignedText = Resources.Messages.DataMigration_Unspecified;
                locationList = locationsData.GetLocations(dashboardFilter.OrganizationId, nonAssignedText);
                if (locationList.Select(x => x.LocationId).Intersect(additionalFilter.LocationId).Count() == locationList.Count)
                    additionalFilter.LocationId = null;
            }
            // The bytes returned are whatever DashboardService produces for the requested report
            // type and language.
            return new DashboardService().GetReportData(dashboardFilter, additionalFilter, requestedData, language);
        }

        /// <summary>
        /// Render Report In PDF Format
        /// </summary>
        /// <param name="dashboardData">The report data.</param>
        /// <param name="dashboardFilter">The dashboard filter.</param>
        /// <param name="additionalFilter">The additional dashboard filter.</param>
        /// <param name="requestedData">The requested report type.</param>
        /// <returns>File in bytes</returns>
        internal byte[] RenderReport(SSRSReportModel dashboardData, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short requestedData)
        {
            int? numberFormat = null;
            string dateFormat;

            // Number and date formats come first from the user's location preferences. If that
            // lookup or conversion throws, the organization-wide configuration is used instead.
            try
            {
                Entities.LocationPreference userPreferences = new OrganizationConfigurationManager().GetLocConfiguration(dashboardFilter.OrganizationId, dashboardFilter.UserId);
                // The numeric format code is used at the NumberFormat parameter below to choose
                // between the United States and Europe number styles.
                numberFormat = Convert.ToInt32(userPreferences.NumberFormat);
                dateFormat = userPreferences.DateFormat;
            }
            catch (Exception)
            {
                Entities.OrganizationConfiguration orgConfig = new OrganizationConfigurationManager().GetConfiguration(dashboardFilter.OrganizationId);
                numberFormat = Convert.ToInt32(orgConfig.NumberFormat);
                dateFormat = orgConfig.DateFormat;
            }
            if (dashboardData == null || dashboardData.ReportModel.Count < 0)
            {
                return null;
            }
            string reportLocation = string.Empty;
            // The configured base path is rebuilt character by character through
            // CommonHelper.CommonCleanPathString, and the result is the folder that holds the
            // .rdlc files. If the ReportBasePath setting is absent, calling ToString on the null
            // value throws NullReferenceException.
            string reportBasePath = ConfigurationManager.AppSettings["ReportBasePath"].ToString();
            for (int i = 0; i < reportBasePath.Length; i++)
            {
                char c = reportBasePath[i];
                reportLocation += CommonHelper.CommonCleanPathString(c).ToString();
            }
            // Item2 of this tuple chooses between 24-hour and 12-hour time for the
            // OrganizationDateTimeFormat parameter further down.
            var dateAndTimeFormat = CommonFunctions.getDateAndTimeFormat(dashboardFilter.OrganizationId, dashboardFilter.UserId);
            ReportViewer viewer = new ReportViewer();
            // In local processing mode the .rdlc definition is rendered in-process from the data
            // sources added to LocalReport, without contacting a report server.
            viewer.ProcessingMode = ProcessingMode.Local;
            viewer.LocalReport.DataSources.Clear();
            // Each case builds the path from the base folder, the enum's description and ".rdlc",
            // then localizes the definition. The path has to be set before any SetParameters call,
            // because parameters are checked against the loaded definition.
            switch ((ReportType)requestedData)
            {
                case ReportType.Chart:
                    viewer.LocalReport.ReportPath = string.Concat(Path.Combine(reportLocation, ReportType.Chart.GetDescription()), ".rdlc");
                    LocalizeReport(viewer.LocalReport);
                    break;
                case ReportType.MSS:
                    viewer.LocalReport.ReportPath = string.Concat(Path.Combine(reportLocation, ReportType.MSS.GetDescription()), ".rdlc");
                    // Day names in the MSS rows are overwritten in place with localized
                    // abbreviations. Matching ignores letter case and surrounding spaces, and a
                    // value that matches none of the Constants day names is kept unchanged.
                    dashboardData.MssDataModel.ForEach(x =>
                    {
                        if (x.DayOfWeek.ToUpper().Trim() == Constants.Sunday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Sunday_Abbreviation_MSS_Report;
                        else if (x.DayOfWeek.ToUpper().Trim() == Constants.Monday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Monday_Abbreviation_MSS_Report;
                        else if (x.DayOfWeek.ToUpper().Trim() == Constants.Tuesday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Tuesday_Abbreviation_MSS_Report;
                        else if (x.DayOfWeek.ToUpper().Trim() == Constants.Wednesday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Wednesday_Abbreviation_MSS_Report;
                        else if (x.DayOfWeek.ToUpper().Trim() == Constants.Thursday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Thursday_Abbreviation_MSS_Report;
                        else if (x.DayOfWeek.ToUpper().Trim() == Constants.Friday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Friday_Abbreviation_MSS_Report;
                        else if (x.DayOfWeek.ToUpper().Trim() == Constants.Saturday.ToUpper().Trim())
                            x.DayOfWeek = Resources.Messages.Saturday_Abbreviation_MSS_Report;
                    });
                    LocalizeReport(viewer.LocalReport);
                    // The MSS grid gets its own data source in addition to the four shared ones
                    // added before rendering.
                    viewer.LocalReport.DataSources.Add(new ReportDataSource(Constants.dsMSSGrid, dashboardData.MssDataModel));
                    break;
                case ReportType.Summary:
                    viewer.LocalReport.ReportPath = string.Concat(Path.Combine(reportLocation, ReportType.Summary.GetDescription()), ".rdlc");
                    LocalizeReport(viewer.LocalReport);
                    // Only the summary definition receives DateTimeFormat, which is the preferred
                    // date format with 24-hour time appended; for example, "dd/MM/yyyy" becomes
                    // "dd/MM/yyyy HH:mm".
                    viewer.LocalReport.SetParameters(new ReportParameter("DateTimeFormat", dateFormat + " HH:mm"));
                    break;
                case ReportType.DetailView:
                    viewer.LocalReport.ReportPath = string.Concat(Path.Combine(reportLocation, ReportType.DetailView.GetDescription()), ".rdlc");
                    LocalizeReport(viewer.LocalReport);
                    break;
            }
            // The dictionary must hold "startDate" and "endDate" keys, otherwise the indexer
            // throws KeyNotFoundException. Both dates are printed with the preferred date format.
            Dictionary<string, DateTime> dRange = GetDateRange(dashboardFilter);
            viewer.LocalReport.SetParameters(new ReportParameter("StartDate", dRange["startDate"].ToString(dateFormat)));
            viewer.LocalReport.SetParameters(new ReportParameter("EndDate", dRange["endDate"].ToString(dateFormat)));
            // CreatedDate is the current UTC time converted to the filter's time zone, then
            // formatted with the organization's date and time format.
            viewer.LocalReport.SetParameters(new ReportParameter("CreatedDate", CommonFunctions.getDateString(System.TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, dashboardFilter.TimeZone), dateAndTimeFormat)));
            // With no result filter the localized "All" text is shown. Otherwise each short result
            // code becomes a string, so {1, 3} becomes {"1", "3"}.
            viewer.LocalReport.SetParameters(new ReportParameter("Result", additionalFilter.ResultFilter == null ? new string[] { Resources.Messages.FiterSave_All } : Array.ConvertAll(additionalFilter.ResultFilter, new Converter<short, string>(Convert.ToString))));
            // Departments and technicians are sorted alphabetically. A null list is sent as a
            // single empty string, so the multi-value parameter still has one value.
            viewer.LocalReport.SetParameters(new ReportParameter("Departments", (dashboardData.LocationName == null ? new string[] { "" } : dashboardData.LocationName.OrderBy(x => x).ToArray())));
            viewer.LocalReport.SetParameters(new ReportParameter("Technicians", (dashboardData.TesterName == null ? new string[] { "" } : dashboardData.TesterName.OrderBy(x => x).ToArray())));
            viewer.LocalReport.SetParameters(new ReportParameter("IncludeRetest", additionalFilter.IncludeRetest ? Resources.Messages.FiterSave_Yes : Resources.Messages.FiterSave_No));
            // True selects 24-hour time without a leading zero and false selects 12-hour time with
            // an AM/PM designator, so the same time reads "13:05" or "1:05PM".
            if (dateAndTimeFormat.Item2)
            {
                viewer.LocalReport.SetParameters(new ReportParameter("OrganizationDateTimeFormat", dateFormat + " H:mm"));
            }
            else
            {
                viewer.LocalReport.SetParameters(new ReportParameter("OrganizationDateTimeFormat", dateFormat + " h:mmtt"));
            }
            // A range is shown only when both ends are set; for example, min 10 and max 50 give
            // "10 to 50" with the localized word for "to". When either end is missing, "All" is
            // shown.
            viewer.LocalReport.SetParameters(new ReportParameter("ResultRange", (additionalFilter.ResultMin != null && additionalFilter.ResultMax != null ? additionalFilter.ResultMin + " " + Resources.Messages.FiterSave_to + " " + additionalFilter.ResultMax : Resources.Messages.FiterSave_All)));
            // Only the Comma code maps to the United States style. Every other value, including a
            // null preference, maps to Europe.
            viewer.LocalReport.SetParameters(new ReportParameter("NumberFormat", numberFormat == Convert.ToInt32(NumberFormat.Comma) ? Constants.United_States : Constants.Europe));
            // A null message is sent as an empty string. Any exception raised while setting
            // ResultMessage is discarded, so rendering continues.
            try
            {
                viewer.LocalReport.SetParameters(new ReportParameter("ResultMessage", dashboardData.Non3MswabMessage == null ? string.Empty : dashboardData.Non3MswabMessage));
            }
            catch (Exception)
            {

            } 
            // Parameter names are listed only when a parameter filter exists and the data holds at
            // least one variable. Otherwise the single value "All" is sent.
            ReportParameter parameterVariables = new ReportParameter("Variables");
            if (additionalFilter.ParameterDetail != null && dashboardData.Variables != null && dashboardData.Variables.Count > 0)
            {
                parameterVariables.Values.AddRange(dashboardData.Variables.Select(r => r.ParameterName).ToArray());
            }
            else
            {
                parameterVariables.Values.Add(Resources.Messages.FiterSave_All);
            }
            viewer.LocalReport.SetParameters(parameterVariables);
            viewer.LocalReport.SetParameters( new ReportParameter("res_Pass", Resources.Messages.FiterSave_Pass));
            // These four data sources are added for every report type. The names from Constants
            // must match the dataset names inside the .rdlc, or the report cannot bind its data.
            viewer.LocalReport.DataSources.Add(new ReportDataSource(Constants.dsSparkReport, dashboardData.ReportModel));
            viewer.LocalReport.DataSources.Add(new ReportDataSource(Constants.dsFirstTestSummary, dashboardData.FirstTestSummary));
            viewer.LocalReport.DataSources.Add(new ReportDataSource(Constants.dsResultOverview, dashboardData.ResultOverview));
            viewer.LocalReport.DataSources.Add(new ReportDataSource(Constants.dsTestPlanTrend, dashboardData.TestPlanTrend));
            // Rendering uses the format name in Constants.PDF and returns the output as a byte
            // array.
            return viewer.LocalReport.Render(Constants.PDF);
        }

        /// <summary>
        /// Removes every line feed and carriage return, so "a\r\nb" becomes "ab". A null argument
        /// throws NullReferenceException at the first Replace call.
        /// </summary>
        private string RemoveLineFeed(string str)
        {
            str = str.Replace("\n", "");
            str = str.Replace("\r", "");
            return str;
        }

        #region Scheduler Logic

        /// <summary>
        /// Returns true when the schedule should run now in the given time zone. currentLocalTime
        /// is assigned before any check, so callers receive it on every normal return, including
        /// false.
        /// </summary>
        private bool ScheduleToBeExecuted(Torrador.Healthcare.Spark.Entities.ScheduleDefinitionMaster schedule, string timezoneName, out DateTime currentLocalTime)
        {
            Data.Schedule schedularDataHandle = new Data.Schedule();

            TimeZoneInfo timeZoneInfo;
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when the ID is not known to
            // the system.
            timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            //Get the local time of the user 
            currentLocalTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZoneInfo);
            // The daily run window is read from app settings as TimeSpan text such as "06:00".
            // TimeSpan.Parse throws when either setting is missing or malformed.
            string StartDate = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ReportScheduleStartTime"]);
            string EndDate = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ReportScheduleEndTime"]);

            // Both ends of the window are inclusive, and dates are compared by calendar day only.
            // For example, with a window of 06:00–08:00, 07:30 local time on a day between
            // StartDate and EndDate passes. A schedule without an EndDate is open-ended.
            if (currentLocalTime.TimeOfDay >= TimeSpan.Parse(StartDate) && currentLocalTime.TimeOfDay <= TimeSpan.Parse(EndDate) && currentLocalTime.Date >= schedule.StartDate.Date && (!schedule.EndDate.HasValue || currentLocalTime.Date <= schedule.EndDate.Value.Date))
            {
                switch (schedule.ScheduleFrequencyId)
                {                        
                    // A one-time schedule runs only on its start date, and only while
                    // IsOneTimeOnly is set.
                    case Constants.ScheduleFrequencyOnce:
                        if (currentLocalTime.Date.Equals(schedule.StartDate.Date) && schedule.IsOneTimeOnly)
                        {
                            return true;
                        }
                        break;
                    // A daily schedule runs on any day that has passed the window and date-range
                    // checks.
                    case Constants.ScheduleFrequencyDaily:
                        return true;
                    case Constants.ScheduleFrequencyWeekly:
                        {
                            // The weekday flags are reloaded from the data store on every call and
                            // overwrite the schedule's own copy. Each flag is a nullable bool read
                            // through .Value, which throws InvalidOperationException if that day's
                            // flag is null.
                            schedule.ScheduleDaysOfWeek = schedularDataHandle.GetScheduleDaysOfWeek(schedule.ScheduleId);

                            switch (currentLocalTime.DayOfWeek)
                            {
                                case DayOfWeek.Saturday:
                                    if (!schedule.ScheduleDaysOfWeek.Saturday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                                case DayOfWeek.Sunday:
                                    if (!schedule.ScheduleDaysOfWeek.Sunday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                                case DayOfWeek.Monday:
                                    if (!schedule.ScheduleDaysOfWeek.Monday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                                case DayOfWeek.Tuesday:
                                    if (!schedule.ScheduleDaysOfWeek.Tuesday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                                case DayOfWeek.Wednesday:
                                    if (!schedule.ScheduleDaysOfWeek.Wednesday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                                case DayOfWeek.Thursday:
                                    if (!schedule.ScheduleDaysOfWeek.Thursday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                                case DayOfWeek.Friday:
                                    if (!schedule.ScheduleDaysOfWeek.Friday.Value)
                                    {
                                        return false;
                                    }
                                    return true;
                            }
                            break;
                        }
                    case Constants.ScheduleFrequencyMonthly:
                        int monthsDiff = schedule.StartDate.Month - currentLocalTime.Date.Month;
                        if (monthsDiff % schedule.RecurrenceInMonth == 0)
                        {
                            // The day-within-month test is shared with quarterly schedules.
                            return MonthlyScheduleToBeExecuted(schedule, currentLocalTime);                          
                        }
                        break;


                    case Constants.ScheduleFrequencyQuarterly:
                        // A quarterly schedule is considered only in months whose number equals
                        // the start date's month; the day-within-month test follows.
                        if (schedule.StartDate.Month == currentLocalTime.Date.Month)
                        {
                            return MonthlyScheduleToBeExecuted(schedule, currentLocalTime);                          
                        }
                        break;
                }
            }
            // Reached when the time window or date range fails, the frequency is unknown, or the
            // frequency's own day test does not match.
            return false;
        }

        /// <summary>
        /// Picks the run day inside an eligible month from ScheduleMonthlyOrder and
        /// ScheduleMonthlyPattern. The Day pattern matches the day of month equal to the order (1
        /// to 4) or the month's last day. The Weekday pattern matches one fixed weekday per order:
        /// Monday for first through Thursday for fourth, and Friday for last. Any other pattern
        /// value is passed on as a weekday code, and .Value throws InvalidOperationException if the
        /// pattern is null.
        /// </summary>
        private bool MonthlyScheduleToBeExecuted(Torrador.Healthcare.Spark.Entities.ScheduleDefinitionMaster schedule, DateTime currentLocalDateTime)
        {
            bool tobeExecuted = false;

            switch (schedule.ScheduleMonthlyOrder)
            {
                case Constants.ScheduleMonthlyOrderFirst:

                    switch (schedule.ScheduleMonthlyPattern)
                    {
                        case Constants.ScheduleMonthlyPatternDay:
                            if (currentLocalDateTime.Date.Day == 1)
                            {
                                return true;
                            }
                            return false;
                        case Constants.ScheduleMonthlyPatternWeekday:
                            if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Monday)
                            {
                                return true;
                            }
                            return false;
                    }

                    // For example, with order First and a Wednesday code, a Wednesday on the 4th
                    // passes because 4 is at most 7.
                    return CheckWeekOfTheDay(currentLocalDateTime, 1, schedule.ScheduleMonthlyPattern.Value);

                case Constants.ScheduleMonthlyOrderSecond:

                    switch (schedule.ScheduleMonthlyPattern)
                    {
                        case Constants.ScheduleMonthlyPatternDay:
                            if (currentLocalDateTime.Date.Day == 2)
                            {
                                return true;
                            }
                            return false;
                        case Constants.ScheduleMonthlyPatternWeekday:
                            if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Tuesday)
                            {
                                return true;
                            }
                            return false;
                    }

                    return CheckWeekOfTheDay(currentLocalDateTime, 2, schedule.ScheduleMonthlyPattern.Value);

                case Constants.ScheduleMonthlyOrderThird:

                    switch (schedule.ScheduleMonthlyPattern)
                    {
                        case Constants.ScheduleMonthlyPatternDay:
                            if (currentLocalDateTime.Date.Day == 3)
                            {
                                return true;
                            }
                            return false;
                        case Constants.ScheduleMonthlyPatternWeekday:
                            if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Wednesday)
                            {
                                return true;
                            }
                            return false;
                    }
                    return CheckWeekOfTheDay(currentLocalDateTime, 3, schedule.ScheduleMonthlyPattern.Value);

                case Constants.ScheduleMonthlyOrderFourth:

                    switch (schedule.ScheduleMonthlyPattern)
                    {
                        case Constants.ScheduleMonthlyPatternDay:
                            if (currentLocalDateTime.Date.Day == 4)
                            {
                                return true;
                            }
                            return false;
                        case Constants.ScheduleMonthlyPatternWeekday:
                            if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Thursday)
                            {
                                return true;
                            }
                            return false;
                    }

                    return CheckWeekOfTheDay(currentLocalDateTime, 4, schedule.ScheduleMonthlyPattern.Value);

                case Constants.ScheduleMonthlyOrderLast:

                    // The date must fall within the month's final seven days. In a 31-day month
                    // that means the 25th onward, since the 24th plus 7 days is still the 31st.
                    if (!IsLastWeekOfMonth(currentLocalDateTime))
                    {
                        return false;
                    }

                    switch (schedule.ScheduleMonthlyPattern)
                    {
                        case Constants.ScheduleMonthlyPatternDay:
                            if (currentLocalDateTime.Date.Day == DateTime.DaysInMonth(currentLocalDateTime.Date.Year, currentLocalDateTime.Date.Month))
                            {
                                return true;
                            }
                            return false;
                        case Constants.ScheduleMonthlyPatternWeekday:
                            if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Friday)
                            {
                                return true;
                            }
                            return false;
                    }

                    // Week number 0 together with isLastWeek true skips the day-of-month limit,
                    // because the last-week check above has already passed.
                    return CheckWeekOfTheDay(currentLocalDateTime, 0, schedule.ScheduleMonthlyPattern.Value, true);

            }
            // An unrecognized monthly order falls through to false.
            return tobeExecuted;
        }

        /// <summary>
        /// True when the date falls on the weekday named by the code and, unless isLastWeek is set,
        /// its day of month is at most 7 × weekNumber. For example, with weekNumber 2 a matching
        /// weekday on the 10th passes (10 ≤ 14), while one on the 15th fails.
        /// </summary>
        private bool CheckWeekOfTheDay(DateTime currentLocalDateTime, int weekNumber, short scheduleDayWeekMonthly, bool isLastWeek = false)
        {
            bool toBeExecuted = false;
            int daysInWeek = 7 * weekNumber;
            switch (scheduleDayWeekMonthly)
            {
                case Constants.ScheduleDayWeekMonthlyMonday:

                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Monday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;

                case Constants.ScheduleDayWeekMonthlyTuesday:

                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Tuesday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;

                case Constants.ScheduleDayWeekMonthlyWednesday:

                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Wednesday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;

                case Constants.ScheduleDayWeekMonthlyThursday:

                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Thursday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;

                case Constants.ScheduleDayWeekMonthlyFriday:

                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Friday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;

                case Constants.ScheduleDayWeekMonthlySaturday:

                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;

                case Constants.ScheduleDayWeekMonthlySunday:
                                                               
                    if (currentLocalDateTime.Date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        if (isLastWeek || currentLocalDateTime.Day <= daysInWeek)
                        {
                            return true;
                        }
                    }
                    return false;
            }
            // A weekday code that matches no case returns false.
            return toBeExecuted;
        }

        /// <summary>
        /// True when adding seven days moves the date into another month, which means the date lies
        /// in the last seven days of its month. In a 28-day February, the 22nd passes because it
        /// moves to 1 March, while the 21st does not because it only reaches the 28th.
        /// </summary>
        private bool IsLastWeekOfMonth(DateTime currentLocalDateTime)
        {
            if (currentLocalDateTime.AddDays(7).Month != currentLocalDateTime.Month)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Returns the organization's result location IDs as strings, merged with the plant IDs
        /// mapped from those locations.
        /// </summary>
        public List<string> GetAllResultLocations(int organizationId)
        {
            Report fileLogView = new Report();
            var result =  fileLogView.GetAllResultLocations(organizationId);
            CustomParameter plantData = new CustomParameter();
            // int.Parse throws FormatException if any stored location value is not an integer
            // string.
            var plantIds = plantData.GetPlantIdForLocationList(organizationId, result.Select(int.Parse).ToList());
            // Union yields distinct values overall, with plant IDs first and then the location
            // strings. For example, locations "5" and "6" that map to plant 5 give {"5", "6"}.
            return plantIds.Select(x => x.ToString()).Distinct().Union(result).ToList();
        }
    }
}
