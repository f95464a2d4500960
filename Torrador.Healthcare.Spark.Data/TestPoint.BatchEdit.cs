/*
 * Runs batch operations over one organization's test points: it replaces the custom parameter
 * mappings of several test points, finds the locations that a set of test points share, and loads
 * a location's test methods with their versions. Each method opens and disposes its own
 * DataModelContainer, so calls share no context state. UpdateTPCleaningVariables records test
 * point details before it edits mappings, then passes them to UpdateAllCopiesOfTestPoint after
 * saving.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Data layer for TestPointConfiguration(Formerly Known As Test Point In UI) Custom Parameter
    /// </summary>
    public partial class TestPoint
    {

        /// <summary>
        /// Updates the TP cleaning variables.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="testpointsIds">The testpoints ids.</param>
        /// <param name="customParameters">The custom parameters.</param>
        public bool UpdateTPCleaningVariables(int organizationId, List<int> testpointsIds, List<Entities.TestPointCustomParameterMapping> customParameters)
        {
            // Any failure propagates as an exception, so whenever the method returns, the result
            // is true.
            bool isUpdate = false;
            using (DataModelContainer db_Context = new DataModelContainer())
            {
                List<Tuple<int, int, int, string, int>> testPointDetails = new List<Tuple<int, int, int, string, int>>();

                // Only current rows of the requested ids are read. Ids that are missing or not
                // current add no detail tuple, yet the loop below still writes mappings for them.
                var testPoints = db_Context.TestPointMaster.Where(ex => ex.OrganizationId == organizationId && testpointsIds.Contains(ex.TestPointId) && ex.IsCurrent).ToList();

                foreach (var testPoint in testPoints)
                {
                    // The tuple holds organization, test point id, location, name and status as an
                    // int, in that order.
                    testPointDetails.Add(new Tuple<int, int, int, string, int>(testPoint.OrganizationId, testPoint.TestPointId, testPoint.LocationId, testPoint.TestPointName, (int)testPoint.Status));
                }

                //To delete custom mapping of old TP Version
                db_Context.TestPointCustomParameterMapping.RemoveRange(db_Context.TestPointCustomParameterMapping.Where(ex => ex.OrganizationId == organizationId && testpointsIds.Contains(ex.TestPointId) && ex.TestPointVersion == 1));
                // Deletes are saved before the inserts, so the version 1 mappings are replaced
                // rather than merged. An empty customParameters list therefore just clears them.
                db_Context.SaveChanges();


                //To Save Tp Custom Mapping
                if (customParameters.Count() > 0)
                {
                    foreach (var variables in customParameters)
                    {
                        // Builds a cross product: for example, 3 parameters and 4 ids give 12
                        // rows, each with TestPointVersion 1. A duplicated id yields duplicated
                        // rows.
                        for (var index = 0; index < testpointsIds.Count; index++)
                        {
                            Entities.TestPointCustomParameterMapping tpVariables = new Entities.TestPointCustomParameterMapping();
                            tpVariables.TestPointId = testpointsIds[index];
                            tpVariables.OrganizationId = organizationId;
                            tpVariables.TestPointVersion = 1;
                            tpVariables.ParameterId = variables.ParameterId;
                            tpVariables.CategoryId = variables.CategoryId;
                            tpVariables.ParameterVersion = variables.ParameterVersion;

                            //Add Tp variables Entities
                            db_Context.TestPointCustomParameterMapping.Add(tpVariables);
                        }
                    }
                }

                //Save Changes
                db_Context.SaveChanges();

                //Update All TestPoint version where not using copy feature
                UpdateAllCopiesOfTestPoint(testPointDetails);

                isUpdate = true;
            }
            return isUpdate;
        }

        /// <summary>
        /// Gets the selected location.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="testPointIds">The testpoints id.</param>
        public List<int> GetSelectedLocation(int organizationId, List<int> testPointIds)
        {
            // Stays empty when the locations are not shared by every test point.
            List<int> commonLocations = new List<int>();
            using (DataModelContainer db_Context = new DataModelContainer())
            {
                List<List<int>> testPointLocationList = new List<List<int>>();
                foreach (var testpointId in testPointIds)
                {
                    List<int> locationList = new List<int>();
                    // Takes the non-deleted rows of one test point, so a test point with several
                    // versions can list the same location more than once.
                    locationList = db_Context.TestPointMaster.Where(exp => exp.OrganizationId == organizationId && exp.TestPointId == testpointId && exp.Status != (int)TestPointStatus.Deleted).Select(testPoint => testPoint.LocationId).ToList();
                    testPointLocationList.Add(locationList);
                }

                // An empty testPointIds list has no element at index 0, so this line throws.
                List<int> firstLocation = testPointLocationList[0];
                bool isCommonLocation = true;
                for (int i = 1; i < testPointLocationList.Count; i++)
                {
                    bool found = false;
                    // Checks that the first test point's locations are a subset of this one's. For
                    // example, [5,7] against [5,7,9] is found, but [5,7] against [5] is not. When
                    // the first list is empty, All is true.
                    if (firstLocation.All(item => testPointLocationList[i].Contains(item)))
                    {
                        found = true;
                    }
                    // Once a mismatch sets this to false, it stays false.
                    isCommonLocation = isCommonLocation ? found : false;
                }
                if (isCommonLocation)
                {
                    // The result is the first test point's own list, duplicates included, not an
                    // intersection of all the lists.
                    commonLocations = firstLocation;
                }
            }
            return commonLocations;
        }

        /// <summary>
        /// Gets the test types for the locations
        /// </summary>
        public List<OrganizationTestMethodMaster> GetTestTypesData(int organizationId, string locationName)
        {
            using (DataModelContainer db_Context = new DataModelContainer())
            {
                // Turning off lazy loading and proxies returns plain entities that stay usable
                // after the context is disposed. The versions are therefore attached by hand
                // below.
                db_Context.Configuration.LazyLoadingEnabled = false;
                db_Context.Configuration.ProxyCreationEnabled = false;

                // When no location has this name, FirstOrDefault yields the default value. When
                // several locations share the name, the first match is used.
                var plantId = db_Context.LocationMaster.Where(ex => ex.OrganizationId == organizationId && ex.LocationName == locationName).Select(location => location.LocationId).FirstOrDefault();

                var testMethods = db_Context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId && ex.IsApplicable == true && ex.IsDeleted != true && ex.LocationId.Value == plantId).Select(otm => otm).ToList();

                foreach (var testMethod in testMethods)
                {
                    // Runs one query per test method.
                    var orgTestMethodVersion = db_Context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.TestMethodId == testMethod.TestMethodId && ex.TestMethodId == testMethod.TestMethodId).ToList();
                    testMethod.OrganizationTestMethodVersions = orgTestMethodVersion;
                }

                return testMethods;
            }
        }
    }
}
