/*
 * Defines the numeric result codes used in API responses: 0 is full success, 100–106 flag
 * malformed requests, 200–204 flag bad parameter content, 500 is the default for an APIException
 * built without a code, and 600–601 flag bad responses. APIResponse.IsSuccess treats any
 * ResultCode below 100 as success, so business codes must stay under 100 to count as success.
 * TIPS_CODES is a separate set of status values for user messages: values below 100 mark
 * successful outcomes and values from 100 up mark errors.
 */
namespace DALMERO.ApplicationService.Const
{
    /// <summary>
    /// 本类定义前后台请求/应答模型过程中可能出现的错误代码；
    /// 错误代码中 0 表示请求处理完全成功；
    /// 大于 0 小于 100 的代码表示 FMS 业务相关的返回值，具体业务可以使用不同的错误代码表示请求处理结果；
    /// 100-999 区间的代码表示请求/响应框架相关的错误代码，与具体的 FMS 业务没有关系。
    /// </summary>
    public static class ERROR_CODES
    {
        public static int SUCCESS = 0;      // 请求处理完全成功

        /// <summary>
        /// Each code from 101 to 106 names one request-framing failure; 100 is the generic case.
        /// </summary>
        public static int INVALID_REQUEST = 100;                                       // 非法请求
        public static int INVALID_REQUEST_LACK_TYPE_IN_QUERYSTRING = 101;              // 查询字符串缺少类型
        public static int INVALID_REQUEST_LACK_ACTION_IN_QUERYSTRING = 102;            // 查询字符串缺少行为类型
        public static int INVALID_REQUEST_LACK_REQUEST_PARAMETER = 103;                // 缺少请求参数
        public static int INVALID_REQUEST_REQUEST_DESERIALIZATION_FAILED = 104;        // 请求参数反序列化失败
        public static int INVALID_REQUEST_INVALID_ACTION_FORMAT = 105;                 // 非法行为格式
        public static int INVALID_REQUEST_CAN_NOT_FIND_ACTION_HANDLER = 106;           // 无法找到请求的行为处理器

        public static int INVALID_REQUEST_PARAMETER = 200;                             // 请求参数内容错误
        public static int INVALID_REQUEST_PARAMETER_LACK_DOMAIN_ID = 201;              // 缺少域标识
        public static int INVALID_REQUEST_PARAMETER_LACK_ACCOUNT_ID = 202;             // 缺少登录账户标识
        public static int INVALID_REQUEST_PARAMETER_LACK_PERSON_ID = 203;              // 缺少用户标识
        public static int INVALID_REQUEST_PARAMETER_LACK_Language = 204;              // 缺少语言

        /// <summary>
        /// Used by the APIException constructors that take no code.
        /// </summary>
        public static int DEFAULT_ERROR = 500;      // 没有明确的用户错误时的默认错误代码

        public static int INVALID_RESPONSE = 600;                                   // 响应数据非法
        public static int INVALID_RESPONSE_ACTION_NO_RESPONSE = 601;                // 响应数据为空
    }
    public static class TIPS_CODES
    {
        //提示状态码(0-99)
        public static int Success = 0;      // 请求处理成功
        /// <summary>
        /// Save shares 0 with Success, so the two cannot be told apart by value.
        /// </summary>
        public static int Save = 0;      // 保存成功
        public static int Delete = 1;      //删除成功
        public static int Do = 2;      //处理成功
        public static int Login = 3; //登录成功

        /// <summary>
        /// From 100 up, the codes report failures such as a wrong password or an unknown user.
        /// </summary>
        public static int PWD = 100; // 密码错误
        public static int NoUser = 101; //没有此对应用户

        public static int ErrorPrams = 200; //参数查询为零
    }
}
