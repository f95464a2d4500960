namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;

    /// <summary>
    /// Class for data migration.
    /// </summary>
    public partial class DataMigrationService : IDataMigrationService
    {
        #region Custom Parameters

        /// <summary>
        /// Creates the custom parameters.
        /// </summary>
        /// <returns>Returns list of log items.</returns>
        private List<ImportLogContainer> CreateCustomParameters()
        {
            List<ImportLogContainer> logItems = new List<ImportLogContainer>();
            // One DataMigration instance serves every insert and reload below.
            DataMigration DataMigrationData = new DataMigration();
            // A null or empty import returns an empty list before any database call.
            if (this.NG3Data.CustomParameters == null || !this.NG3Data.CustomParameters.Any())
            {
                return logItems;
            }

            List<string> defaultCategories = new List<string>()
                                {
                                    "tbllisttools",
                                    "tools",
                                    "tbllistchemicals",
                                    "chemicals",
                                    "tbllistcleaningmethods",
                                    "cleaning method",
                                    "cleaningmethods"
                                };

            // Category matching ignores case, so "Tools" and "TBLLISTTOOLS" both land here; every
            // row needs a non-null category. Grouping keeps the first row per exact name, so
            // "Brush" and "brush" stay as two entries.
            List<CustomParameterImport> tools = this.NG3Data.CustomParameters.Where(
                x => x.CustomParameterCategory.ToLower() == "tbllisttools" || x.CustomParameterCategory.ToLower() == "tools")
                .GroupBy(x => x.CustomParameterName).Select(x => x.FirstOrDefault()).ToList();

            List<CustomParameterImport> carriers = this.NG3Data.CustomParameters.Where(
                x => x.CustomParameterCategory.ToLower() == "tbllistchemicals" || x.CustomParameterCategory.ToLower() == "chemicals")
                .GroupBy(x => x.CustomParameterName).Select(x => x.FirstOrDefault()).ToList();

            List<CustomParameterImport> cleaningMethods = this.NG3Data.CustomParameters.Where(
                x => x.CustomParameterCategory.ToLower() == "tbllistcleaningmethods" || x.CustomParameterCategory.ToLower() == "cleaning method" || x.CustomParameterCategory.ToLower() == "cleaningmethods")
                .GroupBy(x => x.CustomParameterName).Select(x => x.FirstOrDefault()).ToList();

            // Any category not in defaultCategories is treated as user defined, so a name added to
            // one of the three filters above must also be added to that list, or its rows are
            // imported twice.
            List<CustomParameterImport> customParameters = this.NG3Data.CustomParameters.Where(
               x => !defaultCategories.Contains(x.CustomParameterCategory.ToLower()))
               .GroupBy(x => x.CustomParameterName).Select(x => x.FirstOrDefault()).ToList();

            // Needs an organization category named "Tool Name" to exist.
            if (tools.Any())
            {
                // create tools
                int toolCategoryId = this.OrgCategories.FirstOrDefault(x => x.CategoryName == "Tool Name").OrganizationCategoryId;
                List<OrganizationCustomParameterMaster> applicableTools = this.OrgCustomParameters.Where(x => x.IsApplicable).ToList();
                // A tool counts as existing when any applicable parameter, whatever its category,
                // has a current version with the same name ignoring case. Parameters without
                // versions are never matched.
                List<CustomParameterImport> newTools = tools.Where(x => !applicableTools.Where(p => p.OrganizationCustomParameterVersions.Count > 0).Where(y => y.OrganizationCustomParameterVersions
                  .FirstOrDefault(z => z.IsCurrent).ParameterName.ToLower() == x.CustomParameterName.ToLower()).Any()).ToList();
                if (newTools.Any())
                {
                    foreach (var item in newTools)
                    {
                        // Each inserted version is marked current and stamped with the UTC time of
                        // its own insert.
                        DataMigrationData.AddCustomParameters(this.OrganizationId, new OrganizationCustomParameterVersions
                        {
                            CreatedBy = this.UserId,
                            CreatedDate = DateTime.UtcNow,
                            IsCurrent = true,
                            OrganizationCategoryId = toolCategoryId,
                            OrganizationId = this.OrganizationId,
                            ParameterName = item.CustomParameterName
                        });
                    }
                }

                // Reloaded so the duplicate checks for the groups that follow see the tools just
                // added; the groups must run in this order with a reload after each.
                this.OrgCustomParameters = DataMigrationData.GetOrganizationCustomParameters(this.OrganizationId);
            }

            // Needs an organization category named "Chemical Name" to exist.
            if (carriers.Any())
            {
                // create carrier
                int carrierCategoryId = this.OrgCategories.FirstOrDefault(x => x.CategoryName == "Chemical Name").OrganizationCategoryId;
                List<OrganizationCustomParameterMaster> applicableChemicals = this.OrgCustomParameters.Where(x => x.IsApplicable).ToList();
                List<CustomParameterImport> newCarriers = carriers.Where(x => !applicableChemicals.Where(p => p.OrganizationCustomParameterVersions.Count > 0).Where(y => y.OrganizationCustomParameterVersions
                  .FirstOrDefault(z => z.IsCurrent).ParameterName.ToLower() == x.CustomParameterName.ToLower()).Any()).ToList();
                if (newCarriers.Any())
                {
                    foreach (var item in newCarriers)
                    {
                        DataMigrationData.AddCustomParameters(this.OrganizationId, new OrganizationCustomParameterVersions
                        {
                            CreatedBy = this.UserId,
                            CreatedDate = DateTime.UtcNow,
                            IsCurrent = true,
                            OrganizationCategoryId = carrierCategoryId,
                            OrganizationId = this.OrganizationId,
                            ParameterName = item.CustomParameterName
                        });
                    }
                }

                // Reloaded so the cleaning method and user defined checks see the chemicals just
                // added.
                this.OrgCustomParameters = DataMigrationData.GetOrganizationCustomParameters(this.OrganizationId);
            }

            // Needs an organization category named "Cleaning Method" to exist.
            if (cleaningMethods.Any())
            {
                // create cleaning methods
                int cleaningCategoryId = this.OrgCategories.FirstOrDefault(x => x.CategoryName == "Cleaning Method").OrganizationCategoryId;
                List<OrganizationCustomParameterMaster> applicableCleaningMethods = this.OrgCustomParameters.Where(x => x.IsApplicable).ToList();
                List<CustomParameterImport> newCleaningMethods = cleaningMethods.Where(x => !applicableCleaningMethods.Where(p => p.OrganizationCustomParameterVersions.Count > 0).Where(y => y.OrganizationCustomParameterVersions
                  .FirstOrDefault(z => z.IsCurrent).ParameterName.ToLower() == x.CustomParameterName.ToLower()).Any()).ToList();
                if (newCleaningMethods.Any())
                {
                    foreach (var item in newCleaningMethods)
                    {
                        DataMigrationData.AddCustomParameters(this.OrganizationId, new OrganizationCustomParameterVersions
                        {
                            CreatedBy = this.UserId,
                            CreatedDate = DateTime.UtcNow,
                            IsCurrent = true,
                            OrganizationCategoryId = cleaningCategoryId,
                            OrganizationId = this.OrganizationId,
                            ParameterName = item.CustomParameterName
                        });
                    }
                }

                // Reloaded so the user defined check sees the cleaning methods just added.
                this.OrgCustomParameters = DataMigrationData.GetOrganizationCustomParameters(this.OrganizationId);
            }

            if (customParameters.Any())
            {
                // create user defined custom parameters, if any.
                List<OrganizationCategoryMaster> orgCustomCategories = this.OrgCategories.Where(x => x.IsUserDefine).ToList();
                // Only parameters in user defined categories whose current version has status A or
                // P count as existing. Parameters in other statuses do not block a new one with
                // the same name.
                List<OrganizationCustomParameterMaster> applicableUD =
                    this.OrgCustomParameters.Where
                    (x => orgCustomCategories.Any
                     (y => y.OrganizationCategoryId == x.OrganizationCategoryId) && x.OrganizationCustomParameterVersions.Any
                                                          (z => (z.Status == (int)ParameterStatus.A ||
                                                                z.Status == (int)ParameterStatus.P) && z.IsCurrent)).ToList();

                List<CustomParameterImport> newCustomParameters = customParameters.Where(x => !applicableUD.Where(p => p.OrganizationCustomParameterVersions.Count > 0).Where(y =>
                    y.OrganizationCustomParameterVersions.FirstOrDefault(z => z.IsCurrent).ParameterName.ToLower() == x.CustomParameterName.ToLower()).Any()).ToList();
                if (newCustomParameters.Any())
                {
                    foreach (CustomParameterImport item in newCustomParameters)
                    {
                        var category = new OrganizationCustomParameterMaster();
                        // Every new user defined parameter goes into the fixed
                        // Constants.UDCategoryId, whatever category the import row named.
                        category.OrganizationCategoryId = Constants.UDCategoryId;
                        category.OrganizationId = this.OrganizationId;
                        DataMigrationData.AddCustomParameters(this.OrganizationId, new OrganizationCustomParameterVersions
                        {
                            CreatedBy = this.UserId,
                            CreatedDate = DateTime.UtcNow,
                            IsCurrent = true,
                            OrganizationCategoryId = category.OrganizationCategoryId,
                            OrganizationId = this.OrganizationId,
                            ParameterName = item.CustomParameterName
                        });
                    }
                }

                // Reloaded so later steps work against the stored set, not the list built before
                // these inserts.
                this.OrgCustomParameters = DataMigrationData.GetOrganizationCustomParameters(this.OrganizationId);
            }

            return logItems;
        }

        #endregion
    }
}
