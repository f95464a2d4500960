/*
 * Loads the data for batch-editing cleaning chemicals across several test points. It finds the
 * organization's current active custom parameters that are assigned to a named location. It also
 * finds the category and parameter keys that every selected test point shares. Both results come
 * from one database context opened for the call and are returned together as a Tuple.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class TestPoint
    {
        /// <summary>
        /// Item1 holds the matching parameters and Item2 the shared keys as
        /// "CategoryId,ParameterId" strings.
        /// </summary>
        public Tuple<List<CustomParameterViewModel>, List<string>> GetCleaningChemicalsData(int organizationId, List<int> testPointIds,string locationName)
        {
            List<CustomParameterViewModel> cleaningChemicalsFilteredData = new List<CustomParameterViewModel>();
            List<List<string>> testPointsList = new List<List<string>>();
            using (var context = new Entities.DataModelContainer())
            {               
                // If no location has this name, FirstOrDefault yields 0, so only parameters mapped
                // to location id 0 pass the filter below.
                var locationId = context.LocationMaster.Where(ex => ex.OrganizationId == organizationId && ex.LocationName == locationName).Select(ex => ex.LocationId).FirstOrDefault();

                // Pairs each master parameter with its current version whose Status is 1, then
                // with its category, so a parameter that matches several rows appears once per
                // match. AssignedLocation collects the location ids mapped to the same
                // organization, category and parameter, and the final Where keeps rows whose list
                // contains locationId.
                var customParameterList = (context.OrganizationCustomParameterMaster.Where(expression => expression.OrganizationId == organizationId)
                        .SelectMany(parameter => context.OrganizationCustomParameterVersions.Where(expression =>
                                    expression.OrganizationId == organizationId &&
                                    expression.OrganizationCategoryId == parameter.OrganizationCategoryId &&
                                    expression.ParameterId == parameter.ParameterId &&
                                    expression.IsCurrent &&
                                    expression.Status == 1),
                        (parameter, version) => new { parameter, version })
                    .SelectMany(category => context.OrganizationCategoryMaster.Where(expression =>
                                   expression.OrganizationCategoryId == category.parameter.OrganizationCategoryId &&
                                   expression.OrganizationId == organizationId),
                        (category, version) => new CustomParameterViewModel
                        {
                            CategoryId = version.OrganizationCategoryId,
                            CategoryName = version.CategoryName,
                            ParameterId = category.parameter.ParameterId,
                            ParameterName = category.version.ParameterName,
                            OrganizationId = category.parameter.OrganizationId,
                            IsApplicable = category.parameter.IsApplicable,
                            ParameterNumericValue = category.version.ParameterNumericValue,                           
                            Status = category.version.Status,
                            ParameterVersion = (int)category.version.ParameterVersion,
                            AssignedLocation = context.CustomParameterLocationMapping.Where(ex => 
                                        ex.OrganizationId == category.parameter.OrganizationId &&
                                        ex.CategoryId == version.OrganizationCategoryId &&
                                        ex.ParameterId == category.parameter.ParameterId)
                                        .Select(x => x.LocationId).ToList()
                        })
                        ).Where(ex=>ex.AssignedLocation.Contains(locationId)).ToList();

                // Builds one key list per test point, in the order of testPointIds; for example, a
                // mapping with category 3 and parameter 7 becomes "3,7".
                foreach (var testpoint in testPointIds)
                {
                    var testPointList = (context.TestPointCustomParameterMapping.Where(x => x.OrganizationId == organizationId && x.TestPointId == testpoint)).ToList();
                    var nameAndCategoryId = testPointList.ToList();
                    var validTPList = nameAndCategoryId.ToList();

                    var parameterIdsList = new List<string>();
                    foreach (var entry in validTPList)
                    {
                        string parameterIds = string.Join(",", entry.CategoryId, entry.ParameterId);
                        parameterIdsList.Add(parameterIds);
                    }
                    testPointsList.Add(parameterIdsList);
                }

                // The first test point's keys are the reference. Each later list matches only if
                // it has the same count and Except finds no reference key missing from it, so
                // order does not matter: ["3,7","4,1"] matches ["4,1","3,7"], but ["3,7"] fails on
                // count.
                List<string> ts = testPointsList.Count > 0 ? testPointsList[0] : new List<string>();
                bool equal = true;
                for (int i = 1; i < testPointsList.Count; ++i)
                {
                    var result = false;

                    if (ts.Count == testPointsList[i].Count && !ts.Except(testPointsList[i]).Any())
                    {
                        result = true;
                    }
                    // Once a mismatch sets equal to false, it stays false for the remaining lists.
                    equal = equal ? equal && result : false;

                }


                List <string> paramterID = new List<string>();
                // The keys are returned only when every list matched; otherwise the result is
                // empty. With no test points, ts is empty and equal stays true, so the result is
                // also empty. With a single test point, its own keys are returned.
                if (equal)
                {
                    paramterID = ts;
                }

                return new Tuple<List<CustomParameterViewModel>, List<string>>(customParameterList.ToList(), paramterID);
            }
        }
    }
}
