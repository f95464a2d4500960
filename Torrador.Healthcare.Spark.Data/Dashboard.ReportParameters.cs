/*
 * Lists an organization's current custom parameters that are mapped to at least one of the
 * caller's locations, each keyed by category and parameter id with a display label. A database
 * query joins master rows to their current status-1 versions and gathers, for each row, the active
 * top-level locations that have a mapping for it. The caller's location ids are then matched in
 * memory, and a label is built per surviving parameter.
 */
#region libraries

using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;

#endregion

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Dashboard
    {
        /// <summary>
        /// Each result is ((OrganizationCategoryId, ParameterId), label); an empty
        /// LocationPlantArrays matches nothing and yields an empty list.
        /// </summary>
        public List<KeyValuePair<KeyValuePair<int, int>, string>> GetParametersforReports(int organizationId, int[] LocationPlantArrays)
        {
            // The final ToList runs inside this block, so every query and navigation read happens
            // before the context is disposed.
            using (DataModelContainer context = new DataModelContainer())
            {
                var ParameterMasterlist = context.OrganizationCustomParameterMaster.Where(exp => exp.OrganizationId == organizationId);
                var ParameterVersionlist = context.OrganizationCustomParameterVersions.Where(ex => ex.OrganizationId == organizationId && ex.Status == 1 && ex.IsCurrent);
                // Joined on the composite (category, parameter) key, so a master row matching two
                // version rows appears twice; AssignedLocation holds active ParentLocationId 0
                // locations found in that parameter's location mapping.
                var parameterlocation = ParameterMasterlist.Join(ParameterVersionlist,
                                variable => new { variable.OrganizationCategoryId, variable.ParameterId },
                                variableVersion => new { variableVersion.OrganizationCategoryId, variableVersion.ParameterId },
                                (variable, variableVersion) => new
                                {
                                    variable,
                                    AssignedLocation = (context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Common.LocationStatus.Active).SelectMany(location => context.CustomParameterLocationMapping.Where(exp => exp.CategoryId == variableVersion.OrganizationCategoryId &&  exp.ParameterId == variableVersion.ParameterId && exp.OrganizationId == variableVersion.OrganizationId).Select(plant => new { location, plant })).Where(h => h.location.LocationId == h.plant.LocationId)).Select(h => h.location.LocationId).ToList()
                                }).ToList();

                // With LocationPlantArrays {3,7}, AssignedLocation {7,9} is kept while {9} or an
                // empty list is dropped.
                var getFilteredOrgCustomParameters = parameterlocation.Where(x => LocationPlantArrays.Intersect(x.AssignedLocation).Any());

                // The label is the current version's ParameterName, or its ParameterNumericValue
                // as text when the name is null.
                var parameterstring = getFilteredOrgCustomParameters.Select(x => new KeyValuePair<KeyValuePair<int, int>, string>(
                        new KeyValuePair<int, int>(x.variable.OrganizationCategoryId, x.variable.ParameterId),
                            (x.variable.OrganizationCustomParameterVersions.FirstOrDefault(y => y.IsCurrent).ParameterName != null ? x.variable.OrganizationCustomParameterVersions.FirstOrDefault(y => y.IsCurrent).ParameterName : x.variable.OrganizationCustomParameterVersions.FirstOrDefault(y => y.IsCurrent).ParameterNumericValue.ToString())
                        )).ToList();
                return parameterstring;
            }
        }
    }
}
