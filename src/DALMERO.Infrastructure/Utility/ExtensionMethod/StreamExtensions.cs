/*
 * Reads a stream's remaining bytes as UTF-8 text in a single call.
 */
using System.IO;
using System.Text;

namespace DALMERO.Infrastructure.Utility.ExtensionMethod
{
    /// <summary>
    /// 流的扩展方法
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// 以 UTF-8 读出流的全部内容（请求体）
        /// </summary>
        public static string ReadToString(this Stream pStream)
        {
            // Disposing the StreamReader also closes pStream, so the stream cannot be read again
            // afterwards.
            using (StreamReader reader = new StreamReader(pStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
