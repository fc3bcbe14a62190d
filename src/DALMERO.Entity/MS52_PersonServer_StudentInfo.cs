namespace DALMERO.Entity
{
    /// <summary>
    /// 班主任服务的待分配提醒
    /// </summary>
    public class MS52_PersonServer_StudentInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 设置提醒的人员
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 关联记录ID（续费、增报、介绍、点名记录）
        /// </summary>
        public string RelationID { get; set; }

        /// <summary>
        /// 续费待分配
        /// </summary>
        public int? IsRemindContinue { get; set; }

        /// <summary>
        /// 增报待分配
        /// </summary>
        public int? IsRemindAdd { get; set; }

        /// <summary>
        /// 点名待分配
        /// </summary>
        public int? IsRemindNaming { get; set; }
        #endregion
    }
}
