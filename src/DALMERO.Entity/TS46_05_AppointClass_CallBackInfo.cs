namespace DALMERO.Entity
{
    /// <summary>
    /// 试听回访
    /// </summary>
    public class TS46_05_AppointClass_CallBackInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 约课ID
        /// </summary>
        public string AppointID { get; set; }

        /// <summary>
        /// 回访内容
        /// </summary>
        public string Content { get; set; }
        #endregion
    }
}
