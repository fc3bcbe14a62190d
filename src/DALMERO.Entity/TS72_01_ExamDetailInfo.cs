namespace DALMERO.Entity
{
    /// <summary>
    /// 试卷中的题目（题库题目的副本）
    /// </summary>
    public class TS72_01_ExamDetailInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 试卷ID（MS72_ExamPaper.TID）
        /// </summary>
        public string ExamID { get; set; }

        /// <summary>
        /// 原题目ID（MS71_QuestionsBank.TID）
        /// </summary>
        public string OriginalQuestionID { get; set; }

        /// <summary>
        /// 题型ID
        /// </summary>
        public string Qs_Mode { get; set; }

        /// <summary>
        /// 原题目编码
        /// </summary>
        public string OriginalQsCode { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string CN_Title { get; set; }

        /// <summary>
        /// 英文
        /// </summary>
        public string EN_Title { get; set; }

        /// <summary>
        /// 音频
        /// </summary>
        public string Qs_Audio { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Qs_Img { get; set; }

        /// <summary>
        /// 是否显示音频
        /// </summary>
        public int? IsShowAudio { get; set; }

        /// <summary>
        /// 是否显示图片
        /// </summary>
        public int? IsShowImg { get; set; }

        /// <summary>
        /// 是否显示题目
        /// </summary>
        public int? IsShowTitle { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public string Answer { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        public int? Score { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
