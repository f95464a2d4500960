/*
 * Serves an organization's custom parameters (cleaning variables) and test types by resolving the
 * caller's workflow id and forwarding each request to the CustomParameter data class. Most public
 * methods follow one path: check messageDetails.Source, load its WorkFlowMaster, take the
 * organization id, user id and organization name from it, call CustomParameter, and convert
 * between service models and entity view models with the private converters. A caught failure is
 * logged through ExceptionManager. The returned text is kept in the exceptionMessage field and
 * checked after the catch, which raises a FaultException or, for the add and update calls, a
 * WebFaultException carrying MessageDetail. Paged lists are read twice, once to count the rows and
 * once to fetch the page.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using CustomEntities = Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Entities = Torrador.Healthcare.Spark.Entities;

    /// <summary>
    /// Represents a class holds methods for CustomParameter
    /// </summary>
    public class CustomParameterService : ICustomParameterService
    {
        /// <summary>
        /// List of unit names
        /// </summary>
        private static List<Entities.UnitMaster> unitNamesList = new List<Entities.UnitMaster>();

        /// <summary>
        /// string variable for exception message
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Get custom parameters
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page size</param>
        /// <param name="locationFilterId">Location filter list</param>
        /// <returns>List of custom parameters</returns>
        public Tuple<List<CustomParameterModel>, bool> GetCustomParameters(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId)
        {
            // Passed by ref into the workflow check, which may record a status in it, and set here
            // when the workflow is not found. This method raises failures as plain FaultException
            // text, so the value is not read after the try block.
            short statusCode = 0;
            // Stays empty until the workflow is loaded, so a failure before that point is logged
            // with an empty organization name.
            string companyName = string.Empty;
            try
            {
                // Checks the workflow id in messageDetails.Source before it is used to look up the
                // workflow; statusCode is passed by ref so the check can record a status code.
                // Anything it throws is handled by the catch below.
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Sets the locale from the requested language before the data calls and resource
                // message lookups that follow.
                KeyValueExtractor.SetLocaleInformation(language);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // Without a workflow there is no organization to query, so the status is recorded
                // and a FaultException is thrown; the catch below logs it and the check after the
                // catch re-raises the logged text.
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                // OrganizationId is nullable, so .Value throws InvalidOperationException when the
                // workflow has no organization; the general catch handles that like any other
                // failure.
                int organizationId = workFlowDetail.OrganizationId.Value;

                CustomParameter customParameter = new CustomParameter();

                ////get page number 
                CustomEntities.PageViewModel pageModelForCount = convertPageModelToVM(pageModel);
                int pageNumber = pageModelForCount.PageNumber;
                int PageSize = pageModelForCount.PageSize;
                pageModelForCount.PageSize = 0;                                                                  ////For Count

                // The row count of this first pass, run with page size 0, is the total number of
                // matching custom parameters across all pages; it is copied into every model
                // returned at the end.
                Tuple <List<CustomParameterModel> ,bool> cleaningVariablesMasterList = customParameter.GetCustomParameter(organizationId, pageModelForCount, locationFilterId);
                int cleaningVariableMasterCount = cleaningVariablesMasterList.Item1.Count;

                // Number of pages at the caller's page size, e.g. 23 rows at 10 per page gives
                // Math.Ceiling(2.3) = 3. If rows were deleted so that 21 remain (3 pages) while
                // page 4 is requested, the request falls back to page 1. With 0 rows the total is
                // 0 pages, so any page above 0 falls back to 1. With PageSize 0 the double
                // division gives infinity, or NaN for 0 rows, so the comparison is false and the
                // requested page is kept.
                double totalPageCount = Math.Ceiling((double)cleaningVariableMasterCount / PageSize);

                ////If Count is less than the row count of deletion
                if (pageNumber > totalPageCount)
                {
                    //// for sorting change page number as 1
                    pageModelForCount.PageNumber = 1;
                }
                else
                {
                    // The requested page still exists, e.g. page 3 of 3, so it is kept.
                    pageModelForCount.PageNumber = pageNumber;
                }

                // Restores the real page size so that the second call returns only the rows of the
                // selected page.
                pageModelForCount.PageSize = PageSize;                                                         ////Retaining Original RowCount

                // Second pass for the selected page; the bool in the tuple is passed back to the
                // caller as the data layer set it.
                Tuple <List<CustomParameterModel>,bool> result = customParameter.GetCustomParameter(organizationId, pageModelForCount, locationFilterId);
                // Every model on the page carries the full count from the first pass, e.g. 23, so
                // the client can build paging controls from any row. An empty page has no models
                // to stamp.
                result.Item1.ForEach(x => x.TestVariableMasterCount = cleaningVariableMasterCount);
                return result;
            }
            catch (Exception exception)
            {
                // LogException records the failure and returns the text to report, possibly empty;
                // the label names this operation in the log.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetCustomParameters");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Uses the GetUserId resource text as a generic message, so the check after
                    // the catch has text to raise whenever that resource is not empty.
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            // The fault is raised outside the catch, so the caller receives only the logged or
            // generic message, not the original exception or its stack.
            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }


        /// <summary>
        /// Get test variables
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Selected language</param>
        /// <param name="categoryId">Category Id</param>
        /// <param name="parameterId">Parameter Id</param>
        /// <param name="parameterVersion">Parameter Version</param>
        /// <returns>Custom parameter</returns>
        public CustomParameterModel GetTestVariable(MessageDetail messageDetails, string language, int categoryId, int parameterId, int parameterVersion, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            // Runs the same workflow check and lookup as GetCustomParameters, but this method sets
            // no locale, so message lookups use the locale already in effect.
            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                CustomParameter customParameter = new CustomParameter();
                // Reads one custom parameter for the organization by category id, parameter id and
                // version, limited to the given locations.
                CustomEntities.CustomParameterViewModel customParameterViewModel = customParameter.GetTestVariable(organizationId, categoryId, parameterId, parameterVersion, locationFilterId);

                // The conversion fills a display name when the stored name is blank, marks the
                // category selected for applicable parameters and carries status, version and
                // location fields.
                return this.ConvertCustomParameterVMToModel(customParameterViewModel);
            }
            catch (Exception exception)
            {
                // Logged under the label CustomParameter.GetCustomParameters, so entries from this
                // call and the list call share one name.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetCustomParameters");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to add new cleaning variables
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="variableName">new variable name</param>
        public void AddCustomParameter(MessageDetail messageDetails, string variableName, string language, int[] assignedLocation)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            // The locale is set before the try block, so an exception thrown here is not logged by
            // this method and reaches the caller as thrown.
            Business.KeyValueExtractor.SetLocaleInformation(language);
            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                     statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;
                // UserId.Value throws when the workflow has no user; the new parameter is recorded
                // as created by this user.
                int createdBy = workFlowDetail.UserId.Value;
                CustomParameter customParameter = new CustomParameter();
                // The duplicate check runs before the insert. It returns the names of the assigned
                // locations that already hold a variable called variableName, and an empty list
                // lets the insert go ahead.
                List<string> locationNames = customParameter.CheckCleaningVariableNameExistAtLocation(organizationId, variableName, assignedLocation);
                if (locationNames.Count > 0)
                {
                    string joinedLocationNames = string.Empty;
                    foreach (string locationName in locationNames)
                    {
                        // Builds a comma-separated list: the names North and South give
                        // "North,South," and TrimEnd then removes the trailing comma to leave
                        // "North,South".
                        joinedLocationNames = joinedLocationNames + locationName + ",";
                    }

                    joinedLocationNames = joinedLocationNames.TrimEnd(',');
                    // The fault message is only the joined location names, with no prefix text,
                    // unlike UpdateCustomParameter. The FaultException handler below catches it.
                    throw new FaultException(joinedLocationNames);

                }

                // Reached only when no assigned location reported a duplicate name.
                customParameter.AddCustomParameter(organizationId, variableName, createdBy, assignedLocation);

            }
            catch (FaultException exception)
            {
                // Fault exceptions take this branch, including the duplicate-location fault and
                // the workflow-not-found fault. It keeps whatever LogException returns and adds no
                // generic text, so if that result is empty no error is raised and the method
                // returns normally.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "TestPointService.AddCustomParameter");
            }
            catch (Exception exception)
            {
                // Any other exception gets the usual fallback to the GetUserId resource text when
                // LogException returns nothing.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.AddCustomParameter");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                // Turns the request's messageDetails into the error reply: the original source
                // becomes the destination and the source is set to SPARK_WEBAPP.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Keeps any status recorded during the call, such as WorkflowIdNotExist. A value
                // of 0 means none was recorded and becomes ExceptionError.
                messageDetails.StatusCode = statusCode == 0 ? (short)StatusCodes.ExceptionError : statusCode;
                messageDetails.ErrorMessage = this.exceptionMessage;
                // The modified messageDetails is the fault body, sent with HTTP 400, so the client
                // receives the status code and message as data instead of plain fault text.
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Method to delete cleaning variable/testpoint
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="lstDeleteCustomParameters">List of cleaning variables</param>
        public void DeleteCustomParameters(MessageDetail messageDetails, List<CustomParameterModel> lstDeleteCustomParameters, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                // language is not read in this method and no locale is set.
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;
                int deleteBy = workFlowDetail.UserId.Value;
                CustomParameter customParameter = new CustomParameter();
                // The list converter copies nine fields per item: ids, names, IsApplicable,
                // OrganizationId, ParameterNumericValue, CreatedBy and ParameterVersion. Status
                // and AssignedLocation are not carried to the delete call.
                customParameter.DeleteCustomParameter(organizationId, this.ConvertCustomParameterModelToVM(lstDeleteCustomParameters), deleteBy);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.DeleteCustomParameters");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }
        }

        /// <summary>
        /// Method to update cleaning variable name
        /// </summary>
        /// <param name="variablesDetails">Custom Parameter Model</param>
        /// <returns>bool Flag - if the update is success or not</returns>
        public bool UpdateCustomParameter(MessageDetail messageDetails, CustomParameterModel variablesDetails, string language, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            // Holds the data layer's bool result and stays false when a failure is caught before
            // the update runs.
            bool duplicateName = false;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;
                int userId = workFlowDetail.UserId.Value;

                CustomParameter customParameter = new CustomParameter();
                // Unlike the check in AddCustomParameter, this one also receives the CategoryId
                // and ParameterId of the parameter being edited, and it returns the names of the
                // locations reported as clashing.
                List<string> locationNames = customParameter.CheckCleaningVariableNameExistAtLocationForUpdate(organizationId, variablesDetails.ParameterName, variablesDetails.AssignedLocation, variablesDetails.CategoryId, variablesDetails.ParameterId);
                if (locationNames.Count > 0)
                {
                    string joinedLocationNames = string.Empty;

                    foreach (string locationName in locationNames)
                    {
                        joinedLocationNames = joinedLocationNames + locationName + ",";
                    }

                    joinedLocationNames = joinedLocationNames.TrimEnd(',');

                    // The message is the CleaningVariable_DuplicateName_Msg resource text, a
                    // space, then the joined names, e.g. the resource text followed by "
                    // North,South".
                    throw new FaultException(Business.Resources.Messages.CleaningVariable_DuplicateName_Msg + " " + joinedLocationNames);
                }

                // The update gets the single-model conversion, which also carries Status and
                // AssignedLocation, together with the user id and the location filter. Its bool
                // result is returned to the caller.
                duplicateName = customParameter.UpdateCustomParameter(organizationId, this.ConvertCustomParameterModelToVM(variablesDetails), userId, locationFilterId);
            }
            catch (FaultException exception)
            {
                // Same fault handling as in AddCustomParameter: the logged text is kept, with no
                // generic fallback.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "TestPointService.UpdateCustomParameter");
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.UpdateCustomParameter");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)StatusCodes.ExceptionError : statusCode;
                messageDetails.ErrorMessage = this.exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when no message was recorded, because every path with a message throws
            // first.
            return duplicateName;
        }

        /// <summary>
        /// Get Custom parameters List for Test point.
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testPointId">select Test Point Id</param>
        /// <param name="language">selected Language</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>List of CustomParameterModel</returns>
        public List<CustomParameterModel> GetCustomParametersForTestPoint(MessageDetail messageDetails, int testPointId, string language, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workflowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workflowDetail.OrganizationName;
                int organizationId = workflowDetail.OrganizationId.Value;

                // Reads the parameters linked to one test point within the location filter. The
                // six-field result converter carries UniqueId and IsApplicable but not status or
                // version.
                List<CustomEntities.CustomParameterViewModel> result = new CustomParameter().GetCustomParameterForTestPoint(organizationId, testPointId, locationFilterId);
                return this.ConvertCustomParameterVMToModelForResult(result);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetCustomParametersForTestPoint");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Get custom parameter for test results
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="resultId">Result Id</param>
        /// <param name="measurementId">Measuremnet Id</param>
        /// <param name="testPointId">Test Point Id</param>
        /// <param name="parameters">Parameters dictionary object</param>
        /// <param name="locationFilterId">Location Filter</param>
        /// <returns>list of custom parameter models object</returns>
        public List<CustomParameterModel> GetCustomParametersForTestResult(int organizationId, long resultId, short measurementId, int testPointId, Dictionary<string, string> parameters, List<int> locationFilterId)
        {
            // organizationId comes straight from the caller and no workflow check runs here; the
            // locale and the organization name used for logging come from the parameters
            // dictionary instead.
            string companyName = string.Empty;

            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                companyName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                CustomParameter customParameter = new CustomParameter();
                // Two reads: the parameters saved with one result and measurement, and the full
                // list set up for the test point. Only the test point list is returned, so a
                // result parameter with no matching test point entry is left out.
                List<CustomEntities.CustomParameterViewModel> resultParameters = customParameter.GetCustomParameterForTestResult(organizationId, resultId, measurementId);
                List<CustomEntities.CustomParameterViewModel> testPointParameters = customParameter.GetCustomParameterForTestPoint(organizationId, testPointId, locationFilterId);

                ////replace unique id
                foreach (CustomEntities.CustomParameterViewModel customParameterVm in testPointParameters)
                {
                    // A test point parameter matches a result parameter when both CategoryId and
                    // ParameterId agree. Count scans the whole result list for each test point
                    // parameter, so the work grows with the product of the two list sizes.
                    if (resultParameters.Count(x => x.CategoryId == customParameterVm.CategoryId && x.ParameterId == customParameterVm.ParameterId) > 0)
                    {
                        // On a match, UniqueId becomes the first matching result entry's
                        // ParameterId cast to short, e.g. category 3 with parameter 17 on both
                        // sides gives UniqueId 17. Entries without a match keep the UniqueId the
                        // data layer gave them.
                        customParameterVm.UniqueId = (short)resultParameters.FirstOrDefault(x => x.CategoryId == customParameterVm.CategoryId && x.ParameterId == customParameterVm.ParameterId).ParameterId;
                    }
                }

                return this.ConvertCustomParameterVMToModelForResult(testPointParameters);
            }
            catch (Exception exception)
            {
                // Logged under the GetCustomParametersForTestPoint label, the same label as the
                // test point method.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetCustomParametersForTestPoint");

                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to update custom parameter.
        /// </summary>
        /// <param name="messageDetails">Message Details Model Object</param>
        /// <param name="customParameters">Custom Parameter list</param>
        /// <param name="updatedUserDefinedFields">dictionary of updated user defined fields</param>
        /// <param name="language">Language</param>
        public void UpdateCustomParameters(MessageDetail messageDetails, List<CustomParameterModel> customParameters, Dictionary<string, string> updatedUserDefinedFields, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                // Only the user id is taken from the workflow. No organization id is applied to
                // the models, so each model's own OrganizationId reaches the data layer.
                int userId = workFlowDetail.UserId.Value;

                CustomParameter customParameter = new CustomParameter();
                // Sets CreatedBy to the current user on every model in the caller's list before
                // conversion, so the caller's list is changed in place.
                customParameters.ForEach(x => x.CreatedBy = userId);
                // updatedUserDefinedFields is passed on as received, along with the user id.
                customParameter.UpdateCustomParameters(this.ConvertCustomParameterModelToVM(customParameters), updatedUserDefinedFields, userId);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.UpdateCustomParameters");

                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }
        }

        /// <summary>
        /// Get Test methods list
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page size</param>
        /// <param name="locationFilterId">locationFilterId</param>
        /// <returns>List of test methods</returns>
        public List<OrganizationTestMethodMasterModel> GetTestTypesList(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId, List<int> testTypeFilterArray)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                KeyValueExtractor.SetLocaleInformation(language);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                CustomParameter customParameterObj = new CustomParameter();

                // Uses the same two-pass paging as GetCustomParameters on a converted copy of the
                // page model. The location and test type filters go to both calls, so the count
                // and the page are read over the same filtered rows.
                CustomEntities.PageViewModel pageModelForCount = convertPageModelToVM(pageModel);
                int pageNumber = pageModelForCount.PageNumber;
                int PageSize = pageModelForCount.PageSize;
                pageModelForCount.PageSize = 0;                                                                   ////one for count

                int testtypeMasterList = customParameterObj.GetTestTypesList(organizationId, pageModelForCount, locationFilterId, testTypeFilterArray).Count;

                // E.g. 45 test types at 20 per page gives Math.Ceiling(2.25) = 3 pages, so a
                // request for page 5 falls back to page 1 and a request for page 2 is kept.
                double totalPageCount = Math.Ceiling((double)testtypeMasterList / PageSize);

                 ////If Count is less than the row count of deletion
                if (pageNumber > totalPageCount)
                {
                    ////for sorting change page number as 1
                    pageModelForCount.PageNumber = 1;
                }
                else
                {
                    pageModelForCount.PageNumber = pageNumber;
                }

                pageModelForCount.PageSize = PageSize;                                                            ////Retaining Original RowCount

                var testTypeMasters = customParameterObj.GetTestTypesList(organizationId, pageModelForCount, locationFilterId, testTypeFilterArray);
                // Each returned test type carries the total from the first pass in
                // TestTypesMasterCount.
                testTypeMasters.ForEach(x => x.TestTypesMasterCount = testtypeMasterList);
                return testTypeMasters;
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetTestTypes");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to get Result Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Result Test Types</returns>
        public List<KeyValuePair<int, string>> GetResultTestTypes(MessageDetail messageDetails, string language, List<int> locationFilterId, int userId, DateTime? startDate, DateTime? endDate)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                // userId and the optional start and end dates come from the caller, not from the
                // workflow. They are passed with the organization id and location filter, and the
                // data layer's int and string pairs are returned unchanged.
                return new CustomParameter().GetResultTestTypes(organizationId, locationFilterId, userId, startDate, endDate);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetResultTestTypes");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to get Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Test Types</returns>
        public List<OrganizationTestMethodMasterModel> GetTestTypes(MessageDetail messageDetails, string language, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                // Returns the data layer's models directly, with no conversion in this class.
                return new CustomParameter().GetTestTypes(organizationId, locationFilterId);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetTestTypes");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to get All Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Test Types</returns>
        public List<OrganizationTestMethodMasterModel> GetAllTestTypes(MessageDetail messageDetails, string language, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                // Same flow as GetTestTypes, but the data layer's GetAllTestTypes is called.
                return new CustomParameter().GetAllTestTypes(organizationId, locationFilterId);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetAllTestTypes");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to Get Test Type
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testMethodId">Test Method Id</param>
        /// <returns>OrganizationTestMethodMasterModel object</returns>
        public OrganizationTestMethodMasterModel GetTestType(MessageDetail messageDetails, int testMethodId, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                CustomParameter customParameter = new CustomParameter();
                // This method does not check the view model for null before converting it. A test
                // type that is not found makes the conversion throw, and the general catch logs
                // that.
                CustomEntities.OrganizationTestMethodViewModel customParameterViewModel = customParameter.GetTestType(organizationId, testMethodId);
                // Read once per call and copied into IsATPTypeAloneActive on the returned model.
                bool isATPTypeAloneActive = customParameter.GetATPTypeAloneActiveStatus(organizationId);
                return this.ConvertTestMethodVMToModel(customParameterViewModel, isATPTypeAloneActive);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetTestType");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Convert the CustomParameter ViewModel to Model
        /// </summary>
        /// <param name="parameterViewModel">Custom Paramter view model object</param>
        /// <returns>List of custom paramter model object</returns>
        private List<CustomParameterModel> ConvertCustomParameterVMToModelForResult(List<CustomEntities.CustomParameterViewModel> parameterViewModel)
        {
            // Copies six fields per item in input order. A null list makes Select throw
            // ArgumentNullException.
            return parameterViewModel.Select(x => new CustomParameterModel()
            {
                CategoryId = x.CategoryId,
                CategoryName = x.CategoryName,
                ParameterId = x.ParameterId,
                ParameterName = x.ParameterName,
                UniqueId = x.UniqueId,
                IsApplicable = x.IsApplicable
            }).ToList();
        }

        /// <summary>
        /// Convert the CustomParameter Model list to ViewModel list
        /// </summary>
        /// <param name="parameterModel">Custom Paramter model list</param>
        /// <returns>List of custom paramter view model object</returns>
        private List<CustomEntities.CustomParameterViewModel> ConvertCustomParameterModelToVM(List<CustomParameterModel> parameterModel)
        {
            // Builds a new view model for each input model, keeping the order; an empty input
            // gives an empty list.
            List<CustomEntities.CustomParameterViewModel> parameterViewModel = new List<CustomEntities.CustomParameterViewModel>();

            for (int count = 0; count < parameterModel.Count; count++)
            {
                CustomEntities.CustomParameterViewModel parameterVM = new CustomEntities.CustomParameterViewModel();
                parameterVM.CategoryId = parameterModel[count].CategoryId;
                parameterVM.CategoryName = parameterModel[count].CategoryName;
                parameterVM.ParameterId = parameterModel[count].ParameterId;
                parameterVM.ParameterName = parameterModel[count].ParameterName;
                parameterVM.IsApplicable = parameterModel[count].IsApplicable;
                parameterVM.OrganizationId = parameterModel[count].OrganizationId;
                parameterVM.ParameterNumericValue = parameterModel[count].ParameterNumericValue;
                parameterVM.CreatedBy = parameterModel[count].CreatedBy;
                parameterVM.ParameterVersion = parameterModel[count].ParameterVersion;
                parameterViewModel.Add(parameterVM);
            }

            return parameterViewModel;
        }

        /// <summary>
        /// convert CustomParameter Model to ViewModel
        /// </summary>
        /// <param name="parameterModel">Custom Parameter model object</param>
        /// <returns>The custom parameter view model object</returns>
        private CustomEntities.CustomParameterViewModel ConvertCustomParameterModelToVM(CustomParameterModel parameterModel)
        {
            // Copies eleven fields, including Status and AssignedLocation, which the list overload
            // leaves out.
            return new CustomEntities.CustomParameterViewModel()
            {
                CategoryId = parameterModel.CategoryId,
                CategoryName = parameterModel.CategoryName,
                ParameterId = parameterModel.ParameterId,
                ParameterName = parameterModel.ParameterName,
                IsApplicable = parameterModel.IsApplicable,
                OrganizationId = parameterModel.OrganizationId,
                ParameterNumericValue = parameterModel.ParameterNumericValue,
                CreatedBy = parameterModel.CreatedBy,
                Status = parameterModel.Status,
                ParameterVersion = parameterModel.ParameterVersion,
                AssignedLocation = parameterModel.AssignedLocation
            };
        }

        /// <summary>
        /// Method to convert Custom Parameter View Model to Model
        /// </summary>
        /// <param name="parameterViewModel">CustomParameter View model object</param>
        /// <returns>CustomParameter Model Object</returns>
        private CustomParameterModel ConvertCustomParameterVMToModel(CustomEntities.CustomParameterViewModel parameterViewModel)
        {
            CustomParameterModel parameterModel = new CustomParameterModel();
            parameterModel.CategoryId = parameterViewModel.CategoryId;
            parameterModel.CategoryName = parameterViewModel.CategoryName;
            parameterModel.ParameterId = parameterViewModel.ParameterId;
            // A null, empty or whitespace-only name is replaced by the text of
            // ParameterNumericValue, e.g. a name of "  " with value 12 gives "12". The null test
            // comes first so Trim is never called on null. Any other name is copied as is, without
            // trimming.
            if (string.IsNullOrEmpty(parameterViewModel.ParameterName) || string.IsNullOrEmpty(parameterViewModel.ParameterName.Trim()))
            {
                parameterModel.ParameterName = parameterViewModel.ParameterNumericValue.ToString();
            }
            else
            {
                parameterModel.ParameterName = parameterViewModel.ParameterName;
            }

            parameterModel.IsApplicable = parameterViewModel.IsApplicable;
            parameterModel.OrganizationId = parameterViewModel.OrganizationId;
            // CategorySelected follows IsApplicable in one direction only: true sets it, and false
            // leaves the model's default.
            if (parameterModel.IsApplicable)
            {
                parameterModel.CategorySelected = true;
            }

            parameterModel.Status = parameterViewModel.Status;
            parameterModel.IsAssociatedToTestPlan = parameterViewModel.IsAssociatedToTestPlan;
            parameterModel.ParameterVersion = parameterViewModel.ParameterVersion;
            parameterModel.AssignedLocation = parameterViewModel.AssignedLocation;
            parameterModel.CleaningVariableLocationIdHasAssociatedTestPoint = parameterViewModel.CleaningVariableLocationIdHasAssociatedTestPoint;
            return parameterModel;
        }

        /// <summary>
        /// Convert TestMethodVM to Model
        /// </summary>
        /// <param name="testType">Test Method VM object</param>
        /// <returns>TestMethodMasterModel object</returns>
        private OrganizationTestMethodMasterModel ConvertTestMethodVMToModel(CustomEntities.OrganizationTestMethodViewModel testType, bool isATPTypeAloneActive)
        {
            OrganizationTestMethodMasterModel model = new OrganizationTestMethodMasterModel();
            // Thresholds, name, short name, unit id, version and stored range come from the single
            // OrganizationTestMethodVersions object. Id, type, order, unit name, location and
            // editor come from the view model itself. A null versions object makes the first read
            // throw.
            Entities.OrganizationTestMethodVersions testTypeModel = testType.OrganizationTestMethodVersions;
            model.FailThreshold = testTypeModel.FailThreshold;
            model.PassThreshold = testTypeModel.PassThreshold;
            model.PassThresholdMax = testTypeModel.PassThresholdMax;
            model.FailThresholdMin = testTypeModel.FailThresholdMin;
            model.TestMethodId = testType.TestMethodId;
            model.TestMethodName = testTypeModel.TestMethodName;
            model.TestType = testType.TestType;
            model.ThresholdType = testTypeModel.ThresholdType;
            model.OrganizationId = testType.OrganizationId;
            model.TestMethodSelected = testType.IsApplicable;
            model.UnitId = testTypeModel.UnitId;
            model.ShortName = testTypeModel.ShortName;
            // Copies Order as is, null included.
            model.Order = (testType.Order == null) ? (int?)null : testType.Order;
            model.UnitName = testType.UnitName;
            model.TestMethodDeleted = testType.IsDeleted;
            model.IsATPTypeAloneActive = isATPTypeAloneActive;
            // A null LocationId becomes 0.
            model.LocationId = (testType.LocationId == null) ? 0 : testType.LocationId.GetValueOrDefault();
            model.LocationName = testType.LocationName;
            model.TestMethodVersion = testTypeModel.TestMethodVersion;
            model.EditedBy = testType.EditedBy;
            // When a MinRange is stored, both stored bounds are used and MaxRange is copied even
            // if it is null. Otherwise defaults are chosen from the type.
            if (testTypeModel.MinRange != null)
            {
                if (testTypeModel.MinRange != null)
                {
                    model.MinRangeValue = testTypeModel.MinRange;
                    model.MaxRangeValue = testTypeModel.MaxRange;
                }
            }
            else
            {
                // With no stored range, TestType 0 takes the ATP default constants whatever its
                // short name. Other types are matched on ShortName with ==, an ordinal
                // case-sensitive comparison, so "PH" would not match "pH". A short name other than
                // pH, Temp or OT leaves both range values unset.
                if (testType.TestType == 0)
                {
                    model.MinRangeValue = Constants.ATPDefaultMinValue;
                    model.MaxRangeValue = Constants.ATPDefaultMaxValue;
                }
                else if (testType.OrganizationTestMethodVersions.ShortName == "pH")
                {
                    model.MinRangeValue = Constants.PhDefaultMinValue;
                    model.MaxRangeValue = Constants.PhDefaultMaxValue;
                }
                else if (testType.OrganizationTestMethodVersions.ShortName == "Temp")
                {
                    model.MinRangeValue = Constants.TempDefaultMinValue;
                    model.MaxRangeValue = Constants.TempDefaultMaxValue;
                }
                else if (testType.OrganizationTestMethodVersions.ShortName == "OT")
                {
                    model.MinRangeValue = Constants.OtherTypeDefaultMinValue;
                    model.MaxRangeValue = Constants.OtherTypeDefaultMaxValue;
                }
            }

            return model;
        }

        /// <summary>
        /// Method to update Test methods
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testTypes">List of TestMethodMasterModel</param>
        public bool UpdateTestMethods(MessageDetail messageDetails, List<OrganizationTestMethodMasterModel> testTypes, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            // Carries Item2 of the data layer's result back to the caller; stays false when the
            // call fails before it is set.
            bool duplicateTriggered = false;
            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int userId = workFlowDetail.UserId.Value;
                int organizationId = workFlowDetail.OrganizationId.Value;

                // The organization comes from the workflow, as AddTestMethod sets it; the data
                // layer reads it from the first test type.
                testTypes.ForEach(testType => testType.OrganizationId = organizationId);

                CustomParameter customParameter = new CustomParameter();
                // The list converter sets IsCurrent and a unit id for each item before the update.
                // Item1 true leads to the duplicate-name fault below, and Item2 is returned as
                // duplicateTriggered.
                Tuple<bool, bool> returnValue = customParameter.UpdateTestMethods(this.ConvertTestMethodModelToVM(testTypes), userId);
                // Set before Item1 is checked, but when Item1 is true the fault raised below means
                // this value is not returned.
                duplicateTriggered = returnValue.Item2;
                if (returnValue.Item1)
                {
                    // The location named in the message is that of the first test type in the
                    // list, with a null LocationId read as 0.
                    string locationName = customParameter.getLocationName(organizationId, testTypes.FirstOrDefault().LocationId.GetValueOrDefault());
                    // The message is the TestType_DuplicateName_Msg resource text followed
                    // directly by the location name; no separator is added here.
                    throw new FaultException(Business.Resources.Messages.TestType_DuplicateName_Msg + locationName);                    
                }
            }
            catch (FaultException exception)
            {
                // Fault exceptions, including the duplicate-name fault, keep the text LogException
                // returns, with no generic fallback.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "TestPointService.UpdateTestMethods");
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.UpdateTestMethods");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)StatusCodes.ExceptionError : statusCode;
                messageDetails.ErrorMessage = this.exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Reached only when no message was recorded.
            return duplicateTriggered; 
        }

        /// <summary>
        /// Convert TestTypeMaser Model to VM
        /// </summary>
        /// <param name="testTypeModel">List of TestMethodMasterModel</param>
        /// <returns>List of OrganizationTestMethodMaster</returns>
        private List<Entities.OrganizationTestMethodMaster> ConvertTestMethodModelToVM(List<OrganizationTestMethodMasterModel> testTypeModel)
        {
            // Builds one OrganizationTestMethodMaster per model, each holding a version list with
            // exactly one entry.
            List<Entities.OrganizationTestMethodMaster> testTypesList = new List<Entities.OrganizationTestMethodMaster>();

            for (int count = 0; count < testTypeModel.Count; count++)
            {
                Entities.OrganizationTestMethodMaster testType = new Entities.OrganizationTestMethodMaster();
                Entities.OrganizationTestMethodVersions testMethodVersion = new Entities.OrganizationTestMethodVersions();
                List<Entities.OrganizationTestMethodVersions> testMethodVersionsList = new List<Entities.OrganizationTestMethodVersions>();

                testMethodVersion.FailThreshold = testTypeModel[count].FailThreshold;
                testMethodVersion.PassThreshold = testTypeModel[count].PassThreshold;
                testMethodVersion.PassThresholdMax = testTypeModel[count].PassThresholdMax;
                testMethodVersion.FailThresholdMin = testTypeModel[count].FailThresholdMin;
                testMethodVersion.MinRange = testTypeModel[count].MinRangeValue;
                testMethodVersion.MaxRange = testTypeModel[count].MaxRangeValue;
                testType.TestMethodId = testTypeModel[count].TestMethodId;
                testMethodVersion.TestMethodId = testTypeModel[count].TestMethodId;
                testMethodVersion.OrganizationId = testTypeModel[count].OrganizationId;
                testMethodVersion.TestMethodName = testTypeModel[count].TestMethodName;
                testMethodVersion.ShortName = testTypeModel[count].ShortName;
                testType.TestType = testTypeModel[count].TestType;
                testMethodVersion.ThresholdType = testTypeModel[count].ThresholdType;
                // Each new version entry is flagged as current.
                testMethodVersion.IsCurrent = true;

                testType.OrganizationId = testTypeModel[count].OrganizationId;
                testType.IsApplicable = testTypeModel[count].TestMethodSelected;
                testType.LocationId = testTypeModel[count].LocationId;
                // The unit id depends only on the test type, and the model's own UnitId is not
                // read: TestType 0 gets 2 and every other type gets 1.
                if (testTypeModel[count].TestType == 0)
                {
                    testMethodVersion.UnitId = 2;
                }
                else
                {
                    testMethodVersion.UnitId = 1;
                }

                // Order is copied here. The single-item converter used by AddTestMethod does not
                // copy it.
                testType.Order = testTypeModel[count].Order;
                testMethodVersionsList.Add(testMethodVersion);
                testType.OrganizationTestMethodVersions = testMethodVersionsList;
                testTypesList.Add(testType);
            }

            return testTypesList;
        }

        /// <summary>
        /// Method to add new test method
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testTypes">Test Method to Add</param>
        public void AddTestMethod(MessageDetail messageDetails, OrganizationTestMethodMasterModel testTypes, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int userId = workFlowDetail.UserId.Value;
                // Replaces the model's OrganizationId with the workflow's organization before
                // conversion, so the new test type is written under the caller's organization.
                testTypes.OrganizationId = workFlowDetail.OrganizationId.Value;

                CustomParameter customParameter = new CustomParameter();
                // The single-item converter sets no ShortName, IsCurrent, UnitId, IsApplicable or
                // Order, unlike the list converter used by UpdateTestMethods. The user id is
                // passed separately.
                customParameter.AddTestMethod(this.ConvertTestTypeMethodModelToVM(testTypes), userId);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.AddTestMethod");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }
        }

        /// <summary>
        /// Converts testTypeModel to TestTypeVM entity
        /// </summary>
        /// <param name="testTypeModel">TestMethodMasterModel object</param>
        /// <returns>TestMethodMaster object</returns>
        private Entities.OrganizationTestMethodMaster ConvertTestTypeMethodModelToVM(OrganizationTestMethodMasterModel testTypeModel)
        {
            // Builds one master entity with a one-entry version list. OrganizationId and
            // TestMethodId are written on both the master and the version.
            Entities.OrganizationTestMethodMaster testType = new Entities.OrganizationTestMethodMaster();
            Entities.OrganizationTestMethodVersions testMethodVersion = new Entities.OrganizationTestMethodVersions();
            List<Entities.OrganizationTestMethodVersions> testMethodVersionsList = new List<Entities.OrganizationTestMethodVersions>();

            testMethodVersion.FailThreshold = testTypeModel.FailThreshold;
            testMethodVersion.PassThreshold = testTypeModel.PassThreshold;
            testMethodVersion.PassThresholdMax = testTypeModel.PassThresholdMax;
            testMethodVersion.FailThresholdMin = testTypeModel.FailThresholdMin;
            testMethodVersion.MinRange = testTypeModel.MinRangeValue;
            testMethodVersion.MaxRange = testTypeModel.MaxRangeValue;
            testType.TestMethodId = testTypeModel.TestMethodId;
            testMethodVersion.TestMethodId = testTypeModel.TestMethodId;
            testMethodVersion.OrganizationId = testTypeModel.OrganizationId;
            testMethodVersion.TestMethodName = testTypeModel.TestMethodName;
            testType.TestType = testTypeModel.TestType;
            testMethodVersion.ThresholdType = testTypeModel.ThresholdType;

            testType.OrganizationId = testTypeModel.OrganizationId;

            testType.LocationId = testTypeModel.LocationId;
            testMethodVersionsList.Add(testMethodVersion);
            testType.OrganizationTestMethodVersions = testMethodVersionsList;
            return testType;
        }

        /// <summary>
        /// Method to delete test methods
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="lstDeleteTestTypes">List of TestMethodMasterModel</param>
        public void DeleteTestMethods(MessageDetail messageDetails, List<int> lstDeleteTestTypes, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;
                int deleteBy = workFlowDetail.UserId.Value;
                CustomParameter customParameter = new CustomParameter();
                // Takes only the test method ids, followed by the user and then the organization,
                // which is a different argument order from DeleteCustomParameter.
                customParameter.DeleteTestMethods(lstDeleteTestTypes, deleteBy, organizationId);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.DeleteTestMethods");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }
        }

        /// <summary>
        /// Method to get Unit Names
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <returns>List of UnitModel</returns>
        public List<UnitModel> GetUnitNames(MessageDetail messageDetails, string language)
        {
            // There is no workflow check, and messageDetails and language are not read. The result
            // is built from the units the data layer reads.
            List<UnitModel> unitModel = new List<UnitModel>();
            // The result replaces the static unitNamesList, which all instances of this service
            // share, and the loop below reads from that shared list.
            unitNamesList = new CustomParameter().GetUnitsForApplicableTestTypes();

            for (int count = 0; count < unitNamesList.Count; count++)
            {
                UnitModel model = new UnitModel();
                model.UnitId = unitNamesList[count].UnitId;
                model.UnitName = unitNamesList[count].UnitName;
                // Convert.ToInt16 throws OverflowException for a value outside the short range,
                // and this method has no catch for it.
                model.ApplicationId = Convert.ToInt16(unitNamesList[count].ApplicationId);
                unitModel.Add(model);
            }

            return unitModel;
        }

        /// <summary>
        /// Method to convert model to view model object
        /// </summary>
        /// <param name="pageModel">input pageModel</param>
        /// <returns>pageViewModel object</returns>
        private CustomEntities.PageViewModel convertPageModelToVM(PageModel pageModel)
        {
            // Copies seven paging and filter fields into a new object. GetCustomParameters and
            // GetTestTypesList rely on it being separate from pageModel when they rewrite PageSize
            // and PageNumber.
            return new CustomEntities.PageViewModel()
            {
                PageNumber = pageModel.PageNumber,
                PageSize = pageModel.PageSize,
                SearchText = pageModel.SearchText,
                Sorting = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn,
                LocationID = pageModel.LocationID,
                Status = pageModel.Status
            };
        }

        /// <summary>
        /// Gets the ids of all test methods of the organization
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <returns>List of test method ids</returns>
        public List<int> GetAllTestMethodIds(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            // Starts as an empty entity instead of null, so the catch block can read
            // OrganizationName even when the lookup below did not complete.
            Entities.WorkFlowMaster workFlowDetail = new Entities.WorkFlowMaster();
            CustomParameter customParameter = new CustomParameter();
            // Starts empty; any failure is raised to the caller as a fault.
            List<int> result = new List<int>();
            try
            {
                // The locale is set inside the try, before the workflow check.
                KeyValueExtractor.SetLocaleInformation(language);
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                workFlowDetail = Business.CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);

                // OrganizationId.Value throws when the workflow has no organization, and the
                // general catch logs that failure.
                result = customParameter.GetAllTestMethodIds(workFlowDetail.OrganizationId.Value);
            }
            catch (FaultException faultException)
            {
                string text = faultException.Message;
                // Faults, such as those raised during the workflow check or lookup, are rethrown
                // unchanged with their original stack.
                throw;
            }
            catch (Exception exception)
            {
                // Logged with the organization name held by workFlowDetail, which is the value of
                // a new WorkFlowMaster when the lookup did not complete.
                string exceptionMessage = Business.ExceptionManager.LogException(exception, workFlowDetail.OrganizationName, "CustomerParameterService.GetAllTestMethodIds");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ////Get Generic Error Message
                    ResourceManager resourceManager = new ResourceManager();
                    string exceptionMessageText = resourceManager.GetResourceKeyValue(string.Empty);
                }

                // The fault carries the logged text, or the GetUserId resource text when the
                // logged text is empty.
                throw new FaultException(string.IsNullOrEmpty(exceptionMessage) ? Business.Resources.Messages.GetUserId : exceptionMessage);
            }

            return result;
        }

        /// <summary>
        /// Gets the ids of all custom parameters of the organization
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <returns>List of custom parameter ids</returns>
        public List<int> GetAllCustomParameterIds(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            Entities.WorkFlowMaster workFlowDetail = new Entities.WorkFlowMaster();
            CustomParameter customParameter = new CustomParameter();
            List<int> result = new List<int>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                workFlowDetail = Business.CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);

                // Same flow as GetAllTestMethodIds, but custom parameter ids are read instead.
                result = customParameter.GetAllCustomParameterIds(workFlowDetail.OrganizationId.Value);
            }
            catch (FaultException faultException)
            {
                string text = faultException.Message;
                throw;
            }
            catch (Exception exception)
            {
                string exceptionMessage = Business.ExceptionManager.LogException(exception, workFlowDetail.OrganizationName, "CustomerParameterService.GetAllCustomParameterIds");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ////Get Generic Error Message
                    ResourceManager resourceManager = new ResourceManager();
                    string exceptionMessageText = resourceManager.GetResourceKeyValue(string.Empty);
                }

                throw new FaultException(string.IsNullOrEmpty(exceptionMessage) ? Business.Resources.Messages.GetUserId : exceptionMessage);
            }

            return result;
        }

        /// <summary>
        /// Get Default Test Methods
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <returns>List of default test methods</returns>
        public List<TestMethodMasterModel> GetDefaultTestMethods(MessageDetail messageDetails, string language)
        {
            // No workflow check, locale or try block here. The default test methods come from
            // OrganizationTestMethodService, any exception reaches the caller unchanged, and
            // messageDetails and language are not read.
            OrganizationTestMethodService service = new OrganizationTestMethodService();
            List<Entities.TestMethodMaster> testMethods = service.GetTestMethods();
            List<TestMethodMasterModel> lst = new List<TestMethodMasterModel>();
            TestMethodMasterModel testMethodMasterModel;
            // Copies nine fields of each entry into a new model, keeping the order returned.
            for (int i = 0; i < testMethods.Count; i++)
            {
                testMethodMasterModel = new TestMethodMasterModel();
                testMethodMasterModel.ApplicationId = testMethods[i].ApplicationId;
                testMethodMasterModel.FailThreshold = testMethods[i].FailThreshold;
                testMethodMasterModel.PassThreshold = testMethods[i].PassThreshold;
                testMethodMasterModel.ShortName = testMethods[i].ShortName;
                testMethodMasterModel.SwabTypeRequired = testMethods[i].SwabTypeRequired;
                testMethodMasterModel.TestMethodId = testMethods[i].TestMethodId;
                testMethodMasterModel.TestMethodName = testMethods[i].TestMethodName;
                testMethodMasterModel.TestType = testMethods[i].TestType;
                testMethodMasterModel.ThresholdType = testMethods[i].ThresholdType;
                lst.Add(testMethodMasterModel);
            }

            return lst;
        }

        /// <summary>
        /// Method to Get Test Type By Name
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="ttName">Test type name</param>
        /// <param name="shortName">Test type short name</param>
        /// <param name="locationId">Location Id</param>
        /// <returns>OrganizationTestMethodMasterModel object</returns>
        public OrganizationTestMethodMasterModel GetDefaultTestTypeBylocation(MessageDetail messageDetails, string ttName, string shortName, int locationId, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                CustomParameter customParameter = new CustomParameter();
                // Looks up a test type for the organization by name, short name and location.
                CustomEntities.OrganizationTestMethodViewModel customParameterViewModel = customParameter.GetDefaultTestTypeBylocation(organizationId, ttName, shortName, locationId);
                // Read even when no test type was found.
                bool isATPTypeAloneActive = customParameter.GetATPTypeAloneActiveStatus(organizationId);

                // A test type that is not found is not treated as an error: with no message
                // recorded, the method falls through and returns null, unlike GetTestType, which
                // throws during conversion.
                if (customParameterViewModel != null)
                {
                    return this.ConvertTestMethodVMToModel(customParameterViewModel, isATPTypeAloneActive);
                }
            }
            catch (Exception exception)
            {
                // Logged under the CustomParameter.GetTestType label.
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetTestType");
                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Get Test Type search results
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page model</param>
        /// <returns>List of matching test type names</returns>
        public List<string> GetTestTypeSearchResults(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId, string[] testtypeFilter)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            Entities.WorkFlowMaster workFlowDetail = new Entities.WorkFlowMaster();
            CustomParameter customParameter = new CustomParameter();
            List<string> result = new List<string>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                workFlowDetail = Business.CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                // The page model is converted but not changed, so the search uses the caller's
                // page number and size.
                CustomEntities.PageViewModel pageModelVM = convertPageModelToVM(pageModel);
                // testtypeFilter and the location filter are passed on as received.
                result = customParameter.GetTestTypeSearchResults(workFlowDetail.OrganizationId.Value, pageModelVM, locationFilterId, testtypeFilter);
            }
            catch (FaultException faultException)
            {
                string text = faultException.Message;
                throw;
            }
            catch (Exception exception)
            {
                string exceptionMessage = Business.ExceptionManager.LogException(exception, workFlowDetail.OrganizationName, "CustomerParameterService.GetTestTypeSearchResults");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ////Get Generic Error Message
                    ResourceManager resourceManager = new ResourceManager();
                    string exceptionMessageText = resourceManager.GetResourceKeyValue(string.Empty);
                }

                throw new FaultException(string.IsNullOrEmpty(exceptionMessage) ? Business.Resources.Messages.GetUserId : exceptionMessage);
            }

            return result;
        }

        /// <summary>
        /// Get Test Variable search results
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page model</param>
        /// <returns>List of matching test variable names</returns>
        public List<string> GetTestVariableSearchResults(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            Entities.WorkFlowMaster workFlowDetail = new Entities.WorkFlowMaster();
            CustomParameter customParameter = new CustomParameter();
            List<string> result = new List<string>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                workFlowDetail = Business.CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                CustomEntities.PageViewModel pageModelVM = convertPageModelToVM(pageModel);
                // Same flow as GetTestTypeSearchResults, without a test type filter.
                result = customParameter.GetTestVariableSearchResults(workFlowDetail.OrganizationId.Value, pageModelVM, locationFilterId);
            }
            catch (FaultException faultException)
            {
                string text = faultException.Message;
                throw;
            }
            catch (Exception exception)
            {
                string exceptionMessage = Business.ExceptionManager.LogException(exception, workFlowDetail.OrganizationName, "CustomerParameterService.GetTestVariableSearchResults");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ////Get Generic Error Message
                    ResourceManager resourceManager = new ResourceManager();
                    string exceptionMessageText = resourceManager.GetResourceKeyValue(string.Empty);
                }

                throw new FaultException(string.IsNullOrEmpty(exceptionMessage) ? Business.Resources.Messages.GetUserId : exceptionMessage);
            }

            return result;
        }

        /// <summary>
        /// Method to get Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Test Types</returns>
        public List<OrganizationTestMethodMasterModel> GetTestTypesForResults(MessageDetail messageDetails, string language, List<int> locationFilterId)
        {
            short statusCode = 0;
            string companyName = string.Empty;

            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                // Returns the data layer's models directly, with no conversion in this class.
                return new CustomParameter().GetTestTypesForResults(organizationId, locationFilterId);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.GetTestTypes");

                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Method to Check whether ATP Type is Active
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>Boolean value to check whether ATP Type is Active or not</returns>
        public bool IsATPTypeActive(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string companyName = string.Empty;
            // Returned after the checks only when no message was recorded; a successful read
            // returns from inside the try.
            bool isATPTypeAloneActive = false;
            try
            {
                Business.CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //// Get Workflow Detail
                Entities.WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    statusCode = (short)StatusCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                companyName = workFlowDetail.OrganizationName;
                int organizationId = workFlowDetail.OrganizationId.Value;

                // The same status that GetTestType copies into its model, returned here on its
                // own.
                isATPTypeAloneActive = new CustomParameter().GetATPTypeAloneActiveStatus(organizationId);
                return isATPTypeAloneActive;
            }
            catch (Exception exception)
            {
                this.exceptionMessage = Business.ExceptionManager.LogException(exception, companyName, "CustomParameter.IsATPTypeActive");

                ////string.IsNullOrEmpty(exceptionMessage) means Exception is BusinessLayer Exception and has been Handled and ExceptionMessage is added to LOG_Exception by ExceptionManager
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Business.Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                throw new FaultException(this.exceptionMessage);
            }

            return isATPTypeAloneActive;
        }
    }
}
