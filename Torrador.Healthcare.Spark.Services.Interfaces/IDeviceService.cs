namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of DeviceService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IDeviceService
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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MessageDetail UpdateDeviceSyncDetail(MessageDetail messageDetails, string language, short syncMode, string syncManagerIdentifier, int syncBy = 0);

        /// <summary>
        /// This Method is used to RegisterDevice
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="deviceDetail">Device Details</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns the Modify Message Details</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MessageDetail RegisterDevice(MessageDetail messageDetails, LuminometerModel deviceDetail, string language);

        /// <summary>
        /// This Method is used to GetDatabaseId
        /// </summary>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Database Id</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetDatabaseId(string language);

        /// <summary>
        ///  GetLuminometerDetails
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <returns>Returns list of luminometer</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<LuminometerModel> GetLuminometerDetails(MessageDetail messageDetails, string language, string timezoneName);

        /// <summary>
        /// GetLuminometerData
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="luminometerSerialNumber">LuminometerSerialNumber</param>
        /// <param name="language">culture Information</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns luminometer data</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        LuminometerDetailsModel GetLuminometerData(MessageDetail messageDetails, string luminometerSerialNumber, string language, string timezoneName, List<int> locationFilterId);

        /// <summary>
        /// This Method is used to UpdateLuminometerDetails
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="luminometer">Luminometer</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns Luminometer Model</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        LuminometerDetailsModel UpdateLuminometerDetails(MessageDetail messageDetails, string language, LuminometerModel luminometer, List<int> locationFilterId);

        /// <summary>
        /// This Method is used to AddLuminometerDetails
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="luminometer">Luminometer</param>
        /// <returns>Returns status code</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        short AddLuminometerDetails(MessageDetail messageDetails, string language, LuminometerModel luminometer);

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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        SoftwareInformationModel CheckSoftwareUpdate(MessageDetail messageDetails, string currentFirmwareVersion, string currentSoftwareVersion, string currentOSVersion, string currentSparkServiceVersion, string language);

        /// <summary>
        /// This Method is used to DownloadFile
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="fileName">File to download</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Download File</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        byte[] DownloadFile(MessageDetail messageDetails, string fileName, string language);

        /// <summary>
        /// This Method is used to GetLevelOnePlantData
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>Returns Level One Plants list</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetLevelOnePlantData(MessageDetail messageDetails, string language, List<int> locationFilterId);

        /// <summary>
        /// This Method is used to CheckSerialNumber Present
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <param name="deviceSerialNumber">device Serial Number</param>
        /// <returns>Returns Boolien value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool CheckSerialNumber(MessageDetail messageDetails, string language, string deviceSerialNumber);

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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<List<LuminometerModel>, bool> GetLuminometerDetailList(MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, string dateFormat, List<int> locationFilterId);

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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<string> GetLumiSearchBoxDataList(MessageDetail messageDetails, string language, string timezoneName, string searchkey, string dateFormat, List<int> locationFilterId, List<int> LocationID);

        /// <summary>
        /// GetLumiAllDataList
        /// </summary>
        /// <param name="messageDetails">string messageDetails to add</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns list of serial number</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetLumiAllDataList(MessageDetail messageDetails, string language);

        /// <summary>
        /// This Method is used to DeleteLuminometer
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Delete</param>
        /// <param name="language">culture Information</param>
        /// <param name="LumiId">Luminometer Id</param>
        /// <returns>Returns Boolien value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteLuminometer(MessageDetail messageDetails, string language, List<int> LumiId);

        /// <summary>
        /// Get the Process Version
        /// </summary>
        /// <param name="messageDetails">message details</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns Software Information</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        SoftwareInformationModel GetVersionData(MessageDetail messageDetails, string language);

        /// <summary>
        /// This Method is used to UpdateAPKInfoWifiSync
        /// </summary>
        /// <param name="messageDetails">string messageDetails to modify</param>
        /// <param name="apkVersionInfo">APK version information</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns the Modify Message Details</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MessageDetail UpdateAPKInfoWifiSync(MessageDetail messageDetails, ApkVersionInfo apkVersionInfo, string language);

        /// <summary>
        /// This Method is used to GetLevelOneName
        /// </summary>
        /// <param name="messageDetails">string messageDetails to Get</param>
        /// <param name="language">culture Information</param>
        /// <returns>Returns LevelOneName</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetLevelOneName(MessageDetail messageDetails, string language);
    }
}
