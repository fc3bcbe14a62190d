namespace DALMERO.Entity
{
    /// <summary>
    /// 教材版本树
    /// </summary>
    public class MS73_ExamPaper_EditionInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 版本编码（4 位）
        /// </summary>
        public string ECode { get; set; }

        /// <summary>
        /// 版本名称
        /// </summary>
        public string EName { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int? lvl { get; set; }

        /// <summary>
        /// 上级编码
        /// </summary>
        public string ParentCode { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImgUrl { get; set; }
        #endregion
    }
}
