/*
 * Seeds and reads per-organization default data, and each method opens and disposes its own
 * DataModelContainer, so no context or tracked entity is shared between calls. The read methods
 * return whole lists, and the insert methods add only the rows whose key fields match no stored
 * row, then save once. The three-argument InsertDefaultTestMethodData ties the pieces together. It
 * reads the selected master test methods, finds the organization's highest test method id, and
 * builds one organization test method with one current version for each master row, numbered after
 * that maximum. It then passes the list to the list overload, which checks for existing rows and
 * saves.
 */
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls; all state lives in the
    /// database and in each call's context.
    /// </summary>
    public class DefaultData
    {
        public List<CustomCategory> GetCategoryList()
        {
            List<CustomCategory> category;
            using (DataModelContainer context = new DataModelContainer())
            {
                IQueryable<CustomCategory> querycategory = from category1 in context.CustomCategory select category1;
                // ToList runs the query while the context is still open; returning the IQueryable
                // itself would leave it to run against a disposed context.
                category = querycategory.ToList();
            }

            return category;
        }

        /// <summary>
        /// Inserts the organization category.
        /// </summary>
        /// <param name="OrganizationcategoryList">The organizationcategory list.</param>
        public void InsertOrganizationCategory(List<OrganizationCategoryMaster> OrganizationcategoryList)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                foreach (OrganizationCategoryMaster category in OrganizationcategoryList)
                {
                    // A row counts as existing when both OrganizationCategoryId and OrganizationId
                    // match. The lookup reads stored rows, and new rows are saved only after the
                    // loop, so two identical entries in the same input list are not compared with
                    // each other.
                    OrganizationCategoryMaster existingCategory = context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == category.OrganizationCategoryId && expression.OrganizationId == category.OrganizationId).FirstOrDefault<OrganizationCategoryMaster>();

                    if (existingCategory == null)
                    {
                        context.OrganizationCategoryMaster.Add(category);
                    }
                }

                // One SaveChanges commits every added row together; if the list is empty or every
                // entry already exists, nothing is written.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Gets the organization category list.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns></returns>
        public List<OrganizationCategoryMaster> GetOrganizationCategoryList(int organizationId)
        {
            List<OrganizationCategoryMaster> OrganizationcategoryList;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Only rows whose OrganizationId equals the argument are returned; an organization
                // with none yields an empty list, not null.
                IQueryable<OrganizationCategoryMaster> queryCategory = from Organizationcategory in context.OrganizationCategoryMaster where Organizationcategory.OrganizationId == organizationId select Organizationcategory;
                OrganizationcategoryList = queryCategory.ToList();
            }

            return OrganizationcategoryList;
        }

        /// <summary>
        /// Inserts the organization custom parameter.
        /// </summary>
        /// <param name="CustomParameterList">The custom parameter list.</param>
        public void InsertOrganizationCustomParameter(List<OrganizationCustomParameterMaster> CustomParameterList)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                foreach (OrganizationCustomParameterMaster customParameter in CustomParameterList)
                {
                    // Here the existing-row key has three parts: organization, category and
                    // parameter ids.
                    OrganizationCustomParameterMaster existedParameter = context.OrganizationCustomParameterMaster.Where(expression => expression.OrganizationId == customParameter.OrganizationId && expression.OrganizationCategoryId == customParameter.OrganizationCategoryId && expression.ParameterId == customParameter.ParameterId).FirstOrDefault<OrganizationCustomParameterMaster>();

                    if (existedParameter == null)
                    {
                        context.OrganizationCustomParameterMaster.Add(customParameter);
                    }
                }

                // All additions are committed in one call after the loop.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Gets the test methods.
        /// </summary>
        /// <returns>List<TestMethodMaster></returns>
        public List<TestMethodMaster> GetTestMethods()
        {
            List<TestMethodMaster> testMethodList = new List<TestMethodMaster>();
            using (DataModelContainer context = new DataModelContainer())
            {
                // The row with TestMethodId 4 is fetched on its own so that it lands first in the
                // result. If no such row exists, FirstOrDefault returns null and a null element is
                // added.
                IQueryable<TestMethodMaster> testMethodPHQuery = from testMethod in context.TestMethodMaster where testMethod.TestMethodId == 4 select testMethod;
                testMethodList.Add(testMethodPHQuery.ToList().FirstOrDefault<TestMethodMaster>());
                // The remaining ids up to 7 follow, with 4 excluded so it is not listed twice. For
                // ids 1 to 7 the list holds 4 first, then the other six in the order the query
                // returns them.
                IQueryable<TestMethodMaster> testMethodQuery = from testMethod in context.TestMethodMaster where testMethod.TestMethodId != 4 && testMethod.TestMethodId <= 7 select testMethod;
                testMethodList.AddRange(testMethodQuery.ToList());
            }

            return testMethodList;
        }

        /// <summary>
        /// Inserts the default test method data.
        /// </summary>
        /// <param name="organizationTestMList">The organization test m list.</param>
        public void InsertDefaultTestMethodData(List<OrganizationTestMethodMaster> organizationTestMList)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                foreach (OrganizationTestMethodMaster testmethodMaster in organizationTestMList)
                {
                    // A row counts as existing when TestMethodId and OrganizationId both match.
                    // The three-argument overload numbers its ids above the organization's current
                    // maximum, so its rows normally find no match here.
                    OrganizationTestMethodMaster existTestMethod = context.OrganizationTestMethodMaster.Where(expression => expression.TestMethodId == testmethodMaster.TestMethodId && expression.OrganizationId == testmethodMaster.OrganizationId).FirstOrDefault<OrganizationTestMethodMaster>();

                    if (existTestMethod == null)
                    {
                        context.OrganizationTestMethodMaster.Add(testmethodMaster);
                    }
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Maxes the text method identifier.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns></returns>
        public short MaxTextMethodId(int organizationId)
        {
            // Stays 0 when the organization has no test methods, so the first id the caller
            // assigns becomes 1.
            short maxValue = 0;

            using (DataModelContainer context = new DataModelContainer())
            {
                // The context only reads here, so turning off automatic change detection does not
                // change the result.
                context.Configuration.AutoDetectChangesEnabled = false;

                // Max over an empty set of non-nullable shorts throws in Entity Framework, so the
                // Any check keeps that case at 0.
                if (context.OrganizationTestMethodMaster.Any(x => x.OrganizationId == organizationId))
                {
                    maxValue = context.OrganizationTestMethodMaster.Where(x => x.OrganizationId == organizationId).Max(x => x.TestMethodId);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Inserts the default test method data.
        /// </summary>
        public void InsertDefaultTestMethodData(int organizationId, int userId, int locationId)
        {
            List<TestMethodMaster> testMethodList = GetTestMethods();
            List<OrganizationTestMethodMaster> organizationTestMList = new List<OrganizationTestMethodMaster>();

            // New ids continue from the current maximum; with a maximum of 9, the first new row
            // gets 10, the next 11, and so on.
            short count = MaxTextMethodId(organizationId);
            // Display order restarts at 0 on every call, whatever order values the organization's
            // existing rows have.
            short order = 0;
            OrganizationTestMethodMaster organizationTestMethod = null;
            OrganizationTestMethodVersions organizationTestMethodVersion = null;

            short tempUnitId = 1;

            //get temperature unit meta data
            using (DataModelContainer context = new DataModelContainer())
            {
                // FirstOrDefault<short> yields 0 when the organization has no configuration row,
                // which replaces the initial 1.
                tempUnitId = context.OrganizationConfiguration
                    .Where(x => x.OrganizationId == organizationId)
                    .Select(x => x.TemperatureUnit)
                    .FirstOrDefault<short>();
            }

            foreach (TestMethodMaster testMethod in testMethodList)
            {
                // The cast back to short is needed because the addition produces an int; in an
                // unchecked context, values past short.MaxValue wrap around.
                count = (short)(count + 1);

                organizationTestMethod = new OrganizationTestMethodMaster();
                organizationTestMethod.TestMethodId = count;
                organizationTestMethod.ApplicationId = testMethod.ApplicationId;
                organizationTestMethod.OrganizationId = organizationId;
                organizationTestMethod.TestType = testMethod.TestType;
                // Only the master method whose short name is "VI", ignoring case, starts out
                // applicable; every other method starts disabled.
                organizationTestMethod.IsApplicable = testMethod.ShortName.Equals("VI", StringComparison.InvariantCultureIgnoreCase) ? true : false;
                organizationTestMethod.CreatedDate = DateTime.UtcNow;
                organizationTestMethod.CreatedBy = userId;
                organizationTestMethod.LocationId = locationId;
                organizationTestMethod.Order = order;
                order++;

                organizationTestMethodVersion = new OrganizationTestMethodVersions();
                organizationTestMethodVersion.FailThreshold = testMethod.FailThreshold;
                organizationTestMethodVersion.IsCurrent = true;
                organizationTestMethodVersion.OrganizationId = organizationId;
                organizationTestMethodVersion.PassThreshold = testMethod.PassThreshold;
                organizationTestMethodVersion.ShortName = testMethod.ShortName;
                // The version carries the same id as its parent row so the two stay paired.
                organizationTestMethodVersion.TestMethodId = organizationTestMethod.TestMethodId;
                organizationTestMethodVersion.TestMethodName = testMethod.TestMethodName;
                organizationTestMethodVersion.TestMethodVersion = (short)1;
                organizationTestMethodVersion.ThresholdType = testMethod.ThresholdType;

                // TestType 0 takes the ATP range whatever its name. Other types get a range chosen
                // by short name, and a name not listed here leaves MinRange and MaxRange at their
                // defaults.
                if (testMethod.TestType == 0)
                {
                    organizationTestMethodVersion.MinRange = Common.Constants.ATPDefaultMinValue;
                    organizationTestMethodVersion.MaxRange = Common.Constants.ATPDefaultMaxValue;
                }
                else if (testMethod.ShortName.Equals("pH", StringComparison.InvariantCultureIgnoreCase))
                {
                    organizationTestMethodVersion.MinRange = Common.Constants.PhDefaultMinValue;
                    organizationTestMethodVersion.MaxRange = Common.Constants.PhDefaultMaxValue;
                }
                else if (testMethod.ShortName.Equals("Temp", StringComparison.InvariantCultureIgnoreCase))
                {
                    organizationTestMethodVersion.MinRange = Common.Constants.TempDefaultMinValue;
                    organizationTestMethodVersion.MaxRange = Common.Constants.TempDefaultMaxValue;
                }
                else if (testMethod.ShortName.Equals("Chemical", StringComparison.InvariantCultureIgnoreCase))
                {
                    organizationTestMethodVersion.MinRange = Common.Constants.OtherTypeDefaultMinValue;
                    organizationTestMethodVersion.MaxRange = Common.Constants.OtherTypeDefaultMaxValue;
                }

                // Unit choice: TestType 0 with ThresholdType 2 gets unit 2, "Temp" gets the
                // organization's configured temperature unit, and everything else gets 1. For
                // example, Temp with a configured unit of 2 gets UnitId 2.
                if (testMethod.TestType == 0 && testMethod.ThresholdType == 2)
                {
                    organizationTestMethodVersion.UnitId = 2;
                }
                else
                {
                    if (testMethod.ShortName.Equals("Temp", StringComparison.InvariantCultureIgnoreCase))
                    {
                        organizationTestMethodVersion.UnitId = tempUnitId;
                    }
                    else
                    {
                        organizationTestMethodVersion.UnitId = 1;
                    }
                }

                organizationTestMethodVersion.CreatedDate = DateTime.UtcNow;
                organizationTestMethodVersion.CreatedBy = userId;

                // The version is attached through the parent's navigation collection, so it is
                // inserted together with its parent when changes are saved.
                organizationTestMethod.OrganizationTestMethodVersions.Add(organizationTestMethodVersion);
                organizationTestMList.Add(organizationTestMethod);
            }

            // The list overload runs the existing-row check and the single save; no row is written
            // before this call.
            this.InsertDefaultTestMethodData(organizationTestMList);
        }
    }
}
