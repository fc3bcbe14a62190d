using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 在线订单
    /// </summary>
    public class MS61_OrderOnlineInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// 是否已支付（0 未支付）
        /// </summary>
        public int? IsPay { get; set; }

        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal? OrderAmount { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime? PayDate { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 下单微信 OpenID
        /// </summary>
        public string OpenID { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// 联系人（微信昵称）
        /// </summary>
        public string OpenName { get; set; }

        /// <summary>
        /// 微校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 是否已返利
        /// </summary>
        public int? IsRebate { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        #endregion
    }
}
