/*
 * Provides organization-level service operations: workflow step updates, CAPA comment add, edit,
 * delete, list and search, organization and product details, and state and city creation. Apart
 * from AddState and AddCity, each public method resolves the caller's organization from the
 * workflow id in messageDetails.Source and then delegates to a new Organization business object.
 * The usual sequence is to set the locale, check the workflow id with a status passed by
 * reference, look up the WorkFlowMaster, call Organization, and collect any failure as a message.
 * Most methods then turn a collected message around in the MessageDetail (the old Source becomes
 * Destination, Source becomes SPARK_WEBAPP) and throw it as a WebFaultException with HTTP 400.
 * DeleteComments, GetCommentsSearchResults, AddState and AddCity return a value instead of
 * throwing. Some methods keep their message in the instance field exceptionMessage, so its value
 * outlasts one call, while others use a local of the same name.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Business.Resources;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Constants = Torrador.Healthcare.Spark.Common.Constants;

    /// <summary>
    /// OrganizationService Class
    /// </summary>
    public class OrganizationService : IOrganizationService
    {
        /// <summary>
        /// Exception Message
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Update Current Step.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="currentStep">Current step number.</param>
        /// <param name="configurationComplete">Is configuration step complete.</param>
        /// <param name="language">The language.</param>
        /// <param name="forceUpdateStep">if set to <c>true</c> [force update step].</param>
        public void UpdateCurrentStep(MessageDetail messageDetails, short currentStep, bool configurationComplete, string language, bool forceUpdateStep)
        {
            // Finds the caller's organization from the workflow id in messageDetails.Source and
            // records the new current step for it. Any failure fills the MessageDetail with an
            // error and throws it as a WebFaultException with HTTP 400. organName stays empty
            // until the workflow lookup succeeds, so failures before that are logged without an
            // organization name.
            string organName = string.Empty;
            WorkFlowMaster workFlowMasterDetails = null;
            // Passed by reference to CheckWorkflowIdAuthenticated, so a status set there, or the
            // 604 set below, becomes the fault's StatusCode. If it is still 0 at the end, 608 is
            // used instead.
            short authenticatedStatus = 0;
            try
            {
                // Runs inside the try, so a failure while setting the locale is also turned into a
                // fault.
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticatedStatus);

                // A null result means no workflow matches the id. That case is raised as a
                // FaultException so it takes the same reporting path as other failures.
                workFlowMasterDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Processing when normal request received
                if (workFlowMasterDetails == null)
                {
                    authenticatedStatus = 604;
                    // FaultException is caught below, and its text is used directly as the error
                    // message without logging.
                    throw new FaultException("Provided workflow id not exist.");
                }

                organName = workFlowMasterDetails.OrganizationName;
                // A workflow with no user is passed on as user id 0.
                int userId = workFlowMasterDetails.UserId.HasValue ? workFlowMasterDetails.UserId.Value : 0;

                Organization organization = new Organization();
                // OrganizationId.Value throws InvalidOperationException when the workflow has no
                // organization. That lands in the general catch and is logged.
                organization.UpdateCurrentStep(workFlowMasterDetails.OrganizationId.Value, currentStep, configurationComplete, userId, forceUpdateStep);
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception ex)
            {
                // LogException returns the text to report. When it returns null or empty, the
                // localized fallback is used so the check below still throws.
                this.exceptionMessage = ExceptionManager.LogException(ex, organName, "OrganizationService.UpdateCurrentStep");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Messages.Organization_UpdateCurrentStep;
                }
            }

            // A non-empty message is the only failure signal. The method returns nothing, so the
            // caller learns of an error only through the thrown fault.
            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                // The message is turned around for the reply. Destination must take the original
                // Source before Source is overwritten, or the original sender would be lost.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Example: a missing workflow sets 604, giving StatusCode 604. An unexpected
                // exception with the status still 0 gives 608.
                messageDetails.StatusCode = authenticatedStatus == 0 ? (short)608 : authenticatedStatus;
                messageDetails.ErrorMessage = this.exceptionMessage;
                // The filled MessageDetail travels as the fault's detail body with HTTP 400.
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Deletes the assigned comment.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="commentId">The comment id.</param>
        /// <param name="language">The language.</param>
        /// <returns>True if comment is deleted, else Error message</returns>
        public bool DeleteComments(MessageDetail messageDetails, int[] commentId, string language)
        {
            // Deletes the given comment ids within the caller's organization and reports through
            // the return value and messageDetails rather than by throwing. Success returns true.
            // Any failure returns false and leaves the error text and status in messageDetails for
            // the caller to read.
            string orgnName = string.Empty;
            WorkFlowMaster workFlowMasterDetails = null;
            // Carries the status from CheckWorkflowIdAuthenticated, or the 604 below, into
            // StatusCode. A value of 0 is replaced by 608.
            short authenticated = 0;
            bool isCommentDeleted = false;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);

                workFlowMasterDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Processing when normal request received
                if (workFlowMasterDetails == null)
                {
                    authenticated = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgnName = workFlowMasterDetails.OrganizationName;

                // The explicit cast from int? throws InvalidOperationException when OrganizationId
                // is null, and the general catch logs it.
                int organizationId = (int)workFlowMasterDetails.OrganizationId;

                Organization org = new Organization();
                bool isDeleted;
                // The organization id and the workflow's user id are passed along with the ids.
                // The cast on UserId likewise throws when it is null.
                isDeleted = org.DeleteComments(commentId, organizationId, (int)workFlowMasterDetails.UserId);

                // A false result from the data layer is not an exception. It sets the not-found
                // message, so messageDetails carries an error even though nothing was thrown.
                if (isDeleted)
                {
                    isCommentDeleted = true;
                }
                else
                {
                    isCommentDeleted = false;
                    this.exceptionMessage = Messages.CapaComment_NotFound;
                }
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
                // Unlike the other methods, a FaultException here is also logged, with the
                // organization name if the lookup got that far.
                ExceptionManager.LogException(faultException, orgnName, "Organization.DeleteComments");
            }
            catch (Exception ex)
            {
                // LogException supplies the reported text. A localized fallback replaces it when
                // it comes back empty.
                this.exceptionMessage = ExceptionManager.LogException(ex, orgnName, "Organization.DeleteComments");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Messages.GetUserId;
                }
            }

            // The reply fields are filled as elsewhere, but no exception is thrown. The caller
            // must read messageDetails.ErrorMessage together with the false return.
            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = this.exceptionMessage;
             }

            return isCommentDeleted;
        }
        /// <summary>
        /// Gets the capa comments by location name.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="locationName">Name of the location.</param>
        /// <returns>List of capa comments.</returns>
        public List<KeyValuePair<int, string>> GetLocationwiseCapaComments(MessageDetail messageDetails, string locationName)
        {
            // Returns the comments assigned to the named location in the caller's organization as
            // id/text pairs. Failures are thrown as a WebFaultException with HTTP 400. The message
            // lives in a local that hides the exceptionMessage field, so the field is neither read
            // nor changed here, and no locale is set.
            short authenticated = 0;
            string exceptionMessage = string.Empty;
            // Starts as an empty instance so the general catch can read OrganizationName without a
            // null check, even when the failure happens before the lookup assigns it.
            WorkFlowMaster workFlowMasterDetails = new WorkFlowMaster();

            Organization organization = new Organization();

            List<KeyValuePair<int, string>> capaComments = new List<KeyValuePair<int, string>>();

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);
                // The workflow lookup goes through CommonHelper with the status passed by
                // reference, so a status it sets reaches StatusCode below.
                workFlowMasterDetails = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref authenticated);

                // The cast from int? throws when the workflow has no organization, and the general
                // catch then logs it.
                capaComments = organization.GetLocationWiseCapaComments((int)workFlowMasterDetails.OrganizationId, locationName);
            }
            catch (FaultException faultException)
            {
                exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails.OrganizationName, "OrganizationService.GetLocationWiseCapaComments");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    // A localized fallback is read by resource key when LogException returns
                    // nothing.
                    exceptionMessage = rm.GetResourceKeyValue("Organization_GetLocationWiseCapaComments");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status of 0 becomes 608; any other value set along the way is kept.
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when no error message was collected.
            return capaComments;
        }

        /// <summary>
        /// Add Capa comment.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="capaComment">Capa comment model</param>
        /// <param name="language">The language.</param>
        /// <returns>
        /// True if comment is added, False otherwise
        /// </returns>
        public bool AddCapaComment(MessageDetail messageDetails, CapaCommentsModel capaComment, string language)
        {
            // Adds a comment for the caller's organization, but rejects it if the same text
            // already exists at any of the chosen plants. The comment is stored with its plant
            // assignments. Failures, including duplicates, are thrown as a WebFaultException with
            // HTTP 400.
            short authenticated = 0;
            WorkFlowMaster workFlowMasterDetails = new WorkFlowMaster();

            Organization organization = new Organization();

            bool isCommentAdded = false;
            // Called before the try, so an exception from setting the locale escapes directly
            // instead of being turned into a fault.
            KeyValueExtractor.SetLocaleInformation(language);

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);
                // CommonHelper receives the status by reference, so a status it sets during lookup
                // reaches StatusCode.
                workFlowMasterDetails = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref authenticated);

                int organizationId = (int)workFlowMasterDetails.OrganizationId;

                // The creator is taken from the workflow's user and overwrites any value in the
                // incoming model. UserId.Value throws when the workflow has no user, which lands
                // in the general catch.
                capaComment.CreatedBy = workFlowMasterDetails.UserId.Value;

                // Validates if comment is duplicated.
                List<string> duplicateLocationList = organization.CheckCommentNameExistAtLocation(organizationId, capaComment.CommentText, capaComment.AssignedPlantIds);
                // The check returns the names of locations where the text already exists. An empty
                // list means the comment is new everywhere it is assigned.
                if (duplicateLocationList.Count > 0)
                {
                    string strLocationId = string.Empty;
                    // Joins the locations with commas and trims the trailing one. Example: L1 and
                    // L2 build "L1,L2," and then "L1,L2". The message becomes the duplicate text,
                    // a space, then "L1,L2".
                    foreach (var location in duplicateLocationList)
                    {
                        strLocationId = strLocationId + location + ",";
                    }

                    strLocationId = strLocationId.TrimEnd(',');
                    // Raised as a FaultException so its text is reported as is, without logging.
                    throw new FaultException(Messages.Comment_DuplicateName_Msg + ' ' + strLocationId);
                }

                // The organization id is set from the workflow, not from the caller's model,
                // before conversion.
                capaComment.OrganizationId = organizationId;
                // The entity carries no plant list, so the assigned plant ids are passed to
                // AddCapaComment as a separate argument.
                CapaComments efCapaComment = this.ConvertModelToEF(capaComment);
                isCommentAdded = organization.AddCapaComment(efCapaComment, capaComment.AssignedPlantIds);
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                // Logged under the label OrganizationService.UpdateCapaComments, the same label
                // UpdateCapaComment uses, with the same fallback resource key.
                this.exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails.OrganizationName, "OrganizationService.UpdateCapaComments");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    this.exceptionMessage = rm.GetResourceKeyValue("Organization_UpdateCapaComments");
                }
            }

            // Checks the instance field, which this method writes only on its failure paths.
            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status of 0 becomes 608.
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = this.exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isCommentAdded;
        }

        /// <summary>
        /// Converts the model to entity.
        /// </summary>
        /// <param name="capaComment">The capa comment.</param>
        /// <returns>CapaComments model.</returns>
        private CapaComments ConvertModelToEF(CapaCommentsModel capaComment)
        {
            // Copies the scalar comment fields into the data entity. AssignedPlantIds has no place
            // on the entity, so callers pass it to the data layer alongside the converted object.
            CapaComments convertedEF = new CapaComments
            {
                CommentId = capaComment.CommentId,
                CommentText = capaComment.CommentText,
                OrganizationId = capaComment.OrganizationId,
                CreatedBy = capaComment.CreatedBy,
                CreatedDate = capaComment.CreatedDate,
                EditedBy = capaComment.EditedBy,
                EditedDate = capaComment.EditedDate
            };

            return convertedEF;
        }

        /// <summary>
        /// Get Capa comment details By Id.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <param name="commentId">Comment Id.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        /// <returns>
        /// Capa comment details
        /// </returns>
        public CapaCommentsModel GetCapaCommentById(MessageDetail messageDetails, string language, short commentId, List<int> locationFilterId)
        {
            // Loads one comment for the caller's organization, limited by the given location
            // filter, and copies it into a model. When the data layer finds nothing, an empty
            // model with default values is returned rather than null or a fault.
            short authenticated = 0;
            WorkFlowMaster workFlowMasterDetails = new WorkFlowMaster();

            Organization organization = new Organization();

            CapaCommentsModel commentsModel = new CapaCommentsModel();

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);
                workFlowMasterDetails = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref authenticated);

                // The nullable OrganizationId is passed without a cast, together with the location
                // filter.
                CapaCommentsViewModel efComtents = organization.GetCapaCommentById(commentId, workFlowMasterDetails.OrganizationId, locationFilterId);

                if (efComtents != null)
                {
                    commentsModel.OrganizationId = efComtents.OrganizationId;
                    commentsModel.CommentId = efComtents.CommentId;
                    commentsModel.CommentText = efComtents.CommentText;
                    commentsModel.CreatedBy = efComtents.CreatedBy;
                    commentsModel.CreatedDate = efComtents.CreatedDate;
                    // Edit fields are copied only when EditedBy has a value, so an unedited
                    // comment keeps the model's defaults for both EditedBy and EditedDate.
                    if (efComtents.EditedBy.HasValue)
                    {
                        commentsModel.EditedBy = efComtents.EditedBy;
                        commentsModel.EditedDate = efComtents.EditedDate;
                    }

                    // The plant list is taken from the view model, so callers get the assignments
                    // along with the text.
                    commentsModel.AssignedPlantIds = efComtents.AssignedPlantIds;
                }
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                this.exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails.OrganizationName, "OrganizationService.GetCapaCommentById");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    this.exceptionMessage = rm.GetResourceKeyValue("Organization_GetCapaCommentById");
                }
            }

            // Any collected message turns the MessageDetail around and throws it with HTTP 400.
            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = this.exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return commentsModel;
        }

        /// <summary>
        /// Gets the organization and product details.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <returns>Organization information with its registered products.</returns>
        public OrganizationInformationModel GetOrganizationAndProductData(MessageDetail messageDetails, string language, string timezoneName)
        {
            // Builds the organization's profile and its registered products, with calibration
            // dates shown in the requested time zone. Failures are thrown as a WebFaultException
            // with HTTP 400. The message is held in a local that hides the exceptionMessage field.
            short authenticatedStatus = 0;
            string exceptionMessage = string.Empty;

            int organizationId;
            WorkFlowMaster workFlowMasterDetails = null;
            // Looked up before the try, so an unknown or null time zone name raises
            // TimeZoneNotFoundException or ArgumentNullException straight to the caller instead of
            // a WebFaultException.
            var orgTimezone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            OrganizationInformationModel organizatonInfo = new OrganizationInformationModel();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticatedStatus);

                workFlowMasterDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Processing when normal request received
                if (workFlowMasterDetails == null)
                {
                    // This method uses 609 for a missing workflow, where the other workflow
                    // methods use 604.
                    authenticatedStatus = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // The cast throws InvalidOperationException when the workflow has no organization.
                organizationId = (int)workFlowMasterDetails.OrganizationId;
                organizatonInfo = this.ConvertToOrganizationInformationModel(organizationId, orgTimezone);
            }
            catch (FaultException faultException)
            {
                // The fault text is taken first and then replaced by the return value of
                // LogException. If that return is empty, no fault is thrown below and the default,
                // empty model is returned.
                exceptionMessage = faultException.Message;
                string orgName = workFlowMasterDetails == null ? string.Empty : workFlowMasterDetails.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(faultException, orgName, "OrganizationService.GetOrganizationAndProductData");
            }
            catch (Exception exception)
            {
                // The organization name is guarded against a null workflow, because the failure
                // may have happened before the lookup assigned it.
                exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails == null ? string.Empty : workFlowMasterDetails.OrganizationName, "OrganizationService.GetOrganizationAndProductData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = authenticatedStatus == 0 ? (short)608 : authenticatedStatus;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return organizatonInfo;
        }

        /// <summary>
        /// Convert Entity to Model.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="timezone">The org timezone.</param>
        /// <returns>
        /// Model with organization info
        /// </returns>
        private OrganizationInformationModel ConvertToOrganizationInformationModel(int organizationId, TimeZoneInfo timezone)
        {
            // Builds the model in two independent parts, all from one Organization instance.
            // Organization details are filled only when the organization record is found. The
            // product list is filled from the luminometer records whether or not that record was
            // found.
            var organization = new OrganizationMaster();
            var organizationLum = new List<LuminometerMaster>();
            var organizationContact = new UserMaster();
            Organization org = new Organization();
            List<ProductInformationModel> orgProducts = new List<ProductInformationModel>();
            OrganizationInformationModel organizatonResult = new OrganizationInformationModel();

            organization = org.GetOrganizationInfo(organizationId);
            if (organization != null)
            {
                // A missing CountryId is looked up as country 0.
                var countryName = org.GetCountryName(organization.CountryId.HasValue ? organization.CountryId.Value : (short)0);

                // organizationContact starts as an empty UserMaster. When there is no primary
                // contact, the contact fields below are filled from that empty object.
                if (organization.PrimaryContact.HasValue)
                {
                    // The contact is fetched by organization id, not by the PrimaryContact value.
                    // A null result skips the contact fields.
                    organizationContact = org.GetContactUserInfo(organization.OrganizationId);
                }

                organizatonResult.OrganizationId = organization.OrganizationId;
                organizatonResult.OrganizationName = organization.OrganizationName;
                // The parts are joined with a comma and a space. Example: address A, country B and
                // zip C give "A, B, C". A null part leaves an empty slot between commas.
                organizatonResult.Address = organization.Address + ", " + countryName + ", " + organization.ZipCode;

                if (organizationContact != null)
                {
                    organizatonResult.ContactPersonName = organizationContact.FirstName + " " + organizationContact.LastName;
                    organizatonResult.ContactPersonEmail = organizationContact.Email;
                    organizatonResult.ContactNumber = organizationContact.PhoneNo;
                }

                // Only null counts as no fax. An empty string is copied as is.
                if (organization.Fax == null)
                {
                    organizatonResult.FaxNumber = Constants.NoFaxText;
                }
                else
                {
                    organizatonResult.FaxNumber = organization.Fax;
                }

                // Industry is set to the same constant for every organization.
                organizatonResult.Industry = Constants.FoodText;
            }

            // Products are read even when the organization record was missing, so the result can
            // hold products with no organization details.
            organizationLum = org.GetProductInfo(organizationId);
            if (organizationLum != null)
            {
                foreach (var product in organizationLum)
                {
                    var productInfo = new ProductInformationModel();
                    productInfo.OrganizationId = product.OrganizationId;
                    productInfo.ProductId = product.LuminometerId;
                    productInfo.ProductName = product.Name;
                    productInfo.DeviceSerialNumber = product.DeviceSerialNumber;
                    productInfo.BuildVersion = product.BuildVersion;
                    productInfo.FirmwareVersion = product.FirmwareVersion;
                    productInfo.MacId = product.MacId;
                    productInfo.HardwareVersion = product.HardwareVersion;
                    productInfo.OSVersion = product.OSVersion;
                    // Stored dates are treated as UTC and shifted into the requested zone. A null
                    // date stays null.
                    productInfo.CalibrationDate = product.CalibrationDate == null ? 
                        (DateTime?)null : 
                        TimeZoneInfo.ConvertTimeFromUtc((DateTime)product.CalibrationDate, timezone);
                    orgProducts.Add(productInfo);
                }
            }

            organizatonResult.ProductsRegistration = new List<ProductInformationModel>();
            // The list built above replaces the placeholder, so the result always has a non-null,
            // possibly empty, product list.
            organizatonResult.ProductsRegistration = orgProducts;

            return organizatonResult;
        }

        /// <summary>
        /// Check is there any product association or not
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <returns>Total number of associated products.</returns>
        public int DashboardUpdateCurrentStep(MessageDetail messageDetails, string language)
        {
            // Returns the count the data layer reports for the caller's organization, described as
            // the number of associated products. Workflow checking and fault handling match
            // UpdateCurrentStep, including the shared fallback message.
            string organName = string.Empty;
            WorkFlowMaster workFlowMasterDetails = null;
            short authenticatedStatus = 0;
            int totalProducts = 0;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticatedStatus);

                workFlowMasterDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Processing when normal request received
                if (workFlowMasterDetails == null)
                {
                    authenticatedStatus = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organName = workFlowMasterDetails.OrganizationName;
                Organization organization = new Organization();
                // OrganizationId.Value throws when the workflow has no organization, which the
                // general catch logs.
                totalProducts = organization.DashboardUpdateCurrentStep(workFlowMasterDetails.OrganizationId.Value);
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception ex)
            {
                this.exceptionMessage = ExceptionManager.LogException(ex, organName, "OrganizationService.DashboardUpdateCurrentStep");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    this.exceptionMessage = Messages.Organization_UpdateCurrentStep;
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status of 0 becomes 608.
                messageDetails.StatusCode = authenticatedStatus == 0 ? (short)608 : authenticatedStatus;
                messageDetails.ErrorMessage = this.exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return totalProducts;
        }

        /// <summary>
        /// Gets the comments list.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <param name="pageModel">The page model.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        /// <returns>
        /// List of capa comments.
        /// </returns>
        public List<CapaCommentsModel> GetCapaCommentsList(MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, List<int> locationFilterId)
        {
            // Returns one page of the organization's comments. Each model carries the total
            // comment count for the filter. A requested page past the end is moved back to page 1.
            // Two data calls are made: the first counts, and the second fetches with the real page
            // size.
            short authenticated = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMasterDetails = null;
            Organization organization = new Organization();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);

                workFlowMasterDetails = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Processing when normal request received
                if (workFlowMasterDetails == null)
                {
                    authenticated = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Works on a copy, so the page number and size changes below do not alter the
                // caller's PageModel.
                PageViewModel pg = this.convertPageModelToVM(pageModel);
                int currentPage = pg.PageNumber;
                int pageSize = pg.PageSize;
                // PageSize is set to 0 for the first call, whose result is used only for its
                // Count, the total number of matching comments.
                pg.PageSize = 0;
                int totatPagesCount = organization.GetCapaCommentsList((int)workFlowMasterDetails.OrganizationId, pg, locationFilterId).Count;
                // Example: 23 comments with page size 10 give Math.Ceiling(2.3) = 3 pages. A
                // request for page 5 is reset to 1, while page 3 is kept. With 0 comments there
                // are 0 pages, so any page above 0 becomes 1. A page size of 0 makes the double
                // division give Infinity, or NaN for 0 comments. The comparison is then false and
                // the requested page is kept.
                double totalPagecount = Math.Ceiling((double)totatPagesCount / pageSize);
                if (currentPage > totalPagecount)
                {
                    pg.PageNumber = 1;
                }
                else
                {
                    pg.PageNumber = currentPage;
                }

                // The real page size is restored before the second call fetches the page.
                pg.PageSize = pageSize;
                List<CapaCommentsViewModel> commetnList = organization.GetCapaCommentsList((int)workFlowMasterDetails.OrganizationId, pg, locationFilterId);
                // The total count, not the page length, is passed so every returned model carries
                // it.
                List<CapaCommentsModel> convertedCapaCommentModel = this.ConvertEntityToModel(commetnList, totatPagesCount);
                // The success path returns from inside the try.
                return convertedCapaCommentModel;
            }
            catch (FaultException faultException)
            {
                exceptionMessage = faultException.Message;
                // The fault text is replaced by the return value of LogException. A fixed name is
                // used in the log when no workflow was found.
                string OrgName = workFlowMasterDetails == null ? "ExampleCorp" : workFlowMasterDetails.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(faultException, OrgName, "OrganizationService.GetCapaCommentsList");
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails == null ? string.Empty : workFlowMasterDetails.OrganizationName, "OrganizationService.GetCapaCommentsList");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Falls back to the raw exception text rather than a resource message.
                    exceptionMessage = exception.Message;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status of 0 becomes 608.
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when a failure left an empty message, so the caller gets null in that
            // case.
            return null;
        }

        /// <summary>
        /// Convert Entity to Model.
        /// </summary>
        /// <param name="capaCommentList">Entity Objects</param>
        /// <param name="capaCommentsMasterCount">Capa comment master count</param>
        /// <returns>
        /// Converted model object
        /// </returns>
        private List<CapaCommentsModel> ConvertEntityToModel(List<CapaCommentsViewModel> capaCommentList, int capaCommentsMasterCount)
        {
            // Maps each view model to a service model. The given total is copied into every item,
            // and each gets a plant label made of the looked-up name plus a count of the other
            // plants. One plant-name query is made per comment.
            List<CapaCommentsModel> convertedCapaComments = new List<CapaCommentsModel>();
            foreach (var item in capaCommentList)
            {
                CapaCommentsModel convertedCapaComment = new CapaCommentsModel();
                convertedCapaComment.OrganizationId = item.OrganizationId;
                convertedCapaComment.CommentId = item.CommentId;
                convertedCapaComment.CommentText = item.CommentText;
                convertedCapaComment.AssignedPlantIds = item.AssignedPlantIds;
                convertedCapaComment.CapaCommentsMasterCount = capaCommentsMasterCount;
                // Example: one plant gives just the name, and three plants give the name, a space
                // and "(+2)". An empty list also takes this branch and passes no ids to the
                // lookup. The list must not be null, because Count is read directly.
                if (item.AssignedPlantIds.Count <= 1)
                {
                    string Name = this.GetAssignedPlantName(convertedCapaComment.OrganizationId, item.AssignedPlantIds);
                    convertedCapaComment.AssignedPlantNames = Name;
                }
                else
                {
                    string name = this.GetAssignedPlantName(convertedCapaComment.OrganizationId, item.AssignedPlantIds) + " " + "(+" + (item.AssignedPlantIds.Count - 1).ToString() + ")";
                    convertedCapaComment.AssignedPlantNames = name;
                }

                convertedCapaComments.Add(convertedCapaComment);
            }

            return convertedCapaComments;
        }

        /// <summary>
        /// Gets the name of the assigned plant.
        /// </summary>
        /// <param name="orgnizationId">The orgnization identifier.</param>
        /// <param name="assignedPlantIds">The assigned plant ids.</param>
        /// <returns>
        /// Assigned plant name
        /// </returns>
        private string GetAssignedPlantName(int orgnizationId, List<int> assignedPlantIds)
        {
            // Creates a new Organization for each call and passes the whole id list. For several
            // ids, which name comes back is decided by Organization.GetAssignedPlantName.
            Organization organization = new Organization();
            string locationName = string.Empty;
            locationName = organization.GetAssignedPlantName(orgnizationId, assignedPlantIds);
            return locationName;
        }

        /// <summary>
        /// Converts the page model to vm.
        /// </summary>
        /// <param name="pageModel">The page model.</param>
        /// <returns>
        /// The VMModel.
        /// </returns>
        private PageViewModel convertPageModelToVM(PageModel pageModel)
        {
            // Copies the service page model field by field into the view model used by the data
            // layer. Callers can change the copy's PageNumber and PageSize without touching the
            // incoming model.
            PageViewModel model = new PageViewModel
            {
                PageNumber = pageModel.PageNumber,
                PageSize = pageModel.PageSize,
                SearchText = pageModel.SearchText,
                Sorting = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn,
                LocationID = pageModel.LocationID
            };

            return model;
        }

        /// <summary>
        /// Get Capa comments.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <returns>
        /// Capa comment details list
        /// </returns>
        public List<int> GetAllCapaCommentsIds(MessageDetail messageDetails, string language, string timezoneName)
        {
            // Returns every comment id for the caller's organization. Failures are thrown as a
            // WebFaultException with HTTP 400. The fallback message reuses the resource key of
            // GetCapaCommentById, and the message is held in a local that hides the field.
            short authenticated = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMasterDetails = new WorkFlowMaster();
            Organization organization = new Organization();
            List<int> allCapacommentsIds = new List<int>();

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);
                // CommonHelper receives the status by reference, so a status it sets reaches
                // StatusCode.
                workFlowMasterDetails = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref authenticated);

                // The cast from int? throws when the workflow has no organization, and the general
                // catch logs it.
                allCapacommentsIds = organization.GetAllCapaCommentsIds((int)workFlowMasterDetails.OrganizationId);
            }
            catch (FaultException faultException)
            {
                exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails.OrganizationName, "OrganizationService.GetCapaComments");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    exceptionMessage = rm.GetResourceKeyValue("Organization_GetCapaCommentById");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status of 0 becomes 608.
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return allCapacommentsIds;
        }

        /// <summary>
        /// Updates the capa comment.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="commentModel">The comment model.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        public void UpdateCapaComment(MessageDetail messageDetails, CapaCommentsModel commentModel, string language, List<int> locationFilterId)
        {
            // Updates a comment and its plant assignments for the caller's organization, but
            // rejects text that already exists at any of the chosen plants. The location filter is
            // passed to the data layer with the new assignments. Failures, including duplicates,
            // are thrown as a WebFaultException with HTTP 400.
            short authenticated = 0;
            WorkFlowMaster workFlowMasterDetails = new WorkFlowMaster();

            Organization organization = new Organization();

            // Called before the try, so an exception from setting the locale escapes directly.
            KeyValueExtractor.SetLocaleInformation(language);

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);
                workFlowMasterDetails = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref authenticated);
                int organizationId = (int)workFlowMasterDetails.OrganizationId;
                // The editor comes from the workflow's user. UserId.Value throws when there is
                // none, which lands in the general catch.
                commentModel.EditedBy = workFlowMasterDetails.UserId.Value;

                // Validates if assigned plant name already exists
                List<string> duplicateLocationList = organization.CheckCommentNameExistAtLocationForUpdate(organizationId, (int)commentModel.CommentId, commentModel.CommentText, commentModel.AssignedPlantIds);
                // The duplicate check also receives the comment's own id along with its text and
                // plants. A non-empty result lists the clashing locations.
                if (duplicateLocationList.Count > 0)
                {
                    // Builds the same comma-joined list as AddCapaComment. Example: L1 and L2 give
                    // "L1,L2" after the trailing comma is trimmed.
                    string strLocationId = string.Empty;
                    foreach (var location in duplicateLocationList)
                    {
                        strLocationId = strLocationId + location + ",";
                    }

                    strLocationId = strLocationId.TrimEnd(',');
                    throw new FaultException(Messages.Comment_DuplicateName_Msg + ' ' + strLocationId);
                }

                // The organization id comes from the workflow, not from the caller's model.
                commentModel.OrganizationId = organizationId;
                // Plant ids are not part of the entity and travel as separate arguments.
                CapaComments comments = this.ConvertModelToEF(commentModel);
                
                organization.UpdateCapaComment(comments, commentModel.AssignedPlantIds, locationFilterId);
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                this.exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails.OrganizationName, "OrganizationService.UpdateCapaComments");
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    this.exceptionMessage = rm.GetResourceKeyValue("Organization_UpdateCapaComments");
                }
            }

            if (!string.IsNullOrEmpty(this.exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A status of 0 becomes 608.
                messageDetails.StatusCode = authenticated == 0 ? (short)608 : authenticated;
                messageDetails.ErrorMessage = this.exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

         /// <summary>
        /// Gets the assigned comments search results.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="pageModel">The page model.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        /// <returns>
        /// List of comments.
        /// </returns>
        public List<string> GetCommentsSearchResults(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId)
        {
            // Returns comment search matches for the caller's organization, using the page model's
            // search and sort settings. Unlike most methods here, it never throws a
            // WebFaultException and never fills messageDetails. On any failure it returns the list
            // as it stands, which is the empty list created above if the search did not complete.
            // Only non-fault exceptions are logged.
            short authenticated = 0;
            WorkFlowMaster workFlowMasterDetails = new WorkFlowMaster();
            Organization organization = new Organization();
            List<string> commentsList = new List<string>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref authenticated);
                // The status is passed by reference but never copied into messageDetails by this
                // method.
                workFlowMasterDetails = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref authenticated);

                // Converts the page model so the data layer receives a PageViewModel.
                PageViewModel pg = this.convertPageModelToVM(pageModel);

                commentsList = organization.GetCommentsSearchResults((int)workFlowMasterDetails.OrganizationId, pg, locationFilterId);
            }
            catch (FaultException faultException)
            {
                string orgname = faultException.Message;
            }
            catch (Exception exception)
            {
                string exceptionMessage = ExceptionManager.LogException(exception, workFlowMasterDetails.OrganizationName, "OrganizationService.GetCommentsSearchResults");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    rm.GetResourceKeyValue(string.Empty);
                }
            }

            return commentsList;
        }
        /// <summary>
        /// Adds the state.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        /// <param name="countryId">The country identifier.</param>
        /// <returns>State Id</returns>
        public int AddState(string stateName, int countryId)
        {
            // Adds a state under the given country and returns its id, without any workflow check.
            // Failures do not propagate: the text is stored in this.exceptionMessage and 0 is
            // returned, so 0 is the only failure signal the caller receives.
            int stateId = 0;

            Organization organization = new Organization();

            try
            {
                stateId = organization.AddState(stateName, countryId);
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                // Uses the raw exception text and falls back to a resource string only when that
                // text is empty.
                this.exceptionMessage = exception.Message;
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    this.exceptionMessage = rm.GetResourceKeyValue("Organization_AddState");
                }
            }

            return stateId;
        }

        /// <summary>
        /// Adds the city.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        /// <param name="stateId">The state id.</param>
        /// <param name="countryId">The country identifier.</param>
        /// <returns>
        /// City Id
        /// </returns>
        public int AddCity(string stateName, int stateId, int countryId)
        {
            // Adds a city under the given state and country and returns its id, behaving like
            // AddState. There is no workflow check, failures are stored in this.exceptionMessage,
            // and 0 is returned on failure. The fallback resource key is the one AddState uses.
            int cityId = 0;

            Organization organization = new Organization();
            try
            {
                // The three arguments are passed through unchanged.
                cityId = organization.AddCity(stateName, stateId, countryId);
            }
            catch (FaultException faultException)
            {
                this.exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                this.exceptionMessage = exception.Message;
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    this.exceptionMessage = rm.GetResourceKeyValue("Organization_AddState");
                }
            }

            return cityId;
        }

    }
}
