namespace DALMERO.Entity
{
    /// <summary>
    /// 卡片内容块
    /// </summary>
    public class TS13_03_WeChart_Activity_ContentInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActID { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public string CType { get; set; }

        /// <summary>
        /// 卡片ID
        /// </summary>
        public string CardsID { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
