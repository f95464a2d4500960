/*
 * Turns an organization's flat set of top-level locations into a multi-level hierarchy by putting
 * new parent locations above existing ones and merging the children's test type settings.
 * GetTestTypeValuesForNewLocations runs first and fills each proposed parent record with a merged
 * test type list and the names whose thresholds disagree. UpgradeWithNewLocationData then works
 * inside one TransactionScope. It adds a top level, inserts the parents with default and
 * reconciled test types, and soft-deletes the other test methods. It also re-parents the children
 * and repoints test point mappings and results to the parents' test method ids. Each helper opens
 * its own DataModelContainer, so the steps share no context and are tied together only by the
 * ambient transaction their connections open under.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Holds no fields. Every method creates and disposes its own context, so an instance carries
    /// no state from one call to the next.
    /// </summary>
    public class ReconcilingFacility
    {
        /// <summary>
        /// Contains logic pertaining to Multi Facility Setting
        /// </summary>
        #region Methods

        /// <summary>
        /// Retrieves a list of facilities/building groups
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <returns>List of locations</returns> 
        public List<KeyValuePair<int, string>> GetBuildings(int organizationId)
        {
            List<KeyValuePair<int, string>> locationDetails;
            using (var context = new DataModelContainer())
            {
                locationDetails = new List<KeyValuePair<int, string>>();
                // Buildings are the organization's active locations with ParentLocationId 0, that
                // is, those at the top of the hierarchy. Rows come back in the order the database
                // returns them.
                var facilities = context.LocationMaster.Where(loc => loc.OrganizationId == organizationId && loc.ParentLocationId == 0 && loc.Status == (short)LocationStatus.Active)
                       .Select(location => new { locationId = location.LocationId, locationName = location.LocationName }).ToList();
                // When nothing matches, the empty list created above is returned, not null.
                if (facilities.Any())
                {
                    locationDetails = facilities.Select(building => new KeyValuePair<int, string>(building.locationId, building.locationName)).ToList();
                }
            }

            return locationDetails;
        }

        /// <summary>
        /// Static, unlike the other members, so it can be called without an instance. It reads a
        /// single flag from the organization row.
        /// </summary>
        public static bool isHavingMultiLocationSamplePlan(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // The flag is read from the caller's organization. An unknown organization gives
                // null here, and the property access throws NullReferenceException.
                return context.OrganizationMaster.FirstOrDefault(o => o.OrganizationId == organizationId).IsHavingMultiLocationSamplePlan;
            }
        }

        /// <summary>
        /// Get the old and new test type values for locations
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="reconcilingFacilities"></param>
        /// <returns></returns>
        public List<ReconcilingFacilityViewModel> GetTestTypeValuesForNewLocations(int organizationId, List<ReconcilingFacilityViewModel> reconcilingFacilities)
        {
            // Changes the passed records in place and returns the same list. Records without
            // children keep their TestTypes, CriteriaChangeRequired and TestTypesToChangeCriteria
            // untouched. The method never calls SaveChanges, so threshold values it clears below
            // live only in the returned models and are not written to the database here.
            using (var context = new DataModelContainer())
            {
                try
                {
                    foreach (ReconcilingFacilityViewModel record in reconcilingFacilities)
                    {
                        // Only proposed parents that will own existing locations need reconciling.
                        if (record.ChildLocationIds != null && record.ChildLocationIds.Count > 0)
                        {
                            // teastTypeDetails keeps one list per child, in ChildLocationIds
                            // order, so "first child" below means the first id in that list.
                            // duplicatelist gathers the "OT" rows of all children of this record,
                            // and listVar is the merged result.
                            List<List<OrganizationTestMethodViewModel>> teastTypeDetails = new List<List<OrganizationTestMethodViewModel>>();
                            List<OrganizationTestMethodViewModel> duplicatelist = new List<OrganizationTestMethodViewModel>();
                            List<OrganizationTestMethodViewModel> listVar = new List<OrganizationTestMethodViewModel>();
                            var isCriteriaChanged = false;
                            var testTypeNamesChanged = new List<string>();
                            foreach (int childId in record.ChildLocationIds)
                            {
                                //// Get the Old Test Names details.
                                var listdetails = from testType in context.OrganizationTestMethodMaster
                                                  join testTypeVersions in context.OrganizationTestMethodVersions
                                                      on testType.TestMethodId equals testTypeVersions.TestMethodId
                                                  where testType.OrganizationId == organizationId && testType.LocationId == childId && testTypeVersions.OrganizationId == organizationId && testTypeVersions.IsCurrent
                                                  select new OrganizationTestMethodViewModel
                                                  {
                                                      IsApplicable = testType.IsApplicable,
                                                      TestType = testType.TestType,
                                                      OrganizationTestMethodVersions = testTypeVersions,
                                                      IsDeleted = testType.IsDeleted
                                                  };
                                // The query runs here once per child, so a record with n children
                                // costs n round trips.
                                var teastTypeList = listdetails.ToList();
                                // Rows whose version ShortName is exactly "OT" are set apart. They
                                // are merged later by TestMethodName, while the other rows are
                                // merged by ShortName.
                                var duplicateList = teastTypeList.Where(x => x.OrganizationTestMethodVersions.ShortName == "OT").ToList();
                                if (duplicateList.Count != 0 && duplicateList != null)
                                {
                                    foreach (var item in duplicateList)
                                    {
                                        duplicatelist.Add(item);
                                    }
                                }

                                // What is stored for each child is its list without the rows just
                                // set apart.
                                teastTypeDetails.Add(teastTypeList.Except(duplicateList).ToList());
                            }

                            // The catalogue's short names drive the merge. This filter is a
                            // substring test ("OT" anywhere in the name), unlike the exact match
                            // above. A child test type whose ShortName is not in this list does
                            // not reach the result.
                            var newTestTypeNames = context.TestMethodMaster.Where(x => !x.ShortName.Contains("OT")).Select(x => x.ShortName).ToList();

                            foreach (var ttShortName in newTestTypeNames)
                            {
                                List<decimal?> passValues = new List<decimal?>();
                                List<decimal?> failValues = new List<decimal?>();
                                var isApplicable = false;

                                // For each child that has this short name, the thresholds of its
                                // first match are collected and IsApplicable is OR-ed in. For
                                // example, children A (pass 100, fail 200, applicable) and B (pass
                                // 150, fail 200, not applicable) give passValues [100,150],
                                // failValues [200,200] and isApplicable true.
                                for (var i = 0; i < teastTypeDetails.Count; i++)
                                {
                                    var additionalTestTypes = teastTypeDetails[i].Where(x => x.OrganizationTestMethodVersions.ShortName == ttShortName).ToList();
                                    if (additionalTestTypes.Any())
                                    {
                                        // Find returns the first matching row, the same one that
                                        // additionalTestTypes.First() gives on the next line.
                                        passValues.Add(teastTypeDetails[i].Find(x => x.OrganizationTestMethodVersions.ShortName == ttShortName).OrganizationTestMethodVersions.PassThreshold);
                                        failValues.Add(teastTypeDetails[i].Find(x => x.OrganizationTestMethodVersions.ShortName == ttShortName).OrganizationTestMethodVersions.FailThreshold);
                                        isApplicable = isApplicable || additionalTestTypes.First().IsApplicable;
                                    }
                                }

                                // The first child that has the type stands for the others; a type
                                // no child has keeps the catalogue's defaults.
                                var firstTestType = teastTypeDetails.SelectMany(x => x).FirstOrDefault(x => x.OrganizationTestMethodVersions.ShortName == ttShortName);
                                if (firstTestType == null)
                                {
                                    continue;
                                }

                                // Values disagree when any entry differs from the first. Lifted !=
                                // treats null versus a number as different and null versus null as
                                // equal. Past the null check above at least one child had the
                                // type, so both lists hold at least one value here. With the
                                // example above, 150 differs from 100, so this branch is taken.
                                if (passValues.Count != 0 && failValues.Count != 0 && (passValues.Any(x => x != passValues.First()) || failValues.Any(x => x != failValues.First())))
                                {
                                    // At least one child uses the type, so the disagreement must
                                    // be resolved. The type is flagged, and the first child's row,
                                    // with its thresholds, is proposed.
                                    if (isApplicable)
                                    {
                                        isCriteriaChanged = true;
                                        testTypeNamesChanged.Add(ttShortName);
                                        var oldTestType = firstTestType;
                                        oldTestType.IsApplicable = isApplicable;
                                        listVar.Add(oldTestType);
                                    }
                                    else
                                    {
                                        // Thresholds disagree but no child uses the type, so no
                                        // change is flagged. Both thresholds are cleared so that
                                        // none of the differing values is proposed.
                                        var criteriaNotChanged = firstTestType;
                                        criteriaNotChanged.IsApplicable = isApplicable;
                                        criteriaNotChanged.OrganizationTestMethodVersions.PassThreshold = null;
                                        criteriaNotChanged.OrganizationTestMethodVersions.FailThreshold = null;
                                        listVar.Add(criteriaNotChanged);
                                    }
                                }
                                else
                                {
                                    // All children agree, or only one has the type. The first
                                    // child's row is proposed with the merged applicability. For
                                    // example, two children both at pass 100 and fail 200 end
                                    // here.
                                    var emptyTestType = firstTestType;
                                    emptyTestType.IsApplicable = isApplicable;
                                    listVar.Add(emptyTestType);
                                }
                            }

                            // "OT" rows are reconciled the same way, but grouped by TestMethodName
                            // across all children.
                            if (duplicatelist != null && duplicatelist.Count != 0)
                            {
                                // Names found on more than one "OT" row need merging. A name seen
                                // once comes from a single row and is copied as it is on the next
                                // lines.
                                var duplicateTestTypes = duplicatelist.GroupBy(x => x.OrganizationTestMethodVersions.TestMethodName).Where(y => y.Count() > 1).Select(y => y.Key).ToList();
                                var difTestTypes = duplicatelist.Where(x => !duplicateTestTypes.Contains(x.OrganizationTestMethodVersions.TestMethodName)).ToList();
                                foreach (var tt in difTestTypes)
                                {
                                    listVar.Add(tt);
                                }
                                if (duplicateTestTypes != null && duplicateTestTypes.Count > 0)
                                {
                                    for (var i = 0; i < duplicateTestTypes.Count; i++)
                                    {
                                        List<decimal?> passValues = new List<decimal?>();
                                        List<decimal?> failValues = new List<decimal?>();
                                        var isApplicable = false;
                                        // All "OT" rows with this name, in child order. Their
                                        // thresholds and applicability are combined exactly as in
                                        // the ShortName loop above.
                                        var additionalTestTypes = duplicatelist.FindAll(x => x.OrganizationTestMethodVersions.TestMethodName == duplicateTestTypes[i]).ToList();
                                        foreach (var addTT in additionalTestTypes)
                                        {
                                            passValues.Add(addTT.OrganizationTestMethodVersions.PassThreshold);
                                            failValues.Add(addTT.OrganizationTestMethodVersions.FailThreshold);
                                            isApplicable = isApplicable || addTT.IsApplicable;
                                        }

                                        if (passValues.Count != 0 && failValues.Count != 0 && (passValues.Any(x => x != passValues.First()) || failValues.Any(x => x != failValues.First())))
                                        {
                                            if (isApplicable)
                                            {
                                                isCriteriaChanged = true;
                                                testTypeNamesChanged.Add(duplicateTestTypes[i]);
                                                // Find returns the first row of this name, so the
                                                // earliest child in ChildLocationIds supplies the
                                                // proposed values.
                                                var oldTestType = duplicatelist.Find(x => x.OrganizationTestMethodVersions.TestMethodName == duplicateTestTypes[i]);
                                                oldTestType.IsApplicable = isApplicable;
                                                listVar.Add(oldTestType);
                                            }
                                            else
                                            {
                                                var criteriaNotChanged = duplicatelist.Find(x => x.OrganizationTestMethodVersions.TestMethodName == duplicateTestTypes[i]);
                                                criteriaNotChanged.IsApplicable = isApplicable;
                                                criteriaNotChanged.OrganizationTestMethodVersions.PassThreshold = null;
                                                criteriaNotChanged.OrganizationTestMethodVersions.FailThreshold = null;
                                                listVar.Add(criteriaNotChanged);
                                            }
                                        }
                                        else
                                        {
                                            var emptyTestType = duplicatelist.Find(x => x.OrganizationTestMethodVersions.TestMethodName == duplicateTestTypes[i]);
                                            emptyTestType.IsApplicable = isApplicable;
                                            listVar.Add(emptyTestType);
                                            
                                        }
                                    }
                                }
                            }

                            // The merged list replaces whatever TestTypes the record held. The
                            // flag and the name list report only types where applicable children
                            // disagree.
                            record.TestTypes = listVar;
                            record.CriteriaChangeRequired = isCriteriaChanged;
                            record.TestTypesToChangeCriteria = testTypeNamesChanged;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Callers receive a plain Exception that carries only the original message,
                    // not its type or inner exception.
                    throw new Exception(ex.Message);
                }

                return reconcilingFacilities;
            }
        }

        /// <summary>
        /// Adds new level in the multi level setting
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="userId"></param>
        /// <param name="newLevelName"></param>
        /// <returns></returns>
        public short AddNewLevelDuringUpgrade(int organizationId, int userId, string newLevelName)
        {
            short levelId = -1;
            using (var context = new DataModelContainer())
            {
                // Loads every level row of the organization. All of them are replaced below.
                var locationLevelDetails = context.LocationLevelMaster.Where(ex => ex.OrganizationId == organizationId).Select(ex => ex).ToList();
                var locationLevelDetail = new List<LocationLevelMaster>();
                // Each existing level is copied into a new object with LevelId one higher, keeping
                // its name, order and creator and stamping the current editor. For levels 1, 2 and
                // 3 the copies get 2, 3 and 4.
                foreach (var level in locationLevelDetails)
                {
                    var newLevel = level.LevelId + 1;
                    var locationLevelDetail1 = new LocationLevelMaster();
                    locationLevelDetail1.OrganizationId = level.OrganizationId;
                    locationLevelDetail1.LevelId = (short)newLevel;
                    locationLevelDetail1.LevelName = level.LevelName;
                    locationLevelDetail1.Order = level.Order;
                    locationLevelDetail1.CreatedBy = level.CreatedBy;
                    locationLevelDetail1.CreatedDate = level.CreatedDate;
                    locationLevelDetail1.EditedBy = userId;
                    locationLevelDetail1.EditedDate = DateTime.UtcNow;
                    locationLevelDetail.Add(locationLevelDetail1);
                }

                // The new level takes the id just below the lowest shifted one, which puts it at
                // the top. With copies 2, 3 and 4 this is 1. If the organization has no levels,
                // Min over an empty sequence throws InvalidOperationException and nothing is
                // saved.
                var minlevel = locationLevelDetail.Select(x => x.LevelId).Min() - 1;
                var locationLevelDetail2 = new LocationLevelMaster();
                locationLevelDetail2.OrganizationId = organizationId;
                locationLevelDetail2.LevelId = (short)minlevel;
                locationLevelDetail2.LevelName = newLevelName;
                locationLevelDetail2.Order = 1;
                locationLevelDetail2.CreatedBy = userId;
                locationLevelDetail2.CreatedDate = DateTime.UtcNow;
                locationLevelDetail2.EditedBy = userId;
                locationLevelDetail2.EditedDate = DateTime.UtcNow;
                locationLevelDetail.Add(locationLevelDetail2);
                // The old rows are removed and the renumbered rows plus the new one are added, all
                // in one SaveChanges.
                context.LocationLevelMaster.RemoveRange(locationLevelDetails);
                context.LocationLevelMaster.AddRange(locationLevelDetail);
                context.SaveChanges();
                // Every location of the organization moves down one level to match the
                // renumbering. A location at level 1 becomes level 2, so level 1 is left free for
                // the new top level.
                var levelLocs = context.LocationMaster.Where(x => x.OrganizationId == organizationId).Select(x => x).ToList();
                foreach (var loc in levelLocs.ToList())
                {
                    loc.Level = loc.Level = (short)(loc.Level + 1);
                }

                context.SaveChanges();
                // Returns the new top level's id. UpgradeWithNewLocationData assigns it to the
                // parent locations it creates.
                levelId = locationLevelDetail2.LevelId;
            }

            return levelId;
        }

        /// <summary>
        /// To Update the changed test type value for the given location
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="userId"></param>
        /// <param name="locationId"></param>
        /// <param name="testypes"></param>
        /// <returns></returns>
        public bool UpdateTestTypeValuesForNewLocation(int organizationId, int userId, int locationId, List<OrganizationTestMethodViewModel> testypes)
        {
            var isUpdateComplete = false;
            using (var context = new DataModelContainer())
            {
                try
                {
                    // Models whose ShortName is not exactly "OT" update a test method already
                    // present at the location. "OT" models are inserted as new test methods.
                    foreach (OrganizationTestMethodViewModel model in testypes)
                    {
                        if (model.OrganizationTestMethodVersions.ShortName != "OT")
                        {
                            // The row is matched by ShortName among the location's test methods.
                            // UpgradeWithNewLocationData inserts the default test methods for the
                            // location just before calling here. If no row matches, FirstOrDefault
                            // yields null and the next line throws NullReferenceException.
                            var testtype = context.OrganizationTestMethodMaster.Where(x => x.OrganizationId == organizationId && x.LocationId == locationId && x.OrganizationTestMethodVersions.Any(y => y.ShortName == model.OrganizationTestMethodVersions.ShortName)).FirstOrDefault();
                            testtype.IsApplicable = model.IsApplicable;
                            testtype.IsDeleted = model.IsDeleted;
                            // Only the current version of the matched test method is changed. No
                            // new version row is created.
                            var testTypevVersion = testtype.OrganizationTestMethodVersions.Where(y => y.IsCurrent && y.TestMethodId == testtype.TestMethodId).FirstOrDefault();
                            testTypevVersion.ThresholdType = model.OrganizationTestMethodVersions.ThresholdType;
                            testTypevVersion.PassThreshold = model.OrganizationTestMethodVersions.PassThreshold;
                            testTypevVersion.FailThreshold = model.OrganizationTestMethodVersions.FailThreshold;
                            // The min and max range are taken from the model only when both
                            // thresholds are empty. Otherwise the version keeps the range it
                            // already has.
                            if (!model.OrganizationTestMethodVersions.PassThreshold.HasValue && !model.OrganizationTestMethodVersions.FailThreshold.HasValue)
                            {
                                testTypevVersion.MaxRange = model.OrganizationTestMethodVersions.MaxRange;
                                testTypevVersion.MinRange = model.OrganizationTestMethodVersions.MinRange;
                            }

                            // Saved after each model, so a later failure leaves earlier models
                            // saved within this context. Any rollback then depends on the caller's
                            // transaction.
                            context.SaveChanges();
                        }
                        else
                        {
                            var testtype = new OrganizationTestMethodMaster();
                            var testTypeVersion = new OrganizationTestMethodVersions();
                            // The new id is one above the highest TestMethodId of all the
                            // organization's locations, not only this one. For example, a maximum
                            // of 12 gives 13, which also becomes Order. Each insert is saved
                            // before the next, so a second "OT" model gets 14. If the organization
                            // has no test methods, Max on an empty sequence throws.
                            int testtypeId = context.OrganizationTestMethodMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.TestMethodId).Max() + 1;
                            testtype.TestMethodId = (short)testtypeId;
                            testtype.ApplicationId = 4;
                            testtype.OrganizationId = organizationId;
                            testtype.TestType = model.TestType;
                            testtype.IsApplicable = model.IsApplicable;
                            testtype.CreatedDate = DateTime.UtcNow;
                            testtype.CreatedBy = userId;
                            testtype.EditedDate = DateTime.UtcNow;
                            testtype.EditedBy = userId;
                            testtype.LocationId = locationId;
                            testtype.Order = testtypeId;
                            testtype.IsDeleted = model.IsDeleted;

                            testTypeVersion.OrganizationId = organizationId;
                            testTypeVersion.TestMethodId = testtype.TestMethodId;
                            testTypeVersion.TestMethodVersion = 1;
                            testTypeVersion.TestMethodName = model.OrganizationTestMethodVersions.TestMethodName;
                            testTypeVersion.IsCurrent = true;
                            testTypeVersion.ShortName = model.OrganizationTestMethodVersions.ShortName;
                            testTypeVersion.PassThreshold = model.OrganizationTestMethodVersions.PassThreshold;
                            testTypeVersion.FailThreshold = model.OrganizationTestMethodVersions.FailThreshold;
                            testTypeVersion.ThresholdType = model.OrganizationTestMethodVersions.ThresholdType;
                            testTypeVersion.MaxRange = model.OrganizationTestMethodVersions.MaxRange;
                            testTypeVersion.MinRange = model.OrganizationTestMethodVersions.MinRange;
                            testTypeVersion.UnitId = 1;
                            testTypeVersion.CreatedDate = DateTime.UtcNow;
                            testTypeVersion.CreatedBy = userId;

                            // Adding the version to the master's collection lets one SaveChanges
                            // insert both rows.
                            testtype.OrganizationTestMethodVersions.Add(testTypeVersion);
                            context.OrganizationTestMethodMaster.Add(testtype);
                            context.SaveChanges();
                        }
                    }

                    // Reached only when every model succeeded. On failure the method throws
                    // instead, so it never returns false.
                    isUpdateComplete = true;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            return isUpdateComplete;
        }

        /// <summary>
        /// Get the list of updated TestPoints-TestMethodMappings 
        /// </summary>
        /// <param name="orgnizationId"></param>
        /// <param name="testmethodId"></param>
        /// <param name="mappingsToChange"></param>
        /// <returns></returns>
        public List<TestPointTestMethodMapping> GetUpdatedMappings(int orgnizationId, short testmethodId, List<TestPointTestMethodMapping> mappingsToChange)
        {
            // Builds new objects and leaves the inputs untouched. Each copy keeps the test point,
            // version, overrides, thresholds and ranges, but gets organizationId and the given
            // testmethodId. An empty input gives an empty list.
            List<TestPointTestMethodMapping> updatedmapping = new List<TestPointTestMethodMapping>();
            foreach (var mapping in mappingsToChange)
            {
                var mappingDetail = new TestPointTestMethodMapping();
                mappingDetail.OrganizationId = orgnizationId;
                mappingDetail.TestPointId = mapping.TestPointId;
                mappingDetail.TestPointVersion = mapping.TestPointVersion;
                mappingDetail.TestMethodId = testmethodId;
                mappingDetail.IsThresholdOverridden = mapping.IsThresholdOverridden;
                mappingDetail.ATPPassThreshold = mapping.ATPPassThreshold;
                mappingDetail.ATPFailThreshold = mapping.ATPFailThreshold;
                mappingDetail.ThresholdType = mapping.ThresholdType;
                mappingDetail.PassThresholdMax = mapping.PassThresholdMax;
                mappingDetail.FailThresholdMin = mapping.FailThresholdMin;
                mappingDetail.MinRange = mapping.MinRange;
                mappingDetail.MaxRange = mapping.MaxRange;
                updatedmapping.Add(mappingDetail);
            }

            return updatedmapping;
        }

        /// <summary>
        /// Update the given pair of testMethodId and updated mappings
        /// </summary>
        private void UpdateTestPointTestMethodDetails(int orgnizationId, List<short> testmethodIds, List<TestPointTestMethodMapping> updatedMappings)
        {
            // The old test method ids go to the procedure as one comma-separated string, for
            // example [3,17] becomes "3,17". A null list becomes the empty string.
            var testMethodIdList = testmethodIds != null ? string.Join(",", testmethodIds) : string.Empty;
            // The rows built below are passed whole, as the @TestPointTestMethodMapping parameter,
            // in a single procedure call.
            DataTable mappingTable = new DataTable("TestPointTestMethodMapping");
            mappingTable.Columns.Add(new DataColumn("OrganizationId", typeof(int)));
            mappingTable.Columns.Add(new DataColumn("TestPointId", typeof(int)));
            mappingTable.Columns.Add(new DataColumn("TestPointVersion", typeof(short)));
            mappingTable.Columns.Add(new DataColumn("TestMethodId", typeof(short)));
            mappingTable.Columns.Add(new DataColumn("IsThresholdOverridden", typeof(bool)));
            mappingTable.Columns.Add(new DataColumn("ATPPassThreshold", typeof(decimal)));
            mappingTable.Columns.Add(new DataColumn("ATPFailThreshold", typeof(decimal)));
            mappingTable.Columns.Add(new DataColumn("ThresholdType", typeof(short)));
            mappingTable.Columns.Add(new DataColumn("PassThresholdMax", typeof(decimal)));
            mappingTable.Columns.Add(new DataColumn("FailThresholdMin", typeof(decimal)));
            mappingTable.Columns.Add(new DataColumn("MinRange", typeof(int)));
            mappingTable.Columns.Add(new DataColumn("MaxRange", typeof(int)));

            foreach (var mapping in updatedMappings)
            {
                DataRow row = null;
                row = mappingTable.NewRow();
                // Each nullable value is written as DBNull.Value when empty, because a DataRow
                // does not accept a plain null for a typed column.
                if (mapping.ATPFailThreshold != null)
                {
                    row["ATPFailThreshold"] = mapping.ATPFailThreshold;
                }
                else
                {
                    row["ATPFailThreshold"] = DBNull.Value;
                }

                if (mapping.ATPPassThreshold != null)
                {
                    row["ATPPassThreshold"] = mapping.ATPPassThreshold;
                }
                else
                {
                    row["ATPPassThreshold"] = DBNull.Value;
                }

                if (mapping.FailThresholdMin != null)
                {
                    row["FailThresholdMin"] = mapping.FailThresholdMin;
                }
                else
                {
                    row["FailThresholdMin"] = DBNull.Value;
                }

                // Non-nullable fields are copied directly.
                row["IsThresholdOverridden"] = mapping.IsThresholdOverridden;
                row["OrganizationId"] = mapping.OrganizationId;
                if (mapping.PassThresholdMax != null)
                {
                    row["PassThresholdMax"] = mapping.PassThresholdMax;
                }
                else
                {
                    row["PassThresholdMax"] = DBNull.Value;
                }

                row["TestMethodId"] = mapping.TestMethodId;
                row["TestPointId"] = mapping.TestPointId;
                row["TestPointVersion"] = mapping.TestPointVersion;
                row["ThresholdType"] = mapping.ThresholdType;
                if (mapping.MinRange != null)
                {
                    row["MinRange"] = mapping.MinRange;
                }
                else
                {
                    row["MinRange"] = DBNull.Value;
                }

                if (mapping.MaxRange != null)
                {
                    row["MaxRange"] = mapping.MaxRange;
                }
                else
                {
                    row["MaxRange"] = DBNull.Value;
                }

                if (row != null)
                {
                    mappingTable.Rows.Add(row);
                }
            }

            using (var context = new DataModelContainer())
            {
                try
                {
                    string sqlCommand = "UpdateTestPointTestMethodMappings";

                    // The command runs on the context's own connection, outside Entity Framework
                    // change tracking, so it is opened and closed by hand.
                    DbCommand sqlCmd = context.Database.Connection.CreateCommand();
                    // CommandTimeout is in seconds.
                    sqlCmd.CommandTimeout = 60000;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.CommandText = sqlCommand;
                    DbParameter parameter1 = sqlCmd.CreateParameter();
                    parameter1.ParameterName = "@OrganizationId";
                    parameter1.Value = orgnizationId;
                    DbParameter parameter2 = sqlCmd.CreateParameter();
                    parameter2.ParameterName = "@TestMethodList";
                    parameter2.Value = testMethodIdList;
                    DbParameter parameter3 = sqlCmd.CreateParameter();
                    parameter3.ParameterName = "@TestPointTestMethodMapping";
                    parameter3.Value = mappingTable;
                    sqlCmd.Parameters.Add(parameter1);
                    sqlCmd.Parameters.Add(parameter2);
                    sqlCmd.Parameters.Add(parameter3);

                    context.Database.Connection.Open();
                    // The reader's rows are never read. Only the procedure's side effects are
                    // used. The connection is closed in both finally blocks, and closing an
                    // already closed connection does nothing.
                    using (var result = sqlCmd.ExecuteReader())
                    {
                        try
                        {
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Update the new test type mappings to the child locations
        /// </summary>
        /// <param name="orgnizationId"></param>
        /// <param name="newlocations"></param>
        /// <returns></returns>
        public bool UpdateTestPointTestMethodMappings(int orgnizationId, List<ReconcilingFacilityViewModel> newlocations)
        {
            // For each parent with children, matches each of the parent's test methods to the
            // children's test methods with the same ShortName and TestMethodName. Test point
            // mappings and results that use the children's ids are then moved to the parent's id.
            // The parent location and its test methods must already be saved, which
            // UpgradeWithNewLocationData ensures before calling this.
            var isUpdateCompleted = false;
            using (var context = new DataModelContainer())
            {
                try
                {
                    foreach (ReconcilingFacilityViewModel location in newlocations)
                    {
                        if (location.ChildLocationIds != null && location.ChildLocationIds.Count > 0)
                        {
                            // The parent's current test method versions, keyed by short name and
                            // name for the matching below.
                            var testmethods = from expression in context.OrganizationTestMethodMaster
                                              join testTypeVersions in context.OrganizationTestMethodVersions
                                                  on expression.TestMethodId equals testTypeVersions.TestMethodId
                                              where expression.OrganizationId == orgnizationId && expression.LocationId == (int?)location.LocationId && testTypeVersions.OrganizationId == orgnizationId && testTypeVersions.IsCurrent
                                              select new OrganizationTestMethodMasterModel()
                                              {
                                                  TestMethodId = expression.TestMethodId,
                                                  ShortName = testTypeVersions.ShortName,
                                                  TestMethodName = testTypeVersions.TestMethodName,
                                              };
                            var locationTestMethods = testmethods.ToList();

                            // The children's current test methods for all child ids, fetched in
                            // one query through Contains.
                            var childTestMethods = (from expression in context.OrganizationTestMethodMaster
                                                    join testTypeVersions in context.OrganizationTestMethodVersions
                                                        on expression.TestMethodId equals testTypeVersions.TestMethodId
                                                    where expression.OrganizationId == orgnizationId && location.ChildLocationIds.Contains((int)expression.LocationId) && testTypeVersions.OrganizationId == orgnizationId && testTypeVersions.IsCurrent
                                                    select new OrganizationTestMethodMasterModel()
                                                    {
                                                        TestMethodId = expression.TestMethodId,
                                                        ShortName = testTypeVersions.ShortName,
                                                        TestMethodName = testTypeVersions.TestMethodName,
                                                    }).ToList();

                            foreach (var testmethod in locationTestMethods)
                            {
                                // Ids of the children's copies of this test method. For example,
                                // if the parent's test method is 40 and two children hold the same
                                // type as 3 and 17, this gives [3,17]. With no match the list is
                                // empty and nothing below changes.
                                var testmethodstoBeUpdated = childTestMethods.Where(x => x.ShortName == testmethod.ShortName && x.TestMethodName == testmethod.TestMethodName).Select(x => x.TestMethodId).ToList();
                                // Mappings that use those ids, restricted to test points whose
                                // status is not Deleted.
                                var mappings = context.TestPointMaster
                                    .Where(x => x.Status != (short)TestPointStatus.Deleted).Join(
                            context.TestPointTestMethodMapping.Where(x => x.OrganizationId == orgnizationId && testmethodstoBeUpdated.Contains(x.TestMethodId)),
                            testpoints => testpoints.TestPointId,
                                        mapping => mapping.TestPointId,
                            (testpoints, mapping) => mapping).ToList();

                                if (mappings != null && mappings.Count > 0)
                                {
                                    // The new rows carry the parent's id (40 in the example). The
                                    // distinct old ids [3,17] are passed along with them to the
                                    // procedure.
                                    List<TestPointTestMethodMapping> updateMappingsList = GetUpdatedMappings(orgnizationId, testmethod.TestMethodId, mappings);
                                    var testMethodsToUpdate = mappings.Select(x => x.TestMethodId).ToList().Distinct().ToList();
                                    UpdateTestPointTestMethodDetails(orgnizationId, testMethodsToUpdate, updateMappingsList);
                                }

                                Locations locationLevels = new Locations();
                                //// Get the parent and child level location ids.
                                List<int> ParentChildlocationIds = locationLevels.GetLocationHierarchy(orgnizationId, location.ChildLocationIds.ToArray());

                                // Results recorded against the old ids at any of these locations,
                                // kept only where a matching test point row exists.
                                var testResults = context.TestPointMaster.Join(
                                                context.TestPointResult.Where(x => testmethodstoBeUpdated.Contains(x.TestMethodId) && ParentChildlocationIds.Contains(x.TestPointLocationId)),
                                            testpoints => testpoints.TestPointId,
                                            result => result.TestPointId,
                                            (testpoints, result) => result).ToList();

                                if (testResults != null && testResults.Count > 0)
                                {
                                    var testMethodIds = testResults.Select(x => x.TestMethodId).ToList().Distinct().ToList();
                                    // The location filter above decides only whether this call
                                    // happens. UpdateTestPointTestResults then selects results by
                                    // organization and ids alone.
                                    UpdateTestPointTestResults(orgnizationId, testMethodIds, testmethod.TestMethodId);
                                }
                            }
                        }
                    }

                    isUpdateCompleted = true;
                }
                catch (Exception ex)
                {
                    // As elsewhere in this class, only the original message is carried on.
                    throw new Exception(ex.Message);
                }
            }

            return isUpdateCompleted;
        }

        /// <summary>
        /// Updates the new test type ids to tp results.
        /// </summary>
        /// <param name="orgnizationId">The organization whose results are updated.</param>
        /// <param name="ttList">List of older test type ids.</param>
        /// <param name="testMethodId">New test type id.</param>
        private void UpdateTestPointTestResults(int orgnizationId, List<short> ttList, short testMethodId)
        {
            using (var context = new DataModelContainer())
            {
                try
                {
                    // Test type ids run per organization, so only this organization's results are
                    // taken; each carrying one of these ids is rewritten, whatever its location.
                    var existingTpResults = context.TestPointResult.Where(x => x.TestPlanResult.OrganizationId == orgnizationId && ttList.Contains(x.TestMethodId)).ToList();
                    // Every matching result gets the new id in memory, then one SaveChanges writes
                    // them all.
                    existingTpResults.ForEach(e => { e.TestMethodId = testMethodId; });
                    context.SaveChanges();
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }
        }

        /// <summary>
        /// method to update location(OrganizationId, LocationId) in the tables related for checking
        /// missing data during data transfer.
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="userId">userId</param>
        /// <param name="parentLocationIds">parentLocationIds</param>
        /// <returns>bool</returns>
        private bool UpdateDataMappingsForNewLocations(int organizationId, int userId, List<int> parentLocationIds)
        {
            var IsUpdateCompleted = false;
            // Joins the parent ids as a comma-separated string, for example [251,252] becomes
            // "251,252". A null list becomes the empty string.
            var locationIds = parentLocationIds != null ? string.Join(",", parentLocationIds) : string.Empty;
            using (var context = new DataModelContainer())
            {
                try
                {
                    string sqlCommand = "UpdateDataMappingsForNewLocations";
                    DbCommand sqlCmd = context.Database.Connection.CreateCommand();
                    // A CommandTimeout of 0 lets the procedure run with no time limit.
                    sqlCmd.CommandTimeout = 0;
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.CommandText = sqlCommand;
                    DbParameter parameter1 = sqlCmd.CreateParameter();
                    parameter1.ParameterName = "@OrganizationId";
                    parameter1.Value = organizationId;
                    DbParameter parameter2 = sqlCmd.CreateParameter();
                    parameter2.ParameterName = "@UserId";
                    parameter2.Value = userId;
                    DbParameter parameter3 = sqlCmd.CreateParameter();
                    parameter3.ParameterName = "@ParentLocationIds";
                    parameter3.Value = locationIds;
                    sqlCmd.Parameters.Add(parameter1);
                    sqlCmd.Parameters.Add(parameter2);
                    sqlCmd.Parameters.Add(parameter3);

                    context.Database.Connection.Open();
                    // The reader is not read. The procedure's writes are what matter, and the
                    // connection is closed in both finally blocks.
                    using (var result = sqlCmd.ExecuteReader())
                    {
                        try
                        {
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }

                // Set only after the command finished without throwing, so the method never
                // returns false.
                IsUpdateCompleted = true;
            }

            return IsUpdateCompleted;
        }

        /// <summary>
        /// Puts the organization into multilevel setting
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="userId">userId</param>
        /// <param name="newLevelName">newLevelName</param>
        /// <param name="newLocations">newLocations</param>
        /// <returns>status</returns>
        public bool UpgradeWithNewLocationData(int organizationId, int userId, string newLevelName, List<ReconcilingFacilityViewModel> newLocations)
        {
            using (var context = new DataModelContainer())
            {
                // These settings apply only to this context. The helpers called below use their
                // own contexts with default settings.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Helper contexts open their connections inside this scope and take part in its
                // transaction. If Complete is not reached, disposing the scope rolls all of them
                // back.
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    try
                    {
                        // Add new level in the level table
                        var levelId = AddNewLevelDuringUpgrade(organizationId, userId, newLevelName);

                        //// New location addition process
                        var locationId = context.LocationMaster.Select(x => x.LocationId).Max();
                        var org = new Organization();
                        // Session timeout and mobile data storage period come from the
                        // organization's settings. If no entry matches, FirstOrDefault gives the
                        // default value.
                        var data = org.RetriveOrganizationSessionMobileData(organizationId);
                        var sessionTimeout = data.Where(x => x.OrganizationId == organizationId).Select(x => x.SessionTimeout).FirstOrDefault();
                        var mobbileExpiraryPeriod = data.Where(x => x.OrganizationId == organizationId).Select(x => x.MobileDataStoragePeriod).FirstOrDefault();
                        List<int> newlocationIds = new List<int>();
                        foreach (var record in newLocations)
                        {
                            locationId = locationId + 1;
                            // Written back to the record because re-parenting, mapping updates and
                            // the user assignment below all read record.LocationId.
                            record.LocationId = locationId;

                            var locationPreferenceDetail = new LocationPreference();
                            locationPreferenceDetail.OrganizationId = organizationId;
                            locationPreferenceDetail.LocationId = locationId;
                            locationPreferenceDetail.DateFormat = Constants.DefaultDateFormat;
                            locationPreferenceDetail.NumberFormat = Constants.DefaultNumberFormat;
                            locationPreferenceDetail.TemperatureUnit = Constants.DefaultTempUnit;
                            locationPreferenceDetail.IsMilitaryTime = false;
                            locationPreferenceDetail.SessionTimeout = sessionTimeout;
                            locationPreferenceDetail.RequirePasswordForDevice = false;
                            locationPreferenceDetail.MobileDataStoragePeriod = mobbileExpiraryPeriod;

                            var locationmasterDetail = new LocationMaster();
                            locationmasterDetail.OrganizationId = organizationId;
                            locationmasterDetail.LocationId = locationId;
                            locationmasterDetail.LocationVersion = (short)1;
                            locationmasterDetail.LocationName = record.LocationName;
                            locationmasterDetail.Level = levelId;
                            locationmasterDetail.ParentLocationId = 0;
                            locationmasterDetail.Status = (short)LocationStatus.Active;
                            locationmasterDetail.IsCurrent = true;
                            locationmasterDetail.Description = record.LocationName;
                            locationmasterDetail.CreatedDate = DateTime.UtcNow;
                            locationmasterDetail.CreatedBy = userId;
                            locationmasterDetail.CountryId = record.CountryId;
                            locationmasterDetail.Timezone = record.Timezone;
                            locationmasterDetail.StateId = record.StateId;
                            locationmasterDetail.CityId = record.CityId;
                            locationmasterDetail.LocationPreference = locationPreferenceDetail;
                            context.LocationMaster.Add(locationmasterDetail);

                            // Saved before the default test methods are inserted for this location
                            // id.
                            context.SaveChanges();

                            newlocationIds.Add(locationId);

                            //// Insert default data.
                            DefaultData defaultDataObj = new DefaultData();
                            // Defaults come first. The reconciled values then overwrite the
                            // matching defaults by ShortName, or add "OT" rows.
                            defaultDataObj.InsertDefaultTestMethodData(organizationId, userId, locationId);

                            //// Apply the reconciled test type values to the new location.
                            if (record.TestTypes != null && record.TestTypes.Count > 0)
                            {
                                UpdateTestTypeValuesForNewLocation(organizationId, userId, locationId, record.TestTypes);
                            }
                        }

                        //// Delete the old test methods
                        var allTestTypes = context.OrganizationTestMethodMaster.Where(x => x.OrganizationId == organizationId && !newlocationIds.Contains((int)x.LocationId)).ToList();
                        foreach (var testType in allTestTypes)
                        {
                            testType.IsDeleted = true;
                            context.SaveChanges();
                        }

                        // Second pass. All parents now exist, so their children can point to them.
                        foreach (var record in newLocations)
                        {
                            if (record.ChildLocationIds != null && record.ChildLocationIds.Count > 0)
                            {
                                var childlocations = context.LocationMaster.Where(x => x.OrganizationId == organizationId && record.ChildLocationIds.Contains(x.LocationId))
                                                                                                .ToList();
                                foreach (var childlocation in childlocations)
                                {
                                    // Changed only in memory until the SaveChanges below. The
                                    // tracked instances keep these new parent ids when the next
                                    // query returns them.
                                    childlocation.ParentLocationId = record.LocationId;
                                }

                                Locations locations = new Locations();
                                // Loads every location row, not only this organization's, and
                                // GetChildLocations gets organizationId and the parent id to
                                // narrow them. Because the re-parenting above happened first, the
                                // new children are found under record.LocationId.
                                List<LocationMaster> NewLocationDetails = context.LocationMaster.ToList();
                                var descriptionList = locations.GetChildLocations(NewLocationDetails, organizationId, record.LocationId);
                                foreach (var item in descriptionList)
                                {
                                    // Prefixes each description with the parent's name. For
                                    // example, parent "North" and child "Ward 3" give "North>Ward
                                    // 3".
                                    item.Description = record.LocationName + ">" + item.Description;
                                    item.LastEditedBy = userId;
                                    item.LastEditDate = DateTime.UtcNow;
                                }

                                // The children's own preference rows are removed. The new parent's
                                // preference was created with it above.
                                context.LocationPreference.RemoveRange(context.LocationPreference.Where(x => x.OrganizationId == organizationId && record.ChildLocationIds.Contains(x.LocationId)).ToList());
                                context.SaveChanges();
                            }
                        }

                        // Runs after the parents and their test methods are saved, since it
                        // matches against them.
                        UpdateTestPointTestMethodMappings(organizationId, newLocations);
                        // Only parents that received children have data mappings to move.
                        var defaultLocationIds = newLocations.Where(loc => loc.ChildLocationIds != null && loc.ChildLocationIds.Count != 0).Select(x => x.LocationId).ToList();
                        UpdateDataMappingsForNewLocations(organizationId, userId, defaultLocationIds);

                        //// Update and add Users to Level1.
                        var unmatchedlocs = newlocationIds.Except(defaultLocationIds).ToList();
                        if (unmatchedlocs.Count != 0)
                        {
                            Locations location = new Locations();
                            location.AddUpdateAssignedUserToLevelOne(unmatchedlocs, organizationId, userId);
                        }

                        // Reached only after every step succeeded. Any earlier exception leaves
                        // the scope uncompleted, and its disposal rolls the work back.
                        transactionScope.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // The rethrown exception keeps only the message of the original.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        #endregion Methods
    }
}
