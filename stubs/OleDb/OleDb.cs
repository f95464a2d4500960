// Stands in for the OLE DB data provider (System.Data.OleDb) over the Access Database Engine
// (Microsoft.ACE.OLEDB.12.0), through which the business services (012) read the data import's
// Excel workbooks; Mono does not implement OLE DB ("OleDb is not implemented"). Only the members
// the services call. A workbook (.xlsx or .xls, whatever its file is named) is read with
// ExcelDataReader as the engine shows it with IMEX=1: each worksheet is a table "<sheet>$", its
// first row names the columns (an empty heading is F<n>, n counted from 1), every value is text,
// and rows with no value are left out. Access databases (Jet, .mdb) cannot be read here: Open
// throws NotSupportedException for any data source that is not an Excel workbook.
namespace System.Data.OleDb
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using ExcelDataReader;

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");

        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbConnection : IDisposable
    {
        private DataSet workbook;

        public OleDbConnection(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }

        public void Open()
        {
            var source = Regex.Match(this.ConnectionString, "Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            if (this.ConnectionString.IndexOf("Excel", StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new NotSupportedException("The OLE DB stand-in reads Excel workbooks only, not " + source);
            }

            this.workbook = new DataSet();
            using (var stream = File.OpenRead(source))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var sheet = this.workbook.Tables.Add(reader.Name + "$");
                    if (!reader.Read())
                    {
                        continue;
                    }

                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var heading = Convert.ToString(reader.GetValue(i), CultureInfo.CurrentCulture);
                        sheet.Columns.Add(string.IsNullOrEmpty(heading) ? "F" + (i + 1) : heading, typeof(string));
                    }

                    while (reader.Read())
                    {
                        var values = Enumerable.Range(0, sheet.Columns.Count).Select(i => reader.IsDBNull(i) ? (object)DBNull.Value : Convert.ToString(reader.GetValue(i), CultureInfo.CurrentCulture)).ToArray();
                        if (values.Any(value => value != DBNull.Value))
                        {
                            sheet.Rows.Add(values);
                        }
                    }
                }
                while (reader.NextResult());
            }
        }

        public void Close()
        {
            this.workbook = null;
        }

        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// The worksheets (TABLE_NAME) or, restricted to one worksheet (the third restriction), its
        /// columns (COLUMN_NAME) in sheet order.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            var result = new DataTable();
            if (schema == OleDbSchemaGuid.Tables)
            {
                result.Columns.Add("TABLE_NAME");
                foreach (DataTable sheet in this.workbook.Tables)
                {
                    result.Rows.Add(sheet.TableName);
                }
            }
            else
            {
                result.Columns.Add("COLUMN_NAME");
                foreach (DataColumn column in this.workbook.Tables[(string)restrictions[2]].Columns)
                {
                    result.Rows.Add(column.ColumnName);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs "SELECT * FROM [sheet$]" or "SELECT [a], [b] FROM [sheet$]"; a missing worksheet or
        /// column throws, as the engine does.
        /// </summary>
        internal DataTable Select(string query)
        {
            var parts = Regex.Match(query, @"^\s*SELECT\s+(.*?)\s+FROM\s+\[?([^\]]*?)\]?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var sheet = this.workbook.Tables[parts.Groups[2].Value];
            if (!parts.Success || sheet == null)
            {
                throw new InvalidOperationException("The OLE DB stand-in cannot run: " + query);
            }

            var columns = parts.Groups[1].Value.Trim() == "*" ? sheet.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray() : Regex.Matches(parts.Groups[1].Value, @"\[([^\]]*)\]").Cast<Match>().Select(column => column.Groups[1].Value).ToArray();
            return sheet.DefaultView.ToTable(sheet.TableName, false, columns);
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        private readonly string commandText;

        private readonly OleDbConnection connection;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        public OleDbDataReader ExecuteReader()
        {
            return this.ExecuteReader(CommandBehavior.Default);
        }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(this.connection.Select(this.commandText));
        }

        public int ExecuteNonQuery()
        {
            throw new NotSupportedException("The OLE DB stand-in reads workbooks only: " + this.commandText);
        }

        public void Dispose()
        {
        }
    }

    public sealed class OleDbDataReader : IDisposable
    {
        private readonly DataTableReader rows;

        internal OleDbDataReader(DataTable table)
        {
            this.rows = table.CreateDataReader();
        }

        public bool Read()
        {
            return this.rows.Read();
        }

        public object GetValue(int ordinal)
        {
            return this.rows.GetValue(ordinal);
        }

        public DataTable GetSchemaTable()
        {
            return this.rows.GetSchemaTable();
        }

        public void Close()
        {
            this.rows.Close();
        }

        public void Dispose()
        {
            this.Close();
        }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly string commandText;

        private readonly OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            this.commandText = selectCommandText;
            this.connection = connection;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            var table = this.connection.Select(this.commandText);
            table.TableName = srcTable;
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }
    }
}
