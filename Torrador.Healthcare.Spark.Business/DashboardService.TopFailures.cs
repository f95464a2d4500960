/*
 * Builds the list of top test failures from rows of CustomDashBoardView, for either the dashboard
 * or a report. GetTopFailures takes the report path only when fromReport is true and an
 * AdditionalDashboardFilter is given; it takes the dashboard path when fromReport is false. The
 * report path narrows rows by chemical parameter and result range, resolves location ids through
 * Locations, and picks rows by the first-test, retest and final-test checkboxes. It then totals
 * failures per test point and method and returns at most five models. The dashboard path counts
 * failures among non-retest rows per test point, location and method. Both paths count a row as
 * failed when its Result equals the class-level failValue, drop groups with no failures and sort
 * by failure percentage, then test point name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Business
{
    using System.Security.Cryptography;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using System.Collections.Concurrent;

    /// <summary>
    /// DashboardService class
    /// </summary>
    public partial class DashboardService : IDashboardService
    {

        #region private methods
        //Fetches top failures
        private List<TopFailuresModel> GetTopFailures(List<CustomDashBoardView> dashboardView, bool isViewAll = false, AdditionalDashboardFilter additionalFilter = null, bool fromReport = false, DashboardFilter dashboardFilter = null)
        {

            #region Goto report - Both done

            // The report path needs both a filter and fromReport true. With fromReport true and a
            // null filter, control falls to the else below and returns null. dashboardFilter must
            // be non-null here, because its organization, plant, sample plan and result filter are
            // read without checks.
            if (additionalFilter != null && fromReport)
            {
                Dashboard dataaccessDashboard = new Dashboard();
                List<CustomDashBoardView> filteredData = new List<CustomDashBoardView>();

                #region First round of filter - Chemical & Min-Max
                // Each selected parameter becomes a (CategoryId, ParameterId) pair. A null
                // ParameterDetail gives a null list rather than an empty one, and the next check
                // treats both the same as no parameters.
                List<KeyValuePair<int, int>> parameterFilters = additionalFilter.ParameterDetail != null ? additionalFilter.ParameterDetail.AsParallel().Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;

                // Filtering runs when at least one parameter pair exists or either bound of the
                // result range is set. A minimum alone or a maximum alone is enough.
                if (((parameterFilters != null && parameterFilters.Count > 0) || (additionalFilter.ResultMin != null || additionalFilter.ResultMax != null)))
                {
                    filteredData = dataaccessDashboard.ApplyChemicalAndMinMaxFilterOnData(dashboardView, parameterFilters, additionalFilter.ResultMin, additionalFilter.ResultMax);
                    // IF both condition fails , then we don't need to filter data over chemical, as there's no previous filter.
                } 
                else
                {
                    // With no chemical or range filter, the input list itself is used rather than
                    // a copy; the steps below only read from it.
                    filteredData = dashboardView;
                }
                #endregion


                #region Create list of filters 
                // A null list means that filter is off. The row predicates below test the array on
                // additionalFilter for null before they use these lists.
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
                #endregion

                #region Generate Location List

                // Getting Lowest location id of particular Test Plan for particular SamplePlan
                List<int> locationList = null;
                Locations locationService = new Locations();
                // Candidate lowest-level location ids for the organization and the selected
                // plants. Only ids that are also in this list survive the intersection below.
                List <int>lowestlocationidList = locationService.GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray);
                // LocationId on the passed filter is overwritten with the hierarchy ids for the
                // organization and plants. Any location ids the caller set are replaced, and the
                // caller's object is changed.
                additionalFilter.LocationId = locationService.GetLocationHierarchyIds(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray.ToList()).ToArray();
                if (additionalFilter.LocationId != null)
                {
                     // ToList makes a new list, so inserting 0 below leaves
                     // additionalFilter.LocationId unchanged.
                     locationList = additionalFilter.LocationId.ToList();

                    // Id 0 is put at the front when the Location test plan is among the selected
                    // sample plans. The Contains check keeps 0 from being added twice.
                    if ((dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains((int)TestPlan.Location)) && locationList != null && !locationList.Contains(0))
                    {
                        locationList.Insert(0, 0);
                    }
                    
                    // If sample plan filter is not selected, same logic as above kept
                    if (dashboardFilter.SamplePlanArray == null && locationList !=null && !locationList.Contains(0))
                    {
                        locationList.Insert(0, 0);
                    }
                    
                    // Included 0 Id , which push the level 2 assigned results location to Level 1.
                    if (lowestlocationidList != null)
                    {
                        // This 0 is needed on both sides: without it, the intersection below would
                        // drop the 0 added to locationList.
                        lowestlocationidList.Insert(0, 0);
                    }
                   
                    // Intersect keeps ids found in both lists, without duplicates, in
                    // locationList's order. Example: locationList [0, 5, 7, 9] and
                    // lowestlocationidList [0, 7, 9, 12] give [0, 7, 9].
                    locationList = locationList.Intersect(lowestlocationidList).ToList();
                }
                #endregion Generate Location List
                // The main dashboard's result filter is reduced to one short code by
                // MapResultFilter. It is then compared with the ResultFilterValues codes below.
                short passFailFilter = MapResultFilter(dashboardFilter.ResultFilter);

                // If user wants only failed ( we need to check both without Caution and with caution).
                bool ISCautionSelected = false;
                if (additionalFilter.ResultFilter != null)
                {
                    // Caution counts as selected when any entry of the report's result filter
                    // equals the Caution code.
                    ISCautionSelected = Array.Exists(additionalFilter.ResultFilter, E => E == (short)ResultFilterValues.Caution);
                }

                // ResultPassFailCaution drives the row predicates below. AllTest lets every row
                // outside the Location test plan through with no tester, location or result check.
                // Any other value requires the row's Result to equal it. -1 stays when none of the
                // cases below applies. Example: Caution selected with passFailFilter
                // PassedandCaution gives PassedandCaution, while a result filter without Caution
                // leaves -1.
                short ResultPassFailCaution = -1;
                if (ISCautionSelected)
                {
                    // Caution combined with any pass-fail filter other than AllTest or
                    // PassedandCaution leaves the code at -1.
                    if (passFailFilter == (short)ResultFilterValues.AllTest || passFailFilter == (short)ResultFilterValues.PassedandCaution)
                    {
                        ResultPassFailCaution = (short)ResultFilterValues.PassedandCaution;
                    }
                }
                else if (additionalFilter.ResultFilter == null && passFailFilter == (short)ResultFilterValues.AllTest)
                {
                    ResultPassFailCaution = (short)ResultFilterValues.AllTest; // For all
                }
                else if (additionalFilter.ResultFilter == null && passFailFilter == (short)ResultFilterValues.PassedandCaution)
                {
                    ResultPassFailCaution = (short)ResultFilterValues.PassedandCaution;
                }

                // Stays empty when no branch below fills it, in which case the method returns an
                // empty list.
                List<TopFailuresModel> finalTopFailuresModelListWithTopFilterCondition = new List<TopFailuresModel>();

                /* Second round of filter - Creation of filtered data, irrespective of SpType
                - If final test filter is on, then first pick up the data without Retest flag(visual,electrical), with retest flag. Be careful while joining data.
                - if rTest filter is on, then only pick up the data with Retest flag (mec,manner).
                - if First test filter is on, it can be picked up at the last, as there will not be any queries with case of RTest with Final test filter.
                - if none of the checkbox is on , then include all the TestMethod results including retest also.
                */

                List<CustomDashBoardView> filteredDataforFinalTest = new List<CustomDashBoardView>();
                // Final-test branch: taken when the final-test box is on and the other two boxes
                // are not both on. All three on, or final test off, goes to the default branch
                // further down.
                if ((additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter) ||
                    (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest) ||
                    (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter))
                {
                    // Final test plus first test: joins the latest result of each group with the
                    // first non-retest result of each group.
                    if (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Per test point, location and method, only the row with the latest
                        // ResultDate is kept, so each group yields one final result.
                        filteredDataforFinalTest = filteredData.Where(x => (x.TestPlanId != (int)TestPlan.Location && ResultPassFailCaution == (short)ResultFilterValues.AllTest)
                         || (x.Result == ResultPassFailCaution
                         && (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)
                         && (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                         && (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null))
                         ).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                        // Uses the same filter and grouping, but takes the first row in each group
                        // whose Retest is false. A group with no such row gives null.
                        List<CustomDashBoardView> rnewfilteredData = filteredData.Where(x => (x.TestPlanId != (int)TestPlan.Location && ResultPassFailCaution == (short)ResultFilterValues.AllTest)
                         || (x.Result == ResultPassFailCaution
                         && (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)
                         && (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                         && (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null))
                         ).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.FirstOrDefault(y => y.Retest == false)).ToList();


                        if (filteredDataforFinalTest != null)
                        {
                            if(rnewfilteredData != null)
                            {
                                // Union merges the latest rows with the first-test rows and drops
                                // entries that are equal under the row type's default equality. At
                                // most one null can therefore remain, and the single Remove(null)
                                // clears it.
                                filteredDataforFinalTest = filteredDataforFinalTest.Union(rnewfilteredData).ToList();
                                filteredDataforFinalTest.Remove(null);
                            }
                        }

                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Same latest-row-per-group selection as in the final-plus-first branch,
                        // run in parallel.
                        filteredDataforFinalTest = filteredData.AsParallel().Where(x => (x.TestPlanId != (int)TestPlan.Location && ResultPassFailCaution == (short)ResultFilterValues.AllTest)
                         || (x.Result == ResultPassFailCaution
                         && (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)

                         && (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                         && (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null))
                         ).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();

                        // Adds every retest row of each group rather than one per group. A group
                        // can therefore add several retests besides its latest row.
                        List<CustomDashBoardView> rnewfilteredData = filteredData.AsParallel().Where(x => (x.TestPlanId != (int)TestPlan.Location && ResultPassFailCaution == (short)ResultFilterValues.AllTest)
                         || (x.Result == ResultPassFailCaution
                         && (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)

                         && (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                         && (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null))
                         ).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.Where(y => y.Retest == true)).SelectMany(y => y).ToList();
                        if (filteredDataforFinalTest != null)
                        {
                            if (rnewfilteredData != null)
                            {

                                // A latest row that is also a retest is not added twice, because
                                // Union drops entries that compare equal.
                                filteredDataforFinalTest = filteredDataforFinalTest.Union(rnewfilteredData).ToList();
                                filteredDataforFinalTest.Remove(null);
                            }
                        }
                    }
                    else if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                    {
                        // Final test alone: only the latest row of each test point, location and
                        // method group is kept.
                        filteredDataforFinalTest = filteredData.AsParallel().Where(x => (x.TestPlanId != (int)TestPlan.Location && ResultPassFailCaution == (short)ResultFilterValues.AllTest)
                        || (x.Result == ResultPassFailCaution
                        && (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)

                        && (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                        && (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null))
                        ).GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName }).Select(x => x.OrderByDescending(y => y.ResultDate).FirstOrDefault()).ToList();
                    }

                    // Final test  query
                    if (filteredDataforFinalTest != null && filteredDataforFinalTest.Count > 0)
                    {
                        // With final test alone, each row becomes its own model, and totals are
                        // counted over the reduced list.
                        if (additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
                        {
                            // FailedCount is 1 or 0 for the row itself. TotalTest counts rows in
                            // filteredDataforFinalTest that share its test point name, method name
                            // and level-one location. SpNames splits the plan name on '#'. The
                            // grouping by ResultId, level-one location and method keeps the last
                            // model of each group, and only failed models remain. Example: four
                            // latest rows for one point, method and level-one location, one of
                            // them failed, give one model with FailedCount 1 and TotalTest 4.
                            finalTopFailuresModelListWithTopFilterCondition = filteredDataforFinalTest.AsParallel()
                                .Select(
                                                                x => new TopFailuresModel()
                                                                {
                                                                    ResultId = x.ResultId,

                                                                    FailedCount = x.Result == failValue ? 1 : 0,
                                                                    TotalTest = filteredDataforFinalTest.Count(y => y.TestPointName == x.TestPointName && y.TestMethodName == x.TestMethodName && y.LevelOneLocationName == x.LevelOneLocationName),
                                                                    TestPointId = x.TestPointUniqueId,
                                                                    TestPointName = x.TestPointName,
                                                                    Id = x.TesterId.GetValueOrDefault(),
                                                                    TestTypeName = x.TestMethodName,
                                                                    HierarchicalLocationName = x.HierarchicalLocationName,
                                                                    SpNames = x.TestPlanName.Split('#').ToList(),
                                                                    TestTypeOrder = x.TestTypeOrder,
                                                                    LocationId = Convert.ToInt32(x.LocationId),
                                                                    LevelOneLocationName = x.LevelOneLocationName,
                                                                }).
                                                                // we don't want row wise data, hence need to group it.
                                                                 GroupBy(x => new { x.ResultId, x.LevelOneLocationName, x.TestTypeName }).Select(grp => grp.LastOrDefault()).ToList().
                                                Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                        else
                        {
                            // Grouping here is by test point name and method only, so results from
                            // all locations of one point merge. ResultId, tester, location and
                            // names come from the group's first row; a row without a TesterId
                            // gives 0.
                            finalTopFailuresModelListWithTopFilterCondition = filteredDataforFinalTest
                                .GroupBy(y => new { y.TestPointName, y.TestMethodName })
                                .AsParallel()
                                .Select(
                                                                x => new TopFailuresModel()
                                                                {
                                                                    ResultId = x.FirstOrDefault().ResultId,
                                                                    FailedCount = x.Count(y => y.Result == failValue),
                                                                    TotalTest = x.Count(),
                                                                    TestPointId = x.FirstOrDefault().TestPointUniqueId,
                                                                    TestPointName = x.FirstOrDefault().TestPointName,
                                                                    Id = x.FirstOrDefault().TesterId.GetValueOrDefault(),
                                                                    TestTypeName = x.FirstOrDefault().TestMethodName,
                                                                    HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                                                                    SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(),
                                                                    TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                                                                    LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId),
                                                                    LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName,
                                                                }).
                                            GroupBy(x => new { x.ResultId, x.LevelOneLocationName, x.TestTypeName }).Select(grp => grp.LastOrDefault()).ToList().
                                                Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ToList();
                        }
                    }
                }
                #region If condition..... Default.

                else if ((!additionalFilter.IncludeOnlyFinalTest) || (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest))
                {
                    // Creating seperate list for first test here, picking up the first test within the daily sample results. 
                    List<CustomDashBoardView> firstTestList = filteredData.AsParallel().Where(x =>
                                (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)
                                &&
                                ((additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter == false && x.Retest == false) ||
                                                    (additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyRTestFilter && x.Retest == true) ||
                                                    (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest && (x.Retest == true || x.Retest == false)) ||
                                                    (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (x.Retest == true || x.Retest == false)))
                                &&
                                (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                                &&
                                (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null))
                         .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodName }).SelectMany(x => x).ToList();

                    // firstTestList applies the tester, retest, location and result conditions
                    // without the AllTest shortcut. Its only role is to decide whether the query
                    // below runs; when no row passes, the result stays empty.
                    if (firstTestList != null && firstTestList.Count > 0)
                    {
                        // Retest selection works like this. First test only keeps Retest false,
                        // retest only keeps true, and both keep either. None of the three keeps
                        // either here, as firstTestList above does. FailedCount and
                        // TotalTest repeat the same choice inside each group. Example: a group
                        // holding a failed first test, a passed first test and a failed retest
                        // gives 1 of 2 with first test only, and 2 of 3 with no checkbox.
                        finalTopFailuresModelListWithTopFilterCondition = filteredData.AsParallel().Where(x => (x.TestPlanId != (int)TestPlan.Location && ResultPassFailCaution == (short)ResultFilterValues.AllTest)
                                || (x.Result == ResultPassFailCaution
                                && (additionalFilter.TesterId != null && x.TesterId.HasValue && testerList.Contains(x.TesterId.Value) || additionalFilter.TesterId == null)
                                &&
                                ((additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter == false && x.Retest == false) ||
                                                    (additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyRTestFilter && x.Retest == true) ||
                                                    (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest && (x.Retest == true || x.Retest == false)) ||
                                                    (additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeFirstTest == false && additionalFilter.IncludeOnlyFinalTest == false && (x.Retest == true || x.Retest == false)))
                                &&
                                (additionalFilter.LocationId != null && x.LocationId.HasValue && locationList.Contains(x.LocationId.Value) || additionalFilter.LocationId == null)
                                &&
                                (additionalFilter.ResultFilter != null && x.Result.HasValue && resultList.Contains(x.Result.Value) || additionalFilter.ResultFilter == null)))
                                .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName })
                                .Select(
                                    x => new TopFailuresModel()
                                    {
                                        FailedCount = x.Where(y => y.Result == failValue).
                                        Count(y => (additionalFilter.IncludeOnlyRTestFilter || additionalFilter.IncludeFirstTest || additionalFilter.IncludeOnlyFinalTest) ?
                                            (additionalFilter.IncludeOnlyRTestFilter ? (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest == false) ? y.Retest == true : (y.Retest == true || y.Retest == false) : y.Retest == false) :
                                            (y.Retest == true || y.Retest == false)),
                                        TotalTest = x.Count(y => (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest) ? (y.Retest == true || y.Retest == false) :
                                            ((additionalFilter.IncludeOnlyRTestFilter) ?
                                            ((additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest) ? y.Retest == true : (y.Retest == true || y.Retest == false)) : y.Retest == false)),
                                        TestPointId = x.FirstOrDefault().TestPointUniqueId,
                                        TestPointName = x.FirstOrDefault().TestPointName,
                                        Id = x.FirstOrDefault().TesterId.GetValueOrDefault(),
                                        TestTypeName = x.FirstOrDefault().TestMethodName,
                                        HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                                        SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(),
                                        TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                                        LocationId = Convert.ToInt32(x.FirstOrDefault().LocationId),
                                        LevelOneLocationName = x.FirstOrDefault().LevelOneLocationName,
                                    }).
                                     Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.SpNames[0]).ThenBy(x => x.TestTypeOrder).ToList();
                    }
                }
                #endregion

                #region common to all queries
                if (additionalFilter.LocationId != null)
                {
                    // Models are matched on the location taken from their group's first row. A
                    // model whose location is not in the intersected list is dropped.
                    finalTopFailuresModelListWithTopFilterCondition = finalTopFailuresModelListWithTopFilterCondition.Where(x => locationList.Contains(x.LocationId)).AsParallel().ToList();
                }
                if (additionalFilter.ResultMin != null || additionalFilter.ResultMax != null)
                {
                    // When a result range is set, results of the Visual inspection method are
                    // removed. Both names go through ToUpper, so letter case does not matter.
                    finalTopFailuresModelListWithTopFilterCondition = finalTopFailuresModelListWithTopFilterCondition.Where
                        (x => x.TestTypeName.ToUpper() != "Visual inspection".ToUpper()).AsParallel().ToList();
                }





                #endregion

                // The report path caps the list at five models whatever isViewAll says; isViewAll
                // is read only on the dashboard path.
                return finalTopFailuresModelListWithTopFilterCondition.Take(5).ToList();

            }

            #endregion
            #region on dashboard..... Default. Currently in use. 06 September 2016
            else
            {
                // Dashboard path: used whenever fromReport is false, whether or not a filter was
                // passed. Neither additionalFilter nor dashboardFilter is read here.
                if (fromReport == false)
                {

                    // Only rows with Retest false and TestPlanId other than 1 count. Each test
                    // point, location and method group gives one model, and LocationId and
                    // LevelOneLocationName keep their defaults. Example: a group of 10 rows, 3 of
                    // them equal to failValue, gives FailedCount 3 and TotalTest 10. A group with
                    // no failures is dropped.
                    var tempFailList = dashboardView
                            .AsParallel()
                            .Where(x => x.Retest == false && x.TestPlanId != 1)
                            .GroupBy(x => new { x.TestPointName, x.LocationId, x.TestMethodName })

                            .Select(
                                x => new TopFailuresModel()
                                {
                                    FailedCount = x.Count(y => y.Result == failValue),
                                    TotalTest = x.Count(),
                                    TestPointId = x.FirstOrDefault().TestPointUniqueId,
                                    TestPointName = x.FirstOrDefault().TestPointName,
                                    Id = x.FirstOrDefault().TesterId.GetValueOrDefault(),
                                    TestTypeName = x.FirstOrDefault().TestMethodName,
                                    HierarchicalLocationName = x.FirstOrDefault().HierarchicalLocationName,
                                    SpNames = x.Select(y => y.TestPlanName).Distinct().OrderBy(y => y).ToList(),
                                    TestTypeOrder = x.FirstOrDefault().TestTypeOrder,
                                }
                                )
                            .Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.SpNames[0]).ThenBy(x => x.TestTypeOrder).ToList();

                    // Unless the caller asks for all, the sorted list is cut to
                    // Constants.DashboardTopFailureCount, so the highest failure percentages are
                    // kept.
                    if (!isViewAll)
                    {
                        tempFailList = tempFailList.Take(Constants.DashboardTopFailureCount).ToList();
                    }
                    return tempFailList;
                }
                // Reached only when fromReport is true and additionalFilter is null. Callers get
                // null here, not an empty list.
                return null;
            }
            #endregion
        }
        #endregion
    }
}
