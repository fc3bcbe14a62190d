/*
 * Clears one exam's earlier answers within a practice log. It flags the linked choice and spoken
 * answer rows with IsDelete=1 in one SQL batch, then deletes the exam's log rows, all inside the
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
    /// 做题记录中的一张试卷 DAO
    /// </summary>
    public class TS75_01_ExamDetailLogDAO : BaseTableDAO<TS75_01_ExamDetailLogInfo>
    {
        public TS75_01_ExamDetailLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除做题记录中该试卷以前的作答（连同其选择题与口语作答）
        /// </summary>
        public void DeleteByLogID(string pLogID, string pExamID, IDbTransaction pTran)
        {
            var args = new Dictionary<string, object> { { "LogID", pLogID }, { "ExamID", pExamID } };
            // The subquery picks the live TS75_01_ExamDetailLog rows of this log and exam; their
            // TIDs are the DetailIDs of the child answers.
            string details = "DetailID in (select TID from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@LogID and ExamID=@ExamID)";
            ExecuteNonQuery("update TS75_02_SelectDetailLog set IsDelete=1 where IsDelete=0 and " + details
                + " update TS75_03_TalkDetailLog set IsDelete=1 where IsDelete=0 and " + details, args, pTran);
            // This must come after the batch, because the subquery reads the very rows this call
            // acts on. Run it first and the child updates could match nothing.
            DeleteWhere("LogID=@LogID and ExamID=@ExamID", args, pTran);
        }
    }
}
