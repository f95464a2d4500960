// Stand-in for SQL Server's stored procedures (see README "Database"): the reader over a
// procedure's SQLite body.
namespace Torrador.Healthcare.Spark.Entities
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;

    /// <summary>
    /// SQLite's reader over a procedure's rows, except where SQL Server's reader, which the code
    /// was written for, does otherwise: asking for a column the rows do not have throws
    /// IndexOutOfRangeException (SQLite's answers -1; EF's Translate, which the code maps procedure
    /// rows with, skips the members of its type that have no column only on that exception), and
    /// once NextResult has found no more result sets there are no rows to read (SQLite's reader
    /// reads one more).
    /// </summary>
    public class ProcedureDataReader : DbDataReader
    {
        private readonly SQLiteDataReader inner;

        private bool finished;

        /// <summary>
        /// Wraps SQLite's reader.
        /// </summary>
        public ProcedureDataReader(SQLiteDataReader inner)
        {
            this.inner = inner;
        }

        /// <inheritdoc />
        public override int Depth => this.inner.Depth;

        /// <inheritdoc />
        public override int FieldCount => this.inner.FieldCount;

        /// <inheritdoc />
        public override bool HasRows => !this.finished && this.inner.HasRows;

        /// <inheritdoc />
        public override bool IsClosed => this.inner.IsClosed;

        /// <inheritdoc />
        public override int RecordsAffected => this.inner.RecordsAffected;

        /// <inheritdoc />
        public override object this[int ordinal] => this.inner[ordinal];

        /// <inheritdoc />
        public override object this[string name] => this.inner[this.GetOrdinal(name)];

        /// <summary>
        /// The ordinal of the named column; IndexOutOfRangeException when there is none.
        /// </summary>
        public override int GetOrdinal(string name)
        {
            int ordinal = this.inner.GetOrdinal(name);
            if (ordinal < 0)
            {
                throw new IndexOutOfRangeException(name);
            }

            return ordinal;
        }

        /// <inheritdoc />
        public override bool GetBoolean(int ordinal) => this.inner.GetBoolean(ordinal);

        /// <inheritdoc />
        public override byte GetByte(int ordinal) => this.inner.GetByte(ordinal);

        /// <inheritdoc />
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => this.inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

        /// <inheritdoc />
        public override char GetChar(int ordinal) => this.inner.GetChar(ordinal);

        /// <inheritdoc />
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => this.inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

        /// <inheritdoc />
        public override string GetDataTypeName(int ordinal) => this.inner.GetDataTypeName(ordinal);

        /// <inheritdoc />
        public override DateTime GetDateTime(int ordinal) => this.inner.GetDateTime(ordinal);

        /// <inheritdoc />
        public override decimal GetDecimal(int ordinal) => this.inner.GetDecimal(ordinal);

        /// <inheritdoc />
        public override double GetDouble(int ordinal) => this.inner.GetDouble(ordinal);

        /// <inheritdoc />
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        /// <inheritdoc />
        public override Type GetFieldType(int ordinal) => this.inner.GetFieldType(ordinal);

        /// <inheritdoc />
        public override float GetFloat(int ordinal) => this.inner.GetFloat(ordinal);

        /// <inheritdoc />
        public override Guid GetGuid(int ordinal) => this.inner.GetGuid(ordinal);

        /// <inheritdoc />
        public override short GetInt16(int ordinal) => this.inner.GetInt16(ordinal);

        /// <inheritdoc />
        public override int GetInt32(int ordinal) => this.inner.GetInt32(ordinal);

        /// <inheritdoc />
        public override long GetInt64(int ordinal) => this.inner.GetInt64(ordinal);

        /// <inheritdoc />
        public override string GetName(int ordinal) => this.inner.GetName(ordinal);

        /// <inheritdoc />
        public override DataTable GetSchemaTable() => this.inner.GetSchemaTable();

        /// <inheritdoc />
        public override string GetString(int ordinal) => this.inner.GetString(ordinal);

        /// <inheritdoc />
        public override object GetValue(int ordinal) => this.inner.GetValue(ordinal);

        /// <inheritdoc />
        public override int GetValues(object[] values) => this.inner.GetValues(values);

        /// <inheritdoc />
        public override bool IsDBNull(int ordinal) => this.inner.IsDBNull(ordinal);

        /// <inheritdoc />
        public override bool NextResult()
        {
            this.finished = this.finished || !this.inner.NextResult();
            return !this.finished;
        }

        /// <inheritdoc />
        public override bool Read() => !this.finished && this.inner.Read();

        /// <inheritdoc />
        public override void Close() => this.inner.Close();

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
