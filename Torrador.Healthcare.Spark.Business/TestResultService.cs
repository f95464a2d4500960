/*
 * Records device test results for a workflow. AddTestResult finds the workflow from the message
 * source, validates and fills in the incoming TestResultModel, and stops early on duplicates. It
 * then writes one of three things: an ad hoc result, a new planned result with its first
 * measurement, or an extra measurement on an existing result, plus custom parameters for planned
 * data. The isNG3Device field is set per call and read by the duplicate check, validation and the
 * entity builders, and decides whether incoming dates are device-local (converted to UTC) or UTC
 * (converted to local). Failures carry a numeric status into a WebFaultException with HTTP 400.
 */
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
using System.Globalization;
using System.Net;
using System.ServiceModel.Web;

namespace Torrador.Healthcare.Spark.Business
{
  public class TestResultService : ITestResultService
  {
    /// <summary>
    /// Assigned only in AddTestResult, and only when the workflow's model number is non-empty;
    /// upper-casing first means "ng3" also matches. With an empty model number the field keeps
    /// whatever an earlier call on the same instance left, and the private helpers read it later in
    /// the same call.
    /// </summary>
    private bool isNG3Device;

    /// <summary>
    /// Steps run in a fixed order: workflow lookup (for the organization id), NG3 flag, sync time,
    /// validation, duplicate check, then the write. Validation must come before the duplicate check
    /// and the writes because it fills in ids, versions and names on testResultData that they use.
    /// Exceptions thrown inside the try, including those raised here after choosing a status, land
    /// in the catch, and that status then travels to the fault.
    /// </summary>
    public ResultModel AddTestResult(MessageDetail messageDetails, string language, TestResultModel testResultData, string commentText, List<CustomParameterModel> customParameterData)
    {
      // Passed by ref into GetWorkflowDetail and AddAdhocResult, so either may set it before an
      // exception; zero means no specific status and is turned into 608 below.
      short statusCode = 0;
      string message = string.Empty;
      string logOrganizationName = string.Empty;
      ResultModel response = (ResultModel) null;
      try
      {
        string logFileBasePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
        string logFileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];
        // The workflow is keyed by the message's Source; its OrganizationId is read with .Value
        // throughout, so it must have a value here.
        WorkFlowMaster workflowDetail = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
        if (workflowDetail == null)
        {
          statusCode = (short) 609;
          throw new Exception(Resources.Messages.WorkflowIdNotFound);
        }
        logOrganizationName = workflowDetail.OrganizationName;
        Logger logger = new Logger(logFileBasePath, logOrganizationName, logFileName);
        if (!string.IsNullOrEmpty(workflowDetail.DeviceModelNumber))
          this.isNG3Device = workflowDetail.DeviceModelNumber.ToUpper() == "NG3";
        logger.Log(Category.Debug, "Before retrieving the last sync time.");
        DateTime utcNow = DateTime.UtcNow;
        // utcNow is the fallback when the device has no sync record, so versions are then resolved
        // as of the current time.
        DateTime deviceSyncTime = this.GetDeviceSyncTime(testResultData, workflowDetail, utcNow);
        logger.Log(Category.Debug, "After retrieving the last sync time.");
        // Any non-zero code means a check failed and becomes the fault status; for example,
        // planned data with TestPlanId 0 stops at 617.
        short validationCode = this.ValidateResultData(testResultData, workflowDetail.OrganizationId.Value, deviceSyncTime);
        if ((int) validationCode > 0)
        {
          statusCode = validationCode;
          throw new Exception(Resources.Messages.IncorrectResultData);
        }
        logger.Log(Category.Debug, "After validation of result data.");
        logger.Log(Category.Debug, "Checking for existing records.");
        ResultManager resultManager = new ResultManager();
        // A ResultId above zero means a matching record already exists. That model already carries
        // status 622 and is returned as a success without writing anything, skipping the response
        // rewrite further down.
        response = this.CheckDuplicateRecords(messageDetails, testResultData, workflowDetail.OrganizationId.Value, logOrganizationName, logger);
        if (response.ResultId > 0L)
          return response;
        // Runs after validation and the duplicate check, so every record written for an NG3
        // workflow gets Is3MSwab set regardless of the incoming value.
        if (this.isNG3Device)
          testResultData.Is3MSwab = true;
        // A ResultTakenBy of -1 becomes user id 1 with a fixed display name. This runs after
        // validation, so any name looked up there for -1 is overwritten.
        if (testResultData.ResultTakenBy == -1)
        {
          testResultData.ResultTakenBy = 1;
          testResultData.ResultTakenByName = "Default user";
        }
        // Ad hoc results never get custom parameters; only the planned branches below attach them.
        if (testResultData.IsAdhoc)
        {
          logger.Log(Category.Debug, "Adding adhoc result starts.");
          response = this.AddAdhocResult(testResultData, workflowDetail.OrganizationId.Value, commentText, ref statusCode);
          logger.Log(Category.Debug, "Adding adhoc result end.");
        }
        else
        {
          // A positive ResultId means the plan result already exists, so only one more measurement
          // is added to it; a retest in that case must name the measurement it repeats.
          if (testResultData.ResultId > 0L)
          {
            if (testResultData.IsRetest && testResultData.OriginalMeasurementId <= 0)
            {
              statusCode = (short) 612;
              throw new Exception(Resources.Messages.OriginalMeasurementNotFound);
            }
            response = new ResultModel();
            response.ResultId = testResultData.ResultId;
            logger.Log(Category.Debug, "Adding test point result for existing result id starts.");
            TestPointResult entity = this.CreateTestPointResultInstance(testResultData, commentText, workflowDetail.OrganizationId.Value);
            entity.ResultId = testResultData.ResultId;
            // Looked up after the entity is built, because TestMethodId is only then copied from
            // TestId.
            entity.TestType = resultManager.GetTestType(workflowDetail.OrganizationId.Value, entity.TestMethodId);
            response.MeasurementId = (int) resultManager.AddTestPointResult(entity);
            logger.Log(Category.Debug, "Adding test point result for existing result id end.");
          }
          else
          {
            logger.Log(Category.Debug, "Adding planned result starts.");
            response = this.AddTestPlanResult(testResultData, workflowDetail.OrganizationId.Value, commentText);
            logger.Log(Category.Debug, "Adding planned result send.");
          }
          logger.Log(Category.Debug, "Adding custom result parameter starts.");
          // Must follow the write, since each mapping row needs the ResultId and MeasurementId
          // just obtained; customParameterData is enumerated directly, so a null list ends in a
          // fault.
          this.AddResultCustomParameter(customParameterData, response, deviceSyncTime, workflowDetail.OrganizationId.Value);
          logger.Log(Category.Debug, "Adding custom result parameter end.");
        }
        // The reply is addressed back to the sender: the old Source becomes Destination before
        // Source is overwritten.
        messageDetails.Destination = messageDetails.Source;
        messageDetails.Source = "SPARK_WEBAPP";
        messageDetails.Type = "TestResultServiceResponse";
        messageDetails.StatusCode = (short) 200;
        messageDetails.ErrorMessage = string.Empty;
        response.messageDetails = messageDetails;
      }
      catch (Exception ex)
      {
        // LogException returns the text to report; an empty return falls back to the generic
        // message, so the fault below is raised whenever an exception was caught.
        message = ExceptionManager.LogException(ex, logOrganizationName, "TestResultService.AddTestResult");
        if (string.IsNullOrEmpty(message))
          message = Resources.Messages.GenericExceptionMessage;
      }
      if (!string.IsNullOrEmpty(message))
      {
        messageDetails.Destination = messageDetails.Source;
        messageDetails.Source = "SPARK_WEBAPP";
        // For example, a validation failure with code 626 yields StatusCode 626, while an
        // exception from a data call that set no status yields 608; the HTTP status is 400 either
        // way.
        messageDetails.StatusCode = statusCode == (short) 0 ? (short) 608 : statusCode;
        messageDetails.ErrorMessage = message;
        throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
      }
      return response;
    }

