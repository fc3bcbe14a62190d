namespace DALMERO.Entity
{
    /// <summary>
    /// 做题记录中的一张试卷
    /// </summary>
    public class TS75_01_ExamDetailLogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 做题记录ID（MS75_StudentExamingLog.TID）
        /// </summary>
        public string LogID { get; set; }

        /// <summary>
        /// 试卷ID
        /// </summary>
        public string ExamID { get; set; }

        /// <summary>
        /// 答题时间（秒）
        /// </summary>
        public int? ExamingTime { get; set; }

        /// <summary>
        /// 选择题得分（-1 为无）
        /// </summary>
        public int? TestScore { get; set; }

        /// <summary>
        /// 口语得分（-1 为无）
        /// </summary>
        public int? TalkScore { get; set; }

        /// <summary>
        /// 可得积分
        /// </summary>
        public int? Integral { get; set; }
        #endregion
    }
}
