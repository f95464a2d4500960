/*
 * Gives each role feature a fixed number from 1 to 14, and adds more names that resolve to those
 * same numbers, so any of them compares equal to a stored feature number.
 */
namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Regions only group features by area; numbering runs from 1 to 14 across all regions with no
    /// gaps.
    /// </summary>
    public enum RoleFeature
    {
        #region ConfigurationFeatures
        Testpoints = 1,
        Sampleplans = 2,
        Testtypes = 3,
        Comments = 4,
        Cleaningchemicals = 5,
       #endregion

        #region MonitoringFeatures
        Reports = 6,
       #endregion

        #region CHPFeatures
        Results = 7,
        #endregion

        #region AdministeringFeatures
        Dataimportexportandarchival = 8,
        Activitylog = 9,
        LM1luminometerreset = 10,
        Organizationpreferences = 11,
        Locationsandfacilities = 12,
        Usersandroles = 13,
        Luminometers = 14,
        #endregion

        #region Names the web app uses for the features above
        /// <summary>
        /// Each alias has its target's number, so DEFINETESTPOINTS == Testpoints holds and parsing
        /// either name yields 1. Turning the number back into a name may return any member with
        /// that value.
        /// </summary>
        TestPoints = Testpoints,
        TestPoint = Testpoints,
        TestPointManager = Testpoints,
        DEFINETESTPOINTS = Testpoints,
        SamplePlans = Sampleplans,
        SamplePlan = Sampleplans,
        SamplePlanManager = Sampleplans,
        SamplePlanManagement = Sampleplans,
        SPARK_SAMPLE_PLAN = Sampleplans,
        BenchmarkTestPlanFeatureId = Sampleplans,
        CustomParameter = Testtypes,
        CleaningVariable = Cleaningchemicals,
        /// <summary>
        /// DashboardFilter counts as Reports (6), and Review counts as Results (7).
        /// </summary>
        DashboardFilter = Reports,
        Review = Results,
        Data_Migration = Dataimportexportandarchival,
        DataArchive = Dataimportexportandarchival,
        AuditLog = Activitylog,
        OrganizationConfiguration = Organizationpreferences,
        Locations = Locationsandfacilities,
        Location = Locationsandfacilities,
        LocationManager = Locationsandfacilities,
        /// <summary>
        /// Configuration maps to Locationsandfacilities (12), not Organizationpreferences (11).
        /// </summary>
        Configuration = Locationsandfacilities,
        Users = Usersandroles,
        OrganizationManagement = Usersandroles,
        /// <summary>
        /// DeviceSettings resolves to Luminometers, 14, the highest value.
        /// </summary>
        DeviceSettings = Luminometers
        #endregion
    }
}
