/*
 * Runs one tick of the scheduler's timer handler in a separate application domain whose config is
 * the scheduler's `App.config`, rewritten to reach the fixture's services and to log into this
 * test's own folders. After the tick the tests read the trace log, the lines the services' access
 * log gained, rows of the services' database, mails an SMTP sink saved as files, and folders. The
 * full test seeds data for each of the ten tasks, starting from a fresh tag so lookups find only
 * its own rows, and deletes it all in `finally`. The other test points the archival service at a
 * closed port and checks the failure is traced and the tick goes on. `Command`, `Execute` and
 * `Scalar` bind values as `@p0`, `@p1`, … in order.
 */
namespace Scheduler.Tests
{
    using Spark.Tests;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;
    using TORRADOR.Healthcare.Spark.WindowsServices;
    using Torrador.Healthcare.Spark.Common;
    using Xunit;

    /// <summary>
    /// One tick of the scheduler's own timer handler (ScheduledService.OnElapsedTime), run with the
    /// scheduler's app.config pointed at the services the fixture started, on the services' database.
    /// </summary>
    public partial class ScheduledServiceTests : IClassFixture<ServicesFixture>
    {
        // The nine service operations of a tick (the tenth task, the log clean-up, is local).
        private static readonly string[] Operations =
        {
            "/UserService.svc/LockUserForPasswordExpired",
            "/UserService.svc/NotifyUserForPasswordAboutToExpire",
            "/ScheduleService.svc/GenerateSchedule",
            "/ScheduleService.svc/NotifyAdminForMissedSchedule",
            "/ScheduleService.svc/NotifyAdminForTodaysSchedule",
            "/EstablishConnectionService.svc/DeleteUnusedWorkflow",
            "/DataArchivalService.svc/PassArchivalParametersToSPToArchiveData",
            "/OrganizationConfigurationService.svc/NotifyAdminForDeviceNotSync",
            "/ReportService.svc/ExecuteScheduler"
        };

        /// <summary>
        /// The task names in the exact order the trace's "-----Executing &lt;name&gt;" lines must
        /// show them; the full test compares the whole sequence.
        /// </summary>
        private static readonly string[] Tasks =
        {
            "UpdateUserStatus", "SendIntimationForPasswordExpiry", "GenerateSchedule", "NotifyAdminForMissedSchedule",
            "NotifyAdminForTodaysSchedule", "DeleteUnusedWorkflow", "DeleteLogsAfterExpirationPeriod",
            "ExecuteStoredProcForDataArchival", "NotifyAdminForDeviceNotSync", "ExecuteReportSchedule"
        };

        /// <summary>
        /// Shared by all the class's tests: gives the repository root, the database path and the
        /// access log path.
        /// </summary>
        private readonly ServicesFixture services;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder named by a
        /// new GUID.
        /// </summary>
        private readonly string folder;

