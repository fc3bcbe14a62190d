namespace DALMERO.Entity
{
    /// <summary>
    /// 口语作答
    /// </summary>
    public class TS75_03_TalkDetailLogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 试卷记录ID（TS75_01_ExamDetailLog.TID）
        /// </summary>
        public string DetailID { get; set; }

        /// <summary>
        /// 试卷题目ID
        /// </summary>
        public string ExQuestionID { get; set; }

        /// <summary>
        /// 完整度
        /// </summary>
        public int? Integrity { get; set; }

        /// <summary>
        /// 流利度
        /// </summary>
        public int? Fluency { get; set; }

        /// <summary>
        /// 准确度
        /// </summary>
        public int? Speaks { get; set; }

        /// <summary>
        /// 发音匹配度
        /// </summary>
        public int? Phoneme { get; set; }

        /// <summary>
        /// 学生音频
        /// </summary>
        public string StudentAudioUrl { get; set; }

        /// <summary>
        /// 答题时间（秒）
        /// </summary>
        public int? AnswerTime { get; set; }

        /// <summary>
        /// 本句得分
        /// </summary>
        public int? TalkScore { get; set; }

        /// <summary>
        /// 语句
        /// </summary>
        public string QsTitle { get; set; }

        /// <summary>
        /// 系统音频
        /// </summary>
        public string SysAudioUrl { get; set; }
        #endregion
    }
}
