/*
 * Loads an organization's reference data, filters imported test method rows, and resolves a
 * location id from an import row's named location hierarchy. FetchOrganizationData fills the
 * shared Org* fields and ExistingTestResultIds for OrganizationId. CreateTestMethods reads
 * OrgTestMethods, which FetchOrganizationData fills, and reloads it afterwards.
 * FindLocationIdFromHierarchy walks a supplied LocationMaster list through ParentLocationId links.
 * Failures come back as a false return or a fatal ImportLogContainer rather than an exception.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DataMigrationService : IDataMigrationService
    {
        #region Methods
        /// <summary>
        /// Filters the import rows in two steps and, when any row survives both, reloads
        /// OrgTestMethods from the database. The returned log is empty on success or on an early
        /// exit, and holds one fatal entry if any step throws.
        /// </summary>
        private List<ImportLogContainer> CreateTestMethods(List<TestMethodImport> list)
        {
            var result = new List<ImportLogContainer>();
            try
            {
                // Each NG3TestMethodsMapping description is the incoming test method name, and the
                // value's enum name is the SPARK short name it must match in the second filter.
                var ng3TestMethods = Enum.GetValues(typeof(NG3TestMethodsMapping)).Cast<NG3TestMethodsMapping>().ToList();

                //Check the test method name from Ng3 is in the User Guide
                list = list.Where(x => ng3TestMethods.Any(y => y.GetDescription().ToLower() == x.TestMethodName.ToLower())).ToList();
                if (!list.Any())
                    return result;

                //Check the test methods has a matching shortName with SPARK test method shortName
                var testMethodDictionary = ng3TestMethods.Select(x => new KeyValuePair<string, string>(x.ToString(), x.GetDescription())).ToList();
                // Only the ShortName of the first version of each organization test method is
                // considered.
                var systemTestMethodShortNames = OrgTestMethods.Select(x => x.OrganizationTestMethodVersions.FirstOrDefault().ShortName).ToList();
                // Each row's name is matched to an enum description ignoring case, and that
                // value's name must then equal a ShortName exactly, because Contains is
                // case-sensitive. For example, if value Foo has the description 'Foo Test', a row
                // named 'FOO TEST' resolves to 'Foo' and is kept only if some ShortName is 'Foo'.
                list = list.Where(x => systemTestMethodShortNames.Contains(testMethodDictionary.FirstOrDefault(y => y.Value.ToLower() == x.TestMethodName.ToLower()).Key)).ToList();
                if (!list.Any())
                    return result;

                // This point is reached only when at least one row passed both filters, and the
                // organization's test methods are then fetched again.
                var _DataMigrationDB = new DataMigration();
                OrgTestMethods = _DataMigrationDB.GetOrganizationTestMethods(OrganizationId);
            }
            catch
            {
                // Any exception from the filtering or the reload becomes a single fatal entry
                // instead of propagating.
                result.Add(new ImportLogContainer { Description = Messages.DataMigration_TestMethodImportFailed, IsFatal = true });
            }
            return result;
        }

        /// <summary>
        /// Loads each organization-scoped collection into the shared fields used by the rest of the
        /// service, and returns false on the first exception. Fields assigned before the failing
        /// call keep their new values, while later fields keep their previous ones.
        /// </summary>
        private bool FetchOrganizationData()
        {
            try
            {
                var _DataMigrationDB = new DataMigration();
                OrgLocations = _DataMigrationDB.GetLocations(OrganizationId);
                OrgLocationLevels = _DataMigrationDB.GetLocationLevels(OrganizationId);
                OrgTestPoints = _DataMigrationDB.GetTestPoints(OrganizationId);
                OrgSamplePlans = _DataMigrationDB.GetSamplePlans(OrganizationId);
                OrgTestMethods = _DataMigrationDB.GetOrganizationTestMethods(OrganizationId);
                OrgCustomParameters = _DataMigrationDB.GetOrganizationCustomParameters(OrganizationId);
                OrgCategories = _DataMigrationDB.GetOrganizationCategories(OrganizationId);
                ExistingTestResultIds = _DataMigrationDB.GetTestResultImportIds(OrganizationId);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the LocationId whose name and ancestor names match the import row, or 0 when
        /// none matches or leve_LM is not "1" to "5". Names are compared case-insensitively through
        /// ToLower. When several candidates match, the last one in list order wins, because each
        /// ForEach pass overwrites locationId.
        /// </summary>
        private int FindLocationIdFromHierarchy(string childName, string leve_LM, TestPointImport importDataItem, List<LocationMaster> locationList)
        {
            int locationId = 0;
            // In NG3Compatible mode only two names count: childName must name the location and
            // Location1 its direct parent. leve_LM and Level are ignored here, and a candidate
            // with no parent in the list is skipped.
            if (NG3Compatible)
            {
                // Find Product
                locationList.Where(x => x.LocationName.ToLower() == childName.ToLower()).ToList()
                    .ForEach(x =>
                    {
                        //Check Brand
                        if (locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId) != null
                            && importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
                return locationId;
            }
            // leve_LM sets the target depth n. Location n must name a level-n location, and the
            // fields from Location n-1 down to Location1 must name its parent, grandparent and so
            // on, each found by another ParentLocationId lookup.
            if (leve_LM == "5")
            {
                // Find store
                locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location5.ToLower() && x.Level == 5).ToList()
                    .ForEach(x =>
                    {
                        //Department
                        if (importDataItem.Location4.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower()
                            //area
                            && importDataItem.Location3.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId).LocationName.ToLower()
                            //region
                            && importDataItem.Location2.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == locationList.FirstOrDefault(a => a.LocationId == x.ParentLocationId).ParentLocationId).ParentLocationId).LocationName.ToLower()
                            //State\Province   
                            &&
                            importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == locationList.FirstOrDefault(a => a.LocationId == locationList.FirstOrDefault(t => t.LocationId == x.ParentLocationId).ParentLocationId).ParentLocationId).ParentLocationId).LocationName.ToLower()
                            )
                        {
                            locationId = x.LocationId;
                        }
                    });
                return locationId;
            }
            else if (leve_LM == "4")
            {
                // Find Department
                locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location4.ToLower() && x.Level == 4).ToList()
                    .ForEach(x =>
                    {
                        // Area
                        if (importDataItem.Location3.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower()
                            //region
                            && importDataItem.Location2.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId).LocationName.ToLower()
                            //State\Province   
                            &&
                            importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == locationList.FirstOrDefault(a => a.LocationId == x.ParentLocationId).ParentLocationId).ParentLocationId).LocationName.ToLower()
                            )
                        {
                            locationId = x.LocationId;
                        }
                    });
            }
            else if (leve_LM == "3")
            {
                // Format FIXID-inspect 3 hierarchy Area, Region, State\Province
                locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location3.ToLower() && x.Level == 3).ToList()
                    .ForEach(x =>
                    {
                        // For example, Location3 "North", Location2 "East" and Location1 "Ontario"
                        // select a level-3 "North" whose parent is "East" and whose grandparent is
                        // "Ontario". A "North" under any other region is passed over.
                        if (importDataItem.Location2.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId).LocationName.ToLower()
                        )
                        {
                            locationId = x.LocationId;
                        }
                    });
            }
            else if (leve_LM == "2")
            {
                // Format FIXID-inspect 2 hierarchy  Region, State\Province
                locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location2.ToLower() && x.Level == 2).ToList()
                    .ForEach(x =>
                    {
                        // A level-2 location needs only its direct parent to match Location1.
                        if (importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
            }
            else if (leve_LM == "1")
            {
                // Format FIXID-inspect 1 hierarchy  State\Province
                locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location1.ToLower() && x.Level == 1).ToList()
                    .ForEach(x =>
                    {
                        // The filter above already matched this name, so every level-1 location
                        // named Location1 qualifies, and the last one in the list is returned.
                        if (importDataItem.Location1.ToLower() == x.LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
            }

            // Levels 1 to 4 also return from here, and any other leve_LM value leaves locationId
            // at 0.
            return locationId;
        }
        #endregion
    }
}