        public ScheduledServiceTests(ServicesFixture services)
        {
            this.services = services;
            // The folder is under the fixed "/tmp" path rather than `Path.GetTempPath`; "trace"
            // and "applogs" are made now because `RunTick` points the log settings at them.
            this.folder = Path.Combine("/tmp/torrador-scheduler-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(this.folder, "trace"));
            Directory.CreateDirectory(Path.Combine(this.folder, "applogs"));
        }

        [Fact]
        public void OneTickDoesEachTasksWork()
        {
            // One clock reading for all seeded dates, so the ages of users, rows and folders are
            // consistent with each other.
            var now = DateTime.UtcNow;
            var oldLogs = Directory.CreateDirectory(Path.Combine(this.folder, "applogs", "Old"));
            File.WriteAllText(Path.Combine(oldLogs.FullName, "old.log"), "old");
            // Set after the file is written, because writing the file updates the folder's time;
            // two years back makes "Old" expired while "Recent" keeps the current time.
            Directory.SetLastWriteTimeUtc(oldLogs.FullName, now.AddYears(-2));
            var recentLogs = Directory.CreateDirectory(Path.Combine(this.folder, "applogs", "Recent"));
            // Eight hex characters shared by the mail addresses, plan names and device serial, so
            // mail and row checks match only this run's data.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            string admin = "admin" + tag + "@spark.org", expired = "expired" + tag + "@spark.org", soon = "soon" + tag + "@spark.org";
            string plan = "Plan " + tag, device = "SN" + tag;

            using (var db = this.Open())
            {
                // An administrator (role 3, level 4), to whom the notices go; a user whose password
                // is older than six months and one whose password expires in five days.
                long adminId = AddUser(db, admin, 3, null);
                long expiredId = AddUser(db, expired, 2, now.AddMonths(-7));
                long soonId = AddUser(db, soon, 2, now.AddMonths(-6).AddDays(5));

                // A daily plan whose collection three days ago has no result and which is due today.
                long planId = Scalar(db, "SELECT IFNULL(MAX(TestPlanId), 0) + 1 FROM TestPlanMaster WHERE OrganizationId = 1");
                long scheduleId = Scalar(db, "SELECT IFNULL(MAX(ScheduleId), 0) + 1 FROM ScheduleDefinitionMaster WHERE OrganizationId = 1");
                // Today's 08:00 row; its text is also the lower bound when counting the rows
                // generated later.
                string today = Text(now.Date.AddHours(8));
                Execute(db, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, @p0, 1, 1, @p1, 1, 1, 0, 0, 0, 1, @p2, 2, 0, 1)", planId, plan, Text(now.AddDays(-10)));
                Execute(db, "INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleName, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions, DailyInterval, OccuranceCount) VALUES (1, @p0, @p1, 1, 1, @p2, '08:00:00', 1, @p2, @p3, 0, @p2, 2, 0, 1, 1)", scheduleId, plan, Text(now.Date.AddDays(-3).AddHours(8)), planId);
                // An `INSERT … SELECT` over `MAX` always yields one row, so an empty table still
                // gets `ReportScheduleId` 1 through `IFNULL`.
                Execute(db, "INSERT INTO SamplePlanSchedule (OrganizationId, ReportScheduleId, ScheduleDefinitionMasterId, ScheduleDate, IsMissingNotificationSend, IsScheduledNotificationSend) SELECT 1, IFNULL(MAX(ReportScheduleId), 0) + 1, @p0, @p1, 0, 0 FROM SamplePlanSchedule WHERE OrganizationId = 1", scheduleId, Text(now.Date.AddDays(-3).AddHours(8)));
                Execute(db, "INSERT INTO SamplePlanSchedule (OrganizationId, ReportScheduleId, ScheduleDefinitionMasterId, ScheduleDate, IsMissingNotificationSend, IsScheduledNotificationSend) SELECT 1, IFNULL(MAX(ReportScheduleId), 0) + 1, @p0, @p1, 0, 0 FROM SamplePlanSchedule WHERE OrganizationId = 1", scheduleId, today);

                // A result of the plan five days ago, due for archival; a device last synced 40 days
                // ago (the organization keeps 30); a workflow (a client's session) last used two days ago.
                Execute(db, "INSERT INTO TestPlanResult (OrganizationId, TestPlanId, TestPlanVersion, TestPlanName, LocationId, LocationVersion, Status, OpenedDate, OpenedBy) VALUES (1, @p0, 1, @p1, 1, 1, 1, @p2, 2)", planId, plan, Text(now.AddDays(-5)));
                // The rowid SQLite assigned to the insert is taken as the result's id for the
                // archival checks and the clean-up.
                long resultId = Scalar(db, "SELECT last_insert_rowid()");
                // The archival window runs from ten days ago to an hour ago, so the five-day-old
                // result falls inside it; `ScheduleOn` an hour ago makes the request due, and
                // `SamplePlan` holds the plan id as text.
                Execute(db, "INSERT INTO ArchivalMaster (OrganizationId, StartDate, EndDate, ScheduleOn, SamplePlan, ArchivalStatus, IsAlive, CreatedDate, CreatedBy) VALUES (1, @p0, @p1, @p1, @p2, 0, 1, @p1, 2)", Text(now.AddDays(-10)), Text(now.AddHours(-1)), planId.ToString());
                long archivalId = Scalar(db, "SELECT last_insert_rowid()");
                Execute(db, "INSERT INTO DeviceSyncDetails (OrganizationId, DeviceSerialNumber, DeviceName, LastSyncTime, SyncMode, SyncBy, IsAdminNotified) VALUES (1, @p0, 'Kitchen', @p1, 1, 2, 0)", device, Text(now.AddDays(-40)));
                var workflowId = Guid.NewGuid();

                // A report of the plan's last ten days, scheduled daily from today to be saved in a
                // folder and mailed to the administrator, as CSV and PDF.
                string reports = Directory.CreateDirectory(Path.Combine(this.folder, "reports")).FullName;
                long reportId = Scalar(db, "SELECT IFNULL(MAX(ReportFilterId), 0) + 1 FROM ReportFilterMaster WHERE OrganizationId = 1");
                // The filter covers ten days ago to today for this plan, its id given as text in
                // `SamplePlans`.
                Execute(db, "INSERT INTO ReportFilterMaster (OrganizationId, ReportFilterId, FilterName, ReportId, IsFavorite, TimePeriod, StartDate, EndDate, SamplePlans, ResultFilter, TestTypes, IncludeRetest, Locations, Parameters, AdditionalResultFilter, Testers, CreatedDate, CreatedBy, DateOptionSelected, ReportStatus) VALUES (1, @p0, @p1, 1, 0, 5, @p2, @p3, @p4, 1, '1', 0, '1', '', '', '', @p3, 2, 11, 1)", reportId, "Report" + tag, Text(now.Date.AddDays(-10)), Text(now.Date), planId.ToString());
                // The report's schedule takes `scheduleId + 1`, type 2, with the filter id as its
                // source, the administrator's id as recipient and the reports folder as its path.
                Execute(db, "INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleName, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions, ScheduleFormat, DeliveryOption, PdfSection, RecipientsId, ScheduleReportPath) VALUES (1, @p0, @p1, 2, 1, @p2, '00:00:00', 1, @p2, @p3, 0, @p2, 2, 0, '1,2', '1,2', '1,2,3,4', @p4, @p5)", scheduleId + 1, "Report" + tag, Text(now.Date), reportId, adminId.ToString(), reports);
                // With `BinaryGUID=False` the GUID is stored as text, matching the services; last
                // used two days ago.
                Execute(db, "INSERT INTO WorkFlowMaster (WorkFlowId, RequestorIdentifier, ConsumerSource, OrganizationId, IsAuthenticated, CreatedDate, LastUsedDate) VALUES (@p0, 'admin@spark.local', 'SPARK_WEBAPP', 1, 1, @p1, @p1)", workflowId, now.AddDays(-2));

                // A daily plan whose schedule, two days from three days ago at 06:00, is made as the
                // services make it when the plan's pages finish (the body of USP_SamplePlanSchedule),
                // whose second day a luminometer collected (TestResultService.AddTestResult, as
                // the sync manager sends it, with the plan's DBId), and whose start its pages then
                // move a day earlier.
                string devicePlan = "Device plan " + tag, databaseId = Guid.NewGuid().ToString();
                // The next plan id after the first plan's.
                long devicePlanId = planId + 1;
                Execute(db, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled, DBId) VALUES (1, @p0, 1, 1, @p1, 1, 1, 0, 0, 0, 1, @p2, 2, 0, 1, @p3)", devicePlanId, devicePlan, Text(now.AddDays(-10)), databaseId);
                // Runs the procedure's SQL file as a command, from `daysAgo` days back at 06:00 to
                // two days ago at 12:00; `schedule(3)` covers days −3 and −2, and `schedule(4)`
                // adds day −4, three days in all.
                Action<int> schedule = daysAgo =>
                {
                    using (var procedure = new SQLiteCommand(File.ReadAllText(Path.Combine(this.services.Root, "db/procedures/USP_SamplePlanSchedule.sql")), db))
                    {
                        var values = new Dictionary<string, object> { { "@OrganizationId", 1 }, { "@TestPlanId", devicePlanId }, { "@CreatedBy", 2 }, { "@Type", (short)1 }, { "@Startdate", now.Date.AddDays(-daysAgo).AddHours(6) }, { "@EndDate", now.Date.AddDays(-2).AddHours(12) }, { "@DayOfWeek", string.Empty }, { "@ScheduleOrder", 0 }, { "@ScheduleDay", 0 }, { "@TimeDiff", 0 } };
                        foreach (var value in values)
                        {
                            procedure.Parameters.AddWithValue(value.Key, value.Value);
                        }

                        procedure.ExecuteNonQuery();
                    }
                };
                schedule(3);

                // The definition the procedure made for the plan, found by type 1 and the plan as
                // its source.
                long deviceScheduleId = Scalar(db, "SELECT ScheduleId FROM ScheduleDefinitionMaster WHERE OrganizationId = 1 AND ScheduleType = 1 AND ScheduleSourceId = @p0", devicePlanId);
                // The sync manager signs in only to an organization whose set-up is complete.
                string workflow;
                // Kept so the `finally` below puts the organization back as it was.
                long configured = Scalar(db, "SELECT ConfigurationComplete FROM OrganizationMaster WHERE OrganizationId = 1");
                Execute(db, "UPDATE OrganizationMaster SET ConfigurationComplete = 1 WHERE OrganizationId = 1");
                try
                {
                    // The space of the stored text becomes "T" and ".000Z" is added, an ISO 8601
                    // UTC time; 07:00 two days ago falls after that day's 06:00 row.
                    workflow = AddDeviceResult(db, devicePlanId, devicePlan, databaseId, Text(now.Date.AddDays(-2).AddHours(7)).Replace(' ', 'T') + ".000Z");
                }
                finally
                {
                    Execute(db, "UPDATE OrganizationMaster SET ConfigurationComplete = @p0 WHERE OrganizationId = 1", configured);
                }

                // Moves the start a day earlier after the result exists, adding the uncollected
                // day −4.
                schedule(4);

                string mailFolder = Path.Combine(this.folder, "mail");
                Directory.CreateDirectory(mailFolder);
                // Started before the tick so each mail it sends is saved under `mailFolder`; it is
                // killed in `finally`.
                var sink = StartSink(this.services.Root, mailFolder);
                try
                {
                    // Passing `null` keeps every service address at the fixture's services.
                    var requests = this.RequestsDuring(() => this.RunTick(null));

                    var trace = this.Trace();
                    // `Split(' ')[1]` takes the task name that follows "-----Executing".
                    Assert.Equal(Tasks, trace.Where(line => line.StartsWith("-----Executing ")).Select(line => line.Split(' ')[1]).ToArray());
                    Assert.StartsWith("-----Service Execution ends", trace.Last());
                    // A failed call is traced as "name : message", as the other test shows, so no
                    // such line may appear.
                    Assert.DoesNotContain(trace, line => line.Contains(" : "));
                    foreach (string operation in Operations)
                    {
                        // Each operation must have been posted and answered with 200 during the
                        // tick.
                        Assert.Contains(requests, line => line.Contains("\"POST " + operation + " HTTP/1.1\" 200 "));
                    }

                    // Each task's rows, mails and folders.
                    var mails = Directory.GetFiles(mailFolder, "*.eml").Select(File.ReadAllText).ToList();
                    // Asserts that exactly one mail went to the address with the subject and
                    // returns its text; the "\r\n" after the address keeps a longer address from
                    // matching.
                    Func<string, string, string> mail = (to, subject) => Assert.Single(mails, text => text.Contains("To: " + to + "\r\n") && text.Contains("Subject: " + subject));
                    Assert.Equal((long)UserStatus.Locked, Scalar(db, "SELECT Status FROM UserMaster WHERE UserId = @p0", expiredId));
                    Assert.Equal((long)UserStatus.Active, Scalar(db, "SELECT Status FROM UserMaster WHERE UserId = @p0", soonId));
                    mail(expired, "Password Expiration");
                    mail(soon, "Password Expiration");
                    // The user whose password expires soon stays active and is flagged as
                    // notified.
                    Assert.Equal(1, Scalar(db, "SELECT IsUserNotifiedForPasswordExpiry FROM UserMaster WHERE UserId = @p0", soonId));
                    // `GenerateSchedule` added rows after today's for the daily plan.
                    Assert.True(Scalar(db, "SELECT COUNT(*) FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0 AND ScheduleDate > @p1", scheduleId, today) > 0);
                    var missed = mail(admin, "Missed Schedule");
                    Assert.Contains(plan, missed);
                    // Of the device plan's three days (one row each) only the two not collected are
                    // mailed as missed, and an edit after the tick keeps each day's row and flag.
                    Assert.Equal(2, Regex.Matches(missed, devicePlan).Count);
                    // Runs the procedure again after the tick, as an edit of the plan's pages
                    // would.
                    schedule(4);
                    // Three rows (days −4, −3 and −2), two of them flagged as missed: day −2 was
                    // collected.
                    Assert.Equal(new long[] { 3, 2 }, new[] { Scalar(db, "SELECT COUNT(*) FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0", deviceScheduleId), Scalar(db, "SELECT SUM(IsMissingNotificationSend) FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0", deviceScheduleId) });
                    // The device result is mapped to the row of two days ago at 06:00, the day it
                    // was collected.
                    Assert.Equal(1, Scalar(db, "SELECT COUNT(*) FROM ResultScheduleMapping m JOIN SamplePlanSchedule s ON s.OrganizationId = m.OrganizationId AND s.ReportScheduleId = m.ReportScheduleId WHERE s.ScheduleDefinitionMasterId = @p0 AND s.ScheduleDate = @p1", deviceScheduleId, Text(now.Date.AddDays(-2).AddHours(6))));
                    Assert.Contains(plan, mail(admin, "Today's Schedule"));
                    // The workflow last used two days ago was deleted.
                    Assert.Equal(0, Scalar(db, "SELECT COUNT(*) FROM WorkFlowMaster WHERE WorkFlowId = @p0", workflowId));
                    Assert.False(Directory.Exists(oldLogs.FullName));
                    Assert.True(Directory.Exists(recentLogs.FullName));
                    // The five-day-old result moved: none left in `TestPlanResult`, one in
                    // `ArchiveTestPlanResult`.
                    Assert.Equal(new long[] { 0, 1 }, new[] { Scalar(db, "SELECT COUNT(*) FROM TestPlanResult WHERE ResultId = @p0", resultId), Scalar(db, "SELECT COUNT(*) FROM ArchiveTestPlanResult WHERE ResultId = @p0", resultId) });
                    // The archival request is no longer alive once it has run.
                    Assert.Equal(0, Scalar(db, "SELECT IsAlive FROM ArchivalMaster WHERE ArchivalId = @p0", archivalId));
                    Assert.Contains(device, mail(admin, "Missed Device Synchronization"));
                    var report = mail(admin, "Schedule Report");
                    // The attachments are named after the filter, with the same suffix for CSV and
                    // PDF.
                    Assert.Contains("Report" + tag + "_CleanTrace_ScheduleReport.csv", report);
                    Assert.Contains("Report" + tag + "_CleanTrace_ScheduleReport.pdf", report);
                    // Both formats were also saved in the report's folder.
                    Assert.Equal(new[] { ".csv", ".pdf" }, Directory.GetFiles(reports).Select(Path.GetExtension).OrderBy(extension => extension));
                }
                finally
                {
                    // The sink is stopped first, then mapping rows are deleted before the rows
                    // they refer to.
                    sink.Kill();
                    Execute(db, "DELETE FROM UserOrganizationRoleMapping WHERE UserId IN (@p0, @p1, @p2)", adminId, expiredId, soonId);
                    Execute(db, "DELETE FROM UserMaster WHERE UserId IN (@p0, @p1, @p2)", adminId, expiredId, soonId);
                    Execute(db, "DELETE FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0", scheduleId);
                    Execute(db, "DELETE FROM ScheduleDefinitionMaster WHERE OrganizationId = 1 AND ScheduleId IN (@p0, @p1)", scheduleId, scheduleId + 1);
                    Execute(db, "DELETE FROM ReportFilterMaster WHERE OrganizationId = 1 AND ReportFilterId = @p0", reportId);
                    Execute(db, "DELETE FROM TestPlanMaster WHERE OrganizationId = 1 AND TestPlanId = @p0", planId);
                    Execute(db, "DELETE FROM TestPlanResult WHERE ResultId = @p0", resultId);
                    Execute(db, "DELETE FROM ArchiveTestPlanResult WHERE ResultId = @p0", resultId);
                    Execute(db, "DELETE FROM ArchivalMaster WHERE ArchivalId = @p0", archivalId);
                    Execute(db, "DELETE FROM DeviceSyncDetails WHERE DeviceSerialNumber = @p0", device);
                    Execute(db, "DELETE FROM WorkFlowMaster WHERE WorkFlowId = @p0", workflowId);
                    // The sync manager's workflow from `AddDeviceResult`.
                    Execute(db, "DELETE FROM WorkFlowMaster WHERE WorkFlowId = @p0", workflow);
                    // Mappings go before the schedule rows they are found through.
                    Execute(db, "DELETE FROM ResultScheduleMapping WHERE OrganizationId = 1 AND ReportScheduleId IN (SELECT ReportScheduleId FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0)", deviceScheduleId);
                    Execute(db, "DELETE FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0", deviceScheduleId);
                    Execute(db, "DELETE FROM ScheduleDefinitionMaster WHERE OrganizationId = 1 AND ScheduleId = @p0", deviceScheduleId);
                    // Point results go before the plan results they are found through, then the
                    // plan.
                    Execute(db, "DELETE FROM TestPointResult WHERE ResultId IN (SELECT ResultId FROM TestPlanResult WHERE TestPlanId = @p0)", devicePlanId);
                    Execute(db, "DELETE FROM TestPlanResult WHERE TestPlanId = @p0", devicePlanId);
                    Execute(db, "DELETE FROM TestPlanMaster WHERE OrganizationId = 1 AND TestPlanId = @p0", devicePlanId);
                }
            }
        }

        [Fact]
        public void AFailingCallIsTracedAndTheTickGoesOn()
        {
            // Nothing listens on port 1, so the data archival call fails to connect.
            var requests = this.RequestsDuring(() => this.RunTick("http://127.0.0.1:1/DataArchivalService.svc"));

            var trace = this.Trace();
            // Index of the failure line; the check below needs it above 0 so a line exists before
            // it.
            int failed = trace.FindIndex(line => line.StartsWith("Exception in DataArchival service : "));
            Assert.True(failed > 0, string.Join(Environment.NewLine, trace));
            // The failure sits between the task's start and finish lines, and the next task starts
            // right after.
            Assert.StartsWith("-----Executing ExecuteStoredProcForDataArchival ", trace[failed - 1]);
            Assert.StartsWith("-----ExecuteStoredProcForDataArchival execution finish ", trace[failed + 1]);
            Assert.StartsWith("-----Executing NotifyAdminForDeviceNotSync ", trace[failed + 2]);
            Assert.StartsWith("-----Service Execution ends", trace.Last());
            // The archival call never reached the services, yet the two later tasks' calls did.
            Assert.DoesNotContain(requests, line => line.Contains("/DataArchivalService.svc/"));
            Assert.Contains(requests, line => line.Contains("\"POST /OrganizationConfigurationService.svc/NotifyAdminForDeviceNotSync HTTP/1.1\" 200 "));
            Assert.Contains(requests, line => line.Contains("\"POST /ReportService.svc/ExecuteScheduler HTTP/1.1\" 200 "));
        }

        /// <summary>
        /// Runs one tick in an application domain whose configuration file is the scheduler's
        /// app.config, pointed at the fixture's services and at this test's folders; a given
        /// archivalUrl replaces the data archival service's address.
        /// </summary>
        private void RunTick(string archivalUrl)
        {
            // The scheduler's own config, read from the repository root the fixture gives.
            var config = XDocument.Load(Path.Combine(this.services.Root, "TORRADOR.Healthcare.Spark.WindowsServices/App.config"));
            foreach (var section in config.Descendants("Section"))
            {
                string url = section.Attribute("Name").Value == "IDataArchivalService" && archivalUrl != null
                    ? archivalUrl
                    : section.Attribute("Http").Value.Replace("http://127.0.0.1:8081", ServicesFixture.BaseAddress);
                section.SetAttributeValue("Http", url);
            }

            foreach (var setting in config.Descendants("appSettings").Elements("add"))
            {
                string key = setting.Attribute("key").Value;
                // The two log settings are sent to this test's "trace" and "applogs" folders.
                if (key == "WindowsServiceLogPath" || key == "ApplicationLogPath")
                {
                    setting.SetAttributeValue("value", Path.Combine(this.folder, key == "WindowsServiceLogPath" ? "trace" : "applogs"));
                }
            }

            string configFile = Path.Combine(this.folder, "scheduler.config");
            // Saved in the test's own folder, so two tests never share a config file.
            config.Save(configFile);
            // The new domain loads assemblies from the test's own directory but reads settings
            // from the rewritten file.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            // The domain stays loaded: Mono 6.8 crashes the process when a domain that made WCF
            // calls is unloaded and another one is created.
            AppDomain.CreateDomain("scheduler", null, setup).DoCallBack(Tick);
        }

        /// <summary>
        /// The timer's handler, as the timer calls it.
        /// </summary>
        private static void Tick()
        {
            // The service is made and disposed inside the new domain, where the rewritten config
            // applies.
            using (var service = new ScheduledService())
            {
                // The handler is private, so it is called through reflection with null sender and
                // null event arguments.
                typeof(ScheduledService).GetMethod("OnElapsedTime", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { null, null });
            }
        }

        /// <summary>
        /// A user of the organization with the given role (each user has one, as the user pages
        /// give it) and date of its last password change.
        /// </summary>
        private static long AddUser(SQLiteConnection db, string email, short role, DateTime? passwordChanged)
        {
            // A null `passwordChanged` leaves `LastChangePasswordDate` NULL; each user starts
            // active, with the role as its current role.
            Execute(db, "INSERT INTO UserMaster (LoginName, FirstName, LastName, Email, Status, DefaultOrganization, CurrentRole, ResetPassword, IsLoginRequired, IsEnableLuminometerPin, PreferencesSet, IsUserNotifiedForPasswordExpiry, LastChangePasswordDate, IsDashboardLoaded, CreatedDate, CreatedBy) VALUES (@p0, 'Test', 'User', @p0, @p1, 1, @p2, 0, 1, 0, 1, 0, @p3, 0, @p4, 2)", email, (short)UserStatus.Active, role, passwordChanged, DateTime.UtcNow);
            // The new user's rowid is taken as its `UserId` for the role mapping and the returned
            // id.
            long userId = Scalar(db, "SELECT last_insert_rowid()");
            Execute(db, "INSERT INTO UserOrganizationRoleMapping (UserId, OrganizationId, RoleId) VALUES (@p0, 1, @p1)", userId, role);
            return userId;
        }

        /// <summary>
        /// A result of the plan (version 1, as its master data gives it to a device), opened at the
        /// given time, sent as the sync manager sends a luminometer's (EstablishConnection and
        /// AuthenticateUser as SPARK_SM, then AddTestResult); the sync manager's workflow.
        /// </summary>
        private static string AddDeviceResult(SQLiteConnection db, long planId, string planName, string databaseId, string opened)
        {
            using (var client = new WebClient())
            {
                // Each call posts a JSON body to `BaseAddress` + "/" + operation and returns the
                // reply text.
                Func<string, string, string> call = (operation, body) =>
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(ServicesFixture.BaseAddress + "/" + operation, body);
                };
                const string Version = "{\"Major\":\"0001\",\"Minor\":\"0000\",\"Build\":\"0000\",\"Release\":\"0000\"}";
                // The workflow id is the reply's "Destination" value, taken with a regular
                // expression; it is an empty string if the field is absent.
                string workflow = Regex.Match(call("EstablishConnectionService.svc/EstablishConnection", "{\"messageDetails\":{\"Type\":\"EstablishConnection\",\"Source\":\"SPARK_SM\"},\"interfaceInfo\":" + Version + ",\"platformInfo\":{\"RootEvent\":\"FSD\",\"ConnectionTime\":\"2020/03/02 8:00:00\",\"VersionInfo\":" + Version + ",\"ProductInfo\":{\"SerialNo\":\"TKK532\",\"ModelNo\":\"\"}}}"), "\"Destination\":\"([^\"]+)\"").Groups[1].Value;
                string password;
                // The stored password is read from the database and sent as it is.
                using (var command = Command(db, "SELECT Password FROM UserMaster WHERE LoginName = 'admin@spark.local'", new object[0]))
                {
                    password = (string)command.ExecuteScalar();
                }

                call("UserAuthentication.svc/AuthenticateUser", "{\"messageDetails\":{\"Source\":\"" + workflow + "\"},\"userInformation\":{\"UserName\":\"admin@spark.local\",\"Password\":\"" + password + "\",\"RequestType\":1},\"language\":\"en-US\"}");
                // The result names the plan, its version 1 and its `DBId`; all three dates are the
                // given opened time.
                string measurement = "{\"TestPlanId\":" + planId + ",\"TestPlanName\":\"" + planName + "\",\"TestPlanVersion\":1,\"DatabaseId\":\"" + databaseId + "\",\"SerialNo\":\"TKK532\",\"PlanLocationId\":1,\"TestPointId\":1,\"TestPointName\":\"Sink\",\"TestPointLocationId\":1,\"TestPointLocationName\":\"Main Plant\","
                    + "\"TestId\":1,\"Result\":1,\"ResultValue\":10,\"ResultDate\":\"" + opened + "\",\"CapturedLMResultDate\":\"" + opened + "\",\"OpenedDate\":\"" + opened + "\",\"ResultTakenBy\":2,\"OpenedBy\":2,\"TimeZoneName\":\"UTC\"}";
                // The body must report status 200, so a rejected result fails here.
                Assert.Contains("\"StatusCode\":200", call("TestResultService.svc/AddTestResult", "{\"messageDetails\":{\"Source\":\"" + workflow + "\"},\"language\":\"en-US\",\"testResultData\":" + measurement + ",\"commentText\":\"\",\"customParameterData\":[]}"));
                return workflow;
            }
        }

