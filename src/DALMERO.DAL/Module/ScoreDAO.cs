/*
 * Reads the current school's score rules and a student's score history as DataTables. Both queries
 * filter by the SchoolID of the user passed to the constructor and skip rows with IsDelete set,
 * and both turn a null argument into an empty string before binding it.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 积分 DAO（当前学校）
    /// </summary>
    public class ScoreDAO : BaseDAO
    {
        public ScoreDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 积分规则
        /// </summary>
        /// <param name="pType">积分类型（如 homework），空为全部</param>
        public DataTable GetScoreSetInfo(string pType)
        {
            // A null or empty pType binds as '', which makes the @Type='' test true and returns
            // every type. A value such as homework limits the rows to that ScoreType, and rows are
            // ordered by type and then sort.
            return ExecuteDataTable(@"select TID,ScoreType,ScoreName,Score,sort from MS11_ScoreSet
                where SchoolID=@SchoolID and IsDelete=0 and (@Type='' or ScoreType=@Type) order by ScoreType,sort",
                new { CurrentUserInfo.SchoolID, Type = pType ?? "" });
        }

        /// <summary>
        /// 学生的积分记录（最新的在前），含积分规则名称
        /// </summary>
        public DataTable GetCashScoreList(string pStudentID)
        {
            // The left join keeps score rows whose ScoreID has no rule row; ScoreName is null for
            // those rows.
            return ExecuteDataTable(@"select s.TID,s.PersonID,s.ClassID,s.ScoreID,r.ScoreName,s.score,s.ModuleType,s.ModuleID,s.CreateDateTime
                from TS11_01_PersonScore s left join MS11_ScoreSet r on r.TID=s.ScoreID
                where s.SchoolID=@SchoolID and s.IsDelete=0 and s.PersonID=@StudentID order by s.CreateDateTime desc",
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" });
        }
    }
}
