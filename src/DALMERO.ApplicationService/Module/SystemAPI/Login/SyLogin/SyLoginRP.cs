namespace DALMERO.ApplicationService.Module.SystemAPI.Login.SyLogin
{
    using System.Xml.Serialization;
    using DALMERO.ApplicationService.Base;

    /// <summary>
    /// 小程序账户登录 请求参数
    /// </summary>
    public class SyLoginRP : BaseAPIRequestParameter
    {
        #region 属性        
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        
        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        #endregion
    }
}
