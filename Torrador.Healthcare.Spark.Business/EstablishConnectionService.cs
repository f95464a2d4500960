// --------------------------------------------------------------------------------------------------------------------
// <summary>
// This Class will decides whether to authenticate or not to link device to user account.
// This class collect all information for establishing connection and do required verification then send
// response back.
// </summary>
// --------------------------------------------------------------------------------------------------------------------
namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Globalization;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Business.Resources;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;

    /// <summary>
    /// This Class will decides whether to authenticate or not to link device to user account.
    /// This class collect all information for establishing connection and do required verification and create workflow identify.
    /// Then send response back in the form of json.
    /// </summary>
    public class EstablishConnectionService : IEstablishConnection
    {
        /// <summary>
        /// This method will verify the request for establishing connection and return response
        /// </summary>
        /// <param name="messageDetails">instance of MessageDetail</param>
        /// <param name="interfaceInfo">instance of SoftwareVersion</param>
        /// <param name="platformInfo">instance of PlatformInformation</param>
        /// <returns>return response of processed operation</returns>
        public MessageDetail EstablishConnection(MessageDetail messageDetails, SoftwareVersion interfaceInfo, PlatformInformation platformInfo)
        {
            // Starts at 0 and each validation below sets its own code just before it throws, so
            // the catch blocks can tell which check failed; a value still at 0 there is reported
            // as 608.
            short faultcode = 0;
            try
            {
                if (interfaceInfo.Major + "." + interfaceInfo.Minor + "." + interfaceInfo.Build + "." + interfaceInfo.Release != Constants.InterfaceVersion)
                {
                    faultcode = 602;
                    throw new FaultException("Interface version doesn't match");
                }
                else if (platformInfo.RootEvent != "FSD")
                {
                    // Only the exact, case-sensitive root event "FSD" is accepted; anything else,
                    // including null, fails with 606.
                    faultcode = 606;
                    throw new FaultException("Root event doesn't match");
                }
                else if (string.IsNullOrEmpty(platformInfo.ConnectionTime))
                {
                    // A null or empty connection time fails with 624 before any parsing is
                    // attempted.
                    faultcode = 624;
                    throw new FaultException("Connection time not provided.");
                }
                else
                {
                    var connectionTime = default(DateTime);
                    DateTime.TryParseExact(platformInfo.ConnectionTime, @"yyyy-MM-dd\THH:mm:ss.fff\Z", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out connectionTime);
                    var consumerSource = messageDetails.Source;

                    // The source check runs only when the message type is "EstablishConnection"; a
                    // message of any other type skips it and goes straight on to the serial number
                    // check.
                    if (messageDetails.Type == "EstablishConnection")
                    {
                        // Only these three sources pass; any other value, including null, fails
                        // with 607.
                        switch (consumerSource)
                        {
                            case "SPARK_INSTRUMENT":
                                break;
                            case "SPARK_SM":
                                break;
                            case "SPARK_WEBAPP":
                                break;
                            default:
                                faultcode = 607;
                                throw new FaultException("Unrecongnized request source.");
                        }
                    }

                    // A serial number of 51 characters or more fails with 604, while 50 passes. A
                    // null ProductInfo or SerialNo raises a NullReferenceException here instead,
                    // which falls to the general catch and is reported as 608.
                    if (platformInfo.ProductInfo.SerialNo.Length > 50)
                    {
                        faultcode = 604;
                        throw new FaultException(Messages.InvalidCredential);
                    }

                    // A new workflow is recorded as not yet authenticated, with its created and
                    // last-used times both set to the current UTC time. It is keyed by a fresh
                    // GUID and tied to the device serial, model and request source.
                    Guid workflowId = Guid.NewGuid();
                    WorkFlowMaster workflowMaster = new WorkFlowMaster();
                    workflowMaster.CreatedDate = DateTime.UtcNow;
                    workflowMaster.IsAuthenticated = false;
                    workflowMaster.LastUsedDate = DateTime.UtcNow;
                    workflowMaster.RequestorIdentifier = platformInfo.ProductInfo.SerialNo;
                    workflowMaster.DeviceModelNumber = platformInfo.ProductInfo.ModelNo;
                    workflowMaster.WorkFlowId = workflowId;
                    workflowMaster.ConsumerSource = messageDetails.Source;

                    Torrador.Healthcare.Spark.Data.WorkflowManager workflowDataAccess = new WorkflowManager();
                    // The workflow is stored before the response is built. A storage failure
                    // therefore never returns a success response and is handled by the general
                    // catch.
                    workflowDataAccess.AddWorkflowIdentifier(workflowMaster);

                    // The incoming message object is reused as the response. Destination carries
                    // the new workflow GUID, and the type and status code 200 mark success.
                    messageDetails.Source = "SPARK_WEBAPP";
                    messageDetails.Destination = workflowId.ToString();
                    messageDetails.Type = "EstablishConnectionResponse";
                    messageDetails.StatusCode = 200;

                    return messageDetails;
                }
            }
            catch (FaultException ex)
            {
                // The logged message gets the code text and status code appended in brackets, so a
                // 602 fault ends in "(" + Code_Text + "602)". The message object is thrown back as
                // the detail of an HTTP 400 fault.
                string errorMessage = ExceptionManager.LogException(ex, "PELDERIO", "EstablishConnection.EstablishConnection");
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = faultcode == 0 ? (short)608 : faultcode;
                messageDetails.ErrorMessage = errorMessage + "(" + Messages.Code_Text + messageDetails.StatusCode.ToString() + ")";
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                // The exception type is matched by its full name string, so Entity Framework
                // connection and metadata errors become 635. Every other exception keeps code 0
                // and is reported as 608.
                if (ex.GetType().FullName == "System.Data.Entity.Core.EntityException" || ex.GetType().FullName == "System.Data.Entity.Core.MetadataException")
                {
                    faultcode = 635;
                }

                string errorMessage = ExceptionManager.LogException(ex, "PELDERIO", "EstablishConnection.EstablishConnection");
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = faultcode == 0 ? (short)608 : faultcode;
                // Unlike the fault branch, no code suffix is appended here; the status code
                // travels only in StatusCode.
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// This method will call the Service to delete associated workflow
        /// </summary>
        /// <returns>Boolean value whether un-associated workflow deleted or not.</returns>
        public bool DeleteUnusedWorkflow()
        {
            // Unused workflows are removed first, and a run-log entry named "DeleteUnUsedWorkFlow"
            // is written only if that removal did not throw.
            try
            {
                WorkflowManager workflowDataObject = new WorkflowManager();
                workflowDataObject.RemoveUnusedWorkflow();

                Torrador.Healthcare.Spark.Data.Organization organization = new Torrador.Healthcare.Spark.Data.Organization();
                organization.UpdateServiceRunLog("DeleteUnUsedWorkFlow");

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, in either the removal or the run-log update, is logged and reported
                // as false rather than rethrown. If the log update fails after the removal
                // succeeded, the method still returns false.
                ExceptionManager.LogException(ex, "PELDERIO", "EstablishConnection.DeleteUnUsedWorkFlow");

                return false;
            }
        }
    }
}
