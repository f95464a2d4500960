namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of LocationService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface ILocationService
    {
        /// <summary>
        /// Gets the location detail.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>The locations.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<LocationModel> GetLocationDetail(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get locations for report
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<LocationModel> GetLocationsForReport(MessageDetail messageDetails, string language);

        /// <summary>
        /// Checks the test point plan.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="deletedLocationId">The deleted location id.</param>
        /// <param name="origEditLocationsOfLevel">The Original Locations of the Level being Edited.</param>
        /// <returns>Returns test point plan</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool TestPointPlanCheck(MessageDetail messageDetails, string language, int deletedLocationId, List<LocationModel> origEditLocationsOfLevel);

        /// <summary>
        /// Checks the data association for level one.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="deletedLocationId">The deleted location id.</param>
        /// <returns>Check the data association for level one.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool CheckDataAssociationForLevelOne(MessageDetail messageDetails, string language, int deletedLocationId);

        /// <summary>
        /// Saves the location hierarchy.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToSave">The locations to save.</param>
        /// <returns>Returns true/false</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SaveLocationHierarchy(MessageDetail messageDetails, string language, List<LocationModel> locationsToSave, List<LocationLevelModel> levelHierarchy, List<LocationLevelAuditModel> levelAuditTrack);

        /// <summary>
        /// Deletes the mid or last level facility.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToDelete">The locations to delete.</param>
        /// <returns> Return boolean value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteMidOrLastLevelFacility(MessageDetail messageDetails, string language, List<LocationModel> locationsToDelete);

        /// <summary>
        /// Adds the level one location.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToSave">The locations to save.</param>
        /// <returns> Return boolean value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool AddLevelOneLocation(MessageDetail messageDetails, string language, LevelOneLocation locationsToSave);

        /// <summary>
        /// Updates the level one location.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToChange">The locations to change.</param>
        /// <returns> Return boolean value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateLevelOneLocation(MessageDetail messageDetails, string language, LevelOneLocation locationsToChange);

        /// <summary>
        /// Deletes the level one location.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationsToRemove">The locations to remove.</param>
        /// <returns> Return boolean value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteLevelOneLocation(MessageDetail messageDetails, string language, LevelOneLocation locationsToRemove);

        /// <summary>
        /// Gets the level name.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns> Return/get level name</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<LocationLevelModel> GetLevelName(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the user wise location detail.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>The locations.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<LocationModel> GetUserwiseLocationDetail(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the level one name.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns> levelOne name</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetLevelOneName(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the level one locations assigned to user.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>Get levelOne locations</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetLevelOneLocationsAssignedToUser(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the level one locations assigned to user.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="organizationid">The organizationid</param>
        /// <param name="userid">The userid</param>
        /// <returns>Get levelOne locations</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetLevelOneLocationsAssignedByUserId(MessageDetail messageDetails, string language, int organizationid, int userid);

        /// <summary>
        /// Saves the global location filter.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="selectedLocations">The selected locations.</param>
        /// <param name="IsSelectNone">if set to <c>true</c> [is select none].</param>
        /// <returns> global location filter</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SaveGlobalLocationFilter(MessageDetail messageDetails, string language, List<int> selectedLocations, bool IsSelectNone);

        /// <summary>
        /// Gets the country time zone by facility.
        /// </summary>
        /// <param name="facilityId">The facility id.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <returns> there will be multiple return values</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<string, string, string, string> GetCountryTimeZoneByFacility(int facilityId, MessageDetail messageDetails);

        /// <summary>
        /// Gets the location hierarchy.
        /// </summary>
        /// <param name="locationPlantArray">The location plant array.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <returns>location hierarchy</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetLocationHierarchy(string locationPlantArray, MessageDetail messageDetails);

        /// <summary>
        /// Get country name
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetCountryName(MessageDetail messageDetails, string language, int countryId);

        /// <summary>
        /// Get display time zone name
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetDisplayTimeZoneName(MessageDetail messageDetails, string language, string timeZone);

        /// <summary>
        /// Get suggested plant name
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetSuggestedPlantName(MessageDetail messageDetails, string language, int stateId, int cityId);

        /// <summary>
        /// Check whether Plant Name exists for a given Plant State City combination
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="plantid">plant id </param>
        /// <param name="plantName">plant state combination.</param>
        /// <returns>isValidPlantName</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool isValidPlantName(MessageDetail messageDetails, string language, int plantId, string plantName);

        /// <summary>
        /// Gets the plant data.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="plantId">The plant id</param>
        /// <returns>Location</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        LocationModel GetPlantData(MessageDetail messageDetails, string language, int plantId);

        /// <summary>
        /// Gets the Plant User Preference for Luminometer Pin.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationId">The Organization Id</param>
        /// <param name="plantIds">The Plant IDs 2,3</param>
        /// <returns>Luminometer Pin</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        int GetPlantUserPreferenceForLuminometerPin(MessageDetail messageDetails, int organizationId, int[] plantIds);

        /// <summary>
        /// Check the mapping of the facility with the luminometer.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="locationId">The location id.</param>
        /// <returns>True if the facility is mapped with a luminometer</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool CheckMappingWithLuminometer(MessageDetail messageDetails, int locationId);

        /// <summary>
        /// Check whether the facility is a middle level/level one facility
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="LocationId">The Location Id which to be checked</param>
        /// <returns>Returns true/false</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool CheckFacilityIsMiddleLevel(MessageDetail messageDetails, string language, int LocationId);

        /// <summary>
        /// Adds the Level.
        /// </summary>
        /// <param name="LevelName">Name of the level.</param>
        /// <returns>Added confirmation (True of false</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool AddLevel(MessageDetail messageDetails, string LevelName);

        /// <summary>
        /// Updates the Level.
        /// </summary>
        /// <param name="LevelId">The level identifier.</param>
        /// <param name="LevelName">Name of the level.</param>
        /// <returns>Updated confirmation (True or false)</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateLevel(MessageDetail messageDetails, short LevelId, string LevelName);

        /// <summary>
        /// Deletes the Level.
        /// </summary>
        /// <param name="LevelId">The level identifier.</param>
        /// <returns>Deleted confirmation (True or false)</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteLevel(MessageDetail messageDetails, short LevelId);

        /// <summary>
        /// Adds the Facility.
        /// </summary>
        /// <param name="ParentLocationId">The parent location identifier.</param>
        /// <param name="LocationName">Name of the location.</param>
        /// <returns>Added confirmation (True of false</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool AddFacility(MessageDetail messageDetails, int ParentLocationId, string LocationName);

        /// <summary>
        /// Updates the Facility.
        /// </summary>
        /// <param name="LocationId">The location identifier.</param>
        /// <param name="LocationName">Name of the location.</param>
        /// <returns>Updated confirmation (True or false)</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateFacility(MessageDetail messageDetails, int LocationId, string LocationName);

        /// <summary>
        /// Deletes the Facility.
        /// </summary>
        /// <param name="LocationId">The location identifier.</param>
        /// <returns>Updated confirmation (True or false)</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteFacility(MessageDetail messageDetails, int LocationId);
    }
}
