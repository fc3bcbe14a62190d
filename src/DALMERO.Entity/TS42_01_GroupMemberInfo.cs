namespace DALMERO.Entity
{
    /// <summary>
    /// 群组成员
    /// </summary>
    public class TS42_01_GroupMemberInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 群组ID
        /// </summary>
        public string GroupID { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
