namespace DALMERO.Entity
{
    /// <summary>
    /// CMS 班级
    /// </summary>
    public class MS95_CmsClassInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 老师
        /// </summary>
        public string TeacherName { get; set; }

        /// <summary>
        /// 绑定的课件包（MS85_CwStepTree.TID）
        /// </summary>
        public string CwRoomID { get; set; }

        /// <summary>
        /// 班级图片
        /// </summary>
        public string ClassImgUrl { get; set; }

        /// <summary>
        /// 作业试卷ID
        /// </summary>
        public string HwTestID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
