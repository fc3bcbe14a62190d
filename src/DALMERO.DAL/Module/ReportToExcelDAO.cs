/*
 * Builds and runs SQL report queries for the current user's school, covering lesson consumption
 * from naming records, orders, refunds, sales conversion of consults, finance totals, dashboards
 * and student statistics. The SQL is composed from static fragments: MemberNamingSql feeds
 * NamingGroup, which TeacherNaming, StudentNaming, ClassSurplusSql and the dashboards wrap, while
 * ConsultSql feeds SaleGroup. Every query gets its parameters from Args, and an empty @BeginDate
 * or @EndDate means that bound is off. Paged methods go through Page, which wraps the query as
 * derived table t, adds an optional condition, pages it and can append a totals row. Export and
 * dashboard methods send several selects in one batch, so they return several tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 报表统计 DAO（当前学校）：课消、订单、退费、销售转化、财务、学生、班级；期间为 @BeginDate..@EndDate（含，空为不限）
    /// </summary>
    public class ReportToExcelDAO : BaseDAO
    {
        public ReportToExcelDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 公用
        /// <summary>
        /// 报名类订单、退费类订单的类型
        /// </summary>
        private const string SignTypes = "(N'报名',N'拓课',N'升班',N'续班',N'换课')";

        /// <summary>
        /// SignTypes and RefundTypes are literal SQL lists already wrapped in parentheses, so they
        /// are appended directly after "in" (for example "t.OrderType in " + RefundTypes) and must
        /// keep that form.
        /// </summary>
        private const string RefundTypes = "(N'余额退款',N'提现')";

        /// <summary>
        /// 列在期间内的条件
        /// </summary>
        internal static string InPeriod(string pColumn)
        {
            // Each bound can be switched off separately by passing "". The end bound is exclusive
            // at the day after @EndDate, so rows at any time on the end day are still counted.
            // With only @EndDate set, every row before the next day's midnight matches.
            return "(@BeginDate='' or " + pColumn + ">=@BeginDate) and (@EndDate='' or " + pColumn + "<dateadd(day,1,@EndDate))";
        }

        /// <summary>
        /// 日期所在月（加 pAdd 个月）的 yyyy-MM，无法识别时为空
        /// </summary>
        internal static string MonthOf(string pDate, int pAdd)
        {
            // DateTime.TryParse leaves date at its default when parsing fails; the ternary then
            // returns "" and never uses it.
            DateTime date;
            // Null is turned into "" so the Length check on the next line cannot throw; an empty
            // input then fails to parse and yields "".
            pDate = pDate ?? "";
            // A seven-character value in yyyy-MM form gets "-01" appended so it parses as the
            // first of that month. Invariant culture keeps parsing independent of the server
            // locale. Adding months handles year rollover: a December date with pAdd 1 gives
            // January of the next year as yyyy-MM.
            return DateTime.TryParse(pDate.Length == 7 ? pDate + "-01" : pDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                ? date.AddMonths(pAdd).ToString("yyyy-MM") : "";
        }

        /// <summary>
        /// 参数：学校、期间，及按月记账的 @BeginMonth（含）、@EndLimit（不含）
        /// </summary>
        private Dictionary<string, object> Args(string pBeginDate, string pEndDate)
        {
            // Null dates become "" so the SQL checks against '' switch the bound off. BeginMonth
            // is the start month, and EndLimit is the month after the end month, so a
            // "LabelDate<@EndLimit" test still includes the whole end month. If a date cannot be
            // parsed, only the month bounds become "", while the raw date text is still bound as
            // @BeginDate/@EndDate.
            return new Dictionary<string, object>
            {
                { "SchoolID", CurrentUserInfo.SchoolID }, { "BeginDate", pBeginDate ?? "" }, { "EndDate", pEndDate ?? "" },
                { "BeginMonth", MonthOf(pBeginDate, 0) }, { "EndLimit", MonthOf(pEndDate, 1) }
            };
        }

        /// <summary>
        /// 分页：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，pTotals 不为空时 Tables[2] 为其合计行
        /// </summary>
        /// <param name="pWhere">派生表 t 上的条件（以 and 开头，可为空）</param>
        /// <param name="pTotals">t 上的合计列</param>
        private DataSet Page(string pSql, string pWhere, string pOrderBy, int pBegin, int pEnd, Dictionary<string, object> pArgs, string pTotals)
        {
            // pWhere follows "where 1=1 " directly, so it must be empty or start with "and", and
            // it may only use columns of the derived table t.
            string from = "select * from (" + pSql + ") t where 1=1 " + pWhere;
            // Begin and End are written into the caller's dictionary, so the same dictionary
            // carries the paging bounds into the SQL built by PageSql.
            pArgs["Begin"] = pBegin;
            // End is bound next to Begin, and the two are read together by the paging query.
            pArgs["End"] = pEnd;
            // The totals select reads the same filtered derived table without paging, so its sums
            // cover every matching row, not only the current page. If pTotals is null, only the
            // paging batch is run.
            return ExecuteDataSet(PageSql(from, pOrderBy) + (pTotals == null ? "" : "\n select " + pTotals + " from (" + from + ") t"), pArgs);
        }

        /// <summary>
        /// 班级学生及其期间内的点名：单价 NamingPrice、期间点名 NamingNum/AttendNum、累计点名 AllNamingNum
        /// </summary>
        private static readonly string MemberNamingSql = @"select m.MemberID,m.ClassID,m.StudentID,m.BuyNum,m.ClassAmount,m.NamingNum as AllNamingNum,m.JoinDate
                ,c.ClassName,c.ClassTypeName,c.CourseName,c.SeriesName,c.OpenStatus as ClassStatus,c.TeacherID,c.TeacherName
                ,s.StudentName,s.UserName,s.Gardian_Tel as PhoneNo
                ,case when m.BuyNum>0 then m.ClassAmount/m.BuyNum else 0.0 end as NamingPrice
                ,(select count(*) from WX.dbo.School_Class_Naming n where n.Class_ID=m.ClassID and n.StudentID=m.StudentID and n.IsDelete=0 and " + InPeriod("n.NamingDate") + @") as NamingNum
                ,(select count(*) from WX.dbo.School_Class_Naming n where n.Class_ID=m.ClassID and n.StudentID=m.StudentID and n.IsDelete=0 and n.IsAttend=1 and " + InPeriod("n.NamingDate") + @") as AttendNum
            from (" + ClassDAO.MemberSql + ") m join (" + ClassDAO.ClassSql + @") c on c.ClassID=m.ClassID
            join WX.dbo.Fenvobex_Student s on s.StudentID=m.StudentID";

        /// <summary>
        /// 课消汇总：按 pKeys（班级学生 t 的列）分组
        /// </summary>
        private static string NamingGroup(string pKeys, string pWhere)
        {
            // pKeys is used both as the select list head and as the group by list, so it must be
            // plain t columns. pWhere follows "where 1=1" with no space, so it must start with "
            // and". Names come from max() because each group can hold several member rows. Worked
            // numbers: BuyNum 20, ClassAmount 2000 gives NamingPrice 100; 3 namings in the period
            // give NamingAmount 300; 5 namings in total give SuplusNum 15 and SuplusAmount 1500.
            return "select " + pKeys + @",max(t.ClassName) as ClassName,max(t.TeacherName) as PersonName,max(t.StudentName) as StudentName,max(t.UserName) as UserName
                ,max(t.PhoneNo) as PhoneNo,count(distinct t.ClassID) as ClassCount,count(distinct t.StudentID) as StudentNum,sum(t.BuyNum) as LessonNum
                ,sum(t.NamingNum) as NamingNum,sum(t.AttendNum) as AttendNum,sum(t.NamingNum*t.NamingPrice) as NamingAmount,sum(t.ClassAmount) as ClassAmount
                ,sum(t.BuyNum-t.AllNamingNum) as SuplusNum,sum((t.BuyNum-t.AllNamingNum)*t.NamingPrice) as SuplusAmount
            from (" + MemberNamingSql + ") t where 1=1" + pWhere + " group by " + pKeys;
        }

        /// <summary>
        /// 教师课消（pKeys 为 t.TeacherID 或再加 t.ClassID）
        /// </summary>
        private static string TeacherNaming(string pKeys)
        {
            // Replace turns the t. keys into g. so the outer select reads the grouped columns (for
            // example "t.TeacherID,t.ClassID" becomes "g.TeacherID,g.ClassID"). Member rows whose
            // class has no TeacherID are excluded before grouping, and PersonName here is
            // max(TeacherName).
            return "select " + pKeys.Replace("t.", "g.") + @",g.PersonName,g.ClassCount as ClassNum,g.StudentNum,g.LessonNum,g.NamingNum,g.AttendNum,g.NamingAmount
                ,g.ClassAmount,g.SuplusNum,g.SuplusAmount from (" + NamingGroup(pKeys, " and t.TeacherID is not null") + ") g";
        }

        /// <summary>
        /// 学生课消（pKeys 为 t.StudentID 或再加 t.ClassID）
        /// </summary>
        private static string StudentNaming(string pKeys, string pWhere)
        {
            // pWhere is passed unchanged to NamingGroup, so callers supply " and ..." on columns
            // of the member rows t. The Sum-prefixed aliases repeat the group totals under the
            // names that the student reports and the TableForStudentNamingMain totals expect.
            return "select " + pKeys.Replace("t.", "g.") + @",g.StudentName,g.UserName,g.PhoneNo,g.ClassCount,g.ClassAmount,g.LessonNum as SumClassNum,g.NamingNum as SumNamingNum,g.SuplusNum as SumSuplusNum
                ,g.ClassAmount as SumClassAmount,g.NamingAmount as SumNamingAmount,g.SuplusAmount as SumSuplusAmount
                from (" + NamingGroup(pKeys, pWhere) + ") g";
        }

        /// <summary>
        /// 班级剩余课时
        /// </summary>
        private static readonly string ClassSurplusSql = @"select g.ClassID,g.ClassName,g.StudentNum,g.LessonNum as ClassNum,g.ClassAmount
                ,case when g.LessonNum>0 then g.ClassAmount/g.LessonNum else 0.0 end as AvgNamingPrice,g.NamingAmount,g.NamingNum
                ,g.SuplusNum as SuplusNamingNum,g.SuplusAmount as SuplusNamingAmount
            from (" + NamingGroup("t.ClassID", @" and (@ClassID='' or cast(t.ClassID as nvarchar(20))=@ClassID)
                and (@ClassStatus='' or t.ClassStatus=@ClassStatus)") + ") g";

        /// <summary>
        /// These shared totals are extended by several callers. TableForTeacherList replaces both
        /// occurrences of ClassAmount in this text, so that list sums AllMoney instead.
        /// </summary>
        private const string NamingTotals = "count(*) as RowNum,sum(NamingNum) as NamingNum,sum(NamingAmount) as NamingAmount,sum(ClassAmount) as ClassAmount";

        /// <summary>
        /// 期间内的点名记录（课消明细）
        /// </summary>
        private static readonly string NamingDetailSql = @"select n.TID,n.NamingDate,n.IsAttend,t.ClassID,t.ClassName,t.TeacherID,t.TeacherName,t.StudentID,t.StudentName
                ,t.NamingPrice as NamingAmount
            from WX.dbo.School_Class_Naming n join (" + MemberNamingSql + @") t on t.ClassID=n.Class_ID and t.StudentID=n.StudentID
            where n.IsDelete=0 and " + InPeriod("n.NamingDate");

        /// <summary>
        /// 期间内的账户订单：金额、实收、退费、杂费，学生信息与其咨询的渠道、销售
        /// </summary>
        private static readonly string OrderRowsSql = @"select t.OrderID,t.OrderNo,t.OrderType,t.CreateDate as OrderDate,t.CreateDate as ReturnDate
                ,t.StudentID,t.StudentName,t.PhoneNo,s.Sex," + StudentInfoDAO.StudentAge + @" as Age,t.OrderLabel as ClassName
                ,t.TotalAmount as TotalAmount,t.TotalAmount as ClassOrderAmount,t.TotalAmount as OrderAmount
                ,isnull((select sum(v.Amount) from WX.dbo.Student_Order_Receivable v where v.OrderID=t.OrderID),0) as ReceivableAmount
                ,isnull((select sum(v.Amount) from WX.dbo.Student_Order_Receivable v where v.OrderID=t.OrderID),0) as ClassAmount
                ,t.NetReceiptsAmount as NetReceiptsAmount,t.NetReceiptsAmount as TureReceptMoney
                ,case when t.OrderType in " + RefundTypes + @" then t.TotalAmount else 0 end as ReturnMoney
                ,case when t.OrderType in " + RefundTypes + @" then t.TotalAmount else 0 end as ReturnAmount
                ,case when t.OrderType in " + RefundTypes + @" then t.TotalAmount else 0 end as RollOutAmount
                ,case when t.OrderType=N'杂费' then t.TotalAmount else 0 end as Fees
                ,isnull((select sum(case when m.BuyNum>0 then m.ClassAmount*m.NamingNum/m.BuyNum else 0 end) from (" + ClassDAO.MemberSql + @") m where m.StudentID=t.StudentID),0) as NamingAmount
                ,(select max(ch.ChannelName) from MS46_SaleConsult c join WX.dbo.Student_Channel ch on ch.SchoolID=c.SchoolID and ch.ChannelID=c.ChannelID
                    where c.SchoolID=@SchoolID and c.IsDelete=0 and c.StudentID=t.StudentID) as ChannelName
                ,(select max(mp.RealName) from MS46_SaleConsult c join MS07_CMSPersonInfo mp on mp.TID=c.FollowPersonID
                    where c.SchoolID=@SchoolID and c.IsDelete=0 and c.StudentID=t.StudentID) as SalePersonName
                ,rs.StudentName as RecommendPersonName,t.CreatePersonName
            from (" + StudentOrderDAO.OrderSql + @") t
            left join WX.dbo.Fenvobex_Student s on s.StudentID=t.StudentID
            left join WX.dbo.Fenvobex_Student rs on rs.StudentID=s.RecommendStudentID
            where " + InPeriod("t.CreateDate");

        /// <summary>
        /// isnull makes each sum 0 rather than NULL when no order matches; OrderNum is then 0.
        /// </summary>
        private const string OrderTotals = @"count(*) as OrderNum,isnull(sum(TotalAmount),0) as TotalAmount,isnull(sum(ReceivableAmount),0) as ReceivableAmount
            ,isnull(sum(NetReceiptsAmount),0) as NetReceiptsAmount,isnull(sum(ReturnAmount),0) as ReturnAmount";

        /// <summary>
        /// 期间内的咨询（别名 a）：跟进人、渠道、咨询类型、意向课程 ConsultCourse，是否约课、试听，学生的报名金额
        /// </summary>
        private static readonly string ConsultSql = @"select * from (select c.TID,isnull(c.FollowPersonID,'') as PersonID," + StudentInfoDAO.PersonName("c.FollowPersonID") + @" as PersonName
                ,isnull(c.ChannelID,0) as ChannelID,ch.ChannelName,isnull(c.ConsultType,0) as ConsultType,d.DictName as ConsultTypeName
                ,c.ListCourseName as ConsultCourse,c.CreateDateTime
                ,case when exists(select 1 from TS46_04_AppointClass x where x.ConsultID=c.TID and x.IsDelete=0) then 1 else 0 end as IsYuyue
                ,case when exists(select 1 from TS46_04_AppointClass x where x.ConsultID=c.TID and x.IsDelete=0 and x.IsAttend=1) then 1 else 0 end as IsShiting
                ,isnull((select sum(o.TotalAmount) from WX.dbo.Student_Order o where o.ClientID=c.SchoolID and o.StudentID=c.StudentID
                    and o.OrderType in " + SignTypes + @"),0) as OrderAmount
            from MS46_SaleConsult c
            left join WX.dbo.Student_Channel ch on ch.SchoolID=c.SchoolID and ch.ChannelID=c.ChannelID
            left join Sale_Dictionary d on d.DictType='ConsultType' and d.DictID=c.ConsultType and (d.SchoolID is null or d.SchoolID=c.SchoolID)
            where c.SchoolID=@SchoolID and c.IsDelete=0 and " + InPeriod("c.CreateDateTime") + ") a where 1=1 ";

        /// <summary>
        /// 咨询 a 的意向课程 co（意向课程名中含有的本校课程）
        /// </summary>
        private const string ConsultCourseJoin = " join WX.dbo.School_Course co on co.SchoolId=@SchoolID and a.ConsultCourse like '%'+co.CourseName+'%'";

        /// <summary>
        /// 销售转化：按 pKeys（咨询 a 的列，或 pJoin 连接的列）分组的咨询、约课、试听、签单数及比率（%）与签单金额
        /// </summary>
        private static string SaleGroup(string pKeys, string pWhere = "", string pJoin = "")
        {
            // A consult counts as signed when its student has any sign-type order amount above
            // zero, regardless of when that order was made. The same expression is pasted four
            // times below, for the count, the rate and the average.
            const string signed = "sum(case when a.OrderAmount>0 then 1 else 0 end)";
            // Rates use integer arithmetic on the counts, so they truncate: 2 signed out of 7
            // consults gives 2*100/7 = 28. AvgOrderAmount avoids dividing by zero with its case;
            // for example, 3000 over 2 signed consults gives 1500. pWhere is appended inside
            // ConsultSql after its "where 1=1 ". pJoin comes after alias a and before the group
            // by, so pKeys can use columns from the joined table, such as co.CourseID.
            return "select " + pKeys + @",max(a.PersonName) as PersonName,max(a.ChannelName) as ChannelName,max(a.ConsultTypeName) as ConsultTypeName
                ,count(*) as ConsultCount,sum(a.IsYuyue) as YuyueCount,sum(a.IsYuyue)*100/count(*) as YuyueRate
                ,sum(a.IsShiting) as ShitingCount,sum(a.IsShiting)*100/count(*) as ShitingRate
                ," + signed + " as QianDanCount," + signed + @"*100/count(*) as QianDanRate,sum(a.OrderAmount) as OrderAmount
                ,case when " + signed + ">0 then sum(a.OrderAmount)/" + signed + @" else 0.0 end as AvgOrderAmount
            from (" + ConsultSql + pWhere + ") a" + pJoin + " group by " + pKeys;
        }

        /// <summary>
        /// Only counts and amounts are summed; rates are not totalled, because a sum of percentages
        /// would be meaningless.
        /// </summary>
        private const string SaleTotals = @"count(*) as RowNum,sum(ConsultCount) as ConsultCount,sum(YuyueCount) as YuyueCount,sum(ShitingCount) as ShitingCount
            ,sum(QianDanCount) as QianDanCount,isnull(sum(OrderAmount),0) as OrderAmount";

        /// <summary>
        /// 期间内各类订单的笔数、金额与实收
        /// </summary>
        private static readonly string IncomeByTypeSql = @"select t.OrderType,count(*) as OrderNum,sum(t.TotalAmount) as OrderAmount,sum(t.NetReceiptsAmount) as NetReceiptsAmount
            from (" + StudentOrderDAO.OrderSql + ") t where " + InPeriod("t.CreateDate") + " group by t.OrderType order by t.OrderType";

        /// <summary>
        /// 期间的财务合计：订单金额、实收、退费、费用、工资、结余
        /// </summary>
        private static readonly string FinanceLabelSql = @"select x.OrderAmount,x.NetReceiptsAmount,x.ReturnAmount,y.CostAmount,z.SalaryAmount
                ,x.NetReceiptsAmount-x.ReturnAmount-y.CostAmount-z.SalaryAmount as ProfitAmount
            from (select isnull(sum(case when t.OrderType in " + RefundTypes + @" then 0 else t.TotalAmount end),0) as OrderAmount
                    ,isnull(sum(case when t.OrderType in " + RefundTypes + @" then 0 else t.NetReceiptsAmount end),0) as NetReceiptsAmount
                    ,isnull(sum(case when t.OrderType in " + RefundTypes + @" then t.TotalAmount else 0 end),0) as ReturnAmount
                from (" + StudentOrderDAO.OrderSql + ") t where " + InPeriod("t.CreateDate") + @") x
            ,(select isnull(sum(CostMoney),0) as CostAmount from (" + CostDAO.CostByTypeSql + @") c) y
            ,(select isnull(sum(e.TotalSalary),0) as SalaryAmount from MS41_EmployeeSalary e where e.SchoolID=@SchoolID and e.IsDelete=0
                and (@BeginMonth='' or e.LabelDate>=@BeginMonth) and (@EndLimit='' or e.LabelDate<@EndLimit)) z";
        #endregion

        #region 课消
        /// <summary>
        /// 教师课消（分页）
        /// </summary>
        public DataSet TableForTeacherNamingMain(string beginDate, string endDate, int begin, int end, string orderBy)
        {
            // One row per teacher. The totals add StudentNum to the shared naming totals; a
            // student taught by two teachers is counted once for each.
            return Page(TeacherNaming("t.TeacherID"), "", orderBy, begin, end, Args(beginDate, endDate), NamingTotals + ",sum(StudentNum) as StudentNum");
        }

        /// <summary>
        /// 教师课消明细（点名记录，分页）
        /// </summary>
        public DataSet TableForTeacherNamingDetail(string beginDate, string endDate, int begin, int end, string teacherID)
        {
            // A fresh dictionary for each call, since Page and the extra keys modify it.
            var args = Args(beginDate, endDate);
            // A null teacher ID is bound as "", which matches no TeacherID and so yields an empty
            // page.
            args["TeacherID"] = teacherID ?? "";
            // TID follows NamingDate in the sort so rows with equal dates keep a fixed order
            // between pages.
            return Page(NamingDetailSql, "and t.TeacherID=@TeacherID", "NamingDate desc,TID", begin, end, args, "count(*) as NamingNum,isnull(sum(NamingAmount),0) as NamingAmount");
        }

        /// <summary>
        /// 学生课消（分页）；pClassStatus 为别名 t 上的班级状态条件
        /// </summary>
        public DataSet TableForStudentNamingMain(string beginDate, string endDate, int begin, int end, string orderBy, string classStatusWhere)
        {
            // A space is added because NamingGroup appends pWhere right after "1=1";
            // classStatusWhere must be empty or start with "and" and use columns of t. The totals
            // are six sum(...) columns, built from the listed names, plus RowNum.
            return Page(StudentNaming("t.StudentID", " " + classStatusWhere), "", orderBy, begin, end, Args(beginDate, endDate),
                string.Join(",", new[] { "SumClassNum", "SumNamingNum", "SumSuplusNum", "SumClassAmount", "SumNamingAmount", "SumSuplusAmount" }.Select(c => "sum(" + c + ") as " + c))
                + ",count(*) as RowNum");
        }

        /// <summary>
        /// 学生课消明细（点名记录，分页）
        /// </summary>
        public DataSet TableForStudentNamingDetail(string beginDate, string endDate, int begin, int end, string studentID)
        {
            // A fresh dictionary for this call, because the StudentID key is added to it.
            var args = Args(beginDate, endDate);
            // A null student ID becomes "", which matches no StudentID and so yields an empty
            // page.
            args["StudentID"] = studentID ?? "";
            // The student filter is applied to the outer derived table t from Page, which carries
            // NamingDetailSql's StudentID column.
            return Page(NamingDetailSql, "and t.StudentID=@StudentID", "NamingDate desc,TID", begin, end, args, "count(*) as NamingNum,isnull(sum(NamingAmount),0) as NamingAmount");
        }

        /// <summary>
        /// 班级剩余课时（分页）；班级ID、状态为空或 -1 时不限
        /// </summary>
        public DataSet TableForClassSurplusNaming(string beginDate, string endDate, int begin, int end, string classID, string classStatus, string orderBy)
        {
            // Fresh arguments, because ClassSurplusSql needs @ClassID and @ClassStatus as well.
            var args = Args(beginDate, endDate);
            // "-1" and null both become "", which the SQL treats as no class filter. The ClassID
            // is compared as nvarchar(20), so the ID is passed as text.
            args["ClassID"] = classID == "-1" ? "" : classID ?? "";
            // The same "-1"/null rule applies to the class status filter.
            args["ClassStatus"] = classStatus == "-1" ? "" : classStatus ?? "";
            // The totals reuse NamingTotals and add the class-level lesson and surplus columns,
            // all summed over every matching class.
            return Page(ClassSurplusSql, "", orderBy, begin, end, args,
                NamingTotals + ",sum(ClassNum) as ClassNum,sum(SuplusNamingNum) as SuplusNamingNum,sum(SuplusNamingAmount) as SuplusNamingAmount");
        }

        /// <summary>
        /// 导出：教师课消（T0 教师，T1 教师×班级，T2 班级）
        /// </summary>
        public DataSet ReportForTeacherNaming(string beginDate, string endDate)
        {
            // The batch returns three tables: teachers by naming amount, teacher × class pairs in
            // no set order, and the list of classes that have a teacher, for use as column
            // headers.
            return ExecuteDataSet(TeacherNaming("t.TeacherID") + " order by NamingAmount desc\n " + TeacherNaming("t.TeacherID,t.ClassID")
                + "\n select ClassID,max(ClassName) as ClassName from (" + MemberNamingSql + ") t where t.TeacherID is not null group by ClassID order by ClassID",
                Args(beginDate, endDate));
        }

        /// <summary>
        /// 导出：学生课消（T0 学生，T1 学生×班级，T2 班级）
        /// </summary>
        public DataSet ReportForStudentNaming(string beginDate, string endDate)
        {
            // The student list is sorted by SumClassAmount. The class list here has no teacher
            // filter, unlike ReportForTeacherNaming.
            return ExecuteDataSet(StudentNaming("t.StudentID", "") + " order by SumClassAmount desc\n " + StudentNaming("t.StudentID,t.ClassID", "")
                + "\n select ClassID,max(ClassName) as ClassName from (" + MemberNamingSql + ") t group by ClassID order by ClassID",
                Args(beginDate, endDate));
        }

        /// <summary>
        /// 导出：班级剩余课时
        /// </summary>
        public DataSet ReportForSuplusNaming(string beginDate, string endDate)
        {
            // Fresh arguments for this export call.
            var args = Args(beginDate, endDate);
            // ClassSurplusSql references @ClassID, so it must be bound even when all classes are
            // exported; "" disables that filter.
            args["ClassID"] = "";
            // The same applies to @ClassStatus: it must be present, and "" disables it.
            args["ClassStatus"] = "";
            // There is no paging here, so every class row is returned in ClassID order.
            return ExecuteDataSet(ClassSurplusSql + " order by ClassID", args);
        }
        #endregion

        #region 订单、退费、报名
        /// <summary>
        /// 订单（分页）
        /// </summary>
        public DataSet TableForOrderInfo(string beginDate, string endDate, int begin, int end, string orderBy)
        {
            // All orders in the period, with totals over the whole filtered set.
            return Page(OrderRowsSql, "", orderBy, begin, end, Args(beginDate, endDate), OrderTotals);
        }

        /// <summary>
        /// 退费（分页）
        /// </summary>
        public DataSet TableForOrderRefundInfo(string beginDate, string endDate, int begin, int end, string orderBy)
        {
            // The condition uses the outer t from Page, which exposes OrderRowsSql's OrderType
            // column.
            return Page(OrderRowsSql, "and t.OrderType in " + RefundTypes, orderBy, begin, end, Args(beginDate, endDate), OrderTotals);
        }

        /// <summary>
        /// 报名（分页）
        /// </summary>
        public DataSet TableForStudentEnter(string beginDate, string endDate, int begin, int end, string orderBy)
        {
            // Only sign-type orders are kept. Fees is added to the totals, although within this
            // filter its case yields 0 for every row whose type is not the fee type.
            return Page(OrderRowsSql, "and t.OrderType in " + SignTypes, orderBy, begin, end, Args(beginDate, endDate), OrderTotals + ",isnull(sum(Fees),0) as Fees");
        }
        #endregion

        #region 销售转化
        /// <summary>
        /// 各销售的转化（分页）；pWhere 为咨询 a 上的条件（ConsultCourse、ChannelID）
        /// </summary>
        public DataSet TableForSaleInfoInCourse(string beginDate, string endDate, int begin, int end, string where, string orderBy)
        {
            // where is appended inside ConsultSql, so it must be empty or start with "and" and use
            // columns of consult a, such as a.ConsultCourse or a.ChannelID.
            return Page(SaleGroup("a.PersonID", " " + where), "", orderBy, begin, end, Args(beginDate, endDate), SaleTotals);
        }

        /// <summary>
        /// 各咨询类型（市场活动）的转化（分页）
        /// </summary>
        public DataSet TableForMarketInfoInCourse(string beginDate, string endDate, int begin, int end, string where, string orderBy)
        {
            // The grouping is by a.ConsultType, where null types were already mapped to 0 in
            // ConsultSql. where follows the same rule as in TableForSaleInfoInCourse.
            return Page(SaleGroup("a.ConsultType", " " + where), "", orderBy, begin, end, Args(beginDate, endDate), SaleTotals);
        }

        /// <summary>
        /// 各渠道的转化（分页）
        /// </summary>
        public DataSet TableForSaleInfoInChannel(string beginDate, string endDate, int begin, int end, string orderBy)
        {
            // Consults with no channel fall into group 0.
            return Page(SaleGroup("a.ChannelID"), "", orderBy, begin, end, Args(beginDate, endDate), SaleTotals);
        }

        /// <summary>
        /// 导出：各渠道的转化
        /// </summary>
        public DataSet ReportForChannel(string beginDate, string endDate)
        {
            // This export is unpaged, with no totals row.
            return ExecuteDataSet(SaleGroup("a.ChannelID") + " order by a.ChannelID", Args(beginDate, endDate));
        }

        /// <summary>
        /// 导出：各销售的转化合计
        /// </summary>
        private static readonly string SalePersonSql = "select PersonID,PersonName,ConsultCount as ConsultNum,QianDanCount as SaleNum,QianDanRate as AllRate,OrderAmount from ("
            + SaleGroup("a.PersonID") + ") g order by PersonName";

        /// <summary>
        /// 导出：各销售按渠道的转化（T0 销售，T1 销售×渠道，T2 渠道）
        /// </summary>
        public DataSet ReportForSaleInfoInChannel(string beginDate, string endDate)
        {
            // The batch returns three tables: per-person totals from SalePersonSql, person ×
            // channel pairs, and every channel seen in period consults, to use as columns.
            return ExecuteDataSet(SalePersonSql + @"
                select PersonID,ChannelID,ConsultCount as conNum,QianDanCount as orNum,QianDanRate as Rate from (" + SaleGroup("a.PersonID,a.ChannelID") + @") g
                select ChannelID,max(ChannelName) as ChannelName from (" + ConsultSql + ") a group by ChannelID order by ChannelID", Args(beginDate, endDate));
        }

        /// <summary>
        /// 导出：各销售按意向课程的转化（T0 销售，T1 销售×课程，T2 课程）
        /// </summary>
        public DataSet ReportForSaleInfoInCourse(string beginDate, string endDate)
        {
            // Consults are matched to courses through the name-containment join, so a consult
            // naming two courses counts under both, and one matching no course is dropped. The
            // course list uses the same join and so lists only matched courses.
            return ExecuteDataSet(SalePersonSql + @"
                select PersonID,CourseID,ConsultCount as conNum,QianDanCount as orNum,QianDanRate as Rate from (" + SaleGroup("a.PersonID,co.CourseID", "", ConsultCourseJoin) + @") g
                select co.CourseID,max(co.CourseName) as CourseName from (" + ConsultSql + ") a" + ConsultCourseJoin + " group by co.CourseID order by co.CourseID", Args(beginDate, endDate));
        }
        #endregion

        #region 筛选列表
        /// <summary>
        /// 班级的授课教师
        /// </summary>
        public DataSet GetTeacherInfo()
        {
            // Only SchoolID is passed, as an anonymous object rather than the Args dictionary.
            // Teachers appear once, ordered by name.
            return ExecuteDataSet("select TeacherID,max(TeacherName) as TeacherName from (" + ClassDAO.ClassSql + ") c where c.TeacherID is not null group by TeacherID order by TeacherName",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 期末前已入班的学生
        /// </summary>
        public DataSet GetStudentInfo(string beginDate, string endDate)
        {
            // Only the end bound is used: students are listed whenever they joined a class before
            // the day after @EndDate, even if that was before @BeginDate.
            return ExecuteDataSet(@"select s.StudentID,max(s.StudentName) as StudentName from WX.dbo.School_Class_Student cs
                join WX.dbo.Fenvobex_Student s on s.StudentID=cs.StudentID
                where cs.SchoolID=@SchoolID and cs.IsDelete=0 and (@EndDate='' or cs.CreateDateTime<dateadd(day,1,@EndDate))
                group by s.StudentID order by StudentName", Args(beginDate, endDate));
        }

        /// <summary>
        /// 期间内开课的班级
        /// </summary>
        public DataSet GetClassInfo(string beginDate, string endDate)
        {
            // This is an overlap test. A class counts if it ends on or after @BeginDate and begins
            // before the day after @EndDate. A null EndDate or BeginDate is replaced by the bound
            // itself, which passes the check, so open-ended classes are included.
            return ExecuteDataSet(@"select c.ClassID,c.ClassName from (" + ClassDAO.ClassSql + @") c
                where (@BeginDate='' or isnull(c.EndDate,@BeginDate)>=@BeginDate) and (@EndDate='' or isnull(c.BeginDate,@EndDate)<dateadd(day,1,@EndDate))
                order by c.ClassID", Args(beginDate, endDate));
        }

        /// <summary>
        /// Channel filter list, delegated to ConsultManageDAO built with the same user info.
        /// </summary>
        public DataSet GetChannelInfo()
        {
            return new ConsultManageDAO(CurrentUserInfo).GetChannelList();
        }

        /// <summary>
        /// Course filter list, delegated to ConsultManageDAO with the same user info.
        /// </summary>
        public DataSet GetCourseInfo()
        {
            return new ConsultManageDAO(CurrentUserInfo).GetCourseList();
        }

        /// <summary>
        /// Class type filter list, delegated to ClassDAO with the same user info.
        /// </summary>
        public DataSet GetClassType()
        {
            return new ClassDAO(CurrentUserInfo).GetClassType();
        }
        #endregion

        #region 财务
        /// <summary>
        /// 财务概况：T0 各类订单，T1 各类费用，T2 合计
        /// </summary>
        public DataSet TableForFinancialDetails(string beginDate, string endDate)
        {
            // The batch returns three tables: orders by type, costs by type in descending amount,
            // and the single totals row from FinanceLabelSql. All three share one parameter
            // dictionary.
            return ExecuteDataSet(IncomeByTypeSql + "\n select * from (" + CostDAO.CostByTypeSql + ") c order by CostMoney desc\n " + FinanceLabelSql, Args(beginDate, endDate));
        }

        /// <summary>
        /// 每日收入
        /// </summary>
        public DataSet TableForLineInDetails(string beginDate, string endDate)
        {
            // convert style 120 cut to 10 characters gives a yyyy-MM-dd day key, so only days with
            // orders appear, in text order, which is also date order.
            return ExecuteDataSet(@"select convert(nvarchar(10),t.CreateDate,120) as OrderDay,sum(t.TotalAmount) as OrderAmount,sum(t.NetReceiptsAmount) as NetReceiptsAmount
                from (" + StudentOrderDAO.OrderSql + ") t where " + InPeriod("t.CreateDate") + " group by convert(nvarchar(10),t.CreateDate,120) order by OrderDay",
                Args(beginDate, endDate));
        }

        /// <summary>
        /// 收入饼图：T0 各类订单，T1 各支付方式实收，T2 各类费用
        /// </summary>
        public DataSet TableForPieInDetails(string beginDate, string endDate)
        {
            // Payment amounts are filtered by receipt CreateDate, not order date, so a payment in
            // the period for an older order is included. The school is taken from the order's
            // ClientID.
            return ExecuteDataSet(IncomeByTypeSql + @"
                select r.PayType,sum(r.PayMoney) as PayMoney from WX.dbo.Student_Order_Receipts r
                join WX.dbo.Student_Order_Receivable v on v.ReceivableID=r.ReceivableID join WX.dbo.Student_Order o on o.OrderID=v.OrderID
                where o.ClientID=@SchoolID and " + InPeriod("r.CreateDate") + @" group by r.PayType order by r.PayType
                select * from (" + CostDAO.CostByTypeSql + ") c order by CostMoney desc", Args(beginDate, endDate));
        }

        /// <summary>
        /// 财务合计（一行）
        /// </summary>
        public DataSet LabelForFinancialDetails(string beginDate, string endDate)
        {
            // Each part of FinanceLabelSql is an aggregate with no group by, so their cross join
            // always yields exactly one row, even when the period is empty.
            return ExecuteDataSet(FinanceLabelSql, Args(beginDate, endDate));
        }

        /// <summary>
        /// 每月实收（不含退费单）、退费、费用、工资
        /// </summary>
        public DataSet MonthFinancialAmount(string beginDate, string endDate)
        {
            // Each union branch fills one amount column and zeros in the others, so the sum by
            // month merges orders, costs and salaries into one row per month. Order months come
            // from dates in the period; cost and salary months come from @BeginMonth/@EndLimit.
            // Refund-type orders go only to ReturnAmount.
            return ExecuteDataSet(@"select StatisticsMonth,sum(IncomeAmount) as IncomeAmount,sum(ReturnAmount) as ReturnAmount,sum(CostAmount) as CostAmount,sum(SalaryAmount) as SalaryAmount from (
                    select convert(nvarchar(7),t.CreateDate,120) as StatisticsMonth,case when t.OrderType in " + RefundTypes + @" then 0 else t.NetReceiptsAmount end as IncomeAmount
                        ,case when t.OrderType in " + RefundTypes + @" then t.TotalAmount else 0 end as ReturnAmount,0.0 as CostAmount,0.0 as SalaryAmount
                    from (" + StudentOrderDAO.OrderSql + ") t where " + InPeriod("t.CreateDate") + @"
                    union all
                    select convert(nvarchar(7),d.LabelDate,120),0.0,0.0,d.CostMoney,0.0 from MS44_SchoolCostDetail d where d.SchoolID=@SchoolID and d.IsDelete=0
                        and (@BeginMonth='' or d.LabelDate>=@BeginMonth) and (@EndLimit='' or d.LabelDate<@EndLimit)
                    union all
                    select convert(nvarchar(7),e.LabelDate,120),0.0,0.0,0.0,e.TotalSalary from MS41_EmployeeSalary e where e.SchoolID=@SchoolID and e.IsDelete=0
                        and (@BeginMonth='' or e.LabelDate>=@BeginMonth) and (@EndLimit='' or e.LabelDate<@EndLimit)
                ) x group by StatisticsMonth order by StatisticsMonth", Args(beginDate, endDate));
        }
        #endregion

        #region 业绩看板
        /// <summary>
        /// 教师业绩：T0 合计，T1 课消金额排行，T2 课消次数排行，T3 学生数排行，T4 出勤率，T5 每日点名，T6 各班级类型课消
        /// </summary>
        public DataSet TableForTeacherAchieve(string beginDate, string endDate)
        {
            // The teacher grouping text is pasted into five selects, so the grouping SQL is
            // evaluated once per select.
            string teachers = "(" + TeacherNaming("t.TeacherID") + ") g";
            // The batch returns seven tables. The attendance rate is integer-truncated (9 attended
            // of 10 namings gives 90), and 0 when a teacher has no namings. The daily naming count
            // reads naming records directly by SchoolID, not through the teachers' classes.
            return ExecuteDataSet(@"select count(*) as TeacherNum,isnull(sum(ClassNum),0) as ClassNum,isnull(sum(StudentNum),0) as StudentNum
                    ,isnull(sum(NamingNum),0) as NamingNum,isnull(sum(NamingAmount),0) as NamingAmount from " + teachers + @"
                select TeacherID,PersonName,NamingAmount from " + teachers + @" order by NamingAmount desc
                select TeacherID,PersonName,NamingNum from " + teachers + @" order by NamingNum desc
                select TeacherID,PersonName,StudentNum from " + teachers + @" order by StudentNum desc
                select TeacherID,PersonName,case when NamingNum=0 then 0 else AttendNum*100/NamingNum end as AttendRate from " + teachers + @" order by AttendRate desc
                select convert(nvarchar(10),n.NamingDate,120) as NamingDay,count(*) as NamingNum from WX.dbo.School_Class_Naming n
                    where n.SchoolID=@SchoolID and n.IsDelete=0 and " + InPeriod("n.NamingDate") + @" group by convert(nvarchar(10),n.NamingDate,120) order by NamingDay
                select ClassTypeName,NamingNum,NamingAmount from (" + NamingGroup("t.ClassTypeName", "") + ") g order by NamingAmount desc", Args(beginDate, endDate));
        }

        /// <summary>
        /// 教师列表（分页）：pCond 为账号、电话、姓名条件
        /// </summary>
        public DataSet TableForTeacherList(string beginDate, string endDate, int begin, int end, string cond, string orderBy)
        {
            // The left join keeps people with no classes, with zeros. NamingAmount is also exposed
            // as AllMoney. cond is Page's where, so it must start with "and" and use t columns
            // such as Username, Telephone or RealName. The totals rename ClassAmount to AllMoney,
            // which this query provides.
            return Page(@"select p.ContactPersonId as TeacherID,p.Username,p.Telephone,p.RealName,isnull(g.ClassCount,0) as ClassNum,isnull(g.StudentNum,0) as StudentNum
                    ,isnull(g.NamingNum,0) as NamingNum,isnull(g.NamingAmount,0) as NamingAmount,isnull(g.NamingAmount,0) as AllMoney
                from IAS.dbo.Fenvobex_ContactPerson p left join (" + NamingGroup("t.TeacherID", "") + @") g on g.TeacherID=p.ContactPersonId
                where p.ClientId=@SchoolID", cond, orderBy, begin, end, Args(beginDate, endDate), NamingTotals.Replace("ClassAmount", "AllMoney"));
        }

        /// <summary>
        /// 销售业绩：T0 合计，T1 各销售，T2 各渠道，T3 各咨询类型，T4 每日咨询，T5 每日报名
        /// </summary>
        public DataSet TableForSaleAchieve(string beginDate, string endDate)
        {
            // T0 sums the per-person groups, so every period consult counts once. The last table
            // counts sign-type orders per day by order CreateDate, independent of consults.
            return ExecuteDataSet("select " + SaleTotals + " from (" + SaleGroup("a.PersonID") + @") g
                select * from (" + SaleGroup("a.PersonID") + @") g order by OrderAmount desc
                select * from (" + SaleGroup("a.ChannelID") + @") g order by ConsultCount desc
                select * from (" + SaleGroup("a.ConsultType") + @") g order by ConsultCount desc
                select convert(nvarchar(10),a.CreateDateTime,120) as ConsultDay,count(*) as ConsultCount from (" + ConsultSql + @") a
                    group by convert(nvarchar(10),a.CreateDateTime,120) order by ConsultDay
                select convert(nvarchar(10),t.CreateDate,120) as OrderDay,count(*) as OrderNum,sum(t.TotalAmount) as OrderAmount from (" + StudentOrderDAO.OrderSql + @") t
                    where t.OrderType in " + SignTypes + " and " + InPeriod("t.CreateDate") + " group by convert(nvarchar(10),t.CreateDate,120) order by OrderDay",
                Args(beginDate, endDate));
        }

        /// <summary>
        /// 销售人员列表（分页）：pCond 为账号、电话、姓名条件
        /// </summary>
        public DataSet TableForSaleList(string beginDate, string endDate, int begin, int end, string cond, string orderBy)
        {
            // Undeleted staff without consults still appear, with zero counts. OrderAmount is
            // renamed TotalMoney, which the totals sum. cond has the same "and ..." form as Page's
            // where.
            return Page(@"select p.TID as PersonID,p.LoginName as Username,p.Telephone,p.RealName as PersonName,isnull(g.ConsultCount,0) as ConsultCount
                    ,isnull(g.QianDanCount,0) as QianDanCount,isnull(g.QianDanRate,0) as QianDanRate,isnull(g.OrderAmount,0) as TotalMoney
                from MS07_CMSPersonInfo p left join (" + SaleGroup("a.PersonID") + @") g on g.PersonID=p.TID
                where p.SchoolID=@SchoolID and p.IsDelete=0", cond, orderBy, begin, end, Args(beginDate, endDate),
                "count(*) as RowNum,sum(ConsultCount) as ConsultCount,sum(QianDanCount) as QianDanCount,sum(TotalMoney) as TotalMoney");
        }

        /// <summary>
        /// 班级业绩：T0 合计，T1 各班级类型，T2 各课程
        /// </summary>
        public DataSet TableForCourseAchieve(string beginDate, string endDate)
        {
            // Every select in this batch reads the same class list, which is filtered to classes
            // overlapping the period.
            string classes = "(" + CourseListSql + ") t";
            // The aggregate list is shared by the overall row, the class type groups and the
            // course groups, so all three have matching columns.
            const string sums = "count(*) as ClassNum,isnull(sum(StudentNum),0) as StudentNum,isnull(sum(ClassAmount),0) as ClassAmount,isnull(sum(NamingAmount),0) as NamingAmount";
            // The batch returns three tables: overall totals, then groups by ClassTypeName and by
            // CourseName, each in name order.
            return ExecuteDataSet("select " + sums + " from " + classes + @"
                select ClassTypeName," + sums + " from " + classes + @" group by ClassTypeName order by ClassTypeName
                select CourseName," + sums + " from " + classes + " group by CourseName order by CourseName", Args(beginDate, endDate));
        }

        /// <summary>
        /// 期间内开课的班级及其学生、金额与期间课消
        /// </summary>
        private static readonly string CourseListSql = @"select c.ClassID as Class_ID,c.ClassName as Class_Name,c.ClassTypeName,c.CourseName,c.TeacherName,c.OpenStatus as ClassStatus
                ,c.BeginDate,c.EndDate,c.ClassPrice,c.ClassNum,isnull(g.StudentNum,0) as StudentNum,isnull(g.ClassAmount,0) as ClassAmount
                ,isnull(g.NamingNum,0) as NamingNum,isnull(g.NamingAmount,0) as NamingAmount
            from (" + ClassDAO.ClassSql + ") c left join (" + NamingGroup("t.ClassID", "") + @") g on g.ClassID=c.ClassID
            where (@BeginDate='' or isnull(c.EndDate,@BeginDate)>=@BeginDate) and (@EndDate='' or isnull(c.BeginDate,@EndDate)<dateadd(day,1,@EndDate))";

        /// <summary>
        /// 班级列表（分页）：pCond 为班级名称、编号、类型条件
        /// </summary>
        public DataSet TableForCourseList(string beginDate, string endDate, int begin, int end, string cond)
        {
            // The order is fixed to Class_ID descending; cond must start with "and" and use
            // CourseListSql's column names, such as Class_Name or ClassTypeName.
            return Page(CourseListSql, cond, "Class_ID desc", begin, end, Args(beginDate, endDate), NamingTotals + ",sum(StudentNum) as StudentNum");
        }
        #endregion

        #region 学生
        /// <summary>
        /// 期间内入班的学生按班级金额排序；pSortType 为 asc/desc
        /// </summary>
        public DataSet TableForStudentInClassMoney(string beginDate, string endDate, string sortType)
        {
            // Only member rows whose JoinDate falls in the period are grouped, so ClassMoney sums
            // the class amounts of those enrollments. sortType is placed right after the column.
            return ExecuteDataSet("select StudentID,StudentName,ClassAmount as ClassMoney from (" + NamingGroup("t.StudentID", " and " + InPeriod("t.JoinDate"))
                + ") g order by ClassMoney " + sortType, Args(beginDate, endDate));
        }

        /// <summary>
        /// 学生按期间出勤次数排序
        /// </summary>
        public DataSet TableForStudentInNaming(string beginDate, string endDate, string sortType)
        {
            // All memberships are grouped here; NamingNum and AttendNum still count only namings
            // within the period.
            return ExecuteDataSet("select StudentID,StudentName,NamingNum,AttendNum from (" + NamingGroup("t.StudentID", "") + ") g order by AttendNum " + sortType,
                Args(beginDate, endDate));
        }

        /// <summary>
        /// 期间内入班的学生按报班数排序
        /// </summary>
        public DataSet TableForStudentInClassNum(string beginDate, string endDate, string sortType)
        {
            // ClassNum is count(distinct ClassID) over enrollments that joined in the period.
            return ExecuteDataSet("select StudentID,StudentName,ClassCount as ClassNum from (" + NamingGroup("t.StudentID", " and " + InPeriod("t.JoinDate"))
                + ") g order by ClassNum " + sortType, Args(beginDate, endDate));
        }

        /// <summary>
        /// 期间内入班的学生数：T0 按课程类型，T1 按课程
        /// </summary>
        public DataSet TableForStudentInSubject(string beginDate, string endDate, string sortType)
        {
            // Both selects use the same JoinDate filter, so the two tables cover the same
            // enrollments.
            string where = " and " + InPeriod("t.JoinDate");
            // StudentNum is a distinct student count for each series or course, so one student can
            // appear under several.
            return ExecuteDataSet("select SeriesName,StudentNum from (" + NamingGroup("t.SeriesName", where) + ") g order by StudentNum " + sortType
                + "\n select CourseName,StudentNum from (" + NamingGroup("t.CourseName", where) + ") g order by StudentNum " + sortType, Args(beginDate, endDate));
        }

        /// <summary>
        /// 学生列表（分页）：报班数、课消、期间已缴金额 AlreadyMoney；pCond 为账号、家长电话、姓名条件
        /// </summary>
        public DataSet TableForStudentList(string beginDate, string endDate, int begin, int end, string cond, string orderBy)
        {
            // The left join keeps students with no class membership, with zero counts.
            // AlreadyMoney sums payments dated in the period across all the student's orders. cond
            // must start with "and" and use t columns such as Username, Gardian_Tel or
            // StudentName.
            return Page(@"select s.StudentID,s.StudentName,s.UserName as Username,s.Gardian_Tel,s.Sex,s.CreateTime
                    ,isnull(g.ClassCount,0) as ClassCount,isnull(g.NamingNum,0) as NamingNum,isnull(g.SuplusNum,0) as SuplusNum
                    ,isnull((select sum(r.PayMoney) from WX.dbo.Student_Order_Receipts r join WX.dbo.Student_Order_Receivable v on v.ReceivableID=r.ReceivableID
                        join WX.dbo.Student_Order o on o.OrderID=v.OrderID where o.StudentID=s.StudentID and " + InPeriod("r.CreateDate") + @"),0) as AlreadyMoney
                from WX.dbo.Fenvobex_Student s left join (" + NamingGroup("t.StudentID", "") + @") g on g.StudentID=s.StudentID
                where s.ClientId=@SchoolID", cond, orderBy, begin, end, Args(beginDate, endDate),
                "count(*) as StudentNum,sum(NamingNum) as NamingNum,sum(AlreadyMoney) as AlreadyMoney");
        }

        /// <summary>
        /// 每月入班人数，按班级类型各一列（分页）；pTitleColumn 为 ([类型1],[类型2],...)，类型名以参数绑定
        /// </summary>
        public DataSet TableForStudentInMonthList(string beginDate, string endDate, int begin, int end, string titleColumn, string dataColumn, string orderBy)
        {
            // The T0, T1, ... keys are added to this dictionary while the columns are built below.
            var args = Args(beginDate, endDate);
            // Each match is one [name] in titleColumn, where "]]" inside the brackets stands for a
            // literal "]". For example, "[A],[B]]x]" gives the names "A" and "B]x".
            var columns = Regex.Matches(titleColumn ?? "", @"\[((?:[^\]]|\]\])*)\]").Cast<Match>().Select((m, i) =>
            {
                // The doubled bracket is turned back into the real name, which is then bound as a
                // parameter.
                string name = m.Groups[1].Value.Replace("]]", "]");
                // Each name is bound as @T0, @T1, ... in match order, so the SQL compares
                // ClassTypeName with a parameter rather than pasted text.
                args["T" + i] = name;
                // The alias re-escapes "]" so the bracketed column name parses; "B]x" becomes
                // [B]]x]. Each column counts that month's joins into classes of that type.
                return ",sum(case when c.ClassTypeName=@T" + i + " then 1 else 0 end) as [" + name.Replace("]", "]]") + "]";
            });
            // string.Concat enumerates the lazy Select before Page runs, so the T parameters are
            // in args in time. If titleColumn is empty, only StatisticsMonth is returned. The null
            // totals mean no totals select is run.
            return Page("select convert(nvarchar(7),m.JoinDate,120) as StatisticsMonth" + string.Concat(columns) + " from (" + ClassDAO.MemberSql
                + ") m join (" + ClassDAO.ClassSql + ") c on c.ClassID=m.ClassID where " + InPeriod("m.JoinDate") + " group by convert(nvarchar(7),m.JoinDate,120)",
                "", orderBy, begin, end, args, null);
        }

        /// <summary>
        /// 每月新增学生
        /// </summary>
        public DataSet TableForStudentInMonthLine(string beginDate, string endDate)
        {
            // Students are counted by their CreateTime month, so months without new students are
            // not listed.
            return ExecuteDataSet(@"select convert(nvarchar(7),s.CreateTime,120) as StatisticsMonth,count(*) as StudentNum from WX.dbo.Fenvobex_Student s
                where s.ClientId=@SchoolID and " + InPeriod("s.CreateTime") + " group by convert(nvarchar(7),s.CreateTime,120) order by StatisticsMonth",
                Args(beginDate, endDate));
        }
        #endregion
    }
}
