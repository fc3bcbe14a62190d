namespace DALMERO.Entity
{
    /// <summary>
    /// 小程序首页
    /// </summary>
    public class MS17_WeChatFrontPageInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 说明
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
