namespace DALMERO.Entity
{
    /// <summary>
    /// 费用类型
    /// </summary>
    public class MS45_SchoolCostTypeInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 类型ID（学校内编号）
        /// </summary>
        public int? TypeID { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }
        #endregion
    }
}
