/*
 * Checks the rows the services' `GenerateSchedule` operation adds for a daily plan. The test seeds
 * a plan, its schedule definition and one schedule row dated yesterday at 08:00 straight into the
 * services' SQLite database. It then posts to the operation on the fixture's port, reads back the
 * schedule's row dates in order, and expects one row a day up to the last day of the current UTC
 * month. The seeded and generated rows are deleted in `finally`, children before parents. The
 * local `Query` helper binds its values as `@p0`, `@p1`, … in order.
 */
namespace Scheduler.Tests
{
    using Spark.Tests;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using Xunit;

    /// <summary>
    /// The schedule rows the scheduler's GenerateSchedule call makes for a plan's schedule (one
    /// class with the tick's tests, which share its services).
    /// </summary>
    public partial class ScheduledServiceTests
    {
        [Fact]
        public void DailyScheduleGetsARowEachDayOfTheMonthAfterItsLast()
        {
            // A daily plan (every day, once) whose last row was yesterday at 08:00.
            var last = DateTime.UtcNow.Date.AddDays(-1).AddHours(8);
            // The same connection string the services use, so GUIDs are stored as text;
            // `OpenAndReturn` opens and hands back the connection in one step.
            using (var db = new SQLiteConnection("Data Source=" + this.services.DatabasePath + ";BinaryGUID=False").OpenAndReturn())
            {
                // Next free id: the largest plus one, or 1 on an empty table (for example 7 gives
                // 8); SQLite returns integers as `Int64`, hence the cast.
                long planId = (long)Query(db, "SELECT IFNULL(MAX(TestPlanId), 0) + 1 FROM TestPlanMaster WHERE OrganizationId = 1");
                long scheduleId = (long)Query(db, "SELECT IFNULL(MAX(ScheduleId), 0) + 1 FROM ScheduleDefinitionMaster WHERE OrganizationId = 1");
                // Four days ago at 08:00, three days before the last row.
                string start = Text(last.AddDays(-3));
                Query(db, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, @p0, 1, 1, 'Daily plan', 1, 1, 0, 0, 0, 1, @p1, 2, 0, 1)", planId, start);
                // `ScheduleSourceId` (`@p2`) ties the definition to the plan, and the one start
                // text serves as `StartDate`, `NextScheduleDateTime` and `CreatedDate`.
                Query(db, "INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleName, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions, DailyInterval, OccuranceCount) VALUES (1, @p0, 'Daily plan', 1, 1, @p1, '08:00:00', 1, @p1, @p2, 0, @p1, 2, 0, 1, 1)", scheduleId, start, planId);
                // The id is taken in a subquery over the same table, one past the organization's
                // largest.
                Query(db, "INSERT INTO SamplePlanSchedule (OrganizationId, ReportScheduleId, ScheduleDefinitionMasterId, ScheduleDate, IsMissingNotificationSend, IsScheduledNotificationSend) VALUES (1, (SELECT IFNULL(MAX(ReportScheduleId), 0) + 1 FROM SamplePlanSchedule WHERE OrganizationId = 1), @p0, @p1, 0, 0)", scheduleId, Text(last));
                try
                {
                    using (var client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        // `UploadString` throws on an unsuccessful HTTP status, so reaching
                        // `Contains` means the call answered and its body mentions true.
                        Assert.Contains("true", client.UploadString("http://127.0.0.1:" + ServicesFixture.Port + "/ScheduleService.svc/GenerateSchedule", "{}"));
                    }

                    var dates = new List<DateTime>();
                    // `scheduleId` is a long, so concatenating it into the SQL cannot change the
                    // statement.
                    using (var reader = new SQLiteCommand("SELECT ScheduleDate FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = " + scheduleId + " ORDER BY ScheduleDate", db).ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Dates are stored as text and read back through `ToString`, then
                            // parsed with the invariant culture so the machine's culture doesn't
                            // matter.
                            dates.Add(DateTime.Parse(reader.GetValue(0).ToString(), CultureInfo.InvariantCulture));
                        }
                    }

                    // Today's row and the next days' up to the end of the month, a day apart.
                    Assert.True(dates.Count > 1);
                    // `Zip` pairs each row with the next, for example the 5th, 6th and 7th give
                    // two gaps, each of one day.
                    Assert.All(dates.Zip(dates.Skip(1), (before, after) => after - before), gap => Assert.Equal(TimeSpan.FromDays(1), gap));
                    // The last row falls on the month's final day, for example the 30th in April
                    // or the 31st in May.
                    Assert.Equal(DateTime.DaysInMonth(DateTime.UtcNow.Year, DateTime.UtcNow.Month), dates.Last().Day);
                }
                finally
                {
                    // Rows that point at the definition go first, then the definition, then the
                    // plan.
                    Query(db, "DELETE FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0", scheduleId);
                    Query(db, "DELETE FROM ScheduleDefinitionMaster WHERE OrganizationId = 1 AND ScheduleId = @p0", scheduleId);
                    Query(db, "DELETE FROM TestPlanMaster WHERE OrganizationId = 1 AND TestPlanId = @p0", planId);
                }
            }
        }

        /// <summary>
        /// The text form the tests store dates in, for example "yyyy-MM-dd 08:00:00".
        /// </summary>
        private static string Text(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static object Query(SQLiteConnection db, string sql, params object[] values)
        {
            using (var command = new SQLiteCommand(sql, db))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                return command.ExecuteScalar();
            }
        }
    }
}
