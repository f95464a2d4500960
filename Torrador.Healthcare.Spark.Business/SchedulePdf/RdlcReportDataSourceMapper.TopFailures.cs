/*
 * Turns dashboard result rows into a ranked list of TopFailuresModel entries, grouped by test
 * point and test method, holding fail counts, totals, average failing values and first-test graph
 * series. Rows first pass an optional chemical-parameter and min/max step, then tester, location
 * and result lists and a target result code built from additionalFilter and dashboardFilter. Every
 * filter lambda captures these locals, so they must be set before the branches run. The
 * final-test, first-test and retest flags choose one of two branches: final-test reductions keep
 * the newest row per group plus the chosen first tests or retests, while the other branch counts
 * rows by their retest flag. Only entries with at least one failure are kept, sorted by
 * FailedPercentage descending, then narrowed by location and, when result bounds are set, stripped
 * of visual inspection tests.
 */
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
        /// Returns null when additionalFilter is null and otherwise a new list, which may be empty.
        /// Whenever additionalFilter is given, dashboardFilter is read without a null check, so the
        /// two must be supplied together.
        /// </summary>
        public static List<TopFailuresModel> GetTopFailures(List<CustomDashBoardView> dashboardView, bool isViewAll = false, AdditionalDashboardFilter additionalFilter = null, bool fromReport = false, DashboardFilter dashboardFilter = null)
        {
            if (additionalFilter != null)
            {
                // The Dashboard data object serves only the chemical and min/max filter call
                // below.
                Data.Dashboard objDashboard = new Data.Dashboard();
                List<CustomDashBoardView> filteredView = new List<CustomDashBoardView>();
                // Each ParameterDetail entry becomes a (CategoryId, ParameterId) pair; a null
                // ParameterDetail leaves the list null, which the next check treats the same as an
                // empty one.
                List<KeyValuePair<int, int>> chemicalComponentsList = additionalFilter.ParameterDetail != null ? additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;
                // The chemical and min/max step runs only when some parameter pair or a result
                // bound is given; otherwise filteredView is the caller's list itself, not a copy.
                if ((chemicalComponentsList != null && chemicalComponentsList.Count > 0) || (additionalFilter.ResultMin.HasValue || additionalFilter.ResultMax.HasValue))
                {
                    filteredView = objDashboard.ApplyChemicalAndMinMaxFilterOnData(dashboardView, chemicalComponentsList, additionalFilter.ResultMin, additionalFilter.ResultMax);
                }
                else
                {
                    filteredView = dashboardView;
                }

                // The tester, result and location lists stay null when their filter is absent;
                // every predicate checks the matching additionalFilter array for null first, so a
                // null list is never searched.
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

                List<int> locationList = null;
                if (additionalFilter.LocationId != null)
                {
                    // Copying the array into a list lets 0 be inserted below without changing the
                    // filter's own array.
                    locationList = additionalFilter.LocationId.ToList();
                    // 0 is put first when the sample plans include 1 or when no sample plans are
                    // set; a 0 already sent by the caller is not added twice.
                    if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1) && locationList != null && !locationList.Contains(0))
                    {
                        locationList.Insert(0, 0);
                    }

                    if (dashboardFilter.SamplePlanArray == null && locationList != null && !locationList.Contains(0))
                    {
                        locationList.Insert(0, 0);
                    }

                    // The selection is narrowed to the location hierarchy returned for the
                    // organization and plant selection, with 0 added on that side too so a 0 kept
                    // above survives the intersection.
                    List<int> userLocationIdList = new Data.Locations().GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray);
                    if (userLocationIdList != null)
                    {
                        userLocationIdList.Insert(0, 0);
                    }

                    // Intersect also drops duplicates. Example: LocationId {5, 7}, SamplePlanArray
                    // null and a hierarchy of {5, 9} give {0, 5, 7} intersected with {0, 5, 9},
                    // which is {0, 5}.
                    locationList = locationList.Intersect(userLocationIdList).ToList();
                }

                // dashboardFilter is read here whenever additionalFilter is set, whatever else is
                // filtered.
                short mappedResultFilter = MapResultFilter(dashboardFilter.ResultFilter);

                var CautionResultCheck = false;

                if (additionalFilter.ResultFilter != null)
                {
                    // Caution counts as selected when any ResultFilter entry equals the Caution
                    // enum value.
                    CautionResultCheck = Array.Exists(additionalFilter.ResultFilter, E => E == (int)ResultFilter.Caution);
                }

                // The result code that filtered rows must match. It stays -1 when caution is
                // chosen but the mapped filter is neither 0 nor 3, or when a ResultFilter without
                // caution is given. Example: ResultFilter null with a mapped value of 3 gives 3;
                // ResultFilter {Caution} with a mapped value of 0 also gives 3.
                short ResultPassFailCaution = -1;

                if (CautionResultCheck)
                {
                    if (mappedResultFilter == 0 || mappedResultFilter == 3)
                    {
                        ResultPassFailCaution = 3;
                    }
                }
                else
                {
                    if (additionalFilter.ResultFilter == null)
                    {
                        if (mappedResultFilter == 0)
                        {
                            ResultPassFailCaution = 0;
                        }
                        else if (mappedResultFilter == 3)
                        {
                            ResultPassFailCaution = 3;
                        }
                    }
                }

                List<TopFailuresModel> filteredDataFromDashboardView;
                filteredDataFromDashboardView = new List<TopFailuresModel>();
                // Stays empty unless one of the final-test branches fills it.
                var filteredDataforFinalTest = new List<CustomDashBoardView>();

                #region Apply Filter 
                // Final-test mode with at most one of first tests and retests comes here; no final
                // test, or final test with both, goes to the else branch, so every flag
                // combination reaches exactly one branch. Each row predicate works alike: a
                // statistical-sample row, or any row when ResultPassFailCaution is not 0, must
                // have Result equal to that code and pass the tester, location and result lists.
                // With the code at 0, other rows are kept unfiltered; with -1, only rows whose
                // Result is -1 pass.
                if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)))
                {
                    if (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Final plus first tests: the newest row by ResultDate of each test point,
                        // location and method group is joined by that group's first non-retest row
                        // in source order, so a group can add two rows.
                        filteredDataforFinalTest = filteredView.Where(x => ((x.TestPlanId == (int)TestPlan.StatisticalSample) || ResultPassFailCaution != 0)
                    ? (x.Result == ResultPassFailCaution
                     && (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                     && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                     && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))) : true)
                      .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();

                        var filteredDataforFinalTestSecond = filteredView.Where(x => ((x.TestPlanId == (int)TestPlan.StatisticalSample) || ResultPassFailCaution != 0)
                    ? (x.Result == ResultPassFailCaution
                     && (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                     && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                     && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))) : true)
                      .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.FirstOrDefault(y => !y.Retest)).ToList();
                        if (filteredDataforFinalTest != null && filteredDataforFinalTestSecond != null)
                        {
                            // Union removes rows that are both the newest and the first of their
                            // group, using the type's equality. A group of retests only has no
                            // first test, and Union keeps at most one such null, so a single Remove
                            // clears it.
                            filteredDataforFinalTest = filteredDataforFinalTest.Union(filteredDataforFinalTestSecond).ToList();
                            filteredDataforFinalTest.Remove(null);
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Final plus retests: the newest row of each group together with every
                        // retest row of that group; when the newest row is itself a retest, Union
                        // keeps it once.
                        filteredDataforFinalTest = filteredView.Where(x => ((x.TestPlanId == (int)TestPlan.StatisticalSample) || ResultPassFailCaution != 0)
                    ? (x.Result == ResultPassFailCaution
                     && (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                     && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                     && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))) : true)
                      .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();

                        var filteredDataforFinalTestSecond = filteredView.Where(x => ((x.TestPlanId == (int)TestPlan.StatisticalSample) || ResultPassFailCaution != 0)
                       ? (x.Result == ResultPassFailCaution
                        && (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                        && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                        && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))) : true)
                         .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.Where(y => y.Retest)).ToList();
                        if (filteredDataforFinalTest != null && filteredDataforFinalTestSecond != null)
                        {
                            filteredDataforFinalTest = filteredDataforFinalTest.Union(filteredDataforFinalTestSecond.SelectMany(x => x)).ToList();
                            filteredDataforFinalTest.Remove(null);
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Final only: just the newest row of each group, by ResultDate.
                        filteredDataforFinalTest = filteredView.Where(x => ((x.TestPlanId == (int)TestPlan.StatisticalSample) || ResultPassFailCaution != 0)
                    ? (x.Result == ResultPassFailCaution
                     && (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                     && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                     && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))) : true)
                      .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                    }

                    // When the reduction left no rows, nothing is mapped and the result stays the
                    // empty list made above.
                    if (filteredDataforFinalTest != null && filteredDataforFinalTest.Count > 0)
                    {
                        // Final-only mode maps each kept row on its own; the two mixed modes group
                        // rows by test point and method name first.
                        if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                        {
                            // Each row becomes one model with FailedCount 1 or 0, TotalTest
                            // counting kept rows with its test point, method and first-level
                            // location names, and SpNames split from TestPlanName on '#'.
                            // FailAverage divides in double arithmetic by that 0 or 1, so a
                            // passing row gets NaN rather than an error and is later dropped by
                            // FailedCount > 0. The graph lists use matching non-retest rows,
                            // plotting ThresholdType 1 rows as 100 when Result is 1 and 500
                            // otherwise. After regrouping by ResultId, location and type name,
                            // each group's last model is kept.
                            filteredDataFromDashboardView = filteredDataforFinalTest
                             .Select(x => new TopFailuresModel { ResultId = x.ResultId, FailedCount = x.Result == failValue ? 1 : 0, TotalTest = filteredDataforFinalTest.Count(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName), TestPointId = x.TestPointUniqueId, TestPointName = x.TestPointName, Id = x.TesterId.Value, TestTypeName = x.TestMethodName, HierarchicalLocationName = x.HierarchicalLocationName, SpNames = x.TestPlanName.Split('#').ToList(), TestTypeOrder = x.TestTypeOrder, LocationId = Convert.ToInt32(x.LocationId), LevelOneLocationName = x.LevelOneLocationName, FailAverage = Math.Round(Convert.ToDouble(new[] { x }.Where(r => r.Result == failValue).Select(y => y.ResultValue).Sum()) / (x.Result == failValue ? 1 : 0), 1), firstTestGraphResult = filteredDataforFinalTest.Where(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName && !y.Retest).Select(i => i.Result).ToList(), firstTestGraphResultValue = filteredDataforFinalTest.Where(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName && !y.Retest).Select(i => i.ThresholdType == 1 ? (i.Result == 1 ? 100 : 500) : i.ResultValue).ToList(), FailThreshold = x.FailThreshold, ThresholdType = x.ThresholdType })
                         .GroupBy(grp => new { grp.ResultId, grp.LevelOneLocationName, grp.TestTypeName })
                         .Select(grp => grp.LastOrDefault()).ToList().Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                        else
                        {
                            // Grouping by test point and method name only merges rows from
                            // different locations, and the location fields come from each group's
                            // first row, whose TesterId must have a value. FailedCount counts rows
                            // whose Result equals failValue, TotalTest counts all rows, and
                            // FailAverage is the failing rows' mean ResultValue rounded to one
                            // decimal. Example: four rows with two fails of 8 and 11 give
                            // FailedCount 2, TotalTest 4 and FailAverage 9.5.
                            filteredDataFromDashboardView = filteredDataforFinalTest
                             .GroupBy(y => new { y.TestPointName, y.TestMethodName })
                             .Select(x => new TopFailuresModel { ResultId = x.FirstOrDefault().ResultId, FailedCount = x.Count(y => y.Result == failValue), TotalTest = x.Count(), TestPointId = x.FirstOrDefault().TestPointUniqueId, TestPointName = x.FirstOrDefault().TestPointName, Id = x.FirstOrDefault().TesterId.Value, TestTypeName = x.FirstOrDefault().TestMethodName, HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName, SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(), TestTypeOrder = x.FirstOrDefault().TestTypeOrder, LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId), LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName, FailAverage = Math.Round(x.Where(r => r.Result == failValue).Select(t => t.ResultValue).Sum().Value / x.Count(y => y.Result == failValue), 1), firstTestGraphResult = x.Where(tp => !tp.Retest).Select(d => d.Result).ToList(), firstTestGraphResultValue = x.Where(tp => !tp.Retest).Select(y => y.ThresholdType == 1 ? (y.Result == 1 ? 100 : 500) : y.ResultValue).ToList(), FailThreshold = x.FirstOrDefault().FailThreshold, ThresholdType = x.FirstOrDefault().ThresholdType })
                             .GroupBy(grp => new { grp.ResultId, grp.LevelOneLocationName, grp.TestTypeName })
                             .Select(grp => grp.LastOrDefault()).ToList().Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                    }
                }
                else if (!additionalFilter.IncludeOnlyFinalTest || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest))
                {
                    // This list is only tested for being non-empty, since grouping and flattening
                    // keep every matching row. Rows are picked by retest flag: first tests when
                    // IncludeFirstTest alone is on, retests when IncludeOnlyRTestFilter alone is
                    // on, and all rows when both are on or when none of the three flags is.
                    List<CustomDashBoardView> filteredDataForNoReTestNoFinalTest = filteredView.Where(x => (((additionalFilter.TesterId == null) || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                     && ((additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && x.Retest == false) || (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest == true) || (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest && (x.Retest == false || x.Retest == true)) || (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest && (x.Retest == false || x.Retest == true)))
                     && ((additionalFilter.LocationId == null) || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                     && ((additionalFilter.ResultFilter == null) || (x.Result.HasValue && resultList.Contains(x.Result.Value)))))
                      .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodName })
                        .SelectMany(x => x).ToList();

                    // Models are built only when the check above finds rows. They come from
                    // filteredView again through the shared predicate, whose retest clause keeps
                    // only first tests when none of the three flags is on.
                    if (filteredDataForNoReTestNoFinalTest != null && filteredDataForNoReTestNoFinalTest.Count > 0)
                    {
                        // FailedCount, TotalTest and FailAverage share one retest choice: all rows
                        // when no flag is on, first tests when IncludeOnlyRTestFilter is off,
                        // retests when it alone is on, and all rows when it and IncludeFirstTest
                        // are both on. Example: with IncludeFirstTest alone, three first tests
                        // (one failing) and two failing retests give FailedCount 1 and TotalTest
                        // 3. The graph lists always use first tests. PLINQ may yield groups in any
                        // order, so only the final sort sets the output order; SpNames[0] exists
                        // because every group has a row.
                        filteredDataFromDashboardView = filteredView.Where(x => ((x.TestPlanId == (int)TestPlan.StatisticalSample) || ResultPassFailCaution != 0)
                        ? (x.Result == ResultPassFailCaution
                         && (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                         && (additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && x.Retest == false || (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest == true) || (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest && (x.Retest == false || x.Retest == true)) || (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest && x.Retest == false))
                         && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                         && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))) : true)
                        .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName })
                        .AsParallel()
                        .Select(x => new TopFailuresModel

                        {
                            FailedCount = x.Count(y => y.Result == failValue && (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest ? true : !additionalFilter.IncludeOnlyRTestFilter ? y.Retest == false : additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest ? y.Retest == true : true)),
                            TotalTest = x.Count(y => !additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest ? true : !additionalFilter.IncludeOnlyRTestFilter ? y.Retest == false : additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest ? y.Retest == true : true),
                            TestPointId = x.FirstOrDefault().TestPointUniqueId,
                            TestPointName = x.FirstOrDefault().TestPointName,
                            Id = x.FirstOrDefault().TesterId.Value,
                            TestTypeName = x.FirstOrDefault().TestMethodName,
                            HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                            SpNames = x.Select(y => (y.TestPlanName)).Distinct().OrderBy(y => y).ToList(),
                            TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                            LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId),
                            LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName,
                            FailAverage = Math.Round(x.Where(r => r.Result == failValue && (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest ? true : !additionalFilter.IncludeOnlyRTestFilter ? r.Retest == false : additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest ? r.Retest == true : true)).Select(t => t.ResultValue).Sum().Value / x.Count(y => y.Result == failValue && (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest ? true : !additionalFilter.IncludeOnlyRTestFilter ? y.Retest == false : additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest ? y.Retest == true : true)), 1),
                            firstTestGraphResult = x.Where(tp => tp.Retest == false).Select(d => d.Result).ToList(),
                            firstTestGraphResultValue = x.Where(tp => tp.Retest == false).Select(y => y.ThresholdType == (int)Common.ThresholdTypeDisplay.PassFail ? (y.Result == (int)Common.TestResult.Fail ? 100 : 500) : y.ResultValue).ToList(),
                            FailThreshold = x.FirstOrDefault().FailThreshold,
                            ThresholdType = x.FirstOrDefault().ThresholdType
                        }).Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.SpNames[0]).ThenBy(x => x.TestTypeOrder).ToList();
                    }
                }
                #endregion

                // The location list is applied again to the finished models, which also removes
                // models built from rows the predicates let through unfiltered.
                if (additionalFilter.LocationId != null)
                {
                    filteredDataFromDashboardView = filteredDataFromDashboardView.Where(x => locationList.Contains(x.LocationId)).ToList();
                }

                if (additionalFilter.ResultMin.HasValue || additionalFilter.ResultMax.HasValue)
                {
                    // When a result bound is set, models whose test type name is Visual inspection
                    // are removed, compared case-insensitively by upper-casing both sides.
                    filteredDataFromDashboardView = filteredDataFromDashboardView.Where(x => x.TestTypeName.ToUpper() != "Visual inspection".ToUpper()).ToList();
                }

                // The caller receives a fresh copy of the ranked models.
                return filteredDataFromDashboardView.ToList();
            }

            // Without additional filters the result is null, not an empty list, so callers must
            // tell the two apart.
            return null;
        }

    }

}
