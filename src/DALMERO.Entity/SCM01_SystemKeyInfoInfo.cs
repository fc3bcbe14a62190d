namespace DALMERO.Entity
{
    /// <summary>
    /// 系统键值字典
    /// </summary>
    public class SCM01_SystemKeyInfoInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 类别（Q001 版本 … Q015 知识点）
        /// </summary>
        public string CodeCategory { get; set; }

        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 语言
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int? IsEnabled { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 上级ID
        /// </summary>
        public string ParentID { get; set; }
        #endregion
    }
}
