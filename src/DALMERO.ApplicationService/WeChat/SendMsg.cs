/*
 * Sends an order-reminder template message through the WeChat API. OrderReminder carries the
 * recipient, the link and six text fields. SendMsg.OrderReminder fetches an access_token on first
 * use and keeps it on the instance, puts the fields under first, keyword1-4 and remark, and posts
 * the body as JSON. Failures come back as text rather than exceptions, so callers must inspect the
 * returned string. Settings are read directly from appSettings, so this token is kept apart from
 * the one TokenHelper caches.
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DALMERO.ApplicationService.WeChat
{
    /// <summary>
    /// 订单提醒模板消息的内容（first、keyword1-4、remark）
    /// </summary>
    public class OrderReminder
    {
        #region 属性
        /// <summary>
        /// 接收人的微信 OpenID
        /// </summary>
        public string Openid { get; set; }

        /// <summary>
        /// 点击消息打开的地址
        /// </summary>
        public string Url { get; set; }

        public string FirstValue { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public string KeyWord1Value { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public string KeyWord2Value { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string KeyWord3Value { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string KeyWord4Value { get; set; }

        public string RemarkValue { get; set; }
        #endregion
    }

    /// <summary>
    /// 发送微信模板消息：微信服务器 API 地址、公众号凭据和模板ID取自 appSettings（WeChatApiUrl、WeChatAppID、WeChatAppSecret、WeChatOrderReminderTemplateID）
    /// </summary>
    public class SendMsg
    {
        #region 设置
        /// <summary>
        /// 微信服务器 API 地址（以 / 结尾）、公众号凭据与订单提醒模板ID（首次使用时读取）
        /// </summary>
        private static readonly string ApiUrl = ConfigurationManager.AppSettings["WeChatApiUrl"];

        /// <summary>
        /// Missing credentials become empty strings so that Uri.EscapeDataString, which rejects
        /// null, does not throw when the token query is built.
        /// </summary>
        private static readonly string AppID = ConfigurationManager.AppSettings["WeChatAppID"] ?? "";

        private static readonly string AppSecret = ConfigurationManager.AppSettings["WeChatAppSecret"] ?? "";

        private static readonly string OrderReminderTemplateID = ConfigurationManager.AppSettings["WeChatOrderReminderTemplateID"];
        #endregion

        /// <summary>
        /// 本对象已取得的 access_token
        /// </summary>
        private string _token;

        #region 方法
        /// <summary>
        /// 发送订单提醒；发送失败不抛出异常（不影响订单），返回微信的应答或错误信息
        /// </summary>
        public string OrderReminder(ref OrderReminder msg)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // The token is fetched at most once per SendMsg instance while it is non-null.
                    // If the reply lacks access_token it stays null, and the next call fetches
                    // again.
                    if (_token == null)
                    {
                        string query = "cgi-bin/token?grant_type=client_credential&appid=" + Uri.EscapeDataString(AppID) + "&secret=" + Uri.EscapeDataString(AppSecret);
                        _token = (string)JObject.Parse(client.DownloadString(ApiUrl + query))["access_token"];
                    }
                    var body = new
                    {
                        touser = msg.Openid,
                        template_id = OrderReminderTemplateID,
                        url = msg.Url,
                        data = new
                        {
                            first = new { value = msg.FirstValue },
                            keyword1 = new { value = msg.KeyWord1Value },
                            keyword2 = new { value = msg.KeyWord2Value },
                            keyword3 = new { value = msg.KeyWord3Value },
                            keyword4 = new { value = msg.KeyWord4Value },
                            remark = new { value = msg.RemarkValue }
                        }
                    };
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    // The anonymous type's property names become the JSON field names, so renaming
                    // them changes the message sent. The reply text is returned unchanged.
                    return client.UploadString(ApiUrl + "cgi-bin/message/template/send?access_token=" + Uri.EscapeDataString(_token ?? ""), JsonConvert.SerializeObject(body));
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion
    }
}
