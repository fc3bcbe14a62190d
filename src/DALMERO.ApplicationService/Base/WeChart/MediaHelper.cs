/*
 * Downloads a WeChat temporary media item by id into a file and returns the file's path. WeChat
 * reports errors as a JSON body instead of media bytes, so a JSON content type is treated as
 * failure and nothing is written.
 */
using System;
using System.Net;

namespace DALMERO.ApplicationService.Base.WeChart
{
    /// <summary>
    /// 微信素材：下载临时素材（cgi-bin/media/get）
    /// </summary>
    public static class MediaHelper
    {
        /// <summary>
        /// 把临时素材 mediaId 下载为 folder + fileName，返回该路径；微信应答错误（JSON）时抛出异常
        /// </summary>
        public static string DownloadFile(string accessToken, string mediaId, string folder, string fileName)
        {
            // The path is plain concatenation, so folder must already end with a separator.
            string path = folder + fileName;
            using (WebClient client = new WebClient())
            {
                byte[] data = client.DownloadData(DALMERO.ApplicationService.Base.WeixinConfig.ApiUrl + "cgi-bin/media/get?access_token=" + Uri.EscapeDataString(accessToken ?? "") + "&media_id=" + Uri.EscapeDataString(mediaId ?? ""));
                if ((client.ResponseHeaders[HttpResponseHeader.ContentType] ?? "").Contains("json"))
                {
                    throw new WebException("微信临时素材下载失败：" + client.Encoding.GetString(data));
                }
                System.IO.File.WriteAllBytes(path, data);
            }
            return path;
        }
    }
}
