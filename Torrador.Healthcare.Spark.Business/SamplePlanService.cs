/*
 * Serves sample-plan requests for a WCF web endpoint. Most public methods follow the same path:
 * they resolve the workflow instance named by messageDetails.Source to get the organization and
 * user ids, set the request locale, and call data-layer objects such as SamplePlan, TestPoint,
 * Locations and Schedule. Entities are then turned into models, with UTC times shifted into a
 * named time zone. Most failures are logged through ExceptionManager and rethrown as
 * WebFaultException<MessageDetail> with HTTP 400 after the MessageDetail is rewritten.
 * SaveSamplePlanMappingDetails, AddSamplePlan and UpdateSamplePlan first call the matching
 * *Details method to write the plan row and get its id, then write test-point mappings, an
 * optional schedule and user mappings, in that order.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Holds no fields. Every method builds its own WorkflowManager, SamplePlan and similar
    /// helpers, so this class carries nothing from one request to the next. The composite methods
    /// pass data between their steps only through the model objects they mutate.
    /// </summary>
    public class SamplePlanService : ISamplePlanService
    {
        /// <summary>
        /// This method gets the users list to assign to the sample plans
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public List<UserListModel> GetAllTheUserListToAssign(MessageDetail messageDetails, string language)
        {
            // Declared outside the try so both catch blocks can hand it to the logger. It stays
            // empty when the workflow lookup fails before the organization is known.
            string organizationName = string.Empty;
            // Starts at Success and is overwritten by any step that knows a more specific failure,
            // including helpers that take it by ref. The fault block at the end replaces a value
            // still equal to Success with DataServiceException, so a fault never carries the
            // success code.
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            try
            {
                // Resolves the workflow instance id carried in messageDetails.Source. statusCode
                // goes in by ref so the helper can record its own failure code before this method
                // decides anything.
                WorkFlowMaster workFlowData = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                if (workFlowData == null)
                {
                    // The code is set before the throw so the client can tell a bad workflow id
                    // apart from a data error; the fault block keeps any non-Success code
                    // unchanged.
                    statusCode = (short)StatusCode.InvalidWorkFlowInstanceId;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // OrganizationId.Value throws InvalidOperationException when the workflow has no
                // organization. That lands in the general catch and is reported as
                // DataServiceException, unless statusCode was already changed.
                int organizationId = workFlowData.OrganizationId.Value;
                organizationName = workFlowData.OrganizationName;
                // Set before the conversion below, which looks up resource text for each user's
                // status name.
                KeyValueExtractor.SetLocaleInformation(language);

                // The query gets every user of the organization, with the workflow's UserId as the
                // second argument. The Where then keeps only users whose Status equals
                // UserStatus.Active, so users in any other status never reach the assignment list.
                // An organization with no active users gives an empty list, not an error.
                User userObject = new User();
                // getting all the user for the organizationId
                List<UserListViewModel> users = userObject.GetUsersByOrganizationId(organizationId, workFlowData.UserId).Where(user => user.Status == (short)UserStatus.Active).ToList();
                // Returning from inside the try skips the fault block, so only an exception path
                // reaches it.
                return this.ConvertVMtoModel(users);
            }
            catch (FaultException ex)
            {
                // Both catch blocks keep only the string the logger returns, with no fallback text
                // of their own. If that string is empty, no fault is raised.
                errorMessage = ExceptionManager.LogException(ex, organizationName, "TestPointService.UpdateTestPointDetailsWithoutLocation");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, organizationName, "TestPointService.UpdateTestPointDetailsWithoutLocation");
            }

            // Turns a recorded error into a WCF fault. The request's source becomes the reply's
            // destination, and the source is set to the client marker. The status code and text
            // are copied in, and the whole MessageDetail travels as the body of an HTTP 400
            // response. Most public methods below end with the same block.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                // Example: a workflow that was not found leaves InvalidWorkFlowInstanceId here,
                // and the client receives that code. A failing database call leaves Success, which
                // is replaced with DataServiceException.
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            // Reached only when an exception was caught but the logger returned no text. The
            // caller then receives null instead of a list or a fault.
            return null;
        }

        /// <summary>
        /// Converting view model to model
        /// </summary>
        /// <param name="userList">user list</param>
        /// <returns>users list</returns>
        private List<UserListModel> ConvertVMtoModel(List<UserListViewModel> userList)
        {
            // Builds one UserListModel per view model, field by field, keeping the input order. An
            // empty input gives an empty list. Every field except StatusName is a straight copy.
            List<UserListModel> userResList = new List<UserListModel>();
            // One ResourceManager serves every row of the loop.
            ResourceManager rm = new ResourceManager();
            foreach (UserListViewModel item in userList)
            {
                UserListModel res = new UserListModel();
                res.UserId = item.UserId;
                res.FirstName = item.FirstName;
                res.LastName = item.LastName;
                res.Name = item.Name;
                res.Email = item.Email;
                res.DefaultOrganization = item.DefaultOrganization;
                res.DefaultOrganizationName = item.DefaultOrganizationName;
                res.LoginName = item.LoginName;
                res.RoleId = item.RoleId;
                res.RoleName = item.RoleName;
                res.PhoneNo = item.PhoneNo;
                res.Status = item.Status;
                res.RoleLevel = item.RoleLevel;
                // The numeric Status is cast to the UserStatus enum, and that value's description
                // text is used as a resource key. The displayed status name therefore comes from
                // the resource lookup rather than from the enum name.
                res.StatusName = rm.GetResourceKeyValue(((UserStatus)item.Status).GetDescription());
                userResList.Add(res);
            }

            return userResList;
        }

        /// <summary>
        /// Get Sample Plan Details(MAIN)
        /// </summary>
        /// <param name="messageDetails">
        /// MUST be sent from API: UI-auth-ap1dataservice
        /// </param>
        /// <param name="language">Locale</param>
        /// <param name="timezoneName">name of the time zone</param>
        /// <returns>
        /// Model Containing sample plan Details
        /// </returns>
        public ListSamplePlanModel GetSamplePlanDetails(MessageDetail messageDetails, string language, string timezoneName, int samplePlanId)
        {
            // Starts at Success. Each failure below either sets a specific code or leaves this
            // value for the fault block to map to DataServiceException.
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Replaced only after the plan is loaded. This empty instance is returned only when an
            // exception was logged and produced no text.
            ListSamplePlanModel samplePlanModel = new ListSamplePlanModel();
            SamplePlan samplePlanObject = new SamplePlan();
            try
            {
                // Validates the workflow id before any data is read. The ref parameter lets the
                // check leave its own status code if it fails.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                // Loads the workflow row. Its null check comes only after the time-zone and
                // existence lookups, so those run, and may fail, even for an unknown workflow.
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                // FindSystemTimeZoneById throws TimeZoneNotFoundException for an unknown id.
                // Because the call is inside the try, that becomes a fault with
                // DataServiceException.
                TimeZoneInfo deviceTZInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
                KeyValueExtractor.SetLocaleInformation(language);
                // Asked before the workflow is checked and without an organization id, so it
                // answers whether the plan id exists at all, not whether it exists in this
                // organization.
                bool isSamplePlanExisted = samplePlanObject.IsSamplePlanExists(samplePlanId);
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // A workflow without an organization is read as organization 0 here instead of
                // throwing.
                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                if (!isSamplePlanExisted)
                {
                    // statusCode is still Success at this point. A missing plan therefore reaches
                    // the client as DataServiceException, with the SamplePlanIDNotExists text
                    // followed by ", SamplePlan".
                    throw new FaultException(string.Format("{0}, SamplePlan", Messages.SamplePlanIDNotExists));
                }
                else
                {
                    // The detail query is scoped to the workflow's organization and the requested
                    // plan. The converter shifts every stored UTC time into the requester's zone
                    // resolved above.
                    ListSamplePlanEntity samplePlanEntity = samplePlanObject.GetSamplePlanDetails(organizationId, samplePlanId);
                    samplePlanModel = this.ConvertEntityToListSamplePlanModelToViewOrEditSamplePlan(samplePlanEntity, deviceTZInfo);
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                // The text the logger returns becomes the client's error message. If it is empty,
                // no fault is raised and the empty model is returned.
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlanListForOrganization");
            }
            catch (Exception ex)
            {
                // For unexpected exceptions the raw exception message is the fallback. A fault is
                // therefore raised even when the logger returns nothing, unless the exception
                // message is empty too.
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlanListForOrganization");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = ex.Message;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                // A specific code set before the throw survives here; anything else becomes
                // DataServiceException.
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlanModel;
        }

        /// <summary>
        /// This method gets the sample plan Inactive status
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// true:if testPoints assigned and samplePlans not assigned
        /// </returns>
        public bool GetSamplePlanInactiveStatus(MessageDetail messageDetails, string language)
        {
            string organizationName = string.Empty;
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            // Stays false unless the data-layer call succeeds. It is returned as false only after
            // an exception whose logged text was empty.
            bool sampleplanInactiveStatus = false;
            // This lookup runs before the try. An exception thrown by it leaves the method as is,
            // without the MessageDetail rewriting done in the fault block.
            WorkFlowMaster workFlowData = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
            try
            {
                // getting work flow instance
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.InvalidWorkFlowInstanceId;
                    // statusCode is set first so the client receives InvalidWorkFlowInstanceId
                    // rather than DataServiceException. The message here is literal text, not a
                    // resource string.
                    throw new FaultException("Provided workflow id does not exist.");
                }

                // OrganizationId must be present, because Value throws otherwise and that is
                // reported as DataServiceException. A missing UserId is passed on as 0.
                int organizationId = workFlowData.OrganizationId.Value;
                int userId = workFlowData.UserId.HasValue ? workFlowData.UserId.Value : 0;
                organizationName = workFlowData.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                SamplePlan samplePlanObject = new SamplePlan();
                // The boolean comes straight from the data layer, computed for this organization
                // and user.
                sampleplanInactiveStatus = samplePlanObject.GetSamplePlanListDetails(organizationId, userId);
                return sampleplanInactiveStatus;
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlanInactiveStatus");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlanInactiveStatus");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // Resource fallback used when the logger returns no text, so an unexpected
                    // error still reaches the client with a message.
                    errorMessage = Messages.ApplicationData_GetApplicationData; ////Read Message from resource file
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            // Reached only after an exception whose logged text was empty. The value is then the
            // initial false.
            return sampleplanInactiveStatus;
        }

        /// <summary>
        /// Get Sample Plan List
        /// </summary>
        /// <param name="messageDetails">Message detail</param>
        /// <param name="language">Locale</param>
        /// <param name="timezoneName"> Name of the time zone</param>
        /// <param name="locationPlantArray">LocationPlantArray</param>
        /// <returns>List of Sample Plans</returns>
        public List<ListSamplePlanModel> GetSamplePlansListForOrganization(MessageDetail messageDetails, string language, string timezoneName, int[] locationPlantArray = null, List<int> statusList = null, List<string> randamization = null, int[] locationId = null)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Resolved before the try. An unknown time-zone id therefore throws
            // TimeZoneNotFoundException straight out of the method, not as a WebFaultException.
            TimeZoneInfo deviceTZInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            List<ListSamplePlanModel> samplePlans = new List<ListSamplePlanModel>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // Rejects an unknown or unauthenticated workflow id. A code it sets through the
                // ref parameter is the one the fault block reports.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                if (workFlowData == null)
                {
                    // From this method onward, an unknown workflow is reported as
                    // WorkFlowInstanceIdNotFound, whereas the first two methods used
                    // InvalidWorkFlowInstanceId.
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                // Missing ids fall back to 0 rather than throwing, and the data layer then
                // receives organization or user 0.
                int userId = workFlowData.UserId.HasValue ? workFlowData.UserId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                
                // Stays null when no randomization filter was sent.
                List<bool> random = null;
                if (randamization != null)
                {
                    random = new List<bool>();

                    // Maps each string flag to a bool. Only the exact text "1" becomes true; "0",
                    // "true", "" and anything else become false. Example: ["1", "0", "yes"] gives
                    // [true, false, false], with the same length and order as the input.
                    for (int i = 0; i < randamization.Count; i++)
                    {
                        if (randamization[i] == "1")
                        {
                            random.Add(true);
                        }
                        else
                        {
                            random.Add(false);
                        }

                    }
                }
               
                List<ListSamplePlanEntity> samplePlanEntities = new List<ListSamplePlanEntity>();
                // When none of the three filters was sent, the three-argument overload is used. If
                // any one is non-null, the five-argument overload receives statusList and the
                // converted flags, either of which may still be null. locationId takes part only
                // in this choice and is not passed on.
                if (statusList == null && locationId == null && randamization == null)
                {
                    samplePlanEntities = samplePlanObject.GetSamplePlansList(organizationId, userId, locationPlantArray);
                }
                else
                {
                    samplePlanEntities = samplePlanObject.GetSamplePlansList(organizationId, userId, locationPlantArray, statusList, random);

                }


                // On every call the organization's inactive plans are appended after the filtered
                // list, whatever filters were given, so they appear at the end of the result.
                foreach (ListSamplePlanEntity score in samplePlanObject.GetInactiveSamplePlansList(organizationId))
                {
                    samplePlanEntities.Add(score);
                }
                // Converts all entities, active and inactive, and shifts their UTC dates into the
                // requester's time zone.
                samplePlans = ConvertEntityToListSamplePlanModelForListing(samplePlanEntities, deviceTZInfo);
                // Each of the three ForEach passes makes one data call per plan, so 20 plans cost
                // 60 extra calls on top of the list query. This pass fills the level-one locations
                // as a dictionary, and LevelOneLocationIds are taken from its keys.
                samplePlans.ForEach(element => { element.LevelOneLocations = samplePlanObject.GetLeveOneLocations(element.OrganizationId, element.TestPlanId); element.LevelOneLocationIds = element.LevelOneLocations.Keys.ToList(); });
                // LocationIds come from a separate query rather than from the dictionary filled
                // just above.
                samplePlans.ForEach(element => { element.LocationIds = samplePlanObject.GetLeveOneLocationIds(element.OrganizationId, element.TestPlanId); });
                Dashboard dashboard = new Dashboard();
                // PlanSize is the test-point count that the Dashboard class reports for each plan.
                samplePlans.ForEach(element => { element.PlanSize = dashboard.GetTestpointsCount(element.OrganizationId, element.TestPlanId); });



            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                // The logger's return value becomes the fault text. If it is empty, the list
                // collected so far is returned without a fault.
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansListForOrganization");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansListForOrganization");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // Unexpected errors fall back to a resource message, so the client always
                    // receives some text.
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlans;
        }

        /// <summary>
        /// Checks if the plan ids codes in the TestPlanIdsForDeletion are associated with any test points
        /// </summary>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">Current language</param>
        /// <param name="lstDeleteSamplePlans">Sample plan ids</param>
        /// <returns>confirmation message</returns>
        public string GetSamplePlanDetionMessage(MessageDetail messageDetails, string language, int[] lstDeleteSamplePlans)
        {
            // Reads only: it chooses a confirmation text for the given plan ids and does not
            // delete anything.
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            // Holds the chosen confirmation text. It stays empty only on paths that end in a fault
            // or in a logged exception with no text.
            string deleteMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // A workflow without an organization is treated as organization 0.
                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // One data-layer check covers the whole id set. A true answer picks
                // SamplePlanDelete_Confirm1 and a false answer picks SamplePlanDelete_Confirm2;
                // both are read after the locale was set at the start.
                if (samplePlanObject.CheckSamplePlanAssociatedToTestPoint(lstDeleteSamplePlans, organizationId))
                {
                    deleteMessage = Messages.SamplePlanDelete_Confirm1; 
                }
                else
                {
                    deleteMessage = Messages.SamplePlanDelete_Confirm2;
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.DeleteSamplePlans");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.DeleteSamplePlans");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            // Returns the text without changing any data; the deletion itself happens in
            // DeleteSamplePlans.
            return deleteMessage; 
        }


        /// <summary>
        /// Delete Sample Plan
        /// </summary>
        /// <param name="messageDetails">Message detail</param>
        /// <param name="language">Locale</param>
        /// <param name="lstDeleteSamplePlans"> List of sample Id to delete </param>
        /// <returns>true or exception</returns>
        public bool DeleteSamplePlans(MessageDetail messageDetails, string language, int[] lstDeleteSamplePlans)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Not changed anywhere below. Failures are reported through the fault block rather
            // than by returning false.
            bool isDeleted = true;
            // Filled with the ids that the existence check rejects. A non-empty value turns into
            // the error text after the valid ids have been deleted.
            string invalidSamplePlans = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;

                // UserId must be present here, because Value throws otherwise. A missing
                // organization falls back to 0.
                int userId = workFlowData.UserId.Value;
                SamplePlan samplePlanObject = new SamplePlan();
                List<int> validLstDeleteSamplePlans = null;
                // Splits the request into two parts. Ids that exist come back in the out list, and
                // the return value is a string naming those that do not.
                invalidSamplePlans = samplePlanObject.CheckTestPlanIdExists(lstDeleteSamplePlans, out validLstDeleteSamplePlans);

                // Valid plans are deleted before the invalid ids are reported, so a mixed request
                // is partly applied. Example: [5, 9] with 9 unknown deletes plan 5 and then faults
                // with a message naming 9.
                if (validLstDeleteSamplePlans != null)
                {
                    samplePlanObject.DeleteSamplePlans(validLstDeleteSamplePlans.ToArray(), organizationId, userId);
                }

                if (!string.IsNullOrEmpty(invalidSamplePlans))
                {
                    // The invalid-id string is appended to the format text, and {0} takes the
                    // DataMigration_InvalidValue resource, giving that text followed by ",
                    // Testplan Id:" and the rejected ids. statusCode is still Success, so the
                    // client sees DataServiceException.
                    errorMessage = string.Format("{0}, Testplan Id:" + invalidSamplePlans, Messages.DataMigration_InvalidValue);
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.DeleteSamplePlans");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.DeleteSamplePlans");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            // Returned when every requested id existed and the delete call did not throw.
            return isDeleted;
        }

        #region Save and Add Sample Plan Details

        /// <summary>
        /// Save SamplePlan details
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="samplePlanModel">
        /// user model
        /// </param>
        /// <returns>
        /// true: if saved successfully
        /// </returns>

        public SaveSamplePlanModel SaveSamplePlanDetails(MessageDetail messageDetails, string language, ListSamplePlanModel samplePlanModel)
        {
            // Stays -1 until the data layer answers. A positive value is the new plan id, -2 means
            // the name is already taken, and any other value is treated as a generic failure.
            int resultTestPlanId = -1;
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Filled by reading the plan back after the save, so the response reflects what was
            // stored.
            List<SamplePlanTestPointModel> samplePlanTestPointsList = new List<SamplePlanTestPointModel>();

            // Default reply of id -1 with no test points. It is returned unchanged only if an
            // exception was logged without text.
            SaveSamplePlanModel saveSamplePlanModel = new SaveSamplePlanModel() { SamplePlanId = -1, TestPoints = new List<SamplePlanTestPointModel>() };
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // Names of up to 100 characters pass and 101 characters fail. A null name throws
                // NullReferenceException here, which the general catch reports.
                if (samplePlanModel.TestPlanName.Length > 100)
                {
                    throw new FaultException(Messages.TestPlanMaxLengthErrorMessage);
                }


                SamplePlan samplePlan = new SamplePlan();

                // The data layer must confirm that every requested test point sits under a single
                // level-one location; otherwise nothing is written.
                if (!samplePlan.AreAllTestPointFromSameLevelOneLocation((from t in samplePlanModel.TestPoints select t.TestPointId).ToList()))
                {
                    throw new FaultException(Messages.NotAllTestPointFromOneLocation);
                }

                // These values are written into the caller's model object, and later steps depend
                // on them. SaveSamplePlanMappingDetails reads OrganizationId and CreatedBy from
                // the same instance when it writes mappings and the schedule after this method
                // returns.
                samplePlanModel.OrganizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                samplePlanModel.CreatedBy = workFlowData.UserId.HasValue ? workFlowData.UserId.Value : 0;

                // The plant id comes from the first test point. An empty TestPoints list makes
                // FirstOrDefault return null, so the property access throws and the error is
                // reported through the general catch.
                resultTestPlanId = samplePlan.SaveSamplePlanData(this.ConvertListSamplePlanModelToTestPlanMaster(samplePlanModel), samplePlanModel.TestPoints.FirstOrDefault().PlantId);

                if (resultTestPlanId > 0)
                {
                    // Writes the plan's test points, ordered by their Order value, before they are
                    // read back.
                    this.SaveSamplePlanTestPointDetails(samplePlanModel, resultTestPlanId);
                    // The read-back goes through the data layer for this organization and the new
                    // id. Order is cast to int for the model, and the stored location name fills
                    // HierarchicalLocationName.
                    samplePlanTestPointsList = (from x in samplePlan.GetTestPointsMappedListToSamplePlan(samplePlanModel.OrganizationId, resultTestPlanId)
                                                select new SamplePlanTestPointModel()
                                                {
                                                    TestPointId = x.TestPointId,
                                                    TestPointName = x.TestPointName,
                                                    Status = x.Status,
                                                    Order = (int)x.Order,
                                                    TestPointLocationId = x.TestPointLocationId,
                                                    IsRandom = x.IsRandom,
                                                    SamplePlanName = x.SamplePlanName,
                                                    HierarchicalLocationName = x.TestPointLocationName,
                                                    AssociatedTestTypeName = x.AssociatedTestTypeName,
                                                    PlantId = x.PlantId
                                                }).ToList();
                    // Only a successful save replaces the -1 default.
                    saveSamplePlanModel.SamplePlanId = resultTestPlanId;
                    saveSamplePlanModel.TestPoints = samplePlanTestPointsList;

                }
                else
                {
                    // A -2 from the data layer becomes the unique-name message. Any other
                    // non-positive result throws a FaultException with no message of its own.
                    if (resultTestPlanId == -2)
                    {
                        throw new FaultException(Messages.SamplePlan_ErrMsgForUniqueName);
                    }

                    throw new FaultException();
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                // The logger's return value decides whether a fault is raised and supplies its
                // text.
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanDetails");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return saveSamplePlanModel;
        }


        /// <summary>
        /// Add SamplePlan details
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// addSamplePlanModel
        /// </param>
        /// <returns>
        /// saveSamplePlanModel
        /// </returns>
        public SaveSamplePlanModel AddSamplePlanDetails(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel)
        {
            // Stays -1 unless the data layer creates the plan. The codes are read the same way as
            // in SaveSamplePlanDetails.
            int resultTestPlanId = -1;
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<SamplePlanTestPointModel> samplePlanTestPointsList = new List<SamplePlanTestPointModel>();
            // Default reply of id -1 with no test points. It is returned without a fault when no
            // plan could be built and no ids were rejected.
            SaveSamplePlanModel saveSamplePlanModel = new SaveSamplePlanModel() { SamplePlanId = -1, TestPoints = new List<SamplePlanTestPointModel>() };
            // Each string lists rejected ids. A non-empty string becomes the client's error text
            // even though a plan may already have been created from the valid ids.
            string invalidUserIds = string.Empty;
            string invalidTPIds = string.Empty;
            // Created before the try; the test-point validation below uses it.
            TestPoint tstPntObject = new TestPoint();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // Same 100-character limit as SaveSamplePlanDetails. A null name throws here and
                // is reported through the general catch.
                if (addSamplePlanModel.TestPlanName.Length > 100)
                {
                    throw new FaultException(Messages.TestPlanMaxLengthErrorMessage);
                }

                SamplePlan samplePlanObject = new SamplePlan();

                List<int> tstPntList = new List<int>();
                // Collects the requested test point ids as ints, in request order, for the
                // existence check.
                foreach (SamplePlanTestPointAddModel x in addSamplePlanModel.TestPointIds)
                {
                    tstPntList.Add(Convert.ToInt32(x.TestPointId));
                }

                List<int> validTstPntList;
                List<int> invalidIds;
                // Splits the ids into those that exist, returned in validTstPntList, and a string
                // naming those that do not.
                invalidTPIds = tstPntObject.GetInvalidTPIds(tstPntList, out validTstPntList, out invalidIds);

                // The single-location rule is applied only to the valid ids and is skipped when
                // none are valid.
                if (validTstPntList.Count > 0 && !samplePlanObject.AreAllTestPointFromSameLevelOneLocation(validTstPntList))
                {
                    throw new FaultException(Messages.NotAllTestPointFromOneLocation);
                }
                
                // Records the invalid-test-point text but carries on. The plan can still be
                // created from the valid ids, and the fault is raised at the end. Example: ids 3
                // and 4 with 4 unknown create a plan with test point 3, then fault with a message
                // naming 4.
                if (!string.IsNullOrEmpty(invalidTPIds))
                {
                    errorMessage = string.Format("{0}, Test Point ID:" + invalidTPIds, Messages.DataMigration_InvalidValue);
                }
                // Written into the caller's model, which AddSamplePlan reads again after this
                // method returns.
                addSamplePlanModel.OrganizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                addSamplePlanModel.CreatedBy = workFlowData.UserId.HasValue ? workFlowData.UserId.Value : 0;
                List<int> validUserIds;
                // Splits the assigned users the same way: valid ids come back through the out
                // list, and invalid ones come back as a string.
                invalidUserIds = samplePlanObject.GetInvalidUserIds(addSamplePlanModel.AssignedUserIDsList, out validUserIds);
                // A plan is created only when at least one valid user and one valid test point
                // remain. Otherwise the reply keeps id -1. If no ids were rejected either, for
                // example when both lists were empty, the method returns that -1 without a fault.
                if (validUserIds.Count > 0 && validTstPntList.Count > 0)
                {
                    // From here on, the caller's model holds only the valid users and test points.
                    // The mapping, schedule and user steps that AddSamplePlan runs afterwards
                    // therefore work with these narrowed lists.
                    addSamplePlanModel.AssignedUserIDsList = validUserIds;
                    List<SamplePlanTestPointAddModel> tstPntObjList = new List<SamplePlanTestPointAddModel>();
                    foreach (int item in validTstPntList)
                    {

                        // Rebuilds the list in the order of validTstPntList, taking the first
                        // request entry whose id matches. Its Order and IsRandom values come along
                        // unchanged.
                        tstPntObjList.Add(addSamplePlanModel.TestPointIds.First(a => a.TestPointId == item));
                    }
                    // Replaces the request's list on the same model object that the caller holds.
                    addSamplePlanModel.TestPointIds = tstPntObjList;

                    // The plan row is built without an id or randomization fields (see the
                    // converter). The result codes are read the same way as in
                    // SaveSamplePlanDetails.
                    resultTestPlanId = samplePlanObject.AddSamplePlanData(this.ConvertListAddSamplePlanModelToTestPlanMaster(addSamplePlanModel));
                    if (resultTestPlanId > 0)
                    {
                        // Writes the narrowed test-point list, sorted by Order.
                        this.AddSamplePlanTestPointDetails(addSamplePlanModel, resultTestPlanId);

                        samplePlanTestPointsList = (from x in samplePlanObject.GetTestPointsMappedListToSamplePlan(addSamplePlanModel.OrganizationId, resultTestPlanId)
                                                    select new SamplePlanTestPointModel()
                                                    {
                                                        TestPointId = x.TestPointId,
                                                        TestPointName = x.TestPointName,
                                                        Status = x.Status,
                                                        Order = (int)x.Order,
                                                        TestPointLocationId = x.TestPointLocationId,
                                                        IsRandom = x.IsRandom,
                                                        SamplePlanName = x.SamplePlanName,
                                                        HierarchicalLocationName = x.TestPointLocationName,
                                                        AssociatedTestTypeName = x.AssociatedTestTypeName,
                                                        PlantId = x.PlantId
                                                    }).ToList();
                        saveSamplePlanModel.SamplePlanId = resultTestPlanId;
                        saveSamplePlanModel.TestPoints = samplePlanTestPointsList;
                    }
                    else
                    {
                        if (resultTestPlanId == -2)
                        {
                            throw new FaultException(Messages.SamplePlan_ErrMsgForUniqueName);
                        }

                        throw new FaultException();
                    }
                }

                // When both kinds of ids were rejected, this user message replaces the earlier
                // test-point message, so the client hears about only one of them.
                if (!string.IsNullOrEmpty(invalidUserIds))
                {
                    errorMessage = string.Format("{0}, User ID:" + invalidUserIds, Messages.DataMigration_InvalidValue);
                }
            }
            catch (FaultException ex)
            {
                // Text already set from rejected ids takes priority. The caught fault is logged,
                // and its text used, only when no message is pending, so the client sees the
                // invalid-id message rather than the later fault.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.AddSamplePlanDetails");
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions replace any pending invalid-id text with the logger's
                // result or the resource fallback.
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.AddSamplePlanDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return saveSamplePlanModel;
        }

        /// <summary>
        /// Update SamplePlan details
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// saveSamplePlanModel
        /// </returns>

        public SaveSamplePlanModel UpdateSamplePlanDetails(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel)
        {
            // Follows the same validation and narrowing steps as AddSamplePlanDetails, on the
            // model that UpdateSamplePlan passes in.
            int resultTestPlanId = -1;
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<SamplePlanTestPointModel> samplePlanTestPointsList = new List<SamplePlanTestPointModel>();
            SaveSamplePlanModel saveSamplePlanModel = new SaveSamplePlanModel() { SamplePlanId = -1, TestPoints = new List<SamplePlanTestPointModel>() };
            string invalidUserIds = "";
            string invalidTPIds = string.Empty;
            try
            {
                // Created inside the try here, unlike in AddSamplePlanDetails.
                TestPoint tstPntObject = new TestPoint();
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // Same 100-character name limit; a null name throws and is reported through the
                // general catch.
                if (addSamplePlanModel.TestPlanName.Length > 100)
                {
                    throw new FaultException(Messages.TestPlanMaxLengthErrorMessage);
                }

                SamplePlan samplePlanObject = new SamplePlan();
                List<int> tstPntList = new List<int>();
                foreach (SamplePlanTestPointAddModel x in addSamplePlanModel.TestPointIds)
                {
                    tstPntList.Add(Convert.ToInt32(x.TestPointId));
                }

                List<int> validTstPntList;
                List<int> invalidIds;
                // Splits the requested test point ids into existing ones and a string naming the
                // rest.
                invalidTPIds = tstPntObject.GetInvalidTPIds(tstPntList, out validTstPntList, out invalidIds);

                // The single-location rule is checked only over the ids that exist.
                if (validTstPntList.Count > 0 && !samplePlanObject.AreAllTestPointFromSameLevelOneLocation(validTstPntList))
                {
                    throw new FaultException(Messages.NotAllTestPointFromOneLocation);
                }



                // Written into the caller's model, which UpdateSamplePlan reads after this method
                // returns.
                addSamplePlanModel.OrganizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                addSamplePlanModel.CreatedBy = workFlowData.UserId.HasValue ? workFlowData.UserId.Value : 0;
                List<int> validUserIds;
                invalidUserIds = samplePlanObject.GetInvalidUserIds(addSamplePlanModel.AssignedUserIDsList, out validUserIds);
                // Same gate as in AddSamplePlanDetails: at least one valid user and one valid test
                // point must remain, otherwise the reply keeps id -1.
                if (validUserIds.Count > 0 && validTstPntList.Count > 0)
                {
                    // The narrowed user and test-point lists replace the request's lists on the
                    // caller's object.
                    addSamplePlanModel.AssignedUserIDsList = validUserIds;
                    List<SamplePlanTestPointAddModel> tstPntObjList = new List<SamplePlanTestPointAddModel>();
                    foreach (int item in validTstPntList)
                    {

                        tstPntObjList.Add(addSamplePlanModel.TestPointIds.First(a => a.TestPointId == item));
                    }
                    addSamplePlanModel.TestPointIds = tstPntObjList;

                    // The plan row is written through AddSamplePlanData and the test points
                    // through AddSamplePlanTestPointDetails, the same calls AddSamplePlanDetails
                    // makes. The id returned is whatever that call answers.
                    resultTestPlanId = samplePlanObject.AddSamplePlanData(this.ConvertListAddSamplePlanModelToTestPlanMaster(addSamplePlanModel));
                    if (resultTestPlanId > 0)
                    {
                        this.AddSamplePlanTestPointDetails(addSamplePlanModel, resultTestPlanId);

                        samplePlanTestPointsList = (from x in samplePlanObject.GetTestPointsMappedListToSamplePlan(addSamplePlanModel.OrganizationId, resultTestPlanId)
                                                    select new SamplePlanTestPointModel()
                                                    {
                                                        TestPointId = x.TestPointId,
                                                        TestPointName = x.TestPointName,
                                                        Status = x.Status,
                                                        Order = (int)x.Order,
                                                        TestPointLocationId = x.TestPointLocationId,
                                                        IsRandom = x.IsRandom,
                                                        SamplePlanName = x.SamplePlanName,
                                                        HierarchicalLocationName = x.TestPointLocationName,
                                                        AssociatedTestTypeName = x.AssociatedTestTypeName,
                                                        PlantId = x.PlantId
                                                    }).ToList();
                        saveSamplePlanModel.SamplePlanId = resultTestPlanId;
                        saveSamplePlanModel.TestPoints = samplePlanTestPointsList;
                    }
                    else
                    {
                        // A -2 result becomes the unique-name message; any other non-positive
                        // result becomes a generic fault.
                        if (resultTestPlanId == -2)
                        {
                            throw new FaultException(Messages.SamplePlan_ErrMsgForUniqueName);
                        }

                        throw new FaultException();
                    }
                }
                
                // The order differs from AddSamplePlanDetails. Here the test-point message is
                // assigned last, so when both kinds of ids were rejected the client sees the
                // test-point one.
                if (!string.IsNullOrEmpty(invalidUserIds))
                {
                    errorMessage = string.Format("{0}, User ID:" + invalidUserIds, Messages.DataMigration_InvalidValue);
                }
                if (!string.IsNullOrEmpty(invalidTPIds))
                {
                    errorMessage = string.Format("{0}, Test Point ID:" + invalidTPIds, Messages.DataMigration_InvalidValue);
                }

            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.UpdateSamplePlanDetails");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.UpdateSamplePlanDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return saveSamplePlanModel;
        }
        #endregion
        #region To Check If the Test Plan Name is Unique

        /// <summary>
        /// To check If test plan name is unique while editing
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="testPlanId"></param>
        /// <param name="testPlanName"></param>
        public void IsTestPlanNameUnique(MessageDetail messageDetails, string language, int testPlanId, string testPlanName, int plantId)
        {
            // Validates a proposed plan name without writing anything. The answer is the absence
            // or presence of a fault.
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // The organization must be present, because Value throws otherwise and that is
                // reported as DataServiceException.
                int organizationId = workFlowData.OrganizationId.Value;
                // Null or empty names skip the length check and go to the uniqueness query as they
                // are. Names of 101 characters or more are rejected.
                if (!string.IsNullOrEmpty(testPlanName) && testPlanName.Length > 100)
                {
                    throw new FaultException(Messages.TestPlanMaxLengthErrorMessage);
                }

                SamplePlan samplePlanObject = new SamplePlan();
                // The data layer decides uniqueness from the organization, plan id, name and plant
                // together.
                bool isUnique = samplePlanObject.IsTestPlanNameUnique(organizationId, testPlanId, testPlanName,plantId);

                if (!isUnique)
                {
                    // The method returns nothing, so a duplicate name is signalled only by this
                    // fault. It reaches the client as DataServiceException with the unique-name
                    // text.
                    throw new FaultException(Messages.SamplePlan_ErrMsgForUniqueName);
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanDetails");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }
        }
        #endregion

        #region Save SamplePlan Mapping Details

        /// <summary>
        /// Save SamplePlan details with Mapped TestPoints and users
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="samplePlanModel">
        /// user model
        /// </param>
        /// <param name="LocationPlantArray">
        /// location plant array
        /// </param>
        /// <returns>
        /// true: if saved successfully
        /// </returns>
        public bool SaveSamplePlanMappingDetails(MessageDetail messageDetails, string language, ListSamplePlanModel samplePlanModel, int[] LocationPlantArray = null)
        {
            // Writes a plan from the edit model in stages, and later stages read values that
            // earlier ones store on samplePlanModel, so the order below matters.
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Becomes true only after the plan, its test-point mappings and its user mappings have
            // all been written.
            bool success = false;
            // Matches any one of %, <, > or ~ anywhere in the name. Example: "Plan<1>" is rejected
            // and "Plan 1" passes.
            Regex regex = new Regex("[%<>~]");

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                // Checked before the length test so that a null name gets the invalid-value text
                // instead of a null reference error.
                if (string.IsNullOrEmpty(samplePlanModel.TestPlanName))
                {
                    throw new FaultException(string.Format("{0}, TestPlanName", Messages.DataMigration_InvalidValue));
                }

                // Names over 100 characters and names with a forbidden character get the same
                // message.
                if (samplePlanModel.TestPlanName.Length > 100 || regex.IsMatch(samplePlanModel.TestPlanName))
                {
                    throw new FaultException(string.Format("{0}, TestPlanName", Messages.DataMigration_InvalidValue));
                }

                Locations locObject = new Locations();

                // The plant time zone comes from the first test point's plant, and OrganizationId
                // must be present. An empty TestPoints list throws here. This is the zone used
                // later to turn the schedule's wall-clock times into UTC.
                string palnt = locObject.GetPlantTZForLocation(workFlowData.OrganizationId.Value, samplePlanModel.TestPoints[0].PlantId);
                TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(palnt);


                // Runs the workflow checks again, writes the plan row and test points, and stores
                // the organization and creator in samplePlanModel for the steps below. If it
                // fails, it throws a WebFaultException, which is a FaultException and therefore
                // lands in the first catch of this method.
                int testPlanId = this.SaveSamplePlanDetails(messageDetails, language, samplePlanModel).SamplePlanId;
                // The schedule step reads TestPlanId from the model, so the id must be stored
                // before that call.
                samplePlanModel.TestPlanId = testPlanId;
                // Writes the test-point mapping rows. A false answer aborts with a generic fault
                // before any schedule or user rows are written.
                if (this.ConvertSamplePlanTstPtModelToTstPlanTstPtMapping(samplePlanModel, testPlanId))
                {
                    // A schedule is written only when the plan has scheduling on and the request
                    // came from the schedule button; otherwise any schedule in the model is
                    // ignored.
                    if (samplePlanModel.IsScheduleApplicable && samplePlanModel.SaveOnScheduleBtn)
                    {
                        this.SaveSamplePlanSchedule(samplePlanModel, timeZone);
                    }

                    // User mappings are written last, with the caller's location/plant array
                    // passed through.
                    if (!this.ConvertSamplePlanTstPtModelToTstPlanUserMapping(samplePlanModel, testPlanId, LocationPlantArray))
                    {
                        throw new FaultException();
                    }

                    success = true;
                }
                else
                {
                    throw new FaultException();
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanMappingDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // When the logger returns nothing, a nested WebFaultException<MessageDetail>,
                    // such as one from SaveSamplePlanDetails, still supplies the text carried in
                    // its Detail. Any other fault gets the resource fallback.
                    WebFaultException<MessageDetail> messageDetail = ex as WebFaultException<MessageDetail>;
                    errorMessage = messageDetail == null ? Messages.ApplicationData_GetApplicationData : messageDetail.Detail.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanMappingDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // Unexpected errors get the resource fallback when the logger returns no text.
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return success;
        }

        /// <summary>
        /// Add SamplePlan
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// test plan id
        /// </returns>
        public int AddSamplePlan(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Starts as the id sent in the request and is replaced by the new id on success. It is
            // returned as is only when an exception was logged with no text.
            int returnResult = addSamplePlanModel.TestPlanId;
            // Same forbidden-character rule as SaveSamplePlanMappingDetails.
            Regex regex = new Regex("[%<>~]");
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);


                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                if (string.IsNullOrEmpty(addSamplePlanModel.TestPlanName))
                {
                    throw new FaultException(string.Format("{0}, TestPlanName", Messages.DataMigration_InvalidValue));
                }

                if (addSamplePlanModel.TestPlanName.Length > 100 || regex.IsMatch(addSamplePlanModel.TestPlanName))
                {
                    throw new FaultException(string.Format("{0}, TestPlanName", Messages.DataMigration_InvalidValue));
                }
                // Blank or whitespace descriptions skip the check. Otherwise 140 characters pass
                // and 141 are rejected.
                if (!string.IsNullOrWhiteSpace(addSamplePlanModel.TestPlanDescription) && addSamplePlanModel.TestPlanDescription.Length > 140)
                {
                    throw new FaultException(string.Format("{0}, TestPlanDescription", Messages.DataMigration_InvalidValue));
                }

                Locations locObject = new Locations();

                // The plant zone comes from the first TestPointIds entry, read before invalid ids
                // are filtered out. An empty list throws here.
                string palnt = locObject.GetPlantTZForLocation(workFlowData.OrganizationId.Value, addSamplePlanModel.TestPointIds[0].PlantId);
                TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(palnt);

                // AddSamplePlanDetails throws its own fault on failure, or answers -1 when no valid
                // user or test point remains. On success it returns the new id, which the mapping,
                // schedule and user steps below depend on.
                int testPlanId = this.AddSamplePlanDetails(messageDetails, language, addSamplePlanModel).SamplePlanId;
                // With -1 the mapping, schedule and user steps are all skipped. This generic fault
                // is reported as DataServiceException unless a step changed statusCode.
                if (testPlanId <= 0)
                {
                    throw new FaultException();
                }

                // Stored on the model because the schedule step reads the plan id from it.
                addSamplePlanModel.TestPlanId = testPlanId;
                // By now AddSamplePlanDetails has narrowed TestPointIds and AssignedUserIDsList to
                // valid ids on this same object, so only those are mapped.
                if (this.ConvertAddSamplePlanTstPtModelToTstPlanTstPtMapping(addSamplePlanModel, testPlanId))
                {
                    if (addSamplePlanModel.IsScheduleApplicable && addSamplePlanModel.SaveOnScheduleBtn)
                    {
                        // Wall-clock schedule times are converted to UTC with the plant's time
                        // zone found above.
                        this.AddSamplePlanSchedule(addSamplePlanModel, timeZone);
                    }

                    // Users are mapped without a location/plant array here; a false answer aborts
                    // with a generic fault.
                    if (!this.ConvertSamplePlanTstPtModelToTstPlanAddUserMapping(addSamplePlanModel, testPlanId))
                    {
                        throw new FaultException();
                    }

                    // The id stored on the model a few lines up becomes the return value.
                    returnResult = addSamplePlanModel.TestPlanId;
                }
                else
                {
                    throw new FaultException();
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanMappingDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    WebFaultException<MessageDetail> messageDetail = ex as WebFaultException<MessageDetail>;
                    errorMessage = messageDetail == null ? Messages.ApplicationData_GetApplicationData : messageDetail.Detail.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanMappingDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return returnResult;
        }

        /// <summary>
        /// Update SamplePlan
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// true: if saved successfully
        /// </returns>
        public bool UpdateSamplePlan(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel)
        {
            // Same staged write as AddSamplePlan, but driven by UpdateSamplePlanDetails and
            // UpdateSamplePlanSchedule.
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Set to true only after the mapping and user steps both succeed.
            bool success = false;
            Regex regex = new Regex("[%<>~]");

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);


                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                if (string.IsNullOrEmpty(addSamplePlanModel.TestPlanName))
                {
                    throw new FaultException(string.Format("{0}, TestPlanName", Messages.DataMigration_InvalidValue));
                }

                if (addSamplePlanModel.TestPlanName.Length > 100 || regex.IsMatch(addSamplePlanModel.TestPlanName))
                {
                    throw new FaultException(string.Format("{0}, TestPlanName", Messages.DataMigration_InvalidValue));
                }
                // Same description limit: whitespace is skipped, and 141 characters or more are
                // rejected.
                if (!string.IsNullOrWhiteSpace(addSamplePlanModel.TestPlanDescription) && addSamplePlanModel.TestPlanDescription.Length > 140)
                {
                    throw new FaultException(string.Format("{0}, TestPlanDescription", Messages.DataMigration_InvalidValue));
                }

                Locations locObject = new Locations();

                // The plant zone comes from the first TestPointIds entry; an empty list throws
                // here.
                string palnt = locObject.GetPlantTZForLocation(workFlowData.OrganizationId.Value, addSamplePlanModel.TestPointIds[0].PlantId);
                TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(palnt);


                // Unlike AddSamplePlan, the returned id is not checked here. Whatever
                // UpdateSamplePlanDetails answers, including the -1 default, is stored on the
                // model and passed to the mapping step.
                int testPlanId = this.UpdateSamplePlanDetails(messageDetails, language, addSamplePlanModel).SamplePlanId;
                addSamplePlanModel.TestPlanId = testPlanId;
                // Mapping rows are built from the TestPointIds list that UpdateSamplePlanDetails
                // narrowed to valid ids.
                if (this.ConvertUpdateSamplePlanTstPtModelToTstPlanTstPtMapping(addSamplePlanModel, testPlanId))
                {
                    if (addSamplePlanModel.IsScheduleApplicable && addSamplePlanModel.SaveOnScheduleBtn)
                    {
                        // Same schedule gate as the other composite methods, using
                        // UpdateSamplePlanSchedule with the plant's zone.
                        this.UpdateSamplePlanSchedule(addSamplePlanModel, timeZone);
                    }

                    // Shares the user-mapping converter with AddSamplePlan.
                    if (!this.ConvertSamplePlanTstPtModelToTstPlanAddUserMapping(addSamplePlanModel, testPlanId))
                    {
                        throw new FaultException();
                    }

                    success = true;
                }
                else
                {
                    throw new FaultException();
                }
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanMappingDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    WebFaultException<MessageDetail> messageDetail = ex as WebFaultException<MessageDetail>;
                    errorMessage = messageDetail == null ? Messages.ApplicationData_GetApplicationData : messageDetail.Detail.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanMappingDetails");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return success;
        }
        #endregion

        /// <summary>
        /// This method saves bactch edit status of sample plan
        /// </summary>
        /// <param name="samplePlanIds">
        /// collection of test plan ids
        /// </param>
        /// <param name="updatedStatus">
        /// status to update
        /// </param>
        /// <param name="messageDetails">
        /// message details
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// true: if saved succefully
        /// </returns>
        public bool SaveSamplePlanBatchEditStatus(List<int> samplePlanIds, int updatedStatus, MessageDetail messageDetails, string language)
        {
            // Starts false. The method has no fault block, so false covers both a non-positive
            // result and any logged exception, including an unknown workflow.
            bool resultStatus = false;
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                SamplePlan sampStatus = new SamplePlan();
                // The organization must be present, because Value throws otherwise. Any positive
                // count from the data layer counts as success, and 0 or less gives false.
                int status = sampStatus.SaveBatchEditSamplePlanStatus(samplePlanIds, updatedStatus, workFlowData.OrganizationId.Value);

                if (status > 0)
                {
                    resultStatus = true;
                }
                else
                {
                    resultStatus = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, faults included, are only logged here, and the caller receives
                // false.
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SaveSamplePlanBatchEditStatus");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// This method checks if there are any active test points for the current Plan
        /// </summary>
        /// <param name="sampleplanIds">list of sampleplan id</param>
        /// <param name="messageDetails">message details</param>
        /// <returns>returns boolean value of resul status</returns>
        public bool CheckActiveTestPointsForTestPlan(List<int> sampleplanIds, MessageDetail messageDetails)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Sets no locale, unlike most methods. Any failure is logged and the method answers
            // false, so false can mean either a negative answer or an error.
            bool resQuery = false;

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                SamplePlan samplePlanService = new SamplePlan();
                // The answer comes straight from the data layer for the given plan ids and the
                // workflow's organization.
                resQuery = samplePlanService.CheckActiveTestPointsForTestPlan(sampleplanIds, workFlowData.OrganizationId.Value);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.CheckActiveTestPointsForTestPlan");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            return resQuery;
        }

        /// <summary>
        /// Passes the plan ids and the workflow's organization to the data-layer check of the same
        /// name and returns its answer. Like CheckActiveTestPointsForTestPlan, it sets no locale,
        /// has no fault block, and answers false after any logged exception.
        /// </summary>
        public bool CheckTestPointsForMultipleLocation(List<int> sampleplanIds, MessageDetail messageDetails)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            bool resQuery = false;

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                SamplePlan samplePlanService = new SamplePlan();
                resQuery = samplePlanService.CheckTestPointsForMultipleLocation(sampleplanIds, workFlowData.OrganizationId.Value);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.CheckActiveTestPointsForTestPlan");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            return resQuery;
        }


        #region Private Methods

        /// <summary>
        /// Convert Entity To List SamplePlan Model To View Or EditSample Plan
        /// </summary>
        /// <param name="samplePlanEntity">
        /// consist of SamplePlan Entity
        /// </param>
        /// <param name="timeZone">
        /// timeZone
        /// </param>
        /// <returns>
        /// sampleplanModel
        /// </returns>
        private ListSamplePlanModel ConvertEntityToListSamplePlanModelToViewOrEditSamplePlan(ListSamplePlanEntity samplePlanEntity, TimeZoneInfo timeZone)
        {
            // Builds the full view/edit model for one plan. Scalar fields are copied, stored UTC
            // dates are shifted into timeZone, and assigned users are flattened into three shapes.
            // The schedule is converted when present, and test points are mapped together with
            // their test methods.
            ListSamplePlanModel samplePlanModel = new ListSamplePlanModel();
            // Initialized empty so the user loop below can append; a plan with no users keeps
            // these collections empty rather than null.
            samplePlanModel.AssignedUsers = new List<ListAssignedUsersModel>();
            samplePlanModel.AssignUserList = string.Empty;
            samplePlanModel.AllAssignedUsers = new List<string>();
            samplePlanModel.OrganizationId = samplePlanEntity.OrganizationId;
            samplePlanModel.TestPlanId = samplePlanEntity.TestPlanId;
            samplePlanModel.TestPlanName = samplePlanEntity.TestPlanName;
            samplePlanModel.TestPlanDescription = samplePlanEntity.TestPlanDescription;
            samplePlanModel.TestPlanStatus = samplePlanEntity.TestPlanStatus;
            // Schedule pattern codes 0 to 3 map to localized labels. Any other value leaves
            // TestPlanSchedulePattern unassigned, whereas the listing converter gives an empty
            // string for the same case.
            if (samplePlanEntity.TestPlanSchedulePattern == 0)
            {
                samplePlanModel.TestPlanSchedulePattern = Messages.SamplePlan_NoSchedule;
            }
            else if (samplePlanEntity.TestPlanSchedulePattern == 1)
            {
                samplePlanModel.TestPlanSchedulePattern = Messages.SamplePlan_DailySchedule;
            }
            else if (samplePlanEntity.TestPlanSchedulePattern == 2)
            {
                samplePlanModel.TestPlanSchedulePattern = Messages.SamplePlan_WeeklySchedule;
            }
            else if (samplePlanEntity.TestPlanSchedulePattern == 3)
            {
                samplePlanModel.TestPlanSchedulePattern = Messages.SamplePlan_MonthlySchedule;
            }
            samplePlanModel.TestPlanVersion = samplePlanEntity.TestPlanVersion;
            // CreatedDate is converted unconditionally. The two optional dates below are converted
            // only when set and are otherwise left unassigned.
            samplePlanModel.CreatedDate = TimeZoneInfo.ConvertTimeFromUtc(samplePlanEntity.CreatedDate, timeZone);
            if (samplePlanEntity.NextScheduledDate.HasValue)
            {
                samplePlanModel.NextScheduledDate = TimeZoneInfo.ConvertTimeFromUtc((DateTime)samplePlanEntity.NextScheduledDate, timeZone);
            }
            if (samplePlanEntity.LastSyncDate.HasValue)
            {
                samplePlanModel.LastSyncDate = TimeZoneInfo.ConvertTimeFromUtc((DateTime)samplePlanEntity.LastSyncDate, timeZone);
            }

            // Copied from the entity, then overwritten below by the number of users actually
            // listed.
            samplePlanModel.AssignedUsersCount = samplePlanEntity.AssignedUsersCount;
            // Each user lands in three places: AssignedUsers with id and name, AllAssignedUsers
            // with the name only, and AssignUserList as part of one comma-separated string.
            foreach (ListAssignedUsersEntity item in samplePlanEntity.AssignedUsers)
            {
                ListAssignedUsersModel assignedUser = new ListAssignedUsersModel();
                assignedUser.UserId = item.UserId;
                assignedUser.UserName = item.UserName;
                samplePlanModel.AssignedUsers.Add(assignedUser);
                samplePlanModel.AllAssignedUsers.Add(item.UserName);
                // The first name goes in alone, and later names are appended after ", ". For users
                // A, B and C the string ends as "A, B, C".
                if (samplePlanModel.AssignUserList == "")
                {
                    samplePlanModel.AssignUserList = item.UserName + samplePlanModel.AssignUserList;
                }
                else
                {
                    samplePlanModel.AssignUserList = samplePlanModel.AssignUserList + ", " + item.UserName;
                }
                
            }

            // The count shown is the length of the assigned-user list, not the stored count.
            samplePlanModel.AssignedUsersCount = samplePlanModel.AssignedUsers.Count;
            samplePlanModel.IsRandomizationApplicable = samplePlanEntity.IsRandomizationApplicable;
            samplePlanModel.IsScheduleApplicable = samplePlanEntity.IsScheduleApplicable;
            // Schedule details are converted only when scheduling is on and a definition exists;
            // otherwise ScheduleForSamplePlan is left unassigned.
            if (samplePlanEntity.IsScheduleApplicable && samplePlanEntity.ScheduleForSamplePlan != null)
            {
                samplePlanModel.ScheduleForSamplePlan = this.ConvertSamplePlanScheduleDefinitionToTstPtModel(samplePlanEntity.ScheduleForSamplePlan, samplePlanEntity.ScheduleDates, samplePlanEntity.TestPlanName, samplePlanEntity.ScheduleWeeklyPattern, timeZone);
            }
            // No-repeat and random-point values are kept only for randomized plans; otherwise they
            // are set to false and 0.
            if (samplePlanEntity.IsRandomizationApplicable)
            {
                samplePlanModel.IsNoRepeat = samplePlanEntity.IsNoRepeat;
                samplePlanModel.RandomPointCount = samplePlanEntity.RandomPointCount;
            }
            else
            {
                samplePlanModel.IsNoRepeat = false;
                samplePlanModel.RandomPointCount = 0;
            }

            samplePlanModel.TestPoints = new List<SamplePlanTestPointModel>();
            // AsParallel without AsOrdered does not promise that the output keeps the input order,
            // so consumers should rely on each test point's Order field rather than its list
            // position. Each test point also gets its test methods, with thresholds as strings,
            // and a comma-joined list of method names.
            samplePlanModel.TestPoints = (from x in ((samplePlanEntity.TestPoints).ToList()).AsParallel()
                                          select new SamplePlanTestPointModel()
                                          {
                                              TestPointId = x.TestPointId,
                                              TestPointName = x.TestPointName,
                                              Description = x.Description,
                                              TestPointVersion = x.TestPointVersion,
                                              Order = x.Order,
                                              Status = x.Status,
                                              TestPointLocationId = x.TestPointLocationId,
                                              TestPointLocationName = x.TestPointLocationName,
                                              HierarchicalLocationName = x.TestPointLocationName,
                                              IsRandom = x.IsRandom,
                                              LocationStatus = x.TestPointLocationStatus,
                                              SamplePlanName = x.AssociatedSamplePlanName,
                                              AssociatedTestTypeName = this.getAllAssociatedTestType(x.TestMethods),
                                              TestMethods = x.TestMethods.Select(m => new ListTestMethodModel { TestPointId = x.TestPointId, TestPointName = x.TestPointName, TestMethodId = m.TestMethodId, TestMethodName = m.TestMethodName, PassThreshold = Convert.ToString(m.PassThreshold), FailThreshold = Convert.ToString(m.FailThreshold), IsThresholdOverridden = m.IsThresholdOverridden }).ToList(),
                                              PlantId = x.PlantId
                                          }).ToList();

            return samplePlanModel;
        }

        /// <summary>
        /// converts entityto model
        /// </summary>
        /// <param name="samplePlanEntities">sampleplanEntity</param>
        /// <param name="timeZone">timezone</param>
        /// <returns>sampleplanModel</returns>
        private List<ListSamplePlanModel> ConvertEntityToListSamplePlanModelForListing(List<ListSamplePlanEntity> samplePlanEntities, TimeZoneInfo timeZone)
        {
            // Builds one listing model per entity, in input order, with dates shifted from UTC
            // into timeZone; null optional dates stay null. Schedule codes 0 to 3 get localized
            // labels and any other code gets an empty string. The numeric code is kept in
            // TestPlanScheduleType.
            return (from x in samplePlanEntities
                    select new ListSamplePlanModel()
                    {
                        // Weekday flags are filled only for weekly plans (code 2) that carry a
                        // weekly pattern. The monthly order and pattern come from the schedule
                        // definition when one exists and are null otherwise.
                        OrganizationId = x.OrganizationId,
                        TestPlanId = x.TestPlanId,
                        TestPlanName = x.TestPlanName,
                        TestPlanStatus = x.TestPlanStatus,
                        AssignedUsersCount = x.AssignedUsersCount,
                        CreatedDate = TimeZoneInfo.ConvertTimeFromUtc(x.CreatedDate, timeZone),
                        NextScheduledDate = x.NextScheduledDate == null ? x.NextScheduledDate : TimeZoneInfo.ConvertTimeFromUtc((DateTime)x.NextScheduledDate, timeZone),
                        LastSyncDate = x.LastSyncDate == null ? x.LastSyncDate : TimeZoneInfo.ConvertTimeFromUtc((DateTime)x.LastSyncDate, timeZone),
                        TestPlanSchedulePattern = x.TestPlanSchedulePattern == 0 ? Messages.SamplePlan_NoSchedule : x.TestPlanSchedulePattern == 1 ? Messages.SamplePlan_DailySchedule : x.TestPlanSchedulePattern == 2 ? Messages.SamplePlan_WeeklySchedule : x.TestPlanSchedulePattern == 3 ? Messages.SamplePlan_MonthlySchedule : "",
                        AllAssignedUsers = x.UserName,
                        TestPlanScheduleType = x.TestPlanSchedulePattern,
                        ScheduleWeeklyPattern = x.TestPlanSchedulePattern == 2 && x.ScheduleWeeklyPattern != null ? ConvertSamplePlanSamplePlanScheduleDaysOfWeekToList(x.ScheduleWeeklyPattern) : null,
                        IsAssociatedToTestPoint = x.IsAssociatedToTestPoint,
                        AssignedTestPointsCount = x.AssignedTestPointsCount,
                        IsRandomizationApplicable = x.IsRandomizationApplicable,
                        ScheduleMonthlyOrder = x.ScheduleForSamplePlan == null ? null : x.ScheduleForSamplePlan.ScheduleMonthlyOrder,
                        ScheduleMonthlyPattern = x.ScheduleForSamplePlan == null ? null : x.ScheduleForSamplePlan.ScheduleMonthlyPattern,
                    }).ToList();
        }

        /// <summary>
        /// Converting view model to model
        /// </summary>
        /// <param name="samplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// Test plan master
        /// </returns>
        private TestPlanMaster ConvertListSamplePlanModelToTestPlanMaster(ListSamplePlanModel samplePlanModel)
        {
            // Maps the edit model to the plan row and stamps CreatedDate with the current UTC
            // time. No-repeat and random-point values are zeroed unless randomization is on.
            // Example: a model with randomization off and RandomPointCount 5 is saved with 0 and
            // false.
            return new TestPlanMaster
            {
                TestPlanId = samplePlanModel.TestPlanId,
                TestPlanTypeId = samplePlanModel.TestPlanTypeId,
                TestPlanName = samplePlanModel.TestPlanName,
                Description = samplePlanModel.TestPlanDescription,
                TestPlanVersion = samplePlanModel.TestPlanVersion,
                OrganizationId = samplePlanModel.OrganizationId,
                Status = samplePlanModel.TestPlanStatus,
                IsCurrent = samplePlanModel.IsCurrent,
                CreatedDate = DateTime.UtcNow,
                CreatedBy = samplePlanModel.CreatedBy,
                IsRandomizationApplicable = samplePlanModel.IsRandomizationApplicable,
                IsScheduleApplicable = samplePlanModel.IsScheduleApplicable,
                IsNoRepeat = samplePlanModel.IsRandomizationApplicable ? samplePlanModel.IsNoRepeat : false,
                RandomPointCount = samplePlanModel.IsRandomizationApplicable ? samplePlanModel.RandomPointCount : (short)(0),
            };
        }

        /// <summary>
        /// Converting view model to model
        /// </summary>
        /// <param name="addSamplePlanModel">
        /// sample plan Model
        /// </param>
        /// <returns>
        /// Test plan master
        /// </returns>
        private TestPlanMaster ConvertListAddSamplePlanModelToTestPlanMaster(ListAddSamplePlan addSamplePlanModel)
        {
            // Maps the add model to a plan row without a TestPlanId and without the randomization
            // or schedule fields. In this file those flags of an added plan reach the data layer
            // through the mapping steps instead. CreatedDate is the current UTC time.
            return new TestPlanMaster
            {
                TestPlanTypeId = addSamplePlanModel.TestPlanTypeId,
                TestPlanName = addSamplePlanModel.TestPlanName,
                Description = addSamplePlanModel.TestPlanDescription,
                TestPlanVersion = addSamplePlanModel.TestPlanVersion,
                OrganizationId = addSamplePlanModel.OrganizationId,
                Status = addSamplePlanModel.TestPlanStatus,
                IsCurrent = addSamplePlanModel.IsCurrent,
                CreatedDate = DateTime.UtcNow,
                CreatedBy = addSamplePlanModel.CreatedBy,

            };
        }

        /// <summary>
        /// Save Sample Plan Tst Pt Model To Tst Plan Tst Pt Mapping
        /// </summary>
        /// <returns>
        /// successfully stored
        /// </returns>
        /// <param name="samplePlanModel">Sample Plan Model</param>
        /// <param name="testPlanId">Test Plan Id</param>
        private bool ConvertSamplePlanTstPtModelToTstPlanTstPtMapping(ListSamplePlanModel samplePlanModel, int testPlanId)
        {
            // Builds one mapping row per test point in the model, tagged with the organization,
            // new plan id, plan version, creator and last editor. All rows are saved in one call,
            // and the boolean answer decides whether the caller carries on.
            SamplePlan data = new SamplePlan();
            List<TestPlanTestPointMapping> dataObj = new List<TestPlanTestPointMapping>();
            // IsRandom is kept only when the plan is randomized. Version and Order are narrowed to
            // short; in C#'s default unchecked context an Order of 40000 would become -25536.
            // AsParallel leaves the row order unspecified, which is why each row carries its own
            // Order.
            dataObj = (from x in ((samplePlanModel.TestPoints).AsParallel())
                       select new TestPlanTestPointMapping()
                       {
                           OrganizationId = samplePlanModel.OrganizationId,
                           TestPlanId = testPlanId,
                           TestPlanVersion = samplePlanModel.TestPlanVersion,
                           TestPointId = x.TestPointId,
                           TestPointVersion = (short)x.TestPointVersion,
                           Order = (short)x.Order,
                           IsRandom = samplePlanModel.IsRandomizationApplicable ? x.IsRandom : false,
                           CreatedBy = samplePlanModel.CreatedBy,
                           LastEditedBy = samplePlanModel.LastEditedBy
                       }).ToList();
            // A false answer makes the caller throw a generic fault before any schedule or user
            // rows are written.
            return data.SaveSamplePlanTestPointMappingData(dataObj);
        }

        /// <summary>
        /// Save Sample Plan Tst Pt Model To Tst Plan Tst Pt Mapping
        /// </summary>
        /// <returns>
        /// successfully stored
        /// </returns>
        /// <param name="addSamplePlanModel">addSamplePlan Model</param>
        /// <param name="testPlanId">Test Plan Id</param>
        private bool ConvertAddSamplePlanTstPtModelToTstPlanTstPtMapping(ListAddSamplePlan addSamplePlanModel, int testPlanId)
        {
            // Same row shape as the edit-model version, built from TestPointIds of the add model.
            // When AddSamplePlan calls it, that list already holds only the ids that passed
            // validation.
            SamplePlan data = new SamplePlan();
            List<TestPlanTestPointMapping> dataObj = new List<TestPlanTestPointMapping>();
            dataObj = (from x in ((addSamplePlanModel.TestPointIds).AsParallel())
                       select new TestPlanTestPointMapping()
                       {
                           OrganizationId = addSamplePlanModel.OrganizationId,
                           TestPlanId = testPlanId,
                           TestPlanVersion = addSamplePlanModel.TestPlanVersion,
                           TestPointId = x.TestPointId,
                           TestPointVersion = (short)x.TestPointVersion,
                           Order = (short)x.Order,
                           IsRandom = addSamplePlanModel.IsRandomizationApplicable ? x.IsRandom : false,
                           CreatedBy = addSamplePlanModel.CreatedBy,
                           LastEditedBy = addSamplePlanModel.LastEditedBy
                       }).ToList();
            // Returns the data layer's answer; false stops AddSamplePlan with a generic fault.
            return data.SaveSamplePlanTestPointMappingData(dataObj);
        }

        /// <summary>
        /// Update Sample Plan Tst Pt Model To Tst Plan Tst Pt Mapping
        /// </summary>
        /// <returns>
        /// successfully stored
        /// </returns>
        /// <param name="addSamplePlanModel">addSamplePlan Model</param>
        /// <param name="testPlanId">Test Plan Id</param>
        private bool ConvertUpdateSamplePlanTstPtModelToTstPlanTstPtMapping(ListAddSamplePlan addSamplePlanModel, int testPlanId)
        {
            // Identical mapping to the add version; UpdateSamplePlan uses it with the id returned
            // by UpdateSamplePlanDetails.
            SamplePlan data = new SamplePlan();
            List<TestPlanTestPointMapping> dataObj = new List<TestPlanTestPointMapping>();
            dataObj = (from x in ((addSamplePlanModel.TestPointIds).AsParallel())
                       select new TestPlanTestPointMapping()
                       {
                           OrganizationId = addSamplePlanModel.OrganizationId,
                           TestPlanId = testPlanId,
                           TestPlanVersion = addSamplePlanModel.TestPlanVersion,
                           TestPointId = x.TestPointId,
                           TestPointVersion = (short)x.TestPointVersion,
                           Order = (short)x.Order,
                           IsRandom = addSamplePlanModel.IsRandomizationApplicable ? x.IsRandom : false,
                           CreatedBy = addSamplePlanModel.CreatedBy,
                           LastEditedBy = addSamplePlanModel.LastEditedBy
                       }).ToList();
            return data.SaveSamplePlanTestPointMappingData(dataObj);
        }
        /// <summary>
        /// Save Sample Plan User Mapping 
        /// </summary>
        /// <returns>
        /// Result
        /// </returns>
        /// <param name="samplePlanModel">Model</param>
        /// <param name="testPlanId">Test Plan Id</param>
        private bool ConvertSamplePlanTstPtModelToTstPlanUserMapping(ListSamplePlanModel samplePlanModel, int testPlanId, int[] LocationPlantArray = null)
        {
            // Builds one user-mapping row per assigned user id, each with the plan id and version
            // and with the creator as both creator and last editor. The rows are then saved
            // together with the plan's randomization and schedule settings and the optional
            // location/plant array.
            SamplePlan data = new SamplePlan();
            List<TestPlanUserMapping> dataObj = new List<TestPlanUserMapping>();
            // A null list still produces a single row with UserId left unset, while an empty but
            // non-null list produces no rows. Example: users [7, 9] give two rows, null gives one
            // and [] gives none.
            if (samplePlanModel.AssignedUserIDsList != null)
            {
                for (int count = 0; count < samplePlanModel.AssignedUserIDsList.Count; count++)
                {
                    TestPlanUserMapping testPointObj = new TestPlanUserMapping();
                    testPointObj.OrganizationId = samplePlanModel.OrganizationId;
                    testPointObj.TestPlanId = testPlanId;
                    testPointObj.UserId = samplePlanModel.AssignedUserIDsList[count];
                    testPointObj.TestPlanVersion = samplePlanModel.TestPlanVersion;
                    testPointObj.CreatedBy = samplePlanModel.CreatedBy;
                    testPointObj.LastEditedBy = samplePlanModel.CreatedBy;
                    dataObj.Add(testPointObj);
                }
            }
            else
            {
                TestPlanUserMapping testPointObj = new TestPlanUserMapping();
                testPointObj.OrganizationId = samplePlanModel.OrganizationId;
                testPointObj.TestPlanId = testPlanId;
                testPointObj.TestPlanVersion = samplePlanModel.TestPlanVersion;
                testPointObj.CreatedBy = samplePlanModel.CreatedBy;
                testPointObj.LastEditedBy = samplePlanModel.CreatedBy;
                dataObj.Add(testPointObj);

            }
            // The randomization and schedule flags travel with the user rows, so this call also
            // hands the no-repeat and random-point settings from the model to the data layer.
            return data.SaveSamplePlanUserMappingData(dataObj, samplePlanModel.IsRandomizationApplicable, samplePlanModel.IsScheduleApplicable, samplePlanModel.IsNoRepeat, samplePlanModel.RandomPointCount,LocationPlantArray);
        }

        /// <summary>
        /// Save Sample Plan User Mapping 
        /// </summary>
        /// <returns>
        /// Result
        /// </returns>
        /// <param name="addSamplePlanModel">Model</param>
        /// <param name="testPlanId">Test Plan Id</param>
        private bool ConvertSamplePlanTstPtModelToTstPlanAddUserMapping(ListAddSamplePlan addSamplePlanModel, int testPlanId)
        {
            // Same as the edit-model version, but for the add model and with no location/plant
            // array.
            SamplePlan data = new SamplePlan();
            List<TestPlanUserMapping> dataObj = new List<TestPlanUserMapping>();

            if (addSamplePlanModel.AssignedUserIDsList != null)
            {
                for (int count = 0; count < addSamplePlanModel.AssignedUserIDsList.Count; count++)
                {
                    TestPlanUserMapping testPointObj = new TestPlanUserMapping();
                    testPointObj.OrganizationId = addSamplePlanModel.OrganizationId;
                    testPointObj.TestPlanId = testPlanId;
                    testPointObj.UserId = addSamplePlanModel.AssignedUserIDsList[count];
                    testPointObj.TestPlanVersion = addSamplePlanModel.TestPlanVersion;
                    testPointObj.CreatedBy = addSamplePlanModel.CreatedBy;
                    testPointObj.LastEditedBy = addSamplePlanModel.CreatedBy;
                    dataObj.Add(testPointObj);
                }
            }
            else
            {
                TestPlanUserMapping testPointObj = new TestPlanUserMapping();
                testPointObj.OrganizationId = addSamplePlanModel.OrganizationId;
                testPointObj.TestPlanId = testPlanId;
                testPointObj.TestPlanVersion = addSamplePlanModel.TestPlanVersion;
                testPointObj.CreatedBy = addSamplePlanModel.CreatedBy;
                testPointObj.LastEditedBy = addSamplePlanModel.CreatedBy;
                dataObj.Add(testPointObj);
            }

            // The boolean answer decides whether AddSamplePlan or UpdateSamplePlan raises a
            // generic fault.
            return data.SaveSamplePlanUserMappingData(dataObj, addSamplePlanModel.IsRandomizationApplicable, addSamplePlanModel.IsScheduleApplicable, addSamplePlanModel.IsNoRepeat, addSamplePlanModel.RandomPointCount);
        }

        /// <summary>
        /// Convert Sample Plan Schedule to Model
        /// </summary>
        /// <param name="schedulePlanModel">schedulePlanModel</param>
        /// <param name="scheduleDates">scheduleDates</param>
        /// <param name="samplePlanName">samplePlanName</param>
        /// <param name="weekDays">WeekDays</param>
        /// <returns>returns schedule model</returns>
        private ScheduleModel ConvertSamplePlanScheduleDefinitionToTstPtModel(ScheduleDefinitionMaster schedulePlanModel, List<DateTime> scheduleDates, string samplePlanName, ScheduleDaysOfWeek weekDays, TimeZoneInfo timeZone)
        {
            // Builds the schedule model for display. Ids and monthly fields are copied, the start
            // time is shifted from UTC into timeZone, and the recurrence range is derived from
            // which end fields are set. Pattern details are then filled according to the frequency
            // id.
            ScheduleModel scheduleModel = new ScheduleModel();
            scheduleModel.OrganizationId = schedulePlanModel.OrganizationId;
            scheduleModel.ScheduleId = schedulePlanModel.ScheduleId;
            // Convert.ToInt32 turns a missing (null) monthly order or pattern into 0.
            scheduleModel.scheduleMonthlyOrder = Convert.ToInt32(schedulePlanModel.ScheduleMonthlyOrder);
            scheduleModel.ScheduleMonthlyDayWeek = Convert.ToInt32(schedulePlanModel.ScheduleMonthlyPattern);
            scheduleModel.ScheduleName = samplePlanName;
            scheduleModel.SchedulePatternType = schedulePlanModel.ScheduleFrequencyId;
            scheduleModel.ScheduleStartDateTime = TimeZoneInfo.ConvertTimeFromUtc(schedulePlanModel.StartDate, timeZone);
            scheduleModel.ScheduleIsEnabled = schedulePlanModel.IsEnabled;
            schedulePlanModel.IsOneTimeOnly = schedulePlanModel.IsOneTimeOnly;
            // Range type 2 is chosen when an occurrence count is stored, 3 when an end date is
            // stored, and 1 when neither is. When both are stored, the end-date branch runs second
            // and wins. Example: a count of 10 plus an end date gives type 3, and the count is
            // still copied.
            if (schedulePlanModel.NoOfOccurrances.HasValue)
            {
                scheduleModel.ScheduleRecurrenceRangeType = 2;
                scheduleModel.ScheduleEndAfterOccurrenceCount = (int)schedulePlanModel.NoOfOccurrances.Value;
            }

            if (schedulePlanModel.EndDate.HasValue)
            {
                scheduleModel.ScheduleRecurrenceRangeType = 3;
                scheduleModel.ScheduleEndDateTime = TimeZoneInfo.ConvertTimeFromUtc((DateTime)schedulePlanModel.EndDate, timeZone);
            }

            if (!schedulePlanModel.EndDate.HasValue && !schedulePlanModel.NoOfOccurrances.HasValue)
            {
                scheduleModel.ScheduleRecurrenceRangeType = 1;
            }

            // Daily times and day interval are filled only when both OccuranceCount and
            // DailyInterval exist and the frequency is FixedTime.
            if (schedulePlanModel.OccuranceCount.HasValue)
            {
                if (schedulePlanModel.DailyInterval.HasValue && schedulePlanModel.ScheduleFrequencyId == (int)ScheduleFrequenceType.FixedTime)
                {
                    scheduleModel.ScheduleDailyPatternTimes = Convert.ToInt32(schedulePlanModel.OccuranceCount);
                    scheduleModel.ScheduleDailyPatternDays = Convert.ToInt32(schedulePlanModel.DailyInterval);
                }
            }

            // For FixedWeekly, DailyInterval supplies the week recurrence count, and the weekday
            // flags come from the separate ScheduleDaysOfWeek record when it is present.
            if (schedulePlanModel.ScheduleFrequencyId == (int)ScheduleFrequenceType.FixedWeekly)
            {
                if (schedulePlanModel.DailyInterval.HasValue)
                {
                    scheduleModel.ScheduleWeeklyPatternRecurrCount = Convert.ToInt32(schedulePlanModel.DailyInterval);
                }

                if (weekDays != null)
                {
                    scheduleModel.ScheduleWeeklyPattern = ConvertSamplePlanSamplePlanScheduleDaysOfWeekToList(weekDays);
                }
            }

            // For frequency id 3, DailyInterval fills the monthly recurrence count. The day number
            // of the first schedule date, taken after conversion into timeZone, fills the day of
            // recurrence, so a time near midnight UTC can move it to the neighbouring day.
            if (schedulePlanModel.ScheduleFrequencyId == 3)
            {
                if (schedulePlanModel.DailyInterval.HasValue)
                {
                    scheduleModel.ScheduleMonthlyPatternRecurrCount = Convert.ToInt32(schedulePlanModel.DailyInterval);
                }

                if (scheduleDates != null && scheduleDates.Count > 0)
                {
                    scheduleModel.scheduleMonthlyPatternDayOfRecurrence = (short)TimeZoneInfo.ConvertTimeFromUtc(scheduleDates.First(), timeZone).Day;
                }
            }

            // Schedule dates are shifted into timeZone in their stored order. A null list leaves
            // ScheduleDates unset, and an empty list gives an empty list.
            if (scheduleDates != null)
            {
                scheduleModel.ScheduleDates = new List<DateTime>();
                foreach (DateTime date in scheduleDates)
                {
                    scheduleModel.ScheduleDates.Add(TimeZoneInfo.ConvertTimeFromUtc(date, timeZone));
                }
            }

            return scheduleModel;
        }

        /// <summary>
        /// Convert Sample Plan Samplern Sample Plan Schedule DaysOfWeek To List
        /// </summary>
        /// <param name="daysOfWeek">daysOfWeek</param>
        /// <returns>returns bool Array</returns>
        private bool[] ConvertSamplePlanSamplePlanScheduleDaysOfWeekToList(ScheduleDaysOfWeek daysOfWeek)
        {
            // Returns seven flags, with Monday at index 0 and Sunday at index 6; each cast throws
            // when that day's value is null. The schedule writers read index 6 first, so Monday
            // and Friday set here become "0,1,0,0,0,1,0" in storage.
            return new bool[]
            {
                    (bool)daysOfWeek.Monday,
                    (bool)daysOfWeek.Tuesday,
                    (bool)daysOfWeek.Wednesday,
                    (bool)daysOfWeek.Thursday,
                    (bool)daysOfWeek.Friday,
                    (bool)daysOfWeek.Saturday,
                    (bool)daysOfWeek.Sunday
            };
        }

        /// <summary>
        /// This method gets the samplePlanIds
        /// </summary>
        /// <param name="messageDetails">
        /// messagedetails
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// sampleplan ids
        /// </returns>
        public List<int> GetAllTheSamplePlanIds(MessageDetail messageDetails, string language)
        {
            // Stays empty unless the query succeeds.
            List<int> samplePlanIdsList = new List<int>();
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // The second argument is passed as false; the result is the list of plan ids the
                // data layer returns for that setting in this organization.
                samplePlanIdsList = samplePlanObject.GetSamplePlansForScheduleEnable(organizationId, false);
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetAllTheSamplePlanIds");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetAllTheSamplePlanIds");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlanIdsList;
        }

        /// <summary>
        /// This Method gets the mapped TestPoints Details to based on SamplePlan Id
        /// </summary>
        /// <param name="messageDetails">
        /// messageDetails
        /// </param>
        /// <param name="language">
        /// language
        /// </param>
        /// <param name="samplePlanId">
        /// SamplePlanId
        /// </param>
        /// <returns>
        /// List of samplePlanTestPoints
        /// </returns>
        public List<SamplePlanTestPointModel> GetTestPointsMappedListToSamplePlan(MessageDetail messageDetails, string language, int samplePlanId)
        {
            List<SamplePlanTestPointModel> samplePlanDetails = new List<SamplePlanTestPointModel>();
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // Used inside the projection below for per-row lookups.
                TestPoint tstPoint = new TestPoint();
                // Builds one model per mapped test point, in data-layer order. Two more queries
                // run for each row. The plan name is the same for every row, since its arguments
                // are only organization and plan id, and the hierarchical location name is looked
                // up per location. As a result, 30 test points cost 60 extra calls.
                samplePlanDetails = (from x in samplePlanObject.GetTestPointsMappedListToSamplePlan(organizationId, samplePlanId)
                                     select new SamplePlanTestPointModel()
                                     {
                                         TestPointId = x.TestPointId,
                                         TestPointVersion = (int)x.TestPointVersion,
                                         TestPointName = x.TestPointName,
                                         Description = x.Description,
                                         Status = x.Status,
                                         Order = (int)x.Order,
                                         TestPointGroupId = x.TestPointGroupId,
                                         TestPointLocationId = x.TestPointLocationId,
                                         IsRandom = x.IsRandom,
                                         TestPointLocationName = x.TestPointLocationName,
                                         LocationStatus = x.TestPointLocationStatus,
                                         SamplePlanName = tstPoint.GetAssociatedSamplePlanName(organizationId, samplePlanId),
                                         HierarchicalLocationName = tstPoint.GetLocationNameInHierarchicalOrder(organizationId, x.TestPointLocationId, string.Empty),
                                     }).ToList();
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetTestPointsMappedListToSamplePlan");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetTestPointsMappedListToSamplePlan");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlanDetails;
        }

        /// <summary>
        /// This method saves pass and fail values of test points of selected test plan
        /// </summary>
        /// <param name="messageDetails">
        /// message details
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="samplePlanId">
        /// sample Plan id
        /// </param>
        /// <param name="passAndFailValues">
        /// pass and fail values
        /// </param>
        /// <param name="isToUpdateValuesOfAllTestPoints">
        /// to set values of all test points or latest ones
        /// </param>
        /// <returns>
        /// true:if saved succesfull
        /// </returns>
        public bool SavePassFailValuesofTestPointsOfSelectedSamplePlan(MessageDetail messageDetails, string language, int samplePlanId, int samplePlanVersion, List<ListTestMethodModel> passAndFailValues, bool isToUpdateValuesOfAllTestPoints)
        {
            bool resStatus = false;
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // Thresholds arrive as strings and are parsed by Convert.ToDecimal under the
                // thread's current culture. A null threshold becomes 0, and text that is not a
                // number throws FormatException, which ends in a fault. Only the method id and the
                // two thresholds are sent on.
                List<ListTestMethodEntity> testMethodList = (from testtype in passAndFailValues
                                                             select new ListTestMethodEntity()
                                                             {
                                                                 TestMethodId = testtype.TestMethodId,
                                                                 PassThreshold = Convert.ToDecimal(testtype.PassThreshold),
                                                                 FailThreshold = Convert.ToDecimal(testtype.FailThreshold)
                                                             }).ToList();
                // The data layer receives the plan id and version, the parsed list and the flag,
                // and its boolean is returned as is.
                resStatus = samplePlanObject.SavePassFailValuesofTestPoints(organizationId, samplePlanId, samplePlanVersion, testMethodList, isToUpdateValuesOfAllTestPoints);
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SavePassFailValuesofTestPointsOfSelectedSamplePlan");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.SavePassFailValuesofTestPointsOfSelectedSamplePlan");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return resStatus;
        }

        /// <summary>
        /// This method gets the TestPlans, Which are assigned to User
        /// </summary>
        /// <param name="messageDetails">
        /// message details
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="organizationId">
        /// organization id
        /// </param>
        /// <param name="userId">
        /// user id
        /// </param>
        /// <returns>
        /// assigned test plans to user
        /// </returns>
        public List<int> GetTestPlanAssignedtoUser(MessageDetail messageDetails, string language, int organizationId, int userId)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<int> resAssignedTestPlans = new List<int>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);
                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int workflowOrganizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // The query uses the workflow's organization together with the userId argument.
                resAssignedTestPlans = samplePlanObject.GetTestPlanAssigntoUser(workflowOrganizationId, userId);
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetTestPlanAssignedtoUser");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetTestPlanAssignedtoUser");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return resAssignedTestPlans;
        }

        /// <summary>
        /// Saves Sample Plan Schedule to the database from the model of sample plan
        /// </summary>
        /// <param name="samplePlanModel">
        /// Sample Plan model.
        /// </param>
        public void SaveSamplePlanSchedule(ListSamplePlanModel samplePlanModel, TimeZoneInfo timeZone)
        {
            // Converts the edit model's schedule from wall-clock time in the plant's zone to UTC,
            // encodes the weekday flags, and stores everything with one Schedule call.
            Schedule addSchedule = new Schedule();
            DateTime? endDate = null;

            // Marking the start time Unspecified makes ConvertTimeToUtc read it as wall-clock time
            // in timeZone. A Utc or Local kind would make the conversion throw unless the zone
            // matched that kind. Example: 08:00 in a zone at UTC+05:30 is stored as 02:30 UTC. The
            // changed kind is also written back into the model.
            samplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime = DateTime.SpecifyKind(samplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime, DateTimeKind.Unspecified);
            DateTime startDate = TimeZoneInfo.ConvertTimeToUtc(samplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime, timeZone);

            // An end date is converted only for range type 3, where it must be present because
            // Value throws otherwise; other types store no end date.
            if (samplePlanModel.ScheduleForSamplePlan.ScheduleRecurrenceRangeType == 3)
            {
                samplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime = DateTime.SpecifyKind(samplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime.Value, DateTimeKind.Unspecified);
                endDate = TimeZoneInfo.ConvertTimeToUtc(samplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime.Value, timeZone);
            }

            string scheduleMonthlyDaysOfWeek = string.Empty;

            // For pattern type 2, the weekday flags become a seven-item string of "1" and "0" that
            // starts with index 6 and then runs through 0 to 5. Example: flags at indexes 0 and 4
            // give "0,1,0,0,0,1,0". Other pattern types send an empty string.
            if (samplePlanModel.ScheduleForSamplePlan.SchedulePatternType == 2)
            {
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[6] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[0] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[1] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[2] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[3] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[4] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (samplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[5] ? "1" : "0");
            }

            // Monthly order and day-of-week values are passed whatever the pattern type.
            int scheduleMonthlyOrder = samplePlanModel.ScheduleForSamplePlan.scheduleMonthlyOrder;
            int scheduleMonthlyDayWeek = samplePlanModel.ScheduleForSamplePlan.ScheduleMonthlyDayWeek;

            // The offset is taken for the current moment, not for the schedule's start, and sent
            // as whole minutes. Example: +01:00 gives 60 and -05:00 gives -300; in a zone with
            // daylight saving the value depends on when the plan is saved.
            TimeSpan offset = timeZone.GetUtcOffset(DateTime.Now);
            int timeZoneOffset = (int)TimeSpan.Parse(offset.ToString()).TotalMinutes;

            // Hands everything to the data layer in one call: pattern type, UTC start and optional
            // end, weekday string, monthly values, organization, plan id, creator and offset in
            // minutes.
            addSchedule.SmaplePlanSchedule(samplePlanModel.ScheduleForSamplePlan.SchedulePatternType, startDate, endDate, scheduleMonthlyDaysOfWeek, scheduleMonthlyOrder, scheduleMonthlyDayWeek, samplePlanModel.OrganizationId, samplePlanModel.TestPlanId, samplePlanModel.CreatedBy,
                                           timeZoneOffset);
        }

        /// <summary>
        /// Adds Sample Plan Schedule to the database from the model of sample plan
        /// </summary>
        /// <param name="addSamplePlanModel">
        /// Add Sample Plan model.
        /// </param>
        public void AddSamplePlanSchedule(ListAddSamplePlan addSamplePlanModel, TimeZoneInfo timeZone)
        {
            // Same conversion and encoding as SaveSamplePlanSchedule, applied to the add model
            // that AddSamplePlan passes in.
            Schedule addSchedule = new Schedule();
            DateTime? endDate = null;

            addSamplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime = DateTime.SpecifyKind(addSamplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime, DateTimeKind.Unspecified);
            DateTime startDate = TimeZoneInfo.ConvertTimeToUtc(addSamplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime, timeZone);

            // The end date is read only for range type 3 and must then be present.
            if (addSamplePlanModel.ScheduleForSamplePlan.ScheduleRecurrenceRangeType == 3)
            {
                addSamplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime = DateTime.SpecifyKind(addSamplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime.Value, DateTimeKind.Unspecified);
                endDate = TimeZoneInfo.ConvertTimeToUtc(addSamplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime.Value, timeZone);
            }

            string scheduleMonthlyDaysOfWeek = string.Empty;

            // Weekday string for pattern type 2, again starting with index 6 and then 0 to 5.
            if (addSamplePlanModel.ScheduleForSamplePlan.SchedulePatternType == 2)
            {
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[6] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[0] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[1] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[2] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[3] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[4] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[5] ? "1" : "0");
            }

            int scheduleMonthlyOrder = addSamplePlanModel.ScheduleForSamplePlan.scheduleMonthlyOrder;
            int scheduleMonthlyDayWeek = addSamplePlanModel.ScheduleForSamplePlan.ScheduleMonthlyDayWeek;

            // Offset in minutes for the current moment in the plant's zone.
            TimeSpan offset = timeZone.GetUtcOffset(DateTime.Now);
            int timeZoneOffset = (int)TimeSpan.Parse(offset.ToString()).TotalMinutes;

            addSchedule.SmaplePlanSchedule(addSamplePlanModel.ScheduleForSamplePlan.SchedulePatternType, startDate, endDate, scheduleMonthlyDaysOfWeek, scheduleMonthlyOrder, scheduleMonthlyDayWeek, addSamplePlanModel.OrganizationId, addSamplePlanModel.TestPlanId, addSamplePlanModel.CreatedBy,
                                            timeZoneOffset);
        }

        /// <summary>
        /// Updates Sample Plan Schedule to the database from the model of sample plan
        /// </summary>
        /// <param name="addSamplePlanModel">
        /// Sample Plan model.
        /// </param>
        public void UpdateSamplePlanSchedule(ListAddSamplePlan addSamplePlanModel, TimeZoneInfo timeZone)
        {
            // Same steps again for the update path. The Unspecified kind is written back into the
            // model here too.
            Schedule addSchedule = new Schedule();
            DateTime? endDate = null;

            addSamplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime = DateTime.SpecifyKind(addSamplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime, DateTimeKind.Unspecified);
            DateTime startDate = TimeZoneInfo.ConvertTimeToUtc(addSamplePlanModel.ScheduleForSamplePlan.ScheduleStartDateTime, timeZone);

            if (addSamplePlanModel.ScheduleForSamplePlan.ScheduleRecurrenceRangeType == 3)
            {
                addSamplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime = DateTime.SpecifyKind(addSamplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime.Value, DateTimeKind.Unspecified);
                endDate = TimeZoneInfo.ConvertTimeToUtc(addSamplePlanModel.ScheduleForSamplePlan.ScheduleEndDateTime.Value, timeZone);
            }

            string scheduleMonthlyDaysOfWeek = string.Empty;

            // Weekday encoding identical to the two methods above.
            if (addSamplePlanModel.ScheduleForSamplePlan.SchedulePatternType == 2)
            {
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[6] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[0] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[1] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[2] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[3] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[4] ? "1" : "0") + ",";
                scheduleMonthlyDaysOfWeek = scheduleMonthlyDaysOfWeek + (addSamplePlanModel.ScheduleForSamplePlan.ScheduleWeeklyPattern[5] ? "1" : "0");
            }

            int scheduleMonthlyOrder = addSamplePlanModel.ScheduleForSamplePlan.scheduleMonthlyOrder;
            int scheduleMonthlyDayWeek = addSamplePlanModel.ScheduleForSamplePlan.ScheduleMonthlyDayWeek;

            // Offset in minutes for the current moment, as in the add and save versions.
            TimeSpan offset = timeZone.GetUtcOffset(DateTime.Now);
            int timeZoneOffset = (int)TimeSpan.Parse(offset.ToString()).TotalMinutes;

            addSchedule.SmaplePlanSchedule(addSamplePlanModel.ScheduleForSamplePlan.SchedulePatternType, startDate, endDate, scheduleMonthlyDaysOfWeek, scheduleMonthlyOrder, scheduleMonthlyDayWeek, addSamplePlanModel.OrganizationId, addSamplePlanModel.TestPlanId, addSamplePlanModel.CreatedBy,
                                            timeZoneOffset);
        }

        /// <summary>
        /// gets all associated testtype
        /// </summary>
        /// <param name="testMethods">testmethods list</param>
        /// <returns>comma separated test method names</returns>
        private string getAllAssociatedTestType(List<ListTestMethodEntity> testMethods)
        {
            // Builds ", A, B" and then strips the first two characters, so methods A and B give
            // "A, B". A null or empty list gives an empty string.
            string name = "";
            if (testMethods != null && testMethods.Count > 0)
            {
                foreach (var i in testMethods)
                {
                    name = name + ", " + i.TestMethodName;
                }
                name = name.Remove(0, 2);
            }

            return name;
        }
        /// <summary>
        /// Sorts the model's test points by Order and sends them as a two-column table of
        /// TestPointId and IsRandom. The table has no order column, so sequence is carried only by
        /// row position. OrderBy is stable, so equal Order values keep request order. Example:
        /// Order values 3, 1, 2 give rows in the order 1, 2, 3.
        /// </summary>
        public void SaveSamplePlanTestPointDetails(ListSamplePlanModel samplePlanModel, int testPlanId)
        {
            SamplePlan data = new SamplePlan();
            List<SamplePlanTestPointModel> tempTestPointsObj = samplePlanModel.TestPoints.OrderBy(tp => tp.Order).ToList();
            DataTable testPoints = new DataTable();
            testPoints.Columns.Add("TestPointId", typeof(int));
            testPoints.Columns.Add("IsRandom", typeof(bool));
            foreach (SamplePlanTestPointModel tsPntObj in tempTestPointsObj)
            {
                testPoints.Rows.Add(tsPntObj.TestPointId, tsPntObj.IsRandom);
            }

            data.SaveSamplePlanTestPointDetails(samplePlanModel.OrganizationId, testPlanId, samplePlanModel.TestPlanVersion, samplePlanModel.CreatedBy, testPoints);
        }
        /// <summary>
        /// Same table building for the add model. AddSamplePlanDetails and UpdateSamplePlanDetails
        /// call it after the narrowed TestPointIds list was stored on the model.
        /// </summary>
        public void AddSamplePlanTestPointDetails(ListAddSamplePlan addsamplePlan, int testPlanId)
        {
            SamplePlan data = new SamplePlan();
            List<SamplePlanTestPointAddModel> tempTestPointsObj = addsamplePlan.TestPointIds.OrderBy(tp => tp.Order).ToList();
            DataTable testPoints = new DataTable();
            testPoints.Columns.Add("TestPointId", typeof(int));
            testPoints.Columns.Add("IsRandom", typeof(bool));
            foreach (SamplePlanTestPointAddModel tsPntObj in tempTestPointsObj)
            {
                testPoints.Rows.Add(tsPntObj.TestPointId, tsPntObj.IsRandom);
            }

            data.SaveSamplePlanTestPointDetails(addsamplePlan.OrganizationId, testPlanId, addsamplePlan.TestPlanVersion, addsamplePlan.CreatedBy, testPoints);
        }
        /// <summary>
        /// Builds the same table from the add model as AddSamplePlanTestPointDetails and sends it
        /// to the same data-layer call.
        /// </summary>
        public void UpdateSamplePlanTestPointDetails(ListAddSamplePlan addsamplePlan, int testPlanId)
        {
            SamplePlan data = new SamplePlan();
            List<SamplePlanTestPointAddModel> tempTestPointsObj = addsamplePlan.TestPointIds.OrderBy(tp => tp.Order).ToList();
            DataTable testPoints = new DataTable();
            testPoints.Columns.Add("TestPointId", typeof(int));
            testPoints.Columns.Add("IsRandom", typeof(bool));
            foreach (SamplePlanTestPointAddModel tsPntObj in tempTestPointsObj)
            {
                testPoints.Rows.Add(tsPntObj.TestPointId, tsPntObj.IsRandom);
            }

            data.SaveSamplePlanTestPointDetails(addsamplePlan.OrganizationId, testPlanId, addsamplePlan.TestPlanVersion, addsamplePlan.CreatedBy, testPoints);
        }

        /// <summary>
        /// Gets location details from the sql database
        /// </summary>
        /// <param name="messageDetails">
        /// Message Detail.
        /// </param>
        /// <param name="language">
        /// language.
        /// </param>
        /// <returns>
        /// List of locations from the database
        /// </returns>
        public List<LocationModel> GetLocationDetail(MessageDetail messageDetails, string language)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            // Filled only after the workflow is found, so a missing workflow is logged without an
            // organization name.
            string organizationName = string.Empty;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                var workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    // This method reports MissingWorkFlowId for an unknown workflow, where most
                    // others use WorkFlowInstanceIdNotFound.
                    statusCode = (short)StatusCode.MissingWorkFlowId;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                organizationName = workFlowData.OrganizationName;

                // The cast throws InvalidOperationException when the workflow has no organization,
                // and the error is reported through the general catch.
                int organizationId = (int)workFlowData.OrganizationId;
                SamplePlan samplePlanObject = new SamplePlan();
                // Returning inside the try skips the fault block; only an exception reaches it.
                return LocationEntityToModel(samplePlanObject.GetLocations(organizationId));
            }
            catch (FaultException ex)
            {
                errorMessage = ExceptionManager.LogException(ex, organizationName, "SamplePlanService.GetLocationDetail");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, organizationName, "SamplePlanService.GetLocationDetail");

                if (string.IsNullOrEmpty(errorMessage))
                {
                    // The fallback text is looked up through ResourceManager by the ErrorMessages
                    // key rather than read from Messages.
                    ResourceManager rm = new ResourceManager();
                    errorMessage = rm.GetResourceKeyValue(ErrorMessages.ApplicationData_GetApplicationData);
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            // Reached only when an exception was logged with no text; the caller then gets null.
            return null;
        }

        /// <summary>
        /// Copies each location into a model and also puts the location name in text. AsParallel
        /// leaves the output order unspecified, so callers should not rely on the order of the
        /// source list.
        /// </summary>
        private static List<LocationModel> LocationEntityToModel(List<LocationMaster> model)
        {
            return (from x in model.AsParallel()
                    select new LocationModel()
                    {
                        OrganizationId = x.OrganizationId,
                        LocationId = x.LocationId,                       
                        LocationVersion = x.LocationVersion,
                        LocationName = x.LocationName,
                        text = x.LocationName,
                        Status = x.Status,
                        IsCurrent =x.IsCurrent,
                        Description = x.Description,
                        Notes = x.Notes,
                        Level = x.Level,
                        ParentLocationId = x.ParentLocationId,
                        LastEditDate = x.LastEditDate,
                        LastEditedBy = x.LastEditedBy,
                        CreatedDate = x.CreatedDate,
                        CreatedBy = x.CreatedBy
                    }).ToList();
        }

        /// <summary>
        /// This method gets the sample plans list with the total count
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="pageModel">
        /// page model
        /// </param>
        /// <returns>
        /// List<ListSamplePlanModel>: sampleplans
        /// </returns>
        public List<ListSamplePlanModel> GetSamplePlansListWithTestPointCount(int currentUserId, MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, List<int> selectedSamplePlans, bool isEditUser, bool isEditPageTwoLoadingFirstTime, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            // Resolved before the try, so an unknown zone id throws out of the method without the
            // MessageDetail rewriting.
            TimeZoneInfo deviceTZInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            List<ListSamplePlanModel> samplePlans = new List<ListSamplePlanModel>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();

                #region To store the skip length and page size and to store the page size as zero such that total count of testpoints will be obtained.
                // Converted copy, so the page fields changed below never touch the caller's
                // PageModel.
                PageViewModel pageViewModel = convertPageModelToVM(pageModel);

                // Stores the current page number and size in temticary variables.
                int pageNo = pageViewModel.PageNumber;
                // Saved before the count query, which runs with page size 0, so the real size can
                // be restored afterwards.
                int pageSize = pageViewModel.PageSize;

                // Stores the page size as zero such that total count will be obtained.
                pageViewModel.PageSize = 0;
                #endregion

                // obtains total count of plans.
                int SamplePlanCount = samplePlanObject.GetSamplePlansListForUser(organizationId, currentUserId, pageViewModel, selectedSamplePlans, isEditUser, isEditPageTwoLoadingFirstTime, locationPlantArray).Count();

                // Total page count is calculated by dividing total count with page size and rounding off the result to next bigger number if result is not an integer.
                var totalPageCount = Math.Ceiling((double)SamplePlanCount / pageSize);

                // If page number to skip is greater than total page count, set the skip page number to default(1).
                if (pageNo > totalPageCount)
                {
                    // Example: 45 plans with page size 10 give Math.Ceiling(4.5) = 5 pages, so
                    // page 7 falls back to 1 while page 5 is kept. With 0 plans the page count is
                    // 0, so any page number above 0 becomes 1.
                    pageViewModel.PageNumber = 1;
                }
                else
                {
                    pageViewModel.PageNumber = pageNo;
                }

                // The real page size is restored before the page query runs.
                pageViewModel.PageSize = pageSize;


                // Second query with the same filters, this time returning one page.
                List<ListSamplePlanEntity> samplePlanEntities = samplePlanObject.GetSamplePlansListForUser(organizationId, currentUserId, pageViewModel, selectedSamplePlans, isEditUser, isEditPageTwoLoadingFirstTime, locationPlantArray);
                samplePlans = ConvertEntityToListSamplePlanModelForListing(samplePlanEntities, deviceTZInfo);
                // Every model on the page carries the total across all pages, not the length of
                // this page.
                samplePlans.ForEach(x => x.SamplePlanCount = SamplePlanCount);

            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansListForOrganization");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansListForOrganization");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlans;
        }

        /// <summary>
        /// This method gets the sample plan with selected test plan and associated test plans .
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="pageModel">
        /// page model
        /// </param>
        /// <returns>
        /// List<ListSamplePlanModel>: sampleplans
        /// </returns>
        public List<ListSamplePlanModel> GetSelectedSamplePlansList(int currentUserId, MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, List<int> selectedSamplePlans, bool isEditUser, bool isEditPageTwoLoadingFirstTime, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            TimeZoneInfo deviceTZInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            List<ListSamplePlanModel> samplePlans = new List<ListSamplePlanModel>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                // Same two-query paging as GetSamplePlansListWithTestPointCount, run against the
                // selected-plans query.
                SamplePlan samplePlanObject = new SamplePlan();

                #region To store the skip length and page size and to store the page size as zero such that total count of testpoints will be obtained.
                // Converted copy, so the caller's PageModel keeps its values while page number and
                // size are changed here.
                PageViewModel pageViewModel = convertPageModelToVM(pageModel);
                // Stores the current page number and size in temticary variables.
                int pageNo = pageViewModel.PageNumber;
                // Kept aside while the count query runs with page size 0.
                int pageSize = pageViewModel.PageSize;

                // Stores the page size as zero such that total count will be obtained.
                pageViewModel.PageSize = 0;
                #endregion

                // obtains total count of plans.
                int SamplePlanCount = samplePlanObject.GetSelectedSamplePlansListForUser(organizationId, currentUserId, pageViewModel, selectedSamplePlans, isEditUser, isEditPageTwoLoadingFirstTime, locationPlantArray).Count();

                // Total page count is calculated by dividing total count with page size and rounding off the result to next bigger number if result is not an integer.
                var totalPageCount = Math.Ceiling((double)SamplePlanCount / pageSize);

                // If page number to skip is greater than total page count, set the skip page number to default(1).
                if (pageNo > totalPageCount)
                {
                    // A requested page beyond the last one falls back to page 1. For example, 12
                    // plans at size 5 give 3 pages, so page 4 becomes 1.
                    pageViewModel.PageNumber = 1;
                }
                else
                {
                    pageViewModel.PageNumber = pageNo;
                }

                // The real page size is restored before the page query.
                pageViewModel.PageSize = pageSize;

                // Same filters as the count query, now limited to one page.
                List<ListSamplePlanEntity> samplePlanEntities = samplePlanObject.GetSelectedSamplePlansListForUser(organizationId, currentUserId, pageViewModel, selectedSamplePlans, isEditUser, isEditPageTwoLoadingFirstTime, locationPlantArray);
                samplePlans = ConvertEntityToListSamplePlanModelForListing(samplePlanEntities, deviceTZInfo);
                // Each model carries the total count of selected plans.
                samplePlans.ForEach(x => x.SamplePlanCount = SamplePlanCount);

            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSelectedSamplePlansList");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSelectedSamplePlansList");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlans;
        }


        /// <summary>
        /// converts page model to view model
        /// </summary>
        /// <param name="pageModel">page model</param>
        /// <returns>page view model</returns>
        private PageViewModel convertPageModelToVM(PageModel pageModel)
        {
            // Copies number, size and search text into a new object, so the paging code can change
            // it without affecting the caller's model.
            return new PageViewModel()
            {
                PageNumber = pageModel.PageNumber,
                PageSize = pageModel.PageSize,
                SearchText = pageModel.SearchText
            };
        }

        /// <summary>
        /// This method gets the sample plan List for the edituser.
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="locationIds">
        /// location ids
        /// </param>
        /// <returns>
        /// assigned sample plan ids
        /// </returns>
        public List<int> GetAssignedPlansIdsListForEditUser(int currentUserId, MessageDetail messageDetails, string language, List<int> locationIds)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<int> assignedTestPlansId = new List<int>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // Passes the workflow's organization, the given user and the location ids to the
                // data layer and returns its id list.
                assignedTestPlansId = samplePlanObject.GetAssignedPlansIdsListForEditUser(organizationId, currentUserId, locationIds);
            }
            catch (FaultException ex)
            {
                errorMessage = ex.Message;
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSelectedSamplePlansList");
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSelectedSamplePlansList");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return assignedTestPlansId;
        }

        /// <summary>
        /// This method gets the sample plan List.
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="locationPlantArray">
        /// current locations
        /// </param>
        /// <returns>
        /// sample plan ids
        /// </returns>
        public List<int> GetSamplePlansWithAssignedLocations(int currentUserId, MessageDetail messageDetails, string language, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<int> selectedSamplePlanIds = new List<int>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // Passes the organization, user and location/plant array to the data layer. A
                // single catch handles faults and other exceptions alike, with the resource text
                // as fallback.
                selectedSamplePlanIds = samplePlanObject.GetSamplePlansWithAssignedLocations(organizationId, currentUserId, locationPlantArray);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansWithAssignedLocations");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return selectedSamplePlanIds;
        }

        /// <summary>
        /// This method gets the test plan ids of sampleplans present in the current organization.
        /// </summary>
        /// <param name="messageDetails">
        /// messagedetails
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// sampleplan ids
        /// </returns>

        public List<int> GetSamplePlansWithAssignedLocation(int currentUserId, MessageDetail messageDetails, string language, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<int> selectedSamplePlanIds = new List<int>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // Same pattern as GetSamplePlansWithAssignedLocations, but calling the data-layer
                // method named GetSamplePlansWithAssignedLocation.
                selectedSamplePlanIds = samplePlanObject.GetSamplePlansWithAssignedLocation(organizationId, currentUserId, locationPlantArray);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansWithAssignedLocation");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return selectedSamplePlanIds;
        }
        /// <summary>
        /// Gets Search Result for Active Sample Plans
        /// </summary>
        /// <param name="messageDetails">
        /// messageDetails
        /// </param>
        /// <param name="language">
        /// language 
        /// </param>
        /// <param name="pageModel">
        /// pageModel
        /// </param>
        /// <param name="selectedSamplePlans">
        /// selectedSamplePlans
        /// </param>
        /// <returns>
        /// List of search results
        /// </returns>
        public List<string> GetSearchResultForActiveSamplePlans(MessageDetail messageDetails, string language, PageModel pageModel, List<int> selectedSamplePlans, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<string> samplePlans = new List<string>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // The converted page model carries the search text and paging values to the data
                // layer.
                PageViewModel pageViewModel = convertPageModelToVM(pageModel);
                // The result is a list of strings for the given organization, selection and
                // location/plant array.
                samplePlans = samplePlanObject.GetSearchResultForActiveSamplePlans(organizationId, pageViewModel, selectedSamplePlans, locationPlantArray);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSamplePlansListForOrganization");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlans;
        }

        /// <summary>
        /// Gets Search Result for Assigned Sample Plans
        /// </summary>
        /// <param name="messageDetails">
        /// messageDetails
        /// </param>
        /// <param name="language">
        /// language 
        /// </param>
        /// <param name="pageModel">
        /// pageModel
        /// </param>
        /// <param name="selectedSamplePlans">
        /// selectedSamplePlans
        /// </param>
        /// <returns>
        /// List of search results
        /// </returns>
        public List<string> GetSearchResultForAssignedSamplePlans(MessageDetail messageDetails, string language, PageModel pageModel, List<int> selectedSamplePlans, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            WorkFlowMaster workFlowData = null;
            List<string> samplePlans = new List<string>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // get WorkFlow Related data
                WorkflowManager workFlowMasterObject = new WorkflowManager();
                workFlowData = workFlowMasterObject.GetWorkflowDetail(messageDetails.Source);

                if (workFlowData == null)
                {
                    statusCode = (short)StatusCode.WorkFlowInstanceIdNotFound;
                    throw new FaultException(ErrorMessages.InvalidWorkFlowInstanceId);
                }

                int organizationId = workFlowData.OrganizationId.HasValue ? workFlowData.OrganizationId.Value : 0;
                SamplePlan samplePlanObject = new SamplePlan();
                // Search text and paging travel in the converted model, as in the active-plans
                // search.
                PageViewModel pageViewModel = convertPageModelToVM(pageModel);
                // Returns the data layer's string list for assigned plans.
                samplePlans = samplePlanObject.GetSearchResultForAssignedSamplePlans(organizationId, pageViewModel, selectedSamplePlans, locationPlantArray);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetSelectedSamplePlansList");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlans;
        }

        /// <summary>
        /// This method gets the test plan ids of sampleplans present in the current organization.
        /// </summary>
        /// <param name="messageDetails">
        /// messagedetails
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="timezoneName"> Name of the time zone</param>

        /// <returns>
        /// sampleplan ids
        /// </returns>
        public List<int> GetAllSamplePlansIds(MessageDetail messageDetails, string language, string timezoneName, int[] locationPlantArray)
        {
            short statusCode = (short)StatusCode.Success;
            string errorMessage = string.Empty;
            // Starts as a blank object so the catch block can read OrganizationName even if the
            // lookup throws.
            WorkFlowMaster workFlowData = new WorkFlowMaster();
            SamplePlan samplePlanObject = new SamplePlan();
            List<int> samplePlanIdList = new List<int>();

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // No null check follows. A null result makes the next line throw, and that
                // exception is reported through the general catch as DataServiceException.
                workFlowData = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                // Both the organization and the user must be present on the workflow, because
                // Value throws otherwise.
                samplePlanIdList = samplePlanObject.GetTestPlanIds(workFlowData.OrganizationId.Value, workFlowData.UserId.Value, locationPlantArray);
            }
            catch (FaultException ex)
            {
                // Faults are not logged here; their own message goes straight to the client.
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workFlowData?.OrganizationName, "SamplePlanService.GetAllSamplePlansIds");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    // Fallback text is looked up through ResourceManager by the ErrorMessages key.
                    errorMessage = rm.GetResourceKeyValue(ErrorMessages.ApplicationData_GetApplicationData);
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ErrorMessages.ClientSource;
                messageDetails.StatusCode = statusCode == (short)StatusCode.Success ? (short)StatusCode.DataServiceException : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                WebFaultException<MessageDetail> webFaultException = new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
                throw webFaultException;
            }

            return samplePlanIdList;
        }
        #endregion
    }
}
