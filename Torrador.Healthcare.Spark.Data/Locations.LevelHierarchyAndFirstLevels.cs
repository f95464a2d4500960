using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Locations Data class
    /// </summary>
    public partial class Locations
    {
        /// <summary>
        /// Method to get locations for view report grid
        /// </summary>
        /// <param name="organizationId">int organizationId</param>
        /// <returns>list with location for report</returns>
        public List<ReportLocationMappingViewModel> GetLocationsForReport(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Only active locations of the organization are listed, and every row starts
                // unselected.
                var locationQuery = context.LocationMaster.Where(location => location.OrganizationId == organizationId && location.Status == (byte)LocationStatus.Active)
                 .Select(location => new ReportLocationMappingViewModel()
                 {
                     LocationId = location.LocationId,
                     ParentLocationId = location.ParentLocationId,
                     LocationVersion = location.LocationVersion,
                     LocationName = location.LocationName,
                     LocationTestPointCount = context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status == (byte)TestPointStatus.Active && expression.LocationId == location.LocationId).ToList().Count,
                     CreatedDate = location.CreatedDate,
                     IsSelected = false
                 });

                // The query has to run here, before the context is disposed at the end of the
                // using block.
                var locationResult = locationQuery.ToList();
                return locationResult;
            }
        }

        /// <summary>
        /// Updates level hierarchy
        /// </summary>
        /// <param name="levelHierarchy">List<LocationLevelMaster> levelHierarchy</param>
        /// <param name="organizationId">int organizationId</param>
        public void UpdateLevelHierarchy(List<LocationLevelMaster> levelHierarchy, int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                var existingLevels = context.LocationLevelMaster.Where(expression => expression.OrganizationId == organizationId).ToList();
                // A null incoming hierarchy leaves the stored levels untouched.
                if (existingLevels != null && levelHierarchy != null)
                {
                    var existingLevelIds = existingLevels.Select(x => x.LevelId).ToList();
                    var levelIds = levelHierarchy.Select(y => y.LevelId).ToList();
                    // Except is a set difference, so repeated ids count once; e.g. stored {1,2,3}
                    // and incoming {2,3,4} give one deleted and one added level.
                    var deletedLevelCount = existingLevelIds.Except(levelIds).ToList().Count();
                    var addedLevelCount = levelIds.Except(existingLevelIds).ToList().Count();
                    int updateCount = 0;

                    // Names are compared only when both id sets match, because any added or
                    // removed id already forces the full replacement.
                    if (deletedLevelCount == 0 && addedLevelCount == 0)
                    {
                        levelHierarchy.ForEach(x =>
                        {
                            var existingRecord = existingLevels.Where(y => y.LevelId == x.LevelId).FirstOrDefault();
                            if (existingRecord != null && existingRecord.LevelName != x.LevelName)
                            {
                                updateCount++;
                            }
                        });
                    }

                    // A rewrite only happens when a level id was added or removed or a level name
                    // changed, so an unchanged hierarchy causes no writes.
                    if (deletedLevelCount > 0 || addedLevelCount > 0 || updateCount > 0)
                    {
                        // The whole organization's level set is replaced rather than edited row by
                        // row, and both the removals and the additions go through the single
                        // SaveChanges call below.
                        context.LocationLevelMaster.RemoveRange(existingLevels);
                        context.LocationLevelMaster.AddRange(levelHierarchy);
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Gets facility name by id
        /// </summary>
        /// <param name="organizationId">int organizationId</param>
        /// <param name="locationId">locationId int locationId</param>
        /// <returns>facility name</returns>
        public LocationMaster GetLocationName(int organizationId, int locationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns null when nothing matches, and does not filter on status, so inactive
                // locations are still found.
                var locationName = context.LocationMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId && expression.LocationId == locationId);
                return locationName;
            }
        }

        /// <summary>
        /// Method to Add record in Audit log table when level hierarchy changed
        /// </summary>
        /// <param name="userId">int userId</param>
        /// <param name="organizationId">int organizationId</param>
        /// <returns>auditLogId</returns>
        public long LogAuditForLevel(int userId, int organizationId)
        {
            long auditLogId;
            using (DataModelContainer context = new DataModelContainer())
            using (var transaction = context.Database.BeginTransaction(System.Data.IsolationLevel.Serializable))
            {
                var auditLog = new AuditLogMaster();
                // The new id is one above the highest stored id, or 1 when the table is empty;
                // e.g. a highest id of 41 gives 42.
                auditLog.AuditLogId = context.AuditLogMaster.Count() > 0 ? context.AuditLogMaster.Max(maxId => maxId.AuditLogId) + 1 : 1;
                auditLog.ActionDate = DateTime.UtcNow;
                auditLog.ActionBy = userId;
                auditLog.Description = "Physical Location Level Management";
                auditLog.KeyId = organizationId;
                auditLog.RootField = string.Empty;
                context.AuditLogMaster.Add(auditLog);
                context.SaveChanges();
                transaction.Commit();
                // The id is returned so the caller can attach detail rows to this entry.
                auditLogId = auditLog.AuditLogId;
            }

            return auditLogId;
        }

        /// <summary>
        /// Method to Add record in Audit log details table when level hierarchy changed
        /// </summary>
        /// <param name="auditLogDetails">The audit log details.</param>
        public void LogAuditDetailsForLevel(List<AuditLogDetails> auditLogDetails)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // An empty list saves nothing.
                context.AuditLogDetails.AddRange(auditLogDetails);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Method to Get first level facility location from database
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <returns>Return first level location</returns>
        public List<string> GetFirstLevelLocations(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // ParentLocationId 0 marks a top-level location. Distinct runs in memory on names,
                // so two top-level locations with the same name yield one entry.
                var firstLevel = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (byte)LocationStatus.Active).Select(exp => exp.LocationName).ToList().Distinct().ToList();
                return firstLevel;
            }
        }

        /// <summary>
        /// Method to Get first level location name using organizationId and location id
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="facilityId">The facilityId.</param>
        /// <returns>Return first level facilityname</returns>
        public List<string> GetFirstLevelMappedLocations(int organizationId, int facilityId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns an empty list when the location is missing or inactive, not null.
                var facilityName = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.LocationId == facilityId && exp.Status == (byte)LocationStatus.Active).Select(lM => lM.LocationName).ToList();
                return facilityName;
            }
        }

        /// <summary>
        /// Method to Get first level facility location id from database
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <returns>Return first level location id</returns>
        public List<int> GetFirstLevelLocationsId(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Same top-level filter as the name lookup, but ids are returned, so same-named
                // locations stay separate.
                var firstLevel = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (byte)LocationStatus.Active).Select(exp => exp.LocationId).ToList().Distinct().ToList();
                return firstLevel;
            }
        }

        /// <summary>
        /// Get Luminometer Plant Mapping record from database
        /// </summary>
        /// <param name="deviceSerilaNumber">Device serial number</param>
        /// <param name="organizationId">organization Id that specific location</param>
        /// <returns>List of mapped locations</returns>
        public List<LocationViewModel> GetLuminometerPlantMapping(string deviceSerilaNumber, int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Include loads each mapping's location in the same query, so LocationName can be
                // read without a further lookup.
                var luminometerPlantMapping = context.LuminometerPlantMapping.Include("LocationMaster").Where(exp => exp.DeviceSerialNumber == deviceSerilaNumber && exp.OrganizationId == organizationId).ToList();
                var luminometerPlants = luminometerPlantMapping.Select(x =>
                    new LocationViewModel()
                    {
                        LocationId = x.LocationId,
                        LocationName = x.LocationMaster.LocationName
                    }).ToList();

                return luminometerPlants;
            }
        }
    }
}
