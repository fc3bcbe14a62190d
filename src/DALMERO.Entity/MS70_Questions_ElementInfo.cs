namespace DALMERO.Entity
{
    /// <summary>
    /// 题库元素（单词、句子）
    /// </summary>
    public class MS70_Questions_ElementInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 英文
        /// </summary>
        public string EN_Title { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string CN_Title { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Qs_Img { get; set; }

        /// <summary>
        /// 音频
        /// </summary>
        public string Qs_Audio { get; set; }

        /// <summary>
        /// 题型ID（MS74_QuestionMode.TID）
        /// </summary>
        public string Qs_Mode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 语言（默认 EN）
        /// </summary>
        public string LanguageKey { get; set; }

        /// <summary>
        /// 单词词性（逗号分隔的键）
        /// </summary>
        public string word_type { get; set; }

        /// <summary>
        /// 字母名称类型（逗号分隔的键）
        /// </summary>
        public string name_type { get; set; }

        /// <summary>
        /// 元音类型（逗号分隔的键）
        /// </summary>
        public string vowel_type { get; set; }

        /// <summary>
        /// 辅音类型（逗号分隔的键）
        /// </summary>
        public string consonant_type { get; set; }

        /// <summary>
        /// 时态（逗号分隔的键）
        /// </summary>
        public string tense_type { get; set; }

        /// <summary>
        /// 语态（逗号分隔的键）
        /// </summary>
        public string voice_type { get; set; }

        /// <summary>
        /// 句型（逗号分隔的键）
        /// </summary>
        public string sentence_type { get; set; }

        /// <summary>
        /// 主题（逗号分隔的键）
        /// </summary>
        public string theme_type { get; set; }

        /// <summary>
        /// 场景（逗号分隔的键）
        /// </summary>
        public string scene_type { get; set; }

        /// <summary>
        /// 版本（逗号分隔的键）
        /// </summary>
        public string edition_type { get; set; }
        #endregion
    }
}
