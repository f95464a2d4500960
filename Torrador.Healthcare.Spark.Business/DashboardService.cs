/*
 * Supplies dashboard report filter data and an organization's first-level plant name, reading both
 * through the data-layer Dashboard class. GetAdditionalFilterData sets the locale and then builds
 * parameter, tester and localized test-result lists. GetFirstLevelPlantName first checks the
 * caller's workflow from the message source. On any failure it turns the same MessageDetail into a
 * reply and throws it as an HTTP 400 fault.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Policy;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// DashBoardService Class implements interface for Dashboard
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        #region Private Properties
        /// <summary>
        /// Gets or sets Dashboardviewdata
        /// </summary>
        private static List<CustomDashBoardView> DashboardViewData { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// This method gets the additional filter data.
        /// This method calls the method to fetch the diferent fitler values and
        /// then returns ReportIndexPageModel with all the required data.
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="language">language used to retrieve the resources</param>
        /// <returns>Report index page model object which holds all the additional filter data</returns>
        public ReportIndexPageModel GetAdditionalFilterData(int organizationId, string language)
        {
            var dataAccess = new Torrador.Healthcare.Spark.Data.Dashboard();
            // Sets the locale from the requested language before the resource lookups further down
            // in this method are made.
            KeyValueExtractor.SetLocaleInformation(language);
            // Each parameter entry is keyed by a pair holding the parameter id and its group id,
            // and the entry's value is the parameter name.
            ReportIndexPageModel reportPageParameterData = new ReportIndexPageModel()
            {
                ParametersData = dataAccess.GetParameters(organizationId).Select(x => new ParameterDetail()
                {
                    ParameterId = x.Key.Key,
                    ParameterGroupId = x.Key.Value,
                    ParameterName = x.Value
                }).ToList()
            };
            var resourceMgr = new ResourceManager();
            reportPageParameterData.TestersData = dataAccess.GetTesters(organizationId);
            // Every TestResult member except Good becomes a pair of its short value and the
            // resource text looked up by its enum name, so Good is never offered as a result
            // filter.
            reportPageParameterData.ResultData = Enum.GetValues(typeof(TestResult)).Cast<TestResult>().Where(testResult => testResult != TestResult.Good).Select(enumItem => new KeyValuePair<short, string>((short)enumItem, resourceMgr.GetResourceKeyValue(Enum.GetName(typeof(TestResult), enumItem)))).ToList();
            return reportPageParameterData;
        }

        /// <summary>
        /// Gets the first level plant name.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <returns>first level plant name</returns>
        public string GetFirstLevelPlantName(int organizationId, MessageDetail messageDetails)
        {
            var plantName = string.Empty;
            var exceptionString = string.Empty;
            // Stays 0 unless the workflow check or the missing-workflow branch sets an error code,
            // and it becomes the reply's status code on failure.
            var workflowId = (short)0;
            WorkFlowMaster workflow = null;
            try
            {
                // workflowId is passed by reference, so this check can record an error code in it.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref workflowId);

                workflow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workflow == null)
                {
                    // The error code is stored before throwing, so the catch and reply steps
                    // report this specific failure.
                    workflowId = (short)CommonHelper.WorkflowError.WorkflowIdNotExist;
                    throw new FaultException("Provided workflow id not exist.");
                }

                plantName = new Torrador.Healthcare.Spark.Data.Dashboard().GetFirstLevelPlantName(organizationId);
            }
            catch (Exception e)
            {
                // The organization name is null when the failure happens before the workflow
                // lookup succeeds. If logging returns no text, a generic message is used so the
                // failure path still runs.
                exceptionString = ExceptionManager.LogException(e, workflow?.OrganizationName, "DashboardService.GetFirstLevelPlantName");
                if (string.IsNullOrEmpty(exceptionString))
                {
                    exceptionString = Messages.ApplicationData_GetApplicationData;
                }
            }

            // A non-empty exceptionString is the only failure signal. The message is turned
            // around, with source becoming destination, and the status code falls back to NoError
            // when workflowId stayed 0.
            if (!string.IsNullOrEmpty(exceptionString))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = workflowId == 0 ? (short)CommonHelper.WorkflowError.NoError : workflowId;
                messageDetails.ErrorMessage = exceptionString;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when no exception text was recorded.
            return plantName;
        }

        #endregion
    }
}
