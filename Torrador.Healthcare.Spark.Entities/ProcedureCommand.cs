// Stand-in for SQL Server's stored procedures (see README "Database"): a command that runs a
// stored procedure, an EXEC statement or a SQL Server-only statement from its SQLite body in
// db/procedures/<Name>.sql, and passes every other command to SQLite unchanged.
namespace Torrador.Healthcare.Spark.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A SQLite command (SQLiteCommand is sealed, so this holds one). When CommandType is
    /// StoredProcedure, when the text is "[EXEC] name @a, @b ..." naming a procedure of
    /// db/procedures, or when it is a known SQL Server-only statement, the procedure's SQLite body
    /// runs instead, with the command's parameters (the body names them as the procedure does). A
    /// DataTable value (a table-valued parameter) becomes the temporary table [@name], which the body
    /// reads as T-SQL reads the table parameter;
    /// a parameter of the body that the caller does not pass is NULL, as a T-SQL default.
    /// An output parameter takes the value of the body's result column of the same name. The
    /// body's rows are read through a ProcedureDataReader.
    /// </summary>
    public class ProcedureCommand : DbCommand
    {
        /// <summary>
        /// "[EXEC[UTE]] [dbo.]name ..." : the name of the procedure a text command calls.
        /// </summary>
        private static readonly Regex ProcedureCall = new Regex(@"^\s*(?:exec(?:ute)?\s+)?(?:\[?dbo\]?\.)?\[?(?<name>\w+)\]?(?:\s|;|$)", RegexOptions.IgnoreCase);

        /// <summary>
        /// SQL Server-only statements the code issues as text, with the body that stands for each.
        /// </summary>
        private static readonly Dictionary<string, string> Statements = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "select file_guid from [sys].[database_files] where file_id = 1", "sys.database_files" },
        };

        /// <summary>
        /// The bodies of db/procedures, embedded in this assembly, by procedure name (T-SQL names
        /// are not case-sensitive).
        /// </summary>
        private static readonly Dictionary<string, string> Bodies = LoadBodies();

        private readonly ProcedureParameterCollection parameters = new ProcedureParameterCollection();

        private CommandType commandType = CommandType.Text;

        private string commandText;

        private DbConnection connection;

        /// <summary>
        /// Wraps a SQLite command; parameters it already holds (EF's prototypes) move to this one.
        /// </summary>
        public ProcedureCommand(SQLiteCommand inner)
        {
            this.Inner = inner;
            this.commandText = inner.CommandText;
            this.connection = inner.Connection;
            foreach (SQLiteParameter parameter in inner.Parameters)
            {
                this.parameters.Add(parameter);
            }

            inner.Parameters.Clear();
        }

        /// <summary>
        /// The SQLite command that does the work.
        /// </summary>
        public SQLiteCommand Inner { get; private set; }

        /// <inheritdoc />
        public override string CommandText
        {
            get { return this.commandText; }
            set { this.commandText = value; }
        }

        /// <inheritdoc />
        public override int CommandTimeout
        {
            get { return this.Inner.CommandTimeout; }
            set { this.Inner.CommandTimeout = value; }
        }

        /// <summary>
        /// Text or StoredProcedure (SQLite's own command knows Text only).
        /// </summary>
        public override CommandType CommandType
        {
            get { return this.commandType; }
            set { this.commandType = value; }
        }

        /// <inheritdoc />
        public override bool DesignTimeVisible { get; set; }

        /// <inheritdoc />
        public override UpdateRowSource UpdatedRowSource
        {
            get { return this.Inner.UpdatedRowSource; }
            set { this.Inner.UpdatedRowSource = value; }
        }

        /// <inheritdoc />
        protected override DbConnection DbConnection
        {
            get
            {
                return this.connection;
            }

            set
            {
                this.connection = value;
                this.Inner.Connection = value is ProcedureConnection procedureConnection ? procedureConnection.Inner : (SQLiteConnection)value;
            }
        }

        /// <inheritdoc />
        protected override DbParameterCollection DbParameterCollection => this.parameters;

        /// <inheritdoc />
        protected override DbTransaction DbTransaction
        {
            get { return this.Inner.Transaction; }
            set { this.Inner.Transaction = (SQLiteTransaction)value; }
        }

        /// <inheritdoc />
        public override void Cancel() => this.Inner.Cancel();

        /// <inheritdoc />
        public override void Prepare()
        {
        }

        /// <summary>
        /// Runs the command; output parameters take the values of the body's columns of their name.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            string body = this.Bind();
            if (body == null || this.parameters.Cast<DbParameter>().All(parameter => parameter.Direction == ParameterDirection.Input))
            {
                return this.Inner.ExecuteNonQuery();
            }

            using (SQLiteDataReader reader = this.Inner.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        foreach (DbParameter output in this.parameters.Cast<DbParameter>().Where(parameter => parameter.Direction != ParameterDirection.Input))
                        {
                            string name = output.ParameterName.TrimStart('@');
                            for (int ordinal = 0; ordinal < reader.FieldCount; ordinal++)
                            {
                                if (string.Equals(reader.GetName(ordinal), name, StringComparison.OrdinalIgnoreCase))
                                {
                                    output.Value = reader.GetValue(ordinal);
                                }
                            }
                        }
                    }
                }
                while (reader.NextResult());

                return reader.RecordsAffected;
            }
        }

        /// <inheritdoc />
        public override object ExecuteScalar()
        {
            this.Bind();
            return this.Inner.ExecuteScalar();
        }

        /// <summary>
        /// Runs the command; a procedure's rows come through a ProcedureDataReader, which the
        /// connection closes when it closes.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            string body = this.Bind();
            SQLiteDataReader reader = this.Inner.ExecuteReader(behavior);
            if (body == null)
            {
                return reader;
            }

            var procedureReader = new ProcedureDataReader(reader);
            (this.connection as ProcedureConnection)?.Track(procedureReader);
            return procedureReader;
        }

        /// <inheritdoc />
        protected override DbParameter CreateDbParameter() => this.Inner.CreateParameter();

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Inner.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the text to run (the body standing for a procedure or statement, else the text
        /// itself), the parameters and the connection's SQLite connection as it is now (it
        /// changes when it opens in an ambient transaction) on the SQLite command; returns the
        /// body, or null.
        /// </summary>
        private string Bind()
        {
            if (this.connection is ProcedureConnection procedureConnection && this.Inner.Connection != procedureConnection.Inner)
            {
                this.Inner.Connection = procedureConnection.Inner;
            }

            string body = this.FindBody();
            this.Inner.CommandText = body ?? this.commandText;
            this.Inner.Parameters.Clear();
            foreach (DbParameter parameter in this.parameters)
            {
                if (body != null && parameter.Value is DataTable table)
                {
                    this.FillTable("@" + parameter.ParameterName.TrimStart('@'), table);
                }
                else
                {
                    // SQLite binds a date as text in its own format only when the type is DateTime
                    // (SQL Server's DateTime2 would be bound in the culture's format).
                    if (parameter.DbType == DbType.DateTime2)
                    {
                        parameter.DbType = DbType.DateTime;
                    }

                    this.Inner.Parameters.Add(parameter as SQLiteParameter ?? new SQLiteParameter(parameter.ParameterName, parameter.DbType) { Value = parameter.Value ?? DBNull.Value });
                }
            }

            // A procedure's parameter the caller leaves out takes its default, NULL.
            foreach (string name in body == null ? Enumerable.Empty<string>() : Regex.Matches(body, @"@\w+").Cast<Match>().Select(match => match.Value).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (this.parameters.IndexOf(name) < 0)
                {
                    this.Inner.Parameters.Add(new SQLiteParameter(name, DBNull.Value));
                }
            }

            return body;
        }

        /// <summary>
        /// The SQLite body the command stands for, or null when it is plain SQLite text.
        /// </summary>
        private string FindBody()
        {
            string text = (this.commandText ?? string.Empty).Trim();
            string body;
            if (this.commandType == CommandType.StoredProcedure)
            {
                string name = text.Split('.').Last().Trim('[', ']');
                if (!Bodies.TryGetValue(name, out body))
                {
                    throw new InvalidOperationException("The stored procedure '" + text + "' has no SQLite body in db/procedures.");
                }

                return body;
            }

            if (Statements.TryGetValue(Regex.Replace(text, @"\s+", " "), out string statement))
            {
                return Bodies[statement];
            }

            Match call = ProcedureCall.Match(text);
            return call.Success && Bodies.TryGetValue(call.Groups["name"].Value, out body) ? body : null;
        }

        /// <summary>
        /// Makes the temporary table [name] ("@" and the parameter's name, so it hides no table of
        /// the database) with the columns and rows of a table-valued parameter, on the command's
        /// connection and transaction.
        /// </summary>
        private void FillTable(string name, DataTable table)
        {
            using (SQLiteCommand command = this.Inner.Connection.CreateCommand())
            {
                command.Transaction = this.Inner.Transaction;
                IEnumerable<string> columns = table.Columns.Cast<DataColumn>().Select(column => "[" + column.ColumnName + "]");
                command.CommandText = "DROP TABLE IF EXISTS temp.[" + name + "]; CREATE TEMP TABLE [" + name + "] (" + string.Join(", ", columns) + ")";
                command.ExecuteNonQuery();
                command.CommandText = "INSERT INTO temp.[" + name + "] VALUES (" + string.Join(", ", table.Columns.Cast<DataColumn>().Select(column => "@c" + column.Ordinal)) + ")";
                foreach (DataRow row in table.Rows.Cast<DataRow>().Where(row => row.RowState != DataRowState.Deleted))
                {
                    command.Parameters.Clear();
                    foreach (DataColumn column in table.Columns)
                    {
                        command.Parameters.AddWithValue("@c" + column.Ordinal, row[column]);
                    }

                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Reads the embedded bodies ("procedures/Name.sql").
        /// </summary>
        private static Dictionary<string, string> LoadBodies()
        {
            var bodies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Assembly assembly = typeof(ProcedureCommand).Assembly;
            foreach (string resource in assembly.GetManifestResourceNames().Where(name => name.StartsWith("procedures/", StringComparison.Ordinal)))
            {
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                {
                    bodies[Path.GetFileNameWithoutExtension(resource.Substring("procedures/".Length))] = reader.ReadToEnd();
                }
            }

            return bodies;
        }
    }
}
