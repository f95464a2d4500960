namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of DataMigrationService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IDataMigrationService
    {
        /// <summary>
        /// Method to update the organization information like Category, custome parameters, location etc. based on value in model
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<ImportLogContainer> CreateTestPointsWithMapping();

        /// <summary>
        /// Imports the data using ADO.NET
        /// </summary>
        /// <param name="data">The model data which contains excel/mdb information</param>
        /// <param name="ng3Compatible">if set to <c>true</c> [ng3 compatible].</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ImportLogContainer> ImportData(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language, string resultTimezone, string countryName, string stateName, string cityName, int facilityId);

        /// <summary>
        /// Method to extract columns from given excel files and create mapping model.
        /// </summary>
        /// <param name="fileData">uploaded file contents</param>
        /// <param name="organizationId">integer, organization id</param>
        /// <param name="organizationLevel">Integer value, which stores organization level, based on that we have to do filtering</param>
        /// <param name="userId">integer, user id</param>
        /// <param name="applicationId">application id</param>
        /// <param name="messageDetails">message details contains workflow id which is used to get mapping from database</param>
        /// <param name="language">Language id</param>
        /// <returns>
        /// mapping view model
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MappingViewModel ReadExcelColumns(ExcelFileUploadModel fileData, int organizationId, Int16 organizationLevel, int userId, Int16 applicationId, MessageDetail messageDetails, string language, bool NG3Compatible, bool LM1Compatible, bool isNewPlantImp);

        /// <summary>
        /// Checks for Multiple levels.
        /// </summary>
        ///
        /// <param name="data">The data.</param>
        /// <param name="ng3Compatible">if set to <c>true</c> [ng3 compatible].</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        ///
        /// <returns><c>true</c> if exists, <c>false</c> otherwise.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool CheckMultipleLevels(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language);

        /// <summary>
        /// Checks for existing Level Details.
        /// </summary>
        ///
        /// <exception cref="FaultException">Provided workflow id not exist.</exception>
        ///
        /// <param name="country">The country.</param>
        /// <param name="state">The state.</param>
        /// <param name="city">The city.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        ///
        /// <returns>List of strings.</returns>
        /// <exception cref="System.ServiceModel.FaultException">Provided workflow id not exist.</exception>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<string> CheckExistingLevelDetails(string country, string state, string city, MessageDetail messageDetails, string language);

        /// <summary>
        /// Checks for Existing levels.
        /// </summary>
        ///
        /// <param name="data">The data.</param>
        /// <param name="ng3Compatible">if set to <c>true</c> [ng3 compatible].</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="country">The country.</param>
        /// <param name="state">The state.</param>
        /// <param name="city">The city.</param>
        ///
        /// <returns>List of strings.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<string> CheckExistingLevels(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language, string country, string state, string city);

        /// <summary>
        /// Checks for Multiple sample plans.
        /// </summary>
        ///
        /// <param name="data">The data.</param>
        /// <param name="ng3Compatible">if set to <c>true</c> [ng3 compatible].</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="country">The country.</param>
        /// <param name="state">The state.</param>
        /// <param name="city">The city.</param>
        ///
        /// <returns>A Tuple.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, Dictionary<string, string>> CheckMultipleSamplePlans(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language, string country, string state, string city);

        /// <summary>
        /// Returns an empty string on success, or the exception message when opening or modifying
        /// the file fails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string UploadMDBFile(ExcelFileUploadModel fileData, string fileName, string path);

        /// <summary>
        /// Get application info
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetApplicationInfo();
    }
}
