namespace DALMERO.Entity
{
    /// <summary>
    /// 课件模型步骤
    /// </summary>
    public class TS84_01_CwModelDetailInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 模型ID（MS84_CwModel.TID）
        /// </summary>
        public string ModelID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 文件
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 游戏场景
        /// </summary>
        public string PKType { get; set; }

        /// <summary>
        /// 场景模式
        /// </summary>
        public string PKMode { get; set; }

        /// <summary>
        /// 试卷编号
        /// </summary>
        public string TestCode { get; set; }

        /// <summary>
        /// 图片名
        /// </summary>
        public string RM2 { get; set; }

        /// <summary>
        /// 排序（0 为第一步）
        /// </summary>
        public int? sort { get; set; }
        #endregion
    }
}
