using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Location checks and deletes the business services call.
    /// </summary>
    public partial class Locations
    {
        /// <summary>
        /// Whether another location (not the given one) has this plant name.
        /// </summary>
        public bool CheckLocationName(string locationName, int locationId)
        {
            using (var context = new DataModelContainer())
            {
                return context.LocationMaster.Any(x => x.LocationName == locationName && x.Level == (short)LocationLevel.Level1 && x.LocationId != locationId && x.IsCurrent && x.Status != (short)LocationStatus.Deleted);
            }
        }

        /// <summary>
        /// Whether the location is a plant (level one), which cannot be deleted as a facility.
        /// </summary>
        public bool CheckLevelOneLocation(int locationId)
        {
            using (var context = new DataModelContainer())
            {
                return context.LocationMaster.Any(x => x.LocationId == locationId && x.IsCurrent && x.Level == (short)LocationLevel.Level1);
            }
        }

        /// <summary>
        /// Whether a plant (level one location) of this name exists.
        /// </summary>
        public bool CheckLevelOneLocationName(string locationName)
        {
            using (var context = new DataModelContainer())
            {
                return context.LocationMaster.Any(x => x.LocationName == locationName && x.IsCurrent && x.Level == (short)LocationLevel.Level1 && x.Status != (short)LocationStatus.Deleted);
            }
        }

        /// <summary>
        /// Splits location ids into those that exist (not deleted) and a message naming the others
        /// (empty when all exist).
        /// </summary>
        public string CheckLocationIdisExists(int[] locationIds, out List<int> validLocationIds)
        {
            using (var context = new DataModelContainer())
            {
                var ids = (locationIds ?? new int[0]).ToList();
                validLocationIds = context.LocationMaster.Where(x => ids.Contains(x.LocationId) && x.IsCurrent && x.Status != (short)LocationStatus.Deleted).Select(x => x.LocationId).Distinct().ToList();
                var valid = validLocationIds;
                var invalid = ids.Where(x => !valid.Contains(x)).ToList();
                return invalid.Count == 0 ? string.Empty : "Invalid location ids: " + string.Join(", ", invalid);
            }
        }

        /// <summary>
        /// Removes the deleted locations (comma-separated ids) from the saved reports and report
        /// definitions, and deletes the schedules of the reports left without a location.
        /// </summary>
        public void DeleteLocReportAndSchedule(string locationIds, int organizationId)
        {
            var ids = (locationIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x.Trim())).ToList();
            using (var context = new DataModelContainer())
            {
                var mappings = context.ReportLocationMapping.Where(x => ids.Contains(x.LocationId)).ToList();
                var reportIds = mappings.Select(x => x.ReportId).Distinct().ToList();
                context.ReportLocationMapping.RemoveRange(mappings);
                context.SaveChanges();
                var emptyReports = reportIds.Where(r => !context.ReportLocationMapping.Any(m => m.ReportId == r)).Select(r => (long)r).ToList();
                var schedules = context.ScheduleDefinitionMaster.Where(x => x.OrganizationId == organizationId && x.ScheduleType == (short)ScheduleSourceType.Report && emptyReports.Contains(x.ScheduleSourceId)).ToList();
                foreach (var schedule in schedules)
                {
                    context.ScheduleDaysOfWeek.RemoveRange(context.ScheduleDaysOfWeek.Where(x => x.OrganizationId == organizationId && x.ScheduleId == schedule.ScheduleId));
                }

                context.ScheduleDefinitionMaster.RemoveRange(schedules);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// The id of the current location whose description (the import's location path) or name
        /// is the given text; 0 when there is none.
        /// </summary>
        public int GetLocationIdByDesc(string description)
        {
            using (var context = new DataModelContainer())
            {
                return context.LocationMaster.Where(x => x.IsCurrent && x.Status != (short)LocationStatus.Deleted && (x.Description == description || x.LocationName == description)).Select(x => x.LocationId).FirstOrDefault();
            }
        }

        /// <summary>
        /// Deletes the locations with their test points and sample plans, when the test points
        /// and plans of those locations allow it.
        /// </summary>
        public bool CheckTestPtAndSamplePlanAssociatedWithLocIdAndDeleteIt(int organizationId, int userId, List<LocationMaster> locationHierarchy)
        {
            var ids = locationHierarchy.Select(x => x.LocationId).ToList();
            return this.CheckTestPtAndSamplePlanAssociatedWithLocIdAndDeleteIt(organizationId, userId, locationHierarchy, this.GetTestPointList(organizationId, ids), this.GetTestPlanList(organizationId, ids));
        }
    }
}
