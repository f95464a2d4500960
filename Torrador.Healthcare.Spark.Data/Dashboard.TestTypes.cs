using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    ///  Dashboard screen Data operation
    /// </summary>
    public partial class Dashboard
    {
        /// <summary>
        /// Get test type master based on the site/organization
        /// </summary>
        /// <param name="organizationId">site/organization id</param>
        /// <returns>List of test methods</returns>
        public List<TestMethodMaster> GetTestTypes(int organizationId)
        {
            // Both ToList calls run inside this block, so rows are loaded before the context is
            // disposed.
            using (var context = new DataModelContainer())
            {
                // Only current versions for this site are listed, and a site with none gives an
                // empty list. The versions are read in SQL and the anonymous projection runs in
                // memory, its look-ups one query each, as SQLite has no APPLY join to select the
                // first master row beside each version. With no site row in
                // OrganizationTestMethodMaster, ApplicationId and TestType take the Constants
                // defaults; with no TestMethodMaster row, SwabTypeRequired is false.
                // FirstOrDefault has no ordering, so with several matching rows the one used is
                // not fixed.
                return context.OrganizationTestMethodVersions.Where(x => x.IsCurrent && x.OrganizationId == organizationId)
                .AsEnumerable().Select(x => new
                {
                    ApplicationId = context.OrganizationTestMethodMaster.Where(o => o.TestMethodId == x.TestMethodId && o.OrganizationId == organizationId).FirstOrDefault() == null ? (short)Constants.DefaultApplicationId :
                               context.OrganizationTestMethodMaster.Where(o => o.TestMethodId == x.TestMethodId && o.OrganizationId == organizationId).FirstOrDefault().ApplicationId,
                    FailThreshold = x.FailThreshold,
                    PassThreshold = x.PassThreshold,
                    ShortName = x.ShortName,
                    SwabTypeRequired = context.TestMethodMaster.Where(o => o.TestMethodId == x.TestMethodId).FirstOrDefault() == null ? false :
                                   context.TestMethodMaster.Where(o => o.TestMethodId == x.TestMethodId).FirstOrDefault().SwabTypeRequired,
                    TestMethodId = x.TestMethodId,
                    TestMethodName = x.TestMethodName,
                    TestType = context.OrganizationTestMethodMaster.Where(o => o.TestMethodId == x.TestMethodId && o.OrganizationId == organizationId).FirstOrDefault() == null ? (short)Constants.DefaultTestType :
                              context.OrganizationTestMethodMaster.Where(o => o.TestMethodId == x.TestMethodId && o.OrganizationId == organizationId).FirstOrDefault().TestType,
                    ThresholdType = x.ThresholdType
                }).ToList().Select(x => new TestMethodMaster
                {
                    ApplicationId = x.ApplicationId,
                    FailThreshold = (int?)x.FailThreshold,
                    PassThreshold = (int?)x.PassThreshold,
                    ShortName = x.ShortName,
                    SwabTypeRequired = x.SwabTypeRequired,
                    TestMethodId = x.TestMethodId,
                    TestMethodName = x.TestMethodName,
                    TestType = x.TestType,
                    ThresholdType = x.ThresholdType
                }).ToList();
            }
        }
    }
}
