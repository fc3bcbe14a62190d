namespace DALMERO.Entity
{
    /// <summary>
    /// 跟进状态日志
    /// </summary>
    public class TS46_03_FollowTypeLogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 咨询ID
        /// </summary>
        public string ConsultID { get; set; }

        /// <summary>
        /// 跟进状态
        /// </summary>
        public int? FollowType { get; set; }
        #endregion
    }
}
