namespace Torrador.Healthcare.Spark.Common
{
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;

    /// <summary>
    /// Data helpers that the data layer calls as Common.Common. They work on a DataModelContainer,
    /// so they live in the data assembly rather than in the Common library.
    /// </summary>
    public static partial class Common
    {
        /// <summary>
        /// Removes the cleaning variable (category) location mappings that point at deleted
        /// locations and saves the context. Locations.DeleteCleaningVariables calls it after the
        /// locations have been marked deleted.
        /// </summary>
        /// <param name="context">The context to remove the mappings through.</param>
        public static void DeleteCategoryLocation(DataModelContainer context)
        {
            var deletedLocationIds = context.LocationMaster.Where(location => location.Status == (short)LocationStatus.Deleted).Select(location => location.LocationId);
            context.CustomParameterLocationMapping.RemoveRange(context.CustomParameterLocationMapping.Where(mapping => deletedLocationIds.Contains(mapping.LocationId)));
            context.SaveChanges();
        }
    }
}
