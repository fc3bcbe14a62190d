/*
 * Handles comma-separated lists of question stem IDs: soft-deleting options and extension rows,
 * deleting whole questions together with the exam details that reference them, and toggling
 * IsEnabled. Options are rows of this same table whose ParentID is a stem ID. The writes take the
 * caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 题目 DAO（题干与选项）
    /// </summary>
    public class MS71_QuestionsBankDAO : BaseTableDAO<MS71_QuestionsBankInfo>
    {
        public MS71_QuestionsBankDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除题目的选项、引导图与单词音频（题干保留，随后重新保存）
        /// </summary>
        /// <param name="pTids">逗号分隔的题干ID</param>
        public void DeleteQsOptionsByQsTids(string pTids, IDbTransaction pTran)
        {
            DeleteIn("ParentID", pTids, pTran);
            // Extension rows are matched by ele_ID against the stem IDs themselves.
            new TS71_01_Element_ExtendForLineDAO(CurrentUserInfo).DeleteIn("ele_ID", pTids, pTran);
            new TS71_02_Element_ExtendForWordAudioDAO(CurrentUserInfo).DeleteIn("ele_ID", pTids, pTran);
        }

        /// <summary>
        /// 删除题目及其选项、扩展数据，并删除试卷中引用它的题目
        /// </summary>
        /// <param name="pTids">逗号分隔的题干ID</param>
        public void DeleteQsAndEleByQsTids(string pTids, IDbTransaction pTran)
        {
            DeleteIn("TID", pTids, pTran);
            DeleteQsOptionsByQsTids(pTids, pTran);
            TS72_01_ExamDetailDAO detailDAO = new TS72_01_ExamDetailDAO(CurrentUserInfo);
            // Each ID is trimmed before looking up the exam details that reference it, and those
            // details are then deleted one at a time.
            foreach (string tid in pTids.Split(','))
            {
                foreach (TS72_01_ExamDetailInfo detail in detailDAO.QueryByOrgQsID(tid.Trim()))
                {
                    detailDAO.DeleteByDetailID(detail.TID.ToString(), pTran);
                }
            }
        }

        /// <summary>
        /// 开通或关闭题目：已启用的关闭，其余启用
        /// </summary>
        /// <param name="pTids">逗号分隔的题干ID</param>
        public void ActivationQsInfoByQsTids(string pTids, IDbTransaction pTran)
        {
            var args = new Dictionary<string, object> { { "SchoolID", CurrentUserInfo.SchoolID }, { "Operator", CurrentUserInfo.PersonID } };
            // Flips IsEnabled per row: 1 becomes 0, and 0 or NULL becomes 1. getdate() stamps with
            // the database clock, and soft-deleted questions are left alone.
            ExecuteNonQuery(@"update MS71_QuestionsBank set IsEnabled=case when IsEnabled=1 then 0 else 1 end,
                LastUpdateDateTime=getdate(),LastUpdatePersonID=@Operator
                where SchoolID=@SchoolID and IsDelete=0 and TID in " + InList(pTids, args), args, pTran);
        }
    }
}
