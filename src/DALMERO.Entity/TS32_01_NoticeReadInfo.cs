namespace DALMERO.Entity
{
    /// <summary>
    /// 通知的查看记录
    /// </summary>
    public class TS32_01_NoticeReadInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 通知ID（MS32_Notice.TID）
        /// </summary>
        public string NoteID { get; set; }

        /// <summary>
        /// 通知类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        public int? DoCount { get; set; }
        #endregion
    }
}
