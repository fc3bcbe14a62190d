/*
 * Counts and lists notices for the current user: unread ones scoped to the user's school or to all
 * schools, and a paged list of system notices. A notice is unread when there is no undeleted read
 * record for the current PersonID; SchoolID and PersonID come from CurrentUserInfo.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 系统通知 DAO
    /// </summary>
    public class NoticeDAO : BaseDAO
    {
        public NoticeDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 未查看的通知（NoticeManageAH）
        /// <summary>
        /// 发给当前学校（或各校）且当前用户未查看的通知 n
        /// </summary>
        private const string UnSeeWhere = @" from MS32_Notice n where n.IsDelete=0 and (n.SchoolID=@SchoolID or isnull(n.SchoolID,'')='')
                and not exists (select 1 from TS32_01_NoticeRead r where r.NoteID=n.TID and r.PersonID=@PersonID and r.IsDelete=0)";

        /// <summary>
        /// 各类型未查看的通知数（Type, UnSeeNum）
        /// </summary>
        public DataTable GetUnSee()
        {
            // Types with no unread notice are left out rather than shown with zero.
            return ExecuteDataTable("select n.Type,count(*) as UnSeeNum" + UnSeeWhere + " group by n.Type order by n.Type",
                new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 各类型最新的一条未查看的通知
        /// </summary>
        public DataTable GetNewestUnSee()
        {
            // row_number restarts for each Type with the newest first, so __rn=1 keeps one notice
            // per type; when two share the same CreateDateTime, which one is kept is not fixed.
            return ExecuteDataTable(@"select TID,Type,Title,Content,CreateDateTime from (
                    select row_number() over (partition by n.Type order by n.CreateDateTime desc) as __rn,n.*" + UnSeeWhere + @") p
                where __rn=1 order by CreateDateTime desc", new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID });
        }
        #endregion

        #region 系统公告
        /// <summary>
        /// 系统公告（发给所有学校的与发给本校的），新的在前：Tables[0] 第 (begin, end] 条，Tables[1] 总数
        /// </summary>
        public DataSet GetSystemNotice(int pBegin, int pEnd)
        {
            // Here only a null SchoolID counts as every school, while UnSeeWhere also accepts an
            // empty one.
            string from = " from MS32_Notice n where n.IsDelete=0 and (n.SchoolID is null or n.SchoolID=@SchoolID)";
            // Begin 0 and End 10 return rows 1 to 10. The count uses the same filter, so it covers
            // the whole list.
            return ExecuteDataSet(@"select TID,Title,Content,CreateDateTime from (
                    select row_number() over (order by n.CreateDateTime desc) as __rn,n.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }
        #endregion
    }
}
