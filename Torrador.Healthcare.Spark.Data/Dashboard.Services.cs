using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// The lists a dashboard offers as filters: sample plans, plants and testers.
    /// </summary>
    public class DashboardLookupData
    {
        /// <summary>Gets or sets the sample plans (id, name).</summary>
        public List<KeyValuePair<int, string>> samplePlanList { get; set; }

        /// <summary>Gets or sets the plants (id, name).</summary>
        public List<KeyValuePair<int, string>> locationPlantList { get; set; }

        /// <summary>Gets or sets the testers (id, name).</summary>
        public List<KeyValuePair<int, string>> userList { get; set; }
    }

    /// <summary>
    /// A sample plan's results on the dashboard: counts by outcome and its test points.
    /// </summary>
    public class DashboardSamplePlanView
    {
        /// <summary>Gets or sets the organization.</summary>
        public int OrganizationId { get; set; }

        /// <summary>Gets or sets the sample plan.</summary>
        public int TestPlanId { get; set; }

        /// <summary>Gets or sets the sample plan's name.</summary>
        public string TestPlanName { get; set; }

        /// <summary>Gets or sets the location the plan's tests were taken at.</summary>
        public int? LocationId { get; set; }

        /// <summary>Gets or sets the location's path.</summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>Gets or sets the number of tests.</summary>
        public int TotalTests { get; set; }

        /// <summary>Gets or sets the number of passes.</summary>
        public int PassCount { get; set; }

        /// <summary>Gets or sets the number of failures.</summary>
        public int FailCount { get; set; }

        /// <summary>Gets or sets the number of cautions.</summary>
        public int CautionCount { get; set; }

        /// <summary>Gets or sets the number of test points tested.</summary>
        public int TotalTestpoints { get; set; }
    }

    /// <summary>
    /// Dashboard queries the business services call.
    /// </summary>
    public partial class Dashboard
    {
        private const int ReportDashboardPageSize = 500;

        /// <summary>
        /// One page (500 rows from the offset) of the report dashboard view.
        /// </summary>
        public List<ReportDashBoardView> GetReportDashboardView(int organizationId, DateTime? utcStartDate, DateTime? utcEndDate, int[] testTypes, int[] samplePlans, List<KeyValuePair<int, int>> parameterFilter, int[] usersArray, int offset)
        {
            return this.GetReportDashboardView(organizationId, utcStartDate, utcEndDate, testTypes, samplePlans, parameterFilter, usersArray).Skip(offset).Take(ReportDashboardPageSize).ToList();
        }

        /// <summary>
        /// The results that were recorded with one of the cleaning variables (category,
        /// parameter) and whose value lies between the bounds given.
        /// </summary>
        public List<CustomDashBoardView> ApplyChemicalAndMinMaxFilterOnData(List<CustomDashBoardView> dashboardView, List<KeyValuePair<int, int>> chemicals, double? resultMin, double? resultMax)
        {
            var withChemicals = ResultsWithChemicals(chemicals);
            return dashboardView
                .Where(x => withChemicals == null || withChemicals.Contains(x.ResultId))
                .Where(x => resultMin == null || (x.ResultValue.HasValue && x.ResultValue.Value >= resultMin.Value))
                .Where(x => resultMax == null || (x.ResultValue.HasValue && x.ResultValue.Value <= resultMax.Value))
                .ToList();
        }

        /// <summary>
        /// The results that were recorded with one of the cleaning variables (category,
        /// parameter).
        /// </summary>
        public List<ReportDashBoardView> ApplyChemicalFilter(List<ReportDashBoardView> dashboardView, List<KeyValuePair<int, int>> chemicals)
        {
            var withChemicals = ResultsWithChemicals(chemicals);
            return dashboardView.Where(x => withChemicals == null || withChemicals.Contains(x.ResultId)).ToList();
        }

        /// <summary>
        /// The active sample plans with test points at the given plants (or at any location).
        /// </summary>
        public List<KeyValuePair<int, string>> GetActiveSamplePlantNameList(int organizationId, int userId, int[] locationPlantArray)
        {
            // EF cannot compare an array with null inside a query, so "any location" is a flag.
            bool anyLocation = locationPlantArray == null || locationPlantArray.Length == 0;
            int[] locations = anyLocation ? new int[0] : this.GetLocationHierarchyIds(organizationId, locationPlantArray);
            using (var context = new DataModelContainer())
            {
                return (from plan in context.TestPlanMaster
                        where plan.OrganizationId == organizationId && plan.IsCurrent && !plan.IsDeleted && plan.Status == (short)TestPlanStatus.Active
                            && (anyLocation || context.TestPlanTestPointMapping.Any(m => m.OrganizationId == organizationId && m.TestPlanId == plan.TestPlanId && m.TestPlanVersion == plan.TestPlanVersion
                                && context.TestPointMaster.Any(p => p.TestPointId == m.TestPointId && p.IsCurrent && locations.Contains(p.LocationId))))
                        orderby plan.TestPlanName
                        select new { plan.TestPlanId, plan.TestPlanName }).ToList()
                        .Select(x => new KeyValuePair<int, string>(x.TestPlanId, x.TestPlanName)).ToList();
            }
        }

        /// <summary>
        /// The filter lists of the dashboard for the user and plants: sample plans, plants and
        /// testers (the date range is that of the dashboard; the lists do not depend on it).
        /// </summary>
        public DashboardLookupData GetData(int organizationId, int userId, int[] locationPlantArray, DateTime? startDate, DateTime? endDate)
        {
            var data = new DashboardLookupData
            {
                samplePlanList = this.GetActiveSamplePlantNameList(organizationId, userId, locationPlantArray),
                userList = this.GetTesters(organizationId)
            };
            var plants = this.GetFirstLevelLocations(organizationId);
            data.locationPlantList = plants
                .Where(x => locationPlantArray == null || locationPlantArray.Length == 0 || locationPlantArray.Contains(x.LocationId))
                .Select(x => new KeyValuePair<int, string>(x.LocationId, x.LocationName)).ToList();
            return data;
        }

        /// <summary>
        /// Per sample plan and location tested (the dashboard's drill-down takes both), the tests
        /// between two dates (first tests only unless retests are asked for) at the locations, of
        /// the test types and testers given, by outcome.
        /// </summary>
        public List<DashboardSamplePlanView> GetCustomDashboardSamplePlanView(int organizationId, DateTime startDate, DateTime endDate, int[] testTypes, int[] samplePlans, int[] locations, int[] users, bool retest, short resultFilter)
        {
            // The locations count with every location below them, as in GetCustomDashboardView.
            if (locations != null && locations.Length > 0)
            {
                locations = new Locations().GetLocationHierarchy(organizationId, locations).Concat(locations).ToArray();
            }

            using (var context = new DataModelContainer())
            {
                var rows = context.DashBoardView.Where(x => x.OrganizationId == organizationId && x.ResultDate >= startDate && x.ResultDate <= endDate).ToList()
                    .Where(x => retest || !x.Retest)
                    .Where(x => testTypes == null || testTypes.Length == 0 || testTypes.Contains(x.TestMethodId))
                    .Where(x => samplePlans == null || samplePlans.Length == 0 || samplePlans.Contains(x.TestPlanId))
                    .Where(x => locations == null || locations.Length == 0 || (x.LocationId.HasValue && locations.Contains(x.LocationId.Value)))
                    .Where(x => users == null || users.Length == 0 || (x.TesterId.HasValue && users.Contains(x.TesterId.Value)))
                    .ToList();
                return rows.GroupBy(x => new { x.TestPlanId, x.LocationId }).Select(g => new DashboardSamplePlanView
                {
                    OrganizationId = organizationId,
                    TestPlanId = g.Key.TestPlanId,
                    TestPlanName = g.First().TestPlanName,
                    LocationId = g.Key.LocationId,
                    HierarchicalLocationName = g.First().HierarchicalLocationName,
                    TotalTests = g.Count(),
                    PassCount = g.Count(x => x.Result == (short)TestResult.Pass),
                    CautionCount = g.Count(x => x.Result == (short)TestResult.Caution),
                    FailCount = g.Count(x => x.Result == (short)TestResult.Fail),
                    TotalTestpoints = g.Select(x => x.TestPointId).Distinct().Count()
                }).ToList();
            }
        }

        private static HashSet<long> ResultsWithChemicals(List<KeyValuePair<int, int>> chemicals)
        {
            if (chemicals == null || chemicals.Count == 0)
            {
                return null;
            }

            using (var context = new DataModelContainer())
            {
                var mappings = context.TestResultCustomParameterMapping.Select(x => new { x.ResultId, x.OrganizationCategoryId, x.ParameterId }).ToList();
                return new HashSet<long>(mappings.Where(m => chemicals.Any(c => c.Key == m.OrganizationCategoryId && c.Value == m.ParameterId)).Select(m => m.ResultId));
            }
        }
    }
}
