/*
 * Builds the view model for one current version of an organization's custom parameter within one
 * category, or returns null when no current version matches. It first gathers the locations of
 * active or inactive test points mapped to the parameter. It passes those locations through
 * GetPlantIdForLocationList and keeps only the ones that also have a location mapping for this
 * category and parameter. It then collects the assigned locations, narrowed by the optional
 * filter. Both lists are attached to the row built from the parameter master, its version and its
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// This method will get the test variable for that particular category and parameter
        /// </summary>
        /// <param name="organizationId">organizationid</param>
        /// <param name="categoryId">categoryId</param>
        /// <param name="parameterId">parameterId</param>
        /// <param name="parameterVersion">parameterVersion</param>
        /// <param name="locationFilterId">locationFilterId</param>
        /// <returns>result</returns>
        public CustomParameterViewModel
            GetTestVariable(int organizationId, int categoryId, int parameterId, int parameterVersion, List<int> locationFilterId)
        {
            // The context is disposed when the method returns, so every query is materialized
            // inside this block.
            using (DataModelContainer context = new DataModelContainer())
            {
                // With lazy loading and proxies off, the returned model holds plain values and no
                // navigation property loads later against the disposed context.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                List<int> assignedLocation;
                // Test points with any status other than Active or Inactive are left out, so their
                // locations never reach the associated-test-point list.
                List<int> plantIds = context.TestPointMaster.Join(
                        context.TestPointCustomParameterMapping,
                        tpm => tpm.TestPointId,
                        tpcp => tpcp.TestPointId,
                        (tpm, tpcp) => new { tpm, tpcp })
                    .Where(h => h.tpcp.ParameterId == parameterId && h.tpm.OrganizationId == organizationId && (h.tpm.Status == (int)TestPointStatus.Active || h.tpm.Status == (int)TestPointStatus.Inactive))
                    .Select(h => h.tpm.LocationId).Distinct().ToList();
                // The result replaces the raw test point locations, and the next query matches
                // mapping locations against it.
                plantIds = this.GetPlantIdForLocationList(organizationId, plantIds);
                // Mapping locations are kept only if they appear in the list returned just above.
                var cleaningVariableLocationIdHasAssociatedTestPoint = context.CustomParameterLocationMapping
                    .Where(ex => ex.OrganizationId == organizationId && ex.CategoryId == categoryId
                            && ex.ParameterId == parameterId && plantIds.Contains(ex.LocationId))
                    .Select(x => x.LocationId).Distinct().ToList();
                
                assignedLocation = new List<int>();
                // A null filter and an empty filter both fall through to the unfiltered query.
                if (locationFilterId != null && locationFilterId.Count() > 0)
                {
                    // No Distinct is applied here, so a location mapped more than once appears
                    // more than once.
                    assignedLocation = context.CustomParameterLocationMapping.Where(ex => ex.OrganizationId == organizationId && ex.CategoryId == categoryId && ex.ParameterId == parameterId && locationFilterId.Contains(ex.LocationId)).Select(cv => cv.LocationId).ToList();
                }
                else
                {
                    assignedLocation = context.CustomParameterLocationMapping.Where(ex => ex.OrganizationId == organizationId && ex.CategoryId == categoryId && ex.ParameterId == parameterId).Select(cv => cv.LocationId).ToList();
                }

                // Each version must equal the requested category, parameter and version number and
                // be current; the category join also checks the organization.
                var customParameterVariableDetails = context.OrganizationCustomParameterMaster.Where(expression => expression.OrganizationId == organizationId).SelectMany(parameter => context.OrganizationCustomParameterVersions.Where(expression => expression.OrganizationId == organizationId && expression.OrganizationCategoryId == parameter.OrganizationCategoryId && expression.ParameterId == parameter.ParameterId && expression.OrganizationCategoryId == categoryId && expression.ParameterId == parameterId && expression.ParameterVersion == parameterVersion && expression.IsCurrent == true), (parameter, version) => new { parameter, version })
                        .SelectMany(x => context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == x.parameter.OrganizationCategoryId && expression.OrganizationId == organizationId), (x, category) => new CustomParameterViewModel()
                        {
                            CategoryId = category.OrganizationCategoryId,
                            CategoryName = category.CategoryName,
                            ParameterId = x.parameter.ParameterId,
                            ParameterName = x.version.ParameterName,
                            ParameterNumericValue = x.version.ParameterNumericValue,
                            Status = x.version.Status,
                            ParameterVersion = x.version.ParameterVersion,
                            AssignedLocation = assignedLocation,
                            CleaningVariableLocationIdHasAssociatedTestPoint = cleaningVariableLocationIdHasAssociatedTestPoint,
                        }).ToList()
                        .FirstOrDefault();
                // FirstOrDefault returns null when nothing matched; when several rows match, only
                // the first one in query order is returned.
                return customParameterVariableDetails;
            }
        }
    }
}
