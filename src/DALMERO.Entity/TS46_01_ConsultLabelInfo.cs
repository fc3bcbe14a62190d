namespace DALMERO.Entity
{
    /// <summary>
    /// 咨询的客户标签
    /// </summary>
    public class TS46_01_ConsultLabelInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 咨询ID
        /// </summary>
        public string ConsultID { get; set; }

        /// <summary>
        /// 标签ID
        /// </summary>
        public string LabelID { get; set; }
        #endregion
    }
}
