/*
 * Handles device (luminometer) requests on a WCF web-service layer. Each public method resolves
 * the caller's workflow record from messageDetails.Source, takes organization and user ids from
 * it, and calls DeviceManager, WorkflowManager and related data classes to register devices,
 * record syncs, list, edit and delete devices, and answer software-version and file-download
 * queries. On success the same MessageDetail is returned or rewritten, with the caller's id moved
 * to Destination and Source set to "SPARK_WEBAPP". Failures inside each try block are logged
 * through ExceptionManager and rethrown as WebFaultException<MessageDetail> with HTTP 400 and a
 * numeric StatusCode. The class holds no fields, so every call builds its own managers and shares
 * no state with other calls.
 */
namespace Torrador.Healthcare.Spark.Business
{
    #region using directive
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Xml.Linq;
    using Torrador.Healthcare.Spark.Business.Resources;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Common.Logging;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Common = Torrador.Healthcare.Spark.Common;
    #endregion using directive

    /// <summary>
    /// Class used to update the device sync request.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        /// <summary>
        /// This Method is used to UpdateDeviceSyncDetail
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="language">culture Information</param>
        /// <param name="syncMode">Sync Request mode</param>
        /// <param name="syncManagerIdentifier">syncManagerIdentifier</param>
        /// <param name="syncBy">Syncby</param>
        /// <returns>Returns the Modify Message Details</returns>
        public MessageDetail UpdateDeviceSyncDetail(MessageDetail messageDetails, string language, short syncMode, string syncManagerIdentifier, int syncBy = 0)
        {
            // returnCode collects the numeric status for a failure reply. It is passed by ref to
            // the authentication check and set directly before each deliberate FaultException. If
            // it is still 0 when the fault reply is built, the reply uses 608 instead.
            // exceptionMessage doubles as the failure flag: the reply block after the try runs
            // only when it is non-empty.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // The check runs before the workflow lookup and receives returnCode by ref, so any
                // code it writes there is kept if it throws. The catch blocks below then report
                // that code instead of the default 608.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                // The workflow id arrives in messageDetails.Source. The record found for it
                // supplies the organization, and its RequestorIdentifier becomes the serial number
                // of the sync row built below.
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // A workflow without an organization yields 0, and the sync row is stored with
                // that 0 rather than being rejected.
                int organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;

                // Each call adds one new sync row with the caller's sync mode, sync manager
                // identifier and syncBy value (0 when the caller omits it). IsAdminNotified always
                // starts false on the new row.
                DeviceSyncDetails deviceSyncDetail = new DeviceSyncDetails();
                deviceSyncDetail.DeviceSerialNumber = workFlowMaster.RequestorIdentifier;
                // The time is stored in UTC. The converters later in this class treat LastSyncTime
                // as UTC and pass it to TimeZoneInfo.ConvertTimeFromUtc when they display it.
                deviceSyncDetail.LastSyncTime = DateTime.UtcNow;
                deviceSyncDetail.OrganizationId = organizationId;
                deviceSyncDetail.SyncManagerIdentifier = syncManagerIdentifier;
                deviceSyncDetail.SyncMode = syncMode;
                deviceSyncDetail.SyncBy = syncBy;
                deviceSyncDetail.IsAdminNotified = false;
                DeviceManager deviceManager = new DeviceManager();
                deviceManager.AddDeviceSyncDetail(deviceSyncDetail);

                // Success reply: the caller's workflow id moves to Destination, Source becomes
                // SPARK_WEBAPP, and Type gets a Response suffix, so a Type of DeviceSync comes
                // back as DeviceSyncResponse. ErrorMessage is cleared.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.Type = messageDetails.Type + "Response";
                messageDetails.StatusCode = (short)200;
                messageDetails.ErrorMessage = string.Empty;
            }
            catch (FaultException ex)
            {
                // If LogException returns an empty string, exceptionMessage ends up empty and the
                // fault block is skipped. The method then returns messageDetails in whatever state
                // the failure left it, still carrying the caller's Source.
                exceptionMessage = ex.Message;
                // LogException's return value replaces ex.Message as the reply text. "PELDERIO" is
                // logged as the organization when the workflow was not resolved.
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.UpdateDeviceSyncDetail");
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged against an empty organization name when the
                // workflow was not resolved. If the logger returns no text, the localized
                // Device_ErrorUpdateDeviceSyncDetail resource becomes the reply text.
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.UpdateDeviceSyncDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            // Failure reply: the incoming MessageDetail is rewritten and thrown inside a
            // WebFaultException with HTTP 400. Type is left without the Response suffix.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Example: an unknown workflow id sets 609 and the reply carries 609. A database
                // exception thrown before any code was set leaves returnCode at 0, so the reply
                // carries 608.
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return messageDetails;
        }

        /// <summary>
        /// This Method is used to RegisterDevice
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="deviceDetail">Device Details</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns the Modify Message Details</returns>
        public MessageDetail RegisterDevice(MessageDetail messageDetails, LuminometerModel deviceDetail, string language)
        {
            // Registration runs in this order. The workflow is authenticated and resolved, the
            // four required fields are validated, and a serial number that is already registered
            // is rejected with 616. The device is then stored through one of two paths, chosen by
            // IsPlantMapped and the firmware version.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;

                // Name, serial number, build version and firmware version must all be non-empty.
                // Any null or empty one rejects the request with 615 before anything is written.
                if (string.IsNullOrEmpty(deviceDetail.Name) || string.IsNullOrEmpty(deviceDetail.DeviceSerialNumber) ||
                    string.IsNullOrEmpty(deviceDetail.BuildVersion) || string.IsNullOrEmpty(deviceDetail.FirmwareVersion))
                {
                    returnCode = 615;
                    throw new FaultException("Input data incorrect");
                }

                // The organization comes from the workflow and overwrites any OrganizationId the
                // caller put in deviceDetail. The user id falls back to 0 when the workflow has
                // none.
                deviceDetail.OrganizationId = organizationId;
                int userId = workFlowMaster.UserId.HasValue ? workFlowMaster.UserId.Value : 0;
                DeviceManager manager = new DeviceManager();

                // CheckRegistedDevice receives only the serial number, not the organization. A
                // true result sends the request to the 616 rejection.
                bool result = manager.CheckRegistedDevice(deviceDetail.DeviceSerialNumber);

                // check luminormeter register with any organization or not
                if (result)
                {
                    // This call is made with the serial number and firmware version just before
                    // the 616 rejection. Its return value is not read here.
                    manager.CheckRegistedDeviceWithFirmwareVersion(deviceDetail.DeviceSerialNumber, deviceDetail.FirmwareVersion);
                    
                    returnCode = 616;
                    throw new FaultException("Device already registered with this organization.");
                }

                // Without plant mappings, returnCode is reset to 0 first, so a failure later in
                // this branch reports 608. A device is stored here only when its firmware is older
                // than 1.0.9.15. In that case the reduced LuminometerMaster shape is registered,
                // and the organization is then mapped to the device through
                // AddLuminometerPlantMapping with the workflow's user id.
                if (deviceDetail.IsPlantMapped == false)
                {
                    returnCode = 0;
                    if (!string.IsNullOrEmpty(deviceDetail.FirmwareVersion))
                    {
                        string firmwareVersionCheck = "1.0.9.15";
                        var firmwareVersion = new Version(deviceDetail.FirmwareVersion);
                        var versionToCompare = new Version(firmwareVersionCheck);
                        if (firmwareVersion.CompareTo(versionToCompare) < 0)
                        {
                            LuminometerMaster luminomaster = ConvertToLuminometerMasterForBackward(deviceDetail);
                            manager.RegisterDevice(luminomaster);
                            manager.AddLuminometerPlantMapping(deviceDetail.OrganizationId, deviceDetail.DeviceSerialNumber, userId);
                        }
                    }
                }
                else
                {
                   // Plant-mapped devices are stored through the view-model shape, which also
                   // carries MappedPlants, SyncBy, SyncMode and FirmwareVersion2, together with
                   // the workflow's user id. The StatusCode set on the next line is set to 200
                   // again in the common success reply.
                   manager.RegisterLuminometerwithPlants(ConvertToLuminometerMaster(deviceDetail), userId);
                   messageDetails.StatusCode = (short)200;
                }
                
                // Both registration paths end in the same success reply. Destination takes the
                // workflow id, Source becomes SPARK_WEBAPP, Type gets the Response suffix and
                // StatusCode is 200, which AddLuminometerDetails reads back as its result.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.Type = messageDetails.Type + "Response";
                messageDetails.StatusCode = (short)200;
                messageDetails.ErrorMessage = string.Empty;
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.UpdateDeviceSyncDetail");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.UpdateDeviceSyncDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return messageDetails;
        }

