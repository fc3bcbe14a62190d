namespace DALMERO.Entity
{
    /// <summary>
    /// 计划模式选取的题目
    /// </summary>
    public class TS76_03_PlanDetail_QsInfoInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 计划模式ID（TS76_01_ExamPlan_Mode.TID）
        /// </summary>
        public string ModeID { get; set; }

        /// <summary>
        /// 题型ID
        /// </summary>
        public string QsMode { get; set; }

        /// <summary>
        /// 题目ID（MS71_QuestionsBank.TID）
        /// </summary>
        public string QsID { get; set; }
        #endregion
    }
}
