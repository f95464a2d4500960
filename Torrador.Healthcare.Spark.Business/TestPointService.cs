/*
 * Serves test point requests: most public methods look up the caller's workflow record from
 * messageDetails.Source to get the organization, user and organization name, set the locale, call
 * the TestPoint data class, and map its view models into the models they return. Inside each catch
 * block, failures become a message, often kept in the shared exceptionMessage field. That message
 * is tested after the try, so a method returns normally only when none was set. Some methods
 * report it by rewriting the caller's MessageDetail and throwing a WebFaultException with HTTP
 * 400; the others throw a plain FaultException. Private converters copy fields between model
 * shapes.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Net;
using System;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Business.Resources;
using System.Transactions;
using Torrador.Healthcare.Spark.Model;

using Torrador.Healthcare.Spark.Common;
using System.Xml;
using System.Xml.Linq;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Implements ITestPointService; its only field is exceptionMessage, so that string is the one
    /// piece of state shared by calls made on the same instance.
    /// </summary>
    public class TestPointService : ITestPointService
    {
        /// <summary>
        /// Error text written by catch blocks and by some validation branches that record a problem
        /// without throwing; after each try, a non-empty value makes the method throw. It is an
        /// instance field rather than a local, so every method that uses it reads and writes the
        /// same string on this object.
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Returns the data layer's association result for the given test points. With two or more
        /// ids it checks sample-plan association for the whole array; with exactly one it checks
        /// that test point and passes testPointGroupId and isToApplyChangesToAll through. An empty
        /// array fails at testpointIds[0], and the general catch turns that exception into the 400
        /// fault.
        /// </summary>
        public string CheckTestpointAssociation(MessageDetail messageDetails, string language, int[] testpointIds, int testPointGroupId, int isToApplyChangesToAll)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                // Sets the locale from language before the workflow checks and before any message
                // lookup in this call.
                KeyValueExtractor.SetLocaleInformation(language);
                // responseCode is passed by reference, so this check can leave a specific code in
                // it; that code later replaces Status.Error as the StatusCode of the fault sent
                // back.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // A missing workflow record gets response code 604 before the throw, so the caller
                // sees that code rather than the generic error status.
                if (source == null)
                {
                    responseCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // OrganizationId is nullable here; the cast throws when it has no value, and the
                // general catch reports that as a fault.
                int organizationId = (int)source.OrganizationId;
                // Set as soon as it is known so the catch blocks log against the organization
                // name; failures before this point log with an empty name.
                facilityName = source.OrganizationName;
                TestPoint testPointManager = new TestPoint();
                // if more than one Testpoint is passed to the method then call the sample plan method 
                return testpointIds.Count() > 1 ? testPointManager.CheckSamplePlanAssociation(organizationId, testpointIds, false) : testPointManager.CheckTestpointAssociation(organizationId, testpointIds[0], false, testPointGroupId, isToApplyChangesToAll);
            }
            catch (FaultException fexp)
            {
                // For faults raised on purpose in the try, the fault's own text goes to the
                // caller; the logger's return value is not used on this path.
                exceptionMessage = fexp.Message;
                ExceptionManager.LogException(fexp, facilityName, "TestPoint.CheckTestpointAssociation");
            }
            catch (Exception exp)
            {
                // For unexpected exceptions the caller gets whatever text LogException returns,
                // falling back to the GetUserId resource when that text is empty so the check
                // below still throws.
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.CheckTestpointAssociation");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            // Builds the error reply in the caller's own MessageDetail: the original Source
            // becomes Destination, Source is set to the fixed service identifier, StatusCode is
            // responseCode when some step set it and otherwise Status.Error as a short, and
            // ErrorMessage carries the text. The whole object is sent as the detail of an HTTP 400
            // fault.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Reached only when an exception was caught yet left the message empty; the success
            // path returns from inside the try.
            return "";
        }

        /// <summary>
        /// Creates one test point for the selected locations and returns the ids that
        /// AddTestPointWithDetails reports. The order is: authenticate the workflow, check the
        /// optional location name, split the location ids, resolve organization and user, reject
        /// names already used at the valid locations, validate required fields, require one common
        /// facility, check threshold dictionary keys and values, then convert and save. When
        /// validForIds is empty and no check has thrown, nothing is saved and the empty list is
        /// returned.
        /// </summary>
        public List<int> AddTestPoint(MessageDetail messageDetails, TestPointModel model, string language)
        {
            string locationName = "";
            string facilityName = string.Empty;
            WorkFlowMaster source = null;
            Locations locations = new Locations();
            List<int> testpointIds = new List<int>();
            short responseCode = 0;
            bool locationNameExist = false;
            locationName = Convert.ToString(model.LocationName);
            string locErrorMessage = "";
            try
            {
                DateTime createdDate = model.CreatedDate;
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);

                // An empty location name is accepted; a non-empty one must pass
                // CheckLevelOneLocationName, and a failure there is reported only later, after the
                // required-field checks.
                if (!string.IsNullOrEmpty(locationName))
                {
                    locationNameExist = locations.CheckLevelOneLocationName(locationName);
                }
                else
                {
                    locationNameExist = true;
                }

                List<int> validForIds;
                // validForIds receives the selected ids that exist; the returned text, when
                // non-empty, is placed after "Location ID:" in the error raised after the
                // required-field checks, so those checks report first.
                locErrorMessage = locations.CheckLocationIdisExists(model.SelectedLocationIds.ToArray(), out validForIds);

                source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // Read with .Value, so a workflow record without an organization or user id throws
                // InvalidOperationException, which the general catch reports.
                int organizationId = source.OrganizationId.Value;
                int userId = source.UserId.Value;
                facilityName = source.OrganizationName;
                TestPoint tpDal = new TestPoint();
                // Name clashes are checked only against validForIds, so ids that failed the
                // existence check cannot add entries here.
                List<string> duplicateTestPointNames = tpDal.CheckTestPointNameExistAtLocation(organizationId, model.TestPointName, validForIds);
                if (duplicateTestPointNames.Count > 0)
                {
                    // Joins the clashing names for the message: ["Sink A", "Drain 2"] builds "Sink
                    // A,Drain 2," and TrimEnd drops the last comma, giving "Sink A,Drain 2" after
                    // the duplicate-name resource text.
                    string testpointNames = string.Empty;
                    foreach (string v in duplicateTestPointNames)
                    {
                        testpointNames = testpointNames + v + ",";
                    }
                    testpointNames = testpointNames.TrimEnd(',');
                    throw new FaultException(Resources.Messages.TestPoint_DuplicateName_Msg + testpointNames);
                }
                else
                {
                    // The test point is checked before it is saved.
                    if (source == null)
                    {
                        responseCode = 604;
                        throw new FaultException("Provided workflow id not exist.");
                    }
                    // Validation for empty Location Ids
                    if (model.SelectedLocationIds == null)
                    {
                        // Null and empty location lists get the same invalid-value message; the
                        // null test comes first so Count is never read on null.
                        throw new FaultException($"{Resources.Messages.DataMigration_InvalidValue}, Location Id is invalid");
                    }

                    if (model.SelectedLocationIds.Count <= 0)
                    {
                        throw new FaultException($"{Resources.Messages.DataMigration_InvalidValue}, Location Id is invalid");
                    }
                    // Validatation for Selected Test Types
                    if (model.SelectedTestTypes == null)
                    {
                        // At least one test type is required, because the threshold dictionaries
                        // below are validated against this list.
                        throw new FaultException($"{Resources.Messages.DataMigration_InvalidValue}, Selected Test Type  is invalid");
                    }

                    if (model.SelectedTestTypes.Count <= 0)
                    {
                        throw new FaultException($"{Resources.Messages.DataMigration_InvalidValue}, Selected Test Type  is invalid");
                    }

                    // Validation for Test Point Name
                    if (string.IsNullOrEmpty(model.TestPointName))
                    {
                        // Name presence is checked here; its length limit is checked only after
                        // the location checks.
                        throw new FaultException($"{Resources.Messages.DataMigration_EmptyValue}, TestPointName is null or empty");
                    }
                    if (!string.IsNullOrEmpty(locErrorMessage))
                    {
                        // Location errors gathered by CheckLocationIdisExists surface here, with
                        // its returned text appended.
                        throw new FaultException($"{ Messages.DataMigration_InvalidValue}, Location ID: {locErrorMessage}");
                    }

                    if (!locationNameExist)
                    {
                        throw new FaultException($"{Resources.Messages.DataMigration_InvalidValue}, Location Name is invalid");
                    }
                    // Up to 100 characters is accepted; a 101-character name fails with the
                    // max-length message.
                    if (model.TestPointName.Length > 100)
                    {
                        throw new FaultException(Resources.Messages.TestpointMaxLengthErrorMessage);
                    }
                    // facilityId stays -1 when no location id is valid; the three flags record
                    // whether any threshold dictionary has a key that is not a selected test type.
                    int facilityId = -1;
                    bool thresholdPassFailCheck = false;
                    bool thresholdReqCheck = false;
                    bool thresholdMinCheck = false;
                    string continueErrorMessage = string.Empty;
                    if (validForIds.Count > 0)
                    {

                        // The facility is derived from the valid locations; a negative result is
                        // reported with the LocationBelongToMultipleLevelOne message, otherwise
                        // the id is used for the threshold value check.
                        facilityId = tpDal.CheckAndFetchFacility(validForIds);
                        // The model is narrowed to validForIds here, so only those ids are copied
                        // into the view model and saved.
                        model.SelectedLocationIds = validForIds;
                        if (facilityId < 0)
                        {
                            throw new FaultException(Resources.Messages.LocationBelongToMultipleLevelOne);
                        }
                        else
                        {
                            if (model.SelectedTestTypePassValues != null && model.SelectedTestTypePassValues.Any())
                            {
                                // Every key of the pass-value dictionary must be the string form
                                // of a selected test type id. With SelectedTestTypes [4, 7] and
                                // keys {"4", "9"}, key "9" matches nothing and the flag turns
                                // true. Null or empty dictionaries skip the check and leave the
                                // flag false.
                                thresholdPassFailCheck = model.SelectedTestTypePassValues.Keys.Any(k => !model.SelectedTestTypes.Any(i => i.ToString().Equals(k)));
                            }

                            if (model.SelectedTestTypeFailValues != null && model.SelectedTestTypeFailValues.Any())
                            {
                                // Same key rule for the fail-value dictionary.
                                thresholdReqCheck = model.SelectedTestTypeFailValues.Keys.Any(k => !model.SelectedTestTypes.Any(i => i.ToString().Equals(k)));
                            }

                            if (model.IsThresholdOverridden != null && model.IsThresholdOverridden.Any())
                            {
                                // Same key rule for the override flags, so every overridden entry
                                // must belong to a selected test type.
                                thresholdMinCheck = model.IsThresholdOverridden.Keys.Any(k => !model.SelectedTestTypes.Any(i => i.ToString().Equals(k)));
                            }

                            // An orphan key in any of the three dictionaries rejects the whole add
                            // with one mapping error.
                            if (thresholdPassFailCheck || thresholdReqCheck || thresholdMinCheck)
                            {
                                throw new FaultException(Resources.Messages.DataMigration_TestPointTestMethodMappingAddErr);
                            }
                            else
                            {
                                // Values are checked against the facility's test methods only when
                                // all three dictionaries are present; if any is null this check is
                                // skipped and the save goes ahead.
                                if ((model.IsThresholdOverridden != null) && (model.SelectedTestTypePassValues != null) && (model.SelectedTestTypeFailValues != null))
                                {
                                    // A non-empty result is a ready-made message and is thrown
                                    // unchanged.
                                    string returnValue = tpDal.CheckThresholdValuesAgainstTestmethods(model.SelectedTestTypes, facilityId, model.IsThresholdOverridden, model.SelectedTestTypePassValues, model.SelectedTestTypeFailValues);
                                    if (!(string.IsNullOrEmpty(returnValue)))
                                    {
                                        throw new FaultException(returnValue);
                                    }
                                }

                                // The converter works on lists, so the single model is wrapped and
                                // its only result taken; userId fills CreatedBy and LastEditedBy,
                                // and organizationId fills OrganizationId.
                                var modelList = new List<TestPointModel>();
                                modelList.Add(model);
                                var list = ConvertTestPointModelToVM(modelList, userId, organizationId);
                                var testPointViewModel = list.FirstOrDefault();

                                // Saves the test point with its details; the returned ids become
                                // the method result.
                                testpointIds = tpDal.AddTestPointWithDetails(testPointViewModel, organizationId, userId);
                            }
                        }

                    }
                    return testpointIds;
                }
            }
            catch (FaultException fexp)
            {
                // Same handling as in CheckTestpointAssociation: the thrown text reaches the
                // caller and the logger's return value is ignored.
                exceptionMessage = fexp.Message;
                ExceptionManager.LogException(fexp, facilityName, "TestPoint.AddTestPoint");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.AddTestPoint");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            // Same error reply as in CheckTestpointAssociation; a non-zero responseCode, such as
            // the workflow check may set, wins over Status.Error.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Reached only when a caught exception left no message; it returns whatever ids were
            // set, normally the empty list.
            return testpointIds;
        }

        /// <summary>
        /// Chooses which delete-confirmation text to show and deletes nothing:
        /// TestPointDelete_Confirm2 when CheckTestPointAssociatedToSamplePlan reports the ids as
        /// associated with a sample plan, otherwise TestPointDelete_Confirm1. Errors are logged
        /// under the DeleteTestPoint label.
        /// </summary>
        public string GetTestPointDeletionMessage(MessageDetail messageDetails, string language, int[] testPointId)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            string returnMessage = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);

                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }
                 facilityName = source.OrganizationName;

                int organizationId = (int)source.OrganizationId;

                TestPoint dal = new TestPoint();
                // The association check is scoped by the organization from the workflow record,
                // not by anything else in the request.
                bool isAssociatedToTestPlan = dal.CheckTestPointAssociatedToSamplePlan(testPointId, organizationId);
                if (isAssociatedToTestPlan)
                {
                    returnMessage = Resources.Messages.TestPointDelete_Confirm2;
                }
                else
                {
                    returnMessage = Resources.Messages.TestPointDelete_Confirm1;
                }
                
            }
            catch (FaultException fexp)
            {
                exceptionMessage = fexp.Message;
                ExceptionManager.LogException(fexp, facilityName, "TestPoint.DeleteTestPoint");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.DeleteTestPoint");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // An empty returnMessage comes back only when a caught exception produced no message.
            return returnMessage;
        }

        /// <summary>
        /// Deletes the given test points for the workflow's organization, passing the workflow user
        /// to the data layer, and returns true when DeleteTestPoints reports success. A false
        /// result does not throw; it stores the DataMigration_TestPointNotFound text, which the
        /// check after the try turns into the 400 fault.
        /// </summary>
        public bool DeleteTestPoint(MessageDetail messageDetails, int[] testPointId, string language)
        {
            string facilityName = string.Empty;
            WorkFlowMaster source = null;
            short responseCode = 0;
            bool returnFlag = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);

                source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }
                facilityName = source.OrganizationName;

                int organizationId = (int)source.OrganizationId;
                TestPoint dal = new TestPoint();
                // UserId is cast from the nullable field, so a record without a user id throws
                // before the delete and is reported through the general catch.
                bool rowAffected = dal.DeleteTestPoints(testPointId, organizationId, (int)source.UserId);
                if (rowAffected)
                {
                    returnFlag = true;
                }
                else
                {
                    // Reported like an exception even though none was thrown, because the check
                    // after the try only looks at this field.
                    exceptionMessage = Resources.Messages.DataMigration_TestPointNotFound;
                }
            }
            catch (FaultException fexp)
            {
                exceptionMessage = fexp.Message;
                ExceptionManager.LogException(fexp, facilityName, "TestPoint.DeleteTestPoint");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.DeleteTestPoint");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            return returnFlag;
        }

        /// <summary>
        /// Builds view models for saving from service models. TestPointId and TestPointGroupId are
        /// copied only when TestPointId is non-zero: a new test point with id 0 keeps the view
        /// model's default ids, while id 57 copies both. Audit fields come from the arguments and
        /// the clock rather than the model.
        /// </summary>
        public List<TestPointViewModel> ConvertTestPointModelToVM(List<TestPointModel> testPointModel, int userId, int organizationId)
        {
            List<TestPointViewModel> list = new List<TestPointViewModel>();
            for (int i = 0; i < testPointModel.Count; i++)
            {
                TestPointViewModel testpointViewModel = new TestPointViewModel();
                if (testPointModel[i].TestPointId != 0)
                {
                    testpointViewModel.TestPointId = testPointModel[i].TestPointId;
                    testpointViewModel.TestPointGroupId = testPointModel[i].TestPointGroupId;
                }

                testpointViewModel.OrganizationId = organizationId;
                testpointViewModel.TestPointName = testPointModel[i].TestPointName;
                testpointViewModel.Description = testPointModel[i].Description;
                testpointViewModel.TestPointVersion = testPointModel[i].TestPointVersion;
                testpointViewModel.Status = testPointModel[i].Status;
                testpointViewModel.IsCurrent = testPointModel[i].IsCurrent;
                testpointViewModel.CreatedDate = testPointModel[i].CreatedDate;
                testpointViewModel.TestPointImage = testPointModel[i].TestPointImage;
                testpointViewModel.CreatedBy = userId;
                testpointViewModel.ImageLastEditedDate = testPointModel[i].ImageLastEditedDate;
                // CreatedDate is assigned again here, so the view model always carries the current
                // UTC time in both timestamps and the model's CreatedDate is not kept.
                testpointViewModel.LastEditDate = DateTime.UtcNow;
                testpointViewModel.CreatedDate = DateTime.UtcNow;
                testpointViewModel.LastEditedBy = userId;
                testpointViewModel.SelectedTestTypes = testPointModel[i].SelectedTestTypes;
                testpointViewModel.SelectedParameterIds = testPointModel[i].SelectedParameterIds;
                testpointViewModel.SelectedLocationIds = testPointModel[i].SelectedLocationIds;
                testpointViewModel.InactiveLocationIds = testPointModel[i].InactiveLocationIds;
                testpointViewModel.SelectedTestTypePassValues = testPointModel[i].SelectedTestTypePassValues;
                testpointViewModel.SelectedTestTypeFailValues = testPointModel[i].SelectedTestTypeFailValues;
                testpointViewModel.SelectedTestTypeMinValues = testPointModel[i].SelectedTestTypeMinValues;
                testpointViewModel.SelectedTestTypeMaxValues = testPointModel[i].SelectedTestTypeMaxValues;
                testpointViewModel.SelectedTestTypePassThresholdMaxValues = testPointModel[i].SelectedTestTypePassThresholdMaxValues;
                testpointViewModel.SelectedTestTypeFailThresholdMinValues = testPointModel[i].SelectedTestTypeFailThresholdMinValues;
                testpointViewModel.IsThresholdOverridden = testPointModel[i].IsThresholdOverridden;
                // Custom parameters go through the private converter that builds mapping records;
                // a null list comes back empty.
                testpointViewModel.CustomParameterList = ConvertCustomParameterVMToModel(testPointModel[i].CustomParameterList);
                list.Add(testpointViewModel);
            }
            return list;
        }

        /// <summary>
        /// Copies view models into service models field by field. It runs through PLINQ without
        /// AsOrdered, so the output order is not bound to the input order; ConvertToTestPointModel,
        /// used by the paged lists, adds AsOrdered to keep it.
        /// </summary>
        public List<TestPointModel> ConvertTestPointVMToModel(List<TestPointViewModel> testPointModel)
        {
            // The master min and max targets are filled from the view model's
            // SelectedTestTypeMasterMinRangeValues and SelectedTestTypeMasterMaxRangeValues, whose
            // names differ from the target names.
            return testPointModel.AsParallel().Select(x => new TestPointModel
            {
                TestPointId = x.TestPointId,
                TestPointGroupId = x.TestPointGroupId,
                LocationId = x.LocationId,
                TestPointName = x.TestPointName,
                Description = x.Description,
                TestPointVersion = x.TestPointVersion,
                Status = x.Status,
                IsCurrent = x.IsCurrent,
                CreatedDate = x.CreatedDate,
                TestPointImage = x.TestPointImage,
                SelectedTestTypes = x.SelectedTestTypes,
                SelectedParameterIds = x.SelectedParameterIds,
                SelectedLocationIds = x.SelectedLocationIds,
                LocationName = x.LocationName,
                HierarchicalLocationName = x.HierarchicalLocationName,
                IsDependent = x.IsDependent,
                ChangeTestPointThreshold = x.ChangeTestPointThreshold,
                SelectedTestTypePassValues = x.SelectedTestTypePassValues,
                SelectedTestTypePassThresholdMaxValues = x.SelectedTestTypePassThresholdMaxValues,
                SelectedTestTypeFailThresholdMinValues = x.SelectedTestTypeFailThresholdMinValues,
                SelectedTestTypeFailValues = x.SelectedTestTypeFailValues,
                SelectedTestTypeMinValues = x.SelectedTestTypeMinValues,
                SelectedTestTypeMaxValues = x.SelectedTestTypeMaxValues,
                IsThresholdOverridden = x.IsThresholdOverridden,
                SelectedTestTypeMasterPassValues = x.SelectedTestTypeMasterPassValues,
                SelectedTestTypeMasterPassThresholdMaxValues = x.SelectedTestTypeMasterPassThresholdMaxValues,
                SelectedTestTypeMasterFailThresholdMinValues = x.SelectedTestTypeMasterFailThresholdMinValues,
                SelectedTestTypeMasterFailValues = x.SelectedTestTypeMasterFailValues,
                SelectedTestTypeMasterMinValues = x.SelectedTestTypeMasterMinRangeValues,
                SelectedTestTypeMasterMaxValues = x.SelectedTestTypeMasterMaxRangeValues,
                SelectedTestTypeShortName = x.SelectedTestTypeShortName,
                SelectedTestThresholdType = x.SelectedTestThresholdType,
                IsHavingImage = x.IsHavingImage,
                LocationStatus = x.LocationStatus,
                LastEditDate = x.LastEditDate,
                SamplePlanName = x.SamplePlanName,
                IsAssociatedToTestPlan = x.IsAssociatedToTestPlan,
                AssociatedToTestPlan = x.AssociatedToTestPlan,


            }).ToList();

        }

        /// <summary>
        /// Turns incoming custom parameters into mapping records holding organization, category,
        /// parameter id and version. A null list gives an empty result rather than an exception.
        /// </summary>
        private List<TestPointCustomParameterMapping> ConvertCustomParameterVMToModel(List<CustomParameterModel> customParameterList)
        {
            TestPointCustomParameterMapping testPointViewModel;
            List<TestPointCustomParameterMapping> list = new List<TestPointCustomParameterMapping>();
            if (customParameterList != null)
            {
                foreach (var model in customParameterList)
                {
                    testPointViewModel = new TestPointCustomParameterMapping();
                    testPointViewModel.OrganizationId = model.OrganizationId;
                    testPointViewModel.CategoryId = model.CategoryId;
                    testPointViewModel.ParameterId = model.ParameterId;
                    // The version is narrowed to short to fit the mapping record's field.
                    testPointViewModel.ParameterVersion = (short)model.ParameterVersion;
                    list.Add(testPointViewModel);
                }
            }
            return list;
        }

        /// <summary>
        /// Lists the organization's test methods for the organization id given directly; no
        /// workflow lookup happens here. Locale and the organization name used for logging come
        /// from the parameters dictionary, and errors surface as a plain FaultException rather than
        /// a MessageDetail reply.
        /// </summary>
        public List<OrganizationTestMethodMasterModel> GetApplicableTestMethods(int organizationID, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                List<OrganizationTestMethodMaster> testType = new TestPoint().GetTestTypes(organizationID);
                // Each test method is reduced to its current version's values plus range defaults
                // by ConvertTestMethodVMToModel.
                return ConvertTestMethodVMToModel(testType);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, organizationName, "CustomParameter.GetTestTypes");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            // Reached only when the caught exception left no message.
            return null;
        }


        /// <summary>
        /// Returns the organization's custom parameters, converted with the view-model overload
        /// that fills display names and UniqueId. Locale, logging and FaultException handling work
        /// as in GetApplicableTestMethods.
        /// </summary>
        public List<CustomParameterModel> GetCustomParameters(int organizationId, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                List<CustomParameterViewModel> TPViewModel = new TestPoint().GetCustomParameter(organizationId);
                return ConvertCustomParameterVMToModel(TPViewModel);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, organizationName, "CustomParameter.GetCustomParameters");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Fetches, in one data call, the custom parameters and test methods that apply to the
        /// given locations and, when testPointId is supplied, to that test point, then converts
        /// both lists.
        /// </summary>
        public TestMethodListModel GetAllApplicableEntities(int organizationId, Dictionary<string, string> config, List<int> locationId, int? testPointId = null)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(config);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(config);

                var data = new TestPoint().GetAllApplicableEntities(organizationId, locationId, testPointId);

                var applicableEntitiesModel = new TestMethodListModel
                {
                    ApplicableCustomParameters = new List<CustomParameterModel>(),
                    ApplicableTestMethods = new List<OrganizationTestMethodMasterModel>()
                };
                // Both converters are the private ones shared with GetCustomParameters and
                // GetApplicableTestMethods, so names, UniqueId and range defaults match those
                // calls.
                applicableEntitiesModel.ApplicableCustomParameters = ConvertCustomParameterVMToModel(data.ApplicableCustomParameters);
                applicableEntitiesModel.ApplicableTestMethods = ConvertTestMethodVMToModel(data.ApplicableTestMethods);

                return applicableEntitiesModel;
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, organizationName, "TestPointService.GetAllApplicableEntities");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Loads one version of one test point, limited to the given locations, and returns it as a
        /// service model. The single result is wrapped in a list only to reuse
        /// ConvertTestPointVMToModel, and FirstOrDefault takes it back out.
        /// </summary>
        public TestPointModel GetSelectedTestPointDetails(int organizationId, int testPointId, short testPointVersion, Dictionary<string, string> parameters, List<int> locationId)
        {
            string organizationName = string.Empty;
            List<TestPointViewModel> testpointViewModel = new List<TestPointViewModel>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                TestPoint dal = new TestPoint();

                testpointViewModel.Add(dal.GetSelectedTestPointDetails(organizationId, testPointId, testPointVersion, locationId));

                return ConvertTestPointVMToModel(testpointViewModel).FirstOrDefault();
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, organizationName, "TestPoint.GetSelectedTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }

            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Returns the stored image bytes for one test point version exactly as the data layer
        /// gives them.
        /// </summary>
        public byte[] GetSelectedTestPointImage(int organizationId, int testPointId, short testPointVersion, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                TestPoint dal = new TestPoint();
                return dal.GetSelectedTestPointImage(organizationId, testPointId, testPointVersion);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, organizationName, "TestPoint.GetSelectedTestPointImage");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// Returns test points for a comma-separated list of location ids. Ids that do not exist
        /// are recorded with code 400, but the valid ids are still queried first; because the
        /// message is set, the method then throws, so a list mixing valid and invalid ids yields a
        /// fault and the fetched rows are discarded.
        /// </summary>
        public List<TestPointModel> GetTestPointDetails(MessageDetail messageDetails, string language, string locationList)
        {
            Locations locations = new Locations();
            string facilityName = string.Empty;
            short responseCode = 0;
            string locErrorMessage = string.Empty;
            List<TestPointModel> testpointdetails = new List<TestPointModel>();
            // Parses "3,5,9" into [3, 5, 9]; a null, empty or whitespace string gives null.
            // Parsing happens before the try, so a FormatException from a non-numeric entry
            // propagates to the caller without the MessageDetail fault.
            int[] LocationPlantArray = string.IsNullOrWhiteSpace(locationList) ? null
                : locationList.Split(',').Select(x => Convert.ToInt32(x)).ToArray();
            try
            {                
                // This helper both checks and loads the workflow, and may set responseCode through
                // the ref argument.
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    // Code 610 marks a missing workflow here; CheckTestpointAssociation and the
                    // other methods that start the class use 604, and the batch status updates use
                    // 609.
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                List<int> validForIds;
                locErrorMessage = locations.CheckLocationIdisExists(LocationPlantArray, out validForIds);
                if (!string.IsNullOrEmpty(locErrorMessage))
                {                    
                    // Stored rather than thrown, so processing continues with validForIds and the
                    // code 400 travels into the reply built after the try.
                    responseCode = 400;
                    exceptionMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Location ID:{locErrorMessage}");
                }

                if (validForIds.Count > 0)
                {
                    int organizationId = (int)source.OrganizationId;
                    facilityName = source.OrganizationName;
                    // Here the locale is set after the workflow lookup and the location check,
                    // unlike CheckTestpointAssociation, where it is set first.
                    KeyValueExtractor.SetLocaleInformation(language);
                    List<TestPointViewModel> testpointView = new TestPoint().GetTestPointDetails(organizationId, validForIds.ToArray());
                    // Converted with the unordered converter, so the result order is not tied to
                    // the data layer's order.
                    testpointdetails = ConvertTestPointVMToModel(testpointView);
                }
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            return testpointdetails;
        }

        /// <summary>
        /// Returns the boolean that GetTestPointListDetails reports for the workflow's
        /// organization; failures throw a plain FaultException even though a MessageDetail is
        /// available.
        /// </summary>
        public bool GetTestPointInactiveStatus(MessageDetail messageDetails, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            bool retValue = false;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                retValue = new TestPoint().GetTestPointListDetails(organizationId);
                return retValue;
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointInactiveStatus");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return retValue;
        }

        /// <summary>
        /// Returns the organization's test points for the given locations without paging, using the
        /// order-preserving converter.
        /// </summary>
        public List<TestPointModel> GetTestPointsList(MessageDetail messageDetails, string language, int[] LocationPlantArray)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                List<TestPointViewModel> TPViewModel = new TestPoint().GetTestPointDetails(organizationId, LocationPlantArray);
             return ConvertToTestPointModel(TPViewModel);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Returns one page of test points plus a marker row. The data layer adds a row with
        /// TestPointId -999 whose FilteredTestPointCount is the total after filtering; this method
        /// reads that total, resets to page 1 when the requested page lies past the end, and writes
        /// the total into the marker row's TestPointCount for the caller.
        /// </summary>
        public List<TestPointModel> GetTestPointsDetailList(MessageDetail messageDetails, string language, int[] LocationPlantArray, PageModel pageModel, List<int> testTypes, int TpOrSp)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                var tpObj = new TestPoint();
                // Works on a copy of the caller's paging model, so the page reset below changes
                // only this copy; the requested number and size are saved first for the range
                // check.
                var pg = convertPageModelToVM(pageModel);
                var pgno = pg.PageNumber;
                var pgsz = pg.PageSize;
                List<TestPointViewModel> TPViewModel = new List<TestPointViewModel>();
                int testPointcount = 0;
                TPViewModel = tpObj.GetTestPointList(organizationId, LocationPlantArray, pg, testTypes, TpOrSp,0);
                
                // More than one row means the marker plus at least one test point; with only the
                // marker or nothing, the total stays 0. Where(...).FirstOrDefault() finds the
                // marker wherever it sits in the list.
                if (TPViewModel.Count() > 1) { testPointcount = TPViewModel.Where(ex => ex.TestPointId == -999).FirstOrDefault().FilteredTestPointCount; }

                // This check is added to ensure that if when current page has no data, then the page is reset to 1 and page contents are retrieved and displayed
                double maxCount = Math.Ceiling((double)testPointcount / pgsz);
                // With 45 matches and page size 10, maxCount is 5; a request for page 7 exceeds
                // it, so page 1 is fetched again and its total re-read. A total of 0 gives
                // maxCount 0, so any page from 1 up triggers the refetch. A page size of 0 gives
                // an infinite or NaN maxCount and never triggers it.
                if (pgno > (maxCount))
                { 
                    pg.PageNumber = 1;
                    TPViewModel = tpObj.GetTestPointList(organizationId, LocationPlantArray, pg, testTypes, TpOrSp,0);
                    if (TPViewModel.Count() > 1) { testPointcount = TPViewModel.Where(ex => ex.TestPointId == -999).FirstOrDefault().FilteredTestPointCount; }
                }
                pg.PageSize = pgsz;
                var tpmodel = ConvertToTestPointModel(TPViewModel);
                // The marker row must be in the converted list: without it FirstOrDefault returns
                // null and this assignment throws, which the general catch reports.
                tpmodel.Where(ex => ex.TestPointId == -999).FirstOrDefault().TestPointCount = testPointcount;
                return tpmodel;
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Returns the rows whose TestPointId appears in selectedTps, taken from the full unpaged
        /// list for the chosen test types. The caller's locationPlantArray is cleared before the
        /// query, so no location filter is applied. With selectedTps [3, 8] and rows 3, 5, 8 and
        /// the -999 marker, rows 3 and 8 are returned.
        /// </summary>
        public List<TestPointModel> GetTestPointsDataList(MessageDetail messageDetails, string language, int[] locationPlantArray, List<int> testTypes, int TpOrOp, List<int> selectedTps)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                var tpObj = new TestPoint();
                // Page 1 with size 1 only fills the paging argument; the final argument of the
                // query is 1 here, where the other list queries pass 0.
                PageViewModel pageViewModel = new PageViewModel
                {
                    PageNumber = 1,
                    PageSize = 1
                };
                int takeAllData = 1;
                locationPlantArray = null;
                var TPViewModel = new List<TestPointViewModel>();
                TPViewModel = tpObj.GetTestPointList(organizationId, locationPlantArray, pageViewModel, testTypes, TpOrOp, takeAllData);

                return ConvertToTestPointModel(TPViewModel.Where(ex => selectedTps.Contains(ex.TestPointId)).ToList());
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Returns the ids of every test point matching the filters, ignoring the caller's page. It
        /// queries twice: first with page 1 and size 1 only to read the total from the -999 marker
        /// row, then with page 1 and a size equal to that total, and finally strips the marker id.
        /// With 37 matches the second query asks for page 1 of size 37.
        /// </summary>
        public List<int> GetFilteredTestPointIds(MessageDetail messageDetails, string language, int[] LocationPlantArray, PageModel pageModel, List<int> testTypes, int TpOrSp)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                var tpObj = new TestPoint();

                var pageViewModel = convertPageModelToVM(pageModel);
                pageViewModel.PageNumber = 1;
                pageViewModel.PageSize = 1;
                List<TestPointViewModel> TPViewModel = new List<TestPointViewModel>();
                int testPointcount = 0;

                TPViewModel = tpObj.GetTestPointList(organizationId, LocationPlantArray, pageViewModel, testTypes, TpOrSp, 0);

                // Same marker rule as in GetTestPointsDetailList: the total is read only when the
                // list holds more than the marker, otherwise it stays 0 and the second query asks
                // for a page of size 0.
                if (TPViewModel.Count() > 1) { testPointcount = TPViewModel.Where(ex => ex.TestPointId == -999).FirstOrDefault().FilteredTestPointCount; }

                pageViewModel.PageNumber = 1;
                pageViewModel.PageSize = testPointcount;

                // Only the ids of the rows are kept from the second query.
                var tpmodel = tpObj.GetTestPointList(organizationId, LocationPlantArray, pageViewModel, testTypes, TpOrSp, 0).Select(tp => tp.TestPointId).ToList();
                // Remove drops only the first -999 entry, taking the marker id out of the result.
                tpmodel.Remove(-999);
                return tpmodel;
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Returns search suggestions from the data layer for the same filters, paging and search
        /// text that the list queries use, passed as a PageViewModel copy.
        /// </summary>
        public List<string> GetTestPointSearchSuggestion(MessageDetail messageDetails, string language, int[] LocationPlantArray, PageModel pageModel, List<int> testTypes, int TpOrSp)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
          
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                var tpObj = new TestPoint();
                var pg = convertPageModelToVM(pageModel);
                return tpObj.GetTestPointSearchSuggestion(organizationId, LocationPlantArray, pg, testTypes, TpOrSp);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Returns the data layer's key/value pairs of custom test types for the given locations in
        /// the workflow's organization.
        /// </summary>
        public List<KeyValuePair<string,string>> GetCustomTestTypesByLocation(MessageDetail messageDetails, string language, List<int> locationPlantList)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                var tpObj = new TestPoint();
                return tpObj.GetCustomTestTypesByLocation(organizationId, locationPlantList);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetCustomTestTypesByLocation");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;

        }

        /// <summary>
        /// Returns whether an inactive test point is available; the workflow lookup only gates the
        /// call and supplies the log name, since the data call takes no organization id.
        /// </summary>
        public bool isInactiveTestPointAvailable(MessageDetail messageDetails, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                var tpObj = new TestPoint();                
                
                return tpObj.isInactiveTestPointAvailable();
               
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return false;
        }


        /// <summary>
        /// Returns one slice of test points for test-plan screens; pageNumber and
        /// testPointPerServiceCall go to the data layer unchanged, and the rows are converted with
        /// the unordered test-plan converter.
        /// </summary>
        public List<TestPointTestPlanModel> GetTestPointsListForTestPlan(MessageDetail messageDetails, string language, int pageNumber, int testPointPerServiceCall,int[] LocationPlantArray)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                List<TestPointTestPlanViewModel> TPViewModel = new TestPoint().GetTestPointsListForTestPlan(organizationId, pageNumber, testPointPerServiceCall, LocationPlantArray);
                return ConvertTestPointofTestPlan(TPViewModel);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Returns the organization's newly created test points as the data layer selects them,
        /// converted with the unordered converter.
        /// </summary>
        public List<TestPointModel> GetNewlyCreatedTestPointDetails(MessageDetail messageDetails, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                List<TestPointViewModel> TPViewModel = new TestPoint().GetNewlyCreatedTestPointDetails(organizationId);

                return ConvertTestPointVMToModel(TPViewModel);

            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetNewlyCreatedTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// Writes one custom-parameter mapping per entry of SelectedParameterIds, where each key is
        /// a category id and its value a parameter id, both converted with Convert.ToInt32; an
        /// entry "2" to "15" gives CategoryId 2 and ParameterId 15. The first failed write returns
        /// false and later entries are not attempted; a null or empty dictionary returns true.
        /// </summary>
        public bool UpdateTestPointCustomParameterMapping(TestPointViewModel testPointViewModel, bool isToApplyChangesToAll)
        {
            TestPoint dal = new TestPoint();
            TestPointCustomParameterMapping customParameterMapping;

            if (testPointViewModel.SelectedParameterIds != null && testPointViewModel.SelectedParameterIds.Keys != null
                && testPointViewModel.SelectedParameterIds.Keys.Count > 0)
            {
                foreach (var testTypeId in testPointViewModel.SelectedParameterIds.Keys)
                {
                    customParameterMapping = new TestPointCustomParameterMapping();
                    customParameterMapping.TestPointId = testPointViewModel.TestPointId;
                    customParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                    customParameterMapping.OrganizationId = testPointViewModel.OrganizationId;
                    customParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                    customParameterMapping.CategoryId = Convert.ToInt32(testTypeId);
                    customParameterMapping.ParameterId = Convert.ToInt32(testPointViewModel.SelectedParameterIds[testTypeId]);
                    if (!dal.UpdateTestPointCustmParameterMapping(customParameterMapping, isToApplyChangesToAll))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Updates a test point's own fields and leaves its locations alone. The model is converted
        /// and its fields copied into a TestPointMaster; names that CheckTestPointNameExist reports
        /// reject the update; then UpdateTestPointDetails saves. After a successful save with
        /// markSamplePlanAsInactive set, the association step runs with true, using the model's
        /// isToApplyChangesToAll and group id rather than the method parameter.
        /// </summary>
        public void UpdateTestPointDetailsWithoutLocation(MessageDetail messageDetails, TestPointModel model, bool isToApplyChangesToAll, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            string exMsg = string.Empty;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = (int)source.OrganizationId;
                int userId = (int)source.UserId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                TestPoint tpDal = new TestPoint();
                List<TestPointModel> modelList = new List<TestPointModel>();
                modelList.Add(model);
                var viewModel = ConvertTestPointModelToVM(modelList, userId, organizationId).FirstOrDefault();
                // Only identity, name, status, description, image and creation fields go into the
                // master record; test types, thresholds and locations stay in viewModel, which is
                // passed to the save alongside it.
                TestPointMaster mappingBusiness = new TestPointMaster();
                //for one testpoint update, so it can be directly type cast to complex class object
                mappingBusiness.OrganizationId = organizationId;
                mappingBusiness.TestPointId = viewModel.TestPointId;
                mappingBusiness.TestPointGroupId = viewModel.TestPointGroupId;
                mappingBusiness.TestPointVersion = viewModel.TestPointVersion;
                mappingBusiness.TestPointName = viewModel.TestPointName;
                mappingBusiness.Status = viewModel.Status;
                mappingBusiness.IsCurrent = viewModel.IsCurrent;
                mappingBusiness.Description = viewModel.Description;
                mappingBusiness.TestPointImage = viewModel.TestPointImage;
                mappingBusiness.ImageLastEditedDate = viewModel.ImageLastEditedDate;
                mappingBusiness.CreatedDate = viewModel.CreatedDate;
                mappingBusiness.CreatedBy = userId;
                // The same isToApplyChangesToAll flag is passed to this name check and to the save
                // below.
                List<string> duplicateTestPoints =
                    tpDal.CheckTestPointNameExist(mappingBusiness, isToApplyChangesToAll);
                if (duplicateTestPoints.Count > 0)
                {
                    string testpoints = string.Empty;
                    foreach (string v in duplicateTestPoints)
                    {
                        testpoints = testpoints + v + ",";
                    }
                    testpoints = testpoints.TrimEnd(',');
                    // Clashing names are joined with commas as in AddTestPoint and appended to the
                    // duplicate-name text.
                    throw new FaultException(Resources.Messages.TestPoint_DuplicateName_Msg + testpoints);
                }
                if (tpDal.UpdateTestPointDetails(mappingBusiness, userId, isToApplyChangesToAll,viewModel))
                {
                    if (model.markSamplePlanAsInactive)
                    {
                        // Runs on a new TestPoint instance with true as the third argument, the
                        // same call CheckTestpointAssociation makes with false.
                        new TestPoint().CheckTestpointAssociation(organizationId, model.TestPointId, true, model.TestPointGroupId, model.isToApplyChangesToAll);
                    }
                }
                else
                {
                    // A failed save throws a fault without its own text, so the reply carries
                    // whatever LogException returns for it.
                    throw new FaultException();
                }
            }
            catch (FaultException fexp)
            {
                // Here the reply text is the logger's return value even for faults raised on
                // purpose, unlike the fexp.Message used in AddTestPoint.
                exMsg = ExceptionManager.LogException(fexp, facilityName, "TestPointService.UpdateTestPointDetailsWithoutLocation");
            }
            catch (Exception exp)
            {
                exMsg = ExceptionManager.LogException(exp, facilityName, "TestPointService.UpdateTestPointDetailsWithoutLocation");
                if (string.IsNullOrEmpty(exMsg))
                {
                    exMsg = Resources.Messages.GenericExceptionMessage;
                }
            }
            if (!string.IsNullOrEmpty(exMsg))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exMsg;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Updates a test point together with its location set and returns (result,
        /// isUpdateOperationAllowed). result starts at -1 and only
        /// UpdateTestPointDetailsWithLocations changes it; -1 becomes a fault, 1 with
        /// markSamplePlanAsInactive triggers the association step, and other values are handed
        /// back. The second item is the test-plan association of the updated test point.
        /// </summary>
        public Tuple<int, bool> UpdateTestPointDetailsWithLocation(MessageDetail messageDetails, TestPointModel model, bool isToApplyChangesToAll, string language)
        {
            Locations locations = new Locations();
            string facilityName = string.Empty;
            short responseCode = 0;
            string exMessage = string.Empty;
            int result = -1;
            bool isUpdateOperationAllowed = false;
            bool locationNameExist = false;
            string errorMessage = string.Empty;
            string locationName = Convert.ToString(model.LocationName);
            List<int> validForIds;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                int userId = (int)source.UserId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                TestPoint tpDal = new TestPoint();
                List<TestPointModel> modelList = new List<TestPointModel>();
                modelList.Add(model);
                var viewModel = ConvertTestPointModelToVM(modelList, userId, organizationId).FirstOrDefault();
                List<Tuple<string, int>> duplicateTestPoints = new List<Tuple<string, int>>();
                // Test points already in a test plan use the name check that also takes the test
                // point id and isToApplyChangesToAll; others use the plain per-location check.
                if (model.IsAssociatedToTestPlan)
                {
                    duplicateTestPoints = tpDal.CheckTestPointNameExistForLocationInUpdateForAssociatedToTestPlan(organizationId, viewModel.TestPointGroupId, viewModel.TestPointName, viewModel.SelectedLocationIds, viewModel.TestPointId, isToApplyChangesToAll);
                }
                else
                {
                    duplicateTestPoints = tpDal.CheckTestPointNameExistForLocationInUpdate(organizationId, viewModel.TestPointGroupId, viewModel.TestPointName, viewModel.SelectedLocationIds);
                }
                if (duplicateTestPoints.Count > 0)
                {
                    // Clashes are fatal only when model.LocationId is not a lowest-level location;
                    // at the lowest level the clashing location ids are dropped and the update
                    // continues. With selected [10, 11, 12] and a clash at 11, the update proceeds
                    // with [10, 12].
                    if (!tpDal.isLocationLowestLocation(organizationId, model.LocationId))
                    {
                        string testpoints = string.Empty;
                        foreach (Tuple<string, int> v in duplicateTestPoints)
                        {
                            testpoints = testpoints + v.Item1 + ",";
                        }
                        testpoints = testpoints.TrimEnd(',');
                        throw new FaultException(Resources.Messages.TestPoint_DuplicateName_Msg + testpoints);
                    }
                    else
                    {
                        var commonIds = viewModel.SelectedLocationIds.Intersect(duplicateTestPoints.Select(ex => ex.Item2)).ToList();
                        //remove all duplicate locationIds
                        viewModel.SelectedLocationIds.RemoveAll(ex => commonIds.Contains(ex));
                    }
                }

                // Checks that the model's selected location ids exist; the message is acted on
                // below, after the master record is built.
                errorMessage = locations.CheckLocationIdisExists(model.SelectedLocationIds.ToArray(), out validForIds);

                if (!string.IsNullOrEmpty(locationName))
                {
                    locationNameExist = locations.CheckLevelOneLocationName(locationName);
                }
                else
                {
                    locationNameExist = true;
                }

                // Same field copy as in UpdateTestPointDetailsWithoutLocation; viewModel travels
                // with it to the save and carries the locations.
                TestPointMaster mappingBusiness = new TestPointMaster();
                //for one testpoint update, so it can be directly type cast to complex class object
                mappingBusiness.OrganizationId = organizationId;
                mappingBusiness.TestPointId = viewModel.TestPointId;
                mappingBusiness.TestPointGroupId = viewModel.TestPointGroupId;
                mappingBusiness.TestPointVersion = viewModel.TestPointVersion;
                mappingBusiness.TestPointName = viewModel.TestPointName;
                mappingBusiness.Status = viewModel.Status;
                mappingBusiness.IsCurrent = viewModel.IsCurrent;
                mappingBusiness.Description = viewModel.Description;
                mappingBusiness.TestPointImage = viewModel.TestPointImage;
                mappingBusiness.ImageLastEditedDate = viewModel.ImageLastEditedDate;
                mappingBusiness.CreatedDate = viewModel.CreatedDate;
                mappingBusiness.CreatedBy = userId;
                // An unknown location id does not throw here: its message is stored, the save is
                // skipped and result stays -1, so the check below raises a fault. An invalid
                // location name throws at once.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    exMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Location ID:{errorMessage}");
                }
                else if (!locationNameExist)
                {
                    throw new FaultException($"{Resources.Messages.DataMigration_InvalidValue}, Location Name is invalid");
                }
                else
                {
                    result = tpDal.UpdateTestPointDetailsWithLocations(mappingBusiness, userId, isToApplyChangesToAll, viewModel, organizationId);
                }

                if (result == -1)
                {
                    throw new FaultException();
                }
                else if (result == 1 && model.markSamplePlanAsInactive)
                {
                    // Same association call as in UpdateTestPointDetailsWithoutLocation, made only
                    // when the save returned exactly 1.
                    new TestPoint().CheckTestpointAssociation(organizationId, model.TestPointId, true, model.TestPointGroupId, model.isToApplyChangesToAll);
                }
                // Becomes the second tuple item; it is read on every path that gets this far,
                // after the save and the optional association step.
                isUpdateOperationAllowed = tpDal.CheckTestPointAssociatedToTestPlan(viewModel.TestPointId);
            }
            catch (FaultException fexp)
            {
                exMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.UpdateTestPointDetailsWithLocation");
            }
            catch (Exception exp)
            {
                exMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.UpdateTestPointDetailsWithLocation");
                if (string.IsNullOrEmpty(exMessage))
                {
                    exMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            if (!string.IsNullOrEmpty(exMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return new Tuple<int, bool>(result, isUpdateOperationAllowed);
        }

        /// <summary>
        /// Replaces a test point's location set and updates one record per selected location. Names
        /// clashing at any selected location reject the request before anything is written; then
        /// ReplaceExistingTestPointLocations runs with the new list, and the loop saves each
        /// location with its own LocationId. A -1 from any save throws and stops the loop after the
        /// replacement call and earlier saves have run. Errors are logged under the
        /// UpdateTestPointDetailsWithoutLocation label.
        /// </summary>
        public void UpdateTestPointLocationDetails(MessageDetail messageDetails, TestPointModel model, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            string exMessage = string.Empty;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                int userId = (int)source.UserId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                TestPoint tpDal = new TestPoint();
                List<TestPointModel> modelList = new List<TestPointModel>();
                modelList.Add(model);
                var updatedTestPoints = new List<Tuple<string, int>>();
                var viewModel = ConvertTestPointModelToVM(modelList, userId, organizationId).FirstOrDefault();
                // Unlike UpdateTestPointDetailsWithLocation, every clash is fatal here; there is
                // no lowest-location pruning.
                updatedTestPoints = tpDal.CheckTestPointNameExistForLocationInUpdate(organizationId, viewModel.TestPointGroupId, viewModel.TestPointName, viewModel.SelectedLocationIds);
                if (updatedTestPoints.Count > 0)
                {
                    string testpoints = string.Empty;
                    foreach (Tuple<string, int> v in updatedTestPoints)
                    {
                        testpoints = testpoints + v.Item1 + ",";
                    }
                    testpoints = testpoints.TrimEnd(',');
                    throw new FaultException(Resources.Messages.TestPoint_DuplicateName_Msg + testpoints);
                }
                //remove locations from table those are no more selected
                tpDal.ReplaceExistingTestPointLocations(viewModel.TestPointGroupId, userId, viewModel.SelectedLocationIds);
                //iterate over the list of objects to update testpoints for each location instance
                foreach (int l in viewModel.SelectedLocationIds)
                {
                    TestPointMaster mappingBusiness = new TestPointMaster();
                    //for one testpoint update, so it can be directly type cast to complex class object
                    mappingBusiness.OrganizationId = organizationId;
                    mappingBusiness.TestPointId = viewModel.TestPointId;
                    mappingBusiness.TestPointGroupId = viewModel.TestPointGroupId;
                    mappingBusiness.TestPointVersion = viewModel.TestPointVersion;
                    mappingBusiness.LocationId = l;
                    mappingBusiness.TestPointName = viewModel.TestPointName;
                    mappingBusiness.Status = viewModel.Status;
                    mappingBusiness.IsCurrent = viewModel.IsCurrent;
                    mappingBusiness.Description = viewModel.Description;
                    mappingBusiness.TestPointImage = viewModel.TestPointImage;
                    mappingBusiness.ImageLastEditedDate = viewModel.ImageLastEditedDate;
                    mappingBusiness.CreatedDate = viewModel.CreatedDate;
                    // -1 signals failure for one location and skips the remaining ones.
                    if (tpDal.UpdateTestPointLocationDetails(mappingBusiness, userId, viewModel) == -1)
                    {
                        throw new FaultException();
                    }
                }
            }
            catch (FaultException fexp)
            {
                exMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.UpdateTestPointDetailsWithoutLocation");
            }
            catch (Exception exp)
            {
                exMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.UpdateTestPointDetailsWithoutLocation");
                if (string.IsNullOrEmpty(exMessage))
                {
                    exMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            if (!string.IsNullOrEmpty(exMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Writes one test-method mapping per selected test type and returns false at the first
        /// failed write. IsThresholdOverridden is indexed by the type id in string form, so its
        /// keys must use that form. Pass and fail values are read only when both dictionaries exist
        /// and the pass dictionary has the type's key; otherwise both stay 0. For type 4 with pass
        /// "10.5" and fail "20" the call gets 10.5 and 20; type 7 without entries gets 0 and 0.
        /// </summary>
        public bool UpdateTestPointTestTypesMapping(TestPointViewModel testPointViewModel, bool isToApplyChangesToAll)
        {
            TestPoint dal = new TestPoint();
            TestPointTestMethodMapping testMethodMapping;

            if (testPointViewModel.SelectedTestTypes != null && testPointViewModel.SelectedTestTypes.Count > 0)
            {
                foreach (int testType in testPointViewModel.SelectedTestTypes)
                {
                    testMethodMapping = new TestPointTestMethodMapping();
                    // new decimal() is 0, the value sent when no pass/fail pair applies.
                    decimal testTypePassValue = new decimal();
                    decimal testTypeFailValue = new decimal();
                    testMethodMapping.TestPointId = testPointViewModel.TestPointId;
                    testMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                    testMethodMapping.TestMethodId = (short)testType;
                    testMethodMapping.OrganizationId = testPointViewModel.OrganizationId;
                    testMethodMapping.IsThresholdOverridden =
                        testPointViewModel.IsThresholdOverridden[testType.ToString()];

                    if (testPointViewModel.SelectedTestTypePassValues != null && testPointViewModel.SelectedTestTypeFailValues != null
                    && testPointViewModel.SelectedTestTypePassValues.Keys.Where(testTypeId =>
                        testTypeId == testType.ToString()).ToList().Count > 0)
                    {
                        testTypePassValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[testType.ToString()]);
                        testTypeFailValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[testType.ToString()]);
                    }

                    if (!dal.UpdateTestPointTestTypeMapping(testMethodMapping, testTypePassValue, testTypeFailValue, isToApplyChangesToAll))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the count that GetTestPointCountForSamplePlan reports for the organization; 0 is
        /// also returned when a caught exception left no message.
        /// </summary>
        public int GetTestPointCountForSamplePlan(MessageDetail messageDetails, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                return new TestPoint().GetTestPointCountForSamplePlan(organizationId);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return 0;
        }

        /// <summary>
        /// Builds display models for custom parameters. A blank name, including whitespace only, is
        /// replaced by the string form of ParameterNumericValue. CategorySelected is set only for
        /// applicable parameters and otherwise keeps its default.
        /// </summary>
        private List<CustomParameterModel> ConvertCustomParameterVMToModel(List<CustomParameterViewModel> parameterViewModel)
        {
            List<CustomParameterModel> list = new List<CustomParameterModel>();
            for (int i = 0; i < parameterViewModel.Count; i++)
            {
                CustomParameterModel customParameter = new CustomParameterModel();
                customParameter.CategoryId = parameterViewModel[i].CategoryId;
                customParameter.CategoryName = parameterViewModel[i].CategoryName;
                customParameter.ParameterId = parameterViewModel[i].ParameterId;
                customParameter.ParameterVersion = parameterViewModel[i].ParameterVersion;

                if (string.IsNullOrEmpty(parameterViewModel[i].ParameterName) || string.IsNullOrEmpty(parameterViewModel[i].ParameterName.Trim()))
                { customParameter.ParameterName = parameterViewModel[i].ParameterNumericValue.ToString(); }
                else
                    customParameter.ParameterName = parameterViewModel[i].ParameterName;

                customParameter.IsApplicable = parameterViewModel[i].IsApplicable;
                customParameter.OrganizationId = parameterViewModel[i].OrganizationId;
                // UniqueId concatenates the category and parameter ids as text before parsing:
                // CategoryId 12 and ParameterId 7 give "127", then 127. Convert.ToInt64 throws
                // OverflowException when the joined digits exceed the long range, as two ten-digit
                // ids do.
                customParameter.UniqueId = Convert.ToInt64(string.Format("{0}{1}", parameterViewModel[i].CategoryId, parameterViewModel[i].ParameterId));
                if (customParameter.IsApplicable)
                {
                    customParameter.CategorySelected = true;
                }
                list.Add(customParameter);
            }
            return list;
        }

        /// <summary>
        /// Flattens each test method to the values of its current version plus range defaults. ATP
        /// types are matched by TestType, pH and the OT/Temp types by ShortName; any other type
        /// keeps MinRangeValue and MaxRangeValue at their defaults.
        /// </summary>
        private List<OrganizationTestMethodMasterModel> ConvertTestMethodVMToModel(List<OrganizationTestMethodMaster> testType)
        {
            List<OrganizationTestMethodMasterModel> organizationTestMethodMasterModel = new List<OrganizationTestMethodMasterModel>();
            for (int i = 0; i < testType.Count; i++)
            {
                OrganizationTestMethodMasterModel testMethodModel = new OrganizationTestMethodMasterModel();
                // Only the first version with IsCurrent true is used, so a method with several
                // current versions takes whichever comes first in the collection.
                OrganizationTestMethodVersions testMethodVersions =
                    (from version in testType[i].OrganizationTestMethodVersions where version.IsCurrent == true select version)
                        .FirstOrDefault();
                testMethodModel.FailThreshold = testMethodVersions.FailThreshold;
                testMethodModel.PassThreshold = testMethodVersions.PassThreshold;
                testMethodModel.FailThresholdMin = testMethodVersions.FailThresholdMin;
                testMethodModel.PassThresholdMax = testMethodVersions.PassThresholdMax;
                testMethodModel.TestMethodId = testType[i].TestMethodId;
                testMethodModel.TestMethodName = testMethodVersions.TestMethodName;
                testMethodModel.TestType = testType[i].TestType;
                testMethodModel.ThresholdType = testMethodVersions.ThresholdType;
                testMethodModel.OrganizationId = testType[i].OrganizationId;
                testMethodModel.TestMethodSelected = testType[i].IsApplicable;
                testMethodModel.UnitId = testMethodVersions.UnitId;
                testMethodModel.ShortName = testMethodVersions.ShortName;
                testMethodModel.Order = testType[i].Order;

                if (testType[i].TestType == Convert.ToInt16(Common.Common.TestMethod.Adenosine_Triphosphate)
                    || testType[i].TestType == Convert.ToInt16(Common.Common.TestMethod.Adenosine_Triphosphate)
                    || testType[i].TestType == Convert.ToInt16(Common.Common.TestMethod.Adenosine_Triphosphate))
                {
                    testMethodModel.MinRangeValue = Constants.ATPMinValue;
                    testMethodModel.MaxRangeValue = Constants.ATPDefaultMaxValue;
                }
                else if (testMethodVersions.ShortName == "pH")
                {
                    testMethodModel.MinRangeValue = Constants.PhMinValue;
                    testMethodModel.MaxRangeValue = Constants.PhMaxValue;
                }
                else if (testMethodVersions.ShortName == "OT" || testMethodVersions.ShortName == "Temp")
                {
                    testMethodModel.MinRangeValue = Constants.OtherTypeDefaultMinValue;
                    testMethodModel.MaxRangeValue = Constants.OtherTypeDefaultMaxValue;
                }
                organizationTestMethodMasterModel.Add(testMethodModel);
            }
            return organizationTestMethodMasterModel;
        }

        /// <summary>
        /// Builds the list-screen model from view models. AsOrdered keeps the data layer's row
        /// order, so paged and sorted results stay in sequence, and a null IsDependent becomes
        /// false.
        /// </summary>
        private List<TestPointModel> ConvertToTestPointModel(List<TestPointViewModel> testPointViewModel)
        {
            return testPointViewModel.AsParallel().AsOrdered().Select(x => new TestPointModel
            {
                TestPointId = x.TestPointId,
                LocationName = x.LocationName,
                TestPointName = x.TestPointName,
                TestPointVersion = x.TestPointVersion,
                Description = x.Description,
                Status = x.Status,
                CreatedDate = x.CreatedDate,
                ChangeTestPointThreshold = x.ChangeTestPointThreshold,
                IsDependent = x.IsDependent ?? false,
                LocationId = x.LocationId,
                LocationStatus = x.LocationStatus,
                SamplePlanName = x.SamplePlanName,
                HierarchicalLocationName = x.HierarchicalLocationName,
                AssociatedTestTypeName = x.AssociatedTestTypeName,
                isInactiveTestPointAvailable = x.isInactiveTestPointAvailable,
                IsAssociatedToTestPlan = x.IsAssociatedToTestPlan
            }).ToList();
        }

        /// <summary>
        /// Copies the test-plan fields; without AsOrdered the output order can differ from the
        /// input.
        /// </summary>
        private List<TestPointTestPlanModel> ConvertTestPointofTestPlan(List<TestPointTestPlanViewModel> testPointViewModel)
        {
            return testPointViewModel.AsParallel().Select(x => new TestPointTestPlanModel
            {
                TestPointId = x.TestPointId,
                TestPointName = x.TestPointName,
                Status = x.Status,
                HierarchicalLocationName = x.HierarchicalLocationName,
                SamplePlanName = x.SamplePlanName,
                LocationId = x.LocationId,
                AssociatedTestTypeName = x.AssociatedTestTypeName,
                PlantId = x.PlantId,
                PlantName = x.PlantName,
                TestPointDescription = x.TestPointDescription
            }).ToList();
        }


        /// <summary>
        /// Copies paging, filter, search and sort settings into a new PageViewModel, so callers can
        /// change page number and size on the copy without touching the caller's PageModel.
        /// </summary>
        private PageViewModel convertPageModelToVM(PageModel pageModel)
        {
            var vm = new PageViewModel()
            {
                PageNumber = pageModel.PageNumber,
                PageSize = pageModel.PageSize,
                ShowOnlyActive = pageModel.ShowOnlyActive,
                SearchText = pageModel.SearchText,
                Status = pageModel.Status,
                Sorting = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn
            };
            return vm;
        }
        // get location description
        public List<string> GetLocationDescription(MessageDetail messageDetails, string language, string[] Location)
        {
            short responseCode = 0;
            string facilityName = string.Empty;


            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }

                facilityName = source.OrganizationName;
                TestPoint testPointManager = new TestPoint();

                // The lookup takes only the location strings; the workflow record serves the
                // access check and logging.
                return testPointManager.GetLocationDescription(Location);

            }
            catch (FaultException fexp)
            {
                exceptionMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.GetLocationDescription");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.GetLocationDescription");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;

        }

        // get test point additional info for test plan 
        public List<TestPointTestPlanModel> GetTestPointAdditionalInfoForTestPlan(MessageDetail messageDetails, string language, int testPointId, int[] LocationPlantArray)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                List<TestPointTestPlanViewModel> TPViewModel = new TestPoint().GetTestPointAdditionalInfoForTestPlan(organizationId, testPointId, LocationPlantArray);
                return ConvertTestPointofTestPlan(TPViewModel);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;

        }

        // delete test point association for sample plan
        public void DeleteTestPointLinkForSamplePlan(MessageDetail messageDetails, string language, int organizationId, int testPointId, short testPointVersion, string testPointName, string[] locationId)
        {
            short responseCode = 0;
            string facilityName = string.Empty;


            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }

                facilityName = source.OrganizationName;
                TestPoint testPointManager = new TestPoint();
                testPointManager.DeleteTestPointLinkForSamplePlan((int)source.OrganizationId, testPointId, testPointVersion, testPointName, locationId);


            }
            catch (FaultException fexp)
            {
                exceptionMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.DeleteTestPointLinkForSamplePlan");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.DeleteTestPointLinkForSamplePlan");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        // mark sample plan Inactive
        public void MakeSamplePlanInactive(MessageDetail messageDetails, string language, int organizationId, int testpointId, short testPointVersion, string[] locationId)
        {
            short responseCode = 0;
            string facilityName = string.Empty;


            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }

                facilityName = source.OrganizationName;
                TestPoint testPointManager = new TestPoint();
                testPointManager.MakeSamplePlanInactive((int)source.OrganizationId, testpointId, testPointVersion, locationId);


            }
            catch (FaultException fexp)
            {
                exceptionMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.MakeSamplePlanInactive");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.MakeSamplePlanInactive");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        // get test Point Details By Id
        public List<SamplePlanTestPointModel> GetTestPointDetailsById(MessageDetail messageDetails, string language, string testPointIds)
        {
            var tpmodel = new List<SamplePlanTestPointModel>();
            short responseCode = 0;
            string facilityName = string.Empty;
            string tpErrorMessage = "";
            // Parsed before the try: "12,15" becomes [12, 15], a blank string gives null, and a
            // non-numeric entry throws FormatException straight to the caller.
            List<int> tpIds = string.IsNullOrWhiteSpace(testPointIds) ? null
                : testPointIds.Split(',').Select(x => Convert.ToInt32(x)).ToList();

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }
                facilityName = source.OrganizationName;
                var organizationId = (int)source.OrganizationId;
                var tpObj = new TestPoint();
                List<int> validForIds; List<int> invalidIds;
                tpErrorMessage = tpObj.GetInvalidTPIds(tpIds, out validForIds, out invalidIds);
                if (!string.IsNullOrEmpty(tpErrorMessage))
                {
                    exceptionMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Test Point ID:{tpErrorMessage}");
                }
                if (validForIds.Count > 0)
                {
                    var TPViewModel = tpObj.GetTestPointDetailsById(organizationId, validForIds);
                    tpmodel = ConvertTestPointToSamplePlanTestPointModal(TPViewModel);
                }

            }
            catch (FaultException fexp)
            {
                exceptionMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.MakeSamplePlanInactive");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.MakeSamplePlanInactive");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager _ResourceManager = new ResourceManager();
                    exceptionMessage = _ResourceManager.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            return tpmodel;

        }

        /// <summary>
        /// Maps list entities to sample-plan rows; HierarchicalLocationName is filled from
        /// TestPointLocationName and LocationStatus from TestPointLocationStatus. Without
        /// AsOrdered, row order can differ from the input.
        /// </summary>
        private List<SamplePlanTestPointModel> ConvertTestPointToSamplePlanTestPointModal(List<ListTestPointEntity> testPointDetails)
        {
            return testPointDetails.AsParallel().ToList().AsParallel().Select(x => new SamplePlanTestPointModel
            {
                TestPointId = x.TestPointId,
                TestPointName = x.TestPointName,
                Description = x.Description,
                TestPointVersion = x.TestPointVersion,
                Order = x.Order,
                Status = x.Status,
                TestPointLocationId = x.TestPointLocationId,
                TestPointLocationName = x.TestPointLocationName,
                HierarchicalLocationName = x.TestPointLocationName,
                IsRandom = x.IsRandom,
                LocationStatus = x.TestPointLocationStatus,
                PlantId = x.PlantId
            }).ToList();
        }

        // update testpoints status
        public Tuple<bool, bool> UpdateTestPointsStatus(MessageDetail messageDetails, string language, List<int> testpointsIds, int updatedStatus)
        {
            short responseCode = 0;
            string errorMessage = string.Empty;
            // Starts as an empty record so the general catch can read OrganizationName even if an
            // exception is raised before the lookup assigns it.
            WorkFlowMaster workflowMasterModel = new WorkFlowMaster();
            bool updateTestPoint = false;
            string tpErrorMessage = "";
            bool isTestPointAssociatedToTestPlan = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);

                workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workflowMasterModel == null)
                {
                    // A missing workflow is reported with 609 here, as in
                    // UpdateTPCleaningVariables and UpdateTPTestTypes.
                    responseCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                var tpObj = new TestPoint();
                int organizationId = (int)workflowMasterModel.OrganizationId;
                int userId = (int)workflowMasterModel.UserId;
                List<int> validForIds; List<int> invalidIds;
                tpErrorMessage = tpObj.GetInvalidTPIds(testpointsIds, out validForIds, out invalidIds);

                // The update runs only when GetInvalidTPIds supplied a list. The association loop
                // uses ||, so once one id is found in a test plan,
                // CheckTestPointAssociatedToTestPlan is not called for the rest.
                if (validForIds != null)
                {
                    updateTestPoint = tpObj.UpdateTestPointStatus(organizationId, userId, validForIds, updatedStatus);
                    foreach (int tpId in validForIds)
                        isTestPointAssociatedToTestPlan = isTestPointAssociatedToTestPlan || tpObj.CheckTestPointAssociatedToTestPlan(tpId);

                }

                if (!string.IsNullOrEmpty(tpErrorMessage))
                {
                    errorMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Test Point ID:{tpErrorMessage}");
                }
            }
            catch (FaultException fexp)
            {
                // Faults are not logged on this path; their text goes straight into the reply.
                errorMessage = fexp.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workflowMasterModel.OrganizationName, "TestPointService.UpdateTestPointsStatus");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager _ResourceManager = new ResourceManager();
                    errorMessage = _ResourceManager.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return new Tuple<bool, bool>(updateTestPoint, isTestPointAssociatedToTestPlan);
        }

        //get testpoints cleaning chemicals
        public Tuple<List<CustomParameterModel>, List<string>> GetCleaningChemicalsForBatchEdit(MessageDetail messageDetails, string language, List<int> testpointsIds, string tpLocation)
        {
            short responseCode = 0;
            string facilityName = string.Empty;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                KeyValueExtractor.SetLocaleInformation(language);

                WorkFlowMaster workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflowMasterModel == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }
                facilityName = workflowMasterModel.OrganizationName;
                int organizationId = (int)workflowMasterModel.OrganizationId;
                var customParameterViewModel = new TestPoint().GetCleaningChemicalsData(organizationId, testpointsIds, tpLocation);
                return new Tuple<List<CustomParameterModel>, List<string>>(ConvertCustomParameterVMToModel(customParameterViewModel.Item1), customParameterViewModel.Item2);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.GetCleaningChemicalsData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        // update TP Cleaning Variable
        public Tuple<bool, bool> UpdateTPCleaningVariables(MessageDetail messageDetails, string language, List<int> testpointsIds, List<CustomParameterModel> customParameterSelected)
        {
            short responseCode = 0;
            string errorMessage = string.Empty;
            WorkFlowMaster workflowMasterModel = new WorkFlowMaster();
            bool updateTestpoint = false;
            string tpErrorMessage = "";
            bool isTestPointAssociatedToTestPlan = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);

                workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workflowMasterModel == null)
                {
                    responseCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                var tpObj = new TestPoint();
                // The parameters become mapping records once, before the id check, so every valid
                // test point receives the same set.
                var tpmodel = ConvertCustomParameterVMToModel(customParameterSelected);
                List<int> validForIds; List<int> invalidIds;
                tpErrorMessage = tpObj.GetInvalidTPIds(testpointsIds, out validForIds, out invalidIds);

                if (validForIds != null)
                {
                    updateTestpoint = tpObj.UpdateTPCleaningVariables((int)workflowMasterModel.OrganizationId, validForIds, tpmodel);
                    foreach (int tpId in validForIds)
                        isTestPointAssociatedToTestPlan = isTestPointAssociatedToTestPlan || tpObj.CheckTestPointAssociatedToTestPlan(tpId);

                }

                if (!string.IsNullOrEmpty(tpErrorMessage))
                {
                    errorMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Test Point ID:{tpErrorMessage}");
                }
                
            }
            catch (FaultException fexp)
            {
                errorMessage = fexp.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workflowMasterModel.OrganizationName, "TestPointService.UpdateTPCleaningVariables");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager _ResourceManager = new ResourceManager();
                    errorMessage = _ResourceManager.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return new Tuple<bool, bool>(updateTestpoint, isTestPointAssociatedToTestPlan);
        }

        //Get Selected Location
        public List<int> GetSelectedLocation(MessageDetail messageDetails, string language, List<int> testpointsIds)
        {
            short responseCode = 0;
            string facilityName = string.Empty;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                KeyValueExtractor.SetLocaleInformation(language);

                WorkFlowMaster workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflowMasterModel == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }
                facilityName = workflowMasterModel.OrganizationName;
                int organizationId = (int)workflowMasterModel.OrganizationId;
                var locationData = new TestPoint().GetSelectedLocation(organizationId, testpointsIds);
                return locationData;
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.GetSelectedLocation");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        //get testmethods
        public List<OrganizationTestMethodMasterModel> GetTesttypeDataForBatchEdit(MessageDetail messageDetails, string language, string tpLocation)
        {
            short responseCode = 0;
            string facilityName = string.Empty;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                KeyValueExtractor.SetLocaleInformation(language);

                WorkFlowMaster workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflowMasterModel == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }
                facilityName = workflowMasterModel.OrganizationName;
                int organizationId = (int)workflowMasterModel.OrganizationId;
                var testTypeData = new TestPoint().GetTestTypesData(organizationId, tpLocation);
                return ConvertTestMethodVMToModel(testTypeData);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.GetTesttypeDataForBatchEdit");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        //testpoint details for select test types in edit
        public TestPointModel GetSelectedTesttypes(MessageDetail messageDetails, string language, List<int> testpointsIds, string tpLocation)
        {
            short responseCode = 0;
            string facilityName = string.Empty;
            List<TestPointViewModel> testpointViewModel = new List<TestPointViewModel>();
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                KeyValueExtractor.SetLocaleInformation(language);

                WorkFlowMaster workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflowMasterModel == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }
                int organizationId = (int)workflowMasterModel.OrganizationId;
                TestPoint dalObject = new TestPoint();
                testpointViewModel.Add(dalObject.GetSelectedTesttypes(organizationId, tpLocation, testpointsIds));
                return ConvertTestPointVMToModel(testpointViewModel).FirstOrDefault();

            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.GetSelectedTestPointDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        //update testpoint test types in edit
        public Tuple<bool, bool> UpdateTPTestTypes(MessageDetail messageDetails, string language, List<int> testpointsIds, TestPointModel testPointDetails)
        {
            short responseCode = 0;
            string errorMessage = string.Empty;
            WorkFlowMaster workflowMasterModel = new WorkFlowMaster();
            bool updateTestpoint = false;
            string tpErrorMessage = "";
            bool isTestPointAssociatedToTestPlan = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);

                workflowMasterModel = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workflowMasterModel == null)
                {
                    responseCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = (int)workflowMasterModel.OrganizationId;
                int userId = (int)workflowMasterModel.UserId;
                var tpObj = new TestPoint();
                List<TestPointModel> modelList = new List<TestPointModel>();
                modelList.Add(testPointDetails);
                // Converted once, so every test point gets the same view model, with audit fields
                // from the workflow user and the current UTC time.
                var viewModel = ConvertTestPointModelToVM(modelList, userId, organizationId).FirstOrDefault();
                List<int> validForIds; List<int> invalidIds;
                tpErrorMessage = tpObj.GetInvalidTPIds(testpointsIds, out validForIds, out invalidIds);
                if (validForIds != null)
                {
                    updateTestpoint = tpObj.UpdateTPTestTypes(organizationId, validForIds, viewModel);
                    foreach (int tpId in validForIds)
                        isTestPointAssociatedToTestPlan = isTestPointAssociatedToTestPlan || tpObj.CheckTestPointAssociatedToTestPlan(tpId);

                }

                if (!string.IsNullOrEmpty(tpErrorMessage))
                {
                    errorMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Test Point ID:{tpErrorMessage}");
                }
            }
            catch (FaultException fexp)
            {
                errorMessage = fexp.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionManager.LogException(ex, workflowMasterModel.OrganizationName, "TestPointService.UpdateTPTestTypes");
                if (string.IsNullOrEmpty(errorMessage))
                {
                    ResourceManager _ResourceManager = new ResourceManager();
                    errorMessage = _ResourceManager.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = errorMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return new Tuple<bool, bool>(updateTestpoint, isTestPointAssociatedToTestPlan);
        }

        // update testpoints location
        public Tuple<bool, List<KeyValuePair<int, int>>> UpdateTestPointsLocation(MessageDetail messageDetails, string language, List<TestPointModel> testPointModels)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            string exMessage = string.Empty;
            List<KeyValuePair<int, int>> testPointLocationresult = new List<KeyValuePair<int, int>>();
            bool updateTpResult = false;
              
            try
            {

                TestPoint tpDal = new TestPoint();
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                var userId = (int)source.UserId;
                facilityName = source.OrganizationName;
               
                KeyValueExtractor.SetLocaleInformation(language);

                // Every test point is loaded at version 1 here, whatever version the incoming
                // model holds.
                short plantVersion = 1;

                List<int> TestPointsLocList = new List<int>();
                List<TestPointViewModel> testPointViewModel = new List<TestPointViewModel>();
                foreach (var model in testPointModels)
                {
                    if (tpDal.IsTestPointExists(model.TestPointId))
                    {
                        // TestPointsLocList is shared across iterations, so the nth lookup
                        // receives the location ids of all n models read so far, not only the
                        // current one.
                        TestPointsLocList.Add(tpDal.GetLocationID(model.LocationName));
                        var viewModel = new TestPointViewModel();
                        viewModel =
                            tpDal.GetSelectedTestPointDetails(organizationId, model.TestPointId, plantVersion, TestPointsLocList);
                        // The loaded location set is replaced by the caller's before the name
                        // checks in the second pass.
                        viewModel.SelectedLocationIds = model.SelectedLocationIds;
                        testPointViewModel.Add(viewModel);
                    }
                    else
                    {
                        exMessage = string.Format($"{ Messages.DataMigration_InvalidValue}, Invalid Testpoint Id");
                        updateTpResult = false;
                        if (!string.IsNullOrEmpty(exMessage))
                        {
                            messageDetails.Destination = messageDetails.Source;
                            messageDetails.Source = "SPARK_WEBAPP";
                            messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                            messageDetails.ErrorMessage = exMessage;
                            // WebFaultException<T> derives from FaultException, so this throw
                            // lands in the FaultException catch below; exMessage is already set
                            // there, so it is kept and the common reply is thrown.
                            throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
                        }
                    }
                }

                List<Tuple<string, int>> updatedTestPoints = new List<Tuple<string, int>>();

                foreach (var viewModel in testPointViewModel)
                {

                    //validate testpoint names  
                    if (viewModel.IsAssociatedToTestPlan)
                    {
                        // The associated-to-test-plan name check gets false for
                        // isToApplyChangesToAll on every test point.
                        updatedTestPoints = tpDal.CheckTestPointNameExistForLocationInUpdateForAssociatedToTestPlan(organizationId, viewModel.TestPointGroupId, viewModel.TestPointName, viewModel.SelectedLocationIds, viewModel.TestPointId, false);
                    }
                    else
                    {
                        updatedTestPoints = tpDal.CheckTestPointNameExistForLocationInUpdate(organizationId, viewModel.TestPointGroupId, viewModel.TestPointName, viewModel.SelectedLocationIds);
                    }
                    if (updatedTestPoints.Count > 0)
                    {
                        // Same lowest-location rule as UpdateTestPointDetailsWithLocation, judged
                        // by the LocationId loaded for each test point.
                        if (!tpDal.isLocationLowestLocation(organizationId, viewModel.LocationId))
                        {
                            string testpoints = string.Empty;
                            foreach (Tuple<string, int> v in updatedTestPoints)
                            {
                                testpoints = testpoints + v.Item1 + ",";
                            }
                            testpoints = testpoints.TrimEnd(',');
                            throw new FaultException(Resources.Messages.TestPoint_DuplicateName_Msg + testpoints);
                        }
                        else
                        {
                            var commonIds = viewModel.SelectedLocationIds.Intersect(updatedTestPoints.Select(ex => ex.Item2)).ToList();
                            //remove all duplicate locationIds
                            viewModel.SelectedLocationIds.RemoveAll(ex => commonIds.Contains(ex));
                        }
                    }

                    TestPointMaster mappingBusiness = new TestPointMaster();
                    //for one testpoint update, so it can be directly type cast to complex class object
                    mappingBusiness.OrganizationId = viewModel.OrganizationId;
                    mappingBusiness.TestPointId = viewModel.TestPointId;
                    mappingBusiness.TestPointGroupId = viewModel.TestPointGroupId;
                    mappingBusiness.TestPointVersion = viewModel.TestPointVersion;
                    mappingBusiness.TestPointName = viewModel.TestPointName;
                    mappingBusiness.Status = viewModel.Status;
                    mappingBusiness.IsCurrent = viewModel.IsCurrent;
                    mappingBusiness.Description = viewModel.Description;
                    mappingBusiness.TestPointImage = viewModel.TestPointImage;
                    mappingBusiness.ImageLastEditedDate = viewModel.ImageLastEditedDate;
                    mappingBusiness.CreatedDate = viewModel.CreatedDate;
                    int updatedTestPointresult = 0;
                       
                      updatedTestPointresult =
                        tpDal.UpdateTestPointsLocation(mappingBusiness, userId, viewModel, organizationId);

                    if (updatedTestPointresult == -1)
                    {
                        throw new FaultException();
                    }
                    // Records the save result against the test point id; the flag turns true after
                    // the first successful save.
                    testPointLocationresult.Add(new KeyValuePair<int, int>(mappingBusiness.TestPointId, updatedTestPointresult));
                    updateTpResult = true;
                }
            }
            catch (FaultException fexp)
            {
                // Keeps a message already set for an unknown test point id and asks the logger
                // only when none exists.
                if(string.IsNullOrEmpty(exMessage))
                {exMessage = ExceptionManager.LogException(fexp, facilityName, "TestPointService.UpdateTestPointsLocation");}
            }
            catch (Exception exp)
            {
                exMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.UpdateTestPointsLocation");
                if (string.IsNullOrEmpty(exMessage))
                {
                    exMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            if (!string.IsNullOrEmpty(exMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return new Tuple<bool, List<KeyValuePair<int, int>>>(updateTpResult, testPointLocationresult);
        }

        // Check test point name exist at location
        public List<string> CheckTestPointNameExistAtLocation(string testPointName, List<int> locations, MessageDetail messageDetails, string language)
        {
            string facilityName = string.Empty;
            short responseCode = 0;
            string exMessage = string.Empty;
            List<string> updatedTestPoints = new List<string>();
            try
            {
                WorkFlowMaster source = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref responseCode);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }
                int organizationId = (int)source.OrganizationId;
                facilityName = source.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);

                List<string> updatedTestPointsList = new TestPoint().CheckTestPointNameExistAtLocation(organizationId, testPointName, locations);
                if (updatedTestPointsList.Count > 0)
                {
                    var tps = string.Empty;
                    foreach (var v in updatedTestPointsList)
                    {
                        tps = tps + v + ",";
                    }
                    tps = tps.TrimEnd(',');
                    updatedTestPoints.Add(tps);
                    throw new FaultException(Resources.Messages.TestPoint_DuplicateName_Msg + tps);
                }
            }

            catch (FaultException fexp)
            {
                exceptionMessage = fexp.Message;
                ExceptionManager.LogException(fexp, facilityName, "TestPoint.CheckTestPointNameExistAtLocation");
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPoint.CheckTestPointNameExistAtLocation");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return updatedTestPoints;
        }

        // Get Test types
        public List<OrganizationTestMethodMasterModel> GetTestTypesListByLocId(MessageDetail messageDetails, string language, string locationIds)
        {
            short responseCode = 0;
            string facilityName = string.Empty;
            try
            {
                var locError = "";
                var locations = new Locations();
                var locArray = string.IsNullOrWhiteSpace(locationIds) ? null
                : locationIds.Split(',').Select(x => Convert.ToInt32(x)).ToList();

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref responseCode);
                KeyValueExtractor.SetLocaleInformation(language);

                WorkFlowMaster source = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (source == null)
                {
                    responseCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }
                List<int> validForIds;
                locError = locations.CheckLocationIdisExists(locArray.ToArray(), out validForIds);
                if (!string.IsNullOrEmpty(locError))
                {
                    // Any unknown id aborts the request with the ids listed, unlike
                    // GetTestPointDetails, which queries the valid ones first.
                    throw new FaultException($"Invalid Location IDs: {locError}");
                }

                facilityName = source.OrganizationName;
                // The parsed list itself, not validForIds, is sent to the data layer.
                List<OrganizationTestMethodMaster> testTypeData = new TestPoint().GetTestTypesList((int)source.OrganizationId, locArray);
                return ConvertTestMethodVMToModel(testTypeData);
            }
            catch (Exception exp)
            {
                exceptionMessage = ExceptionManager.LogException(exp, facilityName, "TestPointService.GetTesttypeDataForBatchEdit");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = responseCode == 0 ? Convert.ToInt16(Status.Error) : responseCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

    }
}
