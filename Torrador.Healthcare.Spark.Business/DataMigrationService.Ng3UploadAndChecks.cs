using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.DirectoryServices.AccountManagement;
using System.IdentityModel.Tokens;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web.Configuration;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// This class is a service for Data migration
    /// </summary>
    public partial class DataMigrationService : IDataMigrationService
    {
        /// <summary>
        /// Handlers the upload NG3 data.
        /// </summary>
        ///
        /// <param name="isNewPlant">The plant mapping type</param>
        ///
        /// <returns></returns>
        private List<ImportLogContainer> UploadNG3Data(bool isNewPlant)
        {
            // Collects the entries from every step, fatal and non-fatal. The caller receives the
            // whole list whether the pipeline finishes or stops early.
            List<ImportLogContainer> logContainer = new List<ImportLogContainer>();
            // Both lists are out arguments to CreateLocations, so these starting values are
            // replaced by whatever that call assigns.
            List<ImportLogContainer> locationCreateResult = new List<ImportLogContainer>();
            List<LocationMaster> locationMaster = new List<LocationMaster>();

            // Create Locations.
            CreateLocations(NG3Data.Locations, isNewPlant, out locationMaster, out locationCreateResult);
            // Location results are merged before the first fatal check, so a location failure is
            // reported and stops the later steps.
            logContainer.AddRange(locationCreateResult);

            // Create test methods.
            DataMigration objDataMigration = new DataMigration();
            // The organization's existing test methods are loaded into the shared OrgTestMethods
            // member ahead of the test-method step. This query runs even when location creation
            // has already failed, because the fatal check comes after it.
            OrgTestMethods = objDataMigration.GetOrganizationTestMethods(OrganizationId);
            // Any() scans the whole accumulated list, so a fatal entry from any earlier step ends
            // the pipeline here, and everything gathered so far is returned.
            if (logContainer.Any(x => x.IsFatal))
            {
                return logContainer;
            }

            // Each later stage runs only when no fatal entry exists yet, and the stage order stays
            // fixed: test methods, custom parameters, test points, test results, ad-hoc results.
            logContainer.AddRange(CreateTestMethods(NG3Data.TestMethod));
            if (logContainer.Any(x => x.IsFatal))
            {
                return logContainer;
            }

            // Create custom parameters.
            logContainer.AddRange(CreateCustomParameters());
            if (logContainer.Any(x => x.IsFatal))
            {
                return logContainer;
            }

            // Import Test Points.
            logContainer.AddRange(ImportTestPoints());
            if (logContainer.Any(x => x.IsFatal))
            {
                return logContainer;
            }

            // Import Test Results.
            logContainer.AddRange(ImportTestResults(NG3Data.TestPointResult));
            if (logContainer.Any(x => x.IsFatal))
            {
                return logContainer;
            }

            // Import Ad-Hoc Results.
            logContainer.AddRange(ImportAdHocResults(NG3Data.AdHocResult));
            // Ad-hoc results come last, so no fatal check follows them. Their entries, fatal or
            // not, are returned with the rest.
            return logContainer;
        }

        /// <summary>
        /// Validates the excel file.
        /// </summary>
        /// <returns>Returns the validation results</returns>
        private List<ImportLogContainer> ValidateExcelFile()
        {
            // Every entry added here carries a FileType and a RowNo, and the RemoveAll calls below
            // match rows on exactly those two values.
            List<ImportLogContainer> logContainer = new List<ImportLogContainer>();
            // Test point validation is skipped entirely when the list is null or empty.
            if (NG3Data.TestPoints != null && NG3Data.TestPoints.Any())
            {
                List<string> emptyValidation = new List<string>();

                foreach (TestPointImport testPoint in NG3Data.TestPoints)
                {
                    // Reset for each row so that failing columns from one row never appear in the
                    // entry for another.
                    emptyValidation = new List<string>();
                    // A row fails the location rule only when both Location1 and Location2 are
                    // null or empty, and then both column labels are added. Either location alone
                    // is enough.
                    if (testPoint.Location1 == null || testPoint.Location1 == string.Empty)
                    {
                        if (testPoint.Location2 == null || testPoint.Location2 == string.Empty)
                        {
                            emptyValidation.Add(Messages.DataMigration_Location1);
                            emptyValidation.Add(Messages.DataMigration_Location2);
                        }
                    }

                    // The test point name is required and may be at most 100 characters long, so a
                    // 101-character name is flagged. An empty name and a too-long name give the
                    // same column label.
                    if (testPoint.TestPointName == null ||
                        testPoint.TestPointName == string.Empty ||
                        testPoint.TestPointName.Length > 100)
                    {
                        emptyValidation.Add(Messages.DataMigration_TestPointName);
                    }

                    // One log entry per row joins all its failing columns, sorted alphabetically
                    // and separated by ", ". For example, a row with no locations and no name
                    // lists Location1, Location2 and TestPointName in sorted label order.
                    if (emptyValidation.Any())
                    {
                        // LoggingInformation joins the description, the sorted column list and the
                        // row number with single spaces. IsFatal is left at its default.
                        logContainer.Add(new ImportLogContainer
                        {
                            Description = Messages.DataMigration_EmptyValue,
                            ColumnName = string.Join(", ", emptyValidation.OrderBy(x => x).ToArray()),
                            RowNo = testPoint.Row,
                            LoggingInformation = Messages.DataMigration_EmptyValue + " " + string.Join(", ", emptyValidation.OrderBy(x => x).ToArray()) + " " + testPoint.Row,
                            FileType = Messages.DataMigration_TestPoint
                        });
                    }
                }
            }

            // Removes each test point whose row number matches a test-point entry. The && binds
            // tighter than ?:, so entries of another file type or without a row number evaluate to
            // false and never remove anything.
            NG3Data.TestPoints.RemoveAll(x => logContainer.Any(y => y.FileType == Messages.DataMigration_TestPoint && y.RowNo.HasValue ? y.RowNo.Value == x.Row : false));

            // Applies the same row match to sample plans, keyed on the test-plan file type.
            // Because test-result checks run only after this, their entries cannot affect test
            // points or sample plans.
            NG3Data.SamplePlans.RemoveAll(x => logContainer.Any(y => y.FileType == Messages.DataMigration_TestPlan && y.RowNo.HasValue ? y.RowNo.Value == x.Row : false));
            // Test results are validated only when the list is present and non-empty.
            if (NG3Data.TestPointResult != null && NG3Data.TestPointResult.Any())
            {
                List<string> validation = new List<string>();
                foreach (TestResultImport testPointResult in NG3Data.TestPointResult)
                {
                    // Reset for each result row so that labels do not carry over between rows.
                    validation = new List<string>();

                    // Uses the same either-location rule as test points: a result row fails only
                    // when both location fields are blank.
                    if (testPointResult.Location1 == null || testPointResult.Location1 == string.Empty)
                    {
                        if (testPointResult.Location2 == null || testPointResult.Location2 == string.Empty)
                        {
                            validation.Add(Messages.DataMigration_Location1);
                            validation.Add(Messages.DataMigration_Location2);
                        }
                    }

                    // Result must be present and non-negative. Zero passes, while -1 or null adds
                    // the Result label.
                    if ((testPointResult.Result == null || testPointResult.Result < 0))
                    {
                        validation.Add(Messages.DataMigration_Result);
                    }

                    // ResultDate and ResultValue below are checked only for null, not for range or
                    // format.
                    if (testPointResult.ResultDate == null)
                    {
                        validation.Add(Messages.DataMigration_ResultDate);
                    }

                    if (testPointResult.ResultValue == null)
                    {
                        validation.Add(Messages.DataMigration_ResultValue);
                    }

                    if (testPointResult.TestPointName == null || testPointResult.TestPointName == string.Empty)
                    {
                        validation.Add(Messages.DataMigration_TestPointName);
                    }

                    // A missing test plan name is reported under the sample plan name label rather
                    // than a data migration label.
                    if (testPointResult.TestPlanName == null || testPointResult.TestPlanName == string.Empty)
                    {
                        validation.Add(Messages.SamplePlan_Name);
                    }

                    // Entries are tagged with the test-result file type. Because of that tag, a
                    // test point and a result that share a row number are removed only from their
                    // own list.
                    if (validation.Any())
                    {
                        logContainer.Add(new ImportLogContainer
                        {
                            Description = Messages.DataMigration_EmptyValue,
                            ColumnName = string.Join(", ", validation.OrderBy(x => x).ToArray()),
                            RowNo = testPointResult.Row,
                            LoggingInformation = Messages.DataMigration_EmptyValue + " " + string.Join(", ", validation.OrderBy(x => x).ToArray()) + " " + testPointResult.Row,
                            FileType = Messages.DataMigration_TestResult
                        });
                    }
                }
            }

            if (NG3Data.TestPointResult != null)
            {
                // Removes invalid result rows so that the later result import sees only rows that
                // passed. The rule is the same row-number match, keyed on the test-result type.
                NG3Data.TestPointResult.RemoveAll(x => logContainer.Any(y => y.FileType == Messages.DataMigration_TestResult && y.RowNo.HasValue ? y.RowNo.Value == x.Row : false));
            }

            // The list can hold entries for both file types, and none of them is marked fatal. The
            // offending rows have already been removed from NG3Data.
            return logContainer;
        }

        /// <summary>
        /// Verifies the NG3 data.
        /// </summary>
        ///
        /// <returns>Returns a list of import log container</returns>
        private List<ImportLogContainer> VerifyNG3Data()
        {
            // Holds the fatal and non-fatal findings that the upload pipeline's IsFatal checks act
            // on.
            List<ImportLogContainer> logContainer = new List<ImportLogContainer>();

            // Fetch Organization data
            bool fetchOrgData = FetchOrganizationData();
            // When fetching organization data fails, the method adds a single fatal entry and
            // skips all data-set checks.
            if (fetchOrgData)
            {
                // With no locations, nothing can be placed, so this is fatal.
                if (NG3Data.Locations == null || NG3Data.Locations.Count == 0)
                {
                    logContainer.Add(new ImportLogContainer
                    {
                        Description = Messages.DataMigration_LocationInfoNotFound,
                        IsFatal = true
                    });
                }

                // An absent or empty test method set is fatal as well.
                if (NG3Data.TestMethod == null || NG3Data.TestMethod.Count == 0)
                {
                    logContainer.Add(new ImportLogContainer
                    {
                        Description = Messages.DataMigration_TestMethodInfoNotFound,
                        IsFatal = true
                    });
                }

                // Missing custom parameters are reported as non-fatal. UploadNG3Data stops only on
                // IsFatal, so the import can still go ahead.
                if (NG3Data.CustomParameters == null || NG3Data.CustomParameters.Count == 0)
                {
                    logContainer.Add(new ImportLogContainer
                    {
                        Description = Messages.DataMigration_CustParamInfoNotFound,
                        IsFatal = false
                    });
                }
            }
            else
            {
                logContainer.Add(new ImportLogContainer
                {
                    Description = Messages.DataMigration_ErrSystemDataFetch,
                    IsFatal = true
                });
            }

            // Several entries can be returned at once. For example, when both locations and test
            // methods are missing, the list holds two fatal entries.
            return logContainer;
        }

        /// <summary>
        /// Combines an uploaded file name with the upload directory and ensures it stays inside it.
        /// </summary>
        ///
        /// <param name="fileName">The uploaded file name.</param>
        ///
        /// <returns>The combined file path.</returns>
        private string GetUploadFilePath(string fileName)
        {
            // If fileName is rooted, Path.Combine returns it unchanged and ignores the directory.
            // The prefix check below then rejects it unless it lies inside the base directory.
            string filePath = Path.Combine(this.excelDirectoryPath, fileName);
            // An empty or null upload directory resolves to the current working directory, and
            // GetFullPath makes the base absolute.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(this.excelDirectoryPath) ? "." : this.excelDirectoryPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // GetFullPath collapses "." and ".." segments. A name like ..\x.xls therefore resolves
            // to the parent folder and fails the check.
            string fullPath = Path.GetFullPath(filePath);
            // The comparison ignores case. A path outside the base throws a FaultException, which
            // the calling check method turns into a fault response.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FaultException("Invalid file name.");
            }

            // Returns the combined path, not the normalized fullPath used for the check.
            return filePath;
        }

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
        public bool CheckMultipleLevels(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language)
        {
            // The new-plant mode is read from the shared isNewPLantGlobal value. The compatibility
            // flags come from data and are stored on the instance before the try block, so they
            // persist even when the call fails.
            bool isNewPlant = isNewPLantGlobal;
            bool result = false;
            this.NG3Compatible = data.NG3Compatible;
            this.LM1Compatible = data.LM1Compatible;
            short statusCode = 0;
            string organizationName = string.Empty;
            string apiFaultMessage = string.Empty;
            string agentDirectoryPath = string.Empty;
            string logFileName = string.Empty;
            // AppSettings returns null for a missing key. The foreach over a null string would
            // then throw before the try block, so the exception escapes without becoming a
            // MessageDetail fault.
            string errorFilePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            string errorFileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];
            // Builds a cleaned copy of the configured log directory, one character at a time
            // through CommonCleanPathString.
            foreach (char character in errorFilePath)
            {
                agentDirectoryPath = agentDirectoryPath + CommonHelper.CommonCleanPathString(character);
            }

            foreach (char fileName in errorFileName)
            {
                logFileName = logFileName + CommonHelper.CommonCleanPathString(fileName);
            }

            // Locale and time zone are set before the try block. FindSystemTimeZoneById throws for
            // an unknown id, and that exception is not converted into a MessageDetail fault.
            KeyValueExtractor.SetLocaleInformation(language);
            this.UserTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            try
            {
#pragma warning disable 0168
                // statusCode is passed by reference, so a code set during authentication survives
                // into the fault response built below.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // The workflow record is looked up by messageDetails.Source, the caller's workflow
                // id.
                var workflowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // checking whether the workflow id is not exists in database, if not set custom(604) unauthorized status code.
                if (workflowMaster == null)
                {
                    // 604――cannot find details for requested workflow id from database.
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Organization and user ids are stored on the instance for the adapters and later
                // steps. The casts assume the workflow record has them set.
                this.OrganizationId = (int)workflowMaster.OrganizationId;
                this.UserId = (int)workflowMaster.UserId;

                // user account organization and selected plant are same. so in future it is not required to fetch org table to get org name
                organizationName = workflowMaster.OrganizationName;

                // Each mapping's file name is resolved only when it is given, and becomes an empty
                // string otherwise. A name that escapes the upload directory throws inside the try
                // block and ends as a fault response.
                string testPointFile = data.TestPointMapping.FileName != null ? this.GetUploadFilePath(data.TestPointMapping.FileName) : string.Empty;
                string testPlanFile = data.TestPlanMapping.FileName != null ? this.GetUploadFilePath(data.TestPlanMapping.FileName) : string.Empty;
                string testResultFile = data.TestResultMapping.FileName != null ? this.GetUploadFilePath(data.TestResultMapping.FileName) : string.Empty;
                string mdbFile = data.MDBFileMapping.FileName != null ? this.GetUploadFilePath(data.MDBFileMapping.FileName) : string.Empty;
                // Cleared so that data loaded by an earlier call on this instance does not remain.
                this.NG3Data = null;

                // Read from file.
                if (data.TestPlanMapping.FileName != null || data.TestPointMapping.FileName != null || data.TestResultMapping.FileName != null)
                {
                    // The Excel path is taken when any of the three Excel file names is present.
                    // An MDB name is then ignored, and missing Excel names are passed as empty
                    // strings.
                    ExcelDataAdapter excelDataAdapter = new ExcelDataAdapter("3M", testPointFile, testPlanFile, testResultFile);
                    result = excelDataAdapter.CheckMultipleLevels(data, isNewPlant);
                }
                else
                {
                    // Used only when no Excel name was given. mdbFile is empty if the MDB mapping
                    // also had no name.
                    MdbDataAdapter mdbDataAdapter = new MdbDataAdapter(mdbFile, "3M");
                    result = mdbDataAdapter.ReadMDBSchemaMultiplePlants(isNewPlant);
                }
            }
            catch (FaultException ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckMultipleLevels");
            }
            catch (Exception ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckMultipleLevels");

                // For any other exception, an empty log message is replaced by the generic
                // resource text, so a fault is always raised.
                if (string.IsNullOrEmpty(apiFaultMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    apiFaultMessage = resourceManager.GetResourceKeyValue("Err_GenericFaultMsg");
                }
            }

            // Destination is set to the original source, and Source is replaced with a fixed
            // identifier. StatusCode falls back to 608 when neither authentication nor the
            // workflow check set a code, and the fault is thrown with HTTP 400.
            if (!string.IsNullOrEmpty(apiFaultMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = apiFaultMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when no fault message was produced. result holds the adapter's answer,
            // or false if no adapter call completed.
            return result;
        }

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
        public List<string> CheckExistingLevelDetails(string country, string state, string city, MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            List<string> result = new List<string>();
            string organizationName = string.Empty;
            string apiFaultMessage = string.Empty;

            // Authentication and the workflow lookup run outside the try block here. Their
            // exceptions, including the FaultException below, propagate unchanged instead of being
            // wrapped in a MessageDetail fault.
            CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

            var workflowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

            // checking whether the workflow id is not exists in database, if not set custom(604) unauthorized status code.
            if (workflowMaster == null)
            {
                // 604――cannot find details for requested workflow id from database.
                statusCode = 604;
                throw new FaultException("Provided workflow id not exist.");
            }

            // Organization and user ids are stored on the instance, as in the other check methods.
            this.OrganizationId = (int)workflowMaster.OrganizationId;
            this.UserId = (int)workflowMaster.UserId;
            organizationName = workflowMaster.OrganizationName;

            try
            {
                DataMigration objDataMigration = new DataMigration();
                // Ids are resolved in a chain: the state lookup is scoped to the country, and the
                // city lookup to both state and country. The existing-level query then runs for
                // the organization and these three ids.
                int countryId = objDataMigration.GetcountryId(country);
                int stateId = objDataMigration.GetStateId(state, countryId);
                int cityId = objDataMigration.GetCityId(city, stateId, countryId);
                result = objDataMigration.checkExistingLevelDetail(this.OrganizationId, countryId, stateId, cityId);
            }
            catch (FaultException ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckExistingLevelDetails");
            }
            catch (Exception ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckExistingLevelDetails");

                if (string.IsNullOrEmpty(apiFaultMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    apiFaultMessage = resourceManager.GetResourceKeyValue("Err_GenericFaultMsg");
                }
            }

            if (!string.IsNullOrEmpty(apiFaultMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Here statusCode can only have been set by the authentication call. Otherwise it
                // falls back to 608.
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = apiFaultMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return result;
        }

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
        public List<string> CheckExistingLevels(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language, string country, string state, string city)
        {
            // Same setup as CheckMultipleLevels, but the flags come from data. The ng3Compatible
            // parameter does not change them.
            bool isNewPlant = isNewPLantGlobal;
            List<string> result = new List<string>();
            this.NG3Compatible = data.NG3Compatible;
            this.LM1Compatible = data.LM1Compatible;
            short statusCode = 0;
            string organizationName = string.Empty;
            string apiFaultMessage = string.Empty;
            string agentDirectoryPath = string.Empty;
            string logFileName = string.Empty;
            // A missing app setting makes the foreach below throw before the try block, as in
            // CheckMultipleLevels.
            string errorFilePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            string errorFileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];
            foreach (char character in errorFilePath)
            {
                agentDirectoryPath = agentDirectoryPath + CommonHelper.CommonCleanPathString(character);
            }

            foreach (char fileName in errorFileName)
            {
                logFileName = logFileName + CommonHelper.CommonCleanPathString(fileName);
            }

            // Locale and time zone are applied before the try block, so an unknown time zone id is
            // not converted into a MessageDetail fault.
            KeyValueExtractor.SetLocaleInformation(language);
            this.UserTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
#pragma warning disable 0168
                // The authentication code is carried by reference into the fault response.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                var workflowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // checking whether the workflow id is not exists in database, if not set custom(604) unauthorized status code.
                if (workflowMaster == null)
                {
                    // 604――cannot find details for requested workflow id from database.
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Stored on the instance before the geography lookups, which use OrganizationId.
                this.OrganizationId = (int)workflowMaster.OrganizationId;
                this.UserId = (int)workflowMaster.UserId;

                // user account organization and selected plant are same. so in future it is not required to fetch org table to get org name
                organizationName = workflowMaster.OrganizationName;

                // Each name is resolved only when present. A path that escapes the upload
                // directory throws a FaultException that is caught below.
                string testPointFile = data.TestPointMapping.FileName != null ? this.GetUploadFilePath(data.TestPointMapping.FileName) : string.Empty;
                string testPlanFile = data.TestPlanMapping.FileName != null ? this.GetUploadFilePath(data.TestPlanMapping.FileName) : string.Empty;
                string testResultFile = data.TestResultMapping.FileName != null ? this.GetUploadFilePath(data.TestResultMapping.FileName) : string.Empty;
                string mdbFile = data.MDBFileMapping.FileName != null ? this.GetUploadFilePath(data.MDBFileMapping.FileName) : string.Empty;
                // Clears any earlier NG3Data on this instance.
                this.NG3Data = null;

                DataMigration objDataMigration = new DataMigration();
                // The country, state and city ids are kept on the instance, not in locals, so they
                // remain available after the call. countryId is cast to int for the dependent
                // lookups.
                this.countryId = objDataMigration.GetcountryId(country);
                this.stateId = objDataMigration.GetStateId(state, (int)this.countryId);
                this.cityId = objDataMigration.GetCityId(city, this.stateId, (int)this.countryId);
                // Excel is chosen over MDB whenever any Excel file name is present.
                if (data.TestPlanMapping.FileName != null || data.TestPointMapping.FileName != null || data.TestResultMapping.FileName != null)
                {
                    ExcelDataAdapter excelDataAdapter = new ExcelDataAdapter("3M", testPointFile, testPlanFile, testResultFile);
                    // The organization's existing first-level locations for this country, state
                    // and city are fetched first. The adapter compares the file's levels against
                    // them.
                    List<string> existingDBPlants = objDataMigration.GetFirstLevelDbLocations(this.OrganizationId, this.countryId, this.stateId, this.cityId);
                    // Distinct removes repeated names before the list is returned. For example, A,
                    // A, B becomes A, B.
                    result = excelDataAdapter.CheckExistingLevels(data, isNewPlant, existingDBPlants).Distinct().ToList();
                }
                else
                {
                    MdbDataAdapter mdbDataAdapter = new MdbDataAdapter(mdbFile, "3M");
                    // The MDB branch fetches the same existing-location list and de-duplicates its
                    // result the same way.
                    List<string> existingDBPlants = objDataMigration.GetFirstLevelDbLocations(this.OrganizationId, this.countryId, this.stateId, this.cityId);
                    result = mdbDataAdapter.ReadExistMDBSchemaMultiplePlants(isNewPlant, existingDBPlants).Distinct().ToList();
                }
            }
            catch (FaultException ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckMultipleLevels");
            }
            catch (Exception ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckMultipleLevels");

                // Only non-fault exceptions fall back to the generic message when logging returns
                // nothing.
                if (string.IsNullOrEmpty(apiFaultMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    apiFaultMessage = resourceManager.GetResourceKeyValue("Err_GenericFaultMsg");
                }
            }

            // Builds the same MessageDetail fault as the other check methods, with status 608 when
            // no code was set, and throws it with HTTP 400.
            if (!string.IsNullOrEmpty(apiFaultMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = apiFaultMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Contains only distinct level names from the adapter, and is empty when the adapter
            // found none.
            return result;
        }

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
        public Tuple<bool, Dictionary<string, string>> CheckMultipleSamplePlans(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language, string country, string state, string city)
        {
            bool isNewPlant = isNewPLantGlobal;
            // The default pair is false with a null dictionary. The adapter call replaces it
            // whenever it completes.
            Tuple<bool, Dictionary<string, string>> result = new Tuple<bool, Dictionary<string, string>>(false, null);
            this.NG3Compatible = data.NG3Compatible;
            this.LM1Compatible = data.LM1Compatible;
            short statusCode = 0;
            string organizationName = string.Empty;
            string apiFaultMessage = string.Empty;
            string agentDirectoryPath = string.Empty;
            string logFileName = string.Empty;
            // Reads the log path settings; a missing key throws before the try block.
            string errorFilePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            string errorFileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];
            foreach (char character in errorFilePath)
            {
                agentDirectoryPath = agentDirectoryPath + CommonHelper.CommonCleanPathString(character);
            }

            foreach (char fileName in errorFileName)
            {
                logFileName = logFileName + CommonHelper.CommonCleanPathString(fileName);
            }

            // Locale and time zone are applied before the try block, as in the other check
            // methods.
            KeyValueExtractor.SetLocaleInformation(language);
            this.UserTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            try
            {
#pragma warning disable 0168
                // A code set during authentication is kept for the fault response.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                var workflowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // checking whether the workflow id is not exists in database, if not set custom(604) unauthorized status code.
                if (workflowMaster == null)
                {
                    // 604――cannot find details for requested workflow id from database.
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // These ids come from the workflow record. OrganizationId is passed to both
                // adapters below.
                this.OrganizationId = (int)workflowMaster.OrganizationId;
                this.UserId = (int)workflowMaster.UserId;

                // user account organization and selected plant are same. so in future it is not required to fetch org table to get org name
                organizationName = workflowMaster.OrganizationName;

                // Upload names are resolved through the directory check only when present.
                string testPointFile = data.TestPointMapping.FileName != null ? this.GetUploadFilePath(data.TestPointMapping.FileName) : string.Empty;
                string testPlanFile = data.TestPlanMapping.FileName != null ? this.GetUploadFilePath(data.TestPlanMapping.FileName) : string.Empty;
                string testResultFile = data.TestResultMapping.FileName != null ? this.GetUploadFilePath(data.TestResultMapping.FileName) : string.Empty;
                string mdbFile = data.MDBFileMapping.FileName != null ? this.GetUploadFilePath(data.MDBFileMapping.FileName) : string.Empty;
                // Resets NG3Data for this instance.
                this.NG3Data = null;

                DataMigration objDataMigration = new DataMigration();
                // The geography ids are stored on the instance, but the sample-plan adapters below
                // receive only the plant mode and the organization id.
                this.countryId = objDataMigration.GetcountryId(country);
                this.stateId = objDataMigration.GetStateId(state, (int)this.countryId);
                this.cityId = objDataMigration.GetCityId(city, this.stateId, (int)this.countryId);

                if (data.TestPlanMapping.FileName != null || data.TestPointMapping.FileName != null || data.TestResultMapping.FileName != null)
                {
                    // The Excel adapter is used when any Excel file name exists, with empty
                    // strings for absent files.
                    ExcelDataAdapter excelDataAdapter = new ExcelDataAdapter(
                        "3M",
                        testPointFile,
                        testPlanFile,
                        testResultFile);
                    result = excelDataAdapter.CheckMultipleSamplePlans(
                        data,
                        isNewPlant,
                        this.OrganizationId);
                }
                else
                {
                    // The MDB adapter handles the case where no Excel file name was supplied.
                    MdbDataAdapter mdbDataAdapter = new MdbDataAdapter(mdbFile, "3M");
                    result = mdbDataAdapter.ReadMDBSchemaMultipleSamplePlants(
                        isNewPlant,
                        this.OrganizationId);
                }
            }
            catch (FaultException ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckMultipleSamplePlans");
            }
            catch (Exception ex)
            {
                // log exception and return error msg
                apiFaultMessage = ExceptionManager.LogException(ex, organizationName, "DataMigrationService.CheckMultipleSamplePlans");

                // The generic message replaces an empty log result, but only for non-fault
                // exceptions.
                if (string.IsNullOrEmpty(apiFaultMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    apiFaultMessage = resourceManager.GetResourceKeyValue("Err_GenericFaultMsg");
                }
            }

            // Converts any captured message into the MessageDetail fault, with status 608 unless
            // authentication set a code.
            if (!string.IsNullOrEmpty(apiFaultMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = apiFaultMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Returns the adapter's flag and dictionary pair. When an error occurred, the fault
            // above has already been thrown instead.
            return result;
        }
    }
}
