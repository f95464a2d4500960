/*
 * Builds the sample plans a device downloads. GetMasterdata passes no user and no plant list to
 * GetMasterdataForFilter. That method first resolves the plants: the given list, else the device's
 * plant mapping, else every current level-1 location. It loads the organization's plan, test
 * point, test method and parameter tables into memory once, then walks each active current plan.
 * Plans assigned to another user are dropped, as are plans with no test points in the resolved
 * plants. Test points, their custom parameters and their test methods are nested into the result.
 * Each call opens and disposes its own DataModelContainer.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;

    /// <summary>
    /// The sample plans a device downloads.
    /// </summary>
    public partial class MasterDataManager
    {
        /// <summary>
        /// The active sample plans of the plants the device is mapped to, with their test points,
        /// test methods and cleaning variables.
        /// </summary>
        public List<DeviceSamplePlanEntity> GetMasterdata(int organizationId, bool isNG3, int userProfile, string deviceId, string deviceSWVersion, bool isDBClear, string consumerSource)
        {
            // With userId 0 and no plant array, a non-NG3 call does no user filtering, and the
            // plants come from the device's mapping rows.
            return this.GetMasterdataForFilter(organizationId, isNG3, userProfile, deviceId, deviceSWVersion, isDBClear, consumerSource, 0, null);
        }

        /// <summary>
        /// The active sample plans of the given plants (else of the plants the device is mapped
        /// to, else of every plant), with their test points, test methods and cleaning variables.
        /// An NG3 device gets the plans of its user profile; a user, the plans assigned to them or
        /// to nobody.
        /// </summary>
        public List<DeviceSamplePlanEntity> GetMasterdataForFilter(int organizationId, bool isNG3, int userProfile, string deviceId, string deviceSWVersion, bool isDBClear, string consumerSource, int userId, int[] locationPlantArray)
        {
            using (var context = new DataModelContainer())
            {
                // An empty array is treated like null, so the device's LuminometerPlantMapping
                // rows are used instead.
                List<int> plants = locationPlantArray != null && locationPlantArray.Length > 0
                    ? locationPlantArray.ToList()
                    : context.LuminometerPlantMapping.Where(x => x.OrganizationId == organizationId && x.DeviceSerialNumber == deviceId).Select(x => x.LocationId).ToList();
                // A device with no plant mapping falls back to every current level-1 location of
                // the organization, so it still receives plans.
                if (plants.Count == 0)
                {
                    plants = context.LocationMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && x.Level == (short)LocationLevel.Level1).Select(x => x.LocationId).ToList();
                }

                // The keys of this dictionary decide which test points are kept. The value stored
                // for a point's location becomes one of the plan's AssignedPlants.
                Dictionary<int, int> plantOfLocation = new Locations().GetLocationHierarchyIdsWithPlants(organizationId, plants);
                // A value of 0 or less turns user filtering off, because the check below requires
                // planUser > 0.
                int planUser = isNG3 ? userProfile : userId;
                // Every table the loop needs is read once per call and joined in memory, so the
                // loop sends no queries. Only plans, points and method versions are restricted to
                // current or active rows here.
                var plans = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && !x.IsDeleted && x.Status == (short)TestPlanStatus.Active).ToList();
                var users = context.TestPlanUserMapping.Where(x => x.OrganizationId == organizationId).ToList();
                var mappings = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId).ToList();
                var points = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && x.Status == (short)TestPointStatus.Active).ToList();
                var methods = context.TestPointTestMethodMapping.Where(x => x.OrganizationId == organizationId).ToList();
                var methodVersions = context.OrganizationTestMethodVersions.Where(x => x.OrganizationId == organizationId && x.IsCurrent).ToList();
                var organizationMethods = context.OrganizationTestMethodMaster.Where(x => x.OrganizationId == organizationId).ToList();
                var parameters = context.TestPointCustomParameterMapping.Where(x => x.OrganizationId == organizationId).ToList();

                var result = new List<DeviceSamplePlanEntity>();
                foreach (var plan in plans)
                {
                    // The users are matched on both plan id and plan version, so assignments to
                    // older versions of the plan do not count.
                    var planUsers = users.Where(u => u.TestPlanId == plan.TestPlanId && u.TestPlanVersion == plan.TestPlanVersion).Select(u => u.UserId).Distinct().ToList();
                    // A plan is kept when user filtering is off, when the plan has no assigned
                    // users, or when its users include planUser. Example: planUser 7 with users
                    // {3, 5} is skipped; planUser 7 with no users is kept.
                    if (planUser > 0 && planUsers.Count > 0 && !planUsers.Contains(planUser))
                    {
                        continue;
                    }

                    // Mappings join points on TestPointId alone. Points that are inactive or not
                    // current are absent from the points list, so they drop out, and points
                    // outside the resolved plants' locations are filtered away next.
                    var testPoints = mappings.Where(m => m.TestPlanId == plan.TestPlanId && m.TestPlanVersion == plan.TestPlanVersion)
                        .Join(points, m => m.TestPointId, p => p.TestPointId, (m, p) => new { Mapping = m, Point = p })
                        .Where(x => plantOfLocation.ContainsKey(x.Point.LocationId))
                        .ToList();
                    // A plan with no test point in the resolved plants is left out entirely rather
                    // than sent with an empty point list.
                    if (testPoints.Count == 0)
                    {
                        continue;
                    }

                    // DatabaseId is null when the plan has no DBId. An overridden threshold is
                    // taken from the test point mapping; otherwise it comes from the method's
                    // current version. When no current version matches, FirstOrDefault yields the
                    // type's default value.
                    result.Add(new DeviceSamplePlanEntity
                    {
                        DatabaseId = plan.DBId.HasValue ? plan.DBId.Value.ToString() : null,
                        TestPlanId = plan.TestPlanId,
                        TestPlanLocationId = plan.LocationId,
                        TestPlanName = plan.TestPlanName,
                        TestPlanStatus = plan.Status,
                        TestPlanVersion = plan.TestPlanVersion,
                        RandomPointNoRepeat = plan.IsNoRepeat,
                        TotalRandomPoints = plan.RandomPointCount,
                        AssignedUsers = planUsers,
                        AssignedPlants = testPoints.Select(x => plantOfLocation[x.Point.LocationId]).Distinct().ToList(),
                        TestPoints = testPoints.Select(x => new DeviceTestPointEntity
                        {
                            TestPointId = x.Point.TestPointId,
                            TestPointVersion = x.Point.TestPointVersion,
                            TestPointName = x.Point.TestPointName,
                            TestPointDescription = x.Point.Description,
                            TestPointLocationId = x.Point.LocationId,
                            Order = x.Mapping.Order,
                            IsRandom = x.Mapping.IsRandom,
                            ImportId = x.Point.ImportId,
                            ImageUpdatedTime = x.Point.ImageLastEditedDate,
                            CustomParameters = parameters.Where(c => c.TestPointId == x.Point.TestPointId && c.TestPointVersion == x.Point.TestPointVersion)
                                .Select(c => new DeviceCustomParameterEntity { categoryId = c.CategoryId, ParameterId = c.ParameterId }).ToList(),
                            TestInfo = methods.Where(t => t.TestPointId == x.Point.TestPointId && t.TestPointVersion == x.Point.TestPointVersion)
                                .Select(t => new DeviceTestMethodEntity
                                {
                                    TestMethodId = t.TestMethodId,
                                    TestMethodName = methodVersions.Where(v => v.TestMethodId == t.TestMethodId).Select(v => v.TestMethodName).FirstOrDefault(),
                                    ThresholdType = t.IsThresholdOverridden ? t.ThresholdType : methodVersions.Where(v => v.TestMethodId == t.TestMethodId).Select(v => v.ThresholdType).FirstOrDefault(),
                                    PassThreshold = t.IsThresholdOverridden ? t.ATPPassThreshold : methodVersions.Where(v => v.TestMethodId == t.TestMethodId).Select(v => v.PassThreshold).FirstOrDefault(),
                                    FailThreshold = t.IsThresholdOverridden ? t.ATPFailThreshold : methodVersions.Where(v => v.TestMethodId == t.TestMethodId).Select(v => v.FailThreshold).FirstOrDefault(),
                                    PassThresholdMax = t.PassThresholdMax,
                                    FailThresholdMin = t.FailThresholdMin,
                                    MinRange = t.MinRange,
                                    MaxRange = t.MaxRange,
                                    IsApplicable = organizationMethods.Where(o => o.TestMethodId == t.TestMethodId).Select(o => o.IsApplicable).FirstOrDefault(),
                                    Order = organizationMethods.Where(o => o.TestMethodId == t.TestMethodId).Select(o => o.Order).FirstOrDefault()
                                }).ToList()
                        }).ToList()
                    });
                }

                // The plans keep the order the TestPlanMaster query returned them in.
                return result;
            }
        }
    }
}