    /// <summary>
    /// Looks for a stored record matching the incoming one and, when found, builds the reply the
    /// caller returns as-is. With a ResultId it matches a measurement by result, test point and
    /// result date; without one it matches a result by organization, plan and opened date. Dates
    /// get the same NG3-to-UTC conversion used when the records are built, so stored and incoming
    /// values compare alike. When nothing matches, ResultId is left unassigned.
    /// </summary>
    private ResultModel CheckDuplicateRecords(MessageDetail messageDetails, TestResultModel testResultData, int organizationId, string defaultLogOrganizationName, Logger logManager)
    {
      ResultManager resultManager = new ResultManager();
      ResultModel resultModel = new ResultModel();
      if (testResultData.ResultId > 0L)
      {
        DateTime result;
        // If the string does not fit the exact pattern, TryParseExact yields DateTime.MinValue and
        // the lookup proceeds with that value.
        DateTime.TryParseExact(testResultData.ResultDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result);
        if (this.isNG3Device)
          result = this.GetDateInUTC(result, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId).Item2;
        int existingMeasurementId = resultManager.CheckMeasurementExist(testResultData.ResultId, testResultData.TestPointId, result, testResultData.IsAdhoc);
        if (existingMeasurementId > 0)
        {
          logManager.Log(Category.Debug, "Duplicate measurement found.");
          // The duplicate is written through the exception logger for tracing only; nothing is
          // thrown, and the reply gets status 622 with an empty ErrorMessage.
          ExceptionManager.LogException(new Exception("Duplicate measurement found for ResultId=" + (object) testResultData.ResultId + " and MeasurementId=" + (object) testResultData.MeasurementId), defaultLogOrganizationName, "TestResultService.AddTestResult");
          messageDetails.Destination = messageDetails.Source;
          messageDetails.Source = "SPARK_WEBAPP";
          messageDetails.Type = "TestResultServiceResponse";
          messageDetails.StatusCode = (short) 622;
          messageDetails.ErrorMessage = string.Empty;
          resultModel.ResultId = testResultData.ResultId;
          resultModel.MeasurementId = existingMeasurementId;
          resultModel.messageDetails = messageDetails;
        }
      }
      else
      {
        DateTime result;
        DateTime.TryParseExact(testResultData.OpenedDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result);
        if (this.isNG3Device)
          result = this.GetDateInUTC(result, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId).Item2;
        long existingResultId = resultManager.CheckResultExist(organizationId, testResultData.TestPlanId, result, testResultData.IsAdhoc);
        if (existingResultId > 0L)
        {
          logManager.Log(Category.Debug, "Duplicate measurement found.");
          ExceptionManager.LogException(new Exception("Duplicate measurement found for existing ResultId=" + (object) existingResultId + " and MeasurementId=" + (object) testResultData.MeasurementId), defaultLogOrganizationName, "TestResultService.AddTestResult");
          messageDetails.Destination = messageDetails.Source;
          messageDetails.Source = "SPARK_WEBAPP";
          messageDetails.Type = "TestResultServiceResponse";
          messageDetails.StatusCode = (short) 622;
          messageDetails.ErrorMessage = string.Empty;
          resultModel.ResultId = existingResultId;
          // No measurement id is known for a duplicate plan result, so 1 is reported, the same
          // number AddTestPlanResult and AddAdhocTestPlanResult give a first measurement.
          resultModel.MeasurementId = 1;
          resultModel.messageDetails = messageDetails;
        }
      }
      return resultModel;
    }

