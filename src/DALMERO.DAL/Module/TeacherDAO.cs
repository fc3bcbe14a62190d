/*
 * Provides summary figures and follow-up lists for each ClassPA in the current school, and stores
 * reminder flags for those lists. Three of the four list queries build a derived table aliased t
 * and left-join MS52_PersonServer_Student through RemindJoin, so each row carries its reminder
 * flag. ExecutePage then orders and pages that table. SaveRemind writes the same flags back,
 * matching on RelationID, which holds the record ID that each list exposes as TID. Every query
 * binds @SchoolID from the current user.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 班主任（PA）服务统计 DAO（当前学校）
    /// </summary>
    public class TeacherDAO : BaseDAO
    {
        public TeacherDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 续费需跟进的剩余课次上限
        /// </summary>
        private const int ContinueSurplusNum = 4;

        /// <summary>
        /// 关联记录的待分配提醒（别名 r）
        /// </summary>
        private static string RemindJoin(string pRelationID)
        {
            // Because this is a left join, records that have no reminder row still appear. The
            // lists wrap the flag in isnull(...,0), so those records read as not reminded.
            // pRelationID is spliced in as raw SQL, and this file passes only column expressions
            // such as m.MemberID.
            return " left join MS52_PersonServer_Student r on r.RelationID=" + pRelationID + " and r.SchoolID=@SchoolID and r.IsDelete=0";
        }

        #region 汇总
        /// <summary>
        /// 每个班主任负责的班级数与授课教师数
        /// </summary>
        public DataSet GetClassByPa()
        {
            // count(*) gives the classes per ClassPA, and count(distinct p.TeacherID) ignores
            // repeats and nulls. For example, three classes taught by two teachers give ClassNum 3
            // and TeacherNum 2. Classes with no ClassPA are left out.
            return ExecuteDataSet("select p.ClassPA as PersonID," + StudentInfoDAO.PersonName("p.ClassPA") + @" as PersonName
                    ,count(*) as ClassNum,count(distinct p.TeacherID) as TeacherNum
                from WX.dbo.School_Class_Profile p where p.School_ID=@SchoolID and p.IsDelete=0 and p.ClassPA is not null
                group by p.ClassPA order by p.ClassPA", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 各部门（班主任所属部门）期间内的报班人数、人次与金额
        /// </summary>
        /// <param name="pBeginDate">开始日期，可为空</param>
        /// <param name="pEndDate">结束日期（含），可为空</param>
        public DataSet GetSchoolAchieve(string pBeginDate, string pEndDate)
        {
            // A student enrolled in three classes of one department adds 1 to StudentNum and 3 to
            // EnrolNum. The amount uses ClassPrice when ClassAmount is null. The end bound is less
            // than the end date plus one day, so the whole end day is counted. A person linked to
            // two organisations counts in both.
            return ExecuteDataSet(@"select o.TID as OrgID,o.OrgName,count(distinct cs.StudentID) as StudentNum,count(*) as EnrolNum
                    ,isnull(sum(isnull(cs.ClassAmount,cs.ClassPrice)),0) as EnrolAmount
                from SMS07_PersonOrg po
                join SMS05_Organization o on o.TID=po.OrgID and o.IsDelete=0
                join WX.dbo.School_Class_Profile p on p.ClassPA=po.PersonID and p.School_ID=@SchoolID and p.IsDelete=0
                join WX.dbo.School_Class_Student cs on cs.Class_ID=p.Class_ID and cs.IsDelete=0
                where po.SchoolID=@SchoolID and po.IsDelete=0
                    and (@BeginDate='' or cs.CreateDateTime>=@BeginDate) and (@EndDate='' or cs.CreateDateTime<dateadd(day,1,@EndDate))
                group by o.TID,o.OrgName order by o.OrgName", new { CurrentUserInfo.SchoolID, BeginDate = pBeginDate ?? "", EndDate = pEndDate ?? "" });
        }

        /// <summary>
        /// 每个班主任（或记录过服务日志的人员）服务的学生数
        /// </summary>
        public DataSet GetHeadCount()
        {
            // The union merges class-based and log-based (PersonID, StudentID) pairs, so a student
            // reached both ways counts once. The joins to Fenvobex_Student drop pairs whose
            // student is not in that table.
            return ExecuteDataSet("select x.PersonID," + StudentInfoDAO.PersonName("x.PersonID") + @" as PersonName,count(distinct x.StudentID) as HeadCount from (
                    select p.ClassPA as PersonID,cs.StudentID from WX.dbo.School_Class_Profile p
                    join WX.dbo.School_Class_Student cs on cs.Class_ID=p.Class_ID and cs.IsDelete=0
                    join WX.dbo.Fenvobex_Student s on s.StudentID=cs.StudentID
                    where p.School_ID=@SchoolID and p.IsDelete=0 and p.ClassPA is not null
                    union
                    select l.PersonID,l.StudentID from MS51_StudentServerLog l
                    join WX.dbo.Fenvobex_Student s on s.StudentID=l.StudentID
                    where l.SchoolID=@SchoolID and l.IsDelete=0
                ) x group by x.PersonID order by x.PersonID", new { CurrentUserInfo.SchoolID });
        }
        #endregion

        #region 待分配列表
        /// <summary>
        /// 续费：剩余课次不多的在读班级学生（TID 为班级学生记录）
        /// </summary>
        public DataSet GetContinueInfo(int pBegin, int pEnd)
        {
            // SurplusNum is not selected here, so it must come from ClassDAO.MemberColumns. The
            // outer filter keeps students with at most ContinueSurplusNum lessons left: with the
            // limit of 4, a student with 4 left is listed and one with 5 is not. Rows with
            // StudyType 2 are excluded.
            string from = @"(select m.MemberID as TID,s.StudentName,s.UserName,s.Gardian_Tel as ParentPhone,c.ClassName,c.ClassPaName,c.EndDate
                    ,m.BuyNum as ClassNum,m.NamingNum," + ClassDAO.MemberColumns + @",isnull(r.IsRemindContinue,0) as IsRemindContinue
                from (" + ClassDAO.MemberSql + ") m join (" + ClassDAO.ClassSql + @") c on c.ClassID=m.ClassID
                join WX.dbo.Fenvobex_Student s on s.StudentID=m.StudentID" + RemindJoin("m.MemberID") + @"
                where m.StudyType<>2) t where t.SurplusNum<=" + ContinueSurplusNum;
            // Rows are ordered by fewest lessons left, then by class end date. TID is the final
            // tie-breaker, which keeps the page order stable.
            return ExecutePage(from, "t.SurplusNum,t.EndDate,t.TID", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 增报：只在读一个正课班级的学生（TID 为学生ID）
        /// </summary>
        public DataSet GetAddInfo(int pBegin, int pEnd)
        {
            // The subquery counts non-deleted class records and treats a null StudyType as 1. For
            // example, a student with one class of StudyType 2 and one of null counts 1 and is
            // listed.
            string from = @"(select s.StudentID as TID,s.StudentName,s.UserName,s.Gardian_Tel as ParentPhone,isnull(r.IsRemindAdd,0) as IsRemindAdd
                    ,(select count(*) from WX.dbo.School_Class_Student x where x.StudentID=s.StudentID and x.IsDelete=0 and isnull(x.StudyType,1)<>2) as ClassCount
                from WX.dbo.Fenvobex_Student s" + RemindJoin("s.StudentID") + @"
                where s.ClientId=@SchoolID) t where t.ClassCount=1";
            // Students are paged in UserName order.
            return ExecutePage(from, "t.UserName", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 介绍：由其他学生推荐来的学生（TID 为学生ID）
        /// </summary>
        public DataSet GetIntroduceInfo(int pBegin, int pEnd)
        {
            // The inner join to the recommending student drops students whose RecommendStudentID
            // is null or matches no student row. This list carries no reminder flag.
            string from = @"(select s.StudentID as TID,s.StudentName,s.UserName,s.CreateTime,rs.StudentID as RecommendStudentID,rs.StudentName as RecommendPersonName
                from WX.dbo.Fenvobex_Student s join WX.dbo.Fenvobex_Student rs on rs.StudentID=s.RecommendStudentID
                where s.ClientId=@SchoolID) t";
            return ExecutePage(from, "t.CreateTime desc,t.TID", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 点名：缺勤记录（TID 为点名记录）
        /// </summary>
        public DataSet GetNamingInfo(int pBegin, int pEnd)
        {
            // Only naming rows with IsAttend=0 are listed, and the reminder is keyed on the naming
            // record's own TID.
            string from = @"(select n.TID,s.StudentName,s.UserName,c.ClassName,c.ClassPaName,n.NamingDate,isnull(r.IsRemindNaming,0) as IsRemindNaming
                from WX.dbo.School_Class_Naming n
                join WX.dbo.Fenvobex_Student s on s.StudentID=n.StudentID
                join (" + ClassDAO.ClassSql + ") c on c.ClassID=n.Class_ID" + RemindJoin("n.TID") + @"
                where n.SchoolID=@SchoolID and n.IsDelete=0 and n.IsAttend=0) t";
            return ExecutePage(from, "t.NamingDate desc,t.TID", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }
        #endregion

        #region 提醒
        /// <summary>
        /// 设置关联记录的提醒标志
        /// </summary>
        /// <param name="pColumnName">IsRemindContinue、IsRemindAdd 或 IsRemindNaming，其他不处理</param>
        /// <param name="pWhereString">关联记录的条件，记录ID写作 TID（如 TID in ('..')）</param>
        /// <returns>影响行数</returns>
        public int SaveRemind(string pColumnName, string pWhereString, int pValue, IDbTransaction pTran)
        {
            // The column name is spliced into the SQL, so only the three listed flag names pass.
            // Any other name, or an empty condition, returns 0 without touching the database.
            if (string.IsNullOrEmpty(pWhereString) || (pColumnName != "IsRemindContinue" && pColumnName != "IsRemindAdd" && pColumnName != "IsRemindNaming"))
            {
                return 0;
            }
            // The inner select exposes RelationID under the name TID, so pWhereString can be
            // written in list terms, such as TID in ('..'). The outer filters then restrict the
            // update to this school and to rows that are not deleted. Records with no
            // MS52_PersonServer_Student row are not inserted and add nothing to the returned
            // count.
            return ExecuteNonQuery("update MS52_PersonServer_Student set " + pColumnName + @"=@Value,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID
                where SchoolID=@SchoolID and IsDelete=0
                    and RelationID in (select TID from (select RelationID as TID from MS52_PersonServer_Student) x where " + pWhereString + ")",
                new { Value = pValue, CurrentUserInfo.PersonID, CurrentUserInfo.SchoolID }, pTran);
        }
        #endregion
    }
}
