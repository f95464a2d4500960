/*
 * Builds the list of an organization's custom parameters that a device must sync, limited to
 * parameters edited since its last sync and mapped to locations it handles. One query pairs each
 * changed parameter with its current version and its category. It then attaches the parameter's
 * mapped location ids and keeps only rows that share a location with the given list. The context
 * is disposed on return, so the list is materialized inside the using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Data.SqlClient;
using System.Data;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        public List<CustomParameterViewModel> GetCustomParameterForDevice(int organizationId, DateTime lastSyncTime, List<int> locationsAssignedToLm)
        {
            using (var context = new DataModelContainer())
            {
                // The chained from clauses behave as inner joins, so a parameter with no current
                // version or no matching category is left out, and several current versions yield
                // duplicate rows.
                var query = from parameter in context.OrganizationCustomParameterMaster.Where(expression => expression.OrganizationId == organizationId && expression.LastEditDate > lastSyncTime)
                            from version in context.OrganizationCustomParameterVersions.Where(expression => expression.OrganizationId == organizationId &&
                                                                                                    expression.OrganizationCategoryId == parameter.OrganizationCategoryId &&
                                                                                                     expression.ParameterId == parameter.ParameterId && expression.IsCurrent == true)
                            from category in context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == parameter.OrganizationCategoryId &&
                                                                                    expression.OrganizationId == organizationId)
                            select new CustomParameterViewModel
                            {
                                CategoryId = category.OrganizationCategoryId,
                                ParameterId = parameter.ParameterId,
                                ParameterName = version.ParameterName ?? version.ParameterNumericValue.Value.ToString()
                                ,
                                IsApplicable = parameter.IsApplicable
                                ,
                                AssignedLocation = (from loc in context.EntityLocationMapping.Where(ex => ex.EntityID == parameter.ParameterId && ex.EntityType == (int)LocationMapping.CleaningVariable) select loc.LocationId).ToList()
                            };

                // A parameter with no mapped locations, or an empty location list, never matches,
                // so such rows are dropped.
                return query.Where(ex => ex.AssignedLocation.Intersect(locationsAssignedToLm).Any()).ToList();
            }
        }
    }
}
