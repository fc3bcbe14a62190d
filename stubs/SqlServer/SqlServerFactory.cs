// Stand-in: replaces Microsoft SQL Server (not to be had here), handing on to SQLite.
// The provider factory that DbProviderFactories.GetFactory("SqlServer") returns.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Provider factory of the SQL Server stand-in: every object it makes runs on SQLite.
    /// </summary>
    public sealed class SqlServerFactory : DbProviderFactory
    {
        #region Instance

        /// <summary>The single instance (DbProviderFactories reads this field).</summary>
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        private SqlServerFactory()
        {
        }

        #endregion

        #region DbProviderFactory

        /// <summary>Creates a closed connection.</summary>
        public override DbConnection CreateConnection()
        {
            return new SqlServerConnection();
        }

        /// <summary>Creates a command with no connection.</summary>
        public override DbCommand CreateCommand()
        {
            return new SqlServerCommand();
        }

        /// <summary>Creates an @Name parameter.</summary>
        public override DbParameter CreateParameter()
        {
            return new SqliteParameter();
        }

        /// <summary>Creates a data adapter (Fill runs SelectCommand.ExecuteReader).</summary>
        public override DbDataAdapter CreateDataAdapter()
        {
            return new SqlServerDataAdapter();
        }

        #endregion
    }

    /// <summary>
    /// Plain data adapter over the stand-in's commands.
    /// </summary>
    public sealed class SqlServerDataAdapter : DbDataAdapter
    {
    }
}
