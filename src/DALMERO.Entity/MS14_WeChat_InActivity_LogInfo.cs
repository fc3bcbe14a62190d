namespace DALMERO.Entity
{
    /// <summary>
    /// 活动参与记录
    /// </summary>
    public class MS14_WeChat_InActivity_LogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActivityID { get; set; }

        /// <summary>
        /// 小程序用户ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 微信OpenID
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
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 上传人
        /// </summary>
        public string UpLoadName { get; set; }

        /// <summary>
        /// 参与标题
        /// </summary>
        public string InTitle { get; set; }

        /// <summary>
        /// 视频
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// 音频
        /// </summary>
        public string AudioUrl { get; set; }

        /// <summary>
        /// 音频时长
        /// </summary>
        public string AudioTime { get; set; }
        #endregion
    }
}
