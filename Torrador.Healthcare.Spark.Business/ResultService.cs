/*
 * Records, edits and queries test results for one organization; the organization is resolved from
 * the workflow id that each call carries in messageDetails.Source. Every public method follows the
 * same path: validate the workflow, load its WorkFlowMaster, take the organization (and sometimes
 * the user) from it, then hand the work to data managers such as Results, DataMigration and
 * TestPoint. Every public method handles errors the same way. A caught exception becomes an error
 * message, and the method then rewrites messageDetails into a reply and throws it as an HTTP 400
 * WebFaultException. The organizationId and userID fields are instance state that each method
 * reassigns before it reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using AModel = Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using System.Data;
using System.Net;
using System.ServiceModel.Web;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using TestResult = Torrador.Healthcare.Spark.Common.TestResult;
using Timer = System.Timers.Timer;
namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Each public method is self-contained: it resolves its own workflow and builds its own
    /// manager objects. No call depends on an earlier call to this class, except through the two id
    /// fields below.
    /// </summary>
    public class ResultService : IResultService
    {
        /// <summary>
        /// Holds the organization of the workflow resolved by the most recent call. Each method
        /// that reads it assigns it first, from WorkFlowMaster.OrganizationId.Value, in the same
        /// call.
        /// </summary>
        int organizationId;
        /// <summary>
        /// Holds the workflow's user id. Only AddResult and UTCTimezoneNameBasedDate assign it,
        /// each just before using it.
        /// </summary>
        int userID;
        /// <summary>
        /// Receives the text returned by ExceptionManager.LogException for a non-fault exception.
        /// An empty value makes the caller fall back to a localized resource message.
        /// </summary>
        string exceptionMessage = string.Empty;

        /// <summary>
        /// AddResult is used to insert new TestPointResult.
        /// If new Result is Normal/Warning/Error/ failed, for retest
        /// than it is entered with IsRetest=true flag.
        /// if it is new test result than IsRetest flag is mapped as false.
        /// </summary>
        /// <param name="newResult"></param>
        /// <returns></returns>
        public bool AddResult(AModel.ResultsAddModel newResult, AModel.MessageDetail messageDetails, string language, string timezoneName, short tempratureUnit)
        {
            // Starts at 0. CheckWorkflowIdAuthenticated can set it through ref, and a missing
            // workflow sets it to 604. If it is still 0 when an error is reported, the reply
            // carries 608 instead.
            short statusCode = 0;

            string errorMessage = string.Empty;
            string orgName = string.Empty;

            // Becomes true only after every step below completes. When an error produces a
            // non-empty message, the method throws rather than returning false.
            var bIsResultAdd = false;
            try
            {
                // Sets the locale from the language argument before any step runs. Resource-based
                // fault messages raised later in this call depend on it.
                KeyValueExtractor.SetLocaleInformation(language);
                // Marking the date Unspecified lets ConvertTimeToUtc treat it as wall-clock time
                // in timeZoneInfo. With Kind Utc or Local and a different source zone, that call
                // throws. For example, 10:00 in a zone at UTC-5 becomes 15:00 UTC.
                newResult.ResultDate = System.DateTime.SpecifyKind(newResult.ResultDate, System.DateTimeKind.Unspecified);

                // An unknown zone id throws TimeZoneNotFoundException here. The general catch
                // handles it, so the reply carries status 608.
                TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                // A missing workflow sets 604 before throwing. In this method the FaultException
                // message is passed back as-is and is not logged.
                if (workFlowMaster==null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                // The caller's organization and user are replaced with the workflow's values. A
                // workflow without a user makes .Value throw InvalidOperationException, which is
                // reported with 608.
                this.organizationId = workFlowMaster.OrganizationId.Value;
                this.userID = workFlowMaster.UserId.Value;

                newResult.OrganizationId = organizationId;
                newResult.UserId = userID;

                TestPoint testPointManager = new TestPoint();
                List<TestPointResult> measurements = new List<TestPointResult>();

                Results resultManager = new Results();

                TestPlanResult testPlanResult = new TestPlanResult();

                DataMigration dManager = new DataMigration();
                long newResultID = 0;

                int? soourceResultId = null, originalMeasurementId = null;
                int measurementId = 0;

                // A ResultId of 0 means a new plan result. A TestPlanResult header is created with
                // status 1, an empty device id, location and versions fixed at 1, and the opened
                // date in UTC. Its new key becomes newResultID for the rows below.
                if (newResult.ResultId == 0)
                {
                    testPlanResult = new TestPlanResult
                    {
                        DeviceId = "",
                        LocationId = 1,
                        LocationVersion = 1,
                        OpenedBy = newResult.UserId,
                        OpenedDate = TimeZoneInfo.ConvertTimeToUtc(newResult.ResultDate, timeZoneInfo),
                        OrganizationId = organizationId,
                        Status = 1,
                        TestPlanId = newResult.TestPlanId,
                        TestPlanName = newResult.TestPlanName,
                        TestPlanVersion = 1
                    };
                    newResultID = dManager.AddTestPlanResult(testPlanResult);
                }

                DashBoardView sourceResult = null;
                // A retest of an existing measurement reuses the caller's ResultId and records the
                // original MeasurementId. For an adhoc result the lookup key is negated: adhoc
                // result 42 is fetched as -42. When ResultId is nonzero but this condition fails,
                // newResultID keeps its initial 0.
                if (newResult.ResultId != 0 && newResult.MeasurementId != 0 && newResult.IsRetest == true)
                {
                    newResultID = newResult.ResultId;
                    newResult.IsRetest = true;
                    
                    soourceResultId = newResult.MeasurementId;
                    long sn = newResult.IsAdhoc ? (0 - newResultID) : newResultID;
                    sourceResult = resultManager.GetTestPointResult(sn, soourceResultId);
                }
                TestPoint testPointManager1 = new TestPoint();
                Locations locPointMgr = new Locations();
                User userManager = new User();

                // The organization's test methods, the test type and the thresholds are fetched
                // once here. Both the planned and the adhoc branches below use them.
                List<OrganizationTestMethodMaster> lInfo = dManager.GetOrganizationTestMethods(organizationId);
                var testType = resultManager.GetTestType((int)newResult.TestMethodId, organizationId);
                var thresholds = resultManager.GetThresholdsForTestMethod(organizationId, newResult.TestPointId,
                    (int)newResult.TestMethodId);

                if (newResult.IsAdhoc == false)
                {
                    // Builds a planned (non-adhoc) measurement. MeasurementId is passed as 0, and
                    // the stored id is read back later through GetTestPointResults. Thresholds
                    // come from the source result on a retest and from the current test point
                    // settings otherwise. TestMethodVersion is read through a FirstOrDefault
                    // chain. It throws NullReferenceException if the method is missing from the
                    // organization's list or has no current version, and that is reported with
                    // 608.
                    var result = new TestPointResult
                    {
                        CapaComments = newResult.ResultCapaComment,
                        CreatedBy = newResult.UserId,
                        CreatedDate = DateTime.UtcNow,
                        IsAdhoc = newResult.IsAdhoc,
                        IsEdited = false,
                        IsRetest = newResult.IsRetest,
                        Result = newResult.Result,
                        ResultDate = newResult.ResultDate,
                        UtcResultDate = TimeZoneInfo.ConvertTimeToUtc(newResult.ResultDate, timeZoneInfo),
                        ResultId = newResultID,
                        MeasurementId = measurementId,
                        OriginalMeasurementId = soourceResultId,
                        ResultTakenBy = newResult.UserId,
                        ResultTakenByName = userManager.GetUserName(organizationId, newResult.UserId),
                        ResultValue = newResult.ResultValue,
                        Status = 1,
                        TestMethodId = newResult.TestMethodId,
                        TestMethodName = newResult.TestMethodName,
                        TestPointId = newResult.TestPointId,
                        TestPointName = newResult.TestPointName,
                        TestPointLocationId
                            = testPointManager1.GetTestPointDetails(organizationId, newResult.TestPointId).LocationId,
                        LocationName =
                            locPointMgr.GetLocationName(organizationId,
                                testPointManager1.GetTestPointDetails(organizationId, newResult.TestPointId).LocationId)
                                .LocationName,
                        TestPointVersion =
                            testPointManager1.GetTestPointDetails(organizationId, newResult.TestPointId).TestPointVersion
                        ,
                        TestMethodVersion =
                            lInfo.FirstOrDefault(x => x.TestMethodId == newResult.TestMethodId)
                                .OrganizationTestMethodVersions.FirstOrDefault(x => x.IsCurrent == true)
                                .TestMethodVersion
                        ,
                        TestType = testType,
                        ATPPassThreshold = sourceResult != null ? sourceResult.PassThreshold : thresholds.PassThreshold,
                        ATPFailThreshold = sourceResult != null ? sourceResult.FailThreshold : thresholds.FailThreshold,
                        ThresholdType = (short)thresholds.ThresholdType,
                        ReasonToAdd = newResult.ReasonToAdd, Is3MSwab = true,
                        TimeZoneName = timezoneName
                    };
                    // Only temperature-type test methods get a unit. The unit id comes from the
                    // tempratureUnit argument, and its display name is looked up by that id.
                    OrganizationConfigurationManager orgConfigMgr = new OrganizationConfigurationManager();
                    if (orgConfigMgr.IsTestMethodTemperatureType((int)newResult.TestMethodId))
                    {
                        result.UnitId = tempratureUnit;
                        if (result.UnitId != null)
                            result.UnitName = orgConfigMgr.GetUnitName((int)result.UnitId);
                    }
                    // The planned row is written before the mapping checks that follow. A mapping
                    // check that fails after this point raises its fault once this insert has
                    // already run.
                    resultManager.AddTestPointResult(result);
                }
                // A first-time mapping must name a test method linked to the test point. There are
                // two failure cases, no linked methods at all or a method outside the list, and
                // each raises its own localized fault. Status stays 0, so either case is reported
                // as 608.
                if (newResult.ForMapping && !newResult.IsRetest)
                {
                    List<int> testMethodIds = testPointManager.GetTestMethodsIdsForTestPoint(newResult.OrganizationId,
                        newResult.TestPointId);

                    if (testMethodIds == null || testMethodIds.Count == 0)
                        throw new FaultException(Torrador.Healthcare.Spark.Business.Resources.Messages.Result_NoTestMethodForPoint);

                    if (!testMethodIds.Contains((int)newResult.TestMethodId))
                        throw new FaultException(Torrador.Healthcare.Spark.Business.Resources.Messages.Result_NoMatchingTestMethod);
                }
                // Handles adhoc entries that point at an existing adhoc result and measurement. A
                // TestPointId of 0 marks an unplanned test: the location id is 0, the name is
                // "UNPLANNED TEST", the version is 1 and both thresholds are 0. A null ResultValue
                // is stored as 0. The measurement id is cast to short, which wraps values above
                // 32767; 40000 becomes -25536.
                if (newResult.IsAdhoc && newResult.ResultId != 0 && newResult.MeasurementId != 0)
                {
                    if (newResult.IsRetest == true)
                        originalMeasurementId = newResult.MeasurementId;

                    var measure = new AdhocTestPointResult()
                    {
                        CapaComments = newResult.ResultCapaComment,
                        CreatedBy = newResult.UserId,
                        CreatedDate = DateTime.UtcNow,
                        IsAdhoc = true,
                        IsEdited = false,
                        Result = newResult.Result,
                        ResultDate = newResult.ResultDate,
                        UtcResultDate = TimeZoneInfo.ConvertTimeToUtc(newResult.ResultDate, timeZoneInfo),
                        IsMapped = newResult.IsMapped,
                        IsRetest = newResult.IsRetest,
                        AdhocResultId = newResult.ResultId,
                        AdhocMeasurementId = (short)newResult.MeasurementId,
                        OriginalAdhocMeasurementId = originalMeasurementId,
                        ResultTakenBy = newResult.UserId,
                        ResultTakenByName = userManager.GetUserName(organizationId, newResult.UserId),
                        ResultValue = newResult.ResultValue == null ? 0 : (double)newResult.ResultValue,
                        Status = 1,
                        TestMethodId = newResult.TestMethodId,
                        TestMethodName = newResult.TestMethodName,
                        TestPointId = newResult.TestPointId,
                        TestPointName = newResult.TestPointName,
                        TestPointLocationId = newResult.TestPointId == 0
                            ? 0
                            : testPointManager1.GetTestPointDetails(organizationId, newResult.TestPointId).LocationId,
                        LocationName = newResult.TestPointId == 0
                            ? "UNPLANNED TEST"
                            : locPointMgr.GetLocationName(organizationId,
                                testPointManager1.GetTestPointDetails(organizationId, newResult.TestPointId).LocationId)
                                .LocationName,
                        TestPointVersion = newResult.TestPointId == 0
                            ? (short)1
                            : testPointManager1.GetTestPointDetails(organizationId, newResult.TestPointId).TestPointVersion
                        ,
                        TestMethodVersion =
                            lInfo.FirstOrDefault(x => x.TestMethodId == newResult.TestMethodId)
                                .OrganizationTestMethodVersions.FirstOrDefault(x => x.IsCurrent == true)
                                .TestMethodVersion
                        ,
                        TestType = testType,
                        ATPPassThreshold = newResult.TestPointId == 0 ? 0 : thresholds.PassThreshold,
                        ATPFailThreshold = newResult.TestPointId == 0 ? 0 : thresholds.FailThreshold,
                        ThresholdType = (short)thresholds.ThresholdType,
                        Is3MSwab = true,
                        TimeZoneName = timezoneName
                    };
                    // A retest that is not for mapping is stored with AddAdhocRetestResult. Any
                    // mapping request goes to AddTestPointMappingToAdhocResult together with the
                    // thresholds. An adhoc entry that is neither reaches neither call.
                    if (!newResult.ForMapping && newResult.IsRetest)
                        resultManager.AddAdhocRetestResult(measure);
                    else if (newResult.ForMapping)
                        resultManager.AddTestPointMappingToAdhocResult(measure, thresholds);
                }

               

                // Custom parameters are attached only to planned results. All measurements of
                // newResultID are reloaded, and every selected pair is bound to the highest
                // MeasurementId, taken as the row just inserted. For measurements 1, 2 and 3, each
                // mapping gets 3. An empty reload makes Max throw, and a non-numeric key or value
                // makes Convert throw FormatException; both are reported with 608.
                if (newResult.IsAdhoc == false)
                {
                    measurements = dManager.GetTestPointResults(newResultID);

                    //adding custom parameter mapping to the databse if there are any.
                    if (newResult.SelectedCategoryParameterIds != null && newResult.SelectedCategoryParameterIds.Count != 0)
                    {
                        // Each pair is inserted through its own call with a one-element list, so
                        // pairs stored before a failing pair stay stored.
                        for (int i = 0; i < newResult.SelectedCategoryParameterIds.Count; i++)
                        {
                            TestResultCustomParameterMapping testResultCustomParameterMap = new TestResultCustomParameterMapping
                            {
                                MeasurementId = measurements.Max(x => x.MeasurementId),
                                OrganizationCategoryId = Convert.ToInt32((newResult.SelectedCategoryParameterIds.ElementAt(i)).Key),
                                ParameterId = Convert.ToInt16((newResult.SelectedCategoryParameterIds.ElementAt(i)).Value),
                                ResultId = newResultID
                            };

                            dManager.AddTestResultCustomParameterMapping(new List<TestResultCustomParameterMapping>()
                            { testResultCustomParameterMap });
                        }
                    }
                }

                bIsResultAdd = true;
            }

            catch (FaultException fe)
            {
                // A fault keeps its own message and the status code set before it was thrown.
                errorMessage = fe.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged under this method's label, and the returned text
                // becomes the reply message. An empty log result falls back to the localized
                // AddResult_Exception text.
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.AddResult");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("AddResult_Exception");
                }
            }
            // Any non-empty error turns messageDetails into the reply. The original source becomes
            // the destination, the source becomes SPARK_WEBAPP and the status defaults to 608. The
            // object is then thrown as the body of an HTTP 400 fault.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }

            return bIsResultAdd;
        }

        /// <summary>
        /// Map category and parameters to the model to insert into the TestResultCustomParameterMapping table.
        /// </summary>
        /// <param name="resEdit"></param>
        public List<EditTestResultCustomParameterMapping> ConvertToEditTestResultCustomParameterMappingList(AModel.ResultsEditModel resEdit)
        {
            // Pairs old and new category-parameter selections by position into edit records for
            // AddEditMeasurementParameter.
            List<EditTestResultCustomParameterMapping> testResultCustomParameterMapping =
                    new List<EditTestResultCustomParameterMapping>();

            // The loop count comes from the new selections when present, otherwise from the old.
            // With 2 new and 3 old entries, only the first two pairs are built. With more new than
            // old entries, ElementAt on the old side throws ArgumentOutOfRangeException. Both
            // lists null throws NullReferenceException, and EditResult avoids that case by
            // checking for at least one list.
            for (int i = 0; i < (resEdit.SelectedNewCategoryParameterIds ?? resEdit.SelectedOldCategoryParameterIds).Count; i++)
            {
                EditTestResultCustomParameterMapping parameterMapping =
                    new EditTestResultCustomParameterMapping();

                // Each side is filled only when its list exists. Otherwise that side's ids keep
                // their default values.
                if (resEdit.SelectedOldCategoryParameterIds != null)
                {
                    string oldOrganizationCatId = (resEdit.SelectedOldCategoryParameterIds.ElementAt(i)).Key;
                    string oldParamIds = (resEdit.SelectedOldCategoryParameterIds.ElementAt(i)).Value;

                    // The keys and values arrive as strings. A non-numeric string, or one outside
                    // the Int32 or Int16 range, makes Convert throw.
                    parameterMapping.OldOrganizationCategoryId = Convert.ToInt32(oldOrganizationCatId);
                    parameterMapping.OldParameterId = Convert.ToInt16(oldParamIds);
                }
                if (resEdit.SelectedNewCategoryParameterIds != null)
                {
                    string newOrganizationCatId = (resEdit.SelectedNewCategoryParameterIds.ElementAt(i)).Key;
                    string newParamIds = (resEdit.SelectedNewCategoryParameterIds.ElementAt(i)).Value;

                    parameterMapping.NewOrganizationCategoryId = Convert.ToInt32(newOrganizationCatId);
                    parameterMapping.NewParameterId = Convert.ToInt16(newParamIds);
                }
                // Every record carries the editor id, which EditResult has already replaced with
                // the workflow user when one exists.
                parameterMapping.EditedBy = resEdit.EditedBy;
                testResultCustomParameterMapping.Add(parameterMapping);
            }
            return testResultCustomParameterMapping;
        }

        /// <summary>
        /// Facilitates editing result records.
        /// </summary>
        /// <param name="resultEditData">Edited result</param>
        /// <returns>Status.True if editing is success otherwise false</returns>
        public bool EditResult(AModel.ResultsEditModel resultEditData, AModel.MessageDetail messageDetails,string language)
        {
            // Same status convention as AddResult: 604 for a missing workflow, and 608 when
            // nothing set a code.
            short statusCode = 0;
            string errorMessage = string.Empty;
            string orgName = string.Empty;
            bool isEditSuccess = false;

            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                // Unlike AddResult, this method does not read the workflow user through .Value.
                // The user is taken only when HasValue is true, so a workflow without a user still
                // proceeds.
                this.organizationId = workFlowMaster.OrganizationId.Value;

                // A null edit model skips all work. The method then returns false without raising
                // a fault.
                if (resultEditData != null)
                {
                    // The organization always comes from the workflow. EditedBy is overwritten
                    // only when the workflow has a user; otherwise the caller's value stays.
                    resultEditData.OrganizationId = this.organizationId;
                    if (workFlowMaster.UserId.HasValue)
                        resultEditData.EditedBy = workFlowMaster.UserId.Value;

                    Results resultManager = new Results();
                    if (!resultEditData.IsAdhoc)
                    {
                        // The edit model is converted once, and the same EditMeasurement instance
                        // is passed to every manager call below.
                        EditMeasurement editMasterMeasure = ConvertToEditMeasurementMaster(resultEditData);
                        
                        // With parameter selections, the edit is recorded together with the paired
                        // old and new values. The result value and assigned user are then updated,
                        // and finally the stored parameter mappings are rewritten from the
                        // flattened list.
                        if (resultEditData.SelectedOldCategoryParameterIds != null
                            || resultEditData.SelectedNewCategoryParameterIds != null)
                        {
                            List<EditTestResultCustomParameterMapping> resParamCollection =
                                ConvertToEditTestResultCustomParameterMappingList(resultEditData);

                            List<TestResultCustomParameterMapping> parameterMapping =
                                ConvertToTestResultCustomParameterMapping(resultEditData);

                            resultManager.AddEditMeasurementParameter(editMasterMeasure, resParamCollection);
                            resultManager.UpdateResultValue(editMasterMeasure, resultEditData.AssignedUserId, resultEditData.AssignedUserName);
                            resultManager.UpdateResultParameterMapping(parameterMapping);
                        }
                        else
                        {
                            // Without parameter selections, only the edit record and the result
                            // value and assigned user are written.
                            resultManager.AddEditMeasurementWithoutParameter(editMasterMeasure);
                            resultManager.UpdateResultValue(editMasterMeasure, resultEditData.AssignedUserId, resultEditData.AssignedUserName);
                        }
                        // Success is set after the manager calls return. A throw from any of them
                        // skips this line and is reported instead.
                        isEditSuccess = true;
                    }
                    else if (resultEditData.IsAdhoc)
                    {
                        // Adhoc edits use the adhoc result and measurement ids and never touch
                        // custom parameter mappings.
                        AdhocEditMeasurement amEdit = ConvertToAdhocEditMeasurement(resultEditData);
                        if (amEdit != null)
                        {
                            resultManager.AddAdhocEditMeasurement(amEdit);
                            resultManager.UpdateAdhocResultValue(amEdit, resultEditData.AssignedUserId, resultEditData.AssignedUserName);
                        }
                        isEditSuccess = true;
                    }
                }
            }
            catch (FaultException fe)
            {
                // Here faults are logged too, unlike AddResult, and the logged text becomes the
                // reply message.
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.Edit");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.Edit");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    // The fallback message for this method is the localized EditResult_Exception
                    // text.
                    errorMessage = resMgmt.GetResourceKeyValue("EditResult_Exception");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            
            return isEditSuccess;
        }

        /// <summary>
        /// To map newly added properties of resultedit to ediited measurement
        /// </summary>
        /// <param name="resultsEditModel"></param>
        /// <returns></returns>
        private static AdhocEditMeasurement ConvertToAdhocEditMeasurement(AModel.ResultsEditModel resultsEditModel)
        {
            // Copies the edit model into an adhoc edit record. EditDate and EditedBy are set only
            // when present, so without them the record keeps the type's defaults. The measurement
            // id cast to short wraps values above 32767.
            AdhocEditMeasurement editMap = new AdhocEditMeasurement();

            editMap.ReasonForChange = resultsEditModel.ReasonForChange;
            if (resultsEditModel.EditDate.HasValue)
                editMap.EditDate = resultsEditModel.EditDate.Value;
            if (resultsEditModel.EditedBy.HasValue)
                editMap.EditedBy = resultsEditModel.EditedBy.Value;
            editMap.OrganizationId = resultsEditModel.OrganizationId;
            editMap.AdhocMeasurementId = (short)resultsEditModel.MeasurementId;
            editMap.AdhocResultId = resultsEditModel.ResultId;
            editMap.NewResult = resultsEditModel.NewResult;
            editMap.NewResultValue = resultsEditModel.NewResultValue;
            editMap.OldResult = resultsEditModel.OldResult;
            editMap.OldResultValue = resultsEditModel.OldResultValue;
            editMap.OldCapaComments = resultsEditModel.OldCapaComments;
            editMap.NewCapaComments = resultsEditModel.NewCapaComments;
            editMap.OldTester = resultsEditModel.OldTester;
            editMap.NewTester = resultsEditModel.NewTester;
            return editMap;
        }

        /// <summary>
        /// To map newly added properties of resultedit to ediited measurement master
        /// </summary>
        /// <param name="resultsEditModel"></param>
        /// <returns></returns>
        private static EditMeasurement ConvertToEditMeasurementMaster(AModel.ResultsEditModel resultsEditModel)
        {
            // Same field-by-field copy as the adhoc version, but it fills the planned-result ids
            // MeasurementId and ResultId. The same short cast applies to the measurement id.
            EditMeasurement editMap = new EditMeasurement();

            editMap.ReasonForChange = resultsEditModel.ReasonForChange;
            if (resultsEditModel.EditDate.HasValue)
                editMap.EditDate = resultsEditModel.EditDate.Value;
            if (resultsEditModel.EditedBy.HasValue)
                editMap.EditedBy = resultsEditModel.EditedBy.Value;
            editMap.OrganizationId = resultsEditModel.OrganizationId;
            editMap.MeasurementId = (short)resultsEditModel.MeasurementId;
            editMap.ResultId = resultsEditModel.ResultId;
            editMap.NewResult = resultsEditModel.NewResult;
            editMap.NewResultValue = resultsEditModel.NewResultValue;
            editMap.OldResult = resultsEditModel.OldResult;
            editMap.OldResultValue = resultsEditModel.OldResultValue;
            editMap.OldCapaComments = resultsEditModel.OldCapaComments;
            editMap.NewCapaComments = resultsEditModel.NewCapaComments;
            editMap.OldTester = resultsEditModel.OldTester ;
            editMap.NewTester = resultsEditModel.NewTester;
            return editMap;
        }

        /// <summary>
        /// Fills Sample Test Plan dropdown list
        /// </summary>
        /// <returns>List of sample test plan mapped to KeyValuePair object</returns>
        public Dictionary<int, string> GetSampleTestPlans(AModel.MessageDetail messageDetails, string language, int[] locationPlantArray = null)
        {
            // Uses the shared status convention: 604 for a missing workflow, 608 when no code was
            // set.
            short statusCode = 0;

            string errorMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                this.organizationId = workFlowMaster.OrganizationId.Value;
                // A workflow without a user queries with user id 0 instead of throwing.
                int userId = workFlowMaster.UserId.HasValue ? workFlowMaster.UserId.Value : 0;

                Results ResultsManager = new Results();

                Dictionary<int, string> samplePlansCollection = new Dictionary<int, string>();

                // The optional locationPlantArray is passed through unchanged to narrow the plans
                // returned.
                List<ResultsViewModel> testPlanList = ResultsManager.GetSampleTestPlansList(this.organizationId, userId, locationPlantArray);
                // Dictionary.Add throws ArgumentException when two rows share a TestPlanId. That
                // error is logged and reported with 608.
                testPlanList.ForEach(x => samplePlansCollection.Add(x.TestPlanId, x.TestPlanName));

                return samplePlansCollection;
            }
            catch (FaultException fe)
            {
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.GetTesterUsers");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.GetTesterUsers");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            // Reached only when an error produced an empty message. The caller then receives null
            // rather than a fault.
            return null;
        }

        /// <summary>
        /// Fills search results data
        /// </summary>
        /// <returns>List of SearchResultModel</returns>
        public List<AModel.SearchResultModel> GetSearchResults(AModel.ResultsModel searchParameters, AModel.MessageDetail messageDetails, string language,string timezoneName,int userId,int[] locationPlantArray=null)
        {
            // Uses the shared status convention: 604 for a missing workflow, 608 when no code was
            // set.
            short statusCode = 0;
            string errorMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                this.organizationId = workFlowMaster.OrganizationId.Value;

                
                Results resultsManager = new Results();
                // The search filter starts with the caller's location and tester. The date and
                // method fields are added after the dates are normalized.
                ResultsViewModel searchModel = new ResultsViewModel() { LocationId = searchParameters.LocationId, TesterId = searchParameters.TesterId };

                searchParameters.StartDate = DateTime.SpecifyKind(searchParameters.StartDate, DateTimeKind.Unspecified);
                AModel.ResultsModel resultsModel = searchParameters;

                // Extends the end date to the last millisecond before the same time next day. A
                // midnight EndDate becomes 23:59:59.999 of that day, while an EndDate of 10:00
                // becomes 09:59:59.999 the next day. Building from ticks drops the Kind, so the
                // next line marks it Unspecified again.
                resultsModel.EndDate = new DateTime(searchParameters.EndDate.AddDays(1).Ticks).AddMilliseconds(-1);
                resultsModel.EndDate = DateTime.SpecifyKind(resultsModel.EndDate, DateTimeKind.Unspecified);

                searchModel.StartDate = searchParameters.StartDate;
                searchModel.EndDate = searchParameters.EndDate;
                searchModel.TestMethodId = searchParameters.TestMethodId;
                searchModel.TestPlanId = searchParameters.TestPlanId;
                searchModel.TestMethodName = searchParameters.TestMethodName;

                // Returns one row per measurement within the filter. The optional
                // locationPlantArray narrows the locations searched.
                List<SearchResultsView> dbview = resultsManager.GetSearchResults(searchModel, organizationId, locationPlantArray);


                var uid = 1;
                // Numbers each distinct (ResultId, TestPointUniqueId, TestMethodId) triple from 1
                // in first-seen order. The value is the triple joined with underscores. Rows
                // (5,A,2), (5,A,2) and (5,B,2) give 1:"5_A_2" and 2:"5_B_2". uid advances once per
                // group while ToList enumerates.
                var mappingList = dbview.Select(x=>new {x.ResultId,x.TestPointUniqueId,x.TestMethodId}).GroupBy(x => new { x.ResultId,x.TestPointUniqueId,x.TestMethodId}).Select(x => x.FirstOrDefault()).Select(x => new KeyValuePair<int, string>(uid++, x.ResultId.ToString() + "_" + x.TestPointUniqueId + "_" + x.TestMethodId.ToString())).ToList();

                // Item1 is the date format string and Item2 is a flag. Both are passed to the
                // date-string helpers below and tested again before the slash replacement.
                Tuple<string, bool> dateTimeFormat = CommonFunctions.getDateAndTimeFormat(organizationId, userId);

                var resource = new ResourceManager();
                // The organization's time zone short name is passed to each row's date formatting,
                // alongside the row's own zone names.
                string orgTimeZoneName = new OrganizationConfigurationManager().GetTimezoneOfOrganization(this.organizationId);
                string orgTimeZoneShortName = CommonFunctions.getTimeZoneShortName(orgTimeZoneName);
                // Each row's status text is found by casting Result to TestResult and using its
                // description as a resource key, so a null Result throws. UniqueId is "R", the
                // ResultId, "_" and the triple's number, so rows of the same result, point and
                // method share an id, such as "R5_1". Rows are grouped by that id and sorted by
                // date ascending within each group. Groups are then ordered by their earliest
                // date, descending.
                var searchResult = dbview.Select(x => new AModel.SearchResultModel()
                    {
                        ResultId = x.ResultId,
                        MeasurementId = x.MeasurementId,
                        TestPointId = x.TestPointId,
                        TestPointName = x.TestPointName,

                        TestMethodId = x.TestMethodId,
                        TestMethodName = x.TestMethodName,

                        EditedByName = x.TesterName,

                        ResultValue = x.ResultValue,
                        ResultDate = x.ResultDate ?? (DateTime?)null,
                        Result = x.Result,
                        ResultStatus = resource.GetResourceKeyValue(Torrador.Healthcare.Spark.Common.EnumExtension.GetDescription((TestResult)x.Result.Value)),
                        ResultComment = x.ResultComment,
                        TesterId = x.TesterId,
                        TesterName = x.TesterName,
                        ResultDateString = CommonFunctions.getDateString(x.ResultDate ?? (DateTime?)null, dateTimeFormat, x.TimeZoneShortName, x.TimeZoneName==null?false:true, orgTimeZoneShortName),
                        ResultMilitaryDateString = CommonFunctions.getMilitrayDateString(x.ResultDate ?? (DateTime?)null, dateTimeFormat, x.TimeZoneShortName, x.TimeZoneName == null ? false : true, orgTimeZoneShortName),
                        LocationName = x.LocationName,

                        IsAdhoc = x.IsAdhoc,
                        IsRetest = x.IsRetest,
                        IsMapped = x.IsMapped,
                        UniqueId = "R" + x.ResultId.ToString() + "_" + mappingList.FirstOrDefault(y => y.Value == x.ResultId.ToString() + "_" + x.TestPointUniqueId + "_" + x.TestMethodId.ToString()).Key.ToString(),
                        ThresholdType = x.ThresholdType,
                        MinRange = x.MinRange,
                        MaxRange = x.MaxRange
                    }).GroupBy(x => x.UniqueId).Select(x => x.ToList().OrderBy(y => y.ResultDate).ToList()).OrderByDescending(x => x.FirstOrDefault().ResultDate).ThenByDescending(x => x.FirstOrDefault().ResultDate?.TimeOfDay).ToList();

                List<AModel.SearchResultModel> resultModel = new List<AModel.SearchResultModel>();
                // Reverses each group in place so its newest row comes first, then flattens the
                // groups. Group X at 09:00 and 11:00 and group Y at 10:00 come out as Y 10:00, X
                // 11:00, X 09:00.
                searchResult.ForEach(x => { x.Reverse(); resultModel.AddRange(x); });

                // When Item2 is set and the format is not dd-MM-yyyy, hyphens in ResultDateString
                // become slashes. ResultMilitaryDateString is left unchanged.
                if (dateTimeFormat.Item2 == true && dateTimeFormat.Item1 != "dd-MM-yyyy")
                {
                    foreach (var row in resultModel)
                    {
                        if (row.ResultDateString.Contains("-"))
                        {
                            row.ResultDateString = row.ResultDateString.Replace("-", "/");
                        }
                    }
                }
                return resultModel;
            }
            catch (FaultException fe)
            {
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.GetSearchResults");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.GetSearchResults");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            // Reached only when an error produced an empty message, in which case the caller gets
            // null.
            return null;
        }

        /// <summary>
        /// Fills Tester filter dropdown list
        /// </summary>
        /// <returns>List of Tester users mapped to KeyValuePair</returns>
        public Dictionary<int, string> GetTesterUsers(AModel.MessageDetail messageDetails, string language, int[] locationPlantArray = null)
        {
            // Uses the shared status convention: 604 for a missing workflow, 608 when no code was
            // set.
            short statusCode = 0;

            string errorMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                this.organizationId = workFlowMaster.OrganizationId.Value;
                // Unlike GetSampleTestPlans, this requires a workflow user. A missing user throws
                // InvalidOperationException, reported with 608.
                int userId =workFlowMaster.UserId.Value;

                Results resultsManager = new Results();

                Dictionary<int, string> testers = new Dictionary<int, string>();

                List<ResultsViewModel> testerList = resultsManager.GetTesterUsersList(this.organizationId, userId, locationPlantArray);
                // Two rows with the same TesterId make Add throw ArgumentException, which is
                // logged and reported.
                testerList.ForEach(x => testers.Add(x.TesterId, x.TesterName));

                return testers;
            }
            catch (FaultException fe)
            {
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.GetTesterUsers");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.GetTesterUsers");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            // Reached only when an error produced an empty message.
            return null;
        }



        /// <summary>
        /// Gets the pass and fail threshold values of the test method selected
        /// </summary>
        /// <returns>for instance 'pass','fail'.</returns>
        public AModel.TestMethodThresholdsModel GetThresholdsForResult(AModel.MessageDetail messageDetails, string language, int testPointId, int testMethodId)
        {
            // Uses the shared status convention: 604 for a missing workflow, 608 when no code was
            // set.
            short statusCode = 0;

            string errorMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                this.organizationId = workFlowMaster.OrganizationId.Value;

                var thresholds = new AModel.TestMethodThresholdsModel();

                Results resultManager = new Results();

                // Reads the thresholds for this test point and method within the workflow's
                // organization and maps them to the service model. A null entity makes the
                // converter throw NullReferenceException, reported with 608.
                return ConvertTestMethodThresholdsEntityToModel(resultManager.GetThresholdsForTestMethod(this.organizationId, testPointId, testMethodId));
            }
            catch (FaultException fe)
            {
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.GetThresholdsForResult");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.GetThresholdsForResult");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            // Reached only when an error produced an empty message.
            return null;
        }

        /// <summary>
        /// For mapping testmethodentity to the testmethodmodel.
        /// </summary>
        /// <param name="testMethodEntity"></param>
        /// <returns></returns>
        private  AModel.TestMethodThresholdsModel ConvertTestMethodThresholdsEntityToModel(TestMethodThresholdsEntity testMethodEntity)
        {
            // Copies six fields: the id, name, pass threshold, fail threshold, test type and
            // threshold type.
            return new AModel.TestMethodThresholdsModel()
            {
                TestMethodId = testMethodEntity.TestMethodId,
                TestMethodName = testMethodEntity.TestMethodName,
                PassThreshold = testMethodEntity.PassThreshold,
                FailThreshold = testMethodEntity.FailThreshold,
                TestType = testMethodEntity.TestType,
                ThresholdType = testMethodEntity.ThresholdType
            };
        }

        /// <summary>
        /// Map category and parameters to the model to insert into the TestResultCustomParameterMapping table.
        /// </summary>
        /// <param name="resEdit"></param>
        private List<TestResultCustomParameterMapping> ConvertToTestResultCustomParameterMapping(AModel.ResultsEditModel resEdit)
        {
            // Flattens the selections into mapping rows for UpdateResultParameterMapping, pairing
            // old and new entries by position with the same count rule as the edit list above.
            List<TestResultCustomParameterMapping> testResultCustomParameterMapping =
                   new List<TestResultCustomParameterMapping>();

            for (int i = 0; i < (resEdit.SelectedNewCategoryParameterIds ?? resEdit.SelectedOldCategoryParameterIds).Count; i++)
            {
                TestResultCustomParameterMapping parameterMapping =
                    new TestResultCustomParameterMapping();

                // The old side supplies only the category id. When a new list exists, its category
                // id overwrites this one and ParameterId is set from it. With only old selections,
                // ParameterId keeps its default.
                if (resEdit.SelectedOldCategoryParameterIds != null)
                {
                    string organizationCatId = (resEdit.SelectedOldCategoryParameterIds.ElementAt(i)).Key;
                    parameterMapping.OrganizationCategoryId = Convert.ToInt32(organizationCatId);
                }
                if (resEdit.SelectedNewCategoryParameterIds != null)
                {
                    string organizationCatId = (resEdit.SelectedNewCategoryParameterIds.ElementAt(i)).Key;
                    string paramIds = (resEdit.SelectedNewCategoryParameterIds.ElementAt(i)).Value;

                    parameterMapping.OrganizationCategoryId = Convert.ToInt32(organizationCatId);
                    parameterMapping.ParameterId = Convert.ToInt16(paramIds);
                }
                // Every row carries the edit model's ResultId and MeasurementId, so all mappings
                // attach to the single measurement being edited.
                parameterMapping.EditedBy = resEdit.EditedBy;
                parameterMapping.ResultId = resEdit.ResultId;
                parameterMapping.MeasurementId = resEdit.MeasurementId;
                testResultCustomParameterMapping.Add(parameterMapping);
            }
            return testResultCustomParameterMapping;
        }

        /// <summary>
        /// Gets the current date and time in the given time zone as a formatted string
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="TimezoneName"></param>
        /// <returns></returns>

        public string UTCTimezoneNameBasedDate(AModel.MessageDetail messageDetails, string language,string TimezoneName)
        {
            // Uses the shared status convention: 604 for a missing workflow, 608 when no code was
            // set.
            short statusCode = 0;

            string errorMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);

                this.organizationId = workFlowMaster.OrganizationId.Value;
                // The workflow user must be present, because the date format is chosen per
                // organization and user.
                this.userID = workFlowMaster.UserId.Value;

                Tuple<string,bool> dateTimeFormat = CommonFunctions.getDateAndTimeFormat(organizationId, userID);

                // Converts the current UTC time into the requested zone and formats it with empty
                // zone names and the flag off. An unknown zone id throws
                // TimeZoneNotFoundException, reported with 608.
                var UTCformat = CommonFunctions.getDateString(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(TimezoneName)), dateTimeFormat, "", false, "");
                // Uses the same slash rule as GetSearchResults, so both methods render dates the
                // same way for a given format.
                if (dateTimeFormat.Item2 == true && dateTimeFormat.Item1 != "dd-MM-yyyy")
                {
                        UTCformat = UTCformat.Replace("-", "/");
                    
                }
                return UTCformat;
            }
            catch (FaultException fe)
            {
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.UTCTimezoneNameBasedDate");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.UTCTimezoneNameBasedDate");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            // Reached only when an error produced an empty message.
            return null;
        }


        /// <summary>
        /// Gets organization locationid
        /// </summary>
        /// <returns>Location id of the result being retested.</returns>
        public string RetestResultFacilityId(int ResultId,bool IsAdhoc, AModel.MessageDetail messageDetails, string language)
        {
            // Starts empty, and stays empty if the lookup throws. The value is returned only on
            // the empty-message error path at the end.
            string retestResultLocationId = string.Empty;
            short statusCode = 0;
            string errorMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                //check workflow Id
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                //get details of workflow
                WorkFlowMaster workFlowMaster = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);


                if (workFlowMaster == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                orgName = workFlowMaster.OrganizationName;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Locale", language);
                keyValues.Add("OrganizationName", orgName);


                // This method validates the workflow but does not set organizationId. The lookup
                // uses only the result id and the adhoc flag.
                Results resultManager = new Results();

                // The IsAdhoc flag is passed through so the data layer can choose between adhoc
                // and planned results.
                retestResultLocationId = resultManager.RetestResultFacilityId(ResultId, IsAdhoc);
                return retestResultLocationId;
            }
            catch (FaultException fe)
            {
                errorMessage = ExceptionManager.LogException(fe, orgName, "ResultService.RetestResultFacilityId");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, orgName, "ResultService.RetestResultFacilityId");
                errorMessage = exceptionMessage;
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resMgmt = new ResourceManager();
                    errorMessage = resMgmt.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new System.ServiceModel.Web.WebFaultException<AModel.MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            // Reached only when an error produced an empty message. It then returns whatever the
            // lookup assigned, or the initial empty string if the lookup threw.
            return retestResultLocationId;
        }
    }
}
