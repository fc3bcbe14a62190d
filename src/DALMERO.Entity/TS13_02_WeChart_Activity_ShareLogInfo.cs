namespace DALMERO.Entity
{
    /// <summary>
    /// 活动分享记录
    /// </summary>
    public class TS13_02_WeChart_Activity_ShareLogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActID { get; set; }

        /// <summary>
        /// 分享号
        /// </summary>
        public string ShareNo { get; set; }

        /// <summary>
        /// 分享人
        /// </summary>
        public string SharePersonID { get; set; }

        /// <summary>
        /// 分享人的学校
        /// </summary>
        public string ShareSchoolID { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }
        #endregion
    }
}
