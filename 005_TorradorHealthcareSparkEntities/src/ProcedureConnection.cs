// Stand-in for SQL Server's stored procedures (see README "Database"): the SQLite connection
// the context and the data layer's own commands use, handing out ProcedureCommands.
namespace Torrador.Healthcare.Spark.Entities
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Transactions;

    /// <summary>
    /// A SQLite connection (SQLiteConnection is sealed, so this holds one) whose commands run the
    /// stored procedures and SQL Server-only statements the code issues from their SQLite bodies
    /// (ProcedureCommand). Everything else is the SQLite connection's own work.
    /// </summary>
    public class ProcedureConnection : DbConnection
    {
        private readonly List<DbDataReader> procedureReaders = new List<DbDataReader>();

        /// <summary>
        /// Wraps a new SQLite connection; the context's state changes are passed on.
        /// </summary>
        public ProcedureConnection()
        {
            this.Inner = new SQLiteConnection();
            this.Inner.StateChange += (sender, e) => this.OnStateChange(e);
        }

        /// <summary>
        /// The SQLite connection that does the work.
        /// </summary>
        public SQLiteConnection Inner { get; private set; }

        /// <inheritdoc />
        public override string ConnectionString
        {
            get { return this.Inner.ConnectionString; }
            set { this.Inner.ConnectionString = value; }
        }

        /// <inheritdoc />
        public override int ConnectionTimeout => this.Inner.ConnectionTimeout;

        /// <inheritdoc />
        public override string Database => this.Inner.Database;

        /// <inheritdoc />
        public override string DataSource => this.Inner.DataSource;

        /// <inheritdoc />
        public override string ServerVersion => this.Inner.ServerVersion;

        /// <inheritdoc />
        public override ConnectionState State => this.Inner.State;

        /// <inheritdoc />
        protected override DbProviderFactory DbProviderFactory => ProcedureProviderFactory.Instance;

        /// <inheritdoc />
        public override void ChangeDatabase(string databaseName) => this.Inner.ChangeDatabase(databaseName);

        /// <inheritdoc />
        public override void Open() => this.Inner.Open();

        /// <summary>
        /// Closes the connection, and first the readers of procedures still open on it: the code
        /// often closes the connection before it disposes such a reader, and SQLite's connection,
        /// closed under a statement that is still reading, keeps the database locked for writers
        /// until the statement is finalized.
        /// </summary>
        public override void Close()
        {
            foreach (DbDataReader reader in this.procedureReaders)
            {
                reader.Close();
            }

            this.procedureReaders.Clear();
            this.Inner.Close();
        }

        /// <summary>
        /// Notes a procedure's reader, for Close.
        /// </summary>
        internal void Track(DbDataReader reader)
        {
            this.procedureReaders.RemoveAll(open => open.IsClosed);
            this.procedureReaders.Add(reader);
        }

        /// <inheritdoc />
        public override void EnlistTransaction(Transaction transaction) => this.Inner.EnlistTransaction(transaction);

        /// <inheritdoc />
        public override DataTable GetSchema(string collectionName, string[] restrictionValues) => this.Inner.GetSchema(collectionName, restrictionValues);

        /// <summary>
        /// The SQLite transaction itself: the commands of this connection take it as it is.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) => this.Inner.BeginTransaction(isolationLevel);

        /// <inheritdoc />
        protected override DbCommand CreateDbCommand() => new ProcedureCommand(this.Inner.CreateCommand()) { Connection = this };

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
