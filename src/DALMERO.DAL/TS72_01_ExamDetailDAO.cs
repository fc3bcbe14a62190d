/*
 * Reads and deletes exam question rows for the current user's school. Both queries take SchoolID
 * from CurrentUserInfo. The delete removes the question row and then its rows in the option, line
 * and word-audio tables. Each of those child tables is reached through a new DAO built with the
 * same CurrentUserInfo, and every step runs in the caller's single transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试卷题目 DAO
    /// </summary>
    public class TS72_01_ExamDetailDAO : BaseTableDAO<TS72_01_ExamDetailInfo>
    {
        public TS72_01_ExamDetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 当前学校引用某题库题目的试卷题目
        /// </summary>
        public List<TS72_01_ExamDetailInfo> QueryByOrgQsID(string pQsTid)
        {
            // The anonymous object's property names, SchoolID and QsID, supply the @SchoolID and
            // @QsID parameters, so renaming them breaks the binding.
            return Query("SchoolID=@SchoolID and OriginalQuestionID=@QsID", new { CurrentUserInfo.SchoolID, QsID = pQsTid }).ToList();
        }

        /// <summary>
        /// 试卷的全部题目
        /// </summary>
        public TS72_01_ExamDetailInfo[] QueryByExamID(string pExamID)
        {
            // "order by sort" is appended to the condition text, so questions come back in their
            // sort order.
            return Query("SchoolID=@SchoolID and ExamID=@ExamID order by sort", new { CurrentUserInfo.SchoolID, ExamID = pExamID });
        }

        /// <summary>
        /// 删除试卷题目及其选项、引导图、单词音频
        /// </summary>
        public void DeleteByDetailID(string pDetailID, IDbTransaction pTran)
        {
            // The question row goes by its TID. Each child table then goes by its DetailID column,
            // all passing the same pDetailID and pTran, so the four deletes commit or roll back
            // together.
            DeleteIn("TID", pDetailID, pTran);
            new TS72_02_ExamDetail_OptionDAO(CurrentUserInfo).DeleteIn("DetailID", pDetailID, pTran);
            new TS72_03_ExamDetail_LineDAO(CurrentUserInfo).DeleteIn("DetailID", pDetailID, pTran);
            new TS72_04_ExamDetail_WordAudioDAO(CurrentUserInfo).DeleteIn("DetailID", pDetailID, pTran);
        }
    }
}
