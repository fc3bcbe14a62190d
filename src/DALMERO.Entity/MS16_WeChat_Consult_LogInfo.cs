using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 活动报名（咨询）
    /// </summary>
    public class MS16_WeChat_Consult_LogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 微信OpenID
        /// </summary>
        public string openid { get; set; }

        /// <summary>
        /// 活动ID
        /// </summary>
        public string ContentID { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string PersonName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? Birthday { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 渠道
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// 推荐人
        /// </summary>
        public string RecommendPersonName { get; set; }
        #endregion
    }
}
