/*
 * Serves the audit log list and the detail rows of one entry, both for the organization tied to
 * the calling workflow. Both methods authenticate the workflow id in messageDetails.Source, look
 * up its workflow record to get the organization, read entities through Data.AuditLog, and map
 * them to models with UTC dates shifted into the requested time zone. A caught exception is logged
 * through ExceptionManager.LogException, which returns a message stored in exceptionMessage. A
 * non-empty message turns into a WebFaultException carrying the rewritten MessageDetail with HTTP
 * 400.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Data;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary> Audit Log Service </summary>
    public class AuditLogService : IAuditLogService
    {
        /// <summary>
        /// Instance field shared by both methods; after the try/catch, a non-empty value decides
        /// whether a fault is thrown.
        /// </summary>
        string exceptionMessage = string.Empty;
        /// <summary>
        /// Get audit log list
        /// </summary>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">localization language</param>
        /// <param name="timezoneName">Timezone name for conversion</param>
        /// <returns>Audit log list </returns>
        public List<AuditLogModel> GetAuditLogList(MessageDetail messageDetails, string language, string timezoneName)
        {
            short statusCode = (int)WorkFlowStatusCode.NoStatusCode;
            string orgDirectoryName = string.Empty;
            int orgId = 0;
            // This call sits outside the try, so an unknown zone name (TimeZoneNotFoundException)
            // or a null one (ArgumentNullException) reaches the caller unlogged and without the
            // MessageDetail fault.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
                // statusCode is passed by ref; any value other than NoStatusCode left here is the
                // code the fault below reports.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    // Set before throwing so the fault reports WorkIdNotExist rather than the
                    // AuditLogNotFetched default.
                    statusCode = (short)WorkFlowStatusCode.WorkIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgId = (int)workFlowMaster.OrganizationId;
                orgDirectoryName = workFlowMaster.OrganizationName;

                Data.AuditLog auditLogDataObject = new Data.AuditLog();
                List<AuditLogModel> auditLogModels = new List<AuditLogModel>();
                IEnumerable<AuditLogEntity> auditLog = auditLogDataObject.GetAuditLogMaster(orgId, 0);

                // Each Date is treated as UTC; for example, 14:00 UTC in a zone at UTC-05:00 with
                // no daylight saving becomes 09:00. ConvertTimeFromUtc throws ArgumentException
                // for a value whose Kind is Local.
                auditLogModels = auditLog.Select(log => new AuditLogModel
                {
                    AuditLogId = log.AuditLogId,
                    FullName = log.FullName,
                    ModuleName = log.ModuleName,
                    Date = TimeZoneInfo.ConvertTimeFromUtc(log.Date, timeZone),
                }).ToList();

                return auditLogModels;
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = ExceptionManager.LogException(
                  faultException,
                  orgDirectoryName,
                  "AuditService.GetAuditLogList");
            }
            catch (Exception generalException)
            {
                this.exceptionMessage = ExceptionManager.LogException(
                    generalException,
                    orgDirectoryName,
                    "AuditService.GetAuditLogList");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = "Error while fetching audit log";
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                // Source and Destination are swapped so the reply is addressed back to the calling
                // workflow.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // NoStatusCode means no step recorded a code, so the generic AuditLogNotFetched
                // code is reported.
                messageDetails.StatusCode = statusCode == (int)WorkFlowStatusCode.NoStatusCode ? (short)WorkFlowStatusCode.AuditLogNotFetched : statusCode;
                messageDetails.ErrorMessage = this.exceptionMessage;

                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }

            // Reached only after a caught exception whose handling left exceptionMessage empty.
            return null;
        }   

        /// <summary>
        /// Get audit log detail
        /// </summary>
        /// <param name="auditLogId">Audit log id</param>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">localization language</param>
        /// <param name="timezoneName">Timezone name for conversion</param>
        /// <returns>Audit log list </returns>
        public List<AuditLogDetailModel> GetAuditLogDetail(int auditLogId, MessageDetail messageDetails, string language, string timezoneName)
        {
            short statusCode = (int)WorkFlowStatusCode.NoStatusCode;
            string orgDirectoryName = string.Empty;
            // Resolved before the try, as in GetAuditLogList, so a bad zone name escapes without
            // logging or the MessageDetail fault.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    statusCode = (short)WorkFlowStatusCode.WorkIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgDirectoryName = workFlowMaster.OrganizationName;
                Data.AuditLog auditLog = new Data.AuditLog();

                int orgId = (int)workFlowMaster.OrganizationId;
                IEnumerable<AuditLogEntity> organizationAuditLogs = auditLog.GetAuditLogMaster(orgId, 0);
                // Confirms the id belongs to the caller's organization by scanning the same list
                // GetAuditLogList reads. An id from another organization fails exactly like a
                // missing one, and because statusCode is untouched the fault reports
                // AuditLogNotFetched.
                if (organizationAuditLogs == null || !organizationAuditLogs.Any(log => log.AuditLogId == auditLogId))
                {
                    throw new FaultException("Provided audit log id not exist.");
                }

                orgDirectoryName = workFlowMaster.OrganizationName;
                // Details are read by id alone, so the ownership check above is what limits them
                // to the caller's organization.
                IEnumerable<AuditLogDetailEntity> auditLogDetailEntities = auditLog.GetAuditLogDetails(auditLogId);
                // DisplayDate and ActionDate come from the same converted value. DisplayDate is
                // formatted with ToString(), which follows the current thread culture.
                List<AuditLogDetailModel> auditDetails = auditLogDetailEntities.Select(logDetails => new AuditLogDetailModel
                {
                    DisplayDate = TimeZoneInfo.ConvertTimeFromUtc(logDetails.Date, timeZone).ToString(),
                    ActionDate = TimeZoneInfo.ConvertTimeFromUtc(logDetails.Date, timeZone),
                    EntityName = logDetails.EntityName,
                    FieldName = logDetails.FieldName,
                    OperationType = logDetails.OperationType,
                    OldValue = logDetails.OldValue,
                    NewValue = logDetails.NewValue,
                    RootField = logDetails.RootField,
                    PrimaryField = logDetails.PrimaryField,
                    Display = logDetails.Display
                }).ToList();

                return auditDetails;
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = ExceptionManager.LogException(
                  faultException,
                  orgDirectoryName,
                  "AuditService.GetAuditLogDetail");
            }
            catch (Exception generalException)
            {
                this.exceptionMessage = ExceptionManager.LogException(
                    generalException,
                    orgDirectoryName,
                    "AuditService.GetAuditLogDetail");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = "Error while fetching audit log details";
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == (int)WorkFlowStatusCode.NoStatusCode ? (short)WorkFlowStatusCode.AuditLogNotFetched : statusCode;
                messageDetails.ErrorMessage = this.exceptionMessage;

                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }

            // Reached only when a caught exception produced an empty exceptionMessage.
            return null;
        }     
    }
}
