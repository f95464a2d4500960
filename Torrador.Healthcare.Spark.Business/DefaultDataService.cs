using System;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.Net;

using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Services.Interfaces;



namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// This chlass manages the defalt data
    /// </summary>
    public class DefaultDataService : IDefaultDataService
    {
        string exceptionMessage = string.Empty;
        #region Begin Default data

        /// <summary>
        /// This is to provide default data
        /// </summary>
        /// <param name="messageDetail"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public string InsertDefaultData(MessageDetail messageDetail, string language)
        {
            short Status = 0;
            // Created up front so the general catch can read OrganizationName even when the lookup
            // throws before assigning it.
            WorkFlowMaster masterDetail = new WorkFlowMaster();
            string Organization = string.Empty;
            try
            {
                //Authenticate the workflow id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetail.Source, ref Status);

                //get related details from workflow id
                masterDetail = CommonHelper.GetWorkflowDetail(messageDetail.Source, ref Status);

                //insert default organization category with organization id and user id
                OrganizationCategoryService organizationCategoryService = new OrganizationCategoryService();
                organizationCategoryService.InsertDefaultOrganizationCategory(masterDetail.OrganizationId.Value, masterDetail.UserId.Value);

            }
            catch (FaultException federr)
            {
                exceptionMessage = federr.Message;
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, masterDetail.OrganizationName, "UserAuthentication.InsertDefaultData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    exceptionMessage = resourceManager.GetResourceKeyValue("DefaultDataInsertionFailed");

                }
            }
            // Only a non-empty message becomes a fault; otherwise the method returns normally.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {

                //Pass destination and source to the reply message
                messageDetail.Destination = messageDetail.Source;
                messageDetail.Source = "SPARK_WEBAPP";

                //Pass statuscode and errormessages to the message details model for exception
                messageDetail.StatusCode = Status == 0 ? (short)ErrorStatusCodes.sparkServerError : Status;
                messageDetail.ErrorMessage = exceptionMessage;

                // The updated MessageDetail is the fault body, sent with HTTP 400.
                throw new WebFaultException<MessageDetail>(messageDetail, HttpStatusCode.BadRequest);
            }
            return Organization;
        }
        #endregion End Default data
    }
}
