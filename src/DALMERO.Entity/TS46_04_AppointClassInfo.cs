using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 试听约课
    /// </summary>
    public class TS46_04_AppointClassInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 约课单号
        /// </summary>
        public string AppointNo { get; set; }

        /// <summary>
        /// 咨询ID
        /// </summary>
        public string ConsultID { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public int? ClassID { get; set; }

        /// <summary>
        /// 试听日期
        /// </summary>
        public DateTime? AppointDate { get; set; }

        /// <summary>
        /// 是否已试听
        /// </summary>
        public int? IsAttend { get; set; }
        #endregion
    }
}
