using System;
using System.IO;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// 上传处理程序（UpLoadsHandler.ashx）的设置：文件根目录与其公开地址前缀、微信头像的主机（appSettings）
    /// </summary>
    public static class UpLoadsConfig
    {
        #region 设置
        /// <summary>
        /// 上传文件的根目录（UpFilesRoot，相对路径相对于网站根目录），以 / 结尾
        /// </summary>
        public static readonly string FileRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WeixinConfig.Settings["UpFilesRoot"] ?? "WebSiteFiles/selvevo").TrimEnd('/') + "/";

        /// <summary>
        /// 根目录对外的地址前缀（UpFilesUrl），以 / 结尾
        /// </summary>
        public static readonly string FileUrl = WeixinConfig.Settings["UpFilesUrl"];

        /// <summary>
        /// 微信头像的主机（WeChatAvatarHost，含其子域名）：报名时只从这里下载头像
        /// </summary>
        public static readonly string AvatarHost = WeixinConfig.Settings["WeChatAvatarHost"] ?? "qlogo.cn";
        #endregion
    }
}
