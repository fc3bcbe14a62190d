/*
 * Serves every API call through one HTTP handler. Dispatch reads type and action from the query
 * string, finds a handler class by reflection, reads the request JSON and runs the handler's
 * ProcessAction. ProcessRequest wraps the result, or the exception, in an APIResponse and writes
 * it as JSON, so callers receive a ResultCode rather than an error page. An APIException keeps its
 * own code; any other exception becomes DEFAULT_ERROR with its message.
 */
using System;
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.Const;
using DALMERO.Infrastructure.Utility.ExtensionMethod;
using Newtonsoft.Json;

namespace DALMERO.ApplicationService
{
    /// <summary>
    /// API 网关：Gateway.ashx?type=类型&amp;action=区域.对象，请求 JSON 在 req 字段（否则为请求体）
    /// </summary>
    public class Gateway : IHttpHandler
    {
        #region IHttpHandler
        /// <summary>
        /// false tells ASP.NET not to reuse this instance for other requests.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// 找到处理类并处理请求，以 APIResponse 的 JSON 应答
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            APIResponse<IAPIResponseData> response;
            try
            {
                response = new APIResponse<IAPIResponseData>(Dispatch(context.Request)) { ResultCode = ERROR_CODES.SUCCESS };
            }
            catch (APIException ex)
            {
                response = new APIResponse<IAPIResponseData> { ResultCode = ex.ErrorCode, Message = ex.Message };
            }
            catch (Exception ex)
            {
                response = new APIResponse<IAPIResponseData> { ResultCode = ERROR_CODES.DEFAULT_ERROR, Message = ex.Message };
            }
            context.Response.ContentType = "application/json";
            context.Response.Charset = "utf-8";
            context.Response.Write(JsonConvert.SerializeObject(response));
        }
        #endregion

        #region 分派
        /// <summary>
        /// type + action → DALMERO.ApplicationService.Module.类型.区域.对象.对象AH
        /// </summary>
        private static IAPIResponseData Dispatch(HttpRequest pRequest)
        {
            string type = pRequest.QueryString["type"];
            if (string.IsNullOrEmpty(type))
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_LACK_TYPE_IN_QUERYSTRING, "查询字符串缺少类型");
            }
            string action = pRequest.QueryString["action"];
            if (string.IsNullOrEmpty(action))
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_LACK_ACTION_IN_QUERYSTRING, "查询字符串缺少行为类型");
            }
            string[] parts = action.Split('.');
            if (parts.Length != 2 || parts[0] == "" || parts[1] == "")
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_INVALID_ACTION_FORMAT, "非法行为格式：" + action);
            }
            // For example, type=SystemAPI&action=Login.CheckLogin looks up
            // DALMERO.ApplicationService.Module.SystemAPI.Login.CheckLogin.CheckLoginAH in this
            // assembly. GetType returns null when no such type exists.
            Type handlerType = typeof(Gateway).Assembly.GetType(string.Format("DALMERO.ApplicationService.Module.{0}.{1}.{2}.{2}AH", type, parts[0], parts[1]));
            // Abstract types are rejected because Activator cannot instantiate them, and the
            // interface check keeps the cast below valid.
            if (handlerType == null || handlerType.IsAbstract || !typeof(IActionHandler).IsAssignableFrom(handlerType))
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_CAN_NOT_FIND_ACTION_HANDLER, "无法找到请求的行为处理器：" + type + "/" + action);
            }
            // The form field req comes first, then the query-string req, then the raw request
            // body.
            string json = pRequest.Form["req"] ?? pRequest.QueryString["req"] ?? pRequest.InputStream.ReadToString();
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_LACK_REQUEST_PARAMETER, "缺少请求参数");
            }
            return ((IActionHandler)Activator.CreateInstance(handlerType)).ProcessAction(json);
        }
        #endregion
    }
}
