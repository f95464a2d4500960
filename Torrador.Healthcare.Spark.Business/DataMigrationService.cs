/*
 * Imports an organization's test points, sample plans and results from uploaded Excel workbooks or
 * an MDB file into the database. ImportData resolves the workflow named in the message, then sets
 * the organization, user, time zone and location ids on the instance. It reads the files into
 * NG3Data through an Excel or MDB adapter, validates that data, and uploads it only when no fatal
 * log entry exists. CreateTestPointsWithMapping works from NG3Data and the organization lists held
 * on the instance, so it depends on that state being in place. Problems are gathered as
 * ImportLogContainer entries, and exceptions in ImportData are turned into a 400 web fault.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Contains Operations related to Data Migration
    /// </summary>
    public partial class DataMigrationService : IDataMigrationService
    {
        #region STATIC VARIABLES

        /// <summary>
        /// Static, so its value is shared by every instance; ImportData copies it into a local at
        /// the start and passes that copy to the adapters and to UploadNG3Data.
        /// </summary>
        private static bool isNewPLantGlobal = false;

        #endregion STATIC VARIABLES

        #region MEMBER VARIABLES

        /// <summary>
        /// Built once in the constructor and used by CombineWithExcelDirectory as the directory
        /// that every uploaded file name must resolve inside.
        /// </summary>
        private string excelDirectoryPath = string.Empty;
        #endregion MEMBER VARIABLES

        #region PROPERTIES

        /// <summary>
        /// Gets or sets a value indicating whether if the import file is of type NG3 compatible or not
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is ng3 compatible]; otherwise, <c>false</c>.
        /// </value>
        public bool NG3Compatible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether if the import file is of type LM1 compatible or not
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is LM1 compatible]; otherwise, <c>false</c>.
        /// </value>
        public bool LM1Compatible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [duplicate file].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [duplicate file]; otherwise, <c>false</c>.
        /// </value>
        private bool DuplicateFile { get; set; }

        /// <summary>
        /// Gets or sets the existing result IDs.
        /// </summary>
        /// <value>
        /// The existing result ids.
        /// </value>
        private HashSet<string> ExistingTestResultIds { get; set; }

        /// <summary>
        /// Model Object containing info about TestPoints,TestPlans, SampleResults and InstrumentDetails
        /// </summary>
        private NG3SchemaModel NG3Data { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        /// <value>
        /// The organization id.
        /// </value>
        private int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization categories.
        /// </summary>
        /// <value>
        /// The organization categories.
        /// </value>
        private List<OrganizationCategoryMaster> OrgCategories { get; set; }

        /// <summary>
        /// Gets or sets the organization custom parameters.
        /// </summary>
        /// <value>
        /// The organization custom parameters.
        /// </value>
        private List<OrganizationCustomParameterMaster> OrgCustomParameters { get; set; }

        /// <summary>
        /// Gets or sets the organization location levels.
        /// </summary>
        /// <value>
        /// The organization location levels.
        /// </value>
        private List<LocationLevelMaster> OrgLocationLevels { get; set; }

        /// <summary>
        /// Gets or sets the organization locations.
        /// </summary>
        /// <value>
        /// The organization locations.
        /// </value>
        private List<LocationMaster> OrgLocations { get; set; }

        /// <summary>
        /// Gets or sets the organization sample plans.
        /// </summary>
        /// <value>
        /// The organization sample plans.
        /// </value>
        private List<TestPlanMaster> OrgSamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the organization test methods.
        /// </summary>
        /// <value>
        /// The organization test methods.
        /// </value>
        private List<OrganizationTestMethodMaster> OrgTestMethods { get; set; }

        /// <summary>
        /// Gets or sets the organization test points.
        /// </summary>
        /// <value>
        /// The organization test points.
        /// </value>
        private List<TestPointMaster> OrgTestPoints { get; set; }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>
        /// The user id.
        /// </value>
        private int UserId { get; set; }

        /// <summary>
        /// Gets or sets the result timezone.
        /// </summary>
        /// <value>
        /// The result timezone.
        /// </value>
        private string resultTimezone { get; set; }

        /// <summary>
        /// Gets or sets the country Id.
        /// </summary>
        /// <value>
        /// The Country Id.
        /// </value>
        private int? countryId { get; set; }

        /// <summary>
        /// Gets or sets the state Id.
        /// </summary>
        /// <value>
        /// The State Id.
        /// </value>
        private int stateId { get; set; }

        /// <summary>
        /// Gets or sets the city Id.
        /// </summary>
        /// <value>
        /// The City Id.
        /// </value>
        private int cityId { get; set; }

        /// <summary>
        /// User TimeZone
        /// </summary>
        /// <value>
        /// The Time Zone.
        /// </value>
        private TimeZoneInfo UserTimeZone { get; set; }

        #endregion PROPERTIES

        #region .. CONSTRUCTORS ..

        /// <summary>
        /// Initializes a new instance of the <see cref="DataMigrationService"/> class.
        /// </summary>
        public DataMigrationService()
        {

            // The template folder sits under the application's base directory.
            var rootPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.ExcelTemplateFolderName);
            // Each character goes through CommonHelper.CommonCleanPathString and is appended, so
            // the stored directory is the cleaned form of rootPath rather than rootPath itself.
            foreach (char c in rootPath)
                this.excelDirectoryPath += CommonHelper.CommonCleanPathString(c);

            // Starts false for each new instance.
            this.DuplicateFile = false;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Method to update the organization information like Category, custome parameters, location etc. based on value in model
        /// </summary>
        /// <returns></returns>
        public List<ImportLogContainer> CreateTestPointsWithMapping()
        {
            // NG3Data must already be filled, normally by ImportData through an adapter, or this
            // line throws before any error entry can be logged.
            var ng3TestPoints = this.NG3Data.TestPoints;
            // Caches resolved location descriptions to their ids so the same description is not
            // looked up again within one call.
            Dictionary<string, int> getLocationMatches = new Dictionary<string, int>();
            // Keyed by the lower-cased first location level; each array holds the UXL100, AQT and
            // AQF method ids in that order.
            Dictionary<string, short[]> locationMetholds = new Dictionary<string, short[]>();
            DataMigration dalMigration = new DataMigration();
            List<ImportLogContainer> listOfErrors = new List<ImportLogContainer>();
            var totalPoints = 0;
            int samplePlans = 0;
            List<TestMethodViewModel> testMethods = null;
            List<TestPointWithMapping> pointsMapping = new List<TestPointWithMapping>();
            Locations locationManager = new Locations();
            TestMethod dalTestMethod = new TestMethod();
            // These three are declared outside the loop, so each iteration either reloads them
            // from the cache or resets them to 0 before they are used.
            short uxlTestMethodId = 0, aqtTestMethodId = 0, aqfTestMethodId = 0;
            foreach (var testPoints in ng3TestPoints)
            {
                var mappingTestPoints = new TestPointWithMapping();

                // The lower-cased first level is the key for the method cache and the parent
                // location name sent to the method query.
                string location = testPoints.Location1.ToLower();
                // Each point is created as version 1, current and imported, with the source
                // TestPointId kept as ImportId. Only IsActive equal to false gives Disabled; any
                // other value gives Enabled.
                var testpoint = new TestPointMaster()
                {
                    CreatedBy = this.UserId,
                    Description = testPoints.Description,
                    FailThreshold = testPoints.FailThreshold,
                    ImportId = testPoints.TestPointId,
                    IsCurrent = true,
                    IsImported = true,
                    OrganizationId = this.OrganizationId,
                    PassThreshold = testPoints.PassThreshold,
                    TestPointName = testPoints.TestPointName,
                    TestPointVersion = 1,
                    Status = (testPoints.IsActive == false) ? (short)Status.Disabled : (short)Status.Enabled
                };
                // An exception in any of the stages below returns at once with one fatal entry.
                // Nothing is saved in that case, because saving happens only after the loop.
                try
                {
                    // The five location levels are reduced to one description, which is used as
                    // the lookup key.
                    var finallocation = GetChildLocationDesc(testPoints.Location1, testPoints.Location2,
                                                            testPoints.Location3, testPoints.Location4,
                                                            testPoints.Location5);

                    // A description that was already resolved reuses its cached id without another
                    // query.
                    if (getLocationMatches.ContainsKey(finallocation))
                    {
                        testpoint.LocationId = getLocationMatches[finallocation];
                    }
                    else
                    {
                        // Only non-zero ids are cached. A description that resolves to 0 is
                        // queried again each time it appears, and the point keeps LocationId 0.
                        testpoint.LocationId = locationManager.GetLocationIdByDesc(finallocation);
                        if (testpoint.LocationId != 0)
                        {
                            getLocationMatches.Add(finallocation, testpoint.LocationId);
                        }
                    }

                    mappingTestPoints.testPoint = testpoint;
                }
                catch (Exception ex)
                {
                    listOfErrors.Add(new ImportLogContainer()
                    {
                        Description = Messages.DataMigration_TestPointAddErr + " : " + testPoints.TestPointName + " : " + ex.Message,
                        IsFatal = true
                    });
                    return listOfErrors;
                }

                try
                {
                    // Selects the organization's custom parameters whose current version name
                    // equals Parameter1, Parameter2 or Parameter3, ignoring case. For example,
                    // Parameter2 "Shift" matches a current version named "SHIFT". Parameters
                    // without a current, named version are skipped.
                    var mappingRequired = this.OrgCustomParameters.Where(x =>
                    {
                        if (x.OrganizationCustomParameterVersions.Count(y => y.ParameterName != null && y.IsCurrent) > 0)
                        {
                            if (x.OrganizationCustomParameterVersions.FirstOrDefault(cv => cv.IsCurrent).ParameterName.ToLower() == testPoints.Parameter1.ToLower())
                            {
                                return true;
                            }
                            if (x.OrganizationCustomParameterVersions.FirstOrDefault(cv => cv.IsCurrent).ParameterName.ToLower() == testPoints.Parameter2.ToLower())
                            {
                                return true;
                            }
                            // The third comparison decides the result once the first two fail.
                            return x.OrganizationCustomParameterVersions.FirstOrDefault(cv => cv.IsCurrent).ParameterName.ToLower() == testPoints.Parameter3.ToLower();
                        }
                        return false;
                    }).ToList();

                    // One mapping is added per matched parameter, carrying that parameter's
                    // category. TestPointId stays 0 because the point has not been saved yet.
                    if (mappingRequired.Any())
                    {
                        foreach (var mapping in mappingRequired)
                        {
                            // Fill in mapping of test point and parameter..
                            mappingTestPoints.parameterMapping.Add(new TestPointCustomParameterMapping()
                            {
                                CategoryId = mapping.OrganizationCategoryId,
                                OrganizationId = this.OrganizationId,
                                ParameterId = mapping.ParameterId,
                                TestPointId = 0,
                                TestPointVersion = 1,
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    listOfErrors.Add(new ImportLogContainer()
                    {
                        Description = Messages.DataMigration_TestPointCustomParamMappingErr + " : " + ex.Message,
                        IsFatal = true
                    });
                    return listOfErrors;
                }

                short[] methodArray;

                // On a cache hit, the three ids of this first-level location are restored from the
                // stored array.
                if (locationMetholds.ContainsKey(location))
                {
                    methodArray = locationMetholds[location];
                    uxlTestMethodId = methodArray[0];
                    aqtTestMethodId = methodArray[1];
                    aqfTestMethodId = methodArray[2];
                }
                else
                {
                    // Reset first, so ids found for the previous point's location do not carry
                    // over when this location has no methods.
                    uxlTestMethodId = 0;
                    aqtTestMethodId = 0;
                    aqfTestMethodId = 0;
                    // Finds the organization's test methods under the parent location named by the
                    // lower-cased first level.
                    testMethods = dalTestMethod.GetTestMethodByParentLocationName(this.OrganizationId, location);

                    // The array is cached only when methods were returned. With none, all three
                    // ids stay 0, and the query runs again for the next point in the same
                    // location.
                    if (testMethods != null && testMethods.Count > 0)
                    {
                        testMethods.ForEach(tm =>
                        {
                            // ShortName is compared case-sensitively and exactly. A method named
                            // differently leaves its id at 0.
                            if (tm.ShortName == "UXL100")
                            {
                                uxlTestMethodId = tm.TestMethodId;
                            }
                            else if (tm.ShortName == "AQT")
                            {
                                aqtTestMethodId = tm.TestMethodId;
                            }
                            else if (tm.ShortName == "AQF")
                            {
                                aqfTestMethodId = tm.TestMethodId;
                            }
                        });

                        methodArray = new short[] { uxlTestMethodId, aqtTestMethodId, aqfTestMethodId };
                        locationMetholds.Add(location, methodArray);
                    }
                }

                try
                {
                    // our type ATP 
                    // ng3 type AQT 
                    // so need to get total of both methodbased on parent location
                    short testMethodID = 0;
                    // Maps the source method label to one of the three ids. For example,
                    // "Aqua-Trace Free" and "AQF100" both give the AQF id, and "ATP" gives the
                    // UXL100 id. Any other label gives 0.
                    switch (testPoints.TestMethod)
                    {
                        case "ATP":
                            testMethodID = uxlTestMethodId;
                            break;
                        case "Aqua-Trace Total":
                            testMethodID = aqtTestMethodId;
                            break;
                        case "Aqua-Trace Free":
                            testMethodID = aqfTestMethodId;
                            break;
                        case "AQF100":
                            testMethodID = aqfTestMethodId;
                            break;
                        case "UXL100":
                            testMethodID = uxlTestMethodId;
                            break;
                        case "AQT200":
                            testMethodID = aqtTestMethodId;
                            break;
                        default:
                            testMethodID = 0;
                            break;
                    }

                    // Runs for every point, including when testMethodID is 0.
                    dalMigration.MarkTestMethodsAsActive(testMethodID, this.OrganizationId, this.UserId);

                    // A method mapping is attached only when a non-zero id was found; otherwise
                    // the point is saved without one.
                    if (testMethodID != 0)
                    {
                        // IsThresholdOverridden is false only when both thresholds are 0. For
                        // example, fail 0 and pass 150 gives true.
                        mappingTestPoints.methodMapping = new TestPointTestMethodMapping()
                        {
                            ATPFailThreshold = testPoints.FailThreshold,
                            ATPPassThreshold = testPoints.PassThreshold,
                            OrganizationId = this.OrganizationId,
                            TestMethodId = testMethodID,
                            TestPointId = 0,
                            TestPointVersion = 0,
                            ThresholdType = (short)2,
                            IsThresholdOverridden = (testPoints.FailThreshold == 0 && testPoints.PassThreshold == 0) ? false : true
                        };
                    }
                }
                catch (Exception ex)
                {
                    listOfErrors.Add(new ImportLogContainer()
                    {
                        Description = Messages.DataMigration_TestPointTestMethodMappingAddErr + " : " + ex.Message,
                        IsFatal = true
                    });
                    return listOfErrors;
                }
                // Points whose plan name is empty or "---" get no plan. Otherwise a version 1 plan
                // of type 1 is built from the point's plan name, with RandomPointCount set to
                // SampleOrder, or 0 when SampleOrder is null.
                if (testPoints.TestPlanName != string.Empty && testPoints.TestPlanName != "---")
                {
                    mappingTestPoints.testPlan = new TestPlanMaster()
                    {
                        CreatedBy = this.UserId,
                        IsCurrent = true,
                        IsImported = true,
                        IsNoRepeat = true,
                        OrganizationId = this.OrganizationId,
                        Status = (short)Status.Enabled,
                        TestPlanName = testPoints.TestPlanName,
                        TestPlanTypeId = 1,
                        TestPlanVersion = 1,
                        RandomPointCount = testPoints.SampleOrder ?? 0,
                        ImportId = null,
                    };
                    mappingTestPoints.testPlanTestPointMapping = new TestPlanTestPointMapping()
                    {
                        Order = testPoints.SampleOrder
                    };
                }
                // Every point that passed the stages above is queued, with or without a method
                // mapping or plan.
                pointsMapping.Add(mappingTestPoints);
                // Counts queued points; after saving, this count is replaced by the number
                // actually added.
                totalPoints++;
            }

            try
            {
                // Snapshot of the plan count before saving, used to work out how many plans the
                // save created.
                int currentPlanCount = this.OrgSamplePlans.Count;
                int pointsAdded = 0;

                // The parent location of each NG3 location is passed along with the points.
                var finalLocations = NG3Data.Locations.Select(x => x.ParentLocation).ToList();
                // All queued points and their mappings are saved in this one call, which reports
                // the number added through pointsAdded.
                dalMigration.AddTestPointsWithMappings(this.OrganizationId, this.UserId, pointsMapping, finalLocations, out pointsAdded);
                totalPoints = pointsAdded;

                // Check if any sample plans are added..
                this.OrgSamplePlans = dalMigration.GetSamplePlans(this.OrganizationId);
                // Plans added is the difference between the reloaded count and the snapshot. For
                // example, 12 plans before and 15 after reports 3. The reloaded list also replaces
                // OrgSamplePlans on the instance.
                samplePlans = this.OrgSamplePlans.Count - currentPlanCount;
            }
            catch (Exception ex)
            {
                listOfErrors.Add(new ImportLogContainer()
                {
                    Description = Messages.DataMigration_TestPointAddErr + " : " + ex.Message,
                    IsFatal = true
                });
                return listOfErrors;
            }
            // Success entries are marked ImportAction true; ImportData counts those to choose its
            // final summary message.
            if (totalPoints > 0)
            {
                listOfErrors.Add(new ImportLogContainer()
                {
                    Description = Messages.DataMigration_TestPointImportSuccess + " : " + totalPoints.ToString(),
                    IsFatal = false,
                    ImportAction = true
                });
            }

            if (samplePlans > 0)
            {
                listOfErrors.Add(new ImportLogContainer()
                {
                    Description = Messages.DataMigration_SamplePlanImportSuccess + " : " + samplePlans.ToString(),
                    IsFatal = false,
                    ImportAction = true
                });
            }

            return listOfErrors;
        }

        /// <summary>
        /// Imports the data using ADO.NET
        /// </summary>
        /// <param name="data">The model data which contains excel/mdb information</param>
        /// <param name="ng3Compatible">if set to <c>true</c> [ng3 compatible].</param>
        public List<ImportLogContainer> ImportData(MappingViewModel data, bool ng3Compatible, string timezoneName, MessageDetail messageDetails, string language, string resultTimezone, string countryName, string stateName, string cityName, int facilityId)
        {
            // Read once per call, so every step of this import sees the same value.
            bool isNewPLant = DataMigrationService.isNewPLantGlobal;
            List<ImportLogContainer> listOfErrors = new List<ImportLogContainer>();
            this.NG3Compatible = data.NG3Compatible;
            this.LM1Compatible = data.LM1Compatible;
            short warning = 0;
            string error = string.Empty;
            string logFileName = string.Empty;
            string logFilePath = string.Empty;
            string orgAndPlantName = string.Empty;
            string logFileBasePath = string.Empty;
            string logFileFullPath = string.Empty;

            // Both settings are cleaned one character at a time, the same way as the template
            // directory, before they are handed to Logger.
            logFileBasePath = System.Configuration.ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            logFileName = System.Configuration.ConfigurationManager.AppSettings[Constants.LogFileNameKey];
            foreach (char c in logFileBasePath)
                logFilePath += CommonHelper.CommonCleanPathString(c);

            foreach (char c in logFileName)
                logFileFullPath += CommonHelper.CommonCleanPathString(c);

            // Locale and time zone are set before the try block, so an unknown time zone id throws
            // directly instead of being turned into the web fault below.
            KeyValueExtractor.SetLocaleInformation(language);
            this.UserTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            this.resultTimezone = resultTimezone;

            DataMigration dataMigration = new DataMigration();

            // The country, state and city ids are looked up by name; state depends on country, and
            // city depends on both. countryId.Value throws when no country id is found, and this
            // also happens outside the try block.
            countryId = dataMigration.GetcountryId(countryName);
            stateId = dataMigration.GetStateId(stateName, countryId.Value);
            cityId = dataMigration.GetCityId(cityName, stateId, countryId.Value);
            try
            {
                #region Workflow Validation
                // May set warning by reference. A non-zero warning later becomes the status code
                // of the returned fault.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref warning);

                var workflowManager = new WorkflowManager();
                WorkFlowMaster wfMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                // With no workflow, the status code is set to the invalid workflow value, and the
                // thrown FaultException is handled by the first catch.
                if (wfMaster == null)
                {
                    warning = (short)MessageType.WorkflowInvalidworkflowid;
                    throw new FaultException("Provided workflow id not exist.");

                }

                // Organization and user come from the workflow, and every later step, including
                // CreateTestPointsWithMapping, reads them from the instance.
                OrganizationId = wfMaster.OrganizationId.Value;
                UserId = wfMaster.UserId.Value;
                orgAndPlantName = wfMaster.OrganizationName;

                // Log output is grouped under the organization name taken from the workflow.
                Logger logger = new Logger(logFilePath, orgAndPlantName, logFileFullPath);
                logger.Log(Category.Information, "Data Import Started. Start Time is: " + DateTime.Now.ToString());

                #endregion Workflow Validation

                #region Creation of Excel Adapter With File Path

                // Each supplied file name is resolved inside the template directory, which throws
                // if it would lead outside it. A null name becomes an empty string.
                string excelObject = data.TestPointMapping.FileName != null ? this.CombineWithExcelDirectory(data.TestPointMapping.FileName) : "";
                string samplePlanObject = data.TestPlanMapping.FileName != null ? this.CombineWithExcelDirectory(data.TestPlanMapping.FileName) : "";
                string TestResultObject = data.TestResultMapping.FileName != null ? this.CombineWithExcelDirectory(data.TestResultMapping.FileName) : "";
                string MDBObject = data.MDBFileMapping.FileName != null ? this.CombineWithExcelDirectory(data.MDBFileMapping.FileName) : "";
                // Cleared so data from an earlier call on this instance cannot be reused if the
                // adapter returns nothing.
                this.NG3Data = null;

                // Any of the three Excel file names selects the Excel path; only when all three
                // are null is the MDB file read.
                if (data.TestPlanMapping.FileName != null || data.TestPointMapping.FileName != null || data.TestResultMapping.FileName != null)
                {
                    // Initialize ExcelDataAdapter
                    ExcelDataAdapter excelAdaptor = new ExcelDataAdapter("3M", excelObject, samplePlanObject, TestResultObject);
                    Locations location = new Locations();
                    // The organization's first-level locations, and those mapped to the given
                    // facility, are passed to the adapter.
                    var finalLocations = location.GetFirstLevelLocations(OrganizationId);
                    var finalMappedLocations = location.GetFirstLevelMappedLocations(OrganizationId, facilityId);
                    List<ImportLogContainer> x_ErrorLog = new List<ImportLogContainer>();
                    NG3SchemaModel ng3Data = this.NG3Data;
                    excelAdaptor.ReadExcelIntoNG3Schema(data, isNewPLant, finalLocations, finalMappedLocations, out ng3Data, out x_ErrorLog);
                    this.NG3Data = ng3Data;

                    #endregion Creation of Excel Adapter With File Path
                    
                    // Adapter messages are kept first, followed by the file checks.
                    listOfErrors.AddRange(x_ErrorLog);

                    // VerifyNG3Data runs only when neither the adapter nor ValidateExcelFile
                    // reported a fatal entry.
                    listOfErrors.AddRange(this.ValidateExcelFile());
                    if (!listOfErrors.Any(x => x.IsFatal == true))
                    {
                        // Verify NG3 Data For Errors
                        listOfErrors.AddRange(this.VerifyNG3Data());
                    }
                }
                else
                {
                    // The MDB path has no separate file check; it relies on the adapter's messages
                    // and VerifyNG3Data.
                    MdbDataAdapter mdbAdaptor = new MdbDataAdapter(MDBObject, "3M");
                    Locations location = new Locations();
                    var finalLocations = location.GetFirstLevelLocations(OrganizationId);
                    var finalMappedLocations = location.GetFirstLevelMappedLocations(OrganizationId, facilityId);
                    NG3SchemaModel ng3Data = this.NG3Data;
                    List<ImportLogContainer> x_ErrorLog = new List<ImportLogContainer>();
                    mdbAdaptor.ReadMDBSchema(isNewPLant, finalLocations, finalMappedLocations, out ng3Data, out x_ErrorLog);
                    this.NG3Data = ng3Data;

                    listOfErrors.AddRange(x_ErrorLog);

                    // A null model from the MDB adapter is reported as a fatal no-data entry,
                    // which also stops the upload below.
                    if (this.NG3Data != null)
                    {
                        listOfErrors.AddRange(this.VerifyNG3Data());
                    }
                    else
                    {
                        listOfErrors.Add(new ImportLogContainer() { Description = Messages.DataMigration_FileNoData, IsFatal = true });
                    }
                }

                // Upload happens only when no fatal entry exists from any earlier step.
                if (!listOfErrors.Any(x => x.IsFatal == true))
                {
                    // For flagging import of incompatible LM1 swab types 
                    if (NG3Data.IncompatibleSwabTypesExist)
                    {
                        // The incompatible swab warning is non-fatal and uses RowNo 999, so it
                        // does not block the upload.
                        listOfErrors.Add(new ImportLogContainer() { Description = Messages.DataMigration_IncompatibleSwabWarning, IsFatal = false, RowNo = 999 });
                        logger.Log(Category.Warning, "Data Migration Completed. Results with incompatible swab types were found and were not imported");
                    }
                    // Upload messages are appended after the validation messages.
                    listOfErrors.AddRange(this.UploadNG3Data(isNewPLant));
                }
            }
            #region Catch Blocks..

            catch (FaultException ex)
            {
                #region Error

                // For a FaultException, error is whatever LogException returns, with no fallback
                // text.
                error = ExceptionManager.LogException(ex, orgAndPlantName, "DataMigrationService.ImportData");

                #endregion Error
            }
            catch (Exception ex)
            {
                // Other exceptions fall back to the localized generic message when LogException
                // returns nothing.
                error = ExceptionManager.LogException(ex, orgAndPlantName, "DataMigrationService.ImportData");
                if (string.IsNullOrEmpty(error))
                {
                    ResourceManager rm = new ResourceManager();
                    error = rm.GetResourceKeyValue(Messages.ErrorOccuredWhileProcessingRequest); // "Error occurred while processing your request. Please try again later";
                }
            }
            #endregion Catch Blocks..

            // A non-empty error ends the call with HTTP 400. Source and destination are swapped,
            // and the status code is the warning when one was set, or the generic data migration
            // code otherwise. No log list is returned and no end time is logged in that case.
            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = warning == 0 ? (short)MessageType.DataMigrationErros : warning;
                messageDetails.ErrorMessage = error;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // A final non-fatal summary is added only when nothing was fatal. It reports
            // completion without data when no entry has ImportAction set, and success otherwise.
            if (!listOfErrors.Any(x => x.IsFatal == true))
            {
                listOfErrors.Add(new ImportLogContainer()
                {
                    Description = listOfErrors.Count(x => x.ImportAction == true) == 0 ? Messages.DataMigration_DatamigrationCompleteWithoutData : Messages.DataMigration_DatamigrationSuccess,
                    IsFatal = false
                });
            }

            // A new logger is created because the earlier one is scoped to the try block. Its
            // organization name is empty if the workflow was never resolved.
            Logger logger1 = new Logger(logFilePath, orgAndPlantName, logFileFullPath);
            logger1.Log(Category.Information, "Data Import Completed. End Time is: " + DateTime.Now.ToString());
            return listOfErrors;
        }

        /// <summary>
        /// Combines a file name with the excel directory and ensures the result stays inside that directory.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The full path of the file.</returns>
        private string CombineWithExcelDirectory(string fileName)
        {
            // GetFullPath normalizes the base directory so it can be compared as a prefix.
            string basePath = Path.GetFullPath(this.excelDirectoryPath);
            // The trailing separator stops a sibling folder from passing the prefix check. For
            // example, base "C:\app\Templates\" does not prefix "C:\app\TemplatesOld\a.xlsx", but
            // "C:\app\Templates" would.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // Combining and then normalizing resolves ".." segments. A rooted fileName replaces
            // the base in Path.Combine and is checked the same way. For example, "..\web.config"
            // resolves outside the base and is rejected.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // The comparison ignores case; any path not under the base throws a FaultException,
            // which ImportData turns into its web fault.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FaultException("Invalid file name.");
            }

            return fullPath;
        }

        #endregion METHODS
    }
}
