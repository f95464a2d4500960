/*
 * Reads and writes an organization's migration data through DataModelContainer contexts that each
 * method opens and disposes itself: locations and levels, categories, custom parameters, test
 * methods, test points, sample plans, results, and country, state and city lookups. Because every
 * context is short-lived, the entities returned are detached and no change tracking carries over
 * between calls. Ids for new results, locations and categories continue from the current
 * per-organization maximum, while test points and plans continue from table-wide maxima. Bulk
 * result saving runs inside one TransactionScope and passes its context through the AddToContext
 * overloads, which save every thirtieth item and hand back a fresh context. Test point import
 * first builds in-memory lists, then ImportedTestPointsDataEntry turns them into DataTables and
 * sends them to a single stored procedure.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Transactions;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// API to migrate the data
    /// </summary>
    public partial class DataMigration
    {    
        /// <summary>
        /// Function to save the adhoc test plan result data in Bulk
        /// </summary>
        /// <param name="testPlanResultList">testPlanResult Data</param>
        /// <param name="organizationId">organization Id</param>
        public void AddBulkAdHocTestPlanResult(List<KeyValuePair<AdhocTestPlanResult, List<TestResultCustomParameterMapping>>> testPlanResultList, int organizationId)
        {
            // Every SaveChanges below runs inside this scope, including the intermediate ones
            // inside AddToContext, and the scope allows up to 30 minutes. The saves become
            // permanent only when ts.Complete() is reached. Any exception therefore rolls back
            // every batch, even batches that were already saved.
            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 30, 0)))
            {
                // Declared outside the try block so that finally can dispose whichever context is
                // current at that point, since AddToContext may replace it partway through the
                // loop.
                DataModelContainer dbContext = null;
                try
                {
                    long maxResultId;
                    dbContext = new DataModelContainer();
                    // Change detection is switched off because the entities are only added, never
                    // modified. Added entities are still inserted, and each Add skips a scan of
                    // everything already tracked, which matters as batches grow.
                    dbContext.Configuration.AutoDetectChangesEnabled = false;
                    // Numbering continues from the organization's highest ResultId in
                    // TestPlanResult, or from 0 when the organization has none. For example, a
                    // highest value of 120 makes the first item 121 and the next 122.
                    maxResultId = dbContext.TestPlanResult.Any(x => x.OrganizationId == organizationId) ? dbContext.TestPlanResult.Where(x => x.OrganizationId == organizationId).Max(x => x.ResultId) : 0;
                    // Running 1-based item count handed to AddToContext, where every multiple of
                    // 30 triggers a save and a new context.
                    var i = 0;
                    foreach (KeyValuePair<AdhocTestPlanResult, List<TestResultCustomParameterMapping>> entity in testPlanResultList)
                    {
                        maxResultId = maxResultId + 1;
                        var list = entity.Value;
                        // ForEach runs immediately, so each mapping receives this item's number
                        // and not a later value of maxResultId.
                        list.ForEach(x => x.ResultId = maxResultId);
                        // The returned context must replace dbContext, because when i is a
                        // multiple of 30 AddToContext disposes the context it was given.
                        dbContext = this.AddToContext(dbContext, entity.Key, ++i, 30, true);
                    }

                    // Saves the items left after the last full batch. With 65 items, AddToContext
                    // already saved after items 30 and 60, and this call saves items 61 to 65.
                    dbContext.SaveChanges();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (dbContext != null)
                    {
                        // Disposes the current context. After a recreate this is not the one
                        // created above, because AddToContext disposed each earlier one.
                        dbContext.Dispose();
                    }
                }

                // Reached only when no exception escaped, so the whole transaction commits.
                // Otherwise leaving the using block rolls it back.
                ts.Complete();
            }
        }

        /// <summary>
        /// Function to save the testplan result data in Bulk
        /// </summary>
        /// <param name="testPlanResultList">testPlanResult Data</param>
        /// <param name="organizationId">organization Id</param>
        public void AddBulkTestPlanResult(List<KeyValuePair<TestPlanResult, List<TestResultCustomParameterMapping>>> testPlanResultList, int organizationId)
        {
            // Same transaction rules as the ad hoc variant: every batch saved below commits
            // together at ts.Complete() or not at all.
            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 30, 0)))
            {
                DataModelContainer dbContext = null;
                try
                {
                    long maxResultId;
                    dbContext = new DataModelContainer();
                    dbContext.Configuration.AutoDetectChangesEnabled = false;
                    // Same per-organization numbering as the ad hoc variant. It starts from the
                    // highest existing ResultId, or 0 when there is none, and adds one per item.
                    maxResultId = dbContext.TestPlanResult.Any(x => x.OrganizationId == organizationId) ? dbContext.TestPlanResult.Where(x => x.OrganizationId == organizationId).Max(x => x.ResultId) : 0;
                    var i = 0;
                    foreach (KeyValuePair<TestPlanResult, List<TestResultCustomParameterMapping>> entity in testPlanResultList)
                    {
                        maxResultId = maxResultId + 1;
                        var list = entity.Value;
                        list.ForEach(x => x.ResultId = maxResultId);

                        // The result and then its mappings are queued under the same count i. When
                        // i is a multiple of 30, the result's batch is saved and the context is
                        // replaced before the mappings are added.
                        dbContext = this.AddToContext(dbContext, entity.Key, ++i, 30, true);
                        // This call sees the same count, so for a multiple of 30 it saves and
                        // replaces the context a second time. Those mappings are then committed in
                        // a separate SaveChanges from their result, but still inside the one
                        // transaction.
                        dbContext = this.AddToContext(dbContext, entity.Value, i, 30, true);
                    }

                    // Flushes whatever remains after the last full batch of 30.
                    dbContext.SaveChanges();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (dbContext != null)
                    {
                        dbContext.Dispose();
                    }
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// Function to add a custom parameter
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="parameter">Custom parameter data</param>
        /// <returns>true when done</returns>
        public bool AddCustomParameters(int organizationId, OrganizationCustomParameterVersions parameter)
        {
            using (var dbContext = new DataModelContainer())
            {
                // The insert is done inside CustomParameter.AddCustomParameter, which receives the
                // organization, the parameter name and the creator. This context is not passed to
                // it.
                CustomParameter customParameter = new CustomParameter();
                customParameter.AddCustomParameter(organizationId, parameter.ParameterName, parameter.CreatedBy, null);
                dbContext.SaveChanges();
            }

            // Returns true whenever no exception was thrown; there is no path that returns false.
            return true;
        }

        /// <summary>
        /// Function to insert location Level data
        /// </summary>
        /// <param name="locationLevelList">Location Level Master</param>
        public void AddLocationLevels(List<LocationLevelMaster> locationLevelList)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Levels are inserted exactly as given, keeping the ids and organization the
                // caller set on them.
                dbContext.LocationLevelMaster.AddRange(locationLevelList);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Function to insert location data
        /// </summary>
        /// <param name="locationList">location master</param>
        /// <returns>location data</returns>
        public List<LocationMaster> AddLocations(List<LocationMaster> locationList)
        {
            using (var dbContext = new DataModelContainer())
            {
                // An empty list is returned as it came, without any query or insert.
                if (locationList.Any())
                {
                    // The first location's organization drives both the numbering and the
                    // preferences, so the list is expected to hold a single organization.
                    var organizationId = locationList.FirstOrDefault().OrganizationId;
                    // Takes the highest LocationId already used in that organization, or 0 when it
                    // has none.
                    var maxLocationId = dbContext.LocationMaster.Any(x => x.OrganizationId == organizationId) ? dbContext.LocationMaster.Where(x => x.OrganizationId == organizationId).Max(x => x.LocationId) : 0;
                    // Assigns consecutive ids in list order. With a highest id of 7, three new
                    // locations become 8, 9 and 10, and these ids are then used by the mappings
                    // and preferences below.
                    locationList.ForEach(x => x.LocationId = ++maxLocationId);  
                    List<EntityLocationMapping> entityLocationMapping = new List<EntityLocationMapping>();
                    List<LocationPreference> locationPreference = new List<LocationPreference>();
                    if (locationList != null && locationList.Count > 0)
                    {
                        // Only top-level locations, those with parent 0, get user mappings,
                        // preferences and default test method data.
                        var LocationlistRoot = locationList.Where(ex => ex.ParentLocationId == 0 && ex.ParentLocationId != null).ToList();
                        if (LocationlistRoot.Count > 0)
                        {
                            DefaultData defaultData = new DefaultData();
                            Organization organization = new Organization();
                            // Organization settings are read once and then copied into every root
                            // location's preference.
                            List<OrganizationConfiguration> organizationConfiguration = organization.RetriveOrganizationSessionMobileData(organizationId);
                            // FirstOrDefault leaves the timeout null when the organization has no
                            // configuration row.
                            int? sessionTimeout = organizationConfiguration.Where(x => x.OrganizationId == organizationId).Select(x => x.SessionTimeout).FirstOrDefault();                            
                            foreach (LocationMaster master in LocationlistRoot)
                            {
                                // Maps the root location to the user recorded as its creator.
                                EntityLocationMapping location = new EntityLocationMapping();
                                location.OrganizationId = master.OrganizationId;
                                location.EntityType = (int)LocationMapping.UserWise;
                                location.EntityID = master.CreatedBy;
                                location.LocationId = master.LocationId;
                                entityLocationMapping.Add(location);
                                // A second mapping to entity 2 is added unless the creator already
                                // is 2. Either way, entity 2 ends up mapped exactly once to every
                                // root location.
                                if (master.CreatedBy != 2)
                                {
                                    location = new EntityLocationMapping();
                                    location.OrganizationId = master.OrganizationId;
                                    location.EntityType = (int)LocationMapping.UserWise;
                                    location.EntityID = 2;
                                    location.LocationId = master.LocationId;
                                    entityLocationMapping.Add(location);
                                }

                                // Preferences start from fixed date, number and temperature
                                // settings, plus the organization's session timeout and mobile
                                // data storage period.
                                LocationPreference locationPreferenceData = new LocationPreference()
                                {
                                    OrganizationId = organizationId,
                                    LocationId = master.LocationId,
                                    SessionTimeout = sessionTimeout,
                                    MobileDataStoragePeriod = organizationConfiguration.Where(x => x.OrganizationId == organizationId).Select(x => x.MobileDataStoragePeriod).FirstOrDefault(),
                                    DateFormat = "MM/dd/yyyy",
                                    NumberFormat = 1,
                                    TemperatureUnit = 4,
                                    IsMilitaryTime = false,
                                    RequirePasswordForDevice = false
                                };
                                locationPreference.Add(locationPreferenceData);

                                // Runs once per root location through DefaultData, outside this
                                // context and before the locations themselves are saved below.
                                defaultData.InsertDefaultTestMethodData(organizationId, master.CreatedBy, master.LocationId);
                            }
                        }
                    };
                    // Mappings and locations are written in the first SaveChanges.
                    dbContext.EntityLocationMapping.AddRange(entityLocationMapping);
                    // AddRange returns the same entities it was given, and ToList copies them into
                    // the new list that the caller receives.
                    locationList = dbContext.LocationMaster.AddRange(locationList).ToList();
                    dbContext.SaveChanges();
                    // Preferences are added and saved only after the locations carrying their
                    // LocationIds have been written.
                    dbContext.LocationPreference.AddRange(locationPreference);
                    dbContext.SaveChanges();
                    return locationList;
                }

                // Reached only when the list is empty.
                return locationList;
            }           
        }

        /// <summary>
        /// Function to insert the new organization Category
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="category">organization category details</param>
        public OrganizationCategoryMaster AddOrganizationCategory(int organizationId, OrganizationCategoryMaster category)
        {
            OrganizationCategoryMaster result;

            using (var dbContext = new DataModelContainer())
            {
                // Starts from 1 when the organization has no categories, so its first custom
                // category gets id 2. Otherwise it takes the highest id plus one, so a highest id
                // of 5 gives 6.
                int customcategoryMaxid = dbContext.OrganizationCategoryMaster.Where(x => x.OrganizationId == organizationId).Any() ? dbContext.OrganizationCategoryMaster.Where(x => x.OrganizationId == organizationId).Max(x => x.OrganizationCategoryId) : 1;
                // The pre-increment leaves customcategoryMaxid equal to the new id, which the
                // re-read below relies on.
                category.OrganizationCategoryId = ++customcategoryMaxid;
                dbContext.OrganizationCategoryMaster.Add(category);
                dbContext.SaveChanges();

                // Reads the saved row back by organization and new id. Returns null if no row
                // matches.
                result = dbContext.OrganizationCategoryMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.OrganizationCategoryId == customcategoryMaxid);

                return result;

            }
        }

        /// <summary>
        /// Function to save the test plan result data
        /// </summary>
        /// <param name="testPlanResult">test plan result</param>
        /// <returns>result id</returns>
        public long AddTestPlanResult(TestPlanResult testPlanResult)
        {
            long resultId = 0;
            using (var dbContext = new DataModelContainer())
            {
                dbContext.TestPlanResult.Add(testPlanResult);
                dbContext.SaveChanges();
                // Read after SaveChanges so that a key produced by the database is returned.
                // Otherwise this is the value the caller set.
                resultId = testPlanResult.ResultId;
            }

            return resultId;
        }

        /// <summary>
        /// Function to insert test points with mapping
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="userId">user id</param>
        /// <param name="testPointList">test point list</param>
        /// <param name="PlantsNames">plants names</param>
        /// <param name="TestPointCount">number of imported test points</param>
        public void AddTestPointsWithMappings(int organizationId, int userId, List<TestPointWithMapping> testPointList, List<string> PlantsNames, out int TestPointCount)
        {
            try
            {
                List<TestPointMaster> testPointInsertList = new List<TestPointMaster>();
                List<TestPlanTestPointMapping> testPlanTestPointMappingList = new List<TestPlanTestPointMapping>();
                List<TestPointCustomParameterMapping> testPointCustomParameterMappingList = new List<TestPointCustomParameterMapping>();
                List<TestPointTestMethodMapping> testPointTestMethodMappingList = new List<TestPointTestMethodMapping>();
                var testPlanInsertList = new List<TestPlanMaster>();
                // Starting points used when the database has no test points. Because each id is
                // incremented before use, the first new ids are then 2.
                var maxTestPointId = 1;
                var maxTestPointGroupId = 1;
                var maxTestPlanId = 1;
                Guid? currentDbId = null;
                using (var dbContext = new DataModelContainer())
                {
                    dbContext.Configuration.AutoDetectChangesEnabled = false;
                    // These maxima are table-wide rather than per organization. The plan maximum
                    // is read only when test points exist.
                    if (dbContext.TestPointMaster.Any())
                    {
                        // New ids continue from the table's highest values, so a highest test
                        // point id of 500 makes the first imported point 501.
                        maxTestPointId = dbContext.TestPointMaster.Max(x => x.TestPointId);
                        maxTestPointGroupId = dbContext.TestPointMaster.Max(x => x.TestPointGroupId);
                        maxTestPlanId = dbContext.TestPlanMaster.Max(x => x.TestPlanId);
                    }

                    // Reads the GUID of the database's primary data file, which is file_id 1 in
                    // sys.database_files. It is stamped as DBId on every plan created below.
                    currentDbId = dbContext.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                }

                // A second context is used for matching; the first one was needed only for the
                // maxima and the database id.
                using (var dbContext = new DataModelContainer())
                {
                    CustomParameter customParameter = new CustomParameter();

                    // Current plans of this organization, loaded once and then matched in memory.
                    List<TestPlanMaster> systemUserTestPlan = this.GetDBTestPlanMapping(organizationId);
                    // Names of the plans requested by the import rows that carry a plan.
                    List<string> sampleNames = testPointList.Where(y => y.testPlan != null).Select(x => x.testPlan.TestPlanName).ToList();                    

                    // The name match has no organization filter. The organization is applied when
                    // a plan is picked from testplanMap below. A plan saved without a plant (the
                    // seeded plan 1, plans from the sample plan screens) matches none.
                    List<int> locId = dbContext.LocationMaster.Where(x => PlantsNames.Contains(x.LocationName)).Select(y => y.LocationId).ToList();
                    // Keeps existing plans whose plant is one of the named plants and whose name
                    // is requested. The List.Contains name test here is case-sensitive, while the
                    // lookup further down ignores case.
                    List<TestPlanMaster> testplanMap = systemUserTestPlan.Where(x => locId.Contains(x.LocationId ?? 0) && sampleNames.Contains(x.TestPlanName)).ToList();
                    foreach (var item in testPointList)
                    {                        
                        // Rows without a test point skip this block.
                        if (item.testPoint != null)
                        {
                            // Each point gets a new id and its own new group id, both counted up
                            // from the maxima read above, so imported points never share a group.
                            item.testPoint.CreatedDate = DateTime.UtcNow;
                            item.testPoint.TestPointId = ++maxTestPointId;
                            item.testPoint.TestPointGroupId = ++maxTestPointGroupId;
                            testPointInsertList.Add(item.testPoint);                            
                            // Parameter mappings take the new id and the point's own version, so
                            // they key to exactly this point row.
                            item.parameterMapping.ForEach(x =>
                                    {
                                        x.TestPointId = item.testPoint.TestPointId;
                                        x.TestPointVersion = item.testPoint.TestPointVersion;
                                    });
                                
                            testPointCustomParameterMappingList.AddRange(item.parameterMapping);
                            // The single test method mapping is keyed the same way, by new id and
                            // version.
                            item.methodMapping.TestPointId = item.testPoint.TestPointId;
                            item.methodMapping.TestPointVersion = item.testPoint.TestPointVersion;
                            testPointTestMethodMappingList.Add(item.methodMapping);
                        }

                        if (item.testPlan != null)
                        {
                            // Values used when a new plan has to be made: the next plan id and
                            // version 1.
                            var testPlanId = 0;
                            short testPlanVersion = 1;
                            // Matching here ignores case and is limited to this organization. It
                            // covers both existing plans and plans created earlier in this same
                            // loop.
                            TestPlanMaster testPlan = testplanMap
                                .FirstOrDefault(x => x.OrganizationId == organizationId && x.TestPlanName.ToLower() == item.testPlan.TestPlanName.ToLower());

                            if (testPlan != null)
                            {
                                // A found plan is reused with its id and version, so this point
                                // joins that plan.
                                testPlanId = testPlan.TestPlanId;
                                testPlanVersion = testPlan.TestPlanVersion;
                            }
                            else
                            {
                                // The new plan's plant is resolved from the test point's location
                                // through GetPlantIdForLocationList. FirstOrDefault yields the
                                // type's default when nothing is found.
                                List<int> locIds = new List<int>();
                                locIds.Add(item.testPoint.LocationId);
                                // New plan ids continue from the maximum read above, so a highest
                                // id of 40 makes the first new plan 41.
                                testPlanId = ++maxTestPlanId;
                                testPlanInsertList.Add(
                                    new TestPlanMaster()
                                    {
                                        CreatedBy = userId,
                                        CreatedDate = DateTime.UtcNow,
                                        IsCurrent = true,
                                        IsImported = true,
                                        IsNoRepeat = true,
                                        IsRandomizationApplicable = false,
                                        OrganizationId = organizationId,                                        
                                        Status = (short)TestPlanStatus.Active,
                                        TestPlanId = testPlanId,
                                        TestPlanName = item.testPlan.TestPlanName,
                                        TestPlanVersion = (short)1,
                                        TestPlanTypeId = (short)TestPlanType.Single,
                                        DBId = currentDbId,
                                        LocationId = customParameter.GetPlantIdForLocationList(organizationId, locIds).ToList().FirstOrDefault()
                                    });
                                // The next points of this plan join it rather than make another.
                                testplanMap.Add(testPlanInsertList.Last());
                                locIds.Clear();
                            }

                            if (item.testPlan != null)
                            {
                                List<int> locIds = new List<int>();
                                locIds.Add(item.testPoint.LocationId);
                                // Links the imported point to its plan at the plan's version, with
                                // the plant resolved the same way as for a new plan.
                                testPlanTestPointMappingList.Add(new TestPlanTestPointMapping
                                {
                                    CreatedBy = userId,
                                    IsRandom = false,
                                    Order = item.testPlanTestPointMapping.Order,
                                    OrganizationId = organizationId,
                                    TestPlanId = testPlanId,
                                    TestPlanVersion = testPlanVersion,
                                    TestPointId = item.testPoint.TestPointId,
                                    TestPointVersion = item.testPoint.TestPointVersion,
                                    LocationId = customParameter.GetPlantIdForLocationList(organizationId, locIds).ToList().FirstOrDefault()
                                });
                                locIds.Clear();
                            }
                        }
                    }

                    // Renumbers the orders within each plan from 1, in ascending TestPointId,
                    // replacing any order given by the import. For a plan receiving points 301,
                    // 299 and 305, the orders become 299→1, 301→2 and 305→3. Only mappings from
                    // this import are counted.
                    testPlanTestPointMappingList.GroupBy(x => x.TestPlanId).ToList().ForEach(x =>
                        {
                            short order = 1;
                            x.OrderBy(y => y.TestPointId).ToList().ForEach(z => z.Order = order++);
                        });

                    // The out parameter has to be assigned before the call that fills it.
                    TestPointCount = 0;
                    // All five lists reach the database together through the stored procedure;
                    // neither context above has saved anything.
                    this.ImportedTestPointsDataEntry(testPointInsertList, testPointTestMethodMappingList, testPlanTestPointMappingList, testPointCustomParameterMappingList, testPlanInsertList, out TestPointCount);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Function to save the test result custom parameter data in Bulk
        /// </summary>
        /// <param name="mappingList">test result custom parameter mapping</param>
        public void AddTestResultCustomParameterMapping(List<TestResultCustomParameterMapping> mappingList)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Inserts all mappings in one SaveChanges, using the ResultIds the caller set.
                dbContext.TestResultCustomParameterMapping.AddRange(mappingList);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Function to erase the location Level table
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        public void EraseLocationLevels(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // RemoveRange loads the organization's levels and marks them deleted, and
                // SaveChanges then deletes them. Other organizations are not touched.
                dbContext.LocationLevelMaster.RemoveRange(dbContext.LocationLevelMaster.Where(x => x.OrganizationId == organizationId));
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Function to retrieve Location Levels
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of location master</returns>
        public List<LocationLevelMaster> GetLocationLevels(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // ToList runs the query before the context is disposed, so the returned levels are
                // detached.
                var dbLocations = dbContext.LocationLevelMaster.Where(x => x.OrganizationId == organizationId).ToList();
                return dbLocations;
            }
        }

        /// <summary>
        /// Function to retrieve locations
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of location master</returns>
        public List<LocationMaster> GetLocations(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Only active locations are returned.
                List<LocationMaster> locationMasters = dbContext.LocationMaster.Where(x => x.OrganizationId == organizationId && x.Status == (short)LocationStatus.Active).ToList();
                return locationMasters;
            }
        }

        /// <summary>
        /// Function to retrieve organization category
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of organization Category</returns>
        public List<OrganizationCategoryMaster> GetOrganizationCategories(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Returns every category of the organization, with no status filter.
                List<OrganizationCategoryMaster> orgCategory = dbContext.OrganizationCategoryMaster.Where(x => x.OrganizationId == organizationId).ToList();
                return orgCategory;
            }
        }

        /// <summary>
        /// Function to retrieve the existing organization custom parameters
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <returns>Organization custom parameters</returns>
        public List<OrganizationCustomParameterMaster> GetOrganizationCustomParameters(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // With lazy loading off, the versions below exist only because Include loads them.
                // That lets the returned masters be read after the context is gone.
                dbContext.Configuration.LazyLoadingEnabled = false;
                // Keeps masters with at least one version that is not inactive. Include still
                // returns every version of those masters, inactive ones included.
                var parameterMaster = dbContext.OrganizationCustomParameterMaster
                    .Include("OrganizationCustomParameterVersions")
                    .Where(x => x.OrganizationId == organizationId && x.OrganizationCustomParameterVersions.Any(y => y.Status != (short)TestStatus.Inactive))
                    .ToList();

                return parameterMaster;
            }
        }

        /// <summary>
        /// Function to retrieve the existing organization test methods
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <returns>Organization test methods</returns>
        public List<OrganizationTestMethodMaster> GetOrganizationTestMethods(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Uses the same eager loading as for custom parameters, but with no status filter
                // on masters or versions.
                dbContext.Configuration.LazyLoadingEnabled = false;
                var testMethodMaster = dbContext.OrganizationTestMethodMaster
                    .Include("OrganizationTestMethodVersions")
                    .Where(x => x.OrganizationId == organizationId)
                    .ToList();
                return testMethodMaster;
            }
        }

        /// <summary>
        /// Function to retrieve sample plans
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of test plan master</returns>
        public List<TestPlanMaster> GetSamplePlans(int organizationId)
        {
            List<TestPlanMaster> testPlanMaster = new List<TestPlanMaster>();

            using (var dbContext = new DataModelContainer())
            {
                // Returns every active plan row of the organization, whatever its version or
                // IsCurrent flag.
                testPlanMaster = dbContext.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.Status == (short)TestPlanStatus.Active).ToList();
            }

            return testPlanMaster;
        }

        /// <summary>
        /// Function to retrieve test plan test point mapping
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of test plan test point mapping</returns>
        public List<TestPlanTestPointMapping> GetTestPlanTestPointMapping(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Returns every mapping of the organization, across all plans and versions.
                var testPlanTestPointMapping = dbContext.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId).ToList();
                return testPlanTestPointMapping;
            }
        }

        /// <summary>
        /// Function to get the current test plan name for a test point id
        /// </summary>
        /// <param name="testPointId">current test point id</param>
        /// <returns>test plan name</returns>
        public string GetExistingTestPlanNameforTestPointId(int testPointId)
        {
            string result;
            using (var context = new DataModelContainer())
            {
                // The inner lookup is translated into the same SQL query. It takes the first
                // mapping for the test point, then the first plan with that id, whatever its
                // organization or version. If no plan is found, FirstOrDefault returns null and
                // reading TestPlanName throws.
                result = context.TestPlanMaster.Where(y => y.TestPlanId == context.TestPlanTestPointMapping.Where(x => x.TestPointId == testPointId).FirstOrDefault().TestPlanId).FirstOrDefault().TestPlanName;
            }

            return result;
        }

        /// <summary>
        /// Function to map test plan with testpoints
        /// </summary>
        /// <param name="testPoints">test points list</param>
        /// <param name="testPlanId">test plan id</param>
        /// <returns>first mapped test point</returns>
        public TestPointMaster GetTestPlanTestPointMapping(List<TestPointMaster> testPoints, int testPlanId)
        {
            using (var context = new DataModelContainer())
            {
                // Points are checked in list order with one query each, and the first point mapped
                // to the plan wins. An empty list, or no mapped point, gives null.
                foreach(var tpitem in testPoints)
                {

                    var query = context.TestPlanTestPointMapping.Where(x => x.TestPlanId == testPlanId && x.TestPointId == tpitem.TestPointId).ToList();
                    
                    if(query.Count > 0)
                    {
                        int _testpointid = query.FirstOrDefault().TestPointId;

                        // The point is re-read by id only, so when several versions exist the
                        // first row the database returns is used.
                        TestPointMaster _testpointmaster = context.TestPointMaster.Where(y => y.TestPointId == _testpointid).FirstOrDefault();
                        return _testpointmaster;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Function to retrieve test point results
        /// </summary>
        /// <param name="resultId">result id</param>
        /// <returns>List of test point result</returns>
        public List<TestPointResult> GetTestPointResults(long resultId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Returns all test point rows belonging to one result.
                List<TestPointResult> testPointResult = dbContext.TestPointResult.Where(x => x.ResultId == resultId).ToList();
                return testPointResult;
            }
        }

        /// <summary>
        /// Function to retrieve test points
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of test point master</returns>
        public List<TestPointMaster> GetTestPoints(int organizationId)
        {
            List<TestPointMaster> testPointMaster = new List<TestPointMaster>();
            using (var dbContext = new DataModelContainer())
            {
                // Returns points with any status except Deleted.
                testPointMaster = dbContext.TestPointMaster
                    .Where(expression => expression.OrganizationId == organizationId && expression.Status != (short)TestPointStatus.Deleted)
                    .Select(testPoint => testPoint).ToList();
            }

            return testPointMaster;
        }

        /// <summary>
        /// Function to retrieve test plan results
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <returns>List of string</returns>
        public HashSet<string> GetTestResultImportIds(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Only non-empty ImportIds are kept. The HashSet constructor reads the query while
                // the context is still open, and the set lets a caller test membership quickly.
                HashSet<string> testResultImportIds = new HashSet<string>(dbContext.TestPlanResult.Where(x => x.OrganizationId == organizationId && string.IsNullOrEmpty(x.ImportId) == false).Select(x => x.ImportId));
                return testResultImportIds;
            }
        }

        /// <summary>
        /// Function to get user name
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>user name</returns>
        public string GetUserName(int userId)
        {
            using (var context = new DataModelContainer())
            {
                // A missing user leaves dbUser null, so building the name throws. First and last
                // name are joined with one space.
                var dbUser = context.UserMaster.Where(x => x.UserId == userId).FirstOrDefault();
                return dbUser.FirstName + " " + dbUser.LastName;
            }
        }

        /// <summary>
        /// Function to mark test method as Active
        /// </summary>
        /// <param name="testMethods">test method short names</param>
        /// <param name="organizationId">organization id</param>
        /// <param name="userId">user id</param>
        public void MarkTestMethodsAsActive(List<KeyValuePair<string, string>> testMethods, int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Only each pair's Key is read, and it is used as the test method short name.
                foreach (KeyValuePair<string, string> item in testMethods)
                {
                    string testMethodShortName = item.Key;
                    // The master is found through any of its versions having that short name,
                    // compared without regard to case. A match is required, because a null result
                    // throws on the next line.
                    OrganizationTestMethodMaster query1 = context.OrganizationTestMethodMaster.Include("OrganizationTestMethodVersions")
                        .Where(x => x.OrganizationId == organizationId &&
                                    x.OrganizationTestMethodVersions.Any(y => y.ShortName.ToLower() == testMethodShortName.ToLower()))
                                    .FirstOrDefault();

                    query1.IsApplicable = true;
                    query1.EditedBy = userId;
                    query1.EditedDate = DateTime.UtcNow;
                    // The master is saved before its version is checked, so each item costs two
                    // SaveChanges.
                    context.SaveChanges();

                    // The version row is looked up separately by organization and short name, and
                    // the first match is taken.
                    OrganizationTestMethodVersions query2 = context.OrganizationTestMethodVersions.Where(x => x.OrganizationId == organizationId &&
                                    x.ShortName.ToLower() == testMethodShortName.ToLower()).FirstOrDefault();

                    // Only a version missing either threshold gets defaults. Its range is set to
                    // the default bounds, with pass at the minimum plus 1 and fail at the maximum
                    // minus 1. A version that has both thresholds keeps all four values.
                    if (query2.PassThreshold == null || query2.FailThreshold == null)
                    {
                        query2.MinRange = Constants.ATPDefaultMinValue;
                        query2.MaxRange = Constants.ATPDefaultMaxValue;
                        query2.PassThreshold = Constants.ATPDefaultMinValue + 1;
                        query2.FailThreshold = Constants.ATPDefaultMaxValue - 1;
                    }

                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Function to Update single testPlan
        /// </summary>
        /// <param name="testPlan">Test Plan</param>
        /// <param name="userId">User Id</param>
        public void UpdateSingleTestPlan(TestPlanMaster testPlan, int userId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // The edit stamp is set on the caller's object first, then copied onto the tracked
                // row along with the other fields.
                testPlan.LastEditDate = System.DateTime.UtcNow;
                testPlan.LastEditedBy = userId;
                // Matched by plan id and organization, taking the first row found. With no match,
                // attachedTestPlan is null and the next line throws.
                var attachedTestPlan = dbContext.TestPlanMaster.Where(x => x.TestPlanId == testPlan.TestPlanId && x.OrganizationId == testPlan.OrganizationId).FirstOrDefault();
                // Every listed field is overwritten from testPlan, CreatedBy and CreatedDate
                // included, so the caller must supply the original creation values. Fields not
                // listed here keep their stored values.
                attachedTestPlan.CreatedBy = testPlan.CreatedBy;
                attachedTestPlan.CreatedDate = testPlan.CreatedDate;
                attachedTestPlan.DBId = testPlan.DBId;
                attachedTestPlan.ImportId = testPlan.ImportId;
                attachedTestPlan.IsCurrent = testPlan.IsCurrent;
                attachedTestPlan.IsImported = testPlan.IsImported;
                attachedTestPlan.IsNoRepeat = testPlan.IsNoRepeat;
                attachedTestPlan.LastEditDate = testPlan.LastEditDate;
                attachedTestPlan.LastEditedBy = testPlan.LastEditedBy;
                attachedTestPlan.LocationId = testPlan.LocationId;
                attachedTestPlan.LockedBy = testPlan.LockedBy;
                attachedTestPlan.RandomPointCount = testPlan.RandomPointCount;
                attachedTestPlan.Status = testPlan.Status;
                attachedTestPlan.TestPlanName = testPlan.TestPlanName;
                attachedTestPlan.TestPlanTypeId = testPlan.TestPlanTypeId;
                attachedTestPlan.TestPlanVersion = testPlan.TestPlanVersion;
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Function to add testResultCustomParameterMapping to context
        /// </summary>
        /// <param name="dbContext">db context</param>
        /// <param name="list">testResultCustomParameterMapping object</param>
        /// <param name="count">count value</param>
        /// <param name="commitCount">commit count</param>
        /// <param name="recreateContext">recreate Context knowledge</param>
        /// <returns>db context object</returns>
        private DataModelContainer AddToContext(DataModelContainer dbContext, List<TestResultCustomParameterMapping> list, int count, int commitCount, bool recreateContext)
        {
            // Each mapping is added to the context's set on its own; with change detection off, no
            // scan runs between adds.
            list.ForEach(x => dbContext.Set<TestResultCustomParameterMapping>().Add(x));

            // count is the caller's running item number. With commitCount 30, the calls numbered
            // 30, 60 and 90 save, and all others only queue.
            if (count % commitCount == 0)
            {
                dbContext.SaveChanges();
                // Disposing and replacing the context drops everything it tracked, so the next
                // batch starts with an empty change tracker. The new context keeps change
                // detection off, like the caller's.
                if (recreateContext)
                {
                    dbContext.Dispose();
                    dbContext = new DataModelContainer();
                    dbContext.Configuration.AutoDetectChangesEnabled = false;
                }
            }

            // Callers must continue with this returned context, because after a recreate it
            // differs from the argument.
            return dbContext;
        }

        /// <summary>
        ///  Function to add testPlanResult to context
        /// </summary>
        /// <param name="dbContext">db context</param>
        /// <param name="entity">testPlanResult object</param>
        /// <param name="count">count value</param>
        /// <param name="commitCount">commit count</param>
        /// <param name="recreateContext">recreate Context knowledge</param>
        /// <returns>db context object</returns>
        private DataModelContainer AddToContext(DataModelContainer dbContext, TestPlanResult entity, int count, int commitCount, bool recreateContext)
        {
            // Same batching as the mapping overload, adding one test plan result per call.
            dbContext.Set<TestPlanResult>().Add(entity);

            if (count % commitCount == 0)
            {
                dbContext.SaveChanges();
                if (recreateContext)
                {
                    dbContext.Dispose();
                    dbContext = new DataModelContainer();
                    dbContext.Configuration.AutoDetectChangesEnabled = false;
                }
            }

            return dbContext;
        }

        /// <summary>
        /// Function to add adhocTestPlanResult to context
        /// </summary>
        /// <param name="dbContext">db context</param>
        /// <param name="entity">adhocTestPlanResult object</param>
        /// <param name="count">count value</param>
        /// <param name="commitCount">commit count</param>
        /// <param name="recreateContext">recreate Context knowledge</param>
        /// <returns>db context object</returns>
        private DataModelContainer AddToContext(DataModelContainer dbContext, AdhocTestPlanResult entity, int count, int commitCount, bool recreateContext)
        {
            // Same batching for one ad hoc result per call. With count 29 the entity is only
            // queued; with count 30 it is saved together with the 29 before it.
            dbContext.Set<AdhocTestPlanResult>().Add(entity);

            if (count % commitCount == 0)
            {
                dbContext.SaveChanges();
                if (recreateContext)
                {
                    dbContext.Dispose();
                    dbContext = new DataModelContainer();
                    dbContext.Configuration.AutoDetectChangesEnabled = false;
                }
            }

            return dbContext;
        }
        /// <summary>
        /// Update testOrder
        /// </summary>
        public void UpdateTestOrderForTestPointResult()
        {
            using (var dbContext = new DataModelContainer())
            {
                // Runs the stored procedure by name with no parameters, so all of its work happens
                // in the database.
                string cmdText = "UpdateTestOrderIsFinalInTestPointResult";
                var cmd = dbContext.Database.Connection.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = cmdText;
                // A command created from the context's connection needs that connection opened
                // explicitly before it can execute.
                dbContext.Database.Connection.Open();
                cmd.ExecuteNonQuery();
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Update testOrder
        /// </summary>
        public void UpdateTestOrderForAdhocTestPoint()
        {
            using (var dbContext = new DataModelContainer())
            {
                // Same pattern as the test point result version, but for the ad hoc result
                // procedure.
                string cmdText = "UpdateTestOrderIsFinalInAdhocTestPointResult";
                var cmd = dbContext.Database.Connection.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = cmdText;
                dbContext.Database.Connection.Open();
                cmd.ExecuteNonQuery();
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Function to perform Imported Test Points Data Entry
        /// </summary>
        /// <param name="testPointInsertList">test Point Insert List</param>
        /// <param name="testPointTestMethodMappingList">test Point Test Method Mapping List</param>
        /// <param name="testPlanTestPointMappingList">test Plan Test Point Mapping List</param>
        /// <param name="testPointCustomParameterMappingList">test Point Custom Parameter Mapping List</param>
        /// <param name="testPlanList">test Plan Insert List</param>
        /// <param name="TestPointCount">Output Parameter for testPointCount</param>
        private void ImportedTestPointsDataEntry(List<TestPointMaster> testPointInsertList,
                                                 List<TestPointTestMethodMapping> testPointTestMethodMappingList,
                                                 List<TestPlanTestPointMapping> testPlanTestPointMappingList,
                                                 List<TestPointCustomParameterMapping> testPointCustomParameterMappingList,
                                                 List<TestPlanMaster> testPlanList,
                                                 out int TestPointCount)
        {
            // Stays 0 when the procedure returns no row or an empty count.
            TestPointCount = 0;

            #region
            // Each DataTable below mirrors one list and is sent as one table-valued parameter of
            // USP_ImportTestPointFileData. SQL Server matches such columns by position, so the
            // column order must follow the table types defined in the database.
            DataTable testpointData = new DataTable("TestPointMaster");

            // adding columns to the intial data table for all required fields
            testpointData.Columns.Add(new DataColumn("OrganizationId", typeof(int)));
            testpointData.Columns.Add(new DataColumn("TestPointId", typeof(int)));
            testpointData.Columns.Add(new DataColumn("TestPointVersion", typeof(short)));
            testpointData.Columns.Add(new DataColumn("LocationId", typeof(int)));
            testpointData.Columns.Add(new DataColumn("TestPointName", typeof(string)));
            testpointData.Columns.Add(new DataColumn("Status", typeof(short)));
            testpointData.Columns.Add(new DataColumn("IsCurrent", typeof(bool)));
            // Nullable entity values are written as DBNull.Value below, and any cell left unset in
            // a new row is DBNull as well.
            testpointData.Columns.Add(new DataColumn("PassThreshold", typeof(int)) { AllowDBNull = true });
            testpointData.Columns.Add(new DataColumn("FailThreshold", typeof(int)) { AllowDBNull = true });
            testpointData.Columns.Add(new DataColumn("Description", typeof(string)));
            testpointData.Columns.Add(new DataColumn("TestPointImage", typeof(byte[])));
            testpointData.Columns.Add(new DataColumn("IsImported", typeof(bool)) { AllowDBNull = true });
            testpointData.Columns.Add(new DataColumn("ImportId", typeof(int)) { AllowDBNull = true });
            testpointData.Columns.Add(new DataColumn("TestPointGroupId", typeof(int)));
            testpointData.Columns.Add(new DataColumn("ImageLastEditedDate", typeof(DateTime)) { AllowDBNull = true });
            testpointData.Columns.Add(new DataColumn("CreatedBy", typeof(int)));
            testpointData.Columns.Add(new DataColumn("CreatedDate", typeof(DateTime)));
            testpointData.Columns.Add(new DataColumn("LastEditedBy", typeof(int)) { AllowDBNull = true });
            testpointData.Columns.Add(new DataColumn("LastEditDate", typeof(DateTime)) { AllowDBNull = true });

            // One row per new test point, carrying the ids assigned in AddTestPointsWithMappings.
            foreach (TestPointMaster item in testPointInsertList)
            {
                DataRow dr = null;
                dr = testpointData.NewRow();
                dr["OrganizationId"] = item.OrganizationId;
                dr["TestPointId"] = item.TestPointId;
                dr["TestPointVersion"] = item.TestPointVersion;
                dr["LocationId"] = item.LocationId;
                dr["TestPointName"] = item.TestPointName;
                dr["Status"] = item.Status;
                dr["IsCurrent"] = item.IsCurrent;
                // Each nullable field is copied when it has a value and written as DBNull.Value
                // otherwise.
                if (item.PassThreshold != null)
                {
                    dr["PassThreshold"] = item.PassThreshold;
                }
                else
                {
                    dr["PassThreshold"] = DBNull.Value;
                }

                if (item.FailThreshold != null)
                {
                    dr["FailThreshold"] = item.FailThreshold;
                }
                else
                {
                    dr["FailThreshold"] = DBNull.Value;
                }

                dr["Description"] = item.Description;
                dr["TestPointImage"] = item.TestPointImage;

                if (item.IsImported != null)
                {
                    dr["IsImported"] = item.IsImported;
                }
                else
                {
                    dr["IsImported"] = DBNull.Value;
                }

                if (item.ImportId != null)
                {
                    dr["ImportId"] = item.ImportId;
                }
                else
                {
                    dr["ImportId"] = DBNull.Value;
                }

                dr["TestPointGroupId"] = item.TestPointGroupId;

                if (item.ImageLastEditedDate != null)
                {
                    dr["ImageLastEditedDate"] = item.ImageLastEditedDate;
                }
                else
                {
                    dr["ImageLastEditedDate"] = DBNull.Value;
                }

                dr["CreatedBy"] = item.CreatedBy;
                dr["CreatedDate"] = item.CreatedDate;
                if (item.LastEditedBy != null)
                {
                    dr["LastEditedBy"] = item.LastEditedBy;
                }
                else
                {
                    dr["LastEditedBy"] = DBNull.Value;
                }

                if (item.LastEditDate != null)
                {
                    dr["LastEditDate"] = item.LastEditDate;
                }
                else
                {
                    dr["LastEditDate"] = DBNull.Value;
                }

                if (dr != null)
                {
                    // adding the testpoint to intial data table
                    testpointData.Rows.Add(dr);
                }
            }

            // Holds the test method mappings, one for each imported point.
            DataTable testpointtestmethodData = new DataTable("TestPointTestMethodMapping");

            // adding columns to the intial data table for all required fields
            testpointtestmethodData.Columns.Add(new DataColumn("OrganizationId", typeof(int)));
            testpointtestmethodData.Columns.Add(new DataColumn("TestPointId", typeof(int)));
            testpointtestmethodData.Columns.Add(new DataColumn("TestPointVersion", typeof(short)));
            testpointtestmethodData.Columns.Add(new DataColumn("TestMethodId", typeof(short)));
            testpointtestmethodData.Columns.Add(new DataColumn("IsThresholdOverridden", typeof(bool)));
            testpointtestmethodData.Columns.Add(new DataColumn("ATPPassThreshold", typeof(decimal)));
            testpointtestmethodData.Columns.Add(new DataColumn("ATPFailThreshold", typeof(decimal)));
            testpointtestmethodData.Columns.Add(new DataColumn("ThresholdType", typeof(short)));
            testpointtestmethodData.Columns.Add(new DataColumn("PassThresholdMax", typeof(decimal)));
            testpointtestmethodData.Columns.Add(new DataColumn("FailThresholdMin", typeof(decimal)));

            foreach (TestPointTestMethodMapping item in testPointTestMethodMappingList)
            {
                DataRow dr = null;
                dr = testpointtestmethodData.NewRow();
                // Threshold fields follow the same rule: copy the value, or write DBNull when it
                // is missing.
                if (item.ATPFailThreshold != null)
                {
                    dr["ATPFailThreshold"] = item.ATPFailThreshold;
                }
                else
                {
                    dr["ATPFailThreshold"] = DBNull.Value;
                }

                if (item.ATPPassThreshold != null)
                {
                    dr["ATPPassThreshold"] = item.ATPPassThreshold;
                }
                else
                {
                    dr["ATPPassThreshold"] = DBNull.Value;
                }

                if (item.FailThresholdMin != null)
                {
                    dr["FailThresholdMin"] = item.FailThresholdMin;
                }
                else
                {
                    dr["FailThresholdMin"] = DBNull.Value;
                }

                dr["IsThresholdOverridden"] = item.IsThresholdOverridden;
                dr["OrganizationId"] = item.OrganizationId;

                if (item.PassThresholdMax != null)
                {
                    dr["PassThresholdMax"] = item.PassThresholdMax;
                }
                else
                {
                    dr["PassThresholdMax"] = DBNull.Value;
                }

                dr["TestMethodId"] = item.TestMethodId;
                dr["TestPointId"] = item.TestPointId;
                dr["TestPointVersion"] = item.TestPointVersion;
                dr["ThresholdType"] = item.ThresholdType;

                if (dr != null)
                {
                    // adding the testpointmethodmapping to intial data table
                    testpointtestmethodData.Rows.Add(dr);
                }
            }

            // Plan-to-point links, carrying the renumbered Order and the resolved plant.
            DataTable testplantestpointData = new DataTable("TestPlanTestPointMapping");

            // adding columns to the intial data table for all required fields
            testplantestpointData.Columns.Add(new DataColumn("OrganizationId", typeof(int)));
            testplantestpointData.Columns.Add(new DataColumn("TestPlanId", typeof(int)));
            testplantestpointData.Columns.Add(new DataColumn("TestPlanVersion", typeof(short)));
            testplantestpointData.Columns.Add(new DataColumn("TestPointId", typeof(int)));
            testplantestpointData.Columns.Add(new DataColumn("TestPointVersion", typeof(short)));
            testplantestpointData.Columns.Add(new DataColumn("Order", typeof(short)));
            testplantestpointData.Columns.Add(new DataColumn("IsRandom", typeof(bool)));
            testplantestpointData.Columns.Add(new DataColumn("CreatedBy", typeof(int)));
            testplantestpointData.Columns.Add(new DataColumn("LastEditedBy", typeof(int)));
            testplantestpointData.Columns.Add(new DataColumn("LocationId", typeof(int))); // add locationid

            foreach (TestPlanTestPointMapping item in testPlanTestPointMappingList)
            {
                DataRow dr = null;
                dr = testplantestpointData.NewRow();
                if (item.LastEditedBy != null)
                {
                    dr["LastEditedBy"] = item.LastEditedBy;
                }
                else
                {
                    dr["LastEditedBy"] = DBNull.Value;
                }

                if (item.Order != null)
                {
                    dr["Order"] = item.Order;
                }
                else
                {
                    dr["Order"] = DBNull.Value;
                }

                // CreatedBy and TestPlanId are written only when they have a value; otherwise the
                // cell keeps the new row's DBNull.
                if (item.CreatedBy != null)
                {
                    dr["CreatedBy"] = item.CreatedBy;
                }
                
                dr["IsRandom"] = item.IsRandom;
                dr["OrganizationId"] = item.OrganizationId;
                if (item.TestPlanId != null)
                {
                    dr["TestPlanId"] = item.TestPlanId;
                }
                
                dr["TestPlanVersion"] = item.TestPlanVersion;
                dr["TestPointId"] = item.TestPointId;
                dr["TestPointVersion"] = item.TestPointVersion;
                dr["LocationId"] = item.LocationId; // add locationid
                if (dr != null)
                {
                    // adding the testplanmapping to intial data table
                    testplantestpointData.Rows.Add(dr);
                }
            }

            // Custom parameter mappings for every imported point.
            DataTable parameterData = new DataTable("TestPointCustomParameterMapping");

            // adding columns to the intial data table for all required fields
            parameterData.Columns.Add(new DataColumn("OrganizationId", typeof(int)));
            parameterData.Columns.Add(new DataColumn("TestPointId", typeof(int)));
            parameterData.Columns.Add(new DataColumn("TestPointVersion", typeof(short)));
            parameterData.Columns.Add(new DataColumn("CategoryId", typeof(int)));
            parameterData.Columns.Add(new DataColumn("ParameterId", typeof(short)));
            parameterData.Columns.Add(new DataColumn("ParameterVersion", typeof(short)));

            foreach (TestPointCustomParameterMapping item in testPointCustomParameterMappingList)
            {
                DataRow dr = null;
                dr = parameterData.NewRow();
                dr["CategoryId"] = item.CategoryId;
                dr["OrganizationId"] = item.OrganizationId;
                dr["ParameterId"] = item.ParameterId;
                if (item.ParameterVersion != null)
                {
                    dr["ParameterVersion"] = item.ParameterVersion;
                }
                else
                {
                    dr["ParameterVersion"] = DBNull.Value;
                }

                dr["TestPointId"] = item.TestPointId;
                dr["TestPointVersion"] = item.TestPointVersion;
                if (dr != null)
                {
                    // adding the parameter item to intial data table
                    parameterData.Rows.Add(dr);
                }
            }

            // Holds new plans only; existing plans that the import reused are not in this list.
            DataTable testPlanData = new DataTable("TestPointCustomParameterMapping");

            // adding columns to the intial data table for all required fields
            testPlanData.Columns.Add(new DataColumn("OrganizationId", typeof(int)));
            testPlanData.Columns.Add(new DataColumn("TestPlanId", typeof(int)));
            testPlanData.Columns.Add(new DataColumn("TestPlanVersion", typeof(short)));
            testPlanData.Columns.Add(new DataColumn("TestPlanTypeId", typeof(int)));
            testPlanData.Columns.Add(new DataColumn("TestPlanName", typeof(string)));
            testPlanData.Columns.Add(new DataColumn("LocationId", typeof(int)));
            testPlanData.Columns.Add(new DataColumn("Status", typeof(short)));
            testPlanData.Columns.Add(new DataColumn("IsCurrent", typeof(bool)));
            testPlanData.Columns.Add(new DataColumn("LockedBy", typeof(int)));
            testPlanData.Columns.Add(new DataColumn("IsImported", typeof(bool)) { AllowDBNull = true });
            testPlanData.Columns.Add(new DataColumn("ImportId", typeof(int)) { AllowDBNull = true });
            testPlanData.Columns.Add(new DataColumn("RandomPointCount", typeof(short)));
            testPlanData.Columns.Add(new DataColumn("IsNoRepeat", typeof(bool)));
            testPlanData.Columns.Add(new DataColumn("DBId", typeof(Guid)) { AllowDBNull = true });
            testPlanData.Columns.Add(new DataColumn("Description", typeof(string)) { AllowDBNull = true });
            testPlanData.Columns.Add(new DataColumn("IsRandomizationApplicable", typeof(bool)));
            testPlanData.Columns.Add(new DataColumn("IsScheduleApplicable", typeof(bool)));
            testPlanData.Columns.Add(new DataColumn("LastResultSyncDate", typeof(DateTime)) { AllowDBNull = true });
            testPlanData.Columns.Add(new DataColumn("CreatedDate", typeof(DateTime)));
            testPlanData.Columns.Add(new DataColumn("CreatedBy", typeof(int)));
            testPlanData.Columns.Add(new DataColumn("LastEditDate", typeof(DateTime)) { AllowDBNull = true });
            testPlanData.Columns.Add(new DataColumn("LastEditedBy", typeof(int)) { AllowDBNull = true });

            foreach (TestPlanMaster item in testPlanList)
            {
                DataRow dr = null;
                dr = testPlanData.NewRow();
                dr["OrganizationId"] = item.OrganizationId;
                dr["CreatedBy"] = item.CreatedBy;
                dr["CreatedDate"] = item.CreatedDate;
                dr["IsCurrent"] = item.IsCurrent;
                dr["IsImported"] = item.IsImported;
                dr["IsNoRepeat"] = item.IsNoRepeat;
                dr["IsRandomizationApplicable"] = item.IsRandomizationApplicable;
                dr["Status"] = item.Status;
                dr["TestPlanId"] = item.TestPlanId;
                dr["TestPlanName"] = item.TestPlanName;
                dr["TestPlanVersion"] = item.TestPlanVersion;
                dr["TestPlanTypeId"] = item.TestPlanTypeId;
                // RandomPointCount and IsScheduleApplicable are fixed at 0 for every imported
                // plan. Description, LockedBy, ImportId, LastResultSyncDate, LastEditDate and
                // LastEditedBy are never set, so they stay DBNull.
                dr["RandomPointCount"] = 0;
                dr["IsScheduleApplicable"] = 0;
                dr["DBId"] = item.DBId;
                dr["LocationId"] = item.LocationId;
                if (dr != null)
                {
                    // adding the testplan item to intial data table
                    testPlanData.Rows.Add(dr);
                }
            }
            #endregion

            using (DataModelContainer dbContext = new DataModelContainer())
            {
                try
                {
                    // All five tables reach the database in a single call, so the procedure
                    // handles their inserts together.
                    string storedProcName = "USP_ImportTestPointFileData";
                    var cmd = dbContext.Database.Connection.CreateCommand();
                    // CommandTimeout is measured in seconds, so this allows 60000 seconds.
                    cmd.CommandTimeout = 60000;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = storedProcName;
                    var param1 = cmd.CreateParameter();
                    param1.ParameterName = "@TestPointMaster";
                    param1.Value = testpointData;
                    var param2 = cmd.CreateParameter();
                    param2.ParameterName = "@TestPointTestMethodMapping";
                    param2.Value = testpointtestmethodData;
                    var param3 = cmd.CreateParameter();
                    param3.ParameterName = "@TestPlanTestPointMapping";
                    param3.Value = testplantestpointData;
                    var param4 = cmd.CreateParameter();
                    param4.ParameterName = "@TestPointCustomParameterMapping";
                    param4.Value = parameterData;
                    var param5 = cmd.CreateParameter();
                    param5.ParameterName = "@TestPlanMaster";
                    param5.Value = testPlanData;
                    cmd.Parameters.Add(param1);
                    cmd.Parameters.Add(param2);
                    cmd.Parameters.Add(param3);
                    cmd.Parameters.Add(param4);
                    cmd.Parameters.Add(param5);
                    // Opened by hand because the command is built on the context's connection
                    // rather than going through the context.
                    dbContext.Database.Connection.Open();

                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Only the first row is read, and its TestPointCount column becomes
                            // the count reported to the caller.
                            if (reader.HasRows && reader.Read())
                            {
                                // Convert.ToString turns DBNull into an empty string, so a null
                                // count becomes 0. Otherwise the text is parsed, so the text 42
                                // gives 42.
                                if (Convert.ToString(reader["TestPointCount"]) == "")
                                {
                                    TestPointCount = 0;
                                }
                                else
                                {
                                    TestPointCount = Convert.ToInt32(Convert.ToString(reader["TestPointCount"]));
                                }
                            }
                        }
                        finally
                        {
                            // Always call Close when done reading.
                            dbContext.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Closes again in case the reader was never created; closing an already closed
                    // connection does nothing.
                    dbContext.Database.Connection.Close();
                }
            }
        }


        /// <summary>
        /// Function to get the CountryId for a country name
        /// </summary>
        /// <param name="countryName">countryName as string</param>
        /// <returns>countryId as int</returns>
        public int GetcountryId(string countryName)
        {
            // Only the empty string returns 0 without a query, while null is looked up like any
            // other name. A name with no exact match makes FirstOrDefault return null, and reading
            // CountryId then throws.
            if (countryName != "")
            {
                using (DataModelContainer dbContext = new DataModelContainer())
                {
                    int contryid = dbContext.CountryMaster.Where(x => x.CountryName == countryName).FirstOrDefault().CountryId;
                    return contryid;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Function to Mark Test Method As Active
        /// </summary>
        /// <param name="testMethodId">testMethodId as a int</param>
        /// <param name="organizationId">organizationId as a int</param>
        /// <param name="userId">userId as a int</param>
        public void MarkTestMethodsAsActive(int testMethodId, int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                var query1 = context.OrganizationTestMethodMaster.Include("OrganizationTestMethodVersions")
                    .Where(x => x.OrganizationId == organizationId &&
                                (int)x.TestMethodId == testMethodId)
                                .FirstOrDefault();

                // A method that is already applicable is left untouched, thresholds included. Only
                // the switch to applicable saves the master and may give the version default
                // thresholds.
                if (!query1.IsApplicable)
                {
                    query1.IsApplicable = true;
                    query1.EditedBy = userId;
                    query1.EditedDate = DateTime.UtcNow;
                    context.SaveChanges();

                    // Checks the first version row of that organization and test method.
                    var query2 = context.OrganizationTestMethodVersions.Where(x => x.OrganizationId == organizationId &&
                                    (int)x.TestMethodId == testMethodId).FirstOrDefault();

                    // Missing thresholds get the same defaults as in the short-name overload: the
                    // default range, with pass one above its minimum and fail one below its
                    // maximum.
                    if (query2.PassThreshold == null || query2.FailThreshold == null)
                    {
                        query2.MinRange = Constants.ATPDefaultMinValue;
                        query2.MaxRange = Constants.ATPDefaultMaxValue;
                        query2.PassThreshold = Constants.ATPDefaultMinValue + 1;
                        query2.FailThreshold = Constants.ATPDefaultMaxValue - 1;
                    }

                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Function to get the StateId for a state, adding the state when missing
        /// </summary>
        /// <param name="stateName">stateName as string</param>
        /// <param name="countryId">countryId as int</param>
        /// <returns>StateId as int</returns>
        public int GetStateId(string stateName, int countryId)
        {
            int stateid = 0;
            // A null or empty name returns 0 without touching the database.
            if (!string.IsNullOrEmpty(stateName))
            {
                using (var context = new DataModelContainer())
                {
                    // Requires an exact name match within the given country.
                    States_Master stateMaster = context.States_Master.Where(x => x.Name == stateName && x.CountryId == countryId).FirstOrDefault();
                    if (stateMaster == null)
                    {
                        Organization orgObj = new Organization();
                        // A missing state is created through Organization.AddState, and the id it
                        // returns is used.
                        stateid = orgObj.AddState(stateName, countryId);
                    }
                    else
                    {
                        stateid = stateMaster.StateId;
                    }
                }
            }

            return stateid;
        }

        /// <summary>
        /// Function to get the cityId for a city, adding the city when missing
        /// </summary>
        /// <param name="cityName">cityName as string</param>
        /// <param name="stateId">stateId as int</param>
        /// <param name="countryId">countryId as int</param>
        /// <returns>cityId as int</returns>
        public int GetCityId(string cityName, int stateId, int countryId)
        {
            int cityid = 0;
            // A null or empty name returns 0 without touching the database.
            if (!string.IsNullOrEmpty(cityName))
            {
                using (var context = new DataModelContainer())
                {
                    // The city must match name, state and country together.
                    Cities_Master cityMaster = context.Cities_Master.Where(x => x.Name == cityName && x.StateId == stateId && x.CountryId == countryId).FirstOrDefault();
                    if (cityMaster == null)
                    {
                        Organization orgObj = new Organization();
                        // A missing city is created through Organization.AddCity with the same
                        // three values, and the id it returns is used.
                        cityid = orgObj.AddCity(cityName, stateId, countryId);
                    }
                    else
                    {
                        cityid = cityMaster.CityID;
                    }
                }
            }

            return cityid;
        }

        /// <summary>
        /// Function to check for the existing names of levels
        /// </summary>
        /// <param name="organizationId">Organization Id to check on</param>
        /// <param name="countryId">Country Id to check on</param>
        /// <param name="stateId">State Id to check on</param>
        /// <param name="cityId">City Id to check on</param>
        /// <returns>List of level names</returns>
        public List<string> checkExistingLevelDetail(int organizationId, int countryId, int stateId, int cityId)
        {
            List<string> locationname = new List<string>();
            using (var context = new DataModelContainer())
            {
                // Finds the organization's active root locations (parent 0) located at exactly
                // this country, state and city.
                List<LocationMaster> locationMaster = context.LocationMaster.Where(x => x.CountryId == countryId && x.StateId == stateId && x.CityId == cityId && x.Status == (short)LocationStatus.Active && x.ParentLocationId == 0 && x.OrganizationId == organizationId).ToList();
                // Sorted by name, so the names kept below are the first ones alphabetically.
                List<LocationMaster> orderedLocationMaster = locationMaster.OrderBy(x => x.LocationName).ToList();
                if (locationMaster.Count > 0)
                {
                    foreach (LocationMaster master in orderedLocationMaster)
                    {
                        locationname.Add(master.LocationName);
                    }
                }
            }

            // At most three names are returned. For West, Alpha, Main and North the result is
            // Alpha, Main, North.
            locationname = locationname.Take(3).ToList();
            return locationname;
        }

        /// <summary>
        /// This Function is to get city and state id combination
        /// </summary>
        /// <param name="organizationId">organization identifier</param>
        /// <param name="countryId">country identifier</param>
        /// <param name="stateId">state identifier</param>
        /// <param name="cityId">city identifier</param>
        /// <returns>list of first level db locations</returns>
        public List<string> GetFirstLevelDbLocations(int organizationId, int? countryId, int stateId, int cityId)
        {
            using (var context = new DataModelContainer())
            {
                // Root locations are those whose parent equals LocationLevel.Root. The names are
                // read into memory first, then Distinct removes exact, case-sensitive duplicates.
                List<string> orgLocationMasters = context.LocationMaster
                .Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == (int)LocationLevel.Root &&
                exp.Status == (short)LocationStatus.Active && exp.CountryId == countryId && exp.StateId == stateId && exp.CityId == cityId).Select(exp => exp.LocationName).ToList().Distinct().ToList();
                return orgLocationMasters;
            }
        }

        /// <summary>
        /// Function to Get LocationId as integer
        /// </summary>
        /// <param name="loc">location name</param>
        /// <returns>LocationId as integer</returns>
        public int GetLocationId(string loc)
        {
            int locId;
            using (var context = new DataModelContainer())
            {
                // Searches every organization for an exact name match.
                var query = context.LocationMaster.Where(x => x.LocationName == loc);
                // SingleOrDefault gives 0 when no location has the name and throws when more than
                // one does.
                locId = query.Select(y => y.LocationId).SingleOrDefault();
            }

            return locId;
        }

        /// <summary>
        /// Function to get the host name of the latest application information
        /// </summary>
        /// <returns>string</returns>
        public string GetApplicationInfo()
        {
            string ServerName = "";
           
            using (var dbContext = new DataModelContainer())
            {                
               // Takes the host name of the row with the highest Id. With no rows the result is
               // null, which replaces the empty-string default.
               ServerName = dbContext.ApplicationInformation.OrderByDescending(appversion => appversion.Id).Select(appversion => appversion.HostName).FirstOrDefault();
            }
          return  ServerName;
        }

        /// <summary>
        /// Update the TestPlanName based on the provided testplanid
        /// </summary>
        /// <param name="testPlanId">testPlanId - testPlanId</param>
        /// <param name="testPlanName">testPlanName name to be used to update the existing test plan</param>
        public void UpdateTestPlanName(int testPlanId, string testPlanName)
        {

            using (var dbContext = new DataModelContainer())
            {
                // Matched by TestPlanId alone, so across several organizations or versions only
                // the first row found is renamed. No match leaves the data as it was.
                var queryResult = dbContext.TestPlanMaster.Where(v => v.TestPlanId == testPlanId).FirstOrDefault();

                if (queryResult != null)
                {
                    queryResult.TestPlanName = testPlanName;
                    dbContext.TestPlanMaster.Attach(queryResult);
                }

                dbContext.SaveChanges();
            }

        }

        /// <summary>
        /// Function to check if the testPlanName already exist or not
        /// </summary>
        /// <param name="testPlanName">testplanname to check</param>
        /// <returns>true or false</returns>
        public bool DoesTestPlanNameExist(string testPlanName)
        {
            bool isExist = false;
            using (var dbContext = new DataModelContainer())
            {

                // Checks the plans of every organization; whether letter case matters depends on
                // the database collation.
                isExist = dbContext.TestPlanMaster.Where(v => v.TestPlanName == testPlanName).FirstOrDefault() != null;
            }

            return isExist;
        }

        /// <summary>
        /// The organization's current sample plans, which imported test points are matched to by
        /// plan name and plant before a new plan is made.
        /// </summary>
        /// <param name="organizationId">The organization.</param>
        /// <returns>The current plans of the organization.</returns>
        public List<TestPlanMaster> GetDBTestPlanMapping(int organizationId)
        {
            using (var dbContext = new DataModelContainer())
            {
                // Returns only plans flagged IsCurrent, read into memory before the context is
                // disposed.
                return dbContext.TestPlanMaster.Where(testPlan => testPlan.OrganizationId == organizationId && testPlan.IsCurrent).ToList();
            }
        }
    }
}
