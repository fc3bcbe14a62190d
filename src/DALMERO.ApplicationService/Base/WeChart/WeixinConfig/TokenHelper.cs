/*
 * Fetches and caches WeChat credentials. GetToken holds one access_token for the whole process
 * behind a static lock. Each TokenHelper instance holds its own jsapi ticket behind a lock on
 * itself and fetches it with that token. Both caches refetch when empty, forced, or older than
 * CacheSeconds, by sending a GET to the API and reading one field of the JSON reply. GetToken
 * registers WeixinConfig first so that AppID and AppSecret are loaded before the request is built.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DALMERO.ApplicationService.Base.WeChart.WeixinConfig
{
    /// <summary>
    /// 公众号的 access_token 与 JS-SDK 票据（jsapi_ticket），取得后缓存 6000 秒
    /// </summary>
    public class TokenHelper
    {
        private const int CacheSeconds = 6000;

        private string ticket;

        private DateTime ticketTime;

        private static readonly object tokenLock = new object();

        private static string token;

        private static DateTime tokenTime;

        #region 方法
        /// <summary>
        /// JS-SDK 票据：先取 access_token（GetToken 缓存的那个：新取的会使之前的失效），再取 jsapi 票据；微信应答无票据时为空字符串
        /// </summary>
        /// <param name="forceRefresh">为 true 时不用缓存</param>
        public string GetJSTickect(bool forceRefresh)
        {
            lock (this)
            {
                // For example, a ticket fetched at 10:00:00 is reused for 6000 seconds (100
                // minutes), and the first call after that refreshes it. The empty string that a
                // reply without a ticket leaves behind is refetched on the next call.
                if (forceRefresh || string.IsNullOrEmpty(ticket) || (DateTime.Now - ticketTime).TotalSeconds > CacheSeconds)
                {
                    // forceRefresh is passed through, so forcing a new ticket also forces a new
                    // token.
                    string token = GetToken(forceRefresh);
                    ticket = (string)Get("cgi-bin/ticket/getticket?type=jsapi&access_token=" + Uri.EscapeDataString(token ?? ""))["ticket"] ?? "";
                    ticketTime = DateTime.Now;
                }
                return ticket;
            }
        }

        /// <summary>
        /// 公众号（WeixinConfig 的凭据）的 access_token；微信应答无 access_token 时为 null
        /// </summary>
        /// <param name="forceRefresh">为 true 时不用缓存</param>
        public static string GetToken(bool forceRefresh)
        {
            DALMERO.ApplicationService.Base.WeixinConfig.Register();
            lock (tokenLock)
            {
                // A null token, left by a reply without access_token, counts as empty, so the next
                // call tries again.
                if (forceRefresh || string.IsNullOrEmpty(token) || (DateTime.Now - tokenTime).TotalSeconds > CacheSeconds)
                {
                    token = (string)Get("cgi-bin/token?grant_type=client_credential&appid=" + Uri.EscapeDataString(DALMERO.ApplicationService.Base.WeixinConfig.AppID) + "&secret=" + Uri.EscapeDataString(DALMERO.ApplicationService.Base.WeixinConfig.AppSecret))["access_token"];
                    tokenTime = DateTime.Now;
                }
                return token;
            }
        }

        /// <summary>
        /// GET 微信服务器 API，返回应答 JSON
        /// </summary>
        private static JObject Get(string pPathAndQuery)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JObject.Parse(client.DownloadString(DALMERO.ApplicationService.Base.WeixinConfig.ApiUrl + pPathAndQuery));
            }
        }
        #endregion
    }
}
