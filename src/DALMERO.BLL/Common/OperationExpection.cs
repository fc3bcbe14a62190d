/*
 * Carries a numeric error code alongside the message of a failed business operation.
 */
using System;

namespace DALMERO.BLL.Common
{
    /// <summary>
    /// 业务操作异常（处理类捕获后转为 APIException）
    /// </summary>
    public class OperationExpection : Exception
    {
        /// <summary>
        /// The message goes to the base Exception, and the code is kept separately.
        /// </summary>
        public OperationExpection(int pErrorCode, string pMessage) : base(pMessage)
        {
            this.ErrorCode = pErrorCode;
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode { get; set; }
    }
}
