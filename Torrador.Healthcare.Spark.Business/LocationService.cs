#region Directives
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Enums;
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
#endregion

namespace Torrador.Healthcare.Spark.Business
{
    public class LocationService : ILocationService
    {
        /// <summary>
        /// The organization id
        /// </summary>
        [ThreadStatic]
        private static int organizationId;

        /// <summary>
        /// The user id
        /// </summary>
        [ThreadStatic]
        private static int userId;

        /// <summary>
        /// The location version
        /// </summary>
        private static short locationVersion = 1;

        /// <summary>
        /// The is current flag
        /// </summary>
        private static bool isCurrent = true;

        /// <summary>
        /// The exception message
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Gets the location detail.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>The locations.</returns>
        public List<LocationModel> GetLocationDetail(MessageDetail messageDetails, string language)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            KeyValueExtractor.SetLocaleInformation(language);
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                // Initializes the datacontext object
                List<LocationModel> model = new List<LocationModel>();

                Locations locations = new Locations();

                string unspecified = Messages.DataMigration_Unspecified;

                return LocationEntityToModel(locations.GetLocations(organizationId, unspecified));
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLocationDetail");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLocationDetail");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        public List<LocationModel> GetLocationsForReport(MessageDetail messageDetails, string language)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                // Initializes the datacontext object
                List<LocationModel> model = new List<LocationModel>();

                Locations locations = new Locations();

