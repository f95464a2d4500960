/*
 * Expands a set of selected test method ids into the current test method ids of one organization,
 * for a sample plan grid. The selected ids are first mapped to the short names and test method
 * names of the organization's current versions. Each recognised short name then adds every current
 * method sharing that short name, whether or not it was selected. Entries with short name "OT" are
 * narrowed by test method name instead. A new data context is opened for each call and disposed
 * before the list is returned.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Torrador.Healthcare.Spark.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public partial class Dashboard
    {
        /// <summary>
        /// Returns an empty list when testTypeArray is null. The result is not limited to the input
        /// ids, and no Distinct is applied to it, so an id appears once for each master and version
        /// pair that matches. Short names outside the checked set contribute nothing.
        /// </summary>
        public List<int> GetTestTypeIdsForSamplePlanGrid(int[] testTypeArray, int organizationId)
        {
            List<int> _testTypeIdArray = new List<int>();
            if (testTypeArray != null)
            {
                using (DataModelContainer _dbContext = new DataModelContainer())
                {
                    // These distinct short names only decide which of the branches below run; they
                    // are never returned.
                    List<string> testTypeShortList = _dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeArray.Contains((int)ex.TestMethodId)).Select(tm => tm.ShortName).Distinct().ToList();
                    List<int> otherTestTypeIds = new List<int>();
                    // Selected test method names, used only by the "OT" branch to restrict which
                    // other-type methods are added.
                    List<string> testTypeName = _dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeArray.Contains((int)ex.TestMethodId)).Select(tm => tm.TestMethodName).Distinct().ToList();
                    if (testTypeShortList.Contains("UXL100"))
                    {
                        // The join on TestMethodId keeps only methods that have both a master row
                        // for the organization and a current version with this short name. Each
                        // matching id is cast to int and appended.
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "UXL100"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    // For example, if one selected id has short name "AQF", every current "AQF"
                    // method of the organization is added, including ones the caller did not
                    // select.
                    if (testTypeShortList.Contains("AQF"))
                    {
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "AQF"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    if (testTypeShortList.Contains("AQT"))
                    {
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "AQT"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    if (testTypeShortList.Contains("VI"))
                    {
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "VI"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    if (testTypeShortList.Contains("pH"))
                    {
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "pH"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    if (testTypeShortList.Contains("Temp"))
                    {
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "Temp"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    if (testTypeShortList.Contains("Chemical"))
                    {
                        _testTypeIdArray.AddRange(_dbContext.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(_dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "Chemical"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    if (testTypeShortList.Contains("OT"))
                    {
                        // Unlike the other short names, "OT" adds only current "OT" versions whose
                        // test method name matches a selected name. Selecting one "OT" method
                        // named X adds the "OT" methods named X, not every "OT" method.
                        otherTestTypeIds = _dbContext.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeName.Contains(ex.TestMethodName) && ex.ShortName == "OT").Select(tm => (int)tm.TestMethodId).ToList();
                        _testTypeIdArray.AddRange(otherTestTypeIds);

                    }
                }
            }

            // Empty when the input is null or no selected method carries one of the checked short
            // names.
            return _testTypeIdArray;
        }

    }

}
