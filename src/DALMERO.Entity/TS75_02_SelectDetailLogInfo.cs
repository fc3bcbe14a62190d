namespace DALMERO.Entity
{
    /// <summary>
    /// 选择题作答
    /// </summary>
    public class TS75_02_SelectDetailLogInfo : BaseEntity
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
        /// 学生答案
        /// </summary>
        public string StudentAnswer { get; set; }

        /// <summary>
        /// 是否正确（0/1）
        /// </summary>
        public int? IsRight { get; set; }

        /// <summary>
        /// 答题时间（秒）
        /// </summary>
        public int? AnswerTime { get; set; }
        #endregion
    }
}
