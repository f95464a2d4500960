/*
 * Resolves the caller's workflow id, carried in MessageDetail.Source, to a workflow record and its
 * organization id, then hands the work to the data-layer ReconcilingFacility. Through it the code
 * lists buildings, checks for multi-location sample plans, computes test type values for new
 * locations and applies new location data. Each public method authenticates the workflow id first
 * and collects any failure into an error message. That message is rethrown as a WebFaultException
 * carrying the reworked MessageDetail with HTTP 400. Two private converters map between
 * ReconcilingFacilityModel and ReconcilingFacilityViewModel around the data calls; the forward one
 * creates missing state and city records, and the reverse one fills default min/max ranges.
 */
using System;
using System.Collections.Generic;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System.ServiceModel;
using System.Net;
using System.ServiceModel.Web;
using Torrador.Healthcare.Spark.Data;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Every public method follows the same order: authenticate, look up the workflow, read the
    /// organization id, call the data layer, then turn any collected error into a web fault.
    /// </summary>
    public class ReconcilingFacilityService : IReconcilingFacilityService
    {
        /// <summary>
        /// Written only by the general catch blocks of GetBuildings and
        /// isHavingMultiLocationSamplePlan; as an instance field its value stays between calls on
        /// the same instance.
        /// </summary>
        string exceptionMessage = string.Empty;
        /// <summary>
        /// Static, so one value is shared by every instance and every concurrent call; only
        /// isHavingMultiLocationSamplePlan writes it, and GetBuildings declares a local of the same
        /// name that shadows it.
        /// </summary>
        private static int organizationId;

        /// <summary>
        /// Returns the data layer's key/value building list for the organization tied to the
        /// caller's workflow; on failure it throws a WebFaultException, or returns null when the
        /// error path yields no message.
        /// </summary>
        public List<KeyValuePair<int, string>> GetBuildings(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string errMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                // statusCode goes by ref, so any code set here is kept and reported in the fault
                // built below.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager WfManagr = new WorkflowManager();
                WorkFlowMaster workflow = WfManagr.GetWorkflowDetail(messageDetails.Source);
                // A missing workflow sets the validation-failed code before throwing, so the fault
                // below reports that code instead of the generic ErrorOccured.
                if (workflow == null)
                {
                    statusCode = (short)ResponseCode.UserWorkFlowValidationFailed;
                    throw new FaultException("Provided workflow id not exist.");
                }
                orgName = workflow.OrganizationName;
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("Locale", language);
                param.Add("OrganizationName", orgName);
                // Nullable .Value throws InvalidOperationException when the workflow has no
                // organization id, which lands in the general catch.
                int organizationId = workflow.OrganizationId.Value;

                return new Spark.Data.ReconcilingFacility().GetBuildings(organizationId);


            }
            catch (FaultException ex)
            {
                // The logger's return value becomes the client-facing message for the fault thrown
                // below.
                errMessage = ExceptionManager.LogException(ex, orgName, "ReconcilingFacilityServices.GetBuildings");
            }
            catch (Exception ex)
            {
                // Assigned to both the local and the field; when logging gives back an empty
                // string, a resource lookup supplies the message instead.
                errMessage = exceptionMessage = ExceptionManager.LogException(ex, orgName, "ReconcilingFacilityServices.GetBuildings");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resManagr = new ResourceManager();
                    errMessage = resManagr.GetResourceKeyValue("");
                }
            }

            // The response reuses the incoming MessageDetail: Destination receives the caller's
            // workflow id and Source is set to "SPARK_WEBAPP". A status of 0, meaning nothing set
            // a specific code, becomes ErrorOccured.
            if (!string.IsNullOrEmpty(errMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCode.ErrorOccured : statusCode;
                messageDetails.ErrorMessage = errMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Reached only when an exception was caught and both the logger and the resource
            // lookup produced an empty message.
            return null;
        }

        /// <summary>
        /// Same authentication and lookup flow as GetBuildings, but the data call is static and the
        /// organization id is stored in the shared static field first.
        /// </summary>
        public bool isHavingMultiLocationSamplePlan(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string errMessage = string.Empty;
            string orgName = string.Empty;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager WfManagr = new WorkflowManager();
                WorkFlowMaster workflow = WfManagr.GetWorkflowDetail(messageDetails.Source);
                if (workflow == null)
                {
                    statusCode = (short)ResponseCode.UserWorkFlowValidationFailed;
                    throw new FaultException("Provided workflow id not exist.");
                }
                orgName = workflow.OrganizationName;
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("Locale", language);
                param.Add("OrganizationName", orgName);
                // Writes the static field, so a concurrent call on any instance can overwrite it
                // between this line and the next.
                organizationId = workflow.OrganizationId.Value;
                return Spark.Data.ReconcilingFacility.isHavingMultiLocationSamplePlan(organizationId);
            }
            catch (FaultException ex)
            {
                errMessage = ExceptionManager.LogException(ex, orgName, "ReconcilingFacilityServices.GetBuildings");
            }
            catch (Exception ex)
            {
                errMessage = exceptionMessage = ExceptionManager.LogException(ex, orgName, "ReconcilingFacilityServices.GetBuildings");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resManagr = new ResourceManager();
                    errMessage = resManagr.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(errMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCode.ErrorOccured : statusCode;
                messageDetails.ErrorMessage = errMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Returned only when an exception was caught and no message resulted, so callers
            // cannot tell this from a genuine false.
            return false;
        }

        /// <summary>
        /// Sets the thread's locale information first. The incoming models go through the forward
        /// converter, which may create state and city records. The data layer computes test type
        /// values, and the reverse converter maps them back with display time zones and default
        /// ranges.
        /// </summary>
        public List<ReconcilingFacilityModel> GetTestTypeValuesForNewLocations(MessageDetail messageDetails, string language, List<ReconcilingFacilityModel> facilityModels)
        {
            short statusCode = 0;
            string errMessage = string.Empty;
            // Starts as an empty object rather than null, so the general catch can read
            // OrganizationName when a failure happens before the lookup completes.
            WorkFlowMaster workflow = new WorkFlowMaster();
            List<ReconcilingFacilityModel> outputList = new List<ReconcilingFacilityModel>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager WfManagr = new WorkflowManager();

                workflow = WfManagr.GetWorkflowDetail(messageDetails.Source);
                if (workflow == null)
                {
                    // This method uses InstrumentWorkFlowValidationFail, a different code from the
                    // one GetBuildings reports for the same missing-workflow case.
                    statusCode = (short)ResponseCode.InstrumentWorkFlowValidationFail;
                    throw new FaultException("Provided workflow id not exist.");
                }
                int orgnizationId = workflow.OrganizationId.Value;
                // The input models are mutated here: any StateId or CityId of 0 is replaced by a
                // newly created id before the data call.
                List<ReconcilingFacilityViewModel> viewModels = ConvertModelToReconcilingFaciltyVM(orgnizationId, facilityModels);



                List<ReconcilingFacilityViewModel> testTypeValues = new Spark.Data.ReconcilingFacility().GetTestTypeValuesForNewLocations(orgnizationId, viewModels);
                outputList = ConvertViewModelToReconcilingFaciltyMolel(testTypeValues);

            }

            catch (FaultException ex)
            {
                // Fault messages are passed to the client as they are, without going through
                // ExceptionManager.
                errMessage = ex.Message;

            }
            catch (Exception ex)
            {
                errMessage = ExceptionManager.LogException(ex, workflow.OrganizationName, "LocationService.CheckAllChildsTestTypeStatus");
                if (string.IsNullOrEmpty(errMessage))
                {
                    ResourceManager resManagr = new ResourceManager();
                    errMessage = resManagr.GetResourceKeyValue("");
                }

            }

            if (!string.IsNullOrEmpty(errMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCode.ErrorOccured : statusCode;
                messageDetails.ErrorMessage = errMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // An empty list, not null, when an exception was caught and no message resulted.
            return outputList;
        }

        /// <summary>
        /// Builds one view model per input item, in input order. StateId or CityId of 0 causes a
        /// new record to be created, and the returned id is written back onto the caller's model.
        /// The state is created first because AddCity needs its id: with StateId 0 and CityId 0,
        /// AddState's result is passed into AddCity.
        /// </summary>
        private List<ReconcilingFacilityViewModel> ConvertModelToReconcilingFaciltyVM(int orgnizationId, List<ReconcilingFacilityModel> locationModels)
        {
            List<ReconcilingFacilityViewModel> outputList = new List<ReconcilingFacilityViewModel>();
            OrganizationService organizationService = new OrganizationService();
            foreach (ReconcilingFacilityModel item in locationModels)
            {
                var locationsData = new Spark.Data.Locations();
                if (item.StateId == 0)
                {
                    item.StateId = organizationService.AddState(item.StateName, item.CountryId);
                }
                if (item.CityId == 0)
                {
                    item.CityId = organizationService.AddCity(item.CityName, item.StateId, item.CountryId);
                }
                ReconcilingFacilityViewModel facilityViewModel = new ReconcilingFacilityViewModel();
                facilityViewModel.OrgnizationId = orgnizationId;
                facilityViewModel.LocationId = item.LocationId;
                facilityViewModel.LocationName = item.LocationName;
                facilityViewModel.CountryId = item.CountryId;
                // The model's Timezone value is converted through the Locations data class, the
                // opposite of GetDisplayTimeZoneName in the reverse converter.
                facilityViewModel.Timezone = locationsData.GetTimeZone(item.Timezone);
                facilityViewModel.StateId = item.StateId;
                facilityViewModel.CityId = item.CityId;
                facilityViewModel.ChildLocationIds = item.ChildLocationIds;
                // A null or empty TestTypes list leaves the view model's TestTypes unassigned
                // rather than an empty list.
                if (item.TestTypes != null && item.TestTypes.Count != 0)
                {
                    List<OrganizationTestMethodViewModel> testMethodViewModels = new List<OrganizationTestMethodViewModel>();
                    foreach (OrganizationTestMethodMasterModel methodMasterModel in item.TestTypes)
                    {
                        // The flat master-model fields are split between a nested versions object
                        // (thresholds, names, unit, range) and the view model itself, where
                        // TestMethodSelected becomes IsApplicable and TestMethodDeleted becomes
                        // IsDeleted.
                        OrganizationTestMethodVersions methodVersions = new OrganizationTestMethodVersions();
                        methodVersions.PassThreshold = methodMasterModel.PassThreshold;
                        methodVersions.FailThreshold = methodMasterModel.FailThreshold;
                        methodVersions.TestMethodName = methodMasterModel.TestMethodName;
                        methodVersions.ShortName = methodMasterModel.ShortName;
                        methodVersions.ThresholdType = methodMasterModel.ThresholdType;
                        methodVersions.UnitId = methodMasterModel.UnitId;
                        methodVersions.MaxRange = methodMasterModel.MaxRangeValue;
                        methodVersions.MinRange = methodMasterModel.MinRangeValue;
                        OrganizationTestMethodViewModel methodViewModel = new OrganizationTestMethodViewModel();
                        methodViewModel.TestType = methodMasterModel.TestType;
                        methodViewModel.IsApplicable = methodMasterModel.TestMethodSelected;
                        methodViewModel.IsDeleted = methodMasterModel.TestMethodDeleted;
                        methodViewModel.OrganizationTestMethodVersions = methodVersions;
                        testMethodViewModels.Add(methodViewModel);
                    }
                    facilityViewModel.TestTypes = testMethodViewModels;
                }
                outputList.Add(facilityViewModel);
            }
            return outputList;
        }

        /// <summary>
        /// Maps view models back to the flat model. It carries CriteriaChangeRequired and
        /// TestTypesToChangeCriteria, which exist only in this direction, and always sets TestTypes
        /// to a list, empty when there are no test types.
        /// </summary>
        private List<ReconcilingFacilityModel> ConvertViewModelToReconcilingFaciltyMolel(List<ReconcilingFacilityViewModel> locationModels)
        {
            List<ReconcilingFacilityModel> outputList = new List<ReconcilingFacilityModel>();
            foreach (ReconcilingFacilityViewModel item in locationModels)
            {
                ReconcilingFacilityModel facilityModel = new ReconcilingFacilityModel();
                facilityModel.OrgnizationId = item.OrgnizationId;
                facilityModel.LocationId = item.LocationId;
                facilityModel.LocationName = item.LocationName;
                facilityModel.CountryId = item.CountryId;
                facilityModel.Timezone = new Spark.Data.Locations().GetDisplayTimeZoneName(item.Timezone);
                facilityModel.StateId = item.StateId;
                facilityModel.CityId = item.CityId;
                facilityModel.ChildLocationIds = item.ChildLocationIds;
                facilityModel.CriteriaChangeRequired = item.CriteriaChangeRequired;
                facilityModel.TestTypesToChangeCriteria = item.TestTypesToChangeCriteria;
                List<OrganizationTestMethodMasterModel> methodMasterModels = new List<OrganizationTestMethodMasterModel>();
                if (item.TestTypes != null && item.TestTypes.Count > 0)
                {
                    foreach (OrganizationTestMethodViewModel testMethodViewModel in item.TestTypes)
                    {
                        OrganizationTestMethodMasterModel methodMasterModel = new OrganizationTestMethodMasterModel();
                        // All threshold, name, unit and range values are read through this
                        // versions object.
                        var testVersions = testMethodViewModel.OrganizationTestMethodVersions;
                        methodMasterModel.FailThreshold = testVersions.FailThreshold;
                        methodMasterModel.PassThreshold = testVersions.PassThreshold;
                        methodMasterModel.TestMethodName = testVersions.TestMethodName;
                        methodMasterModel.TestType = testMethodViewModel.TestType;
                        methodMasterModel.ThresholdType = testVersions.ThresholdType;
                        methodMasterModel.TestMethodSelected = testMethodViewModel.IsApplicable;
                        methodMasterModel.UnitId = testVersions.UnitId;
                        methodMasterModel.ShortName = testVersions.ShortName;
                        methodMasterModel.TestMethodDeleted = testMethodViewModel.IsDeleted;
                        // Ranges come from the version when MinRange has a value, with MaxRange
                        // copied as it is. Otherwise the first match sets a default pair: an ATP
                        // test type, then ShortName "pH", "Temp" or "OT", compared exactly. For
                        // example, no MinRange, a non-ATP type and ShortName "Temp" give the Temp
                        // defaults; any other ShortName leaves both ranges unset.
                        if (testVersions.MinRange.HasValue)
                        {
                            if (testVersions.MinRange != null)
                            {
                                methodMasterModel.MinRangeValue = testVersions.MinRange;
                                methodMasterModel.MaxRangeValue = testVersions.MaxRange;
                            }
                        }
                       else if (testMethodViewModel.TestType == (short)TestMethods.ATP)
                        {
                            methodMasterModel.MinRangeValue = Constants.ATPDefaultMinValue;
                            methodMasterModel.MaxRangeValue = Constants.ATPDefaultMaxValue;
                        }
                        else if (testMethodViewModel.OrganizationTestMethodVersions.ShortName == "pH")
                        {
                            methodMasterModel.MinRangeValue = Constants.PhDefaultMinValue;
                            methodMasterModel.MaxRangeValue = Constants.PhDefaultMaxValue;
                        }
                        else if (testMethodViewModel.OrganizationTestMethodVersions.ShortName == "Temp")
                        {
                            methodMasterModel.MinRangeValue = Constants.TempDefaultMinValue;
                            methodMasterModel.MaxRangeValue = Constants.TempDefaultMaxValue;
                        }
                        else if (testMethodViewModel.OrganizationTestMethodVersions.ShortName == "OT")
                        {
                            methodMasterModel.MinRangeValue = Constants.OtherTypeDefaultMinValue;
                            methodMasterModel.MaxRangeValue = Constants.OtherTypeDefaultMaxValue;
                        }
                        methodMasterModels.Add(methodMasterModel);
                    }
                }
                facilityModel.TestTypes = methodMasterModels;
                outputList.Add(facilityModel);
            }
            return outputList;
        }

        /// <summary>
        /// Converts the new locations and passes them, with the organization id, the workflow's
        /// user id and newLevelName, to the data layer, then returns its success flag.
        /// </summary>
        public bool UpgradeWithNewLocationData(MessageDetail messageDetails, string language, string newLevelName, List<ReconcilingFacilityModel> newLocations)
        {
            short statusCode = 0;
            string errMessage = string.Empty;
            WorkFlowMaster workflow = new WorkFlowMaster();
            bool locationUpgraded = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager WfManagr = new WorkflowManager();

                workflow = WfManagr.GetWorkflowDetail(messageDetails.Source);
                if (workflow == null)
                {
                    statusCode = (short)ResponseCode.InstrumentWorkFlowValidationFail;
                    throw new FaultException("Provided workflow id not exist.");
                }
                Spark.Data.ReconcilingFacility reconcilingFacility = new Spark.Data.ReconcilingFacility();
                int orgnizationId = workflow.OrganizationId.Value;
                // The workflow's UserId is recorded as creator/modifier; .Value throws into the
                // general catch when it is null.
                int createdModifiedBy = workflow.UserId.Value;
                // State and city records created during conversion are added before the upgrade
                // call, and nothing in this method removes them if the upgrade then fails.
                List<ReconcilingFacilityViewModel> viewModels = ConvertModelToReconcilingFaciltyVM(orgnizationId, newLocations);
                locationUpgraded = reconcilingFacility.UpgradeWithNewLocationData(orgnizationId, createdModifiedBy, newLevelName, viewModels);
            }
            catch (FaultException ex)
            {
                errMessage = ex.Message;

            }
            catch (Exception ex)
            {
                errMessage = ExceptionManager.LogException(ex, workflow.OrganizationName, "LocationService.UpgradeWithNewLocationData");
                if (string.IsNullOrEmpty(errMessage))
                {
                    ResourceManager resManagr = new ResourceManager();
                    errMessage = resManagr.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(errMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCode.ErrorOccured : statusCode;
                messageDetails.ErrorMessage = errMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Stays false when an exception was caught and no error message resulted.
            return locationUpgraded;
        }
    }
}
