namespace DALMERO.Entity
{
    /// <summary>
    /// 计划模式的题型配额
    /// </summary>
    public class TS76_02_ExamPlan_DetailInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 计划模式ID（TS76_01_ExamPlan_Mode.TID）
        /// </summary>
        public string ModeID { get; set; }

        /// <summary>
        /// 题型ID（MS74_QuestionMode.TID）
        /// </summary>
        public string QsTypeID { get; set; }

        /// <summary>
        /// 计划题数
        /// </summary>
        public int? PlanNum { get; set; }

        /// <summary>
        /// 已添加题数
        /// </summary>
        public int? AddNum { get; set; }
        #endregion
    }
}
