namespace DALMERO.Entity
{
    /// <summary>
    /// 校区服务日志
    /// </summary>
    public class MS38_SchoolServerLogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 链接
        /// </summary>
        public string Link { get; set; }

        /// <summary>
        /// 所处阶段
        /// </summary>
        public string Stage { get; set; }

        /// <summary>
        /// 是否重要（1 重要）
        /// </summary>
        public int? IsImportant { get; set; }
        #endregion
    }
}
