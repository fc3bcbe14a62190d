namespace DALMERO.Entity
{
    /// <summary>
    /// 试卷题目的选项
    /// </summary>
    public class TS72_02_ExamDetail_OptionInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 试卷题目ID（TS72_01_ExamDetail.TID）
        /// </summary>
        public string DetailID { get; set; }

        /// <summary>
        /// 选项编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 选项文字
        /// </summary>
        public string TextOption { get; set; }

        /// <summary>
        /// 选项图片
        /// </summary>
        public string ImgOption { get; set; }

        /// <summary>
        /// 选项音频
        /// </summary>
        public string AudioOption { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
