/*
 * Builds a filtered, sorted and paged list of an organization's custom parameters, taking the
 * current version of each from the database through one context. A base query pairs master rows
 * with their current versions. One of two near-identical projections then adds the category name,
 * test-point usage and assigned top-level locations; the first projection is limited to the
 * caller's location filter. The resulting in-memory list is narrowed by the page model's id and
 * status lists, numbered, searched, sorted and cut to one page. The returned flag tells whether
 * the projection produced any rows, before any later filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System.Data;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// This method will return Custom Parameter with respect of filters.
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public Tuple<List<CustomParameterModel>, bool> GetCustomParameter(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId)
        {
            // Starts null but is always replaced by a list inside the using block before it is
            // read.
            List<CustomParameterModel> listModel = null;
            // Becomes true only when the chosen projection returns at least one row, even if later
            // filters remove all of them.
            bool isAssignedLocationCreation = false;

            // The context is disposed at the end of this block, so every query must be turned into
            // a list inside it; the ToList calls in the projections do this.
            using (var context = new DataModelContainer())
            {
                listModel = new List<CustomParameterModel>();
                // With lazy loading and proxies off, entities come back as plain objects and
                // navigation properties are not loaded, so all related data is fetched through the
                // explicit joins below.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Deferred query: each master row of the organization is paired with its version
                // rows that have the same category and parameter, are flagged current and whose
                // status is not Numeric.Three. Nothing runs against the database until a
                // projection below is listed.
                var versions = context.OrganizationCustomParameterMaster.Where(expression => expression.OrganizationId == organizationId).SelectMany(version => context.OrganizationCustomParameterVersions.Where(expression => expression.OrganizationId == organizationId && expression.OrganizationCategoryId == version.OrganizationCategoryId
                  && expression.ParameterId == version.ParameterId && expression.IsCurrent == true && expression.Status != (int)Numeric.Three), (parameter, version) => new
                  {
                      parameter,
                      version
                  });

                // A null or empty location filter takes the unfiltered branch; both branches
                // project the same shape.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {
                    // For each parameter/version pair, joins its category in the same
                    // organization. ParameterName falls back to the numeric value as text when the
                    // stored name is empty. IsAssociatedToTestPlan is true when any test-point
                    // mapping for this category, parameter and exact version joins a test point of
                    // the organization whose status is not Numeric.Three. AssignedLocation and
                    // AssignedLocationNames are parallel lists: active top-level locations (parent
                    // 0, status Numeric.One) that are in the filter and have a location mapping
                    // for this category and parameter, whatever the version.
                    var customParametersModel = versions.SelectMany(version => context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == version.parameter.OrganizationCategoryId && expression.OrganizationId == organizationId),
                                  (v, category) => new CustomParameterModel
                                  {
                                      CategoryId = category.OrganizationCategoryId,
                                      CategoryName = category.CategoryName,
                                      ParameterId = v.parameter.ParameterId,
                                      ParameterName = v.version.ParameterName != "" ? v.version.ParameterName : v.version.ParameterNumericValue.ToString(),
                                      Status = v.version.Status,
                                      ParameterVersion = v.version.ParameterVersion,
                                      IsAssociatedToTestPlan = context.TestPointCustomParameterMapping.Where(testPointParamMapping => testPointParamMapping.OrganizationId == organizationId
                                       && testPointParamMapping.CategoryId == v.parameter.OrganizationCategoryId
                                        && testPointParamMapping.ParameterId == v.parameter.ParameterId && testPointParamMapping.ParameterVersion == (int?)v.version.ParameterVersion)
                                       .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)Numeric.Three), testPointParamMapping => testPointParamMapping.TestPointId, testPoint => testPoint.TestPointId,
                                       (testPointParamMapping, testPoint) => testPoint).ToList().Count > 0 ? true : false,
                                      AssignedLocation = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Numeric.One && locationFilterId.Contains(exp.LocationId))
                                       .SelectMany(location => context.CustomParameterLocationMapping.Where(exp => exp.CategoryId == v.parameter.OrganizationCategoryId
                                        && exp.ParameterId == v.parameter.ParameterId && exp.OrganizationId == v.parameter.OrganizationId), (location, plant) => new { location, plant })
                                       .Where(locationPlant => locationPlant.location.LocationId == locationPlant.plant.LocationId).Select(locationPlant => locationPlant.location.LocationId).ToList(),
                                      AssignedLocationNames = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Numeric.One && locationFilterId.Contains(exp.LocationId))
                                       .SelectMany(location => context.CustomParameterLocationMapping.Where(exp => exp.CategoryId == v.parameter.OrganizationCategoryId
                                        && exp.ParameterId == v.parameter.ParameterId && exp.OrganizationId == v.parameter.OrganizationId), (location, plant) => new { location, plant })
                                       .Where(locationPlant => locationPlant.location.LocationId == locationPlant.plant.LocationId).Select(locationPlant => locationPlant.location.LocationName).ToList()
                                  }).ToList();

                    // Counts only the locations left after the location filter, so a parameter
                    // mapped to three plants of which one is filtered in gets a count of 1.
                    customParametersModel.ForEach(x => x.AssignedPlantsCount = x.AssignedLocation.Count);

                    // Set from the full projection, before the intersect filter below drops rows.
                    if (customParametersModel != null && customParametersModel.Count > 0)
                    {
                        isAssignedLocationCreation = true;
                    }

                    // Keeps parameters that share at least one location with the filter; for
                    // example, filter [5,7] keeps a row with AssignedLocation [7] and drops one
                    // with [].
                    listModel = customParametersModel.Where(x => locationFilterId.Intersect(x.AssignedLocation).Any()).ToList();
                }
                else
                {
                    // Same projection as the filtered branch, except that location lists cover
                    // every active top-level location of the organization that has a mapping for
                    // this category and parameter.
                    var customParametersModel = versions.SelectMany(version => context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == version.parameter.OrganizationCategoryId && expression.OrganizationId == organizationId),
                                   (v, category) => new CustomParameterModel
                                   {
                                       CategoryId = category.OrganizationCategoryId,
                                       CategoryName = category.CategoryName,
                                       ParameterId = v.parameter.ParameterId,
                                       ParameterName = v.version.ParameterName != "" ? v.version.ParameterName : v.version.ParameterNumericValue.ToString(),
                                       Status = v.version.Status,
                                       ParameterVersion = v.version.ParameterVersion,
                                       IsAssociatedToTestPlan = context.TestPointCustomParameterMapping.Where(expression => expression.OrganizationId == organizationId
                                       && expression.CategoryId == v.parameter.OrganizationCategoryId
                                       && expression.ParameterId == v.parameter.ParameterId && expression.ParameterVersion == (int?)v.version.ParameterVersion)
                                       .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)Numeric.Three), testPointParamMapping => testPointParamMapping.TestPointId, testPoint => testPoint.TestPointId,
                                       (testPointParamMapping, testPoint) => testPoint).ToList().Count > 0 ? true : false,
                                       AssignedLocation = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Numeric.One)
                                       .SelectMany(location => context.CustomParameterLocationMapping.Where(exp => exp.CategoryId == v.parameter.OrganizationCategoryId
                                        && exp.ParameterId == v.parameter.ParameterId && exp.OrganizationId == v.parameter.OrganizationId), (location, plant) => new { location, plant })
                                       .Where(locationPlant => locationPlant.location.LocationId == locationPlant.plant.LocationId).Select(locationPlant => locationPlant.location.LocationId).ToList(),
                                       AssignedLocationNames = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Numeric.One)
                                       .SelectMany(location => context.CustomParameterLocationMapping.Where(exp => exp.CategoryId == v.parameter.OrganizationCategoryId
                                        && exp.ParameterId == v.parameter.ParameterId && exp.OrganizationId == v.parameter.OrganizationId), (location, plant) => new { location, plant })
                                       .Where(locationPlant => locationPlant.location.LocationId == locationPlant.plant.LocationId).Select(locationPlant => locationPlant.location.LocationName).ToList()
                                   }).ToList();

                    // Here the count covers all mapped active top-level locations.
                    customParametersModel.ForEach(x => x.AssignedPlantsCount = x.AssignedLocation.Count);

                    if (customParametersModel != null && customParametersModel.Count > 0)
                    {
                        isAssignedLocationCreation = true;
                    }

                    // Without a location filter, every projected row is kept, including parameters
                    // with no assigned location.
                    listModel = customParametersModel;
                }

                // Despite the property name, this list is matched against ParameterId, so it
                // selects specific parameters.
                if (pageViewModel.LocationID != null)
                {
                    listModel = listModel.Where(x => pageViewModel.LocationID.Contains(x.ParameterId)).ToList();
                }

                // Keeps rows whose Status appears in the page model's status list; a null list
                // skips this step.
                if (pageViewModel.Status != null)
                {
                    listModel = listModel.Where(x => pageViewModel.Status.Contains(x.Status)).ToList();
                }

                // Numbers rows 1, 2, 3… in their current order, which is after the id and status
                // filters but before search and sorting, so UniqueId does not follow the final
                // display order.
                for (int item = 0; item < listModel.Count; item++)
                {
                    // Convert.ToInt16 throws OverflowException once item + 1 passes 32767.
                    Int16 uniqueId = Convert.ToInt16(item + 1);
                    listModel[item].UniqueId = uniqueId;
                }

                // Case-insensitive substring match on the displayed name, so a search for "ph"
                // matches "pH Level".
                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    listModel = listModel.Where(x => x.ParameterName.ToLower().Contains(pageViewModel.SearchText.ToLower())).ToList();
                }

                // Any Sorting value other than exactly "Asc" sorts descending for Name and Status.
                if (!string.IsNullOrEmpty(pageViewModel.SortingColumn))
                {
                    switch (pageViewModel.SortingColumn)
                    {
                        case "Name":
                            if (pageViewModel.Sorting == "Asc")
                            {
                                listModel = listModel.OrderBy(x => x.ParameterName).ToList();
                            }
                            else
                            {
                                listModel = listModel.OrderByDescending(x => x.ParameterName).ToList();
                            }

                            break;
                        case "Status":
                            if (pageViewModel.Sorting == "Asc")
                            {
                                listModel = listModel.OrderBy(x => x.Status).ToList();
                            }
                            else
                            {
                                listModel = listModel.OrderByDescending(x => x.Status).ToList();
                            }

                            break;
                        // Unknown column names sort by status then name ascending, whatever the
                        // direction value.
                        default:
                            if (pageViewModel.Sorting == "Asc")
                            {
                                listModel = listModel.OrderBy(x => x.Status).ThenBy(x => x.ParameterName).ToList();
                            }
                            else
                            {
                                listModel = listModel.OrderBy(x => x.Status).ThenBy(x => x.ParameterName).ToList();
                            }

                            break;
                    }
                }
                else
                {
                    // With no sort column, the default order is status, then name, both ascending.
                    listModel = listModel.OrderBy(x => x.Status).ThenBy(x => x.ParameterName).ToList();
                }

                // Total rows after every filter; this is the count the paging below works on.
                int count = listModel.ToList().Count();
                // A PageSize of 0 means one page holding every row; a PageNumber of 0 is treated
                // as the first page.
                int pageSize = pageViewModel.PageSize == 0 ? count : pageViewModel.PageSize;
                int pageNumber = pageViewModel.PageNumber == 0 ? 1 : pageViewModel.PageNumber;
                // Example: 25 rows with a page size of 10 gives Math.Ceiling(2.5) = 3 pages.
                double pageCount = Math.Ceiling((double)count / pageSize);

                // A request past the last page falls back to page 1 instead of returning an empty
                // page; for example, page 4 of 3 returns rows 1–10.
                if (pageCount < pageNumber)
                {
                    pageNumber = 1;
                }

                // Page 3 of size 10 skips 20 rows and takes the remaining 5 of 25.
                int skip = (pageNumber - 1) * pageSize;
                var pagedCustomParameters = listModel.Skip(skip).Take(pageSize).ToList();
                // Pairs the current page with the flag from the projection step, so callers can
                // tell "no parameters exist" apart from "filters removed them".
                var result = new Tuple<List<CustomParameterModel>, bool>(pagedCustomParameters, isAssignedLocationCreation);
                return result;
            }
        }
    }
}
