namespace DALMERO.Entity
{
    /// <summary>
    /// 学生服务日志图片
    /// </summary>
    public class TS51_01_StudentServerLog_ImgInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 日志ID
        /// </summary>
        public string LogID { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImgUrl { get; set; }
        #endregion
    }
}
