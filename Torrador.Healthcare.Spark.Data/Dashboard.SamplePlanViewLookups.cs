namespace Torrador.Healthcare.Spark.Data
{
    #region "References"
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Common;
    #endregion

    /// <summary>
    /// Provides methods to fetch, create, edit and delete data for Dashboard.
    /// </summary>
    public partial class Dashboard
    {
        /// <summary>
        /// This method used for getting Child Location Ids for parent Location id
        /// </summary>
        /// <param name="masterLocationList">Reference of LocationMaster list</param>
        /// <param name="organizationId">Reference of int</param>
        /// <param name="parentLocationId">Reference of int</param>
        /// <returns>List of Location Master</returns>
        public List<LocationMaster> GetChildLocations(
            List<LocationMaster> masterLocationList, int organizationId, int parentLocationId)
        {
            List<LocationMaster> locationList = new List<LocationMaster>();
            List<LocationMaster> recursiveLevelLocation = new List<LocationMaster>();
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // Only active children are taken, so the subtree under an inactive location is
                // never walked.
                locationList
                    .AddRange(from expression in masterLocationList
                              where expression.OrganizationId == organizationId
                              where expression.ParentLocationId == parentLocationId
                              where expression.Status == (int)LocationStatus.Active
                              select expression);

                // Each direct child is expanded recursively, so the whole subtree is collected.
                // The recursion ends only at locations with no active children.
                foreach (LocationMaster locationMaster in locationList)
                {
                    recursiveLevelLocation.AddRange(
                        this.GetChildLocations(masterLocationList, organizationId, locationMaster.LocationId));
                }

                // Direct children come first, followed by each child's descendants in the same
                // order as the children.
                locationList.AddRange(recursiveLevelLocation);

                return locationList;
            }
        }

        /// <summary>
        /// This method used for getting Dashboard View
        /// </summary>
        /// <param name="organizationId">Reference of int</param>
        /// <param name="utcStartDate">Reference of Nullable(DateTime)</param>
        /// <param name="utcEndDate">Reference of Nullable(DateTime)</param>
        /// <param name="testTypes">Reference of int[]</param>
        /// <param name="samplePlanId">Reference of int</param>
        /// <param name="locationPlantArray">Reference of int[]</param>
        /// <param name="usersArray">Reference of int[]</param>
        /// <returns>List of Dashboard View</returns>
        public List<DashBoardView> GetDashboardViewForSamplePlan(
            int organizationId,
            DateTime? utcStartDate,
            DateTime? utcEndDate,
            int[] testTypes,
            int samplePlanId,
            int[] locationPlantArray,
            int[] usersArray)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                if (testTypes != null && testTypes.Count() > 0)
                {
                    var testTypeArr = testTypes.ToList();

                    // Keeps only the test method ids the organization has, so unknown ids drop
                    // out. If none match, the result is an empty array, not null.
                    testTypeArr =
                        dataModel.OrganizationTestMethodMaster.Where(
                            x => x.OrganizationId == organizationId && testTypes.Contains(x.TestMethodId))
                                 .Select(x => (int)x.TestMethodId)
                                 .ToList();

                    testTypes = testTypeArr.ToArray();
                }
                else
                {
                    testTypes = null;
                }

                int[] locations = new int[] { };

                Locations locationService = new Locations();

                // A 0 anywhere in the requested locations skips the plant lookup and hierarchy
                // expansion, and the raw array is used as is. A null array is also passed through
                // unchanged.
                if (locationPlantArray != null && !locationPlantArray.Contains(0))
                {
                    CustomParameter cstmPrmService = new CustomParameter();
                    List<int> plantIds = cstmPrmService.GetPlantIdForLocationList(organizationId, locationPlantArray.ToList());

                    locations = locationService.GetLocationHierarchy(organizationId, plantIds.ToArray()).ToArray();
                }
                else
                {
                    locations = locationPlantArray;
                }

                // Date bounds are inclusive, and a null bound leaves that side open. Only
                // organization, plan and dates are filtered in the database; the test type and
                // location checks run in memory on the rows returned.
                List<DashBoardView> dashboardRows = dataModel.DashBoardView.Where(
                    x => x.OrganizationId == organizationId
                    && (x.TestPlanId == samplePlanId)
                    && ((utcStartDate == null || x.ResultDate >= utcStartDate) && (utcEndDate == null || x.ResultDate <= utcEndDate)))
            .AsEnumerable()
      .Where(
           x =>
            (testTypes == null || testTypes.Contains(x.TestMethodId))
            && ((locations == null || locations.Length == 0
            || locations.Contains(x.LocationId ?? 0))) && ((locationPlantArray == null || locationPlantArray.Length == 0
            || x.LocationId == 0
            || locationPlantArray.Contains(x.LocationId ?? 0)))).ToList();

                // A 0 in the users array keeps every row; a null or empty array applies no user
                // filter.
                if (usersArray != null && usersArray.Count() > 0)
                {
                    dashboardRows = dashboardRows.Where(
                 t => !usersArray.Any()
                                  || (usersArray.Contains(0)) ||
                                  usersArray.Contains(t.RecordCreatorId)).ToList();
                }

                return dashboardRows.ToList();
            }
        }

        /// <summary>
        /// Fetches List of Locations based on Organization Id.
        /// </summary>
        /// <param name="organizationId">
        /// Id of the Organization for which Locations need to be fetched.
        /// </param>
        /// <returns>
        /// List of Locations for the given Organization.
        /// </returns>
        public List<LocationMaster> GetLocations(int organizationId)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                List<LocationMaster> locationList = (from x in dataModel.LocationMaster
                                                     where x.OrganizationId == organizationId
                                                     select x).ToList();
                return locationList;
            }
        }

        /// <summary>
        /// Get the Next ScheduleDate for current SamplePlan  
        /// </summary>
        /// <param name="organizationId">Represents Organization id </param>
        /// <param name="testPlanId">Represents Test Plan Id</param>
        /// <param name="scheduleList">
        /// Represents the schedules for the given Id.
        /// </param>
        /// <returns>
        /// Represents the DateTime
        /// </returns>
        public DateTime GetNextScheduledDate(int organizationId, int testPlanId, List<ScheduleDefinitionMaster> scheduleList)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // Only the first schedule in the list for this organization is considered; any
                // others are ignored.
                ScheduleDefinitionMaster firstSchedule = scheduleList.FirstOrDefault(x => x.OrganizationId == organizationId);
                //// Check whethere any scheduled is planned for the plan
                if (firstSchedule != null)
                {
                    int scheduleDefinitionMasterId = firstSchedule.ScheduleId;

                    //// Checking for any scheduled/unevaluated schedules available for Sample Plan
                    if (dataModel.SamplePlanSchedule.Any(expression => expression.OrganizationId == organizationId
                                                                       && expression.ScheduleDate > DateTime.UtcNow
                                                                       && expression.ScheduleDefinitionMasterId == scheduleDefinitionMasterId))
                    {
                        // The preceding check guarantees a matching row exists, so FirstOrDefault
                        // returns an entity here.
                        DateTime? date = dataModel.SamplePlanSchedule.Where(expression => expression.OrganizationId == organizationId
                                                                       && expression.ScheduleDate > DateTime.UtcNow
                                                                       && expression.ScheduleDefinitionMasterId == scheduleDefinitionMasterId).OrderBy(expression => expression.ScheduleDate).FirstOrDefault().ScheduleDate;

                        // A missing date returns the same DateTime.MaxValue as having no schedule,
                        // so callers cannot tell the two apart.
                        return date ?? DateTime.MaxValue;
                    }
                }

                // DateTime.MaxValue means no upcoming schedule was found.
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// This method is used to get the Schedules for the given organization id
        /// </summary>
        /// <param name="organizationId">
        /// Represents organization id
        /// </param>
        /// <returns>
        /// Represents schedule list
        /// </returns>
        public List<ScheduleDefinitionMaster> GetScheduledMasterList(int organizationId)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                List<ScheduleDefinitionMaster> scheduleList = dataModel.ScheduleDefinitionMaster.Where(x => x.OrganizationId == organizationId).ToList();
                return scheduleList;
            }
        }

        /// <summary>
        /// This method is used to get the Organization test method versions for the given organization id.
        /// </summary>
        /// <param name="organizationId">
        /// Represents organization id.
        /// </param>
        /// <returns>
        /// Represents Organizations test methods.
        /// </returns>
        public List<OrganizationTestMethodVersions> GetOrganizationTestMethodVersions(int organizationId)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // Only the current version of each test method is returned.
                List<OrganizationTestMethodVersions> testVersions = dataModel.OrganizationTestMethodVersions.Where(
                    x => x.OrganizationId == organizationId
                    && x.IsCurrent == true).ToList();

                return testVersions;
            }
        }

        /// <summary>
        /// This method is used to get the organization parameters.
        /// </summary>
        /// <param name="organizationId">
        /// Represents organization id.
        /// </param>
        /// <returns>
        /// Represents list of KeyValuePair where categoryId and parameterid used as key
        /// and parameter name used as value.
        /// </returns>
        public List<KeyValuePair<KeyValuePair<int, int>, string>> GetParameters(int organizationId)
        {
            using (DataModelContainer dataModel = new DataModelContainer())
            {
                // The key pairs the category id with the parameter id. Every applicable parameter
                // needs a current version, because its name is read from that version. When the
                // name is null, the numeric value as a string is used instead.
                var parameters = dataModel.OrganizationCustomParameterMaster.Where(
                    x => x.OrganizationId == organizationId
                    && x.IsApplicable == true).ToList()
                  .Select(x => new KeyValuePair<KeyValuePair<int, int>, string>
                      (new KeyValuePair<int, int>(x.OrganizationCategoryId, x.ParameterId),
                   x.OrganizationCustomParameterVersions.FirstOrDefault(y => y.IsCurrent).ParameterName != null
                   ? x.OrganizationCustomParameterVersions.FirstOrDefault(y => y.IsCurrent).ParameterName :
                   x.OrganizationCustomParameterVersions.FirstOrDefault(y => y.IsCurrent).ParameterNumericValue.ToString()))
                   .ToList();

                return parameters;
            }
        }
    }
}