        /// <summary>
        /// COnvert to luminometer master
        /// </summary>
        /// <param name="deviceDetail">Luminometer Model</param>
        /// <returns>returns LuminometerViewModel</returns>
        private LuminometerViewModel ConvertToLuminometerMaster(LuminometerModel deviceDetail)
        {
            // Builds the plant-aware registration shape used when IsPlantMapped is true. Unlike
            // ConvertToLuminometerMasterForBackward, it also carries MappedPlants, SyncBy,
            // SyncMode and FirmwareVersion2.
            return new LuminometerViewModel
            {
                BuildVersion = deviceDetail.BuildVersion,
                CalibrationDate = deviceDetail.CalibrationDate,
                DeviceSerialNumber = deviceDetail.DeviceSerialNumber,
                FirmwareVersion = deviceDetail.FirmwareVersion,
                HardwareVersion = deviceDetail.HardwareVersion,
                MacId = deviceDetail.MacId,
                MappedPlants = deviceDetail.MappedPlants,
                Name = deviceDetail.Name,
                OrganizationId = deviceDetail.OrganizationId,
                OSVersion = deviceDetail.OSVersion,
                SyncBy = deviceDetail.SyncBy,
                SyncMode = deviceDetail.SyncMode,
                FirmwareVersion2 = deviceDetail.FirmwareVersion2
            };
        }

        /// <summary>
        /// COnvert to luminometer master
        /// </summary>
        /// <param name="deviceDetail">Luminometer Model</param>
        /// <returns>returns LuminometerMaster</returns>
        private LuminometerMaster ConvertToLuminometerMasterForBackward(LuminometerModel deviceDetail)
        {
            // Builds the reduced shape registered for firmware older than 1.0.9.15. Plant
            // mappings, sync fields and FirmwareVersion2 are not part of it, which is why
            // RegisterDevice adds the organization mapping in a separate call.
            return new LuminometerMaster
            {
                BuildVersion = deviceDetail.BuildVersion,
                CalibrationDate = deviceDetail.CalibrationDate,
                DeviceSerialNumber = deviceDetail.DeviceSerialNumber,
                FirmwareVersion = deviceDetail.FirmwareVersion,
                HardwareVersion = deviceDetail.HardwareVersion,
                MacId = deviceDetail.MacId,
                Name = deviceDetail.Name,
                OrganizationId = deviceDetail.OrganizationId,
                OSVersion = deviceDetail.OSVersion,
            };
        }

        /// <summary>
        /// This Method is used to GetDatabaseId
        /// </summary>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Database Id</returns>
        public string GetDatabaseId(string language)
        {
            // No workflow id is needed here: the method only sets the locale and asks
            // DeviceManager for the database id. Any failure is logged against PELDERIO, and the
            // reply status is always 608 because no return code is tracked.
            string exceptionMessage = string.Empty;
            string databaseId = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                DeviceManager deviceManager = new DeviceManager();
                databaseId = deviceManager.GetDatabaseId();
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, "PELDERIO", "DeviceService.GetDatabaseId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // A new MessageDetail is built because this method receives none. Destination
                // copies the new object's Source before Source is set, so it holds whatever
                // default a fresh MessageDetail has.
                MessageDetail messageDetails = new MessageDetail();
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (short)608;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return databaseId;
        }

        /// <summary>
        ///  GetLuminometerDetails
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <returns>Returns list of luminometer</returns>
        public List<LuminometerModel> GetLuminometerDetails(MessageDetail messageDetails, string language, string timezoneName)
        {
            // Lists every luminometer of the caller's organization. Calibration and sync times are
            // converted into the requester's time zone, and synced plant names are attached
            // through ConvertEFtoModelSyncManager.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            List<LuminometerModel> devicemaster = new List<LuminometerModel>();
            // The zone lookup runs before the try block. An unknown zone id raises
            // TimeZoneNotFoundException, and a null one raises ArgumentNullException, straight to
            // the caller rather than as a WebFaultException.
            TimeZoneInfo timedetails = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                // Nothing between the lookup and this line checks for null. A missing workflow, or
                // a null OrganizationId, throws here and reaches the generic catch, so the reply
                // carries 608 unless the authentication check set a code.
                List<LuminometerViewModel> luminometerMaster = devicemanager.GetLuminometerDetails(workFlowMaster.OrganizationId.Value);

                // Returning inside the try block lets the success path skip the fault block
                // entirely. The conversion issues one plant query per device, so the cost of this
                // call grows with the number of devices in the organization.
                return ConvertEFtoModelSyncManager(luminometerMaster, timedetails);
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.GetLuminometerDetails");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.GetLuminometerDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileRetrivingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached when a FaultException was logged and LogException returned an empty message,
            // which leaves nothing to report. Unexpected exceptions fall back to a resource
            // message and throw above instead.
            return null;
        }

