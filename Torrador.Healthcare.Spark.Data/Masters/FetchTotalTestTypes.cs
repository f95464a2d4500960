using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data.Masters
{
    /// <summary>
    /// FetchTotalTestTypes
    /// </summary>
    public class FetchTotalTestTypes
    {
        /// <summary>
        /// Gets the test type ids for sample plan grid.
        /// ** Logic: For Certain Test types their Final/Total Type has to be shown i.e OT + UX + AQF/AQT + VI + PH + TEMP + PH
        /// Also for OT Test type calculate the total count only after getting total count of UX + AQF/VI/PH + TEMP + CHEMICAL test type
        /// </summary>
        /// <param name="testTypeArray">The test type array.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <returns>List of test type</returns>
        public static List<int> GetTestTypeIdsForSamplePlanGrid(int[] testTypeArray, int organizationId)
        {
            // Returned as is when testTypeArray is null or no short name below matches, so callers
            // get an empty list, never null.
            var newTestType = new List<int>();
            // A null array skips every query and never opens a context.
            if (testTypeArray != null)
            {
                using (DataModelContainer context = new DataModelContainer())
                {
                    //// Get the Test types short name for the specific organization
                    var testShortName = context.OrganizationTestMethodVersions.AsParallel().Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeArray.Contains(ex.TestMethodId)).Select(tm => tm.ShortName).Distinct().ToList();

                    // Only the OT block fills this list. Elsewhere it stays empty.
                    var testTypeIdsToShow = new List<int>();

                    //// Get the Test types name for the specific organization
                    var testTypeName = context.OrganizationTestMethodVersions.AsParallel().Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeArray.Contains(ex.TestMethodId)).Select(tm => tm.TestMethodName).Distinct().ToList();

                    //// UX test type Total Count Mapping
                    if (testShortName.Contains("UXL100"))
                    {
                        // Adds every current UXL100 method id of the organization, not only the
                        // ids passed in. The join yields one id per matching master and version
                        // pair, and nothing removes repeats. Short names are compared as the
                        // database collation compares them.
                        newTestType.AddRange(context.OrganizationTestMethodMaster
                        .Where(ex => ex.OrganizationId == organizationId)
                        .Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "UXL100"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// AQF test type Total Count Mapping
                    if (testShortName.Contains("AQF"))
                    {
                        // Same pattern for AQF.
                        newTestType.AddRange(context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "AQF"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// AQT test type Total Count Mapping
                    if (testShortName.Contains("AQT"))
                    {
                        newTestType.AddRange(context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "AQT"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// VI test type Total Count Mapping
                    if (testShortName.Contains("VI"))
                    {
                        newTestType.AddRange(context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "VI"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// pH test type Total Count Mapping
                    if (testShortName.Contains("pH"))
                    {
                        newTestType.AddRange(context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "pH"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// Temp test type Total Count Mapping
                    if (testShortName.Contains("Temp"))
                    {
                        newTestType.AddRange(context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "Temp"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// Chemical test type Total Count Mapping
                    if (testShortName.Contains("Chemical"))
                    {
                        newTestType.AddRange(context.OrganizationTestMethodMaster.Where(ex => ex.OrganizationId == organizationId).Join(context.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "Chemical"), OTMM => OTMM.TestMethodId, OTMV => OTMV.TestMethodId, (OTMM, OTMV) => (int)OTMM.TestMethodId));
                    }

                    //// OT test type Total Count Mapping
                    if (testShortName.Contains("OT"))
                    {
                        // Unlike the blocks above, OT ids are limited to versions whose method
                        // name is among the requested types' names, so this depends on
                        // testTypeName.
                        testTypeIdsToShow = context.OrganizationTestMethodVersions.AsParallel().Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeName.Contains(ex.TestMethodName) && ex.ShortName == "OT").Select(tm => (int)tm.TestMethodId).ToList();
                        newTestType.AddRange(testTypeIdsToShow);
                    }
                }
            }

            // Ids come in block order: UXL100, AQF, AQT, VI, pH, Temp, Chemical, then OT. Ids may
            // repeat across or within blocks.
            return newTestType;
        }
    }
}