    /// <summary>
    /// Marks a result's synchronization complete through the data layer and answers with the same
    /// MessageDetail. On success Destination becomes the workflow id rather than the old Source,
    /// and Type gets "Response" appended, so "X" becomes "XResponse". Failures take the same fault
    /// path as AddTestResult, with 608 as the default status.
    /// </summary>
    public MessageDetail CompleteTestResultSynchronization(MessageDetail messageDetails, string language, long resultId, bool isAdhoc)
    {
      short statusCode = 0;
      string message = string.Empty;
      string logOrganizationName = string.Empty;
      try
      {
        WorkFlowMaster workflowDetail = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
        if (workflowDetail == null)
        {
          statusCode = (short) 609;
          throw new Exception(Resources.Messages.WorkflowIdNotFound);
        }
        logOrganizationName = workflowDetail.OrganizationName;
        new ResultManager().CompleteTestResultSynchronization(resultId, workflowDetail.OrganizationId.Value, isAdhoc);
        messageDetails.Source = "SPARK_WEBAPP";
        messageDetails.Destination = workflowDetail.WorkFlowId.ToString();
        messageDetails.Type = messageDetails.Type + "Response";
        messageDetails.StatusCode = (short) 200;
      }
      catch (Exception ex)
      {
        message = ExceptionManager.LogException(ex, logOrganizationName, "TestResultService.CompleteTestResultSynchronization");
        if (string.IsNullOrEmpty(message))
          message = Resources.Messages.GenericExceptionMessage;
      }
      if (!string.IsNullOrEmpty(message))
      {
        messageDetails.Destination = messageDetails.Source;
        messageDetails.Source = "SPARK_WEBAPP";
        messageDetails.StatusCode = statusCode == (short) 0 ? (short) 608 : statusCode;
        messageDetails.ErrorMessage = message;
        throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
      }
      return messageDetails;
    }

    /// <summary>
    /// Returns the device's recorded last sync time for this serial number and organization, or the
    /// passed-in time when no record exists.
    /// </summary>
    private DateTime GetDeviceSyncTime(TestResultModel testResultData, WorkFlowMaster workFlow, DateTime lastSyncTime)
    {
      DeviceSyncDetails lastSyncDetail = new DeviceSyncManager().GetDeviceLastSyncDetail(testResultData.SerialNo, workFlow.OrganizationId.Value);
      if (lastSyncDetail != null)
        lastSyncTime = lastSyncDetail.LastSyncTime;
      return lastSyncTime;
    }

