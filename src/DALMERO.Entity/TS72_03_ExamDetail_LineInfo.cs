namespace DALMERO.Entity
{
    /// <summary>
    /// 试卷题目的引导图
    /// </summary>
    public class TS72_03_ExamDetail_LineInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 试卷题目ID（TS72_01_ExamDetail.TID）
        /// </summary>
        public string DetailID { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string ImgType { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
