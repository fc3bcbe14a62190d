namespace DALMERO.Entity
{
    /// <summary>
    /// 闯关游戏（冬季年兽）闯关记录
    /// </summary>
    public class MS35_ActivityWinter_nianInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 活动类型
        /// </summary>
        public int? AType { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public int? Level { get; set; }

        /// <summary>
        /// 关卡（每级 3 关）
        /// </summary>
        public int? ClassNo { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { get; set; }
        #endregion
    }
}
