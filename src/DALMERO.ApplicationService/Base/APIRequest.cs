using DALMERO.ApplicationService.ValueObject;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// API请求数据
    /// </summary>
    /// <typeparam name="T">内容数据。</typeparam>
    public class APIRequest<T> where T : IAPIRequestParameter, new()
    {
        /// <summary>
        /// 初始化 APIRequest 类的一个新实例。
        /// </summary>
        public APIRequest()
        {
            // The new() constraint lets Parameters start as an empty T rather than null, but the
            // public setter can still replace it with null.
            this.Parameters = new T();
        }

        /// <summary>
        /// 获取或设置学校ID
        /// </summary>
        public string SchoolID { get; set; }

        /// <summary>
        ///获取或设置当前使用的语言编码
        /// </summary>
        public string Locale { get; set; }

        /// <summary>
        /// 获取或设置TOKEN
        /// </summary>
        public string Token { get; set; }


        /// <summary>
        /// 获取或设置登录账户标识
        /// </summary>
        public string AccountID { get; set; }


        /// <summary>
        /// 获取或设置登录账户的具体用户实体
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 客户端调用行为；
        /// </summary>
        public string Behavior { get; set; }


        /// <summary>
        /// 获取或设置语言
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// 请求参数。
        /// </summary>
        public T Parameters { get; set; }


    }

    /// <summary>
    /// API响应数据
    /// </summary>
    /// <typeparam name="T">数据实体类型。</typeparam>
    public class APIResponse<T> where T : IAPIResponseData
    {
        /// <summary>
        /// 初始化 APIResponse 类的新实例。
        /// </summary>
        public APIResponse()
        {
        }

        /// <summary>
        /// 初始化 APIResponse 类的新实例。
        /// </summary>
        /// <param name="pResponseData"></param>
        public APIResponse(T pResponseData)
        {
            // The parameterless constructor leaves Data at the default for T; only this
            // constructor or the setter fills it.
            this.Data = pResponseData;
        }

        /// <summary>
        /// 获取或设置请求处理的结果代码。
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// 请求响应消息
        /// </summary>
        public string Message { get; set; }


        /// <summary>
        /// 表示这次的请求处理是否成功。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSuccess
        {
            get
            {
                // Codes 0-99 count as success (0 full success, 1-99 business results), and
                // negative codes do too. JsonIgnore keeps this flag out of the JSON, so clients
                // must check ResultCode.
                return this.ResultCode < 100;
            }
        }

        /// <summary>
        /// 获取或设置返回的数据。
        /// </summary>
        public T Data { get; set; }

    }
}
