/*
 * Holds the maximum number of records a response may return. The value is 100 unless the
 * MaxResponseRecordCount app setting holds a valid integer.
 */
using System.Configuration;

namespace DALMERO.ApplicationService.Config
{
    /// <summary>
    /// 系统中定义的相关信息
    /// </summary>
    internal static class ConfigInfo
    {
        /// <summary>
        /// 最大的返回记录数
        /// </summary>
        public static readonly int MAX_RESPONSE_RECORD_COUNT = 100;

        static ConfigInfo()
        {
            string maxResponseRecordCountStr = ConfigurationManager.AppSettings["MaxResponseRecordCount"];
            int maxResponseRecordCount;
            // A blank or non-numeric setting keeps 100; any value that parses, even zero or a
            // negative number, replaces it.
            if (!string.IsNullOrWhiteSpace(maxResponseRecordCountStr) && int.TryParse(maxResponseRecordCountStr, out maxResponseRecordCount))
            {
                MAX_RESPONSE_RECORD_COUNT = maxResponseRecordCount;
            }
        }
    }
}
