namespace Torrador.Healthcare.Spark.Entities
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Metadata.Edm;

    /// <summary>
    /// Database-first context: the model and its mappings come from the EDMX metadata named in the
    /// connection string, not from these classes.
    /// </summary>
    public class DataModelContainer : DbContext
    {
        /// <summary>
        /// The "name=" form makes the connection string mandatory in the config file. If the string
        /// is missing, construction fails rather than creating a database by convention.
        /// </summary>
        public DataModelContainer()
            : base("name=DataModelContainer")
        {
        }

        /// <summary>
        /// This keeps the context tied to the EDMX model. EF only calls this method when the
        /// connection string carries no EF metadata and it falls back to Code First. The exception
        /// then stops it from building a model from conventions.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// Each set exposes one entity type of the model. An entity added to the EDMX needs a
        /// matching property here to be reachable as a property of the context.
        /// </summary>
        public DbSet<OrganizationMaster> OrganizationMaster { get; set; }
        public DbSet<CountryMaster> CountryMaster { get; set; }
        public DbSet<OrganizationRoleMaster> OrganizationRoleMaster { get; set; }
        public DbSet<UserMaster> UserMaster { get; set; }
        public DbSet<RoleMaster> RoleMaster { get; set; }
        public DbSet<ApplicationMaster> ApplicationMaster { get; set; }
        public DbSet<LicenseTypeMaster> LicenseTypeMaster { get; set; }
        public DbSet<FeatureMaster> FeatureMaster { get; set; }
        public DbSet<TestMethodMaster> TestMethodMaster { get; set; }
        public DbSet<TestPointMaster> TestPointMaster { get; set; }
        public DbSet<TestPlanTypeMaster> TestPlanTypeMaster { get; set; }
        public DbSet<TestPlanMaster> TestPlanMaster { get; set; }
        public DbSet<LocationMaster> LocationMaster { get; set; }
        public DbSet<TestPointResult> TestPointResult { get; set; }
        public DbSet<TimezoneMaster> TimezoneMaster { get; set; }
        public DbSet<OrganizationTypeMaster> OrganizationTypeMaster { get; set; }
        public DbSet<SwabTypeMaster> SwabTypeMaster { get; set; }
        public DbSet<OrganizationConfiguration> OrganizationConfiguration { get; set; }
        public DbSet<OrganizationImageMaster> OrganizationImageMaster { get; set; }
        public DbSet<ScheduleDefinitionMaster> ScheduleDefinitionMaster { get; set; } 
        public DbSet<OrganizationComments> OrganizationComments { get; set; }
        public DbSet<UserPreferences> UserPreferences { get; set; }
        public DbSet<TestPlanTestPointMapping> TestPlanTestPointMapping { get; set; }
        public DbSet<DeviceSyncDetails> DeviceSyncDetails { get; set; }
        public DbSet<FailedLoginAttempts> FailedLoginAttempts { get; set; }
        public DbSet<ReportMaster> ReportMaster { get; set; }
        public DbSet<ScheduleDaysOfWeek> ScheduleDaysOfWeek { get; set; }
        public DbSet<ScheduleMonthsOfYear> ScheduleMonthsOfYear { get; set; }
        public DbSet<ScheduleWeeksOfMonth> ScheduleWeeksOfMonth { get; set; }
        public DbSet<ScheduleDaysOfMonth> ScheduleDaysOfMonth { get; set; }
        public DbSet<UserDashboardPreferences> UserDashboardPreferences { get; set; }
        public DbSet<RegionMaster> RegionMaster { get; set; }
        public DbSet<EditMeasurement> EditMeasurement { get; set; }        
        public DbSet<UserCountryMapping> UserCountryMapping { get; set; }
        public DbSet<CustomCategory> CustomCategory { get; set; }
        public DbSet<CapaComments> CapaComments { get; set; }
        public DbSet<OrganizationTestMethodMaster> OrganizationTestMethodMaster { get; set; }
        public DbSet<TestPointCustomParameterMapping> TestPointCustomParameterMapping { get; set; }
        public DbSet<OrganizationCategoryMaster> OrganizationCategoryMaster { get; set; }
        public DbSet<OrganizationCustomParameterMaster> OrganizationCustomParameterMaster { get; set; }
        public DbSet<SupportedVersionMaster> SupportedVersionMaster { get; set; }
        public DbSet<LuminometerMaster> LuminometerMaster { get; set; }
        public DbSet<WorkFlowMaster> WorkFlowMaster { get; set; }
        public DbSet<TestPointTestMethodMapping> TestPointTestMethodMapping { get; set; }
        public DbSet<TestPlanUserMapping> TestPlanUserMapping { get; set; }
        public DbSet<TestResultCustomParameterMapping> TestResultCustomParameterMapping { get; set; }
        public DbSet<LocationLevelMaster> LocationLevelMaster { get; set; }
        public DbSet<EditTestResultCustomParameterMapping> EditTestResultCustomParameterMapping { get; set; }
        public DbSet<AdhocTestPointResult> AdhocTestPointResult { get; set; }
        public DbSet<AdhocTestPlanResult> AdhocTestPlanResult { get; set; }
        public DbSet<Menu> Menu { get; set; }
        public DbSet<FeatureGroup> FeatureGroup { get; set; }
        public DbSet<CommonTasks> CommonTasks { get; set; }
        public DbSet<OrganizationTestMethodVersions> OrganizationTestMethodVersions { get; set; }
        public DbSet<UnitMaster> UnitMaster { get; set; }
        public DbSet<OrganizationCustomParameterVersions> OrganizationCustomParameterVersions { get; set; }
        public DbSet<UserReportPreferences> UserReportPreferences { get; set; }
        public DbSet<ReportLocationMapping> ReportLocationMapping { get; set; }
        public DbSet<DashboardSPMapping> DashboardSPMapping { get; set; }
        public DbSet<ServiceRunLog> ServiceRunLog { get; set; }
        public DbSet<SamplePlanSchedule> SamplePlanSchedule { get; set; }
        public DbSet<ResultScheduleMapping> ResultScheduleMapping { get; set; }
        public DbSet<RolePermissions> RolePermissions { get; set; }
        public DbSet<AdhocEditMeasurement> AdhocEditMeasurement { get; set; }
        public DbSet<AuditLogMaster> AuditLogMaster { get; set; }
        public DbSet<AuditLogDetails> AuditLogDetails { get; set; }
        public DbSet<ArchivalMaster> ArchivalMaster { get; set; }
        public DbSet<ApplicationInformation> ApplicationInformation { get; set; }
        public DbSet<ReportFilterMaster> ReportFilterMaster { get; set; }
        public DbSet<RolePermissionsForAudit> RolePermissionsForAudit { get; set; }
        public DbSet<ScheduleMaster> ScheduleMaster { get; set; }
        public DbSet<TestPlanResult> TestPlanResult { get; set; }
        public DbSet<UserDashboardFilters> UserDashboardFilters { get; set; }
        public DbSet<DashBoardView> DashBoardView { get; set; }
        public DbSet<LuminometerPlantMapping> LuminometerPlantMapping { get; set; }
        public DbSet<EntityLocationMapping> EntityLocationMapping { get; set; }
        public DbSet<CountryTimezoneMapping> CountryTimezoneMapping { get; set; }
        public DbSet<CustomParameterLocationMapping> CustomParameterLocationMapping { get; set; }
        public DbSet<UserTestPointFilters> UserTestPointFilters { get; set; }
        public DbSet<PermissionMaster> PermissionMaster { get; set; }
        public DbSet<RoleFeatureMaster> RoleFeatureMaster { get; set; }
        public DbSet<RoleFeaturesGroup> RoleFeaturesGroup { get; set; }
        public DbSet<Cities_Master> Cities_Master { get; set; }
        public DbSet<States_Master> States_Master { get; set; }
        public DbSet<LocationPreference> LocationPreference { get; set; }

        /// <summary>
        /// Every call to this synchronous save runs change tracking before anything is written.
        /// </summary>
        public override int SaveChanges()
        {
            // A new tracker is created for each save and given this context.
            var track = new ChangeTrack<DataModelContainer>(this);
            // This must come before base.SaveChanges. Afterwards, added and modified entries are
            // Unchanged and deleted ones are detached, so their pending states are gone. If this
            // step throws, nothing is written.
            track.GetChanges();

            // Returns the number of state entries written to the database.
            return base.SaveChanges();
        }
    }
}
