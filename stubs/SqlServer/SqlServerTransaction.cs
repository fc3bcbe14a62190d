// Stand-in: replaces Microsoft SQL Server (not to be had here), handing on to SQLite.
// The transaction: a deferred SQLite transaction on the stand-in's connection.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Transaction of the SQL Server stand-in. Connection becomes null after Commit or Rollback;
    /// Rollback and Dispose after completion do nothing; Dispose of an open transaction rolls back.
    /// </summary>
    public sealed class SqlServerTransaction : DbTransaction
    {
        #region Fields

        private readonly SqliteTransaction _inner;
        private SqlServerConnection _connection;

        #endregion

        #region Constructor

        internal SqlServerTransaction(SqlServerConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            _inner = inner;
        }

        #endregion

        #region DbTransaction

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return IsolationLevel.ReadCommitted; }
        }

        /// <summary>Commits; the transaction must still be open.</summary>
        public override void Commit()
        {
            if (_connection == null)
            {
                throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            }
            _inner.Commit();
            _connection = null;
        }

        /// <summary>Rolls back if still open (a closed connection has already rolled back).</summary>
        public override void Rollback()
        {
            if (_connection == null)
            {
                return;
            }
            if (_connection.State == ConnectionState.Open)
            {
                _inner.Rollback();
            }
            _connection = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Rollback();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
