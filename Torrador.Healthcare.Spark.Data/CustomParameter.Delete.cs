/*
 * Deletes a batch of custom parameters for one organization. For each category and parameter pair
 * it removes that pair's location mappings and saves. It then flags the parameter master row as
 * not applicable and sets status 3 on its current version, recording the user and UTC time. The
 * master and version edits are written together by one final save on the shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Entities;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        public void DeleteCustomParameter(int organizationId, List<CustomParameterViewModel> lstDeleteCustomVariable, int userID)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                for (int i = 0; i < lstDeleteCustomVariable.Count; i++)
                {
                    int categoryId = lstDeleteCustomVariable[i].CategoryId;
                    int parameterId = lstDeleteCustomVariable[i].ParameterId;

                    // Joins the organization's master row to its current version for this exact
                    // pair. The category join only requires a matching category row; the result
                    // carries just the parameter and version, taking the first match.
                    var parameters = context.OrganizationCustomParameterMaster.Where(parameter => parameter.OrganizationId == organizationId)
                    .SelectMany(parameter => context.OrganizationCustomParameterVersions
                    .Where(expression => expression.OrganizationId == organizationId && expression.OrganizationCategoryId == parameter.OrganizationCategoryId && expression.ParameterId == parameter.ParameterId && expression.IsCurrent && expression.OrganizationCategoryId == categoryId && expression.ParameterId == parameterId)
                    .Select(expression => new { parameter, version = expression })).SelectMany(t => context.OrganizationCategoryMaster.Where(category => category.OrganizationCategoryId == t.parameter.OrganizationCategoryId && category.OrganizationId == organizationId)
                    .Select(category => new { parameter = t.parameter, version = t.version }))
                    .FirstOrDefault();
                    // Gathers the location ids mapped to this pair, which the removal below then
                    // filters on.
                    var assignedLocation = context.CustomParameterLocationMapping.Where(el => el.OrganizationId == organizationId && el.ParameterId == parameterId && el.CategoryId == categoryId).Select(el => el.LocationId).ToList();
                    context.CustomParameterLocationMapping.RemoveRange(context.CustomParameterLocationMapping.Where
                                                                        (el => el.OrganizationId == organizationId && el.ParameterId == parameterId && el.CategoryId == categoryId &&
                                                                        assignedLocation.Contains(el.LocationId)));
                    // Mapping deletions are committed per pair, ahead of the master and version
                    // updates.
                    context.SaveChanges();
                    parameters.parameter.LastEditDate = DateTime.UtcNow;
                    parameters.parameter.LastEditedBy = userID;
                    parameters.parameter.IsApplicable = false;
                    parameters.version.Status = 3;
                    // Marking both entries Modified makes the final save write every column of
                    // these rows.
                    context.Entry(parameters.parameter).State = System.Data.Entity.EntityState.Modified;
                    context.Entry(parameters.version).State = System.Data.Entity.EntityState.Modified;
                }
                // One save persists the master and version edits for all pairs together.
                context.SaveChanges();
            }
        }
    }
}
