using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 跟进记录
    /// </summary>
    public class TS46_02_FollowRecordInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 咨询ID
        /// </summary>
        public string ConsultID { get; set; }

        /// <summary>
        /// 跟进内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 下次跟进日期
        /// </summary>
        public DateTime? NextConsultDate { get; set; }
        #endregion
    }
}
