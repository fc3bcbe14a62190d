namespace DALMERO.Entity
{
    /// <summary>
    /// 网上订单明细
    /// </summary>
    public class TS61_01_OrderDetailInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 订单ID
        /// </summary>
        public string OrderID { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int? BuyNum { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal? BuyPrice { get; set; }

        /// <summary>
        /// 成本价
        /// </summary>
        public decimal? CostPrice { get; set; }
        #endregion
    }
}
