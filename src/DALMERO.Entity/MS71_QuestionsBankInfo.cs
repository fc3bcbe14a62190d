using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 题目（题干与选项同表）
    /// </summary>
    public class MS71_QuestionsBankInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 题干ID（选项行）
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 题干 / 选项
        /// </summary>
        public string ele_Mode { get; set; }

        /// <summary>
        /// 题型ID（MS74_QuestionMode.TID）
        /// </summary>
        public string Qs_Mode { get; set; }

        /// <summary>
        /// 英文
        /// </summary>
        public string EN_Title { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string CN_Title { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Qs_Img { get; set; }

        /// <summary>
        /// 音频
        /// </summary>
        public string Qs_Audio { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public string answer { get; set; }

        /// <summary>
        /// 是否显示题目
        /// </summary>
        public int? IsShowTitle { get; set; }

        /// <summary>
        /// 是否显示图片
        /// </summary>
        public int? IsShowImg { get; set; }

        /// <summary>
        /// 是否显示音频
        /// </summary>
        public int? IsShowAudio { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int? IsEnabled { get; set; }

        /// <summary>
        /// 是否待同步到试卷
        /// </summary>
        public int? IsSync { get; set; }

        /// <summary>
        /// 同步时间
        /// </summary>
        public DateTime? SyncDateTime { get; set; }

        /// <summary>
        /// 题目编码
        /// </summary>
        public string QsCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 选项编码
        /// </summary>
        public string OptionCode { get; set; }

        /// <summary>
        /// 选项排序
        /// </summary>
        public int? OptionSort { get; set; }

        /// <summary>
        /// 知识点（逗号分隔的 Q015 键）
        /// </summary>
        public string knowCode { get; set; }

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
