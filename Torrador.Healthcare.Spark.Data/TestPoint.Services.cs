/*
 * Reads, checks and saves test points and the data tied to them: sample plan mappings, test type
 * mappings with threshold overrides, cleaning variables, and which of these apply at given
 * locations. Each public method here opens its own DataModelContainer and disposes it before
 * returning, so no tracked entity outlives a call. GetAllApplicableEntities calls
 * GetTestTypesList, which opens a second context. Writes are always scoped by organization id, and
 * a live test point means a current row whose Status is not Deleted. ToViewModel builds the model
 * for the detail reads, and Decimal turns the threshold strings it produces back into numbers when
 * UpdateTestPointDetails saves them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// The cleaning variables and test types a test point can use at a location.
    /// </summary>
    public class ApplicableEntities
    {
        /// <summary>Gets or sets the cleaning variables.</summary>
        public List<CustomParameterViewModel> ApplicableCustomParameters { get; set; }

        /// <summary>Gets or sets the test types.</summary>
        public List<OrganizationTestMethodMaster> ApplicableTestMethods { get; set; }
    }

    /// <summary>
    /// Test point checks, reads and saves the business services call.
    /// </summary>
    public partial class TestPoint
    {
        /// <summary>
        /// The names of the active sample plans that would be left without a test point if these
        /// test points were removed (comma-separated; empty when none).
        /// </summary>
        public string CheckSamplePlanAssociation(int organizationId, int[] testPointIds, bool markSamplePlanAsInactive)
        {
            using (var context = new DataModelContainer())
            {
                // Only current versions of active plans are checked, so inactive plans are never
                // reported or changed.
                var plans = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && x.Status == (short)TestPlanStatus.Active).ToList();
                // All mappings of the organization are loaded once and filtered in memory for each
                // plan below.
                var mappings = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId).ToList();
                var livePoints = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && x.Status != (short)TestPointStatus.Deleted).Select(x => x.TestPointId).ToList();
                var emptied = plans.Where(p =>
                {
                    // Only mappings of the plan's own version that point at a live test point
                    // count toward what the plan still holds.
                    var points = mappings.Where(m => m.TestPlanId == p.TestPlanId && m.TestPlanVersion == p.TestPlanVersion && livePoints.Contains(m.TestPointId)).Select(m => m.TestPointId).ToList();
                    // A plan counts as emptied only if it holds at least one live point and every
                    // one is in testPointIds. For example, a plan holding live points {5, 7} is
                    // emptied by {5, 7, 9} but not by {5}. A plan with no live points is never
                    // listed.
                    return points.Count > 0 && points.All(testPointIds.Contains);
                }).ToList();
                // With the flag off the method only reports and saves nothing.
                if (markSamplePlanAsInactive)
                {
                    emptied.ForEach(p => p.Status = (short)TestPlanStatus.Inactive);
                    context.SaveChanges();
                }

                // Names are joined with a bare comma and no space, and the result is an empty
                // string when no plan is emptied.
                return string.Join(",", emptied.Select(p => p.TestPlanName));
            }
        }

        /// <summary>
        /// Deletes test points (marks them deleted) with their sample plan mappings.
        /// </summary>
        public void DeleteTestPointWithAssociatedData(int[] testPointIds, int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Ids outside the organization are ignored. Rows are kept and marked Deleted
                // rather than removed.
                foreach (var point in context.TestPointMaster.Where(x => x.OrganizationId == organizationId && testPointIds.Contains(x.TestPointId)))
                {
                    point.Status = (short)TestPointStatus.Deleted;
                    point.LastEditedBy = userId;
                    point.LastEditDate = DateTime.UtcNow;
                }

                // Mappings for every plan version that references these points are removed.
                context.TestPlanTestPointMapping.RemoveRange(context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && testPointIds.Contains(x.TestPointId)));
                // One SaveChanges commits the status changes and the mapping removals together.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// The cleaning variables and test types that can be used at the locations (those of the
        /// locations and those of no location).
        /// </summary>
        public ApplicableEntities GetAllApplicableEntities(int organizationId, List<int> locationIds, int? testPointId)
        {
            // A null list acts as no locations, so only unmapped cleaning variables and test types
            // with no location remain.
            var locations = locationIds ?? new List<int>();
            using (var context = new DataModelContainer())
            {
                var mapped = context.CustomParameterLocationMapping.Where(x => x.OrganizationId == organizationId).ToList();
                // The join keeps parameters marked applicable, with their current version and
                // their category name. The location filter runs in memory afterwards. A parameter
                // with no location mapping is kept everywhere. A mapped one is kept only if one of
                // its mappings names a given location. For example, a parameter mapped only to
                // location 4 is kept for {4, 9} but dropped for {9}.
                var parameters = (from master in context.OrganizationCustomParameterMaster
                                  join version in context.OrganizationCustomParameterVersions on new { master.OrganizationId, master.OrganizationCategoryId, master.ParameterId } equals new { version.OrganizationId, version.OrganizationCategoryId, version.ParameterId }
                                  join category in context.OrganizationCategoryMaster on new { master.OrganizationId, master.OrganizationCategoryId } equals new { category.OrganizationId, category.OrganizationCategoryId }
                                  where master.OrganizationId == organizationId && master.IsApplicable && version.IsCurrent
                                  select new CustomParameterViewModel
                                  {
                                      OrganizationId = master.OrganizationId,
                                      CustomParameterMasterId = master.Id,
                                      CategoryId = master.OrganizationCategoryId,
                                      CategoryName = category.CategoryName,
                                      ParameterId = master.ParameterId,
                                      ParameterVersion = version.ParameterVersion,
                                      ParameterName = version.ParameterName,
                                      ParameterNumericValue = version.ParameterNumericValue,
                                      Status = version.Status,
                                      IsApplicable = master.IsApplicable
                                  }).ToList()
                                  .Where(p => !mapped.Any(m => m.CategoryId == p.CategoryId && m.ParameterId == p.ParameterId) || mapped.Any(m => m.CategoryId == p.CategoryId && m.ParameterId == p.ParameterId && locations.Contains(m.LocationId)))
                                  .ToList();
                return new ApplicableEntities
                {
                    ApplicableCustomParameters = parameters,
                    ApplicableTestMethods = this.GetTestTypesList(organizationId, locations)
                };
            }
        }

        /// <summary>
        /// Splits test point ids into those of current test points that are not deleted and a
        /// message naming the others (empty when all are valid).
        /// </summary>
        public string GetInvalidTPIds(List<int> testPointIds, out List<int> validTestPointIds, out List<int> invalidTestPointIds)
        {
            // A null list gives empty valid and invalid lists and an empty message.
            var ids = testPointIds ?? new List<int>();
            using (var context = new DataModelContainer())
            {
                // Valid ids are distinct and in database order, not input order.
                var valid = context.TestPointMaster.Where(x => ids.Contains(x.TestPointId) && x.IsCurrent && x.Status != (short)TestPointStatus.Deleted).Select(x => x.TestPointId).Distinct().ToList();
                validTestPointIds = valid;
                // Invalid ids keep input order and repeats. For example, input [3, 8, 8] with only
                // 3 valid gives [8, 8] and the message "Invalid test point ids: 8, 8".
                invalidTestPointIds = ids.Where(x => !valid.Contains(x)).ToList();
                return invalidTestPointIds.Count == 0 ? string.Empty : "Invalid test point ids: " + string.Join(", ", invalidTestPointIds);
            }
        }

        /// <summary>
        /// The test points of the last group created in the organization (those one save made).
        /// </summary>
        public List<TestPointViewModel> GetNewlyCreatedTestPointDetails(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                var points = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent).ToList();
                if (points.Count == 0)
                {
                    return new List<TestPointViewModel>();
                }

                // The newest group is taken to be the one with the highest TestPointGroupId. Every
                // current point sharing that id is returned.
                int group = points.Max(x => x.TestPointGroupId);
                return points.Where(x => x.TestPointGroupId == group).Select(x => this.ToViewModel(context, x)).ToList();
            }
        }

        /// <summary>
        /// A test point version with its locations, test types and cleaning variables.
        /// </summary>
        public TestPointViewModel GetSelectedTestPointDetails(int organizationId, int testPointId, short testPointVersion, List<int> locationId)
        {
            using (var context = new DataModelContainer())
            {
                // The requested version is tried first. If it is missing, the current row of the
                // same id is used.
                var point = context.TestPointMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.TestPointId == testPointId && x.TestPointVersion == testPointVersion)
                    ?? context.TestPointMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.TestPointId == testPointId && x.IsCurrent);
                if (point == null)
                {
                    return null;
                }

                var model = this.ToViewModel(context, point);
                // A null or empty list falls back to the point's own location.
                model.SelectedLocationIds = locationId == null || locationId.Count == 0 ? new List<int> { point.LocationId } : locationId;
                return model;
            }
        }

        /// <summary>
        /// The test types and cleaning variables shared by the test points (of a location, given by
        /// name).
        /// </summary>
        public TestPointViewModel GetSelectedTesttypes(int organizationId, string testPointLocation, List<int> testPointIds)
        {
            using (var context = new DataModelContainer())
            {
                var points = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && testPointIds.Contains(x.TestPointId) && x.IsCurrent).ToList();
                var models = points.Select(x => this.ToViewModel(context, x)).ToList();
                // The first point's model supplies every field not overwritten below.
                var model = models.FirstOrDefault() ?? new TestPointViewModel { OrganizationId = organizationId };
                // Only test types common to all points survive. For example, [1, 2, 3] and [2, 3,
                // 5] give [2, 3]. With a single point its list is returned as is.
                model.SelectedTestTypes = models.Select(x => x.SelectedTestTypes).Aggregate((a, b) => a.Intersect(b).ToList());
                model.SelectedLocationIds = points.Select(x => x.LocationId).Distinct().ToList();
                // The location name is replaced by the caller's string, not read from the points.
                model.LocationName = testPointLocation;
                return model;
            }
        }

        /// <summary>
        /// The applicable test types of the organization at the locations (and of no location), with
        /// their versions (read once the context is gone).
        /// </summary>
        public List<OrganizationTestMethodMaster> GetTestTypesList(int organizationId, IEnumerable<int> locationIds)
        {
            // A null sequence acts as no locations, leaving only test types with no location.
            var locations = (locationIds ?? new int[0]).ToList();
            using (var context = new DataModelContainer())
            {
                // Include loads the versions eagerly, so callers can read them after the context
                // is disposed. Results are sorted by Order.
                return context.OrganizationTestMethodMaster.Include("OrganizationTestMethodVersions")
                    .Where(x => x.OrganizationId == organizationId && x.IsApplicable && x.IsDeleted != true && (x.LocationId == null || locations.Contains(x.LocationId.Value)))
                    .OrderBy(x => x.Order).ToList();
            }
        }

        /// <summary>
        /// Whether a current test point of this id exists.
        /// </summary>
        public bool IsTestPointExists(int testPointId)
        {
            using (var context = new DataModelContainer())
            {
                // No organization filter applies, so a live point of any organization counts.
                return context.TestPointMaster.Any(x => x.TestPointId == testPointId && x.IsCurrent && x.Status != (short)TestPointStatus.Deleted);
            }
        }

        /// <summary>
        /// Saves the test point's details (name, description, status, image) and its test types;
        /// with isToApplyChangesToAll, on every test point of its group.
        /// </summary>
        public bool UpdateTestPointDetails(TestPointMaster testPoint, int userId, bool isToApplyChangesToAll, TestPointViewModel viewModel)
        {
            using (var context = new DataModelContainer())
            {
                // The flag chooses the scope: every current point in the group, or only the
                // current row of this id.
                var points = context.TestPointMaster.Where(x => x.OrganizationId == testPoint.OrganizationId && x.IsCurrent
                    && (isToApplyChangesToAll ? x.TestPointGroupId == testPoint.TestPointGroupId : x.TestPointId == testPoint.TestPointId)).ToList();
                if (points.Count == 0)
                {
                    return false;
                }

                foreach (var point in points)
                {
                    point.TestPointName = testPoint.TestPointName;
                    point.Description = testPoint.Description;
                    point.Status = testPoint.Status;
                    // A null image keeps the stored one, and the image date changes only when an
                    // image is given.
                    if (testPoint.TestPointImage != null)
                    {
                        point.TestPointImage = testPoint.TestPointImage;
                        point.ImageLastEditedDate = DateTime.UtcNow;
                    }

                    point.LastEditedBy = userId;
                    point.LastEditDate = DateTime.UtcNow;
                    // With no selected test types, only the detail fields change and the existing
                    // mappings stay.
                    if (viewModel == null || viewModel.SelectedTestTypes == null)
                    {
                        continue;
                    }

                    // The current version's mappings are replaced wholesale, so an empty list
                    // removes every test type.
                    context.TestPointTestMethodMapping.RemoveRange(context.TestPointTestMethodMapping.Where(x => x.OrganizationId == point.OrganizationId && x.TestPointId == point.TestPointId && x.TestPointVersion == point.TestPointVersion));
                    foreach (int testType in viewModel.SelectedTestTypes)
                    {
                        // The view model dictionaries are keyed by the test type id as a string.
                        string key = testType.ToString();
                        var version = context.OrganizationTestMethodVersions.FirstOrDefault(x => x.OrganizationId == point.OrganizationId && x.TestMethodId == testType && x.IsCurrent);
                        // Only an explicit true for this key counts as an override.
                        bool overridden = viewModel.IsThresholdOverridden != null && viewModel.IsThresholdOverridden.ContainsKey(key) && viewModel.IsThresholdOverridden[key];
                        var mapping = new TestPointTestMethodMapping
                        {
                            OrganizationId = point.OrganizationId,
                            TestPointId = point.TestPointId,
                            TestPointVersion = point.TestPointVersion,
                            TestMethodId = (short)testType,
                            ThresholdType = version == null ? (short)0 : version.ThresholdType,
                            IsThresholdOverridden = overridden
                        };
                        // Thresholds are copied only when overridden, the type's current version
                        // exists with ThresholdType other than 1, and both pass and fail values
                        // were sent. Otherwise they are left unset.
                        if (overridden && version != null && version.ThresholdType != 1 && viewModel.SelectedTestTypePassValues != null && viewModel.SelectedTestTypeFailValues != null)
                        {
                            mapping.ATPPassThreshold = Decimal(viewModel.SelectedTestTypePassValues, key);
                            mapping.ATPFailThreshold = Decimal(viewModel.SelectedTestTypeFailValues, key);
                            // The max and min dictionaries may be null, and Decimal then yields
                            // null.
                            mapping.PassThresholdMax = Decimal(viewModel.SelectedTestTypePassThresholdMaxValues, key);
                            mapping.FailThresholdMin = Decimal(viewModel.SelectedTestTypeFailThresholdMinValues, key);
                        }

                        context.TestPointTestMethodMapping.Add(mapping);
                    }
                }

                // All points and mappings are saved in one SaveChanges after the loop.
                context.SaveChanges();
                return true;
            }
        }

        private static decimal? Decimal(Dictionary<string, string> values, string key)
        {
            // A null dictionary, missing key or empty value gives null. A comma becomes a period
            // before invariant parsing, so "12,5" gives 12.5, but "1,234.5" becomes "1.234.5" and
            // throws FormatException.
            return values != null && values.ContainsKey(key) && !string.IsNullOrEmpty(values[key]) ? (decimal?)Convert.ToDecimal(values[key].Replace(",", "."), CultureInfo.InvariantCulture) : null;
        }

        private TestPointViewModel ToViewModel(DataModelContainer context, TestPointMaster point)
        {
            // Without a current location row the name is null and the status 0.
            var location = context.LocationMaster.FirstOrDefault(x => x.OrganizationId == point.OrganizationId && x.LocationId == point.LocationId && x.IsCurrent);
            // Only mappings of this exact version are read.
            var methods = context.TestPointTestMethodMapping.Where(x => x.OrganizationId == point.OrganizationId && x.TestPointId == point.TestPointId && x.TestPointVersion == point.TestPointVersion).ToList();
            // SelectedTestTypes lists every mapping row, while the dictionaries keep the first row
            // per test type. A null threshold becomes an empty string, which Decimal reads back as
            // null. Plan association ignores test point version.
            return new TestPointViewModel
            {
                OrganizationId = point.OrganizationId,
                TestPointId = point.TestPointId,
                TestPointVersion = point.TestPointVersion,
                TestPointGroupId = point.TestPointGroupId,
                TestPointName = point.TestPointName,
                Description = point.Description,
                Status = point.Status,
                IsCurrent = point.IsCurrent,
                LocationId = point.LocationId,
                LocationName = location == null ? null : location.LocationName,
                LocationStatus = location == null ? (short)0 : location.Status,
                IsHavingImage = point.TestPointImage != null,
                ImageLastEditedDate = point.ImageLastEditedDate,
                IsImported = point.IsImported,
                ImportId = point.ImportId,
                SelectedTestTypes = methods.Select(x => (int)x.TestMethodId).ToList(),
                IsThresholdOverridden = methods.GroupBy(x => x.TestMethodId).ToDictionary(g => g.Key.ToString(), g => g.First().IsThresholdOverridden),
                SelectedTestTypePassValues = methods.GroupBy(x => x.TestMethodId).ToDictionary(g => g.Key.ToString(), g => Convert.ToString(g.First().ATPPassThreshold, CultureInfo.InvariantCulture)),
                SelectedTestTypeFailValues = methods.GroupBy(x => x.TestMethodId).ToDictionary(g => g.Key.ToString(), g => Convert.ToString(g.First().ATPFailThreshold, CultureInfo.InvariantCulture)),
                CustomParameterList = context.TestPointCustomParameterMapping.Where(x => x.OrganizationId == point.OrganizationId && x.TestPointId == point.TestPointId && x.TestPointVersion == point.TestPointVersion).ToList(),
                IsAssociatedToTestPlan = context.TestPlanTestPointMapping.Any(x => x.OrganizationId == point.OrganizationId && x.TestPointId == point.TestPointId)
            };
        }
    }
}
