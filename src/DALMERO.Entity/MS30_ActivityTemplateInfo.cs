namespace DALMERO.Entity
{
    /// <summary>
    /// 活动页（由模板生成的活动，TempType 为 template 时是模板）
    /// </summary>
    public class MS30_ActivityTemplateInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 分类
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 页面链接
        /// </summary>
        public string PageLink { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string MainContent { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        public string CoverImgUrl { get; set; }

        /// <summary>
        /// 二维码
        /// </summary>
        public string QRCodeUrl { get; set; }

        /// <summary>
        /// 压缩包地址
        /// </summary>
        public string ZipUrl { get; set; }

        /// <summary>
        /// 压缩包内容
        /// </summary>
        public string ZipContent { get; set; }

        /// <summary>
        /// 模板类型（template 为模板）
        /// </summary>
        public string TempType { get; set; }

        /// <summary>
        /// 活动日期
        /// </summary>
        public string ActivityDate { get; set; }

        /// <summary>
        /// 活动地址
        /// </summary>
        public string ActiveAddress { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