        /// <summary>
        /// The SMTP sink of the README (scripts/smtp-sink.py) on the port EmailConfig.config names,
        /// once it listens.
        /// </summary>
        private static Process StartSink(string root, string folder)
        {
            // The sink runs from the repository root on port 2525 and writes mails into `folder`.
            var sink = Process.Start(new ProcessStartInfo("python3", "scripts/smtp-sink.py " + folder + " 2525") { UseShellExecute = false, WorkingDirectory = root });
            // Polls every 100 ms until a connection succeeds; the exception filter lets the
            // `SocketException` through once the sink has exited, so a sink that dies ends the
            // loop.
            while (true)
            {
                try
                {
                    new TcpClient("127.0.0.1", 2525).Close();
                    return sink;
                }
                catch (SocketException) when (!sink.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private List<string> Trace()
        {
            // The program joins folder and file name with a backslash: without MONO_IOMAP=all (as
            // .ci/run sets it) Mono keeps it in the file's name, beside the folder.
            string file = Path.Combine(this.folder, "trace", "SparkWindowsService.log");
            return File.ReadAllLines(File.Exists(file) ? file : Path.Combine(this.folder, "trace\\SparkWindowsService.log")).ToList();
        }

        /// <summary>
        /// The services' access log lines written while the action ran.
        /// </summary>
        private List<string> RequestsDuring(Action action)
        {
            // The access log's line count before the action, 0 if it doesn't exist yet; only the
            // lines after it are returned.
            int before = File.Exists(this.services.AccessLogPath) ? File.ReadAllLines(this.services.AccessLogPath).Length : 0;
            action();
            return File.ReadAllLines(this.services.AccessLogPath).Skip(before).ToList();
        }

        private SQLiteConnection Open()
        {
            // As the services' connection string: GUIDs as text.
            var connection = new SQLiteConnection("Data Source=" + this.services.DatabasePath + ";BinaryGUID=False");
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The caller owns the command and must dispose it.
        /// </summary>
        private static SQLiteCommand Command(SQLiteConnection db, string sql, object[] values)
        {
            var command = db.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }

            return command;
        }

        private static void Execute(SQLiteConnection db, string sql, params object[] values)
        {
            using (var command = Command(db, sql, values))
            {
                command.ExecuteNonQuery();
            }
        }

        private static long Scalar(SQLiteConnection db, string sql, params object[] values)
        {
            using (var command = Command(db, sql, values))
            {
                // `Convert.ToInt64` turns a null scalar into 0 and widens other integer types.
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }
}
