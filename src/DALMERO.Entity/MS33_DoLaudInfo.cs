namespace DALMERO.Entity
{
    /// <summary>
    /// 记录（如作业）的点赞
    /// </summary>
    public class MS33_DoLaudInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 点赞人
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        public int? RCount { get; set; }

        /// <summary>
        /// 记录ID
        /// </summary>
        public string RecordID { get; set; }

        /// <summary>
        /// 记录所属模块（如 homework）
        /// </summary>
        public string RType { get; set; }
        #endregion
    }
}
