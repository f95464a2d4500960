/*
 * Builds the fail-rate trend text for a test point and test type by splitting the selected date
 * range into a current window and a previous window and having Results compare them. GetTrendValue
 * picks a weekly, monthly or yearly calculation from the dashboard's date option. The yearly
 * method hands short ranges to the monthly one, and the monthly method hands short ranges to the
 * weekly one. The current window starts at the end date, the Monday of its week, or the first of
 * its month, and timeframe code 1, 2 or 3 goes with it. For report calls with extra filters,
 * GetTrendValueForReportPage chooses between the final-test trend and the general one.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using FileHelpers;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Business.SchedulePdf;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business.SchedulePdf
{
    public partial class RdlcReportDataSourceMapper
    {
        /// <summary>
        /// Returns the class-level value matching a Caution, Fail or Pass filter ID; any other ID
        /// yields 0.
        /// </summary>
        public static short MapResultFilter(short resultFilter)
        {                      
            if (resultFilter == (short)Enums.SPResultFilterID.Caution)
            {
                return cautionValue;
            }
            else if (resultFilter == (short)Enums.SPResultFilterID.Fail)
            {
                return failValue;
            }
            else if (resultFilter == (short)Enums.SPResultFilterID.Pass)
            {
                return passValue;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads StartDate and EndDate through Value, so both must be set. Options 3 to 10 map
        /// straight to a granularity. Option 11 is decided by the length of the range, and any
        /// option not listed leaves the result as an empty string.
        /// </summary>
        public static string GetTrendValue(string tpName, string testTypeName, DashboardFilter dashboardFilter, bool fromReport, AdditionalDashboardFilter additionalFilters)
        {
            string trendValue = string.Empty;
            string str = dashboardFilter.DateOptionSelected;
            DateTime dtpStartDate = dashboardFilter.StartDate.Value;
            DateTime dtpEndDate = dashboardFilter.EndDate.Value;
            switch (str)
            {
                case "3":
                case "4":
                    trendValue = GetTrendValueForFilterWeek(dtpStartDate, dtpEndDate, tpName, testTypeName, fromReport, additionalFilters);
                    break;
                case "5":
                case "6":
                    trendValue = GetTrendValueForFilterMonth(dtpStartDate, dtpEndDate, tpName, testTypeName, fromReport, additionalFilters);
                    break;
                case "7":
                case "8":
                case "9":
                case "10":
                    trendValue = GetTrendValueForFilterYear(dtpStartDate, dtpEndDate, tpName, testTypeName, fromReport, additionalFilters);
                    break;
                case "11":
                    // Counts days from the last second of the start day, rounded up. Example:
                    // start 1 Jan 00:00 and end 8 Jan 00:00 differ by 6 days and one second, which
                    // rounds to 7 and takes the weekly path. A range inside a single day gives
                    // zero or less and falls to the yearly path.
                    double days = Math.Ceiling(dtpEndDate.Subtract((dtpStartDate.AddHours(24).AddSeconds(-1))).TotalDays);
                    if (days > 1 && days <= 7)
                    {
                        trendValue = GetTrendValueForFilterWeek(dtpStartDate, dtpEndDate, tpName, testTypeName, fromReport, additionalFilters);
                    }
                    else if (days > 7 && (days <= 28 || days <= 31))
                    {
                        trendValue = GetTrendValueForFilterMonth(dtpStartDate, dtpEndDate, tpName, testTypeName, fromReport, additionalFilters);
                    }
                    else
                    {
                        trendValue = GetTrendValueForFilterYear(dtpStartDate, dtpEndDate, tpName, testTypeName, fromReport, additionalFilters);
                    }
                    break;
            }

            return trendValue;
        }

        public static string GetTrendValueForFilterYear(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            Results resultsData = new Results();
            string trendValue = "";

            //We need to calculate totalDays. Needed for determining whether to consider the filter as "monthly" or "yearly"
            double totalDays;
            // Uses the same day count as GetTrendValue, so by this count a range of 8 to 31 days
            // goes to the monthly method and any other range is calculated yearly.
            totalDays = Math.Ceiling(endDate.Subtract((startDate.AddHours(24).AddSeconds(-1))).TotalDays);

            // if it's a monthly filter, call the monthly function. Otherwise, calculate as a yearly filter
            if (totalDays > 7 && (totalDays <= 28 || totalDays <= 29 || totalDays <= 30 || totalDays <= 31))
            {
                //Get the report trend for monthly
                trendValue = GetTrendValueForFilterMonth(startDate, endDate, testPointName, testTypeName, fromReport, additionalFilter);
            }
            else
            {

                //Next enddate should start on the 1st of the month
                DateTime eDate = new DateTime(endDate.Year, endDate.Month, 1);

                //Next start date should be the last second of the endDate
                DateTime sDate = endDate.AddHours(24).AddSeconds(-1);

                //Prev startday is always the startday from the filter
                DateTime psDate = startDate;

                //Prev end day
                DateTime peDate = eDate.AddDays(-1).AddHours(24).AddSeconds(-1);
                if (fromReport == true && additionalFilter != null)
                {
                    // Example: with an end date of 15 Mar 00:00, the current window runs from 1
                    // Mar to 15 Mar 23:59:59. The previous window runs from the filter start to
                    // the last second of February.
                    trendValue = GetTrendValueForReportPage(eDate, sDate, psDate, peDate, testPointName, testTypeName, fromReport, additionalFilter, 3);
                }
                else
                {
                    // Without the report flag and additional filters, the general trend is
                    // requested with timeframe 3.
                    trendValue = resultsData.GetFailRateTrend(eDate, sDate, psDate, peDate, testPointName, testTypeName, (short)3);
                }
            }
            return trendValue;
        }

        public static string GetTrendValueForFilterWeek(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            Results resultsData = new Results();
            string trendValue = "";
            // A range of one day or less by this count produces no trend, and the method returns
            // an empty string.
            if (Math.Ceiling(endDate.Subtract((startDate.AddHours(24).AddSeconds(-1))).TotalDays) > 1)
            {
                //Next enddate is the selected end date
                DateTime eDate = endDate;

                // Next start date should be the last second of the endDate
                DateTime sDate = eDate.AddHours(24).AddSeconds(-1);

                //Prev startday is always the startday from the filter
                DateTime psDate = startDate;

                //Prev end day is always 1 day before the next start date
                //It should be the last second of the day
                DateTime peDate = sDate.AddDays(-1);

                // The fail count covers the whole span from the filter start to the end of the end
                // day; unless it exceeds one, no trend is requested and the result stays empty.
                // Example: with an end of 8 Jan 00:00, the current window is 8 Jan 00:00 to
                // 23:59:59 and the previous one ends at 7 Jan 23:59:59.
                if (resultsData.GetTotalFailCount(psDate, sDate, testPointName, testTypeName, fromReport, additionalFilter) > 1)
                {
                    if (fromReport == true && additionalFilter != null)
                    {
                        trendValue = GetTrendValueForReportPage(eDate, sDate, psDate, peDate, testPointName, testTypeName, fromReport, additionalFilter, 1);
                    }
                    else
                    {
                        // The weekly path always passes timeframe 1, whether it goes straight to
                        // Results or through the report page.
                        trendValue = resultsData.GetFailRateTrend(eDate, sDate, psDate, peDate, testPointName, testTypeName, (short)1);
                    }
                }
            }
            return trendValue;
        }

        public static string GetTrendValueForFilterMonth(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            Results resultsData = new Results();       
            string trendValue = "";
            double totalDays;
            totalDays = Math.Ceiling(endDate.Subtract((startDate.AddHours(24).AddSeconds(-1))).TotalDays);
            // Ranges of 2 to 7 days by this count are passed to the weekly method; every other
            // range is calculated here with week-aligned windows.
            if (totalDays > 1 && totalDays <= 7)
            {
                trendValue = GetTrendValueForFilterWeek(startDate, endDate, testPointName, testTypeName, fromReport, additionalFilter);
            }
            else
            {

                //Next enddate should start on the first day of the end date's week
                DateTime eDate = endDate.AddDays(-(((int)endDate.DayOfWeek + 6) % 7));
                //Next start date should be the last second of the endDate
                DateTime sDate = endDate.AddHours(24).AddSeconds(-1);

                //Prev startday is always the startday from the filter
                DateTime psDate = startDate;

                //Prev end day
                DateTime peDate = eDate.AddDays(-1).AddHours(24).AddSeconds(-1);
                // eDate steps back (DayOfWeek + 6) % 7 days, which lands on the Monday of the end
                // date's week. A Sunday end steps back 6 days, a Wednesday end steps back 2, and a
                // Monday end stays put. The previous window then ends one second before that
                // Monday.
                if (fromReport == true && additionalFilter != null)
                {
                    trendValue = GetTrendValueForReportPage(eDate, sDate, psDate, peDate, testPointName, testTypeName, fromReport, additionalFilter, 2);
                }
                else
                {
                    trendValue = resultsData.GetFailRateTrend(eDate, sDate, psDate, peDate, testPointName, testTypeName, (short)2);
                }
            }
            return trendValue;
        }
        /// <summary>
        /// The current window arrives as currentStartDate and currentEndDate, and the previous one
        /// as prevStartDate and prevEndDate. additionalFilter is read without a null check, so
        /// callers must supply it, as the three granularity methods do before calling here.
        /// </summary>
        public static String GetTrendValueForReportPage(DateTime currentStartDate, DateTime currentEndDate, DateTime prevStartDate, DateTime prevEndDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter, short timeframe)
        {
            Results resultsData = new Results();
            string trendValue = string.Empty;            

            // When there are additional filters, the report page shows totalcount only. So we need to calculate accordingly           
            if (fromReport == true && additionalFilter.IncludeOnlyFinalTest == true && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyRTestFilter == false || 
                                      (additionalFilter.IncludeOnlyFinalTest == true && additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false) || 
                                      (additionalFilter.IncludeOnlyFinalTest == true && additionalFilter.IncludeFirstTest == true && additionalFilter.IncludeOnlyRTestFilter == false)
                                     )
            {
                // Reached when IncludeOnlyFinalTest is true and at most one of IncludeFirstTest
                // and IncludeOnlyRTestFilter is true. Because && binds tighter than ||, fromReport
                // is required only in the case where both of those flags are false.
                trendValue = resultsData.GetFailRateTrendForFinalTest(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, additionalFilter, timeframe);
            }
            else
            {
                // Every other flag combination uses the general trend, with the same windows and
                // the timeframe code chosen by the caller.
                trendValue = resultsData.GetFailRateTrend(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, timeframe);
            }
            return trendValue;
        }
    }

}