    /// <summary>
    /// A ResultId of zero or less creates a new ad hoc plan result holding the first measurement
    /// and then updates its final flag. A positive ResultId appends a measurement to that existing
    /// ad hoc result. A retest there without an original measurement sets statusCode to 612 before
    /// throwing, so AddTestResult's fault carries that code.
    /// </summary>
    private ResultModel AddAdhocResult(TestResultModel testResultData, int organizationId, string capaComments, ref short statusCode)
    {
      ResultModel resultModel = new ResultModel();
      ResultManager resultManager = new ResultManager();
      if (testResultData.ResultId <= 0L)
      {
        resultModel = this.AddAdhocTestPlanResult(testResultData, organizationId, capaComments);
        resultManager.UpdateAdhocTestReultTestOrderIsFinalFlag(resultModel.ResultId);
      }
      else
      {
        if (testResultData.IsRetest && testResultData.OriginalMeasurementId <= 0)
        {
          statusCode = (short) 612;
          throw new Exception(Resources.Messages.OriginalMeasurementNotFound);
        }
        resultModel.ResultId = testResultData.ResultId;
        AdhocTestPointResult entity = this.CreateAdhocTestPointResultInstance(testResultData, capaComments, organizationId);
        entity.AdhocResultId = testResultData.ResultId;
        entity.TestType = resultManager.GetTestType(organizationId, entity.TestMethodId);
        resultModel.MeasurementId = (int) resultManager.AddAdhocTestPointResult(entity);
      }
      return resultModel;
    }

    /// <summary>
    /// Builds the ad hoc plan result with its single first measurement, numbered 1, and saves both
    /// in one data-layer call; the returned ids come from that save.
    /// </summary>
    private ResultModel AddAdhocTestPlanResult(TestResultModel testResultData, int organizationId, string capaComments)
    {
      ResultManager resultManager = new ResultManager();
      AdhocTestPlanResult adhocTestPlanResult = this.CreateAdhocTestPlanResultInstance(testResultData, organizationId);
      AdhocTestPointResult newObject = this.CreateAdhocTestPointResultInstance(testResultData, capaComments, organizationId);
      newObject.AdhocMeasurementId = (short) 1;
      newObject.TestType = resultManager.GetTestType(organizationId, newObject.TestMethodId);
      adhocTestPlanResult.AdhocTestPointResult.Add(newObject);
      ResultModelEntity planResult = resultManager.AddAdhocTestPlanResult(adhocTestPlanResult);
      return new ResultModel() { messageDetails = new MessageDetail(), MeasurementId = planResult.MeasurementId, ResultId = planResult.ResultId };
    }

    /// <summary>
    /// Maps the plan-level fields, with Status starting at 0 while the point-level builders use 1.
    /// OpenedDate is converted to UTC for NG3 devices, matching the conversion in
    /// CheckDuplicateRecords, and is otherwise stored as parsed.
    /// </summary>
    private AdhocTestPlanResult CreateAdhocTestPlanResultInstance(TestResultModel testResultData, int organizationId)
    {
      AdhocTestPlanResult adhocTestPlanResult = new AdhocTestPlanResult();
      DateTime result;
      DateTime.TryParseExact(testResultData.OpenedDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result);
      if (this.isNG3Device)
        result = this.GetDateInUTC(result, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId).Item2;
      adhocTestPlanResult.DeviceId = testResultData.SerialNo;
      adhocTestPlanResult.LocationId = new int?(testResultData.PlanLocationId);
      adhocTestPlanResult.LocationVersion = new short?(testResultData.PlanLocationVersion);
      adhocTestPlanResult.OpenedBy = new int?(testResultData.OpenedBy);
      adhocTestPlanResult.OpenedDate = new DateTime?(result);
      adhocTestPlanResult.OrganizationId = organizationId;
      adhocTestPlanResult.Status = (short) 0;
      adhocTestPlanResult.TestPlanId = testResultData.TestPlanId;
      adhocTestPlanResult.TestPlanVersion = testResultData.TestPlanVersion;
      adhocTestPlanResult.TestPlanName = testResultData.TestPlanName;
      return adhocTestPlanResult;
    }

