using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Sample plan checks and saves the business services call.
    /// </summary>
    public partial class SamplePlan
    {
        /// <summary>
        /// Saves a sample plan at the plant of its location.
        /// </summary>
        public int AddSamplePlanData(TestPlanMaster samplePlanMaster)
        {
            return this.AddSamplePlanData(samplePlanMaster, samplePlanMaster.LocationId ?? 0);
        }

        /// <summary>
        /// Whether all the test points belong to one plant (level one location).
        /// </summary>
        public bool AreAllTestPointFromSameLevelOneLocation(List<int> testPointIds)
        {
            using (var context = new DataModelContainer())
            {
                var locationIds = context.TestPointMaster.Where(x => testPointIds.Contains(x.TestPointId) && x.IsCurrent).Select(x => x.LocationId).Distinct().ToList();
                var locations = context.LocationMaster.Where(x => x.IsCurrent).ToList();
                return locationIds.Select(id => PlantOf(locations, id)).Distinct().Count() <= 1;
            }
        }

        /// <summary>
        /// Whether every one of the sample plans has at least one active test point.
        /// </summary>
        public bool CheckActiveTestPointsForTestPlan(List<int> sampleplanIds, int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                return sampleplanIds.All(planId => (from plan in context.TestPlanMaster
                                                    join mapping in context.TestPlanTestPointMapping on new { plan.OrganizationId, plan.TestPlanId, plan.TestPlanVersion } equals new { mapping.OrganizationId, mapping.TestPlanId, mapping.TestPlanVersion }
                                                    join point in context.TestPointMaster on mapping.TestPointId equals point.TestPointId
                                                    where plan.OrganizationId == organizationId && plan.TestPlanId == planId && plan.IsCurrent && point.IsCurrent && point.Status == (short)TestPointStatus.Active
                                                    select point).Any());
            }
        }

        /// <summary>
        /// Splits sample plan ids into those that exist (not deleted) and a message naming the
        /// others (empty when all exist).
        /// </summary>
        public string CheckSamplePlanIDsExists(IEnumerable<int> samplePlanIds, out List<int> validSamplePlanIds)
        {
            return this.CheckTestPlanIdExists(samplePlanIds, out validSamplePlanIds);
        }

        /// <summary>
        /// Splits sample plan ids into those that exist (not deleted) and a message naming the
        /// others (empty when all exist).
        /// </summary>
        public string CheckTestPlanIdExists(IEnumerable<int> samplePlanIds, out List<int> validSamplePlanIds)
        {
            var ids = (samplePlanIds ?? new int[0]).ToList();
            using (var context = new DataModelContainer())
            {
                var valid = context.TestPlanMaster.Where(x => ids.Contains(x.TestPlanId) && x.IsCurrent && !x.IsDeleted).Select(x => x.TestPlanId).Distinct().ToList();
                validSamplePlanIds = valid;
                var invalid = ids.Where(x => !valid.Contains(x)).ToList();
                return invalid.Count == 0 ? string.Empty : "Invalid sample plan ids: " + string.Join(", ", invalid);
            }
        }

        /// <summary>
        /// Splits user ids into those of active users and a message naming the others (empty when
        /// all are valid).
        /// </summary>
        public string GetInvalidUserIds(List<int> userIds, out List<int> validUserIds)
        {
            var ids = userIds ?? new List<int>();
            using (var context = new DataModelContainer())
            {
                var valid = context.UserMaster.Where(x => ids.Contains(x.UserId) && x.Status == (short)UserStatus.Active).Select(x => x.UserId).Distinct().ToList();
                validUserIds = valid;
                var invalid = ids.Where(x => !valid.Contains(x)).ToList();
                return invalid.Count == 0 ? string.Empty : "Invalid user ids: " + string.Join(", ", invalid);
            }
        }

        /// <summary>
        /// Whether the sample plan exists (not deleted).
        /// </summary>
        public bool IsSamplePlanExists(int samplePlanId)
        {
            using (var context = new DataModelContainer())
            {
                return context.TestPlanMaster.Any(x => x.TestPlanId == samplePlanId && x.IsCurrent && !x.IsDeleted);
            }
        }

        /// <summary>
        /// Sets the pass and fail thresholds of the test methods on the sample plan's test points:
        /// on all of them, or only on those whose thresholds are not overridden.
        /// </summary>
        public bool SavePassFailValuesofTestPoints(int organizationId, int samplePlanId, int samplePlanVersion, List<ListTestMethodEntity> testMethodList, bool isToUpdateValuesOfAllTestPoints)
        {
            using (var context = new DataModelContainer())
            {
                var points = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && x.TestPlanId == samplePlanId && x.TestPlanVersion == samplePlanVersion).Select(x => x.TestPointId).ToList();
                var current = context.TestPointMaster.Where(x => points.Contains(x.TestPointId) && x.IsCurrent).Select(x => new { x.TestPointId, x.TestPointVersion }).ToList();
                foreach (var method in testMethodList)
                {
                    var mappings = context.TestPointTestMethodMapping.Where(x => x.OrganizationId == organizationId && x.TestMethodId == method.TestMethodId && points.Contains(x.TestPointId)).ToList()
                        .Where(x => current.Any(c => c.TestPointId == x.TestPointId && c.TestPointVersion == x.TestPointVersion))
                        .Where(x => isToUpdateValuesOfAllTestPoints || !x.IsThresholdOverridden);
                    foreach (var mapping in mappings)
                    {
                        mapping.ATPPassThreshold = method.PassThreshold;
                        mapping.ATPFailThreshold = method.FailThreshold;
                        mapping.IsThresholdOverridden = true;
                    }
                }

                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Replaces the users assigned to the sample plan version and saves its randomization and
        /// schedule settings.
        /// </summary>
        public bool SaveSamplePlanUserMappingData(List<TestPlanUserMapping> userMappings, bool isRandomizationApplicable, bool isScheduleApplicable, bool isNoRepeat, short randomPointCount, int[] locationPlantArray = null)
        {
            if (userMappings == null || userMappings.Count == 0)
            {
                return false;
            }

            var first = userMappings[0];
            using (var context = new DataModelContainer())
            {
                context.TestPlanUserMapping.RemoveRange(context.TestPlanUserMapping.Where(x => x.OrganizationId == first.OrganizationId && x.TestPlanId == first.TestPlanId && x.TestPlanVersion == first.TestPlanVersion));
                context.TestPlanUserMapping.AddRange(userMappings.Where(x => x.UserId > 0).GroupBy(x => x.UserId).Select(g => g.First()));
                var plan = context.TestPlanMaster.FirstOrDefault(x => x.OrganizationId == first.OrganizationId && x.TestPlanId == first.TestPlanId && x.TestPlanVersion == first.TestPlanVersion);
                if (plan != null)
                {
                    plan.IsRandomizationApplicable = isRandomizationApplicable;
                    plan.IsScheduleApplicable = isScheduleApplicable;
                    plan.IsNoRepeat = isNoRepeat;
                    plan.RandomPointCount = randomPointCount;
                }

                context.SaveChanges();
                // A change of the plan's users is its audit log entry: the users before (deleted)
                // and after (added), by name.
                var users = context.Changes.Where(change => change.TableName == nameof(TestPlanUserMapping) && change.FieldName == "UserId").ToList();
                if (new HashSet<string>(users.Select(change => change.NewValue)).SetEquals(users.Select(change => change.OldValue)))
                {
                    users.Clear();
                }

                foreach (var change in users)
                {
                    var user = context.UserMaster.Find(int.Parse(change.OldValue ?? change.NewValue));
                    change.FieldName = "User Name";
                    change.OldValue = change.OldValue == null ? null : user.FirstName + " " + user.LastName;
                    change.NewValue = change.NewValue == null ? null : user.FirstName + " " + user.LastName;
                }

                new AuditLog().MakeAuditLogEntry(first.OrganizationId, first.CreatedBy, "Plan management", users);
                return true;
            }
        }

        private static int PlantOf(List<LocationMaster> locations, int locationId)
        {
            var location = locations.FirstOrDefault(x => x.LocationId == locationId);
            while (location != null && location.Level > (short)LocationLevel.Level1 && location.ParentLocationId.HasValue)
            {
                int parentId = location.ParentLocationId.Value;
                location = locations.FirstOrDefault(x => x.LocationId == parentId);
            }

            return location == null ? locationId : location.LocationId;
        }
    }
}
