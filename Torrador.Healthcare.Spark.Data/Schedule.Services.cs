/*
 * Reads and saves schedule definitions, each found by organization, source id and schedule type,
 * together with their weekday rows and recipient lists. SaveSchedule writes a definition and then
 * rewrites its ScheduleDaysOfWeek row, which GetScheduleDaysOfWeek reads back by schedule id.
 * GetMissedScheduleData links current schedule-enabled sample plans to their definitions and
 * SamplePlanSchedule rows, keeps past rows with no ResultScheduleMapping, and converts between the
 * organization's time zone and UTC on the way in and out. Each method opens and disposes its own
 * DataModelContainer, so nothing it returns is tracked by a live context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Schedule definitions (reports and sample plans) as the business services read and save
    /// them.
    /// </summary>
    public partial class Schedule
    {
        /// <summary>
        /// The enabled schedule definitions of a source type (Common.ScheduleSourceType).
        /// </summary>
        public List<ScheduleDefinitionMaster> GetActiveScheduleDefinitionByScheduleType(int scheduleType)
        {
            using (var context = new DataModelContainer())
            {
                // No organization filter is applied, so enabled definitions of this type come back
                // for every organization.
                return context.ScheduleDefinitionMaster.Where(x => x.ScheduleType == scheduleType && x.IsEnabled).ToList();
            }
        }

        /// <summary>
        /// The enabled schedule of a source (report or sample plan) with the e-mail addresses of
        /// its recipients (RecipientsId: comma-separated user ids); null when there is none.
        /// </summary>
        public Tuple<ScheduleDefinitionMaster, List<string>> GetActiveScheduleDefinitionBySourceId(int organizationId, int sourceId, int sourceType)
        {
            using (var context = new DataModelContainer())
            {
                // No ordering is applied, so if several enabled definitions match, which one is
                // returned depends on the database.
                var definition = context.ScheduleDefinitionMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.ScheduleSourceId == sourceId && x.ScheduleType == sourceType && x.IsEnabled);
                if (definition == null)
                {
                    return null;
                }

                // Empty entries are dropped, so "3,,7" gives 3 and 7; int.Parse throws
                // FormatException on any entry that is not an integer.
                var ids = (definition.RecipientsId ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                // Ids with no user row are dropped, user status is not checked, and the e-mails
                // come in database order rather than RecipientsId order.
                var emails = context.UserMaster.Where(x => ids.Contains(x.UserId)).Select(x => x.Email).ToList();
                return new Tuple<ScheduleDefinitionMaster, List<string>>(definition, emails);
            }
        }

        /// <summary>
        /// The sample plan collections between two dates (given in the organization's time zone)
        /// that no result was recorded for; their dates are given in that time zone.
        /// </summary>
        public List<MissedScheduleDetailEntity> GetMissedScheduleData(int organizationId, DateTime startDate, DateTime endDate, TimeZoneInfo organizationTimeZone)
        {
            // Only the date part is kept, and Unspecified kind lets ConvertTimeToUtc read it as
            // wall-clock time in organizationTimeZone; with a UTC+2 zone, local midnight becomes
            // 22:00 UTC of the day before.
            DateTime fromUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(startDate.Date, DateTimeKind.Unspecified), organizationTimeZone);
            // The day after endDate is used as an exclusive bound, so the whole of endDate's local
            // day is included.
            DateTime toUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(endDate.Date.AddDays(1), DateTimeKind.Unspecified), organizationTimeZone);
            // Schedules later than now cannot be missed yet, so the query excludes them even
            // inside the range.
            DateTime now = DateTime.UtcNow;
            using (var context = new DataModelContainer())
            {
                // Definitions are matched to plans only by organization and ScheduleSourceId equal
                // to TestPlanId; a schedule counts as missed when no ResultScheduleMapping row has
                // its organization and ReportScheduleId.
                var missed =
                    (from samplePlan in context.TestPlanMaster
                     from definition in context.ScheduleDefinitionMaster
                     where samplePlan.OrganizationId == organizationId && samplePlan.IsCurrent && samplePlan.IsScheduleApplicable
                         && definition.OrganizationId == organizationId && definition.ScheduleSourceId == (long)samplePlan.TestPlanId
                     from schedule in context.SamplePlanSchedule
                     where schedule.OrganizationId == organizationId && schedule.ScheduleDefinitionMasterId == definition.ScheduleId
                         && schedule.ScheduleDate >= fromUtc && schedule.ScheduleDate < toUtc && schedule.ScheduleDate < now
                         && !context.ResultScheduleMapping.Any(f => f.OrganizationId == schedule.OrganizationId && f.ReportScheduleId == schedule.ReportScheduleId)
                     select new MissedScheduleDetailEntity
                     {
                         ScheduleDate = schedule.ScheduleDate,
                         SamplePlanName = samplePlan.TestPlanName,
                         ScheduleId = schedule.ReportScheduleId,
                         SamplePlanId = samplePlan.TestPlanId
                     }).ToList();
                // Stored dates are UTC; Unspecified kind makes ConvertTimeFromUtc take them as UTC
                // and turn them into the organization's local time.
                missed.ForEach(x => x.ScheduleDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(x.ScheduleDate, DateTimeKind.Unspecified), organizationTimeZone));
                return missed;
            }
        }

        /// <summary>
        /// The weekdays of a weekly schedule (all unset when none are stored).
        /// </summary>
        public ScheduleDaysOfWeek GetScheduleDaysOfWeek(int scheduleId)
        {
            using (var context = new DataModelContainer())
            {
                // With no stored row, an unsaved object with only ScheduleId set is returned, so
                // every weekday reads false.
                return context.ScheduleDaysOfWeek.FirstOrDefault(x => x.ScheduleId == scheduleId) ?? new ScheduleDaysOfWeek { ScheduleId = scheduleId };
            }
        }

        /// <summary>
        /// Saves the schedule of a source (a new one, or the source's existing one of this type)
        /// and its weekdays; returns its id. The start and end are given in UTC; offsetInMinutes
        /// is the organization's UTC offset, used for the execution time of day.
        /// </summary>
        public int SaveSchedule(short schedulePatternType, DateTime startDate, DateTime? endDate, string weeklyPattern, int monthOrder, int monthWeekday, int organizationId, int scheduleSourceId, int createdBy, int offsetInMinutes, string scheduleSourceName, int scheduleType, string scheduleFormat, string deliveryOption, string pdfSection, string recipientsId, string yearlyMonthPattern, bool isEnabled, bool isOnetime, short recurrenceMonthYearly, string scheduleReportPath)
        {
            using (var context = new DataModelContainer())
            {
                // One definition is kept for each organization, source and type; a later save
                // edits it instead of adding another.
                var definition = context.ScheduleDefinitionMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.ScheduleSourceId == scheduleSourceId && x.ScheduleType == scheduleType);
                if (definition == null)
                {
                    // The new id is the largest ScheduleId across all organizations plus one, or 1
                    // when the table is empty; with a maximum of 41 the new id is 42.
                    definition = new ScheduleDefinitionMaster
                    {
                        OrganizationId = organizationId,
                        ScheduleId = context.ScheduleDefinitionMaster.Select(x => (int?)x.ScheduleId).Max().GetValueOrDefault() + 1,
                        ScheduleSourceId = scheduleSourceId,
                        ScheduleType = (short)scheduleType,
                        CreatedBy = createdBy,
                        CreatedDate = DateTime.UtcNow
                    };
                    context.ScheduleDefinitionMaster.Add(definition);
                }
                else
                {
                    // Editing stamps only the edit fields; CreatedBy and CreatedDate of the first
                    // save are kept.
                    definition.LastEditDate = DateTime.UtcNow;
                    definition.LastEditedBy = createdBy;
                }

                // These fields are set on both paths, so every save fully replaces the schedule
                // settings.
                definition.ScheduleName = scheduleSourceName;
                definition.ScheduleFrequencyId = schedulePatternType;
                definition.StartDate = startDate;
                definition.EndDate = endDate;
                // The UTC start is shifted by the organization's offset and only the time of day
                // is kept: 14:30 UTC with offset 330 gives 20:00, and 22:00 with offset 180 wraps
                // to 01:00.
                definition.ExecutionTime = startDate.AddMinutes(offsetInMinutes).TimeOfDay;
                // In a TimeSpan format string the colon must be escaped, giving text such as
                // "20:00".
                definition.ExecutionTimeText = definition.ExecutionTime.ToString(@"hh\:mm");
                // Every save resets the next run to the start, whatever run was due before.
                definition.NextScheduleDateTime = startDate;
                definition.IsEnabled = isEnabled;
                definition.IsOneTimeOnly = isOnetime;
                definition.ScheduleMonthlyOrder = (short)monthOrder;
                definition.ScheduleMonthlyPattern = (short)monthWeekday;
                definition.ScheduleFormat = scheduleFormat;
                definition.DeliveryOption = deliveryOption;
                definition.PdfSection = pdfSection;
                definition.RecipientsId = recipientsId;
                definition.ScheduleReportPath = scheduleReportPath;
                definition.RecurrenceInMonth = recurrenceMonthYearly;
                int month;
                // A null, empty or non-numeric month pattern leaves MonthOfYear null.
                definition.MonthOfYear = int.TryParse(yearlyMonthPattern, out month) ? (int?)month : null;
                context.SaveChanges();

                // Each entry is true when it is "1" or "true" in any letter case: "1,0,0,1,0,1,0"
                // gives Sunday, Wednesday and Friday; a null pattern yields a single entry.
                var days = (weeklyPattern ?? string.Empty).Split(',').Select(x => x.Trim() == "1" || x.Trim().ToLower() == "true").ToArray();
                // Old weekday rows are always removed, so a pattern without exactly seven entries
                // leaves the schedule with none, and GetScheduleDaysOfWeek then reports every day
                // unset.
                context.ScheduleDaysOfWeek.RemoveRange(context.ScheduleDaysOfWeek.Where(x => x.OrganizationId == organizationId && x.ScheduleId == definition.ScheduleId));
                if (days.Length == 7)
                {
                    // Sunday first, as the report service writes the pattern.
                    context.ScheduleDaysOfWeek.Add(new ScheduleDaysOfWeek
                    {
                        OrganizationId = organizationId,
                        ScheduleId = definition.ScheduleId,
                        Sunday = days[0],
                        Monday = days[1],
                        Tuesday = days[2],
                        Wednesday = days[3],
                        Thursday = days[4],
                        Friday = days[5],
                        Saturday = days[6]
                    });
                }

                // The second save commits the weekday removal and the new row together.
                context.SaveChanges();
                return definition.ScheduleId;
            }
        }

        /// <summary>
        /// Active users whose e-mail address starts with the prefix.
        /// </summary>
        public List<UserMaster> getUserEmails(string prefix)
        {
            using (var context = new DataModelContainer())
            {
                string text = prefix ?? string.Empty;
                // A null prefix is treated as empty; whether the match ignores letter case depends
                // on the database collation.
                return context.UserMaster.Where(x => x.Email.StartsWith(text) && x.Status == (short)Common.UserStatus.Active).ToList();
            }
        }
    }
}
