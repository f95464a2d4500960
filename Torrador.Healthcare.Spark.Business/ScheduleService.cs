/*
 * Builds and stores sample plan schedule dates, previews upcoming dates, saves and reads generic
 * schedule definitions, and emails administrators about today's and missed schedules. The batch
 * entry points (GenerateSchedule, NotifyAdminForTodaysSchedule, NotifyAdminForMissedSchedule) walk
 * every organization id, do their work per organization or per sample plan, and write a run log
 * entry only when nothing threw. GenerateSchedule calls its private per-plan overload repeatedly,
 * and each call writes at most one schedule row. The request-facing methods first resolve the
 * workflow named by messageDetails.Source. On any caught exception they rewrite messageDetails as
 * a reply and throw WebFaultException with BadRequest. Stored dates are treated as UTC and
 * converted to an organization's time zone before being shown or compared against end dates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    public class ScheduleService : IScheduleService
    {
        /// <summary>
        /// Holds the message returned by exception logging in SaveSchedule and
        /// GetScheduleBySourceId; a non-empty value after their try block is what turns the call
        /// into a fault, while the other request methods use a local of the same name instead.
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Generates schedules for all the sample plans for which schedule exist.
        /// It runs till the schedule of the current month is generated.
        /// </summary>
        /// <returns>true - success.</returns>
        public bool GenerateSchedule()
        {
            try
            {
                // If need to run only for some organization then get organization ID from User master here.
                var organization = new Organization();
                // Every organization is processed, and an exception in any one of them skips all
                // the rest and the run log.
                var organizationIds = organization.GetOrganizationIds();
                var samplePlan = new SamplePlan();
                var samplePlanIds = new List<int>();
                int count = 0;
                // Overwritten by each call to the private overload, which returns the UTC date of
                // the schedule it built, or Constants.DateTimeMaxValue.Date when the plan has no
                // schedule, is disabled or has run out of dates.
                var maxExecutionDate = DateTime.UtcNow;
                foreach (var organizationId in organizationIds)
                {
                    var samplePlans = samplePlan.GetSamplePlansForScheduleEnable(organizationId, true);
                    foreach (var samplePlanId in samplePlans)
                    {
                        // The guard counter restarts for each plan, so at most 744 rows can be
                        // produced per plan in one run.
                        count = 0;
                        // Each pass adds the next single date. Looping continues while the
                        // returned date falls in the current UTC month and year. Example for a
                        // daily plan whose last row is the 10th: passes add the 11th, 12th and so
                        // on, until the pass that computes the 1st of next month, which is not
                        // stored and ends the loop. A returned date in any other month, earlier or
                        // later, also ends the loop for that plan.
                        do
                        {
                            count++;
                            maxExecutionDate = GenerateSchedule(organizationId, samplePlanId);
                            // The sentinel means the plan was marked inactive or has nothing to
                            // schedule, so no further passes are needed.
                            if (maxExecutionDate == Constants.DateTimeMaxValue.Date)
                            {
                                break;
                            }
                        }
                        while (maxExecutionDate.Month == DateTime.UtcNow.Month && maxExecutionDate.Year == DateTime.UtcNow.Year && count < 744);
                    }
                }

                // Reached only when every organization and plan finished without an exception.
                organization.UpdateServiceRunLog("GenerateSchedule");
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false rather than rethrown, so a scheduled
                // caller keeps running.
                ExceptionManager.LogException(ex, "PELDERIO", "ScheduleGenerator.GenerateSchedule");
                return false;
            }
        }

        /// <summary>
        /// Generates the schedule dates for preview.
        /// </summary>
        /// <returns>List of dates for which schedule to be generated.</returns>
        /// <exception cref="WebFaultException" >Throws faults</exception>
        public List<DateTime> GenerateScheduleForPreview(MessageDetail messageDetails, ScheduleDefinitionModel scheduleDefinitionModel)
        {
            var dateCollection = new List<DateTime>();
            // Replaced further down by the current time in the organization's zone, which is what
            // the month comparison actually uses.
            DateTime currentMonth = DateTime.UtcNow;    // This variable stores current date to keep track if any month is filled up with schedule dates.
            string userMessage = string.Empty;
            short exceptionMessageId = 0;
            // Local variable that hides the class field, so this method's faults do not depend on
            // earlier calls.
            string exceptionMessage = string.Empty;

            try
            {
                // GetWorkflowDetail may set exceptionMessageId through the ref parameter. A
                // missing workflow forces status 610 before the throw, and the catch below turns
                // it into a fault.
                if (CommonHelper.GetWorkflowDetail(messageDetails.Source, ref exceptionMessageId) == null)
                {
                    exceptionMessageId = 610;
                    throw new Exception(Messages.WorkflowIdNotFound);
                }

                var scheduleDefinition = new ScheduleDefinition();

                if (scheduleDefinitionModel != null)
                {
                    var organizationConfigurationManager = new OrganizationConfigurationManager();
                    // The organization's configured zone id must be a system zone id, or
                    // FindSystemTimeZoneById throws and the request ends as a fault.
                    string timeZoneId = organizationConfigurationManager.GetTimezoneOfOrganization(scheduleDefinitionModel.OrganizationId);
                    TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);

                    scheduleDefinition.AllowedNoOfOccurrances = scheduleDefinitionModel.AllowedNoOfOccurrences;
                    scheduleDefinition.DailyInterval = scheduleDefinitionModel.DailyInterval;
                    var scheduleDaysOfWeek = new ScheduleDaysOfWeek();
                    // The array is read Monday first, index 0 through 6, so it needs at least
                    // seven entries. EntityToModel writes its weekly string Sunday first, so the
                    // two orders differ.
                    if (scheduleDefinitionModel.DayOfWeek != null)
                    {
                        scheduleDaysOfWeek.Monday = scheduleDefinitionModel.DayOfWeek[0];
                        scheduleDaysOfWeek.Tuesday = scheduleDefinitionModel.DayOfWeek[1];
                        scheduleDaysOfWeek.Wednesday = scheduleDefinitionModel.DayOfWeek[2];
                        scheduleDaysOfWeek.Thursday = scheduleDefinitionModel.DayOfWeek[3];
                        scheduleDaysOfWeek.Friday = scheduleDefinitionModel.DayOfWeek[4];
                        scheduleDaysOfWeek.Saturday = scheduleDefinitionModel.DayOfWeek[5];
                        scheduleDaysOfWeek.Sunday = scheduleDefinitionModel.DayOfWeek[6];
                    }

                    scheduleDefinition.DaysOfWeek = scheduleDaysOfWeek;
                    if (scheduleDefinitionModel.EndDate != null)
                    {
                        // The incoming end date is treated as UTC. Setting its kind to Unspecified
                        // keeps ConvertTimeFromUtc from rejecting a Local kind. The caller's model
                        // object is changed here as well.
                        scheduleDefinitionModel.EndDate = DateTime.SpecifyKind((DateTime)scheduleDefinitionModel.EndDate, DateTimeKind.Unspecified);
                        scheduleDefinition.EndDate = scheduleDefinitionModel.EndDate == null ? scheduleDefinitionModel.EndDate : TimeZoneInfo.ConvertTimeFromUtc((DateTime)scheduleDefinitionModel.EndDate, timeZone);
                    }

                    scheduleDefinition.ExecutionTime = scheduleDefinitionModel.ExecutionTime;
                    scheduleDefinition.IsEnabled = scheduleDefinitionModel.IsEnabled;
                    scheduleDefinition.NumOfExecutions = scheduleDefinitionModel.NumOfExecutions;
                    // A missing occurrence count becomes 0.
                    scheduleDefinition.OccuranceCount = scheduleDefinitionModel.OccurrenceCount.GetValueOrDefault();
                    scheduleDefinition.OrganizationId = scheduleDefinitionModel.OrganizationId;
                    scheduleDefinition.ScheduleFrequencyId = scheduleDefinitionModel.ScheduleFrequencyId;
                    scheduleDefinition.ScheduleId = scheduleDefinitionModel.ScheduleId;
                    // Same UTC-to-local treatment as the end date; from here on every date in this
                    // method is in the organization's local time.
                    scheduleDefinitionModel.StartDate = DateTime.SpecifyKind(scheduleDefinitionModel.StartDate, DateTimeKind.Unspecified);
                    scheduleDefinition.StartDate = TimeZoneInfo.ConvertTimeFromUtc(scheduleDefinitionModel.StartDate, timeZone);

                    DateTime executionDate = scheduleDefinition.StartDate;
                    currentMonth = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);

                    int numberOfExecutions = 0;

                    var schedule = new Schedule();

                    // If start date preview for next month(as viewing the schedule on next month) then need to generate the schedule for next month.
                    // In this case we need the require info for storage. Check from DB.
                    int numberOfGeneratedRecords = 1;
                    // Only the month numbers are compared here. When they differ, the preview
                    // continues from what is already stored instead of from the start date.
                    if (scheduleDefinition.StartDate.Month != currentMonth.Month)
                    {
                        // Executions already recorded for this schedule, added to the preview
                        // count when the occurrence limit is checked below.
                        numberOfExecutions = schedule.GetNumberOfExcution(scheduleDefinition.OrganizationId, scheduleDefinition.ScheduleId);
                        SamplePlanSchedule currentSchedule = schedule.GetFirstScheduleOfMonth(scheduleDefinition.OrganizationId, scheduleDefinition.ScheduleId, DateTime.UtcNow.Month);
                        if (currentSchedule != null)
                        {
                            // Resume from the first stored schedule of the current UTC month,
                            // converted to local time, so that month's stored dates are produced
                            // again.
                            executionDate = TimeZoneInfo.ConvertTimeFromUtc(currentSchedule.ScheduleDate, timeZone);                           
                        }
                        else
                        {
                            // With no row in the current month, fall back to the latest stored
                            // schedule.
                            var samplePlanSchedule = schedule.GetLastSchedule(scheduleDefinition.OrganizationId, scheduleDefinition.ScheduleId);
                            if (samplePlanSchedule != null)
                            {
                                executionDate = TimeZoneInfo.ConvertTimeFromUtc(samplePlanSchedule.ScheduleDate, timeZone);
                                // Starting at 0 lets the preview run one month further. Example:
                                // last stored schedule in March gives March as 0, April as 1, May
                                // as 2, and June as 3, which stops it.
                                numberOfGeneratedRecords = 0;   // Since latest execution date is new schedule, reset the generated records.
                            }
                        }
                    }

                    // Holds the month and year of the last month change; a date in a different
                    // month increments numberOfGeneratedRecords.
                    DateTime tempDateTime = executionDate;  // used to track if next month schedule has been generated beyond 31 days.

                    // IsEnabled does not change inside the loop, so an enabled definition leaves
                    // only through one of the returns. The code after the loop runs only for a
                    // disabled definition.
                    while (scheduleDefinition.IsEnabled)
                    {
                        if (dateCollection.Count > 0)
                        {
                            // Step past the last date added so the search starts after it: one day
                            // for non-FixedTime frequencies, one hour for FixedTime.
                            executionDate = dateCollection[dateCollection.Count - 1];
                            if (scheduleDefinition.ScheduleFrequencyId != (int)ScheduleFrequenceType.FixedTime)
                            {
                                executionDate = executionDate.AddDays(1);
                            }
                            else
                            {
                                executionDate = executionDate.AddHours(1);
                            }
                        }

                        // A new Scheduler is built on each pass from the same definition, whose
                        // NumOfExecutions is incremented after every added date.
                        var scheduler = new Scheduler(scheduleDefinition);
                        executionDate = scheduler.GetNextExecutionDate(executionDate);
                        // Constants.DateTimeMaxValue.Date is the scheduler's signal that no
                        // further date exists.
                        if (executionDate == Constants.DateTimeMaxValue.Date)
                        {
                            return dateCollection;
                        }

                        // Compares date parts only, both in local time, so a date on the end day
                        // itself is still included.
                        if (scheduleDefinition.EndDate != null && executionDate.Date > ((DateTime)scheduleDefinition.EndDate).Date)
                        {
                            return dateCollection;
                        }

                        // Null or 0 means no limit. Example: a limit of 5 with 3 stored executions
                        // lets two dates in; the third gives 3 + 2 + 1 = 6, which is over 5, and
                        // the list is returned.
                        if (scheduleDefinition.AllowedNoOfOccurrances != null && scheduleDefinition.AllowedNoOfOccurrances != 0 && (numberOfExecutions + dateCollection.Count + 1) > scheduleDefinition.AllowedNoOfOccurrances)
                        {
                            return dateCollection;
                        }

                        // Any change of month or year counts as a new month, whether or not the
                        // months are adjacent.
                        if (executionDate.Month != tempDateTime.Month || executionDate.Year != tempDateTime.Year)
                        {
                            numberOfGeneratedRecords++;
                            tempDateTime = executionDate;
                        }

                        if (numberOfGeneratedRecords > 2)
                        {
                            return dateCollection;
                        }

                        // Only dates that pass every limit check are added, in the order the
                        // scheduler produced them.
                        dateCollection.Add(executionDate);
                        ++scheduleDefinition.NumOfExecutions;
                    }

                    // For a disabled definition, the preview shows the schedules already stored
                    // for the current UTC month, converted to local time.
                    var currentSchedules = schedule.GetAllScheduleOfMonth(scheduleDefinition.OrganizationId, scheduleDefinition.ScheduleId, DateTime.UtcNow.Month);
                    if (currentSchedules != null)
                    {
                        foreach (var sch in currentSchedules)
                        {
                            dateCollection.Add(TimeZoneInfo.ConvertTimeFromUtc(sch.ScheduleDate, timeZone));
                        }
                    }
                }
                else
                {
                    exceptionMessageId = 630;
                    throw new Exception(Messages.ScheduleDefinitionNoProvided);
                }
            }
            catch (Exception ex)
            {
                // LogException returns the text for the reply; an empty result falls back to the
                // generic preview error.
                exceptionMessage = ExceptionManager.LogException(ex, userMessage, "ScheduleGenerator.GenerateScheduleForPreview");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Schedule_PreviewGenerationError;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // The reply goes back to the sender: source and destination are swapped and the
                // status code is filled in.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // 608 is used only when nothing earlier set a specific id, either through the ref
                // call or the explicit 610 or 630.
                messageDetails.StatusCode = exceptionMessageId == 0 ? (short)608 : exceptionMessageId;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return dateCollection;
        }

        /// <summary>
        ///  Generate and return sample plan schedule dates for provided time zone.
        /// </summary>
        /// <param name="messageDetails">details as received by service</param>
        /// <param name="timezoneName">time zone by which dates will be converted</param>
        /// <param name="samplePlanId">sampe plan id for which schedule is needed</param>
        /// <returns>List of schedule dates</returns>
        public List<DateTime> GetScheduleDatesForSamplePlan(MessageDetail messageDetails, string timezoneName, int samplePlanId)
        {
            var convertedDates = new List<DateTime>();
            var dateCollection = new List<DateTime>();

            string userMessage = string.Empty;
            string exceptionMessage = string.Empty;
            short exceptionMessageId = 0;

            try
            {
                // The organization comes from the workflow, not from a parameter, so callers can
                // only read dates of their own workflow's organization.
                WorkFlowMaster workflowDetail = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref exceptionMessageId);
                if (workflowDetail == null)
                {
                    exceptionMessageId = 610;
                    throw new Exception(Messages.WorkflowIdNotFound);
                }

                // Uses the time zone name passed by the caller, unlike the preview, which reads
                // the organization's configured zone.
                TimeZoneInfo orgTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
                var schedule = new Schedule();
                int organizationId = (int)workflowDetail.OrganizationId;

                // Dates come back as stored and are treated as UTC in the conversion below.
                dateCollection = schedule.GetScheduleDatesForSamplePlan(organizationId, samplePlanId);

                foreach (var date in dateCollection)
                {
                    DateTime convertedDate = default(DateTime);
                    // Each date is shifted into the caller's zone; the result keeps the order the
                    // data layer returned.
                    convertedDate = TimeZoneInfo.ConvertTimeFromUtc(date, orgTimeZone);
                    convertedDates.Add(convertedDate);
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, userMessage, "ScheduleGenerator.GetScheduleDatesForSamplePlan");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Schedule_PreviewGenerationError;
                }
            }

            // Same fault reply as in the preview; any exception ends with BadRequest and no dates.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = exceptionMessageId == 0 ? (short)608 : exceptionMessageId;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return convertedDates;
        }

        public bool NotifyAdminForTodaysSchedule()
        {
            try
            {
                // If need to run only for some organization then get organization ID from User master here.
                var organization = new Organization();
                var organizationIds = organization.GetOrganizationIds();
                var user = new User();
                List<string> emails = new List<string>();
                var schedule = new Schedule();
                bool isEmailSend = false;
                // Reassigned for each organization; the initial empty list is never read.
                List<MissedScheduleDetailEntity> currentSchedules = new List<MissedScheduleDetailEntity>();
                foreach (var organizationId in organizationIds)
                {
                    // The time zone is looked up even when there is nothing to send, so a bad zone
                    // id in any organization ends the whole run through the catch.
                    currentSchedules = schedule.GetTodaysSchedule(organizationId);
                    OrganizationConfigurationManager organizationConfigurationManager = new OrganizationConfigurationManager();
                    string timeZoneId = organizationConfigurationManager.GetTimezoneOfOrganization(organizationId);
                    TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                    // Organizations with no schedules for today send no mail and leave isEmailSend
                    // unchanged.
                    if (currentSchedules.Count > 0)
                    {
                        emails = user.GetAdminEmailList(organizationId);
                        // Dates in the mail are shown in the organization's zone.
                        isEmailSend = this.SendTodaysScheduleNotificationMail(emails, currentSchedules, timeZone);

                        // Rows are flagged as notified only after at least one recipient's mail
                        // succeeded, so a failed send leaves them for a later run.
                        if (isEmailSend)
                        {
                            // The full list is flagged, including rows the mail helper dropped as
                            // duplicates, since its regrouping only changes its own parameter.
                            schedule.UpdateIsScheduledNotificationSend(currentSchedules);
                        }
                    }
                }

                organization.UpdateServiceRunLog("NotifyAdminForTodaysSchedule");
                // Reflects only the last organization that had schedules. Example: organization A
                // mails fine and B fails, so the result is false.
                return isEmailSend;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, "PELDERIO", "ScheduleGenerator.NotifyAdminForTodaysSchedule");
                return false;
            }
        }

        public bool NotifyAdminForMissedSchedule()
        {
            try
            {
                // If need to run only for some organization then get organization ID from User master here.
                var organization = new Organization();
                var user = new User();
                var organizationIds = organization.GetOrganizationIds();
                List<string> emails = new List<string>();
                Schedule schedule = new Schedule();
                bool isEmailSend = false;
                List<MissedScheduleDetailEntity> missedSchedules = new List<MissedScheduleDetailEntity>();
                foreach (var organizationId in organizationIds)
                {
                    // Same flow as the today's-schedule run, using missed schedules and the
                    // missing-notification flag.
                    missedSchedules = schedule.GetMissedSchedule(organizationId);
                    OrganizationConfigurationManager organizationConfigurationManager = new OrganizationConfigurationManager();
                    string timeZoneId = organizationConfigurationManager.GetTimezoneOfOrganization(organizationId);
                    TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                    if (missedSchedules.Count > 0)
                    {
                        emails = user.GetAdminEmailList(organizationId);
                        isEmailSend = this.SendMissedScheduleNotificationMail(emails, missedSchedules, timeZone);
                        if (isEmailSend)
                        {
                            // Flagged only when at least one mail was sent, so unsent missed
                            // schedules are picked up again next run.
                            schedule.UpdateIsMissingNotificationSend(missedSchedules);
                        }
                    }
                }

                organization.UpdateServiceRunLog("NotifyAdminForMissedSchedule");
                // As above, the result comes from the last organization with missed schedules, not
                // from all of them.
                return isEmailSend;
            }
            catch (Exception ex)
            {                
                ExceptionManager.LogException(ex, "PELDERIO", "ScheduleGenerator.NotifyAdminForMissedSchedule");
                return false;
            }
        }

        private bool SendTodaysScheduleNotificationMail(List<string> emails, List<MissedScheduleDetailEntity> currentSchedules, TimeZoneInfo timeZone)
        {
            // Becomes true when any single recipient's mail is sent; failures for other recipients
            // do not reset it.
            bool status = false;
            var model = new EmailModel();
            string subject = string.Empty;
            string preferredendatetime = string.Empty;
            string templatebody = string.Empty;
            EmailService emailService = new EmailService();
            EmailSettingModel emailSetting = emailService.GetEmailSetting("PELDERIO", false);
            User user = new User();
            // Without a sender address, port and server name, no mail is attempted and the caller
            // does not flag any rows.
            if (string.IsNullOrEmpty(emailSetting.FromEmail) ||
              string.IsNullOrEmpty(emailSetting.PortNumber) ||
              string.IsNullOrEmpty(emailSetting.SMTPServerName))
            {
                return false;
            }

            foreach (var email in emails)
            {
                // The model is reused, but the recipient list is replaced, so each mail goes to
                // exactly one address.
                model.Mailto = new List<string>();
                model.Mailto.Add(email);
                string userName = user.GetUserLoginNameByEmail(email);
                // Sets the thread's UI culture from that user's preference before the Messages
                // texts are read, so each mail can be in the recipient's locale. The setting is
                // still in place after this method returns.
                SetCurrentThreadCulture(userName);
                string path = Path.Combine(
                        AppDomain.CurrentDomain.BaseDirectory, "TodaysScheduleTemplate.txt");
                preferredendatetime = Messages.Email_TodaysSchedule_Text;
                // Re-read for every recipient because the previous pass already replaced the
                // placeholders in templatebody.
                templatebody = File.ReadAllText(path);
                var planName = string.Empty;
                var date = string.Empty;
                // Keeps one row per plan and date, the one with the highest ScheduleId. Example:
                // plan 7 at the same time with ids 12 and 15 keeps 15. Running this again on later
                // recipients changes nothing.
                currentSchedules = currentSchedules.GroupBy(plan => new { plan.SamplePlanId, plan.ScheduleDate })
                        .Select(g => g.OrderByDescending(e => e.ScheduleId).FirstOrDefault()).ToList();
                foreach (var schedule in currentSchedules)
                {
                    // Names and dates go into two separate HTML blocks that the template places
                    // side by side, and both are built in the same row order.
                    planName = planName + "<div><table><tr><td>" + schedule.SamplePlanName + "<td></tr></table></div>";
                    // The date is formatted by default conversion, which follows the thread's
                    // current culture rather than the UI culture set above.
                    date = date + "<div><table><tr><td>" + TimeZoneInfo.ConvertTimeFromUtc(schedule.ScheduleDate, timeZone) + "<td></tr></table></div>";

                }

                templatebody = templatebody.Replace("{SamplePlanName}", planName);
                templatebody = templatebody.Replace("{SamplePlanDate}", date);
                templatebody = templatebody.Replace("{SamplePlanHeaderName}", Messages.SamplePlanHeaderName);
                templatebody = templatebody.Replace("{SamplePlanDateHeader}", Messages.SamplePlanDateHeader);
                templatebody = templatebody.Replace("{ThanksText}", Messages.ThanksText);
                // The sign-off placeholder is matched together with its leading space, so that
                // space is removed along with it.
                templatebody = templatebody.Replace(" {ThreeMSignOffText}", Messages.ThreeMSignOffText);
                templatebody = templatebody.Replace("{TodaysScheduleText}", Messages.TodaysScheduleText);
                templatebody = templatebody.Replace("{HelloText}", Messages.HelloText);

                // The subject is the localized today's-schedule text.
                model.Subject = preferredendatetime;
                model.MessageBody = templatebody;
                // A failed send is not retried; the loop simply moves on to the next address.
                if (emailService.SendMail(model))
                {
                    status = true;
                }
            }

            return status;
        }

        private bool SendMissedScheduleNotificationMail(List<string> emails, List<MissedScheduleDetailEntity> missedSchedules, TimeZoneInfo timeZone)
        {
            bool status = false;
            var model = new EmailModel();
            string subject = string.Empty;
            string preferredendatetime = string.Empty;
            string templatebody = string.Empty;
            EmailService emailService = new EmailService();
            EmailSettingModel emailSetting = emailService.GetEmailSetting("PELDERIO", false);
            User user = new User();
            // Same settings check as the today's-schedule mail: missing values return false with
            // nothing sent.
            if (string.IsNullOrEmpty(emailSetting.FromEmail) ||
              string.IsNullOrEmpty(emailSetting.PortNumber) ||
              string.IsNullOrEmpty(emailSetting.SMTPServerName))
            {
                return false;
            }

            foreach (var email in emails)
            {
                model.Mailto = new List<string>();
                model.Mailto.Add(email);
                string userName = user.GetUserLoginNameByEmail(email);
                // Localizes per recipient, as in the today's-schedule mail.
                this.SetCurrentThreadCulture(userName);
                string path = Path.Combine(
                        AppDomain.CurrentDomain.BaseDirectory, "MissedScheduleTemplate.txt");
                preferredendatetime = Messages.Email_MissedSchedule_Text;
                // Read again for each recipient, since the placeholders were replaced in the
                // previous pass.
                templatebody = File.ReadAllText(path);
                var planName = string.Empty;
                var date = string.Empty;

                // Unlike the today's-schedule mail, rows are not grouped, so duplicate plan and
                // date pairs appear as separate rows.
                foreach (var schedule in missedSchedules)
                {
                    planName = planName + "<div><table><tr><td>" + schedule.SamplePlanName + "<td></tr></table></div>";
                    date = date + "<div><table><tr><td>" + TimeZoneInfo.ConvertTimeFromUtc(schedule.ScheduleDate, timeZone) + "<td></tr></table></div>";
                }

                templatebody = templatebody.Replace("{SamplePlanName}", planName);
                templatebody = templatebody.Replace("{SamplePlanDate}", date);
                templatebody = templatebody.Replace("{SamplePlanHeaderName}", Messages.SamplePlanHeaderName);
                templatebody = templatebody.Replace("{SamplePlanDateHeader}", Messages.SamplePlanDateHeader);
                templatebody = templatebody.Replace("{ThanksText}", Messages.ThanksText);
                templatebody = templatebody.Replace(" {ThreeMSignOffText}", Messages.ThreeMSignOffText);
                // Uses the missed-schedule heading placeholder where the other template uses the
                // today's-schedule one.
                templatebody = templatebody.Replace("{MissedScheduleText}", Messages.MissedScheduleText);
                templatebody = templatebody.Replace("{HelloText}", Messages.HelloText);
                model.Subject = preferredendatetime;
                model.MessageBody = templatebody;
                if (emailService.SendMail(model))
                {
                    status = true;
                }
            }

            return status;
        }

        public void SetCurrentThreadCulture(string loginName)
        {
            // Only the UI culture of the calling thread changes; the formatting culture is left as
            // it was.
            var userPreferenceData = new UserPref();
            // Gets the preferences of user on the basis of user login name.
            // There is only one user with one userId.
            var list = userPreferenceData.GetUserPreferencesByLoginName(loginName);

            // If the list is not null then set the user preferences locale to the current user interface culture of the thread.
            if (list != null)
            {
                // The stored locale must be a culture name CultureInfo accepts, or the constructor
                // throws and the caller's catch handles it.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(list.PreferredLocale);
            }
            else if (list == null)
            {
                // With no personal preference, the locale of the user's organization is used
                // instead.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userPreferenceData.GetOrganizationLocale(loginName));
            }
        }

        /// <summary>
        /// Generate schedule for the corresponding variables of schedule.
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <param name="samplePlanId">sample plan id</param>
        /// <returns></returns>
        private DateTime GenerateSchedule(int organizationId, int samplePlanId)
        {
            // Starting value and the stop signal for the caller: it is returned unchanged when the
            // plan has no schedule or the schedule is disabled.
            DateTime maxExecutionDate = Constants.DateTimeMaxValue.Date; // Stores max execution date of any plan, till which schedule generated.
            try 
            {
                var scheduleDefinition = new ScheduleDefinition();

                // One plan's details, including its schedule definition and weekly pattern.
                var sampleplan = new SamplePlan().GetSamplePlanDetails(organizationId, samplePlanId);
                if (sampleplan.ScheduleForSamplePlan != null)
                {
                    var organizationConfigurationManager = new OrganizationConfigurationManager();
                    string timeZoneId = organizationConfigurationManager.GetTimezoneOfOrganization(organizationId);
                    // Stored start, end and last dates are UTC and are converted to this zone, so
                    // all comparisons below happen in local time.
                    TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);

                    scheduleDefinition.AllowedNoOfOccurrances = sampleplan.ScheduleForSamplePlan.NoOfOccurrances;
                    scheduleDefinition.DailyInterval = sampleplan.ScheduleForSamplePlan.DailyInterval;
                    // Taken from the plan as stored, with no mapping of its own.
                    scheduleDefinition.DaysOfWeek = sampleplan.ScheduleWeeklyPattern;
                    // A null end date stays null, which means the schedule has no end.
                    scheduleDefinition.EndDate = sampleplan.ScheduleForSamplePlan.EndDate == null ? sampleplan.ScheduleForSamplePlan.EndDate : TimeZoneInfo.ConvertTimeFromUtc((DateTime)sampleplan.ScheduleForSamplePlan.EndDate, timeZone);
                    scheduleDefinition.ExecutionTime = sampleplan.ScheduleForSamplePlan.ExecutionTime;
                    scheduleDefinition.IsEnabled = sampleplan.ScheduleForSamplePlan.IsEnabled;
                    scheduleDefinition.NumOfExecutions = sampleplan.ScheduleForSamplePlan.NoOfExecutions;
                    // A missing occurrence count becomes 0.
                    scheduleDefinition.OccuranceCount = sampleplan.ScheduleForSamplePlan.OccuranceCount == null ? 0 : (int)sampleplan.ScheduleForSamplePlan.OccuranceCount;
                    scheduleDefinition.OrganizationId = organizationId;
                    scheduleDefinition.ScheduleFrequencyId = sampleplan.ScheduleForSamplePlan.ScheduleFrequencyId;
                    scheduleDefinition.ScheduleId = sampleplan.ScheduleForSamplePlan.ScheduleId;
                    scheduleDefinition.StartDate = TimeZoneInfo.ConvertTimeFromUtc(sampleplan.ScheduleForSamplePlan.StartDate, timeZone);

                    if (scheduleDefinition.IsEnabled)
                    {
                        var schedule = new Schedule();
                        // The newest stored row decides where to continue. With none stored, the
                        // search begins at the local start date.
                        var samplePlanSchedule = schedule.GetLastSchedule(organizationId, scheduleDefinition.ScheduleId);
                        DateTime executionDate = scheduleDefinition.StartDate;
                        if (samplePlanSchedule != null)
                        {
                            executionDate = TimeZoneInfo.ConvertTimeFromUtc(samplePlanSchedule.ScheduleDate, timeZone);
                            // Step past the last row: one day for non-FixedTime frequencies, one
                            // hour for FixedTime, so the search begins after it.
                            if (scheduleDefinition.ScheduleFrequencyId != (int)ScheduleFrequenceType.FixedTime)
                            {
                                executionDate = executionDate.AddDays(1);
                            }
                            else
                            {
                                executionDate = executionDate.AddHours(1);
                            }
                        }

                        var scheduler = new Scheduler(scheduleDefinition);
                        executionDate = scheduler.GetNextExecutionDate(executionDate);
                        // No next date, or one after the end day, disables the definition locally,
                        // and the branch below marks it inactive in storage.
                        if (executionDate == Constants.DateTimeMaxValue.Date)
                        {
                            scheduleDefinition.IsEnabled = false;
                        }
                        else if (scheduleDefinition.EndDate != null && executionDate.Date > ((DateTime)scheduleDefinition.EndDate).Date)
                        {
                            scheduleDefinition.IsEnabled = false;
                        }

                        if (scheduleDefinition.IsEnabled)
                        {
                            var samplePlanScheduleEntity = new SamplePlanSchedule();
                            samplePlanScheduleEntity.OrganizationId = organizationId;
                            samplePlanScheduleEntity.ScheduleDefinitionMasterId = scheduleDefinition.ScheduleId;
                            // Unspecified kind lets ConvertTimeToUtc interpret the local time in
                            // the organization's zone instead of rejecting a Local or Utc kind.
                            samplePlanScheduleEntity.ScheduleDate = DateTime.SpecifyKind(executionDate, DateTimeKind.Unspecified);
                            samplePlanScheduleEntity.ScheduleDate = TimeZoneInfo.ConvertTimeToUtc(samplePlanScheduleEntity.ScheduleDate, timeZone);
                            samplePlanScheduleEntity.IsMissingNotificationSend = false;
                            samplePlanScheduleEntity.IsScheduledNotificationSend = false;
                            // Returned even when the row is not stored, so the caller's month
                            // check can see that the next date is outside the current month and
                            // stop.
                            maxExecutionDate = samplePlanScheduleEntity.ScheduleDate;
                            // Only dates in the current UTC month are written. Example: a plan on
                            // the 1st of each month computed in the last days of a month yields
                            // next month's 1st, which is returned but not stored.
                            if (samplePlanScheduleEntity.ScheduleDate.Month == DateTime.UtcNow.Month && samplePlanScheduleEntity.ScheduleDate.Year == DateTime.UtcNow.Year)
                            {
                                schedule.AddScheduleForSamplePlan(samplePlanScheduleEntity);
                            }
                        }
                        else
                        {
                            // Persists the disabled state and returns the sentinel, which makes
                            // the caller's loop break for this plan.
                            schedule.UpdateScheduleToInactive(organizationId, scheduleDefinition.ScheduleId);
                            maxExecutionDate = Constants.DateTimeMaxValue.Date;
                            return maxExecutionDate;
                        }
                    }
                }
            }
            catch
            {
                // Rethrows with the original stack so the public GenerateSchedule logs the failure
                // and returns false.
                throw;
            }

            return maxExecutionDate;
        }

        /// <summary>
        /// Saves the schedule.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="scheduleModel">The schedule model.</param>
        /// <param name="timeZoneName">Name of the time zone.</param>
        /// <returns>
        /// The schedule model with the saved schedule id.
        /// </returns>
        public GenericScheduleModel SaveSchedule(MessageDetail messageDetails, GenericScheduleModel scheduleModel, string timeZoneName)
        {
            var schedule = new Schedule();
            DateTime startDate;
            DateTime? endDate = null;
            short exceptionMessageId = 0;
            // Passed to LogException in the catch so the log entry names the organization.
            string organizationName = string.Empty;

            try
            {
                // As in the other request methods, a missing workflow sets status 610 and goes
                // through the catch.
                WorkFlowMaster workflowDetail = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref exceptionMessageId);
                if (workflowDetail == null)
                {
                    exceptionMessageId = 610;
                    throw new Exception(Messages.WorkflowIdNotFound);
                }

                organizationName = workflowDetail.OrganizationName;

                TimeZoneInfo orgTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneName);

                // Start and end are stored with Unspecified kind and are not converted; the UTC
                // offset below is saved alongside them instead.
                scheduleModel.ScheduleStartDateTime = DateTime.SpecifyKind(scheduleModel.ScheduleStartDateTime, DateTimeKind.Unspecified);
                startDate = scheduleModel.ScheduleStartDateTime;

                if (scheduleModel.ScheduleEndDateTime != null)
                {
                    scheduleModel.ScheduleEndDateTime = DateTime.SpecifyKind((DateTime)scheduleModel.ScheduleEndDateTime, DateTimeKind.Unspecified);
                    endDate = ((DateTime)scheduleModel.ScheduleEndDateTime);
                }

                int monthOrder = scheduleModel.scheduleMonthlyOrder;
                int monthWeekday = scheduleModel.ScheduleMonthlyDayWeek;
                // The offset is taken for the server's current moment, so zones with daylight
                // saving store the offset in force at save time.
                TimeSpan timeSpan = orgTimeZone.GetUtcOffset(DateTime.Now);
                // Round trip through text gives the same minutes. Example: an offset of -05:00
                // becomes "-05:00:00", which parses to -300.
                int offsetInMinutes = (int)TimeSpan.Parse(timeSpan.ToString()).TotalMinutes;

                // The data layer returns the new or updated schedule id, which is written back
                // onto the model that is returned.
                scheduleModel.ScheduleId = schedule.SaveSchedule(
                    scheduleModel.SchedulePatternType,
                    startDate,
                    endDate,
                    scheduleModel.ScheduleWeeklyPattern,
                    monthOrder,
                    monthWeekday,
                    scheduleModel.OrganizationId,
                    scheduleModel.ScheduleSourceId,
                    scheduleModel.CreatedBy,
                    offsetInMinutes,
                    scheduleModel.ScheduleSourceName,
                    scheduleModel.ScheduleType,
                    scheduleModel.ScheduleFormat,
                    scheduleModel.DeliveryOption,
                    scheduleModel.PdfSection,
                    scheduleModel.RecipientsId,
                    scheduleModel.ScheduleYearlyMonthPattern,
                    scheduleModel.ScheduleIsEnabled,
                    scheduleModel.IsOnetime,
                    scheduleModel.RecurrenceMonthYearly,
                    scheduleModel.ScheduleReportPath);
            }
            catch (Exception ex)
            {
                // Writes the class field, which the check below reads.
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "ScheduleService.SaveSchedule");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Schedule_PreviewGenerationError;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = exceptionMessageId == 0 ? (short)608 : exceptionMessageId;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return scheduleModel;
        }

        /// <summary>
        /// Getting EmailList from User Based on Partial email Id
        /// </summary>
        /// <param name="prefix">Prefix of Email </param>
        /// <returns>list Of UserMaster Object</returns>
        public List<UserMaster> getUserEmails(string prefix)
        {
            // Passes the prefix straight to the data layer; no matching rules are applied here.
            return new Schedule().getUserEmails(prefix);
        }

        /// <summary>
        /// Gets the schedule by schedule source identifier.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="sourceId">The source identifier.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>GenericScheduleModel</returns>
        /// <exception cref="System.ServiceModel.Web.WebFaultException{MessageDetail}">messageDetails, HttpStatusCode.BadRequest</exception>
        public GenericScheduleModel GetScheduleBySourceId(MessageDetail messageDetails, int organizationId, int sourceId, int sourceType)
        {
            // Returns null when no active definition exists for the source; that case is not a
            // fault.
            var schedule = new Schedule();
            short exceptionMessageId = 0;
            GenericScheduleModel scheduleModel = null;
            string organizationName = string.Empty;

            try
            {
                WorkFlowMaster workflowDetail = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref exceptionMessageId);
                if (workflowDetail == null)
                {
                    exceptionMessageId = 610;
                    // Thrown inside the try, so it is caught below and returned as a BadRequest
                    // fault with status 610.
                    throw new FaultException("Provided workflow id does not exist.");
                }

                organizationName = workflowDetail.OrganizationName;

                // Item1 is the active definition and Item2 its recipient list.
                var scheduleDefinitionMaster = schedule.GetActiveScheduleDefinitionBySourceId(organizationId, sourceId, sourceType);

                if (scheduleDefinitionMaster != null && scheduleDefinitionMaster.Item1 != null)
                {
                    scheduleModel = this.EntityToModel(scheduleDefinitionMaster.Item1);
                    // RecipientsList is set only when there is at least one recipient; otherwise
                    // it keeps the model's default.
                    if (scheduleDefinitionMaster.Item2 != null && scheduleDefinitionMaster.Item2.Count > 0)
                    {
                        scheduleModel.RecipientsList = scheduleDefinitionMaster.Item2;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "ScheduleService.GetScheduleBySourceId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Falls back to the Messages.GetUserId text when logging returns nothing.
                    exceptionMessage = Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = exceptionMessageId == 0 ? (short)608 : exceptionMessageId;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return scheduleModel;
        }

        /// <summary>
        /// This method returns users having access to the report.
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public List<UserListModel> GetActiveUserByReportId(
            int orgId,
            int reportId)
        {
            var report = new Report();
            var user = new User();

            // The filter's Locations value must be a comma-separated list of integers.
            var reportFilter = report.GetReportFilter(orgId, reportId);

            // Example: "3,5,9" becomes [3, 5, 9]. An empty entry such as "3,,5" makes int.Parse
            // throw, and nothing here catches it.
            var activeUser = user.GetActiveUserForReport(
                orgId,
                reportFilter.Locations.Split(',').Select(int.Parse).ToList());

            // Users are copied into service models in the order returned.
            return this.ConvertEFtoModel(activeUser);
        }

        private List<UserListModel> ConvertEFtoModel(
            List<UserListViewModel> userList)
        {
            // An empty input gives an empty list; each item is copied field by field.
            List<UserListModel> userModelList = new List<UserListModel>();
            foreach (var user in userList)
            {
                UserListModel model = new UserListModel();
                model.UserId = user.UserId;
                model.FirstName = user.FirstName;
                model.LastName = user.LastName;
                model.LoginName = user.LoginName;
                model.Email = user.Email;
                model.Name = user.Name;
                userModelList.Add(model);
            }

            return userModelList;
        }

        private GenericScheduleModel EntityToModel(ScheduleDefinitionMaster sdm)
        {
            var schedule = new Schedule();

            // If schedule frequency is fixed weekly schedule then don't remove the below block.
            // For other there is no need to fetch weekly days from DB.
            string scheduleWeeklyPattern = string.Empty;
            // Only the fixed-weekly frequency loads its days; every other frequency gets an empty
            // weekly pattern.
            if (sdm.ScheduleFrequencyId == (int)ScheduleFrequenceType.FixedWeekly)
            {
                sdm.ScheduleDaysOfWeek = schedule.GetScheduleDaysOfWeek(sdm.ScheduleId);
                // Sunday-first string of 1 and 0, where a null day counts as 0. Example: Monday
                // and Friday set gives "0,1,0,0,0,1,0".
                scheduleWeeklyPattern = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                    sdm.ScheduleDaysOfWeek.Sunday.HasValue ? (sdm.ScheduleDaysOfWeek.Sunday.Value ? "1" : "0") : "0",
                    sdm.ScheduleDaysOfWeek.Monday.HasValue ? (sdm.ScheduleDaysOfWeek.Monday.Value ? "1" : "0") : "0",
                    sdm.ScheduleDaysOfWeek.Tuesday.HasValue ? (sdm.ScheduleDaysOfWeek.Tuesday.Value ? "1" : "0") : "0",
                    sdm.ScheduleDaysOfWeek.Wednesday.HasValue ? (sdm.ScheduleDaysOfWeek.Wednesday.Value ? "1" : "0") : "0",
                    sdm.ScheduleDaysOfWeek.Thursday.HasValue ? (sdm.ScheduleDaysOfWeek.Thursday.Value ? "1" : "0") : "0",
                    sdm.ScheduleDaysOfWeek.Friday.HasValue ? (sdm.ScheduleDaysOfWeek.Friday.Value ? "1" : "0") : "0",
                    sdm.ScheduleDaysOfWeek.Saturday.HasValue ? (sdm.ScheduleDaysOfWeek.Saturday.Value ? "1" : "0") : "0");
            }

            // Dates are returned as stored without time zone conversion. ScheduleMonthlyOrder and
            // ScheduleMonthlyPattern must have values, since .Value is read, and ScheduleSourceId
            // is cast to int.
            return new GenericScheduleModel
            {
                ScheduleId = sdm.ScheduleId,
                OrganizationId = sdm.OrganizationId,
                ScheduleName = sdm.ScheduleName,
                ScheduleType = (int)(sdm.ScheduleType),
                SchedulePatternType = sdm.ScheduleFrequencyId,
                ScheduleStartDateTime = sdm.StartDate,
                ScheduleEndDateTime = sdm.EndDate,
                ScheduleIsEnabled = sdm.IsEnabled,
                ScheduleSourceId = (int)sdm.ScheduleSourceId,
                IsOnetime = sdm.IsOneTimeOnly,
                CreatedBy = sdm.CreatedBy,
                scheduleMonthlyOrder = (int)sdm.ScheduleMonthlyOrder.Value,
                ScheduleMonthlyDayWeek = (int)sdm.ScheduleMonthlyPattern.Value,
                ScheduleFormat = sdm.ScheduleFormat,
                DeliveryOption = sdm.DeliveryOption,
                PdfSection = sdm.PdfSection,
                RecipientsId = sdm.RecipientsId,
                ScheduleReportPath = sdm.ScheduleReportPath,
                ScheduleYearlyMonthPattern = Convert.ToString(sdm.MonthOfYear),
                RecurrenceMonthYearly = Convert.ToInt16(sdm.RecurrenceInMonth),
                ScheduleWeeklyPattern = scheduleWeeklyPattern
            };
        }
    }
}
