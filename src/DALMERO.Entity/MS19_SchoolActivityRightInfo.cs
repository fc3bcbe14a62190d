using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 学校购买的活动模板使用权
    /// </summary>
    public class MS19_SchoolActivityRightInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 模板ID
        /// </summary>
        public string ActID { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// 截止时间
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
