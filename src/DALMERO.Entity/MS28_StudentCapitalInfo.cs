namespace DALMERO.Entity
{
    /// <summary>
    /// 学生账户流水
    /// </summary>
    public class MS28_StudentCapitalInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 账户订单ID
        /// </summary>
        public string OrderID { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 交易类型（充值、提现、报名等）
        /// </summary>
        public string DoType { get; set; }

        /// <summary>
        /// 交易金额（收入为正，支出为负）
        /// </summary>
        public decimal? DoAmount { get; set; }

        /// <summary>
        /// 本笔之后的余额
        /// </summary>
        public decimal? surplusAmount { get; set; }
        #endregion
    }
}
