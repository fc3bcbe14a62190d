namespace DALMERO.Entity
{
    /// <summary>
    /// 活动卡片
    /// </summary>
    public class TS13_04_WeChart_Activity_CardsInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActID { get; set; }

        /// <summary>
        /// 卡片封面
        /// </summary>
        public string FrontImgUrl { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// 是否锁定（true、false）
        /// </summary>
        public string IsLock { get; set; }
        #endregion
    }
}
