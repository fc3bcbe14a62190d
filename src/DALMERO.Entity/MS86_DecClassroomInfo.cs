namespace DALMERO.Entity
{
    /// <summary>
    /// 课件包（节点下的课堂）
    /// </summary>
    public class MS86_DecClassroomInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 所属节点（MS85_CwStepTree.TID）
        /// </summary>
        public string TreeID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 面板类型（Common / AI）
        /// </summary>
        public string PannelType { get; set; }

        /// <summary>
        /// 课件类型
        /// </summary>
        public string CwType { get; set; }

        /// <summary>
        /// 课件模型（MS84_CwModel.TID）
        /// </summary>
        public string CwModelID { get; set; }

        /// <summary>
        /// 复制时模型的发布版本号
        /// </summary>
        public string CwModelEdNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public int? IsLock { get; set; }
        #endregion
    }
}
