namespace DALMERO.Entity
{
    /// <summary>
    /// 微官网课程
    /// </summary>
    public class TS15_02_MicWeb_CourseInfo : BaseEntity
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
        /// 课程名称
        /// </summary>
        public string CourseName { get; set; }

        /// <summary>
        /// 课程目标
        /// </summary>
        public string CourseTarget { get; set; }

        /// <summary>
        /// 课程说明
        /// </summary>
        public string CourseRemark { get; set; }

        /// <summary>
        /// 课程图片
        /// </summary>
        public string CoursePicture { get; set; }

        /// <summary>
        /// 状态（0 不在官网显示）
        /// </summary>
        public string CourseStatus { get; set; }

        /// <summary>
        /// 视频地址
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// 视频标题
        /// </summary>
        public string VideoTitle { get; set; }

        /// <summary>
        /// 视频封面
        /// </summary>
        public string VideoFrontImgUrl { get; set; }

        /// <summary>
        /// 视频文件名
        /// </summary>
        public string VideoName { get; set; }

        /// <summary>
        /// 是否链接
        /// </summary>
        public int? IsLink { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkUrl { get; set; }
        #endregion
    }
}
