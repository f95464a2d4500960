/*
 * Builds the top-failures widget list from dashboard rows that are already loaded, by narrowing
 * them with the additional filter and counting failures per test point and method. Optional
 * chemical and min/max narrowing goes through Dashboard, and the location ids come from Locations,
 * which also overwrites LocationId on the filter object the caller passed in. A pass/fail mode
 * derived from both result filters then drives one of two paths. The final-test path picks the
 * latest row per point, location and method, plus first-test or retest rows when those flags are
 * set; the other path keeps rows by the first-test and retest flags alone. Each path turns rows
 * into TopFailuresModel entries, keeps only those whose FailedCount is above 0, and orders them by
 * FailedPercentage descending, then by point name. A last pass drops entries outside the location
 * list and, when a value bound is set, visual inspection entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// The dashboard service.
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Gets the report top failures.
        /// </summary>
        /// <param name="dashboardView">The dashboard view.</param>
        /// <param name="additionalFilter">The additional filter.</param>
        /// <param name="dashboardFilter">The dashboard filter.</param>
        /// <returns>The list of top failures.</returns>
        private List<TopFailuresModel> GetReportTopFailures(List<CustomDashBoardView> dashboardView, AdditionalDashboardFilter additionalFilter, DashboardFilter dashboardFilter)
        {
            // A null additional filter returns null, not an empty list.
            if (additionalFilter != null)
            {
                // Dashboard is used here only for the optional chemical and min/max narrowing just
                // below; all later filtering is done in memory on the returned rows.
                Dashboard dashboard = new Dashboard();
                // This empty list is only a starting value, because both branches of the chemical
                // check below replace it before it is read.
                List<CustomDashBoardView> dashBoardView = new List<CustomDashBoardView>();
                // Each parameter detail becomes a (CategoryId, ParameterId) pair. A null
                // ParameterDetail gives null, while an empty one gives an empty list, and neither
                // starts the chemical filter by itself.
                List<KeyValuePair<int, int>> chemicals = additionalFilter.ParameterDetail != null ? additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;
                // The chemical and min/max filter runs only when at least one parameter or a bound
                // is given. Otherwise the caller's list itself is used, not a copy.
                if ((chemicals != null && chemicals.Count > 0) || additionalFilter.ResultMin != null || additionalFilter.ResultMax != null)
                {
                    // The bounds are passed on even when chemicals is null or empty. For example,
                    // ResultMin 5 with no parameters still calls the filter, with a null chemical
                    // list and a min of 5.
                    dashBoardView = dashboard.ApplyChemicalAndMinMaxFilterOnData(dashboardView, chemicals, additionalFilter.ResultMin, additionalFilter.ResultMax);
                }
                else
                {
                    dashBoardView = dashboardView;
                }

                // testerList stays null without a tester filter. Every later read of testerList
                // sits behind a TesterId null check, so no predicate reaches a null list.
                List<int> testerList = null;
                if (additionalFilter.TesterId != null)
                {
                    testerList = additionalFilter.TesterId.ToList();
                }

                // resultList follows the same rule as testerList: it is read only after a
                // ResultFilter null check, so a null list is never searched.
                List<short> resultList = null;
                if (additionalFilter.ResultFilter != null)
                {
                    resultList = additionalFilter.ResultFilter.ToList();
                }

                // locationList stays null unless LocationId ends up non-null, and each later read
                // of it is guarded by that same LocationId check.
                List<int> locationList = null;
                Locations locations = new Locations();
                // The hierarchy list returned here is changed in place further down, where 0 is
                // inserted at its front before the intersection.
                List<int> lstValidHierarchyIds = locations.GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray);
                // LocationId is always overwritten from the organization and plant array, whatever
                // the caller passed. LocationPlantArray must not be null, because ToList throws on
                // null.
                additionalFilter.LocationId = locations.GetLocationHierarchyIds(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray.ToList()).ToArray();

                // ToArray never returns null, so once the assignment above succeeds this check
                // holds and every location check below is active. An empty id array then rejects
                // every row that has a LocationId, unless 0 is added for that row's location.
                if (additionalFilter.LocationId != null)
                {
                    // ToList makes a separate list, so inserting 0 below changes locationList only
                    // and leaves the LocationId array on the filter without 0.
                    locationList = additionalFilter.LocationId.ToList();
                    // Location 0 is added to the list when the sample plan array contains 1 or is
                    // null, so rows with LocationId 0 survive the location checks.
                    if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1) && locationList != null && !locationList.Contains(0))
                    {
                        // Inserting at index 0 puts location 0 first, and the Contains check
                        // before it keeps it from appearing twice.
                        locationList.Insert(0, 0);
                    }

                    // For example, a sample plan array of {2} meets neither condition, so location
                    // 0 is not added and rows stored under location 0 fail the location checks
                    // unless 0 was already among the hierarchy ids.
                    if (dashboardFilter.SamplePlanArray == null && locationList != null && !locationList.Contains(0))
                    {
                        locationList.Insert(0, 0);
                    }

                    if (lstValidHierarchyIds != null)
                    {
                        // 0 must also be in the valid hierarchy ids, or the Intersect below would
                        // drop the 0 added above. Duplicate 0s are harmless because Intersect
                        // returns distinct values in locationList's order.
                        lstValidHierarchyIds.Insert(0, 0);
                    }

                    // Example: locationList {0, 12, 15} and hierarchy ids {0, 0, 12, 20} give {0,
                    // 12}, so 15 is dropped because it is not in the hierarchy.
                    locationList = locationList.Intersect(lstValidHierarchyIds).ToList();
                }

                // Only the codes 0 and 3 from this mapping change the pass/fail mode below; every
                // other code leaves it at -1 unless 3 is selected in the additional result filter.
                short resultFilter = MapResultFilter(dashboardFilter.ResultFilter);
                // The flag stays false when no additional result filter is given, so the mode then
                // depends only on the mapped resultFilter.
                bool useConfigurablePassFail = false;
                if (additionalFilter.ResultFilter != null)
                {
                    // Any element equal to 3 switches to configurable pass/fail mode, even if
                    // other values are also selected.
                    useConfigurablePassFail = Array.Exists(additionalFilter.ResultFilter, E => E == 3);
                }

                // ResultPassFailCaution controls every Where below. When it is 0, only rows with
                // TestPlanId 1 are checked, and they must have Result 0. All other rows pass
                // without the tester, location or result checks. When it is -1 or 3, every row
                // must have exactly that Result. A null Result never matches.
                short ResultPassFailCaution = -1;
                // For example, ResultFilter {3} with resultFilter 0 gives 3. ResultFilter null
                // with resultFilter 3 gives 3. ResultFilter {1, 2} gives -1 whatever resultFilter
                // is.
                if (useConfigurablePassFail)
                {
                    // With 3 selected but resultFilter neither 0 nor 3, for example 1, the mode
                    // keeps its default of -1.
                    if (resultFilter == 0 || resultFilter == 3)
                    {
                        ResultPassFailCaution = 3;
                    }
                }
                else
                {
                    if (additionalFilter.ResultFilter == null && resultFilter == 0)
                    {
                        // Mode 0 is reached only when the additional result filter is absent, so
                        // in that mode the resultList checks below never run.
                        ResultPassFailCaution = 0;
                    }
                    else if (additionalFilter.ResultFilter == null && resultFilter == 3)
                    {
                        ResultPassFailCaution = 3;
                    }
                }

                // Starting with an empty list means every path that builds no models still returns
                // an empty list rather than null.
                List<TopFailuresModel> failuresModel = new List<TopFailuresModel>();

                // This list gathers the rows chosen by the final-test sub-branches. Each of the
                // three sub-branches assigns it, and the count check further down then decides
                // whether any models are built.
                List<CustomDashBoardView> filteredDataforFinalTest = new List<CustomDashBoardView>();
                // This condition is the same as IncludeOnlyFinalTest && !(IncludeFirstTest &&
                // IncludeOnlyRTestFilter). The else-if further down is its exact complement, so
                // exactly one branch runs. With all three flags set, the branch further down runs,
                // not this one.
                if ((additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter) || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest) || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter))
                {
                    // Final plus first test: the latest row per point, location and method, plus
                    // the first non-retest row of each such group.
                    if (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // The row test here is shared by every final-test query: mode check, then
                        // tester, location and result membership. Rows passing it are grouped by
                        // point name, location and method, and the newest row by ResultDate is
                        // kept for each group.
                        filteredDataforFinalTest = dashBoardView.Where(x =>
                        {
                            if (x.TestPlanId == 1 || ResultPassFailCaution != 0)
                            {
                                if (x.Result == (int)ResultPassFailCaution)
                                {
                                    // The tester check runs only when a tester filter is given.
                                    // Then rows without a TesterId are rejected.
                                    if (additionalFilter.TesterId != null)
                                    {
                                        if (!x.TesterId.HasValue || !testerList.Contains(x.TesterId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.LocationId != null)
                                    {
                                        // Because 0 was inserted into locationList when the sample
                                        // plan rules allowed it, rows with LocationId 0 can pass
                                        // this check even though 0 is not in the LocationId array.
                                        if (!x.LocationId.HasValue || !locationList.Contains(x.LocationId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.ResultFilter != null)
                                    {
                                        // With a result filter, membership in resultList decides
                                        // the row, and a null Result is excluded.
                                        if (!x.Result.HasValue)
                                        {
                                            return false;
                                        }

                                        // Result already equals the mode value here, so the row
                                        // passes only if resultList holds that value too. For
                                        // example, ResultFilter {3} with mode 3 lets a row with
                                        // Result 3 pass.
                                        return resultList.Contains(x.Result.Value);
                                    }

                                    return true;
                                }

                                return false;
                            }

                            // The group key includes LocationId, so the same point and method at
                            // two locations give two latest rows.
                            return true;
                        }).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();

                        // This query applies the same row test but picks, for each group, the
                        // first non-retest row in dashBoardView order rather than the newest by
                        // date.
                        List<CustomDashBoardView> localDashBoardViewWithMaxTest = dashBoardView.Where(x =>
                        {
                            if (x.TestPlanId == 1 || ResultPassFailCaution != 0)
                            {
                                if (x.Result == (int)ResultPassFailCaution)
                                {
                                    if (additionalFilter.TesterId != null)
                                    {
                                        if (!x.TesterId.HasValue || !testerList.Contains(x.TesterId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.LocationId != null)
                                    {
                                        if (!x.LocationId.HasValue || !locationList.Contains(x.LocationId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.ResultFilter != null)
                                    {
                                        if (!x.Result.HasValue)
                                        {
                                            return false;
                                        }

                                        return resultList.Contains(x.Result.Value);
                                    }

                                    return true;
                                }

                                return false;
                            }

                            // FirstOrDefault returns null for a group with no non-retest row; that
                            // null is removed after the Union.
                            return true;
                        }).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.FirstOrDefault(y => y.Retest == false)).ToList();

                        if (filteredDataforFinalTest != null && localDashBoardViewWithMaxTest != null)
                        {
                            // Union collapses every null from groups without a first test into a
                            // single null, so one Remove clears it. Rows picked by both queries
                            // appear once, as judged by the row type's equality.
                            filteredDataforFinalTest = filteredDataforFinalTest.Union(localDashBoardViewWithMaxTest).ToList();
                            filteredDataforFinalTest.Remove(null);
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Final plus retest: the latest row per group plus every retest row.
                        filteredDataforFinalTest = dashBoardView.Where(x =>
                        {
                            // Final plus retest repeats the final-only selection first; the retest
                            // rows are gathered by the query after it and merged in.
                            if (x.TestPlanId == 1 || ResultPassFailCaution != 0)
                            {
                                if (x.Result == (int)ResultPassFailCaution)
                                {
                                    if (additionalFilter.TesterId != null)
                                    {
                                        if (!x.TesterId.HasValue || !testerList.Contains(x.TesterId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.LocationId != null)
                                    {
                                        if (!x.LocationId.HasValue || !locationList.Contains(x.LocationId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.ResultFilter != null)
                                    {
                                        if (!x.Result.HasValue)
                                        {
                                            return false;
                                        }

                                        return resultList.Contains(x.Result.Value);
                                    }

                                    return true;
                                }

                                return false;
                            }

                            return true;
                        }).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();

                        // SelectMany keeps every retest row of every group, so the grouping here
                        // does not reduce the row count; it only changes the order of the rows.
                        List<CustomDashBoardView> localDashBoardViewWithMaxTestForRtest = dashBoardView.Where(x =>
                        {
                            if (x.TestPlanId == 1 || ResultPassFailCaution != 0)
                            {
                                if (x.Result == (int)ResultPassFailCaution)
                                {
                                    if (additionalFilter.TesterId != null)
                                    {
                                        if (!x.TesterId.HasValue || !testerList.Contains(x.TesterId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.LocationId != null)
                                    {
                                        if (!x.LocationId.HasValue || !locationList.Contains(x.LocationId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.ResultFilter != null)
                                    {
                                        if (!x.Result.HasValue)
                                        {
                                            return false;
                                        }

                                        return resultList.Contains(x.Result.Value);
                                    }

                                    return true;
                                }

                                return false;
                            }

                            return true;
                        }).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).SelectMany(x => x.Where(y => y.Retest == true)).ToList();
                        if (filteredDataforFinalTest != null && localDashBoardViewWithMaxTestForRtest != null)
                        {
                            // A latest row that is also a retest row is listed once after the
                            // Union, as judged by the row type's equality.
                            filteredDataforFinalTest = filteredDataforFinalTest.Union(localDashBoardViewWithMaxTestForRtest).ToList();
                            filteredDataforFinalTest.Remove(null);
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Final only: the latest row per point, location and method, by
                        // ResultDate. On equal dates, the earlier row in dashBoardView wins
                        // because OrderByDescending is stable.
                        filteredDataforFinalTest = dashBoardView.Where(x =>
                        {
                            // The row test matches the other final-test queries, so the three
                            // sub-branches differ only in which rows of each group they add.
                            if (x.TestPlanId == 1 || ResultPassFailCaution != 0)
                            {
                                if (x.Result == (int)ResultPassFailCaution)
                                {
                                    if (additionalFilter.TesterId != null)
                                    {
                                        if (!x.TesterId.HasValue || !testerList.Contains(x.TesterId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.LocationId != null)
                                    {
                                        if (!x.LocationId.HasValue || !locationList.Contains(x.LocationId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    if (additionalFilter.ResultFilter != null)
                                    {
                                        if (!x.Result.HasValue)
                                        {
                                            return false;
                                        }

                                        return resultList.Contains(x.Result.Value);
                                    }

                                    return true;
                                }

                                return false;
                            }

                            return true;
                        }).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                    }

                    // With no filtered rows, failuresModel stays an empty list, not null.
                    if (filteredDataforFinalTest != null && filteredDataforFinalTest.Count > 0)
                    {
                        // This repeats the final-only condition. The two mixed final-test cases
                        // fall to the else branch, which aggregates per point name and method
                        // instead of building one model per row.
                        if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                        {
                            // This builds one model per row. TotalTest counts rows sharing the
                            // point name, method and level-one location name, not LocationId.
                            // Models are then reduced to the last one per ResultId, level-one
                            // location and test type. Only rows whose Result equals failValue keep
                            // FailedCount above 0 and remain.
                            failuresModel = filteredDataforFinalTest.Select(x =>
                            new TopFailuresModel
                            {
                                ResultId = x.ResultId,
                                FailedCount = x.Result == (int)failValue ? 1 : 0,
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
                                FailAverage = Math.Round(new[] { x }.Where(r => r.Result == (int)failValue).Sum(y => y.ResultValue).Value / (x.Result == (int)failValue ? 1 : 0), 1),
                                firstTestGraphResult = filteredDataforFinalTest.Where(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName && y.Retest == false).Select(i => i.Result).ToList(),
                                firstTestGraphResultValue = filteredDataforFinalTest.Where(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName && y.Retest == false).Select(i => i.ThresholdType == 1 ? (i.Result == 1 ? 100 : 500) : i.ResultValue).ToList(),
                                FailThreshold = x.FailThreshold,
                                ThresholdType = x.ThresholdType
                            }).GroupBy(x => new { x.ResultId, x.LevelOneLocationName, x.TestTypeName }, (key, grp) => grp.LastOrDefault()).Where(x => x.FailedCount > 0).ToList().OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                        else
                        {
                            // Grouping by point name and method only merges different locations.
                            // Location fields, tester and thresholds come from the group's first
                            // row.
                            failuresModel = filteredDataforFinalTest.GroupBy(x => new { x.TestPointName, x.TestMethodName }, (key, x) => new TopFailuresModel
                            {
                               ResultId = x.ToList().FirstOrDefault().ResultId,
                                FailedCount = x.Count(y => y.Result == (int)failValue),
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
                                FailAverage = Math.Round(x.Where(r => r.Result == (int)failValue).Sum(t => t.ResultValue).Value / x.Count(y => y.Result == (int)failValue), 1),
                                firstTestGraphResult = x.Where(tp => tp.Retest == false).Select(d => d.Result).ToList(),
                                firstTestGraphResultValue = x.Where(tp => tp.Retest == false).Select(y => y.ThresholdType == 1 ? (y.Result == 1 ? 100 : 500) : y.ResultValue).ToList(),
                                FailThreshold = x.FirstOrDefault().FailThreshold,
                                ThresholdType = x.FirstOrDefault().ThresholdType
                            }).GroupBy(x => new { x.ResultId, x.LevelOneLocationName, x.TestTypeName }, (key, grp) => grp.LastOrDefault()).Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                    }
                }
                else
                 if ((!additionalFilter.IncludeOnlyFinalTest || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest)))
                {
                    // grp only decides whether models are built. The models below are computed
                    // again from dashBoardView.
                    List<CustomDashBoardView> grp = dashBoardView.Where(x =>
                    {
                        // The tester check comes first; a row failing it skips the retest,
                        // location and result tests and falls through to the false return further
                        // down.
                        if ((additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value))))
                        {
                            // With only the first-test flag, non-retests pass. With only the
                            // retest flag, retests pass. With both, or with neither, every row
                            // passes; in this branch neither flag implies IncludeOnlyFinalTest is
                            // false.
                            if (((additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && !x.Retest) || (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest) || (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest && ((x.Retest == true) || (x.Retest == false))) || ((!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest) && ((!additionalFilter.IncludeOnlyFinalTest && x.Retest == false) || (x.Retest == true))))
                                    && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value))))
                            {
                                if (additionalFilter.ResultFilter != null)
                                {
                                    if (!x.Result.HasValue)
                                    {
                                        return false;
                                    }
                                   
                                    // As in the final-test queries, a row without a Result is
                                    // excluded once a result filter is given.
                                    return resultList.Contains(x.Result.Value);
                                }

                                return true;
                            }
                        } 
                     // Reached when the tester check fails, or when the retest choice or location
                     // check rejects the row.
                     return false; 
                    }).GroupBy(x => new { TestId = x.ResultId, PointName = x.TestPointUniqueId, x.TestMethodName }, x => x).SelectMany(x => x).ToList();
                
                    // grp is never null because it comes from ToList; it has to hold at least one
                    // row before any model is built.
                    if (grp != null && grp.Count() > 0)
                    {
                        // Models are rebuilt from the full dashBoardView using the mode test,
                        // grouped by point name, location and method. AsParallel builds the models
                        // concurrently, and the sort after ToList makes the final order
                        // independent of the parallel run.
                        failuresModel = dashBoardView.Where(x =>
                        {
                            if (x.TestPlanId == 1 || ResultPassFailCaution != 0)
                            {
                                if (x.Result == (int)ResultPassFailCaution)
                                {
                                    if (additionalFilter.TesterId != null)
                                    {
                                        if (!x.TesterId.HasValue || !testerList.Contains(x.TesterId.Value))
                                        {
                                            return false;
                                        }
                                    }

                                    // As in the gate above, with neither flag and no final test,
                                    // every row is kept here.
                                    if ((additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && !x.Retest) || (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest) || (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest) || (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest))
                                    {
                                        // Location and result checks run only after the retest
                                        // choice admits the row, so a rejected retest row never
                                        // reaches them.
                                        if (additionalFilter.LocationId != null)
                                        {
                                            if (!x.LocationId.HasValue || !locationList.Contains(x.LocationId.Value))
                                            {
                                                return false;
                                            }
                                        }

                                        if (additionalFilter.ResultFilter != null)
                                        {
                                            if (!x.Result.HasValue)
                                            {
                                                return false;
                                            }

                                            return resultList.Contains(x.Result.Value);
                                        }

                                        return true;
                                    }
                                }

                                // Reached when Result differs from the mode value, or when it
                                // matches but the retest choice rejects the row.
                                return false;
                            }

                            return true;
                        }).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).
                    AsParallel().Select(x =>
                      { 
                          // With only the first-test flag, both counts consider non-retest rows
                          // only: a group holding 3 first tests, 1 of them equal to failValue,
                          // gives FailedCount 1 and TotalTest 3 whatever retest rows it holds.
                          // FailAverage divides the ResultValue sum of the counted failing rows by
                          // that count and rounds to one decimal, so values 4.0 and 5.5 give 9.5 /
                          // 2 = 4.75, shown as 4.8. Graph values map ThresholdType 1 rows to 100
                          // when Result is 1 and to 500 otherwise, and use ResultValue for other
                          // threshold types.
                          return new TopFailuresModel
                          {
                            FailedCount = x.Count(y => y.Result == (int)failValue && (additionalFilter.IncludeOnlyRTestFilter ? (additionalFilter.IncludeFirstTest || y.Retest) : ((!additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest) || !y.Retest))),
                            TotalTest = x.Count(y => (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest) ? ((y.Retest == true) || (y.Retest == false)) :
                                                     (!additionalFilter.IncludeOnlyRTestFilter ? (y.Retest == false) :
                                                     (additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest) ? (y.Retest == true) : ((y.Retest == true) || (y.Retest == false)))),
                            TestPointId = x.FirstOrDefault().TestPointUniqueId,
                            TestPointName = x.FirstOrDefault().TestPointName,
                            Id = Convert.ToInt32(x.FirstOrDefault().TesterId),
                            TestTypeName = x.FirstOrDefault().TestMethodName,
                            HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                            SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(),
                            TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                            LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId),
                            LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName,
                            FailAverage = Math.Round(x.Where(r => r.Result == (int)failValue && (additionalFilter.IncludeOnlyRTestFilter ? (additionalFilter.IncludeFirstTest || r.Retest) : ((!additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest) || !r.Retest))).Sum(t => t.ResultValue).Value / x.Count(y => y.Result == (int)failValue && (additionalFilter.IncludeOnlyRTestFilter ? (additionalFilter.IncludeFirstTest || y.Retest) : ((!additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest) || !y.Retest))), 1),
                            firstTestGraphResult = x.Where(tp => (tp.Retest == false)).Select(d => d.Result).ToList(),
                            firstTestGraphResultValue = x.Where(tp => (tp.Retest == false)).Select(y => y.ThresholdType == 1 ? (y.Result == 1 ? 100 : 500) : y.ResultValue).ToList(),
                            FailThreshold = x.FirstOrDefault().FailThreshold,
                            ThresholdType = x.FirstOrDefault().ThresholdType
                         };
                        }).Where(x => x.FailedCount > 0).ToList()
                        .OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.SpNames[0]).ThenBy(x => x.TestTypeOrder).ToList();
                    }
                }

                // Models are filtered again by location. In grouped branches LocationId comes from
                // the group's first row, so one excluded first row drops the whole group.
                if (additionalFilter.LocationId != null)
                {
                    // Convert.ToInt32 turns a null row LocationId into 0, so such a model survives
                    // here whenever 0 was inserted into locationList.
                    failuresModel = failuresModel.Where(x => locationList.Contains(x.LocationId)).ToList();
                }
             
                // When a min or max bound is set, visual inspection entries are dropped. The
                // comparison ignores case through ToUpper.
                if (additionalFilter.ResultMin != null || additionalFilter.ResultMax != null)
                {
                    // Both sides are upper-cased before comparing, so a TestTypeName of "VISUAL
                    // INSPECTION" or "visual Inspection" is removed as well.
                    failuresModel = failuresModel.Where(x => x.TestTypeName.ToUpper() != "Visual inspection".ToUpper()).ToList();
                }

                // ToList returns a new list, so callers cannot change failuresModel through it.
                return failuresModel.ToList();
            }

            return null;
        }
    }
}
