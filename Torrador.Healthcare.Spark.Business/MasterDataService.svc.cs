/*
 * Serves three service calls that find the caller's workflow from the request's Source, then
 * either load and reshape device sample plans or fetch one test point's image. Each public method
 * runs the same steps: set the locale, check the workflow id, look up the workflow, do its work,
 * then rewrite the MessageDetail so that Destination holds the caller's id and Source holds the
 * web app source. Failures are logged through ExceptionManager and turned into a WebFaultException
 * with HTTP 400 that carries the MessageDetail. Its status code is the one set before the throw,
 * or 608 when none was set. Both master data calls share ConvertToModel, which shortens long names
 * and caps test points for NG3 devices.
 */
using FileHelpers;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Class for Organization Model handling
    /// </summary>
    public class MasterDataService : IMasterDataService
    {
        #region Public Methods

        #region GetOrganizationMasterDataForFilter
        /// <summary>
        /// Gets Organization Master Data for filter
        /// </summary>
        /// <param name="messageDetails">Message details from request</param>
        /// <param name="language">Locale</param>
        /// <returns>MasterDataModel</returns>
        public MasterDataModel GetOrganizationMasterDataForFilter(MessageDetail messageDetails, string language, int[] locationPlantArray = null)
        {
            // Stays 0 unless the workflow check or a validation branch sets it; a 0 left here
            // becomes 608 in the fault.
            short statusCode = 0;
            // Defaults to true but is overwritten from the request before use, then passed to the
            // data layer unchanged.
            bool isDBClear = true;
            string outputMessage = string.Empty;
            // Declared outside the try so both catch blocks can log with the workflow's
            // OrganizationName, or with the TELNERIO constant when the lookup never succeeded.
            Torrador.Healthcare.Spark.Entities.WorkFlowMaster workFlow = null;
            // Filled only on the success path; it is returned only when no error message was
            // produced.
            MasterDataModel returnObj = new MasterDataModel();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                isDBClear = messageDetails.isDBClear;
                //*********** Authentication of workflow id ****************//
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //********** Getting information of workflow from DB *********
                WorkflowManager workflowMgr = new WorkflowManager();
                // The lookup is keyed by the request's Source, so it must run before Source is
                // overwritten with the web app source further down.
                workFlow = workflowMgr.GetWorkflowDetail(messageDetails.Source);
                if (workFlow == null)
                {
                    // The status is set before throwing so the fault carries WorkflowIdNotExist
                    // instead of the 608 fallback.
                    statusCode = (short)ErrorCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }
                                
                // All four conditions must hold. UserId is nullable, so a null UserId does not
                // compare equal to 0 and the request is not treated as NG3.
                bool isNG3 = workFlow.UserId == 0 && workFlow.DeviceModelNumber == ApplicationConstants.MODEL_NG3 && workFlow.ConsumerSource == ApplicationConstants.SMSERVICE && workFlow.IsAuthenticated;
                int userProfile = 0;
                if (isNG3)
                {
                    if (!string.IsNullOrEmpty(messageDetails.Type))
                    {
                        // For NG3 requests Type carries pipe-separated data and the second segment
                        // is the user profile: a Type of "A|3" gives 3. With no pipe, userProfile
                        // stays 0. A non-numeric segment makes Convert.ToInt32 throw, and the
                        // general catch handles it. Non-NG3 requests ignore Type here.
                        string[] sampleplanData = messageDetails.Type.Split('|');
                        if (sampleplanData.Length > 1)
                        {
                            userProfile = Convert.ToInt32(sampleplanData[1]);
                        }
                    }
                }
                //******* Getting master data information ********//
                int orgID = workFlow.OrganizationId.HasValue ? (int)workFlow.OrganizationId : 0;
                // A missing OrganizationId or UserId is sent to the data layer as 0.
                int userId = workFlow.UserId.HasValue ? (int)workFlow.UserId : 0;
                MasterDataManager dl = new MasterDataManager();
                // The device software version is looked up by RequestorIdentifier and passed along
                // with the other workflow values to the filtered master data query.
                string deviceSWVersion = dl.GetDeviceSoftwareVersion(workFlow.RequestorIdentifier);
                // locationPlantArray defaults to null and is passed through as received; this is
                // the only difference in inputs from GetOrganizationMasterData besides userId.
                List<DeviceSamplePlanEntity> masterData = dl.GetMasterdataForFilter(orgID, isNG3, userProfile, workFlow.RequestorIdentifier, deviceSWVersion, isDBClear, workFlow.ConsumerSource, userId, locationPlantArray);
                // For NG3 the conversion may rename plans and test points and drop plans past the
                // test point cap, so the list can be shorter than masterData.
                List<DeviceSamplePlanModel> samplePlans = ConvertToModel(masterData, isNG3);
                //********** Setting masterdata into model**********//
                messageDetails.Destination = messageDetails.Source;
                // Destination must take the original Source before Source is replaced, or the
                // caller's id would be lost.
                messageDetails.Source = ApplicationConstants.WEBAPPSOURCE;
                // This also replaces the pipe-separated request data read from Type earlier.
                messageDetails.Type = ApplicationConstants.GETMASTERDATARESPONSE;
                messageDetails.StatusCode = (short)ErrorCodes.Success;
                messageDetails.ErrorMessage = string.Empty;
                returnObj.SamplePlans = samplePlans;
                // Counted after conversion, so for NG3 it reflects any plans dropped by the cap.
                returnObj.SamplePlanCount = samplePlans.Count;
                returnObj.MessageDetail = messageDetails;
            }
            catch (FaultException fex)
            {
                // The fault text is immediately replaced by whatever the logger returns.
                outputMessage = fex.Message;
                outputMessage = ExceptionManager.LogException(fex, (workFlow == null)?ApplicationConstants.TELNERIO : workFlow.OrganizationName, "MasterDataService.GetOrganizationMasterData");
            }
            catch (Exception ex)
            {
                // If the logger returns nothing, a generic resource message is used so that a
                // fault is still raised.
                outputMessage = ExceptionManager.LogException(ex, (workFlow == null)?ApplicationConstants.TELNERIO : workFlow.OrganizationName, "MasterDataService.GetOrganizationMasterData");
                if (string.IsNullOrEmpty(outputMessage))
                {
                    outputMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            // A non-empty outputMessage is the only signal of failure; returnObj is returned only
            // when it is empty.
            if (!string.IsNullOrEmpty(outputMessage))
            {
                // The fault goes back addressed the same way as a success response.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ApplicationConstants.WEBAPPSOURCE;
                // 608 is the fallback when no specific code was set, for example after an
                // unexpected exception.
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = outputMessage;
                // The MessageDetail becomes the fault body, sent with HTTP 400.
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                return returnObj;
            }
        }

        #endregion

        #region GetOrganizationMasterData
        /// <summary>
        /// Gets Organization Master Data
        /// </summary>
        /// <param name="messageDetails">Message details from request</param>
        /// <param name="language">Locale</param>
        /// <returns>MasterDataModel</returns>
        public MasterDataModel GetOrganizationMasterData(MessageDetail messageDetails, string language)
        {
            // Follows the same flow and error handling as GetOrganizationMasterDataForFilter.
            short statusCode = 0;
            bool isDBClear = true;
            string outputMessage = string.Empty;
            Torrador.Healthcare.Spark.Entities.WorkFlowMaster workFlow = null;
            MasterDataModel returnObj = new MasterDataModel();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                isDBClear = messageDetails.isDBClear;
                //*********** Authentication of workflow id ****************//
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //********** Getting information of workflow from DB *********
                WorkflowManager workflowMgr = new WorkflowManager();
                // As in the filtered call, Source is read here before it is overwritten below.
                workFlow = workflowMgr.GetWorkflowDetail(messageDetails.Source);
                if (workFlow == null)
                {
                    statusCode = (short)ErrorCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // The same four-part NG3 test as the filtered call, including that a null UserId
                // is not NG3.
                bool isNG3 = workFlow.UserId == 0 && workFlow.DeviceModelNumber == ApplicationConstants.MODEL_NG3 && workFlow.ConsumerSource == ApplicationConstants.SMSERVICE && workFlow.IsAuthenticated;
                int userProfile = 0;
                if (isNG3)
                {
                    if (!string.IsNullOrEmpty(messageDetails.Type))
                    {
                        // The second pipe-separated segment of Type gives the user profile; a
                        // missing segment leaves it 0.
                        string[] sampleplanData = messageDetails.Type.Split('|');
                        if (sampleplanData.Length > 1)
                        {
                            userProfile = Convert.ToInt32(sampleplanData[1]);
                        }
                    }
                }
                //******* Getting master data information ********//
                int orgID = workFlow.OrganizationId.HasValue ? (int)workFlow.OrganizationId : 0;
                MasterDataManager dl = new MasterDataManager();
                string deviceSWVersion = dl.GetDeviceSoftwareVersion(workFlow.RequestorIdentifier);
                // Unlike the filtered call, no user id or location/plant filter is passed.
                List<DeviceSamplePlanEntity> masterData = dl.GetMasterdata(orgID, isNG3, userProfile, workFlow.RequestorIdentifier, deviceSWVersion, isDBClear, workFlow.ConsumerSource);
                // The same NG3 renaming and test point cap apply here as in the filtered call.
                List<DeviceSamplePlanModel> samplePlans = ConvertToModel(masterData, isNG3);
                //********** Setting masterdata into model**********//
                messageDetails.Destination = messageDetails.Source;
                // Destination is set first so the caller's id survives this overwrite.
                messageDetails.Source = ApplicationConstants.WEBAPPSOURCE;
                messageDetails.Type = ApplicationConstants.GETMASTERDATARESPONSE;
                messageDetails.StatusCode = (short)ErrorCodes.Success;
                messageDetails.ErrorMessage = string.Empty;
                returnObj.SamplePlans = samplePlans;
                returnObj.SamplePlanCount = samplePlans.Count;
                returnObj.MessageDetail = messageDetails;
            }
            catch (FaultException fex)
            {
                outputMessage = fex.Message;
                // The logger's return value replaces the fault text.
                outputMessage = ExceptionManager.LogException(fex, (workFlow == null)?ApplicationConstants.TELNERIO : workFlow.OrganizationName, "MasterDataService.GetOrganizationMasterData");
            }
            catch (Exception ex)
            {
                outputMessage = ExceptionManager.LogException(ex, (workFlow == null)?ApplicationConstants.TELNERIO : workFlow.OrganizationName, "MasterDataService.GetOrganizationMasterData");
                if (string.IsNullOrEmpty(outputMessage))
                {
                    // The fallback keeps the error path taken when the logger returns nothing.
                    outputMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(outputMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ApplicationConstants.WEBAPPSOURCE;
                // 608 unless a specific status code was set earlier.
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = outputMessage;
                // Returned to the caller as an HTTP 400 carrying the MessageDetail.
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                return returnObj;
            }
        }
        #endregion

        #region GetTestPointImageData
        /// <summary>
        /// Gets the image data of a test point
        /// </summary>
        /// <param name="messageDetails">Message details from request</param>
        /// <param name="language">Locale</param>
        /// <param name="testPointInfo">Test point to get the image for</param>
        /// <returns>TestPointImageInfo</returns>
        public TestPointImageInfo GetTestPointImageData(MessageDetail messageDetails, string language, TestPointImageInfo testPointInfo)
        {
            // Uses the same status code, logging and fault pattern as the master data calls.
            short statusCode = 0;
            string outputMessage = string.Empty;
            Torrador.Healthcare.Spark.Entities.WorkFlowMaster workFlow = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                //*********** Authentication of workflow id ****************//
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                //********** Getting information of workflow from DB *********
                WorkflowManager workflowMgr = new WorkflowManager();
                // Looked up from Source before Source is overwritten.
                workFlow = workflowMgr.GetWorkflowDetail(messageDetails.Source);
                if (workFlow == null)
                {
                    statusCode = (short)ErrorCodes.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Input is checked after the workflow lookup, so an unknown workflow is reported
                // before bad input. Id and version must both be positive.
                if(testPointInfo == null || testPointInfo.TestPointId <= 0 || testPointInfo.TestPointVersion <= 0)
                {
                    // Gives the fault IncorrectInputData instead of 608.
                    statusCode = (short)ErrorCodes.IncorrectInputData;
                    throw new FaultException("Input data incorrect.");
                }
                                
                // The organization id scopes the image lookup and is 0 when the workflow has none.
                int orgID = workFlow.OrganizationId.HasValue ? (int)workFlow.OrganizationId : 0;
                //******* Getting testpoint image data ********//
                
                TestPoint testPointMgr = new TestPoint();
                // The image is written into the request object itself, which is returned as the
                // response.
                testPointInfo.ImageData = testPointMgr.GetSelectedTestPointImage(orgID, testPointInfo.TestPointId, testPointInfo.TestPointVersion);
                //********** Setting image data into model**********//
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ApplicationConstants.WEBAPPSOURCE;
                // Marks the reply as the test point image response instead of the request type.
                messageDetails.Type = ApplicationConstants.GETTESTPOINTIMAGEDATARESPONSE;
                messageDetails.StatusCode = (short)ErrorCodes.Success;
                messageDetails.ErrorMessage = string.Empty;
                // The rewritten MessageDetail is attached so the response carries the success
                // status.
                testPointInfo.MessageDetail = messageDetails;
                  
            }
            catch (FaultException fex)
            {
                outputMessage = fex.Message;
                // The logger's return value becomes the fault message.
                outputMessage = ExceptionManager.LogException(fex, (workFlow == null)?ApplicationConstants.TELNERIO : workFlow.OrganizationName, "MasterDataService.GetTestPointImageData");
            }
            catch (Exception ex)
            {
                outputMessage = ExceptionManager.LogException(ex, (workFlow == null)?ApplicationConstants.TELNERIO : workFlow.OrganizationName, "MasterDataService.GetTestPointImageData");
                if (string.IsNullOrEmpty(outputMessage))
                {
                    // Ensures a non-empty message so the fault is raised.
                    outputMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(outputMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = ApplicationConstants.WEBAPPSOURCE;
                // 608 unless the workflow or input checks set a code.
                messageDetails.StatusCode = (statusCode == 0) ? (short)608 : statusCode;
                messageDetails.ErrorMessage = outputMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                // Returns the same instance received, now holding ImageData and the MessageDetail.
                return testPointInfo;
            }
        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Converts to model.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="isNG3">Whether the request comes from an NG3 device.</param>
        /// <returns></returns>
        private List<DeviceSamplePlanModel> ConvertToModel(List<DeviceSamplePlanEntity> result, bool isNG3)
        {
            // The result list is built in input order; an empty input gives an empty list.
            List<DeviceSamplePlanModel> samplePlans = new List<DeviceSamplePlanModel>();
            DeviceSamplePlanModel samplePlan = null;
            DeviceTestPointModel testPoint = null;
            DeviceCustomParameterModel customParam = null;
            TestMethodModel test = null;
            // Becomes true once any test point is refused by the cap and is never reset. The plan
            // being built and every later plan are then left out.
            var findingreductionreached = false;
            // Counts test points copied across all plans in this call, not per plan.
            int currentNologs = 0;
            // Separate counters for shortened plan names and shortened test point names. They are
            // shared across plans, so each shortened name gets the next suffix in order of
            // appearance.
            int specnamecount = 0;
            int testPointNameCount = 0;
            foreach (var srcplan in result)
            {
                samplePlan = new DeviceSamplePlanModel();
                samplePlan.DatabaseId = srcplan.DatabaseId;
                samplePlan.TestPlanId = srcplan.TestPlanId;                
                samplePlan.TestPlanLocationId = srcplan.TestPlanLocationId;
                // Only NG3 names over 25 characters change. A 30-character name keeps its first 18
                // characters, then gets "..." and "0001", which makes 25 characters; the next long
                // plan name gets "0002". PadLeft does not truncate, so past 9999 the suffix grows.
                if (isNG3 && srcplan.TestPlanName.Length > 25)
                {
                    specnamecount = specnamecount + 1;
                    samplePlan.TestPlanName = srcplan.TestPlanName.Substring(0, Math.Min(srcplan.TestPlanName.Length, 18));
                    samplePlan.TestPlanName = samplePlan.TestPlanName + "..." + specnamecount.ToString().PadLeft(4,'0');
                }
                else
                { 
                    samplePlan.TestPlanName = srcplan.TestPlanName;
                }
                samplePlan.TestPlanStatus = srcplan.TestPlanStatus;
                samplePlan.TestPlanVersion = srcplan.TestPlanVersion;
                samplePlan.RandomPointNoRepeat = srcplan.RandomPointNoRepeat;
                samplePlan.TotalRandomPoints = srcplan.TotalRandomPoints;
                samplePlan.AssignedUsers = srcplan.AssignedUsers;
                samplePlan.AssignedPlants = srcplan.AssignedPlants;
                samplePlan.TestPoints = new List<DeviceTestPointModel>();
                // The NG3 branch applies the cap and name shortening. The other branch copies
                // plans as they are.
                if (isNG3)
                {

                    foreach (var srctestpoint in srcplan.TestPoints)
                    {
                        //To restrict no. of logs to 2000
                        if (currentNologs < 2000)
                        {
                            currentNologs++;
                            testPoint = new DeviceTestPointModel();
                            if (srctestpoint.ImageUpdatedTime != null)
                            {
                                // Formatted with the invariant culture so the text does not depend
                                // on the server's culture. It is not set when the source value is
                                // null.
                                testPoint.ImageUpdatedTime = ((DateTime)srctestpoint.ImageUpdatedTime).ToString(ApplicationConstants.DATEFORMAT, DateTimeFormatInfo.InvariantInfo);
                            }
                            testPoint.IsRandom = srctestpoint.IsRandom;
                            testPoint.TestPointDescription = srctestpoint.TestPointDescription;
                            testPoint.TestPointId = srctestpoint.TestPointId;
                            testPoint.TestPointLocationId = srctestpoint.TestPointLocationId;
                            testPoint.Order = srctestpoint.Order;
                            // Same shortening as plan names but with its own counter: the first
                            // long test point name ends "...0001" whatever the plan count.
                            if (isNG3 && srctestpoint.TestPointName.Length > 25)
                            {
                                testPointNameCount = testPointNameCount + 1;
                                var tempTestpointname = srctestpoint.TestPointName.Substring(0, Math.Min(srctestpoint.TestPointName.Length, 18));
                                testPoint.TestPointName = tempTestpointname + "..." + testPointNameCount.ToString().PadLeft(4,'0');
                            }
                            else
                            {
                                testPoint.TestPointName = srctestpoint.TestPointName;
                            }
                            testPoint.TestPointVersion = srctestpoint.TestPointVersion;
                            testPoint.ImportId = srctestpoint.ImportId;

                            testPoint.CustomParameters = new List<DeviceCustomParameterModel>();
                            // Only category and parameter ids are copied to the device model.
                            foreach (var srccustomparam in srctestpoint.CustomParameters)
                            {
                                customParam = new DeviceCustomParameterModel();
                                customParam.categoryId = srccustomparam.categoryId;
                                customParam.ParameterId = srccustomparam.ParameterId;
                                testPoint.CustomParameters.Add(customParam);
                            }

                            testPoint.TestInfo = new List<TestMethodModel>();
                            // Thresholds, ranges, method identity, applicability and order are
                            // copied field by field.
                            foreach (var srctest in srctestpoint.TestInfo)
                            {
                                test = new TestMethodModel();
                                test.FailThreshold = srctest.FailThreshold;
                                test.PassThreshold = srctest.PassThreshold;
                                test.FailThresholdMin = srctest.FailThresholdMin;
                                test.PassThresholdMax = srctest.PassThresholdMax;
                                test.MinRange = srctest.MinRange;
                                test.MaxRange = srctest.MaxRange;
                                test.TestMethodId = srctest.TestMethodId;
                                test.ThresholdType = srctest.ThresholdType;
                                test.TestMethodName = srctest.TestMethodName;
                                test.IsApplicable = srctest.IsApplicable;
                                test.Order = srctest.Order;
                                testPoint.TestInfo.Add(test);
                            }

                            samplePlan.TestPoints.Add(testPoint);
                        }
                        else
                        {
                            findingreductionreached = true;
                        }
                    }
                    // The plan is added only while the cap has not been hit. Its count comes from
                    // the copied list, so it matches what is sent.
                    if (!findingreductionreached)
                    {
                        samplePlan.TestPointCount = samplePlan.TestPoints.Count;
                        samplePlans.Add(samplePlan);
                    }
                }
                else
                {
                    // Non-NG3 callers get every test point with the original names and no cap.
                    foreach (var srctestpoint in srcplan.TestPoints)
                    {
                        testPoint = new DeviceTestPointModel();
                        if (srctestpoint.ImageUpdatedTime != null)
                        {
                            testPoint.ImageUpdatedTime = ((DateTime)srctestpoint.ImageUpdatedTime).ToString(ApplicationConstants.DATEFORMAT, DateTimeFormatInfo.InvariantInfo);
                        }
                        testPoint.IsRandom = srctestpoint.IsRandom;
                        testPoint.TestPointDescription = srctestpoint.TestPointDescription;
                        testPoint.TestPointId = srctestpoint.TestPointId;
                        testPoint.TestPointLocationId = srctestpoint.TestPointLocationId;
                        testPoint.Order = srctestpoint.Order;
                        testPoint.TestPointName = srctestpoint.TestPointName;
                        testPoint.TestPointVersion = srctestpoint.TestPointVersion;
                        testPoint.ImportId = srctestpoint.ImportId;
                        
                       
                        
                        testPoint.CustomParameters = new List<DeviceCustomParameterModel>();
                        foreach (var srccustomparam in srctestpoint.CustomParameters)
                        {
                            customParam = new DeviceCustomParameterModel();
                            customParam.categoryId = srccustomparam.categoryId;
                            customParam.ParameterId = srccustomparam.ParameterId;
                            testPoint.CustomParameters.Add(customParam);
                        }

                        testPoint.TestInfo = new List<TestMethodModel>();
                        foreach (var srctest in srctestpoint.TestInfo)
                        {
                            test = new TestMethodModel();
                            test.FailThreshold = srctest.FailThreshold;
                            test.PassThreshold = srctest.PassThreshold;
                            test.FailThresholdMin = srctest.FailThresholdMin;
                            test.PassThresholdMax = srctest.PassThresholdMax;
                            test.MinRange = srctest.MinRange;
                            test.MaxRange = srctest.MaxRange;
                            test.TestMethodId = srctest.TestMethodId;
                            test.ThresholdType = srctest.ThresholdType;
                            test.TestMethodName = srctest.TestMethodName;
                            test.IsApplicable = srctest.IsApplicable;
                            test.Order = srctest.Order;
                            testPoint.TestInfo.Add(test);
                        }
                        
                        samplePlan.TestPoints.Add(testPoint);
                    }
                    // Here the count always equals the source plan's number of test points.
                    samplePlan.TestPointCount = samplePlan.TestPoints.Count;
                    samplePlans.Add(samplePlan);
                }
            }
            // For NG3 the list can be shorter than the input because of the cap; otherwise it has
            // one model per source plan.
            return samplePlans;
        }
        #endregion
    }
}
