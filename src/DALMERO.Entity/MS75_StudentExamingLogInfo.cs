namespace DALMERO.Entity
{
    /// <summary>
    /// 学生做题记录（一次提交）
    /// </summary>
    public class MS75_StudentExamingLogInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 作业（单元）ID，小测卷为 -1
        /// </summary>
        public string HomeworkID { get; set; }

        /// <summary>
        /// 单元名称
        /// </summary>
        public string CourseUnitName { get; set; }

        /// <summary>
        /// 提交编号
        /// </summary>
        public string SubmitCode { get; set; }

        /// <summary>
        /// 系列ID
        /// </summary>
        public int? SeriesID { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public int? CourseID { get; set; }

        /// <summary>
        /// 单元来源表
        /// </summary>
        public string TableRemark { get; set; }

        /// <summary>
        /// 是否已加积分（0 否，1 是）
        /// </summary>
        public int? IsAddScore { get; set; }
        #endregion
    }
}
