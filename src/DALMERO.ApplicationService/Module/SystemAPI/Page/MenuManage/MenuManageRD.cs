namespace DALMERO.ApplicationService.Module.SystemAPI.Page.MenuManage
{
    using System.Xml.Serialization;
    using DALMERO.ApplicationService.Base;

    /// <summary>
    ///  系统菜单管理 响应数据
    /// </summary>
    public class MenuManageRD : IAPIResponseData
    {
        #region 属性
        /// <summary>
        /// 查询到的数据
        /// </summary>
        public object Datas { get; set; }

        #endregion
    }
}
