/*
 * Serves time zone and location lookups to service callers: each public method prepares context,
 * asks ApplicationTimeZone for data and returns it, and any exception is logged through
 * ExceptionManager and rethrown as a FaultException. GetTimeZones alone checks the caller's
 * workflow id from MessageDetail.Source before reading. It then maps the data-layer TimezoneMaster
 * rows to TimezoneMasterModel through GetTimezonesForModel. The country, state, city and
 * country-wise time zone lookups first apply the caller's language with
 * KeyValueExtractor.SetLocaleInformation and then pass the search key to the data layer. The
 * exceptionMessage field carries the message from each catch block to the throw check that follows
 * it.
 */
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.Masters;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Torrador.Healthcare.Spark.Business
{
    public class TimeZoneService : ITimeZoneService
    {
        /// <summary>
        /// Message for the fault raised after a catch block. It is set from
        /// ExceptionManager.LogException, or from a resource text when logging returns null or
        /// empty, and is tested right after each try/catch to decide whether to throw.
        /// </summary>
        private string exceptionMessage = string.Empty;
        /// <summary>
        /// To Get the list of timezones in the system
        /// </summary>
        /// <param name="messageDetails">Contains the Extrenal Application name</param>
        /// <returns>List of time zone model</returns>
        public List<TimezoneMasterModel> GetTimeZones(MessageDetail messageDetails)
        {
            string organizationName = string.Empty;
            short errorCode = 0;
            try
            {
                //Validating WorkflowId and getting organization details for logging
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref errorCode);
                WorkFlowMaster wokflow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // A missing workflow is raised as a FaultException inside the try. It is therefore
                // caught below, logged, and replaced by a new FaultException carrying the logged
                // or resource message.
                if (wokflow == null)
                {
                    errorCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }
                organizationName = wokflow.OrganizationName;

                Dictionary<string, string> details = new Dictionary<string, string>();
                details.Add("OrganizationName", organizationName);

                // Rows come from the data layer as TimezoneMaster and are converted to service
                // models before being returned.
                List<TimezoneMaster> lstTimezone = new ApplicationTimeZone().GetTimeZones();

                return GetTimezonesForModel(lstTimezone);
            }
            catch (Exception ex)
            {
                // Logs under the organization name found so far; a failure before the workflow
                // lookup completes leaves organizationName empty.
                this.exceptionMessage = ExceptionManager.LogException(ex, organizationName, "TimeZone.GetTimeZones");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    this.exceptionMessage = Resources.Messages.TimeZone_Get;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }
        /// <summary>
        /// Copies TimezoneId, Timezone and DisplayTimezone from each data row into a new model,
        /// keeping input order, so three rows in give three models out. An empty list yields an
        /// empty list. A null list makes the foreach throw, which GetTimeZones catches and reports
        /// as a fault.
        /// </summary>
        private List<TimezoneMasterModel> GetTimezonesForModel(List<TimezoneMaster> timezoneList)
        {
            List<TimezoneMasterModel> timezoneModels = new List<TimezoneMasterModel>();
            foreach (TimezoneMaster obj in timezoneList)
            {
                TimezoneMasterModel timezoneModel = new TimezoneMasterModel();
                timezoneModel.TimezoneId = obj.TimezoneId;
                timezoneModel.Timezone = obj.Timezone;
                timezoneModel.DisplayTimezone = obj.DisplayTimezone;
                timezoneModels.Add(timezoneModel);
            }
            return timezoneModels;
        }

        /// <summary>
        /// TO Get Country List Based on search key
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="language">Contain user language </param>
        /// <param name="searchkey">Get key to search</param>
        /// <returns>Return List of KeyValue Pair</returns>
        public List<KeyValuePair<int, string>> GetCountryNames(MessageDetail messageDetails, string language, string searchkey)
        {
            WorkFlowMaster workflow = null;
            string organizationName = string.Empty;
            List<KeyValuePair<int, string>> retValues = new List<KeyValuePair<int, string>>();
            try
            {
                // messageDetails is not read here; unlike GetTimeZones, no workflow check is made
                // before the lookup runs.
                KeyValueExtractor.SetLocaleInformation(language);

                return new ApplicationTimeZone().GetCountryNames(searchkey);
            }
            catch (Exception ex)
            {
                // workflow is declared outside the try so the catch can read it; when it is null,
                // the fixed organization literal is logged in its place.
                organizationName = (workflow == null) ? "ExampleOrg" : workflow.OrganizationName;
                this.exceptionMessage = ExceptionManager.LogException(ex, organizationName, "TimeZone.countryname");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    this.exceptionMessage = Resources.Messages.TimeZone_Get;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// To GEt the state List Based on Country and Search Key
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="searchkey">get serach related key</param>
        /// <returns>Return list of state key value</returns>
        public List<KeyValuePair<int, string>> GetStateNames(MessageDetail messageDetails, string language, string searchkey, int countryId)
        {
            WorkFlowMaster workflow = null;
            string organizationName = string.Empty;
            List<KeyValuePair<int, string>> StateValues = new List<KeyValuePair<int, string>>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                ApplicationTimeZone applicationTimeZoneData = new ApplicationTimeZone();
                // A null or empty search key skips the data call and returns the empty list
                // created above. For example, searchkey "" with countryId 5 returns zero items
                // without querying.
                if (!string.IsNullOrEmpty(searchkey))
                {
                    StateValues = applicationTimeZoneData.GetStateNames(searchkey, countryId);
                }
                // On success this is the data layer's list for the key and country, returned as
                // is.
                return StateValues;
            }
            catch (Exception ex)
            {
                organizationName = (workflow == null) ? "ExampleOrg" : workflow.OrganizationName;
                this.exceptionMessage = ExceptionManager.LogException(ex, organizationName, "TimeZone.GetStateNames");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    this.exceptionMessage = Resources.Messages.TimeZone_Get;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// To Get City List Based on Input
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="language">contain language</param>
        /// <param name="searchkey">Get serach related key</param>
        /// <param name="stateId">get state id</param>
        /// <returns></returns>
        public List<KeyValuePair<int, string>> GetCityNames(MessageDetail messageDetails, string language, string searchkey , int stateId)
        {
            WorkFlowMaster workflow = null;
            string organizationName = string.Empty;
            List<KeyValuePair<int, string>> retValues = new List<KeyValuePair<int, string>>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                // Unlike GetStateNames, the search key is passed to the data layer even when it is
                // empty.
                return new ApplicationTimeZone().GetCityNames(searchkey, stateId);
            }
            catch (Exception ex)
            {
                organizationName = (workflow == null) ? "ExampleOrg" : workflow.OrganizationName;
                this.exceptionMessage = ExceptionManager.LogException(ex, organizationName, "TimeZone.GetStateNames");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    this.exceptionMessage = Resources.Messages.TimeZone_Get;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }


        /// <summary>
        /// To Get Country Wise Time Zone List Based on search key
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="language">Contain user language </param>
        /// <param name="searchkey">Get key to search</param>
        /// <returns>Return List of time zones</returns>
        public List<string> GetCountryWiseTimeZones(MessageDetail messageDetails, string language, string searchkey)
        {
            WorkFlowMaster workflow = null;
            string organizationName = string.Empty;
            List<string> retValues = new List<string>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                // Returns the data layer's list of time zone strings for the search key as is,
                // with no conversion step like the one in GetTimeZones.
                return new ApplicationTimeZone().GetCountryWiseTimeZones(searchkey);
            }
            catch (Exception ex)
            {
                organizationName = (workflow == null) ? "ExampleOrg" : workflow.OrganizationName;
                this.exceptionMessage = ExceptionManager.LogException(ex, organizationName, "TimeZone.countryname");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    this.exceptionMessage = Resources.Messages.TimeZone_Get;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }
    }
}
