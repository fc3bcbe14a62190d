namespace DALMERO.Entity
{
    /// <summary>
    /// 题目的对话单词音频
    /// </summary>
    public class TS71_02_Element_ExtendForWordAudioInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 题干ID（MS71_QuestionsBank.TID）
        /// </summary>
        public string ele_ID { get; set; }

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