    /// <summary>
    /// Produces both a local ResultDate and a UtcResultDate. For NG3 devices the incoming date is
    /// local time: it stays as ResultDate, and GetDateInUTC supplies the UTC value and zone id. For
    /// other devices the incoming date is UTC, and the local value is derived from it. Example,
    /// zone five hours behind UTC, no captured date: a non-NG3 input of 15:00 gives ResultDate
    /// 10:00 and UtcResultDate 15:00.
    /// </summary>
    private AdhocTestPointResult CreateAdhocTestPointResultInstance(TestResultModel testResultData, string capaComments, int organizationId)
    {
      AdhocTestPointResult adhocTestPointResult = new AdhocTestPointResult();
      DateTime resultDate;
      DateTime.TryParseExact(testResultData.ResultDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out resultDate);
      DateTime utcResultDate;
      string timeZone = testResultData.TimeZoneName;
      if (this.isNG3Device)
      {
        Tuple<string, DateTime> dateInUtc = this.GetDateInUTC(resultDate, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId);
        timeZone = dateInUtc.Item1;
        utcResultDate = dateInUtc.Item2;
      }
      else
      {
        utcResultDate = resultDate;
        // A supplied CapturedLMResultDate is parsed as the local date and the incoming
        // TimeZoneName is kept; otherwise both the local date and the zone id come from the zone
        // lookup.
        if (string.IsNullOrEmpty(testResultData.CapturedLMResultDate))
        {
          Tuple<string, DateTime> localDateFromUtc = this.GetLocalDateFromUTC(utcResultDate, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId);
          timeZone = localDateFromUtc.Item1;
          resultDate = localDateFromUtc.Item2;
        }
        else
          DateTime.TryParseExact(testResultData.CapturedLMResultDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out resultDate);
      }
      adhocTestPointResult.ATPFailThreshold = new decimal?(testResultData.FailThreshold);
      adhocTestPointResult.ATPPassThreshold = new decimal?(testResultData.PassThreshold);
      adhocTestPointResult.CreatedBy = new int?(testResultData.OpenedBy);
      adhocTestPointResult.CreatedDate = new DateTime?(DateTime.UtcNow);
      adhocTestPointResult.IsAdhoc = testResultData.IsAdhoc;
      adhocTestPointResult.IsEdited = false;
      adhocTestPointResult.IsRetest = testResultData.IsRetest;
      adhocTestPointResult.ThresholdType = new short?(testResultData.ThresholdType);
      adhocTestPointResult.Result = new short?(testResultData.Result);
      adhocTestPointResult.ResultDate = new DateTime?(resultDate);
      adhocTestPointResult.UtcResultDate = new DateTime?(utcResultDate);
      adhocTestPointResult.ResultTakenBy = new int?(testResultData.ResultTakenBy);
      adhocTestPointResult.ResultValue = testResultData.ResultValue;
      adhocTestPointResult.Status = (short) 1;
      adhocTestPointResult.TestMethodId = testResultData.TestId;
      adhocTestPointResult.TestMethodVersion = testResultData.TestMethodVersion;
      adhocTestPointResult.TestPointId = testResultData.TestPointId;
      adhocTestPointResult.TestPointVersion = testResultData.TestPointVersion;
      adhocTestPointResult.TestPointLocationId = testResultData.TestPointLocationId;
      adhocTestPointResult.TestPointName = testResultData.TestPointName;
      adhocTestPointResult.CapaComments = capaComments;
      adhocTestPointResult.LocationName = testResultData.TestPointLocationName;
      adhocTestPointResult.UnitId = new int?(testResultData.UnitId);
      adhocTestPointResult.IsMapped = false;
      adhocTestPointResult.ResultTakenByName = testResultData.ResultTakenByName;
      adhocTestPointResult.UnitName = testResultData.UnitName;
      adhocTestPointResult.TestMethodName = testResultData.TestMethodName;
      adhocTestPointResult.Is3MSwab = testResultData.Is3MSwab;
      adhocTestPointResult.TimeZoneName = timeZone;
      adhocTestPointResult.TimeZoneShortCode = testResultData.TimeZoneShortCode;
      // The link to the original measurement is written only for retests with a positive id,
      // widened to long for the ad hoc entity.
      if (testResultData.OriginalMeasurementId > 0 && testResultData.IsRetest)
        adhocTestPointResult.OriginalAdhocMeasurementId = new long?((long) testResultData.OriginalMeasurementId);
      return adhocTestPointResult;
    }

    /// <summary>
    /// Writes one mapping row per custom parameter, linking it to the given result and measurement.
    /// Each parameter's version is the one downloaded as of lastSyncTime, matching what the device
    /// had. An empty list writes nothing.
    /// </summary>
    private void AddResultCustomParameter(List<CustomParameterModel> customParameterData, ResultModel resultModel, DateTime lastSyncTime, int organizationId)
    {
      TestResultCustomParameterMapping entity = (TestResultCustomParameterMapping) null;
      ResultManager resultManager = new ResultManager();
      foreach (CustomParameterModel customParameterModel in customParameterData)
      {
        short categoryVersion = resultManager.GetDownloadedCustomparameterVersion(lastSyncTime, organizationId, customParameterModel.CategoryId, customParameterModel.ParameterId);
        entity = new TestResultCustomParameterMapping();
        entity.MeasurementId = resultModel.MeasurementId;
        entity.ResultId = resultModel.ResultId;
        entity.OrganizationCategoryId = customParameterModel.CategoryId;
        entity.ParameterId = (short) customParameterModel.ParameterId;
        entity.ParameterVersion = categoryVersion;
        resultManager.AddTestResultCustomParameter(entity);
      }
    }

