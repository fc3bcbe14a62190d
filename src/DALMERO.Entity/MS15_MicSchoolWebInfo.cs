namespace DALMERO.Entity
{
    /// <summary>
    /// 微官网
    /// </summary>
    public class MS15_MicSchoolWebInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// 横幅标题
        /// </summary>
        public string BannerTitle { get; set; }

        /// <summary>
        /// 横幅副标题
        /// </summary>
        public string BannerSubtitle { get; set; }

        /// <summary>
        /// 学校名称
        /// </summary>
        public string SchoolName { get; set; }

        /// <summary>
        /// 标志
        /// </summary>
        public string LogoUrl { get; set; }

        /// <summary>
        /// 二维码
        /// </summary>
        public string QrCodeUrl { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactPerson { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// 是否显示联系人
        /// </summary>
        public string ShowContactPerson { get; set; }

        /// <summary>
        /// 省（地区字典ID）
        /// </summary>
        public string Province { get; set; }

        /// <summary>
        /// 市（地区字典ID）
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 区（地区字典ID）
        /// </summary>
        public string District { get; set; }

        /// <summary>
        /// 详细地址
        /// </summary>
        public string DetailAddress { get; set; }

        /// <summary>
        /// 图片1
        /// </summary>
        public string Pic1 { get; set; }

        /// <summary>
        /// 图片2
        /// </summary>
        public string Pic2 { get; set; }

        /// <summary>
        /// 图片3
        /// </summary>
        public string Pic3 { get; set; }

        /// <summary>
        /// 图片4
        /// </summary>
        public string Pic4 { get; set; }

        /// <summary>
        /// 学校介绍
        /// </summary>
        public string SchoolIntroduce { get; set; }

        /// <summary>
        /// 师资介绍
        /// </summary>
        public string TeacherIntroduce { get; set; }

        /// <summary>
        /// 课程介绍
        /// </summary>
        public string CourseIntroduce { get; set; }

        /// <summary>
        /// 学员介绍
        /// </summary>
        public string StudentIntroduce { get; set; }

        /// <summary>
        /// 特色
        /// </summary>
        public string Feature { get; set; }
        #endregion
    }
}
