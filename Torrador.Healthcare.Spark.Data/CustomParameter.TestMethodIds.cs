/*
 * Lists ids of an organization's non-deleted test methods that have a current "OT" version and no
 * mapping to a non-deleted test point.
 */
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// Returns an empty list when none qualify; methods mapped only to deleted test points are
        /// included.
        /// </summary>
        public List<int> GetAllTestMethodIds(int orgnizationId)
        {
            // Each call opens its own context, which is disposed when the block ends.
            using (DataModelContainer context = new DataModelContainer())
            {
                // The second from acts as an inner join: masters without a current OT version drop
                // out, and several matching versions repeat the id.
                var testMethods = (from testType in context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == orgnizationId && expression.IsDeleted != true)
                                   from testTypeVersions in context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == orgnizationId
                                                                  && expression.TestMethodId == testType.TestMethodId && expression.IsCurrent
                                                                  && expression.ShortName == "OT")
                                   select new OrganizationTestMethodMasterModel
                                   {
                                       // Any mapping whose test point is in the same organization
                                       // and not deleted marks the method as associated, which
                                       // excludes it below.
                                       TestMethodId = testType.TestMethodId,
                                       IsAssociatedToTestPoint = context.TestPointTestMethodMapping
                                                                  .Where(expression => expression.OrganizationId == orgnizationId && expression.TestMethodId == testType.TestMethodId)
                                                                   .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == orgnizationId && expression.Status != (int)TestPointStatus.Deleted),
                                                                    tPTMMapping => tPTMMapping.TestPointId, testPoint => testPoint.TestPointId, (tPTMMapping, testPoint) => tPTMMapping.TestMethodId)
                                                                    .ToList().Count > 0
                                                                  ? true : false
                                   }).Where(x => !x.IsAssociatedToTestPoint.Value).Select(x => (int)x.TestMethodId);
                // ToList runs the query here, while the context is still open; returning the
                // deferred query would fail later.
                return testMethods.ToList();
            }
        }
    }
}
