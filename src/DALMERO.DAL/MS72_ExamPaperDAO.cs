/*
 * Adds a delete for an exam paper that first removes its exam details, then soft-deletes the paper
 * row in MS72_ExamPaper.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试卷 DAO
    /// </summary>
    public class MS72_ExamPaperDAO : BaseTableDAO<MS72_ExamPaperInfo>
    {
        public MS72_ExamPaperDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除试卷及其题目
        /// </summary>
        public void DeleteByExamID(string pExamID, IDbTransaction pTran)
        {
            TS72_01_ExamDetailDAO detailDAO = new TS72_01_ExamDetailDAO(CurrentUserInfo);
            // Details are loaded by exam ID and deleted one at a time before the paper row itself.
            foreach (TS72_01_ExamDetailInfo detail in detailDAO.QueryByExamID(pExamID))
            {
                detailDAO.DeleteByDetailID(detail.TID.ToString(), pTran);
            }
            DeleteIn("TID", pExamID, pTran);
        }
    }
}
