/*
 * Creates a new custom parameter for an organization under category 8. It writes a master row, a
 * first version row that carries the name, and optionally one location mapping row per given
 * location. All three share a parameter id one above the highest existing id for that organization
 * and category. Every row is added to one context and written by a single SaveChanges call.
 */
using System;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        #region 'Add Custom Parameter.'
        /// <summary>
        /// Adds a custom parameter variable for an organization.
        /// </summary>
        /// <param name="organizationId">The organization Id.</param>
        /// <param name="variableName">The variable name.</param>
        /// <param name="userId">The userId.</param>
        /// <param name="assignedLocation">The locations the parameter is assigned to.</param>
        public void AddCustomParameter(int organizationId, string variableName, int userId, int[] assignedLocation = null)
        {
            // The context is disposed when this block ends, so every entity must be added and
            // saved inside it.
            using (DataModelContainer db = new DataModelContainer())
            {
                // With lazy loading and proxy creation off, the context tracks plain entity
                // objects.
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                // The query is deferred, so Any and Max below each run their own query against the
                // database.
                var customParameterObj = db.OrganizationCustomParameterMaster.Where(expression => (expression.OrganizationId == organizationId) && (expression.OrganizationCategoryId == 8));
                // The new id is the largest existing ParameterId for this organization in category
                // 8 plus one, or 1 when none exist. For example, existing ids 1, 2 and 5 give 6.
                var maxId = customParameterObj.Any() ? customParameterObj.Max(expression => expression.ParameterId) + 1 : 1;
                OrganizationCustomParameterMaster customMasterObj = new OrganizationCustomParameterMaster();
                OrganizationCustomParameterVersions customVersionObj = new OrganizationCustomParameterVersions();
                customMasterObj.OrganizationId = organizationId;
                customMasterObj.OrganizationCategoryId = 8;
                customMasterObj.ParameterId = maxId;
                customMasterObj.IsApplicable = true;
                customMasterObj.LastEditDate = DateTime.UtcNow;
                customMasterObj.LastEditedBy = userId;
                customMasterObj.CreatedDate = DateTime.Now;
                customMasterObj.CreatedBy = userId;

                customVersionObj.OrganizationId = organizationId;
                customVersionObj.OrganizationCategoryId = 8;
                customVersionObj.ParameterId = maxId;
                // The version row holds the parameter name and starts at version 1, marked as
                // current.
                customVersionObj.ParameterVersion = 1;
                customVersionObj.IsCurrent = true;
                customVersionObj.ParameterName = variableName;
                customVersionObj.CreatedDate = System.DateTime.UtcNow;
                customVersionObj.CreatedBy = userId;
                customVersionObj.Status = (short)1;

                // A null or empty array adds no mappings, and a location id listed twice gets two
                // mapping rows.
                if (assignedLocation != null && assignedLocation.Length > 0)
                {
                    CustomParameterLocationMapping customLocationObj;
                    foreach (int loc in assignedLocation)
                    {
                        customLocationObj = new CustomParameterLocationMapping();
                        customLocationObj.OrganizationId = organizationId;
                        customLocationObj.CategoryId = customMasterObj.OrganizationCategoryId;
                        customLocationObj.ParameterId = maxId;
                        customLocationObj.LocationId = loc;
                        db.CustomParameterLocationMapping.Add(customLocationObj);
                    }
                }

                db.OrganizationCustomParameterMaster.Add(customMasterObj);
                db.OrganizationCustomParameterVersions.Add(customVersionObj);
                // SaveChanges writes the master, version and mapping rows in one transaction, so a
                // failed insert saves none of them.
                db.SaveChanges();
            }
        }
        #endregion
    }
}
