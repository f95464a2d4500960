/*
 * Builds the rows for a top-failures report from dashboard result records, filtered by an
 * AdditionalDashboardFilter and a DashboardFilter. GetReportTopFailures first narrows the input
 * with Dashboard.ApplyChemicalAndMinMaxFilterOnData when parameter or min/max limits are set. It
 * then turns the tester, result and location arrays into lists and trims the locations to the
 * organization's location hierarchy. It derives one target result code, ResultPassFailCaution1,
 * from both filters and uses it in every record predicate. The IncludeOnlyFinalTest,
 * IncludeFirstTest and IncludeOnlyRTestFilter flags choose between a newest-record-per-test-point
 * path and a grouped counting path; both produce TopFailuresModel rows with FailedCount above
 * zero, sorted by FailedPercentage. A last pass applies the location list again and drops visual
 * inspection rows when min/max limits are set.
 */
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Business.SchedulePdf
{
    public partial class RdlcReportDataSourceMapper
    {
        /// <summary>
        /// Returns null only when additionalFilter is null; otherwise it returns a list, which is
        /// empty when no record survives. dashboardFilter is dereferenced for MapResultFilter on
        /// every call with a non-null additionalFilter, so it must be supplied alongside it.
        /// </summary>
        public static List<TopFailuresModel> GetReportTopFailures(List<CustomDashBoardView> dashboardView, AdditionalDashboardFilter additionalFilter, DashboardFilter dashboardFilter)
        {
            if (additionalFilter != null)
            {
                // This Dashboard instance is used only for the pre-filter call below.
                Dashboard dashboardDataProvider = new Dashboard();
                List<CustomDashBoardView> filteredData = new List<CustomDashBoardView>();
                // ParameterDetail is flattened into (CategoryId, ParameterId) pairs. A null
                // ParameterDetail yields null rather than an empty list, and the test below treats
                // both as "no parameter filter".
                List<KeyValuePair<int, int>> filterDetail = additionalFilter.ParameterDetail != null ? additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;
                // The pre-filter runs when there is at least one parameter pair or when either
                // bound is set. For example, ResultMin = 5 with no parameters still goes through
                // ApplyChemicalAndMinMaxFilterOnData.
                if ((filterDetail != null && filterDetail.Count > 0) || (additionalFilter.ResultMin != null || additionalFilter.ResultMax != null))
                {
                    filteredData = dashboardDataProvider.ApplyChemicalAndMinMaxFilterOnData(dashboardView, filterDetail, additionalFilter.ResultMin, additionalFilter.ResultMax);
                }
                else
                {
                    // With no parameter or bound, the input list itself is used. The steps below
                    // only read it through Where, so the caller's list is not modified here.
                    filteredData = dashboardView;
                }

                // A null list means "no filter" on that dimension. Each predicate below checks the
                // matching additionalFilter array for null before it touches testerList,
                // resultList or locationList.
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

                // locationList stays null when no location filter is given, so the hierarchy
                // lookup below runs only when a location filter exists.
                List<int> locationList = null;
                if (additionalFilter.LocationId != null)
                {
                    locationList = additionalFilter.LocationId.ToList();

                    // Location 0 is prepended when the sample plan array contains plan 1.
                    // Convert.ToInt32 turns a null LocationId into 0 in the output rows, so a 0 in
                    // this list keeps such rows through the final location filter. It also lets
                    // records stored with LocationId 0 match the predicates.
                    if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1))
                    {
                        if (locationList != null && !locationList.Contains(0))
                        {
                            locationList.Insert(0, 0);
                        }
                    }

                    // The null array is handled on its own because Contains cannot run on it; the
                    // insertion is the same as above.
                    if (dashboardFilter.SamplePlanArray == null)
                    {
                        if (locationList != null && !locationList.Contains(0))
                        {
                            locationList.Insert(0, 0);
                        }
                    }

                    // The organization's location hierarchy for the selected plants bounds which
                    // requested locations are kept.
                    var loc = new Locations().GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray);
                    if (loc != null)
                    {
                        // 0 is added to the hierarchy too; otherwise the Intersect below would
                        // remove the 0 inserted above.
                        loc.Insert(0, 0);
                    }

                    if (loc != null)
                    {
                        // Intersect keeps only the ids present in both lists, in locationList
                        // order, and drops duplicates. For example, requested [0, 7, 9, 7] against
                        // hierarchy [0, 7, 12] gives [0, 7]. When the hierarchy is null, the
                        // requested list is kept as is.
                        locationList = locationList.Intersect(loc).ToList();
                    }
                }

                // MapResultFilter, defined elsewhere in this class, turns the dashboard's result
                // filter into a short code that is compared below with 0 and 3.
                short ResultPassFailCaution = MapResultFilter(dashboardFilter.ResultFilter);

                bool IncludeFailObj = false;
                if (additionalFilter.ResultFilter != null)
                {
                    // This is true when the additional result filter lists code 3.
                    IncludeFailObj = Array.Exists(additionalFilter.ResultFilter, E => E == 3);
                }

                // This is the target result code for the record predicates, and it stays -1 unless
                // one of the cases below matches. Dashboard code 0 with an additional filter of
                // [3] gives 3. Dashboard code 3 with no additional filter gives 3. Dashboard code
                // 0 with an additional filter of [1, 2] stays -1, so only records whose Result
                // equals -1 pass the result clause.
                short ResultPassFailCaution1 = -1;
                if (IncludeFailObj && (ResultPassFailCaution == 0 || ResultPassFailCaution == 3))
                {
                    ResultPassFailCaution1 = 3;
                }
                else if (additionalFilter.ResultFilter == null && ResultPassFailCaution == 0)
                {
                    ResultPassFailCaution1 = 0;
                }
                else if (additionalFilter.ResultFilter == null && ResultPassFailCaution == 3)
                {
                    ResultPassFailCaution1 = 3;
                }

                // data starts empty, so every path that finds no records returns an empty list
                // rather than null.
                List<TopFailuresModel> data = new List<TopFailuresModel>();
                // The first branch below takes IncludeOnlyFinalTest with at most one of the other
                // two flags set. The else-if takes every other combination, so each of the eight
                // flag combinations reaches exactly one branch.
                List<CustomDashBoardView> filteredDataforFinalTest = new List<CustomDashBoardView>();

                // Case 1 : Choose Include retest clear
                // Case 2 : Include only retest
                // Case 3 : Include first test
                if ((additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest)
                    || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter))
                {
                    // With final tests plus first tests, the newest record of each (TestPointName,
                    // LocationId, TestMethodName) group is merged with that group's first
                    // non-retest record.
                    if (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // In this shared predicate, when ResultPassFailCaution1 is 0, any record
                        // whose TestPlanId is not 1 passes on that alone and skips the tester,
                        // location and result checks. Otherwise the record's Result must equal the
                        // target code and match each non-null tester, location and result list.
                        // Each group then yields its newest record by ResultDate.
                        filteredDataforFinalTest = filteredData.Where(x => (x.TestPlanId != 1 && ResultPassFailCaution1 == 0) || (x.Result == ResultPassFailCaution1 && ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result))))).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                        // FirstOrDefault here takes the first non-retest record in input order,
                        // and it gives null for a group made only of retests.
                        var filteredDataforRetest1 = filteredData.Where(x => (x.TestPlanId != 1 && ResultPassFailCaution1 == 0) || (x.Result == ResultPassFailCaution1 && ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result))))).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.Where(y => !y.Retest).FirstOrDefault()).ToList();
                        if (filteredDataforFinalTest != null && filteredDataforRetest1 != null)
                        {
                            // Union drops items that are equal under CustomDashBoardView's default
                            // equality. A group whose newest record is also its first test
                            // therefore contributes one entry, and all null entries collapse into
                            // one.
                            filteredDataforFinalTest = filteredDataforFinalTest.Union(filteredDataforRetest1).ToList();
                            // List.Remove deletes only the first null, which is enough because
                            // Union left at most one.
                            filteredDataforFinalTest.Remove(null);
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // With final tests plus retests, each group's newest record is merged with
                        // every retest record that passed the predicate.
                        filteredDataforFinalTest = filteredData.Where(x => (x.TestPlanId != 1 && ResultPassFailCaution1 == 0) || (x.Result == ResultPassFailCaution1 && ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result))))).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                        // GroupBy followed by SelectMany only reorders the records by group before
                        // the Retest filter; it removes none of them.
                        var filteredDataforRetest = filteredData.Where(x => (x.TestPlanId != 1 && ResultPassFailCaution1 == 0) || (x.Result == ResultPassFailCaution1 && ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result))))).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).SelectMany(x => x).Where(x => x.Retest).ToList();
                        if (filteredDataforFinalTest != null && filteredDataforRetest != null)
                        {
                            filteredDataforFinalTest = filteredDataforFinalTest.Union(filteredDataforRetest).ToList();
                            filteredDataforFinalTest.Remove(null);
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // With final tests only, the result is just the newest record of each
                        // group.
                        filteredDataforFinalTest = filteredData.Where(x => (x.TestPlanId != 1 && ResultPassFailCaution1 == 0) || (x.Result == ResultPassFailCaution1 && ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result))))).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                    }

                    // An empty selection leaves data empty.
                    if (filteredDataforFinalTest != null && filteredDataforFinalTest.Count > 0)
                    {
                        // Final-only rows are built per record rather than per group, because each
                        // test point already has one record here.
                        if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                        {
                            // FailedCount is 1 or 0, taken from this record alone. TotalTest
                            // counts the records that share its test point name, method and
                            // level-one location. SpNames splits the plan name on '#'. FailAverage
                            // divides the record's own ResultValue by 1 when it failed; for a
                            // passing record it is 0/0 in double arithmetic, which gives NaN, but
                            // the FailedCount > 0 filter removes that row. Rows that share
                            // ResultId, level-one location and test type are reduced to the last
                            // one.
                            data = filteredDataforFinalTest.Select(x => new TopFailuresModel
                            {
                                ResultId = x.ResultId,
                                FailedCount = x.Result == failValue ? 1 : 0,
                                TotalTest = filteredDataforFinalTest.Count(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName),
                                TestPointId = x.TestPointUniqueId,
                                TestPointName = x.TestPointName,
                                Id = Convert.ToInt32(x.TesterId),
                                TestTypeName = x.TestMethodName,
                                HierarchicalLocationName = x.HierarchicalLocationName,
                                SpNames = x.TestPlanName.Split('#').ToList(),
                                TestTypeOrder = x.TestTypeOrder,
                                LocationId = Convert.ToInt32(x.LocationId),
                                LevelOneLocationName = x.LevelOneLocationName,
                                FailAverage = Math.Round((double)new[] { x }.Where(r => r.Result == failValue).Select(y => y.ResultValue).Sum() / (x.Result == failValue ? 1 : 0), 1),
                                firstTestGraphResult = filteredDataforFinalTest.Where(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName && !y.Retest).Select(i => i.Result).ToList(),
                                firstTestGraphResultValue = filteredDataforFinalTest.Where(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName && !y.Retest).Select(i => i.ThresholdType == 1 ? i.Result == 1 ? 100 : 500 : i.ResultValue).ToList(),
                                FailThreshold = x.FailThreshold,
                                ThresholdType = x.ThresholdType
                            }).GroupBy(x => new { x.ResultId, x.LevelOneLocationName, x.TestTypeName }).Select(grp => grp.LastOrDefault()).ToList().Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                        else
                        {
                            // With final tests plus first tests or retests, records are grouped by
                            // test point name and method only, across locations. Fields other than
                            // the counts come from each group's first record. For example, four
                            // records with two fails whose ResultValues are 12.4 and 7.0 give
                            // FailedCount 2, TotalTest 4 and FailAverage 9.7. For ThresholdType 1,
                            // the graph values map Result 1 to 100 and any other Result to 500.
                            data = filteredDataforFinalTest.GroupBy(y => new { y.TestPointName, y.TestMethodName }).Select(x => new TopFailuresModel
                            {
                                ResultId = x.FirstOrDefault().ResultId,
                                FailedCount = x.Count(y => y.Result == failValue),
                                TotalTest = x.Count(),
                                TestPointId = x.FirstOrDefault().TestPointUniqueId,
                                TestPointName = x.FirstOrDefault().TestPointName,
                                Id = Convert.ToInt32(x.FirstOrDefault().TesterId),
                                TestTypeName = x.FirstOrDefault().TestMethodName,
                                HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                                SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(),
                                TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                                LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId),
                                LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName,
                                FailAverage = Math.Round((double)x.Where(r => r.Result == failValue).Select(t => t.ResultValue).Sum() / x.Count(y => y.Result == failValue), 1),
                                firstTestGraphResult = x.Where(tp => !tp.Retest).Select(d => d.Result).ToList(),
                                firstTestGraphResultValue = x.Where(tp => !tp.Retest).Select(y => y.ThresholdType == 1 ? y.Result == 1 ? 100 : 500 : y.ResultValue).ToList(),
                                FailThreshold = x.FirstOrDefault().FailThreshold,
                                ThresholdType = x.FirstOrDefault().ThresholdType
                            }).GroupBy(x => new { x.ResultId, x.LevelOneLocationName, x.TestTypeName }).Select(grp => grp.LastOrDefault()).ToList().Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                    }
                }
                else if (!additionalFilter.IncludeOnlyFinalTest || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest))
                {
                    // Both  Or all
                    List<CustomDashBoardView> topResult3 = filteredData
                        .Where(x => ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) &&
                         (
                              // first test only
                              (additionalFilter.IncludeFirstTest == true && additionalFilter.IncludeOnlyRTestFilter == false && x.Retest == false)
                              ||
                              // only retest
                              (additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyRTestFilter == true && x.Retest == true)
                              ||
                              // both
                              (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == true && (x.Retest == true || x.Retest == false))
                              ||
                              (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (x.Retest == true || x.Retest == false))
                         ) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result)))).GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodName }).SelectMany(x => x).ToList();

                    // topResult3 only decides whether any record passes the tester, retest,
                    // location and result checks; the rows themselves are rebuilt from
                    // filteredData below. When no flag is set, topResult3 keeps both first tests
                    // and retests, while the row predicate below keeps only first tests.
                    if (topResult3 != null && topResult3.Count > 0)
                    {
                        // Unlike topResult3, this predicate also requires Result to equal
                        // ResultPassFailCaution1, apart from the TestPlanId bypass. Groups are
                        // keyed by (TestPointName, LocationId, TestMethodName) and mapped in
                        // parallel, and the final sort fixes the order. With no flag set, all
                        // failing records count toward FailedCount and all records toward
                        // TotalTest. With first tests only, only non-retests count; with retests
                        // only, only retests count; with both, every record counts. FailAverage is
                        // the mean ResultValue of the failures counted in FailedCount. SpNames[0]
                        // exists because every group has at least one record.
                        data = filteredData
                            .Where(x => (x.TestPlanId != 1 && ResultPassFailCaution1 == 0) || (x.Result == ResultPassFailCaution1 && ((additionalFilter.TesterId != null && x.TesterId != null && testerList.Contains((int)x.TesterId)) || additionalFilter.TesterId == null) &&
                             (
                                  // first test only
                                  (additionalFilter.IncludeFirstTest == true && additionalFilter.IncludeOnlyRTestFilter == false && x.Retest == false)
                                  ||
                                  // only retest
                                  (additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyRTestFilter == true && x.Retest == true)
                                  ||
                                  // both
                                  (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == true && (x.Retest == true || x.Retest == false))
                                  ||
                                  (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && x.Retest == false)
                             ) && ((additionalFilter.LocationId != null && x.LocationId != null && locationList.Contains((int)x.LocationId)) || additionalFilter.LocationId == null) && (additionalFilter.ResultFilter == null || (additionalFilter.ResultFilter != null && x.Result != null && resultList.Contains((short)x.Result))))).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).AsParallel().Select(x => new TopFailuresModel
                        {
                            FailedCount = x.Count(y => y.Result == failValue &&
                            ((additionalFilter.IncludeOnlyRTestFilter || additionalFilter.IncludeFirstTest || additionalFilter.IncludeOnlyFinalTest) == false && ((y.Retest == true || y.Retest == false))
                            || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == true && (y.Retest == false))
                            || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == true && (y.Retest == false || y.Retest == true))
                            || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (y.Retest == true))
                            || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == true && (y.Retest == true))
                            )),
                            TotalTest = x.Count(y => (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (y.Retest == false || y.Retest == true)) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (y.Retest == false)) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (y.Retest == true)) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == true && (y.Retest == false)) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false && (y.Retest == true)) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == true && (y.Retest == true || y.Retest == false)) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == true && (y.Retest == true))),
                            TestPointId = x.FirstOrDefault().TestPointUniqueId,
                            TestPointName = x.FirstOrDefault().TestPointName,
                            Id = Convert.ToInt32(x.FirstOrDefault().TesterId),
                            TestTypeName = x.FirstOrDefault().TestMethodName,
                            HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                            SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(),
                            TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                            LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId),
                            LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName,
                            FailAverage = Math.Round((double)x.Where(r => r.Result == failValue && ((additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (r.Retest == false || r.Retest == true)) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && r.Retest == true) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == true && r.Retest == false) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false && r.Retest == true) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == true && (r.Retest == true || r.Retest == false)))).Select(t => t.ResultValue).Sum() / x.Count(y => y.Result == failValue && ((additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (y.Retest == false || y.Retest == true)) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && y.Retest == true) || (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == true && y.Retest == false) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == false && y.Retest == true) || (additionalFilter.IncludeOnlyRTestFilter == true && additionalFilter.IncludeFirstTest == true && (y.Retest == true || y.Retest == false)))), 1),
                            firstTestGraphResult = x.Where(tp => !tp.Retest).Select(d => d.Result).ToList(),
                            firstTestGraphResultValue = x.Where(tp => !tp.Retest).Select(y => y.ThresholdType == 1 ? y.Result == 1 ? 100 : 500 : y.ResultValue).ToList(),
                            FailThreshold = x.FirstOrDefault().FailThreshold,
                            ThresholdType = x.FirstOrDefault().ThresholdType,
                        }).Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.SpNames[0]).ThenBy(x => x.TestTypeOrder).ToList();
                    }
                }

                // Get data for location
                if (additionalFilter.LocationId != null && additionalFilter.LocationId != null)
                {
                    // Rows built from a null LocationId carry 0 here, so they are kept only if 0
                    // was added to locationList above. This also drops rows that entered data
                    // through the TestPlanId bypass at a location outside the list.
                    data = data.Where(x => locationList.Contains(x.LocationId)).ToList();
                }

                //remove visual test results
                if (additionalFilter.ResultMin != null || additionalFilter.ResultMax != null)
                {
                    // The comparison upper-cases both sides, so "Visual inspection" rows are
                    // removed in any letter case whenever a min or max bound is set.
                    data = data.Where(x => x.TestTypeName.ToUpper() != "Visual inspection".ToUpper()).ToList();
                }
                // ToList returns a new list, so the caller receives a list separate from data.
                return data.ToList();
            }
            // This is reached only when additionalFilter is null.
            return null;
        }
    }
}
