namespace DALMERO.Entity
{
    /// <summary>
    /// 课件模型
    /// </summary>
    public class MS84_CwModelInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 模型编号
        /// </summary>
        public string CwNo { get; set; }

        /// <summary>
        /// 是否发布（0/1）
        /// </summary>
        public int? IsRes { get; set; }

        /// <summary>
        /// 状态（待转换 / 已完成 / 转换失败）
        /// </summary>
        public string CwStatus { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string CwTitle { get; set; }

        /// <summary>
        /// 课件类型
        /// </summary>
        public string CwType { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 标签编号，逗号分隔
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 发布版本号
        /// </summary>
        public string EditionNo { get; set; }
        #endregion
    }
}