    /// <summary>
    /// Saves a new plan result with its first measurement, numbered 1, in one call, then updates
    /// the test order's final flag. The update needs the ResultId returned by the save, so it must
    /// come after it.
    /// </summary>
    private ResultModel AddTestPlanResult(TestResultModel testResultData, int organizationId, string capaComments)
    {
      ResultManager resultManager = new ResultManager();
      TestPlanResult testPlanResult = this.CreateTestPlanResultInstance(testResultData, organizationId);
      TestPointResult testPointResult = this.CreateTestPointResultInstance(testResultData, capaComments, organizationId);
      testPointResult.MeasurementId = 1;
      testPointResult.TestType = resultManager.GetTestType(organizationId, testPointResult.TestMethodId);
      testPlanResult.TestPointResult.Add(testPointResult);
      ResultModelEntity planResult = resultManager.AddTestPlanResult(testPlanResult);
      ResultModel resultModel = new ResultModel();
      resultModel.messageDetails = new MessageDetail();
      resultModel.MeasurementId = planResult.MeasurementId;
      resultModel.ResultId = planResult.ResultId;
      resultManager.UpdateTestOrderIsFinalFlag(resultModel.ResultId);
      return resultModel;
    }

    /// <summary>
    /// Same mapping and NG3 date rule as CreateAdhocTestPlanResultInstance, but for the planned
    /// entity, whose OpenedBy and OpenedDate are assigned without nullable wrappers.
    /// </summary>
    private TestPlanResult CreateTestPlanResultInstance(TestResultModel testResultData, int organizationId)
    {
      DateTime result;
      DateTime.TryParseExact(testResultData.OpenedDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result);
      if (this.isNG3Device)
        result = this.GetDateInUTC(result, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId).Item2;
      return new TestPlanResult() { DeviceId = testResultData.SerialNo, LocationId = new int?(testResultData.PlanLocationId), LocationVersion = testResultData.PlanLocationVersion, OpenedBy = testResultData.OpenedBy, OpenedDate = result, OrganizationId = organizationId, Status = (short) 0, TestPlanId = testResultData.TestPlanId, TestPlanVersion = testResultData.TestPlanVersion, TestPlanName = testResultData.TestPlanName };
    }

    /// <summary>
    /// Planned counterpart of CreateAdhocTestPointResultInstance with the same date handling. NG3
    /// input is local and converted to UTC. Other input is UTC and converted to local unless
    /// CapturedLMResultDate is given, in which case that date is used as the local value and the
    /// incoming TimeZoneName is kept. ResultValue is wrapped as a nullable double here.
    /// </summary>
    private TestPointResult CreateTestPointResultInstance(TestResultModel testResultData, string capaComments, int organizationId)
    {
      DateTime resultDate;
      DateTime.TryParseExact(testResultData.ResultDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out resultDate);
      DateTime utcResultDate;
      string timeZone = testResultData.TimeZoneName;
      if (this.isNG3Device)
      {
        Tuple<string, DateTime> dateInUtc = this.GetDateInUTC(resultDate, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId);
        timeZone = dateInUtc.Item1;
        utcResultDate = dateInUtc.Item2;
      }
      else
      {
        utcResultDate = resultDate;
        if (string.IsNullOrEmpty(testResultData.CapturedLMResultDate))
        {
          Tuple<string, DateTime> localDateFromUtc = this.GetLocalDateFromUTC(utcResultDate, organizationId, testResultData.SerialNo, testResultData.TestPointLocationId);
          timeZone = localDateFromUtc.Item1;
          resultDate = localDateFromUtc.Item2;
        }
        else
          DateTime.TryParseExact(testResultData.CapturedLMResultDate, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out resultDate);
      }
      TestPointResult testPointResult = new TestPointResult();
      testPointResult.ATPFailThreshold = new decimal?(testResultData.FailThreshold);
      testPointResult.ATPPassThreshold = new decimal?(testResultData.PassThreshold);
      testPointResult.CreatedBy = new int?(testResultData.OpenedBy);
      testPointResult.CreatedDate = new DateTime?(DateTime.UtcNow);
      testPointResult.IsAdhoc = testResultData.IsAdhoc;
      testPointResult.IsEdited = new bool?(false);
      testPointResult.IsRetest = testResultData.IsRetest;
      testPointResult.ThresholdType = new short?(testResultData.ThresholdType);
      testPointResult.Result = new short?(testResultData.Result);
      testPointResult.ResultDate = new DateTime?(resultDate);
      testPointResult.UtcResultDate = new DateTime?(utcResultDate);
      testPointResult.ResultTakenBy = new int?(testResultData.ResultTakenBy);
      testPointResult.ResultValue = new double?(testResultData.ResultValue);
      testPointResult.Status = (short) 1;
      testPointResult.TestMethodId = testResultData.TestId;
      testPointResult.TestMethodVersion = testResultData.TestMethodVersion;
      testPointResult.TestPointId = testResultData.TestPointId;
      testPointResult.TestPointVersion = testResultData.TestPointVersion;
      testPointResult.TestPointName = testResultData.TestPointName;
      testPointResult.TestPointLocationId = testResultData.TestPointLocationId;
      testPointResult.LocationName = testResultData.TestPointLocationName;
      testPointResult.CapaComments = capaComments;
      testPointResult.UnitId = new int?(testResultData.UnitId);
      testPointResult.ResultTakenByName = testResultData.ResultTakenByName;
      testPointResult.UnitName = testResultData.UnitName;
      testPointResult.TestMethodName = testResultData.TestMethodName;
      testPointResult.Is3MSwab = testResultData.Is3MSwab;
      testPointResult.TimeZoneName = timeZone;
      testPointResult.TimeZoneShortCode = testResultData.TimeZoneShortCode;
      // Set only for a retest with a positive id, so rows that are not retests leave it unset.
      if (testResultData.OriginalMeasurementId > 0 && testResultData.IsRetest)
        testPointResult.OriginalMeasurementId = new int?(testResultData.OriginalMeasurementId);
      return testPointResult;
    }

