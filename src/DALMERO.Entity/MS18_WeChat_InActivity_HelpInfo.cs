using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 卡片活动的助力
    /// </summary>
    public class MS18_WeChat_InActivity_HelpInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 发起人（小程序用户ID）
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActID { get; set; }

        /// <summary>
        /// 截止时间
        /// </summary>
        public DateTime? EndDate { get; set; }
        #endregion
    }
}
