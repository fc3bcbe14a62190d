namespace DALMERO.Entity
{
    /// <summary>
    /// 费用日志关联人员
    /// </summary>
    public class TS44_01_CostLinkPersonInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 费用日志ID（MS44_SchoolCostDetail.TID）
        /// </summary>
        public string CostID { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
