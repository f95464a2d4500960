/*
 * Data-access methods for saved report filters, their schedules, user report preferences with
 * their location mappings, and several per-organization lookups. Each method opens its own
 * DataModelContainer and disposes it before returning, so returned entities are detached from any
 * context. New ReportFilterId, ScheduleId and ReportId values are computed in code as the current
 * maximum plus one, not generated by the database. Schedules are tied to filters through
 * ReportFilterId, the value SaveReportFilter returns, and SaveReportSchedule and GetSchedule look
 * them up by that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Text.RegularExpressions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Report
    {
        /// <summary>
        /// To check for duplicate report names
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public bool DuplicateReportNameExists(int organizationId, int userId, string reportName, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                // Excluding reportFilterId lets a filter being edited keep its own name: checking
                // "Weekly" for filter 7 ignores row 7 itself. For a new filter, pass an id that no
                // row uses.
                return context.ReportFilterMaster.Any(x => x.OrganizationId == organizationId && x.CreatedBy == userId && x.FilterName == reportName && x.ReportFilterId != reportFilterId);
            }
        }

        #region 'Schedule'
        /// <summary>
        /// Save report filter
        /// </summary>
        /// <param name="reportFilter"></param>
        /// <returns></returns>
        public int SaveReportFilter(ReportFilterMaster reportFilter)
        {
            using (var context = new DataModelContainer())
            {
                // The first ToList loads all of this user's filters for the report into memory,
                // because Regex.IsMatch cannot be translated to SQL. The second Where keeps only
                // names ending in an underscore and digits, such as "Monthly_3".
                var pastReports = context.ReportFilterMaster.Where(x => x.OrganizationId == reportFilter.OrganizationId && x.CreatedBy == reportFilter.CreatedBy && x.ReportId == reportFilter.ReportId).ToList().Where(x => Regex.IsMatch(x.FilterName, @"(_\d+)$")).ToList();
                // Picks the name of the row with the highest ReportFilterId, not the highest
                // suffix. The result is an empty string when no name matched.
                string filterName = pastReports.Any() ? pastReports.FirstOrDefault(x => x.ReportFilterId == pastReports.Max(y => y.ReportFilterId)).FilterName : "";
                // Parses the digits after the last underscore and adds one, so "Monthly_3" gives
                // 4; with no match the suffix is 1. The regex guarantees that tail is digits, but
                // a run too long for int makes Convert.ToInt32 throw OverflowException.
                int i = filterName != "" ?
                        Convert.ToInt32(filterName.Substring(filterName.LastIndexOf("_") + 1, filterName.Length - (filterName.LastIndexOf("_") + 1))) + 1 : 1;
                // Appends the suffix to whatever base name the caller passed, so "Trend" is stored
                // as "Trend_4" even if the earlier names had a different base.
                reportFilter.FilterName = reportFilter.FilterName + "_" + i;
                // If the organization has any filters, the id is one above the largest
                // ReportFilterId in the whole table, not only within this organization; otherwise
                // it is 1.
                reportFilter.ReportFilterId = context.ReportFilterMaster.Any(x => x.OrganizationId == reportFilter.OrganizationId) ?
                    context.ReportFilterMaster.Max(x => x.ReportFilterId) + 1 : 1;
                // CreatedDate is UTC, and GetReportFilterList orders by it.
                reportFilter.CreatedDate = DateTime.UtcNow;
                context.ReportFilterMaster.Add(reportFilter);
                context.SaveChanges();
            }
            // The entity still carries the assigned id after the context is disposed.
            return reportFilter.ReportFilterId;
        }

        /// <summary>
        /// Save report location mappings
        /// </summary>
        /// <param name="ReportLocationMappingData"></param>
        /// <returns></returns>
        public bool SaveReportLocationMapping(List<ReportLocationMapping> ReportLocationMappingData)
        {
            using (var context = new DataModelContainer())
            {
                // Inserts every mapping in the list. The method returns true whenever SaveChanges
                // does not throw, so failures surface as exceptions rather than false.
                context.ReportLocationMapping.AddRange(ReportLocationMappingData);
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Inserts a new schedule or updates the existing one for the same filter.
        /// </summary>
        public void SaveReportSchedule(ScheduleMaster schedule)
        {
            using (var context = new DataModelContainer())
            {
                // Inserts only when the caller passes ScheduleId 0 and the organization has no
                // schedule for this filter yet. A 0 id with an existing schedule falls to the
                // update branch, so this method keeps at most one schedule per filter.
                if (schedule.ScheduleId == 0 && !context.ScheduleMaster.Any(x => x.OrganizationId == schedule.OrganizationId && x.ReportFilterId == schedule.ReportFilterId))
                {
                    // ScheduleId is numbered per organization: existing ids 1, 2 and 5 give 6, and
                    // an organization's first schedule gets 1.
                    schedule.ScheduleId = context.ScheduleMaster.Any(x => x.OrganizationId == schedule.OrganizationId) ?
                        context.ScheduleMaster.Where(x => x.OrganizationId == schedule.OrganizationId).Max(x => x.ScheduleId) + 1 : 1;
                    schedule.CreatedDate = DateTime.UtcNow;
                    context.ScheduleMaster.Add(schedule);
                    context.SaveChanges();
                }
                else
                {
                    // Matches by ScheduleId or by ReportFilterId within the organization, so a
                    // caller passing ScheduleId 0 still reaches the filter's schedule. The
                    // assignments below assume a row was found.
                    var scheduleToUpdate = context.ScheduleMaster.FirstOrDefault(x => x.OrganizationId == schedule.OrganizationId && (x.ScheduleId == schedule.ScheduleId || x.ReportFilterId == schedule.ReportFilterId));
                    // Only these four timing fields are copied; the stored row keeps its
                    // LastRunDate, CreatedDate and ReportFilterId.
                    scheduleToUpdate.DayOfMonth = schedule.DayOfMonth;
                    scheduleToUpdate.DaysOfWeek = schedule.DaysOfWeek;
                    scheduleToUpdate.PeriodType = schedule.PeriodType;
                    scheduleToUpdate.TimeOfDay = schedule.TimeOfDay;
                    context.SaveChanges();
                }
            }
        }
        #endregion 'Schedule'

        /// <summary>
        /// Save report preferences
        /// </summary>
        /// <param name="ReportData"></param>
        /// <returns></returns>
        public int SaveReportPreferences(UserReportPreferences ReportData)
        {
            using (var context = new DataModelContainer())
            {
                // ReportId is numbered per organization as the current maximum plus one after the
                // increment below, so an organization with no preferences gets 1. This takes two
                // queries, Count and then Max.
                int reportId = ((context.UserReportPreferences.Where(expression => expression.OrganizationId == ReportData.OrganizationId)).Count()) > 0 ? (context.UserReportPreferences.Where(expression => expression.OrganizationId == ReportData.OrganizationId).Max(maxId => maxId.ReportId)) : 0;
                reportId++;
                ReportData.ReportId = reportId;
                context.UserReportPreferences.Add(ReportData);
                context.SaveChanges();
                // Returns the newly assigned per-organization ReportId.
                return ReportData.ReportId;
            }
        }

        /// <summary>
        /// Overwrites the stored preference row with the caller's values, then replaces that
        /// report's location mappings with reportLocations.
        /// </summary>
        public bool UpdateReportData(UserReportPreferences userReportObject, List<ReportLocationMapping> reportLocations)
        {
            bool isUpdated = false;
            using (var context = new DataModelContainer())
            {
                // The row is identified by OrganizationId and ReportId together, because ReportId
                // is only unique within an organization.
                var reportToUpdate = context.UserReportPreferences.Where(expression => expression.OrganizationId == userReportObject.OrganizationId && expression.ReportId == userReportObject.ReportId).FirstOrDefault();

                reportToUpdate.ReportName = userReportObject.ReportName;
                reportToUpdate.Title = userReportObject.Title;
                reportToUpdate.Type = userReportObject.Type;
                reportToUpdate.ChartType = userReportObject.ChartType;
                reportToUpdate.ChartDimension = userReportObject.ChartDimension;
                reportToUpdate.DateSelection = userReportObject.DateSelection;
                reportToUpdate.FromDate = userReportObject.FromDate;
                reportToUpdate.ToDate = userReportObject.ToDate;
                reportToUpdate.TestPointSelection = userReportObject.TestPointSelection;
                reportToUpdate.DateGrouping = userReportObject.DateGrouping;
                reportToUpdate.TestPointGrouping = userReportObject.TestPointGrouping;
                reportToUpdate.GroupPeriod = userReportObject.GroupPeriod;
                reportToUpdate.ResultCategory = userReportObject.ResultCategory;
                reportToUpdate.SchedulingType = userReportObject.SchedulingType;
                reportToUpdate.ScheduleFrequency = userReportObject.ScheduleFrequency;
                // UserId and CreatedDate are not copied, so they keep their stored values.
                reportToUpdate.EditedDate = userReportObject.EditedDate;
                // Commit changes
                context.SaveChanges();
                isUpdated = true;
                // ReportId alone can repeat across organizations, so existing mappings are
                // narrowed to locations that belong to this report's organization before deletion.
                var reports = context.ReportLocationMapping.Where(expression => expression.ReportId == reportToUpdate.ReportId &&
                                                                                context.LocationMaster.Any(location => location.OrganizationId == reportToUpdate.OrganizationId &&
                                                                                                                       location.LocationId == expression.LocationId));

                if (reports != null) //During Edit scenario
                {
                    // Old mappings are deleted and saved before the new list is inserted, so the
                    // result is a full replacement rather than a merge.
                    context.ReportLocationMapping.RemoveRange(reports);
                    context.SaveChanges();
                    // A null reportLocations leaves the report with no mappings for its
                    // organization's locations.
                    if (reportLocations != null)
                    {
                        context.ReportLocationMapping.AddRange(reportLocations);
                        context.SaveChanges();
                    }
                    isUpdated = true;
                }
                else if (reports == null)
                {
                    if (reportLocations != null)
                    {
                        context.ReportLocationMapping.AddRange(reportLocations);
                        context.SaveChanges();
                    }
                    isUpdated = true;
                }
            }
            // True once the preference row has been saved; errors surface as exceptions.
            return isUpdated;
        }

        /// <summary>
        /// With limit set, returns the five newest filters by CreatedDate; otherwise returns all of
        /// this user's filters in the organization, newest first. UpdateReportFilter resets
        /// CreatedDate, so an edited filter moves to the top.
        /// </summary>
        public List<ReportFilterMaster> GetReportFilterList(int organizationId, int userId, bool limit)
        {
            using (var context = new DataModelContainer())
            {
                if (limit)
                {
                    return context.ReportFilterMaster.Where(x => x.OrganizationId == organizationId && x.CreatedBy == userId).OrderByDescending(x => x.CreatedDate).Take(5).ToList();
                }
                else
                {
                    return context.ReportFilterMaster.Where(x => x.OrganizationId == organizationId && x.CreatedBy == userId).OrderByDescending(x => x.CreatedDate).ToList();
                }
            }
        }

        /// <summary>
        /// Clears the favorite flag. An id that matches no filter in the organization is ignored
        /// without error.
        /// </summary>
        public void RemoveFavorite(int organizationId, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                var report = context.ReportFilterMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.ReportFilterId == reportFilterId);
                if (report != null)
                {
                    report.IsFavorite = false;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Copies the caller's filter settings onto the stored row. The row is matched by
        /// reportFilterId, organization and creator, so only the creator's own filter matches.
        /// </summary>
        public int UpdateReportFilter(ReportFilterMaster reportFilter, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                var reportFilterMaster = context.ReportFilterMaster.FirstOrDefault(x => x.OrganizationId == reportFilter.OrganizationId && x.CreatedBy == reportFilter.CreatedBy && x.ReportFilterId == reportFilterId);
                reportFilterMaster.AdditionalResultFilter = reportFilter.AdditionalResultFilter;
                // Resetting CreatedDate to now moves the edited filter to the front of
                // GetReportFilterList.
                reportFilterMaster.CreatedDate = DateTime.UtcNow;
                reportFilterMaster.EndDate = reportFilter.EndDate;
                // The name is stored as given, without the numeric suffix that SaveReportFilter
                // appends.
                reportFilterMaster.FilterName = reportFilter.FilterName;
                reportFilterMaster.IncludeRetest = reportFilter.IncludeRetest;
                reportFilterMaster.IsFavorite = reportFilter.IsFavorite;
                reportFilterMaster.Locations = reportFilter.Locations;
                reportFilterMaster.Parameters = reportFilter.Parameters;
                reportFilterMaster.ResultFilter = reportFilter.ResultFilter;
                reportFilterMaster.ResultValueMax = reportFilter.ResultValueMax;
                reportFilterMaster.ResultValueMin = reportFilter.ResultValueMin;
                reportFilterMaster.SamplePlans = reportFilter.SamplePlans;
                reportFilterMaster.StartDate = reportFilter.StartDate;
                reportFilterMaster.Testers = reportFilter.Testers;
                reportFilterMaster.TestTypes = reportFilter.TestTypes;
                reportFilterMaster.TimePeriod = reportFilter.TimePeriod;
                reportFilterMaster.DateOptionSelected = reportFilter.DateOptionSelected;
                context.SaveChanges();
                // Returns the id that was passed in, not one read back from the row.
                return reportFilterId;
            }
        }


        /// <summary>
        /// Unlike UpdateReportFilter, this lookup does not check the creator; it returns null when
        /// nothing matches.
        /// </summary>
        public ReportFilterMaster GetReportFilter(int organizationId, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                return context.ReportFilterMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.ReportFilterId == reportFilterId);
            }
        }

        /// <summary>
        /// Builds one report definition from the preference row. It is null when the organization
        /// has no report with that id.
        /// </summary>
        public ReportDefinitionEntity GetFavoriteReportDataWithLocationMapping(int organizationId, int reportId)
        {
            using (var context = new DataModelContainer())
            {
                return (from report in context.UserReportPreferences.Where(expression => expression.OrganizationId == organizationId && expression.ReportId == reportId)
                        select new ReportDefinitionEntity
                        {
                            // Null GroupPeriod and ScheduleFrequency come back as 0.
                            // MappedLocations lists every active location of the organization, not
                            // only the mapped ones.
                            OrganizationId = report.OrganizationId,
                            UserId = report.UserId,
                            ReportId = report.ReportId,
                            ReportName = report.ReportName,
                            ReportType = report.Type,
                            ChartType = report.ChartType,
                            ChartDimension = report.ChartDimension,
                            ReportDateSelection = report.DateSelection,
                            CreatedDate = report.CreatedDate,
                            FromDate = report.FromDate,
                            ToDate = report.ToDate,
                            ReportTestPointSelection = report.TestPointSelection,
                            DateGroupBy = report.DateGrouping,
                            DateGroupPeriod = report.GroupPeriod != null ? report.GroupPeriod : 0,
                            TestPointGroupBy = report.TestPointGrouping,
                            ResultCategory = report.ResultCategory,
                            ScheduleType = report.SchedulingType,
                            ScheduleFrequency = report.ScheduleFrequency != null ? report.ScheduleFrequency : 0,
                            MappedLocations = (from location in context.LocationMaster
                                               where location.OrganizationId == organizationId && location.Status == (int)Common.LocationStatus.Active
                                               select new ReportLocationMappingViewModel
                                               {
                                                   // LocationTestPointCount counts the active test
                                                   // points at the location. IsSelected is true when a
                                                   // ReportLocationMapping row links the location to
                                                   // reportId: a location with a mapping for report 12
                                                   // is selected when report 12 is loaded.
                                                   LocationId = location.LocationId,
                                                   LocationVersion = location.LocationVersion,
                                                   LocationName = location.LocationName,
                                                   ParentLocationId = location.ParentLocationId,
                                                   LocationTestPointCount = context.TestPointMaster.Count(testpoint => testpoint.OrganizationId == organizationId &&
                                                                                                                      testpoint.Status == (int)Common.TestPointStatus.Active &&
                                                                                                                      testpoint.LocationId == location.LocationId),
                                                   CreatedDate = location.CreatedDate,
                                                   IsSelected = context.ReportLocationMapping.Any(testpointmapping => testpointmapping.LocationId == location.LocationId &&
                                                                                                                     testpointmapping.ReportId == reportId) == true ? true : false
                                               }).ToList()
                        }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Fetch organization categories.
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<OrganizationCategoryMaster> GetOrganizationCategories(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns every category row of the organization, or an empty list when it has
                // none.
                return context.OrganizationCategoryMaster.Where(x => x.OrganizationId == organizationId).ToList();
            }
        }

        public List<TestResultCustomParameterMapping> GetResultMappings(long minResultId, long maxResultId, List<long> resultIds)
        {
            using (var context = new DataModelContainer())
            {
                // The inclusive range is applied in SQL to narrow the rows, and the resultIds
                // check runs in memory. For example, min 10, max 20 and ids {10, 15} return
                // mappings for results 10 and 15 only; ids outside the range are never returned.
                return context.TestResultCustomParameterMapping.Where(x => x.ResultId >= minResultId && x.ResultId <= maxResultId).ToList().Where(x => resultIds.Contains(x.ResultId)).ToList();
            }
        }

        public List<OrganizationCustomParameterVersions> GetOrganizationCustomParameters(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns every custom parameter version row of the organization.
                return context.OrganizationCustomParameterVersions.Where(x => x.OrganizationId == organizationId).ToList();
            }
        }

        /// <summary>
        /// Stamps the schedule's LastRunDate with the current UTC time. The schedule is identified
        /// by organization and its per-organization ScheduleId.
        /// </summary>
        public void UpdateLastExecutionDateForSchedule(int organizationId, int scheduleId)
        {
            using(var context = new DataModelContainer())
            {
                var schedule = context.ScheduleMaster.FirstOrDefault(x=>x.OrganizationId == organizationId && x.ScheduleId == scheduleId);
                schedule.LastRunDate = DateTime.UtcNow;
                context.SaveChanges();
            }
        }

        public List<KeyValuePair<int, string>> GetOrganizationTimezones()
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Loads every OrganizationConfiguration row into memory before projecting each one
                // to an OrganizationId/TimezoneName pair. The result is a list, not a dictionary,
                // so repeated organization ids appear as separate pairs.
                return context.OrganizationConfiguration.ToList().Select(x => new KeyValuePair<int, string>(x.OrganizationId, x.TimezoneName)).ToList();
            }
        }

        public List<ScheduleMaster> GetScheduleList(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Rows whose PeriodType is 0 are excluded; GetActiveScheduleList applies the same
                // filter.
                return context.ScheduleMaster.Where(x => x.OrganizationId == organizationId && x.PeriodType != 0).ToList();
            }
        }

        public ScheduleMaster GetSchedule(int organizationId, int reportFilterId)
        {
            using (var context = new DataModelContainer())
            {
                // SaveReportSchedule keeps at most one schedule per filter. This returns null when
                // the filter has no schedule.
                return context.ScheduleMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.ReportFilterId == reportFilterId);
            }
        }

        public List<ScheduleMaster> GetActiveScheduleList(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Runs the same query as GetScheduleList.
                return context.ScheduleMaster.Where(x => x.OrganizationId == organizationId && x.PeriodType != 0).ToList();
            }
        }
    }
}
