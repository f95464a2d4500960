/*
 * Reads and writes sample plan user assignments and lists usable locations, each method opening
 * its own DataModelContainer in a using block so that no context or tracked entity is shared
 * between calls. Assigning plans writes TestPlanUserMapping rows taken from the stored
 * TestPlanMaster and then updates each plan's edit date. Those mapping rows are what the plan-id
 * query joins back to.
 */
namespace Torrador.Healthcare.Spark.Data
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;
    #endregion

    public partial class SamplePlan
    {
        /// <summary>
        /// Inserts a sample plan user mapping to TestPlanUserMapping table
        /// </summary>
        /// <param name="samplePlanIds">Array of sample plan ids</param>
        /// <param name="userMaster">User to update user data</param>
        /// <param name="userId">user id</param>
        /// <returns>returns if User Mapping is successfull</returns>
        public bool InsertSamplePlanUserMapping(int[] samplePlanIds, UserMaster userMaster, int userId)
        {
            // Stays false only when the loop throws, so an empty array or ids that are not found
            // still return true.
            bool isAssigned = false;

            using (DataModelContainer dbEntity = new DataModelContainer())
            {
                try
                {
                    foreach (int samplePlanId in samplePlanIds)
                    {
                        // The lookup is limited to the user's default organization, so an id from
                        // another organization returns null and is skipped without error.
                        TestPlanMaster testPlanEntity =
                       dbEntity.TestPlanMaster.Where(
                       expr =>
                       expr.OrganizationId == userMaster.DefaultOrganization && expr.TestPlanId == samplePlanId).FirstOrDefault();
                        if (testPlanEntity != null)
                        {
                            TestPlanUserMapping testPlanUserMapping = new TestPlanUserMapping();
                            // Organization and version come from the stored plan, not the caller.
                            // For ids [5, 7] where only 5 is in the organization, one row is
                            // added, pinned to plan 5's current version.
                            testPlanUserMapping.OrganizationId = testPlanEntity.OrganizationId;
                            testPlanUserMapping.TestPlanId = testPlanEntity.TestPlanId;
                            testPlanUserMapping.TestPlanVersion = testPlanEntity.TestPlanVersion;
                            testPlanUserMapping.UserId = userId;
                            testPlanUserMapping.CreatedBy = userMaster.CreatedBy;
                            testPlanUserMapping.LastEditedBy = userMaster.LastEditedBy;

                            dbEntity.TestPlanUserMapping.Add(testPlanUserMapping);
                            // Saving once per plan means mappings already saved stay committed if
                            // a later plan fails.
                            dbEntity.SaveChanges();
                        }

                        // To update the Sample Plan last edit date
                        if (testPlanEntity != null)
                        {
                            // The UTC edit stamp is saved after the mapping, so each found plan
                            // costs two SaveChanges calls.
                            testPlanEntity.LastEditDate = DateTime.UtcNow;
                            dbEntity.SaveChanges();
                        }
                        // End
                    }

                    isAssigned = true;
                }
                catch (Exception ex)
                {
                    // Only the inner exception's message is carried over, and the original type
                    // and stack are replaced.
                    throw new Exception(ex.InnerException.Message);
                }
            }

            return isAssigned;
        }

        /// <summary>
        /// Get Sample Plan Assigned to user
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="userId">user Id</param>
        /// <returns>returns list of test plan Ids</returns>
        public List<int> GetTestPlanAssigntoUser(int organizationId, int userId)
        {
            List<int> testPlanIds = new List<int>();

            using (DataModelContainer dbEntity = new DataModelContainer())
            {
                // The join matches on TestPlanId alone and filters by the mapping's organization.
                // Nothing removes duplicates, so each matching join row adds one id.
                var query = from a in dbEntity.TestPlanMaster
                            join b in dbEntity.TestPlanUserMapping on a.TestPlanId equals b.TestPlanId
                            where
                            b.OrganizationId == organizationId &&
                            b.UserId == userId
                            select new
                            {
                                TestPlanId = a.TestPlanId
                            };
                foreach (var item in query.ToList())
                {
                    testPlanIds.Add(item.TestPlanId);
                }
            }

            return testPlanIds;
        }

        public List<LocationMaster> GetLocations(int organizationId)
        {
            List<LocationMaster> locations;

            using (DataModelContainer dbEntity = new DataModelContainer())
            {
                // Loads every test point into memory and keeps each distinct LocationId once.
                var TP = dbEntity.TestPointMaster.ToList().GroupBy(x => x.LocationId).Select(y => y.Key);
                // Keeps the organization's active locations that have at least one test point,
                // leaving out the one named "Unspecified".
                locations = dbEntity.LocationMaster.Where(x => x.OrganizationId == organizationId && x.Status == (int)Common.LocationStatus.Active && x.LocationName != "Unspecified" && TP.Contains(x.LocationId)).ToList();
            }

            return locations;
        }
    }
}
