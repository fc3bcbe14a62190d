namespace DALMERO.Entity
{
    /// <summary>
    /// 在线订单跟进记录
    /// </summary>
    public class TS61_02_OrderFollowInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 订单ID（MS61_OrderOnline.TID）
        /// </summary>
        public string OrderID { get; set; }

        /// <summary>
        /// 跟进内容
        /// </summary>
        public string Content { get; set; }
        #endregion
    }
}
