/*
 * Validates the caller's workflow id, resolves the organization and user from that workflow, and
 * then saves or reads archival schedules through DataArchival, converting times to UTC on the way
 * in and to the requested zone on the way out. Both request methods set the locale first and share
 * one error path: exceptions are logged, and the incoming MessageDetail is turned into a reply to
 * the source, with a status code, thrown as an HTTP 400 WebFaultException. A third method runs the
 * scheduled archival step and records a service run log entry, logging errors without rethrowing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;

using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    public class DataArchivalService : IDataArchivalService
    {
        /// <summary>
        /// Save Archival Details
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="archivalModel"></param>
        public void SaveArchivalData(MessageDetail messageDetails, string language, DataArchivalModel archivalModel)
        {
            // Stays 0 unless the authentication check writes it by ref or the workflow lookup
            // fails (609); a 0 becomes 608 in the error reply.
            short statusCode = 0;
            string errMsg = string.Empty;

            WorkFlowMaster workFlowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowmanager = new WorkflowManager();
                workFlowMaster = workflowmanager.GetWorkflowDetail(messageDetails.Source);

                // A missing workflow raises a FaultException that the first catch turns into an
                // error reply with status 609.
                if (workFlowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Null organization or user ids become 0 rather than failing, and these values
                // replace whatever the caller put into the model.
                archivalModel.OrganizationId = workFlowMaster.OrganizationId == null ? 0 : Convert.ToInt32(workFlowMaster.OrganizationId);
                archivalModel.CreatedBy = workFlowMaster.UserId == null ? 0 : Convert.ToInt32(workFlowMaster.UserId);

                DataArchival dataArchival = new DataArchival();
                // The UTC conversion and the end-of-day adjustment of EndDate happen in the
                // conversion helper before the model reaches the data layer.
                dataArchival.SaveArchivalData(this.ConvertArchivalModelToArchivalDefinition(archivalModel));
            }
            catch (FaultException fex)
            {
                errMsg = fex.Message;
                // The string returned by LogException replaces the fault's own message; unlike the
                // general catch there is no fallback, so an empty return leaves errMsg empty and
                // the method returns normally.
                errMsg = ExceptionManager.LogException(fex, workFlowMaster?.OrganizationName, "SamplePlanService.SaveSamplePlanDetails");
            }
            catch (Exception ex)
            {
                errMsg = ExceptionManager.LogException(ex, workFlowMaster?.OrganizationName, "SamplePlanService.SaveSamplePlanDetails");
                if (string.IsNullOrEmpty(errMsg))
                {
                    // A localized fallback text ensures that an unexpected exception still yields
                    // a non-empty message and therefore a fault reply.
                    errMsg = Messages.ApplicationData_GetApplicationData;
                }
            }

            // errMsg is empty after a successful save, so only the catch paths reach this reply.
            if (!string.IsNullOrEmpty(errMsg))
            {
                // Swaps addressing so the reply goes back to the caller's workflow, with this
                // service named as the sender.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errMsg;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Convert Archival model To Archival Definition
        /// </summary>
        /// <param name="dataarchivalModel"></param>
        /// <returns></returns>
        private ArchivalMaster ConvertArchivalModelToArchivalDefinition(DataArchivalModel dataarchivalModel)
        {
            ArchivalMaster archivalMaster = new ArchivalMaster
            {
                OrganizationId = dataarchivalModel.OrganizationId,
                CreatedBy = dataarchivalModel.CreatedBy,
                CreatedDate = dataarchivalModel.CreatedDate,
                EndDate = dataarchivalModel.EndDate.AddDays(1).AddSeconds(-1).ToUniversalTime(),
                ScheduleOn = dataarchivalModel.ScheduleOn.ToUniversalTime(),
                IsAlive = dataarchivalModel.IsAlive,
                SamplePlan = dataarchivalModel.SamplePlan,
                StartDate = dataarchivalModel.StartDate.ToUniversalTime(),
            };

            return archivalMaster;
        }

        /// <summary>
        /// Archival Details
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="timezoneName"></param>
        /// <param name="locationPlantArray"></param>
        /// <returns></returns>
        public List<DataArchivalModel> GetArchivalDetailsData(MessageDetail messageDetails, string language, string timezoneName, int[] locationPlantArray = null)
        {
            short statusCode = 0;
            string errMsg = string.Empty;
            int organizationId = 0;
            WorkFlowMaster workFlowMaster = null;
            // Runs outside the try, so an unknown or null zone id throws directly instead of going
            // through the fault reply below.
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowmanager = new WorkflowManager();
                workFlowMaster = workflowmanager.GetWorkflowDetail(messageDetails.Source);

                if (workFlowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // A null organization id becomes 0, while the user id is passed through unchanged
                // to the query.
                organizationId = workFlowMaster.OrganizationId == null ? 0 : Convert.ToInt32(workFlowMaster.OrganizationId);

                DataArchival dataArchival = new DataArchival();
                // On success the converted list is returned here, and the error handling after the
                // catches is skipped.
                return this.ConvertArchivalMasterToArchivalModel(dataArchival.GetArchivalDetailsData(organizationId, workFlowMaster.UserId, locationPlantArray), timeZoneInfo);
            }
            catch (FaultException fex)
            {
                errMsg = fex.Message;
                errMsg = ExceptionManager.LogException(fex, workFlowMaster?.OrganizationName, "SamplePlanService.GetArchivalDetailsData");
            }
            catch (Exception ex)
            {
                errMsg = ExceptionManager.LogException(ex, workFlowMaster?.OrganizationName, "SamplePlanService.GetArchivalDetailsData");
                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errMsg))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errMsg;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when an exception was caught but the logging returned an empty message,
            // so the caller gets null instead of a fault.
            return null;
        }

        /// <summary>
        /// Convert archival Master To Archival Model
        /// </summary>
        /// <param name="archivalMasterDataList"></param>
        /// <returns></returns>
        private List<DataArchivalModel> ConvertArchivalMasterToArchivalModel(List<DataArchivalViewModel> archivalMasterDataList, TimeZoneInfo timeZone)
        {
            List<DataArchivalModel> archivealModelList = new List<DataArchivalModel>();
            // Each stored row maps to one model; start, end and schedule times are converted from
            // UTC into the requested zone, while CreatedDate is copied without conversion.
            archivalMasterDataList.ForEach(archivalMasterData =>
            {
                DataArchivalModel archivalModel = new DataArchivalModel();
                archivalModel.ArchivalStatus = archivalMasterData.ArchivalStatus;
                archivalModel.UserName = archivalMasterData.UserName;
                archivalModel.CreatedDate = archivalMasterData.CreatedDate;
                archivalModel.EndDate = TimeZoneInfo.ConvertTimeFromUtc(archivalMasterData.EndDate, timeZone);
                archivalModel.ScheduleOn = TimeZoneInfo.ConvertTimeFromUtc(archivalMasterData.ScheduleOn, timeZone);
                archivalModel.IsAlive = archivalMasterData.IsAlive;
                archivalModel.SamplePlanName = archivalMasterData.SamplePlanName;
                archivalModel.StartDate = TimeZoneInfo.ConvertTimeFromUtc(archivalMasterData.StartDate, timeZone);
                archivealModelList.Add(archivalModel);
            });

            return archivealModelList;
        }

        /// <summary>
        /// Pass Archival Parameters To SP
        /// </summary>
        public void PassArchivalParametersToSPToArchiveData()
        {
            // Intended for unattended runs: any failure is only logged, and the run log entry is
            // written only when the archival call completes without throwing.
            try
            {
                Organization objOrganization;
                objOrganization = new Organization();
                DataArchival dataArchival = new DataArchival();
                dataArchival.PassParametersToSPToArchiveData();
                objOrganization.UpdateServiceRunLog("PassArchivalParametersToSPToArchiveData");
            }
            catch (Exception ex)
            {
                // A fixed organization label is passed because there is no workflow context here
                // from which to take an organization name.
                ExceptionManager.LogException(ex, "Northwind", "DataArchivalService.PassArchivalParametersToSPToArchiveData");
            }
        }
    }
}