    /// <summary>
    /// Treats date as wall-clock time in the device's zone and returns the zone id with the UTC
    /// equivalent. The zone comes from the device record for serialNo first, then from the plant of
    /// locationId. Example: 10:00 in a zone five hours behind UTC returns 15:00. If neither lookup
    /// yields a known id, FindSystemTimeZoneById throws and the calling operation ends in a fault.
    /// </summary>
    private Tuple<string, DateTime> GetDateInUTC(DateTime date, int organizationId, string serialNo, int locationId)
    {
      string timeZoneId = new DeviceManager().GetLeveloneTimeZoneForLM(serialNo, organizationId);
      if (string.IsNullOrEmpty(timeZoneId))
        timeZoneId = new Torrador.Healthcare.Spark.Data.Locations().GetPlantTZForLocation(organizationId, locationId);
      TimeZoneInfo systemTimeZoneById = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
      // Forcing Unspecified kind makes ConvertTimeToUtc read the value as time in the given zone;
      // it rejects a Utc or Local kind that does not match that zone.
      DateTime dateTime = DateTime.SpecifyKind(date, DateTimeKind.Unspecified);
      DateTime utc = TimeZoneInfo.ConvertTimeToUtc(dateTime, systemTimeZoneById);
      return new Tuple<string, DateTime>(timeZoneId, utc);
    }

