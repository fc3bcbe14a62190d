namespace DALMERO.Entity
{
    /// <summary>
    /// 闯关游戏获得的图片
    /// </summary>
    public class TS35_ActivityWinter_nian_imgInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 图片ID
        /// </summary>
        public string ImgID { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int? ICount { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
