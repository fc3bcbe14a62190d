namespace DALMERO.Entity
{
    /// <summary>
    /// 课件标签
    /// </summary>
    public class MS83_CwLabelInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 标签名称
        /// </summary>
        public string LabelName { get; set; }
        #endregion
    }
}
