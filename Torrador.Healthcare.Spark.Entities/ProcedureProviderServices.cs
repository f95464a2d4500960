// Stand-in for SQL Server's stored procedures (see README "Database"): SQLite's EF provider
// services for ProcedureConnection.
namespace Torrador.Healthcare.Spark.Entities
{
    using System.Data.Common;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Core.Common.CommandTrees;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;

    /// <summary>
    /// SQLite's EF provider services, handed ProcedureConnection's SQLite connection, whose
    /// commands come out as ProcedureCommands (EF gives them the ProcedureConnection, which a
    /// SQLite command would refuse); the SQL they carry passes through unchanged.
    /// </summary>
    public class ProcedureProviderServices : DbProviderServices
    {
        /// <summary>
        /// The one instance.
        /// </summary>
        public static readonly ProcedureProviderServices Instance = new ProcedureProviderServices();

        private readonly DbProviderServices sqlite = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));

        /// <inheritdoc />
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return this.sqlite.GetProviderManifestToken(connection is ProcedureConnection procedureConnection ? procedureConnection.Inner : connection);
        }

        /// <inheritdoc />
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => this.sqlite.GetProviderManifest(manifestToken);

        /// <inheritdoc />
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new ProcedureCommandDefinition(this.sqlite.CreateCommandDefinition(providerManifest, commandTree));
        }

        /// <summary>
        /// SQLite's command definition, whose commands are wrapped.
        /// </summary>
        private class ProcedureCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommandDefinition sqlite;

            /// <summary>
            /// Wraps SQLite's definition.
            /// </summary>
            public ProcedureCommandDefinition(DbCommandDefinition sqlite)
            {
                this.sqlite = sqlite;
            }

            /// <inheritdoc />
            public override DbCommand CreateCommand() => new ProcedureCommand((SQLiteCommand)this.sqlite.CreateCommand());
        }
    }
}