        /// <summary>
        /// GetLuminometerData
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="luminometerSerialNumber">LuminometerSerialNumber</param>
        /// <param name="language">culture Information</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns luminometer data</returns>
        public LuminometerDetailsModel GetLuminometerData(MessageDetail messageDetails, string luminometerSerialNumber, string language, string timezoneName, List<int> locationFilterId)
        {
            // Fetches one device by serial number within the caller's organization.
            // ConvertToLmModel then expands it with plant lists filtered by locationFilterId.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            LuminometerDetailsModel luminoDetails = new LuminometerDetailsModel();
            // As in GetLuminometerDetails, this zone lookup sits outside the try block, so a bad
            // zone name is not turned into a fault reply.
            TimeZoneInfo timedetails = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                // A null workflow or OrganizationId throws on this line and is reported through
                // the generic catch with 608.
                LuminometerViewModel luminoMasterView = devicemanager.GetLuminometerData(workFlowMaster.OrganizationId.Value, luminometerSerialNumber);
                luminoDetails = ConvertToLmModel(luminoMasterView, timedetails, locationFilterId);
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.GetLuminometerData");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.GetLuminometerData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileRetrivingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // On success this holds the converted model. If a FaultException was logged with an
            // empty result, the empty model created at the start is returned instead.
            return luminoDetails;
        }

        /// <summary>
        /// convert list of LuminometerViewModel  to list of ConvertEFtoModelForSparkApplicatio
        /// </summary>
        /// <param name="luminometerMaster">Luminometer master</param>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="userId">User Id</param>
        /// <returns>Returns list of luminometer</returns>
        private Tuple<List<LuminometerModel>, bool> ConvertEFtoModelForSparkApplication(Tuple<List<LuminometerViewModel>, bool> luminometerMaster, int organizationId, int? userId)
        {
            // userId.Value needs the workflow to carry a user id. A null one throws
            // InvalidOperationException, and the caller reports it as 608. The format tuple
            // obtained here for the organization and user is passed to getDateString for every
            // row.
            Tuple<string, bool> dtformats = CommonFunctions.getDateAndTimeFormat(organizationId, userId.Value);
            List<LuminometerModel> lumimodel = new List<LuminometerModel>();
            foreach (var element in luminometerMaster.Item1)
            {
                LuminometerModel luminometer = new LuminometerModel();
                luminometer.LuminometerId = element.LuminometerId;
                luminometer.Name = element.Name;
                luminometer.DeviceSerialNumber = element.DeviceSerialNumber;

                luminometer.TimeZoneName = element.TimeZoneName;
                // A row gets a converted time and a formatted date only when both LastSyncTime and
                // SyncMode are set. Otherwise TimeZoneShortName becomes an empty string and
                // LastSyncTime stays unset.
                if (element.LastSyncTime.HasValue)
                {
                    if (element.SyncMode.HasValue)
                    {
                        // Each device's own zone is used here, not the requester's, and a blank
                        // TimeZoneName falls back to UTC. An unknown zone id throws
                        // TimeZoneNotFoundException, which fails the whole list rather than one
                        // row.
                        TimeZoneInfo deviceTimeZone = TimeZoneInfo.Utc;
                        if (!string.IsNullOrEmpty(element.TimeZoneName))
                        {
                            deviceTimeZone = TimeZoneInfo.FindSystemTimeZoneById(element.TimeZoneName);
                        }

                        // Example: a sync stored as 14:00 UTC for a device whose zone is two hours
                        // ahead on that date is shown as 16:00. ConvertTimeFromUtc applies that
                        // zone's daylight rules for the date being converted.
                        luminometer.LastSyncTime = TimeZoneInfo.ConvertTimeFromUtc(element.LastSyncTime.Value, deviceTimeZone);
                        luminometer.SyncMode = element.SyncMode;
                        // deviceTimeZone.ToString() gives the zone's display name, and that name
                        // is reduced to a short form for getDateString. TimeZoneShortName ends up
                        // holding the string getDateString returns, built from the converted time,
                        // the format tuple and both zone names.
                        string timezone = CommonFunctions.getTimeZoneShortName(deviceTimeZone.ToString());
                        // The boolean argument is true only when TimeZoneName is null. An empty
                        // name also fell back to UTC above, but it passes false here.
                        luminometer.TimeZoneShortName = CommonFunctions.getDateString(TimeZoneInfo.ConvertTimeFromUtc(element.LastSyncTime.Value, deviceTimeZone), dtformats, element.TimeZoneShortName, (element.TimeZoneName) == null ? true : false, timezone);
                    }
                    else
                    {
                        luminometer.TimeZoneShortName = "";
                    }
                }
                else
                {
                    luminometer.TimeZoneShortName = "";
                }

                // SyncedPlants is never left null: rows without plant names get an empty string,
                // so callers can display it without a null check.
                if (!string.IsNullOrEmpty(element.PlantListName))
                {
                    luminometer.SyncedPlants = element.PlantListName;
                }
                else
                {
                    luminometer.SyncedPlants = "";
                }

                lumimodel.Add(luminometer);
            }

            // The list is rebuilt row by row, while Item2 of the data-layer tuple is passed
            // through unchanged.
            return new Tuple<List<LuminometerModel>, bool>(lumimodel, luminometerMaster.Item2);
        }

        /// <summary>
        /// convert LuminometerViewModel  to Luminometer model
        /// </summary>
        /// <param name="luminoMeterView">Luminometer view model</param>
        /// <param name="timezone">Time Zone</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns luminometer details model</returns>
        private LuminometerDetailsModel ConvertToLmModel(LuminometerViewModel luminoMeterView, TimeZoneInfo timezone, List<int> locationFilterId)
        {
            // Flattens one view model into the details model. A single requester time zone is used
            // for both CalibrationDate and LastSyncTime, unlike the list converter, which uses
            // each device's own zone.
            LuminometerDetailsModel luminoDetails = new LuminometerDetailsModel();
            luminoDetails.LuminometerId = luminoMeterView.LuminometerId;
            luminoDetails.Name = luminoMeterView.Name;
            luminoDetails.DeviceSerialNumber = luminoMeterView.DeviceSerialNumber;
            luminoDetails.BuildVersion = luminoMeterView.BuildVersion;
            luminoDetails.FirmwareVersion = luminoMeterView.FirmwareVersion;
            luminoDetails.MacId = luminoMeterView.MacId;
            luminoDetails.HardwareVersion = luminoMeterView.HardwareVersion;
            luminoDetails.OSVersion = luminoMeterView.OSVersion;
            // SyncBy falls back to Auto for both null and empty values, so "" and null both
            // display as Auto.
            luminoDetails.SyncBy = (string.IsNullOrEmpty(luminoMeterView.SyncBy)) ? "Auto" : luminoMeterView.SyncBy;
            luminoDetails.FirmwareVersion2 = luminoMeterView.FirmwareVersion2;
            if (luminoMeterView.CalibrationDate.HasValue)
            {
                luminoDetails.CalibrationDate = TimeZoneInfo.ConvertTimeFromUtc(luminoMeterView.CalibrationDate.Value, timezone);
            }

            // LastSyncTime is shown only when SyncMode is also present. SyncMode itself is copied
            // below whenever it has a value, even if there is no sync time.
            if (luminoMeterView.LastSyncTime.HasValue)
            {
                if (luminoMeterView.SyncMode.HasValue)
                {
                    luminoDetails.LastSyncTime = TimeZoneInfo.ConvertTimeFromUtc(luminoMeterView.LastSyncTime.Value, timezone);
                    luminoDetails.SyncMode = luminoMeterView.SyncMode;
                }
            }

            if (luminoMeterView.SyncMode.HasValue)
            {
                luminoDetails.SyncMode = luminoMeterView.SyncMode;
            }

            DeviceManager deviceManager = new DeviceManager();
            // Plants come from the data layer, filtered by locationFilterId and ordered by the
            // tuple's Item2. SelectedPlantList keeps, in that same order, only the entries whose
            // Item3 flag is true.
            luminoDetails.PlantList = deviceManager.GetPlantList(luminoMeterView.DeviceSerialNumber, luminoMeterView.OrganizationId, locationFilterId).OrderBy(x => x.Item2).ToList();
            luminoDetails.SelectedPlantList = luminoDetails.PlantList.Where(Exp => Exp.Item3 == true).ToList();

            return luminoDetails;
        }

