using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 校区阶段（签约日、筹备期、开业期、维运期、结束日）
    /// </summary>
    public class MS37_SchoolStageInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? BeginDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate { get; set; }
        #endregion
    }
}
