/*
 * Queries classes, class memberships and class packages of the current school. ClassSql yields
 * classes with their type, course, series, class-head and teacher names; MemberSql yields members
 * with lessons bought and roll-call counts; MemberColumns derives remaining lessons, remaining
 * amount and attendance from MemberSql rows. Methods nest these internal constants as derived
 * tables, append caller condition fragments and pass the text to ExecutePage or ExecuteDataSet.
 * ClassSql and MemberSql both reference @SchoolID, so every parameter object carries
 * CurrentUserInfo.SchoolID. The only write is the logical deletion of a package inside the
 * caller's transaction.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 班级与套餐 DAO（当前学校）
    /// </summary>
    public class ClassDAO : BaseDAO
    {
        public ClassDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 公用查询
        /// <summary>
        /// 当前学校（@SchoolID）未删除的班级，班级表别名 p（可在其后追加以 and 开头的条件）
        /// </summary>
        internal const string ClassSql = @"select p.Class_ID as ClassID,p.Class_Name as ClassName,p.ClassTypeID,ct.TypeName as ClassTypeName
                ,p.CourseID,co.CourseName,co.TypeID as CourseTypeID,cty.TypeName as SeriesName,p.Class_Status as OpenStatus
                ,p.BeginDate,p.EndDate,isnull(p.Class_Price,0) as ClassPrice,isnull(p.Class_Number,0) as ClassNum,p.Class_Capacity as ClassCapacity
                ,p.ClassPA,pa.RealName as ClassPaName,p.TeacherID,te.RealName as TeacherName,p.ClassPeriod,p.IsCommon
            from WX.dbo.School_Class_Profile p
            left join WX.dbo.School_Class_Profile_Type ct on ct.SchoolID=p.School_ID and ct.TypeID=p.ClassTypeID
            left join WX.dbo.School_Course co on co.CourseID=p.CourseID
            left join WX.dbo.School_Course_Type cty on cty.SchoolID=p.School_ID and cty.TypeID=co.TypeID
            left join IAS.dbo.Fenvobex_ContactPerson pa on pa.ContactPersonId=p.ClassPA
            left join IAS.dbo.Fenvobex_ContactPerson te on te.ContactPersonId=p.TeacherID
            where p.School_ID=@SchoolID and p.IsDelete=0";

        /// <summary>
        /// 当前学校未删除的班级学生（别名 cs 为班级学生表）：购买课次 BuyNum、金额 ClassAmount、点名次数 NamingNum、出勤次数 AttendNum
        /// </summary>
        internal const string MemberSql = @"select cs.TID as MemberID,cs.Class_ID as ClassID,cs.StudentID,isnull(cs.StudyType,1) as StudyType,cs.CreateDateTime as JoinDate
                ,isnull(cs.ClassNum,isnull(cp.Class_Number,0)) as BuyNum,isnull(cs.ClassAmount,isnull(cs.ClassPrice,0)) as ClassAmount
                ,(select count(*) from WX.dbo.School_Class_Naming n where n.Class_ID=cs.Class_ID and n.StudentID=cs.StudentID and n.IsDelete=0) as NamingNum
                ,(select count(*) from WX.dbo.School_Class_Naming n where n.Class_ID=cs.Class_ID and n.StudentID=cs.StudentID and n.IsDelete=0 and n.IsAttend=1) as AttendNum
            from WX.dbo.School_Class_Student cs
            join WX.dbo.School_Class_Profile cp on cp.Class_ID=cs.Class_ID
            where cs.SchoolID=@SchoolID and cs.IsDelete=0";

        /// <summary>
        /// 班级学生的剩余课次、剩余金额与出勤率（m 为 MemberSql 的结果）；金额乘 1.0，使各行同为小数
        /// </summary>
        internal const string MemberColumns = @"m.BuyNum-m.NamingNum as SurplusNum
                ,case when m.BuyNum>0 then m.ClassAmount*(m.BuyNum-m.NamingNum)/m.BuyNum else 0.0 end as SurplusAmount
                ,case when m.NamingNum=0 then 100 else m.AttendNum*100/m.NamingNum end as AttendRate";
        #endregion

        #region 字典
        /// <summary>
        /// 课程类型
        /// </summary>
        public DataSet GetCourseType()
        {
            // Course types of the current school ordered by their sort column; no IsDelete filter
            // is applied here.
            return ExecuteDataSet("select TypeID,TypeName,sort from WX.dbo.School_Course_Type where SchoolID=@SchoolID order by sort",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 班级类型
        /// </summary>
        public DataSet GetClassType()
        {
            // Class types of the current school ordered by sort, read the same way as
            // GetCourseType.
            return ExecuteDataSet("select TypeID,TypeName,sort from WX.dbo.School_Class_Profile_Type where SchoolID=@SchoolID order by sort",
                new { CurrentUserInfo.SchoolID });
        }
        #endregion

        #region 班级
        /// <summary>
        /// 一个班级的基本信息
        /// </summary>
        public DataSet GetClassBaseInfo(string pClassID)
        {
            // Class_ID is cast to nvarchar so it can be compared with the string argument; a null
            // argument is sent as an empty string so that @ClassID is always bound.
            return ExecuteDataSet(ClassSql + " and cast(p.Class_ID as nvarchar(20))=@ClassID", new { CurrentUserInfo.SchoolID, ClassID = pClassID ?? "" });
        }

        /// <summary>
        /// 班级列表（别名 c）：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">别名 c 上的条件（以 and 开头）</param>
        public DataSet GetClassListForChoose(int pBegin, int pEnd, string pWhere)
        {
            // ClassSql becomes derived table c so that conditions and ordering use its output
            // names; common classes come first, then newer BeginDate, with ClassID as the final
            // key so that page boundaries stay stable.
            return ExecutePage("(" + ClassSql + ") c where 1=1" + pWhere, "c.IsCommon desc,c.BeginDate desc,c.ClassID desc",
                pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学生班级列表：每个未删除的班级学生一行（别名 c，含 StudentID）
        /// </summary>
        public DataSet GetStudentClassList(int pBegin, int pEnd, string pWhere)
        {
            // Joins each member row to its class and student. The inner join to Fenvobex_Student
            // drops members that have no student row. MemberColumns computes SurplusAmount as
            // ClassAmount*(BuyNum-NamingNum)/BuyNum, so 1200 over 12 bought lessons with 3 roll
            // calls gives 900. AttendRate is AttendNum*100/NamingNum, so 2 attended out of 3 gives
            // 66 when the columns are integers, and it is 100 when no roll call has been taken.
            string from = "(select m.MemberID,m.StudentID,s.StudentName,s.UserName,m.StudyType,m.BuyNum,m.NamingNum," + MemberColumns + @",c0.*
                from (" + MemberSql + ") m join (" + ClassSql + @") c0 on c0.ClassID=m.ClassID
                join WX.dbo.Fenvobex_Student s on s.StudentID=m.StudentID) c where 1=1" + pWhere;
            // The student name follows ClassID in the ordering, so members of one class stay
            // together and are listed alphabetically.
            return ExecutePage(from, "c.ClassID desc,c.StudentName", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 可下单的班级（别名 a）：学生已在读的班级 IsAttend 为 1
        /// </summary>
        /// <param name="pStudentID">学生ID，可为空</param>
        public DataSet GetClassListForOrderChoose(int pBegin, int pEnd, string pStudentID, string pWhere)
        {
            // The SQL always references @StudentID in the IsAttend exists test, so a null student
            // is bound as an empty string rather than left unbound; pWhere applies to the outer
            // alias a and its renamed columns such as ProductID and ClassStatus.
            string from = @"(select c.ClassID as ProductID,c.ClassName as ProductName,c.CourseTypeID,c.ClassTypeID,c.OpenStatus as ClassStatus
                    ,c.BeginDate,c.EndDate,c.ClassPrice,c.ClassNum,c.CourseName,c.TeacherName,c.ClassPaName
                    ,case when exists(select 1 from WX.dbo.School_Class_Student x where x.Class_ID=c.ClassID and x.StudentID=@StudentID and x.IsDelete=0) then 1 else 0 end as IsAttend
                from (" + ClassSql + ") c) a where 1=1" + pWhere;
            // Newest classes first, with ProductID (the class ID) as the tie-break for stable
            // paging.
            return ExecutePage(from, "a.BeginDate desc,a.ProductID desc", pBegin, pEnd, new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" });
        }

        /// <summary>
        /// 为学生新增正课时可选的班级（别名 t）：开课中、学生尚未在读的班级
        /// </summary>
        public DataSet GetMyClassInfoForAdd(int pBegin, int pEnd, string pWhere, string pStudentID)
        {
            // The extra conditions go inside ClassSql's where clause before the derived table t
            // closes: only classes whose status is 'on' and that have no non-deleted membership
            // row for @StudentID.
            string from = "(" + ClassSql + @" and p.Class_Status='on'
                    and not exists(select 1 from WX.dbo.School_Class_Student x where x.Class_ID=p.Class_ID and x.StudentID=@StudentID and x.IsDelete=0)) t
                where 1=1" + pWhere;
            // As in GetClassListForOrderChoose, @StudentID is always bound, with an empty string
            // when the argument is null.
            return ExecutePage(from, "t.BeginDate desc,t.ClassID desc", pBegin, pEnd, new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "" });
        }

        /// <summary>
        /// 班级详情：Tables[0] 每班一行（含套餐中的价格、课次及学生的课消情况），Tables[1] 为这些班级的教材、杂费
        /// </summary>
        /// <param name="pClassIdList">班级ID列表，如 (3,17)（由整数组成）</param>
        /// <param name="pProductID">套餐编号，可为空</param>
        /// <param name="pStudentID">学生ID，可为空</param>
        public DataSet GetClassDetailInfoByClassID(string pClassIdList, string pProductID, string pStudentID)
        {
            // pClassIdList is inserted as text into both IN clauses, so it must already be a
            // parenthesised list such as (3,17). The package and member rows are left joined: a
            // class without them still appears, with IsAttend 0 and zeroed counts through isnull.
            // ClassDate concatenates the two dates and is null when either date is null. A second
            // statement lists the fees of the same classes.
            string sql = @"select c.ClassID,c.ClassName,c.ClassPaName,c.TeacherName,c.CourseName,c.SeriesName,c.ClassTypeName
                    ,cast(c.BeginDate as nvarchar(30)) + '~' + cast(c.EndDate as nvarchar(30)) as ClassDate,c.ClassPrice,c.ClassNum
                    ,isnull(pk.ClassPrice,0) as PackClassPrice,isnull(pk.ClassNum,0) as PackClassNum
                    ,case when m.StudentID is null then 0 else 1 end as IsAttend,case when c.BeginDate<=getdate() then 1 else 0 end as IsBegin
                    ,isnull(m.NamingNum,0) as NamingNum,isnull(m.BuyNum-m.NamingNum,0) as SurplusNum
                    ,isnull(case when m.BuyNum>0 then m.ClassAmount*(m.BuyNum-m.NamingNum)/m.BuyNum end,0) as SurplusAmount,c.ClassPeriod
                from (" + ClassSql + " and p.Class_ID in " + pClassIdList + @") c
                left join MS06_ClassProduct pk on pk.ClassID=c.ClassID and pk.ProductID=@ProductID and pk.SchoolID=@SchoolID and pk.IsDelete=0
                left join (" + MemberSql + @" and cs.StudentID=@StudentID) m on m.ClassID=c.ClassID
                order by c.ClassID
                select f.Class_ID as ClassID,f.FeesType,f.FeesName,isnull(f.FeesPrice,0) as FeesPrice from WX.dbo.School_Class_Fees f
                where f.SchoolID=@SchoolID and f.IsDelete=0 and f.Class_ID in " + pClassIdList;
            // The one parameter object serves ClassSql, MemberSql, the package join and the fee
            // query; null product or student IDs become empty strings.
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, ProductID = pProductID ?? "", StudentID = pStudentID ?? "" });
        }
        #endregion

        #region 套餐
        /// <summary>
        /// 套餐列表（每个套餐一行）：条件以别名 c 作用于套餐的班级，有班级符合即列出
        /// </summary>
        public DataSet GetPackageList(int pBegin, int pEnd, string pWhere)
        {
            // Groups the package rows (IsPackage=1) by ProductID, one row per class: a package
            // with three rows priced 100, 200 and null gives ClassCount 3 and TotalPrice 300. The
            // exists subquery applies pWhere to the package's classes through ClassSql alias c, so
            // one matching class is enough to list the package.
            string from = @"(select k.ProductID,max(k.ProductName) as ProductName,max(k.BeginDate) as BeginDate,max(k.EndDate) as EndDate
                    ,count(*) as ClassCount,sum(isnull(k.ClassPrice,0)) as TotalPrice,sum(isnull(k.ClassNum,0)) as TotalNum,max(k.CreateDateTime) as CreateDateTime
                from MS06_ClassProduct k
                where k.SchoolID=@SchoolID and k.IsDelete=0 and k.IsPackage=1
                    and exists(select 1 from MS06_ClassProduct x join (" + ClassSql + @") c on c.ClassID=x.ClassID
                        where x.ProductID=k.ProductID and x.SchoolID=@SchoolID and x.IsDelete=0" + pWhere + @")
                group by k.ProductID) a";
            // Ordered by the latest creation time among each package's rows.
            return ExecutePage(from, "a.CreateDateTime desc", pBegin, pEnd, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 套餐的各行（每个班级一行）
        /// </summary>
        public DataSet GetPackageByProductID(string pProductID)
        {
            // Rows are returned in the order they were created; a null product ID is sent as an
            // empty string.
            return ExecuteDataSet(@"select ClassID,ProductID,ProductName,BeginDate,EndDate,ClassNum,ClassPrice from MS06_ClassProduct
                where SchoolID=@SchoolID and ProductID=@ProductID and IsDelete=0 and IsPackage=1 order by CreateDateTime", new { CurrentUserInfo.SchoolID, ProductID = pProductID ?? "" });
        }

        /// <summary>
        /// 删除套餐的所有行（逻辑删除）
        /// </summary>
        public void DeletePackageByProductID(string pProductID, IDbTransaction pTran)
        {
            // Logical delete carried out in the caller's transaction, which the caller commits or
            // rolls back; the IsDelete=0 filter leaves already-deleted rows with their earlier
            // update stamps.
            ExecuteNonQuery(@"update MS06_ClassProduct set IsDelete=1,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID
                where SchoolID=@SchoolID and ProductID=@ProductID and IsDelete=0", new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, ProductID = pProductID ?? "" }, pTran);
        }
        #endregion
    }
}