        /// <summary>
        /// This Method is used to UpdateLuminometerDetails
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="luminometer">Luminometer</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns Luminometer Model</returns>
        public LuminometerDetailsModel UpdateLuminometerDetails(MessageDetail messageDetails, string language, LuminometerModel luminometer, List<int> locationFilterId)
        {
            // Saves the device's name and plant mappings, then returns only the refreshed plant
            // lists. The other fields of the returned model keep their defaults.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            LuminometerDetailsModel luminoDetails = new LuminometerDetailsModel();

            int userId = 0;
            int organizationId = 0;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                // A missing workflow throws on this line and is reported as 608. Missing user or
                // organization ids become 0 and are passed on as 0.
                userId = workFlowMaster.UserId.HasValue ? workFlowMaster.UserId.Value : 0;
                organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;

                
                // The update runs before the plant list is read, so both lists below are read
                // after the change. The same locationFilterId is passed to the update and to the
                // read.
                devicemanager.UpdateLuminometerDetails(luminometer.Name, luminometer.LuminometerId, luminometer.DeviceSerialNumber, luminometer.MappedPlants, userId, organizationId, locationFilterId);
                // This list keeps the order the data layer returns; unlike ConvertToLmModel, it is
                // not re-sorted by Item2.
                luminoDetails.PlantList = devicemanager.GetPlantList(luminometer.DeviceSerialNumber, organizationId, locationFilterId);
                luminoDetails.SelectedPlantList = luminoDetails.PlantList.Where(exp => exp.Item3 == true).ToList();
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.EditLuminometerDetails");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.EditLuminometerDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileUpdatingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return luminoDetails;
        }

        /// <summary>
        /// This Method is used to AddLuminometerDetails
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="luminometer">Luminometer</param>
        /// <returns>Returns status code</returns>
        public short AddLuminometerDetails(MessageDetail messageDetails, string language, LuminometerModel luminometer)
        {
            // statusCode starts at -1 and is replaced by the StatusCode that RegisterDevice leaves
            // on its reply, which is 200 on success.
            short statusCode = -1;
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                MessageDetail outputMessageDetails = new MessageDetail();
                // MappedPlants must not be null, because Count is read directly. A non-empty list
                // forces IsPlantMapped to true; an empty one keeps whatever value the caller sent.
                if (luminometer.MappedPlants.Count > 0)
                {
                    luminometer.IsPlantMapped = true;
                }

                // GetVersionData authenticates the workflow again and reads the first
                // ApplicationVersion entry from the version XML. That application version number
                // becomes the device's FirmwareVersion, and BuildVersion is fixed at 1.0.0.
                // RegisterDevice therefore validates and compares these values, not caller input,
                // against 1.0.9.15.
                SoftwareInformationModel model = GetVersionData(messageDetails, language);
                luminometer.FirmwareVersion = model.ApplicationVersionNumber;
                luminometer.BuildVersion = "1.0.0";

                // RegisterDevice rewrites messageDetails itself. On failure it throws
                // WebFaultException<MessageDetail>, which derives from FaultException, so the
                // first catch below logs it. The outer fault is then rebuilt from that already
                // rewritten message, using this method's own returnCode or 608.
                outputMessageDetails = RegisterDevice(messageDetails, luminometer, language);

                statusCode = outputMessageDetails.StatusCode;
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.AddLuminometerDetails");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.AddLuminometerDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileAdding;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return statusCode;
        }

        /// <summary>
        /// This Method is used to CheckSoftwareUpdate
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="currentFirmwareVersion">current Firmware version</param>
        /// <param name="currentSoftwareVersion">current software version</param>
        /// <param name="currentOSVersion">current OS version</param>
        /// <param name="currentSparkServiceVersion">current Spark Service version</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Software Information</returns>
        public SoftwareInformationModel CheckSoftwareUpdate(
            MessageDetail messageDetails, 
            string currentFirmwareVersion, 
            string currentSoftwareVersion, 
            string currentOSVersion, 
            string currentSparkServiceVersion, 
            string language)
        {
            // Compares the four versions the device reports against the version XML. For each, the
            // model says whether a version is offered, which one, and its file name.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            SoftwareInformationModel model = new SoftwareInformationModel();
            WorkFlowMaster workFlowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // Log location and file name come from the application's configuration. They are
                // used to build a Logger scoped to the requesting organization once the workflow
                // resolves.
                string logFileBasePath = ConfigurationManager.AppSettings[Common.Constants.LogFileBasePathKey];
                string logFileName = ConfigurationManager.AppSettings[Common.Constants.LogFileNameKey];
                string fileForDownload = string.Empty;
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                string requesterOrganization = workFlowMaster.OrganizationName;
                Logger logger = new Logger(logFileBasePath, requesterOrganization, logFileName);
                // IsLinuxOS selects SoftwareVersionLinux.xml; otherwise SoftwareVersion.xml is
                // used. Both are read from the application base directory.
                if (messageDetails.IsLinuxOS)
                {
                    fileForDownload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoftwareVersionLinux.xml");
                }
                else
                {
                    fileForDownload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoftwareVersion.xml");
                }

                logger.Log(Category.Information, "Checking for the version Xml file at location : " + fileForDownload);
                // A missing file sets 636 and throws a plain Exception. This method has a single
                // catch, so deliberate FaultExceptions and unexpected errors are reported the same
                // way.
                if (!File.Exists(fileForDownload))
                {
                    returnCode = 636;
                    throw new Exception("Specified file not found at : " + fileForDownload);
                }
        
                XElement document = XElement.Load(fileForDownload);
                // Each call fills one section of the model: 1 is firmware, 2 is application, 3 is
                // OS and 4 is SparkService. A missing section element or attribute throws, and the
                // whole check then fails with 608 rather than skipping that section.
                CheckCurrentFirmwareVersion(document, currentFirmwareVersion, model, 1);
                CheckCurrentFirmwareVersion(document, currentSoftwareVersion, model, 2);
                CheckCurrentFirmwareVersion(document, currentOSVersion, model, 3);
                CheckCurrentFirmwareVersion(document, currentSparkServiceVersion, model, 4);
                // Element(...)?.ToString() logs the section's full XML markup, and an absent
                // section logs as empty instead of throwing here.
                logger.Log(Category.Information, "ApplicationVersion :" + document.Element("ApplicationVersion")?.ToString());
                logger.Log(Category.Information, "OSVersion :" + document.Element("OSVersion")?.ToString());
                // The success reply is a new MessageDetail attached to the model. The incoming
                // messageDetails is not modified on the success path.
                model.MessageDetail = new MessageDetail();
                model.MessageDetail.Destination = messageDetails.Source;
                model.MessageDetail.Source = "SPARK_WEBAPP";
                model.MessageDetail.Type = messageDetails.Type + "Response";
                model.MessageDetail.StatusCode = (short)200;
                model.MessageDetail.ErrorMessage = string.Empty;
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.CheckSoftwareUpdate");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return model;
        }

