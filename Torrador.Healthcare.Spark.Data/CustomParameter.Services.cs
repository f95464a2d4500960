/*
 * Reads an organization's cleaning variables and test types; each method opens its own
 * DataModelContainer and disposes it before returning. The name check finds the current variable
 * versions with the name, then their location mappings among the given locations, then the current
 * names of those locations. The test-type lookups share TestTypes, a query built from each type's
 * master row, its current version, and its current location and unit when present, which callers
 * narrow further. The GetTestTypesList overload here turns numeric status filters into text and
 * hands them to the overload that takes text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Cleaning variables (custom parameters) and test types as the business services read them.
    /// </summary>
    public partial class CustomParameter
    {
        /// <summary>
        /// The names of the given locations that already have a cleaning variable of this name.
        /// </summary>
        public List<string> CheckCleaningVariableNameExistAtLocation(int organizationId, string variableName, IEnumerable<int> assignedLocation)
        {
            // Category 0 and parameter 0 exclude only a variable whose ids are both 0.
            return this.CheckCleaningVariableNameExistAtLocationForUpdate(organizationId, variableName, assignedLocation, 0, 0);
        }

        /// <summary>
        /// The names of the given locations that already have another cleaning variable (not the
        /// given category and parameter) of this name.
        /// </summary>
        public List<string> CheckCleaningVariableNameExistAtLocationForUpdate(int organizationId, string variableName, IEnumerable<int> assignedLocation, int categoryId, int parameterId)
        {
            // A null location list becomes empty, so no mapping matches and the result is an empty
            // list.
            var locations = (assignedLocation ?? new int[0]).ToList();
            // The name is trimmed and lowercased, and the stored names are lowercased in the
            // query, so " Chlorine " finds "chlorine". Stored names are not trimmed. A null name
            // is compared as the empty string.
            string name = (variableName ?? string.Empty).Trim().ToLower();
            using (var context = new DataModelContainer())
            {
                // Only current versions count, and the (category, parameter) pair being edited is
                // left out so that it does not clash with itself.
                var sameName = context.OrganizationCustomParameterVersions
                    .Where(x => x.OrganizationId == organizationId && x.IsCurrent && x.ParameterName.ToLower() == name && !(x.OrganizationCategoryId == categoryId && x.ParameterId == parameterId))
                    .Select(x => new { x.OrganizationCategoryId, x.ParameterId }).ToList();
                // The mappings of the given locations are loaded first; the match against the
                // same-name pairs then runs in memory. Distinct keeps a location once even when
                // two same-named variables are mapped to it.
                var locationIds = context.CustomParameterLocationMapping.Where(x => x.OrganizationId == organizationId && locations.Contains(x.LocationId)).ToList()
                    .Where(x => sameName.Any(p => p.OrganizationCategoryId == x.CategoryId && p.ParameterId == x.ParameterId))
                    .Select(x => x.LocationId).Distinct().ToList();
                // Only current location rows give a name; a location without one is left out of
                // the result.
                return context.LocationMaster.Where(x => x.OrganizationId == organizationId && x.IsCurrent && locationIds.Contains(x.LocationId)).Select(x => x.LocationName).ToList();
            }
        }

        /// <summary>
        /// The cleaning variables recorded with a result.
        /// </summary>
        public List<CustomParameterViewModel> GetCustomParameterForTestResult(int organizationId, long resultId, short measurementId)
        {
            using (var context = new DataModelContainer())
            {
                // The join includes the parameter version stored with the result, so the version
                // recorded at test time is returned, not the current one. The category is matched
                // on both organization and category id.
                return (from mapping in context.TestResultCustomParameterMapping
                        join version in context.OrganizationCustomParameterVersions
                            on new { Category = mapping.OrganizationCategoryId, Parameter = (int)mapping.ParameterId, Version = mapping.ParameterVersion }
                            equals new { Category = version.OrganizationCategoryId, Parameter = version.ParameterId, Version = version.ParameterVersion }
                        join category in context.OrganizationCategoryMaster on new { version.OrganizationId, version.OrganizationCategoryId } equals new { category.OrganizationId, category.OrganizationCategoryId }
                        where mapping.ResultId == resultId && mapping.MeasurementId == measurementId && version.OrganizationId == organizationId
                        select new CustomParameterViewModel
                        {
                            // A variable without a name shows its numeric value as text.
                            OrganizationId = organizationId,
                            CategoryId = version.OrganizationCategoryId,
                            CategoryName = category.CategoryName,
                            ParameterId = version.ParameterId,
                            ParameterVersion = version.ParameterVersion,
                            ParameterName = version.ParameterName == null ? version.ParameterNumericValue.ToString() : version.ParameterName,
                            ParameterNumericValue = version.ParameterNumericValue,
                            Status = version.Status
                        }).ToList();
            }
        }

        /// <summary>
        /// A test type of the organization with its current version; null when it does not exist.
        /// </summary>
        public OrganizationTestMethodViewModel GetTestType(int organizationId, int testMethodId)
        {
            using (var context = new DataModelContainer())
            {
                // Returns null when the type is deleted, belongs to another organization, or has
                // no current version, since TestTypes drops all of these.
                return TestTypes(context, organizationId).FirstOrDefault(x => x.TestMethodId == testMethodId);
            }
        }

        /// <summary>
        /// The test type of a name and short name at a location (or at no location); null when
        /// there is none.
        /// </summary>
        public OrganizationTestMethodViewModel GetDefaultTestTypeBylocation(int organizationId, string testTypeName, string shortName, int locationId)
        {
            using (var context = new DataModelContainer())
            {
                // The rows are loaded before filtering because the case-insensitive comparisons
                // run in memory. An empty short name matches any short name. Sorting on the bool
                // puts true first, so a type at the location wins over one at no location: for
                // types named alike at location 4 and at none, locationId 4 gives the first and 7
                // gives the second. A type only at location 9 is never returned for location 7.
                return TestTypes(context, organizationId).ToList()
                    .Where(x => string.Equals(x.OrganizationTestMethodVersions.TestMethodName, testTypeName, StringComparison.OrdinalIgnoreCase)
                        && (string.IsNullOrEmpty(shortName) || string.Equals(x.OrganizationTestMethodVersions.ShortName, shortName, StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(x => x.LocationId == locationId)
                    .FirstOrDefault(x => x.LocationId == locationId || x.LocationId == null);
            }
        }

        /// <summary>
        /// The test types that have results at the given locations (by the user, when given)
        /// between two dates.
        /// </summary>
        public List<KeyValuePair<int, string>> GetResultTestTypes(int organizationId, List<int> locationFilterId, int userId, DateTime? startDate, DateTime? endDate)
        {
            using (var context = new DataModelContainer())
            {
                // A missing bound leaves that end of the date range open.
                DateTime from = startDate ?? DateTime.MinValue;
                DateTime to = endDate ?? DateTime.MaxValue;
                // An empty list means all locations; with a filter, rows without a location are
                // dropped.
                var locations = locationFilterId ?? new List<int>();
                // Distinct runs on (id, name) pairs in the query, and the pairs are turned into
                // KeyValuePairs afterwards.
                return context.DashBoardView
                    .Where(x => x.OrganizationId == organizationId && x.ResultDate >= from && x.ResultDate <= to)
                    .Where(x => locations.Count == 0 || (x.LocationId.HasValue && locations.Contains(x.LocationId.Value)))
                    .Select(x => new { x.TestMethodId, x.TestMethodName }).Distinct().ToList()
                    .Select(x => new KeyValuePair<int, string>(x.TestMethodId, x.TestMethodName)).ToList();
            }
        }

        /// <summary>
        /// The test types of a page, filtered by status (TestStatus: active ones are applicable).
        /// </summary>
        public List<OrganizationTestMethodMasterModel> GetTestTypesList(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId, List<int> testTypeFilterArray)
        {
            // Each status becomes "True" when it equals Active and "False" otherwise, so [Active,
            // Inactive] is passed on as ["True", "False"]. A null filter stays null.
            return this.GetTestTypesList(organizationId, pageViewModel, locationFilterId, testTypeFilterArray == null ? null : testTypeFilterArray.Select(x => (x == (int)Common.TestStatus.Active).ToString()).ToList());
        }

        private static IQueryable<OrganizationTestMethodViewModel> TestTypes(DataModelContainer context, int organizationId)
        {
            // The location and unit are left joins, so a type without either is still listed with
            // a null name. A master row without a location is joined on id 0. IsDeleted != true
            // keeps rows where the flag is null as well as false.
            return from master in context.OrganizationTestMethodMaster
                   join version in context.OrganizationTestMethodVersions on new { master.OrganizationId, master.TestMethodId } equals new { version.OrganizationId, version.TestMethodId }
                   join location in context.LocationMaster.Where(l => l.IsCurrent) on new { master.OrganizationId, LocationId = master.LocationId ?? 0 } equals new { location.OrganizationId, location.LocationId } into locations
                   from location in locations.DefaultIfEmpty()
                   join unit in context.UnitMaster on version.UnitId equals unit.UnitId into units
                   from unit in units.DefaultIfEmpty()
                   where master.OrganizationId == organizationId && version.IsCurrent && master.IsDeleted != true
                   select new OrganizationTestMethodViewModel
                   {
                       OrganizationId = master.OrganizationId,
                       TestMethodId = master.TestMethodId,
                       TestType = master.TestType,
                       IsApplicable = master.IsApplicable,
                       IsDeleted = master.IsDeleted,
                       Order = master.Order,
                       LocationId = master.LocationId,
                       LocationName = location == null ? null : location.LocationName,
                       UnitName = unit == null ? null : unit.UnitName,
                       EditedBy = master.EditedBy,
                       OrganizationTestMethodVersions = version
                   };
        }
    }
}
