/*
 * Exception that carries an integer ErrorCode with the message meant for the user, so the API
 * layer can report both. Constructors without a code fall back to ERROR_CODES.DEFAULT_ERROR (500),
 * and an inner exception can be kept for the underlying cause.
 */
using System;
using DALMERO.ApplicationService.Const;
using DALMERO.ApplicationService.ValueObject;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// API交互异常类
    /// </summary>
    public class APIException : Exception
    {
        /// <summary>
        /// Chains to the full constructor with DEFAULT_ERROR and no inner exception.
        /// </summary>
        public APIException(string pErrorMessage)
            : this(ERROR_CODES.DEFAULT_ERROR, pErrorMessage, null)
        {
        }
        public APIException(int pErrorCode, string pErrorMessage)
            : this(pErrorCode, pErrorMessage, null)
        {
        }

        /// <summary>
        /// 使用指定的错误信息以及内部异常初始化类的一个新实例。
        /// </summary>
        /// <param name="pErrorCode">错误代码</param>
        /// <param name="pErrorMessage">即将显示给用户的类同提示</param>
        /// <param name="pInnerException">导致当前异常的异常</param>
        public APIException(int pErrorCode, string pErrorMessage, Exception pInnerException)
            : base(pErrorMessage, pInnerException)
        {
            // Module is not set by any constructor and keeps its default value unless it is
            // assigned later.
            this.ErrorCode = pErrorCode;
        }


        /// <summary>
        /// 模块类型。
        /// </summary>
        public Modules Module { get; set; }

        /// <summary>
        /// 错误码；
        /// 异常对应的错误代码。
        /// </summary>
        public int ErrorCode { get; set; }
    }

}
