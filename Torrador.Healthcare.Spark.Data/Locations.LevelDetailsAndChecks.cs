/*
 * Runs location-related database checks and maintains location levels; every method opens its own
 * DataModelContainer and disposes it before returning, so no state is shared between calls.
 * Validation methods answer yes/no questions about plant names, child facilities and luminometer
 * mappings. The level methods report their outcome as an int cast from ZoneLevelAddUpdateStatus:
 * add and update do their checks in code before saving, while delete checks only that the level
 * exists and then hands the work to a stored procedure that reports back through an output
 * parameter. GetGeoNames is static, so it creates a Locations instance to reach
 * GetSuggestedPlantName.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// This class represents Location module.
    /// </summary>
    public partial class Locations
    {
        #region PlantName

        /// <summary>
        /// PlantName Is Valid
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="plantId">plantId</param>
        /// <param name="plantName">plantName</param>
        /// <returns>Validation Result</returns>
        public bool isValidPlantName(int organizationId, int plantId, string plantName)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // Excluding the plant's own LocationId lets an edit keep its current name: if
                // plant 5 is named "North", checking plant 5 with "North" finds no other match and
                // is valid, but checking plant 7 with "North" matches plant 5 and is not. Only
                // active level-one locations in the same organization count as clashes.
                var result = dbContext.LocationMaster.Any(
                    lc =>
                    lc.LocationId != plantId && lc.OrganizationId == organizationId && lc.LocationName == plantName
                    && lc.Status == (int)LocationStatus.ACTIVE && lc.Level == (int)LocationLevel.Level1);

                // Any reports a clash, so the name is valid only when no clash was found.
                return !result;
            }
        }

        #endregion PlantName

        #region Location CreateEdit

        /// <summary>
        /// Gets GeoName by Id
        /// </summary>
        /// <param name="organizationId">integer organizationId</param>
        /// <returns>Strings of Country, State, City</returns>
        public static Tuple<string, string, string, bool> GetGeoNames(
            int organizationId,
            int plantId,
            Int16 countryId,
            int stateId,
            int cityId)
        {
            Tuple<string, string, string, bool> result = new Tuple<string, string, string, bool>(string.Empty, string.Empty, string.Empty, false);
            string cityName = string.Empty;

            using (DataModelContainer dataContext = new DataModelContainer())
            {
                string countryName = string.Empty;
                string stateName = string.Empty;
                string lastCityName = string.Empty;
                bool isDefaultPlant = false;

                // An id of zero or less skips its lookup and leaves the name empty; a positive id
                // that matches no row makes FirstOrDefault return null, so the name can come back
                // null rather than empty.
                if (countryId > 0)
                {
                    countryName =
                       dataContext.CountryMaster.Where(cm => cm.CountryId == countryId)
                       .Select(cm => cm.CountryName).FirstOrDefault();
                }

                if (stateId > 0)
                {
                    stateName =
                       dataContext.States_Master.Where(sm => sm.StateId == stateId).Select(sm => sm.Name).FirstOrDefault();
                }

                if (cityId > 0)
                {
                    cityName =
                       dataContext.Cities_Master.Where(sm => sm.CityID == cityId).Select(cm => cm.Name).FirstOrDefault();
                }

                // The default-plant flag is computed only when both state and city are given; it
                // is true when the plant's stored name equals the suggested name for that state
                // and city, ignoring case.
                if (stateId > 0 && cityId > 0)
                {
                    var existingPlantName = dataContext.LocationMaster.Where(lm => lm.OrganizationId == organizationId && lm.LocationId == plantId).Select(lm => lm.LocationName).FirstOrDefault();
                    // GetSuggestedPlantName is an instance method and this method is static, hence
                    // the throwaway instance.
                    string suggestedPlantName = new Locations().GetSuggestedPlantName(stateId, cityId);

                    if (string.Equals(existingPlantName, suggestedPlantName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isDefaultPlant = true;
                    }
                }

                result = new Tuple<string, string, string, bool>(countryName, stateName, cityName, isDefaultPlant);
            }

            return result;
        }

        #endregion Location CreateEdit

        #region Location Preference

        /// <summary>
        /// Uses to prompt user to enter password.
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="plantId">plantId</param>
        /// <returns>Count > 0, prompts user to enter password</returns>
        public int GetPlantUserPreferenceForLuminometerPin(int organizationId, int[] plantId)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                // The plantId array becomes a Contains filter, so an empty array matches nothing
                // and the result is 0. The count is how many of the given plants in the
                // organization have RequirePasswordForDevice set to true.
                var locDetail = dataContext.LocationMaster.Include("LocationPreference").Where(loc => loc.OrganizationId == organizationId
                    && plantId.Contains(loc.LocationId) && loc.LocationPreference.RequirePasswordForDevice == true).ToList();
                return locDetail.Count();
            }
        }

        /// <summary>
        /// Gets location preference
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="plantId">plantId</param>
        /// <returns>LocationMaster object</returns>
        public LocationMaster GetPreferenceForPrimaryLocation(int organizationId, int plantId)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                // Include loads LocationPreference together with the location, so the caller can
                // still read it after the context is disposed. Returns null when the organization
                // has no location with that id.
                var locDetail = dataContext.LocationMaster.Include("LocationPreference").Where(loc => loc.OrganizationId == organizationId
                    && plantId == loc.LocationId).FirstOrDefault();
                return locDetail;
            }
        }

        #endregion Location Preference

        /// <summary>
        /// Method to check if LocationId is mapped to a Luminometer
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="locationId">locationId</param>
        /// <returns>Boolean</returns>
        public bool isMappedWithLuminometer(int organizationId, int locationId)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                // True when at least one luminometer mapping exists for this location in this
                // organization.
                bool locationFound = dataContext.LuminometerPlantMapping.Where(x => x.OrganizationId == organizationId && x.LocationId == locationId).Select(y => y.LuminometerId).ToList().Count() > 0;
                return locationFound;
            }
        }

        #region CheckFacilityIsMiddleLevel

        /// <summary>
        /// To Check Any facility is connected to this Parent Location
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="locationID">locationID</param>
        /// <returns>Boolean</returns>
        public bool CheckFacilityIsMiddleLevel(int organizationId, int locationID)
        {
            bool returnResult = false;
            try
            {
                // Nullable so it can hold the FirstOrDefault result, which is 0 when no row
                // matches because the projection is a non-nullable id.
                int? facilityExist = 0;
                using (DataModelContainer dbContext = new DataModelContainer())
                {
                    // Looks for any active location whose parent is locationID; a child with id 42
                    // gives 42 and so true, while no active child gives 0 and so false.
                    facilityExist = dbContext.LocationMaster.Where(x => x.OrganizationId == organizationId && x.ParentLocationId == locationID && x.Status == (int)LocationStatus.ACTIVE).Select(x => x.LocationId).FirstOrDefault();
                }

                if (facilityExist > 0 && facilityExist != null)
                {
                    returnResult = true;
                }
            }
            catch (Exception)
            {
            }

            // Any exception, including a database failure, is swallowed above, and the method then
            // reports false.
            return returnResult;
        }

        #endregion CheckFacilityIsMiddleLevel

        #region Checking Dublicate of Location Name

        /// <summary>
        /// To Check Dublicate Location Name
        /// </summary>
        /// <param name="locationName">location Name</param>
        /// <returns>Boolean</returns>
        public bool CheckLocationName(string LocationName)
        {
            bool result = false;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // The match spans all organizations and only level-one locations; true means the
                // name is already taken.
                LocationMaster locationMaster = dbContext.LocationMaster.FirstOrDefault(x => x.LocationName == LocationName && x.Level == (int)LocationLevel.Level1);
                if (locationMaster != null)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        #endregion Checking Dublicate of Location Name

        #region Send the data to Add in Level

        /// <summary>
        /// To Add the Location Level
        /// </summary>
        /// <param name="newLevel">LocationLevelModel newLevel</param>
        /// <returns>int</returns>
        public int AddLevelDetails(LocationLevelModel newLevel)
        {
            int result = 0;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // The duplicate-name check is per organization and runs before the capacity check,
                // so a duplicate name reports Dublicate even when the table is full.
                if (dbContext.LocationLevelMaster.Any(x => x.OrganizationId == newLevel.OrganizationId && x.LevelName == newLevel.LevelName))
                {
                    result = (int)ZoneLevelAddUpdateStatus.Dublicate;
                    return result;
                }

                int count = 0;
                // Guards the Max call, which cannot produce a value on an empty table; an empty
                // table gives a first LevelId of 1.
                if (!dbContext.LocationLevelMaster.Any())
                {
                    count = 0;
                }
                else
                {
                    // The new LevelId is one above the highest LevelId across all organizations,
                    // not per organization: if the maximum is 4, the new level gets 5.
                    count = dbContext.LocationLevelMaster.Max(maxId => maxId.LevelId);
                }

                int levelId = count + 1;

                // The capacity limit is counted over every row in the table, regardless of
                // organization. At exactly MAX_COUNT the add fails; above it neither branch runs
                // and the method returns 0.
                int locationResultCount = dbContext.LocationLevelMaster.Count();
                if (locationResultCount == (int)ZoneLevelCount.MAX_COUNT)
                {
                    result = (int)ZoneLevelAddUpdateStatus.ZoneLevelAddFailed;
                    return result;
                }
                else if (locationResultCount < (int)ZoneLevelCount.MAX_COUNT)
                {
                    // Creation and edit times are both set to the local time of this call.
                    LocationLevelMaster locationLevelMaster = new LocationLevelMaster()
                    {
                        OrganizationId = newLevel.OrganizationId,
                        LevelId = (Int16)levelId,
                        LevelName = newLevel.LevelName,
                        Order = newLevel.Order,
                        CreatedBy = newLevel.CreatedBy,
                        CreatedDate = DateTime.Now,
                        EditedBy = newLevel.EditedBy,
                        EditedDate = DateTime.Now
                    };

                    dbContext.LocationLevelMaster.Add(locationLevelMaster);
                    dbContext.SaveChanges();
                    result = (int)ZoneLevelAddUpdateStatus.Success;
                }
            }

            return result;
        }

        #endregion Send the data to Add in Level

        #region Send the Data to Update in Level

        /// <summary>
        /// To Update the Location Level
        /// </summary>
        /// <param name="levelId">levelId</param>
        /// <param name="levelName">levelName</param>
        /// <param name="userId">userId</param>
        /// <param name="organizationId">organizationId</param>
        /// <returns>Results</returns>
        public int UpdateLevelDetails(Int16 levelId, string levelName, int userId, int organizationId)
        {
            int result = 0;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // The update checks in a fixed order: the level must exist in the organization
                // (NotFound), then no other level in that organization may already use the name
                // (Dublicate); only then is the row changed.
                bool levelFound = dbContext.LocationLevelMaster.Any(x => x.LevelId == levelId && x.OrganizationId == organizationId);

                if (!levelFound)
                {
                    result = (int)ZoneLevelAddUpdateStatus.NotFound;
                    return result;
                }

                // The LevelId != levelId test lets a level be saved again under its own current
                // name.
                if (dbContext.LocationLevelMaster.Any(x => x.LevelId != levelId && x.OrganizationId == organizationId && x.LevelName == levelName))
                {
                    result = (int)ZoneLevelAddUpdateStatus.Dublicate;
                    return result;
                }

                // The entity is tracked by this context, so changing its properties and calling
                // SaveChanges writes only those changes.
                LocationLevelMaster locationMaster = dbContext.LocationLevelMaster.FirstOrDefault(x => x.LevelId == levelId && x.OrganizationId == organizationId);
                if (locationMaster != null)
                {
                    locationMaster.LevelName = levelName;
                    locationMaster.EditedBy = userId;
                    locationMaster.EditedDate = DateTime.Now;
                    dbContext.SaveChanges();
                    result = (int)ZoneLevelAddUpdateStatus.Success;
                }
            }

            // Stays 0 if the row disappears between the existence check and this fetch.
            return result;
        }

        #endregion Send the Data to Update in Level

        #region Delete Location details - CD

        /// <summary>
        /// method to delete level details
        /// </summary>
        /// <param name="LevelId">int levelId</param>
        /// <param name="userId">int userId</param>
        /// <param name="organizationId">int organizationId</param>
        /// <returns>Count</returns>
        public int DeleteLevelDetails(Int16 LevelId, int userId, int organizationId)
        {
            int count = 0;
            try
            {
                // Declared as BigInt but switched to Int on the next lines, before the procedure
                // runs; the procedure writes its status code into this output parameter.
                SqlParameter ReturnValue = new SqlParameter("@ReturnValue", System.Data.SqlDbType.BigInt);
                ReturnValue.Direction = System.Data.ParameterDirection.Output;
                ReturnValue.SqlDbType = SqlDbType.Int;

                using (var dbContext = new DataModelContainer())
                {
                    // Existence is checked within the organization, but the procedure itself
                    // receives only the level id and the user id.
                    bool levelFound = dbContext.LocationLevelMaster.Any(x => x.LevelId == LevelId && x.OrganizationId == organizationId);
                    if (!levelFound)
                    {
                        count = (int)ZoneLevelAddUpdateStatus.NotFound;
                        return count;
                    }

                    dbContext.Database.ExecuteSqlCommand("EXEC usp_CheckTestPtAssWithLevelAndAllocateParentLocIdToDeletedLevelLoc @LevelId ,@UserId, @ReturnValue output", new SqlParameter("@LevelId", LevelId), new SqlParameter("@UserId", userId), ReturnValue);

                    // A status of 1 maps to Dublicate and 2 maps to Success; any other value
                    // leaves the result at 0.
                    if (Convert.ToInt32(ReturnValue.Value) == 1)
                    {
                        count = (int)ZoneLevelAddUpdateStatus.Dublicate;
                    }
                    else if (Convert.ToInt32(ReturnValue.Value) == 2)
                    {
                        count = (int)ZoneLevelAddUpdateStatus.Success;
                    }
                }
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }

            return count;
        }

        #endregion Delete Location details - CD
    }
}
