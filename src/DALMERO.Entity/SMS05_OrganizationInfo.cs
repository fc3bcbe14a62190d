namespace DALMERO.Entity
{
    /// <summary>
    /// 系统部门（角色）
    /// </summary>
    public class SMS05_OrganizationInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 部门名称
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// 上级部门ID
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 层级（"2" 部门，"3" 下级部门）
        /// </summary>
        public string Level { get; set; }
        #endregion
    }
}
