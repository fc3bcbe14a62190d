namespace DALMERO.Entity
{
    /// <summary>
    /// 小程序用户（粉丝）
    /// </summary>
    public class MS10_WeChart_PersonInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 微信头像
        /// </summary>
        public string WeImgUrl { get; set; }

        /// <summary>
        /// 微信昵称
        /// </summary>
        public string WeName { get; set; }

        /// <summary>
        /// 微信OpenID
        /// </summary>
        public string OpenID { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 绑定的人员ID
        /// </summary>
        public string OrgPersonID { get; set; }

        /// <summary>
        /// 绑定的人员姓名
        /// </summary>
        public string OrgPersonName { get; set; }

        /// <summary>
        /// 账号类型（student、teacher）
        /// </summary>
        public string AccType { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
