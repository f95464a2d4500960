/*
 * Reads and updates test point data through Entity Framework, and each method creates and disposes
 * its own DataModelContainer, so no context is shared between calls. GetLocationHierarchyIds loads
 * an organization's locations once and passes that in-memory list to the recursive
 * GetChildLocations, which walks the parent links without further queries. The other methods run
 * one query, or one query followed by a single SaveChanges. The two update methods turn any
 * exception into a false result instead of throwing. The name check narrows the affected test
 * points to those actually being renamed before handing their locations to
 * CheckTestPointNameExistAtLocation.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Get List of Location Ids associated with  the child all levels of plant selected in the UI during test point creation
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="LocationPlantArray"></param>
        /// <returns></returns>
        public List<int> GetLocationHierarchyIds(int organizationId, int[] LocationPlantArray)
        {
            // The context is disposed by the using block below, which also covers the early
            // return.
            var dataModel = new DataModelContainer();
            List<LocationMaster> resultLocationList = new List<LocationMaster>();
            List<LocationMaster> fetchLocationList = new List<LocationMaster>();
            using (dataModel)
            {
                // This is the only database query in the hierarchy walk: every later lookup,
                // including the recursion, filters this list in memory.
                fetchLocationList = dataModel.LocationMaster.Where(exp => exp.OrganizationId == organizationId).ToList();

                foreach (var item in LocationPlantArray)
                {
                    //Get the parent Location (plant) details
                    var parentLocation = fetchLocationList.Where(expression => expression.OrganizationId == organizationId && (expression.LocationId == item)).FirstOrDefault();
                    // A plant id that is not in this organization is skipped; each plant is
                    // followed by its own child locations.
                    if (parentLocation != null)
                    {
                        // The plant itself is added whatever its status; only its descendants are
                        // filtered to Active in GetChildLocations.
                        resultLocationList.Add(parentLocation);
                        resultLocationList.AddRange(GetChildLocations(organizationId, parentLocation.LocationId, fetchLocationList));
                    }
                }

                // Ids are not de-duplicated, so a plant passed twice, or a plant that is also a
                // descendant of another passed plant, contributes its ids more than once.
                return resultLocationList.Select(x => x.LocationId).ToList<int>();
            }
        }

        /// <summary>
        /// Gets all the child Location ids corresponding to one parent location
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="parentLocationId"></param>
        /// <returns></returns>
        public List<LocationMaster> GetChildLocations(int organizationId, int parentLocationId, List<LocationMaster> masterLocationList)
        {
            // Result order is the direct children first, then each child's subtree in turn; for
            // plant 1 with children 2 and 3, 2 having child 4 and 4 having child 6, and 3 having
            // child 5, the result is 2, 3, 4, 6, 5.
            var resultLocationList = new List<LocationMaster>();
            var childLocationTemp = new List<LocationMaster>();
            var dataModel = new DataModelContainer();
            using (dataModel)
            {
                //Get all the child locations ids associated with the parent location id 
                var childLocationList = masterLocationList.Where(expression => expression.OrganizationId == organizationId
                                                                                && expression.ParentLocationId == parentLocationId
                                                                                && expression.Status == (int)Common.LocationStatus.Active);
                // An inactive child is dropped together with its whole subtree, because recursion
                // only descends from the children kept here.
                resultLocationList.AddRange(childLocationList.ToList<LocationMaster>());
                // At this point resultLocationList holds only direct children; subtree results go
                // to childLocationTemp so the list being enumerated is not changed, which would
                // throw InvalidOperationException.
                foreach (var childLoc in resultLocationList)
                {
                    //Get the child locations ids recursively 
                    childLocationTemp.AddRange(this.GetChildLocations(organizationId, childLoc.LocationId, masterLocationList));
                }

                // The recursion ends at locations that have no active children, where an empty
                // list comes back.
                resultLocationList.AddRange(childLocationTemp);
                return resultLocationList;
            }
        }

        /// <summary>
        /// Gets details of perticular Test Point
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="testPointId"></param>
        /// <returns>Details of Test Points</returns>
        public TestPointMaster GetTestPointDetails(int organizationId, int testPointId)
        {
            using (var dataModel = new DataModelContainer())
            {
                // Returns null when no test point has this id within the given organization, so an
                // id belonging to another organization also yields null.
                return dataModel.TestPointMaster.FirstOrDefault(
                    x => x.OrganizationId == organizationId && x.TestPointId == testPointId);
            }
        }

        /// <summary>
        /// Returns true when the organization has at least one test point with Inactive status; no
        /// details are loaded.
        /// </summary>
        public bool GetTestPointListDetails(int organizationId)
        {
            using (var dataModel = new DataModelContainer())
            {
                return dataModel.TestPointMaster.Any(
                    x => x.OrganizationId == organizationId && x.Status == (int)Common.TestPointStatus.Inactive);
            }
        }

        /// <summary>
        /// get the Test point id if for the import id if import id is passed
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="importId"></param>
        /// <returns></returns>
        public int GetTestPointIdFromImportId(int organizationId, int importId)
        {
            using (var dataModel = new DataModelContainer())
            {
                int testPointId = 0;
                // The query is not run until FirstOrDefault; if several test points share the
                // import id, the first returned is used.
                var tstPntLinq = dataModel.TestPointMaster.Where(expression => expression.OrganizationId == organizationId &&
                                                            expression.ImportId == importId);

                var tstPnt = tstPntLinq.FirstOrDefault();
                if (tstPnt != null)
                {
                    testPointId = tstPnt.TestPointId;
                }

                // Zero means no test point in the organization has this import id.
                return testPointId;
            }
        }

        /// <summary>
        /// Fetch test types
        /// </summary>
        /// <param name="organizationId">from client</param>
        /// <returns>List of test types</returns>
        public List<OrganizationTestMethodMaster> GetTestTypes(int organizationId)
        {
            using (var dataModel = new DataModelContainer())
            {
                // With lazy loading and proxies off, the returned entities are plain objects whose
                // navigation properties stay empty after the context is disposed unless set by
                // hand, as done below.
                dataModel.Configuration.LazyLoadingEnabled = false;

                dataModel.Configuration.ProxyCreationEnabled = false;

                var testTypes = dataModel.OrganizationTestMethodMaster.Where(
                    expression => expression.OrganizationId == organizationId
                                  && expression.IsApplicable).Select(testType => testType).ToList();

                foreach (var testMethod in testTypes)
                {
                    // One extra query runs per test method; versions are matched by organization
                    // and method id only, not by applicability.
                    var testMethodVersions =
                        dataModel.OrganizationTestMethodVersions.Where(
                            expression => expression.OrganizationId == organizationId
                                          && expression.TestMethodId == testMethod.TestMethodId).Select(
                            testTypeVersions => testTypeVersions).ToList();

                    // Attaching the versions here is the only way they reach the caller, since
                    // lazy loading is disabled.
                    testMethod.OrganizationTestMethodVersions = testMethodVersions;
                }

                return testTypes;
            }
        }

        /// <summary>
        /// Updates the status of inactive test points
        /// </summary>
        /// <param name="testPointViewModel"></param>
        /// <returns></returns>
        public bool UpdateStatusOfInactiveTestPoints(TestPointViewModel testPointViewModel)
        {
            var dataModel = new DataModelContainer();
            using (dataModel)
            {
                try
                {
                    // The whole group is loaded; narrowing to the inactive locations happens in
                    // memory on the next line.
                    var testPointList = dataModel.TestPointMaster.Where(tstPt => tstPt.OrganizationId == testPointViewModel.OrganizationId
                                                    && tstPt.TestPointGroupId == testPointViewModel.TestPointGroupId)
                                                    .Select(testpoints => testpoints).ToList();

                    // Each test point is kept if its LocationId occurs in InactiveLocationIds; a
                    // null list throws inside the try, so the method returns false.
                    var filteredTestPoints = testPointList.Where(x => testPointViewModel.InactiveLocationIds.Exists(y => x.LocationId == y)).ToList();
                    for (int i = 0; i < filteredTestPoints.Count; i++)
                    {
                        // Every matching test point gets status 2, whatever its current status.
                        filteredTestPoints[i].Status = 2;
                        // Marking the whole entity Modified makes SaveChanges write all of its
                        // columns, not only Status.
                        dataModel.Entry(filteredTestPoints[i]).State = System.Data.Entity.EntityState.Modified;
                    }

                    // All status changes are saved together; with no matching test points nothing
                    // is written and the method still returns true.
                    dataModel.SaveChanges();
                    return true;
                }
                catch
                {
                    // The exception is discarded, so callers learn only that the update failed,
                    // not why.
                    return false;
                }
            }
        }

        /// <summary>
        /// Update the TestPointCustomParameterMapping table with the given parameter
        /// </summary>
        /// <param name="tstPntCustmParamMapping"></param>
        /// <param name="isToApplyChangesToAll"></param>
        /// <returns></returns>
        public bool UpdateTestPointCustmParameterMapping(TestPointCustomParameterMapping tstPntCustmParamMapping, bool isToApplyChangesToAll)
        {
            using (var dataModel = new DataModelContainer())
            {
                try
                {
                    // Apply-to-all adds one mapping per Active test point whose TestPointGroupId
                    // equals testPointGroupId; the passed TestPointId is not used, and this query
                    // has no organization filter.
                    if (isToApplyChangesToAll)
                    {
                        //Get all the TestPoints corresponding to the same TestPointGroupId
                        var testPointIds = dataModel.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointGroupId && tstPt.Status == (int)Common.TestPointStatus.Active)
                                        .Select(testPoints => testPoints.TestPointId).ToList();
                        //Add changes to all the TestPoints passed in the parameter
                        for (int i = 0; i < testPointIds.Count; i++)
                        {
                            // Each new row copies organization, version, parameter and category
                            // from the passed mapping and takes only its TestPointId from the
                            // group.
                            TestPointCustomParameterMapping testPointCustomParameter = new TestPointCustomParameterMapping();
                            testPointCustomParameter.TestPointId = testPointIds[i];
                            testPointCustomParameter.OrganizationId = tstPntCustmParamMapping.OrganizationId;
                            testPointCustomParameter.TestPointVersion = tstPntCustmParamMapping.TestPointVersion;
                            testPointCustomParameter.ParameterId = tstPntCustmParamMapping.ParameterId;
                            testPointCustomParameter.CategoryId = tstPntCustmParamMapping.CategoryId;
                            dataModel.TestPointCustomParameterMapping.Add(testPointCustomParameter);
                            dataModel.Entry(testPointCustomParameter).State = System.Data.Entity.EntityState.Added;
                        }
                    }
                    else
                    {
                        // A new entity is built instead of adding the passed object, so only these
                        // five fields are saved.
                        TestPointCustomParameterMapping testPointCustParameterMapping = new TestPointCustomParameterMapping();
                        testPointCustParameterMapping.TestPointId = tstPntCustmParamMapping.TestPointId;
                        testPointCustParameterMapping.OrganizationId = tstPntCustmParamMapping.OrganizationId;
                        testPointCustParameterMapping.TestPointVersion = tstPntCustmParamMapping.TestPointVersion;
                        testPointCustParameterMapping.ParameterId = tstPntCustmParamMapping.ParameterId;
                        testPointCustParameterMapping.CategoryId = tstPntCustmParamMapping.CategoryId;
                        dataModel.TestPointCustomParameterMapping.Add(testPointCustParameterMapping);
                        dataModel.Entry(testPointCustParameterMapping).State = System.Data.Entity.EntityState.Added;
                    }
                    // Entity Framework saves all added rows in one transaction, so in the
                    // apply-to-all case either every mapping is written or none is; a group with
                    // no Active test points writes nothing and returns true.
                    dataModel.SaveChanges();

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Checking if test point name exists
        /// </summary>
        /// <param name="testPointMaster"></param>
        /// <param name="isApplyToAll"></param>
        /// <returns></returns>
        public List<string> CheckTestPointNameExist(TestPointMaster testPointMaster, bool isApplyToAll)
        {
            using (var dataModel = new DataModelContainer())
            {
                var testPoints = new List<TestPointMaster>();

                //If to apply to all, else for single TestPoint
                if (isApplyToAll)
                {
                    // Every non-deleted test point in the same organization and group is
                    // considered.
                    testPoints = dataModel.TestPointMaster.Where(tstPt => tstPt.OrganizationId == testPointMaster.OrganizationId
                                                    && tstPt.TestPointGroupId == testPointMaster.TestPointGroupId
                                                    && tstPt.Status != (int)Common.TestPointStatus.Deleted)
                                                    .Select(testpoints => testpoints).ToList();
                }
                else
                {
                    // Only the exact id and version are matched here; unlike the group case, there
                    // is no organization filter.
                    testPoints = dataModel.TestPointMaster.Where(tstPt => tstPt.TestPointId == testPointMaster.TestPointId
                                                    && tstPt.TestPointVersion == testPointMaster.TestPointVersion
                                                    && tstPt.Status != (int)Common.TestPointStatus.Deleted)
                                                    .Select(testpoints => testpoints).ToList();
                }
                var locationIds = new List<int>();
                foreach (var testpoint in testPoints)
                {
                    //If TestPoint name differs then check for the name existence or else no need to check for the existence as name was not changed
                    if (testpoint.TestPointName != testPointMaster.TestPointName)
                    {
                        // For a group at locations 10, 11 and 12 where the test point at 12
                        // already has the new name, locationIds becomes 10 and 11; two renamed
                        // test points at one location add that id twice.
                        locationIds.Add(testpoint.LocationId);
                    }
                }

                // When nothing is renamed, or no test points were found, the name check is skipped
                // and an empty list is returned.
                if (locationIds.Count > 0)
                {
                    return CheckTestPointNameExistAtLocation(testPointMaster.OrganizationId, testPointMaster.TestPointName, locationIds);
                }
                else
                {
                    return new List<string>();
                }
            }
        }
    }
}
