/*
 * Reads and writes per-organization settings, logos, device sync notices and temperature units
 * through Entity Framework. Each method opens its own DataModelContainer, runs its query or
 * change, saves if it wrote anything, and disposes the context, so no state is shared between
 * calls. Configuration lookups filter by organization id and use the first matching row, returning
 * null or a default when none exists. Update only changes an existing configuration row, so Add
 * has to run first for a new organization. Temperature-unit changes are pushed separately to
 * current "Temp" test method versions and to location preferences by their own methods.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;

    /// <summary>
    /// Contains method to perform operations related to organization configuration
    /// </summary>
    public class OrganizationConfigurationManager
    {
        /// <summary>
        /// Adds organization configuration
        /// </summary>
        /// <param name="inputObject">Organization configuration object</param>
        /// <param name="userId">User Id</param>
        public void Add(OrganizationConfiguration inputObject, int userId)
        {
            // Both creation and edit stamps are set to the caller and the current UTC time, so a
            // new row starts with LastEditDate about equal to CreatedDate.
            // GetConfigurationForDevice compares either date against a device's last sync.
            inputObject.CreatedBy = userId;
            inputObject.CreatedDate = DateTime.UtcNow;
            inputObject.LastEditedBy = userId;
            inputObject.LastEditDate = DateTime.UtcNow;
            // The object is inserted without looking for an existing row for the same
            // organization; readers in this class then take the first row that matches the
            // organization id.
            using (var context = new DataModelContainer())
            {
                context.OrganizationConfiguration.Add(inputObject);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Gets configuration for organization
        /// </summary>
        /// <param name="organizationId">Organization id</param>
        /// <returns>Organization Configuration</returns>
        public OrganizationConfiguration GetConfiguration(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // FirstOrDefault runs the query while the context is still open and returns null
                // when the organization has no configuration row.
                var query = context.OrganizationConfiguration.Where<OrganizationConfiguration>(config => config.OrganizationId == organizationId);
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// Get User location preference temperature unit
        /// </summary>
        /// <param name="organizationId">Organization id</param>
        /// <param name="UserId">User id</param>
        /// <returns>returns location Configuration object</returns>
        public LocationPreference GetLocConfiguration(int organizationId, int UserId)
        {
            using (var context = new DataModelContainer())
            {
                // The inner query finds the user's primary location. It joins users to
                // entity-location mappings on user id, keeps mappings for this user and
                // organization with entity type 1 and a non-null primary location, and takes the
                // first distinct primary location id. The outer query returns the preference row
                // for that location, or null if none matches.
                var query = context.LocationPreference.Where<LocationPreference>(config => config.LocationId == context.UserMaster
                .Join(context.EntityLocationMapping, userM => userM.UserId, loc => loc.EntityID, (userM, loc) => new { userM, loc })
                .Where(h => h.loc.EntityID == UserId && h.loc.OrganizationId == organizationId && h.loc.EntityType == 1 && h.loc.PrimaryLocationId != null)
                .Select(h => h.loc.PrimaryLocationId).Distinct().FirstOrDefault());
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets timeZone of organization
        /// </summary>
        /// <param name="organizationId">Organization id of device</param>
        /// <returns>timeZone of organization</returns>
        public string GetTimezoneOfOrganization(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Only TimezoneName is projected, so the whole configuration row is not loaded.
                // The result is null when the organization has no configuration.
                var query = context.OrganizationConfiguration.Where<OrganizationConfiguration>(config => config.OrganizationId == organizationId).Select(config => config.TimezoneName);
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets unsync devices for organization
        /// </summary>
        /// <param name="organizationId">Organization id</param>
        /// <returns>Unsync devices for organization</returns>
        public List<KeyValuePair<string, string>> GetUnSyncDevices(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // With no configuration row, FirstOrDefault gives the default storage period of
                // zero, and the limit date becomes the current time.
                var query = context.OrganizationConfiguration.Where<OrganizationConfiguration>(config => config.OrganizationId == organizationId).Select(config => config.MobileDataStoragePeriod);
                var mobileDataStoragePeriod = query.FirstOrDefault();
                // Example: with a storage period of 30 and the current time 31 March, the limit is
                // 1 March. A device last synced on 28 February qualifies, and one synced on 2
                // March does not.
                var limitDate = DateTime.UtcNow.AddDays(-mobileDataStoragePeriod);
                // Rows already flagged as notified are excluded. ToList loads the matching rows as
                // tracked entities so the flag changes below can be saved.
                var devices = context.DeviceSyncDetails.Where(
                    expression => expression.OrganizationId == organizationId && expression.IsAdminNotified == false && expression.LastSyncTime < limitDate).ToList();
                var unSyncDevices = new List<KeyValuePair<string, string>>();

                foreach (var item in devices)
                {
                    // A serial number can appear in several sync rows, but only the first one
                    // found is listed, with that row's device name.
                    if (unSyncDevices.Count(x => x.Key == item.DeviceSerialNumber) == 0)
                    {
                        unSyncDevices.Add(new KeyValuePair<string, string>(item.DeviceSerialNumber, item.DeviceName));
                    }

                    // Every matched row is flagged, including duplicates left out of the list, so
                    // a later call will not report them again.
                    item.IsAdminNotified = true;
                }

                // The flags are saved before returning, so each call uses up the notices it
                // returns. An immediate second call gives an empty list unless new rows have
                // qualified.
                context.SaveChanges();
                return unSyncDevices;
            }
        }

        /// <summary>
        /// Gets configuration for given device
        /// </summary>
        /// <param name="organizationId">Organization id</param>
        /// <param name="lastSyncTime">lastSyncTime of device</param>
        /// <returns>Update organization configuration for device</returns>
        public OrgConfiguration GetConfigurationForDevice(int organizationId, DateTime lastSyncTime)
        {
            using (var context = new DataModelContainer())
            {
                // The join adds the organization's name to the settings. The date filter returns a
                // result only if the configuration was created or edited after the device's last
                // sync. Example: a configuration edited at 10:00 is returned for a device that
                // synced at 09:00, and null is returned for one that synced at 11:00.
                var query =
                    from configuration in context.OrganizationConfiguration
                    join organizationMaster in context.OrganizationMaster on configuration.OrganizationId equals
                    organizationMaster.OrganizationId
                    where
                    (configuration.OrganizationId == organizationId) &&
                    ((configuration.CreatedDate > lastSyncTime) || (configuration.LastEditDate > lastSyncTime)) &&
                    organizationMaster.OrganizationId == organizationId
                    select new OrgConfiguration()
                    {
                        DateFormat = configuration.DateFormat,
                        MobileDataStoragePeriod = configuration.MobileDataStoragePeriod,
                        RequirePasswordForDevice = configuration.RequirePasswordForDevice,
                        SyncType = configuration.SyncType,
                        TimezoneName = configuration.TimezoneName,
                        OrganizationName = organizationMaster.OrganizationName
                    };
                // Null means nothing changed since lastSyncTime or that the organization has no
                // configuration or master row.
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// Update organization configuration
        /// </summary>
        /// <param name="inputObject">Organization configuration object</param>
        /// <param name="userId">User Id</param>
        public void Update(OrganizationConfiguration inputObject, int userId)
        {
            // The caller's object is stamped too, so it shows the new edit user and time after the
            // call. LastEditDate is copied into the stored row further down.
            inputObject.LastEditedBy = userId;
            inputObject.LastEditDate = DateTime.UtcNow;
            using (var context = new DataModelContainer())
            {
                var query = context.OrganizationConfiguration.Where<OrganizationConfiguration>(expression => expression.OrganizationId == inputObject.OrganizationId).Select(configuration => configuration);
                var orgConfig = query.FirstOrDefault();
                // When no configuration row exists nothing is saved and no error is raised. Only
                // the fields assigned below change; CreatedBy, CreatedDate and any other columns
                // keep their stored values.
                if (orgConfig != null)
                {
                    orgConfig.RequirePasswordForDevice = inputObject.RequirePasswordForDevice;
                    orgConfig.RequireStrongPassword = inputObject.RequireStrongPassword;
                    orgConfig.MobileDataStoragePeriod = inputObject.MobileDataStoragePeriod;
                    orgConfig.SyncType = inputObject.SyncType;
                    orgConfig.TimezoneName = inputObject.TimezoneName;
                    orgConfig.LastEditedBy = userId;
                    orgConfig.LastEditDate = inputObject.LastEditDate;
                    orgConfig.DateFormat = inputObject.DateFormat;
                    orgConfig.IsMilitaryTime = inputObject.IsMilitaryTime;
                    orgConfig.NumberFormat = inputObject.NumberFormat;
                    orgConfig.TemperatureUnit = inputObject.TemperatureUnit;
                    orgConfig.ChangeTestPointThreshold = inputObject.ChangeTestPointThreshold;
                    orgConfig.DeleteObjects = inputObject.DeleteObjects;
                    orgConfig.SessionTimeout = inputObject.SessionTimeout;
                    orgConfig.CountryName = inputObject.CountryName;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Update temperature unit for temperature test type
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="unitId">temperature unit id</param>
        public void UpdateTemperatureUnitForTestType(int organizationId, short unitId)
        {
            using (var context = new DataModelContainer())
            {
                // Every current version whose short name is "Temp" in this organization gets the
                // new unit; the same "Temp" filter is used by IsTestMethodTemperatureType.
                var orgTestMethodList = context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId &&
                                                                                       expression.ShortName == "Temp" &&
                                                                                       expression.IsCurrent).ToList();
                foreach (OrganizationTestMethodVersions orgTestMethod in orgTestMethodList)
                {
                    orgTestMethod.UnitId = unitId;
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Update temperature unit in partner location
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="unitId">temperature unit id</param>
        public void UpdateLocationPrefrenceTemperatureUnit(int organizationId, short unitId)
        {
            using (var context = new DataModelContainer())
            {
                // Every location preference in the organization is overwritten, so the
                // organization's unit replaces any unit chosen per location.
                var locPrefList = context.LocationPreference.Where(expression => expression.OrganizationId == organizationId).ToList();
                foreach (LocationPreference locPref in locPrefList)
                {
                    locPref.TemperatureUnit = unitId;
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Update organization logo
        /// </summary>
        /// <param name="organizationImageMaster">organizationImageMaster object</param>
        public void UpdateLogo(OrganizationImageMaster organizationImageMaster)
        {
            using (var context = new DataModelContainer())
            {
                // The logo is added or updated: the first row for the organization gets the new
                // file name and image, and otherwise the passed object is inserted as a new row.
                var record = context.OrganizationImageMaster.FirstOrDefault(expression => expression.OrganizationId == organizationImageMaster.OrganizationId);
                if (record != null)
                {
                    record.LogoFileName = organizationImageMaster.LogoFileName;
                    record.Logo = organizationImageMaster.Logo;
                    context.SaveChanges();
                }
                else
                {
                    context.OrganizationImageMaster.Add(organizationImageMaster);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Delete organization Logo
        /// </summary>
        /// <param name="organizationImageMaster">organizationImageMaster object</param>
        public void DeleteLogo(OrganizationImageMaster organizationImageMaster)
        {
            using (var context = new DataModelContainer())
            {
                // Every logo row for the organization is removed. ToList returns an empty list
                // rather than null when nothing matches, so SaveChanges then has nothing to write.
                var record = context.OrganizationImageMaster.Where(expression => expression.OrganizationId == organizationImageMaster.OrganizationId).ToList();
                if (record != null)
                {
                    context.OrganizationImageMaster.RemoveRange(record);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Get organizatioin logo
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <returns>Organization Logo</returns>
        public OrganizationImageMaster GetOrganizationLogo(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Returns null when the organization has no logo row, and the entity is returned
                // after its context has been disposed.
                return context.OrganizationImageMaster.FirstOrDefault(x => x.OrganizationId == organizationId);
            }
        }

        /// <summary>
        /// Get deleted object value for organization
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <returns>deleted object value</returns>
        public bool GetOrganizationdeletedobjectValue(int organizationId)
        {
            // The result stays false when the organization has no configuration row.
            bool deletedObjecttValue = false;
            using (var context = new DataModelContainer())
            {
                var orgConfig = context.OrganizationConfiguration.Where(expression => expression.OrganizationId == organizationId).FirstOrDefault();
                if (orgConfig != null)
                {
                    deletedObjecttValue = orgConfig.DeleteObjects;
                }
            }

            return deletedObjecttValue;
        }

        /// <summary>
        /// Add history log entry for emailSetting
        /// </summary>
        /// <param name="dtAuditDetails">Audit details datatable</param>
        /// <param name="organizationId">Organization id</param>
        /// <param name="userId">user id</param>
        public void AuditEntryForEmailSetting(DataTable dtAuditDetails, int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // These are the parameters of the AuditLogEntry stored procedure. The user id is
                // sent as a string, the description is fixed, and the root field is empty.
                SqlParameter pKeyID = new SqlParameter("@KeyID", organizationId);
                SqlParameter pDescription = new SqlParameter("@Description", "Organization Management");
                SqlParameter pActionBy = new SqlParameter("@ActionBy", Convert.ToString(userId));
                // The DataTable is sent as a table-valued parameter of the dbo.AuditDetails type,
                // so its columns must match that type's definition.
                var pAuditModel = new SqlParameter("@AuditModel", dtAuditDetails) { SqlDbType = SqlDbType.Structured, TypeName = "dbo.AuditDetails" };
                SqlParameter pRootField = new SqlParameter("@RootField", string.Empty);

                // ExecuteSqlCommand runs the procedure immediately, separately from SaveChanges,
                // so it is not part of any pending entity changes.
                context.Database.ExecuteSqlCommand("AuditLogEntry @KeyID, @Description, @ActionBy, @RootField, @AuditModel", pKeyID, pDescription, pActionBy, pRootField, pAuditModel);
            }
        }

        /// <summary>
        /// Update organization name
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <param name="name">organization name</param>
        public void UpdateOrganizationName(int organizationId, string name)
        {
            using (var context = new DataModelContainer())
            {
                // An unknown organization id leaves everything unchanged and raises no error.
                var orgMaster = context.OrganizationMaster.Where(expression => expression.OrganizationId == organizationId).FirstOrDefault();
                if (orgMaster != null)
                {
                    orgMaster.OrganizationName = name;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Get temperature unit of organization
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <returns>temperature unit type</returns>
        public short GetTemperatureUnit(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Returns 0 when the organization has no configuration row.
                short unitId = 0;
                var orgConfig = context.OrganizationConfiguration.Where(expression => expression.OrganizationId == organizationId).FirstOrDefault();
                if (orgConfig != null)
                {
                    unitId = orgConfig.TemperatureUnit;
                }

                return unitId;
            }
        }

        /// <summary>
        /// Get unit name corresponing to unit id
        /// </summary>
        /// <param name="unitId">Unit Id</param>
        /// <returns>Name of Unit</returns>
        public string GetUnitName(int unitId)
        {
            using (var context = new DataModelContainer())
            {
                // Returns an empty string when no unit has this id.
                var unitName = string.Empty;
                var unitTemp = context.UnitMaster.Where(expression => expression.UnitId == unitId).FirstOrDefault();
                if (unitTemp != null)
                {
                    unitName = unitTemp.UnitName;
                }

                return unitName;
            }
        }

        /// <summary>
        /// check if test method is of type temp
        /// </summary>
        /// <param name="testMethodId">test method id</param>
        /// <returns>returns true if test method is of type temp</returns>
        public bool IsTestMethodTemperatureType(int testMethodId)
        {
            using (var context = new DataModelContainer())
            {
                // Any is true if at least one current version of the test method has short name
                // "Temp". Unlike the update above, it is not limited to one organization.
                return context.OrganizationTestMethodVersions.Any(ex => ex.TestMethodId == testMethodId && ex.IsCurrent && ex.ShortName == "Temp");
            }
        }
    }
}
