using System.Web;
using Newtonsoft.Json;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// 一般处理程序（.ashx）的应答帮助类：把对象以 JSON 写入当前请求的应答
    /// </summary>
    public class WxAjaxHandler
    {
        #region 属性
        /// <summary>
        /// 当前请求的上下文（每个请求设置一次）
        /// </summary>
        public HttpContext CurrentContext { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 以 Newtonsoft.Json 序列化并写入应答（不结束应答）
        /// </summary>
        public void ResponseJSON(object data)
        {
            // CurrentContext must be set before this call. The content type is whatever the caller
            // has already set.
            CurrentContext.Response.Write(JsonConvert.SerializeObject(data));
        }
        #endregion
    }
}
