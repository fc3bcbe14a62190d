namespace DALMERO.Infrastructure.Utility.App
{
    /// <summary>
    /// 当前请求的用户信息（按引用传给 DAO/BLL，处理中可切换学校）
    /// </summary>
    public class BasicUserInfo
    {
        #region 属性
        /// <summary>
        /// 学校（机构）ID
        /// </summary>
        public string SchoolID { get; set; }

        /// <summary>
        /// 登录人员ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 客户端调用行为
        /// </summary>
        public string Behavior { get; set; }
        #endregion
    }
}
