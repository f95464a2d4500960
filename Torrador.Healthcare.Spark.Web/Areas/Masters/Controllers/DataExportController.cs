using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Data Export Controller class
    /// </summary>
    [SessionFilter]
    public class DataExportController : BaseController
    {
        /// <summary>
        /// Default index view
        /// </summary>
        /// <returns>Index view</returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Method to validate path
        /// </summary>
        /// <param name="path">path value</param>
        /// <returns>Json instance</returns>
        [HttpPost]
        public JsonResult ValidatePath(string path)
        {
            // Only the validation result is returned; the path itself is not echoed back.
            bool pathValidationResult = CommonFunctions.ValidatePath(path);
            return Json(new { isValid = pathValidationResult }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Method to export database file
        /// </summary>
        /// <param name="locationArray">Location Array </param>
        /// <param name="isTestPointSelected">Is Test point selected</param>
        /// <param name="isSamplePlanSelected">Is Sample plan selected</param>
        /// <param name="isTestResultSelected">Is Test result selected</param>
        /// <param name="isArchiveTestResultSelected">Is archive test result selected</param>
        /// <param name="downloadPath">Download path</param> 
        /// <returns>Json result instance</returns>
        public JsonResult ExportDataBaseFiles(string locationArray, bool isTestPointSelected, bool isSamplePlanSelected, bool isTestResultSelected, bool isArchiveTestResultSelected, string downloadPath)
        {
            bool isExported = false;
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                int testOrganizationId = loggedInUser.OrganizationConfiguration.OrganizationId;
                // Until the dashboard has run, the session's filter has no plants: the user's
                // top-level locations are taken, as the dashboard's run would.
                int[] plantIds = loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null ? loggedInUser.DashboardFilter.LocationPlantArray : ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(CommonFunctions.GetMessageDetailInstance(false), System.Globalization.CultureInfo.CurrentCulture.Name).Select(x => x.Key).ToArray();
                string[] location = plantIds.Select(x => x.ToString()).ToArray();
                // Plant ids are sent as one comma-separated string, for example [3, 7] becomes
                // "3,7". Zero ids are not removed here.
                string locationAndReservedStringsFormat = string.Join(",", location.ToArray());

                var downloadDocumentsServiceProxy = ServiceHelper.GetServiceChannel<IDownloadFileService>();
                string organizationName = downloadDocumentsServiceProxy.GetOrganizationBasedOnId(testOrganizationId.ToString());

                // When the organization lookup returns null or empty, the default organization
                // name from the session is used.
                if (string.IsNullOrEmpty(organizationName))
                {
                    organizationName = loggedInUser.DefaultOrganizationName;
                }

                ExportDataFile mdbExportDataFile = downloadDocumentsServiceProxy.DownloadDocument(new ExportDataFileModel { OrgId = testOrganizationId, OrgnizationName = organizationName, Locations = locationAndReservedStringsFormat, IsSampleFileExpected = isSamplePlanSelected, IsTestPointFileExpected = isTestPointSelected, IsMainResultsExpected = isTestResultSelected, IsArchiveResultsExpected = isArchiveTestResultSelected });
                foreach (KeyValuePair<string, byte[]> fileNameWithContents in mdbExportDataFile.ContentsBasedOnKeyAndValue)
                {
                    // Each returned file is written into downloadPath on the web server's file
                    // system, joined with a backslash, and any file of the same name is
                    // overwritten.
                    System.IO.File.WriteAllBytes(downloadPath + "\\" + fileNameWithContents.Key, fileNameWithContents.Value);
                    // IsSuccess is true only if at least one file was written. An empty result
                    // gives false.
                    isExported = true;
                }

                // The response also carries the whole export object, including every file's bytes.
                return Json(new { ExportedFileDetails = mdbExportDataFile, IsSuccess = isExported }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var errMsg = CommonFunctions.LogException(ex, "DataExportController.ExportDataBaseFiles");
                return Json(new { ErrorMessage = errMsg }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
