using System.Collections.Specialized;
using System.Configuration;
using DALMERO.ApplicationService.Base.WeChart.WeixinConfig;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// 微信设置：微信服务器 API 地址与公众号凭据，取自 appSettings（WeChatApiUrl、WeChatAppID、WeChatAppSecret）
    /// </summary>
    public static class WeixinConfig
    {
        #region 设置
        /// <summary>
        /// appSettings（首次使用时读取；测试中须在 System.Web 接管配置之前读取）
        /// </summary>
        internal static readonly NameValueCollection Settings = ConfigurationManager.AppSettings;

        /// <summary>
        /// 微信服务器 API 地址（以 / 结尾）
        /// </summary>
        public static readonly string ApiUrl = Settings["WeChatApiUrl"];
        #endregion

        #region 属性
        /// <summary>
        /// 公众号 AppID
        /// </summary>
        public static string AppID { get; private set; }

        /// <summary>
        /// 公众号 AppSecret
        /// </summary>
        public static string AppSecret { get; private set; }

        /// <summary>
        /// 公众号的 access_token 与 JS-SDK 票据
        /// </summary>
        public static TokenHelper TokenHelper { get; private set; }
        #endregion

        #region 方法
        /// <summary>
        /// 注册公众号凭据（只注册一次）
        /// </summary>
        public static void Register()
        {
            // The lock and the null check together make sure only one TokenHelper is ever created.
            lock (Settings)
            {
                if (TokenHelper == null)
                {
                    // Missing settings become "" rather than null, so Uri.EscapeDataString does
                    // not throw on them.
                    AppID = Settings["WeChatAppID"] ?? "";
                    AppSecret = Settings["WeChatAppSecret"] ?? "";
                    TokenHelper = new TokenHelper();
                }
            }
        }
        #endregion
    }
}
