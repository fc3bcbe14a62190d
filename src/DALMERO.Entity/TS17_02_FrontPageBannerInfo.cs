namespace DALMERO.Entity
{
    /// <summary>
    /// 首页轮播图
    /// </summary>
    public class TS17_02_FrontPageBannerInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 图片地址
        /// </summary>
        public string BannerImgUrl { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string BannerTitle { get; set; }

        /// <summary>
        /// 副标题
        /// </summary>
        public string BannerSubtitle { get; set; }

        /// <summary>
        /// 是否链接
        /// </summary>
        public int? IsLink { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkUrl { get; set; }

        /// <summary>
        /// 首页ID
        /// </summary>
        public string WePageID { get; set; }
        #endregion
    }
}
