namespace DALMERO.Entity
{
    /// <summary>
    /// 教职工所属部门
    /// </summary>
    public class TS05_02_Person_OrgInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 部门ID
        /// </summary>
        public string OrgID { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
