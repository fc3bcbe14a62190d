// Stand-in: replaces Microsoft SQL Server (not to be had here), handing on to SQLite.
// The connection: one SQLite file, created from the schema script when it is new.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Connection of the SQL Server stand-in, wrapping a SqliteConnection.
    /// Connection-string keys: Data Source (database file), Schema (SQLite script run when the file is new);
    /// both may start with |DataDirectory|.
    /// </summary>
    public sealed class SqlServerConnection : DbConnection
    {
        #region Fields

        private static readonly object CreateLock = new object();
        private readonly SqliteConnection _inner = new SqliteConnection();
        private string _connectionString = string.Empty;
        private string _dataSource = string.Empty;
        private string _schema;

        #endregion

        #region Constructors

        static SqlServerConnection()
        {
            SqlFunctions.Register();
        }

        #endregion

        #region Properties

        /// <summary>The wrapped SQLite connection.</summary>
        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        /// <summary>Data Source and Schema, as written (|DataDirectory| resolved on set).</summary>
        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = value ?? string.Empty };
                object dataSource, schema;
                _dataSource = builder.TryGetValue("Data Source", out dataSource) ? ResolvePath((string)dataSource) : string.Empty;
                _schema = builder.TryGetValue("Schema", out schema) ? ResolvePath((string)schema) : null;
                _connectionString = value ?? string.Empty;
            }
        }

        public override string Database
        {
            get { return "main"; }
        }

        public override string DataSource
        {
            get { return _dataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlServerFactory.Instance; }
        }

        #endregion

        #region Open / Close

        /// <summary>Opens the database file (creating it from the schema script if new), with WAL and a busy timeout.</summary>
        public override void Open()
        {
            EnsureDatabase();
            // Mono.Data.Sqlite sets the journal mode at every open (DELETE unless told): say WAL there,
            // since switching a shared database back and forth fails while other connections are open.
            _inner.ConnectionString = "Data Source=" + _dataSource + ";Journal Mode=WAL";
            _inner.Open();
            using (var command = new SqliteCommand("PRAGMA busy_timeout=30000;", _inner))
            {
                command.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("The SQL Server stand-in has one database.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Commands and transactions

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand { Connection = this };
        }

        /// <summary>Begins a deferred transaction (plain BEGIN: the lock is taken at the first write).</summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlServerTransaction(this, _inner.BeginTransaction(IsolationLevel.ReadCommitted));
        }

        #endregion

        #region Helpers

        /// <summary>Replaces |DataDirectory| and makes the path absolute (relative to the application base).</summary>
        private static string ResolvePath(string path)
        {
            const string token = "|DataDirectory|";
            if (path.StartsWith(token, StringComparison.OrdinalIgnoreCase))
            {
                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                path = Path.Combine(string.IsNullOrEmpty(dataDirectory) ? AppDomain.CurrentDomain.BaseDirectory : dataDirectory,
                    path.Substring(token.Length).TrimStart('/', '\\'));
            }
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
        }

        /// <summary>Creates the database file from the schema script when it does not exist yet.</summary>
        private void EnsureDatabase()
        {
            if (_schema == null || File.Exists(_dataSource))
            {
                return;
            }
            lock (CreateLock)
            {
                if (File.Exists(_dataSource))
                {
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_dataSource));
                string temp = _dataSource + "." + Guid.NewGuid().ToString("N") + ".new";
                try
                {
                    using (var connection = new SqliteConnection("Data Source=" + temp))
                    {
                        connection.Open();
                        using (var command = new SqliteCommand(File.ReadAllText(_schema), connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    if (!File.Exists(_dataSource))
                    {
                        File.Move(temp, _dataSource);
                    }
                }
                finally
                {
                    File.Delete(temp);
                }
            }
        }

        #endregion
    }
}
