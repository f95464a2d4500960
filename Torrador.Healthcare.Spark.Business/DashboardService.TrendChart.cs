/*
 * Builds the dashboard trend chart as a list of per-period summaries over the ATP test records in
 * DashboardViewData. GetTrendChartDetails passes the range to CalculatePeriodicTrends, which asks
 * getDateRangeSelection for a bucket size (day, week, month or year) and then walks the range,
 * calling CalculateTrendChartDetails once per bucket. Each bucket yields a candle-style model with
 * volume, low, high and average values, an in-range trend comparing its earlier and later records,
 * and a first-test pass rate; buckets with no records are dropped. GetTimePeriodString labels each
 * bucket using the whole range's day count, not the bucket's own length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DashboardService : IDashboardService
    {
        public List<TrendChartNewModel> GetTrendChartDetails(DateTime startDate, DateTime endDate, string dateSelected, string dateFormat, short? numberFormat, string language)
        {
            var trendChartDetails = new List<TrendChartNewModel>();
            // The list created above is replaced here, so the caller always gets the list built by
            // CalculatePeriodicTrends, which is empty when no bucket size applies.
            trendChartDetails = CalculatePeriodicTrends(startDate, endDate, dateSelected, dateFormat, numberFormat, language);
            return trendChartDetails;
        }

        /// <summary>
        /// Summarises the ATP records whose ResultDate falls inside the inclusive window, or
        /// returns null when there are none. actualDateDiff is the day count of the whole selected
        /// range and is used for the trend rule and the label.
        /// </summary>
        public TrendChartNewModel CalculateTrendChartDetails(
            DateTime startDate,
            DateTime endDate,
            string dateSelected,
            string dateFormat,
            short? numberFormat,
            string language,
            int actualDateDiff  = 0)
        {
            var trendChartData =
                new TrendChartNewModel();

            var trendChartDataViewModel =
                DashboardViewData.Where(x => x.ResultDate >= startDate && x.ResultDate <= endDate && x.TestMethodName.Contains(Messages.ATP_TestType));

            // Where never yields null, so only the count decides whether a summary is built.
            if (trendChartDataViewModel != null && trendChartDataViewModel.Count() != 0)
            {
                var trend = 1;
                var trendPercent = 0d;
                var firstTestRatePercent = 0d;
                var volume = trendChartDataViewModel.Count();

                // With "1" to "6" excluded, the inner group reduces to this: the half-to-half
                // trend is computed for any other selection, except exactly "11" with
                // actualDateDiff below 31. When it is skipped, trend stays 1 (equal) and
                // trendPercent stays 0.
                if (dateSelected != "1" &&
                    dateSelected != "2" &&
                    dateSelected != "3" &&
                    dateSelected != "4" &&
                    dateSelected != "5" &&
                    dateSelected != "6" &&
                    (actualDateDiff >= 31 ||
                     dateSelected == "7" ||
                     dateSelected == "8" ||
                     dateSelected == "9" ||
                     dateSelected == "10" ||
                     dateSelected != "11"))
                {
                    // Both halves hold volume / 2 records, so with an odd count the middle record
                    // is in neither half, and with a single record both halves are empty and the
                    // trend stays equal.
                    var firstHalf =
                        trendChartDataViewModel.OrderBy(x => x.ResultDate).Take(volume / 2);
                    var secondHalf =
                        trendChartDataViewModel.OrderByDescending(x => x.ResultDate).Take(volume / 2).Except(firstHalf);

                    var firstHalfInrangeEvents = 0.0;
                    var secondHalfInrangeEvents = 0.0;
                    if (firstHalf != null && firstHalf.Count() > 0)
                    {
                        // Share of records with Result 3, rounded to three decimals; for example,
                        // 2 of 4 gives 0.5.
                        firstHalfInrangeEvents = Math.Round(
                            firstHalf.Where(x => x.Result == 3).Count() /
                            (double)firstHalf.Count(), 3);
                    }
                    if (secondHalf != null && secondHalf.Count() > 0)
                    {
                        secondHalfInrangeEvents = Math.Round(
                            secondHalf.Where(x => x.Result == 3).Count() /
                            (double)secondHalf.Count(), 3);
                    }

                    if (firstHalfInrangeEvents > 0)
                    {
                        // Relative change in percent: a first-half share of 0.5 and a second-half
                        // share of 0.6 give (0.1 / 0.5) * 100 = 20.0.
                        trendPercent = Math.Round((secondHalfInrangeEvents - firstHalfInrangeEvents) / firstHalfInrangeEvents * 100, 1);
                    }
                    else {
                        // A first-half share of 0 would divide by zero, so the second-half share
                        // is reported as a plain percentage instead, e.g. 0.25 gives 25.0.
                        trendPercent = Math.Round((secondHalfInrangeEvents) * 100, 1);
                    }
                    // 1 means equal, 2 means the in-range share fell, and 3 means it rose. These
                    // codes drive the Gray, Green and Red series and TrendValue below.
                    trend = firstHalfInrangeEvents == secondHalfInrangeEvents
                        ? 1
                        : (firstHalfInrangeEvents > secondHalfInrangeEvents ? 2 : 3);
                }

                // Retests are left out, so the pass rate only counts each record's first attempt.
                var validDataForIRValue =
                    trendChartDataViewModel
                        .Where(x => !x.Retest).ToList();
                
                var noOfFirstTestPasses =
                     validDataForIRValue
                         .Count(x => x.Result == 1);

                if (validDataForIRValue.Count() != 0 && noOfFirstTestPasses != 0)
                {
                    // Share of first attempts with Result 1, as a percentage; 3 passes out of 4
                    // give 75.0. It stays 0 when there are no passes.
                    firstTestRatePercent = Math.Round((((double)noOfFirstTestPasses / (double)validDataForIRValue.Count())) * 100, 1);
                }

                var avgValue = trendChartDataViewModel.Average(y => y.ResultValue);

                // Taken from whichever record the filter yields first, which is not ordered by
                // date.
                trendChartData.Result =
                    trendChartDataViewModel.FirstOrDefault()
                        .Result;
                trendChartData.Low = trendChartDataViewModel.Min(y => y.ResultValue);
                trendChartData.High = trendChartDataViewModel.Max(y => y.ResultValue);
                // With numberFormat 2, the decimal point is swapped for a comma; the same rule is
                // applied to PercentTrend and FirstTestPassRate.
                trendChartData.ResultAvgValue = numberFormat == 2 ? Convert.ToString(Math.Round((double)avgValue, 1)).Replace(".", ","): Convert.ToString(Math.Round((double)avgValue, 1));
                trendChartData.RDate = startDate;
                // With more than one record, Open and Close sit 32 above and below the average, so
                // the candle spans 64 units around it. A single record collapses both onto the
                // average.
                trendChartData.Open =
                    volume == 1 ? avgValue : avgValue + System.Math.Round((double)32, 1);
                trendChartData.Close =
                    volume == 1 ? avgValue : avgValue - System.Math.Round((double)32, 1);
                trendChartData.Volume = Convert.ToDouble(volume);
                // Exactly one of Gray, Red and Green carries the average, and the other two stay
                // null.
                trendChartData.Gray =
                    trend == 1
                        ? avgValue
                        : (double?)null;
                trendChartData.Red =
                    trend == 3
                        ? avgValue
                        : (double?)null;
                trendChartData.Green =
                    trend == 2
                        ? avgValue
                        : (double?)null;
                trendChartData.PercentTrend = numberFormat == 2 ? Convert.ToString(Math.Round(trendPercent, 1)).Replace(".", ","): Convert.ToString(Math.Round(trendPercent, 1));
                trendChartData.TrendValue = trend == 2
                        ? "trendDown"
                        : (trend == 1 ? "trendEqual" : "trendUp");
                trendChartData.FirstTestPassRate = numberFormat == 2 ? Convert.ToString(Math.Round(firstTestRatePercent, 1)).Replace(".", ",") : Convert.ToString(Math.Round(firstTestRatePercent, 1));
                trendChartData.dateDiff = actualDateDiff;
                // dateFormat must not be null here, because ToString is called on it.
                trendChartData.TimePeriod = GetTimePeriodString(startDate, endDate, actualDateDiff, dateFormat.ToString(), language);
            }
            if (trendChartDataViewModel.Count() == 0)
            { return null; } else
                return trendChartData;
        }

        /// <summary>
        /// Chooses the label granularity from the range's day count, in bands that match
        /// getDateRangeSelection. A DateDiff of 0 or less returns an empty string, so a single-day
        /// custom range gets a blank label.
        /// </summary>
        private string GetTimePeriodString(DateTime startDate, DateTime endDate, int DateDiff, string dateFormat, string language)
        {
            // language must be a culture name that CultureInfo accepts, otherwise construction
            // throws.
            CultureInfo culture = new CultureInfo(language);

            string timePeriodString = string.Empty;

            if (DateDiff >= 1 && DateDiff <= 31)
            {
                // The custom format is applied, and then the separators in the output are forced
                // to match the separator the format names. A format with neither "/" nor "-"
                // leaves the label empty.
                if (dateFormat.Contains("/"))
                {
                    timePeriodString = startDate.ToString(dateFormat, culture);
                    timePeriodString = timePeriodString.Replace("-", "/");
                }
                else if (dateFormat.Contains("-"))
                {
                    timePeriodString = startDate.ToString(dateFormat, culture);
                    timePeriodString = timePeriodString.Replace("/", "-");
                }
            }
            else if (DateDiff >= 32 && DateDiff <= 92)
            {
                // Gives a weekly label such as "Jan 05-11". Only the start month is shown, so a
                // week that crosses into the next month still shows the start month name.
                timePeriodString = startDate.ToString("MMM", culture) + " " + startDate.ToString("dd", culture) + "-" + endDate.ToString("dd", culture);

            }
            else if (DateDiff >= 93 && DateDiff <= 365)
            {
                timePeriodString = startDate.ToString("MMMM", culture);
            }
            else if (DateDiff > 365)
            {
                timePeriodString = startDate.ToString("yyyy", culture);
            }

            return timePeriodString;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so each "11" clause is its own case. Any "11…" code is
        /// bucketed by day count: under 32 days by day, 32 to 92 by week, 93 to 365 by month, 366
        /// or more by year. "1", "2" and any other code return an empty string.
        /// </summary>
        private string getDateRangeSelection(string dateSelected, int dayDiff)
        {
            string trendRange = string.Empty;
            if (dateSelected == "3" || dateSelected == "4" || dateSelected == "5" || dateSelected == "6" || dateSelected.StartsWith("11") && dayDiff < 7 || dateSelected.StartsWith("11") && dayDiff >= 7 && dayDiff < 32)
            {
                trendRange = "WeekMonth";
            }
            else if (dateSelected == "7" || dateSelected == "8" || dateSelected.StartsWith("11") && dayDiff >= 32 && dayDiff < 93)
            {
                trendRange = "Quarter";
            }
            else if (dateSelected == "9" || dateSelected == "10" || dateSelected.StartsWith("11") && dayDiff >= 93 && dayDiff < 366)
            {
                trendRange = "Year";
            }
            else if (dateSelected.StartsWith("11") && dayDiff >= 366)
            {
                trendRange = "MoreYear";
            }
            return trendRange;
        }

        private List<TrendChartNewModel> CalculatePeriodicTrends(DateTime startDate, DateTime endDate, string dateSelected, string dateFormat, short? numberFormat, string language)
        {
            var trendChartResult = new List<TrendChartNewModel>();
            if (dateSelected != "")
            {
                // Whole days between the bounds; time of day below a full day is dropped.
                var dayDiff = (endDate - startDate).Days;
                string selection = getDateRangeSelection(dateSelected, dayDiff);
                var trend = new TrendChartNewModel();
                // Each case moves startDate forward, so the loop ends once the next bucket would
                // start after endDate.
                while (startDate <= endDate)
                {
                    switch (selection)
                    {
                        case "WeekMonth":
                            // Each day bucket runs from startDate to one second before the next
                            // day's start.
                            trend =
                                CalculateTrendChartDetails(startDate, startDate.AddHours(24).AddSeconds(-1), dateSelected, dateFormat, numberFormat, language, dayDiff);
                            startDate = startDate.AddDays(1);
                            break;
                        case "Quarter":
                            // DayOfWeek counts Sunday as 0, so this is the number of days up to
                            // the following Sunday. A Wednesday start gives 4, closing on Sunday
                            // at 23:59:59, and the next bucket starts on Monday; a Sunday start
                            // gives 7, so that first bucket spans eight days.
                            var dayToRead = 7 - (int)startDate.DayOfWeek;
                            if (startDate.AddDays(dayToRead) <= endDate)
                            {
                                trend =
                                CalculateTrendChartDetails(startDate, startDate.AddDays(dayToRead).AddHours(24).AddSeconds(-1), dateSelected, dateFormat, numberFormat, language, dayDiff);
                            }
                            else
                            {
                                // The final week is cut off at the end of endDate's day, not at
                                // the coming Sunday.
                                trend =
                                CalculateTrendChartDetails(startDate, endDate.AddHours(24).AddSeconds(-1), dateSelected, dateFormat, numberFormat, language, dayDiff);
                            }
                            startDate = startDate.AddDays(dayToRead + 1);
                            break;
                        case "Year":
                            trend =
                                CalculateTrendChartDetails(startDate, startDate.AddMonths(1).AddSeconds(-1), dateSelected, dateFormat, numberFormat, language, dayDiff);
                            startDate = startDate.AddMonths(1);
                            break;
                        case "MoreYear":
                            trend =
                                CalculateTrendChartDetails(startDate, startDate.AddYears(1).AddSeconds(-1), dateSelected, dateFormat, numberFormat, language, dayDiff);
                            startDate = startDate.AddYears(1);
                            break;
                        default:
                            // An empty selection gives no bucket size, so nothing is plotted.
                            return trendChartResult;
                    }
                    // Buckets without records come back as null and are skipped, so the list can
                    // have gaps in time.
                    if (trend != null)
                    {
                        trendChartResult.Add(trend);
                    }
                }
            }
            return trendChartResult;
        }
    }

}
