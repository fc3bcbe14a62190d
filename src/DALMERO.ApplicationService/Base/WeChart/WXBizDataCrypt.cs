/*
 * Decrypts mini-program data with the session key given at construction and reports the outcome as
 * an integer code instead of throwing: 0 on success, otherwise one of the three negative
 * constants. Before any decryption is tried, the key and IV are checked only by the length of
 * their Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DALMERO.ApplicationService.Base.WeChart
{
    /// <summary>
    /// 小程序加密数据（如手机号）的解密：AES-128-CBC、PKCS#7，密钥为 session_key，均为 Base64
    /// </summary>
    public class WXBizDataCrypt
    {
        #region 错误码
        public const int IllegalAesKey = -41001;
        public const int IllegalIv = -41002;
        public const int IllegalBuffer = -41003;
        #endregion

        private readonly string sessionKey;

        public WXBizDataCrypt(string sessionKey)
        {
            this.sessionKey = sessionKey;
        }

        /// <summary>
        /// 解密，成功返回 0，data 为解密后的 JSON 文本；解不开或解出的不是 JSON 时为 -41003
        /// </summary>
        public int decryptData(string encryptedData, string iv, ref string data)
        {
            // 24 Base64 characters encode 16 bytes, the AES-128 key size; the IV check uses the
            // same length for the 16-byte block.
            if (sessionKey == null || sessionKey.Length != 24)
            {
                return IllegalAesKey;
            }
            if (iv == null || iv.Length != 24)
            {
                return IllegalIv;
            }
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.Key = Convert.FromBase64String(sessionKey);
                    aes.IV = Convert.FromBase64String(iv);
                    byte[] cipher = Convert.FromBase64String(encryptedData);
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        string json = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                        // 密钥不对时偶尔也能去掉填充，解出的不是 JSON
                        JObject.Parse(json);
                        data = json;
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                // Bad Base64, failed unpadding and non-JSON output all land here, and in each case
                // data is left unchanged.
                return IllegalBuffer;
            }
        }
    }
}
