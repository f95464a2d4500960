/*
 * Returns up to five custom parameter names for an organization that match a search text, for use
 * as search suggestions. One database query joins each parameter with its current non-deleted
 * version and its category, and gathers the active top-level locations it is mapped to. The rows
 * are then filtered in memory by location and status. Matches are ordered by where the search text
 * first appears in the name, with ties kept in alphabetical order, and cut to five.
 */
#region NameSpaces

using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

#endregion NameSpaces

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        #region Public Methods 

        #region Variable Management




        /// <summary>
        /// pageViewModel must not be null; its LocationID, Status and SearchText members are
        /// optional, and a null one skips its filter.
        /// </summary>
        public List<string> GetTestVariableSearchResults(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                //Removing the Cross Reference
                context.Configuration.ProxyCreationEnabled = false;
                // Each SelectMany with a Where acts as an inner join. A parameter without a
                // current non-deleted version or a matching category row is dropped, and several
                // matches yield several rows. The name falls back to the numeric value when the
                // version's name is empty. Both location lists come from the same join over active
                // top-level (ParentLocationId 0) locations and the parameter's mapping rows.
                List<CustomParameterModel> query = context.OrganizationCustomParameterMaster
                                                        .Where(parameter => parameter.OrganizationId == organizationId)
                                                        .SelectMany(parameter => context.OrganizationCustomParameterVersions
                                                        .Where(version => version.OrganizationId == organizationId && version.OrganizationCategoryId == parameter.OrganizationCategoryId && version.ParameterId == parameter.ParameterId &&
                                                            version.IsCurrent == true && version.Status != (int)TestStatus.Deleted),
                                                        (parameter, version) => new { parameter, version })
                                                        .SelectMany(d => context.OrganizationCategoryMaster
                                                        .Where(category => category.OrganizationCategoryId == d.parameter.OrganizationCategoryId && category.OrganizationId == organizationId),
                                                        (d, category) =>
                new CustomParameterModel
                {
                    ParameterName = (d.version.ParameterName != string.Empty ? d.version.ParameterName : d.version.ParameterNumericValue.ToString()),
                    Status = d.version.Status,
                    AssignedLocation = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.ACTIVE)
                        .SelectMany(location =>
                        context.CustomParameterLocationMapping
                        .Where(exp => exp.CategoryId == d.parameter.OrganizationCategoryId &&
                        exp.ParameterId == d.parameter.ParameterId && exp.OrganizationId == d.parameter.OrganizationId),
                        (location, plant) => new { location, plant })
                        .Where(h => h.location.LocationId == h.plant.LocationId).Select(h => h.location.LocationId).ToList(),
                    AssignedLocationNames = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.ACTIVE)
                        .SelectMany(location =>
                        context.CustomParameterLocationMapping
                        .Where(exp => exp.CategoryId == d.parameter.OrganizationCategoryId &&
                        exp.ParameterId == d.parameter.ParameterId && exp.OrganizationId == d.parameter.OrganizationId),
                        (location, plant) => new { location, plant })
                        .Where(h => h.location.LocationId == h.plant.LocationId).Select(h => h.location.LocationName).ToList()
                }).ToList();

                // All is true for an empty list, so a parameter mapped to no location passes this
                // filter; otherwise every mapped location must be in locationFilterId.
                if (locationFilterId != null)
                    query = query.Where(x => x.AssignedLocation.All(e => locationFilterId.Contains(e))).ToList();

                // Unlike the filter above, this keeps only parameters with at least one mapped
                // location in LocationID, so unmapped parameters are dropped here.
                if (pageViewModel.LocationID != null)
                    query = query.Where(x => x.AssignedLocation.Any(pageViewModel.LocationID.Contains)).ToList();

                if (pageViewModel.Status != null)
                    query = query.Where(x => pageViewModel.Status.Contains(x.Status)).ToList();

                List<string> data = new List<string>();
                if (query.Count > 0)
                {
                    // A null SearchText reads as empty. It is read only when at least one
                    // parameter survived the filters.
                    var searchkey = (pageViewModel.SearchText ?? string.Empty).ToLower();

                    // Duplicate names are kept. An empty key matches every name.
                    data = query.Where(x => x.ParameterName.ToLower().Contains(searchkey))
                                              .Select(x => x.ParameterName)
                                              .ToList();

                    // This alphabetical order survives the rank sort below for names with equal
                    // rank, because the bubble sort swaps only on a strictly greater rank.
                    data.Sort();

                    List<int> rank = new List<int>();
                    //get index value for all parameter name basd on search key
                    foreach (var rankdata in data)
                    {
                        // The rank is the position of the first match: 0 for a name that starts
                        // with the key, and 0 for every name when the key is empty.
                        int ranking = rankdata.ToLower().IndexOf(searchkey.ToLower());
                        rank.Add(ranking);
                    }

                    //wrt to index sort parameter names
                    for (int i = 0; i < data.Count - 1; i++)
                        for (int j = 0; j < data.Count - i - 1; j++)
                            if (rank[j] > rank[j + 1])
                            {
                                // Rank and name are swapped together so the two lists stay
                                // aligned. For the key "ab", sorted names Crab (rank 2) and Lab
                                // (rank 1) swap to give Lab, Crab.
                                int temp = rank[j];
                                string temp1 = data[j];

                                rank[j] = rank[j + 1];
                                data[j] = data[j + 1];

                                rank[j + 1] = temp;
                                data[j + 1] = temp1;
                            }

                    // Ordering happens before this cut, so the five kept are the names with the
                    // earliest match; fewer are returned when fewer match.
                    data = data.Take(5).ToList();
                }

                // Empty when no parameter survives the filters or none contains the search text.
                return data;
            }
        }



        #endregion

        #endregion
    }
}
