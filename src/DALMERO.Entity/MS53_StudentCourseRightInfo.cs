using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 学生课程权限
    /// </summary>
    public class MS53_StudentCourseRightInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 课程系列ID
        /// </summary>
        public string SeriesID { get; set; }

        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 来源记录ID（如在线订单）
        /// </summary>
        public string ModuleID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