        /// <summary>
        /// This Method is used to DownloadFile
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="fileName">File to download</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Download File</returns>
        public byte[] DownloadFile(MessageDetail messageDetails, string fileName, string language)
        {
            // Returns the bytes of a named file from the application base directory. The workflow
            // is authenticated first, and the file is read only if it passes the folder check.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            byte[] file = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                string logFileBasePath = ConfigurationManager.AppSettings[Common.Constants.LogFileBasePathKey];
                string logFileName = ConfigurationManager.AppSettings[Common.Constants.LogFileNameKey];
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                string requesterOrganization = workFlowMaster.OrganizationName;
                Logger logger = new Logger(logFileBasePath, requesterOrganization, logFileName);
                // If fileName is an absolute path, Path.Combine returns it unchanged and the base
                // directory is dropped. The IsInsideFolder check below decides whether such a path
                // is accepted.
                string fileForDownload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                string safeFilePath = string.Empty;

                // Each character is passed through CommonHelper.CommonCleanPathString and the
                // results are concatenated. The rebuilt string is the path that is logged, checked
                // and opened.
                foreach (char c in fileForDownload)
                {
                    safeFilePath = safeFilePath + CommonHelper.CommonCleanPathString(c).ToString();
                }

                logger.Log(Category.Information, "Checking for the file at : " + safeFilePath);

                // Both conditions must hold: the resolved path lies under the base directory, and
                // the file exists. If either fails, returnCode is set to 636 and the error names
                // both the requested file and the rebuilt path.
                if (IsInsideFolder(AppDomain.CurrentDomain.BaseDirectory, safeFilePath) && File.Exists(safeFilePath))
                {
                    logger.Log(Category.Information, "File found.");
                    // ReadAllBytes loads the whole file into memory before it is returned to the
                    // service layer.
                    file = File.ReadAllBytes(safeFilePath);
                }
                else
                {
                    returnCode = 636;
                    throw new Exception("Specified file " + fileName + " not found at : " + safeFilePath);
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.DownloadFile");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            
            return file;
        }

        /// <summary>
        /// Checks whether a path resolves to a location inside the given folder
        /// </summary>
        /// <param name="basePath">Base folder</param>
        /// <param name="path">Path to check</param>
        /// <returns>True if the path lies inside the base folder</returns>
        private static bool IsInsideFolder(string basePath, string path)
        {
            // Both paths are resolved with GetFullPath, which removes . and .. segments. They are
            // then compared as a prefix, ignoring case.
            string baseFull = Path.GetFullPath(basePath);
            // The base must end in a separator. With a base of C:\app, the path C:\appdata\x.bin
            // would match the bare prefix C:\app but does not match C:\app\.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseFull = baseFull + Path.DirectorySeparatorChar;
            }

            // Example: a base of C:\app\ and a path of C:\app\..\other.txt resolve to
            // C:\other.txt, which does not start with C:\app\, so the result is false. The base
            // folder itself, without a trailing separator, also returns false.
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check the version bumps
        /// </summary>
        /// <param name="document">XML file to parse</param>
        /// <param name="currentVersion">Current version</param>
        /// <param name="informationModel">Information model to update</param>
        /// <param name="type">type of process</param>
        private void CheckCurrentFirmwareVersion(XElement document, string currentVersion, SoftwareInformationModel informationModel, short type)
        {
            // type selects the XML section: 1 is FirmwareVersion, 2 is ApplicationVersion, 3 is
            // OSVersion and 4 is SparkService. The same number picks the model fields written at
            // the end. Any other value leaves element null, and the lookup below throws.
            XElement element = null;
            if (type == 1)
            {
                element = document.Element("FirmwareVersion");
            }
            else if (type == 2)
            {
                element = document.Element("ApplicationVersion");
            }
            else if (type == 3)
            {
                element = document.Element("OSVersion");
            }
            else if (type == 4)
            {
                element = document.Element("SparkService");
            }

            // Finds the entry matching the device's reported version by exact text. Every Version
            // element in the section needs a VersionNumber attribute, otherwise .Value throws
            // NullReferenceException during the search.
            XElement eachVersionElement = element.Elements("Version").FirstOrDefault(expression => expression.Attribute("VersionNumber").Value == currentVersion);
            string availableVersion = string.Empty;
            bool isAvailableVersion = false;
            string fileName = string.Empty;
            // A device already on the entry flagged IsCurrent gets nothing offered. The comparison
            // is exact text, so a value of True or TRUE does not count as current.
            if ((eachVersionElement != null) && (eachVersionElement.Attribute("IsCurrent").Value == "true"))
            {
                availableVersion = string.Empty;
                isAvailableVersion = false;
            }
            else
            {
                // This branch also handles a device version that is absent from the XML. The entry
                // flagged current then decides. If no entry carries IsCurrent="true", the section
                // is left with nothing offered.
                XElement current = element.Elements("Version").FirstOrDefault(expression => expression.Attribute("IsCurrent").Value == "true");
                if (current != null)
                {
                    // The current entry must carry a DependentVersion attribute, even if it is
                    // empty. A missing attribute throws here rather than being treated as no
                    // dependency.
                    string dependentVersion = current.Attribute("DependentVersion").Value;
                    if (!string.IsNullOrEmpty(dependentVersion))
                    {
                        // Example: 3.0 is current and depends on 2.0, 2.0 depends on 1.0, and 1.0
                        // has no dependency. A device on 1.0 is offered 2.0. A device on 0.5 walks
                        // 2.0, then 1.0, and is offered 1.0. If a referenced entry is missing,
                        // nothing is offered.
                        eachVersionElement = this.GetDependentVersion(element, dependentVersion, currentVersion);
                        if (eachVersionElement != null)
                        {
                            availableVersion = eachVersionElement.Attribute("VersionNumber").Value;
                            isAvailableVersion = true;
                            fileName = eachVersionElement.Attribute("FileName").Value;
                        }
                    }
                    else
                    {
                        // A current entry with an empty DependentVersion is offered directly, and
                        // its FileName attribute must exist.
                        availableVersion = current.Attribute("VersionNumber").Value;
                        isAvailableVersion = true;
                        fileName = current.Attribute("FileName").Value;
                    }
                }
            }

            // The three values are written even when nothing is offered, so each section is reset
            // to an empty number, false and an empty file name.
            if (type == 1)
            {
                informationModel.FirmwareNumberVersion = availableVersion;
                informationModel.FirmwareVersionAvailable = isAvailableVersion;
                informationModel.FirmwareFileName = fileName;
            }
            else if (type == 2)
            {
                informationModel.ApplicationVersionNumber = availableVersion;
                informationModel.ApplicationVersionAvailable = isAvailableVersion;
                informationModel.ApplicationFileName = fileName;
            }
            else if (type == 3)
            {
                informationModel.OSVersionNumber = availableVersion;
                informationModel.OSVersionAvailable = isAvailableVersion;
                informationModel.OSFileName = fileName;
            }
            else if (type == 4)
            {
                informationModel.SparkServiceVersionNumber = availableVersion;
                informationModel.SparkServiceVersionAvailable = isAvailableVersion;
                informationModel.SparkServiceFileName = fileName;
            }
        }

        /// <summary>
        /// Get Dependent version
        /// </summary>
        /// <param name="element">XML Element</param>
        /// <param name="dependentVersion">Dependent version</param>
        /// <param name="currentVersion">Current version</param>
        /// <returns>Returns XML element</returns>
        private XElement GetDependentVersion(XElement element, string dependentVersion, string currentVersion)
        {
            // Looks up the entry whose VersionNumber equals dependentVersion. It returns null when
            // no such entry exists.
            XElement eachVersionElement = element.Elements("Version").FirstOrDefault(expression => expression.Attribute("VersionNumber").Value == dependentVersion);
            if (eachVersionElement != null)
            {
                string dependentValue = eachVersionElement.Attribute("DependentVersion").Value;
                // The entry is returned when it has no further dependency or depends directly on
                // currentVersion. Otherwise the search moves one step down the chain. The
                // DependentVersion values must form a chain that ends, because a loop would
                // recurse without limit.
                if (string.IsNullOrEmpty(dependentValue) || dependentValue == currentVersion)
                {
                    return eachVersionElement;
                }
                else
                {
                    return this.GetDependentVersion(element, dependentValue, currentVersion);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This Method is used to GetLevelOnePlantData
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns Level One Plants list</returns>
        public List<KeyValuePair<int, string>> GetLevelOnePlantData(MessageDetail messageDetails, string language, List<int> locationFilterId)
        {
            // Returns the organization's level-one plants as int/string pairs from
            // GetLevelOnePlantList, filtered by locationFilterId. On the success path it also
            // rewrites messageDetails, the same way the other success replies do.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;
                DeviceManager deviceManager = new DeviceManager();
                list = deviceManager.GetLevelOnePlantList(organizationId, locationFilterId);

                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.Type = messageDetails.Type + "Response";
                messageDetails.StatusCode = (short)200;
                messageDetails.ErrorMessage = string.Empty;
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.GetLevelOnePlantData");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.GetLevelOnePlantData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // The fallback text for unexpected failures here is the
                    // DataMigration_LocationNotFound resource, not a device message.
                    exceptionMessage = Messages.DataMigration_LocationNotFound;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return list;
        }

        /// <summary>
        /// This Method is used to CheckSerialNumber Present
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="deviceSerialNumber">device Serial Number</param>
        /// <returns>Returns Boolien value</returns>
        public bool CheckSerialNumber(MessageDetail messageDetails, string language, string deviceSerialNumber)
        {
            // Reports whether a serial number counts as registered. It uses the same
            // CheckRegistedDevice call that sends RegisterDevice to its 616 rejection, so true
            // here means that branch would be taken for this serial at the time of the call.
            bool serialNumberexists = false;
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                
                DeviceManager manager = new DeviceManager();
                serialNumberexists = manager.CheckRegistedDevice(deviceSerialNumber);

                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.Type = messageDetails.Type + "Response";
                messageDetails.StatusCode = (short)200;
                messageDetails.ErrorMessage = string.Empty;
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.checkserialNo");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.checkserialNo");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileRetrivingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode; 
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return serialNumberexists;
        }

        /// <summary>
        /// GetLuminometerDtailList With Pagination
        /// </summary>
        /// <param name="messageDetails">string messageDetails to add</param>
        /// <param name="language">culture Information</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <param name="pageModel">Page Model</param>
        /// <param name="dateFormat">Date format</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns Page List</returns>
        public Tuple<List<LuminometerModel>, bool> GetLuminometerDetailList(MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, string dateFormat, List<int> locationFilterId)
        {
            // Returns one page of the organization's devices plus the total count. It reads the
            // full filtered list once to count it, moves an out-of-range page number back to page
            // 1, then reads the page itself.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    // This method reports an unknown workflow with 604, where most others in this
                    // class use 609.
                    returnCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // OrganizationId.Value throws if the workflow has no organization, and the reply
                // then carries 608.
                int organizationId = workFlowMaster.OrganizationId.Value;
                // The page model is copied first, so PageSize and PageNumber can be changed below
                // without altering the caller's pageModel.
                PageViewModel pageViewModel = this.convertPageModelToVM(pageModel);
                int currentPageNumber = pageViewModel.PageNumber;
                int currentPageSize = pageViewModel.PageSize;
                // The first read is made with PageSize set to 0. Its row count becomes
                // luminometerMasterCount, the total that is later stamped on every returned row.
                pageViewModel.PageSize = 0;
                Tuple<List<LuminometerViewModel>, bool> luminometerMaster = devicemanager.GetLuminometerDetailList(workFlowMaster.OrganizationId.Value, pageViewModel, locationFilterId);

                int luminometerMasterCount = luminometerMaster.Item1.Count;

                // Example: 23 devices with a page size of 10 give Ceiling(2.3) = 3 pages, so a
                // request for page 5 becomes page 1 and page 3 is kept. The division is done in
                // double, so a page size of 0 gives Infinity, or NaN with no devices, and the
                // requested page is kept.
                double totalPageCount = Math.Ceiling((double)luminometerMasterCount / currentPageSize);
                if (currentPageNumber > totalPageCount)
                {
                    pageViewModel.PageNumber = 1;
                }
                else
                {
                    pageViewModel.PageNumber = currentPageNumber;
                }

                pageViewModel.PageSize = currentPageSize;
                // The second read uses the caller's page size and the adjusted page number.
                // ConvertEFtoModelForSparkApplication then formats each row in its device's own
                // time zone.
                Tuple<List<LuminometerViewModel>, bool> luminometerMaster2 = devicemanager.GetLuminometerDetailList(workFlowMaster.OrganizationId.Value, pageViewModel, locationFilterId);
                Tuple<List<LuminometerModel>, bool> lms = ConvertEFtoModelForSparkApplication(luminometerMaster2, organizationId, workFlowMaster.UserId);
                // Every row carries the same total, so a page of 10 rows from 23 devices has
                // luminometerMasterCount 23 on each row.
                lms.Item1.ForEach(x => x.luminometerMasterCount = luminometerMasterCount);

                return lms;
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.GetLuminometerDetailList");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.GetLuminometerDetailList");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileRetrivingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Get Luminometer Search Box Data List
        /// </summary>
        /// <param name="messageDetails">string messageDetails to add</param>
        /// <param name="language">culture Information</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <param name="searchkey">Search Key</param>
        /// <param name="dateFormat">Date format</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <param name="LocationID">LocationID</param>
        /// <returns>Returns List of serial number</returns>
        public List<string> GetLumiSearchBoxDataList(MessageDetail messageDetails, string language, string timezoneName, string searchkey, string dateFormat, List<int> locationFilterId, List<int> LocationID)
        {
            // Returns the strings the data layer matches for searchkey within the organization,
            // restricted by locationFilterId and LocationID. An unknown workflow is reported with
            // 604.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            List<string> deviceSerialNumbers = new List<string>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // OrganizationId.Value throws when the workflow has no organization, and the
                // generic catch reports it as 608.
                return devicemanager.GetLumiSearchBoxDataList(workFlowMaster.OrganizationId.Value, searchkey, locationFilterId, LocationID);
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.GetLumiSearchBoxDataList");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.GetLumiSearchBoxDataList");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileRetrivingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// GetLumiAllDataList
        /// </summary>
        /// <param name="messageDetails">string messageDetails to add</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns list of serial number</returns>
        public List<int> GetLumiAllDataList(MessageDetail messageDetails, string language)
        {
            // Returns the int list the data layer gives for the organization. As in
            // GetLuminometerDetails, a missing workflow or organization throws from .Value and is
            // reported as 608.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                return devicemanager.GetLumiAllDataList(workFlowMaster.OrganizationId.Value);
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.GetLumiAllDataList");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.GetLumiAllDataList");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileRetrivingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached when a FaultException was logged and LogException returned an empty message.
            return null;
        }

        /// <summary>
        /// Convert Page Model To View Model
        /// </summary>
        /// <param name="pageModel">Page Module</param>
        /// <returns>Page View model</returns>
        private PageViewModel convertPageModelToVM(PageModel pageModel)
        {
            // Field-by-field copy into a new PageViewModel. All seven page settings, including
            // LocationID, reach the data layer unchanged.
            return new PageViewModel
            {
                PageNumber = pageModel.PageNumber,
                PageSize = pageModel.PageSize,
                ShowOnlyActive = pageModel.ShowOnlyActive,
                SearchText = pageModel.SearchText,
                Sorting = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn,
                LocationID = pageModel.LocationID
            };
        }

        /// <summary>
        /// This Method is used to DeleteLuminometer
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Delete</param>
        /// <param name="language">culture Information</param>
        /// <param name="LumiId">Luminometer Id</param>
        /// <returns>Returns Boolien value</returns>
        public bool DeleteLuminometer(MessageDetail messageDetails, string language, List<int> LumiId)
        {
            // Deletes the given device ids for the organization. When the delete reports success,
            // the plant ids that were mapped to those devices are passed to
            // UpdateSPForPlantLMMapping.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            DeviceManager devicemanager = new DeviceManager();
            bool status = false;
            int organizationId = 0;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                // A missing workflow throws here and is reported as 608, while a missing
                // organization id becomes 0.
                organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;

                //// check Lumi is mapped with plants or not 

                Torrador.Healthcare.Spark.Data.DeviceManager manager = new Torrador.Healthcare.Spark.Data.DeviceManager();
                // The associated plant ids are read before the delete, so they reflect the
                // mappings as they stood before the devices were removed.
                List<int> associatedPlantIdList = manager.GetAssociatedPlantIdList(LumiId, organizationId);

                string values = string.Empty;
                if (associatedPlantIdList != null && associatedPlantIdList.Count > 0)
                {
                    // Example: plant ids 4, 9 and 12 become "4,9,12". With no associated plants,
                    // values stays empty and is still passed on after a successful delete.
                    values = string.Join(",", associatedPlantIdList.Select(x => x.ToString()).ToArray());
                }

                // A false status skips the mapping update and is returned to the caller as is,
                // without a fault reply.
                status = devicemanager.DeleteLuminometer(LumiId, organizationId);
                
                if (status == true) // atleast single luminometer is unmapped with plant
                {
                    manager.UpdateSPForPlantLMMapping(values);
                }

            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                string organizationName = (workFlowMaster == null) ? "PELDERIO" : workFlowMaster.OrganizationName;
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.UpdateLuminometerDetails");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.UpdateLuminometerDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Luminometer_ErrorWhileUpdatingDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return status;
        }

        /// <summary>
        /// Get the Process Version
        /// </summary>
        /// <param name="messageDetails">message details</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Software Information</returns>
        public SoftwareInformationModel GetVersionData(
            MessageDetail messageDetails, 
            string language) 
        {
            // Reads the version XML, Linux or default according to IsLinuxOS. It returns only the
            // VersionNumber of the first Version entry under FirmwareVersion and under
            // ApplicationVersion.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            SoftwareInformationModel model = new SoftwareInformationModel();
            WorkFlowMaster workFlowMaster = null;
            string fileForDownload = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                string logFileBasePath = ConfigurationManager.AppSettings[Common.Constants.LogFileBasePathKey];
                string logFileName = ConfigurationManager.AppSettings[Common.Constants.LogFileNameKey];
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                string requesterOrganization = workFlowMaster.OrganizationName;
                Logger logger = new Logger(logFileBasePath, requesterOrganization, logFileName);
                if (messageDetails.IsLinuxOS)
                {
                    fileForDownload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoftwareVersionLinux.xml");
                }
                else
                {
                    fileForDownload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoftwareVersion.xml");
                }

                logger.Log(Category.Information, "Checking for the version Xml file at location : " + fileForDownload);
                if (!File.Exists(fileForDownload))
                {
                    returnCode = 636;
                    throw new Exception("Specified file not found at : " + fileForDownload);
                }

                XElement document = XElement.Load(fileForDownload);
                // Element("Version") takes the first entry in document order, not the one flagged
                // IsCurrent. A missing section or attribute throws NullReferenceException, which
                // is reported as 608.
                XElement firmwareVersion = document.Element("FirmwareVersion").Element("Version");
                XElement applicationVersion = document.Element("ApplicationVersion").Element("Version");

                model.FirmwareNumberVersion = firmwareVersion.Attribute("VersionNumber").Value;
                model.ApplicationVersionNumber = applicationVersion.Attribute("VersionNumber").Value;
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.CheckSoftwareUpdate");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return model;
        }

        /// <summary>
        /// This Method is used to UpdateAPKInfoWifiSync
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="apkVersionInfo">APK version information</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns the Modify Message Details</returns>
        public MessageDetail UpdateAPKInfoWifiSync(MessageDetail messageDetails, ApkVersionInfo apkVersionInfo, string language)
        {
            // Stores the version details a device reports on a LuminometerMaster through
            // UpdateApkInformation. The serial number comes from the report and the organization
            // from the workflow.
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workFlowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    returnCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                
                int organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;
                LuminometerMaster luminometerMaster = new LuminometerMaster();
                // The fields are mapped by position in the report, not by name. The full version
                // name goes to FirmwareVersion, the boot code to BuildVersion, the firmware string
                // to FirmwareVersionNew and the hardware revision to HardwareVersion. Fields not
                // set here keep their defaults.
                luminometerMaster.FirmwareVersion = apkVersionInfo.strLMFullVersionName;
                luminometerMaster.DeviceSerialNumber = apkVersionInfo.strInstSerialNumber;
                luminometerMaster.MacId = apkVersionInfo.wifiMacAddress;
                luminometerMaster.OSVersion = apkVersionInfo.strOS;
                luminometerMaster.OrganizationId = organizationId;
                luminometerMaster.BuildVersion = apkVersionInfo.strBootCode;
                luminometerMaster.FirmwareVersionNew = apkVersionInfo.strFirmware;
                luminometerMaster.HardwareVersion = apkVersionInfo.strInstHardwareRevision;
                DeviceManager deviceManager = new DeviceManager();
                deviceManager.UpdateApkInformation(luminometerMaster);

                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.Type = messageDetails.Type + "Response";
                messageDetails.StatusCode = (short)200;
                messageDetails.ErrorMessage = string.Empty;
            }
            catch (FaultException ex)
            {
                exceptionMessage = ex.Message;
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? "PELDERIO" : workFlowMaster.OrganizationName, "DeviceService.UpdateAPKInfoWifiSync");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlowMaster == null ? string.Empty : workFlowMaster.OrganizationName, "DeviceService.UpdateAPKInfoWifiSync");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Device_ErrorUpdateDeviceSyncDetail;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return messageDetails;
        }

