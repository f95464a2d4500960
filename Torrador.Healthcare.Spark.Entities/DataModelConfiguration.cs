namespace Torrador.Healthcare.Spark.Entities
{
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Infrastructure;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;

    /// <summary>
    /// Entity Framework settings of DataModelContainer, found by EF in the context's assembly. The
    /// database stand-in is SQLite: a connection string whose providerName is "System.Data.SQLite"
    /// gets SQLite's provider factory and EF provider services, through ProcedureProviderFactory and
    /// ProcedureProviderServices, whose commands run the SQL Server stored procedures from their
    /// SQLite bodies (db/procedures); the context never creates or drops its database (the schema
    /// comes from db/).
    /// </summary>
    public class DataModelConfiguration : DbConfiguration
    {
        /// <summary>
        /// The invariant name that the connection strings give as providerName.
        /// </summary>
        public const string SQLiteProviderName = "System.Data.SQLite";

        /// <summary>
        /// Registers SQLite's ADO.NET factory and EF provider services, and turns off the
        /// database initializer.
        /// </summary>
        public DataModelConfiguration()
        {
            this.SetProviderFactory(SQLiteProviderName, ProcedureProviderFactory.Instance);
            this.SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            this.SetProviderServices(SQLiteProviderName, ProcedureProviderServices.Instance);
            this.SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
            this.SetDatabaseInitializer<DataModelContainer>(null);
        }

        /// <summary>
        /// Gives EF the factory of an open connection. The SQLite connection names no factory of
        /// its own, so it gets SQLite's; the context's ProcedureConnection gets its own; any other
        /// connection keeps the one it names.
        /// </summary>
        private class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
        {
            /// <summary>
            /// Returns the provider factory of the connection.
            /// </summary>
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is ProcedureConnection)
                {
                    return ProcedureProviderFactory.Instance;
                }

                return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
