namespace DALMERO.Entity
{
    /// <summary>
    /// 部门群组
    /// </summary>
    public class MS42_DepartmentGroupInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 群组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 群组类型
        /// </summary>
        public string GroupType { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string HeadImgUrl { get; set; }

        /// <summary>
        /// 管理人ID
        /// </summary>
        public string ManagePersonID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
