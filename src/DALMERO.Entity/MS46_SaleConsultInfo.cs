using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 销售咨询（客资）
    /// </summary>
    public class MS46_SaleConsultInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 客户来源（新增、分配）
        /// </summary>
        public string CustomSource { get; set; }

        /// <summary>
        /// 关联的学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StudentName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int? Sex { get; set; }

        /// <summary>
        /// 家长姓名
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ParentTel { get; set; }

        /// <summary>
        /// 备用电话
        /// </summary>
        public string ParentMobile { get; set; }

        /// <summary>
        /// 微信号
        /// </summary>
        public string WeChatNo { get; set; }

        /// <summary>
        /// 生日（yyyy-MM-dd）
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// 渠道来源
        /// </summary>
        public int? ChannelID { get; set; }

        /// <summary>
        /// 咨询类型（6 转介绍）
        /// </summary>
        public int? ConsultType { get; set; }

        /// <summary>
        /// 介绍人
        /// </summary>
        public string IntroducePersonID { get; set; }

        /// <summary>
        /// 意向度
        /// </summary>
        public int? IntentionLevel { get; set; }

        /// <summary>
        /// 咨询内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 跟进人
        /// </summary>
        public string FollowPersonID { get; set; }

        /// <summary>
        /// 咨询课程ID（逗号分隔）
        /// </summary>
        public string ListCourseID { get; set; }

        /// <summary>
        /// 咨询课程名称
        /// </summary>
        public string ListCourseName { get; set; }

        /// <summary>
        /// 小区或学校
        /// </summary>
        public string OldSchoolName { get; set; }

        /// <summary>
        /// 邀约人
        /// </summary>
        public string InvitationPerson { get; set; }

        /// <summary>
        /// 阶段
        /// </summary>
        public string Stage { get; set; }

        /// <summary>
        /// 机构
        /// </summary>
        public string Institution { get; set; }

        /// <summary>
        /// 跟进次数
        /// </summary>
        public int? CallNum { get; set; }

        /// <summary>
        /// 最近跟进记录
        /// </summary>
        public string LastFollowContent { get; set; }

        /// <summary>
        /// 最近跟进日期
        /// </summary>
        public DateTime? LastFollowDate { get; set; }

        /// <summary>
        /// 跟进状态
        /// </summary>
        public int? LastFollowType { get; set; }

        /// <summary>
        /// 分配日期
        /// </summary>
        public DateTime? ShareDate { get; set; }
        #endregion
    }
}
