/*
 * Reads and updates sample-plan data for test points: it checks whether a test point group already
 * uses a location, pages test points for a plan, counts them, fetches one test point's extra
 * details, tests a location for active children, looks up location descriptions and removes plan
 * mappings. Each method creates and disposes its own DataModelContainer, so no context or
 * connection state is shared between calls. The three stored-procedure readers open the connection
 * themselves, read through a DataReader, and close it in a finally block. Location filters reach
 * the procedures as comma-joined id strings.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;



namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Returns 1 when no non-deleted test point in the same group sits at the same location, 0
        /// when one does, and -1 when the query throws for any reason.
        /// </summary>
        public int isNewLocation(TestPointMaster testPointMaster)
        {
            using (DataModelContainer db = new DataModelContainer())
            {
                try
                {
                    // Deleted test points are excluded, so a location whose only test point was
                    // deleted is reported as new.
                    var test = (from tstPt in db.TestPointMaster where tstPt.TestPointGroupId == testPointMaster.TestPointGroupId && tstPt.LocationId == testPointMaster.LocationId && tstPt.Status != (int)Common.TestPointStatus.Deleted select tstPt).ToList().FirstOrDefault();
                    // For a reference type default is null, so this branch means no matching row
                    // was found.
                    if (test==default(TestPointMaster))
                        return 1;
                    else
                        return 0;
                }
                catch
                {
                    // The -1 lets callers tell a failed check apart from the 0 and 1 answers.
                    return -1;
                }

            }
        }

        /// <summary>
        /// Method to get TestPoints to be displayed on Sample Plan
        /// </summary>
        /// <returns></returns>
        public List<TestPointTestPlanViewModel> GetTestPointsListForTestPlan(int organizationId, int pageNumber, int testPointPerServiceCall, int[] LocationPlantArray)
        {
            using (DataModelContainer db = new DataModelContainer())
            {

                // Lazy loading and proxy creation are turned off for this context.
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                List<TestPointTestPlanViewModel> testPointList = new List<TestPointTestPlanViewModel>();
                // The ids are sent as one string: for example [3, 7] becomes "3,7", and a null
                // array becomes an empty string.
                var tempLocationIdforFilter = (LocationPlantArray != null) ? String.Join(",", LocationPlantArray) : "";

                string storedProcedureName = "GetTestPointDetailsForSamplePlan";
                var command = db.Database.Connection.CreateCommand();
                // A timeout of 0 makes the command wait with no time limit.
                command.CommandTimeout = 0;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = storedProcedureName;

                // Create params
                var organizationIdParameter = command.CreateParameter();
                organizationIdParameter.ParameterName = "@OrganizationId";
                organizationIdParameter.Value = organizationId;

                // The location filter is sent with no explicit DbType, so the provider infers it
                // from the string value.
                var locationArrayParameter = command.CreateParameter();
                locationArrayParameter.ParameterName = "@LocationArray";
                locationArrayParameter.Value = tempLocationIdforFilter;

                // For Pagination
                var pageNumberParameter = command.CreateParameter();
                pageNumberParameter.ParameterName = "@PageNumber";
                pageNumberParameter.Value = pageNumber;

                var rowsOfPageParameter = command.CreateParameter();
                rowsOfPageParameter.ParameterName = "@RowsOfPage";
                rowsOfPageParameter.Value = testPointPerServiceCall;

                // Add params to command
                command.Parameters.Add(organizationIdParameter);
                command.Parameters.Add(locationArrayParameter);
                command.Parameters.Add(pageNumberParameter);
                command.Parameters.Add(rowsOfPageParameter);


                // get data
                db.Database.Connection.Open();
                // A command built from Database.Connection does not open the connection itself,
                // hence the explicit Open above; the finally below closes it even if translation
                // throws.
                using (var reader = command.ExecuteReader())
                {
                    try
                    {
                        // Translate maps each result row onto TestPointTestPlanViewModel by
                        // matching column names to property names, and ToList reads every row
                        // while the reader is still open.
                        List<TestPointTestPlanViewModel> testPoints = ((IObjectContextAdapter)db).ObjectContext.Translate<TestPointTestPlanViewModel>(reader).ToList();
                        testPointList = testPoints.ToList<TestPointTestPlanViewModel>();

                    }
                    finally
                    {
                        db.Database.Connection.Close();
                    }
                }

                // When the procedure returns no rows the list is empty, never null.
                return testPointList;
            }
        }

        /// <summary>
        /// Method to get the count of TestPoints available for Sample Plan
        /// </summary>
        /// <returns></returns>
        public int GetTestPointCountForSamplePlan(int organizationId)
        {
            using (DataModelContainer db = new DataModelContainer())
            {

                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                int testPointsCount = 0;

                // The result must have a column named AvailableTestPointCount.
                string storedProcedureName = "GetTestPointCountForSamplePlan";
                var command = db.Database.Connection.CreateCommand();
                command.CommandTimeout = 0;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = storedProcedureName;

                // Create params
                var organizationIdParameter = command.CreateParameter();
                organizationIdParameter.ParameterName = "@OrganizationId";
                organizationIdParameter.Value = organizationId;

                // Add params to command
                command.Parameters.Add(organizationIdParameter);

                // get data
                db.Database.Connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    try
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (reader.HasRows)
                        {
                            if (reader.Read())
                            {
                                // The value is turned into an int through its string form.
                                testPointsCount = int.Parse(reader["AvailableTestPointCount"].ToString());
                            }
                        }

                    }
                    finally
                    {
                        db.Database.Connection.Close();
                    }
                }

                // Stays 0 when the procedure returns no rows.
                return testPointsCount;
            }
        }


        /// <summary>
        /// Method to get additional info of a TestPoint for Sample Plan
        /// </summary>
        /// <returns></returns>

        public List<TestPointTestPlanViewModel> GetTestPointAdditionalInfoForTestPlan(int organizationId, int testPointId, int[] LocationPlantArray)
        {
            using (DataModelContainer db = new DataModelContainer())
            {

                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                List<TestPointTestPlanViewModel> testPointList = new List<TestPointTestPlanViewModel>();
                var tempLocationIdforFilter = (LocationPlantArray != null) ? String.Join(",", LocationPlantArray) : "";

                // Sends the same organization and location-filter parameters as the paged query,
                // plus @TestPointId in place of paging.
                string storedProcedureName = "GetTestPointAdditionalInfoForTestPlan";
                var command = db.Database.Connection.CreateCommand();
                command.CommandTimeout = 0;
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.CommandText = storedProcedureName;

                // Create params
                var organizationIdParameter = command.CreateParameter();
                organizationIdParameter.ParameterName = "@OrganizationId";
                organizationIdParameter.Value = organizationId;

                var locationArrayParameter = command.CreateParameter();
                locationArrayParameter.ParameterName = "@LocationArray";
                locationArrayParameter.Value = tempLocationIdforFilter;

                var testPointIdParameter = command.CreateParameter();
                testPointIdParameter.ParameterName = "@TestPointId";
                testPointIdParameter.Value = testPointId;



                // Add params to command
                command.Parameters.Add(organizationIdParameter);
                command.Parameters.Add(locationArrayParameter);
                command.Parameters.Add(testPointIdParameter);

                // get data
                db.Database.Connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    try
                    {
                        // The result is still a list even though one test point id is given; it
                        // holds whatever rows the procedure returns for it.
                        List<TestPointTestPlanViewModel> testPoints = ((IObjectContextAdapter)db).ObjectContext.Translate<TestPointTestPlanViewModel>(reader).ToList();
                        testPointList = testPoints.ToList<TestPointTestPlanViewModel>();

                    }
                    finally
                    {
                        db.Database.Connection.Close();
                    }
                }

                // Empty when the procedure returns no rows.
                return testPointList;
            }
        }

        /// <summary>
        /// Method to find whether the location has active child locations
        /// </summary>
        /// <param name="orgId,locationId"></param>
        /// <returns>bool(Location has active child locations or not)</returns>
        public bool isLocationLowestLocation(int orgId, int locationId)
        {
            // Set to true when at least one active location in the organization names locationId
            // as its parent, so true means the location has active children.
            bool isLowestLocation;
            using (DataModelContainer db = new DataModelContainer())
            {
                // Any stops at the first matching row, and only Active child locations are
                // counted.
                isLowestLocation = db.LocationMaster.Where(ex => ex.OrganizationId == orgId && ex.ParentLocationId == locationId && ex.Status == (int)Common.LocationStatus.Active).Select(lm => lm).Any();
            }
            return isLowestLocation;
        }

        /// <summary>
        /// Method to get location descriptions
        /// </summary>
        /// <param name="Location">Array of locationIds</param>
        /// <returns>List of String(location description)</returns>
        public List<string> GetLocationDescription(string[] Location)
        {
            // Each entry must be an integer string; int.Parse throws FormatException on anything
            // else, and a null array makes ConvertAll throw.
            int[] locations = Array.ConvertAll(Location, int.Parse);
            using (DataModelContainer db = new DataModelContainer())
            {
                // Contains becomes an IN filter, so ids with no matching location are dropped, a
                // repeated id yields one description, and no OrderBy is applied, so the order need
                // not follow the input array.
                return db.LocationMaster.Where(x => locations.Contains(x.LocationId)).Select(x => x.Description).ToList();
            }
        }
        /// <summary>
        /// Finds the organization's plan mappings whose test point is not deleted and matches the
        /// given name, version and any of the given locations, then deletes every mapping row for
        /// each such test point.
        /// </summary>
        public void DeleteTestPointLinkForSamplePlan(int organizationId, int testpointId, Int16 testPointVersion, string testPointName, string[] locationId)
        {
            // Location ids must be integer strings, with the same parsing rules as in
            // GetLocationDescription.
            int[] locations = Array.ConvertAll(locationId, int.Parse);
            using (DataModelContainer db = new DataModelContainer())
            {
                IQueryable<TestPlanTestPointMapping> testPlanTestPoints = db.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId);
                var testPointList = (from testPlanMapping in testPlanTestPoints
                                     join testPoint in db.TestPointMaster
                                     on testPlanMapping.TestPointId equals testPoint.TestPointId
                                     where testPoint.OrganizationId == organizationId
                                            && testPoint.Status != (int)Common.TestPointStatus.Deleted
                                            && testPoint.TestPointName == testPointName
                                            && locations.Contains(testPoint.LocationId)
                                            && testPoint.TestPointVersion == (int?)testPointVersion
                                     select testPlanMapping).ToList();

                if (testPointList.Any())
                {
                    foreach (var items in testPointList)
                    {
                        // This reload filters only by TestPointId, not by organization, so all
                        // mapping rows for that test point are removed. If a test point is mapped
                        // to plans 5 and 9, testPointList holds it twice; the first pass deletes
                        // both rows and the second finds none.
                        var testPlanMaps = db.TestPlanTestPointMapping.Where(x => x.TestPointId == items.TestPointId).ToList();
                        db.TestPlanTestPointMapping.RemoveRange(testPlanMaps);
                        // Changes are saved once per matched mapping, so deletions from earlier
                        // passes stay committed if a later pass throws.
                        db.SaveChanges();
                    }
                }
            }
        }



    }

}
