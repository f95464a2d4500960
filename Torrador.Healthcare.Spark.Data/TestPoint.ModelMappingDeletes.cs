/*
 * Deletes the custom parameter mappings or the test method mappings stored for one test point
 * version, either for the given test point alone or for every active test point sharing
 * testPointGroupId. Each method opens its own DataModelContainer, queues the removals, commits
 * them with one SaveChanges call and returns a bool, turning any exception into false.
 */
using System;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model.TestCreation.TestPoint;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Model.TestCreation;
using Torrador.Healthcare.Spark.Common.ExtensionMethods;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// When isToApplyChangesToAll is true, testPointId is not used, and the same
        /// testPointVersion is matched on each active test point of the group.
        /// </summary>
        public bool DeleteTestPointCustmParameterMapping(int testPointId, short testPointVersion,bool isToApplyChangesToAll)
        {
            using (var efDbContext = new DataModelContainer())
            {
                try
                {
                    if (isToApplyChangesToAll)
                    {
                        // Only active test points are gathered. For example, active ids 5 and 9
                        // with version 2 remove the rows for (5,2) and (9,2).
                        var testPointList = efDbContext.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointGroupId && tstPt.Status == (short)Status.Active).Select(testPoints => testPoints.TestPointId).ToList();
                        foreach (var tstPtID in testPointList)
                        {
                            efDbContext.TestPointCustomParameterMapping.RemoveRange(efDbContext.TestPointCustomParameterMapping.Where(tstPt => tstPt.TestPointId == tstPtID && tstPt.TestPointVersion == testPointVersion));
                        }
                    }
                    else
                    {
                        efDbContext.TestPointCustomParameterMapping.RemoveRange(efDbContext.TestPointCustomParameterMapping.Where(tstPt => tstPt.TestPointId == testPointId && tstPt.TestPointVersion == testPointVersion));
                    }
                    // All removals are written by this one call, so nothing reaches the database
                    // if an earlier query throws. Matching no rows still returns true.
                    efDbContext.SaveChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    // Any failure, including one from SaveChanges, shows up only as false.
                    return false;
                }
            }
        }

        public bool DeleteTestPointTestTypeMapping(int testPointId, short testPointVersion, bool isToApplyChangesToAll)
        {
            // This model object only carries the id and version used in the filters below.
            Model.TestCreation.TestPointTestMethodMapping objTestPoint = new Model.TestCreation.TestPointTestMethodMapping();
            objTestPoint.TestPointId = testPointId;
            objTestPoint.TestPointVersion = testPointVersion;
            using (var efDbContext = new DataModelContainer())
            {
                try
                {
                    if (isToApplyChangesToAll)
                    {
                        // Uses the same group selection as the custom parameter delete.
                        var testPointList = efDbContext.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointGroupId && tstPt.Status == (short)Status.Active).Select(testPoints => testPoints.TestPointId).ToList();
                        foreach (var tstPtID in testPointList)
                        {
                            efDbContext.TestPointTestMethodMapping.RemoveRange(efDbContext.TestPointTestMethodMapping.Where(tstPt => tstPt.TestPointId == tstPtID && tstPt.TestPointVersion == objTestPoint.TestPointVersion));
                        }
                    }
                    else
                    {
                        efDbContext.TestPointTestMethodMapping.RemoveRange(efDbContext.TestPointTestMethodMapping.Where(tstPt => tstPt.TestPointId == objTestPoint.TestPointId && tstPt.TestPointVersion == objTestPoint.TestPointVersion));
                    }
                    efDbContext.SaveChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }
    }
}
