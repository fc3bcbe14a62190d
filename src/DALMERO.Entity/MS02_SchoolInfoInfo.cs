using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 学校（机构）
    /// </summary>
    public class MS02_SchoolInfoInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 上级学校（创建者所在学校）
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 学校编号（账号）
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 学校名称
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// 简称
        /// </summary>
        public string InsertName { get; set; }

        /// <summary>
        /// 学校类型
        /// </summary>
        public string ClientType { get; set; }

        /// <summary>
        /// 经销商
        /// </summary>
        public string Distributor { get; set; }

        /// <summary>
        /// 负责销售
        /// </summary>
        public string BussinessMan { get; set; }

        /// <summary>
        /// 负责销售姓名
        /// </summary>
        public string BussinessManName { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactsName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactsPhone { get; set; }

        /// <summary>
        /// 省
        /// </summary>
        public string Address_Province { get; set; }

        /// <summary>
        /// 市
        /// </summary>
        public string Address_City { get; set; }

        /// <summary>
        /// 区
        /// </summary>
        public string Address_District { get; set; }

        /// <summary>
        /// 详细地址
        /// </summary>
        public string Address_Detail { get; set; }

        /// <summary>
        /// 邮编
        /// </summary>
        public string Postcode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 白名单（0 否，1 是）
        /// </summary>
        public int? IsWhiteList { get; set; }

        /// <summary>
        /// 是否已同步
        /// </summary>
        public string IsSync { get; set; }

        /// <summary>
        /// 状态（on 使用，con 解约）
        /// </summary>
        public string ClientStatus { get; set; }

        /// <summary>
        /// 是否有效用户（Y）
        /// </summary>
        public string IsValidUser { get; set; }

        /// <summary>
        /// 有效期开始
        /// </summary>
        public DateTime? ValidTime_St { get; set; }

        /// <summary>
        /// 有效期结束
        /// </summary>
        public DateTime? ValidTime_Ed { get; set; }
        #endregion
    }
}