    /// <summary>
    /// Returns the first failing check's code, or 0, and on success changes testResultData so later
    /// steps see resolved ids, versions and names. Ad hoc data checks serial number, opened date,
    /// three names and TestId. Planned data checks plan, serial number, test point and test ids
    /// before opened date and names. Example: planned data with TestPlanId 5, a serial number and
    /// TestPointId 0 returns 620.
    /// </summary>
    private short ValidateResultData(TestResultModel testResultData, int organizationId, DateTime lastSyncTime)
    {
      short validationCode = 0;
      if (testResultData.IsAdhoc)
      {
        if (string.IsNullOrEmpty(testResultData.SerialNo))
          validationCode = (short) 619;
        else if (string.IsNullOrEmpty(testResultData.OpenedDate))
          validationCode = (short) 625;
        else if (string.IsNullOrEmpty(testResultData.TestPlanName))
          validationCode = (short) 626;
        else if (string.IsNullOrEmpty(testResultData.TestPointName))
          validationCode = (short) 627;
        else if (string.IsNullOrEmpty(testResultData.TestPointLocationName))
          validationCode = (short) 628;
        else if (testResultData.TestId <= 0)
        {
          validationCode = (short) 621;
        }
        else
        {
          // Ad hoc data is given plan id 1; the version set here is replaced by the
          // downloaded-version lookup further down.
          testResultData.TestPlanId = 1;
          testResultData.TestPlanVersion = (short) 1;
        }
      }
      else if (testResultData.TestPlanId <= 0)
        validationCode = (short) 617;
      else if (string.IsNullOrEmpty(testResultData.SerialNo))
        validationCode = (short) 619;
      else if (testResultData.TestPointId <= 0)
        validationCode = (short) 620;
      else if (testResultData.TestId <= 0)
        validationCode = (short) 621;
      else if (string.IsNullOrEmpty(testResultData.OpenedDate))
        validationCode = (short) 625;
      else if (string.IsNullOrEmpty(testResultData.TestPlanName))
        validationCode = (short) 626;
      else if (string.IsNullOrEmpty(testResultData.TestPointName))
        validationCode = (short) 627;
      else if (string.IsNullOrEmpty(testResultData.TestPointLocationName))
        validationCode = (short) 628;
      if ((int) validationCode == 0)
      {
        ResultManager resultManager = new ResultManager();
        bool flag = true;
        // Only planned data is checked against its DatabaseId; a false result yields 629 and skips
        // all enrichment.
        if (!testResultData.IsAdhoc)
          flag = resultManager.CheckDBId(organizationId, testResultData.TestPlanId, testResultData.DatabaseId);
        if (flag)
        {
          // For NG3 planned data the incoming TestPointId is an import id. It is swapped for the
          // internal id, and the point's location id and name are refreshed when the test point is
          // found. This must come before the version lookups, which use the swapped id.
          if (this.isNG3Device && !testResultData.IsAdhoc)
          {
            Torrador.Healthcare.Spark.Data.TestPoint testPoint = new Torrador.Healthcare.Spark.Data.TestPoint();
            testResultData.TestPointId = testPoint.GetTestPointIdFromImportId(organizationId, testResultData.TestPointId);
            TestPointMaster testPointDetails = testPoint.GetTestPointDetails(organizationId, testResultData.TestPointId);
            if (testPointDetails != null)
            {
              testResultData.TestPointLocationId = testPointDetails.LocationId;
              LocationMaster locationName = new Torrador.Healthcare.Spark.Data.Locations().GetLocationName(organizationId, testResultData.TestPointLocationId);
              if (locationName != null)
                testResultData.TestPointLocationName = locationName.LocationName;
            }
          }
          // Versions are those the device had downloaded as of lastSyncTime, so the stored result
          // refers to the definitions the device actually used.
          testResultData.TestPlanVersion = resultManager.GetDownloadedSamplePlanVersion(lastSyncTime, organizationId, testResultData.TestPlanId);
          testResultData.TestPointVersion = resultManager.GetDownloadedTestPointVersion(lastSyncTime, organizationId, testResultData.TestPointId);
          testResultData.TestMethodVersion = resultManager.GetDownloadedTestMethodVersion(lastSyncTime, organizationId, (int) testResultData.TestId);
          testResultData.PlanLocationVersion = (short) 1;
          // A ResultTakenBy of -1 is also looked up here, before AddTestResult replaces it with
          // the default user.
          if (testResultData.ResultTakenBy != 0)
          {
            Torrador.Healthcare.Spark.Data.User user = new Torrador.Healthcare.Spark.Data.User();
            testResultData.ResultTakenByName = user.GetUserName(organizationId, testResultData.ResultTakenBy);
          }
          if (testResultData.UnitId != 0)
            testResultData.UnitName = resultManager.GetUnitName(testResultData.UnitId);
          // Uses TestMethodVersion from the lookup above, so this order must be kept.
          testResultData.TestMethodName = resultManager.GetDownloadedTestMethodName(organizationId, (int) testResultData.TestId, (int) testResultData.TestMethodVersion);
        }
        else
          validationCode = (short) 629;
      }
      return validationCode;
    }

    /// <summary>
    /// Inverse of GetDateInUTC with the same zone lookup: date is taken as UTC and returned as
    /// wall-clock time in the device or plant zone. Example: 15:00 UTC in a zone five hours behind
    /// gives 10:00.
    /// </summary>
    private Tuple<string, DateTime> GetLocalDateFromUTC(DateTime date, int organizationId, string serialNo, int locationId)
    {
      string timeZoneId = new DeviceManager().GetLeveloneTimeZoneForLM(serialNo, organizationId);
      if (string.IsNullOrEmpty(timeZoneId))
        timeZoneId = new Torrador.Healthcare.Spark.Data.Locations().GetPlantTZForLocation(organizationId, locationId);
      TimeZoneInfo systemTimeZoneById = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
      // With Unspecified kind, ConvertTimeFromUtc treats the value as UTC; a Local kind would make
      // it throw.
      DateTime dateTime = DateTime.SpecifyKind(date, DateTimeKind.Unspecified);
      DateTime local = TimeZoneInfo.ConvertTimeFromUtc(dateTime, systemTimeZoneById);
      return new Tuple<string, DateTime>(timeZoneId, local);
    }
  }
}
