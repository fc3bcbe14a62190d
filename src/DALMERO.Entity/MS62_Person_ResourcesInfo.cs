using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 人员的会员开通
    /// </summary>
    public class MS62_Person_ResourcesInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 人员类型（教师会员、学生会员）
        /// </summary>
        public string PType { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// 到期日
        /// </summary>
        public DateTime? NextPayDate { get; set; }

        /// <summary>
        /// 是否自动续费
        /// </summary>
        public int? IsRenew { get; set; }
        #endregion
    }
}
