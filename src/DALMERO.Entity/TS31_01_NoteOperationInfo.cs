namespace DALMERO.Entity
{
    /// <summary>
    /// 微社区帖子的点赞与关注
    /// </summary>
    public class TS31_01_NoteOperationInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 帖子ID（MS31_SchoolCommunity.TID）
        /// </summary>
        public string NoteID { get; set; }

        /// <summary>
        /// 类型（good 点赞，see 关注）
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        public int? DoCount { get; set; }
        #endregion
    }
}
