using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 网上订单
    /// </summary>
    public class MS61_OrderOnlineInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 下单日期
        /// </summary>
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// 是否已付款
        /// </summary>
        public int? IsPay { get; set; }

        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal? OrderAmount { get; set; }

        /// <summary>
        /// 付款日期
        /// </summary>
        public DateTime? PayDate { get; set; }

        /// <summary>
        /// 学生（人员）ID
        /// </summary>
        public string StudentID { get; set; }
        #endregion
    }
}
