/*
 * Stores, looks up, updates and deletes WorkFlowMaster records, with each method creating and
 * disposing its own DataModelContainer so no context or tracked entity is shared between calls.
 * Lookups match the string identifier against WorkFlowId converted to text, and the authenticated
 * variants also require IsAuthenticated to be true. A successful authenticated check refreshes
 * LastUsedDate, and the cleanup method deletes records whose LastUsedDate is more than a day old.
 */
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Holds no state, so instances are interchangeable, and entities returned by its methods come
    /// from a context that has already been disposed.
    /// </summary>
    public class WorkflowManager
    {

        /// <summary>
        /// To add the workflow Identifier in to the database
        /// </summary>
        /// <param name="workflowIdentifier"></param>
        public void AddWorkflowIdentifier(WorkFlowMaster workflowIdentifier)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                dataModel.WorkFlowMaster.Add(workflowIdentifier);
                dataModel.SaveChanges();
            }
        }

        /// <summary>
        /// To Update the workflow Identifier by login from authentication
        /// </summary>
        /// <param name="workflowIdentifier"></param>
        public void UpdateWorkflowIdentifier(WorkFlowMaster workflowIdentifier)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // When no record has this WorkFlowId, nothing is saved and no error is raised, so
                // callers cannot tell a missed update from a successful one.
                WorkFlowMaster currentWorkflow = (from workflow in dataModel.WorkFlowMaster
                                                  where workflow.WorkFlowId == workflowIdentifier.WorkFlowId
                                                  select workflow).FirstOrDefault();
                if (currentWorkflow != null)
                {
                    // Only these five fields are copied onto the stored record; any other values
                    // on the passed object are ignored.
                    currentWorkflow.IsAuthenticated = workflowIdentifier.IsAuthenticated;
                    currentWorkflow.LastUsedDate = workflowIdentifier.LastUsedDate;
                    currentWorkflow.OrganizationName = workflowIdentifier.OrganizationName;
                    currentWorkflow.OrganizationId = workflowIdentifier.OrganizationId;
                    currentWorkflow.UserId = workflowIdentifier.UserId;
                    dataModel.SaveChanges();
                }
            }
        }

        /// <summary>
        /// To Check the workflow Identifier exist in workflowMaster table
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public bool CheckWorkflowIdExist(string identifier)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // The match depends on the identifier having the same text form that
                // WorkFlowId.ToString() produces in the query.
                WorkFlowMaster currentWorkflow = dataModel.WorkFlowMaster.FirstOrDefault(expression => expression.WorkFlowId.ToString() == identifier);
                return (null != currentWorkflow) ? true : false;
            }
        }

        /// <summary>
        /// TO Check the workflow Identifier has  beed authenticated or not
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public bool CheckWorkflowIdAuthenticated(string identifier)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // Only authenticated records count here, unlike CheckWorkflowIdExist.
                WorkFlowMaster currentWorkflow = dataModel.WorkFlowMaster.FirstOrDefault(expression => expression.WorkFlowId.ToString() == identifier && expression.IsAuthenticated == true);
                if (null != currentWorkflow)
                {
                    // Checking has a side effect: it stamps the current UTC time, which keeps the
                    // record out of RemoveUnusedWorkflow's deletion window.
                    currentWorkflow.LastUsedDate = DateTime.UtcNow;
                    dataModel.SaveChanges();
                }
                return (null != currentWorkflow) ? true : false;
            }
        }

        /// <summary>
        /// To Get the Current Workflow Details
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public WorkFlowMaster GetWorkflowDetail(string identifier)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // Returns null both when the record is missing and when it exists but is not yet
                // authenticated.
                WorkFlowMaster currentWorkflow = dataModel.WorkFlowMaster.Where(expression => expression.WorkFlowId.ToString() == identifier && expression.IsAuthenticated == true).FirstOrDefault();
                return currentWorkflow;
            }
        }

        /// <summary>
        /// To Get the Non Authenticated Workflow Details
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public WorkFlowMaster GetUnauthenticatedWorkflowDetail(string identifier)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // Ignores IsAuthenticated, so authenticated records are returned here too.
                WorkFlowMaster currentWorkflow = dataModel.WorkFlowMaster.Where(expression => expression.WorkFlowId.ToString() == identifier).FirstOrDefault();
                return currentWorkflow;
            }
        }

        /// <summary>
        /// TO remove the unused workflow
        /// </summary>
        public void RemoveUnusedWorkflow()
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // 1440 minutes is 24 hours; run at 12:00 UTC, this removes records last used
                // before 12:00 UTC the previous day.
                DateTime limitDate = DateTime.UtcNow.AddMinutes(-1440);
                var slowWorkflow =  dataModel.WorkFlowMaster.Where(workflow => workflow.LastUsedDate < limitDate);
                // The query is materialized before any state change, so the loop does not
                // enumerate a live query while saving.
                var currentWorkflows = slowWorkflow.ToList();
                foreach (WorkFlowMaster workflow in currentWorkflows)
                {
                    dataModel.Entry(workflow).State = System.Data.Entity.EntityState.Deleted;
                    // Saving inside the loop commits each deletion separately, so a failure
                    // partway leaves the earlier deletions in place.
                    dataModel.SaveChanges();
                }
            }
        }
    }
}
