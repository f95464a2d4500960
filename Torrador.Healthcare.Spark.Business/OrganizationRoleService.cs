/*
 * Returns the roles of the organization that owns the workflow id in the request's Source,
 * converted from view models into service models. The workflow checks can record a specific status
 * code in a local variable passed by ref. Any failure with a message becomes an HTTP 400
 * WebFaultException that carries the request object back, with Destination set to the original
 * Source and that code or a generic one as its status.
 */
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Torrador.Healthcare.Spark.Business
{
    public class OrganizationRoleService : IOrganizationRoleService
    {

        /// <summary>
        /// This method would return organization roles.
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <returns>Organization role information</returns>
        public List<OrganizationRolesModel> GetOrganizationRoles(Model.MessageDetail messageDetails, string language)
        {
            string message = string.Empty;
            //Declaring Local Variables

            short ReqNewHttpStatusCode = 0;
            WorkFlowMaster objworkflowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref ReqNewHttpStatusCode);
                // The workflow is looked up through CommonHelper with the status code passed by
                // ref, so that helper can record a code for the reply. The result's OrganizationId
                // then scopes the role query.
                objworkflowMaster= CommonHelper.GetWorkflowDetail(messageDetails.Source, ref ReqNewHttpStatusCode);

                //Get ORG ID against WF ID
                OrganizationRole organizationRoleService = new OrganizationRole();
                List<OrganizationRolesViewModel> organisationVList = organizationRoleService.GetOrganizationRoles((int)objworkflowMaster.OrganizationId);

                return GetOrganizationRolesForModel(organisationVList);
            }
            catch (FaultException faultex)
            {
                // A FaultException's own message is used as is and, unlike other exceptions, is
                // not passed to the logger.
                message = faultex.Message;
            }
            catch (Exception ex)
            {

                ///Write audit log
                message = ExceptionManager.LogException(ex, objworkflowMaster != null ? objworkflowMaster.OrganizationName : null, "OrganizationRoleService.GetOrganizationRoles");

                // The organization name goes to the logger only if the workflow was resolved
                // before the failure. When the logger returns nothing, the text is looked up under
                // the GetRolesFailed key.
                if (string.IsNullOrEmpty(message))
                {
                    ResourceManager ResourceMangerObj = new ResourceManager();
                    message = ResourceMangerObj.GetResourceKeyValue(ErrorMessage.GetRolesFailed);
                }
            }

            if (!string.IsNullOrEmpty(message))
            {
                
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";

                // For example, a code recorded by the workflow checks is sent as is, while a data
                // error with no code recorded sends Otherexceptionsstatuscode.
                if (ReqNewHttpStatusCode == 0)
                {
                    messageDetails.StatusCode = (short)ErrorCode.Otherexceptionsstatuscode;
                }
                else
                {
                    messageDetails.StatusCode = ReqNewHttpStatusCode;
                }
                messageDetails.ErrorMessage = message;

                throw new WebFaultException<Model.MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
              
            }
            // Reached only when a failure left no message, in which case the caller gets null.
            return null;

        }

        /// <summary>
        /// Get Organization Roles For Model 
        /// </summary>
        /// <param name="organisationRVMlist"></param>
        /// <returns></returns>
        private List<OrganizationRolesModel> GetOrganizationRolesForModel(List<OrganizationRolesViewModel> organisationRVMlist)
        {
            // Copies ten fields per role, keeping the input order. An empty input gives an empty
            // list, while a null input throws in the loop and is reported through the caller's
            // general catch.
            List<OrganizationRolesModel> organisationVList = new List<OrganizationRolesModel>();
            foreach (OrganizationRolesViewModel organisationRVM in organisationRVMlist)
            {
                OrganizationRolesModel objOrganizationRolesModel = new OrganizationRolesModel();
                objOrganizationRolesModel.OrganizationId = organisationRVM.OrganizationId;
                objOrganizationRolesModel.OrganizationName = organisationRVM.OrganizationName;
                objOrganizationRolesModel.RoleId = organisationRVM.RoleId;
                objOrganizationRolesModel.PermissionXML = organisationRVM.PermissionXML;
                objOrganizationRolesModel.RoleName = organisationRVM.RoleName;
                objOrganizationRolesModel.RoleLevel = organisationRVM.RoleLevel;
                objOrganizationRolesModel.RoleLevelName = organisationRVM.RoleLevelName;
                objOrganizationRolesModel.CreatedDate = organisationRVM.CreatedDate;
                objOrganizationRolesModel.CreatedBy = organisationRVM.CreatedBy;
                objOrganizationRolesModel.LastEditDate = organisationRVM.LastEditDate;
                organisationVList.Add(objOrganizationRolesModel);
            }
            return organisationVList;
        }
    }
}
