namespace DALMERO.Entity
{
    /// <summary>
    /// 试卷题目的单词音频
    /// </summary>
    public class TS72_04_ExamDetail_WordAudioInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 试卷题目ID（TS72_01_ExamDetail.TID）
        /// </summary>
        public string DetailID { get; set; }

        /// <summary>
        /// 音频
        /// </summary>
        public string AudioUrl { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
