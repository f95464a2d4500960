// Stand-in for SQL Server's stored procedures (see README "Database"): the parameters of a
// ProcedureCommand.
namespace Torrador.Healthcare.Spark.Entities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Common;

    /// <summary>
    /// The parameters of a ProcedureCommand as the caller made them: SQLite's, or SQL Server's
    /// (SqlParameter, as the code hands to ExecuteSqlCommand), which SQLite's own collection
    /// refuses. The command copies them onto SQLite's command when it runs.
    /// </summary>
    public class ProcedureParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        /// <inheritdoc />
        public override int Count => this.items.Count;

        /// <inheritdoc />
        public override object SyncRoot => ((ICollection)this.items).SyncRoot;

        /// <inheritdoc />
        public override int Add(object value)
        {
            this.items.Add((DbParameter)value);
            return this.items.Count - 1;
        }

        /// <inheritdoc />
        public override void AddRange(Array values)
        {
            foreach (object value in values)
            {
                this.Add(value);
            }
        }

        /// <inheritdoc />
        public override void Clear() => this.items.Clear();

        /// <inheritdoc />
        public override bool Contains(object value) => this.items.Contains((DbParameter)value);

        /// <inheritdoc />
        public override bool Contains(string value) => this.IndexOf(value) >= 0;

        /// <inheritdoc />
        public override void CopyTo(Array array, int index) => ((ICollection)this.items).CopyTo(array, index);

        /// <inheritdoc />
        public override IEnumerator GetEnumerator() => this.items.GetEnumerator();

        /// <inheritdoc />
        public override int IndexOf(object value) => this.items.IndexOf((DbParameter)value);

        /// <summary>
        /// The index of the parameter of that name, with or without its "@".
        /// </summary>
        public override int IndexOf(string parameterName) => this.items.FindIndex(parameter => string.Equals(parameter.ParameterName?.TrimStart('@'), parameterName?.TrimStart('@'), StringComparison.OrdinalIgnoreCase));

        /// <inheritdoc />
        public override void Insert(int index, object value) => this.items.Insert(index, (DbParameter)value);

        /// <inheritdoc />
        public override void Remove(object value) => this.items.Remove((DbParameter)value);

        /// <inheritdoc />
        public override void RemoveAt(int index) => this.items.RemoveAt(index);

        /// <inheritdoc />
        public override void RemoveAt(string parameterName) => this.items.RemoveAt(this.IndexOf(parameterName));

        /// <inheritdoc />
        protected override DbParameter GetParameter(int index) => this.items[index];

        /// <inheritdoc />
        protected override DbParameter GetParameter(string parameterName) => this.items[this.IndexOf(parameterName)];

        /// <inheritdoc />
        protected override void SetParameter(int index, DbParameter value) => this.items[index] = value;

        /// <inheritdoc />
        protected override void SetParameter(string parameterName, DbParameter value) => this.items[this.IndexOf(parameterName)] = value;
    }
}
