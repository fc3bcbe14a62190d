namespace DALMERO.Entity
{
    /// <summary>
    /// 学生服务日志
    /// </summary>
    public class MS51_StudentServerLogInfo : BaseEntity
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
        /// 是否重要（0 否，1 是）
        /// </summary>
        public int? IsImportant { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 记录人
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
