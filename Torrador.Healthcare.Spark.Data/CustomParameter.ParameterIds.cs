using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System.Collections.Generic;
using System.Linq;


namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// Method to get all custom parameter ids for an organization
        /// </summary>
        /// <param name="organizationId">Id of the organization</param>
        /// <returns>Returns custom parameter ids</returns>
        public List<int> GetAllCustomParameterIds(int organizationId)
        {
            // The query is only composed here and must be run by the ToList call before the using
            // block disposes the context it reads from.
            IQueryable<CustomParameterModel> customParameterMaster;
            List<int> customParameterIds;
            // Returns the ids of an organization's custom parameters that have a current,
            // non-deleted version in one of the organization's categories and are not mapped to
            // any non-deleted test point for that version.
            using (DataModelContainer context = new DataModelContainer())
            {
                // The three from clauses act as inner joins, so the ids are not de-duplicated: a
                // parameter yields one row for each matching current version and category row, and
                // a parameter with no such version or category is dropped.
                customParameterMaster = from parameter in context.OrganizationCustomParameterMaster.Where(expression => expression.OrganizationId == organizationId)
                                        from version in context.OrganizationCustomParameterVersions.Where(expression =>
                                        expression.OrganizationId == organizationId &&
                                        expression.OrganizationCategoryId == parameter.OrganizationCategoryId &&
                                        expression.ParameterId == parameter.ParameterId &&
                                        expression.IsCurrent &&
                                        expression.Status != (int)Common.TestStatus.Deleted)
                                        from category in
                                            context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == parameter.OrganizationCategoryId &&
                                                                                   expression.OrganizationId == organizationId)
                                        select new CustomParameterModel
                                        {
                                            // The flag is true only when some mapping row for the
                                            // same organization, category, parameter and this
                                            // version joins to a test point whose status is not
                                            // Deleted. For example, parameter 7 at version 3
                                            // mapped only to a deleted test point joins to
                                            // nothing, so its flag is false.
                                            ParameterId = parameter.ParameterId,
                                            IsAssociatedToTestPlan = context.TestPointCustomParameterMapping.Where(expression => expression.OrganizationId == organizationId &&
                                                                                         expression.CategoryId == parameter.OrganizationCategoryId &&
                                                                                         expression.ParameterId == parameter.ParameterId &&
                                                                                         expression.ParameterVersion == (int)version.ParameterVersion)
                                            .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId &&
                                                                                     expression.Status != (int)Common.TestPointStatus.Deleted),
                                                              testPointParamMapping => testPointParamMapping.TestPointId,
                                                              testPoint => testPoint.TestPointId,
                                                              (testPointParamMapping, testPoint) => testPoint).ToList().Count > 0 ? true : false
                                        };
                // Only parameters whose flag is false are kept, and ToList runs the whole query
                // while the context is still open.
                customParameterIds = customParameterMaster.Where(x => !x.IsAssociatedToTestPlan).Select(x => x.ParameterId).ToList();
            }
            // The list is empty when no parameter meets every condition.
            return customParameterIds;
        }
    }
}
