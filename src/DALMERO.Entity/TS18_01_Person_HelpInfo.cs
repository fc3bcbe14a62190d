namespace DALMERO.Entity
{
    /// <summary>
    /// 好友的助力
    /// </summary>
    public class TS18_01_Person_HelpInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 助力ID（MS18_WeChat_InActivity_Help.TID）
        /// </summary>
        public string HelpID { get; set; }

        /// <summary>
        /// 助力人的微信OpenID
        /// </summary>
        public string OpenID { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// 微信昵称
        /// </summary>
        public string WeName { get; set; }

        /// <summary>
        /// 微信头像
        /// </summary>
        public string WeImgUrl { get; set; }

        /// <summary>
        /// 助力人（小程序用户ID）
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
