namespace Torrador.Healthcare.Spark.Common
{
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;

    /// <summary>
    /// Data helpers that the data layer calls as Common.Common. They work on a DataModelContainer,
    /// so they live in the data assembly rather than in the Common library.
    /// </summary>
    public static partial class Common
    {
        /// <summary>
        /// Removes the location mappings of one cleaning variable (the same organization, category
        /// and parameter as the given mapping) that point at that organization's deleted locations,
        /// and saves the context. Locations.DeleteCleaningVariables calls it for each mapping at
        /// the locations it deletes, after they have been marked deleted.
        /// </summary>
        /// <param name="context">The context to remove the mappings through.</param>
        /// <param name="category">The mapping whose cleaning variable is removed.</param>
        public static void DeleteCategoryLocation(DataModelContainer context, CustomParameterViewModel category)
        {
            var deletedLocationIds = context.LocationMaster.Where(location => location.OrganizationId == category.OrganizationId && location.Status == (short)LocationStatus.Deleted).Select(location => location.LocationId);
            context.CustomParameterLocationMapping.RemoveRange(context.CustomParameterLocationMapping.Where(mapping => mapping.OrganizationId == category.OrganizationId && mapping.CategoryId == category.CategoryId && mapping.ParameterId == category.ParameterId && deletedLocationIds.Contains(mapping.LocationId)));
            context.SaveChanges();
        }
    }
}
