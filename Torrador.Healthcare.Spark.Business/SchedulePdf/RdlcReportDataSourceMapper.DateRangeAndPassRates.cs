/*
 * Turns a numbered date-range choice into start and end dates, and splits a reporting period into
 * day, week, month or year buckets, giving one result string per bucket for a schedule report.
 * GetSelectedDateRange works each choice out from today's date. GetmonthlyPassRate picks a bucket
 * size from the selection code and the span, then calls GetPassRateForReport once per bucket.
 * GetPassRateForReport and GetTotalCountForReport both stretch the end date to the last
 * millisecond of that day before querying Results. All members are static and share no state.
 */
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.SchedulePdf;
using System;
using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Business.SchedulePdf
{
    public partial class RdlcReportDataSourceMapper
    {
        /// <summary>
        /// Returns midnight dates under the keys "startDate" and "endDate"; end dates are the last
        /// day included, not the day after.
        /// </summary>
        public static Dictionary<string, DateTime> GetSelectedDateRange(int userSelection)
        {
            // Both ends start as today, so selection 1 and any number outside 1 to 10 give a
            // one-day range of today.
            DateTime dateFrom = DateTime.Today;
            DateTime dateTo = DateTime.Today;
            Dictionary<string, DateTime> reportDates = new Dictionary<string, DateTime>();

            switch (userSelection)
            {
                case 1:
                    // today
                    dateFrom = DateTime.Today;
                    dateTo = DateTime.Today;
                    break;
                case 2:
                    // yesterday
                    dateFrom = DateTime.Today.AddDays(-1);
                    dateTo = DateTime.Today.AddDays(-1);
                    break;
                case 3:
                    // current week
                    dateFrom = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                    dateTo = DateTime.Today;
                    break;
                case 4:
                    // last week
                    DateTime sunday = DateTime.Today.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7) - 7);
                    dateFrom = sunday;
                    dateTo = sunday.AddDays(6);
                    break;
                case 5:
                    // current month
                    dateFrom = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    dateTo = DateTime.Today;
                    break;
                case 6:
                    // last month
                    DateTime currentStart = DateTime.Today;
                    DateTime currentMonthStart = new DateTime(currentStart.Year, currentStart.Month, 1);
                    // With today 15 March, currentMonthStart is 1 March, so this gives 1 February
                    // and the next line gives the last day of February, leap years included.
                    DateTime firstDayOfLastMonth = currentMonthStart.AddMonths(-1);
                    DateTime lastDayOfLastMonth = currentMonthStart.AddDays(-1);
                    dateFrom = firstDayOfLastMonth;
                    dateTo = lastDayOfLastMonth;
                    break;
                case 7:
                    // current quarter
                    DateTime todayForCQ = DateTime.Now;
                    // Month 8 gives (7 / 3) + 1 = 3, so the quarter starts in month 3 * 3 - 2 = 7,
                    // July.
                    int currQ = ((todayForCQ.Month - 1) / 3) + 1;
                    dateFrom = new DateTime(todayForCQ.Year, (3 * currQ) - 2, 1);
                    dateTo = DateTime.Today;
                    break;
                case 8:
                    // Last Quarter
                    DateTime todayLQ = DateTime.Now;
                    // Integer division yields the 1-based number of the previous quarter: month 8
                    // gives 2, which runs from April to the day before 1 July.
                    int currentlQarter = ((todayLQ.Month - 1) / 3);

                    // January to March give 0, so the previous quarter is October to 31 December
                    // of last year.
                    if (currentlQarter == 0)
                    {
                        currentlQarter = 4;
                        DateTime firstDayLastQuarter = new DateTime(todayLQ.Year - 1, (3 * currentlQarter) - 2, 1);
                        DateTime lastDayLastQuarter = new DateTime(todayLQ.Year, 1, 1).AddDays(-1);
                        dateFrom = firstDayLastQuarter;
                        dateTo = lastDayLastQuarter;
                    }
                    else
                    {
                        DateTime firstDayLastQuarter = new DateTime(todayLQ.Year, (3 * currentlQarter) - 2, 1);
                        DateTime lastDayLastQuarter = new DateTime(todayLQ.Year, (3 * currentlQarter) + 1, 1).AddDays(-1);
                        dateFrom = firstDayLastQuarter;
                        dateTo = lastDayLastQuarter;
                    }
                    break;
                case 9:
                    // current year
                    DateTime todayCY = DateTime.Now;
                    dateFrom = new DateTime(todayCY.Year, 1, 1);
                    dateTo = DateTime.Today;
                    break;
                case 10:
                    // last year
                    DateTime todayLY = DateTime.Now;
                    DateTime lastYear = todayLY.AddYears(-1);

                    DateTime firstDayLastYear = new DateTime(lastYear.Year, 1, 1);
                    DateTime lastDayLastYear = new DateTime(lastYear.Year, 12, 31);
                    dateFrom = firstDayLastYear;
                    dateTo = lastDayLastYear;
                    break;
            }

            // Callers read the range back by these two key names.
            reportDates.Add("startDate", dateFrom);
            reportDates.Add("endDate", dateTo);

            return reportDates;
        }

        /// <summary>
        /// The string dateSelected chooses the bucket size. Each loop pass covers one bucket and
        /// appends exactly one string, so the list lines up with the bucket order from startDate to
        /// endDate.
        /// </summary>
        public static List<string> GetmonthlyPassRate(TrendDataFilter filter, DateTime startDate, DateTime endDate
            , List<string> testPointNames, string dateSelected, List<string> tpIds, List<long> resultIds)
        {
            List<string> monthlyPassrateList = new List<string>();

            // Whole days between the two dates; 1 to 31 March gives 30.
            int numberOfDays = (endDate - startDate).Days;

            string interval = string.Empty;

            // Codes starting with "11" choose by span: under 7 days gives days, 7 to 30 gives
            // weeks, over 366 gives years and anything else gives months.
            if (dateSelected == "3" || dateSelected == "4" || ((dateSelected).StartsWith("11") && numberOfDays < 7))
            {
                interval = "Day";
            }
            else if (dateSelected == "5" || dateSelected == "6" || ((dateSelected).StartsWith("11") && numberOfDays >= 7 && numberOfDays < 31))
            {
                interval = "Week";
            }
            else if ((dateSelected).StartsWith("11") && numberOfDays > 366)
            {
                // A span of exactly 366 days does not reach this branch and uses months.
                interval = "moreYear";
            }
            else
            {
                interval = "month";
            }

            double numberOfTests = 0;
            double Passes = 0;

            Tuple<double, double> numberOfP = new Tuple<double, double>(Passes, numberOfTests);

            // Every case moves startDate forward, so the loop ends. If startDate is after endDate,
            // the list comes back empty.
            while (startDate <= endDate)
            {
                switch (interval)
                {
                    case "Day":
                        numberOfP = GetPassRateForReport(startDate, startDate, testPointNames, filter.organizationId, Convert.ToInt32(filter.CreatedBy), resultIds);
                        Passes = numberOfP.Item1;
                        numberOfTests = numberOfP.Item2;
                        startDate = startDate.AddDays(1);
                        break;
                    case "Week":
                        // Days until the next Sunday: Monday (1) gives 6 and Sunday (0) gives 0, so a
                        // Sunday start covers that one day, as its axis label reads.
                        int endSatrtWeekdays = (7 - (int)startDate.DayOfWeek) % 7;
                        numberOfTests = 0;
                        // The last week is cut at endDate, but startDate still jumps past the
                        // Sunday, which ends the loop.
                        if (startDate.AddDays(endSatrtWeekdays) > endDate)
                        {
                            numberOfP = GetPassRateForReport(startDate, endDate, testPointNames, filter.organizationId, Convert.ToInt32(filter.CreatedBy), resultIds);
                            Passes = numberOfP.Item1;
                            numberOfTests = numberOfP.Item2;
                            startDate = startDate.AddDays(endSatrtWeekdays + 1);
                        }
                        else
                        {
                            numberOfP = GetPassRateForReport(startDate, startDate.AddDays(endSatrtWeekdays), testPointNames, filter.organizationId, Convert.ToInt32(filter.CreatedBy), resultIds);
                            Passes = numberOfP.Item1;
                            numberOfTests = numberOfP.Item2;
                            startDate = startDate.AddDays(endSatrtWeekdays + 1);
                        }
                        break;
                    case "moreYear":
                        // Each bucket runs one year less a day from its start, cut at endDate;
                        // starting 10 May gives 10 May to 9 May of the next year.
                        numberOfP = GetPassRateForReport(startDate, startDate.AddYears(1).AddDays(-1) > endDate ? endDate : startDate.AddYears(1).AddDays(-1), testPointNames, filter.organizationId, Convert.ToInt32(filter.CreatedBy), resultIds);
                        Passes = numberOfP.Item1;
                        numberOfTests = numberOfP.Item2;
                        startDate = startDate.AddYears(1);
                        break;
                    case "month":
                        // A start of 15 January gives 15 January to 14 February, or endDate if
                        // that comes sooner; the next bucket starts 15 February.
                        numberOfP = GetPassRateForReport(startDate, startDate.AddMonths(1).AddDays(-1) > endDate ? endDate : startDate.AddMonths(1).AddDays(-1), testPointNames, filter.organizationId, Convert.ToInt32(filter.CreatedBy), resultIds);
                        Passes = numberOfP.Item1;
                        numberOfTests = numberOfP.Item2;
                        startDate = startDate.AddMonths(1);
                        break;

                    default:
                        break;
                }

                // Item1 goes to Passes and Item2 to numberOfTests. (0, 0) adds an empty string,
                // (3, 0) adds "0", and anything else adds numberOfTests as text, so (3, 75) adds
                // "75".
                if (Passes == 0 && numberOfTests == 0)
                {
                    monthlyPassrateList.Add("");
                }
                else if (Passes > 0 && numberOfTests == 0)
                {
                    monthlyPassrateList.Add("0");
                }
                else
                {
                    monthlyPassrateList.Add(numberOfTests.ToString());
                }
            }

            return monthlyPassrateList;
        }

        /// <summary>
        /// Adding a day and taking off one millisecond makes a midnight endDate such as 31 March
        /// cover up to 23:59:59.999 that day, so results on the last day count.
        /// </summary>
        public static Tuple<double, double> GetPassRateForReport(DateTime startDate, DateTime endDate, List<string> testPointName, int orgId, int userId, List<long> resultIds)
        {
            Tuple<double, double> numberOfTests = new Results().GetPassRateForTestPointDetailForReport(startDate, endDate.AddDays(1).AddMilliseconds(-1), testPointName, orgId, resultIds);
            return numberOfTests;
        }

        /// <summary>
        /// Uses the same end-of-day stretch as GetPassRateForReport, so counts and pass rates cover
        /// the same days.
        /// </summary>
        public static int GetTotalCountForReport(DateTime startDate, DateTime endDate, List<string> testPointId, int orgId, int userId, List<long> resultIds)
        {
            return new Results().GetTotalCountForReport(startDate, endDate.AddDays(1).AddMilliseconds(-1), testPointId, orgId, resultIds);
        }
    }
}
