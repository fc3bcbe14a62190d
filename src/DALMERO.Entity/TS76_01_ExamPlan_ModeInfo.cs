namespace DALMERO.Entity
{
    /// <summary>
    /// 组卷计划的模式
    /// </summary>
    public class TS76_01_ExamPlan_ModeInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 计划ID（MS76_ExamPlan.TID）
        /// </summary>
        public string PlanID { get; set; }

        /// <summary>
        /// 模式类型ID
        /// </summary>
        public string ModeID { get; set; }

        /// <summary>
        /// 模式序号（0..3）
        /// </summary>
        public string TypeID { get; set; }

        /// <summary>
        /// 模式名称
        /// </summary>
        public string ModeName { get; set; }

        /// <summary>
        /// 同步生成的试卷ID
        /// </summary>
        public string ExamID { get; set; }

        /// <summary>
        /// 同步生成的试卷编码
        /// </summary>
        public string ExamCode { get; set; }
        #endregion
    }
}
