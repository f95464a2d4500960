namespace Torrador.Healthcare.Spark.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    /// <summary>
    /// Reads the changes a context is about to save, as audit log detail rows: one for each
    /// changed field of each added, modified or deleted entry, with the entry's table name, key
    /// and old and new values. The rows are returned, not added to the context. The audit log's
    /// detail screen shows the rows marked Display, all but the bookkeeping fields.
    /// </summary>
    /// <typeparam name="TContext">The context whose pending changes are read.</typeparam>
    public class ChangeTrack<TContext> where TContext : DbContext
    {
        /// <summary>
        /// The context whose change tracker is read.
        /// </summary>
        private readonly TContext context;

        /// <summary>
        /// Fields kept in the audit log but not shown: row numbers, organization and who and when.
        /// </summary>
        private static readonly string[] Bookkeeping = { "Id", "SrNo", "OrganizationId", "CreatedBy", "CreatedDate", "LastEditedBy", "LastEditDate" };

        /// <summary>
        /// Creates a tracker for the context.
        /// </summary>
        /// <param name="context">The context whose pending changes are read.</param>
        public ChangeTrack(TContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Lists the pending changes. An added entry gives every field with no old value, a deleted
        /// entry every field with no new value, and a modified entry only the fields whose value
        /// differs from the one read. PrimaryField holds the entry's key as its names, a "~" and
        /// its values (each joined by commas, in model order), as the detail screen splits it.
        /// </summary>
        /// <returns>The changed fields, in change tracker order.</returns>
        public List<AuditLogDetails> GetChanges()
        {
            var changes = new List<AuditLogDetails>();
            var entries = this.context.ChangeTracker.Entries()
                .Where(entry => entry.State == EntityState.Added || entry.State == EntityState.Modified || entry.State == EntityState.Deleted)
                .ToList();
            foreach (DbEntityEntry entry in entries)
            {
                // A lazy-loading proxy derives from the entity class; the key names belong to the
                // class itself.
                Type entityType = ObjectContext.GetObjectType(entry.Entity.GetType());
                DbPropertyValues values = entry.State == EntityState.Deleted ? entry.OriginalValues : entry.CurrentValues;
                string[] keys = this.context.GetKeyNames(entityType);
                string primaryField = string.Join(",", keys) + "~" + string.Join(",", keys.Select(key => Convert.ToString(values[key])));
                foreach (string field in values.PropertyNames)
                {
                    string oldValue = entry.State == EntityState.Added ? null : Convert.ToString(entry.OriginalValues[field]);
                    string newValue = entry.State == EntityState.Deleted ? null : Convert.ToString(entry.CurrentValues[field]);
                    if (entry.State == EntityState.Modified && oldValue == newValue)
                    {
                        continue;
                    }

                    changes.Add(new AuditLogDetails
                    {
                        TableName = entityType.Name,
                        FieldName = field,
                        OperationType = entry.State.ToString(),
                        OldValue = oldValue,
                        NewValue = newValue,
                        PrimaryField = primaryField,
                        Display = !Bookkeeping.Contains(field)
                    });
                }
            }

            return changes;
        }
    }
}
