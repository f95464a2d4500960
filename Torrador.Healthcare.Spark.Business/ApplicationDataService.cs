/*
 * Builds the data set that a device downloads when it syncs. GetApplicationData resolves the
 * workflow named by the message source and reads its organization and user from it. It asks
 * DeviceManager for the requesting device's level-one time zone and assigned locations, then calls
 * the private getters in turn. Each getter reads from a data-layer class, copies the rows into
 * model lists on the one shared ApplicationData and sets the matching count. On success the
 * message header is turned around and marked 200; any failure ends as a WebFaultException that
 * carries the header with an error status.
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
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Provides the application data that is synced to the device.
    /// </summary>
    public class ApplicationDataService : IApplicationDataService
    {
        /// <summary>
        /// Gets the application data to sync to the device.
        /// </summary>
        /// <param name="messageDetails">Contains source and destination information</param>
        /// <param name="requireIncrementalData">Whether only data changed since the last sync is required</param>
        /// <param name="language">The language of the messages</param>
        /// <returns>Returns application data elements</returns>
        public ApplicationData GetApplicationData(MessageDetail messageDetails, bool requireIncrementalData, string language)
        {
            // Set by reference inside GetWorkflowDetail (610) or here (609); it stays 0 for every
            // other failure, and the fault path reports 0 as 608.
            short statusCode = 0;
            // A non-empty messageBody after the try block is the only sign that the call failed;
            // both catch blocks fill it, and the success path leaves it empty.
            string messageBody = string.Empty;
            WorkFlowMaster workflowDetail = null;
            requireIncrementalData = false;
            int userId;
            // Filled piece by piece by the private getters below; on failure the method throws
            // instead of returning it, so a partly filled object is never sent.
            ApplicationData applicationData = new ApplicationData();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                // If the workflow id is not authenticated, this throws FaultException and has
                // already set statusCode to 610. An authenticated id can still return null, which
                // is handled next.
                workflowDetail = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);

                if (workflowDetail == null)
                {
                    // 609 marks an id that passed the authentication check but has no workflow
                    // record; the catch below takes the FaultException message as the error body.
                    statusCode = 609;
                    throw new FaultException(Messages.WorkflowIdNotFound);
                }

                // A missing organization id falls back to 0, which is then passed to every lookup
                // below.
                int organizationId = workflowDetail.OrganizationId.HasValue ? workflowDetail.OrganizationId.Value : 0;
                // UserId must have a value: if it is null, Value throws InvalidOperationException,
                // which the general catch reports with status 608.
                userId = workflowDetail.UserId.Value;

                // The getters receive MinValue unless the incremental branch finds a recorded last
                // sync time for this device.
                DateTime lastSyncTime = DateTime.MinValue;

                if (requireIncrementalData)
                {
                    DeviceSyncDetails lastDeviceSyncDetail = new DeviceSyncManager().GetDeviceLastSyncDetail(workflowDetail.RequestorIdentifier, organizationId);
                    if (lastDeviceSyncDetail != null)
                    {
                        lastSyncTime = lastDeviceSyncDetail.LastSyncTime;
                    }
                }

                DeviceManager deviceManager = new DeviceManager();
                // When this is not null, it replaces the organization's own time zone in the
                // configuration sent to the device.
                String levelOneTzForLm = deviceManager.GetLeveloneTimeZoneForLM(workflowDetail.RequestorIdentifier, organizationId);
                // The same location list is passed to the getters for users, locations, custom
                // parameters and CAPA comments.
                List<int> locationsAssignedToLm = deviceManager.GetLocationsAssignedToLM(workflowDetail.RequestorIdentifier, organizationId);
                // Each getter writes its own ApplicationData properties and reads none that
                // another writes, so their order does not change the result. An exception in any
                // of them skips the rest and goes to the fault path.
                GetOrganizationConfiguration(organizationId, lastSyncTime, applicationData, levelOneTzForLm);
                GetUsers(organizationId, lastSyncTime, applicationData, locationsAssignedToLm);
                GetLocation(organizationId, applicationData, locationsAssignedToLm);
                GetCustomCategory(organizationId, applicationData);
                GetCustomParameters(organizationId, lastSyncTime, applicationData, locationsAssignedToLm);
                GetTestMethods(organizationId, applicationData, workflowDetail.RequestorIdentifier);
                GetCapaComments(organizationId, applicationData, locationsAssignedToLm);
                GetLuminometerPlantMapping(workflowDetail.RequestorIdentifier, organizationId, applicationData);
                GetLocationByUserId(organizationId, applicationData, userId);

                // The reply header reverses direction: the caller's source becomes the destination
                // and the service names itself as source, before the success status and an empty
                // error are set.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.Type = "GetApplicationDataResponse";
                messageDetails.StatusCode = 200;
                messageDetails.ErrorMessage = string.Empty;
                applicationData.MessageDetail = messageDetails;
            }
            catch (FaultException ex)
            {
                // FaultException messages are used as they are; statusCode keeps whatever code was
                // set before the throw (609 or 610 from the workflow checks, otherwise 0).
                messageBody = ex.Message;
            }
            catch (Exception e)
            {
                // The null-conditional is needed because the failure can happen before
                // workflowDetail is assigned. The text that the logger returns becomes the error
                // message, with a resource message as fallback when it is empty.
                messageBody = ExceptionManager.LogException(e, workflowDetail?.OrganizationName, "ApplicationDataService.GetApplicationData");
                if (string.IsNullOrEmpty(messageBody))
                {
                    messageBody = Messages.ApplicationData_GetApplicationData;
                }
            }
            if (!string.IsNullOrEmpty(messageBody))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Example: an unauthenticated id gives 610, an id without a record 609, and a
                // database error leaves 0, so it is reported as 608; the header goes back as the
                // body of an HTTP 400 response.
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = messageBody;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            return applicationData;
        }

        /// <summary>
        /// Gets the location by plant by luminometer.
        /// </summary>
        /// <param name="deviceSerilaNumber">The device seril number.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="applicationData">The application data.</param>
        private static void GetLuminometerPlantMapping(string deviceSerilaNumber, int organizationId, ApplicationData applicationData)
        {
            // Uses the device serial number to find its mapped locations, keeping only the id and
            // name of each.
            List<LocationViewModel> locationList = new Locations().GetLuminometerPlantMapping(deviceSerilaNumber, organizationId);
            applicationData.LMPlantMapping = new List<LmPlantMapping>();
            applicationData.LMPlantMapping = locationList.Select(x => new LmPlantMapping
            {
                LocationId = x.LocationId,
                LocationName = x.LocationName
            }).ToList();
        }

        /// <summary>
        /// Get organizationc configuration to sync in to device
        /// </summary>
        /// <param name="organizationId">Organization wise configuration</param>
        /// <returns>Returns organizationConfiguration</returns>
        private static void GetOrganizationConfiguration(int organizationId, DateTime lastSyncTime, ApplicationData applicationData, String levelOneTzForLm)
        {
            OrgConfiguration organizationConfiguration = new OrganizationConfigurationManager().GetConfigurationForDevice(organizationId, lastSyncTime);
            // The model is created even when no configuration is found, so the device receives an
            // empty configuration object rather than null.
            applicationData.OrganizationConfiguration = new OrgConfigurationModel();
            if (organizationConfiguration != null)
            {
                applicationData.OrganizationConfiguration.DateFormat = organizationConfiguration.DateFormat;
                applicationData.OrganizationConfiguration.MobileDataStoragePeriod = organizationConfiguration.MobileDataStoragePeriod;
                applicationData.OrganizationConfiguration.RequirePasswordForDevice = organizationConfiguration.RequirePasswordForDevice;
                applicationData.OrganizationConfiguration.SyncType = organizationConfiguration.SyncType;
                // Only null falls back to the organization's time zone; an empty string from the
                // device lookup would be sent as it is.
                applicationData.OrganizationConfiguration.TimezoneName = (levelOneTzForLm == null) ? organizationConfiguration.TimezoneName : levelOneTzForLm;
                applicationData.OrganizationConfiguration.OrganizationName = (organizationConfiguration.OrganizationName);
            }
        }

        /// <summary>
        /// Gets the users to sync in to device.
        /// </summary>
        /// <param name="organizationId">Organization wise configuration</param>
        /// <returns>Returns list of user to sync</returns>
        private static void GetUsers(int organizationId, DateTime lastSyncTime, ApplicationData applicationData, List<int> locationsAssignedToLm)
        {
            var databaseUsers = new User().GetAllUsers(organizationId, lastSyncTime, locationsAssignedToLm);
            applicationData.UserDetails = new List<UserInformationModel>();
            UserInformationModel user = null;
            foreach (var dbUser in databaseUsers)
            {
                user = new UserInformationModel();
                user.Language = dbUser.Language;
                user.UserId = dbUser.UserId;
                user.UserName = dbUser.UserName;
                user.UserPin = dbUser.UserPin;
                user.FirstName = dbUser.FirstName;
                user.LastName = dbUser.LastName;
                user.Status = dbUser.Status;
                user.IsLoginRequired = dbUser.IsLoginRequired;
                user.UserRole = dbUser.UserRole;
                user.AssignedLevelOneLocation = dbUser.AssignedLevelOneLocation;
                // The explicit casts narrow these two values to short to fit the device model.
                user.LuminometerReset = (short)dbUser.LuminometerReset;
                user.CommentsPermission = (short)dbUser.CommentsPermission;
                applicationData.UserDetails.Add(user);
            }
            // The count is taken after the loop, so it always equals the list length and is 0 when
            // the query returns no users; the other getters set their counts the same way.
            applicationData.UserCount = applicationData.UserDetails.Count;
        }

        private static void GetLocation(int organizationId, ApplicationData applicationData, List<int> locationsAssignedToLm)
        {
            // These location rows carry all their display and formatting settings, unlike
            // GetLocationByUserId, which copies only id, parent, name and status.
            List<LocationViewModel> locationList = new Locations().GetLocationForDevice(organizationId, locationsAssignedToLm);
            applicationData.Locations = new List<DeviceLocationModel>();
            DeviceLocationModel location = null;
            foreach (LocationViewModel locationEntity in locationList)
            {
                location = new DeviceLocationModel();
                location.LocationDescription = locationEntity.LocationDescription;
                location.LocationId = locationEntity.LocationId;
                location.LocationParentId = locationEntity.LocationParentId;
                location.LocationVersion = locationEntity.LocationVersion;
                location.LocationName = locationEntity.LocationName;
                location.LocationStatus = locationEntity.LocationStatus;
                location.LocationTimeZone = locationEntity.LocationTimeZone;
                location.Country = locationEntity.Country;
                location.DateFormat = locationEntity.DateFormat;
                location.IsMilitaryTime = locationEntity.IsMilitaryTime;
                location.RequirePasswordForDevice = locationEntity.RequirePasswordForDevice;
                location.MobileDataStoragePeriod = locationEntity.MobileDataStoragePeriod;
                location.NumberFormat = locationEntity.NumberFormat;
                applicationData.Locations.Add(location);
            }
            applicationData.LocationCount = applicationData.Locations.Count;
        }

        private static void GetCustomCategory(int organizationId, ApplicationData applicationData)
        {
            List<OrganizationCategoryMaster> categoryList = new CustomCategoryManager().GetOrganizationCategories(organizationId);
            applicationData.CustomCategories = new List<OrganizationCategoryModel>();
            OrganizationCategoryModel category = null;
            foreach (OrganizationCategoryMaster entity in categoryList)
            {
                category = new OrganizationCategoryModel();
                category.CategoryName = entity.CategoryName;
                category.OrganizationCategoryId = entity.OrganizationCategoryId;
                applicationData.CustomCategories.Add(category);
            }
            applicationData.CategoryCount = applicationData.CustomCategories.Count;
        }

        private static void GetCustomParameters(int organizationId, DateTime lastSyncTime, ApplicationData applicationData, List<int> locationsAssignedToLm)
        {
            // The same lastSyncTime and location list used for users are passed here.
            var customParameterList = new CustomParameter().GetCustomParameterForDevice(organizationId, lastSyncTime, locationsAssignedToLm);
            applicationData.CustomParameters = new List<DeviceParameterModel>();
            DeviceParameterModel parameter = null;
            foreach (var entity in customParameterList)
            {
                parameter = new DeviceParameterModel();
                parameter.CategoryId = entity.CategoryId;
                parameter.IsApplicable = entity.IsApplicable;
                parameter.ParameterId = entity.ParameterId;
                parameter.ParameterName = entity.ParameterName;
                parameter.AssignedLevelOneLocation = entity.AssignedLocation;
                applicationData.CustomParameters.Add(parameter);
            }
            applicationData.ParameterCount = applicationData.CustomParameters.Count;
        }

        private static void GetCapaComments(int organizationId, ApplicationData applicationData, List<int> locationsAssignedToLm)
        {
            List<CapaCommentsViewModel> capaList = new Organization().GetCapaCommentsForDevice(organizationId, locationsAssignedToLm);
            // Comments are collected in a local list, which is assigned to CapaComments only after
            // every row has been converted.
            var capaDevice = new List<DeviceCapaCommentModel>();
            DeviceCapaCommentModel comment = null;
            foreach (var entity in capaList)
            {
                comment = new DeviceCapaCommentModel();
                comment.CommentId = (int)entity.CommentId;
                comment.CommentText = entity.CommentText;
                comment.AssignedLevelOneLocation = entity.AssignedPlantIds;
                capaDevice.Add(comment);
            }
            applicationData.CapaComments = capaDevice;
            applicationData.CapaCommentCount = capaDevice.Count;
        }

        private static void GetTestMethods(int organizationId, ApplicationData applicationData, string SerialNumber)
        {
            List<TestMethodViewModel> testMethodList = new TestMethod().GetOrganizationTestMethodForDevice(organizationId);
            applicationData.TestTypes = new List<TestMethodModel>();
            TestMethodModel testMethod = null;
            // The APK version is checked once per call from the device serial number, not once per
            // test method.
            bool isOldApkVersion = new DeviceManager().getAPKVersionOldOrNew(SerialNumber);
            foreach (TestMethodViewModel entity in testMethodList)
            {
                testMethod = new TestMethodModel();
                testMethod.IsApplicable = entity.IsApplicable;
                testMethod.TestMethodId = entity.TestMethodId;
                testMethod.TestMethodName = entity.TestMethodName;
                // For an older APK, threshold types are remapped: 2 becomes 0, 3 becomes 2, and
                // any other value passes through, so 1 stays 1. Newer versions get the stored
                // value unchanged.
                testMethod.ThresholdType = isOldApkVersion ? (entity.ThresholdType == 2 ? (short)0 : (entity.ThresholdType == 3 ? (short)2 : entity.ThresholdType)) : entity.ThresholdType;
                testMethod.TestType = entity.TestType;
                testMethod.UnitId = entity.UnitId;
                testMethod.UnitName = entity.UnitName;
                testMethod.Order = entity.Order;
                applicationData.TestTypes.Add(testMethod);
            }
            applicationData.TestTypeCount = applicationData.TestTypes.Count;
        }

        private static void GetLocationByUserId(int organizationId, ApplicationData applicationData, int userId)
        {
            // Locations come from the workflow's user id, not from the device's location list used
            // by GetLocation.
            List<LocationViewModel> locationIdList = new Locations().GetLocationByUserId(organizationId, userId);
            applicationData.LocationsByUserId = new List<DeviceLocationModel>();
            DeviceLocationModel location = null;
            foreach (LocationViewModel locationEntity in locationIdList)
            {
                location = new DeviceLocationModel();
                location.LocationId = locationEntity.LocationId;
                location.LocationParentId = locationEntity.LocationParentId;
                location.LocationName = locationEntity.LocationName;
                location.LocationStatus = locationEntity.LocationStatus;
                applicationData.LocationsByUserId.Add(location);
            }
            applicationData.LocationCountByUserId = applicationData.LocationsByUserId.Count;
        }
    }
}
