/*
 * Reads and maintains sample plan collection schedules through an Entity Framework container.
 * SamplePlanSchedule rows hold the individual dates, ScheduleDefinitionMaster rows hold each
 * definition's enabled flag and execution count, and TestPlanMaster rows link to definitions
 * through ScheduleSourceId. Each method opens its own DataModelContainer and disposes it before
 * returning, so no tracked entity is shared between calls. Dates are generated in bulk by a stored
 * procedure or added one at a time by AddScheduleForSamplePlan, which also raises the definition's
 * execution count. The missed and today's queries skip rows whose sent flags are set, and the two
 * update methods set those flags for entries the queries returned, so the same dates are not
 * returned again.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Processing each collection date and managing the process
    /// </summary>
    public partial class Schedule
    {
        /// <summary>
        /// Getting the latest schedule for passed Schedule Id from SamplePlanSchedule Table
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="scheduleId">Schedule identifier.</param>
        /// <returns>returns the latest sample collection schedule</returns>
        public SamplePlanSchedule GetLastSchedule(int organizationId, int scheduleId)
        {
            // A new container is created per call and disposed at the end of the using block, so
            // the returned entity is detached from any context.
            using (var context = new DataModelContainer())
            {
                var query = context.SamplePlanSchedule.Where(expression =>
                    expression.OrganizationId == organizationId &&
                    expression.ScheduleDefinitionMasterId == scheduleId);

                // All matching rows are loaded into memory first; the ordering and the count check
                // below run on the list, not in the database.
                var queryList = query.ToList();
                if (queryList.Count > 0)
                {
                    // The row with the greatest ScheduleDate wins; for dates 1 March, 15 March and
                    // 2 April the 2 April row is returned. Ties keep whichever row came first in
                    // the list.
                    return queryList.OrderByDescending(expression => expression.ScheduleDate).First();
                }

                // Null, not an exception, when the definition has no rows for this organization.
                return null;
            }
        }

        /// <summary>
        /// Gets the first schedule of the month
        /// </summary>
        /// <param name="organizationId">Organization id.</param>
        /// <param name="scheduleId">Schedule identifier.</param>
        /// <param name="month">Month.</param>
        /// <returns></returns>
        public SamplePlanSchedule GetFirstScheduleOfMonth(int organizationId, int scheduleId, int month)
        {
            using (var context = new DataModelContainer())
            {
                var query = context.SamplePlanSchedule.Where(expression =>
                    expression.OrganizationId == organizationId &&
                    expression.ScheduleDefinitionMasterId == scheduleId);

                // Rows are materialized here because the month filter below uses List.FindAll,
                // which runs in memory.
                var queryList = query.ToList();
                if (queryList.Count > 0)
                {
                    // Only the month is compared, not the year, so month 3 matches March rows of
                    // every year the definition has dates in.
                    queryList = queryList.FindAll(expression => expression.ScheduleDate.Month == month);
                    if (queryList.Count > 0)
                    {
                        // Earliest date in that month; for 5, 12 and 19 March the 5 March row is
                        // returned.
                        return queryList.OrderBy(expression => expression.ScheduleDate).First();
                    }
                }

                // Reached both when the definition has no rows at all and when none fall in the
                // requested month.
                return null;
            }
        }

        /// <summary>
        /// GETAllS the schedule of month.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="scheduleId">The schedule identifier.</param>
        /// <param name="month">The month.</param>
        /// <returns></returns>
        public List<SamplePlanSchedule> GetAllScheduleOfMonth(int organizationId, int scheduleId, int month)
        {
            using (var context = new DataModelContainer())
            {
                var query = context.SamplePlanSchedule.Where(expression =>
                    expression.OrganizationId == organizationId &&
                    expression.ScheduleDefinitionMasterId == scheduleId);

                // As in the other month query, filtering happens in memory after loading every row
                // for the definition.
                var queryList = query.ToList();
                if (queryList.Count > 0)
                {
                    // Returns an empty list when rows exist but none fall in the month, since
                    // FindAll never yields null; the month is matched across all years.
                    return queryList.FindAll(expression => expression.ScheduleDate.Month == month);
                }

                // Null is returned only when the definition has no rows at all, so callers must
                // handle both null and an empty list.
                return null;
            }
        }

        /// <summary>
        /// Deleting previous schedule dates based on Sample Plan Id
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="scheduleId">Schedule Id is a Source id which has a link between specific schedule and specific object</param>
        public void DeletePreviousScheduleDates(int organizationId, int scheduleId)
        {
            //// Creating an instance of DataModelContainer to perform opertaions 
            using (var context = new DataModelContainer())
            {
                //// Compare schedule dates with current date and get the later dates to delete
                List<SamplePlanSchedule> schedulePlanToDelete = context.SamplePlanSchedule.Where(expression =>
                expression.OrganizationId == organizationId && expression.ScheduleDefinitionMasterId == scheduleId &&
                    expression.ScheduleDate > System.DateTime.UtcNow).ToList();

                //// Check for list is not null 
                if (schedulePlanToDelete != null)
                {
                    // Only dates later than the current UTC time are removed, so past dates and
                    // their history remain; an empty list removes nothing.
                    context.SamplePlanSchedule.RemoveRange(schedulePlanToDelete);
                    // The removal is committed in one SaveChanges call for the whole set.
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Add schedule for specified Sample Plan
        /// </summary>
        /// <param name="schedule">Sample Plan schedule entity object</param>
        public void AddScheduleForSamplePlan(SamplePlanSchedule schedule)
        {
            //// Creating an instance of DataModelContainer to perform opertaions 
            using (var context = new DataModelContainer())
            {
                // Report schedule ids are numbered per organization, starting at 1 when the
                // organization has no rows yet.
                int scheduleReportId = 0;
                // The count check keeps Max from running on an empty sequence, which would throw
                // for a non-nullable column.
                if (context.SamplePlanSchedule.Where(expression =>
                    expression.OrganizationId == schedule.OrganizationId).Count() > 0)
                {
                    // Takes the highest ReportScheduleId in the organization across all
                    // definitions; with existing ids 3 and 7 the new row gets 8.
                    scheduleReportId = context.SamplePlanSchedule.Where(expression =>
                         expression.OrganizationId == schedule.OrganizationId)
                        .Select(samplePlanSchedule => samplePlanSchedule.ReportScheduleId).Max();
                }

                // Max plus one; because reading the maximum and saving are separate steps, two
                // callers running at once can read the same maximum.
                scheduleReportId++;

                schedule.ReportScheduleId = scheduleReportId;
                context.SamplePlanSchedule.Add(schedule);

                // The row is saved before the execution count is raised, and the count update
                // below uses its own container.
                context.SaveChanges();
            }

            // Each added date raises the definition's NoOfExecutions by one, so the count tracks
            // how many dates were added this way.
            this.UpdateScheduleToIncrementNumOfExecution(schedule.OrganizationId, schedule.ScheduleDefinitionMasterId);
        }

        public void UpdateScheduleToInactive(int organizationId, int scheduleId)
        {
            //// Creating an instance of DataModelContainer to perform opertaions 
            using (var context = new DataModelContainer())
            {
                // Looks up the definition by ScheduleId within the organization; the Select is an
                // identity projection and does not change the result.
                var query = context.ScheduleDefinitionMaster.Where(expression =>
                    expression.OrganizationId == organizationId && expression.ScheduleId == scheduleId)
                    .Select(schedule => schedule).FirstOrDefault();
                // No definition found means nothing is changed and no error is raised.
                if (query != null)
                {
                    query.IsEnabled = false;
                    // Marking the entry Modified makes SaveChanges write every column of the
                    // definition, not only IsEnabled.
                    context.Entry(query).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Updates definint until which schedule is made for particular sample plan
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="scheduleId">Schedule Id</param>
        public void UpdateScheduleToIncrementNumOfExecution(int organizationId, int scheduleId)
        {
            //// Creating an instance of DataModelContainer to perform opertaions 
            using (var context = new DataModelContainer())
            {
                // Same lookup as the inactive update: one definition matched by organization and
                // ScheduleId.
                var query = context.ScheduleDefinitionMaster.Where(expression =>
                    expression.OrganizationId == organizationId && expression.ScheduleId == scheduleId)
                    .Select(schedule => schedule).FirstOrDefault();
                if (query != null)
                {
                    // The increment is done in memory and written back, so two concurrent calls
                    // can both read the same value and save the same result.
                    query.NoOfExecutions += 1;
                    context.Entry(query).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Get Number Of Excution
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="scheduleId">Schedule Id is a Source id which has a link between specific schedule and specific object</param>
        /// <returns>Number Of Excution</returns>
        public int GetNumberOfExcution(int organizationId, int scheduleId)
        {
            //// Creating an instance of DataModelContainer to perform opertaions 
            using (var context = new DataModelContainer())
            {
                // Projects only the execution count, so the query returns a single column rather
                // than the whole definition.
                var numberOfExcution = context.ScheduleDefinitionMaster.Where(expression =>
                    expression.OrganizationId == organizationId && expression.ScheduleId == scheduleId)
                    .Select(schedule => schedule.NoOfExecutions);

                // Returns 0 when no definition matches, which cannot be told apart from a
                // definition that has run zero times.
                return numberOfExcution.FirstOrDefault();
            }
        }

        /// <summary>
        /// Get Missed Schedule 
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <returns>Return List of missed schedule</returns>
        public List<MissedScheduleDetailEntity> GetMissedSchedule(int organizationId)
        {
            // Lists overdue dates of schedule-enabled sample plans that have no recorded result
            // and no missed-date notification yet.
            using (var context = new DataModelContainer())
            {
                // Dates must be more than one day in the past; at 10:00 UTC on 5 March, only dates
                // before 10:00 UTC on 4 March qualify.
                var dateLimit = System.DateTime.UtcNow.AddDays(-1);

                // Plans are joined to their definitions through ScheduleSourceId, cast to long for
                // the comparison, and then to each definition's schedule rows, all inside the one
                // organization.
                return
                    (from samplePlan in context.TestPlanMaster
                     from definition in context.ScheduleDefinitionMaster
                     where
                         samplePlan.OrganizationId == organizationId && samplePlan.IsScheduleApplicable &&
                         definition.OrganizationId == organizationId
                         &&
                         definition.ScheduleSourceId == (long)samplePlan.TestPlanId
                     from schedule in context.SamplePlanSchedule
                     where
                         schedule.OrganizationId == organizationId &&
                         schedule.ScheduleDefinitionMasterId == definition.ScheduleId
                         && !schedule.IsMissingNotificationSend && schedule.ScheduleDate < dateLimit
                         && !(from f in context.ResultScheduleMapping
                              where
                                  f.OrganizationId == schedule.OrganizationId &&
                                  f.ReportScheduleId == schedule.ReportScheduleId
                              select true).Any()
                     select new MissedScheduleDetailEntity
                     {
                         // ScheduleId in the result carries the row's ReportScheduleId, which
                         // FindScheduleRow later matches when the notification flag is set.
                         ScheduleDate = schedule.ScheduleDate,
                         SamplePlanName = samplePlan.TestPlanName,
                         ScheduleId = schedule.ReportScheduleId,
                         SamplePlanId = samplePlan.TestPlanId
                     }).ToList();
            }
        }

        /// <summary>
        /// Get Todays Schedule 
        /// </summary>
        /// <param name="organizationId">OrganizationId</param>
        /// <returns>List of missed schedule</returns>
        public List<MissedScheduleDetailEntity> GetTodaysSchedule(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Today is taken in UTC, so near midnight the day can differ from the local
                // calendar day.
                System.DateTime currentDate = System.DateTime.UtcNow;
                // Unlike the missed query, there is no date or result filter here: every row
                // without a scheduled notification is loaded, and the day filter follows in
                // memory.
                var schedules =
                    (from samplePlan in context.TestPlanMaster
                     from definition in context.ScheduleDefinitionMaster
                     where
                         samplePlan.OrganizationId == organizationId && samplePlan.IsScheduleApplicable &&
                         definition.OrganizationId == organizationId
                         &&
                         definition.ScheduleSourceId == (long)samplePlan.TestPlanId
                     from schedule in context.SamplePlanSchedule
                     where
                         schedule.OrganizationId == organizationId &&
                         schedule.ScheduleDefinitionMasterId == definition.ScheduleId
                         && !schedule.IsScheduledNotificationSend
                     select new MissedScheduleDetailEntity
                     {
                         ScheduleDate = schedule.ScheduleDate,
                         SamplePlanName = samplePlan.TestPlanName,
                         ScheduleId = schedule.ReportScheduleId,
                         SamplePlanId = samplePlan.TestPlanId
                     }).ToList();

                // Compares day, month and year separately, so any time on the current UTC date
                // matches; a date of 5 March 23:30 matches a current time of 5 March 00:10.
                var todayschedula = schedules.ToList().Where(experssion =>
                            (experssion.ScheduleDate.Day == currentDate.Day &&
                            experssion.ScheduleDate.Month == currentDate.Month &&
                            experssion.ScheduleDate.Year == currentDate.Year)
                            ).ToList();

                return todayschedula;
            }
        }

        /// <summary>
        /// Gets the schedule dates for sample plan.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="samplePlanId">The sample plan identifier.</param>
        /// <returns>List of schedule dates.</returns>
        public List<System.DateTime> GetScheduleDatesForSamplePlan(int organizationId, int samplePlanId)
        {
            // Returns every stored date, past and future, for the sample plan's schedule
            // definition.
            using (var context = new DataModelContainer())
            {
                // Takes the first definition the database returns whose ScheduleSourceId equals
                // the sample plan id; other definitions for the same plan are not read.
                var definition =
                    context.ScheduleDefinitionMaster.FirstOrDefault(
                        expression =>
                            expression.ScheduleSourceId == samplePlanId && expression.OrganizationId == organizationId);
                if (definition == null)
                {
                    // A plan without a schedule definition yields an empty list rather than null.
                    return new List<System.DateTime>();
                }

                // The id is copied to a local so the next query compares against a plain value
                // instead of the loaded entity.
                int scheduleId = definition.ScheduleId;
                var scheduleDates =
                    context.SamplePlanSchedule.Where(
                        expression =>
                            expression.OrganizationId == organizationId
                            && expression.ScheduleDefinitionMasterId == scheduleId)
                        .Select(scheduleInfo => scheduleInfo.ScheduleDate);
                // Dates are returned in whatever order the database gives; no sorting is applied.
                return scheduleDates.ToList();
            }
        }

        /// <summary>
        /// Updates the is missing notification send.
        /// </summary>
        /// <param name="missedSchedules">The missed schedules.</param>
        public void UpdateIsMissingNotificationSend(List<MissedScheduleDetailEntity> missedSchedules)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Each entry is looked up and saved on its own, so the flags of entries handled
                // before a failure stay saved.
                foreach (MissedScheduleDetailEntity schedule in missedSchedules)
                {
                    // Finds the stored row from the entry's report schedule id, date and sample
                    // plan; it returns null when nothing matches.
                    var scheduleRow = FindScheduleRow(context, schedule);
                    scheduleRow.IsMissingNotificationSend = true;
                    // Setting the state to Modified makes SaveChanges write the whole row,
                    // including the changed flag.
                    context.Entry(scheduleRow).State = System.Data.Entity.EntityState.Modified;
                    // Saving inside the loop commits one row per call rather than all rows
                    // together.
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Updates the is scheduled notification send.
        /// </summary>
        /// <param name="schedules">The schedules.</param>
        public void UpdateIsScheduledNotificationSend(List<MissedScheduleDetailEntity> schedules)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Works like the missed-date update but sets the scheduled-notification flag that
                // the today's query checks.
                foreach (MissedScheduleDetailEntity schedule in schedules)
                {
                    var scheduleRow = FindScheduleRow(context, schedule);
                    // Once set, GetTodaysSchedule no longer returns this row.
                    scheduleRow.IsScheduledNotificationSend = true;
                    context.Entry(scheduleRow).State = System.Data.Entity.EntityState.Modified;
                    // Committed per entry, so earlier entries keep their flag if a later one
                    // fails.
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The schedule row a missed or today's schedule entry stands for: its ReportScheduleId
        /// (the entry's ScheduleId), its date and its sample plan's definition in the row's own
        /// organization. The first match is used.
        /// </summary>
        private static SamplePlanSchedule FindScheduleRow(DataModelContainer context, MissedScheduleDetailEntity schedule)
        {
            // The definition check ties the row to the entry's sample plan, because
            // ReportScheduleId is numbered per organization and the same value can occur in
            // several organizations.
            return context.SamplePlanSchedule.Where(
               expression =>
               expression.ReportScheduleId == schedule.ScheduleId &&
               expression.ScheduleDate == schedule.ScheduleDate &&
               context.ScheduleDefinitionMaster.Any(definition =>
                   definition.OrganizationId == expression.OrganizationId &&
                   definition.ScheduleId == expression.ScheduleDefinitionMasterId &&
                   definition.ScheduleSourceId == (long)schedule.SamplePlanId)).FirstOrDefault();
        }

        /// <summary>
        /// SamplePlanSchedule the specified type.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Startdate">The startdate.</param>
        /// <param name="EndDate">The end date.</param>
        /// <param name="DayOfWeek">The day of week.</param>
        /// <param name="ScheduleOrder">The schedule order.</param>
        /// <param name="ScheduleDay">The schedule day.</param>
        /// <param name="OrganizationId">The organization identifier.</param>
        /// <param name="TestPlanId">The test plan identifier.</param>
        /// <param name="CreatedBy">The created by.</param>
        /// <param name="TimeDiff">The time difference.</param>
        public void SmaplePlanSchedule(short Type, System.DateTime Startdate, System.DateTime? EndDate,
            string DayOfWeek, int ScheduleOrder, int ScheduleDay, int OrganizationId, int TestPlanId, int CreatedBy, int TimeDiff)
        {
            // Generation of the schedule dates is left to the stored procedure; this method only
            // passes the values and checks its result.
            using (var context = new DataModelContainer())
            {
                string spName = "USP_SamplePlanSchedule";
                // The command is built on the container's own connection, which is opened and
                // closed by hand below.
                DbCommand cmd = context.Database.Connection.CreateCommand();
                // A timeout of 0 lets the procedure run without an ADO.NET time limit.
                cmd.CommandTimeout = 0;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = spName;

                DbParameter orgIdParam = cmd.CreateParameter();
                orgIdParam.ParameterName = "@OrganizationId";
                orgIdParam.Value = OrganizationId;

                DbParameter startDate = cmd.CreateParameter();
                startDate.ParameterName = "@Startdate";
                startDate.Value = Startdate;

                DbParameter endDate = cmd.CreateParameter();
                endDate.ParameterName = "@EndDate";
                // A missing end date is sent as DBNull, because a null parameter value would not
                // be passed as SQL NULL.
                endDate.Value = (object)EndDate ?? System.DBNull.Value;

                DbParameter type = cmd.CreateParameter();
                type.ParameterName = "@Type";
                type.Value = Type;

                DbParameter dayOfWeek = cmd.CreateParameter();
                dayOfWeek.ParameterName = "@DayOfWeek";
                dayOfWeek.Value = DayOfWeek;

                DbParameter scheduleOrder = cmd.CreateParameter();
                scheduleOrder.ParameterName = "@ScheduleOrder";
                scheduleOrder.Value = ScheduleOrder;

                DbParameter scheduleDay = cmd.CreateParameter();
                scheduleDay.ParameterName = "@ScheduleDay";
                scheduleDay.Value = ScheduleDay;

                DbParameter testPlanId = cmd.CreateParameter();
                testPlanId.ParameterName = "@TestPlanId";
                testPlanId.Value = TestPlanId;

                DbParameter createdBy = cmd.CreateParameter();
                createdBy.ParameterName = "@CreatedBy";
                createdBy.Value = CreatedBy;

                DbParameter timeDiff = cmd.CreateParameter();
                timeDiff.ParameterName = "@TimeDiff";
                timeDiff.Value = TimeDiff;
                          
                cmd.Parameters.Add(orgIdParam);
                cmd.Parameters.Add(startDate);
                cmd.Parameters.Add(endDate);
                cmd.Parameters.Add(type);
                cmd.Parameters.Add(dayOfWeek);
                cmd.Parameters.Add(scheduleOrder);
                cmd.Parameters.Add(scheduleDay);
                cmd.Parameters.Add(testPlanId);
                cmd.Parameters.Add(createdBy);
                cmd.Parameters.Add(timeDiff);
                // The connection has to be open before ExecuteReader, since it was not opened by
                // Entity Framework here.
                context.Database.Connection.Open();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    try
                    {
                        // Any returned row is treated as a failure; success is indicated by an
                        // empty result.
                        if (reader.HasRows && reader.Read())
                        {
                            // The text of the ErrorMessage column becomes the exception message;
                            // only the first row is read.
                            throw new System.Exception(reader["ErrorMessage"].ToString());
                        }
                    }
                    finally
                    {
                        // Closed in finally so the connection is released whether or not the error
                        // exception was thrown.
                        context.Database.Connection.Close();
                    }
                }
            }
        }
    }
}
