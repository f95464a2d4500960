/*
 * Runs as a Windows service that, once started, drives a repeating timer and on each tick runs a
 * fixed sequence of ten maintenance jobs, each bracketed by trace lines written through
 * Common.TraceService. All jobs but the log cleanup get a client proxy from
 * ServiceHelper.GetServiceChannel and call one remote operation, while the log cleanup deletes
 * folders on the local disk. Each job catches and logs its own exceptions, so a failing job does
 * not stop the ones after it. OnStart must attach the handler and enable the timer before any job
 * runs, and OnStop disables that same timer.
 */
using System;
using System.Configuration;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Timers;

namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    /// <summary>
    /// Scheuled Service Class.
    /// </summary>
    public class ScheduledService : ServiceBase
    {
        /// <summary>
        /// Container variable for the service.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Defines timer variable.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledService"/> class.
        /// </summary>
        public ScheduledService()
        {
            // Sets ServiceName to ScheduledService, the same name ProjectInstaller registers and
            // starts after install.
            this.InitializeComponent();
        }

        /// <summary>
        /// Function on start of the service.
        /// </summary>
        /// <param name="args">Arguments.</param>
        protected override void OnStart(string[] args)
        {
            try
            {
                Common.TraceService("start service");
                // The handler is attached before the interval is read, so if reading the interval
                // fails below, the handler stays attached but the timer is never enabled and no
                // job runs.
                this.timer.Elapsed += new ElapsedEventHandler(this.OnElapsedTime);
                // The interval is in minutes and defaults to 30 when TimeInterval is absent.
                short timeInterval = 30;
                if (ConfigurationManager.AppSettings["TimeInterval"] != null)
                {
                    // Convert.ToInt16 throws on text that is not a number or lies outside -32768
                    // to 32767; the catch below logs it and OnStart still returns normally,
                    // leaving the service running with no ticks.
                    timeInterval = Convert.ToInt16(ConfigurationManager.AppSettings["TimeInterval"]);
                }

                // Minutes become milliseconds: 30 gives 60000 * 30 = 1,800,000 ms. The product is
                // int arithmetic, and even 32767 minutes stays below int.MaxValue; zero or a
                // negative value makes the Interval setter throw, which is logged.
                this.timer.Interval = 60000 * timeInterval;
                // The timer repeats by default, and its first tick comes one full interval after
                // start, not immediately.
                this.timer.Enabled = true;
            }
            catch (Exception ex)
            {
                Common.TraceService("Error occured while starting the service : " + ex.Message);
            }
        }

        /// <summary>
        /// Function on stop.
        /// </summary>
        protected override void OnStop()
        {
            // Disabling only stops future ticks; a run already under way on a pool thread is not
            // interrupted.
            this.timer.Enabled = false;
            Common.TraceService("stopping service");
        }

        /// <summary>
        /// Function which will be executed on elapsed time.
        /// </summary>
        /// <param name="source">source object.</param>
        /// <param name="e">elapsed event args.</param>
        private void OnElapsedTime(object source, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, and because the timer keeps repeating, a
            // run lasting longer than the interval can overlap the next tick. Within one run the
            // jobs execute strictly one after another in this order.
            Common.TraceService("-----Service Execution started at :" + DateTime.Now.ToString() + ".-----");
            Common.TraceService("-----Executing UpdateUserStatus at :" + DateTime.Now.ToString() + ".-----");
            // Locking accounts whose passwords have expired comes before warning users whose
            // passwords are about to expire.
            this.UpdateUserStatus();
            Common.TraceService("-----UpdateUserStatus execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing SendIntimationForPasswordExpiry at :" + DateTime.Now.ToString() + ".-----");
            this.SendIntimationForPasswordExpiry();
            Common.TraceService("-----SendIntimationForPasswordExpiry execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing GenerateSchedule at :" + DateTime.Now.ToString() + ".-----");
            this.GenerateSchedule();
            Common.TraceService("-----GenerateSchedule execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing NotifyAdminForMissedSchedule at :" + DateTime.Now.ToString() + ".-----");
            this.NotifyAdminForMissedSchedule();
            Common.TraceService("-----NotifyAdminForMissedSchedule execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing NotifyAdminForTodaysSchedule at :" + DateTime.Now.ToString() + ".-----");
            this.NotifyAdminForTodaysSchedule();
            Common.TraceService("-----NotifyAdminForTodaysSchedule execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing DeleteUnusedWorkflow at :" + DateTime.Now.ToString() + ".-----");
            this.DeleteUnusedWorkflow();
            Common.TraceService("-----DeleteUnusedWorkflow execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing DeleteLogsAfterExpirationPeriod at :" + DateTime.Now.ToString() + ".-----");
            // The only job that works on the local file system rather than calling a remote
            // service.
            this.DeleteLogsAfterExpirationPeriod();
            Common.TraceService("-----DeleteLogsAfterExpirationPeriod execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing ExecuteStoredProcForDataArchival at :" + DateTime.Now.ToString() + ".-----");
            this.ExecuteStoredProcForDataArchival();
            Common.TraceService("-----ExecuteStoredProcForDataArchival execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing NotifyAdminForDeviceNotSync at :" + DateTime.Now.ToString() + ".-----");
            this.NotifyAdminForDeviceNotSync();
            Common.TraceService("-----NotifyAdminForDeviceNotSync execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Executing ExecuteReportSchedule at :" + DateTime.Now.ToString() + ".-----");
            this.ExecuteReportSchedule();
            Common.TraceService("-----ExecuteReportSchedule execution finish at :" + DateTime.Now.ToString() + ".-----");

            Common.TraceService("-----Service Execution ends at :" + DateTime.Now.ToString() + ".-----");
        }

        /// <summary>
        /// Deletes unused workflows.
        /// </summary>
        private void DeleteUnusedWorkflow()
        {
            try
            {
                // GetServiceChannel throws a FaultException when no binding is configured for the
                // contract; that, like a transport error from the remote call, lands in the catch
                // below.
                var connectionChannel = ServiceHelper.GetServiceChannel<IEstablishConnection>();
                // A false return means the remote service reported the failure itself; the details
                // exist only in the web service's own log, so only a pointer to it is written
                // here.
                if (!connectionChannel.DeleteUnusedWorkflow())
                {
                    Common.TraceService("Exception in establish connection service. Please check the web service log for more information.");
                }
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in establish connection service : " + ex.Message);
            }
        }

        /// <summary>
        /// notification for missed schedule.
        /// </summary>
        private void NotifyAdminForMissedSchedule()
        {
            try
            {
                // NotifyAdminForMissedSchedule, NotifyAdminForTodaysSchedule and GenerateSchedule
                // each build their own channel to the schedule contract rather than sharing one.
                var connectionChannel = ServiceHelper.GetServiceChannel<IScheduleService>();
                if (!connectionChannel.NotifyAdminForMissedSchedule())
                {
                    Common.TraceService("Exception in Schedule service for notify admin user. Please check the web service log for more information.");
                }
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in schedule service : " + ex.Message);
            }
        }

        /// <summary>
        /// notification for todays scheduled.
        /// </summary>
        private void NotifyAdminForTodaysSchedule()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IScheduleService>();
                if (!connectionChannel.NotifyAdminForTodaysSchedule())
                {
                    Common.TraceService("Exception in Schedule service for notify admin user. Please check the web service log for more information.");
                }
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in schedule service : " + ex.Message);
            }
        }

        /// <summary>
        /// Generates schedule list.
        /// </summary>
        private void GenerateSchedule()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IScheduleService>();
                if (!connectionChannel.GenerateSchedule())
                {
                    Common.TraceService("Exception in Schedule service. Please check the web service log for more information.");
                }
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in schedule service : " + ex.Message);
            }
        }

        /// <summary>
        /// Notify users for password about to expire.
        /// </summary>
        private void SendIntimationForPasswordExpiry()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IUserService>();
                if (!connectionChannel.NotifyUserForPasswordAboutToExpire())
                {
                    Common.TraceService("Exception in User service. Please check the web service log for more information.");
                }
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in User service : " + ex.Message);
            }
        }

        /// <summary>
        /// update user status.
        /// </summary>
        private void UpdateUserStatus()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IUserService>();
                // A false result and an exception write different messages, so the trace shows
                // whether the remote side reported failure or the call itself failed.
                if (!connectionChannel.LockUserForPasswordExpired())
                {
                    Common.TraceService("Exception in User service. Please check the web service log for more information.");
                }
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in User service : " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes log after expiry period.
        /// </summary>
        private void DeleteLogsAfterExpirationPeriod()
        {
            try
            {
                // A missing ApplicationLogPath setting makes the DirectoryInfo constructor throw,
                // which is logged, and no folder is touched.
                var path = ConfigurationManager.AppSettings["ApplicationLogPath"];
                var logDirectory = new DirectoryInfo(path);
                // Only direct subfolders are considered, and files lying directly in the log
                // folder are never removed. A folder qualifies when its creation date is strictly
                // before the same calendar day one year ago: on a given day, a folder created a
                // year and a day earlier is removed, while one created exactly a year earlier is
                // kept.
                var oldDirs = logDirectory.EnumerateDirectories().Where(dir => dir.CreationTime.Date < DateTime.Now.AddYears(-1).Date);
                // The list is materialized before deleting so the enumeration is not changed while
                // it is read; Delete(true) removes each folder with all its contents, and the
                // first failure stops the remaining deletions.
                oldDirs.ToList().ForEach(olderLog => olderLog.Delete(true)); //delete directories and files
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception while deleting logs after expiry date : " + ex.Message);
            }
        }

        /// <summary>
        /// Executes Stored Procedure For Data Archival in DB.
        /// </summary>
        private void ExecuteStoredProcForDataArchival()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IDataArchivalService>();
                // This job and the two after it ignore whatever the remote call returns and report
                // only exceptions, unlike the earlier jobs that also log a false result.
                connectionChannel.PassArchivalParametersToSPToArchiveData();
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in DataArchival service : " + ex.Message);
            }
        }

        /// <summary>
        /// Notify Admin if Device not Synced from x days.
        /// </summary>
        private void NotifyAdminForDeviceNotSync()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();
                connectionChannel.NotifyAdminForDeviceNotSync();
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in NotifyAdminForDeiceNotSync : " + ex.Message);
            }
        }

        /// <summary>
        /// Executes the report scheduler.
        /// </summary>
        public void ExecuteReportSchedule()
        {
            try
            {
                var connectionChannel = ServiceHelper.GetServiceChannel<IReportService>();
                // Public unlike the other jobs, so it can be called outside the timer as well, yet
                // it still reports failures only through the trace log.
                connectionChannel.ExecuteScheduler();
            }
            catch (Exception ex)
            {
                Common.TraceService("Exception in ExecuteReportSchedule : " + ex.Message);
            }
        }

        /// <summary>
        /// Clean up any resource being used.
        /// </summary>
        /// <param name="disposing">True if managed resource need to cleaned otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the properties of the service.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "ScheduledService";
        }
    }
}