                return ReportLocationEntityToModel(locations.GetLocationsForReport(organizationId));
            }
            catch (FaultException exception)
            {
                // Logs the exception and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLocationsForReport");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLocationsForReport");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Checks the test point plan.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="deletedLocationId">The deleted location id.</param>
        /// <param name="origEditLocationsOfLevel">The Original Locations of the Level being Edited.</param>
        /// <returns>Returns test point plan</returns>
        public bool TestPointPlanCheck(MessageDetail messageDetails, string language, int deletedLocationId, List<LocationModel> origEditLocationsOfLevel)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            bool result = false;

            // Check Levels
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                Locations locations = new Locations();

                List<LocationMaster> locationIds = new List<LocationMaster>();

                List<TestPointMaster> testPointList = new List<TestPointMaster>();

                List<TestPlanMaster> testPlanList = new List<TestPlanMaster>();

                // Gets the location hierarchy.
                if (deletedLocationId != 0)
                {
                    locationIds = locations.GetLocationHierarchy(organizationId, deletedLocationId);
                    testPointList = locations.GetTestPointList(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                    testPlanList = locations.GetTestPlanList(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                }
                else if (deletedLocationId == 0 && origEditLocationsOfLevel.Count != 0)
                {
                    testPointList = locations.GetTestPointList(organizationId, origEditLocationsOfLevel.Select(expressionTwo => expressionTwo.LocationId).ToList());
                    testPlanList = locations.GetTestPlanList(organizationId, origEditLocationsOfLevel.Select(expressionTwo => expressionTwo.LocationId).ToList());
                }

                // Check the testpoint list and sample plan list has value
                if (testPointList.Count == 0 && testPlanList.Count == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.TestPointPlanCheck");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.TestPointPlanCheck");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Checks the data association for level one.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="deletedLocationId">The deleted location id.</param>
        /// <returns>Check the data association for level one.</returns>
        public bool CheckDataAssociationForLevelOne(MessageDetail messageDetails, string language, int deletedLocationId)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            bool result = false;

            // Check Levels
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                Locations locations = new Locations();

                List<LocationMaster> locationIds = new List<LocationMaster>();

                List<TestPointMaster> testPointList = new List<TestPointMaster>();

                List<TestPlanMaster> testPlanList = new List<TestPlanMaster>();

                bool isFacilityAssigned = false;

                // Gets the location hierarchy.
                if (deletedLocationId != 0)
                {
                    locationIds = locations.GetLocationHierarchy(organizationId, deletedLocationId);
                    testPointList = locations.GetTestPointList(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                    testPlanList = locations.GetTestPlanList(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                    isFacilityAssigned = locations.CheckAssociationWithLocation(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                }

                // Check the testpoint list and sample plan list and facility assocoaition has value
                if (testPointList.Count == 0 && testPlanList.Count == 0 && !isFacilityAssigned)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.CheckDataAssociationForLevelOne");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.CheckDataAssociationForLevelOne");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Saves the location hierarchy.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToSave">The locations to save.</param>
        /// <returns>Returns true/false</returns>
        public bool SaveLocationHierarchy(MessageDetail messageDetails, string language, List<LocationModel> locationsToSave, List<LocationLevelModel> levelHierarchy, List<LocationLevelAuditModel> levelAuditTrack)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            bool result = false;

            // Check Locations
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                Locations locations = new Locations();

                List<LocationModel> locCheck = new List<LocationModel>();
                List<LocationModel> deleteLocations = locationsToSave.FindAll(expression => expression.State == (int)LocationState.Deleted);
                List<LocationModel> editLocations = locationsToSave.FindAll(expression => expression.State == (int)LocationState.Edited);
                List<LocationModel> newLocationsOrderedByID = (locationsToSave.FindAll(expression => expression.State == (int)LocationState.New)).OrderBy(expression => expression.LocationId).ToList();
                Dictionary<int, int> locationIdTracker = new Dictionary<int, int>();
                OrganizationService organizationService = new OrganizationService();

                foreach (LocationModel loc in newLocationsOrderedByID)
                {
                    int oldId = loc.LocationId;

                    // Add state and city if new
                    if (loc.StateId == 0)
                    {
                        loc.StateId = organizationService.AddState(loc.StateName, loc.CountryId);
                    }

                    if (loc.CityId == 0)
                    {
                        loc.CityId = organizationService.AddCity(loc.CityName, loc.StateId, loc.CountryId);
                    }

                    // Update parent id for subtree higher facilities if updated
                    if (locationIdTracker.Keys.Contains((int)loc.ParentLocationId))
                    {
                        loc.ParentLocationId = locationIdTracker[(int)loc.ParentLocationId];
                    }

                    // Add to DB
                    LocationMaster newLocation = LocationModelToEntity(loc);
                    int newId = locations.AddLocation(newLocation, userId);
                    locationIdTracker.Add(oldId, newId);
                }

                List<LocationMaster> editLocationModelsConverted = new List<LocationMaster>();

                foreach (LocationModel loc in editLocations)
                {
                    // Add state and city if new
                    if (loc.StateId == 0)
                    {
                        loc.StateId = organizationService.AddState(loc.StateName, loc.CountryId);
                    }

                    if (loc.CityId == 0)
                    {
                        loc.CityId = organizationService.AddCity(loc.CityName, loc.StateId, loc.CountryId);
                    }

                    LocationMaster editLocation = LocationModelToEntity(loc);
                    editLocationModelsConverted.Add(editLocation);
                }

                locations.UpdateLocationWithDescription(editLocationModelsConverted, userId);

                // Check if data exists for the level
                List<LocationMaster> locationIds = new List<LocationMaster>();
                string locationIdData = null;

                locationIdData = string.Join(", ", deleteLocations.Select(x => x.LocationId));

                foreach (LocationModel currentLoc in deleteLocations)
                {
                    LocationMaster location = LocationModelToEntity(currentLoc);
                    locationIds.Add(location);

                    // Delete locreports and schedules
                    locations.DeleteLocReportAndSchedule(locationIdData, organizationId);
                }

                // Deletes the hierarchy.
                locations.DeleteLocationHierarchy(locationIds, organizationId);

                // Assigns all locations.
                locations.AssignAllLocations(locationIds, organizationId);

                // Check if there are any deleted location and any data are associated with it
                // If there are any then delete those data too
                if (locationIds.Any())
                {
                    int[] deletedLocationIds = locationIds.Select(l => l.LocationId).ToArray();

                    // Get TestPlan Ids
                    SamplePlan planObj = new SamplePlan();
                    List<int> planIds = planObj.GetTestPlanIds(organizationId, userId, deletedLocationIds);

                    if (planIds.Any())
                    {
                        planObj.DeleteSamplePlans(planIds.ToArray(), organizationId, userId);
                    }

                    // Get TestPoint Ids
                    TestPoint testPointObj = new TestPoint();
                    var testPointIds = testPointObj.GetTestPointIdsByLocation(organizationId, deletedLocationIds.ToList());
                    testPointObj.DeleteTestPoints(testPointIds, organizationId, userId);

                    // Delete Capacomments associated with Location
                    locations.DeleteCapaComment(locationIds, organizationId, userId);

                    // Delete Cleaning Variables
                    CustomParameter customParameter = new CustomParameter();
                    locations.DeleteCleaningVariables(deletedLocationIds.ToList(), organizationId, userId);
                    var testMethodIds = customParameter.GetAllTestTypes(organizationId, deletedLocationIds.ToList());

                    // Delete Test method
                    if (testMethodIds.Any())
                    {
                        List<int> testMethod = testMethodIds.Select(tt => Convert.ToInt32(tt.TestMethodId)).ToList();
                        customParameter.DeleteTestMethods(testMethod, userId, organizationId);
                    }

                    // Delete Luminomter
                    locations.DeleteLuminometerForLocation(locationIds, organizationId);
                }

                List<LocationLevelMaster> locationLevelEntities = new List<LocationLevelMaster>();
                foreach (LocationLevelModel level in levelHierarchy)
                {
                    LocationLevelMaster levelMaster = LocationLevelModelToEntity(level, userId);
                    locationLevelEntities.Add(levelMaster);
                }

                locations.UpdateLevelHierarchy(locationLevelEntities, organizationId);

                // The level changes the page tracked are the hierarchy's audit log entry.
                if (levelAuditTrack != null && levelAuditTrack.Count > 0)
                {
                    long auditLogId = locations.LogAuditForLevel(userId, organizationId);
                    locations.LogAuditDetailsForLevel(levelAuditTrack.Select(x => new AuditLogDetails { AuditLogId = auditLogId, TableName = x.TableName, FieldName = x.FieldName, OperationType = x.OperationType, OldValue = x.OldValue, NewValue = x.NewValue, Display = true }).ToList());
                }
                locations.AddUpdateAssignedUserToLevelOne(locationIdTracker.Select(x => x.Value).ToList(), organizationId, userId);

                result = true;
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.SaveLocationHierarchy");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.SaveLocationHierarchy");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Deletes the mid or last level facility.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToDelete">The locations to delete.</param>
        /// <returns> Return boolean value</returns>
        public bool DeleteMidOrLastLevelFacility(MessageDetail messageDetails, string language, List<LocationModel> locationsToDelete)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            bool result = false;

            // Delete Mid or Last level facility
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;
                organizationId = workFlowMaster.OrganizationId.Value;
              
                 // Sets the user id
                userId = workFlowMaster.UserId.Value;
               
                Locations locations = new Locations();
                List<LocationMaster> locationsList = new List<LocationMaster>();

                foreach (LocationModel location in locationsToDelete)
                {
                    // Convert Location model to Entity
                    LocationMaster locationToDelete = LocationModelToEntity(location);
                    locationsList.Add(locationToDelete);
                }

                // Delete the location
                locations.DeleteLocationHierarchy(locationsList, organizationId);

                // If there are any associated data then those data too
                if (locationsList.Any())
                {
                    int[] deletedLocationIds = locationsList.Select(loc => loc.LocationId).ToArray();

                    // Get TestPoint Ids
                    TestPoint testPointObj = new TestPoint();
                    int[] testPointIds = testPointObj.GetTestPointIdsByLocation(organizationId, deletedLocationIds.ToList());

                    // Delete test point with associated data
                    testPointObj.DeleteTestPointWithAssociatedData(testPointIds, organizationId, userId);
                }

                result = true;
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteMidOrLastLevelFacility");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteMidOrLastLevelFacility");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Adds the level one location.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToSave">The locations to save.</param>
        /// <returns> Return boolean value</returns>
        public bool AddLevelOneLocation(MessageDetail messageDetails, string language, LevelOneLocation locationsToSave)
        {
            // Check if Parent Location Id is Null or not
            // If the parent location id is null then assign 0 to it
            if (!locationsToSave.ParentLocationId.HasValue)
            {
                locationsToSave.ParentLocationId = 0;
            }

            locationsToSave.Level = 1;

            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            bool result = false;

            // Add Location
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;
                organizationId = workFlowMaster.OrganizationId.Value;
                // Sets the user id
                userId = workFlowMaster.UserId.Value;
                Locations locations = new Locations();

                // Check if the location name is empty and whether its length is greater then 80
                if (string.IsNullOrEmpty(locationsToSave.LocationName))
                {
                    throw new FaultException(string.Format("{0}, Location Name should not be empty or null", Messages.DataMigration_InvalidValue));
                }
                else if (locationsToSave.LocationName.Length > 80)
                {
                    throw new FaultException(string.Format("{0}, Location Name should not be greater than {1} characters", Messages.DataMigration_InvalidValue, 80));
                }

                // Validates the Session Timeout environment And  MobileDatastorage Period
                if (locationsToSave.LocationPreference.SessionTimeout < 1 || locationsToSave.LocationPreference.SessionTimeout > 24)
                {
                    throw new FaultException(string.Format("{0}, SessionTimeout should not be less than {1} or greater than {2}", Messages.DataMigration_InvalidValue, 1, 24));
                }

                if (locationsToSave.LocationPreference.MobileDataStoragePeriod < 1 || locationsToSave.LocationPreference.MobileDataStoragePeriod > 30)
                {
                    throw new FaultException(string.Format("{0}, MobileDataStoragePeriod should not be less than {1}  or greater than {2}", Messages.DataMigration_InvalidValue, 1, 30));
                }

                // Check if the provided date format exists in DateFormat Enum.
                bool isValidDateFormat = false;
                IList<string> dateFormatValuesAsList = new List<string>();

                foreach (DateFormat dateFormat in Enum.GetValues(typeof(DateFormat)))
                {
                    string dateFormatDescription = dateFormat.GetDescription();
                    if (locationsToSave.LocationPreference.DateFormat == dateFormatDescription)
                    {
                        isValidDateFormat = true;
                        break;
                    }
                    else
                    {
                        dateFormatValuesAsList.Add(dateFormatDescription);
                    }
                }

                if (!isValidDateFormat)
                {
                    string dateFormatValues = string.Join(", ", dateFormatValuesAsList);
                    throw new FaultException(string.Format("{0}, DateFormat should be {1} ", Messages.DataMigration_InvalidValue, dateFormatValues));
                }

                // Check whether City is in a valid state, Country 
                if (locationsToSave.CountryId <= -1 && !string.IsNullOrEmpty(locationsToSave.CountryName))
                {
                    locationsToSave.CountryId = (int)locations.GetCountryId(locationsToSave.CountryName);
                }

                //// Checks City against Country and State
                if (!locations.CheckCityByCountryState(locationsToSave.CountryId, locationsToSave.StateId, locationsToSave.CityId))
                {
                    throw new FaultException(Messages.CityNotFoundInCountryState);
                }

                // Checks the Location Name
                if (locations.CheckLocationName(locationsToSave.LocationName, locationsToSave.LocationId))
                {
                    throw new FaultException(string.Format("{0}, Location is already present", Messages.DataMigration_InvalidValue));
                }

                // Adds the location
                LocationMaster location = LocationDetailsLevelOne(locationsToSave);
                int levelHierarchyId = locations.AddLocationAtLevelOne(location, userId);

                // Add the Assigned User
                locations.AddLevelOne(new List<int>() { levelHierarchyId }, organizationId, userId);

                result = true;
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.AddLevelOneLocation");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.AddLevelOneLocation");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Updates the level one location.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToChange">The locations to change.</param>
        /// <returns> Return boolean value</returns>
        public bool UpdateLevelOneLocation(MessageDetail messageDetails, string language, LevelOneLocation locationsToChange)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            bool result = false;

            // Update the location
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;
                organizationId = workFlowMaster.OrganizationId.Value;
                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                // Check if the location name is empty and whether its length is greater then 80
                if (string.IsNullOrEmpty(locationsToChange.LocationName))
                {
                    throw new FaultException(string.Format("{0}, Location Name should not be empty or null", Messages.DataMigration_InvalidValue));
                }
                else if (locationsToChange.LocationName.Length > 80)
                {
                    throw new FaultException(string.Format("{0}, Location Name should not be greater than {1} characters", Messages.DataMigration_InvalidValue, 80));
                }

                // Validates the Session Timeout environment And  MobileDatastorage Period
                if (locationsToChange.LocationPreference.SessionTimeout < 1 || locationsToChange.LocationPreference.SessionTimeout > 24)
                {
                    throw new FaultException(string.Format("{0}, SessionTimeout should not be less than {1} or greater than {2}", Messages.DataMigration_InvalidValue, 1, 24));
                }

                if (locationsToChange.LocationPreference.MobileDataStoragePeriod < 1 || locationsToChange.LocationPreference.MobileDataStoragePeriod > 30)
                {
                    throw new FaultException(string.Format("{0}, MobileDataStoragePeriod should not be less than {1}  or greater than {2}", Messages.DataMigration_InvalidValue, 1, 30));
                }

                // Check if the provided date format exists in DateFormat Enum.
                bool isValidDateFormat = false;
                IList<string> dateFormatValuesAsList = new List<string>();

                foreach (DateFormat dateFormat in Enum.GetValues(typeof(DateFormat)))
                {
                    string dateFormatDescription = dateFormat.GetDescription();
                    if (locationsToChange.LocationPreference.DateFormat == dateFormatDescription)
                    {
                        isValidDateFormat = true;
                        break;
                    }
                    else
                    {
                        dateFormatValuesAsList.Add(dateFormatDescription);
                    }
                }

                if (!isValidDateFormat)
                {
                    string dateFormatValues = string.Join(", ", dateFormatValuesAsList);
                    throw new FaultException(string.Format("{0}, DateFormat should be {1} ", Messages.DataMigration_InvalidValue, dateFormatValues));
                }

                // Check whether City is in a valid state, Country 
                Locations locations = new Locations();

                if (locationsToChange.CountryId <= -1 && !string.IsNullOrEmpty(locationsToChange.CountryName))
                {
                    locationsToChange.CountryId = (int)locations.GetCountryId(locationsToChange.CountryName);
                }

                //// Checks City against Country and State
                if (!locations.CheckCityByCountryState(locationsToChange.CountryId, locationsToChange.StateId, locationsToChange.CityId))
                {
                    throw new FaultException(Messages.CityNotFoundInCountryState);
                }

                // Checks the Location Name
                if (locations.CheckLocationName(locationsToChange.LocationName, locationsToChange.LocationId))
                {
                    throw new FaultException(string.Format("{0}, Location is already present", Messages.DataMigration_InvalidValue));
                }

                // Add the full location object to list
                List<LocationMaster> updateLocations = new List<LocationMaster>();
                LocationMaster location = UpdateLocationDetailsLevelOne(locationsToChange);
                updateLocations.Add(location);

                // Updates the location with description.
                locations.UpdateLocationWithDescription(updateLocations, userId);

                result = true;
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.UpdateLevelOneLocation");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.UpdateLevelOneLocation");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Deletes the level one location.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToRemove">The locations to remove.</param>
        /// <returns> Return boolean value</returns>
        public bool DeleteLevelOneLocation(MessageDetail messageDetails, string language, LevelOneLocation locationsToRemove)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            bool result = false;
            bool flag = false;

            // Delete the Level one Location
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;
                organizationId = workFlowMaster.OrganizationId.Value;
                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                //// Validates the Session Timeout environment And  MobileDatastorage Period
                if (locationsToRemove.LocationPreference.SessionTimeout < 1 || locationsToRemove.LocationPreference.SessionTimeout > 24)
                {
                    throw new FaultException(string.Format("{0}, SessionTimeout should not be less than {1} or greater than {2}", Messages.DataMigration_InvalidValue, 1, 24));
                }

                if (locationsToRemove.LocationPreference.MobileDataStoragePeriod < 1 || locationsToRemove.LocationPreference.MobileDataStoragePeriod > 30)
                {
                    throw new FaultException(string.Format("{0}, MobileDataStoragePeriod should not be less than {1}  or greater than {2}", Messages.DataMigration_InvalidValue, 1, 30));
                }

                // Check if the provided date format exists in DateFormat Enum.
                bool isValidDateFormat = false;
                IList<string> dateFormatValuesAsList = new List<string>();

                foreach (DateFormat dateFormat in Enum.GetValues(typeof(DateFormat)))
                {
                    string dateFormatDescription = dateFormat.GetDescription();
                    if (locationsToRemove.LocationPreference.DateFormat == dateFormatDescription)
                    {
                        isValidDateFormat = true;
                        break;
                    }
                    else
                    {
                        dateFormatValuesAsList.Add(dateFormatDescription);
                    }
                }

                if (!isValidDateFormat)
                {
                    string dateFormatValues = string.Join(", ", dateFormatValuesAsList);
                    throw new FaultException(string.Format("{0}, DateFormat should be {1} ", Messages.DataMigration_InvalidValue, dateFormatValues));
                }

                Locations locations = new Locations();
                List<LocationMaster> locationIds = new List<LocationMaster>();
                List<TestPointMaster> testPointList = new List<TestPointMaster>();
                List<TestPlanMaster> testPlanList = new List<TestPlanMaster>();

                // Gets the location hierarchy.
                if (locationsToRemove.LocationId != 0)
                {
                    locationIds = locations.GetLocationHierarchy(organizationId, locationsToRemove.LocationId);
                    testPointList = locations.GetTestPointList(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                    testPlanList = locations.GetTestPlanList(organizationId, locationIds.Select(expressionOne => expressionOne.LocationId).ToList());
                }

                // Check the testpoint list and sample plan list has value
                if (testPointList.Count == 0 && testPlanList.Count == 0)
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }

                // if flag is true then only it ca be mapped with plant
                // Delete the location
                if (flag)
                {
                    LocationMaster location = LocationDetailsLevelOne(locationsToRemove);
                    locationIds.Add(location);
                    locations.DeleteLocationHierarchy(locationIds, organizationId);

                    // Assigns all locations.
                    locations.AssignAllLocations(locationIds, organizationId);

                    // Check if there are any deleted location and any data are associated with it
                    // If there are any then delete those data too
                    if (locationIds.Any())
                    {
                        int[] deletedLocationIds = locationIds.Select(l => l.LocationId).ToArray();

                        // Get TestPlan Ids
                        SamplePlan planObj = new SamplePlan();
                        List<int> planIds = planObj.GetTestPlanIds(organizationId, userId, deletedLocationIds);

                        if (planIds.Any())
                        {
                            planObj.DeleteSamplePlans(planIds.ToArray(), organizationId, userId);
                        }

                        // Get TestPoint Ids
                        TestPoint testPointObj = new TestPoint();
                        var testPointIds = testPointObj.GetTestPointIdsByLocation(organizationId, deletedLocationIds.ToList());
                        testPointObj.DeleteTestPoints(testPointIds, organizationId, userId);

                        // Delete Capacomments associated with Location
                        locations.DeleteCapaComment(locationIds, organizationId, userId);

                        // Delete Cleaning Variables
                        CustomParameter customParameter = new CustomParameter();
                        locations.DeleteCleaningVariables(deletedLocationIds.ToList(), organizationId, userId);
                        var testMethodIds = customParameter.GetAllTestTypes(organizationId, deletedLocationIds.ToList());

                        // Delete Test method
                        if (testMethodIds.Any())
                        {
                            List<int> testMethod = testMethodIds.Select(tt => Convert.ToInt32(tt.TestMethodId)).ToList();
                            customParameter.DeleteTestMethods(testMethod, userId, organizationId);
                        }

                        // Delete Luminomter
                        locations.DeleteLuminometerForLocation(locationIds, organizationId);

                        result = true;
                    }
                }
                else
                {
                    locations.DeleteLocationHierarchy(locationIds, organizationId);

                    // Assigns all locations.
                    locations.AssignAllLocations(locationIds, organizationId);

                    result = true;
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteLevelOneLocation");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteLevelOneLocation");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Gets the level name.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns> Return/get level name</returns>
        public List<LocationLevelModel> GetLevelName(MessageDetail messageDetails, string language)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                // Initializes the datacontext object
                List<LocationLevelModel> model = new List<LocationLevelModel>();

                Locations locs = new Locations();
                return LocationLevelEntityToModel(locs.GetLocationLevels(organizationId));
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Locations the Entity to model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns> Returns model</returns>
        private static List<LocationModel> LocationEntityToModel(List<LocationMaster> model)
        {
            return (from x in model.AsParallel()
                    select new LocationModel
                    {
                        OrganizationId = x.OrganizationId,
                        LocationId = x.LocationId,
                        LocationVersion = x.LocationVersion,
                        LocationName = x.LocationName,
                        text = x.LocationName,
                        Status = x.Status,
                        IsCurrent = x.IsCurrent,
                        Description = x.Description,
                        Notes = x.Notes,
                        Level = x.Level,
                        ParentLocationId = x.ParentLocationId,
                        LastEditDate = x.LastEditDate,
                        LastEditedBy = x.LastEditedBy,
                        CreatedDate = x.CreatedDate,
                        CreatedBy = x.CreatedBy,
                        CountryId = x.CountryId.GetValueOrDefault(),
                        CountryName = new Locations().GetCountryName(x.CountryId.GetValueOrDefault()),
                        StateId = x.StateId.GetValueOrDefault(),
                        CityId = x.CityId.GetValueOrDefault(),
                        TimeZone = new Locations().GetDisplayTimeZoneName(x.Timezone)
                    }).ToList();
        }

        /// <summary>
        /// Locations the Entity to model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>Return/model</returns>
        private static LocationModel LocationEntityToModel(LocationMaster location)
        {
            LocationModel model = new LocationModel();

            Tuple<string, string, string, bool> geoData = new Tuple<string, string, string, bool>("", "", "", false);
            if (location.ParentLocationId == 0 && location.CountryId.HasValue && location.StateId.HasValue && location.CityId.HasValue)
            {
                geoData = Locations.GetGeoNames(location.OrganizationId, location.LocationId, (short)location.CountryId, (int)location.StateId, (int)location.CityId);
            }

            model.OrganizationId = location.OrganizationId;
            model.LocationId = location.LocationId;
            model.LocationVersion = location.LocationVersion;
            model.LocationName = location.LocationName;
            model.text = location.LocationName;
            model.Status = location.Status;
            model.IsCurrent = location.IsCurrent;
            model.Description = location.Description;
            model.Notes = location.Notes;
            model.Level = location.Level;
            model.ParentLocationId = location.ParentLocationId;
            model.LastEditDate = location.LastEditDate;
            model.LastEditedBy = location.LastEditedBy;
            model.CreatedDate = location.CreatedDate;
            model.CreatedBy = location.CreatedBy;
            model.CountryId = location.CountryId.GetValueOrDefault();
            model.CountryName = geoData.Item1;
            model.StateId = location.StateId.GetValueOrDefault();
            model.StateName = geoData.Item2;
            model.CityId = location.CityId.GetValueOrDefault();
            model.CityName = geoData.Item3;
            model.isPlantNameSystemGenerated = geoData.Item4;
            model.TimeZone = new Locations().GetDisplayTimeZoneName(location.Timezone);

            if (location.ParentLocationId == 0 && location.LocationPreference != null)
            {
                LocationPreferenceModel preferenceModel = new LocationPreferenceModel
                {
                    OrganizationId = location.OrganizationId,
                    LocationId = location.LocationId,
                    DateFormat = location.LocationPreference.DateFormat,
                    NumberFormat = location.LocationPreference.NumberFormat.HasValue ? location.LocationPreference.NumberFormat.Value : (short)3,
                    TemperatureUnit = location.LocationPreference.TemperatureUnit,
                    SessionTimeout = location.LocationPreference.SessionTimeout.HasValue ? location.LocationPreference.SessionTimeout.Value : 1,
                    IsMilitaryTime = location.LocationPreference.IsMilitaryTime.GetValueOrDefault(),
                    RequirePasswordForDevice = location.LocationPreference.RequirePasswordForDevice,
                    MobileDataStoragePeriod = location.LocationPreference.MobileDataStoragePeriod
                };
                model.LocationPreference = preferenceModel;
            }

            return model;
        }

        /// <summary>
        /// Reports the location entity to model.
        /// </summary>
        /// <param name="locations">The locations.</param>
        /// <returns> get the report locations</returns>
        private static List<LocationModel> ReportLocationEntityToModel(List<ReportLocationMappingViewModel> locations)
        {
            List<LocationModel> locationsForReport = new List<LocationModel>();

            foreach (ReportLocationMappingViewModel locationentity in locations)
            {
                LocationModel locationModel = new LocationModel();
                locationModel.LocationId = locationentity.LocationId;
                locationModel.LocationVersion = locationentity.LocationVersion;
                locationModel.LocationName = locationentity.LocationName;
                locationModel.text = locationentity.LocationName;
                locationModel.ParentLocationId = locationentity.ParentLocationId;
                locationModel.LocationTestPointCount = locationentity.LocationTestPointCount;
                locationModel.CreatedDate = locationentity.CreatedDate;
                locationModel.IsSelected = locationentity.IsSelected;
                locationsForReport.Add(locationModel);
            }

            return locationsForReport;
        }

        /// <summary>
        /// Locations the model to entity.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns> Returns location entity</returns>
        private static LocationMaster LocationModelToEntity(LocationModel location)
        {
            Locations locations = new Locations();

            string timezoneId = locations.GetTimeZone(location.TimeZone);
            short? countryId = locations.GetCountryId(location.CountryName);

            // Form the Location entity object
            LocationMaster model = new LocationMaster()
            {
                OrganizationId = organizationId,
                LocationId = location.LocationId,
                LocationVersion = locationVersion,
                LocationName = location.LocationName,
                Status = location.Status,
                IsCurrent = isCurrent,
                Description = location.Description,
                Notes = location.Notes,
                Level = location.Level,
                ParentLocationId = location.ParentLocationId,
                LastEditDate = DateTime.UtcNow,
                LastEditedBy = userId,
                CreatedDate = location.CreatedDate,
                CreatedBy = userId,
                CountryId = countryId,
                Timezone = timezoneId,
                StateId = location.StateId,
                CityId = location.CityId
            };

            if (location.ParentLocationId == 0 && location.LocationPreference != null)
            {
                LocationPreference locationPreference = new LocationPreference()
                {
                    OrganizationId = organizationId,
                    LocationId = location.LocationPreference.LocationId,
                    DateFormat = location.LocationPreference.DateFormat,
                    NumberFormat = location.LocationPreference.NumberFormat,
                    TemperatureUnit = location.LocationPreference.TemperatureUnit,
                    IsMilitaryTime = location.LocationPreference.IsMilitaryTime,
                    SessionTimeout = location.LocationPreference.SessionTimeout,
                    RequirePasswordForDevice = location.LocationPreference.RequirePasswordForDevice,
                    MobileDataStoragePeriod = location.LocationPreference.MobileDataStoragePeriod
                };

                model.LocationPreference = locationPreference;
            }

            return model;
        }

        /// <summary>
        /// Locations the details level one.
        /// </summary>
        /// <param name="locationsToSave">The locations to save.</param>
        /// <returns> return location model</returns>
        private static LocationMaster LocationDetailsLevelOne(LevelOneLocation locationsToSave)
        {
            Locations locations = new Locations();
            string timezoneId = locations.GetTimeZone(locationsToSave.TimeZone);
            short? countryId = locations.GetCountryId(locationsToSave.CountryName);
            // Form the Location entity object
            LocationMaster model = new LocationMaster()
            {
                OrganizationId = organizationId,
                LocationId = locationsToSave.LocationId,
                LocationVersion = locationVersion,
                LocationName = locationsToSave.LocationName,
                Status = locationsToSave.Status,
                IsCurrent = isCurrent,
                Description = locationsToSave.Description,
                Notes = locationsToSave.Notes,
                Level = locationsToSave.Level,
                ParentLocationId = locationsToSave.ParentLocationId,
                LastEditDate = DateTime.UtcNow,
                LastEditedBy = userId,
                CreatedDate = locationsToSave.CreatedDate,
                CreatedBy = userId,
                CountryId = countryId,
                Timezone = timezoneId,
                StateId = locationsToSave.StateId,
                CityId = locationsToSave.CityId
            };

            if (locationsToSave.ParentLocationId == 0 && locationsToSave.LocationPreference != null)
            {
                LocationPreference locationPreference = new LocationPreference()
                {
                    OrganizationId = organizationId,
                    LocationId = locationsToSave.LocationPreference.LocationId,
                    DateFormat = locationsToSave.LocationPreference.DateFormat,
                    NumberFormat = locationsToSave.LocationPreference.NumberFormat,
                    TemperatureUnit = locationsToSave.LocationPreference.TemperatureUnit,
                    IsMilitaryTime = locationsToSave.LocationPreference.IsMilitaryTime,
                    SessionTimeout = locationsToSave.LocationPreference.SessionTimeout,
                    RequirePasswordForDevice = locationsToSave.LocationPreference.RequirePasswordForDevice,
                    MobileDataStoragePeriod = locationsToSave.LocationPreference.MobileDataStoragePeriod
                };

                model.LocationPreference = locationPreference;
            }

            return model;
        }

        /// <summary>
        /// Locations the details for update level one.
        /// </summary>
        /// <param name="locationToChange">The location to change.</param>
        /// <returns> update location level one</returns>
        private static LocationMaster UpdateLocationDetailsLevelOne(LevelOneLocation locationToChange)
        {
            Locations locations = new Locations();
            string timezoneId = locations.GetTimeZone(locationToChange.TimeZone);
            short? countryId = locations.GetCountryId(locationToChange.CountryName);

            // Form the Location entity object
            LocationMaster model = new LocationMaster()
            {
                OrganizationId = organizationId,
                LocationId = locationToChange.LocationId,
                LocationVersion = locationVersion,
                LocationName = locationToChange.LocationName,
                Status = locationToChange.Status,
                IsCurrent = isCurrent,
                Description = locationToChange.Description,
                Notes = locationToChange.Notes,
                Level = locationToChange.Level,
                ParentLocationId = locationToChange.ParentLocationId,
                LastEditDate = DateTime.UtcNow,
                LastEditedBy = userId,
                CreatedDate = locationToChange.CreatedDate,
                CreatedBy = userId,
                CountryId = countryId,
                Timezone = timezoneId,
                StateId = locationToChange.StateId,
                CityId = locationToChange.CityId
            };

            if (locationToChange.ParentLocationId == 0 && locationToChange.LocationPreference != null)
            {
                LocationPreference locationPreference = new LocationPreference()
                {
                    OrganizationId = organizationId,
                    LocationId = locationToChange.LocationPreference.LocationId,
                    DateFormat = locationToChange.LocationPreference.DateFormat,
                    NumberFormat = locationToChange.LocationPreference.NumberFormat,
                    TemperatureUnit = locationToChange.LocationPreference.TemperatureUnit,
                    IsMilitaryTime = locationToChange.LocationPreference.IsMilitaryTime,
                    SessionTimeout = locationToChange.LocationPreference.SessionTimeout,
                    RequirePasswordForDevice = locationToChange.LocationPreference.RequirePasswordForDevice,
                    MobileDataStoragePeriod = locationToChange.LocationPreference.MobileDataStoragePeriod
                };

                model.LocationPreference = locationPreference;
            }

            return model;
        }

        /// <summary>
        /// Locations the level entity to model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns> get location level model</returns>
        private static List<LocationLevelModel> LocationLevelEntityToModel(List<LocationLevelMaster> model)
        {
            List<LocationLevelModel> locationLevels = new List<LocationLevelModel>();

            foreach (var level in model)
            {
                LocationLevelModel newLevel = new LocationLevelModel();
                newLevel.OrganizationId = level.OrganizationId;
                newLevel.LevelId = level.LevelId;
                newLevel.LevelName = level.LevelName;
                newLevel.Order = level.Order;
                newLevel.CreatedBy = level.CreatedBy;
                newLevel.CreatedDate = level.CreatedDate;
                newLevel.EditedBy = level.EditedBy;
                newLevel.EditedDate = level.EditedDate;
                locationLevels.Add(newLevel);
            }

            return locationLevels;
        }

        /// <summary>
        /// Locations the level model to entity.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="userId">The user id.</param>
        /// <returns> Return location level model</returns>
        private static LocationLevelMaster LocationLevelModelToEntity(LocationLevelModel level, int userId)
        {
            LocationLevelMaster model = new LocationLevelMaster()
            {
                OrganizationId = level.OrganizationId,
                LevelId = (short)level.LevelId,
                LevelName = level.LevelName,
                Order = level.Order,
                CreatedBy = userId,
                CreatedDate = DateTime.Now,
                EditedBy = userId,
                EditedDate = DateTime.Now
            };

            return model;
        }

        /// <summary>
        /// Gets the user wise location detail.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>The locations.</returns>
        public List<LocationModel> GetUserwiseLocationDetail(MessageDetail messageDetails, string language)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            KeyValueExtractor.SetLocaleInformation(language);
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                // Initializes the datacontext object
                List<LocationModel> model = new List<LocationModel>();

                Locations locations = new Locations();

                string unspecified = Messages.DataMigration_Unspecified;

                return LocationEntityToModel(locations.GetLocationsUserwise(organizationId, userId, unspecified));
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetUserwiseLocationDetail");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetUserwiseLocationDetail");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Gets the level one name.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns> levelOne name</returns>
        public string GetLevelOneName(MessageDetail messageDetails, string language)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Get Level one Name
                return new Locations().GetLevelOneName(organizationId);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Gets the level one locations assigned to user.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>Get levelOne locations</returns>
        public List<KeyValuePair<int, string>> GetLevelOneLocationsAssignedToUser(MessageDetail messageDetails, string language)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                return new Locations().GetLevelOneLocationsAssignedToUser(organizationId, userId);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Gets the level one locations assigned to user.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="organizationid">The organizationid</param>
        /// <param name="userid">The userid</param>
        /// <returns>Get levelOne locations</returns>
        public List<KeyValuePair<int, string>> GetLevelOneLocationsAssignedByUserId(MessageDetail messageDetails, string language, int organizationid, int userid)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = userid;

                return new Locations().GetLevelOneLocationsAssignedToUser(organizationId, userId);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Saves the global location filter.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="selectedLocations">The selected locations.</param>
        /// <param name="IsSelectNone">if set to <c>true</c> [is select none].</param>
        /// <returns> global location filter</returns>
        public bool SaveGlobalLocationFilter(MessageDetail messageDetails, string language, List<int> selectedLocations, bool IsSelectNone)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;
                return new Locations().SaveGlobalLocationFilter(userId, selectedLocations);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.SaveGlobalLocationFilter");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.SaveGlobalLocationFilter");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return false;
        }

        /// <summary>
        /// Gets the country time zone by facility.
        /// </summary>
        /// <param name="facilityId">The facility id.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <returns> there will be multiple return values</returns>
        public Tuple<string, string, string, string> GetCountryTimeZoneByFacility(int facilityId, MessageDetail messageDetails)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;

            Tuple<string, string, string, string> getData = new Tuple<string, string, string, string>("", "", "", "");
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Gets node wise get parent details
                getData = new Locations().GetCountryTimeZoneByFacility(organizationId, facilityId);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return getData;
        }

        /// <summary>
        /// Gets the location hierarchy.
        /// </summary>
        /// <param name="locationPlantArray">The location plant array.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <returns>location hierarchy</returns>
        public List<int> GetLocationHierarchy(string locationPlantArray, MessageDetail messageDetails)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            List<int> locationIds = new List<int>();
            int[] LocationPlantArray = string.IsNullOrWhiteSpace(locationPlantArray) ? null : locationPlantArray.Split(',').Select(x => Convert.ToInt32(x)).ToArray();
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Returns the location hierarchy
                locationIds = new Locations().GetLocationHierarchy(organizationId, LocationPlantArray);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetLevelOneLocationsAssignedToUser");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return locationIds;
        }

        public string GetCountryName(MessageDetail messageDetails, string language, int countryId)
        {
            short statusCode = 0;
            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                return new Locations().GetCountryName(countryId);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetCountryName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetCountryName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();
                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        public string GetDisplayTimeZoneName(MessageDetail messageDetails, string language, string timeZone)
        {
            // Scan the code
            short statusCode = 0;
            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                Locations locations = new Locations();
                return locations.GetDisplayTimeZoneName(timeZone);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetDisplayTimeZoneName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetDisplayTimeZoneName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        public string GetSuggestedPlantName(MessageDetail messageDetails, string language, int stateId, int cityId)
        {
            // Scan the code
            short statusCode = 0;
            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                Locations locations = new Locations();
                if (cityId == 0)
                {
                    return locations.GetSuggestedPlantName(stateId);
                }
                else
                {
                    return locations.GetSuggestedPlantName(stateId, cityId);
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetDisplayTimeZoneName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetDisplayTimeZoneName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Check whether Plant Name exists for a given Plant State City combination
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="plantid">plant id </param>
        /// <param name="plantName">plant state combination.</param>
        /// <returns>isValidPlantName</returns>
        public bool isValidPlantName(MessageDetail messageDetails, string language, int plantId, string plantName)
        {
            // Scan the code
            short statusCode = 0;
            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                Locations locations = new Locations();
                return locations.isValidPlantName(organizationId, plantId, plantName);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.isValidPlantName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.isValidPlantName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return false;
        }

        /// <summary>
        /// Gets the plant data.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="plantId">The plant id</param>
        /// <returns>Location</returns>
        public LocationModel GetPlantData(MessageDetail messageDetails, string language, int plantId)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;
                // Initializes the datacontext object
                LocationModel locationModel = new LocationModel();

                Locations locations = new Locations();
                return LocationEntityToModel(locations.GetPlantData(organizationId, plantId));
            }
            catch (FaultException exception)
            {
                // Logs the exception and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetPlantData");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetPlantData");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Gets the Plant User Preference for Luminometer Pin.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationId">The Organization Id</param>
        /// <param name="plantIds">The Plant IDs 2,3</param>
        /// <returns>Luminometer Pin</returns>
        public int GetPlantUserPreferenceForLuminometerPin(MessageDetail messageDetails, int organizationId, int[] plantIds)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                return new Locations().GetPlantUserPreferenceForLuminometerPin(organizationId, plantIds);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetPlantUserPreferenceForLuminometerPin");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetPlantUserPreferenceForLuminometerPin");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return 0;
        }

        /// <summary>
        /// Check the mapping of the facility with the luminometer.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="locationId">The location id.</param>
        /// <returns>True if the facility is mapped with a luminometer</returns>
        public bool CheckMappingWithLuminometer(MessageDetail messageDetails, int locationId)
        {
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            bool result = false;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                result = new Locations().isMappedWithLuminometer(organizationId, locationId);
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetDisplayTimeZoneName");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.GetDisplayTimeZoneName");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Check whether the facility is a middle level/level one facility
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="LocationId">The Location Id which to be checked</param>
        /// <returns>Returns true/false</returns>
        public bool CheckFacilityIsMiddleLevel(MessageDetail messageDetails, string language, int LocationId)
        {
            Locations locations = new Locations();
            // Scan the code
            short statusCode = 0;

            string exceptionMessage = string.Empty;

            string organizationName = string.Empty;
            bool result = false;
            // Check Levels
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Assigns the organization name
                organizationName = workFlowMaster.OrganizationName;

                // Sets locale and organization name for logging
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Locale", language },
                    { "OrganizationName", organizationName }
                };

                // Sets the organization
                organizationId = workFlowMaster.OrganizationId.Value;

                // Sets the user id
                userId = workFlowMaster.UserId.Value;

                // To check the LocationId!=0
                if (LocationId != 0)
                {
                    result = locations.CheckFacilityIsMiddleLevel(organizationId, LocationId);
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.TestPointPlanCheck");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.TestPointPlanCheck");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue(string.Empty);
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Adds the Level.
        /// </summary>
        /// <param name="LevelName">Name of the level.</param>
        /// <returns>Added confirmation (True of false</returns>
        public bool AddLevel(MessageDetail messageDetails, string LevelName)
        {
            string organizationName = string.Empty;
            string exceptionMessage = string.Empty;
            bool isAdded = false;
            short statusCode = 0;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                if (LevelName.Length > 15)
                {
                    exceptionMessage = string.Format("{0}, more than 15 characters are not allowed for LevelName", Messages.DataMigration_InvalidValue);
                }
                else
                {
                    LocationLevelModel info = new LocationLevelModel();
                    info.LevelName = LevelName;
                    organizationName = workFlowMaster.OrganizationName;
                    organizationId = workFlowMaster.OrganizationId.Value;
                    userId = workFlowMaster.UserId.Value;
                    info.OrganizationId = organizationId;
                    info.Order = 1;
                    info.CreatedBy = userId;
                    info.CreatedDate = DateTime.UtcNow;
                    info.EditedBy = userId;
                    info.EditedDate = DateTime.UtcNow;
                    int addResponse = new Locations().AddLevelDetails(info);

                    if (addResponse == 1)
                    {
                        isAdded = false;
                        exceptionMessage = string.Format("{0},more than 5 Levels are not allowed ", Messages.DataMigration_InvalidValue);
                    }
                    else if (addResponse == 2)
                    {
                        isAdded = false;
                        exceptionMessage = string.Format("{0}, LevelName already exists, could not add the Level", Messages.DataMigration_InvalidValue);
                    }
                    else if (addResponse == 3)
                    {
                        isAdded = true;
                    }
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.AddLevel");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.AddLevel");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isAdded;
        }

        /// <summary>
        /// Updates the Level.
        /// </summary>
        /// <param name="LevelId">The level identifier.</param>
        /// <param name="LevelName">Name of the level.</param>
        /// <returns>Updated confirmation (True or false)</returns>
        public bool UpdateLevel(MessageDetail messageDetails, short LevelId, string LevelName)
        {
            bool isUpdated = false;
            string organizationName = string.Empty;
            string exceptionMessage = string.Empty;
            int updatedSuccess = 0;
            short statusCode = 0;
            try
            {
                if (LevelName.Length > 15)
                {
                    exceptionMessage = string.Format("{0}, more than 15 characters are not allowed for the LevelName", Messages.DataMigration_InvalidValue);
                }
                else
                {
                    // Check the workflow
                    CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                    // Get workflow details
                    WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                    // Check if workflow masters data is valid
                    if (workFlowMaster == null)
                    {
                        statusCode = 604;
                        throw new FaultException("Provided workflow id not exist.");
                    }

                    if ((LevelId > 1) && !string.IsNullOrEmpty(LevelName))
                    {
                        organizationName = workFlowMaster.OrganizationName;
                        organizationId = workFlowMaster.OrganizationId.Value;

                        userId = workFlowMaster.UserId.Value;
                        updatedSuccess = new Locations().UpdateLevelDetails(LevelId, LevelName, userId, organizationId);

                        if (updatedSuccess == 1)
                        {
                            statusCode = 400;
                            ResourceManager resourceManager = new ResourceManager();
                            exceptionMessage = resourceManager.GetResourceKeyValue("Invalid_Level_Id_Validation");
                        }
                        else if (updatedSuccess == 2)
                        {
                            statusCode = 400;
                            ResourceManager resourceManager = new ResourceManager();
                            exceptionMessage = resourceManager.GetResourceKeyValue("LevelName_Validation");
                        }
                        else if (updatedSuccess == 3)
                        {
                            isUpdated = true;
                        }
                    }
                    else
                    {
                        statusCode = 400;
                        throw new FaultException("Invalid Request");
                    }
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.UpdateLevel");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.UpdateLevel");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isUpdated;
        }

        /// <summary>
        /// Deletes the Level.
        /// </summary>
        /// <param name="LevelId">The level identifier.</param>
        /// <returns>Deleted confirmation (True or false)</returns>
        public bool DeleteLevel(MessageDetail messageDetails, short LevelId)
        {
            bool isDeleted = false;
            string organizationName = string.Empty;
            string exceptionMessage = string.Empty;
            short statusCode = 0;
            int deleteSuccess = 0;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                if (LevelId > 1)
                {
                    organizationName = workFlowMaster.OrganizationName;
                    organizationId = workFlowMaster.OrganizationId.Value;

                    userId = workFlowMaster.UserId.Value;
                    deleteSuccess = new Locations().DeleteLevelDetails(LevelId, userId, organizationId);

                    if (deleteSuccess == 1)
                    {
                        exceptionMessage = string.Format("{0}, Invalid level Id ", Messages.DataMigration_InvalidValue);
                    }
                    else if (deleteSuccess == 2)
                    {
                        ResourceManager resourceManager = new ResourceManager();
                        exceptionMessage = resourceManager.GetResourceKeyValue("DeleteLevel_Testpoint_Validation");
                    }
                    else if (deleteSuccess == 3)
                    {
                        isDeleted = true;
                    }
                }
                else
                {
                    statusCode = 400;
                    ResourceManager resourceManager = new ResourceManager();
                    exceptionMessage = resourceManager.GetResourceKeyValue("LevelOne_Deletion_Validation");
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteLevel");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteLevel");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isDeleted;
        }

        /// <summary>
        /// Adds the Facility.
        /// </summary>
        /// <param name="ParentLocationId">The parent location identifier.</param>
        /// <param name="LocationName">Name of the location.</param>
        /// <returns>Added confirmation (True of false</returns>
        public bool AddFacility(MessageDetail messageDetails, int ParentLocationId, string LocationName)
        {
            string organizationName = string.Empty;
            string exceptionMessage = string.Empty;
            bool isAdded = false;
            short statusCode = 0;
            int addSuccess = 0;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                if (!string.IsNullOrEmpty(LocationName))
                {
                    if (LocationName.Length > 50)
                    {
                        exceptionMessage = string.Format("{0}, more than 50 characters are not allowed for FacilityName", Messages.DataMigration_InvalidValue);
                    }
                    else
                    {
                        organizationName = workFlowMaster.OrganizationName;
                        organizationId = workFlowMaster.OrganizationId.Value;

                        userId = workFlowMaster.UserId.Value;
                        addSuccess = new Locations().AddFacilityDetails(organizationId, userId, ParentLocationId, LocationName);
                        if (addSuccess == 0)
                        {
                            isAdded = false;
                            exceptionMessage = string.Format("{0}, Invalid Parent Location Id", Messages.DataMigration_InvalidValue);
                        }
                        else if (addSuccess == 1)
                        {
                            isAdded = false;
                            exceptionMessage = string.Format("{0}, Invalid Location Id", Messages.DataMigration_InvalidValue);
                        }
                        else if (addSuccess == 2)
                        {
                            isAdded = false;
                            exceptionMessage = string.Format("{0}, Level not exists, could not add the Facility", Messages.DataMigration_InvalidValue);
                        }
                        else
                        {
                            isAdded = true;
                        }
                    }
                }
                else
                {
                    statusCode = 400;
                    ResourceManager resourceManager = new ResourceManager();
                    exceptionMessage = resourceManager.GetResourceKeyValue("Facility_Name_Validation");
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.AddFacility");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.AddFacility");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isAdded;
        }

        /// <summary>
        /// Updates the Facility.
        /// </summary>
        /// <param name="LocationId">The location identifier.</param>
        /// <param name="LocationName">Name of the location.</param>
        /// <returns>Updated confirmation (True or false)</returns>
        public bool UpdateFacility(MessageDetail messageDetails, int LocationId, string LocationName)
        {

            string organizationName = string.Empty;
            string exceptionMessage = string.Empty;
            bool isUpdated = false;
            short statusCode = 0;
            int updateSuccess = 0;
            try
            {
                if (LocationName.Length > 50)
                {
                    exceptionMessage = string.Format("{0}, more than 50 characters are not allowed for the FacilityName", Messages.DataMigration_InvalidValue);
                }
                else
                {
                    // Check the workflow
                    CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                    // Get workflow details
                    WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                    // Check if workflow masters data is valid
                    if (workFlowMaster == null)
                    {
                        statusCode = 604;
                        throw new FaultException("Provided workflow id not exist.");
                    }

                    organizationName = workFlowMaster.OrganizationName;
                    organizationId = workFlowMaster.OrganizationId.Value;

                    userId = workFlowMaster.UserId.Value;
                    if (!string.IsNullOrEmpty(LocationName))
                    {
                        updateSuccess = new Locations().UpdateFacilityDetails(userId, LocationId, LocationName) ? 1 : 0;

                        if (updateSuccess == 1)
                        {
                            statusCode = 400;
                            ResourceManager resourceManager = new ResourceManager();
                            exceptionMessage = resourceManager.GetResourceKeyValue("Facility_Validation_LevelOneLoc");
                        }
                        else if (updateSuccess == 2)
                        {
                            statusCode = 400;
                            ResourceManager resourceManager = new ResourceManager();
                            exceptionMessage = resourceManager.GetResourceKeyValue("Facility_Deleted_Validation");
                        }
                        else if (updateSuccess == 3)
                        {
                            statusCode = 400;
                            ResourceManager resourceManager = new ResourceManager();
                            exceptionMessage = resourceManager.GetResourceKeyValue("Facility_Not_Exist_Validation");
                        }
                        else
                        {
                            isUpdated = true;
                        }
                    }
                    else
                    {
                        statusCode = 400;
                        ResourceManager resourceManager = new ResourceManager();
                        exceptionMessage = resourceManager.GetResourceKeyValue("Facility_Name_Validation");
                    }
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.UpdateFacility");
            }
            catch (Exception exception)
            {
                //Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.UpdateFacility");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isUpdated;
        }

        /// <summary>
        /// Deletes the Facility.
        /// </summary>
        /// <param name="LocationId">The location identifier.</param>
        /// <returns>Updated confirmation (True or false)</returns>
        public bool DeleteFacility(MessageDetail messageDetails, int LocationId)
        {
            bool isDeleted = false;
            string organizationName = string.Empty;
            string exceptionMessage = string.Empty;
            short statusCode = 0;
            try
            {
                // Check the workflow
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                // Get workflow details
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // Check if workflow masters data is valid
                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationName = workFlowMaster.OrganizationName;
                organizationId = workFlowMaster.OrganizationId.Value;

                userId = workFlowMaster.UserId.Value;

                Locations l1Check = new Locations();
                List<LocationMaster> locationIds = new List<LocationMaster>();

                // To check the LocationIds
                if (l1Check.CheckLevelOneLocation(LocationId))
                {
                    statusCode = 400;
                    ResourceManager resourceManager = new ResourceManager();
                    exceptionMessage = resourceManager.GetResourceKeyValue("Facility_Deletion_Validation");
                }
                else
                {
                    locationIds = l1Check.GetLocationHierarchy(organizationId, LocationId);
                    isDeleted = l1Check.CheckTestPtAndSamplePlanAssociatedWithLocIdAndDeleteIt(organizationId, userId, locationIds);
                }
            }
            catch (FaultException exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteFacility");
            }
            catch (Exception exception)
            {
                // Logs the expeption and get message
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "LocationService.DeleteFacility");

                // Check if the exception massege is not empty
                if (string.IsNullOrEmpty(this.exceptionMessage))
                {
                    // Initializes the Resource Manager
                    ResourceManager resourceManager = new ResourceManager();

                    // Assigns the generic message
                    exceptionMessage = resourceManager.GetResourceKeyValue("GenericExceptionMessage");
                }
            }

            // Check if message is not empty
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isDeleted;
        }
    }
}
