using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 员工工资（按期间）
    /// </summary>
    public class MS41_EmployeeSalaryInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 期间（yyyy-MM）
        /// </summary>
        public string LabelDate { get; set; }

        /// <summary>
        /// 基本工资
        /// </summary>
        public decimal? Salary { get; set; }

        /// <summary>
        /// 奖金补贴
        /// </summary>
        public decimal? BonusMoney { get; set; }

        /// <summary>
        /// 学费提成
        /// </summary>
        public decimal? SaleCommission { get; set; }

        /// <summary>
        /// 课耗提成
        /// </summary>
        public decimal? NamingCommission { get; set; }

        /// <summary>
        /// 请假扣款
        /// </summary>
        public decimal? LeaveMoney { get; set; }

        /// <summary>
        /// 其他增加
        /// </summary>
        public decimal? OtherAddMoney { get; set; }

        /// <summary>
        /// 其他扣减
        /// </summary>
        public decimal? OtherMinusMoney { get; set; }

        /// <summary>
        /// 学费业绩
        /// </summary>
        public decimal? SaleAchievement { get; set; }

        /// <summary>
        /// 课耗业绩
        /// </summary>
        public decimal? NamingAchievement { get; set; }

        /// <summary>
        /// 合计工资
        /// </summary>
        public decimal? TotalSalary { get; set; }

        /// <summary>
        /// 是否已发放（1 是，0 否）
        /// </summary>
        public int? IsPay { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 发放时间
        /// </summary>
        public DateTime? PayDate { get; set; }

        /// <summary>
        /// 发放人
        /// </summary>
        public string PayPersonID { get; set; }

        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? AuditDate { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
        public string AuditPersonID { get; set; }
        #endregion
    }
}
