namespace DALMERO.Entity
{
    /// <summary>
    /// 系统菜单
    /// </summary>
    public class SMS01_SystemMenuInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName { get; set; }

        /// <summary>
        /// 菜单地址
        /// </summary>
        public string MenuUrl { get; set; }

        /// <summary>
        /// 图标地址
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 图标样式
        /// </summary>
        public string SpeClass { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// 上级菜单ID
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 层级（1 为菜单组）
        /// </summary>
        public int? Level { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        #endregion
    }
}
