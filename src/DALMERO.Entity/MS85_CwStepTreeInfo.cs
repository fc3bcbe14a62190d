namespace DALMERO.Entity
{
    /// <summary>
    /// 课件云阶梯树节点
    /// </summary>
    public class MS85_CwStepTreeInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 上级节点，顶级为空
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string FstName { get; set; }

        /// <summary>
        /// 副名称
        /// </summary>
        public string SecName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImgUrl { get; set; }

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

        /// <summary>
        /// 是否已建课件包
        /// </summary>
        public int? IsCreateRoom { get; set; }
        #endregion
    }
}
