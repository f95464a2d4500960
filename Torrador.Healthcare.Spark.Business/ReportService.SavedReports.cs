/*
 * Turns saved-report requests made with a workflow id into report data-layer calls, and maps
 * stored report definitions into models. Each public method has the same shape: set the locale if
 * a language is given, check the workflow id, load the workflow record to get the organization and
 * user ids, and call a new Report manager. Any failure is turned into an error message. The method
 * then rewrites the caller's MessageDetail with that message and a status code, and throws it as
 * an HTTP 400 WebFaultException. The private helpers format test results, split hierarchical
 * location names, and write the CSV and PDF files for a due report schedule.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        #region Method to get Report Names and Information

        /// <summary>
        /// This method convert report entity data to the report model
        /// </summary>
        /// <param name="reportEntities"> List of Report Entity </param>
        /// <returns> List of Report Model </returns>
        public List<ReportDefinitionModel> ConvertEntityToModelList(List<ReportDefinitionEntity> reportEntities)
        {
            // Builds one model per entity, in input order, so the result has the same count and
            // order as reportEntities; an empty input list gives an empty result.
            List<ReportDefinitionModel> listReportModel = new List<ReportDefinitionModel>();
            foreach (ReportDefinitionEntity reportEntity in reportEntities)
            {
                // A new User lookup object is made for each entity and used only to resolve the
                // display name from the organization and user ids.
                User userManager = new User();

                ReportDefinitionModel reportModel = new ReportDefinitionModel();
                reportModel.OrganizationId = reportEntity.OrganizationId;
                reportModel.ReportId = reportEntity.ReportId;
                reportModel.ReportName = reportEntity.ReportName;
                reportModel.CreatedDate = reportEntity.CreatedDate;
                reportModel.LastViewedDate = reportEntity.LastViewedDate;
                reportModel.UserId = reportEntity.UserId;
                reportModel.UserName = userManager.GetUserName(reportEntity.OrganizationId, (reportEntity.UserId));
                reportModel.FromDate = reportEntity.FromDate;
                reportModel.ToDate = reportEntity.ToDate;
                // A null DateGroupPeriod becomes 0 here, and the date option switch below also
                // gives 0 for it.
                reportModel.DateGroupPeriod = reportEntity.DateGroupPeriod.GetValueOrDefault();
                // ScheduleDetail stays unset on the model when the entity has no schedule, so
                // callers must expect null there.
                if (reportEntity.ScheduleDetail != null)
                {
                    reportModel.ScheduleDetail = EntityToModel(reportEntity.ScheduleDetail);
                }

                reportModel.RecipientList = reportEntity.RecipientList;
                // When no date option was saved, one is derived from the grouping period: 1→1,
                // 2→3, 3→5, 4→7, 5→11. Any other period, including null, falls through the switch
                // and leaves 0. For example, an entity with DateGroupPeriod 3 and no
                // DateOptionSelected gets DateOptionSelected 5.
                if (!reportEntity.DateOptionSelected.HasValue)
                {
                    int id = 0;
                    switch (reportEntity.DateGroupPeriod)
                    {
                        case 1:
                            id = 1;
                            break;
                        case 2:
                            id = 3;
                            break;
                        case 3:
                            id = 5;
                            break;
                        case 4:
                            id = 7;
                            break;
                        case 5:
                            id = 11;
                            break;
                    }
                    reportModel.DateOptionSelected = id;
                }
                else
                {
                    reportModel.DateOptionSelected = reportEntity.DateOptionSelected;
                }
                // Only the location names are kept from the mapped locations, in their mapped
                // order; the other mapping fields are dropped.
                List<string> listLocationNames = new List<string>();
                foreach (ReportLocationMappingViewModel mappedLocation in reportEntity.MappedLocations)
                {
                    string locationName = mappedLocation.LocationName;
                    listLocationNames.Add(locationName);
                }

                reportModel.LocationNames = listLocationNames;
                listReportModel.Add(reportModel);
            }
            return listReportModel;
        }

        /// <summary>
        /// This method gets the reports information.
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Workflow id details.</param>
        /// <param name="language">language</param>
        /// <param name="locationFilterId">List of location</param>
        /// <returns>List of Reports Information</returns>
        public List<ReportDefinitionModel> GetReportInformation(MessageDetail messageDetails, string language, List<int> locationFilterId)
        {
            List<ReportDefinitionModel> reportModelList = new List<ReportDefinitionModel>();
            // statusCode stays 0 unless a check sets it, and the error block below turns 0 into
            // 608.
            short statusCode = 0;
            string errorMessage = string.Empty;
            // Declared outside the try so both catch blocks can pass the organization name to the
            // logger; the null-conditional access covers a failure before the workflow is loaded.
            WorkFlowMaster workflowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // statusCode is passed by ref so any code the check sets is carried into the fault
                // response.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                // A missing workflow gets status 609 and a FaultException, which the first catch
                // block handles.
                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Value throws InvalidOperationException if the workflow has no organization or
                // user id, and the general catch handles that.
                int organizationId = workflowMaster.OrganizationId.Value;
                int userId = workflowMaster.UserId.Value;
                Report reportManager = new Report();
                List<ReportDefinitionEntity> reportEntities = reportManager.GetReportsInformation(organizationId, userId, locationFilterId);

                reportModelList = ConvertEntityToModelList(reportEntities);
            }
            catch (FaultException faultException)
            {
                errorMessage = faultException.Message;
                // The logger's return value replaces the fault's own message, so the text sent
                // back is whatever LogException gives.
                errorMessage = ExceptionManager.LogException(faultException, workflowMaster?.OrganizationName, "ReportService.GetReportInformation");
            }
            catch (Exception exception)
            {
                errorMessage = ExceptionManager.LogException(exception, workflowMaster?.OrganizationName, "ReportService.GetReportInformation");

                // Falls back to a fixed resource message when the logger returns no text, so a
                // failure still reaches the error block below.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            // The caller's MessageDetail is reused as the error payload. Destination must take the
            // old Source before Source is overwritten, or the reply would be addressed to
            // "SPARK_WEBAPP".
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return reportModelList;
        }

        #endregion Method to get all Report Names and Information

        #region Save Report Methods

        /// <summary>
        /// GetAllSavedReports
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Workflow id details.</param>
        /// <returns>list of saved report ids</returns>
        public List<int> GetAllSavedReportsIds(MessageDetail messageDetails)
        {
            short statusCode = 0;
            string errorMessage = string.Empty;
            // Starts as an empty instance, not null, so the catch block can read OrganizationName
            // when the failure happens before the lookup assigns it.
            WorkFlowMaster workflow = new WorkFlowMaster();
            Report reportManager = new Report();
            List<int> savedReportIds = new List<int>();
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // The helper also takes statusCode by ref, so a lookup failure can set its own
                // code before throwing.
                workflow = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                // Ids are fetched for the whole organization only; the workflow's user id is not
                // passed.
                savedReportIds = reportManager.GetAllReportsIds(workflow.OrganizationId.Value);
            }
            catch (FaultException faultException)
            {
                // Fault messages are returned to the caller unchanged and are not logged here,
                // unlike the general exception path.
                errorMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                errorMessage = ExceptionManager.LogException(exception, workflow.OrganizationName, "ReportService.GetAllSavedReportsIds");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    // When the logger returns no text, the message is read through a
                    // ResourceManager lookup of the ApplicationData key.
                    errorMessage = resourceManager.GetResourceKeyValue(Constants.ApplicationData);
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Same error contract as the other methods: status 608 unless an earlier step set
                // a code.
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return savedReportIds;
        }

        /// <summary>
        /// This service will return saved report search results.
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Organization details.</param>
        /// <param name="language">Locale name</param>
        /// <param name="searchText">search text</param>
        /// <param name="locationFilterId">location id associated with search string.</param>
        /// <returns> list of matching search results.</returns>
        public List<string> GetSavedReportSearchResults(MessageDetail messageDetails, string language, string searchText, List<int> locationFilterId)
        {
            short statusCode = 0;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowMaster = new WorkFlowMaster();
            Report reportManager = new Report();
            List<string> searchResults = new List<string>();
            try
            {
                // The locale is set first so any resource text fetched later in this request uses
                // the requested language.
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlowMaster = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                int userId = workFlowMaster.UserId.Value;
                // The search is scoped by organization, user and the given location ids;
                // searchText is passed through without change.
                searchResults = reportManager.GetSavedReportSearchResults(workFlowMaster.OrganizationId.Value, searchText, locationFilterId, userId);
            }
            catch (FaultException faultException)
            {
                errorMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                // Failures are logged with the workflow's organization name; the workflow stays an
                // empty instance if the lookup never assigned it.
                errorMessage = ExceptionManager.LogException(exception, workFlowMaster.OrganizationName, "ReportService.GetCommentsSearchResults");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    errorMessage = resourceManager.GetResourceKeyValue(Constants.ApplicationData);
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return searchResults;
        }
        #endregion Save Report Methods

        #region Update Last Viewed Date after a report is clicked
        /// <summary>
        /// Update the last ViewedDate for a report after it is clicked
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Organization details</param>
        /// <param name="language">language</param>
        /// <param name="reportFilterId">Report FilterId</param>
        /// <returns>Whether the date was updated</returns>
        public bool UpdateLastviewedDateOfReportFilter(MessageDetail messageDetails, string language, int reportFilterId)
        {
            short statusCode = 0;
            string errorMessage = string.Empty;
            // Kept null until the lookup succeeds; the catch blocks read it with ?. for that
            // reason.
            WorkFlowMaster workflowMaster = null;
            // Stays false unless the data layer reports an update, and the data layer's result is
            // returned as is.
            bool isUpdated = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                // A missing workflow gets status 609 here, the same code GetReportInformation
                // uses.
                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                int organizationId = workflowMaster.OrganizationId.Value;

                Report reportManager = new Report();
                // Only the organization id and the filter id identify the report; the workflow's
                // user id is not used.
                isUpdated = reportManager.UpdateLastviewedDateOfReportFilter(organizationId, reportFilterId);
            }
            catch (FaultException faultException)
            {
                errorMessage = faultException.Message;
                // As in GetReportInformation, the text returned by the logger replaces the fault
                // message.
                errorMessage = ExceptionManager.LogException(faultException, workflowMaster?.OrganizationName, "ReportService.UpdateLastviewedDateOfReportFilter");
            }
            catch (Exception exception)
            {
                errorMessage = ExceptionManager.LogException(exception, workflowMaster?.OrganizationName, "ReportService.UpdateLastviewedDateOfReportFilter");

                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isUpdated;
        }
        #endregion Update Last Viewed Date after a report is clicked

        #region Custom Report Methods

        /// <summary>
        /// This method get selected column for custom report
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Organization details.</param>
        /// <param name="userId">User ID</param>
        /// <returns>Selected column information</returns>
        public Tuple<string, string> GetSelectedColumnsForUser(MessageDetail messageDetails, int userId)
        {
            short statusCode = 0;
            string errorMessage = string.Empty;
            WorkFlowMaster workflow = new WorkFlowMaster();
            Report reportManager = new Report();
            // Defaults to a pair of empty strings, which is returned only if no error occurs and
            // the data layer gives back nothing else.
            Tuple<string, string> custColumnInfo = new Tuple<string, string>(string.Empty, string.Empty);
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workflow = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                // The columns are read for the workflow's own user id, not for the userId
                // parameter.
                custColumnInfo = reportManager.GetSelectedColumnsForUser(workflow.UserId.Value);
            }
            catch (FaultException faultException)
            {
                errorMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                errorMessage = ExceptionManager.LogException(exception, workflow.OrganizationName, "ReportService.GetSelectedColumnsForUser");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    errorMessage = resourceManager.GetResourceKeyValue(Constants.ApplicationData);
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return custColumnInfo;
        }
        #endregion Custom Report Methods

        #region Get Report Deletion Message
        /// <summary>
        /// Get the report deletion message
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains organization and user details.</param>
        /// <param name="language">language</param>
        /// <param name="reportFilterId">Report FilterId</param>
        /// <param name="userId">UserId</param>
        /// <returns>Returns a deletion message</returns>
        public Tuple<bool, List<string>> GetReportDeletionMessage(MessageDetail messageDetails, string language, int[] reportFilterId, int userId)
        {
            // Defaults to (false, empty list); on success it is replaced by the data layer's
            // response as a whole.
            Tuple<bool, List<string>> deletionMessageResponse = new Tuple<bool, List<string>>(false, new List<string>());
            string errorMessage = string.Empty;
            // The name is captured as soon as the workflow loads, so failures after that point are
            // logged against the right organization.
            string organizationName = string.Empty;
            short statusCode = 0;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workFlowMaster == null)
                {
                    // This method uses 604 for an unknown workflow, unlike the 609 used by the
                    // report-information and last-viewed methods.
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationName = workFlowMaster.OrganizationName;
                int organizationId = workFlowMaster.OrganizationId.Value;

                Report reportManager = new Report();
                // The userId parameter is passed straight to the data layer together with the
                // organization id and every requested filter id.
                deletionMessageResponse = reportManager.GetReportDeletionMessage(organizationId, reportFilterId, userId);
            }
            catch (FaultException faultException)
            {
                errorMessage = faultException.Message;
                // The fault is logged, but errorMessage keeps the fault's own text rather than the
                // logger's return value.
                ExceptionManager.LogException(faultException, organizationName, "ReportService.GetReportDeletionMessage");
            }
            catch (Exception exception)
            {
                errorMessage = ExceptionManager.LogException(exception, organizationName, "ReportService.GetReportDeletionMessage");

                if (string.IsNullOrEmpty(errorMessage))
                {
                    // Falls back to the GetUserId resource message when the logger gives no text.
                    errorMessage = Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return deletionMessageResponse;
        }
        #endregion Get Report Deletion Message

        #region Delete Report
        /// <summary>
        /// Delete Report based on Id
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Workflow id details.</param>
        /// <param name="reportFilterId">Report FilterId</param>
        /// <param name="language">language</param>
        /// <returns>boolean</returns>
        public bool DeleteReport(MessageDetail messageDetails, int[] reportFilterId, string language)
        {
            string errorMessage = string.Empty;
            string organizationName = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            short statusCode = 0;
            // Stays false unless DeleteReports reports success; a false return with no exception
            // is sent back as false, not as a fault.
            var isDeleted = false;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationName = workFlowMaster.OrganizationName;
                int organizationId = workFlowMaster.OrganizationId.Value;
                Report reportManager = new Report();
                // The cast from the nullable UserId throws InvalidOperationException when it has
                // no value, and the general catch handles that. All filter ids go to the data
                // layer in one call.
                if (reportManager.DeleteReports(organizationId, reportFilterId, (int)workFlowMaster.UserId))
                {
                    isDeleted = true;
                }
            }
            catch (FaultException faultException)
            {
                errorMessage = faultException.Message;
                // As in GetReportDeletionMessage, the fault's own message is what goes back to the
                // caller.
                ExceptionManager.LogException(faultException, organizationName, "ReportService.DeleteReport");
            }
            catch (Exception exception)
            {
                errorMessage = ExceptionManager.LogException(exception, organizationName, "ReportService.DeleteReport");

                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isDeleted;
        }
        #endregion Delete Report

        #region Private Method

        #region Test Result String

        /// <summary>
        /// This method will return TestResult in string form
        /// </summary>
        /// <param name="testResult">Test Result in Short</param>
        /// <returns>TestResult in string form</returns>
        private string GetTestResultString(short testResult)
        {
            // Pass keeps the enum name's own casing, Bypass is upper-cased, and every other value,
            // not only Fail, becomes the upper-cased Fail name.
            string testResultString = "";
            if (testResult == (short)TestResult.Pass)
            {
                testResultString = TestResult.Pass.ToString();
            }
            else if (testResult == (short)TestResult.Bypass)
            {
                testResultString = TestResult.Bypass.ToString().ToUpper();
            }
            else
            {
                testResultString = TestResult.Fail.ToString().ToUpper();
            }

            return testResultString;
        }

        #endregion Test Result String

        #region Spilt Hierarchical Location

        /// <summary>
        /// This method will split location field based on delimiter
        /// </summary>
        /// <param name="HierarchicalLocationName">HierarchicalLocationName with delimited by ">"</param>
        /// <returns>string array</returns>
        private string[] SplitHierarchicalLocationName(string HierarchicalLocationName)
        {
            // Double quotes are doubled first, in CSV style, and the text is then split on ">"
            // with empty parts kept. For example, A>B"C gives A and B""C, and A>>B gives A, an
            // empty string and B. A null argument throws.
            return HierarchicalLocationName.Replace("\"", "\"\"").Split(new string[] { ">" }, StringSplitOptions.None);
        }

        #endregion Spilt Hierarchical Location

        /// <summary>
        /// Save Report Files
        /// </summary>
        /// <param name="schedule">Object with schedule details</param>
        /// <param name="orgConfig">Object of Organization configurations</param>
        /// <param name="reportFilter">Report Filter Object</param>
        /// <param name="creatorTz">Time zone of the Creator</param>
        /// <param name="logManager">Log Manager, to log exceptions and events</param>
        /// <param name="categories">Organization Categories</param>
        /// <returns>Boolean result, always false</returns>
        private bool SaveScheduleFiles(ScheduleDefinitionMaster schedule, OrganizationConfiguration orgConfig, ReportFilterMaster reportFilter, string creatorTz, Logger logManager, List<OrganizationCategoryMaster> categories)
        {
            // Never set to true in this method, so the result does not show whether files were
            // written.
            bool isScheduleSuccess = false;
            // Start, execution and end are logged with the report filter id so a run can be traced
            // in the log.
            logManager.Log(Category.Information, string.Format("SaveScheduleFiles starts for report id - {0}.", reportFilter.ReportFilterId));
            try
            {
                DateTime createTime;

                // ScheduleToBeExecuted decides from the schedule and the creator's time zone
                // whether the schedule runs now. It also outputs createTime, which only the CSV
                // writer uses.
                if (ScheduleToBeExecuted(schedule, creatorTz, out createTime))
                {
                    logManager.Log(Category.Information, string.Format("SaveScheduleFiles schedule executing for report id - {0}.", reportFilter.ReportFilterId));
                    // ScheduleFormat holds a comma-separated list of integer format codes. Each
                    // token must equal the enum's integer value as a string, so a token with
                    // spaces around it will not match.
                    List<string> scheduleFormats = schedule.ScheduleFormat.Split(',').ToList<string>();

                    // CSV and PDF are checked separately, so a schedule listing both formats
                    // produces both files, CSV first.
                    if (scheduleFormats.Contains(((int)ScheduleFormat.CSV).ToString()))
                    {
                        SaveCsvFile(schedule, reportFilter, orgConfig, categories, logManager, createTime, creatorTz);
                    }

                    if (scheduleFormats.Contains(((int)ScheduleFormat.PDF).ToString()))
                    {
                        // PDF generation takes neither the categories nor the logger, unlike the
                        // CSV writer.
                        SavePdfFile(schedule, reportFilter, orgConfig, creatorTz);
                    }
                }

                logManager.Log(Category.Information, string.Format("SaveScheduleFiles ends for report id - {0}.", reportFilter.ReportFilterId));
            }
            catch (Exception exc)
            {
                // Exceptions are logged with their stack trace and not rethrown, so the caller
                // continues. A CSV failure also skips the PDF, since both run inside the same try.
                logManager.Log(Category.Error, string.Format("SaveScheduleFiles report id - {0} Exception - {1}", reportFilter.ReportFilterId, exc.StackTrace));
            }

            return isScheduleSuccess;
        }
        #endregion Private Methods
    }
}
