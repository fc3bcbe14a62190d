using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 后台教职工账户
    /// </summary>
    public class MS07_CMSPersonInfoInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 籍贯
        /// </summary>
        public string Origin { get; set; }

        /// <summary>
        /// 婚姻状况
        /// </summary>
        public string MaritalStatus { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// 住址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 紧急联系人
        /// </summary>
        public string ContactMan { get; set; }

        /// <summary>
        /// 紧急联系人电话
        /// </summary>
        public string ContactManTele { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string IDCardNo { get; set; }

        /// <summary>
        /// 学历
        /// </summary>
        public string Education { get; set; }

        /// <summary>
        /// 职位（职位ID）
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 到岗时间
        /// </summary>
        public DateTime? OnboardTime { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// QQ
        /// </summary>
        public string QQ { get; set; }

        /// <summary>
        /// MSN
        /// </summary>
        public string MSN { get; set; }

        /// <summary>
        /// 工资账号
        /// </summary>
        public string SalaryAccount { get; set; }

        /// <summary>
        /// 入职时间
        /// </summary>
        public DateTime? EntryDate { get; set; }

        /// <summary>
        /// 照片
        /// </summary>
        public string PhotoUrl { get; set; }

        /// <summary>
        /// 账户状态（on 启用）
        /// </summary>
        public string AccountStatus { get; set; }
        #endregion
    }
}
