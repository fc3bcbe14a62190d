namespace DALMERO.Entity
{
    /// <summary>
    /// 参与记录的图片
    /// </summary>
    public class TS14_01_InActLog_ImgsInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 参与记录ID
        /// </summary>
        public string LogID { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImgUrl { get; set; }
        #endregion
    }
}