        /// <summary>
        /// convert LuminometerViewModel to LuminomterModel
        /// </summary>
        /// <param name="luminometerMaster">luminometer Master</param>
        /// <param name="timezone">Timezone</param>
        /// <returns>Luminometeer list</returns>
        private List<LuminometerModel> ConvertEFtoModelSyncManager(List<LuminometerViewModel> luminometerMaster, TimeZoneInfo timezone)
        {
            // Builds the list for GetLuminometerDetails: version fields, SyncBy defaulting to
            // Auto, calibration and sync times converted from UTC into the single requester zone,
            // and the synced plant names as text.
            List<LuminometerModel> lumimodel = new List<LuminometerModel>();
            foreach (var element in luminometerMaster)
            {
                LuminometerModel luminometer = new LuminometerModel();
                luminometer.LuminometerId = element.LuminometerId;
                luminometer.Name = element.Name;
                luminometer.DeviceSerialNumber = element.DeviceSerialNumber;
                luminometer.BuildVersion = element.BuildVersion;
                luminometer.FirmwareVersion = element.FirmwareVersion;
                luminometer.MacId = element.MacId;
                luminometer.HardwareVersion = element.HardwareVersion;
                luminometer.OSVersion = element.OSVersion;
                luminometer.SyncBy = (string.IsNullOrEmpty(element.SyncBy)) ? "Auto" : element.SyncBy;
                if (element.CalibrationDate.HasValue)
                {
                    luminometer.CalibrationDate = TimeZoneInfo.ConvertTimeFromUtc(element.CalibrationDate.Value, timezone);
                }

                // LastSyncTime and SyncMode are copied together or not at all. Unlike
                // ConvertToLmModel, a SyncMode without a sync time is not copied here.
                if (element.LastSyncTime.HasValue)
                {
                    if (element.SyncMode.HasValue)
                    {
                        luminometer.LastSyncTime = TimeZoneInfo.ConvertTimeFromUtc(element.LastSyncTime.Value, timezone);
                        luminometer.SyncMode = element.SyncMode;
                    }
                }

                // Each device triggers its own data-layer query. Plants whose Item3 is true are
                // joined with ", ", so A and C selected out of A, B and C give "A, C", and no
                // selected plants give an empty string.
                List<Tuple<int, string, bool>> plants = new DeviceManager().GetPlantListSyncManager(luminometer.DeviceSerialNumber, element.OrganizationId);
                luminometer.SyncedPlants = string.Join(", ", plants.Where(exp => exp.Item3 == true).Select(x => x.Item2));

                lumimodel.Add(luminometer);
            }

            return lumimodel;
        }

