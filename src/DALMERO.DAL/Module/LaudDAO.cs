/*
 * Records and queries likes, and writes student score records for homework.
 * GetClassAndScoreByRecord gathers what a score award needs: the student, school, class and
 * matching score rule. It returns the rule only while it has not yet been applied to that record,
 * along with the like count so far. SaveOldScore then inserts a score row inside the caller's
 * transaction, and skips zero scores.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 点赞与积分 DAO
    /// </summary>
    public class LaudDAO : BaseDAO
    {
        public LaudDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 点赞（LaudsManageAH）
        /// <summary>
        /// 记录的点赞数（LaudNum）及该人员是否点过赞（IsLaud 1/0）
        /// </summary>
        public DataTable GetRecordLaudNum(string pRecordID, string pRType, string pPersonID)
        {
            // Both values come from one row: LaudNum counts active likes on the record and type,
            // and IsLaud is 1 only if one of them belongs to the person. A null person is passed
            // as an empty string, so the check still runs and normally gives 0.
            return ExecuteDataTable(@"select (select count(*) from MS33_DoLaud where RecordID=@RecordID and RType=@RType and IsDelete=0) as LaudNum
                ,case when exists (select 1 from MS33_DoLaud where RecordID=@RecordID and RType=@RType and IsDelete=0 and PersonID=@PersonID) then 1 else 0 end as IsLaud",
                new { RecordID = pRecordID, RType = pRType, PersonID = pPersonID ?? "" });
        }

        /// <summary>
        /// 被点赞（或分享）的作业（MS75_StudentExamingLog）的学生、学校、班级（不在班级时为 -1）及该校名为 pScoreName 的作业积分规则；
        /// 学校没有该规则、或该作业已按该规则记过积分（ModuleID 为作业）时 Tables[0] 为空。Tables[1] 为此前的点赞数
        /// </summary>
        public DataSet GetClassAndScoreByRecord(string pRecordID, string pRType, string pScoreName = "作业被点赞")
        {
            // The inner join drops the row when the school has no active rule named pScoreName.
            // The not-exists check drops it once a person score links that rule to this record. An
            // empty Tables[0] therefore means no award is due. The class is the lowest active
            // Class_ID, or '-1' if there is none. Tables[1] is always one count row, even when
            // Tables[0] is empty.
            return ExecuteDataSet(@"select isnull(cast((select min(cs.Class_ID) from WX.dbo.School_Class_Student cs
                        where cs.StudentID=l.StudentID and cs.IsDelete=0) as nvarchar(20)),'-1') as ClassID
                    ,l.SchoolID,l.StudentID,s.TID as ScoreID,s.Score
                from MS75_StudentExamingLog l
                join MS11_ScoreSet s on s.SchoolID=l.SchoolID and s.IsDelete=0 and s.ScoreType='homework' and s.ScoreName=@ScoreName
                where l.TID=@RecordID and l.IsDelete=0
                    and not exists (select 1 from TS11_01_PersonScore ps where ps.ScoreID=s.TID and ps.ModuleID=l.TID and ps.IsDelete=0)
                select count(*) from MS33_DoLaud where RecordID=@RecordID and RType=@RType and IsDelete=0",
                new { RecordID = pRecordID, RType = pRType, ScoreName = pScoreName });
        }
        #endregion

        #region 旧积分（作业积分、点赞积分）
        /// <summary>
        /// 给学生记旧积分（无备注）
        /// </summary>
        public void SaveOldScore(string pStudentID, int pScore, string pClassID, IDbTransaction pTran)
        {
            // Passes a null remark, so the inserted row's Remark is null.
            SaveOldScore(pStudentID, pScore, pClassID, null, pTran);
        }

        /// <summary>
        /// 给学生记旧积分：当前学校、学生所在班级的一条积分记录（0 分不记）
        /// </summary>
        public void SaveOldScore(string pStudentID, int pScore, string pClassID, string pRemark, IDbTransaction pTran)
        {
            // A zero score writes no row, so callers can pass a computed score without checking it
            // first.
            if (pScore == 0)
            {
                return;
            }
            // SchoolID comes from the current user, not from the student or record, and the row id
            // and time are produced in SQL. The insert joins pTran, so it commits or rolls back
            // with the caller's other writes.
            ExecuteNonQuery(@"insert into Student_Score_Record(TID,SchoolID,StudentID,ClassID,Score,Remark,CreateTime)
                values(newid(),@SchoolID,@StudentID,@ClassID,@Score,@Remark,getdate())",
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID, ClassID = pClassID, Score = pScore, Remark = pRemark }, pTran);
        }
        #endregion
    }
}
