/*
 * Lists an organization's test methods by joining each method master to its current version and,
 * when present, its unit, giving one TestMethodViewModel per match. Devices get every method that
 * is not deleted, ordered by Order, through the shared Query; the plant lookup repeats the same
 * join, adds a location filter and applies no ordering.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;

    /// <summary>
    /// The organization's test methods (test types) with their current version.
    /// </summary>
    public class TestMethod
    {
        /// <summary>
        /// Every test method of the organization that is not deleted, as a device gets them.
        /// </summary>
        public List<TestMethodViewModel> GetOrganizationTestMethodForDevice(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Query stays deferred until ToList, which must run before the context is disposed
                // at the end of the using block.
                return Query(context, organizationId).ToList();
            }
        }

        /// <summary>
        /// The test methods used at a plant (given by name): those of the plant and those of no
        /// location.
        /// </summary>
        public List<TestMethodViewModel> GetTestMethodByParentLocationName(int organizationId, string locationName)
        {
            using (var context = new DataModelContainer())
            {
                // Every current level-one location with this name counts, so two plants sharing
                // the name both contribute; when none match, only methods with no location are
                // returned. The ids are nullable so that Contains compares with the nullable
                // master.LocationId.
                var plantIds = context.LocationMaster.Where(x => x.OrganizationId == organizationId && x.LocationName == locationName && x.IsCurrent && x.Level == (short)LocationLevel.Level1).Select(x => (int?)x.LocationId).ToList();
                // The projection matches Query but has no orderby, so rows come back in database
                // order rather than by Order.
                return (from master in context.OrganizationTestMethodMaster
                        join version in context.OrganizationTestMethodVersions on new { master.OrganizationId, master.TestMethodId } equals new { version.OrganizationId, version.TestMethodId }
                        join unit in context.UnitMaster on version.UnitId equals unit.UnitId into units
                        from unit in units.DefaultIfEmpty()
                        where master.OrganizationId == organizationId && version.IsCurrent && master.IsDeleted != true && (master.LocationId == null || plantIds.Contains(master.LocationId))
                        select new TestMethodViewModel
                        {
                            // UnitName is null when the version's UnitId matches no unit, through
                            // the left join below.
                            TestMethodId = master.TestMethodId,
                            TestMethodName = version.TestMethodName,
                            ShortName = version.ShortName,
                            ThresholdType = version.ThresholdType,
                            TestType = master.TestType,
                            UnitId = version.UnitId,
                            UnitName = unit == null ? null : unit.UnitName,
                            IsApplicable = master.IsApplicable,
                            Order = master.Order
                        }).ToList();
            }
        }

        /// <summary>
        /// Written as IsDeleted != true so that a null IsDeleted counts as not deleted; only the
        /// version flagged IsCurrent is joined for each method.
        /// </summary>
        private static IQueryable<TestMethodViewModel> Query(DataModelContainer context, int organizationId)
        {
            return from master in context.OrganizationTestMethodMaster
                   join version in context.OrganizationTestMethodVersions on new { master.OrganizationId, master.TestMethodId } equals new { version.OrganizationId, version.TestMethodId }
                   join unit in context.UnitMaster on version.UnitId equals unit.UnitId into units
                   from unit in units.DefaultIfEmpty()
                   where master.OrganizationId == organizationId && version.IsCurrent && master.IsDeleted != true
                   orderby master.Order
                   select new TestMethodViewModel
                   {
                       // The group join with DefaultIfEmpty keeps methods that have no unit row
                       // rather than dropping them.
                       TestMethodId = master.TestMethodId,
                       TestMethodName = version.TestMethodName,
                       ShortName = version.ShortName,
                       ThresholdType = version.ThresholdType,
                       TestType = master.TestType,
                       UnitId = version.UnitId,
                       UnitName = unit == null ? null : unit.UnitName,
                       IsApplicable = master.IsApplicable,
                       Order = master.Order
                   };
        }
    }
}
