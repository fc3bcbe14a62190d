namespace DALMERO.Entity
{
    /// <summary>
    /// 首页视频
    /// </summary>
    public class TS17_01_WePageVideoInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 视频地址
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// 封面
        /// </summary>
        public string FrontImgUrl { get; set; }

        /// <summary>
        /// 视频类型
        /// </summary>
        public string VType { get; set; }

        /// <summary>
        /// 首页ID
        /// </summary>
        public string WePageID { get; set; }

        /// <summary>
        /// 视频文件名
        /// </summary>
        public string VideoName { get; set; }
        #endregion
    }
}
