namespace DALMERO.Entity
{
    /// <summary>
    /// 学校部门
    /// </summary>
    public class MS05_OrganizationInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 部门名称
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        /// 层级（"2" 部门，"3" 下级部门）
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// 上级部门ID（一级部门为学校ID）
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
