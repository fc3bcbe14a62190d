namespace DALMERO.Entity
{
    /// <summary>
    /// 参与记录的点赞
    /// </summary>
    public class TS14_02_InActLog_LaudsInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 参与记录ID
        /// </summary>
        public string LogID { get; set; }

        /// <summary>
        /// 点赞人的微信OpenID
        /// </summary>
        public string OpenID { get; set; }

        /// <summary>
        /// 微信昵称
        /// </summary>
        public string WeName { get; set; }

        /// <summary>
        /// 微信头像
        /// </summary>
        public string WeImgUrl { get; set; }

        /// <summary>
        /// 点赞数
        /// </summary>
        public int? LNum { get; set; }
        #endregion
    }
}
