namespace DALMERO.Entity
{
    /// <summary>
    /// 组卷计划
    /// </summary>
    public class MS76_ExamPlanInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 计划类型
        /// </summary>
        public string PlanType { get; set; }

        /// <summary>
        /// 教材版本路径（逗号分隔的 ECode）
        /// </summary>
        public string Range { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int? IsEnabled { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public int? IsComplete { get; set; }
        #endregion
    }
}
