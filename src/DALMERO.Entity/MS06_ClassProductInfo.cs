using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 班级产品（套餐中的一个班级）
    /// </summary>
    public class MS06_ClassProductInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 产品（套餐）编号，同一套餐的各行相同
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// 产品（套餐）名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? BeginDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public int? ClassID { get; set; }

        /// <summary>
        /// 套餐内该班级的课次
        /// </summary>
        public int? ClassNum { get; set; }

        /// <summary>
        /// 套餐内该班级的价格
        /// </summary>
        public decimal? ClassPrice { get; set; }

        /// <summary>
        /// 是否套餐（1 是）
        /// </summary>
        public int? IsPackage { get; set; }
        #endregion
    }
}
