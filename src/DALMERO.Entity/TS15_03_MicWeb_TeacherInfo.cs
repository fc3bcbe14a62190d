namespace DALMERO.Entity
{
    /// <summary>
    /// 微官网教师
    /// </summary>
    public class TS15_03_MicWeb_TeacherInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 微官网ID
        /// </summary>
        public string MicID { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherID { get; set; }

        /// <summary>
        /// 专业
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// 照片
        /// </summary>
        public string Pic_Url { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 教学特点
        /// </summary>
        public string TeachingCharacteristics { get; set; }

        /// <summary>
        /// 是否在官网显示（1 显示）
        /// </summary>
        public int? IsShow { get; set; }
        #endregion
    }
}
