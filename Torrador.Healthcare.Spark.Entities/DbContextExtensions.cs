/*
 * Reads Entity Framework's object-space metadata to return the key property names of an entity
 * class mapped by a DbContext; the generic overload just passes typeof(TEntity) to the Type
 * overload.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    public static class DbContextExtensions
    {
        public static string[] GetKeyNames<TEntity>(this DbContext context)
            where TEntity : class
        {
            return context.GetKeyNames(typeof(TEntity));
        }

        public static string[] GetKeyNames(this DbContext context, Type entityType)
        {
            var metadata = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
            // The object item collection maps metadata entity types back to their CLR types.
            var objectItemCollection = (ObjectItemCollection)metadata.GetItemCollection(DataSpace.OSpace);

            // Single throws unless exactly one object-space entity type maps to entityType.
            var keys = metadata.GetItems<EntityType>(DataSpace.OSpace)
                .Single(e => objectItemCollection.GetClrType(e) == entityType)
                .KeyProperties
                .Select(p => p.Name).ToArray();
            return keys;
        }
    }
}
