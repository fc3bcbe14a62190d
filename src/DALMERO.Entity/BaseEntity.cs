using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 实体基类：WSchool 各表共有的前导列
    /// </summary>
    public abstract class BaseEntity
    {
        #region 属性
        /// <summary>
        /// 主键
        /// </summary>
        public Guid? TID { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        public string SchoolID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDateTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreatePersonID { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime? LastUpdateDateTime { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        public string LastUpdatePersonID { get; set; }

        /// <summary>
        /// 删除标志（0 正常，1 已删除）
        /// </summary>
        public int? IsDelete { get; set; }
        #endregion
    }
}
