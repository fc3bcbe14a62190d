/*
 * Builds bill numbers from local time to the millisecond plus a three-digit counter shared across
 * threads.
 */
using System;
using System.Threading;

namespace DALMERO.DAL.Base
{
    /// <summary>
    /// 单据号生成：时间（到毫秒）加进程内序号，同一进程内不重复
    /// </summary>
    public static class OrderNoHelper
    {
        private static int _sequence;

        /// <summary>
        /// 下一个单据号（20 位数字）
        /// </summary>
        public static string NextBillNumber()
        {
            // E.g. counter value 1001 yields suffix 001.
            int next = Interlocked.Increment(ref _sequence) % 1000;
            return DateTime.Now.ToString("yyyyMMddHHmmssfff") + next.ToString("D3");
        }
    }
}
