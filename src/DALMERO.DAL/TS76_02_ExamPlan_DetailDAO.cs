/*
 * Gives table access to TS76_02_ExamPlan_DetailInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 计划模式的题型配额 DAO
    /// </summary>
    public class TS76_02_ExamPlan_DetailDAO : BaseTableDAO<TS76_02_ExamPlan_DetailInfo>
    {
        public TS76_02_ExamPlan_DetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
