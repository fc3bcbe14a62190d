/*
 * Adds plan-level SQL to the generic DAO for MS76_ExamPlan: a cascading soft delete across the
 * plan's mode, quota and chosen-question tables, and two ways to set IsComplete. Each statement
 * filters on the current school's SchoolID and runs with the caller's transaction.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 组卷计划 DAO
    /// </summary>
    public class MS76_ExamPlanDAO : BaseTableDAO<MS76_ExamPlanInfo>
    {
        public MS76_ExamPlanDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除计划及其模式、题型配额与选题
        /// </summary>
        /// <param name="pPlanID">计划ID</param>
        public void DeleteByExamID(string pPlanID, IDbTransaction pTran)
        {
            // Four updates run as one command; unlike DeleteWhere, they set only IsDelete and
            // leave the update stamps untouched.
            ExecuteNonQuery(@"update TS76_02_ExamPlan_Detail set IsDelete=1 where ModeID in (select TID from TS76_01_ExamPlan_Mode where PlanID=@PlanID and SchoolID=@SchoolID)
                update TS76_03_PlanDetail_QsInfo set IsDelete=1 where ModeID in (select TID from TS76_01_ExamPlan_Mode where PlanID=@PlanID and SchoolID=@SchoolID)
                update TS76_01_ExamPlan_Mode set IsDelete=1 where PlanID=@PlanID and SchoolID=@SchoolID
                update MS76_ExamPlan set IsDelete=1 where TID=@PlanID and SchoolID=@SchoolID",
                new { PlanID = pPlanID, CurrentUserInfo.SchoolID }, pTran);
        }

        /// <summary>
        /// 模式同步试卷后更新其计划的完成标志：全部模式都已生成试卷时为完成
        /// </summary>
        public void ChangeIsCompleteByModeDetailID(string pModeDetailID, IDbTransaction pTran)
        {
            // Finds the plan that owns the given mode. E.g. mode A with an ExamID and mode B
            // without one give 0; once B gets an ExamID, the plan gets 1. A null ExamID and an
            // empty one count alike.
            ExecuteNonQuery(@"update MS76_ExamPlan set IsComplete=case when exists(select 1 from TS76_01_ExamPlan_Mode m
                    where m.PlanID=MS76_ExamPlan.TID and m.IsDelete=0 and isnull(m.ExamID,'')='') then 0 else 1 end
                where TID in (select PlanID from TS76_01_ExamPlan_Mode where TID=@ModeID and SchoolID=@SchoolID)",
                new { ModeID = pModeDetailID, CurrentUserInfo.SchoolID }, pTran);
        }

        /// <summary>
        /// 标记计划为完成
        /// </summary>
        public void ChangeIsCompleteByPlanID(string pPlanID, IDbTransaction pTran)
        {
            // Sets 1 without checking the plan's modes.
            ExecuteNonQuery("update MS76_ExamPlan set IsComplete=1 where TID=@PlanID and SchoolID=@SchoolID and IsDelete=0",
                new { PlanID = pPlanID, CurrentUserInfo.SchoolID }, pTran);
        }
    }
}
