/*
 * Builds an autocomplete list of up to five test method names for one organization. Test methods
 * are joined with their current versions and materialized, then narrowed in memory by location,
 * test type and status. The remaining names are matched against the search text, deduplicated and
 * sorted alphabetically. They are then reordered so that names where the match starts earlier come
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System.Data.Entity.Core.Objects;

namespace Torrador.Healthcare.Spark.Data
{
	public partial class CustomParameter
    {
        public List<string> GetTestTypeSearchResults(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId, string[] testtypeFilter)
        {
            using (var context = new DataModelContainer())
            {
                // Swap buffers shared by the match-position pass and the bubble sort below.
                int temp;
                string temp1;
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Cross join filtered to the same organization and TestMethodId, keeping only
                // current versions of non-deleted methods; LocationName is null when no
                // LocationMaster row matches.
                List<OrganizationTestMethodMasterModel> TypeOfTestMasterlist = (from testType in context.OrganizationTestMethodMaster
                                                                                from testTypeVersions in context.OrganizationTestMethodVersions
                                                                                where testType.OrganizationId == organizationId && testType.IsDeleted != true
                                                                                      && testTypeVersions.OrganizationId == organizationId
                                                                                      && testType.TestMethodId == testTypeVersions.TestMethodId && testTypeVersions.IsCurrent == true
                                                                                select new OrganizationTestMethodMasterModel
                                                                                {
                                                                                    TestMethodId = testType.TestMethodId,
                                                                                    TestMethodName = testTypeVersions.TestMethodName,
                                                                                    TestMethodSelected = testType.IsApplicable,
                                                                                    LocationId = (int)(testType.LocationId),
                                                                                    LocationName = (from location in context.LocationMaster
                                                                                                    where location.OrganizationId == organizationId && testType.LocationId == location.LocationId
                                                                                                    select location.LocationName).FirstOrDefault()
                                                                                }).ToList();

                // An empty location list is ignored, just like a null one.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {
                    TypeOfTestMasterlist = TypeOfTestMasterlist.Where(x => locationFilterId.Contains((int)(x.LocationId))).ToList();
                }
                // Unlike the location list, a non-null but empty array matches nothing and leaves
                // an empty result; ids are compared as strings.
                if (testtypeFilter != null)
                {
                    TypeOfTestMasterlist = TypeOfTestMasterlist.Where(x => testtypeFilter.Contains(x.TestMethodId.ToString())).ToList();
                }
                if (pageViewModel.LocationID != null)
                {
                    TypeOfTestMasterlist = TypeOfTestMasterlist.Where(x => pageViewModel.LocationID.Contains(x.LocationId ?? 0)).ToList();
                }
                // Status holds 1 or 0 values: Convert.ToInt32 turns a true TestMethodSelected into
                // 1 and false into 0.
                if (pageViewModel.Status != null)
                {
                    TypeOfTestMasterlist = TypeOfTestMasterlist.Where(x => pageViewModel.Status.Contains(Convert.ToInt32(x.TestMethodSelected))).ToList();
                }

                List<string> testTypeSearch = new List<string>();
                // When filtering leaves nothing, the result is an empty list and SearchText is
                // never read. A null SearchText reads as empty.
                if (TypeOfTestMasterlist.Count > 0)
                {
                    //Search filter for the search value followed by sorting and then returning top 5 of the records
                    string searchkey = (pageViewModel.SearchText ?? string.Empty).ToLower();
                    // Both sides are lowercased, so the match ignores case; an empty key matches
                    // every name. Distinct collapses the same name found at several locations into
                    // one entry.
                    testTypeSearch = TypeOfTestMasterlist.Where(x => x.TestMethodName.ToLower().Contains(searchkey.ToLower())).Select(x => { return x.TestMethodName; }).Distinct().ToList();
                    // The alphabetical sort fixes the order among names whose match starts at the
                    // same position, because the bubble sort below never swaps equal positions.
                    testTypeSearch.Sort();
                    //Custom sorting as the Sorting in the overall database with the list of parameters is different for the
                    //corresponding Sorting in code
                    List<int> index = new List<int>();

                    foreach (var i in testTypeSearch)
                    {
                        // Position where the search text first appears in the name; an empty key
                        // gives 0 for all, so the alphabetical order stays.
                        temp = (i.ToLower().IndexOf(searchkey.ToLower()));
                        index.Add(temp);
                    }
                    // Bubble sort by match position, moving each name and its position together.
                    // For key "ray", the sorted list Array(2), Ray scan(0), X-Ray(2) becomes Ray
                    // scan, Array, X-Ray.
                    for (int i = 0; i < testTypeSearch.Count - 1; i++)
                    {
                        for (int j = 0; j < testTypeSearch.Count - i - 1; j++)
                        {
                            if (index[j] > index[j + 1])
                            {

                                temp = index[j];
                                temp1 = testTypeSearch[j];
                                index[j] = index[j + 1];
                                testTypeSearch[j] = testTypeSearch[j + 1];
                                index[j + 1] = temp;
                                testTypeSearch[j + 1] = temp1;

                            }
                        }

                    }
                    // Keeps at most five names, or fewer if fewer matched.
                    testTypeSearch = testTypeSearch.Take(5).ToList();
                }
                // Empty when filtering or searching left no names.
                return testTypeSearch;
            }
        }
    }
}
