namespace DALMERO.Entity
{
    /// <summary>
    /// 费用模板
    /// </summary>
    public class MS43_SchoolCostModelInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 费用名称
        /// </summary>
        public string CostName { get; set; }

        /// <summary>
        /// 费用类型（MS45_SchoolCostType.TypeID）
        /// </summary>
        public int? CostType { get; set; }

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
