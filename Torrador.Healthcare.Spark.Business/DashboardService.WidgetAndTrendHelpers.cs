/*
 * Builds dashboard widget data from view rows grouped by retest order, works out a quality trend,
 * resolves the date range for a filter period, and maps result filter codes to stored result
 * values. Result rows are sorted into pass, caution, fail and undefined using the class's
 * passValue, cautionValue and failValue. The trend path runs CalculateTrendForReport, which counts
 * pass and fail rows per key, into LogisticRegressionAnalysis, which fits the model and returns
 * the slope and p-value in a dictionary. GetTrendResult then turns those two values into a
 * QualityTrend. GetDateRange can change the caller's filter as well as returning a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Accord.Statistics.Analysis;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common.Enums;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Class defines the methods to retrive the data/control related to dashboard functionality
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Get Result Ovreview Widget Data V2
        /// </summary>
        /// <param name="resultLimitedCollection">Result Limited Collection</param>
        /// <param name="testBasedGroup">Test Based Group</param>
        /// <returns>List of ResultOverviewModel</returns>
        private List<ResultOverviewModel> GetResultOverviewWidgetData(IEnumerable<ReportDashBoardView> resultLimitedCollection, List<IEnumerable<ReportDashBoardView>> testBasedGroup)
        {
            // Each group is expected to hold rows of a single ReTestOrder, read from its first
            // row. The percentage is measured against the previous test: order 1 always gives 100,
            // and order N divides by the rows of order N-1 in resultLimitedCollection (for example
            // 10 rows at order 2 against 40 at order 1 give 25). If there are no rows of order
            // N-1, the group is divided by itself and gives 100. Order 3 is named Re_testText plus
            // " #2". Undefined counts rows with no result or with a value outside the three known
            // ones.
            return testBasedGroup.OrderBy(x => x.FirstOrDefault().ReTestOrder).Select(x => new ResultOverviewModel
            {
                TestNumber = (short)x.FirstOrDefault().ReTestOrder,
                PointsCount = x.Count(),
                PointsPercentage = x.Count() != 0 ? ((double)x.Count() / (x.FirstOrDefault().ReTestOrder == 1 ? x.Count() : resultLimitedCollection.Any(y => y.ReTestOrder == x.FirstOrDefault().ReTestOrder - 1) ? resultLimitedCollection.Where(y => y.ReTestOrder == x.FirstOrDefault().ReTestOrder - 1).Count() : x.Count())) * 100 : 0,
                TestName = x.FirstOrDefault().ReTestOrder != 1 ? Messages.Re_testText + " #" + (x.FirstOrDefault().ReTestOrder - 1) : Messages.Dashboard_FirstTest,
                ResultGraph = new List<StackedBarChartModel> { new StackedBarChartModel { CautionCount = x.Count(y => y.Result.HasValue && y.Result.Value == cautionValue), FailedCount = x.Count(y => y.Result.HasValue && y.Result.Value == failValue), Id = (int)x.FirstOrDefault().ReTestOrder, PassedCount = x.Count(y => y.Result.HasValue && y.Result.Value == passValue), UndefinedCount = x.Count(y => !y.Result.HasValue || (y.Result.Value != passValue && y.Result.Value != cautionValue && y.Result.Value != failValue)) } }
            }).Where(x => x.PointsCount > 0).ToList();
        }

        /// <summary>
        /// Get Test Summary widget data v2
        /// </summary>
        /// <param name="testBasedGroup">Test based Group</param>
        /// <param name="includeFinalTest">Include Final test</param>
        /// <param name="includeRetest">Include Re test</param>
        /// <param name="includeFirstTest">Include first test</param>
        /// <param name="totalRetest">Total Test</param>
        /// <returns>TestSummaryModel</returns>
        private TestSummaryModel GetTestSummaryWidgetData(List<IEnumerable<ReportDashBoardView>> testBasedGroup, bool includeFinalTest, bool includeRetest, bool includeFirstTest, long totalRetest)
        {
            // This starts empty so that the unions below add to it.
            IEnumerable<ReportDashBoardView> combinedRetests = new List<ReportDashBoardView>();
            // Retests are combined when final or retest results are asked for, or when no flag is
            // set at all; only first-test-only reaches the else branch.
            if ((includeFinalTest || includeRetest) || (!includeFirstTest && !includeRetest && !includeFinalTest))
            {
                // Only orders 1 to totalRetest inclusive are gathered, so a group with a higher
                // order is left out.
                for (long i = 1; i <= totalRetest; i++)
                {
                    if (testBasedGroup.Any(x => x.FirstOrDefault().ReTestOrder.Value == i))
                    {
                        // Union skips rows already present, using the equality of
                        // ReportDashBoardView, and is only evaluated when counted below.
                        combinedRetests = combinedRetests.Union(testBasedGroup.FirstOrDefault(x => x.FirstOrDefault().ReTestOrder.Value == i));
                    }
                }
            }
            else
            {
                // Only the order-1 group is used, or an empty list if there is none.
                combinedRetests = !testBasedGroup.Any(x => x.FirstOrDefault().ReTestOrder == 1) ? new List<ReportDashBoardView>() : testBasedGroup.FirstOrDefault(x => x.FirstOrDefault().ReTestOrder == 1);
            }

            // TestedCount also counts rows with no result or an unknown value, so it can be more
            // than the sum of the other three counts.
            return new TestSummaryModel
            {
                CautionCount = combinedRetests.Count(x => x.Result.HasValue && x.Result.Value == cautionValue),
                PasssedCount = combinedRetests.Count(x => x.Result.HasValue && x.Result.Value == passValue),
                FailedCount = combinedRetests.Count(x => x.Result.HasValue && x.Result.Value == failValue),
                TestedCount = combinedRetests.Count()
            };
        }

        /// <summary>
        /// Calculates the quality trend for the report
        /// </summary>
        /// <param name="slicedDashboardView">Sliced Dashboard View</param>
        /// <returns>Trend Result</returns>
        private short CalculateTrendForReport(List<KeyValuePair<long, DashBoardView>> slicedDashboardView)
        {
            // An empty or null slice gives 0 without running the regression.
            if (slicedDashboardView == null || slicedDashboardView.Count == 0)
            {
                return 0;
            }

            // Only rows with TestMethodId 0 are used, and caution counts as a pass. For example,
            // key 5 with 3 pass, 1 caution and 2 fail rows gives (5, 4) here and (5, 2) below.
            var passedCount = slicedDashboardView.Where(x => x.Value.TestMethodId == 0).GroupBy(x => x.Key).Select(x => new KeyValuePair<long, int>(x.FirstOrDefault().Key, x.Count(y => y.Value.Result == passValue || y.Value.Result == cautionValue)));
            var failedCount = slicedDashboardView.Where(x => x.Value.TestMethodId == 0).GroupBy(x => x.Key).Select(x => new KeyValuePair<long, int>(x.FirstOrDefault().Key, x.Count(y => y.Value.Result == failValue)));
            // Both sequences are grouped the same way, so they hold the same keys; the analysis
            // sorts both by key and lines them up by position.
            Dictionary<string, double> analysisResult = LogisticRegressionAnalysis(passedCount, failedCount);

            // The analysis always fills both "slope" and "pValue", so these lookups find their
            // keys.
            return this.GetTrendResult(analysisResult["slope"], analysisResult["pValue"]);
        }

        /// <summary>
        /// Gets the date range.
        /// </summary>
        /// <param name="dashboardFilter">The dashboard filter.</param>
        /// <returns>Date range</returns>
        private Dictionary<string, DateTime> GetDateRange(DashboardFilter dashboardFilter)
        {
            Dictionary<string, DateTime> dateRange = new Dictionary<string, DateTime>();
            var timeZone = dashboardFilter.TimeZone;
            // "Now" is taken in the filter's time zone for the fixed-length periods below.
            DateTime today = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);

            // Despite its name, this is the last millisecond of the current day in the filter
            // zone, for example 23:59:59.999 of today when it is 14:30.
            DateTime yesterday = today.Date.AddDays(1).AddMilliseconds(-1);
            // A period valued below Day (none chosen) is raised to Month before the switch. This
            // changes the caller's filter.
            if (dashboardFilter.TimePeriod < (short)Period.Day)
            {
                dashboardFilter.TimePeriod = (short)Period.Month;
            }

            // A period that matches no case returns an empty dictionary.
            switch (dashboardFilter.TimePeriod)
            {
                case (short)Period.Month:
                    if (!dashboardFilter.StartDate.HasValue
                        || !dashboardFilter.EndDate.HasValue)
                    {
                        // Unless both dates are given, the range is the last 24 hours on the local clock,
                        // not the filter time zone.
                        dateRange.Add("startDate", DateTime.Now.AddHours(-24));
                        dateRange.Add("endDate", DateTime.Now);
                    }
                    else
                    {
                        // The start date is used exactly as given.
                        dateRange.Add("startDate", dashboardFilter.StartDate.Value);
                        // The end is stretched to the last millisecond of its day, so a given end
                        // of the 10th at midnight becomes the 10th at 23:59:59.999.
                        dateRange.Add("endDate", dashboardFilter.EndDate.Value.AddDays(1).AddMilliseconds(-1));
                    }

                    break;
                case (short)Period.Day:
                    // Like the Month fallback, this uses the machine's local clock, not the filter
                    // time zone.
                    dateRange.Add("startDate", DateTime.Now.AddHours(-24));
                    dateRange.Add("endDate", DateTime.Now);
                    break;
                case (short)Period.Week:
                    // Adding one millisecond after going back 7 days lands on midnight six days
                    // ago, so the range covers seven whole days ending today.
                    dateRange.Add("startDate", yesterday.AddDays(-7).AddMilliseconds(1));
                    dateRange.Add("endDate", yesterday);
                    break;
                case (short)Period.Quarter:
                    // Same pattern: 30 whole days ending today.
                    dateRange.Add("startDate", yesterday.AddDays(-30).AddMilliseconds(1));
                    dateRange.Add("endDate", yesterday);
                    break;
                case (short)Period.HalfYear:
                    // Same pattern: 60 whole days ending today.
                    dateRange.Add("startDate", yesterday.AddDays(-60).AddMilliseconds(1));
                    dateRange.Add("endDate", yesterday);
                    break;
            }

            return dateRange;
        }

        /// <summary>
        /// Gets the trend result.
        /// </summary>
        /// <param name="slope">The slope.</param>
        /// <param name="pValue">The p value.</param>
        /// <returns>Trend Result</returns>
        private short GetTrendResult(double slope, double pValue)
        {
            // The trend only counts as changing when the p-value is below 0.1; then the sign of
            // the slope picks the direction. The fallback (slope 0, p-value 0) comes out as
            // Stable.
            if (pValue < 0.1)
            {
                if (slope > 0)
                {
                    // improving.
                    return (short)QualityTrend.Improving;
                }
                else if (slope < 0)
                {
                    // worsening.
                    return (short)QualityTrend.Worsening;
                }
                else
                {
                    // stable.
                    return (short)QualityTrend.Stable;
                }
            }
            else
            {
                // stable.
                return (short)QualityTrend.Stable;
            }
        }

        /// <summary>
        /// Invokes the logistic regression analysis the get the residual product.
        /// </summary>
        /// <param name="passedCount">The passed count.</param>
        /// <param name="failedCount">The failed count.</param>
        /// <returns>Slope and P value</returns>
        private Dictionary<string, double> LogisticRegressionAnalysis(IEnumerable<KeyValuePair<long, int>> passedCount, IEnumerable<KeyValuePair<long, int>> failedCount)
        {
            Dictionary<string, double> analysisResult = new Dictionary<string, double>();
            // Both empty gives slope 0 and p-value 0, which GetTrendResult reads as Stable.
            if (passedCount.Count() == 0 && failedCount.Count() == 0)
            {
                analysisResult.Add("slope", 0);
                analysisResult.Add("pValue", 0);
                return analysisResult;
            }

            try
            {
                // The lists are sorted by key so that the key, pass and fail arrays built below
                // line up position by position.
                passedCount = passedCount.OrderBy(x => x.Key).ToList();
                failedCount = failedCount.OrderBy(x => x.Key).ToList();

                // Expand turns the grouped counts into one row per observation, [key, 1] for each
                // pass and [key, 0] for each fail, so key 5 with 4 passes and 2 fails becomes six
                // rows. Keys are cast to int.
                int[][] inputs = Accord.Statistics.Tools.Expand(passedCount.Select(x => (int)x.Key).ToArray(), passedCount.Select(x => x.Value).ToArray(), failedCount.Select(x => x.Value).ToArray());

                // The key column becomes the single predictor, with each row a one-element array.
                double[][] predictors = Accord.Math.Matrix.ToArray<double>
                    (Accord.Math.Matrix.ToDouble(Accord.Math.Matrix.GetColumn(inputs, 0)), true);
                // The 1/0 outcome column is the dependent variable.
                double[] output = Accord.Math.Matrix.ToDouble(Accord.Math.Matrix.GetColumn(inputs, 1));

                LogisticRegressionAnalysis analysisResultLog = new LogisticRegressionAnalysis(predictors, output);
                // After fitting, Coefficients[0] is the intercept and Coefficients[1] is the key's
                // coefficient. A positive value means passing becomes more likely as the key
                // grows.
                analysisResultLog.Compute();

                // Get the P-Value and Slope
                double slope = analysisResultLog.Coefficients[1].Value; //// slope
                // This is the p-value of the model's chi-square test.
                double pValue = analysisResultLog.ChiSquare.PValue;

                analysisResult.Add("slope", slope);
                analysisResult.Add("pValue", pValue);
            }
            catch
            {
                // Any failure while fitting gives the same neutral result as empty input.
                analysisResult.Add("slope", 0);
                analysisResult.Add("pValue", 0);
            }

            return analysisResult;
        }

        /// <summary>
        /// Map the value of result filter to result against value
        /// </summary>
        /// <param name="resultFilter">Result Filter value</param>
        /// <returns>Short value</returns>
        private short MapResultFilter(short resultFilter)
        {
            // Filter codes other than Caution, Fail and Pass map to 0.
            if (resultFilter == (short)FilterResult.Caution)
            {
                return cautionValue;
            }
            else if (resultFilter == (short)FilterResult.Fail)
            {
                return failValue;
            }
            else if (resultFilter == (short)FilterResult.Pass)
            {
                return passValue;
            }

            return 0;
        }
    }
}
