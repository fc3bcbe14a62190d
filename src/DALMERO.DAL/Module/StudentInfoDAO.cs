/*
 * Builds the SQL for the current school's students and their service logs, and runs it through the
 * BaseDAO helpers. Shared fragments stack up: StudentColumns and StudentFrom form StudentSql,
 * StudentListFrom wraps them with comma-joined class data as alias t, and MemberClassSql combines
 * ClassDAO's member and class queries for one student. Each fragment that reads students filters
 * on @SchoolID, and caller-written conditions follow 'where 1=1'. Paged lists go through
 * ExecutePage, and GetStuList adds a summary table to its page.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 学生信息与学生服务日志 DAO（当前学校）
    /// </summary>
    public class StudentInfoDAO : BaseDAO
    {
        public StudentInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 公用查询
        /// <summary>
        /// 人员姓名：机构联系人或教职工
        /// </summary>
        /// <param name="pPersonID">人员ID的列</param>
        internal static string PersonName(string pPersonID)
        {
            // Produces an expression, not a query: the contact person's name comes first, and the
            // staff name is used when that lookup gives null. pPersonID is pasted in as SQL text,
            // so it must be a column reference such as t.PersonID, and each lookup must find at
            // most one row.
            return "isnull((select cp.RealName from IAS.dbo.Fenvobex_ContactPerson cp where cp.ContactPersonId=" + pPersonID
                + "),(select mp.RealName from MS07_CMSPersonInfo mp where mp.TID=" + pPersonID + "))";
        }

        /// <summary>
        /// 学生 s 在读班级的某列，以逗号连接（班级 cp、课程 co、班主任 pa）
        /// </summary>
        private static string ClassAgg(string pColumn)
        {
            // Correlated on s.StudentID, so the expression works only inside a query that defines
            // alias s; deleted memberships and deleted classes are ignored, and a student in no
            // class gets null.
            return "(select string_agg(" + pColumn + @",',') from WX.dbo.School_Class_Student x
                join WX.dbo.School_Class_Profile cp on cp.Class_ID=x.Class_ID
                left join WX.dbo.School_Course co on co.CourseID=cp.CourseID
                left join IAS.dbo.Fenvobex_ContactPerson pa on pa.ContactPersonId=cp.ClassPA
                where x.StudentID=s.StudentID and x.IsDelete=0 and cp.IsDelete=0)";
        }

        /// <summary>
        /// 学生 s 的周岁：跨过的年数，今年生日未到时减一
        /// </summary>
        internal const string StudentAge = "datediff(year,s.Birthday,getdate())-case when dateadd(year,datediff(year,s.Birthday,getdate()),s.Birthday)>getdate() then 1 else 0 end";

        /// <summary>
        /// 当前学校的学生（别名 s）的列
        /// </summary>
        private const string StudentColumns = @"select s.StudentID,s.UserName,s.Password,s.StudentName,s.Sex,s.Birthday," + StudentAge + @" as Age
                ,s.Gardian_Name,s.Gardian_Tel,s.Gardian2_Name,s.Gardian2_Tel,r.StudentName as RecommendPersonName,s.Photo_Url,s.StudentStatus,s.CreateTime
                ,isnull(sc.Integral,0) as Integral,isnull(b.surplusAmount,0) as AcAmount,case when s.IsEnabled=1 then '正常' else '停用' end as AccountType
                ,case when pr.IsRenew=1 then '是' else '否' end as IsRenewName,pr.LastUpdateDateTime as ThisPayDate,pr.NextPayDate";

        /// <summary>
        /// 学生 s 的账户：余额 b（学生账户流水）、积分 sc（旧积分记录）、学生会员开通记录 pr
        /// </summary>
        private const string StudentAccountJoins = @"
            left join" + StudentOrderDAO.Balances + @" on b.StudentID=s.StudentID and b.__rn=1
            left join (select StudentID,sum(Score) as Integral from WX.dbo.Student_Score_Record where SchoolID=@SchoolID group by StudentID) sc on sc.StudentID=s.StudentID
            left join MS62_Person_Resources pr on pr.PersonID=s.StudentID and pr.PType=N'学生会员' and pr.SchoolID=@SchoolID and pr.IsDelete=0";

        /// <summary>
        /// 学生表 s 及推荐人 r（当前学校）
        /// </summary>
        private const string StudentFrom = @"
            from WX.dbo.Fenvobex_Student s
            left join WX.dbo.Fenvobex_Student r on r.StudentID=s.RecommendStudentID" + StudentAccountJoins + @"
            where s.ClientId=@SchoolID";

        /// <summary>
        /// 当前学校的学生（别名 s）
        /// </summary>
        private const string StudentSql = StudentColumns + StudentFrom;

        /// <summary>
        /// 学生（带在读班级、课程、班主任）列表的 from 部分，别名 t
        /// </summary>
        private static string StudentListFrom(string pWhere)
        {
            // Each of the four ClassAgg calls is a correlated subquery per student, and the whole
            // select becomes derived table t, so pWhere can filter on ClassName, CourseName,
            // ClassPa or Age as well as plain student columns.
            return "(" + StudentColumns + "," + ClassAgg("cp.Class_Name") + " as ClassName," + ClassAgg("co.CourseName") + " as CourseName,"
                + ClassAgg("cp.ClassPA") + " as ClassPa," + ClassAgg("pa.RealName") + " as ClassPaName" + StudentFrom + ") t where 1=1" + pWhere;
        }

        /// <summary>
        /// 学生 @StudentID 的班级（m 班级学生、c 班级，班级表别名 p）
        /// </summary>
        /// <param name="pCond">班级表 p 上的条件</param>
        /// <param name="pWhere">m、c 上的条件</param>
        private static string MemberClassSql(string pCond, string pWhere)
        {
            // The student test is appended to ClassDAO.MemberSql and pCond to ClassDAO.ClassSql,
            // so both extend those queries' where clauses; the newest JoinDate comes first.
            return "select m.MemberID,m.StudyType,m.JoinDate,m.BuyNum,m.ClassAmount,m.NamingNum,m.AttendNum," + ClassDAO.MemberColumns + @",c.*
                from (" + ClassDAO.MemberSql + " and cs.StudentID=@StudentID) m join (" + ClassDAO.ClassSql + pCond + @") c on c.ClassID=m.ClassID
                where 1=1" + pWhere + " order by m.JoinDate desc";
        }
        #endregion

        #region 学生服务日志
        /// <summary>
        /// 服务学生的人员（别名 t）：学生日志的记录人及学生所在班级的班主任
        /// </summary>
        public DataSet GetServerPersonList(string pStudentID, string pWhere)
        {
            // Union, not union all, so a person who both wrote a log and leads one of the
            // student's classes appears once; null class leaders are dropped before the union. A
            // null student ID is sent as an empty string.
            return ExecuteDataSet(@"select t.PersonID," + PersonName("t.PersonID") + @" as PersonName from (
                    select l.PersonID from MS51_StudentServerLog l where l.SchoolID=@SchoolID and l.StudentID=@StudentID and l.IsDelete=0
                    union
                    select cp.ClassPA from WX.dbo.School_Class_Student x join WX.dbo.School_Class_Profile cp on cp.Class_ID=x.Class_ID
                    where x.SchoolID=@SchoolID and x.StudentID=@StudentID and x.IsDelete=0 and cp.IsDelete=0 and cp.ClassPA is not null
                ) t where 1=1" + pWhere + " order by t.PersonID", new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" });
        }

        /// <summary>
        /// 班级及其班主任（班主任别名 p）
        /// </summary>
        public DataSet GetClassPaList(string pWhere)
        {
            // p's columns are not selected, but pWhere may refer to them.
            return ExecuteDataSet(@"select c.ClassID,c.ClassName,c.ClassPA,c.ClassPaName from (" + ClassDAO.ClassSql + @") c
                left join IAS.dbo.Fenvobex_ContactPerson p on p.ContactPersonId=c.ClassPA
                where 1=1" + pWhere + " order by c.ClassID", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学生的服务日志（别名 a，新的在前）：Tables[0] 为第 (begin, end] 条，Tables[1] 图片，Tables[2] 附件，Tables[3] 总数
        /// </summary>
        public DataSet GetServerLog(string pStudentID, string pWhere, int pBegin, int pEnd)
        {
            // This clause is reused four times, so the page, image list, file list and count all
            // cover the same filtered logs; images and files come for every matching log, not just
            // the page.
            string from = " from MS51_StudentServerLog a where a.SchoolID=@SchoolID and a.StudentID=@StudentID and a.IsDelete=0" + pWhere;
            // Rows are numbered newest CreateDateTime first; Begin 0 and End 10 returns the ten
            // newest, each with its name resolved by PersonName.
            string sql = @"select TID,Title,Content,IsImportant,TitleDate,LastUpdateDateTime,PersonID,PersonName from (
                    select row_number() over (order by a.CreateDateTime desc) as __rn,a.TID,a.Title,a.Content,a.IsImportant,a.CreateDateTime as TitleDate
                        ,a.LastUpdateDateTime,a.PersonID," + PersonName("a.PersonID") + " as PersonName" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select i.TID,i.LogID,i.ImgUrl from TS51_01_StudentServerLog_Img i where i.IsDelete=0 and i.LogID in (select a.TID" + from + @")
                select f.TID,f.LogID,f.FilesUrl from TS51_02_StudentServerLog_Files f where f.IsDelete=0 and f.LogID in (select a.TID" + from + @")
                select count(*)" + from;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "", Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 一条服务日志：Tables[0] 日志，Tables[1] 图片，Tables[2] 附件
        /// </summary>
        public DataSet GetServerLogDetail(string pLogID)
        {
            // The log is limited to the current school, but images and files are matched by LogID
            // alone.
            return ExecuteDataSet(@"select TID,Title,Content,IsImportant from MS51_StudentServerLog where TID=@LogID and SchoolID=@SchoolID and IsDelete=0
                select TID,LogID,ImgUrl from TS51_01_StudentServerLog_Img where LogID=@LogID and IsDelete=0
                select TID,LogID,FilesUrl from TS51_02_StudentServerLog_Files where LogID=@LogID and IsDelete=0", new { CurrentUserInfo.SchoolID, LogID = pLogID ?? "" });
        }
        #endregion

        #region 学生管理
        /// <summary>
        /// 续班池：每个在读（非试听）的班级学生一行，别名 t；Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pEveryWhere">t 上的条件</param>
        /// <param name="pOrderBy">t 上的排序</param>
        /// <param name="pCond">班级表 p 上的条件</param>
        public DataSet GetStudentForOverClass(int pBegin, int pEnd, string pEveryWhere, string pOrderBy, string pCond)
        {
            // One row per non-trial membership (StudyType 2 left out), joined to its class and
            // student; InClassNum counts the class's non-deleted members. pCond narrows classes
            // inside the class query, and pEveryWhere filters the outer alias t.
            string from = @"(select s.StudentID,s.UserName as StudentUserName,s.StudentName,s.Gardian_Tel as ParentPhone,c.ClassID,c.ClassName,c.TeacherName,c.ClassPaName
                    ,c.BeginDate,c.EndDate,m.BuyNum as ClassNum,m.NamingNum," + ClassDAO.MemberColumns + @"
                    ,(select count(*) from WX.dbo.School_Class_Student x where x.Class_ID=c.ClassID and x.IsDelete=0) as InClassNum
                from (" + ClassDAO.MemberSql + ") m join (" + ClassDAO.ClassSql + pCond + @") c on c.ClassID=m.ClassID
                join WX.dbo.Fenvobex_Student s on s.StudentID=m.StudentID
                where m.StudyType<>2) t where 1=1" + pEveryWhere;
            // ExecutePage pages t with pOrderBy and the (pBegin, pEnd] bounds.
            return ExecutePage(from, pOrderBy, pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学生列表（别名 t，ClassPa 为在读班级班主任ID，逗号连接）：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetStudentList(int pBegin, int pEnd, string pEveryWhere, string pOrderBy)
        {
            return ExecutePage(StudentListFrom(pEveryWhere), pOrderBy, pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 已被学生使用的登录名（逗号分隔的登录名中，任一学校）
        /// </summary>
        public DataSet GetExistUserName(string pUserNames)
        {
            // args is passed to InList and then to the query, so whatever parameters InList adds
            // travel with the statement; there is no SchoolID filter, so names from any school
            // count.
            var args = new Dictionary<string, object>();
            return ExecuteDataSet("select UserName from WX.dbo.Fenvobex_Student where UserName in " + InList(pUserNames, args), args);
        }

        /// <summary>
        /// 学生基本信息（别名 a）：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetStudentInfo(int pBegin, int pEnd, string pCond)
        {
            // UserName breaks ties between students created at the same time, so their order is
            // fixed from page to page.
            return ExecutePage("(" + StudentSql + ") a where 1=1" + pCond, "a.CreateTime desc,a.UserName", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学生的班级：Tables[0] 正课班级，Tables[1] 试听班级
        /// </summary>
        /// <param name="pCond">班级表 p 上的条件</param>
        public DataSet GetStudentClass(string pStudentID, string pCond)
        {
            // The same builder runs twice with opposite StudyType tests, non-trial classes first
            // and trial (StudyType 2) second; the newline separates the two statements.
            return ExecuteDataSet(MemberClassSql(pCond, " and m.StudyType<>2") + "\n" + MemberClassSql(pCond, " and m.StudyType=2"),
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" });
        }

        /// <summary>
        /// 学生学习资金：Tables[0] 学生及资金汇总，Tables[1] 所报班级，Tables[2] 续班（同一课程再次报班），Tables[3] 报班、退班记录
        /// </summary>
        public DataSet GetStudentStudyInfo(string pStudentID)
        {
            // Membership amounts are summed per student; the left join keeps a student with no
            // classes, whose sums become 0, and a student of another school returns no row.
            // Tables[2] keeps a non-trial membership only if the student has another non-deleted
            // membership, created before this JoinDate, in a class of the same course.
            string sql = @"select s.StudentID,s.UserName,s.StudentName,isnull(sc.Integral,0) as Integral,isnull(b.surplusAmount,0) as AcAmount
                    ,isnull(sum(m.ClassAmount),0) as ClassAmount,isnull(sum(m.BuyNum),0) as BuyNum,isnull(sum(m.NamingNum),0) as NamingNum
                from WX.dbo.Fenvobex_Student s left join (" + ClassDAO.MemberSql + @") m on m.StudentID=s.StudentID" + StudentAccountJoins + @"
                where s.ClientId=@SchoolID and s.StudentID=@StudentID
                group by s.StudentID,s.UserName,s.StudentName,sc.Integral,b.surplusAmount
                " + MemberClassSql("", " and m.StudyType<>2") + @"
                " + MemberClassSql("", @" and m.StudyType<>2 and exists(select 1 from WX.dbo.School_Class_Student e
                    join WX.dbo.School_Class_Profile ep on ep.Class_ID=e.Class_ID
                    where e.StudentID=m.StudentID and e.IsDelete=0 and e.TID<>m.MemberID and ep.CourseID=c.CourseID and e.CreateDateTime<m.JoinDate)") + @"
                select cs.TID,cp.Class_Name as ClassName,cs.CreateDateTime,case when cs.IsDelete=1 then '退班' else '报班' end as DoType
                from WX.dbo.School_Class_Student cs join WX.dbo.School_Class_Profile cp on cp.Class_ID=cs.Class_ID
                where cs.SchoolID=@SchoolID and cs.StudentID=@StudentID order by cs.CreateDateTime desc";
            // Tables[3] also reads deleted memberships, labelling them as withdrawals.
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" });
        }

        /// <summary>
        /// 学生在一个班级的情况：Tables[0] 班级及课消，Tables[1] 点名（出勤）记录
        /// </summary>
        public DataSet GetStudentBaseAttendInfo(string pStudentID, string pClassID)
        {
            // Both class IDs are cast to nvarchar(20), so the string parameter is compared as text
            // with the stored IDs; a null becomes an empty string.
            return ExecuteDataSet(MemberClassSql("", " and cast(c.ClassID as nvarchar(20))=@ClassID") + @"
                select n.TID,n.NamingDate,n.IsAttend from WX.dbo.School_Class_Naming n
                where n.SchoolID=@SchoolID and n.StudentID=@StudentID and cast(n.Class_ID as nvarchar(20))=@ClassID and n.IsDelete=0
                order by n.NamingDate desc", new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "", ClassID = pClassID ?? "" });
        }

        /// <summary>
        /// 学生列表（别名 t）：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，Tables[2] 为筛选结果的汇总
        /// </summary>
        public DataSet GetStuList(int pBegin, int pEnd, string pEveryWhere, string pOrderBy)
        {
            // The same from text feeds the page and the summary, so the summary covers every
            // filtered student.
            string from = StudentListFrom(pEveryWhere);
            DataSet ds = ExecutePage(from, pOrderBy, pBegin, pEnd, new { CurrentUserInfo.SchoolID });
            // StudentNum, Integral and AcAmount are totals over the whole filtered t.
            DataTable head = ExecuteDataTable("select count(*) as StudentNum,isnull(sum(t.Integral),0) as Integral,isnull(sum(t.AcAmount),0) as AcAmount from " + from,
                new { CurrentUserInfo.SchoolID });
            // A DataTable can belong to only one DataSet, so it is detached from the set
            // ExecuteDataTable filled before it joins ds; otherwise Add throws.
            head.DataSet.Tables.Remove(head);
            // Callers can look the summary up by the name Head; it comes after the page and count
            // tables.
            head.TableName = "Head";
            ds.Tables.Add(head);
            return ds;
        }

        /// <summary>
        /// 删除学生及其班级学生记录
        /// </summary>
        public void DeleteStuInfo(string pStudentID, IDbTransaction pTran)
        {
            // Both statements run in pTran and are limited to the current school; the memberships
            // are only flagged deleted, while the student row itself is removed.
            ExecuteNonQuery(@"update WX.dbo.School_Class_Student set IsDelete=1 where SchoolID=@SchoolID and StudentID=@StudentID
                delete from WX.dbo.Fenvobex_Student where ClientId=@SchoolID and StudentID=@StudentID", new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" }, pTran);
        }

        /// <summary>
        /// 一个班级的在读学生
        /// </summary>
        public DataSet ExportStudentByClassID(string pClassID)
        {
            // StudentSql ends in its where clause, so the appended 'and' narrows it to students
            // with a non-deleted membership in the class; the class ID is compared as text.
            return ExecuteDataSet(StudentSql + @" and s.StudentID in (select x.StudentID from WX.dbo.School_Class_Student x
                where x.SchoolID=@SchoolID and cast(x.Class_ID as nvarchar(20))=@ClassID and x.IsDelete=0) order by s.UserName", new { CurrentUserInfo.SchoolID, ClassID = pClassID ?? "" });
        }
        #endregion
    }
}
