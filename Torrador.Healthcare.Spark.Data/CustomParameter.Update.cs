/*
 * Updates one custom parameter of an organization within a single Entity Framework context. It
 * looks up the parameter's current version for the given category and parameter. A rename retires
 * that version and adds a new one, while a status-only change edits the current version in place.
 * Location mappings are then reconciled against the assigned list and everything is saved at once.
 * Finally it reports whether any test point is mapped to the parameter version supplied by the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Data.SqlClient;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// Returns false without saving anything when no current version matches. Otherwise it
        /// saves, then returns true only if test point mappings exist for
        /// customVariableDetails.ParameterVersion, the version the caller sent rather than any
        /// version created here. AssignedLocation and locationFilterId are used in Contains and
        /// Count, so both must be non-null.
        /// </summary>
        public bool UpdateCustomParameter(int organizationId, CustomParameterViewModel customVariableDetails, int userId, List<int> locationFilterId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // With lazy loading and proxies off, entities load as plain objects; they are
                // still tracked, so the edits made to them below are picked up by SaveChanges.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;

                OrganizationCustomParameterVersions newParaVersion = new OrganizationCustomParameterVersions();
                // Stays 0 unless the name changes, which is the only path that builds a new
                // version.
                short newParaVersionValue = 0;

                // Pairs master rows with version rows to find the one current version for this
                // category and parameter. The second SelectMany only requires a matching category
                // row in the same organization and drops it from the result. If several rows
                // match, FirstOrDefault keeps one of them.
                var customParameter = context.OrganizationCustomParameterMaster.Where(x => x.OrganizationId == organizationId)
                                            .SelectMany(x => context.OrganizationCustomParameterVersions, (parameter, version) => new { parameter, version })
                                            .Where(expression => expression.version.OrganizationId == organizationId
                                                                 && expression.version.OrganizationCategoryId == expression.parameter.OrganizationCategoryId
                                                                 && expression.version.ParameterId == expression.parameter.ParameterId
                                                                 && expression.version.IsCurrent == true
                                                                 && expression.version.OrganizationCategoryId == customVariableDetails.CategoryId
                                                                 && expression.version.ParameterId == customVariableDetails.ParameterId)
                                                   .SelectMany(parameter => context.OrganizationCategoryMaster.Where(category => category.OrganizationCategoryId == parameter.parameter.OrganizationCategoryId && category.OrganizationId == organizationId),
                                                            (parameter, category) => new { parameter.parameter, parameter.version })
                                                   .FirstOrDefault();

                if (customParameter == null)
                {
                    return false;
                }

                // The master's edit date and editor are stamped only when the name or the status
                // differs; if neither changed, only the location mappings below are updated.
                if (customParameter.version.ParameterName != customVariableDetails.ParameterName || customParameter.version.Status != customVariableDetails.Status)
                {
                    customParameter.parameter.LastEditDate = DateTime.UtcNow;
                    customParameter.parameter.LastEditedBy = userId;
                    // Renaming keeps history: for example, current version 3 is marked not current
                    // and a new row with version 4 carries the new name and status. The short +
                    // int sum is an int, so it is cast back to short.
                    if (customParameter.version.ParameterName != customVariableDetails.ParameterName)
                    {
                        newParaVersionValue = (short)(customParameter.version.ParameterVersion + 1);
                        customParameter.version.IsCurrent = false;
                        newParaVersion.OrganizationId = customParameter.version.OrganizationId;
                        newParaVersion.OrganizationCategoryId = customParameter.version.OrganizationCategoryId;
                        newParaVersion.ParameterId = customParameter.version.ParameterId;
                        newParaVersion.ParameterVersion = newParaVersionValue;
                        newParaVersion.IsCurrent = true;
                        newParaVersion.ParameterName = customVariableDetails.ParameterName;
                        newParaVersion.CreatedDate = DateTime.UtcNow;
                        newParaVersion.CreatedBy = userId;
                        newParaVersion.Status = customVariableDetails.Status;
                        context.OrganizationCustomParameterVersions.Add(newParaVersion);

                        try
                        {
                            var TPMapping = context.TestPointCustomParameterMapping.Where(ex => ex.OrganizationId == organizationId
                                                                                                && ex.CategoryId == customVariableDetails.CategoryId
                                                                                                && ex.ParameterId == customVariableDetails.ParameterId).
                                                                                   Select(ex => ex).ToList();
                            if (TPMapping != null)
                            {
                                context.TestPointCustomParameterMapping.Where(x => x.ParameterId == customVariableDetails.ParameterId
                                                                                   && x.CategoryId == customVariableDetails.CategoryId).ToList().ForEach(x =>
                                    {
                                    });

                            }
                        }
                        catch (Exception ext)
                        {

                        }


                    }
                    else
                    {
                        // A status-only change rewrites the current version row and keeps its
                        // version number.
                        customParameter.version.Status = customVariableDetails.Status;
                    }
                }

                #region LocationMapping
                // Deletes mapped locations that are no longer assigned, but only those inside
                // locationFilterId, or all of them when that filter is empty. With assigned {1,2},
                // mapped {1,3,4} and filter {3}, only 3 is removed; with an empty filter, 3 and 4
                // are both removed.
                context.CustomParameterLocationMapping.RemoveRange(context.CustomParameterLocationMapping.Where(el => el.OrganizationId == organizationId
                                                                                                         && el.CategoryId == customVariableDetails.CategoryId
                                                                                                         && el.ParameterId == customVariableDetails.ParameterId
                                                                                                         && !customVariableDetails.AssignedLocation.Contains(el.LocationId)
                                                                                                         && (locationFilterId.Contains(el.LocationId) || locationFilterId.Count() == 0)));
                // Finds assigned locations that have no mapping yet. The query reads the database
                // before saving, so it still returns rows marked for removal above, but those all
                // lie outside AssignedLocation and do not change the result. Except also drops
                // duplicates: assigned {1,2,2} against mapped {1,3} gives {2}.
                var locationInDB = customVariableDetails.AssignedLocation.ToList()
                             .Except(context.CustomParameterLocationMapping.Where(el => el.OrganizationId == organizationId
                                                                                    && el.CategoryId == customVariableDetails.CategoryId
                                                                                    && el.ParameterId == customVariableDetails.ParameterId
                                                                          ).Select(ex => (ex.LocationId)).ToList()).ToList();

                if (locationInDB != null && locationInDB.Count > 0)
                {

                    foreach (var location in locationInDB)
                    {
                        // Each missing location gets a new mapping row with the same organization,
                        // category and parameter keys that the removal filter uses.
                        CustomParameterLocationMapping customParameterMapping = new CustomParameterLocationMapping
                        {
                            OrganizationId = organizationId,
                            CategoryId = customVariableDetails.CategoryId,
                            ParameterId = customVariableDetails.ParameterId,
                            LocationId = location
                        };
                        context.CustomParameterLocationMapping.Add(customParameterMapping);
                    }

                }
                #endregion

                // One SaveChanges writes the version changes, the master audit fields and the
                // location mapping changes together.
                context.SaveChanges();

                // Runs after the save and collects the test point ids mapped to the
                // caller-supplied parameter version; the method's result depends only on whether
                // this list is non-empty.
                var mapping = context.TestPointCustomParameterMapping.Where(x => x.OrganizationId == organizationId
                                                                                 && x.CategoryId == customVariableDetails.CategoryId
                                                                                 && x.ParameterId == customVariableDetails.ParameterId
                                                                                 && x.ParameterVersion == customVariableDetails.ParameterVersion
                                                                                 ).Select(y => y.TestPointId).ToList();
                return (mapping.Count) > 0;
            }
        }
    }
}
