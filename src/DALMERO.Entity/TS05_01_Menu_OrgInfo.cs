namespace DALMERO.Entity
{
    /// <summary>
    /// 学校部门的菜单权限
    /// </summary>
    public class TS05_01_Menu_OrgInfo : BaseEntity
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
