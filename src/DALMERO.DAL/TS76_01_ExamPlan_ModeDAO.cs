/*
 * Gives table access to TS76_01_ExamPlan_ModeInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 组卷计划的模式 DAO
    /// </summary>
    public class TS76_01_ExamPlan_ModeDAO : BaseTableDAO<TS76_01_ExamPlan_ModeInfo>
    {
        public TS76_01_ExamPlan_ModeDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
