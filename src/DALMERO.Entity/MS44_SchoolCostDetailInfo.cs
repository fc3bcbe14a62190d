namespace DALMERO.Entity
{
    /// <summary>
    /// 费用日志
    /// </summary>
    public class MS44_SchoolCostDetailInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 日期
        /// </summary>
        public string LabelDate { get; set; }

        /// <summary>
        /// 费用名称
        /// </summary>
        public string CostName { get; set; }

        /// <summary>
        /// 费用类型（MS45_SchoolCostType.TypeID）
        /// </summary>
        public int? CostType { get; set; }

        /// <summary>
        /// 是否来自模板（0 手工录入）
        /// </summary>
        public int? IsOrlModel { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal? CostMoney { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
