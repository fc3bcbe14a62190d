// Stand-in: replaces Microsoft SQL Server (not to be had here), handing on to SQLite.
// The command: T-SQL text is translated to SQLite and run with converted @Name parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Command of the SQL Server stand-in. Each execution translates CommandText (a T-SQL batch)
    /// and binds copies of the parameters with SQL Server-like values (Guid and DateTime as text, bool as 1/0).
    /// </summary>
    public sealed class SqlServerCommand : DbCommand
    {
        #region Fields

        /// <summary>Holds the caller's parameters.</summary>
        private readonly SqliteCommand _parameters = new SqliteCommand();

        /// <summary>Runs the translated text.</summary>
        private readonly SqliteCommand _inner = new SqliteCommand();

        private SqlServerConnection _connection;
        private SqlServerTransaction _transaction;

        #endregion

        #region Properties

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        /// <summary>Only CommandType.Text is supported.</summary>
        public override CommandType CommandType
        {
            get { return CommandType.Text; }
            set
            {
                if (value != CommandType.Text)
                {
                    throw new NotSupportedException("The SQL Server stand-in runs text commands only.");
                }
            }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlServerConnection)value; }
        }

        /// <summary>Kept for the caller; SQLite transactions belong to the connection.</summary>
        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (SqlServerTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters.Parameters; }
        }

        #endregion

        #region Execution

        public override int ExecuteNonQuery()
        {
            return Prepared().ExecuteNonQuery();
        }

        /// <summary>First value of the first result set.</summary>
        public override object ExecuteScalar()
        {
            return Prepared().ExecuteScalar();
        }

        /// <summary>
        /// The result sets of the batch's SELECT statements, in order, read in full: as SQL Server does,
        /// each column has one type for all of its rows (SQLite's reader takes a computed column's type from its first row).
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            DataSet results = new DataSet();
            using (SqliteDataReader reader = Prepared().ExecuteReader(behavior))
            {
                do
                {
                    results.Tables.Add(ReadResult(reader));
                }
                while (reader.NextResult());
            }
            return results.CreateDataReader();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqliteParameter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
                _parameters.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Helpers

        /// <summary>Sets up the SQLite command: connection, translated text, converted parameters.</summary>
        private SqliteCommand Prepared()
        {
            if (_connection == null)
            {
                throw new InvalidOperationException("The command has no connection.");
            }
            _inner.Connection = _connection.Inner;
            _inner.CommandText = TSqlTranslator.Translate(CommandText);
            _inner.Parameters.Clear();
            foreach (DbParameter parameter in _parameters.Parameters)
            {
                string name = parameter.ParameterName ?? string.Empty;
                if (!name.StartsWith("@", StringComparison.Ordinal))
                {
                    name = "@" + name;
                }
                _inner.Parameters.Add(new SqliteParameter(name, ToSqlite(parameter.Value)));
            }
            return _inner;
        }

        /// <summary>One result set: its rows as stored, in columns of the type that holds them all.</summary>
        private static DataTable ReadResult(SqliteDataReader reader)
        {
            Type[] readerTypes = new Type[reader.FieldCount];
            for (int i = 0; i < readerTypes.Length; i++)
            {
                readerTypes[i] = reader.GetFieldType(i);
            }
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[readerTypes.Length];
                reader.GetValues(values);
                rows.Add(values);
            }
            DataTable table = new DataTable();
            for (int i = 0; i < readerTypes.Length; i++)
            {
                // as the data adapter names them: a repeated name gets 1, 2, ...
                string name = reader.GetName(i), unique = name;
                for (int n = 1; table.Columns.Contains(unique); n++)
                {
                    unique = name + n;
                }
                table.Columns.Add(unique, ColumnType(readerTypes[i], rows, i));
            }
            foreach (object[] values in rows)
            {
                table.Rows.Add(values);
            }
            return table;
        }

        /// <summary>Integer types, then the fractional ones from narrowest to widest.</summary>
        private static readonly Type[] Numbers = { typeof(short), typeof(int), typeof(long), typeof(double), typeof(decimal) };

        /// <summary>
        /// The type of column i: the values' own type when they share one; for numbers of several types Int64 when all are whole,
        /// else the widest fractional type; Object for other mixtures; the reader's type when every value is null.
        /// </summary>
        private static Type ColumnType(Type readerType, List<object[]> rows, int i)
        {
            Type type = null;
            foreach (object[] values in rows)
            {
                Type next = values[i].GetType();
                if (next == typeof(DBNull) || next == type)
                {
                    continue;
                }
                int a = Array.IndexOf(Numbers, type), b = Array.IndexOf(Numbers, next);
                if (type != null && (a < 0 || b < 0))
                {
                    return typeof(object);
                }
                type = type == null ? next : a < 3 && b < 3 ? typeof(long) : Numbers[Math.Max(a, b)];
            }
            return type ?? readerType;
        }

        /// <summary>Stores values as SQL Server code reads them back: Guid as lowercase text, DateTime as text, bool as 1/0.</summary>
        private static object ToSqlite(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is Guid)
            {
                return value.ToString();
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(SqlFunctions.DateFormat, CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            return value;
        }

        #endregion
    }
}
