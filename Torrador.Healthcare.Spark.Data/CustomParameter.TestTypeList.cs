/*
 * Builds one page of an organization's test types for a list view. A single query pairs each
 * non-deleted master row with its current version row. It also looks up the location name and
 * flags whether the test method is mapped to any test point whose status is not Deleted. The
 * location filter runs in the database. The remaining filters, sorting and paging run in memory on
 * the materialized list, so the page count reflects only the rows that survive every filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        public List<OrganizationTestMethodMasterModel> GetTestTypesList(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId, List<string> testTypeFilterArray)
        {
            List<OrganizationTestMethodMasterModel> data = new List<OrganizationTestMethodMasterModel>();
            IQueryable<OrganizationTestMethodMasterModel> queryable;
            // All filtering and sorting finish inside this block, because the queryable depends on
            // the context and cannot be enumerated after it is disposed.
            using (var context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                data = new List<OrganizationTestMethodMasterModel>();
                // SelectMany emits one row per matching current version. A master row without a
                // current version is dropped, and two current versions would produce two rows. The
                // test point flag joins mappings to test points and is true when at least one pair
                // matches.
                queryable = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId && expression.IsDeleted != true)
                .SelectMany(testType => context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && (int)expression.TestMethodId == (int)testType.TestMethodId && expression.IsCurrent),
                (testType, testTypeVersions) => new OrganizationTestMethodMasterModel
                {
                    TestMethodId = testType.TestMethodId,
                    TestMethodName = testTypeVersions.TestMethodName,
                    FailThreshold = testTypeVersions.FailThreshold,
                    PassThreshold = testTypeVersions.PassThreshold,
                    ThresholdType = testTypeVersions.ThresholdType,
                    TestMethodSelected = testType.IsApplicable,
                    ShortName = testTypeVersions.ShortName,
                    LocationId = (int)testType.LocationId,
                    Order = testType.Order,
                    LocationName = context.LocationMaster.Where(location => location.OrganizationId == organizationId && testType.LocationId == location.LocationId).Select(location => location.LocationName)
                    .FirstOrDefault(),
                    IsAssociatedToTestPoint = context.TestPointTestMethodMapping.Where(expression => expression.OrganizationId == organizationId && (int)expression.TestMethodId == (int)testType.TestMethodId).Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)Common.TestPointStatus.Deleted), tPTMMapping => tPTMMapping.TestPointId, testPoint => testPoint.TestPointId, (tPTMMapping, testPoint) => tPTMMapping.TestMethodId)
                    .ToList().Count > 0 ? true : false,
                });

                // This filter is added to the query before ToList, so it is applied by the
                // database. A null LocationId is compared as 0.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {
                    data = queryable.Where(x => locationFilterId.Contains(x.LocationId ?? 0)).ToList();
                }
                else
                {
                    data = queryable.ToList();
                }

                if (testTypeFilterArray != null && testTypeFilterArray.Count > 0)
                {
                    // Only the first entry is used. It is matched case-sensitively against the
                    // text form of TestMethodSelected, which is "True" or "False" for a bool.
                    data = data.Where(x => x.TestMethodSelected.ToString() == testTypeFilterArray[0]).ToList();
                }

                if (pageViewModel.LocationID != null)
                {
                    // Keeps the test types of the listed locations.
                    data = data.Where(x => pageViewModel.LocationID.Contains(x.LocationId ?? 0)).ToList();
                }

                if (pageViewModel.Status != null)
                {
                    // Status holds 1 to keep test types associated to a test point, 0 for the others.
                    data = data.Where(x => pageViewModel.Status.Contains(Convert.ToInt32(x.IsAssociatedToTestPoint))).ToList();
                }

                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    // This is a case-insensitive prefix match. For example, "chl" keeps "Chlorine"
                    // but not "Free Chlorine".
                    data = data.Where(t => t.TestMethodName.StartsWith(pageViewModel.SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                if (!string.IsNullOrEmpty(pageViewModel.SortingColumn))
                {
                    // Sorting must equal "Asc" exactly for ascending order. Any other value,
                    // including null, sorts descending.
                    switch (pageViewModel.SortingColumn)
                    {
                        case "LevelName":
                            if (pageViewModel.Sorting == "Asc")
                            {
                                data = data.OrderBy(x => x.LocationName).ToList();
                            }
                            else
                            {
                                data = data.OrderByDescending(x => x.LocationName).ToList();
                            }

                            break;
                        case "TestType":
                            if (pageViewModel.Sorting == "Asc")
                            {
                                data = data.OrderBy(x => x.TestMethodName).ToList();
                            }
                            else
                            {
                                data = data.OrderByDescending(x => x.TestMethodName).ToList();
                            }

                            break;
                        // An unrecognized column name falls back to sorting by the selected flag.
                        default:
                            if (pageViewModel.Sorting == "Asc")
                            {
                                data = data.OrderBy(x => x.TestMethodSelected).ToList();
                            }
                            else
                            {
                                data = data.OrderByDescending(x => x.TestMethodSelected).ToList();
                            }

                            break;
                    }
                }
                else
                {
                    // With no sort column, selected test types come first (true sorts above false
                    // in descending order), and each group is ordered by Order ascending.
                    data = data.OrderByDescending(x => x.TestMethodSelected).ThenBy(x => x.Order).ToList();
                }
            }

            int totalRows = data.ToList().Count();

            // A PageSize of 0 returns every row as one page. With 0 rows as well, the division
            // gives NaN. NaN < 1 is false, so skip is 0 and the result is empty.
            int pageSize = pageViewModel.PageSize == 0 ? totalRows : pageViewModel.PageSize;
            int pageNumber = pageViewModel.PageNumber == 0 ? 1 : pageViewModel.PageNumber;
            double pageCount = Math.Ceiling((double)totalRows / pageSize);
            // For example, with 23 rows and page size 10, pageCount is 3. Page 5 resets to page 1
            // and skips 0 rows, while page 3 skips 20 and returns 3 rows.
            if (pageCount < pageNumber)
            {
                pageNumber = 1;
            }

            int skip = (pageNumber - 1) * pageSize;
            return data.Skip(skip).Take(pageSize).ToList();
        }
    }
}