        /// <summary>
        /// This Method is used to GetLevelOneName
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns LevelOneName</returns>
        public string GetLevelOneName(MessageDetail messageDetails, string language)
        {
            short returnCode = 0;
            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            try
            {
                // This method never sets the locale; language is used only as a dictionary entry.
                // Before the workflow resolves, failures are logged with an empty organization
                // name rather than "PELDERIO".
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref returnCode);
                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workFlowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                if (workFlowMaster == null)
                {
                    // An unknown workflow is reported with 604 here.
                    returnCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationName = workFlowMaster.OrganizationName;
                Dictionary<string, string> list = new Dictionary<string, string>();
                list.Add("Locale", language);
                list.Add("OrganizationName", organizationName);
                // A workflow without an organization looks up the level-one name for organization
                // id 0.
                int organizationId = workFlowMaster.OrganizationId.HasValue ? workFlowMaster.OrganizationId.Value : 0;
                Locations location = new Locations();
                // The name comes from Locations.GetLevelOneName and is returned directly from
                // inside the try block.
                return location.GetLevelOneName(organizationId);
            }
            catch (FaultException ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.GetLevelOneName");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "DeviceService.UpdateAPKInfoWifiSync");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager rm = new ResourceManager();
                    exceptionMessage = rm.GetResourceKeyValue(string.Empty);
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (returnCode == 0) ? (short)608 : returnCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached when a failure was logged and no non-empty reply text came back from the
            // logger or the fallback.
            return null;
        }
    }
}
