namespace Scheduler.Tests
{
    using Spark.Tests;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Reflection;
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

        private static readonly string[] Tasks =
        {
            "UpdateUserStatus", "SendIntimationForPasswordExpiry", "GenerateSchedule", "NotifyAdminForMissedSchedule",
            "NotifyAdminForTodaysSchedule", "DeleteUnusedWorkflow", "DeleteLogsAfterExpirationPeriod",
            "ExecuteStoredProcForDataArchival", "NotifyAdminForDeviceNotSync", "ExecuteReportSchedule"
        };

        private readonly ServicesFixture services;

        private readonly string folder;

        public ScheduledServiceTests(ServicesFixture services)
        {
            this.services = services;
            this.folder = Path.Combine("/tmp/torrador-scheduler-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(this.folder, "trace"));
            Directory.CreateDirectory(Path.Combine(this.folder, "applogs"));
        }

        [Fact]
        public void OneTickReachesEachServiceCallAndDoesItsWork()
        {
            var now = DateTime.UtcNow;
            var oldLogs = Directory.CreateDirectory(Path.Combine(this.folder, "applogs", "Old"));
            File.WriteAllText(Path.Combine(oldLogs.FullName, "old.log"), "old");
            Directory.SetLastWriteTimeUtc(oldLogs.FullName, now.AddYears(-2));
            var recentLogs = Directory.CreateDirectory(Path.Combine(this.folder, "applogs", "Recent"));

            using (var db = this.Open())
            {
                Execute(db, "INSERT INTO UserMaster (LoginName, FirstName, LastName, Email, Status, DefaultOrganization, CurrentRole, ResetPassword, IsLoginRequired, IsEnableLuminometerPin, PreferencesSet, IsUserNotifiedForPasswordExpiry, LastChangePasswordDate, IsDashboardLoaded, CreatedDate, CreatedBy) VALUES ('expired@spark.local', 'Expired', 'Password', 'expired@spark.local', @p0, 1, 2, 0, 1, 0, 1, 0, @p1, 0, @p1, 2)", (short)UserStatus.Active, now.AddMonths(-7));
                long userId = Scalar(db, "SELECT last_insert_rowid()");

                // A sample plan on a schedule whose collection three days ago has no result.
                long planId = Scalar(db, "SELECT IFNULL(MAX(TestPlanId), 0) + 1 FROM TestPlanMaster WHERE OrganizationId = 1");
                long scheduleId = Scalar(db, "SELECT IFNULL(MAX(ScheduleId), 0) + 1 FROM ScheduleDefinitionMaster WHERE OrganizationId = 1");
                long missedId = Scalar(db, "SELECT IFNULL(MAX(ReportScheduleId), 0) + 1 FROM SamplePlanSchedule WHERE OrganizationId = 1");
                Execute(db, "INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, @p0, 1, 1, 'Scheduled plan', 1, 1, 0, 0, 0, 1, @p1, 2, 0, 1)", planId, now);
                Execute(db, "INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleName, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions) VALUES (1, @p0, 'Scheduled plan', 1, 1, @p1, '08:00', 0, @p1, @p2, 0, @p1, 2, 0)", scheduleId, now.AddDays(-10), planId);
                Execute(db, "INSERT INTO SamplePlanSchedule (OrganizationId, ReportScheduleId, ScheduleDefinitionMasterId, ScheduleDate, IsMissingNotificationSend, IsScheduledNotificationSend) VALUES (1, @p0, @p1, @p2, 0, 0)", missedId, scheduleId, now.AddDays(-3));

                // A workflow (a client's session with the services) last used two days ago.
                var workflowId = Guid.NewGuid();
                Execute(db, "INSERT INTO WorkFlowMaster (WorkFlowId, RequestorIdentifier, ConsumerSource, OrganizationId, IsAuthenticated, CreatedDate, LastUsedDate) VALUES (@p0, 'admin@spark.local', 'SPARK_WEBAPP', 1, 1, @p1, @p1)", workflowId, now.AddDays(-2));
                long lastRun = Scalar(db, "SELECT IFNULL(MAX(Id), 0) FROM ServiceRunLog");

                try
                {
                    var requests = this.RequestsDuring(() => this.RunTick(null));

                    var trace = this.Trace();
                    Assert.Equal(Tasks, trace.Where(line => line.StartsWith("-----Executing ")).Select(line => line.Split(' ')[1]).ToArray());
                    Assert.StartsWith("-----Service Execution ends", trace.Last());
                    Assert.DoesNotContain(trace, line => line.Contains(" : "));
                    foreach (string operation in Operations)
                    {
                        Assert.Contains(requests, line => line.Contains("\"POST " + operation + " HTTP/1.1\" 200 "));
                    }

                    Assert.Equal((long)UserStatus.Locked, Scalar(db, "SELECT Status FROM UserMaster WHERE UserId = @p0", userId));
                    Assert.Equal(1, Scalar(db, "SELECT IsMissingNotificationSend FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ReportScheduleId = @p0", missedId));
                    Assert.Equal(0, Scalar(db, "SELECT COUNT(*) FROM WorkFlowMaster WHERE WorkFlowId = @p0", workflowId));
                    Assert.False(Directory.Exists(oldLogs.FullName));
                    Assert.True(Directory.Exists(recentLogs.FullName));
                    var runs = Strings(db, "SELECT ServiceIdentifier FROM ServiceRunLog WHERE Id > @p0", lastRun);
                    Assert.Subset(new HashSet<string>(runs), new HashSet<string> { "GenerateSchedule", "NotifyAdminForMissedSchedule", "NotifyAdminForTodaysSchedule", "DeleteUnUsedWorkFlow", "NotifyAdminForDeviceNotSync" });
                }
                finally
                {
                    Execute(db, "DELETE FROM UserMaster WHERE UserId = @p0", userId);
                    Execute(db, "DELETE FROM SamplePlanSchedule WHERE OrganizationId = 1 AND ScheduleDefinitionMasterId = @p0", scheduleId);
                    Execute(db, "DELETE FROM ScheduleDefinitionMaster WHERE OrganizationId = 1 AND ScheduleId = @p0", scheduleId);
                    Execute(db, "DELETE FROM TestPlanMaster WHERE OrganizationId = 1 AND TestPlanId = @p0", planId);
                    Execute(db, "DELETE FROM WorkFlowMaster WHERE WorkFlowId = @p0", workflowId);
                }
            }
        }

        [Fact]
        public void AFailingCallIsTracedAndTheTickGoesOn()
        {
            // Nothing listens on port 1, so the data archival call fails to connect.
            var requests = this.RequestsDuring(() => this.RunTick("http://127.0.0.1:1/DataArchivalService.svc"));

            var trace = this.Trace();
            int failed = trace.FindIndex(line => line.StartsWith("Exception in DataArchival service : "));
            Assert.True(failed > 0, string.Join(Environment.NewLine, trace));
            Assert.StartsWith("-----Executing ExecuteStoredProcForDataArchival ", trace[failed - 1]);
            Assert.StartsWith("-----ExecuteStoredProcForDataArchival execution finish ", trace[failed + 1]);
            Assert.StartsWith("-----Executing NotifyAdminForDeviceNotSync ", trace[failed + 2]);
            Assert.StartsWith("-----Service Execution ends", trace.Last());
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
            var config = XDocument.Load(Path.Combine(this.services.Root, "009_TORRADORHealthcareSparkWindowsSe/src/App.config"));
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
                if (key == "WindowsServiceLogPath" || key == "ApplicationLogPath")
                {
                    setting.SetAttributeValue("value", Path.Combine(this.folder, key == "WindowsServiceLogPath" ? "trace" : "applogs"));
                }
            }

            string configFile = Path.Combine(this.folder, "scheduler.config");
            config.Save(configFile);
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
            using (var service = new ScheduledService())
            {
                typeof(ScheduledService).GetMethod("OnElapsedTime", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { null, null });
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
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        private static List<string> Strings(SQLiteConnection db, string sql, params object[] values)
        {
            var list = new List<string>();
            using (var command = Command(db, sql, values))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(reader.GetString(0));
                }
            }

            return list;
        }
    }
}
