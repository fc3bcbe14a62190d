namespace DALMERO.Entity
{
    /// <summary>
    /// 学生服务日志附件
    /// </summary>
    public class TS51_02_StudentServerLog_FilesInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 日志ID
        /// </summary>
        public string LogID { get; set; }

        /// <summary>
        /// 附件地址
        /// </summary>
        public string FilesUrl { get; set; }
        #endregion
    }
}
