/*
 * Saves report filters and their schedules, emails an exported PDF from the report download
 * folder, and converts between filter or report models and their stored entities. The two public
 * service methods share one pattern: check the workflow id from the message header, look up its
 * workflow record to get the organization, do the work inside try, log any exception to get an
 * error message, and turn a non-empty message into a WebFaultException that carries the header
 * with a BadRequest status. SaveReportFilter flattens arrays into comma- or pipe-separated
 * strings, and ExtractReportFilter splits them back, so the two must keep the same separators.
 * Three of the private converters build entities and hand them to Report for storage.
 */
namespace Torrador.Healthcare.Spark.Business
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using FileHelpers;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;

    #endregion

    /// <summary>
    ///  Functions of report service
    /// </summary>
    public partial class ReportService : Torrador.Healthcare.Spark.Services.Interfaces.IReportService
    {
        /// <summary>
        /// This Service Saves the report Filters
        /// </summary>
        /// <param name="messageDetails">Message detail header</param>
        /// <param name="language">Locale chosen by current user</param>
        /// <param name="dashboardFilter">dashboard filters</param>
        /// <param name="additionalFilter">Additional filters</param>
        /// <param name="filterAttributes">Filter Attributes</param>
        /// <param name="emailAddress">Email address of the user</param>
        /// <param name="dateFormat">Date format of the user</param>
        /// <param name="dispatchThroughMail">Preference of report to be delaivered via mail</param>
        /// <returns>Consists of filterId and mailSuccess boolean</returns>
        public ReportSaveModel SaveReportFilter(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, ReportFilterAttributes filterAttributes, string emailAddress, string dateFormat, bool dispatchThroughMail)
        {
            // Starts with id 0 and no mail success; only ReportFilterId is changed below, and on
            // failure the method throws instead of returning this object.
            ReportSaveModel returnValue = new ReportSaveModel() { ReportFilterId = 0, MailDispatchSuccess = false };
            // Stays 0 unless a check sets it; a 0 left at the end is reported as status 608 in the
            // fault.
            short statusCode = 0;
            string errorMessage = string.Empty;
            string orgtShortName = string.Empty;
            Report repObject = new Report();
            try
            {
                // statusCode is passed by ref so the check can set the code that the fault reports
                // if it throws.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkFlowMaster workFlowManager = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // An unknown workflow id is reported with status 604; the FaultException is caught
                // below and rethrown as a web fault.
                if (workFlowManager is null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // The organization comes from the workflow record and replaces whatever the caller
                // sent; the saved filter and the schedule both use this value.
                dashboardFilter.OrganizationId = (int)workFlowManager.OrganizationId;

                KeyValueExtractor.SetLocaleInformation(language);
                orgtShortName = workFlowManager.OrganizationName;
                // Array filters are flattened to strings, and a null or empty array becomes
                // string.Empty, e.g. SamplePlanArray [3, 7] becomes "3,7". Parameter composite ids
                // are joined with '|' instead of ','. ExtractReportFilter splits these strings
                // with the same separators, so both sides must change together.
                ReportFilterMaster newFilter = new ReportFilterMaster()
                {
                    AdditionalResultFilter = additionalFilter.ResultFilter != null && additionalFilter.ResultFilter.Any() == true ? string.Join(",", additionalFilter.ResultFilter) : string.Empty,
                    CreatedBy = dashboardFilter.UserId,
                    EndDate = dashboardFilter.EndDate,
                    FilterName = filterAttributes.FilterName.Trim(),
                    IncludeRetest = additionalFilter.IncludeOnlyRTestFilter,
                    IsFavorite = filterAttributes.IsFavorite,
                    Locations = additionalFilter.LocationId != null && additionalFilter.LocationId.Any() == true ? string.Join(",", additionalFilter.LocationId) : string.Empty,
                    OrganizationId = dashboardFilter.OrganizationId,
                    Parameters = (additionalFilter.ParameterDetail != null && additionalFilter.ParameterDetail.Any() == true) ? string.Join("|", additionalFilter.ParameterDetail.Select(x => x.CompositeId).ToArray()) : string.Empty,
                    ReportId = filterAttributes.ReportType,
                    ResultFilter = dashboardFilter.ResultFilter,
                    ResultValueMax = additionalFilter.ResultMax,
                    ResultValueMin = additionalFilter.ResultMin,
                    SamplePlans = dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Any() == true ? string.Join(",", dashboardFilter.SamplePlanArray) : string.Empty,
                    StartDate = dashboardFilter.StartDate,
                    Testers = dashboardFilter.UsersArray != null && dashboardFilter.UsersArray.Any() == true ? string.Join(",", dashboardFilter.UsersArray) : string.Empty,
                    TestTypes = dashboardFilter.TestTypeArray != null && dashboardFilter.TestTypeArray.Any() == true ? string.Join(",", dashboardFilter.TestTypeArray) : string.Empty,
                    TimePeriod = dashboardFilter.TimePeriod,
                    DateOptionSelected = Convert.ToInt32(dashboardFilter.DateOptionSelected),
                    includeFinalTest = additionalFilter.IncludeOnlyFinalTest,
                    includeFirstTest = additionalFilter.IncludeFirstTest,
                    LastViewedDate = DateTime.Now,
                    ReportStatus = 1
                };
                // DateOptionSelected arrives as a string, and Convert.ToInt32 turns a null string
                // into 0, so a missing option and a zero option are both stored as
                // DateOptions.All.
                if (newFilter.DateOptionSelected == 0 || newFilter.DateOptionSelected == null)
                {
                    newFilter.DateOptionSelected = (int)DateOptions.All;
                }

                // Either branch returns the id the filter is stored under and writes it back into
                // filterAttributes. The schedule below reads that id, so the filter has to be
                // saved first.
                if (filterAttributes.IsUpdate)
                {
                    filterAttributes.ReportFilterId = repObject.UpdateReportFilter(newFilter, filterAttributes.ReportFilterId);
                }
                else
                {
                    filterAttributes.ReportFilterId = repObject.SaveReportFilter(newFilter);
                }

                returnValue.ReportFilterId = filterAttributes.ReportFilterId;
                // Without a schedule in the request, no schedule call is made.
                if (filterAttributes.Schedule != null)
                {
                    // TimeOfDay keeps only the time part of the request value, e.g. any day at
                    // 14:30:15 is stored as 14:30:15. Day flags [true, false, true] become bytes
                    // {1, 0, 1}. LastRunDate is cleared on every save.
                    ScheduleMaster master = new ScheduleMaster()
                    {
                        CreatedBy = dashboardFilter.UserId,
                        DayOfMonth = filterAttributes.Schedule.DayOfMonth,

                        //// Check for days of week, set byte of the value, 1 for checked, 0 for unchecked
                        DaysOfWeek = filterAttributes.Schedule.DaysOfWeek == null ? null : filterAttributes.Schedule.DaysOfWeek.Select(x => x == true ? (byte)1 : (byte)0).ToArray(),
                        LastRunDate = null,
                        OrganizationId = dashboardFilter.OrganizationId,
                        PeriodType = filterAttributes.Schedule.PeriodType,
                        ReportFilterId = filterAttributes.ReportFilterId,
                        ScheduleId = filterAttributes.Schedule.ScheduleId,
                        TimeOfDay = filterAttributes.Schedule.TimeOfDay == null ? (TimeSpan?)null : filterAttributes.Schedule.TimeOfDay.Value.TimeOfDay,
                    };
                    repObject.SaveReportSchedule(master);
                }
            }
            catch (FaultException fe)
            {
                // This branch keeps the logged message as returned, without the resource fallback
                // that the general branch uses.
                errorMessage = ExceptionManager.LogException(fe, orgtShortName, "ReportService.SaveReportFilter");
            }
            catch (Exception e)
            {
                // If logging yields no text, the localized unexpectedError resource is used so
                // that a fault is still thrown.
                errorMessage = ExceptionManager.LogException(e, orgtShortName, "ReportService.SaveReportFilter");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager rsObj = new ResourceManager();
                    errorMessage = rsObj.GetResourceKeyValue("unexpectedError");
                }
            }

            // A non-empty errorMessage is the only failure signal. The header is turned to point
            // back at the caller, stamped with SPARK_WEBAPP as its source and given the status
            // code, then thrown as a 400 fault.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // For example, 604 from the missing-workflow check is kept, while an exception
                // raised with no code set reports 608.
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return returnValue;
        }

        /// <summary>
        /// Service to sends the mail with attachment
        /// </summary>
        /// <param name="messageDetails">Message detail header</param>
        /// <param name="language">Locale chosen by current user</param>
        /// <param name="fileName">Name of the exported file to attach</param>
        /// <param name="email">Email addresses</param>
        /// <param name="reportName">ReportName</param>
        /// <returns>Success in sending the mail</returns>
        public bool SendMailWithAttachement(MessageDetail messageDetails, string language, string fileName, string email, string reportName)
        {
            short statusCode = 0;
            string errorMessage = string.Empty;
            string orgtShortName = string.Empty;
            // Remains false when the download path setting is missing, the file lies outside the
            // folder, or the file does not exist; those cases return false without a fault.
            bool mailstatus = false;
            EmailService emailService = new EmailService();
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkFlowMaster workFlowManager = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowManager is null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgtShortName = workFlowManager.OrganizationName;

                Dictionary<string, string> errorMapping = new Dictionary<string, string>();

                errorMapping.Add("Locale", language);

                // Without the ReportDownloadPath setting, nothing is sent and the method returns
                // false.
                if (System.Configuration.ConfigurationManager.AppSettings["ReportDownloadPath"] != null)
                {
                    string reportFolder = System.Configuration.ConfigurationManager.AppSettings["ReportDownloadPath"];
                    string pdfFilePath = System.IO.Path.Combine(reportFolder, fileName);
                    string safeString = string.Empty;
                    // Each character of the combined path, and below each character of the folder,
                    // goes through CommonCleanPathString. The results are concatenated into new
                    // strings, which are used from here on instead of the raw values.
                    foreach (char ch in pdfFilePath)
                    {
                        safeString += CommonHelper.CommonCleanPathString(ch).ToString();
                    }

                    string folderPath = string.Empty;
                    foreach (char ch in reportFolder)
                    {
                        folderPath += CommonHelper.CommonCleanPathString(ch).ToString();
                    }

                    // The cleaned folder and file path both go to IsInsideFolder, so the file is
                    // read only when it resolves below the report folder and exists.
                    if (IsInsideFolder(folderPath, safeString) && System.IO.File.Exists(safeString))
                    {
                        //// Getting bytes of Export file
                        byte[] mybytes = System.IO.File.ReadAllBytes(safeString);

                        ////Building and sending Mail
                        EmailModel mail = new EmailModel { Mailto = new List<string>() { email }, MessageBody = "Reports Attached.", Subject = reportName };
                        // The stream spans the whole file. The attachment is always named
                        // Report.pdf with a PDF content type, whatever fileName was.
                        System.IO.MemoryStream memory = new System.IO.MemoryStream(mybytes, 0, mybytes.Length);
                        mail.Attachments.Add(new System.Net.Mail.Attachment(memory, "Report.pdf", "application/pdf"));
                        emailService.SendMail(mail);
                        // Set only after SendMail returns; if sending throws, this stays false and
                        // the file is not deleted.
                        mailstatus = true;
                        // The exported file is removed after a successful send, so a second call
                        // with the same fileName finds nothing and returns false.
                        System.IO.File.Delete(safeString);
                    }
                }
            }
            catch (FaultException fe)
            {
                // Only the general branch below substitutes the unexpectedError text when logging
                // returns nothing.
                errorMessage = ExceptionManager.LogException(fe, orgtShortName, "ReportService.GetExportedPdfReport");
            }
            catch (Exception e)
            {
                errorMessage = ExceptionManager.LogException(e, orgtShortName, "ReportService.GetExportedPdfReport");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager rsObj = new ResourceManager();
                    errorMessage = rsObj.GetResourceKeyValue("unexpectedError");
                }
            }

            // Same fault shape as SaveReportFilter: 604 for an unknown workflow, otherwise the
            // code set by the check, or 608.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return mailstatus;
        }

        /// <summary>
        /// Checks whether a path resolves to a location below the given folder.
        /// </summary>
        /// <param name="folder">Base folder, may be empty or relative</param>
        /// <param name="path">Path to check</param>
        /// <returns>True when the path lies inside the folder</returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder means the current directory. GetFullPath resolves relative parts and
            // '..' segments, so "Reports\..\x.pdf" is judged by where it lands, not by how it is
            // written.
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps sibling folders that share a prefix from matching, e.g.
            // root C:\Reports\ is not a prefix of C:\ReportsOld\a.pdf.
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }

            string fullPath = System.IO.Path.GetFullPath(path);
            // The comparison ignores case, so C:\reports\a.pdf counts as inside C:\Reports\. A
            // path equal to the folder itself lacks the trailing separator and returns false.
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This function converts the report filters to report definition model.
        /// </summary>
        /// <param name="dashboardFilter">Dashboard Filter</param>
        /// <param name="additionalFilter">Additional Filter</param>
        /// <param name="reportType">Report Id</param>
        /// <returns>Report Definition model</returns>
        private ReportDefinitionModel ConvertFiltersToReportDefinitionModel(DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short reportType)
        {
            ReportDefinitionModel reportDefinitionModel = new ReportDefinitionModel();
            reportDefinitionModel.ReportType = reportType;
            reportDefinitionModel.OrganizationId = dashboardFilter.OrganizationId;
            reportDefinitionModel.TestMethodId = dashboardFilter.TestTypeArray;
            // GetDateRange returns a dictionary keyed "startDate" and "endDate", and those two
            // entries supply the report range.
            reportDefinitionModel.FromDate = GetDateRange(dashboardFilter)["startDate"];
            reportDefinitionModel.ToDate = GetDateRange(dashboardFilter)["endDate"];
            reportDefinitionModel.UserId = dashboardFilter.UserId;
            reportDefinitionModel.SamplePlanId = dashboardFilter.SamplePlanArray;
            reportDefinitionModel.ResultValue = 0;
            // The result range is set only when both bounds are present. With just a minimum or
            // just a maximum, ResultValueStart and ResultValueEnd keep their defaults.
            if (additionalFilter.ResultMin != null && additionalFilter.ResultMax != null)
            {
                reportDefinitionModel.ResultValueStart = (double)additionalFilter.ResultMin;
                reportDefinitionModel.ResultValueEnd = (double)additionalFilter.ResultMax;
            }

            reportDefinitionModel.Variable = null;
            reportDefinitionModel.ChartType = 2;
            return reportDefinitionModel;
        }

        /// <summary>
        /// This function converts the Mapped Locations to Entity.
        /// </summary>
        /// <param name="reportId">Report Id</param>
        /// <param name="mappedLocations">Mapped Locations</param>
        /// <returns>True when added to database</returns>
        private bool ConvertMappedLocationsToEntity(int reportId, List<LocationModel> mappedLocations)
        {
            Report reportObject = new Report();
            List<ReportLocationMapping> locationMapping = new List<ReportLocationMapping>();
            // Only locations flagged IsSelected become mapping rows. With none selected, an empty
            // list is still passed to SaveReportLocationMapping, and a null list throws in the
            // foreach.
            foreach (LocationModel item in mappedLocations)
            {
                if (item.IsSelected == true)
                {
                    ReportLocationMapping singleLocation = new ReportLocationMapping();
                    singleLocation.ReportId = reportId;
                    singleLocation.LocationId = item.LocationId;
                    singleLocation.LocationVersion = item.LocationVersion;
                    locationMapping.Add(singleLocation);
                }
            }

            return reportObject.SaveReportLocationMapping(locationMapping);
        }

        /// <summary>
        /// This function converts Report Definition Model to Entity.
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="reportData">Report Definition Model</param>
        /// <param name="timeZone">Time zone of the user</param>
        /// <returns>Id of the saved report</returns>
        private int ConvertReportDefinitionModelToEntity(int organizationId, int userId, ReportDefinitionModel reportData, TimeZoneInfo timeZone)
        {
            Report reportObject = new Report();
            UserReportPreferences report = new UserReportPreferences();
            report.OrganizationId = organizationId;
            report.UserId = userId;
            report.ReportName = reportData.ReportName;
            report.Title = reportData.ReportName;
            report.Type = reportData.ReportType;
            report.ChartType = reportData.ChartType;
            report.ChartDimension = reportData.ChartDimension;
            report.DateSelection = reportData.ReportDateSelection;
            // Only custom date selections store explicit dates; other selections leave FromDate
            // and ToDate unset on the entity, and a null date with a custom selection throws on
            // the cast.
            if (reportData.ReportDateSelection == (short)ReportDateSelectionType.Custom)
            {
                // Marking the value Unspecified makes ConvertTimeToUtc read it as a time in the
                // user's zone, e.g. 09:00 in a UTC+02:00 zone is stored as 07:00 UTC. A Utc or
                // Local kind that does not match the zone would make ConvertTimeToUtc throw. The
                // caller's reportData dates are changed in place.
                reportData.FromDate = DateTime.SpecifyKind((DateTime)reportData.FromDate, DateTimeKind.Unspecified);
                report.FromDate = TimeZoneInfo.ConvertTimeToUtc((DateTime)reportData.FromDate, timeZone);
                reportData.ToDate = DateTime.SpecifyKind((DateTime)reportData.ToDate, DateTimeKind.Unspecified);
                report.ToDate = TimeZoneInfo.ConvertTimeToUtc((DateTime)reportData.ToDate, timeZone);
            }

            report.TestPointSelection = reportData.ReportTestPointSelection;
            report.TestPointGrouping = reportData.TestPointGroupBy;
            report.DateGrouping = reportData.DateGroupBy;
            // A group period is kept only for by-date grouping and is cleared otherwise.
            if (reportData.DateGroupBy == (short)DateGroupingOption.ByDate)
            {
                report.GroupPeriod = reportData.DateGroupPeriod;
            }
            else
            {
                report.GroupPeriod = null;
            }

            report.ResultCategory = reportData.ResultCategory;
            report.SchedulingType = reportData.ScheduleType;
            // The frequency is stored only when scheduling is enabled.
            if (reportData.ScheduleType == Scheduler.Yes)
            {
                report.ScheduleFrequency = reportData.ScheduleFrequency;
            }
            else
            {
                report.ScheduleFrequency = null;
            }

            report.CreatedDate = reportData.CreatedDate;
            // Returns the id that SaveReportPreferences gives the new row.
            return reportObject.SaveReportPreferences(report);
        }

        /// <summary>
        /// This function converts Report Definition Model to Entity for Update Operation.
        /// </summary>
        /// <param name="reportDataUpdated">Report Definition Model</param>
        /// <param name="timeZone">Time zone of the user</param>
        /// <returns>True when updated to database</returns>
        private bool ConvertReportDefinitionModeltoEntityForUpdate(ReportDefinitionModel reportDataUpdated, TimeZoneInfo timeZone)
        {
            Report reportObject = new Report();
            List<ReportLocationMapping> locationMapping = new List<ReportLocationMapping>();
            UserReportPreferences report = new UserReportPreferences();
            report.ReportId = reportDataUpdated.ReportId;
            report.OrganizationId = reportDataUpdated.OrganizationId;
            report.UserId = reportDataUpdated.UserId;
            report.ReportName = reportDataUpdated.ReportName;
            report.Title = reportDataUpdated.ReportName;
            report.Type = reportDataUpdated.ReportType;
            report.ChartType = reportDataUpdated.ChartType;
            report.ChartDimension = reportDataUpdated.ChartDimension;
            report.DateSelection = reportDataUpdated.ReportDateSelection;
            // Same zone conversion as ConvertReportDefinitionModelToEntity, which also changes the
            // passed model's dates in place.
            if (reportDataUpdated.ReportDateSelection == (short)ReportDateSelectionType.Custom)
            {
                reportDataUpdated.FromDate = DateTime.SpecifyKind((DateTime)reportDataUpdated.FromDate, DateTimeKind.Unspecified);
                report.FromDate = TimeZoneInfo.ConvertTimeToUtc((DateTime)reportDataUpdated.FromDate, timeZone);
                reportDataUpdated.ToDate = DateTime.SpecifyKind((DateTime)reportDataUpdated.ToDate, DateTimeKind.Unspecified);
                report.ToDate = TimeZoneInfo.ConvertTimeToUtc((DateTime)reportDataUpdated.ToDate, timeZone);
            }

            report.TestPointSelection = reportDataUpdated.ReportTestPointSelection;
            report.TestPointGrouping = reportDataUpdated.TestPointGroupBy;
            report.DateGrouping = reportDataUpdated.DateGroupBy;
            // Here a grouping other than by-date leaves GroupPeriod unassigned instead of setting
            // it to null, and ScheduleFrequency is copied whatever the schedule type.
            if (reportDataUpdated.DateGroupBy == (short)DateGroupingOption.ByDate)
            {
                report.GroupPeriod = reportDataUpdated.DateGroupPeriod;
            }

            report.ResultCategory = reportDataUpdated.ResultCategory;
            report.SchedulingType = reportDataUpdated.ScheduleType;
            report.ScheduleFrequency = reportDataUpdated.ScheduleFrequency;
            // EditedDate is stamped in UTC at the time of the update.
            report.EditedDate = DateTime.UtcNow;
            // Location rows are rebuilt only for a location-based selection with a non-null list,
            // and only from selected items; otherwise an empty list goes to UpdateReportData along
            // with the entity.
            if (reportDataUpdated.ReportTestPointSelection == (short)ReportLocationSelectionType.Location && reportDataUpdated.MappedLocations != null)
            {
                foreach (LocationModel item in reportDataUpdated.MappedLocations)
                {
                    if (item.IsSelected == true)
                    {
                        ReportLocationMapping singleLocation = new ReportLocationMapping();
                        singleLocation.ReportId = reportDataUpdated.ReportId;
                        singleLocation.LocationId = item.LocationId;
                        singleLocation.LocationVersion = item.LocationVersion;
                        locationMapping.Add(singleLocation);
                    }
                }
            }

            return reportObject.UpdateReportData(report, locationMapping);
        }

        /// <summary>
        /// Extracts the dashboard filter and additional filter from the provided database report filter
        /// </summary>
        /// <param name="reportFilter">Database report filter id</param>
        /// <param name="timezoneName">timezone name unique to client</param>
        /// <param name="GetSchedule">Whether or not to get schedule</param>
        /// <returns>Report filter model(s)</returns>
        private CollectiveDashboardFilter ExtractReportFilter(ReportFilterMaster reportFilter, string timezoneName, bool GetSchedule)
        {
            // A missing filter yields null rather than an empty model.
            if (reportFilter is null)
            {
                return null;
            }

            // For a date option other than All, the stored start and end dates are replaced by the
            // range that GetSelectedDateRange gives for that option; a null option or All keeps
            // the stored dates.
            if (reportFilter.DateOptionSelected != null && reportFilter.DateOptionSelected != (int)DateOptions.All)
            {
                Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(reportFilter.DateOptionSelected));
                reportFilter.StartDate = dateRange["startDate"];
                reportFilter.EndDate = dateRange["endDate"];
            }

            // Stored strings are split back with the separators SaveReportFilter used, e.g. "3,7"
            // becomes [3, 7], and string.Empty becomes null. Locations feeds both
            // LocationPlantArray here and LocationId below. A null stored option turns into an
            // empty string through Nullable ToString.
            DashboardFilter dashboardFilter = new DashboardFilter
            {
                EndDate = reportFilter.EndDate != null ? reportFilter.EndDate.Value : (DateTime?)null,
                OrganizationId = reportFilter.OrganizationId,
                ResultFilter = reportFilter.ResultFilter,
                SamplePlanArray = reportFilter.SamplePlans != string.Empty ? reportFilter.SamplePlans.Split(',').Select(x => Convert.ToInt32(x)).ToArray() : null,
                LocationPlantArray = !string.IsNullOrEmpty(reportFilter.Locations) ? reportFilter.Locations.Split(',').Select(x => Convert.ToInt32(x)).ToArray() : null,
                StartDate = reportFilter.StartDate != null ? reportFilter.StartDate : (DateTime?)null,
                TestTypeArray = reportFilter.TestTypes != string.Empty ? reportFilter.TestTypes.Split(',').Select(x => Convert.ToInt32(x)).ToArray() : null,
                TimeZoneName = timezoneName,
                UserId = reportFilter.CreatedBy,
                TimePeriod = reportFilter.TimePeriod,
                UsersArray = reportFilter.Testers != string.Empty ? reportFilter.Testers.Split(',').Select(x => Convert.ToInt32(x)).ToArray() : null,
                DateOptionSelected = reportFilter.DateOptionSelected.ToString(),
            };

            // isReportTestTypeUpdated is false only when no date option was stored; such a filter
            // with TimePeriod All then gets the All option.
            if (dashboardFilter.DateOptionSelected == null || dashboardFilter.DateOptionSelected == string.Empty)
            {
                dashboardFilter.isReportTestTypeUpdated = false;
                if (dashboardFilter.TimePeriod == (int)TimePeriods.All)
                {
                    dashboardFilter.DateOptionSelected = ((int)DateOptions.All).ToString();
                }
            }
            else
            {
                dashboardFilter.isReportTestTypeUpdated = true;
            }

            // These TimePeriod checks run after the stored option is applied. A period of one day,
            // one week, one month or six months therefore overrides that option with the matching
            // one and its computed range.
            if (dashboardFilter.TimePeriod == (int)TimePeriods.OneDay)
            {
                dashboardFilter.DateOptionSelected = ((int)DateOptions.Before1_Day).ToString();
                Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardFilter.DateOptionSelected));
                dashboardFilter.StartDate = dateRange["startDate"];
                dashboardFilter.EndDate = dateRange["endDate"];
            }

            if (dashboardFilter.TimePeriod == (int)TimePeriods.OneWeek)
            {
                dashboardFilter.DateOptionSelected = ((int)DateOptions.Last_7_Days).ToString();
                Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardFilter.DateOptionSelected));
                dashboardFilter.StartDate = dateRange["startDate"];
                dashboardFilter.EndDate = dateRange["endDate"];
            }

            if (dashboardFilter.TimePeriod == (int)TimePeriods.OneMonth)
            {
                dashboardFilter.DateOptionSelected = ((int)DateOptions.Last_30_Days).ToString();
                Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardFilter.DateOptionSelected));
                dashboardFilter.StartDate = dateRange["startDate"];
                dashboardFilter.EndDate = dateRange["endDate"];
            }

            if (dashboardFilter.TimePeriod == (int)TimePeriods.SixMonths)
            {
                dashboardFilter.DateOptionSelected = ((int)DateOptions.Last_180_Days).ToString();
                Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardFilter.DateOptionSelected));
                dashboardFilter.StartDate = dateRange["startDate"];
                dashboardFilter.EndDate = dateRange["endDate"];
            }

            // The stored IncludeRetest feeds both IncludeRetest and IncludeOnlyRTestFilter;
            // SaveReportFilter stores IncludeOnlyRTestFilter into that column. Parameters are
            // split on '|', and only CompositeId is restored for each one.
            AdditionalDashboardFilter additionalFilter = new AdditionalDashboardFilter
            {
                IncludeRetest = reportFilter.IncludeRetest,
                LocationId = reportFilter.Locations != string.Empty ? reportFilter.Locations.Split(',').Select(x => Convert.ToInt32(x)).ToArray() : null,
                ParameterDetail = reportFilter.Parameters != string.Empty ? reportFilter.Parameters.Split('|').Select(x => new ParameterDetail { CompositeId = x }).ToArray() : null,
                ResultFilter = reportFilter.AdditionalResultFilter != string.Empty ? reportFilter.AdditionalResultFilter.Split(',').Select(x => Convert.ToInt16(x)).ToArray() : null,
                ResultMax = reportFilter.ResultValueMax,
                ResultMin = reportFilter.ResultValueMin,
                IncludeFirstTest = Convert.ToBoolean(reportFilter.includeFirstTest),
                IncludeOnlyRTestFilter = Convert.ToBoolean(reportFilter.IncludeRetest),
                IncludeOnlyFinalTest = Convert.ToBoolean(reportFilter.includeFinalTest),
            };

            //// Get report schedule
            ScheduleMaster schedular = null;
            // The schedule is looked up by organization and filter id only when it is requested;
            // otherwise Schedule stays null.
            if (GetSchedule)
            {
                schedular = new Report().GetSchedule(reportFilter.OrganizationId, reportFilter.ReportFilterId);
            }

            // Bytes map back to flags, with 1 as true and any other byte as false. TimeOfDay is
            // placed on today's date with milliseconds dropped, e.g. a stored 14:30:15.5 becomes
            // today at 14:30:15.
            ReportScheduleModel schedule = schedular is null ? null : new ReportScheduleModel
            {
                DayOfMonth = schedular.DayOfMonth,
                DaysOfWeek = schedular.DaysOfWeek == null ? null : schedular.DaysOfWeek.Select(x => x == 1 ? true : false).ToArray(),
                OrganizationId = schedular.OrganizationId,
                PeriodType = schedular.PeriodType,
                ReportFilterId = schedular.ReportFilterId,
                ScheduleId = schedular.ScheduleId,
                TimeOfDay = schedular.TimeOfDay == null ? (DateTime?)null : new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, schedular.TimeOfDay.Value.Hours, schedular.TimeOfDay.Value.Minutes, schedular.TimeOfDay.Value.Seconds),
            };

            return new CollectiveDashboardFilter
            {
                AdditionalFilter = additionalFilter,
                Filter = dashboardFilter,
                IsFavorite = reportFilter.IsFavorite,
                ReportFilterId = reportFilter.ReportFilterId,
                ReportName = reportFilter.FilterName,
                Schedule = schedule,
            };
        }
    }
}
