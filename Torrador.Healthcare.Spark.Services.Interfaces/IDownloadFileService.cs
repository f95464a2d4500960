namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of ExportFileService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IDownloadFileService
    {
        /// <summary>
        /// To get the export sheet for download
        /// </summary>
        /// <param name="pobjExportDataFileModel"></param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ExportDataFile DownloadDocument(ExportDataFileModel pobjExportDataFileModel);

        /// <summary>
        /// To Get Organization Based on Id
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns>orgnizationName</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetOrganizationBasedOnId(string orgId);
    }
}
