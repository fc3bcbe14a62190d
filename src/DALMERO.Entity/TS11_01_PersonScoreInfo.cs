namespace DALMERO.Entity
{
    /// <summary>
    /// 学生积分明细
    /// </summary>
    public class TS11_01_PersonScoreInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassID { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 积分规则ID（MS11_ScoreSet.TID）
        /// </summary>
        public string ScoreID { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int? score { get; set; }

        /// <summary>
        /// 来源模块（如 homework）
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// 来源记录ID
        /// </summary>
        public string ModuleID { get; set; }
        #endregion
    }
}
