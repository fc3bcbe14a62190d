namespace DALMERO.Entity
{
    /// <summary>
    /// CMS 班级学生
    /// </summary>
    public class MS96_CmsClass_StudentInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 学生ID（MS97_CmsStudent.TID）
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 班级ID（MS95_CmsClass.TID）
        /// </summary>
        public string CwClassID { get; set; }

        /// <summary>
        /// 0 只有学习权限，1 有控制权限
        /// </summary>
        public int? IsBinding { get; set; }
        #endregion
    }
}
