// Stand-in for SQL Server's stored procedures (see README "Database"): the provider factory
// DataModelConfiguration registers for "System.Data.SQLite".
namespace Torrador.Healthcare.Spark.Entities
{
    using System.Data.Common;
    using System.Data.SQLite;

    /// <summary>
    /// SQLite's ADO.NET factory, except that its connections and commands are ProcedureConnection
    /// and ProcedureCommand.
    /// </summary>
    public class ProcedureProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// The one instance.
        /// </summary>
        public static readonly ProcedureProviderFactory Instance = new ProcedureProviderFactory();

        /// <inheritdoc />
        public override DbConnection CreateConnection() => new ProcedureConnection();

        /// <inheritdoc />
        public override DbCommand CreateCommand() => new ProcedureCommand(new SQLiteCommand());

        /// <inheritdoc />
        public override DbParameter CreateParameter() => SQLiteFactory.Instance.CreateParameter();

        /// <inheritdoc />
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => SQLiteFactory.Instance.CreateConnectionStringBuilder();

        /// <inheritdoc />
        public override DbDataAdapter CreateDataAdapter() => SQLiteFactory.Instance.CreateDataAdapter();

        /// <inheritdoc />
        public override DbCommandBuilder CreateCommandBuilder() => SQLiteFactory.Instance.CreateCommandBuilder();
    }
}
