/*
 * Checks whether renaming an organization's test method would clash with another test method's
 * current name at a location, and looks up a location's name. Each method opens its own
 * DataModelContainer and disposes it before returning, so the two can be called in any order.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        public bool CheckTestTypeExist(int organizationId, int testMethodId, string testMethodName, int locationId)
        {
            // Stays false when the test method has no current version or its name is unchanged.
            bool isEdit = false;
            using (var context = new DataModelContainer())
            {
                // Joins the master rows to their current versions and takes the first one, without
                // filtering on location or the deleted flag.
                var testMethodMaster = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testMethodId).
                                                                            SelectMany(orgTestMethodMaster => context.OrganizationTestMethodVersions.Where(expression =>
                                                                            expression.OrganizationId == organizationId && expression.TestMethodId == orgTestMethodMaster.TestMethodId &&
                                                                            expression.IsCurrent == true), (orgTestMethodMaster, testMethodVersion) => testMethodVersion).FirstOrDefault();

                // The comparison ignores case, so renaming "ph" to "PH" counts as unchanged and
                // skips the clash search.
                if (testMethodMaster != null && !string.Equals(testMethodMaster.TestMethodName, testMethodName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only non-deleted masters at the given location are searched, and the method
                    // being renamed is not excluded.
                    isEdit = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId
                                                       && expression.LocationId == locationId && expression.IsDeleted != true)
                                                       .SelectMany(orgTestMethodMaster => context.OrganizationTestMethodVersions.Where(expression =>
                                                        expression.OrganizationId == organizationId && expression.TestMethodId == orgTestMethodMaster.TestMethodId &&
                                                        expression.TestMethodName == testMethodName
                                                        && expression.IsCurrent == true), (orgTestMethodMaster, testMethodVersion) => testMethodVersion).Any();
                }
            }
            return isEdit;
        }

        public string getLocationName(int organizationId, int locationId)
        {
            using (var context = new DataModelContainer())
            {
                // When no location matches, FirstOrDefault yields null and reading LocationName
                // throws.
                return context.LocationMaster.Where(ex => ex.OrganizationId == organizationId && ex.LocationId == locationId).
                                              FirstOrDefault().LocationName;
            }
        }

    }
}
