namespace DALMERO.ApplicationService.Module.SystemAPI.Login.CheckLogin
{
    /// <summary>
    /// 检验登录
    /// </summary>
    public class CheckLoginRP : Base.BaseAPIRequestParameter
    {
        
        /// <summary>
        /// 登陆名
        /// </summary>
        public string UserName
        {
            // Stays null when the request omits it; no default or trimming is applied here.
            get;
            set;
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            // Also null when omitted.
            get;
            set;
        }
    }
}
