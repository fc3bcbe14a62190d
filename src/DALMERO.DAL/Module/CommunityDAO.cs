/*
 * Reads the school's micro-community. A post is a row with an empty ParentID, and replies chain
 * under it through ParentID to any depth. The list and detail queries share NoteColumns and
 * NoteJoins and walk the reply tree with recursive CTEs. Both page with row_number and return the
 * total in a second table. GetOrgNoteID walks upward from a reply to its top post.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 校园微社区 DAO（当前学校）
    /// </summary>
    public class CommunityDAO : BaseDAO
    {
        public CommunityDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 帖子 c 的列：作者、精华/置顶标志、点赞数与关注数（按人计）及当前用户是否点赞、关注
        /// </summary>
        private const string NoteColumns = @"c.TID,c.ParentID,c.PersonID,isnull(u.RealName,s.StudentName) as PersonName,c.Title,c.MainContent
                ,c.IsEssence,c.IsTop,c.IsNew,c.CreateDateTime,c.LastAnswerDateTime
                ,(select count(distinct o.PersonID) from TS31_01_NoteOperation o where o.NoteID=c.TID and o.Type='good' and o.IsDelete=0) as GoodNum
                ,(select count(distinct o.PersonID) from TS31_01_NoteOperation o where o.NoteID=c.TID and o.Type='see' and o.IsDelete=0) as SeeNum
                ,case when exists (select 1 from TS31_01_NoteOperation o where o.NoteID=c.TID and o.Type='good' and o.IsDelete=0 and o.PersonID=@PersonID) then 1 else 0 end as IsGood
                ,case when exists (select 1 from TS31_01_NoteOperation o where o.NoteID=c.TID and o.Type='see' and o.IsDelete=0 and o.PersonID=@PersonID) then 1 else 0 end as IsSee";

        /// <summary>
        /// 作者：教职工或学生
        /// </summary>
        private const string NoteJoins = @" left join MS07_CMSPersonInfo u on u.TID=c.PersonID left join WX.dbo.Fenvobex_Student s on s.StudentID=c.PersonID";

        /// <summary>
        /// 帖子列表：标题、内容或作者包含查询文字的帖子，置顶在前，再按最后回复（或发帖）时间倒序；附回复数（含回复的回复）
        /// </summary>
        /// <returns>Tables[0] 为第 (begin, end] 条，Tables[1] 为总数</returns>
        public DataSet GetCommunityList(string pQuery, int pBegin, int pEnd)
        {
            // Filters top-level posts only. An empty query matches every post. The author search
            // uses the staff name, or the student name when there is no staff row. % or _ in the
            // query act as LIKE wildcards.
            string from = @" from MS31_SchoolCommunity c" + NoteJoins + @"
                where c.SchoolID=@SchoolID and c.IsDelete=0 and isnull(c.ParentID,'')=''
                and (@Query='' or c.Title like '%' + @Query + '%' or c.MainContent like '%' + @Query + '%' or isnull(u.RealName,s.StudentName) like '%' + @Query + '%')";
            // tree pairs every top-level post with itself and with each non-deleted descendant. A
            // deleted reply ends the walk, so its own replies are not counted. ReplyNum subtracts
            // the post itself: a post with two replies and one reply-to-a-reply has four tree
            // rows, so ReplyNum is 3. Begin 0 with End 10 returns rows 1–10.
            string sql = @"with tree(RootID,TID) as (
                    select TID,TID from MS31_SchoolCommunity where SchoolID=@SchoolID and IsDelete=0 and isnull(ParentID,'')=''
                    union all
                    select t.RootID,r.TID from tree t join MS31_SchoolCommunity r on r.ParentID=t.TID where r.IsDelete=0)
                select * from (
                    select row_number() over (order by isnull(c.IsTop,0) desc,isnull(c.LastAnswerDateTime,c.CreateDateTime) desc) as __rn," + NoteColumns + @"
                        ,(select count(*)-1 from tree t where t.RootID=c.TID) as ReplyNum" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from;
            // A null query is sent as empty and matches everything.
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, Query = pQuery ?? "", Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 对话页：帖子及其全部回复（含回复的回复），帖子在前，回复按时间先后
        /// </summary>
        /// <returns>Tables[0] 为第 (begin, end] 条，Tables[1] 为总数</returns>
        public DataSet GetCommunityDetail(string pTID, int pBegin, int pEnd)
        {
            // The CTE text is repeated before the count, because a CTE covers only the one
            // statement after it. If the root is missing, deleted, or in another school, the page
            // is empty and the count is 0.
            string tree = @"with tree(TID) as (
                    select TID from MS31_SchoolCommunity where TID=@TID and SchoolID=@SchoolID and IsDelete=0
                    union all
                    select r.TID from tree t join MS31_SchoolCommunity r on r.ParentID=t.TID where r.IsDelete=0)
                ";
            // The root gets sort key 0, so it is always row 1. Replies follow oldest first.
            string sql = tree + @"select * from (
                    select row_number() over (order by case when c.TID=@TID then 0 else 1 end,c.CreateDateTime) as __rn," + NoteColumns + @"
                    from tree t join MS31_SchoolCommunity c on c.TID=t.TID" + NoteJoins + @") p
                where __rn>@Begin and __rn<=@End order by __rn;
                " + tree + "select count(*) from tree";
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, TID = pTID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 沿 ParentID 向上找到帖子（顶端）的ID，找不到时为空
        /// </summary>
        public string GetOrgNoteID(string pParentID)
        {
            // Walks upward from pParentID without any IsDelete or school filter. If pParentID is
            // already a top post, its own TID comes back.
            DataTable table = ExecuteDataTable(@"with up(TID,ParentID) as (
                    select TID,ParentID from MS31_SchoolCommunity where TID=@ParentID
                    union all
                    select c.TID,c.ParentID from up u join MS31_SchoolCommunity c on c.TID=u.ParentID)
                select TID from up where isnull(ParentID,'')=''", new { ParentID = pParentID });
            // Returns an empty string when the upward chain never reaches a row with an empty
            // ParentID.
            return table.Rows.Count > 0 ? table.Rows[0][0].ToString() : "";
        }
    }
}
