namespace DALMERO.Entity
{
    /// <summary>
    /// 部门的菜单权限
    /// </summary>
    public class SMS06_Org_MenuInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 部门ID
        /// </summary>
        public string OrgID { get; set; }

        /// <summary>
        /// 菜单ID
        /// </summary>
        public string MenuID { get; set; }
        #endregion
    }
}
