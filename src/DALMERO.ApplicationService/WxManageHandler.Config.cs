/*
 * Reads the mini program settings from WeixinConfig.Settings. FileRoot and FileUrl are read once,
 * when the class is first used, and GetWxCodeConfig builds the appid and secret pair for one code,
 * falling back to the Default keys. FileRoot joins the setting (or WebSiteFiles) to the
 * application base directory and always ends with exactly one trailing slash.
 */
using System;
using System.IO;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService
{
    /// <summary>
    /// 小程序处理程序的设置：各小程序的凭据、上传文件的根目录与公开地址前缀（appSettings）
    /// </summary>
    public partial class WxManageHandler
    {
        #region 设置
        /// <summary>
        /// 上传文件的根目录（WxFilesRoot，相对路径相对于网站根目录），以 / 结尾
        /// </summary>
        private static readonly string FileRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WeixinConfig.Settings["WxFilesRoot"] ?? "WebSiteFiles").TrimEnd('/') + "/";

        /// <summary>
        /// 根目录对外的地址前缀（WxFilesUrl），以 / 结尾
        /// </summary>
        private static readonly string FileUrl = WeixinConfig.Settings["WxFilesUrl"];
        #endregion

        /// <summary>
        /// 小程序（学校代码，大写）的 appid 与 secret：WxCodeAppID.学校代码、WxCodeSecret.学校代码，未配置时用 .Default
        /// </summary>
        private WxTips GetWxCodeConfig(string MicCode)
        {
            // Only the AppID key decides the fallback, so a code with an AppID but no secret gets
            // an empty secret, not the Default one.
            string code = WeixinConfig.Settings["WxCodeAppID." + MicCode] != null ? MicCode : "Default";
            // MicCode keeps the caller's value even when the Default settings were used, and
            // missing values become empty strings, never null.
            return new WxTips
            {
                MicCode = MicCode,
                appid = WeixinConfig.Settings["WxCodeAppID." + code] ?? "",
                secret = WeixinConfig.Settings["WxCodeSecret." + code] ?? ""
            };
        }
    }
}
