using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    ///     Locations data access class
    /// </summary>
    public partial class Locations
    {
        /// <summary>
        ///     Add new facility in location hierarchy
        /// </summary>
        /// <param name="organizationId">
        ///     Organization to which area is to be added
        /// </param>
        /// <param name="parentLocationId">
        ///     The parent location to which Area is to be added
        /// </param>
        /// <param name="locationName">
        ///     Name of the location
        /// </param>
        /// <value>
        ///     <c>0</c> if parent location does not exist, <c>1</c> if location already exist,
        ///     <c>2</c> if no location level is defined for the new location, <c>4</c>:location added successfully.
        /// </value>
        public int AddFacilityDetails(int organizationId, int userId, int parentLocationId, string locationName)
        {
            // 'facilityAdded' will be returned from data layer and used by business layer.
            // Subsequently it will be send up to the web layer for respective status code and message
            // Static Values
            // 0               - Parent Location Does not Exist
            // 1               - Location Already Exists
            // 2               - Location Level Not Defined
            // 4               - Added Successfully
            int isNewFacilityAdded = 0;

            using (DataModelContainer entityDb = new DataModelContainer())
            {
                // transaction scope
                using (var transaction = entityDb.Database.BeginTransaction())
                {
                    try
                    {
                        var parentLocation = entityDb.LocationMaster.Where(x => x.LocationId == parentLocationId).FirstOrDefault();
                        // Returning here leaves the transaction uncommitted. Nothing has been
                        // written, and disposing the transaction ends it.
                        if (parentLocationId <= 0 || parentLocation == null)
                        {
                            isNewFacilityAdded = 0;
                            return isNewFacilityAdded;
                        }

                        // Only active locations block a name, so an inactive location's name can
                        // be reused. The check covers all organizations, and whether case matters
                        // depends on the database collation.
                        var locationCheck = entityDb.LocationMaster.Where(x => x.LocationName == locationName && x.Status == (int)LocationStatus.Active).FirstOrDefault();
                        if (locationCheck != null)
                        {
                            isNewFacilityAdded = 1;
                            return isNewFacilityAdded;
                        }

                        // The new location sits one level below its parent. That level must be
                        // defined for this organization. For example, a parent at level 2 needs a
                        // level 3 entry in LocationLevelMaster.
                        var ReservedLocationLevelNames = entityDb.LocationLevelMaster.Any(x => x.LevelId == (short)(parentLocation.Level + 1) && x.OrganizationId == organizationId);
                        if (!ReservedLocationLevelNames)
                        {
                            isNewFacilityAdded = 2;
                            return isNewFacilityAdded;
                        }

                        // The new id is the highest LocationId across every organization plus one,
                        // or 1 when the table is empty. For example, a highest id of 41 gives 42.
                        // It is worked out and saved inside this transaction.
                        // An exclusive application lock held until the transaction ends lets only
                        // one caller at a time work out and save a new id.
                        entityDb.Database.ExecuteSqlCommand("EXEC sp_getapplock @Resource = 'LocationMaster_NewLocationId', @LockMode = 'Exclusive', @LockOwner = 'Transaction'");
                        int locationId = entityDb.LocationMaster.Count() > 0 ? entityDb.LocationMaster.Max(maxId => maxId.LocationId) + 1 : 1;

                        // Get parent location from database to get level of parent location
                        LocationModel newLocation = new LocationModel();
                        newLocation.LocationId = locationId;
                        newLocation.LocationName = locationName;
                        newLocation.Level = (short)(parentLocation.Level + 1);
                        newLocation.ParentLocationId = parentLocationId;

                        // create location master entity
                        LocationMaster location = new LocationMaster
                        {
                            OrganizationId = organizationId,
                            LocationId = (short)newLocation.LocationId,
                            LocationVersion = (short)LocationVersion.Latest,
                            LocationName = newLocation.LocationName,
                            Level = newLocation.Level,
                            ParentLocationId = newLocation.ParentLocationId,
                            Status = (short)LocationStatus.Active,
                            IsCurrent = true,
                            CreatedBy = userId,
                            CreatedDate = DateTime.UtcNow,
                            LastEditedBy = userId,
                            LastEditDate = DateTime.UtcNow
                        };

                        entityDb.LocationMaster.Add(location);
                        // save the location to database.
                        entityDb.SaveChanges();

                        transaction.Commit();
                        isNewFacilityAdded = 4;
                    }
                    catch (Exception ex)
                    {
                        // Rollback on exception
                        transaction.Rollback();
                        // Only the original message is passed on to callers.
                        throw new Exception(ex.Message);
                    }
                }
            }

            // Only the successful path reaches this point, returning 4.
            return isNewFacilityAdded;
        }

        /// <summary>
        ///     Update location name for a location of received organization
        /// </summary>
        /// <param name="userId">id of user</param>
        /// <param name="locationId">id of location which is to be updated</param>
        /// <param name="locationName">updated location name</param>
        /// <returns>
        ///     <c>true</c> if the location exists and its name was updated,
        ///     <c>false</c> if the location does not exist or the requested name is already associated with another location
        /// </returns>
        public bool UpdateFacilityDetails(int userId, int locationId, string locationName)
        {
            bool isLocationUpdated = false;

            try
            {
                using (DataModelContainer entityDb = new DataModelContainer())
                {
                    var validLocationId = entityDb.LocationMaster.Where(x => x.LocationId == locationId && x.Status == (short)LocationStatus.Active).FirstOrDefault();

                    if (validLocationId != null)
                    {
                        // This name check is not limited to one organization or parent. It skips
                        // organization-level rows, so a facility may share an organization's name.
                        // The location being renamed also counts, so renaming it to its current
                        // name returns false.
                        var locationAlreadyExist = entityDb.LocationMaster.Any(x => x.LocationName == locationName && x.Status == (short)LocationStatus.Active && x.Level != (short)LocationLevel.Root);

                        // This lookup does not filter on status. Updates go only through the
                        // active check above.
                        LocationMaster updateLocation = entityDb.LocationMaster.Where(loc => loc.LocationId == locationId).FirstOrDefault();

                        // When the name is taken, nothing is saved and false is returned.
                        if (updateLocation != null && !locationAlreadyExist)
                        {
                            updateLocation.LocationName = locationName;
                            updateLocation.LastEditDate = DateTime.UtcNow;
                            updateLocation.LastEditedBy = userId;
                            entityDb.SaveChanges();

                            isLocationUpdated = true;
                        }
                    }
                    else
                    {
                        isLocationUpdated = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the original message is passed on to callers.
                throw new Exception(ex.Message);
            }

            return isLocationUpdated;
        }

        /// <summary>
        ///     Delete luminometer plant mapping data
        /// </summary>
        /// <param name="locationHierarchy">locationHierarchy to delete luminometer plant mapping records</param>
        /// <param name="organizationId">organization of the mapping records</param>
        public void DeleteLuminometerPlantMapping(List<LocationMaster> locationHierarchy, int organizationId)
        {
            using (DataModelContainer entityDb = new DataModelContainer())
            {
                // Only the LocationId of each hierarchy entry is used. The organization filter
                // comes from the organizationId argument, not from the entries.
                List<int> locs = locationHierarchy.Select(x => x.LocationId).ToList();

                // An empty hierarchy matches no rows, so SaveChanges has nothing to delete.
                List<LuminometerPlantMapping> luminometerPlantMappingData = entityDb.LuminometerPlantMapping.Where(x => locs.Contains(x.LocationId) && x.OrganizationId == organizationId).ToList();

                // RemoveRange marks every loaded mapping as deleted, and one SaveChanges removes
                // them together.
                entityDb.LuminometerPlantMapping.RemoveRange(luminometerPlantMappingData);
                entityDb.SaveChanges();
            }
        }

        /// <summary>
        ///     checks are there any entries found for ExcludedLocationIdHierarchy, associated with Test Plan and Test Points, if found then those
        ///     entires are deleted transactionaly
        /// </summary>
        /// <param name="organizationId">organizationId of user</param>
        /// <param name="userId">user id of user</param>
        /// <param name="locationHierarchy">locationHierarchy of to be deleted locations</param>
        /// <param name="testPointList">test point associated with locations</param>
        /// <param name="testPlanList">test plan associated with location test points</param>
        /// <returns>true if delete operation successfuls</returns>
        public bool CheckTestPtAndSamplePlanAssociatedWithLocIdAndDeleteIt(
            int organizationId,
            int userId,
            List<LocationMaster> locationHierarchy,
            List<TestPointMaster> testPointList,
            List<TestPlanMaster> testPlanList)
        {
            bool isDeleted = false;
            using (DataModelContainer entityDb = new DataModelContainer())
            {
                using (var transaction = entityDb.Database.BeginTransaction())
                {
                    try
                    {
                        // When all three lists are empty, the procedure is not called and false is
                        // returned without committing.
                        if (locationHierarchy.Count == 0 && testPointList.Count == 0 && testPlanList.Count == 0)
                        {
                            return isDeleted;
                        }

                        // Table-valued parameters from a DataTable are matched to the table type
                        // by column position, not by name. Each column order must match its dbo
                        // type. The test plan table puts OrganizationId first, while the other two
                        // put LocationId first.
                        DataTable testPointIdTable = new DataTable();
                        // The columns are given no data type. Values are held as strings and
                        // converted to the table type's column types by the server.
                        testPointIdTable.Columns.Add("LocationId");
                        testPointIdTable.Columns.Add("OrganizationId");
                        // One row variable is reused for every table. Each row is added before the
                        // next NewRow.
                        DataRow row = null;
                        foreach (TestPointMaster testpoint in testPointList)
                        {
                            row = testPointIdTable.NewRow();
                            row["LocationId"] = testpoint.LocationId;
                            row["OrganizationId"] = testpoint.OrganizationId;
                            testPointIdTable.Rows.Add(row);
                        }

                        DataTable testPlanIdTable = new DataTable();
                        testPlanIdTable.Columns.Add("OrganizationId");
                        testPlanIdTable.Columns.Add("TestPlanId");
                        row = null;
                        foreach (TestPlanMaster testplan in testPlanList)
                        {
                            row = testPlanIdTable.NewRow();
                            row["OrganizationId"] = testplan.OrganizationId;
                            row["TestPlanId"] = testplan.TestPlanId;
                            testPlanIdTable.Rows.Add(row);
                        }

                        DataTable locationIdTable = new DataTable();
                        locationIdTable.Columns.Add("LocationId");
                        locationIdTable.Columns.Add("OrganizationId");
                        row = null;
                        foreach (LocationMaster locHierarchy in locationHierarchy)
                        {
                            row = locationIdTable.NewRow();
                            row["LocationId"] = locHierarchy.LocationId;
                            row["OrganizationId"] = locHierarchy.OrganizationId;
                            locationIdTable.Rows.Add(row);
                        }

                        // Parameter names must match the placeholders in the EXEC text below.
                        List<SqlParameter> param = new List<SqlParameter>();
                        param.Add(new SqlParameter("@OrganizationId", organizationId));
                        param.Add(new SqlParameter("@UserId", userId));
                        // TypeName must name the user-defined table type that the procedure's
                        // parameter is declared with.
                        param.Add(new SqlParameter
                        {
                            ParameterName = "@TestPointIdList",
                            SqlDbType = SqlDbType.Structured,
                            Direction = ParameterDirection.Input,
                            Value = testPointIdTable,
                            TypeName = "dbo.TestPointIdList_Type"
                        });
                        param.Add(new SqlParameter
                        {
                            ParameterName = "@TestPlanIdList",
                            SqlDbType = SqlDbType.Structured,
                            Direction = ParameterDirection.Input,
                            Value = testPlanIdTable,
                            TypeName = "dbo.TestPlanIdList_Type"
                        });
                        param.Add(new SqlParameter
                        {
                            ParameterName = "@LocationIdList",
                            SqlDbType = SqlDbType.Structured,
                            Direction = ParameterDirection.Input,
                            Value = locationIdTable,
                            TypeName = "dbo.LocationIdList_Type"
                        });

                        // ExecuteSqlCommand runs on the context's connection and joins the
                        // transaction opened above. The procedure's deletes take effect only on
                        // Commit and are rolled back if anything throws.
                        entityDb.Database.ExecuteSqlCommand(
                            "EXEC usp_CheckTestptAndSamplePlanAssociatedWithLocAndDeleteIt @OrganizationId, @UserId, @TestPointIdList, @TestPlanIdList, @LocationIdList ",
                            param.ToArray());

                        transaction.Commit();
                        isDeleted = true;
                    }
                    catch (Exception ex)
                    {
                        // Rollback on exception
                        transaction.Rollback();
                        // After rollback, only the original message is passed on to callers.
                        throw new Exception(ex.Message);
                    }
                }
            }

            // This is true only after the transaction has committed.
            return isDeleted;
        }
    }
}
