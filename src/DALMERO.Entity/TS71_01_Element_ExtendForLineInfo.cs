namespace DALMERO.Entity
{
    /// <summary>
    /// 题目的引导图
    /// </summary>
    public class TS71_01_Element_ExtendForLineInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 题干ID（MS71_QuestionsBank.TID）
        /// </summary>
        public string ele_ID { get; set; }

        /// <summary>
        /// 类型（right 为正确图）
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
