/*
 * Builds the WeChat JS-SDK signature and its inputs. Util supplies a random 15-letter nonce and a
 * Unix timestamp in seconds. GetSignature joins the ticket, nonce, timestamp and page URL in a
 * fixed order and hashes that text with SHA-1. The raw string is also returned so callers can see
 * exactly what was signed.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DALMERO.ApplicationService.Base.WeChart
{
    /// <summary>
    /// 微信 JS-SDK 签名
    /// </summary>
    public static class JSAPI
    {
        /// <summary>
        /// 签名：jsapi_ticket=..&amp;noncestr=..&amp;timestamp=..&amp;url=..（url 去掉 # 之后部分）的 SHA-1（UTF-8，小写十六进制）
        /// </summary>
        /// <param name="rawString">被签名的字符串</param>
        public static string GetSignature(string jsapiTicket, string nonceStr, long timestamp, string url, out string rawString)
        {
            int hash = url.IndexOf('#');
            // For example, a url of "/page?x=1#top" contributes "/page?x=1". The field order is
            // part of the signed text.
            rawString = "jsapi_ticket=" + jsapiTicket + "&noncestr=" + nonceStr + "&timestamp=" + timestamp + "&url=" + (hash >= 0 ? url.Substring(0, hash) : url);
            using (SHA1 sha1 = SHA1.Create())
            {
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(rawString)).Select(b => b.ToString("x2")));
            }
        }
    }

    /// <summary>
    /// 微信签名用的随机串与时间戳
    /// </summary>
    public static class Util
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// 15 个随机英文字母
        /// </summary>
        public static string CreateNonce_str()
        {
            const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // System.Random is not thread-safe, so all calls share one instance under a lock.
            lock (random)
            {
                return new string(Enumerable.Range(0, 15).Select(i => letters[random.Next(letters.Length)]).ToArray());
            }
        }

        /// <summary>
        /// Unix 时间戳（秒）
        /// </summary>
        public static long CreateTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
