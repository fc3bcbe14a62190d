namespace DALMERO.Entity
{
    /// <summary>
    /// 活动轮播图
    /// </summary>
    public class TS13_WeChart_Activity_ImgsInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActID { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImgUrl { get; set; }
        #endregion
    }
}
