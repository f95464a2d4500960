/*
 * Reads sample-plan results that an instrument reports over a serial link and uploads each
 * test-point record to a test-result web service. SamplePlanSummary sends summary commands and
 * builds one SamplePlan per planned result set from the device session, plus one trailing entry
 * for unplanned results. CollectPlan and CollectUnPlanned walk the session's per-record strings,
 * build a TestResultModel through UpdateTestResultParameters, ParseDate, TestMethodSelector and
 * CustomParameterInfo, and call AddTestResult. The fields RM, ss, messagedetail and testModel are
 * shared across calls, and RM carries the previous upload's ResultId and MeasurementId into the
 * next record. Each successful upload sends a delete command to the instrument, and the first
 * failure stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.ServiceModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Constant = Torrador.Healthcare.CleanTrace.SyncManager.Data.Constant;
using Torrador.Healthcare.Spark.Common.Logging;


namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Turns comma-separated instrument records held in the device session into web-service
    /// uploads, one AddTestResult call per record, in the order the records appear.
    /// </summary>
    public sealed class RetrieveSamplePlan
    {
        /// <summary>
        /// Device-session singleton supplying the raw result strings, the result-set count and the
        /// instrument serial number.
        /// </summary>
        private ISessionType CurrentSessionType;
        /// <summary>
        /// Supplies the initial MessageDetail sent with every upload, through InitializeResult.
        /// </summary>
        private WebServiceClass wsc;

        public RetrieveSamplePlan()
        {
            // The session and the web-service helper share the same singleton, so both see the
            // data that the serial commands work against.
            CurrentSessionType = DeviceSession.GetInstance();
            wsc = new WebServiceClass(CurrentSessionType);
        }

        /// <summary>
        /// Both log settings are read from the application config when the object is built, and
        /// every method creates its own Logger from them.
        /// </summary>
        private string logFileBasePath = System.Configuration.ConfigurationManager.AppSettings[Torrador.Healthcare.CleanTrace.SyncManager.Data.Constant.LogFileBasePathKey];
        private string logFileName = System.Configuration.ConfigurationManager.AppSettings[Torrador.Healthcare.CleanTrace.SyncManager.Data.Constant.LogFileNameKey];
        private SerialComm serialComm = new SerialComm();
        private MessageDetail messagedetail = new Spark.Model.MessageDetail();
        /// <summary>
        /// Holds the last AddTestResult response; it is read on the next iteration for ResultId and
        /// MeasurementId, so it must only be replaced by a completed upload.
        /// </summary>
        private ResultModel RM = new ResultModel();
        /// <summary>
        /// The service channel is created once per instance and reused for every upload.
        /// </summary>
        private ITestResultService ser = ServiceHelper.GetServiceChannel<ITestResultService>();
        /// <summary>
        /// Replaced by InitialiseCommSettings in each collect or summary call; the delete commands
        /// reuse whatever port it holds at that moment.
        /// </summary>
        private SerialPort ss = new SerialPort();
        private TestResultModel testModel = new TestResultModel();

        public SamplePlan CollectPlan(SamplePlan SP)
        {
            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            int samplePlanId = SP.SamplePlanID;
            string samplePlanName = SP.SamplePlanName;
            int resultSet = SP.ResultSet;
            // A null count converts to 0, while non-numeric text or a value outside the Int16
            // range throws before anything is sent.
            int actualResultNum = System.Convert.ToInt16(SP.ActualResultNum);

            // The serial port is only re-initialised and the collect command only sent when the
            // plan reports results; otherwise ss keeps the port from an earlier call.
            if (actualResultNum > 0)
            {
                ss = serialComm.InitialiseCommSettings();
                serialComm.CommandNGL("COLLSPRES", samplePlanId, ss);
                if (resultSet > 1)
                {
                    // Each extra result set adds one record, so 5 results spread over 3 result
                    // sets gives 7.
                    actualResultNum = actualResultNum + resultSet - 1;
                }
            }

            // Per-record strings for the planned results; a null value skips all uploads and
            // returns SP unchanged.
            string[] testInfoArray = CurrentSessionType.ResultDataList.SpTestInfo;

            string cultreInfo = System.Globalization.CultureInfo.CurrentCulture.Name;

            string measurementValue = "";
            messagedetail = wsc.InitializeResult();
            string serialNumberId = CurrentSessionType.VersionInformation.strInstSerialNumber;
            int resultSetCount = SP.ResultSet;
            string[] resultSetInfo = CurrentSessionType.ResultDataList.SpInfo;

            int prevTestPointID = 0;

            List<KeyValuePair<int, string>> indexValPair = new List<KeyValuePair<int, string>>();
            if (testInfoArray != null)
            {
                // To remove unwanted record for individual arrays
                for (int j = 0, arrayIndex = 0; j < testInfoArray.Length; j++)
                {
                    // Lines containing the marker text separate result sets. Each marker bumps
                    // arrayIndex and is itself dropped, so [A, B, marker, C] becomes keys 0, 0, 1.
                    if (testInfoArray[j].IndexOf("Total Number of Results") == -1)
                    {
                        indexValPair.Add(new KeyValuePair<int, string>(arrayIndex, testInfoArray[j]));
                    }
                    else
                    {
                        arrayIndex += 1;
                    }
                }

                if (indexValPair != null && indexValPair.Count > 0)
                {
                    for (int i = 0; i < indexValPair.Count; i++)
                    {
                        // The first record of each result set starts a new result (ResultID 0) and
                        // clears the retest tracking; later records in the same set attach to the
                        // ResultId returned by the previous upload.
                        if (i == 0 || (i > 0 && indexValPair[i].Key != indexValPair[i - 1].Key))
                        {
                            SP.ResultID = 0;
                            prevTestPointID = 0;
                        }
                        else
                        {
                            SP.ResultID = RM.ResultId;
                        }
                        //Split by column

                        string[] individualTestPointInfo = RemoveEscapeCharArray(indexValPair[i].Value.Split(','));
                        // Columns 10, 12 and 14 of the same record become the custom parameters
                        // sent with this upload.
                        List<CustomParameterModel> customParams = CustomParameterInfo(indexValPair[i].Value);

                        // prevTestPointID must still hold the previous record's test point here so
                        // that a repeated test point is flagged as a retest.
                        testModel = UpdateTestResultParameters(indexValPair[i].Value, prevTestPointID, SP);
                        testModel.TestPlanName = samplePlanName;

                        try
                        {
                            // Sent with an empty measurement string; RM is only replaced when the
                            // call returns.
                            RM = ser.AddTestResult(messagedetail, cultreInfo, testModel, measurementValue, customParams);

                            // Success marks the whole plan as uploaded, updates both status views
                            // and asks the instrument to delete the planned result through the
                            // port held in ss.
                            if (RM.messageDetails.StatusCode == (short)StatusCode.SUCCESS)
                            {
                                SP.IsUploaded = true;
                                logger.Log(Category.Debug, "ADDTESTRESULT_IS_SUCCESSFUL for sample plan:" + testModel.TestPlanName);
                                var connectVM = new ViewModelLocator().ConnectionViewModel;
                                connectVM.DisplayStatus = "Uploaded Planned result for Sample plan: " + testModel.TestPlanName;

                                var cleanTraceVM = new ViewModelLocator().CleanTraceView;
                                cleanTraceVM.DisplayStatus = "Uploaded Planned result for Sample plan: " + testModel.TestPlanName;
                                if (ss != null)
                                    serialComm.CommandNGL("DELSPRES", samplePlanId, ss);
                            }
                        }
                        catch (Exception ex)
                        {
                            // handle error here, get the status code and update IsUploaded property in case of any failure
                            SP.IsUploaded = false;
                            // Only a ProtocolException wrapping a WebException has its response
                            // body read and deserialized into messagedetail; any other exception
                            // just marks the plan as not uploaded and ends the loop.
                            if (ex is ProtocolException)
                            {
                                ProtocolException resulterr = ex as ProtocolException;
                                WebException webex = resulterr.InnerException as WebException;
                                if (resulterr != null && webex != null)
                                {
                                    string responseBody = new StreamReader(webex.Response.GetResponseStream()).ReadToEnd();
                                    CurrentSessionType.ResultDataList.SPUploadStatus = "Failed to upload Sample Plan: " + testModel.TestPlanName;

                                    messagedetail = JsonHelper.JsonDeserialize<MessageDetail>(responseBody);
                                }
                                // When no server body was read, this compares the status of the
                                // MessageDetail that was sent, not a server reply.
                                if (messagedetail.StatusCode == (short)StatusCode.INTERNAL_SERVER_ERROR)
                                {
                                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR for sample plan:" + testModel.TestPlanName);
                                }
                                else
                                {
                                    logger.Log(Category.Exception, "ADDTESTRESULT_FAILED for sample plan:" + testModel.TestPlanName);
                                }
                            }
                            // exit loop if any error occurs
                            break;
                        }

                        // Column 2 is the test point id. MeasurementID is updated only when the id
                        // changes, so for ids 7, 7, 9 the second 7 is sent as a retest of the
                        // measurement returned for the first 7.
                        if (System.Convert.ToInt32(individualTestPointInfo[2]) != prevTestPointID)
                        {
                            SP.MeasurementID = RM.MeasurementId;
                            prevTestPointID = System.Convert.ToInt32(individualTestPointInfo[2]);
                        }
                    }
                }
            }
            return SP;
        }

        /// <summary>
        /// Returns true only when the last attempted upload succeeded; it returns false when there
        /// are no records or when the loop stopped on a failure.
        /// </summary>
        public bool CollectUnPlanned(SamplePlan SP)
        {
            int samplePlanId = SP.SamplePlanID;
            string samplePlanName = SP.SamplePlanName;
            int resultSet = SP.ResultSet;
            string actualResultNum = SP.ActualResultNum;
            bool succesfulUploadStatus = false;

            //Read the Unplanned Sample Plan
            string[] testInfoArray;
            string[] tempArray;
            string strReturn = "";
            string cultreInfo = System.Globalization.CultureInfo.CurrentCulture.Name;
            int actualResults = System.Convert.ToInt16(actualResultNum);
            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            messagedetail = wsc.InitializeResult();
            // Unlike CollectPlan, the port is always re-initialised here, so every successful
            // upload sends DELUPRES on a fresh port.
            ss = serialComm.InitialiseCommSettings();
            testInfoArray = CurrentSessionType.ResultDataList.UPSPinfo;
            // UPSPinfo must be non-null, because Length is read without a check; its first line is
            // a header and is handed to the serial helpers.
            if (testInfoArray.Length != 0)
            {
                tempArray = serialComm.CommaSplit(testInfoArray[0]);
                serialComm.TotalResult(tempArray);
                serialComm.ActualResult(tempArray);
                serialComm.ResultSet(tempArray);
            }

            int prevTestPointID = 0;

            List<KeyValuePair<int, string>> testInfoPair = new List<KeyValuePair<int, string>>();

            // To remove unwanted record for individual arrays
            for (int i = 1, arrayIndex = 0; i < testInfoArray.Length; i++)
            {
                if (testInfoArray[i].IndexOf("Total Number of Results") == -1)
                {
                    testInfoPair.Add(new KeyValuePair<int, string>(arrayIndex, testInfoArray[i]));
                }
                else
                {
                    arrayIndex += 1;
                }
            }

            for (int i = 0; i < testInfoPair.Count; i++)
            {
                if (i == 0 || (i > 0 && testInfoPair[i].Key != testInfoPair[i - 1].Key))
                {
                    SP.ResultID = 0;
                    prevTestPointID = 0;
                }
                else
                {
                    SP.ResultID = RM.ResultId;
                }
                //Split by column

                string[] individualTestPointInfo = RemoveEscapeCharArray(testInfoPair[i].Value.Split(','));
                List<CustomParameterModel> customParams = CustomParameterInfo(testInfoPair[i].Value);

                testModel = UpdateTestResultParameters(testInfoPair[i].Value, prevTestPointID, SP);
                testModel.TestPlanName = samplePlanName;
                // Unplanned records override the plan id, test id and result that
                // UpdateTestResultParameters derived, and mark the record as ad hoc.
                testModel.TestPlanId = 1;
                testModel.IsAdhoc = true;
                testModel.Result = 0;
                testModel.TestId = 1; // only for unplanned testing

                try
                {
                    //Adding Unplanned TestPointId as 0 as getting foreign key error while uploading to thw database.
                    int unplannedValue = testModel.TestPointId;
                    // The server receives test point 0, and the real id is put back only after a
                    // call that returns; a throwing call leaves it at 0 until the loop breaks.
                    testModel.TestPointId = 0;
                    RM = ser.AddTestResult(messagedetail, cultreInfo, testModel, strReturn, customParams);
                    testModel.TestPointId = unplannedValue;


                    if (RM.messageDetails.StatusCode == (short)StatusCode.SUCCESS)
                    {
                        succesfulUploadStatus = true;
                        var connectVM = new ViewModelLocator().ConnectionViewModel;
                        connectVM.DisplayStatus = "Uploaded Unplanned result for sample plan:" + testModel.TestPlanName;
                        var cleanTraceVM = new ViewModelLocator().CleanTraceView;
                        cleanTraceVM.DisplayStatus = "Uploaded Unplanned result for sample plan:" + testModel.TestPlanName;
                        logger.Log(Category.Debug, "ADDTESTRESULT_IS_SUCCESSFUL for sample plan:" + testModel.TestPlanName);
                        if (ss != null)
                            serialComm.CommandNGL("DELUPRES", samplePlanId, ss);
                    }
                }
                catch (Exception ex)
                {

                    succesfulUploadStatus = false;
                    if (ex is ProtocolException)
                    {
                        ProtocolException resulterr = ex as ProtocolException;
                        WebException webex = resulterr.InnerException as WebException;
                        // Unplanned failures are shown in both status views, while planned
                        // failures are written to SPUploadStatus.
                        if (resulterr != null && webex != null)
                        {
                            string responseBody = new StreamReader(webex.Response.GetResponseStream()).ReadToEnd();
                            var connectVM = new ViewModelLocator().ConnectionViewModel;
                            connectVM.DisplayStatus = "Failed to Upload Unplanned result: " + testModel.TestPlanName;
                            var cleanTraceVM = new ViewModelLocator().CleanTraceView;
                            cleanTraceVM.DisplayStatus = "Failed to Upload Unplanned result: " + testModel.TestPlanName;
                            messagedetail = JsonHelper.JsonDeserialize<MessageDetail>(responseBody);
                        }
                        if (messagedetail.StatusCode == (short)StatusCode.INTERNAL_SERVER_ERROR)
                        {
                            logger.Log(Category.Exception, "INTERNAL_SERVER_ERRORwhile uploading sample plan:" + testModel.TestPlanName);
                        }
                        else
                        {
                            logger.Log(Category.Exception, "ADDTESTRESULT_FAILED for sample plan:" + testModel.TestPlanName);
                        }
                    }
                    break;
                }

                // Same retest tracking as CollectPlan: MeasurementID follows the first upload of
                // each new test point id.
                if (System.Convert.ToInt32(individualTestPointInfo[2]) != prevTestPointID)
                {
                    SP.MeasurementID = RM.MeasurementId;
                    prevTestPointID = System.Convert.ToInt32(individualTestPointInfo[2]);
                }
            }
            return succesfulUploadStatus;
        }

        /// <summary>
        /// Maps record columns 12, 10 and 14 to parameter categories 1, 2 and 3, in that order,
        /// skipping any column holding "---". The record must have at least 15 columns.
        /// </summary>
        public List<CustomParameterModel> CustomParameterInfo(string TestPoint)
        {
            string[] TestPointParameters = RemoveEscapeCharArray(TestPoint.Split(','));
            List<CustomParameterModel> CustomParameterList = new List<CustomParameterModel>();
            // Names are matched exactly against the custom parameters in the session's web
            // application data.
            ApplicationData objPresenter = DeviceSession.GetInstance().ResultDataList.WebApplicationData;

            if (TestPointParameters[12] != "---")
            {
                CustomParameterModel objCustParameter = new CustomParameterModel();
                objCustParameter.CategoryId = 1;
                objCustParameter.ParameterId = 0;
                DeviceParameterModel CustomParameterinfo =
                    objPresenter.CustomParameters.Find(
                        expression1 => expression1.ParameterName == TestPointParameters[12]);
                // A name with no match adds nothing, so the list can be shorter than the number of
                // filled columns.
                if (CustomParameterinfo != null)
                {
                    objCustParameter.ParameterId = CustomParameterinfo.ParameterId;
                    objCustParameter.ParameterName = CustomParameterinfo.ParameterName;
                    CustomParameterList.Add(objCustParameter);
                }
            }

            if (TestPointParameters[10] != "---")
            {
                CustomParameterModel objCustParameter = new CustomParameterModel();
                objCustParameter.CategoryId = 2;
                objCustParameter.ParameterId = 0;
                DeviceParameterModel CustomParameterinfo =
                    objPresenter.CustomParameters.Find(
                        expression1 => expression1.ParameterName == TestPointParameters[10]);
                if (CustomParameterinfo != null)
                {
                    objCustParameter.ParameterId = CustomParameterinfo.ParameterId;
                    objCustParameter.ParameterName = CustomParameterinfo.ParameterName;
                    CustomParameterList.Add(objCustParameter);
                }
            }

            if (TestPointParameters[14] != "---")
            {
                CustomParameterModel objCustParameter = new CustomParameterModel();
                objCustParameter.CategoryId = 3;
                objCustParameter.ParameterId = 0;
                DeviceParameterModel CustomParameterinfo =
                    objPresenter.CustomParameters.Find(
                        expression1 => expression1.ParameterName == TestPointParameters[14]);
                if (CustomParameterinfo != null)
                {
                    objCustParameter.ParameterId = CustomParameterinfo.ParameterId;
                    objCustParameter.ParameterName = CustomParameterinfo.ParameterName;
                    CustomParameterList.Add(objCustParameter);
                }
            }
            return CustomParameterList;
        }
        /// <summary>
        /// Reads fixed positions: characters 0-1 are the year after 2000, 3-4 month, 6-7 day, 9-10
        /// hour, 12-13 minute and 15-16 second. Any separator is accepted because those characters
        /// are skipped. An empty string returns the default DateTime, and a non-empty string
        /// shorter than 17 characters throws.
        /// </summary>
        public DateTime ParseDate(string str)
        {
            DateTime datetimevalue = new DateTime();
            char[] cArray = str.ToCharArray();
            if (cArray.Length != 0)
            {
                // The empty string forces string concatenation; adding the two chars directly
                // would sum their character codes.
                int year = 2000 + Convert.ToInt16(cArray[0] + "" + cArray[1]);
                int month = Convert.ToInt16(cArray[3] + "" + cArray[4]);
                int day = Convert.ToInt16(cArray[6] + "" + cArray[7]);

                int hours = Convert.ToInt16(cArray[9] + "" + cArray[10]);
                int min = Convert.ToInt16(cArray[12] + "" + cArray[13]);
                int sec = Convert.ToInt16(cArray[15] + "" + cArray[16]);

                datetimevalue = new DateTime(year, month, day, hours, min, sec, 0);
            }
            return datetimevalue;
        }

        /// <summary>
        /// Keeps, for each element, the text before the first inner double quote after leading
        /// quotes are removed, so "\"abc\"" gives "abc". The output has the same length as the
        /// input.
        /// </summary>
        public string[] RemoveEscapeCharArray(string[] str)
        {
            string[] outputArray = new string[0];
            string[] tempArray = new string[str.Length];
            string tempString = "";
            for (int i = 0; i < str.Length; i++)
            {
                if (str.Length != 0)
                {
                    // An element that is empty or made only of quotes splits into nothing, and the
                    // resize then leaves a null in its slot.
                    outputArray = str[i].Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                    Array.Resize(ref outputArray, 1);
                    tempString = outputArray[0];
                    tempArray[i] = tempString;
                }
            }
            return tempArray;
        }

        /// <summary>
        /// Sends the summary command, then builds one SamplePlan per result set from SpInfo,
        /// followed by at most one entry for unplanned results.
        /// </summary>
        public List<SamplePlan> SamplePlanSummary()
        {
            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            SamplePlan SP = null;
            string[] testInfoArray;



            List<SamplePlan> SPList = new List<SamplePlan>();
            SamplePlan uspSP = null;
            ss = serialComm.InitialiseCommSettings();


            //Collect Sample Plan Information
            serialComm.CommandNGL("COLLRESSUMM", 0, ss);
            // SpInfo must hold at least this many lines, because each index up to the count is
            // read.
            int totalResultsetCount = CurrentSessionType.TotalResultSetCount;
            string[] collectSPinfo = CurrentSessionType.ResultDataList.SpInfo;
            if (totalResultsetCount != 0)
            {
                for (int count = 0; count < totalResultsetCount; count++)
                {
                    SP = new SamplePlan();
                    // Summary columns: 1 database id, 2 plan id, 3 name, 8 result-set count and 10
                    // actual result count (kept as text).
                    string[] spData = collectSPinfo[count].Split(',');
                    SP.SamplePlanName = serialComm.RemoveEscapeChar(spData[3]);
                    SP.DatabaseID = serialComm.RemoveEscapeChar(spData[1]);
                    SP.SamplePlanID = System.Convert.ToInt16(spData[2]);
                    SP.ResultSet = System.Convert.ToInt16(spData[8]);
                    SP.ActualResultNum = spData[10];
                    SP.IsUploaded = false;

                    SPList.Add(SP);
                }
            }

            //Collect Unplanned Sample Information
            serialComm.CommandNGL("COLLUPRES", 0, ss);
            // The unplanned entry is only added when UPSPinfo is non-null and non-empty. Its
            // header uses different columns: 3 name, 2 id, 9 result set and 11 actual results.
            testInfoArray = CurrentSessionType.ResultDataList.UPSPinfo;
            if (testInfoArray != null)
            {
                uspSP = new SamplePlan();
                if (testInfoArray.Length != 0)
                {
                    string[] upsData = testInfoArray[0].Split(',');

                    uspSP.SamplePlanName = serialComm.RemoveEscapeChar(upsData[3]);
                    uspSP.SamplePlanID = System.Convert.ToInt16(upsData[2]) + 1;
                    uspSP.ResultSet = System.Convert.ToInt16(upsData[9]);
                    uspSP.ActualResultNum = upsData[11];
                    SPList.Add(uspSP);
                }
            }

            return SPList;
        }

        /// <summary>
        /// Exact, case-sensitive match: the first pair of names (or "---") gives 1, the two other
        /// recognised names give 2 and 3, and anything else gives 0.
        /// </summary>
        public short TestMethodSelector(string TestMethodName)
        {
            short TestMethodId = 0;
            if (TestMethodName == "ATP" || TestMethodName == "---")
            {
                TestMethodId = 1;
            }
            else if (TestMethodName == "Aqua-Trace Free")
            {
                TestMethodId = 2;
            }
            if (TestMethodName == "Aqua-Trace Total")
            {
                TestMethodId = 3;
            }
            return TestMethodId;
        }


        /// <summary>
        /// Builds one upload model from a record. Columns read: 0 plan id, 2 test point id, 3 name,
        /// 5 pass threshold, 6 fail threshold, 8 test method, 15 and 17 plan location, 18 location
        /// name, 21 timestamp and 22 result value.
        /// </summary>
        public TestResultModel UpdateTestResultParameters(string TestPoint, int prevTestPointID, SamplePlan SP)
        {
            var deviceSession = DeviceSession.GetInstance();
            Logger logger = new Logger(logFileBasePath, "SyncManager", logFileName);
            TestResultModel TestResultModel = new TestResultModel();
            ISessionType CurrentSession = DeviceSession.GetInstance();

            string[] individualTestPointInfo = RemoveEscapeCharArray(TestPoint.Split(','));

            TestResultModel.TestPointId = System.Convert.ToInt32(individualTestPointInfo[2]);
            TestResultModel.IsRetest = false;

            // A record repeating the previous record's test point is sent as a retest that points
            // at the measurement stored in SP.MeasurementID.
            if (prevTestPointID == TestResultModel.TestPointId)
            {
                TestResultModel.OriginalMeasurementId = SP.MeasurementID;
                TestResultModel.IsRetest = true;
            }
            else
            {
                TestResultModel.OriginalMeasurementId = 0;
            }

            TestResultModel.ResultId = SP.ResultID;
            TestResultModel.TestPlanId = System.Convert.ToInt32(individualTestPointInfo[0]);

            TestResultModel.TestPointName = individualTestPointInfo[3];

            TestResultModel.PlanLocationId = System.Convert.ToInt32(individualTestPointInfo[17]);
            TestResultModel.TestPointLocationName = individualTestPointInfo[18];
            TestResultModel.TestPlanVersion = (short)1;
            TestResultModel.DatabaseId = SP.DatabaseID;
            // This assignment replaces the column 17 value set above, so column 15 is what gets
            // sent.
            TestResultModel.PlanLocationId = System.Convert.ToInt32(individualTestPointInfo[15]);
            var users = CurrentSession.ResultDataList.WebApplicationData.UserDetails;
            UserSession currentSession = UserSession.GetInstance();
            // The logged-in user is matched by exact user name; with no match, OpenedBy and
            // ResultTakenBy keep their default values.
            var user = users.Find(expression2 => expression2.UserName == currentSession.UserName);
            if (user != null)
            {
                TestResultModel.OpenedBy = user.UserId;
                TestResultModel.ResultTakenBy = user.UserId;
            }

            // The instrument's local timestamp gets a literal Z appended and is formatted with
            // invariant culture, with no time-zone conversion.
            TestResultModel.OpenedDate = ParseDate(individualTestPointInfo[21]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'", DateTimeFormatInfo.InvariantInfo);
            TestResultModel.SerialNo = deviceSession.VersionInformation.strInstSerialNumber;

            TestResultModel.TestPointId = System.Convert.ToInt32(individualTestPointInfo[2]);
            TestResultModel.TestPointName = individualTestPointInfo[3];
            TestResultModel.TestPointVersion = (short)1;
            TestResultModel.TestId = TestMethodSelector(individualTestPointInfo[8]);
            TestResultModel.ThresholdType = (short)0;
            TestResultModel.PassThreshold = System.Convert.ToInt32(individualTestPointInfo[5]);
            TestResultModel.FailThreshold = System.Convert.ToInt32(individualTestPointInfo[6]);
            TestResultModel.UnitId = 1;
            // Below the pass threshold is Pass, from pass up to (but not including) fail is
            // Caution, and everything else is Fail. With thresholds 150 and 300, a value of 100 is
            // Pass, 200 is Caution and 300 is Fail.
            if (System.Convert.ToInt32(individualTestPointInfo[22]) < TestResultModel.PassThreshold)
            {
                TestResultModel.Result = System.Convert.ToInt16(TestResult.Pass);
            }
            else if (System.Convert.ToInt32(individualTestPointInfo[22]) >= TestResultModel.PassThreshold && System.Convert.ToInt32(individualTestPointInfo[22]) < TestResultModel.FailThreshold)
            {
                TestResultModel.Result = System.Convert.ToInt16(TestResult.Caution);
            }
            else
            {
                TestResultModel.Result = System.Convert.ToInt16(TestResult.Fail);
            }

            // The value is converted to Int32 for the comparisons above, so column 22 must be
            // integer text or those conversions throw before this line.
            TestResultModel.ResultValue = System.Convert.ToDouble(individualTestPointInfo[22]);

            TestResultModel.ResultDate = ParseDate(individualTestPointInfo[21]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'", DateTimeFormatInfo.InvariantInfo);

            return TestResultModel;
        }
    }
}
