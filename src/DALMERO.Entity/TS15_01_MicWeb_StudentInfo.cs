namespace DALMERO.Entity
{
    /// <summary>
    /// 微官网学员风采
    /// </summary>
    public class TS15_01_MicWeb_StudentInfo : BaseEntity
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
        /// 标题
        /// </summary>
        public string StyleTitle { get; set; }

        /// <summary>
        /// 照片
        /// </summary>
        public string StylePhoto { get; set; }
        #endregion
    }
}
