using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO.Ports;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Implements DownloadSamplePlan class
    /// </summary>
    public sealed class DownloadSamplePlan
    {
        // Creates a private member variable that maintains a pointer to the device session
        private ISessionType CurrentSessionType;

        // Creates a private member variable that holds the reference for the web service class
        private WebServiceClass wsc;

        // Creates a private member variable that creates a serial port communication instance
        private SerialPort ss = new SerialPort();

        // Creates a private member variable that creates a Serial communication instance
        private SerialComm scomm = new SerialComm();

        // Creates a private member variable that reads basepath of log file from appconfig file
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];

        // Creates a private member variable that reads log file name from appconfig file
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadSamplePlan" /> class
        /// </summary>
        public DownloadSamplePlan()
        {
            // The device session is shared through DeviceSession.GetInstance, and the web service
            // client is built on that same session.
            this.CurrentSessionType = DeviceSession.GetInstance();
            this.wsc = new WebServiceClass(this.CurrentSessionType);
        }

        /// <summary>
        /// Method for download sample plan
        /// </summary>
        public void SPDownLoad()
        {
            int sampleplanCount;
            Logger logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            var viewModeLocator = new ViewModel.ViewModelLocator();
            // Each call replaces the field's initial SerialPort with the port configured by
            // InitialiseCommSettings, and both dispatches below use it.
            this.ss = this.scomm.InitialiseCommSettings();
            string defaultUserName = string.Empty;
            var defaultLocation = string.Empty;
            var samplePlanName = string.Empty;
            var testPointName = string.Empty;
            var sampleplanid = string.Empty;
            // Users, locations and custom parameters come from the session's cached application
            // data, but sample plans come from a fresh DownloadMasterData call made on every run.
            var applicationData = this.CurrentSessionType.ResultDataList.WebApplicationData;
            var masterData = this.wsc.DownloadMasterData();
            var users = applicationData.UserDetails;
            var locations = applicationData.Locations;
            var samplePlans = masterData.SamplePlans;
            List<DeviceTestPointModel> testpoints = null;

            // Holds the Cleaning Agent values for the current test point
            var cleaningAgent1 = string.Empty;
            var cleaningAgent2 = string.Empty;
            var cleaningAgent3 = string.Empty;
            string testMethod = string.Empty;
            string locationName = string.Empty;

            // Checking if sample plan list is not equal to null...
            if (samplePlans != null)
            {
                for (sampleplanCount = 0; sampleplanCount < samplePlans.Count; sampleplanCount++)
                {
                    long passThreshold = 0;
                    long failThreshold = 0;
                    // Both arrays start empty for each plan. A plan rejected by the filter below
                    // leaves sampleplanStream at length zero, so nothing is dispatched for it.
                    string[] sendSPCmdHeader = new string[0];

                    // Sample Plan Stream
                    string[] sampleplanStream = new string[0];
                    int testpointCount = samplePlans[sampleplanCount].TestPointCount;
                    int cmdLength1;
                    List<TestMethodModel> testMethodList;

                    // Checking if sample plan is active, deleted and empty sample plans are not sent to CG
                    if (samplePlans[sampleplanCount].TestPlanId != Spark.Common.Constants.TestPlanIdNone && samplePlans[sampleplanCount].TestPlanStatus != 0 && testpointCount != 0)
                    {
                        // Assigning user name of the first assigned user to local variable
                        defaultUserName = string.Empty;
                        // Only the first assigned user is used. The name is reset per plan, so an
                        // unknown user ID sends an empty user field.
                        if (samplePlans[sampleplanCount].AssignedUsers.Count > 0)
                        {
                            var currentUser = users.Find(expression => expression.UserId == samplePlans[sampleplanCount].AssignedUsers[0]);
                            if (currentUser != null)
                            {
                                defaultUserName = currentUser.UserName;
                            }
                        }

                        // Assigning the first location as default location
                        if (locations.Count != 0)
                        {
                            // defaultLocation is not reset per plan. Once the loop below has set
                            // it to "---", that value stays for later plans even when locations is
                            // empty.
                            defaultLocation = locations[0].LocationName;
                        }

                        // Clips sample plan ID limit to 65
                        sampleplanid = this.StringClip65(samplePlans[sampleplanCount].DatabaseId);

                        // Copy Clipped sample plan name to variable
                        samplePlanName = this.StringClip26(samplePlans[sampleplanCount].TestPlanName);

                        // Resizes the header array to a single command
                        Array.Resize(ref sendSPCmdHeader, 1);
                        // The request has the form SENDSPREQ,<id clipped to 65>,<TestPlanId>,<name
                        // clipped to 26>. It is sent before the stream itself.
                        sendSPCmdHeader[0] = "SENDSPREQ," + sampleplanid + "," + samplePlans[sampleplanCount].TestPlanId + "," + samplePlanName;
                        testpoints = samplePlans[sampleplanCount].TestPoints;

                        // Resizes the array based on the number of TestPoints
                        Array.Resize(ref sampleplanStream, testpointCount + 3);

                        // Slots 0 and 1 hold the two header lines, records start at slot 2, and
                        // the last slot takes the terminator. Example: 4 test points give 7 slots,
                        // with records in 2..5 and SENDSP in 6.
                        int testpointsNumber = 0;
                        cmdLength1 = 2;
                        testMethodList = null;
                        // The loop runs to the original TestPointCount, not the decremented count,
                        // so TestPoints must hold at least that many entries.
                        while (testpointsNumber < samplePlans[sampleplanCount].TestPointCount)
                        {
                            // Clearing All Local Parameters
                            cleaningAgent1 = string.Empty;
                            cleaningAgent2 = string.Empty;
                            cleaningAgent3 = string.Empty;
                            locationName = string.Empty;

                            testMethodList = testpoints[testpointsNumber].TestInfo;
                            testMethod = string.Empty;
                            if (testMethodList.Count > 0)
                            {
                                for (int testMethodLoop = 0; testMethodLoop < testMethodList.Count; testMethodLoop++)
                                {
                                    // Only IDs below 4 that are marked applicable qualify, and the
                                    // break keeps the first match. Its thresholds are then used
                                    // for this record.
                                    if (testMethodList[testMethodLoop].TestMethodId < 4 && testMethodList[testMethodLoop].IsApplicable)
                                    {
                                        testMethod = this.ATPSelector(testMethodList[testMethodLoop].TestMethodId);
                                        // Convert.ToInt32 throws OverflowException for values
                                        // outside the Int32 range.
                                        passThreshold = Convert.ToInt32(testMethodList[testMethodLoop].PassThreshold);
                                        failThreshold = Convert.ToInt32(testMethodList[testMethodLoop].FailThreshold);
                                        break;
                                    }
                                }

                                // Skipping test points without an applicable test method
                                if (string.IsNullOrEmpty(testMethod))
                                {
                                    // A skipped point advances testpointsNumber but not
                                    // cmdLength1, so the written records stay contiguous. The
                                    // count shrinks to match.
                                    testpointCount--;
                                    testpointsNumber++;
                                    continue;
                                }

                                testPointName = this.StringClip26(testpoints[testpointsNumber].TestPointName);
                            }
                            else
                            {
                                testpointCount--;
                                testpointsNumber++;
                                continue;
                            }

                            // Location Name in TestPoint...
                            var id = testpoints[testpointsNumber].TestPointLocationId;
                            // A test point whose location ID matches no entry gets "---" in its
                            // location field.
                            var location = locations.Find(expression => expression.LocationId == id);
                            if (location != null)
                            {
                                locationName = location.LocationName;
                            }

                            var testPointCustomParameters = testpoints[testpointsNumber].CustomParameters;
                            var appParameters = applicationData.CustomParameters;
                            if (testPointCustomParameters.Count > 0)
                            {
                                for (int paramCount = 0; paramCount < testPointCustomParameters.Count; paramCount++)
                                {
                                    // User Defined Parameter Fields...
                                    var cleaningAgent = appParameters.Find(expression => expression.CategoryId == testPointCustomParameters[paramCount].categoryId && expression.ParameterId == testPointCustomParameters[paramCount].ParameterId && expression.IsApplicable == true);
                                    if (cleaningAgent != null)
                                    {
                                        // Categories 1 to 3 fill cleaning agents 1 to 3, and a
                                        // later parameter in the same category overwrites an
                                        // earlier one. Other categories are ignored.
                                        if (testPointCustomParameters[paramCount].categoryId == 1)
                                        {
                                            cleaningAgent1 = cleaningAgent.ParameterName;
                                        }
                                        else if (testPointCustomParameters[paramCount].categoryId == 2)
                                        {
                                            cleaningAgent2 = cleaningAgent.ParameterName;
                                        }
                                        else if (testPointCustomParameters[paramCount].categoryId == 3)
                                        {
                                            cleaningAgent3 = cleaningAgent.ParameterName;
                                        }
                                    }
                                }
                            }

                            // Checking if all user defined parameter are set or not
                            cleaningAgent2 = cleaningAgent2 == string.Empty ? "---" : cleaningAgent2;
                            // An unset field becomes "---" so that every record keeps all of its
                            // comma-separated positions.
                            cleaningAgent3 = cleaningAgent3 == string.Empty ? "---" : cleaningAgent3;
                            cleaningAgent1 = cleaningAgent1 == string.Empty ? "---" : cleaningAgent1;
                            locationName = locationName == string.Empty ? "---" : locationName;
                            defaultLocation = defaultLocation == string.Empty ? "---" : defaultLocation;

                            // SP Sample Plan Command.
                            // Uploads the sample plan command to the internal structure
                            sampleplanStream[cmdLength1] = sampleplanid + "," + samplePlans[sampleplanCount].TestPlanId + "," + testpoints[testpointsNumber].ImportId + "," + testPointName + "," + testpoints[testpointsNumber].Order + "," + passThreshold + "," + failThreshold + "," + testMethod + "," + cleaningAgent2 + "," + cleaningAgent1 + "," + cleaningAgent3 + "," + defaultLocation + "," + locationName + "," + defaultUserName;
                            // The record above lists the cleaning agents in the order 2, 1, 3,
                            // followed by the default location, the test point location and the
                            // user. The receiver reads fields by position.
                            testpointsNumber++;
                            cmdLength1++;
                        }

                        // Builds the header and end of records for a particular sample plan
                        if (testpointCount > 0)
                        {
                            // Sample plan header commands
                            sampleplanStream[0] = "SENDSP," + sampleplanid + "," + samplePlans[sampleplanCount].TestPlanId + "," + samplePlanName;
                            sampleplanStream[1] = samplePlans[sampleplanCount].DatabaseId + "," + samplePlans[sampleplanCount].TestPlanId + "," + samplePlanName + "," + samplePlans[sampleplanCount].TestPlanId + ",N," + testpointCount + "," + defaultLocation;

                            // Appends the end of records command after the last test point
                            sampleplanStream[cmdLength1] = "SENDSP";

                            // Resizes the array based on the number of TestPoints
                            Array.Resize(ref sampleplanStream, testpointCount + 3);
                        }
                        else
                        {
                            // If every test point was skipped, the stream is emptied and the plan
                            // is not sent.
                            Array.Resize(ref sampleplanStream, 0);
                        }
                    }

                    // Sample Plan Uploading...
                    if (sampleplanStream.Length != 0)
                    {
                        // Communication Initiate Command Request
                        this.scomm.DispatchMessage(sendSPCmdHeader, "SENDSPREQ", this.ss);

                        // Sample Plan Stream Request
                        if (this.scomm.DispatchMessage(sampleplanStream, "SENDSP", this.ss) == "OK")
                        {
                            // Success depends only on the stream reply being "OK". The reply to
                            // the SENDSPREQ request is not checked.
                            viewModeLocator.ConnectionViewModel.DisplayStatus = "Sent Sample Plan to NG3: " + samplePlanName;
                            viewModeLocator.CleanTraceView.DisplayStatus = "Sent Sample Plan to NG3: " + samplePlanName;
                            logger.Log(Category.Information, "SENT_SAMPLE_PLAN" + samplePlanName);
                        }
                        else
                        {
                            viewModeLocator.ConnectionViewModel.DisplayStatus = "Failed to send Sample Plan: " + samplePlanName;
                            viewModeLocator.CleanTraceView.DisplayStatus = "Failed to send Sample Plan: " + samplePlanName;
                            logger.Log(Category.Information, "FAILED_TO_SEND_SAMPLE_PLAN:" + samplePlanName);
                        }
                    }
                }
            }
            else
            {
                // This status appears only when SamplePlans is null. An empty list sends nothing
                // and leaves the status unchanged.
                viewModeLocator.ConnectionViewModel.DisplayStatus = "No sample plan found.";
                viewModeLocator.CleanTraceView.DisplayStatus = "No sample plan found.";
            }
        }

        /// <summary>
        /// Clips the sample plan name basis of padding
        /// </summary>
        /// <param name="str">Sample Plan name</param>
        /// <returns>Padded sample plan name</returns>
        public string StringClip26(string str)
        {
            // Checks if the length of string is larger than the padding threshold...
            if (str.Length > 26)
            {
                // Performs the action in the valid condition
                return str.Substring(0, 26);
            }

            // Returns the clipped string
            return str;
        }

        /// <summary>
        /// Clips the sample plan id basis of padding
        /// </summary>
        /// <param name="str">Sample Plan id</param>
        /// <returns>Padded sample plan name</returns>
        public string StringClip65(string str)
        {
            // Checks if the length of string is larger than the padding threshold...
            if (str.Length > 65)
            {
                // Perform the action if the input string is more than permitted
                return str.Substring(0, 65);
            }

            // Returns the resulting string
            return str;
        }

        /// <summary>
        /// Selecting test type based for sample plan
        /// </summary>
        /// <param name="TestMethodId">Test Method Id</param>
        /// <returns>Test Method Name</returns>
        public string ATPSelector(int TestMethodId)
        {
            var testMethodName = string.Empty;
            // IDs other than 1 to 3 return an empty string, which SPDownLoad treats as having no
            // applicable test method.
            switch (TestMethodId)
            {
                case 1:
                    testMethodName = "ATP";
                    break;
                case 2:
                    testMethodName = "Aqua-Trace Free";
                    break;
                case 3:
                    testMethodName = "Aqua-Trace Total";
                    break;
            }

            return testMethodName;
        }
    }
}
