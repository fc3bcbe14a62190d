namespace DALMERO.Entity
{
    /// <summary>
    /// 题库元素的单词音频
    /// </summary>
    public class TS70_02_Element_ExtendForWordAudioInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 元素ID（MS70_Questions_Element.TID）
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
