/*
 * Base class for module DAOs that run SQL against the DALMERO connection string through the
 * provider factory named in its configuration. Every query goes through Execute, which opens and
 * disposes its own connection unless a transaction supplies one. Parameters come from a dictionary
 * or an object's properties, and each becomes an @name parameter. ExecutePage and PageSql wrap a
 * query in row_number() paging over (begin, end], and InList expands comma-separated values into
 * numbered parameters.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Base
{
    /// <summary>
    /// 模块 DAO 基类：按 Web.config 的连接字符串 "DALMERO" 执行 T-SQL
    /// </summary>
    public abstract class BaseDAO
    {
        #region 属性
        /// <summary>
        /// 当前用户（按引用保存，执行时才读取 SchoolID/PersonID）
        /// </summary>
        protected BasicUserInfo CurrentUserInfo { get; private set; }
        #endregion

        #region 构造函数
        protected BaseDAO(BasicUserInfo pUserInfo)
        {
            this.CurrentUserInfo = pUserInfo;
        }
        #endregion

        #region 连接
        /// <summary>
        /// 连接字符串 "DALMERO" 及其数据提供程序（首次使用时读取）
        /// </summary>
        private static readonly ConnectionStringSettings Setting = ConfigurationManager.ConnectionStrings["DALMERO"];

        /// <summary>
        /// Must stay below Setting: static initializers run in text order, so Factory reads the
        /// already loaded Setting. Without a DALMERO entry, Setting is null and the type
        /// initializer fails, so every later use of BaseDAO throws.
        /// </summary>
        private static readonly DbProviderFactory Factory = DbProviderFactories.GetFactory(Setting.ProviderName);

        /// <summary>
        /// 按配置的提供程序打开一个新连接
        /// </summary>
        internal static DbConnection OpenConnection()
        {
            // The caller owns the opened connection and must dispose it. Execute does so for
            // commands run without a transaction.
            DbConnection conn = Factory.CreateConnection();
            conn.ConnectionString = Setting.ConnectionString;
            conn.Open();
            return conn;
        }
        #endregion

        #region 执行 SQL
        /// <summary>
        /// 执行查询，返回数据集（每个结果集一张表）
        /// </summary>
        /// <param name="pSql">T-SQL</param>
        /// <param name="pArgs">参数对象：每个属性对应一个 @参数</param>
        /// <param name="pTran">事务，为空时使用独立连接</param>
        protected DataSet ExecuteDataSet(string pSql, object pArgs = null, IDbTransaction pTran = null)
        {
            DataSet ds = new DataSet();
            Execute(pSql, pArgs, pTran, cmd =>
            {
                DbDataAdapter adapter = Factory.CreateDataAdapter();
                adapter.SelectCommand = (DbCommand)cmd;
                // Fill adds one table per result set, named Table, Table1 and so on. The
                // connection is already open, so Fill leaves it open.
                adapter.Fill(ds);
            });
            return ds;
        }

        /// <summary>
        /// 执行查询，返回第一个结果集
        /// </summary>
        protected DataTable ExecuteDataTable(string pSql, object pArgs = null, IDbTransaction pTran = null)
        {
            // Throws if the SQL yields no result set, since Tables is then empty.
            return ExecuteDataSet(pSql, pArgs, pTran).Tables[0];
        }

        /// <summary>
        /// 执行增删改，返回影响行数
        /// </summary>
        protected int ExecuteNonQuery(string pSql, object pArgs = null, IDbTransaction pTran = null)
        {
            int count = 0;
            Execute(pSql, pArgs, pTran, cmd => count = cmd.ExecuteNonQuery());
            return count;
        }

        #region 分页查询
        /// <summary>
        /// 分页查询：Tables[0] 为按 pOrderBy 编号（__rn）的第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pFrom">from 之后的部分：带别名的结果集及其条件</param>
        /// <param name="pOrderBy">编号的排序</param>
        /// <param name="pArgs">参数对象（另加 @Begin、@End）</param>
        protected DataSet ExecutePage(string pFrom, string pOrderBy, int pBegin, int pEnd, object pArgs)
        {
            // The arguments are copied, so Begin and End never land in a caller's dictionary. A
            // caller key already named Begin or End makes Add throw ArgumentException.
            var args = new Dictionary<string, object>(ToArgs(pArgs)) { { "Begin", pBegin }, { "End", pEnd } };
            // pFrom and pOrderBy are pasted into the SQL text, so values must go through pArgs.
            // With pBegin 20 and pEnd 30, rows numbered 21 to 30 come back in order, followed by a
            // count over the same pFrom.
            return ExecuteDataSet("select * from (select row_number() over (order by " + pOrderBy + ") as __rn,* from " + pFrom
                + ") p where __rn>@Begin and __rn<=@End order by __rn\n select count(*) from " + pFrom, args);
        }
        #endregion

        /// <summary>
        /// 分页查询：Tables[0] 为派生表 t 按 pOrderBy 排序的第 (pStart, pEnd] 条（列 __rn 为序号），Tables[1] 为总数
        /// </summary>
        /// <param name="pSql">派生表 t 的查询</param>
        /// <param name="pWhere">t 上的条件（以 and 开头，可为空）</param>
        /// <param name="pOrderBy">排序（不含 order by）</param>
        /// <param name="pMore">插在两者之间的查询（可为空）</param>
        protected DataSet ExecutePage(string pSql, string pWhere, string pOrderBy, int pStart, int pEnd, object pArgs = null, string pMore = "")
        {
            var args = new Dictionary<string, object>(ToArgs(pArgs)) { { "Begin", pStart }, { "End", pEnd } };
            // where 1=1 lets pWhere be empty or start with and, for example " and
            // t.Status=@Status".
            string from = "select * from (" + pSql + ") t where 1=1" + pWhere;
            // pMore runs between the page and the count. If it returns a result set, that set
            // becomes Tables[1] and the count moves to Tables[2].
            return ExecuteDataSet(PageSql(from, pOrderBy, false) + "\n" + pMore + "\n select count(*) from (" + from + ") t", args);
        }

        /// <summary>
        /// 分页查询：第一个结果集为按 pOrderBy 排序的第 (@Begin, @End] 条（含行号 __rn），pCount 时第二个为总数
        /// </summary>
        /// <param name="pFrom">子查询（其列名须唯一）</param>
        /// <param name="pOrderBy">排序（不含 order by）</param>
        protected static string PageSql(string pFrom, string pOrderBy, bool pCount = true)
        {
            // With pCount false, only the page query is built. The text still needs @Begin and
            // @End among the command's parameters.
            return "select * from (select row_number() over (order by " + pOrderBy + ") as __rn,t.* from (" + pFrom + @") t) p
                where __rn>@Begin and __rn<=@End order by __rn
                " + (pCount ? "select count(*) from (" + pFrom + ") t" : "");
        }

        /// <summary>
        /// 在事务的连接或独立连接上建立命令并执行
        /// </summary>
        private static void Execute(string pSql, object pArgs, IDbTransaction pTran, Action<IDbCommand> pAction)
        {
            // With a transaction, its connection is used as is, neither opened nor closed here.
            // Otherwise a new open connection is made for this one command.
            IDbConnection conn = pTran != null ? pTran.Connection : OpenConnection();
            try
            {
                using (IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = pSql;
                    cmd.Transaction = pTran;
                    foreach (var arg in ToArgs(pArgs))
                    {
                        IDbDataParameter para = cmd.CreateParameter();
                        // Keys carry no @: an object { SchoolID = id } gives @SchoolID.
                        para.ParameterName = "@" + arg.Key;
                        // null becomes DBNull.Value, since ADO.NET treats a null parameter value
                        // as not supplied.
                        para.Value = arg.Value ?? DBNull.Value;
                        cmd.Parameters.Add(para);
                    }
                    pAction(cmd);
                }
            }
            finally
            {
                if (pTran == null)
                {
                    // Only the connection opened here is disposed. A transaction's connection
                    // stays with its owner, even when the command throws.
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 逗号分隔的值转为 in 列表 (@p0,@p1...)，值加入参数；没有值时为 (null)
        /// </summary>
        protected static string InList(string pValues, IDictionary<string, object> pArgs)
        {
            var names = new List<string>();
            foreach (string value in (pValues ?? "").Split(',').Select(v => v.Trim()).Where(v => v.Length > 0))
            {
                // Names follow the dictionary's count: with one entry already present, "a, b,,c"
                // adds p1 to p3 and gives (@p1,@p2,@p3). Blank entries are skipped, and an
                // existing key with the same name is overwritten.
                string name = "p" + pArgs.Count;
                pArgs[name] = value;
                names.Add("@" + name);
            }
            // No values give (null), and a condition col in (null) is never true, so it matches no
            // row.
            return "(" + (names.Count == 0 ? "null" : string.Join(",", names)) + ")";
        }

        /// <summary>
        /// 参数对象转为 名称-值：字典按项，其他对象按属性
        /// </summary>
        private static IDictionary<string, object> ToArgs(object pArgs)
        {
            // A dictionary is returned as is, not copied. Any other object contributes each public
            // property as a name with its value.
            return pArgs as IDictionary<string, object>
                ?? (pArgs == null ? new Dictionary<string, object>()
                    : pArgs.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(pArgs)));
        }
        #endregion
    }
}
