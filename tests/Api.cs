/*
 * Runs requests in process through the Gateway handler against a fresh database and gives tests
 * direct SQL access to the same database. The static constructor runs first: it prepares a
 * temporary data directory holding schema.sql, reads the connection settings before System.Web is
 * used, and runs three static constructors. Call and CallQuery build an HttpContext whose response
 * writes into a string, parsed as the JSON answer; Sql and Scalar open their own connection for
 * each statement.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using DALMERO.ApplicationService;
using DALMERO.DAL.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DALMERO.Tests
{
    /// <summary>
    /// 在进程内经 Gateway.ashx 的处理类调用 API；数据库为临时目录中按 schema.sql 新建的库
    /// </summary>
    internal static class Api
    {
        static Api()
        {
            // A GUID-named folder, so separate runs start from separate folders.
            string dir = Path.Combine(Path.GetTempPath(), "dalmero-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"), Path.Combine(dir, "schema.sql"));
            // DataDirectory is what a connection string's |DataDirectory| placeholder resolves to,
            // so such a connection string points into this folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            // 未寄宿时 Mono 的 System.Web 一经使用就接管配置系统，此后读不到 App.config：先读出数据访问设置
            Setting = ConfigurationManager.ConnectionStrings["DALMERO"];
            // Also resolved now, for the reason given in the comment above.
            Factory = DbProviderFactories.GetFactory(Setting.ProviderName);
            // Forces these types' static constructors to run here, before any Gateway request,
            // keeping them ahead of System.Web as the comment above requires.
            RuntimeHelpers.RunClassConstructor(typeof(BaseDAO).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ApplicationService.WeChat.SendMsg).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ApplicationService.Base.WeixinConfig).TypeHandle);
        }

        private static readonly ConnectionStringSettings Setting;

        private static readonly DbProviderFactory Factory;

        /// <summary>
        /// Gateway.ashx?type=..&amp;action=..&amp;req=JSON，返回应答 JSON
        /// </summary>
        public static JObject Call(string type, string action, object req)
        {
            return CallQuery("type=" + type + "&action=" + action, JsonConvert.SerializeObject(req));
        }

        /// <summary>
        /// Gateway.ashx?查询字符串&amp;req=原文
        /// </summary>
        public static JObject CallQuery(string query, string req)
        {
            // req is URL-encoded so JSON characters survive the query string; a null req sends no
            // req parameter at all.
            query += req == null ? "" : "&req=" + HttpUtility.UrlEncode(req);
            StringWriter writer = new StringWriter();
            // The response writes into writer, so whatever Gateway outputs is captured as text and
            // must parse as a JSON object.
            HttpContext context = new HttpContext(new HttpRequest("Gateway.ashx", "http://127.0.0.1/Gateway.ashx", query), new HttpResponse(writer));
            new Gateway().ProcessRequest(context);
            return JObject.Parse(writer.ToString());
        }

        /// <summary>
        /// 以学校、人员和行为调用，Parameters 为请求参数
        /// </summary>
        public static JObject Call(string type, string action, string schoolID, string behavior, object parameters)
        {
            // Always acts as person-1.
            return Call(type, action, new { SchoolID = schoolID, PersonID = "person-1", Behavior = behavior, Parameters = parameters });
        }

        /// <summary>
        /// 直接写入测试数据（经配置的数据提供程序）
        /// </summary>
        public static void Sql(string sql)
        {
            // ExecuteScalar also runs statements that return no rows; its result is dropped.
            Scalar(sql);
        }

        /// <summary>
        /// 直接查询，返回第一行第一列
        /// </summary>
        public static object Scalar(string sql)
        {
            // A new connection per statement, opened and disposed here; ExecuteScalar returns null
            // when there are no rows.
            using (DbConnection conn = Factory.CreateConnection())
            {
                conn.ConnectionString = Setting.ConnectionString;
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
