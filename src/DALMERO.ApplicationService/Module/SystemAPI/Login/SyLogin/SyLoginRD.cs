namespace DALMERO.ApplicationService.Module.SystemAPI.Login.SyLogin
{
    using System.Xml.Serialization;
    using DALMERO.ApplicationService.Base;

    /// <summary>
    ///  系统账户登录 响应数据
    /// </summary>
    public class SyLoginRD : IAPIResponseData
    {
        #region 属性
        /// <summary>
        /// 查询到的数据
        /// </summary>
        public object Datas { get; set; }

        #endregion
    }
}
