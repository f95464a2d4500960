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
        /// <summary>
        /// The SQLite connection of each ambient transaction (by its local identifier), open until
        /// the transaction ends.
        /// </summary>
        private static readonly Dictionary<string, SQLiteConnection> TransactionConnections = new Dictionary<string, SQLiteConnection>();

        private readonly List<DbDataReader> procedureReaders = new List<DbDataReader>();

        private readonly SQLiteConnection own;

        /// <summary>
        /// Every SQLite connection opened after this compares text with SqlServerCollation.
        /// </summary>
        static ProcedureConnection()
        {
            SQLiteFunction.RegisterFunction(typeof(SqlServerCollation));
        }

        /// <summary>
        /// Wraps a new SQLite connection; the context's state changes are passed on.
        /// </summary>
        public ProcedureConnection()
        {
            this.own = this.Inner = new SQLiteConnection();
            this.own.StateChange += (sender, e) => this.OnStateChange(e);
        }

        /// <summary>
        /// The SQLite connection that does the work: this connection's own, or while it is open
        /// in an ambient transaction (TransactionScope), that transaction's.
        /// </summary>
        public SQLiteConnection Inner { get; private set; }

        /// <inheritdoc />
        public override string ConnectionString
        {
            get { return this.own.ConnectionString; }
            set { this.own.ConnectionString = value; }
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

        /// <summary>
        /// Opens the connection. In an ambient transaction every connection the code opens uses
        /// one SQLite connection, enlisted in it and kept open until it ends: SQL Server runs the
        /// several connections of one transaction as one, while SQLite's would each begin a
        /// transaction of their own and wait for the others' locks (and an enlisted SQLite
        /// connection closed and opened again, as EF does for each command, is such another).
        /// </summary>
        public override void Open()
        {
            Transaction ambient = Transaction.Current;
            if (ambient == null)
            {
                this.own.Open();
                return;
            }

            string key = ambient.TransactionInformation.LocalIdentifier;
            lock (TransactionConnections)
            {
                if (!TransactionConnections.TryGetValue(key, out SQLiteConnection shared))
                {
                    shared = new SQLiteConnection(this.own.ConnectionString);
                    shared.Open();
                    TransactionConnections.Add(key, shared);
                    ambient.TransactionCompleted += (sender, e) =>
                    {
                        lock (TransactionConnections)
                        {
                            TransactionConnections.Remove(key);
                        }

                        shared.Dispose();
                    };
                }

                this.Inner = shared;
            }

            this.OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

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
            if (this.Inner == this.own)
            {
                this.own.Close();
                return;
            }

            this.Inner = this.own;
            this.OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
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
                this.Close();
                this.own.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// NOCASE, the collation db/schema.sql gives every text column, as SQL Server's default
        /// collation compares: without regard to case or to trailing blanks ('Main Plant ' equals
        /// 'Main Plant'), where SQLite's own NOCASE counts the blanks.
        /// </summary>
        [SQLiteFunction(Name = "NOCASE", FuncType = FunctionType.Collation)]
        private class SqlServerCollation : SQLiteFunction
        {
            /// <inheritdoc />
            public override int Compare(string param1, string param2) => string.Compare(param1.TrimEnd(' '), param2.TrimEnd(' '), System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
