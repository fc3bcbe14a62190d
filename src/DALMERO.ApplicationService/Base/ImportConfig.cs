using System;
using System.IO;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// Excel 导入（ETCL/ETCLEntryHandler.ashx）的设置：模板与上传工作簿的根目录及其公开地址前缀（appSettings）
    /// </summary>
    public static class ImportConfig
    {
        #region 设置
        /// <summary>
        /// 根目录（ImportFilesRoot，相对路径相对于网站根目录），以 / 结尾；其下 ImportTemp/Model、ImportTemp/Import
        /// </summary>
        public static readonly string FileRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WeixinConfig.Settings["ImportFilesRoot"] ?? "WebSiteFiles/schoolsite").TrimEnd('/') + "/";

        /// <summary>
        /// 根目录对外的地址前缀（ImportFilesUrl），以 / 结尾
        /// </summary>
        public static readonly string FileUrl = WeixinConfig.Settings["ImportFilesUrl"] ?? "www.schoolsite.example/";
        #endregion
    }
}
