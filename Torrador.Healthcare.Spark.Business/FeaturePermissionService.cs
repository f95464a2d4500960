/*
 * Serves role-based feature permissions for an organization. It reads the feature catalogue and a
 * role's stored permission codes, turns them into localized FeaturePermissionMapping flags, and
 * writes edited flags back as codes. Every public method runs the same sequence: set the locale,
 * check the workflow id in messageDetails.Source, load the workflow record (whose OrganizationId
 * and UserId scope all data access), do the work, then turn any failure into a fault. There are
 * two parallel families: one keyed by FeatureGroupKey over FeatureGroup and RolePermissions rows,
 * and one keyed by FeatureId over RoleFeatureViewModel and PermissionMaster rows. The numeric
 * codes are 1 for admin, 3 for read and 0 for no access.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Business.Resources;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    /// <summary>
    /// Implements the feature permission service class
    /// </summary>
    public class FeaturePermissionService : IFeaturePermissionService
    {
        #region Private Variables

        /// <summary>
        /// The model
        /// </summary>
        private FeaturePermissionModel model;
        /// <summary>
        /// The model list
        /// </summary>
        private IList<FeaturePermissionModel> modelList;
        /// <summary>
        /// The feature list
        /// </summary>
        private IList<FeaturePermissionMapping> featureList;

        #endregion

        #region Public Service Methods
        /// <summary>
        /// Gets the feature permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="roleId">The role identifier.</param>
        /// <returns>Gets the feature permissions</returns>
        public FeaturePermissionModel GetFeaturePermissions(MessageDetail messageDetails, short roleId, string language)
        {
            // statusCode starts at 0 and is passed by reference to the workflow check, which can
            // change it. It is set to 604 when the workflow is missing. If it is still 0 when a
            // failure is reported, the fault carries 608 instead.
            short statusCode = 0;
            string exception = string.Empty;
            // workFlow stays null until the lookup succeeds. The generic catch tests it so that
            // the log gets an organization name only when the workflow was actually loaded.
            WorkFlowMaster workFlow = null;

            try
            {
                // The model field is recreated on every call, so no mappings from an earlier
                // request on this instance are carried into this result.
                this.model = new FeaturePermissionModel();
                // The locale is set before anything else, so every GetResourceKeyValue call later
                // in the method runs after it.
                KeyValueExtractor.SetLocaleInformation(language);
                // This runs before the workflow lookup. Any status code it leaves in statusCode is
                // the one reported if a later step fails without setting its own.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                // A missing workflow raises a FaultException, so its message reaches the caller as
                // is and is not sent through ExceptionManager logging.
                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // The catalogue and the role's permission rows are both scoped by the workflow's
                // OrganizationId. OrganizationId.Value throws if the workflow has no organization,
                // and that case ends in the generic catch.
                PermissionFeature permissionFeature = new PermissionFeature();
                List<FeatureGroup> groups = permissionFeature.GetFeatures();
                List<RolePermissions> rolePermissions = permissionFeature.GetRolePermission(workFlow.OrganizationId.Value, roleId);
                // The organization's role list is loaded only to confirm that roleId belongs to
                // this organization and to copy the role's name and creator.
                List<OrganizationRolesViewModel> organizationRoles = new OrganizationRole().GetOrganizationRoles(workFlow.OrganizationId.Value);
                OrganizationRolesViewModel organizationRoleData = null;

                this.model.OrganizationId = workFlow.OrganizationId.Value;

                // A null or empty role list leaves organizationRoleData null, which leads to the
                // "Role detail not found" branch below.
                if (organizationRoles != null && organizationRoles.Count > 0)
                {
                    // Find returns the first role whose RoleId equals roleId, or null when none
                    // match.
                    organizationRoleData = organizationRoles.Find(expression => expression.RoleId == roleId);
                }

                if (organizationRoleData != null)
                {
                    this.model.RoleId = roleId;
                    this.model.RoleName = organizationRoleData.RoleName;
                    this.model.CreatedBy = organizationRoleData.CreatedBy;
                    this.model.FeaturePermissions = new List<FeaturePermissionMapping>();

                    RolePermissions rolePermission = null;
                    FeaturePermissionMapping featurePermission = null;
                    ResourceManager resource = new ResourceManager();
                    // One mapping is appended per catalogue group, in catalogue order, whether or
                    // not the role has a stored row for that group. Groups without a row still get
                    // an entry, left at the mapping's default values.
                    foreach (FeatureGroup group in groups)
                    {
                        featurePermission = new FeaturePermissionMapping();
                        // Rows are matched by FeatureGroupKey. If several rows share a key, only
                        // the first one found is used.
                        rolePermission = rolePermissions.Find(expression => expression.FeatureGroupKey == group.FeatureGroupKey);
                        if (rolePermission != null)
                        {
                            featurePermission.FeatureId = group.Id;
                            featurePermission.FeatureName = resource.GetResourceKeyValue(group.FeatureKey);
                            featurePermission.FeatureGroupKey = group.FeatureGroupKey;
                            featurePermission.FeatureType = group.PermissionType;
                            // All three flags are cleared before one is set, so at most one ends
                            // up true. A stored code other than 1, 0 or 3 leaves all three false.
                            featurePermission.IsAdminAccess = false;
                            featurePermission.IsNoAccess = false;
                            featurePermission.IsReadAccess = false;
                            // Example: a stored Permission of 3 skips the first two branches and
                            // sets only IsReadAccess. A stored 1 sets only IsAdminAccess.
                            if (rolePermission.Permission == 1)
                            {
                                featurePermission.IsAdminAccess = true;
                            }
                            else if (rolePermission.Permission == 0)
                            {
                                featurePermission.IsNoAccess = true;
                            }
                            else if (rolePermission.Permission == 3)
                            {
                                featurePermission.IsReadAccess = true;
                            }
                        }

                        this.model.FeaturePermissions.Add(featurePermission);
                    }
                }
                else
                {
                    // This is a plain Exception, not a FaultException, so it is logged through
                    // ExceptionManager and reported with 608, unless the workflow check already
                    // put a code into statusCode.
                    throw new Exception("Role detail not found");
                }
            }
            catch (FaultException faultex)
            {
                // A FaultException's message becomes the error text directly, with no logging.
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                // The string returned by LogException becomes the error text. The organization
                // name is passed only when the workflow was loaded before the failure.
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetFeaturePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    // This is the fallback text when logging returns nothing, so the check below
                    // always sees a non-empty message after any caught exception.
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            // A non-empty exception string is the single failure signal. The throw sits outside
            // the try block, so the catch clauses above never see it.
            if (!string.IsNullOrEmpty(exception))
            {
                // The caller's MessageDetail object is changed in place. Its original Source moves
                // to Destination, and Source becomes the fixed web-app identifier before the
                // object is sent back as the fault body.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // Example: a missing workflow gives 604. A missing role with statusCode still 0
                // gives 608.
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                // The fault goes out as HTTP 400 with the rewritten messageDetails as its detail.
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // The object returned is the same one held in the model field, so a later call on this
            // instance replaces the field but not the caller's reference.
            return this.model;
        }

        /// <summary>
        /// Gets the new feature permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="roleId">The role identifier.</param>
        /// <param name="language">The language.</param>
        /// <returns>Gets the feature permissions</returns>
        public FeaturePermissionModel GetNewFeaturePermissions(MessageDetail messageDetails, short roleId, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;

            try
            {
                this.model = new FeaturePermissionModel();
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // The workflow record supplies the organization for every query below. Without it
                // the method stops with 604.
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                PermissionFeature permissionFeature = new PermissionFeature();
                // This is the FeatureId-based catalogue, paired below with PermissionMaster rows
                // rather than the group-keyed RolePermissions used by GetFeaturePermissions.
                List<RoleFeatureViewModel> groups = permissionFeature.GetRoleFeatures();
                List<PermissionMaster> rolePermissions = permissionFeature.GetRoleFeaturePermission(workFlow.OrganizationId.Value, roleId);
                List<OrganizationRolesViewModel> organizationRoles = new OrganizationRole().GetOrganizationRoles(workFlow.OrganizationId.Value);
                OrganizationRolesViewModel organizationRoleData = null;

                this.model.OrganizationId = workFlow.OrganizationId.Value;

                // As in GetFeaturePermissions, the role must appear in the organization's role
                // list. Otherwise the method ends with "Role detail not found".
                if (organizationRoles != null && organizationRoles.Count > 0)
                {
                    organizationRoleData = organizationRoles.Find(expression => expression.RoleId == roleId);
                }

                if (organizationRoleData != null)
                {
                    this.model.RoleId = roleId;
                    this.model.RoleName = organizationRoleData.RoleName;
                    this.model.CreatedBy = organizationRoleData.CreatedBy;
                    this.model.FeaturePermissions = new List<FeaturePermissionMapping>();

                    PermissionMaster rolePermission = null;
                    FeaturePermissionMapping featurePermission = null;
                    ResourceManager resource = new ResourceManager();
                    // One mapping is appended per catalogue feature, in catalogue order. Features
                    // with no stored row are still added, with default values.
                    foreach (RoleFeatureViewModel group in groups)
                    {
                        featurePermission = new FeaturePermissionMapping();
                        // Rows are matched on FeatureId here, not on group key. The first matching
                        // row is used.
                        rolePermission = rolePermissions.Find(expression => expression.FeatureId == group.FeatureId);
                        if (rolePermission != null)
                        {
                            // FeatureGroupId is narrowed to short to fit FeatureGroupKey, so each
                            // mapping still records which group its feature belongs to.
                            featurePermission.FeatureGroupKey = (short)group.FeatureGroupId;
                            featurePermission.FeatureId = group.FeatureId;
                            // Features 4, 7 and 14 take fixed resource keys in place of their own
                            // FeatureName. Every other feature uses its FeatureName as the
                            // resource key. Example: FeatureId 7 resolves the text for
                            // "ReportDashboard_Results".
                            if (group.FeatureId == 4)
                            {
                                featurePermission.FeatureName = resource.GetResourceKeyValue("CapaComment_Text");
                            }
                            else if (group.FeatureId == 7)
                            {
                                featurePermission.FeatureName = resource.GetResourceKeyValue("ReportDashboard_Results");
                            }
                            else if (group.FeatureId == 14)
                            {
                                featurePermission.FeatureName = resource.GetResourceKeyValue("CTLuminometerDetailAdd");
                            }
                            else
                            {
                                featurePermission.FeatureName = resource.GetResourceKeyValue(group.FeatureName);
                            }

                            // This uses the same code-to-flag translation as the group-based path.
                            // FeatureType and FeatureGroupName are not filled in here.
                            featurePermission.IsAdminAccess = false;
                            featurePermission.IsNoAccess = false;
                            featurePermission.IsReadAccess = false;
                            // Codes 1, 0 and 3 map to admin, none and read. Any other code leaves
                            // every flag false.
                            if (rolePermission.Permission == 1)
                            {
                                featurePermission.IsAdminAccess = true;
                            }
                            else if (rolePermission.Permission == 0)
                            {
                                featurePermission.IsNoAccess = true;
                            }
                            else if (rolePermission.Permission == 3)
                            {
                                featurePermission.IsReadAccess = true;
                            }
                        }

                        this.model.FeaturePermissions.Add(featurePermission);
                    }
                }
                else
                {
                    // A role not in the organization ends in the generic catch, and so in a logged
                    // 608 fault unless statusCode was already set.
                    throw new Exception("Role detail not found");
                }
            }
            catch (FaultException faultex)
            {
                // Workflow faults skip logging and report their own message and code.
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetFeaturePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            // Failures are reported the same way as in GetFeaturePermissions: messageDetails is
            // rewritten and thrown as HTTP 400.
            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return this.model;
        }

        /// <summary>
        /// Updates the permissions for role.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="model">The model.</param>
        /// <returns>updates permissions</returns>
        public bool UpdatePermissionsForRole(MessageDetail messageDetails, FeaturePermissionModel model, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;
            // isUpdated stays false unless the write below completes. A false return therefore
            // means no write was attempted, not that a write failed.
            bool isUpdated = false;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // A null model or null FeaturePermissions skips the update entirely and returns
                // false without raising a fault.
                if (model != null && model.FeaturePermissions != null)
                {
                    PermissionFeature permissionFeature = new PermissionFeature();
                    // The role's current rows are loaded and edited in place. Rows the request
                    // does not mention keep their stored codes when the whole list is written
                    // back.
                    List<RolePermissions> rolePermissions = permissionFeature.GetRolePermission(workFlow.OrganizationId.Value, model.RoleId);
                    // For each requested mapping, every stored row with the same FeatureGroupKey
                    // is updated. If the request lists the same key twice, the later mapping wins.
                    foreach (FeaturePermissionMapping feature in model.FeaturePermissions)
                    {
                        foreach (RolePermissions permission in rolePermissions)
                        {
                            if (permission.FeatureGroupKey == feature.FeatureGroupKey)
                            {
                                // Priority is admin, then read, then none. A mapping with both
                                // IsAdminAccess and IsReadAccess true stores 1. A mapping with no
                                // flag set leaves the stored code unchanged.
                                if (feature.IsAdminAccess)
                                {
                                    permission.Permission = 1;
                                }
                                else if (feature.IsReadAccess)
                                {
                                    permission.Permission = 3;
                                }
                                else if (feature.IsNoAccess)
                                {
                                    permission.Permission = 0;
                                }
                            }
                        }
                    }

                    // The full row list is written in one call, tagged with the workflow's UserId.
                    // UserId.Value throws if the workflow has none, and that is reported through
                    // the generic catch.
                    permissionFeature.UpdatePermission(rolePermissions, workFlow.OrganizationId.Value, model.RoleId, workFlow.UserId.Value);
                    // This is set only after UpdatePermission returns without throwing.
                    isUpdated = true;
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                // Write failures are logged under their own method label. The text falls back to
                // the same feature-permission message the read methods use.
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.UpdatePermissionForRole");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isUpdated;
        }

        /// <summary>
        /// Gets the feature permission models.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationroleList">The organization role list.</param>
        /// <param name="language">The language</param>
        /// <returns>Gets the feature permission models</returns>
        public IList<FeaturePermissionModel> GetFeaturePermissionModels(MessageDetail messageDetails, IList<OrganizationRolesModel> organizationroleList, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;

            try
            {
                // The locale is set first so that the catalogue names resolved for every role use
                // the requested language.
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                PermissionFeature permissionFeature = new PermissionFeature();
                // The catalogue is loaded once and reused for every role in the list. Only the
                // permission rows are queried per role.
                List<FeatureGroup> groups = permissionFeature.GetFeatures();
                // The list field is replaced on each call, so the result never includes roles from
                // an earlier call.
                this.modelList = new List<FeaturePermissionModel>();
                // A null organizationroleList throws when enumerated and is reported as a 608
                // fault. An empty list returns an empty result.
                foreach (OrganizationRolesModel organizationRoleData in organizationroleList)
                {
                    // A fresh model is created per role, so each list entry is a distinct object
                    // even though each passes through the shared model field.
                    this.model = new FeaturePermissionModel();
                    // One permission query is made per role, using the RoleId supplied by the
                    // caller rather than one checked against the organization's role list.
                    List<RolePermissions> rolePermissions = permissionFeature.GetRolePermission(workFlow.OrganizationId.Value, organizationRoleData.RoleId);
                    this.model.OrganizationId = workFlow.OrganizationId.Value;
                    if (organizationRoleData != null)
                    {
                        this.model.RoleId = organizationRoleData.RoleId;
                        this.model.RoleName = organizationRoleData.RoleName;
                        this.model.CreatedBy = organizationRoleData.CreatedBy;
                        this.model.FeaturePermissions = new List<FeaturePermissionMapping>();

                        RolePermissions rolePermission = null;
                        FeaturePermissionMapping featurePermission = null;
                        ResourceManager resource = new ResourceManager();
                        // Each role gets one mapping per catalogue group, in catalogue order,
                        // built exactly as in GetFeaturePermissions.
                        foreach (FeatureGroup group in groups)
                        {
                            featurePermission = new FeaturePermissionMapping();
                            // The first stored row with the group's FeatureGroupKey is used.
                            // Groups without a row keep a default mapping.
                            rolePermission = rolePermissions.Find(expression => expression.FeatureGroupKey == group.FeatureGroupKey);
                            if (rolePermission != null)
                            {
                                featurePermission.FeatureId = group.Id;
                                featurePermission.FeatureName = resource.GetResourceKeyValue(group.FeatureKey);
                                featurePermission.FeatureGroupKey = group.FeatureGroupKey;
                                featurePermission.FeatureType = group.PermissionType;
                                featurePermission.IsAdminAccess = false;
                                featurePermission.IsNoAccess = false;
                                featurePermission.IsReadAccess = false;
                                if (rolePermission.Permission == 1)
                                {
                                    featurePermission.IsAdminAccess = true;
                                }
                                else if (rolePermission.Permission == 0)
                                {
                                    featurePermission.IsNoAccess = true;
                                }
                                else if (rolePermission.Permission == 3)
                                {
                                    featurePermission.IsReadAccess = true;
                                }
                            }

                            this.model.FeaturePermissions.Add(featurePermission);
                        }
                    }
                    else
                    {
                        // One failing role aborts the whole call. No partial list is returned,
                        // because the fault is thrown instead.
                        throw new Exception("Role detail not found");
                    }

                    // Each model is added only after all its mappings are filled, so list order
                    // follows organizationroleList.
                    this.modelList.Add(this.model);
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetFeaturePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // The returned list is the instance's modelList field itself.
            return this.modelList;
        }

        /// <summary>
        /// Gets the role feature permission models.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationroleList">The organization role list.</param>
        /// <param name="language">The language.</param>
        /// <returns>feture</returns>
        public IList<FeaturePermissionModel> GetRoleFeaturePermissionModels(MessageDetail messageDetails, IList<OrganizationRolesModel> organizationroleList, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                PermissionFeature permissionFeature = new PermissionFeature();
                // This loads the FeatureId-based catalogue once for all roles. Each role's
                // PermissionMaster rows are fetched inside the loop.
                List<RoleFeatureViewModel> groups = permissionFeature.GetRoleFeatures();
                this.modelList = new List<FeaturePermissionModel>();
                foreach (OrganizationRolesModel organizationRoleData in organizationroleList)
                {
                    this.model = new FeaturePermissionModel();
                    // Each role's rows are queried within the workflow's organization, using the
                    // RoleId taken from the caller's list.
                    List<PermissionMaster> rolePermissions = permissionFeature.GetRoleFeaturePermission(workFlow.OrganizationId.Value, organizationRoleData.RoleId);
                    this.model.OrganizationId = workFlow.OrganizationId.Value;
                    if (organizationRoleData != null)
                    {
                        this.model.RoleId = organizationRoleData.RoleId;
                        this.model.RoleName = organizationRoleData.RoleName;
                        this.model.CreatedBy = organizationRoleData.CreatedBy;
                        this.model.FeaturePermissions = new List<FeaturePermissionMapping>();

                        PermissionMaster rolePermission = null;
                        FeaturePermissionMapping featurePermission = null;
                        ResourceManager resource = new ResourceManager();
                        foreach (RoleFeatureViewModel group in groups)
                        {
                            featurePermission = new FeaturePermissionMapping();
                            // Matching is by FeatureId. The first stored row for the feature
                            // decides its flags.
                            rolePermission = rolePermissions.Find(expression => expression.FeatureId == group.FeatureId);
                            if (rolePermission != null)
                            {
                                featurePermission.FeatureGroupKey = (short)group.FeatureGroupId;
                                // Unlike GetNewFeaturePermissions, this path also resolves the
                                // group name through the resource lookup, so the mapping carries
                                // localized text for both the group and the feature.
                                featurePermission.FeatureGroupName = resource.GetResourceKeyValue(group.FeatureGroupName);
                                featurePermission.FeatureId = group.FeatureId;
                                // The same three feature ids, 4, 7 and 14, use fixed resource
                                // keys. All others resolve their own FeatureName.
                                if (group.FeatureId == 4)
                                {
                                    featurePermission.FeatureName = resource.GetResourceKeyValue("CapaComment_Text");
                                }
                                else if (group.FeatureId == 7)
                                {
                                    featurePermission.FeatureName = resource.GetResourceKeyValue("ReportDashboard_Results");
                                }
                                else if(group.FeatureId == 14)
                                {
                                    featurePermission.FeatureName = resource.GetResourceKeyValue("CTLuminometerDetailAdd");
                                }
                                else
                                {
                                    featurePermission.FeatureName = resource.GetResourceKeyValue(group.FeatureName);
                                }
                                
                                featurePermission.IsAdminAccess = false;
                                featurePermission.IsNoAccess = false;
                                featurePermission.IsReadAccess = false;
                                // Code 1 sets admin, 0 sets no access, and 3 sets read. Other
                                // codes leave all three flags false.
                                if (rolePermission.Permission == 1)
                                {
                                    featurePermission.IsAdminAccess = true;
                                }
                                else if (rolePermission.Permission == 0)
                                {
                                    featurePermission.IsNoAccess = true;
                                }
                                else if (rolePermission.Permission == 3)
                                {
                                    featurePermission.IsReadAccess = true;
                                }
                            }

                            this.model.FeaturePermissions.Add(featurePermission);
                        }
                    }
                    else
                    {
                        throw new Exception("Role detail not found");
                    }

                    // Roles are appended in the caller's order, one model each.
                    this.modelList.Add(this.model);
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetFeaturePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return this.modelList;
        }

        /// <summary>
        /// Updates the permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="models">The models.</param>
        /// <param name="language">The language</param>
        /// <returns>Updated the permissions</returns>
        public bool UpdatePermissions(MessageDetail messageDetails, IList<FeaturePermissionModel> models, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;
            bool isUpdated = false;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // A null list returns false with no fault. A non-null list returns true even when
                // it is empty or every entry is skipped.
                if (models != null)
                {
                    foreach (FeaturePermissionModel model in models)
                    {
                        // Entries that are null, or that have null FeaturePermissions, are skipped
                        // silently. The remaining entries are still processed.
                        if (model != null && model.FeaturePermissions != null)
                        {
                            // Each model is handled on its own: its role's rows are loaded, edited
                            // and written before the next model. A failure partway through leaves
                            // earlier roles already written.
                            PermissionFeature permissionFeature = new PermissionFeature();
                            List<RolePermissions> rolePermissions = permissionFeature.GetRolePermission(workFlow.OrganizationId.Value, model.RoleId);
                            foreach (FeaturePermissionMapping feature in model.FeaturePermissions)
                            {
                                foreach (RolePermissions permission in rolePermissions)
                                {
                                    // Rows are matched by FeatureGroupKey. Every matching row
                                    // takes the requested code, and later mappings with the same
                                    // key overwrite earlier ones.
                                    if (permission.FeatureGroupKey == feature.FeatureGroupKey)
                                    {
                                        // Example: IsReadAccess true with IsAdminAccess false
                                        // stores 3. All three flags false leaves the stored code
                                        // as it was.
                                        if (feature.IsAdminAccess)
                                        {
                                            permission.Permission = 1;
                                        }
                                        else if (feature.IsReadAccess)
                                        {
                                            permission.Permission = 3;
                                        }
                                        else if (feature.IsNoAccess)
                                        {
                                            permission.Permission = 0;
                                        }
                                    }
                                }
                            }

                            // The role's full row list is written back with the workflow's UserId,
                            // including rows the request did not touch.
                            permissionFeature.UpdatePermission(rolePermissions, workFlow.OrganizationId.Value, model.RoleId, workFlow.UserId.Value);
                        }
                    }

                    // This is set once after the loop, so it does not report how many roles were
                    // actually written.
                    isUpdated = true;
                }
                else
                {
                    isUpdated = false;
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.UpdatePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isUpdated;
        }

        /// <summary>
        /// Updates the Role Permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="models">The models.</param>
        /// <param name="language">The language</param>
        /// <returns>Updated the permissions</returns>
        public bool UpdateRolePermissions(MessageDetail messageDetails, IList<FeaturePermissionModel> models, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;
            bool isUpdated = false;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // The list starts empty and is replaced per model by that role's stored rows. It
                // is never shared between roles.
                List<PermissionMaster> rolePermissions = new List<PermissionMaster>();
                if (models != null)
                {
                    foreach (FeaturePermissionModel model in models)
                    {
                        if (model != null && model.FeaturePermissions != null)
                        {
                            PermissionFeature permissionFeature = new PermissionFeature();
                            // The role's PermissionMaster rows are matched by FeatureId, unlike
                            // UpdatePermissions, which matches by group key.
                            rolePermissions = permissionFeature.GetRoleFeaturePermission(workFlow.OrganizationId.Value, model.RoleId);
                            // The codes for features 6 and 7 are captured before any edit. The
                            // loop below changes these same row objects, so the snapshot must come
                            // first. Rows for both features must exist; if Find returns null,
                            // reading Permission throws and the call ends in the generic catch.
                            var reportDashboard = rolePermissions.Find(ex => ex.FeatureId == 6).Permission;
                            var reportResults = rolePermissions.Find(ex => ex.FeatureId == 7).Permission;
                            foreach (FeaturePermissionMapping feature in model.FeaturePermissions)
                            {
                                foreach (PermissionMaster permission in rolePermissions)
                                {
                                    // Every stored row whose FeatureId equals the mapping's
                                    // FeatureId takes the requested code. With duplicate ids in
                                    // the request, the last mapping wins.
                                    if (permission.FeatureId == feature.FeatureId)
                                    {
                                        // Admin takes precedence over read, and read over none. A
                                        // mapping with no flag set leaves the stored code
                                        // unchanged.
                                        if (feature.IsAdminAccess)
                                        {
                                            permission.Permission = 1;
                                        }
                                        else if (feature.IsReadAccess)
                                        {
                                            permission.Permission = 3;
                                        }
                                        else if (feature.IsNoAccess)
                                        {
                                            permission.Permission = 0;
                                        }
                                    }
                                }
                            }
                            // These are read after the edits, so they hold the codes that will be
                            // stored for features 6 and 7.
                            var reportDashboardPermission = rolePermissions.Find(ex => ex.FeatureId == 6).Permission;
                            var reportResultsPermission = rolePermissions.Find(ex => ex.FeatureId == 7).Permission;
                            // The rows are written before the reports-page update, so that update
                            // runs only after the role's main permissions have been stored.
                            permissionFeature.UpdateRolePermission(rolePermissions, workFlow.OrganizationId.Value, model.RoleId, workFlow.UserId.Value);
                            // Example: feature 6 was stored as 3 and the request sets
                            // IsAdminAccess, giving 1. Because 1 differs from 3,
                            // UpdatePermissionForReportsPage receives the new codes for 6 and 7.
                            // If neither code changed, that call is skipped.
                            if (reportDashboardPermission != reportDashboard || reportResultsPermission != reportResults)
                            {
                                permissionFeature.UpdatePermissionForReportsPage(reportDashboardPermission, reportResultsPermission, workFlow.OrganizationId.Value, model.RoleId);
                            }
                        }
                    }
                    // This is true whenever a non-null list was supplied, including when every
                    // model was skipped.
                    isUpdated = true;
                }
                else
                {
                    isUpdated = false;
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                // Failures here are logged under the UpdatePermissions label and reported with the
                // same fallback text.
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.UpdatePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return isUpdated;
        }

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language</param>
        /// <returns>Gets the Features</returns>
        public IList<FeaturePermissionMapping> GetFeatures(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // The catalogue is listed without any role data, so no access flag is set on the
                // mappings returned.
                ResourceManager rm = new ResourceManager();
                // The featureList field is replaced on each call, so the result contains only this
                // call's catalogue.
                this.featureList = new List<FeaturePermissionMapping>();
                List<FeatureGroup> feature = new PermissionFeature().GetFeatures();
                FeaturePermissionMapping featurePermission = null;
                // Each catalogue group yields one mapping, in catalogue order, carrying its id,
                // localized name, group key and permission type.
                foreach (FeatureGroup group in feature)
                {
                    featurePermission = new FeaturePermissionMapping();
                    featurePermission.FeatureId = group.Id;
                    // FeatureKey is resolved through the resource lookup after the locale was set
                    // at the start of the method.
                    featurePermission.FeatureName = rm.GetResourceKeyValue(group.FeatureKey);
                    featurePermission.FeatureGroupKey = group.FeatureGroupKey;
                    featurePermission.FeatureType = group.PermissionType;
                    this.featureList.Add(featurePermission);
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetFeaturePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return this.featureList;
        }

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language</param>
        /// <returns>Gets the Features</returns>
        public IList<FeaturePermissionMapping> GetRoleFeaturesList(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                ResourceManager rm = new ResourceManager();
                this.featureList = new List<FeaturePermissionMapping>();
                // This lists the FeatureId-based catalogue. It gives the same features the
                // role-based methods fill flags for, but without flags.
                List<RoleFeatureViewModel> feature = new PermissionFeature().GetRoleFeatures();
                FeaturePermissionMapping featurePermission = null;
                foreach (RoleFeatureViewModel group in feature)
                {
                    featurePermission = new FeaturePermissionMapping();
                    featurePermission.FeatureId = group.FeatureId;
                    // The same three feature ids, 4, 7 and 14, take fixed resource keys. Every
                    // other feature resolves its own FeatureName.
                    if (group.FeatureId == 4)
                    {
                        featurePermission.FeatureName = rm.GetResourceKeyValue("CapaComment_Text");
                    }
                    else if (group.FeatureId == 7)
                    {
                        featurePermission.FeatureName = rm.GetResourceKeyValue("ReportDashboard_Results");
                    }
                    else if (group.FeatureId == 14)
                    {
                        featurePermission.FeatureName = rm.GetResourceKeyValue("CTLuminometerDetailAdd");
                    }
                    else
                    {
                        featurePermission.FeatureName = rm.GetResourceKeyValue(group.FeatureName);
                    }

                    // The group id is narrowed to short for FeatureGroupKey, and the group name is
                    // localized on the next line.
                    featurePermission.FeatureGroupKey = (short)group.FeatureGroupId;
                    // The group name goes through the same resource lookup, so both names follow
                    // the locale set at the start.
                    featurePermission.FeatureGroupName = rm.GetResourceKeyValue(group.FeatureGroupName);
                    this.featureList.Add(featurePermission);
                }
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetFeaturePermissions");
                if (string.IsNullOrEmpty(exception))
                {
                    exception = Messages.FeaturePermission_GetFeaturePermission;
                }
            }

            if (!string.IsNullOrEmpty(exception))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exception;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return this.featureList;
        }

        /// <summary>
        /// Gets the application installation date.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>Gets the application installation date.</returns>
        public DateTime GetApplicationInstallationDate(MessageDetail messageDetails, string language)
        {
            short statusCode = 0;
            string exception = string.Empty;
            WorkFlowMaster workFlow = null;
            // This is the default DateTime value. It is returned only when the lookup succeeds,
            // since every failure path throws.
            DateTime installationDate = new DateTime();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // The install date is read only after the workflow check passes. It does not
                // depend on the workflow's organization.
                installationDate = new PermissionFeature().GetApplicationInstallDate();
            }
            catch (FaultException faultex)
            {
                exception = faultex.Message;
            }
            catch (Exception ex)
            {
                exception = ExceptionManager.LogException(ex, workFlow != null ? workFlow.OrganizationName : null, "FeaturePermissionService.GetApplicationInstallationDate");
                if (string.IsNullOrEmpty(exception))
                {
                    // The fallback here is the generic message rather than the feature-permission
                    // one.
                    exception = Messages.GenericExceptionMessage;
                }
            }

            // Unlike the other methods, this throws a plain FaultException carrying only the
            // message. messageDetails is left unchanged and no status code is reported.
            if (!string.IsNullOrEmpty(exception))
            {
                throw new FaultException(exception);
            }

            return installationDate;
        }

        #endregion
    }
}
