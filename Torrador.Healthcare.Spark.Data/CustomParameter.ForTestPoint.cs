/*
 * Builds the custom parameters tied to one test point of an organization, limited to those mapped
 * to at least one of the given locations. Two id lists read from the test point mappings filter a
 * query that pairs each master parameter with its current version and its location mappings, and
 * each row then gets its category name by a separate lookup.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// Returns an empty list when locationFilterId is empty, since no location mapping can then
        /// match.
        /// </summary>
        public List<CustomParameterViewModel> GetCustomParameterForTestPoint(int organizationId, int testPointId, List<int> locationFilterId)
        {
            using (var context = new DataModelContainer())
            {
                var usedCategories = context.TestPointCustomParameterMapping
                                            .Where(x => x.OrganizationId == organizationId && x.TestPointId == testPointId)
                                            .Select(x => x.CategoryId).ToList();

                // Category and parameter ids are kept as separate lists, so a master row passes
                // when its category is in one and its parameter in the other, even from different
                // mappings.
                var assignedParameterID = context.TestPointCustomParameterMapping
                                                 .Where(x => x.OrganizationId == organizationId && x.TestPointId == testPointId)
                                                 .Select(x => x.ParameterId).ToList();

                // A parameter mapped to several of the filtered locations yields one joined row
                // per location, and Distinct collapses these since the location is not projected;
                // only IsCurrent versions are taken.
                var customParameters = (from orgCustmParamsMaster in context.OrganizationCustomParameterMaster.Where(x => x.OrganizationId == organizationId && usedCategories.Contains(x.OrganizationCategoryId) && assignedParameterID.Contains(x.ParameterId))
                                        from version in context.OrganizationCustomParameterVersions.Where(expression => expression.OrganizationId == organizationId && expression.OrganizationCategoryId == orgCustmParamsMaster.OrganizationCategoryId && expression.ParameterId == orgCustmParamsMaster.ParameterId && expression.IsCurrent)
                                        join loc in context.CustomParameterLocationMapping.Where(x => locationFilterId.Contains(x.LocationId)) on new { Reg = orgCustmParamsMaster.OrganizationCategoryId, Depot = orgCustmParamsMaster.ParameterId }
                                       equals new { Reg = loc.CategoryId, Depot = loc.ParameterId }
                                        select new CustomParameterViewModel
                                        {
                                            // A version with a null name uses its numeric value as
                                            // text for ParameterName.
                                            CategoryId = version.OrganizationCategoryId,
                                            IsApplicable = orgCustmParamsMaster.IsApplicable,
                                            OrganizationId = organizationId,
                                            ParameterId = version.ParameterId,
                                            ParameterName = version.ParameterName == null ? version.ParameterNumericValue.ToString() : version.ParameterName,
                                            ParameterVersion = (int)version.ParameterVersion
                                        }).Distinct().ToList();
                // Each category's name is read on its own, as SQLite has no APPLY join to select
                // it beside the rows.
                customParameters.ForEach(x => x.CategoryName = context.OrganizationCategoryMaster.Where(y => y.OrganizationCategoryId == x.CategoryId).Select(y => y.CategoryName).FirstOrDefault());

                // CategoryName stays null for rows whose category is absent from the category
                // master.
                return customParameters;
            }
        }
    }
}
