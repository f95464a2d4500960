/*
 * Data access for saved reports (ReportFilterMaster rows) and per-user report definitions. Each
 * public method opens and disposes its own DataModelContainer. MapReportUsingReportId builds a
 * scheduled PDF in steps. It calls getFilterdData for the date range, formats and organization,
 * and GetReportDetails for header text, which NamesOf builds from comma-separated id strings. It
 * then loads DashBoardView rows in that range and computes every count, percentage and grid in
 * memory. GetReportDeletionMessage lists the schedules a delete would remove, and DeleteReports
 * removes those schedules, their dependent rows and the filters in one SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data.SchedulePdf;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Saved reports (report filters) and report definitions, as the report services read them.
    /// </summary>
    public partial class Report
    {
        /// <summary>
        /// Whether another filter of the organization, of any user, has this name.
        /// </summary>
        public bool DuplicateReportNameExists(int organizationId, string reportName, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                // Excluding reportFilterId lets a filter keep its own name on save. A new filter
                // can pass an id that no row has, so every existing filter is checked.
                return context.ReportFilterMaster.Any(x => x.OrganizationId == organizationId && x.FilterName == reportName && x.ReportFilterId != reportFilterId);
            }
        }

        /// <summary>
        /// The ids of the organization's saved reports.
        /// </summary>
        public List<int> GetAllReportsIds(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // All of the organization's saved reports are returned, whoever created them.
                return context.ReportFilterMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.ReportFilterId).ToList();
            }
        }

        /// <summary>
        /// The user's report definitions with their locations; with a location filter, those
        /// mapped to one of its locations (or to none).
        /// </summary>
        public List<ReportDefinitionEntity> GetReportsInformation(int organizationId, int userId, List<int> locationFilterId)
        {
            using (var context = new DataModelContainer())
            {
                // Report definitions here come from UserReportPreferences, not from saved report
                // filters.
                var reports = context.UserReportPreferences.Where(x => x.OrganizationId == organizationId && x.UserId == userId).ToList();
                // The whole mapping table is read and then reduced in memory to mappings of this
                // user's reports.
                var mappings = context.ReportLocationMapping.ToList().Where(m => reports.Any(r => r.ReportId == m.ReportId)).ToList();
                var locationIds = mappings.Select(m => m.LocationId).Distinct().ToList();
                // Only current locations are loaded. A mapping to a location that is not current
                // therefore gets a null name and the default ParentLocationId below.
                var locations = context.LocationMaster.Where(l => l.OrganizationId == organizationId && locationIds.Contains(l.LocationId) && l.IsCurrent).ToList();
                // An absent or empty filter keeps every report, and so does a report with no
                // location mapping. Otherwise one mapped location must be in the filter. Example:
                // filter {4} keeps a report mapped to {2, 4} and drops one mapped only to {2}.
                return reports
                    .Where(r => locationFilterId == null || locationFilterId.Count == 0 || !mappings.Any(m => m.ReportId == r.ReportId) || mappings.Any(m => m.ReportId == r.ReportId && locationFilterId.Contains(m.LocationId)))
                    .Select(r => new ReportDefinitionEntity
                    {
                        OrganizationId = r.OrganizationId,
                        UserId = r.UserId,
                        ReportId = r.ReportId,
                        ReportName = r.ReportName,
                        ReportType = r.Type,
                        ChartType = r.ChartType,
                        ChartDimension = r.ChartDimension,
                        ReportDateSelection = r.DateSelection,
                        FromDate = r.FromDate,
                        ToDate = r.ToDate,
                        ReportTestPointSelection = r.TestPointSelection,
                        TestPointGroupBy = r.TestPointGrouping,
                        DateGroupBy = r.DateGrouping,
                        DateGroupPeriod = r.GroupPeriod,
                        ResultCategory = r.ResultCategory,
                        ScheduleType = r.SchedulingType,
                        ScheduleFrequency = r.ScheduleFrequency,
                        CreatedDate = r.CreatedDate,
                        MappedLocations = mappings.Where(m => m.ReportId == r.ReportId).Select(m => new ReportLocationMappingViewModel
                        {
                            LocationId = m.LocationId,
                            LocationVersion = m.LocationVersion,
                            LocationName = locations.Where(l => l.LocationId == m.LocationId).Select(l => l.LocationName).FirstOrDefault(),
                            ParentLocationId = locations.Where(l => l.LocationId == m.LocationId).Select(l => l.ParentLocationId).FirstOrDefault(),
                            IsSelected = true
                        }).ToList()
                    }).ToList();
            }
        }

        /// <summary>
        /// Names of the user's saved reports that contain the search text.
        /// </summary>
        public List<string> GetSavedReportSearchResults(int organizationId, string searchText, List<int> locationFilterId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Null text becomes empty, and every name contains the empty string, so a null
                // search returns all names. Lower-casing both sides makes the match
                // case-insensitive.
                string text = (searchText ?? string.Empty).ToLower();
                // Only the user's own filters are searched. Names are taken distinct and sorted
                // after filtering in memory.
                return context.ReportFilterMaster
                    .Where(x => x.OrganizationId == organizationId && x.CreatedBy == userId)
                    .Select(x => x.FilterName).ToList()
                    .Where(x => x != null && x.ToLower().Contains(text)).Distinct().OrderBy(x => x).ToList();
            }
        }

        /// <summary>
        /// The result grid columns the user chose and their order (empty when none were saved).
        /// </summary>
        public Tuple<string, string> GetSelectedColumnsForUser(int userId)
        {
            using (var context = new DataModelContainer())
            {
                // If the user has several rows, only the first one found is used.
                var columns = context.UserSelectedColumns.FirstOrDefault(x => x.UserId == userId);
                // Two empty strings mean no column choice was saved, so callers need no null
                // check.
                return columns == null ? new Tuple<string, string>(string.Empty, string.Empty) : new Tuple<string, string>(columns.SelectedColumns, columns.ColumnsOrder);
            }
        }

        /// <summary>
        /// Marks a saved report as viewed now; false when it does not exist.
        /// </summary>
        public bool UpdateLastviewedDateOfReportFilter(int organizationId, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                var filter = context.ReportFilterMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.ReportFilterId == reportFilterId);
                // The lookup is scoped to the organization, so an id from another organization
                // also returns false.
                if (filter == null)
                {
                    return false;
                }

                // The time is stored in UTC.
                filter.LastViewedDate = DateTime.UtcNow;
                // The result is true only when SaveChanges reports at least one row written.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Whether deleting the saved reports needs a warning, and the names of the schedules that
        /// use them (each one is deleted with its report).
        /// </summary>
        public Tuple<bool, List<string>> GetReportDeletionMessage(int organizationId, int[] reportFilterIds, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // The ids are widened to long so they can be compared with ScheduleSourceId.
                List<long> ids = reportFilterIds.Select(x => (long)x).ToList();
                var schedules = context.ScheduleDefinitionMaster
                    .Where(x => x.OrganizationId == organizationId && ids.Contains(x.ScheduleSourceId) && x.ScheduleType == (short)ScheduleSourceType.Report)
                    .Select(x => x.ScheduleName).ToList();
                // A warning is needed when any schedule uses the reports, or when any selected
                // filter was created by someone other than userId. Example: two of the user's own
                // filters with no schedules give false and an empty list.
                bool sharedOrScheduled = schedules.Count > 0 || context.ReportFilterMaster.Any(x => x.OrganizationId == organizationId && reportFilterIds.Contains(x.ReportFilterId) && x.CreatedBy != userId);
                return new Tuple<bool, List<string>>(sharedOrScheduled, schedules);
            }
        }

        /// <summary>
        /// Deletes saved reports with their schedules and report schedules; false when none of them
        /// exists.
        /// </summary>
        public bool DeleteReports(int organizationId, int[] reportFilterIds, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Ids that do not belong to this organization are ignored. The method returns
                // false only when none of the ids match.
                var filters = context.ReportFilterMaster.Where(x => x.OrganizationId == organizationId && reportFilterIds.Contains(x.ReportFilterId)).ToList();
                if (filters.Count == 0)
                {
                    return false;
                }

                List<long> ids = reportFilterIds.Select(x => (long)x).ToList();
                var definitions = context.ScheduleDefinitionMaster.Where(x => x.OrganizationId == organizationId && ids.Contains(x.ScheduleSourceId) && x.ScheduleType == (short)ScheduleSourceType.Report).ToList();
                // Each schedule definition's SamplePlanSchedule and ScheduleDaysOfWeek rows are
                // queued for removal along with the definitions. Nothing is written until the
                // single SaveChanges below, so the whole delete is committed at once.
                foreach (var definition in definitions)
                {
                    context.SamplePlanSchedule.RemoveRange(context.SamplePlanSchedule.Where(x => x.OrganizationId == organizationId && x.ScheduleDefinitionMasterId == definition.ScheduleId));
                    context.ScheduleDaysOfWeek.RemoveRange(context.ScheduleDaysOfWeek.Where(x => x.OrganizationId == organizationId && x.ScheduleId == definition.ScheduleId));
                }

                context.ScheduleDefinitionMaster.RemoveRange(definitions);
                // ScheduleMaster rows are linked to the filter directly through ReportFilterId,
                // not through a schedule definition.
                context.ScheduleMaster.RemoveRange(context.ScheduleMaster.Where(x => x.OrganizationId == organizationId && reportFilterIds.Contains(x.ReportFilterId)));
                context.ReportFilterMaster.RemoveRange(filters);
                context.SaveChanges();
                // True is returned even when only some of the ids existed.
                return true;
            }
        }

        /// <summary>
        /// The header of a saved report: its name, author, date and the filters it applies.
        /// </summary>
        public ReportDetailsEntity GetReportDetails(int reportId)
        {
            using (var context = new DataModelContainer())
            {
                // The lookup is not scoped to an organization. A missing report yields null, which
                // MapReportUsingReportId stores as its ReportDetails.
                var filter = context.ReportFilterMaster.FirstOrDefault(x => x.ReportFilterId == reportId);
                if (filter == null)
                {
                    return null;
                }

                var creator = context.UserMaster.Where(x => x.UserId == filter.CreatedBy).Select(x => x.FirstName + " " + x.LastName).FirstOrDefault();
                // Each list turns the filter's comma-separated ids into names through NamesOf,
                // using current records only. Users are the people whose default organization is
                // the filter's organization. ResultRange is blank only when both bounds are null;
                // a min of 10 with no max gives "10 - ". DateRange uses the short date pattern and
                // is blank without a StartDate.
                return new ReportDetailsEntity
                {
                    ReportName = filter.FilterName,
                    CreatedBy = filter.CreatedBy,
                    CreatedDate = filter.CreatedDate,
                    SamplePlans = NamesOf(context.TestPlanMaster.Where(x => x.OrganizationId == filter.OrganizationId && x.IsCurrent).Select(x => new { x.TestPlanId, x.TestPlanName }).ToList().Select(x => new KeyValuePair<int, string>(x.TestPlanId, x.TestPlanName)), filter.SamplePlans),
                    Locations = NamesOf(context.LocationMaster.Where(x => x.OrganizationId == filter.OrganizationId && x.IsCurrent).Select(x => new { x.LocationId, x.LocationName }).ToList().Select(x => new KeyValuePair<int, string>(x.LocationId, x.LocationName)), filter.Locations),
                    Users = NamesOf(context.UserMaster.Where(x => x.DefaultOrganization == filter.OrganizationId).Select(x => new { x.UserId, x.FirstName, x.LastName }).ToList().Select(x => new KeyValuePair<int, string>(x.UserId, x.FirstName + " " + x.LastName)), filter.Testers),
                    Testtypes = NamesOf(context.OrganizationTestMethodVersions.Where(x => x.OrganizationId == filter.OrganizationId && x.IsCurrent).Select(x => new { x.TestMethodId, x.TestMethodName }).ToList().Select(x => new KeyValuePair<int, string>(x.TestMethodId, x.TestMethodName)), filter.TestTypes),
                    ResultRange = filter.ResultValueMin == null && filter.ResultValueMax == null ? string.Empty : string.Format("{0} - {1}", filter.ResultValueMin, filter.ResultValueMax),
                    DateRange = filter.StartDate == null ? string.Empty : string.Format("{0:d} - {1:d}", filter.StartDate, filter.EndDate),
                    Results = filter.AdditionalResultFilter,
                    Tests = filter.IncludeRetest ? "Retest" : string.Empty
                };
            }
        }

        /// <summary>
        /// The locale the saved report was made in (the author's preferred locale).
        /// </summary>
        public string GetLocaleFromReportFilterMaster(string userId, string reportId)
        {
            using (var context = new DataModelContainer())
            {
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for text
                // that is not a number.
                int report = Convert.ToInt32(reportId);
                int author = context.ReportFilterMaster.Where(x => x.ReportFilterId == report).Select(x => x.CreatedBy).FirstOrDefault();
                // FirstOrDefault yields 0 when no report matches, so the locale of the given user
                // is used instead.
                if (author == 0)
                {
                    author = Convert.ToInt32(userId);
                }

                // The result is null when the author has no preferences row.
                return context.UserPreferences.Where(x => x.UserId == author).Select(x => x.PreferredLocale).FirstOrDefault();
            }
        }

        /// <summary>
        /// The date range, format and author of a saved report, for its scheduled rendering.
        /// </summary>
        public TrendDataFilter getFilterdData(int reportFilterId, string testTypes)
        {
            using (var context = new DataModelContainer())
            {
                // First throws InvalidOperationException when no filter has this id.
                var filter = context.ReportFilterMaster.First(x => x.ReportFilterId == reportFilterId);
                var configuration = context.OrganizationConfiguration.FirstOrDefault(x => x.OrganizationId == filter.OrganizationId);
                // A stored date option other than All is turned into a range relative to the
                // current UTC time. With no option, or with All, the stored dates are used, and a
                // missing one is replaced by today's UTC date.
                var range = filter.DateOptionSelected.HasValue && filter.DateOptionSelected != (int)Model.DateOptions.All
                    ? CommonFunctions.GetSelectedDateRange((short)filter.DateOptionSelected.Value, DateTime.UtcNow)
                    : new Tuple<DateTime, DateTime>(filter.StartDate ?? DateTime.UtcNow.Date, filter.EndDate ?? DateTime.UtcNow.Date);
                // When the organization has no configuration, the format defaults to "MM/dd/yyyy"
                // and the number format is null.
                return new TrendDataFilter
                {
                    StartDate = range.Item1,
                    EndDate = range.Item2,
                    dateOptionSelected = Convert.ToString(filter.DateOptionSelected),
                    dateFormat = configuration == null ? "MM/dd/yyyy" : configuration.DateFormat,
                    numberFormat = configuration == null ? null : configuration.NumberFormat,
                    CreatedBy = Convert.ToString(filter.CreatedBy),
                    organizationId = filter.OrganizationId
                };
            }
        }

        /// <summary>
        /// The locations (ids as text) that the organization's results were taken at.
        /// </summary>
        public List<string> GetAllResultLocations(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Results are joined to the organization's test points on TestPointId. The
                // distinct location ids are turned into text after they reach memory.
                return context.TestPointResult.Join(context.TestPointMaster.Where(x => x.OrganizationId == organizationId), r => r.TestPointId, t => t.TestPointId, (r, t) => r.TestPointLocationId)
                    .Distinct().ToList().Select(x => x.ToString()).ToList();
            }
        }

        /// <summary>
        /// Everything the scheduled PDF of a saved report shows, from the results of its date
        /// range and test types.
        /// </summary>
        public SchedulePdfCustomEntity MapReportUsingReportId(int reportId, string testTypes)
        {
            var entity = new SchedulePdfCustomEntity();
            entity.dataFilter = this.getFilterdData(reportId, testTypes);
            entity.ReportDetails = this.GetReportDetails(reportId);
            // The types are a comma list of short ids, where an empty or null list means all test
            // types. A non-numeric entry makes short.Parse throw.
            List<short> types = (testTypes ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(short.Parse).ToList();
            List<DashBoardView> rows;
            using (var context = new DataModelContainer())
            {
                DateTime from = entity.dataFilter.StartDate.Date;
                // Adding one day to the end date makes the whole end day inclusive. Example: 3 Jan
                // to 5 Jan selects 3 Jan 00:00 ≤ ResultDate < 6 Jan 00:00.
                DateTime to = entity.dataFilter.EndDate.Date.AddDays(1);
                int organizationId = entity.dataFilter.organizationId;
                // The organization and date conditions run in the database. The test type
                // condition runs in memory after ToList.
                rows = context.DashBoardView.Where(x => x.OrganizationId == organizationId && x.ResultDate >= from && x.ResultDate < to).ToList()
                    .Where(x => types.Count == 0 || types.Contains(x.TestMethodId)).ToList();
            }

            // First tests are the rows not marked Retest. Retest failures are counted separately
            // from them.
            var first = rows.Where(x => !x.Retest).ToList();
            entity.TestSummary = new FirstTestSummaryEntity
            {
                TotalTest = rows.Count,
                InitialTestsCount = first.Count,
                InitialPassTestsCount = first.Count(x => x.Result == (short)TestResult.Pass),
                InitialCautionTestsCount = first.Count(x => x.Result == (short)TestResult.Caution),
                InitialFailTestsCount = first.Count(x => x.Result == (short)TestResult.Fail),
                RetestFailCount = rows.Count(x => x.Retest && x.Result == (short)TestResult.Fail)
            };
            // Untested counts rows whose result is null or Undefined. PassRate is 0 when there are
            // no rows; otherwise 3 passes out of 8 rows gives 37.5.
            entity.ResultOverView = new ResultsOverviewEntity
            {
                TestName = "All",
                TestCount = rows.Count,
                PassCount = rows.Count(x => x.Result == (short)TestResult.Pass),
                CautionCount = rows.Count(x => x.Result == (short)TestResult.Caution),
                FailCount = rows.Count(x => x.Result == (short)TestResult.Fail),
                UntestedCount = rows.Count(x => x.Result == null || x.Result == (short)TestResult.Undefined),
                PassRate = rows.Count == 0 ? 0 : Math.Round(rows.Count(x => x.Result == (short)TestResult.Pass) * 100.0 / rows.Count, 2)
            };
            // Rows are grouped by point, plan and method names, and each group has at least one
            // row, so the division cannot be by zero. FailAverage averages the failing rows'
            // values. Only groups with a failure are kept, sorted by highest failure share.
            // Example: 2 failures in 6 tests gives 33.33.
            var failures = rows.GroupBy(x => new { x.TestPointName, x.TestPlanName, x.TestMethodName })
                .Select(g => new FailureGridEntity
                {
                    TestPointName = g.Key.TestPointName,
                    TestPlanName = g.Key.TestPlanName,
                    TestTypeName = g.Key.TestMethodName,
                    TotalTest = g.Count(),
                    FailedCount = g.Count(x => x.Result == (short)TestResult.Fail),
                    FailedPercentage = Math.Round(g.Count(x => x.Result == (short)TestResult.Fail) * 100.0 / g.Count(), 2),
                    FailAverage = g.Where(x => x.Result == (short)TestResult.Fail).Select(x => x.ResultValue).Average()
                }).Where(x => x.FailedCount > 0).OrderByDescending(x => x.FailedPercentage).ToList();
            entity.AllFailureResult = failures;
            // Because the list is already sorted, the first three entries are the worst failure
            // shares.
            entity.TopFailureResults = failures.Take(3).Select(x => new TopFailureResults { TestPointName = x.TestPointName, TestPlanName = x.TestPlanName, FailedCount = x.FailedCount, TotalTest = x.TotalTest, FailedPercentage = x.FailedPercentage, FailAverage = x.FailAverage }).ToList();
            entity.FailureDoughnutChart = new FailureDoughnutChart
            {
                TotalResults = rows.Count,
                TotalFirstTestFailResults = first.Count(x => x.Result == (short)TestResult.Fail),
                TotalRetestFailResults = rows.Count(x => x.Retest && x.Result == (short)TestResult.Fail)
            };
            // OtherCount covers every row that did not fail: passes, cautions and untested rows
            // alike.
            int failed = rows.Count(x => x.Result == (short)TestResult.Fail);
            entity.FailureDistribution = new FailureDistributionChart
            {
                TestName = "All",
                PointsCount = rows.Select(x => x.TestPointId).Distinct().Count(),
                FailedCount = failed,
                OtherCount = rows.Count - failed,
                FailedPercentage = rows.Count == 0 ? 0 : Math.Round(failed * 100.0 / rows.Count, 2),
                OtherPercentage = rows.Count == 0 ? 0 : Math.Round((rows.Count - failed) * 100.0 / rows.Count, 2)
            };
            // The date is formatted with the organization's date format plus " HH:mm".
            // Convert.ToInt32 rounds a fractional value to the nearest integer.
            entity.AllTestResults = rows.Select(x => new TestResultEntity
            {
                TestPointName = x.TestPointName,
                TestMethodName = x.TestMethodName,
                TesterName = x.TesterName,
                TestMethodShortName = x.TestMethodShortName,
                Result = x.Result,
                ResultDateString = x.ResultDate.HasValue ? x.ResultDate.Value.ToString(entity.dataFilter.dateFormat + " HH:mm") : string.Empty,
                ResultValue = x.ResultValue.HasValue ? (int?)Convert.ToInt32(x.ResultValue.Value) : null,
                Comment = x.CapaComments,
                Retest = x.Retest ? 1 : 0,
                ThresholdType = x.ThresholdType,
                ReTestOrder = x.ReTestOrder,
                Is3MSwab = x.Is3MSwab ? 1 : 0,
                TimeZoneShortName = x.TimeZoneShortName,
                TestType = x.TestMethodId
            }).ToList();
            // A missing ResultId becomes 0 and a missing date becomes DateTime.MinValue, so every
            // row still has a value.
            entity.resultFilterData = rows.Select(x => new ResultListFilterData
            {
                ResultId = x.ResultId ?? 0,
                MeasurementId = x.MeasurementId.ToString(),
                TestPointName = x.TestPointName,
                TestpointId = Convert.ToString(x.TestPointId),
                TestPlanId = x.TestPlanId.ToString(),
                SamplePlanName = x.TestPlanName,
                TestType = x.TestTypeName,
                TestMethodId = x.TestMethodId.ToString(),
                TestMethodShortName = x.TestMethodShortName,
                Result = Convert.ToString(x.Result),
                ResultValue = Convert.ToString(x.ResultValue),
                Retest = x.Retest ? "1" : "0",
                RetestOrder = Convert.ToString(x.ReTestOrder),
                Time = x.ResultDate ?? DateTime.MinValue,
                TesterName = x.TesterName,
                LocationName = x.LocationName,
                HierarchicalLocationName = x.HierarchicalLocationName,
                TimeZoneShortName = x.TimeZoneShortName,
                UnitName = x.UnitName,
                Comment = x.CapaComments,
                ThresholdType = Convert.ToString(x.ThresholdType),
                Adhoc = x.Adhoc ? "1" : "0"
            }).ToList();
            return entity;
        }

        /// <summary>
        /// The ids are split on commas, trimmed and compared with each key as text. Names come out
        /// in the order of the names source, and unknown ids are skipped. Example: ids "3, 7" with
        /// names {7:"B", 3:"A"} gives "B, A"; null ids give an empty string.
        /// </summary>
        private static string NamesOf(IEnumerable<KeyValuePair<int, string>> names, string ids)
        {
            var wanted = (ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            return string.Join(", ", names.Where(x => wanted.Contains(x.Key.ToString())).Select(x => x.Value));
        }
    }
}
