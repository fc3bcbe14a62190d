namespace DALMERO.Entity
{
    /// <summary>
    /// 试卷
    /// </summary>
    public class MS72_ExamPaperInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 试卷编码
        /// </summary>
        public string ExamCode { get; set; }

        /// <summary>
        /// 试卷名称
        /// </summary>
        public string TestName { get; set; }

        /// <summary>
        /// 试卷范围（Q012 键）
        /// </summary>
        public string Range { get; set; }

        /// <summary>
        /// 试卷类型（Q013 键）
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 试卷方式（Q014 键）
        /// </summary>
        public string Mode { get; set; }

        /// <summary>
        /// 题数
        /// </summary>
        public int? QsNum { get; set; }

        /// <summary>
        /// 总分
        /// </summary>
        public int? SumScore { get; set; }

        /// <summary>
        /// 单词数
        /// </summary>
        public int? WordNum { get; set; }

        /// <summary>
        /// 句子数
        /// </summary>
        public int? SentenceNum { get; set; }

        /// <summary>
        /// 会话数
        /// </summary>
        public int? TalkNum { get; set; }

        /// <summary>
        /// 文章数
        /// </summary>
        public int? EssayNum { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int? IsEnabled { get; set; }

        /// <summary>
        /// 是否已使用
        /// </summary>
        public int? IsUse { get; set; }

        /// <summary>
        /// 附加内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 版本（逗号分隔的 ECode）
        /// </summary>
        public string EditionType { get; set; }
        #endregion
    }
}
