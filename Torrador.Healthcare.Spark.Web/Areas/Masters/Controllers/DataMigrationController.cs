/*
 * Runs a web wizard that imports test point, test plan, test result and MDB data files, and a
 * separate tool that converts an uploaded MDB file and hands it back as a zip. Uploaded files are
 * read into byte arrays and passed to IDataMigrationService, which returns a MappingViewModel kept
 * in Session["mappingView"]. The user then supplies column mappings or a location, the import runs
 * through ImportData, its messages go to a log file, and the Result page shows them. State between
 * requests lives almost entirely in session keys such as CountryName, TimezoneName, StateName,
 * CityName, ExistingFacility, Steps and the NG3 flags. Each action reads keys that earlier actions
 * set and clears keys for later ones, so the order of calls matters.
 */
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Configuration;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using System.IO.Compression;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// SessionFilter applies to every action here, and most actions cast Session["LoggedInUser"] to
    /// UserModel. The location keys (CountryName, TimezoneName, StateName, CityName) are set either
    /// by SetCountryTimeZoneToTestResult or by SetCountryTimeZoneByFacility. The import and check
    /// actions read them with Convert.ToString, so a missing key reaches the service as an empty
    /// string.
    /// </summary>
    [SessionFilter]
    public class DataMigrationController : BaseController
    {
        /// <summary>
        /// This function is used to display select file screen
        /// </summary>
        /// <returns>Select file page</returns>
        public ActionResult Index()
        {
            // IsALreadyConverted is read here before ClearSessionsOnLeave below resets it. The
            // converted notice set by DownloadNG3Excel therefore reaches the view on one visit
            // only.
            if (Session["IsALreadyConverted"] != null)
            {
                ViewBag.IsMDBConversionCheck = Session["IsALreadyConverted"];
            }
            // The after-upload error flag reaches the view only when the NG3 level and radio
            // button are also stored. CheckMDBMultipleSamplePlans sets AfterUploaderror, and
            // SetSessionNG3Conversion sets the level and radio button.
            if (Session["AfterUploaderror"] != null && Session["NG3Level"] != null && Session["NG3RadioButton"] != null)
            {
                ViewBag.AfterUploaderror = true;
                ViewBag.NG3Level = Session["NG3Level"];
                ViewBag.NG3RadioButton = Session["NG3RadioButton"];
            }  
            if (Session["IsNG3Checked"] != null)
            {
                ViewBag.IsNG3Checked = Session["IsNG3Checked"];
            }
            // The level and radio button may already have been copied above. This block copies
            // them again together with the converted file name that UploadExcelFileNg3 stored, so
            // all three reach the view together.
            if (Session["NG3Level"] != null && Session["NG3RadioButton"] != null && Session["MDBConvertedFileName"] != null)
            {
                ViewBag.NG3Level = Session["NG3Level"];
                ViewBag.NG3RadioButton = Session["NG3RadioButton"];
                ViewBag.ConvertedFileName = Session["MDBConvertedFileName"];
            }
            if (Session["isLocalhostName"] != null)
            {
                ViewBag.IsLocal = Session["isLocalhostName"];
            }
            // NoSampleID is set by CheckMDBMultipleSamplePlans when the first sample plan key and
            // value from the service are both "Sample_ID".
            if (Session["NoSampleID"] != null)
            {
                ViewBag.NoSampleId = true;
            }
            // UploadExcelFile stores validation errors in this key and renders the Index view
            // directly, without going through this action. Resetting it on each normal visit stops
            // an old error from showing again.
            Session["fileUploadError"] = "";
            // Called as a plain method, so its JSON result is thrown away and only its side
            // effects count. The four location keys become null, ExistingFacility goes back to 0
            // and IsALreadyConverted is cleared. A location picked before coming back to this page
            // has to be picked again.
            ClearSessionsOnLeave();
            // The message is shown once and then removed, so a refresh after a successful
            // conversion does not repeat it.
            if (Session["FileConvertedMessage"] != null)
            {
                ViewBag.showFileMessage = Session["FileConvertedMessage"];
                Session["FileConvertedMessage"] = null;
            }
            return View();
        }
        /// <summary>
        /// This function is used to display mapping view
        /// </summary>
        /// <returns>Mapping page</returns>
        public ActionResult Mapping()
        {
            // Any exception is logged and sends the user to the shared error page, including one
            // from a stored model whose MDBFileMapping is null.
            try
            {
                // Reaching the mapping step ends the NG3 conversion flow. Its flags are removed so
                // Index does not show them again until they are set anew.
                Session["AfterUploaderror"] = null;
                Session["NG3Level"] = null;
                Session["NG3RadioButton"] = null;
                Session["IsNG3Checked"] = null;
                Session["MDBConvertedFileName"] = null;
                Session["NoSampleID"] = null;
                Session["IsALreadyConverted"] = null;
                // TempData carries the four hidden file names across the redirect from
                // UploadExcelFile. Reading them here marks them for removal at the end of this
                // request, and a missing entry becomes an empty string for the view.
                ViewBag.hiddendataTrendingFileName = TempData[Constants.hiddendataTrendingFileName] == null ? string.Empty : TempData[Constants.hiddendataTrendingFileName];
                ViewBag.hiddentestPointFileName = TempData[Constants.hiddentestPointFileName] == null ? string.Empty : TempData[Constants.hiddentestPointFileName];
                ViewBag.hiddentestPlanFileName = TempData[Constants.hiddentestPlanFileName] == null ? string.Empty : TempData[Constants.hiddentestPlanFileName];
                ViewBag.hiddentestResultFileName = TempData[Constants.hiddentestResultFileName] == null ? string.Empty : TempData[Constants.hiddentestResultFileName];        
                // Session["mappingView"] holds the MappingViewModel that ReadExcelColumns returned
                // in UploadExcelFile. Without it, the action falls through to an empty model at
                // the end.
                if (Session["mappingView"] != null && Session["mappingView"].ToString() != "")
                {
                    MappingViewModel model = (MappingViewModel)Session["mappingView"];
                    // Steps holds the int computed in UploadExcelFile (0, 1 or 2). Filename holds
                    // "TestPointFile", "TestResultFile" or an empty string, and both go to the
                    // view under the conditions below.
                    if (Session["Steps"] != null && Session["Steps"] != "1")
                    {
                        ViewBag.Steps = Session["Steps"];
                        if (Session["filename"] != null && Session["Steps"] != "1" && Session["Steps"] != "3")
                        {
                            ViewBag.filename = Session["filename"];
                        }
                    }
                    // When the stored model has an MDB file name, the import runs at once with the
                    // stored model and the NG3 flag fixed to true. No mapping page is rendered in
                    // that case.
                    if (model.MDBFileMapping.FileName != null)
                    {
                        UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                        IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                        MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                        var userDetail = CultureInfo.CurrentCulture;
                        // ScriptTimeout is in seconds, so 10800 lets this request run for up to
                        // three hours while ImportData works.
                        this.HttpContext.Server.ScriptTimeout = 10800;
                        // ExistingFacility is 0 for a new location and otherwise holds the
                        // facility id stored by SetCountryTimeZoneByFacility. Convert.ToInt32
                        // turns a missing key into 0.
                        int existingFacilityId = Convert.ToInt32(Session["ExistingFacility"]);
                        // The service receives the organization's time zone name, the current
                        // culture name, the stored location and the facility id. The stored
                        // TimezoneName is first passed through GetTimeZoneName.
                        var result = dataMigrationService.ImportData(model, true, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name, CommonFunctions.GetTimeZoneName(Convert.ToString(Session["TimezoneName"]), "timeZoneDisplayName"), Convert.ToString(Session["CountryName"]), Convert.ToString(Session["StateName"]), Convert.ToString(Session["CityName"]), existingFacilityId);
                        // The whole message list goes to the log file. Unlike UploadMapping, rows
                        // here are not filtered by description or renumbered before they are
                        // stored for Result.
                        WriteMessagesInFile(result);
                        // ResultString stays empty on this path; only UploadMapping sets the
                        // failure text from fatal rows.
                        Session["resultView"] = new DataMigrationResultView { ErrorRows = result,  ResultString = "" };
                        // The location keys are cleared after use, so a later import must supply
                        // them again.
                        Session["CountryName"] = null;
                        Session["TimezoneName"] = null;
                        Session["StateName"] = null;
                        Session["CityName"] = null;
                        return RedirectToAction("Result");
                    }
                    else
                        return View(model);
                }
            }
            catch (Exception ex)
            {
                    CommonFunctions.LogException(ex, "DataMigrationController.Mapping");
                    return Redirect("~/Home/ErrorPage");
            }
            // Reached only when no mapping model is in session.
            return View(new MappingViewModel());
        }
        /// <summary>
        /// This function is used to display result view
        /// </summary>
        /// <returns>Result page</returns>
        public ActionResult Result()
        {
            // resultView is written by either Mapping or UploadMapping.
            if (Session["resultView"] != null && Session["resultView"].ToString() != "")
            {
                DataMigrationResultView resultModel = (DataMigrationResultView)Session["resultView"];
                // The row column is turned on only if at least one message has a RowNo above 0.
                if (resultModel.ErrorRows.Any(x => x.RowNo.HasValue && x.RowNo.Value > 0))
                {
                    ViewBag.displayRowColumn = true;
                }
                // The location keys are cleared only when all four are set, so a partly set
                // location is left as it is. Steps and filename are always reset after this, so
                // the next upload starts fresh.
                if (Session["CountryName"] != null && Session["TimezoneName"] != null && Session["StateName"] != null && Session["CityName"] != null)
                {
                    Session["CountryName"] = null;
                    Session["TimezoneName"] = null;
                    Session["StateName"] = null;
                    Session["CityName"] = null;
                }
                Session["Steps"] = null;
                Session["filename"] = null;
                return View(resultModel);
            }
            // The same clean-up runs when there is no result to show; the view then gets no model.
            if (Session["CountryName"] != null && Session["TimezoneName"] != null && Session["StateName"] != null && Session["CityName"] != null)
            {
                Session["CountryName"] = null;
                Session["TimezoneName"] = null;
                Session["StateName"] = null;
                Session["CityName"] = null;
            }
            Session["Steps"] = null;
            Session["filename"] = null;
            return View();
        }

        /// <summary>
        /// update current step data import. 
        /// </summary>
        /// <param name="currentStep"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            // The step number and the logged-in user go to CommonFunctions.UpdateCurrentStep. On
            // success the client gets the relative path of the location details page in Success;
            // on failure it gets the logged message in Error.
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                CommonFunctions.UpdateCurrentStep(currentStep, loggedInUser);
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "DataMigrationController.UpdateCurrentStep");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

            return Json(new { Success = @"../Location/GetLocationDetails", Message = "Success" }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This function is used to upload excel data
        /// </summary>
        /// <param name="testPointFile">Test Point file to upload</param>
        /// <param name="testPlanFile">Test Plan file to upload</param>
        /// <param name="testResultFile">Test Result file to upload</param>
        /// <param name="dataTrendingFile">Data Trending file to upload</param>
        /// <returns> Mapping Page</returns>
        [HttpPost]
        public ActionResult UploadExcelFile(HttpPostedFileBase testPointFile, HttpPostedFileBase testPlanFile, HttpPostedFileBase testResultFile, HttpPostedFileBase dataTrendingFile, string SetCompatible, string chkIsNewPlantImport, string hiddendataTrendingFileName, string hiddentestPointFileName, string hiddentestPlanFileName, string hiddentestResultFileName)
        {
            try
            {
                // The hidden file names go into TempData before anything can fail. Mapping can
                // then show them after the redirect at the end.
                TempData[Constants.hiddendataTrendingFileName] = hiddendataTrendingFileName;
                TempData[Constants.hiddentestPointFileName] = hiddentestPointFileName;
                TempData[Constants.hiddentestPlanFileName] = hiddentestPlanFileName;
                TempData[Constants.hiddentestResultFileName] = hiddentestResultFileName;        
                bool _isNewPlantImport = false;
                // Convert.ToBoolean gives false for a null string and parses "true" or "false"
                // regardless of case. Any other text throws FormatException, which the catch turns
                // into the error page.
                _isNewPlantImport = Convert.ToBoolean(chkIsNewPlantImport);
                Session["chkIsNewPlantImport"] = Convert.ToBoolean(_isNewPlantImport);
                ExcelFileUploadModel uploadExcelFileModel = new ExcelFileUploadModel();
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                // Exactly one of the two flags ends up true: "HMSLM1Excel" selects LM1, and any
                // other value, including null, selects NG3.
                bool ng3Compatible = false;
                bool lm1Compatible = false;                
                // The logger is built from the logFileBasePath and logFileName settings and the
                // organization name. Each file name below is logged with the new plant flag before
                // it is checked.
                Logger hmsLoggerObj = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], loggedInUser.DefaultOrganizationName, ConfigurationManager.AppSettings["logFileName"]);         // To write logs on the Text file.
                if (SetCompatible == "HMSLM1Excel")
                {
                    lm1Compatible = true;
                }
                else
                {
                    ng3Compatible = true;
                }
                // Each of the three Excel files is optional. On the first file that fails
                // ValidateExcelFile, its message and file name go into fileUploadError and the
                // Index view is rendered without a redirect. Later files are then not read and the
                // service is never called.
                if (testPointFile != null)
                {
                    hmsLoggerObj.Log(Category.Info, "Test Point File: " + testPointFile.FileName + ", New Plant Import: " + chkIsNewPlantImport);
                    if ((ValidateExcelFile(testPointFile)) !="")
                    {
                        Session["fileUploadError"] = ((ValidateExcelFile(testPointFile)) + " : " + testPointFile.FileName);
                        return View("Index");
                    }
                    // The whole upload is read into memory as one byte array, which
                    // ReadExcelColumns receives through the upload model.
                    BinaryReader binary = new BinaryReader(testPointFile.InputStream);
                    uploadExcelFileModel.testPointData = binary.ReadBytes((int)testPointFile.InputStream.Length);
                }
                if (testPlanFile != null)
                {
                    hmsLoggerObj.Log(Category.Info, "Sample Plan File: " + testPlanFile.FileName + ", New Plant Import: " + chkIsNewPlantImport);
                    if ((ValidateExcelFile(testPlanFile)) != "")
                    {
                        Session["fileUploadError"] = ((ValidateExcelFile(testPlanFile)) + " : " + testPlanFile.FileName);
                        return View("Index");
                    }
                    BinaryReader binary = new BinaryReader(testPlanFile.InputStream);
                    uploadExcelFileModel.testPlanData = binary.ReadBytes((int)testPlanFile.InputStream.Length);
                }
                if (testResultFile != null)
                {
                    hmsLoggerObj.Log(Category.Info, "Result File: " + testResultFile.FileName + ", New Plant Import: " + chkIsNewPlantImport);
                    if ((ValidateExcelFile(testResultFile)) != "")
                    {
                        Session["fileUploadError"] = ((ValidateExcelFile(testResultFile)) + " : " + testResultFile.FileName);
                        return View("Index");
                    }
                    BinaryReader binary = new BinaryReader(testResultFile.InputStream);
                    uploadExcelFileModel.testResultData = binary.ReadBytes((int)testResultFile.InputStream.Length);
                    
                }
                // The data trending (MDB) file gets no extension check and is read as it is into
                // mdbFileData.
                if (dataTrendingFile != null)
                {
                    hmsLoggerObj.Log(Category.Info, "MDB File: " + dataTrendingFile.FileName + ", New Plant Import: " + chkIsNewPlantImport);
                    BinaryReader binary = new BinaryReader(dataTrendingFile.InputStream);
                    uploadExcelFileModel.mdbFileData = binary.ReadBytes((int)dataTrendingFile.InputStream.Length);
                }
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                // ReadExcelColumns gets every byte array that was filled, plus the organization,
                // hierarchy level, user, application, culture and the compatibility and new plant
                // flags. The model it returns is what Mapping and the MDB check actions later read
                // from session.
                MappingViewModel model = dataMigrationService.ReadExcelColumns(uploadExcelFileModel, loggedInUser.DefaultOrganization, loggedInUser.DefaultOrganizationHierarchyLevel, loggedInUser.UserId, loggedInUser.ApplicationId, messages, userDetail.Name, ng3Compatible, lm1Compatible, _isNewPlantImport);
                Session["mappingView"] = model;
                // Step and Filename record which files arrived. Test point alone gives 1 and
                // "TestPointFile"; data trending alone gives 0; test result alone gives 1 and
                // "TestResultFile"; test result with test point gives 2. Any other mix, such as
                // any set that includes a test plan file, leaves 0 and an empty name.
                int Step = 0;
                string Filename = string.Empty;
                if (testPointFile != null && testPlanFile == null && testResultFile == null && dataTrendingFile == null)
                {
                    Step = 1;
                    Filename = "TestPointFile";
                }
                else if (dataTrendingFile != null && testPlanFile == null && testResultFile == null && testPointFile == null)
                {
                    Step = 0;
                }
                else if (testResultFile != null && testPointFile == null && testPlanFile == null && dataTrendingFile == null)
                {
                    Step = 1;
                    Filename = "TestResultFile";
                }
                else if (testResultFile != null && testPointFile != null && testPlanFile == null && dataTrendingFile == null)
                {
                    Step = 2;
                }
                Session["Steps"] = Step;
                Session["filename"] = Filename;
                // ExistingFacility 0 means no existing facility was chosen, so the location has to
                // come from the time zone page. If any of the four location keys is missing, the
                // user is sent to TimeZoneMapping instead of Mapping.
                if (Convert.ToInt32(Session["ExistingFacility"]) == 0)
                {
                    if (Session["CountryName"] == null || Session["TimezoneName"] == null || Session["StateName"] == null || Session["CityName"] == null)
                    {
                        if (Session["CountryName"] != null && Session["TimezoneName"] != null && Session["StateName"] != null && Session["CityName"] != null)
                        {
                            Session["CountryName"] = null;
                            Session["TimezoneName"] = null;
                            Session["StateName"] = null;
                            Session["CityName"] = null;
                        }
                        return RedirectToAction("TimeZoneMapping");
                    }
                    else
                    {
                        if (testPointFile != null && testPlanFile == null && testResultFile == null && dataTrendingFile == null)
                        {
                            Step = 1;
                            Filename = "TestPointFile";
                        }
                        else if (dataTrendingFile != null && testPlanFile == null && testResultFile == null && testPointFile == null)
                        {
                            Step = 0;
                        }
                        else if (testResultFile != null && testPointFile == null && testPlanFile == null && dataTrendingFile == null)
                        {
                            Step = 1;
                            Filename = "TestResultFile";
                        }
                        else if (testResultFile != null && testPointFile != null && testPlanFile == null && dataTrendingFile == null)
                        {
                            Step = 2;
                        }
                        Session["Steps"] = Step;
                        Session["filename"] = Filename;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex, "DataMigrationController.UploadExcelFile");
                return Redirect("~/Home/ErrorPage");
            }
            // With an existing facility or a complete location, the flow goes on to Mapping, which
            // either shows the grids or runs the MDB import.
            return RedirectToAction("Mapping");
        }
        /// <summary>
        /// This function is used to do further operation after user is done mapping
        /// </summary>
        /// <param name="selectedData">Dictionary containing user selected value</param>
        /// <returns>result page</returns>
        [HttpPost]
        public JsonResult UploadMapping(Dictionary<string, string> selectedData, string testPointFileName, string testPlanFileName, string testResultFileName, bool ng3Compatible, bool lm1Compatible)
        {
            string testpointfileName = string.Empty;
            string message = string.Empty;
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                string testPointFile = string.Empty;
                string testPlanFile = string.Empty;
                string testResultFile = string.Empty;
                // Each character of the three posted file names is passed through
                // CommonCleanPathString and the results are joined. A null file name makes the
                // foreach throw, and the catch returns that as an Error JSON.
                foreach (char Character in testPointFileName)
                    testPointFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testPlanFileName)
                    testPlanFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testResultFileName)
                    testResultFile += Business.CommonHelper.CommonCleanPathString(Character);
                MappingViewModel model = new MappingViewModel { TestPointMapping = new MappingGrid() { FileName = testPointFile }, TestPlanMapping = new MappingGrid() { FileName = testPlanFile }, TestResultMapping = new MappingGrid() { FileName = testResultFile } };
                // Dropdown keys start with a seven-character prefix: "ddl_TPo" for test point,
                // "ddl_TPl" for test plan, "ddl_TRe" for test result. Substring(8) drops the
                // prefix and one more character, so "ddl_TPo_Location" becomes "Location". Entries
                // still on the option label are skipped, and each kept entry becomes a MappingRow
                // whose single choice is the selected value.
                model.TestPointMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPo") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestPlanMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPl") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestResultMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TRe") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.LM1Compatible = lm1Compatible;
                model.NG3Compatible = ng3Compatible;
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                int existingFacilityId = Convert.ToInt32(Session["ExistingFacility"]);
                // Unlike the MDB path in Mapping, the NG3 flag here comes from the request. The
                // location and facility id are taken from session the same way.
                DataMigrationResultView resultView = new DataMigrationResultView { ErrorRows = dataMigrationService.ImportData(model, ng3Compatible, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name, CommonFunctions.GetTimeZoneName(Convert.ToString(Session["TimezoneName"]), "timeZoneDisplayName"), Convert.ToString(Session["CountryName"]), Convert.ToString(Session["StateName"]), Convert.ToString(Session["CityName"]), existingFacilityId) };
                // The log is written before filtering, so the file keeps LoggingInformation
                // entries and rows that have no description.
                WriteMessagesInFile(resultView.ErrorRows);
                // Only rows with a description are shown. A RowNo is raised by 2 for display, so
                // service row 5 appears as 7, while a null RowNo stays null.
                resultView.ErrorRows = resultView.ErrorRows.Where(y => !string.IsNullOrEmpty(y.Description)).Select(x => new ImportLogContainer { ColumnName = x.ColumnName, Description = x.Description, FileType = x.FileType, IsFatal = x.IsFatal, RowNo = (x.RowNo == null ? x.RowNo : x.RowNo + 2) }).ToList();
                // Distinct uses ImportLogContainer's own equality, so duplicates are removed only
                // as far as that type defines equality.
                resultView.ErrorRows = resultView.ErrorRows.Distinct().ToList();
                // A single fatal row is enough to set the failure text; otherwise ResultString is
                // not assigned here.
                if (resultView.ErrorRows.Where(x => x.IsFatal).Count() > 0)
                {
                    resultView.ResultString = Resources.DataMigration_DataMigrationFailed;
                }
                // The result is stored for Result to display. The location and NG3 keys are
                // cleared so the next import starts without them, and the client is told to go to
                // ./result.
                Session["resultView"] = resultView;
                Session["CountryName"] = null;
                Session["TimezoneName"] = null;
                Session["StateName"] = null;
                Session["CityName"] = null;
                Session["AfterUploaderror"] = null;
                Session["NG3Level"] = null;
                Session["NG3RadioButton"] = null;
                Session["IsNG3Checked"] = null;
                Session["MDBConvertedFileName"] = null;
                Session["NoSampleID"] = null;
                Session["IsALreadyConverted"] = null;
                return Json(new { Success = @"./result" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.UploadMapping");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This function is used to check extension of the file.
        /// </summary>
        /// <param name="file">file  to be validated</param>
        /// <returns>status either "" or (The file should be an Excel file only (.xlsx or .xls).)</returns>
        private string ValidateExcelFile(HttpPostedFileBase file)
        {
            // A null file or an empty stream fails with the upload failure message before the name
            // is looked at.
            if (file == null || file.InputStream.Length == 0)
            {
                return Resources.DataMigration_FileUploadFail;
            }

            // The extension is taken from the last dot and lower-cased. "plan.v2.XLSX" gives
            // ".xlsx" and passes, "data.csv" gives ".csv" and fails, and a name with no dot fails
            // at once. Callers treat an empty return value as valid.
            int extensionIndex = file.FileName.LastIndexOf(".");
            if (extensionIndex < 0)
            {
                return Resources.DataMigration_InvalidExcel;
            }
            string fileExtension = file.FileName.Substring(extensionIndex).ToLower();
            if (!(fileExtension == ".xlsx" || fileExtension == ".xls"))
            {
                return Resources.DataMigration_InvalidExcel;
            }

            return "";
        }
        /// <summary>
        /// Write Error messages as test files files in specified directory.
        /// </summary>
        /// <param name="ErrorRows">List containing error messages</param>
        private void WriteMessagesInFile(List<ImportLogContainer> ErrorRows)
        {
            // Folder and file come from two separate appSettings entries. The folder is created,
            // but the file is opened by its own setting, so CreateText throws, and the catch logs
            // it, when that path's directory does not exist.
            string Folderpath = ConfigurationManager.AppSettings[Constants.importlogFileBasePath];
            string Filepath = ConfigurationManager.AppSettings[Constants.importlogFileName];
            // The header time is the current UTC time converted into the organization's time zone.
            // This lookup is outside the try, so an unknown time zone id throws to the calling
            // action instead of being logged here.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.TimezoneName);
            DateTime userDateTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);
            try
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Folderpath);                
                // The previous file is deleted so the log holds only the latest import's messages.
                if (System.IO.File.Exists(Filepath))
                {
                    System.IO.File.Delete(Filepath);
                }
                if (!System.IO.File.Exists(Filepath))
                {
                    using (StreamWriter sw = System.IO.File.CreateText(Filepath))
                    {
                        sw.WriteLine("Data Import Result Status of " + userDateTime.ToString() + ":-");
                        sw.WriteLine("");
                        // All LoggingInformation lines are written first and all Description lines
                        // after them, so one row's two texts land in different parts of the file.
                        // Null or empty texts are skipped.
                        foreach (ImportLogContainer container in ErrorRows)
                        {
                            if (!string.IsNullOrEmpty(container.LoggingInformation))
                            {
                                sw.WriteLine(container.LoggingInformation);
                            }
                        }
                        foreach (ImportLogContainer container in ErrorRows)
                        {
                            if (!string.IsNullOrEmpty(container.Description))
                            {
                                sw.WriteLine(container.Description);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a log that cannot be written never stops
                // the import result from being stored.
                CommonFunctions.LogException(ex, "DataMigrationController.WriteMessagesInFile");
            }
        }

       /// <summary>
        /// This function is used to display TimezoneMapping screen
        /// </summary>
        /// <returns>Time Zone Mapping page</returns>
        public ActionResult TimeZoneMapping()
        {
            // A full location in session is copied to the view, together with the country and
            // state ids, and then removed from session. SetCountryTimeZoneToTestResult is what
            // stores it again. If any of the four names is missing, every view value is an empty
            // string.
            if (Session["CountryName"] != null && Session["TimezoneName"] != null && Session["StateName"] != null && Session["CityName"] != null)
            {
                ViewBag.CountryName = Session["CountryName"];
                ViewBag.TimezoneName = Session["TimezoneName"];
                ViewBag.StateName = Session["StateName"];
                ViewBag.CityName = Session["CityName"];
                ViewBag.CountryId = Session["CountryId"];
                ViewBag.StateId = Session["StateId"];
                Session["CountryName"] = null;
                Session["TimezoneName"] = null;
                Session["StateName"] = null;
                Session["CityName"] = null;
                Session["CountryId"] = null;
                Session["StateId"] = null;
            }
            else
            {
                ViewBag.CountryName="";
                ViewBag.TimezoneName="";
                ViewBag.StateName="";
                ViewBag.CityName="";
                ViewBag.CountryId="";
                ViewBag.StateId="";
            }
            // Steps from UploadExcelFile is passed through unchanged.
            if (Session["Steps"] != null)
            {
                ViewBag.Steps = Session["Steps"];
            }
            return View();
        }
       /// <summary>
        /// Set Country, TimeZone and building name to test result file
        /// </summary>
        /// <param name="CountryName">Country Name for the Building</param>
        /// <param name="TimezoneName">Timezone Name for the Building</param>
        /// <param name="StateName">State Name for the Building</param>
        /// <param name="CityName">City Name for the Building</param>
        /// <returns></returns>
        public JsonResult SetCountryTimeZoneToTestResult(string CountryName, string TimezoneName, string StateName, string CityName, int countryId, int stateId)
        {
            string res = string.Empty;
            string message = string.Empty;
            try
            {
                // Country and time zone are required; state and city may be empty. If either
                // required value is missing the action returns null, which MVC sends back as an
                // empty response.
                if (!string.IsNullOrEmpty(TimezoneName) && !string.IsNullOrEmpty(CountryName))
                {
                    var loggedInUser = (UserModel)Session["LoggedInUser"];
                    IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                    MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                    var userDetail = CultureInfo.CurrentCulture;
                    // All six values are stored, and later actions read them for the checks and
                    // for ImportData.
                    Session["CountryName"] = CountryName;
                    Session["TimezoneName"] = TimezoneName;
                    Session["StateName"] = StateName;
                    Session["CityName"] = CityName;
                    Session["CountryId"] = countryId;
                    Session["StateId"] = stateId;
                    // Success is true when the stored mapping model has an MDB file name. That is
                    // the same test Mapping uses to run the MDB import straight away rather than
                    // show the grids.
                    bool isMultipleMdb = false;
                    if (Session["mappingView"] != null && Session["mappingView"].ToString() != "")
                    {
                        MappingViewModel modelCheck = (MappingViewModel)Session["mappingView"];
                        if (modelCheck.MDBFileMapping.FileName != null)
                        {
                            isMultipleMdb = true;
                        }
                    }
                    return Json(new { Success = isMultipleMdb }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.SetCountryTimeZoneToTestResult");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }
        }
     /// <summary>
     /// Check Country and Timezone are undefined
     /// </summary>
     /// <returns> Success message as true, else false</returns>
    public JsonResult CountryTimeZoneSessionCheck()
    {
            string res = string.Empty;
            string message = string.Empty;
            bool isNotEmpty = false;
            var loggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();
            MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                 // Success is true only when all four location keys hold non-empty text. A missing
                 // country alone is enough to give false.
                 if (Session["CountryName"] != null && Session["CountryName"].ToString() != "")
                {
                    if (Session["TimezoneName"] != null && Session["TimezoneName"].ToString() != "")
                    {
                        if (Session["StateName"] != null && Session["StateName"].ToString() != "")
                        {
                            if (Session["CityName"] != null && Session["CityName"].ToString() != "")
                            {
								isNotEmpty = true;
                            }
                        }
                    }
                }
                
                var jsonResult = Json(new { Success = isNotEmpty }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CountryTimeZoneSessionCheck");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Set Country, TimeZone and building name to test result file
        /// </summary>
        /// <param name="facilityId">Facility Id for the Building</param>
        /// <returns></returns>
        public JsonResult SetCountryTimeZoneByFacility(int facilityId)
        {
            string res = string.Empty;
            string message = string.Empty;
            try
            {
                // facilityId 0 means a new location. All four keys are cleared and
                // ExistingFacility is set to 0, so UploadExcelFile will send the user to
                // TimeZoneMapping.
                if (facilityId!=0)
                {
                    var loggedInUser = (UserModel)Session["LoggedInUser"];
                    ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                    MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                    Tuple<string,string,string,string> timezoneCountry = new Tuple<string, string, string, string>("", "","","");
                    // The tuple is read as Item1 time zone, Item2 country, Item3 state and Item4
                    // city. A facility counts as found when either the country or the time zone is
                    // non-empty.
                    timezoneCountry = locationService.GetCountryTimeZoneByFacility(facilityId, messages);
                    if (timezoneCountry.Item2 != "" || timezoneCountry.Item1 !="")
                    {
                        // The facility id becomes ExistingFacility, which lets UploadExcelFile
                        // skip the time zone page and is passed to ImportData.
                        Session["CountryName"] = timezoneCountry.Item2;
                        Session["TimezoneName"] = timezoneCountry.Item1;
                        Session["StateName"] = timezoneCountry.Item3;
                        Session["CityName"] = timezoneCountry.Item4;
                        Session["ExistingFacility"] = facilityId;
                    }
                    else
                    {
                        // With neither country nor time zone found, the location is cleared and
                        // ExistingFacility goes back to 0, as for a new location.
                        Session["CountryName"] = null;
                        Session["TimezoneName"] = null;
                        Session["StateName"] = null;
                        Session["CityName"] = null;
                        Session["LevelOneame"] = null;
                        Session["ExistingFacility"] = 0;
                    }
                    return Json(JsonRequestBehavior.AllowGet);
                }
                else
                {
                    Session["CountryName"] = null;
                    Session["TimezoneName"] = null;
                    Session["StateName"] = null;
                    Session["CityName"] = null;
                    Session["ExistingFacility"] = 0;
                    res = "CountryName, TimezoneName, StateNaMe and CityName are set.";
                }
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.SetCountryTimeZoneToTestResult");
            }
            // Reached for facility 0 or after an exception. Error holds the logged message or an
            // empty string, and Message holds the confirmation text or an empty string.
            return Json(new { Error = message, Message = res }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Checks the multiple levels available in the Excel file
        /// </summary>
        [HttpPost]
        public JsonResult CheckMultipleLevels(Dictionary<string, string> selectedData, string testPointFileName, string testPlanFileName, string testResultFileName, bool ng3Compatible, bool lm1Compatible)
        {
            string testpointfileName = string.Empty;
            string message = string.Empty;
            bool levelsexist =false;
            try
            {
                // Builds the same model from the posted dropdowns as UploadMapping does, but only
                // asks the service whether multiple levels exist. Nothing is imported and no
                // session key changes; the stored location is echoed back in the JSON.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                string testPointFile = string.Empty;
                string testPlanFile = string.Empty;
                string testResultFile = string.Empty;
                foreach (char Character in testPointFileName)
                    testPointFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testPlanFileName)
                    testPlanFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testResultFileName)
                    testResultFile += Business.CommonHelper.CommonCleanPathString(Character);
                MappingViewModel model = new MappingViewModel { TestPointMapping = new MappingGrid() { FileName = testPointFile }, TestPlanMapping = new MappingGrid() { FileName = testPlanFile }, TestResultMapping = new MappingGrid() { FileName = testResultFile } };
                model.TestPointMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPo") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestPlanMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPl") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestResultMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TRe") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.LM1Compatible = lm1Compatible;
                model.NG3Compatible = ng3Compatible;
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);
                levelsexist = dataMigrationService.CheckMultipleLevels(model, ng3Compatible, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name);
                return Json(new { LevelsExisting = levelsexist, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckMultipleLevels");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Checks the multiple levels available in the Excel file
        /// </summary>
        public JsonResult CheckMultipleLevelsMDB()
        {
            string message = string.Empty;
            bool levelsexist = false;
            try
            {
                // Works on the model ReadExcelColumns stored in session instead of posted
                // mappings, with a new MappingViewModel when none is stored. Only a model with an
                // MDB file name is checked, with the NG3 flag fixed to true; otherwise
                // LevelsExisting stays false.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                MappingViewModel model = new MappingViewModel();

                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);
                if (Session["mappingView"] != null && Session["mappingView"].ToString() != "")
                {
                    model = (MappingViewModel)Session["mappingView"];
                }
                if (model.MDBFileMapping.FileName != null)
                {
                    levelsexist = dataMigrationService.CheckMultipleLevels(model, true, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name);
                }
                return Json(new { LevelsExisting = levelsexist, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckMultipleLevels");
                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Checks the multiple levels available in the Excel file
        /// </summary>
        public JsonResult CheckExistingLevelDetails()
        {
            string message = string.Empty;
            List<string> existinglevels = new List<string>();
            List<string> existingplants = new List<string>();
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                MappingViewModel model = new MappingViewModel();

                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);
                // Existing levels come from the stored country, state and city alone. The existing
                // plant list is filled only when the session model has an MDB file name; otherwise
                // an empty list is returned.
                existinglevels = dataMigrationService.CheckExistingLevelDetails(countryName, StateName, CityName, messages, userDetail.Name);
                 if (Session["mappingView"] != null && Session["mappingView"].ToString() != "")
                {
                    model = (MappingViewModel)Session["mappingView"];
                }
                 if (model.MDBFileMapping.FileName != null)
                {
                    existingplants = dataMigrationService.CheckExistingLevels(model, true, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name, countryName, StateName, CityName);
                }
                return Json(new { Levelsexist = existinglevels, Plantsexist = existingplants, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckMultipleLevels");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Checks the multiple levels available in the Excel file
        /// </summary>
        public JsonResult CheckExistingPlants(Dictionary<string, string> selectedData, string testPointFileName, string testPlanFileName, string testResultFileName, bool ng3Compatible, bool lm1Compatible)
        {
            string testpointfileName = string.Empty;
            string message = string.Empty;
            List<string> levelsexists = new List<string>();
            try
            {
                // Builds the model from the posted dropdowns as UploadMapping does and asks
                // CheckExistingLevels, with the stored location, which entries already exist.
                // Nothing is written to session.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                string testPointFile = string.Empty;
                string testPlanFile = string.Empty;
                string testResultFile = string.Empty;
                foreach (char Character in testPointFileName)
                    testPointFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testPlanFileName)
                    testPlanFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testResultFileName)
                    testResultFile += Business.CommonHelper.CommonCleanPathString(Character);
                MappingViewModel model = new MappingViewModel { TestPointMapping = new MappingGrid() { FileName = testPointFile }, TestPlanMapping = new MappingGrid() { FileName = testPlanFile }, TestResultMapping = new MappingGrid() { FileName = testResultFile } };
                model.TestPointMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPo") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestPlanMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPl") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestResultMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TRe") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.LM1Compatible = lm1Compatible;
                model.NG3Compatible = ng3Compatible;
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);
                levelsexists = dataMigrationService.CheckExistingLevels(model, ng3Compatible, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name, countryName, StateName, CityName);
                return Json(new { Levelsexist = levelsexists, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckExistingLevels");
                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Checks the multiple levels available in the Excel file
        /// </summary>
        public JsonResult CheckMDBExistingPlants()
        {
            string message = string.Empty;
            List<string> levelsexists = new List<string>();
            try
            {
                // The session-model counterpart of CheckExistingPlants. The service is called only
                // for a model with an MDB file name, with the NG3 flag true; otherwise an empty
                // list is returned.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                MappingViewModel model = new MappingViewModel();

                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);
                if (Session["mappingView"] != null && Session["mappingView"].ToString() != "")
                {
                    model = (MappingViewModel)Session["mappingView"];
                }
                if (model.MDBFileMapping.FileName != null)
                {
                    levelsexists = dataMigrationService.CheckExistingLevels(model, true, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name, countryName, StateName, CityName);
                }
                return Json(new { Levelsexist = levelsexists, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckMultipleLevels");
                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Checks the multiple levels available in the Excel file
        /// </summary>
        public JsonResult CheckMultipleSamplePlans(Dictionary<string, string> selectedData, string testPointFileName, string testPlanFileName, string testResultFileName, bool ng3Compatible, bool lm1Compatible)
        {
            string testpointfileName = string.Empty;
            string message = string.Empty;
            Tuple<bool, Dictionary<string, string>> samplePlansexist = new Tuple<bool,Dictionary<string,string>>(false,null);
            try
            {
                // Builds the model from the posted dropdowns and asks the service about sample
                // plans, passing the stored location.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];


                string testPointFile = string.Empty;
                string testPlanFile = string.Empty;
                string testResultFile = string.Empty;
                foreach (char Character in testPointFileName)
                    testPointFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testPlanFileName)
                    testPlanFile += Business.CommonHelper.CommonCleanPathString(Character);
                foreach (char Character in testResultFileName)
                    testResultFile += Business.CommonHelper.CommonCleanPathString(Character);
                MappingViewModel model = new MappingViewModel { TestPointMapping = new MappingGrid() { FileName = testPointFile }, TestPlanMapping = new MappingGrid() { FileName = testPlanFile }, TestResultMapping = new MappingGrid() { FileName = testResultFile } };
                model.TestPointMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPo") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestPlanMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TPl") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.TestResultMapping.MappingEntry = selectedData.Where(x => x.Key.StartsWith("ddl_TRe") && x.Value != Resources.DataMigration_OptionLabel).Select(x => new MappingRow { Choices = new List<string> { x.Value }, ColumnName = x.Key.Substring(8) }).ToList();
                model.LM1Compatible = lm1Compatible;
                model.NG3Compatible = ng3Compatible;
                IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);
                // The service returns a flag and a dictionary. Only the dictionary's first entry
                // is sent back, split into one-item key and value lists, and both lists stay empty
                // when the dictionary is null or empty.
                samplePlansexist = dataMigrationService.CheckMultipleSamplePlans(model, ng3Compatible, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name,countryName,StateName,CityName);
                List<string> samplePlansexistKey = new List<string>();
                List<string> samplePlansexistValue = new List<string>();
                bool levelExists =samplePlansexist.Item1;
                if (samplePlansexist.Item2 != null && samplePlansexist.Item2.Count != 0)
                {
                    // Keys.First and Values.First come from the same entry, because a Dictionary
                    // enumerates its keys and values in the same order.
                    samplePlansexistKey.Add(samplePlansexist.Item2.Keys.First());
                    samplePlansexistValue.Add(samplePlansexist.Item2.Values.First());
                }
                return Json(new { LevelsExist = levelExists, SamplePlansKeyExist = samplePlansexistKey, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName, SamplePlansValueExist = samplePlansexistValue }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckMultipleSamplePlans");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Checks the multiple sample plans available in the Excel file
        /// </summary>
        public JsonResult CheckMDBMultipleSamplePlans()
        {
            // Both flags are reset first, so after this call they reflect only this check.
            Session["NoSampleID"] = null;
            Session["AfterUploaderror"] = null;
            string message = string.Empty;
            Tuple<bool, Dictionary<string, string>> samplePlansexist = new Tuple<bool, Dictionary<string, string>>(false, null);
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                MappingViewModel model = new MappingViewModel();
                IDataMigrationService dataMigrationService =ServiceHelper.GetServiceChannel<IDataMigrationService>();
                MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                var userDetail = CultureInfo.CurrentCulture;
                string countryName = Convert.ToString(Session["CountryName"]);
                string TimezoneName = Convert.ToString(Session["TimezoneName"]);
                string StateName = Convert.ToString(Session["StateName"]);
                string CityName = Convert.ToString(Session["CityName"]);

                if (Session["mappingView"] != null && Session["mappingView"].ToString() != "")
                {
                    model = (MappingViewModel)Session["mappingView"];
                }
                // Without an MDB file name the service is not called. The default tuple (false,
                // null) then yields LevelsExist false and empty lists.
                if (model.MDBFileMapping.FileName != null)
                {
                    samplePlansexist = dataMigrationService.CheckMultipleSamplePlans(model, true, loggedInUser.OrganizationConfiguration.TimezoneName, messages, userDetail.Name, countryName, StateName, CityName);
                }
                List<string> samplePlansexistKey = new List<string>();
                List<string> samplePlansexistValue = new List<string>();
                bool levelExists = samplePlansexist.Item1;
                if (samplePlansexist.Item2 != null && samplePlansexist.Item2.Count != 0)
                {
                    samplePlansexistKey.Add(samplePlansexist.Item2.Keys.First());
                    samplePlansexistValue.Add(samplePlansexist.Item2.Values.First());
                }
                if (samplePlansexistKey.Count != 0 && samplePlansexistValue.Count != 0)
                {
                    // When the first entry's key and value are both "Sample_ID", NoSampleID and
                    // AfterUploaderror are set. Index turns them into its no-sample-ID flag and,
                    // if the NG3 level and radio button are also stored, its after-upload error
                    // flag.
                    if (samplePlansexistKey[0] == "Sample_ID" && samplePlansexistValue[0] == "Sample_ID")
                    {
                        Session["NoSampleID"] = true;
                        Session["AfterUploaderror"] = true;
                    }
                }
                return Json(new { LevelsExist = levelExists, SamplePlansKeyExist = samplePlansexistKey, CountryName = countryName, TimezoneName = TimezoneName, StateName = StateName, CityName = CityName, SamplePlansValueExist = samplePlansexistValue }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.CheckMDBMultipleSamplePlans");
                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Clear CountryName, TimezoneName, stateName, cityName on navigating away from the page.
        /// </summary>
        /// <returns>Success, or error message.</returns>
        public JsonResult ClearSessionsOnLeave()
        {
            string res = string.Empty;
            string message = string.Empty;
            try
            {
                // Serves both as a client endpoint and as a helper that Index calls. It resets the
                // four location keys, sets ExistingFacility to 0 and clears the converted flag,
                // then reports the confirmation text or the logged error.
                Session["CountryName"] = null;
                Session["TimezoneName"] = null;
                Session["StateName"] = null;
                Session["CityName"] = null;
                Session["ExistingFacility"] = 0;
                Session["IsALreadyConverted"] = null;
                res = "CountryName, TimezoneName, StateNaMe and CityName are clear.";
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.clearSessionsOnLeave");
            }
            return Json(new { Error = message, Message = res }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Shows the MDB conversion form. UploadExcelFileNg3 renders the same view with FileError
        /// set when a conversion cannot proceed.
        /// </summary>
        public ActionResult AddNG3ConversionTool() 
        {
            return View();
        }
        public ActionResult DownloadNG3Excel()
        {
            // The converted file name comes from UploadExcelFileNg3 through session. With no name
            // stored, ToString on null throws, and nothing in this action catches it.
            string dataTrendingFile = Session["dataTrendingFileConvert"].ToString();
            // Any earlier bundle.zip is deleted first because ZipArchiveMode.Create opens the
            // archive as a new file and fails if one already exists.
            if(System.IO.File.Exists(Server.MapPath("~/UploadMDBFile/File/bundle.zip")))
            {
                System.IO.File.Delete(Server.MapPath("~/UploadMDBFile/File/bundle.zip"));
            }          
           // The archive gets one entry: the converted MDB file under its own name.
           ZipArchive archive = ZipFile.Open(Server.MapPath("~/UploadMDBFile/File/bundle.zip"), ZipArchiveMode.Create);
            //Add the files to our new zip archive:
            archive.CreateEntryFromFile(Server.MapPath("~/UploadMDBFile/File/" + dataTrendingFile), dataTrendingFile);
           
            // Disposing writes the zip's central directory and releases the file before it is
            // streamed back to the user as UpdatedMdbFile.zip.
            archive.Dispose();
            var zipFilePath = Server.MapPath("~/UploadMDBFile/File/bundle.zip");
            // Marks the conversion as done, so the next Index shows the converted notice once.
            Session["IsALreadyConverted"] = true;
            return File(Server.MapPath("~/UploadMDBFile/File/bundle.zip"), "application/zip","UpdatedMdbFile.zip");
        }

        /// <summary>
        /// Saves an uploaded MDB file under a per-user converted name, hands its bytes to
        /// UploadMDBFile, and on success redirects to Index with a one-time message. The stored
        /// name is what DownloadNG3Excel later zips.
        /// </summary>
        [HttpPost]
        public ActionResult UploadExcelFileNg3(HttpPostedFileBase dataTrendingFileConvert, string SetCompatibleConvert,string hiddendataTrendingFileNameConvert, string hiddentestPointFileName, string hiddentestPlanFileName, string hiddentestResultFileName)
        {
            ExcelFileUploadModel uploadExcelFileModel = new ExcelFileUploadModel();
            
            if (dataTrendingFileConvert != null)
            {
                // The bytes are read here, before the null check below, so the model is filled
                // whenever a file is present.
                BinaryReader binary = new BinaryReader(dataTrendingFileConvert.InputStream);
                uploadExcelFileModel.mdbFileData = binary.ReadBytes((int)dataTrendingFileConvert.InputStream.Length);
               
            }
            // Splitting the referrer on '/' gives "scheme:", "", "host:port", then the path parts,
            // so index 2 is the host with any port. A request without a referrer throws here.
            var hostName = Request.UrlReferrer.ToString().Split('/')[2];
            Session["hostName"] = hostName;
            IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
            bool isLocalhostName = false;
            Session["isLocalhostName"] = isLocalhostName;
            MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
            var userDetail = CultureInfo.CurrentCulture;
            // Converted files are kept under ~/UploadMDBFile/File/, which is created on first use;
            // DownloadNG3Excel reads from the same folder.
            var docfiles = Server.MapPath("~/UploadMDBFile/File/");
            if (!Directory.Exists(docfiles))
            {
                Directory.CreateDirectory(docfiles);
            }
            
            // Without a file, the conversion form is shown again with FileError.
            if (dataTrendingFileConvert == null)
            {
                ViewBag.FileError = true;
                return View("AddNG3ConversionTool");
            }
            string fileName = Path.GetFileNameWithoutExtension(dataTrendingFileConvert.FileName);
            string convertedName;
            UserModel userModelName = (UserModel)Session["LoggedInUser"];
            string globalName = string.Empty;
            if (userModelName != null)
            {
                // The user's initials make the saved name differ per user. "Plant.mdb" from a user
                // whose first and last names start with j and k is saved as
                // "Plant_converted_JK.mdb". With no logged-in user the initials are empty, giving
                // "Plant_converted_.mdb".
                globalName = userModelName.FirstName[0].ToString().ToUpper() + userModelName.LastName[0].ToString().ToUpper();
            }
            convertedName = fileName + "_converted_" + globalName + ".mdb";
            string filePath = Path.Combine(docfiles, convertedName);
            // The upload is saved under the converted name before the service is called, and that
            // name is kept for DownloadNG3Excel.
            dataTrendingFileConvert.SaveAs(filePath);
            Session["dataTrendingFileConvert"] = convertedName;

            // UploadMDBFile receives the bytes, the converted name and the folder. An empty string
            // back means success; any other text is treated as an error.
            var messageNg3Plant = dataMigrationService.UploadMDBFile(uploadExcelFileModel, convertedName, docfiles);
            if (isLocalhostName)
            {
                Session["MDBConvertedFileName"] = Path.GetFileNameWithoutExtension(dataTrendingFileConvert.FileName) + "_converted.mdb";
            }
            else
            {
                // The same name as convertedName, stored so Index can show which converted file
                // the chosen NG3 level applies to.
                Session["MDBConvertedFileName"] = Path.GetFileNameWithoutExtension(dataTrendingFileConvert.FileName) + "_converted_" + globalName + ".mdb";
            }

            if (messageNg3Plant == "")
            {
                // Sets the one-time message that Index shows and then removes.
                Session["FileConvertedMessage"] = true;
            }
            if (messageNg3Plant != "")
            {
                // Any non-empty service message sends the user back to the conversion form with
                // FileError, and no success message is set.
                ViewBag.FileError = true;
                return View("AddNG3ConversionTool");
            }
            
            return RedirectToAction("Index", "DataMigration");
        }

        public JsonResult SetSessionNG3Conversion(string Level, string RadioButton)
        {
            string res = string.Empty;
            string message = string.Empty;
            try
            {
                // Both values are required; if either is empty the action returns null, which MVC
                // sends back as an empty response. The stored level and radio button are read by
                // Index, and Mapping clears them.
                if (!string.IsNullOrEmpty(Level) && !string.IsNullOrEmpty(RadioButton))
                {
                    var loggedInUser = (UserModel)Session["LoggedInUser"];
                    IDataMigrationService dataMigrationService = ServiceHelper.GetServiceChannel<IDataMigrationService>();
                    MessageDetail messages = CommonFunctions.GetMessageDetailInstance();
                    var userDetail = CultureInfo.CurrentCulture;
                    Session["NG3Level"] = Level;
                    Session["NG3RadioButton"] = RadioButton;
                    
                    return Json(JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                message = CommonFunctions.LogException(ex, "DataMigrationController.SetSessionNG3Conversion");

                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
