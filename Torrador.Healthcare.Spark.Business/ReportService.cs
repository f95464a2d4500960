/*
 * Converts stored report definitions into view models, emails reports on demand or on a schedule,
 * checks report names for duplicates, and runs the scheduled report jobs. The service-facing
 * methods (DispatchReportByEmail, DuplicateNameExists) first validate the workflow id in
 * MessageDetail.Source, set the locale, and turn any failure into a
 * WebFaultException<MessageDetail> with HTTP 400. Both email paths fill the same HTML template
 * placeholders from localized Messages resources and a key/value table built by
 * DashboardService.FillAttributes. ExecuteScheduler loads each active report schedule and hands it
 * to the save-to-file and email helpers according to its delivery options.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using Microsoft.Reporting.WinForms;
using FileHelpers;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.SchedulePdf;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System.ServiceModel.Web;
using System.ServiceModel;
using Torrador.Healthcare.Spark.Business.Resources;
using Entities = Torrador.Healthcare.Spark.Entities;
using Model = Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        #region Public methods

        /// <summary>
        /// Convert list of entity of report to report definition model
        /// </summary>
        /// <param name="reportEntities"></param>
        /// <returns></returns>
        public List<ReportDefinitionModel> ConvertEntityToReportDefinitionModel(List<UserReportPreferences> reportEntities)
        {
            // Create model
            var reportModels = new List<ReportDefinitionModel>();

            // Iterate each entity
            foreach (var entity in reportEntities)
            {
                // Create model
                var reportModel = new ReportDefinitionModel();

                // Fill with data
                reportModel.OrganizationId = entity.OrganizationId;
                // Copies only the list-level summary fields, one model per entity in input order,
                // so an empty input list yields an empty result list.
                reportModel.ReportId = entity.ReportId;
                reportModel.ReportType = entity.Type;
                reportModel.ReportName = entity.ReportName;
                reportModel.ReportType = entity.Type;
                reportModel.CreatedDate = entity.CreatedDate;
                reportModel.EditedDate = entity.EditedDate;
                // Add to list
                reportModels.Add(reportModel);
            }
            // Return
            return reportModels;
        }

        /// <summary>
        /// Convert entity to report definition model for edit
        /// </summary>
        /// <param name="reportEntity"></param>
        /// <param name="timeZone">time zone info object to know the timezone in which time should be displayed</param>
        /// <returns>Report Definition Model</returns>
        public ReportDefinitionModel ConvertEntityToReportDefinitionModelForUpdate(ReportDefinitionEntity reportEntity, TimeZoneInfo timeZone)
        {
            // Create model
            var reportModel = new ReportDefinitionModel();
            // MappedLocations starts as an empty list so it is never null on the returned model,
            // even when the entity has no mapped locations.
            var location = new List<LocationModel>();
            reportModel.MappedLocations = location;

            // Fill with data
            reportModel.OrganizationId = reportEntity.OrganizationId;
            reportModel.UserId = reportEntity.UserId;
            reportModel.ReportId = reportEntity.ReportId;
            reportModel.ReportName = reportEntity.ReportName;
            reportModel.ReportType = reportEntity.ReportType;
            reportModel.ChartType = reportEntity.ChartType;
            reportModel.ChartDimension = reportEntity.ChartDimension;
            reportModel.CreatedDate = reportEntity.CreatedDate;
            reportModel.ReportDateSelection = reportEntity.ReportDateSelection;
            // Both bounds are copied only when both are present; if either is null, neither is set
            // and the model keeps its own default values for FromDate and ToDate.
            if (reportEntity.FromDate.HasValue && reportEntity.ToDate.HasValue)
            {
                reportModel.FromDate = reportEntity.FromDate.Value;
                reportModel.ToDate = reportEntity.ToDate.Value;
            }

            reportModel.ReportTestPointSelection = reportEntity.ReportTestPointSelection;
            reportModel.DateGroupBy = reportEntity.DateGroupBy;
            // GetValueOrDefault turns a null group period into the type's default (0 for a numeric
            // type), so the model field never has to be nullable.
            reportModel.DateGroupPeriod = reportEntity.DateGroupPeriod.GetValueOrDefault();
            reportModel.TestPointGroupBy = reportEntity.TestPointGroupBy;
            reportModel.ResultCategory = reportEntity.ResultCategory;
            reportModel.ScheduleType = reportEntity.ScheduleType;
            // As with DateGroupPeriod, a null schedule frequency becomes the type's default value.
            reportModel.ScheduleFrequency = reportEntity.ScheduleFrequency.GetValueOrDefault();
            // Each mapped location is copied into a new LocationModel, keeping the entity order
            // and the IsSelected flag that marks which locations belong to this report.
            foreach (var item in reportEntity.MappedLocations)
            {
                var lovation = new LocationModel();
                lovation.LocationId = item.LocationId;
                lovation.LocationVersion = item.LocationVersion;
                lovation.LocationName = item.LocationName;
                lovation.ParentLocationId = item.ParentLocationId;
                lovation.LocationTestPointCount = item.LocationTestPointCount;
                // Location timestamps are stored in UTC and shown in the caller's zone; for
                // example 14:00 UTC with a UTC+05:30 zone becomes 19:30.
                // TimeZoneInfo.ConvertTimeFromUtc throws if the value's Kind is Local.
                lovation.CreatedDate = TimeZoneInfo.ConvertTimeFromUtc(item.CreatedDate, timeZone);
                lovation.IsSelected = item.IsSelected;
                reportModel.MappedLocations.Add(lovation);
            }



            // Return model
            return reportModel;
        }
        /// <summary>
        /// Email the report as an attachment
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="emailAddress"></param>
        /// <param name="reportName"></param>
        public bool DispatchReportByEmail(MessageDetail messageDetails, string language, string emailAddress, string reportName, string firstname, string lastname, string dateFormat, Model.DashboardFilter dashboardFilter, Model.AdditionalDashboardFilter additionalFilter, Model.ReportFilterAttributes filterAttributes, bool isGlobalFilterChanged, string pdfbyte)
        {
            // Prepare message details
            short statusCode = 0;
            // errMessage stays empty on success; after the try block a non-empty value is what
            // turns the call into a WebFaultException.
            string errMessage = string.Empty;
            string organizationName = string.Empty;
            bool isMailSent = false;
            ResourceManager resourceManager = new ResourceManager();
            string logFileBasePath = ConfigurationManager.AppSettings[Common.Constants.LogFileBasePathKey];
            string logFileName = ConfigurationManager.AppSettings[Common.Constants.LogFileNameKey];
            // The logger is created while organizationName is still empty, because the
            // organization is known only after the workflow lookup below.
            Logger logManager = new Logger(logFileBasePath, organizationName, logFileName);
            logManager.Log(Category.Information, "Entered in DispatchReportByEmail() of ReportService");
            try
            {
                // Check whether workflow is authenticated or not
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Check whether workflow is authenticated or not
                var workflowDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // A workflow id with no stored details is reported with status 604; the
                // FaultException is caught below and rethrown to the caller as a WebFaultException
                // carrying that code.
                if (workflowDetails == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Sets the culture for this request so the Messages resources used in the email
                // text resolve in the requested language.
                KeyValueExtractor.SetLocaleInformation(language);
                organizationName = workflowDetails.OrganizationName;
                // The organization is taken from the workflow record, overriding whatever
                // OrganizationId the caller put in the filter, so every later lookup is scoped to
                // that organization.
                dashboardFilter.OrganizationId = (int)workflowDetails.OrganizationId;

                List<int> locationIdList = null;



                // Location narrowing happens only when the additional filter carries location ids;
                // otherwise locationIdList stays null and the saved filter gets an empty Locations
                // string.
                if (additionalFilter.LocationId != null)
                {
                    locationIdList = additionalFilter.LocationId.ToList();
                    // Location id 0 is put at the front of the list when sample plan 1 is selected
                    // or when no sample plan array is given at all; the Contains check keeps it
                    // from being added twice.
                    if (dashboardFilter.SamplePlanArray != null)
                    {
                        if (dashboardFilter.SamplePlanArray.Contains(1))
                        {
                            if (locationIdList != null)
                            {
                                if (!locationIdList.Contains(0))
                                {
                                    locationIdList.Insert(0, 0);
                                }
                            }
                        }
                    }

                    if (dashboardFilter.SamplePlanArray == null)
                    {
                        if (locationIdList != null)
                        {
                            if (!locationIdList.Contains(0))
                            {
                                locationIdList.Insert(0, 0);
                            }
                        }
                    }

                    // Fetches the location hierarchy under the selected plant locations, with 0
                    // entries removed before the lookup so only real location ids are expanded.
                    var filterLocation = new Data.Locations().GetLocationHierarchy(dashboardFilter.OrganizationId, dashboardFilter.LocationPlantArray.Where(x => x != 0).ToArray());
                    if (filterLocation != null)
                    {
                        // 0 is put back at the front of the hierarchy so that, after the
                        // intersection below, a 0 kept in locationIdList survives.
                        filterLocation.Insert(0, 0);
                    }

                    // With the global filter unchanged, only locations present in both lists
                    // remain, in locationIdList order and without duplicates. Example: LocationId
                    // [5, 7] with no sample plans gives [0, 5, 7]; a hierarchy of [5, 6] gives [0,
                    // 5, 6]; the result is [0, 5]. When the global filter changed, the hierarchy
                    // replaces the list outright.
                    if (!isGlobalFilterChanged)
                    {
                        locationIdList = locationIdList.Intersect(filterLocation).ToList();
                    }
                    else
                    {
                        locationIdList = filterLocation;
                    }
                }

                // A null list stays null here and becomes an empty Locations string in the filter
                // below.
                var locationIdIntArray = locationIdList != null ? locationIdList.ToArray() : null;

                // Builds an in-memory filter record only to feed FillAttributes; each array field
                // becomes a comma-joined string, or an empty string when null or empty, and
                // parameters are joined by their CompositeId with "|". For example sample plans
                // [1, 3] become "1,3".
                ReportFilterMaster repMaster = new ReportFilterMaster()
                {
                    AdditionalResultFilter = additionalFilter.ResultFilter != null && additionalFilter.ResultFilter.Any() ? string.Join(",", additionalFilter.ResultFilter) : "",
                    CreatedBy = dashboardFilter.UserId,
                    EndDate = dashboardFilter.EndDate,
                    FilterName = filterAttributes.FilterName,
                    IncludeRetest = additionalFilter.IncludeRetest,
                    IsFavorite = filterAttributes.IsFavorite,
                    Locations = locationIdIntArray != null && locationIdIntArray.Any() ? string.Join(",", locationIdIntArray) : "",
                    OrganizationId = dashboardFilter.OrganizationId,
                    Parameters = additionalFilter.ParameterDetail != null && additionalFilter.ParameterDetail.Any() ? string.Join("|", additionalFilter.ParameterDetail.Select(x => x.CompositeId).ToArray()) : "",
                    ResultFilter = dashboardFilter.ResultFilter,
                    ResultValueMax = additionalFilter.ResultMax,
                    ResultValueMin = additionalFilter.ResultMin,
                    SamplePlans = dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Any() ? string.Join(",", dashboardFilter.SamplePlanArray) : "",
                    StartDate = dashboardFilter.StartDate,
                    Testers = dashboardFilter.UsersArray != null && dashboardFilter.UsersArray.Any() ? string.Join(",", dashboardFilter.UsersArray) : "",
                    TestTypes = dashboardFilter.TestTypeArray != null && dashboardFilter.TestTypeArray.Any() ? string.Join(",", dashboardFilter.TestTypeArray) : "",
                    TimePeriod = dashboardFilter.TimePeriod,
                    DateOptionSelected = Convert.ToInt32(dashboardFilter.DateOptionSelected)
                };
                EmailService mailservice = new EmailService();
                // Loads the sender settings for a fixed settings key; only the FromEmail address
                // is used from the result.
                var mailSenderObj = mailservice.GetEmailSetting("PELDERIO", false);
                EmailModel email = new EmailModel();
                string mailFile = "ReportDispatchEmailTemplate.txt";
                string mailFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, mailFile);
                // The subject is the requesting user's full name followed by the localized
                // sent-report text.
                email.Subject = firstname + " " + lastname + " " + Messages.SentReportText;
                email.MailFrom = mailSenderObj.FromEmail;
                email.Mailto.Add(emailAddress);
                // The template is read from the application base directory; if the file is
                // missing, ReadAllText throws and the general catch below reports the generic
                // error with status 608.
                string messageBody = File.ReadAllText(mailFilePath);
                Torrador.Healthcare.Spark.Data.Dashboard dashboardManager = new Data.Dashboard();
                List<Entities.TestMethodMaster> testTypes = dashboardManager.GetTestTypes(dashboardFilter.OrganizationId);
                List<Entities.TestPlanMaster> samplePlans = dashboardManager.GetSamplePlans(dashboardFilter.OrganizationId);
                List<Entities.LocationMaster> locations = dashboardManager.GetLocations(dashboardFilter.OrganizationId);
                // The test types, sample plans and locations of the organization are passed in so
                // FillAttributes can show names instead of the ids stored in repMaster.
                List<KeyValuePair<string, string>> parameters = new DashboardService().FillAttributes(repMaster, dateFormat, locations, samplePlans, testTypes, reportName);


                messageBody = messageBody.Replace("{ReportAttachMSG}", Messages.ReportAttachMSG);
                // Values that come from users or data are HTML-encoded before they are placed into
                // the HTML template; fixed resource texts are inserted as they are.
                messageBody = messageBody.Replace("{UserName}", WebUtility.HtmlEncode(firstname + " " + lastname));
                messageBody = messageBody.Replace("{Report_At}", Messages.Report_At);
                messageBody = messageBody.Replace("{ReportText}", Messages.ReportText);
                messageBody = messageBody.Replace("{OrganizationName}", WebUtility.HtmlEncode(organizationName));
                string reportParameterString = string.Empty;
                // Builds a two-column HTML table with one row per filter attribute, key then
                // value, both HTML-encoded, which replaces the {ReportParameters} placeholder.
                reportParameterString += "<div class='table-div'><table class='table-centralised'><tbody>";
                parameters.ForEach(x => reportParameterString += "<tr><th><strong ><p class='key-style'>" + WebUtility.HtmlEncode(x.Key) + ":" + " " + "</p></th><td><p class='value-style'>" + WebUtility.HtmlEncode(x.Value) + "</p></td></tr>");
                reportParameterString += "</tbody></table></div>";
                messageBody = messageBody.Replace("{ReportParameters}", reportParameterString);

                // The remaining placeholders are filled with shared footer texts from the
                // resources, so this template must use the same placeholder names as the other
                // email templates.
                messageBody = messageBody.Replace("{NewPasswordResetText7}", Messages.NewPasswordResetText7);
                messageBody = messageBody.Replace("{NewPasswordResetText8}", Messages.NewPasswordResetText8);
                messageBody = messageBody.Replace("{NewPasswordResetText9}", Messages.NewPasswordResetText9);
                messageBody = messageBody.Replace("{TradeMarkReportMail}", Messages.TradeMarkReportMail);
                email.MessageBody = messageBody;
                // An email is sent only when a base64 PDF is supplied; with an empty or null
                // pdfbyte the method returns false without sending and without raising an error.
                if (!string.IsNullOrEmpty(pdfbyte))
                {
                    // Convert.FromBase64String throws FormatException on malformed input, which
                    // reaches the general catch and is returned as a 400 fault.
                    Stream pdfStream = new MemoryStream(Convert.FromBase64String(pdfbyte));
                    // The attachment name replaces spaces in the report name with underscores and
                    // appends the current tick count, so repeated sends of the same report get
                    // different file names.
                    email.Attachments.Add(new Attachment(pdfStream, reportName.Replace(' ', '_') + DateTime.Now.Ticks.ToString() + "_Email.pdf"));
                    //Sending email
                    if (mailservice.SendMail(email))
                    {
                        isMailSent = true;
                    }

                    // Builds a path under the service account's user profile Downloads folder from
                    // the report name with underscores and an "Email.pdf" suffix; this runs after
                    // the send attempt whether it succeeded or not.
                    string attachmentFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads", reportName.Replace(' ', '_') + "Email.pdf");
                    // Every comma in the whole path, not only in the file name part, is turned
                    // into an underscore before the existence check.
                    if (attachmentFilePath.Contains(","))
                    {
                        attachmentFilePath = attachmentFilePath.Replace(',', '_');
                    }

                    // The file is removed only when it exists, so a missing file is not an error.
                    if (File.Exists(attachmentFilePath))
                    {
                        File.Delete(attachmentFilePath);
                    }
                }
            }
            catch (FaultException ex)
            {
                // For a FaultException the logged message is used as is; if LogException returns
                // an empty string, no fault is raised and the method returns isMailSent.
                errMessage = ExceptionManager.LogException(ex, organizationName, "ReportService.DispatchReportByEmail");
                logManager.Log(Category.Information, string.Format("Error Occured - {0}.", errMessage));
            }
            catch (Exception ex)
            {
                // Any other exception always produces a message, falling back to the generic
                // resource text, so it always ends in a WebFaultException.
                errMessage = ExceptionManager.LogException(ex, organizationName, "ReportService.DispatchReportByEmail");
                if (string.IsNullOrEmpty(errMessage))
                {
                    errMessage = resourceManager.GetResourceKeyValue(Constants.Resource_Key_Generic);
                    logManager.Log(Category.Information, string.Format("Error Occured - {0}.", errMessage));
                }
            }
            // The error reply reuses the caller's MessageDetail: Destination becomes the original
            // Source and Source becomes a fixed service tag.
            if (!string.IsNullOrEmpty(errMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status code set by the workflow checks (such as 604) is kept; otherwise 608 is
                // used as the general failure code.
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Reached only on success or when the error message is empty; logs and returns whether
            // SendMail reported success.
            logManager.Log(Category.Information, string.Format("Response{0}", isMailSent));
            return isMailSent;
        }

        /// <summary>
        /// Dispatch email model with schedule attachment
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <param name="firstname"></param>
        /// <param name="lastname"></param>
        /// <param name="dateFormat"></param>
        /// <param name="schedule"></param>
        /// <param name="reportFilters"></param>
        /// <param name="org"></param>
        /// <param name="categories"></param>
        /// <param name="logManager"></param>
        /// <param name="currentLocalTime"></param>
        /// <param name="additionalFilter"></param>
        /// <param name="dashboardFilter"></param>
        /// <param name="creatorTz"></param>
        /// <returns></returns>
        public bool ScheduleEmailDispatchReport(string emailAddress, string firstname, string lastname, string dateFormat, Entities.ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilters, OrganizationConfiguration org, List<OrganizationCategoryMaster> categories, Logger logManager, DateTime currentLocalTime, Model.AdditionalDashboardFilter additionalFilter, Model.DashboardFilter dashboardFilter, string creatorTz)
        {
            string organizationName = string.Empty;
            // The report filter's name serves as the report name both in the attribute table and
            // in the attachment file names.
            string reportName = reportFilters.FilterName;
            Organization orgDal = new Organization();
            logManager.Log(Category.Information, string.Format("ScheduleEmailDispatchReport starts schedule id - {0} email id - {1}", schedule.ScheduleId, emailAddress));
            bool isMailSent = false;
            try
            {
                // Organization lookup happens inside the try block, so a failed lookup is logged
                // and the method returns false instead of throwing.
                organizationName = orgDal.GetOrganizationDetails(schedule.OrganizationId).OrganizationName;
                EmailService mailservice = new EmailService();
                var mailSenderObj = mailservice.GetEmailSetting("PELDERIO", false);
                EmailModel email = new EmailModel();
                string mailFile = "ScheduleReportDispatchEmailTemplate.txt";
                string mailFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, mailFile);
                // A missing template is checked up front, logged as an exception and answered with
                // false before any attachment is built.
                if (!File.Exists(mailFilePath))
                {
                    logManager.Log(Category.Exception, string.Format("Path doesn't exist {0}", mailFilePath));
                    return false;
                }
                // The subject ends with today's date in the dashboard filter's time zone,
                // formatted with the invariant culture as a three-letter month, two-digit day and
                // four-digit year, so it does not depend on the thread culture set elsewhere.
                email.Subject = Messages.ScheduleEmailSubjectText1 + " | " + TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, dashboardFilter.TimeZone).ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                email.MailFrom = mailSenderObj.FromEmail;
                email.Mailto.Add(emailAddress);
                // ScheduleFormat holds comma-separated numeric format codes; each enum value is
                // compared as its integer string, so a schedule can request both the CSV and the
                // PDF attachment.
                List<string> scheduleFormats = schedule.ScheduleFormat.Split(',').ToList();
                //Get email mail file content.
                string messageBody = File.ReadAllText(mailFilePath);
                // The configured default organization name is used when the lookup returns an
                // empty name, so attachment file names always have an organization prefix.
                if (string.IsNullOrEmpty(organizationName))
                {
                    organizationName = ConfigurationManager.AppSettings["DefaultOrganization"];
                }


                // Prepare report and attach
                if (scheduleFormats.Contains(((int)Common.ScheduleFormat.CleanTrace).ToString()))
                {

                    // The CSV attachment is built from the schedule, filter, organization
                    // configuration and categories, using the creator's time zone and the supplied
                    // local time.
                    byte[] attachment = CsvEmailAttachment(schedule, reportFilters, org, categories, currentLocalTime, creatorTz);
                    string filename = organizationName + "_" + reportFilters.FilterName + "_CleanTrace_ScheduleReport.csv";
                    var ms = new MemoryStream(attachment);
                    email.Attachments.Add(new Attachment(ms, filename, "application/csv"));
                }

                // The PDF attachment is independent of the CSV one; it is built from the dashboard
                // filters and attached under a .pdf name with the same organization and filter
                // prefix.
                if (scheduleFormats.Contains(((int)Common.ScheduleFormat.PDF).ToString()))
                {
                    string attachmentFileName = organizationName + "_" + reportFilters.FilterName + "_CleanTrace_ScheduleReport.pdf";
                    //Setting PDF attachment block
                    Stream stream = new MemoryStream(PdfEmailAttachment(schedule, reportFilters, org, dashboardFilter, additionalFilter));
                    email.Attachments.Add(new Attachment(stream, attachmentFileName));
                }

                // The organization's test types, sample plans and locations let FillAttributes
                // turn ids in the stored filter into display names.
                Torrador.Healthcare.Spark.Data.Dashboard dashboardManager = new Data.Dashboard();
                var testTypes = dashboardManager.GetTestTypes(reportFilters.OrganizationId);
                var samplePlans = dashboardManager.GetSamplePlans(reportFilters.OrganizationId);
                var locations = dashboardManager.GetLocations(reportFilters.OrganizationId);

                //Fetch Global filter data applied by user and replace default global filter on template
                TrendDataFilter model = new Data.Report().getFilterdData(reportFilters.ReportFilterId, reportFilters.TestTypes);
                // The date format stored with the filter replaces the organization's format on the
                // passed-in configuration object, so the change is also seen by the caller after
                // this method returns; the attachments above were built before the change.
                org.DateFormat = model.dateFormat;
                dateFormat = org.DateFormat;

                // Unlike the on-demand path, the persisted ReportFilterMaster is passed straight
                // to FillAttributes.
                List<KeyValuePair<string, string>> parameters = new DashboardService().FillAttributes(reportFilters, dateFormat, locations, samplePlans, testTypes, reportName);

                // Uses the scheduled-report attach message instead of the on-demand one; the rest
                // of the placeholder filling matches DispatchReportByEmail.
                messageBody = messageBody.Replace("{ReportAttachMSG}", Messages.ScheduleReportAttachMSG);
                messageBody = messageBody.Replace("{UserName}", WebUtility.HtmlEncode(firstname + " " + lastname));
                messageBody = messageBody.Replace("{Report_At}", Messages.Report_At);
                messageBody = messageBody.Replace("{ReportText}", Messages.ReportText);
                messageBody = messageBody.Replace("{OrganizationName}", WebUtility.HtmlEncode(organizationName));
                string reportParameterString = string.Empty;
                reportParameterString += "<div class='table-div'><table class='table-centralised'><tbody>";
                parameters.ForEach(x => reportParameterString += "<tr><th><strong ><p class='key-style'>" + WebUtility.HtmlEncode(x.Key) + ":" + " " + "</p></th><td><p class='value-style'>" + WebUtility.HtmlEncode(x.Value) + "</p></td></tr>");
                reportParameterString += "</tbody></table></div>";
                messageBody = messageBody.Replace("{ReportParameters}", reportParameterString);
                // This template has an extra {ScheduleCondition} placeholder, filled with the
                // scheduled-email footer text.
                messageBody = messageBody.Replace("{ScheduleCondition}", Messages.ScheduleEmailFooter);

                messageBody = messageBody.Replace("{NewPasswordResetText7}", Messages.NewPasswordResetText7);
                messageBody = messageBody.Replace("{NewPasswordResetText8}", Messages.NewPasswordResetText8);
                messageBody = messageBody.Replace("{NewPasswordResetText9}", Messages.NewPasswordResetText9);
                messageBody = messageBody.Replace("{TradeMarkReportMail}", Messages.TradeMarkReportMail);
                email.MessageBody = messageBody;


                // A false result from SendMail is only logged; the method then returns false with
                // no exception.
                if (mailservice.SendMail(email))
                {
                    logManager.Log(Category.Information, string.Format("Mail sent successfully schedule id - {0} email id - {1}", schedule.ScheduleId, emailAddress));

                    isMailSent = true;
                    logManager.Log(Category.Information, string.Format("Scheduled email sent for report id - {0}.", reportFilters.ReportId));
                }
                else
                {
                    logManager.Log(Category.Information, string.Format("Mail couldn't be send for schedule id - {0} email id - {1}", schedule.ScheduleId, emailAddress));
                }

                logManager.Log(Category.Information, string.Format("ScheduleEmailDispatchReport ends schedule id - {0} email id - {1}", schedule.ScheduleId, emailAddress));
            }
            catch (Exception ex)
            {
                // Every failure is logged with the schedule id, recipient and stack trace and
                // swallowed, so one bad recipient does not stop the caller's loop over recipients.
                logManager.Log(Category.Exception, string.Format("ScheduleEmailDispatchReport schedule id - {0} email id - {1} Exception - {2}", schedule.ScheduleId, emailAddress, ex.StackTrace));
            }

            // Only a successful SendMail sets this to true.
            return isMailSent;
        }

        /// <summary>
        /// Check whether the report name exists or not in the database
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="organizationId"></param>
        /// <param name="reportName"></param>
        /// <param name="reportFilterId"></param>
        /// <returns></returns>
        public bool DuplicateNameExists(MessageDetail messageDetails, string language, int organizationId, string reportName, int reportFilterId)
        {
            // Same validation and error reply pattern as DispatchReportByEmail: 604 for an unknown
            // workflow, otherwise 608 unless the workflow check set a code.
            short statusCode = 0;
            string errMessage = string.Empty;
            string organizationName = string.Empty;
            try
            {
                // Check whether workflow is authenticated or not
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Check whether workflow is authenticated or not
                var workflowDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // A workflow id with no stored details is reported with status 604 through the
                // FaultException catch below.
                if (workflowDetails == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // The locale is set only after validation; the organization name is kept so errors
                // are logged against it.
                KeyValueExtractor.SetLocaleInformation(language);
                organizationName = workflowDetails.OrganizationName;
                // Return whether the report name already exists
                return new Data.Report().DuplicateReportNameExists(organizationId, reportName, reportFilterId);
            }
            catch (FaultException ex)
            {
                // If LogException returns an empty message for a FaultException, no fault is
                // raised and the method falls through to return false.
                errMessage = ExceptionManager.LogException(ex, organizationName, "ReportService.DuplicateNameExists");
            }
            catch (Exception ex)
            {
                // Any other exception always yields a message, the generic resource text if
                // needed, so it always ends in a WebFaultException.
                errMessage = ExceptionManager.LogException(ex, organizationName, "ReportService.DuplicateNameExists");
                if (string.IsNullOrEmpty(errMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    errMessage = resourceManager.GetResourceKeyValue(Constants.Resource_Key_Generic);
                }
            }
            // The reply swaps Destination to the original Source and sets a fixed service tag as
            // Source before throwing HTTP 400.
            if (!string.IsNullOrEmpty(errMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }


            // Reached only when a FaultException was caught and logged with an empty message; the
            // success path returns from inside the try block.
            return false;
        }

        /// <summary>
        /// Runs every active report schedule once; each schedule is handled in its own try block so
        /// one failure is logged and the loop moves on to the next schedule.
        /// </summary>
        public void ExecuteScheduler()
        {
            // These locals are declared outside the loop and reassigned for each schedule, so
            // every value read in an iteration is the one set earlier in that iteration.
            OrganizationConfiguration orgConfig = null;
            OrganizationConfigurationManager orgConfigMgr;
            CustomCategoryManager custCatergoryMgr;
            OrganizationMaster org = null;
            Organization organization;
            ReportFilterMaster reportFilter = null;
            Data.Report reportDal;
            List<OrganizationCategoryMaster> categories = null;
            string creatorTz = string.Empty;
            Logger logManager = null;
            string errMessage = string.Empty;
            string logFileBasePath = ConfigurationManager.AppSettings[Common.Constants.LogFileBasePathKey];
            string logFileName = ConfigurationManager.AppSettings[Common.Constants.LogFileNameKey];
            try
            {
                var scheduleManager = new Torrador.Healthcare.Spark.Data.Schedule();
                orgConfigMgr = new OrganizationConfigurationManager();
                reportDal = new Data.Report();
                organization = new Organization();

                custCatergoryMgr = new CustomCategoryManager();
                // Only schedules whose type is the report schedule type are loaded; ForEach
                // processes them one after another on this thread.
                scheduleManager.GetActiveScheduleDefinitionByScheduleType((int)Common.ScheduleSourceType.CleanTraceReport).ForEach(schedule =>
               {
                   try
                   {
                       // Organization configuration and details are reloaded for each schedule
                       // because schedules can belong to different organizations.
                       orgConfig = orgConfigMgr.GetConfiguration(schedule.OrganizationId);
                       org = organization.GetOrganizationDetails(schedule.OrganizationId);
                       // A new logger per schedule writes under that schedule's organization name.
                       logManager = new Logger(logFileBasePath, org.OrganizationName, logFileName);
                       logManager.Log(Category.Information, string.Format("ExecuteScheduler starts schedule id - {0}.", schedule.ScheduleId));
                       // ScheduleSourceId holds the id of the saved report filter this schedule
                       // runs.
                       reportFilter = reportDal.GetReportFilter(schedule.OrganizationId, (int)schedule.ScheduleSourceId);
                       // DeliveryOption is a comma-separated list of numeric option codes,
                       // compared as integer strings, so a schedule can both save to file and
                       // email.
                       List<string> deliveryOptions = schedule.DeliveryOption.Split(',').ToList();
                       // The creator's primary-location time zone is resolved once per schedule
                       // and given to both delivery helpers.
                       creatorTz = CommonFunctions.GetUserPrimaryLocationTimeZone(schedule.OrganizationId, schedule.CreatedBy);
                       categories = custCatergoryMgr.GetOrganizationCategories(schedule.OrganizationId);
                       // Save-to-file runs before email when both options are set; the category
                       // list is passed only to this helper.
                       if (deliveryOptions.Contains(((int)Common.DeliveryOption.SaveToFile).ToString()))
                       {
                           // save Schedule File to Folder
                           SaveScheduleFiles(schedule, orgConfig, reportFilter, creatorTz, logManager, categories);
                       }

                       // The email helper gets the same configuration, filter, time zone and
                       // logger but not the category list.
                       if (deliveryOptions.Contains(((int)Common.DeliveryOption.Email).ToString()))
                       {
                           // email schedule
                           EmailScheduleFiles(schedule, orgConfig, reportFilter, creatorTz, logManager);
                       }

                       logManager.Log(Category.Information, string.Format("ExecuteScheduler ends schedule id - {0}.", schedule.ScheduleId));
                   }
                   catch (Exception ex)
                   {
                       (logManager ?? new Logger(logFileBasePath, string.Empty, logFileName)).Log(Category.Exception, string.Format("ExecuteScheduler schedule id - {0} Exception - {1}", schedule.ScheduleId, ex.StackTrace));
                   }
               });
            }
            catch (FaultException ex)
            {
                // The outer catch handles failures outside the per-schedule loop, such as loading
                // the schedule list, and logs them under a fixed organization key.
                ExceptionManager.LogException(ex, "PELDERIO", "ReportService.ExecuteScheduler");
            }
            catch (Exception ex)
            {
                // When LogException returns an empty message, the generic resource text is looked
                // up and stored in errMessage; the method returns no value to its caller either
                // way.
                if (string.IsNullOrEmpty(ExceptionManager.LogException(ex, "PELDERIO", "ReportService.ExecuteScheduler")))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    errMessage = resourceManager.GetResourceKeyValue(Constants.Resource_Key_Generic);
                }
            }
        }
        #endregion
    }
}
