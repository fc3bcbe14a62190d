/*
 * Serves the current school's sales-consultation screens: consult lists, trial-class appointments,
 * dashboard reminders, period summaries and per-person statistics. Two row-set constants,
 * ConsultRows and AppointRows, are extended with InPeriod date filters, scope conditions and
 * caller fragments, then handed to Page. Page wraps any row set in row_number paging plus a count,
 * and may add further statements. Args builds the named parameters these queries reference
 * (school, person, today, tomorrow, the day after, the date range and the paging bounds), so
 * callers add only query-specific keys such as ConsultID. RemindRows supplies the reminder row
 * sets that both GetRemind and GetRemindNum count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 销售咨询 DAO（当前学校）：咨询（别名 ms46，跟进人 c）、约课（别名 t）、提醒与统计
    /// </summary>
    public class ConsultManageDAO : BaseDAO
    {
        public ConsultManageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 行集
        /// <summary>
        /// 咨询及其显示名称（别名 ms46；跟进人 c，创建人 cp）
        /// </summary>
        private const string ConsultRows = @"select ms46.TID,ms46.OrderNo,ms46.CustomSource,ms46.StudentID,ms46.StudentName,ms46.Sex,ms46.ParentName,ms46.ParentTel
                ,ms46.ParentMobile,ms46.WeChatNo,ms46.Birthday,DATEDIFF(year,ms46.Birthday,getdate()) as Age,ms46.ChannelID,ch.ChannelName
                ,ms46.ConsultType,ct.DictName as ConsultTypeName,ms46.IntroducePersonID,ms46.IntentionLevel,il.DictName as IntentionLevelName
                ,ms46.Content,ms46.FollowPersonID,c.RealName as FollowPersonName,ms46.ListCourseID,ms46.ListCourseName,ms46.OldSchoolName
                ,ms46.InvitationPerson,ms46.Stage,ms46.Institution,isnull(ms46.CallNum,0) as CallNum,ms46.LastFollowContent as FollowContent
                ,ms46.LastFollowDate as FollowDate,ms46.LastFollowType,ft.DictName as FollowTypeName,ms46.ShareDate,ms46.CreateDateTime
                ,ms46.CreateDateTime as CreateDate,ms46.CreateDateTime as CreateDateTime1,ms46.CreatePersonID,cp.RealName as CreatePersonName
            from MS46_SaleConsult ms46
            left join MS07_CMSPersonInfo c on c.TID=ms46.FollowPersonID
            left join MS07_CMSPersonInfo cp on cp.TID=ms46.CreatePersonID
            left join WX.dbo.Student_Channel ch on ch.SchoolID=ms46.SchoolID and ch.ChannelID=ms46.ChannelID
            left join Sale_Dictionary ct on ct.DictType='ConsultType' and ct.DictID=ms46.ConsultType
            left join Sale_Dictionary il on il.DictType='IntentionLevel' and il.DictID=ms46.IntentionLevel
            left join Sale_Dictionary ft on ft.DictType='FollowType' and ft.DictID=ms46.LastFollowType
            where ms46.SchoolID=@SchoolID and ms46.IsDelete=0 ";

        /// <summary>
        /// 约课（别名 t）：AStatus 为 '1' 已试听、'2' 已过期未试听、'0' 待试听；IsAppoint 为 1 表示未试听且临期（明天之前）或超期
        /// </summary>
        private const string AppointRows = @"select t.* from (
                select ac.TID,ac.AppointNo,ac.ConsultID,ac.ClassID,cl.Class_Name as ClassName,ac.AppointDate,ac.IsAttend
                    ,case when ac.IsAttend=1 then '1' when ac.AppointDate<@Today then '2' else '0' end as AStatus
                    ,case when isnull(ac.IsAttend,0)=0 and ac.AppointDate<@Soon then 1 else 0 end as IsAppoint
                    ,ms46.StudentName,ms46.ParentTel,ms46.FollowPersonID,c.RealName as FollowPersonName,ms46.CreatePersonID,ac.CreateDateTime
                from TS46_04_AppointClass ac
                join MS46_SaleConsult ms46 on ms46.TID=ac.ConsultID and ms46.IsDelete=0
                left join WX.dbo.School_Class_Profile cl on cl.Class_ID=ac.ClassID
                left join MS07_CMSPersonInfo c on c.TID=ms46.FollowPersonID
                where ac.SchoolID=@SchoolID and ac.IsDelete=0) t where 1=1 ";

        /// <summary>
        /// 创建日期在 @BeginDate 至 @EndDate（含）之间，日期为空时不限
        /// </summary>
        private static string InPeriod(string pColumn)
        {
            // Each bound is optional because an empty parameter turns its test true: with only
            // EndDate set, just the upper limit applies. The column appears twice through {0}, and
            // the end day is inclusive through "< EndDate + 1 day". The filter relies on Args
            // always binding @BeginDate and @EndDate, with "" for null.
            return string.Format(" and (@BeginDate='' or {0}>=@BeginDate) and (@EndDate='' or {0}<DateAdd(day,1,@EndDate))", pColumn);
        }

        /// <summary>
        /// 参数：学校、当前人员、今天/明天/后天、日期范围和第 (begin, end] 条
        /// </summary>
        private Dictionary<string, object> Args(int pBegin = 0, int pEnd = 0, string pBeginDate = null, string pEndDate = null)
        {
            // Dates come from the application server clock through DateTime.Today. Soon is today
            // plus two days, so AppointRows marks an unattended appointment tomorrow afternoon
            // with IsAppoint 1 but not one the day after tomorrow. The paging bounds default to 0
            // and 0, which would select no rows if passed to Page. Non-paged calls use them only
            // as parameters.
            return new Dictionary<string, object>
            {
                { "SchoolID", CurrentUserInfo.SchoolID }, { "PersonID", CurrentUserInfo.PersonID },
                { "Today", DateTime.Today }, { "Tomorrow", DateTime.Today.AddDays(1) }, { "Soon", DateTime.Today.AddDays(2) },
                { "BeginDate", pBeginDate ?? "" }, { "EndDate", pEndDate ?? "" }, { "Begin", pBegin }, { "End", pEnd }
            };
        }

        /// <summary>
        /// 分页：Tables[0] 为行集按 pOrderBy（外层别名 a）排序后的第 (@Begin, @End] 条，Tables[1] 为总数，其后为 pMore 的结果
        /// </summary>
        private DataSet Page(string pRows, string pOrderBy, IDictionary<string, object> pArgs, string pMore = "")
        {
            // The row set appears twice, once numbered by pOrderBy and once counted, so it must be
            // a complete select without its own order by, because SQL Server rejects order by in a
            // derived table without TOP. Begin 10 and End 20 return rows 11 to 20. pOrderBy must
            // use outer alias a, and any pMore statements run in the same batch with the same
            // parameters and produce the later tables.
            return ExecuteDataSet(@"select * from (select row_number() over (order by " + pOrderBy + ") as __rn,a.* from (" + pRows + @") a) p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*) from (" + pRows + ") a " + pMore, pArgs);
        }
        #endregion

        #region 字典
        /// <summary>
        /// 销售字典（ConsultType、IntentionLevel、FollowType、Label）：共用的与本校的
        /// </summary>
        public DataSet GetDictionary(string pDictType)
        {
            // Shared entries are those with a null SchoolID (unlike other tables here, an empty
            // string does not count as shared); DictID breaks ties in sort order.
            return ExecuteDataSet(@"select DictID,DictName from Sale_Dictionary
                where DictType=@DictType and (SchoolID is null or SchoolID=@SchoolID) order by sort,DictID",
                new { DictType = pDictType, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 当前人员是否市场主管（属于校长或销售主管部门）
        /// </summary>
        public DataSet GetLoginInfo()
        {
            // Always returns exactly one row that echoes the person ID; IsManage is 1 when a
            // non-deleted membership links this person to a non-deleted organisation with one of
            // the two given names.
            return ExecuteDataSet(@"select @PersonID as PersonID,case when exists(select 1 from SMS07_PersonOrg po
                    join SMS05_Organization o on o.TID=po.OrgID and o.IsDelete=0
                    where po.PersonID=@PersonID and po.IsDelete=0 and o.OrgName in (N'校长',N'销售主管')) then 1 else 0 end as IsManage",
                new { CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 创建过咨询的人员
        /// </summary>
        public DataSet GetCreatePersonList()
        {
            // distinct removes repeated creators; a creator ID without a matching person row shows
            // the ID itself as RealName.
            return ExecuteDataSet(@"select distinct ms46.CreatePersonID as PersonID,isnull(p.RealName,ms46.CreatePersonID) as RealName
                from MS46_SaleConsult ms46 left join MS07_CMSPersonInfo p on p.TID=ms46.CreatePersonID
                where ms46.SchoolID=@SchoolID and ms46.IsDelete=0 order by RealName", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 渠道来源
        /// </summary>
        public DataSet GetChannelList()
        {
            // Channels of the current school ordered by ID.
            return ExecuteDataSet("select ChannelID,ChannelName from WX.dbo.Student_Channel where SchoolID=@SchoolID order by ChannelID",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 课程
        /// </summary>
        public DataSet GetCourseList()
        {
            // Courses of the current school ordered by sort; the row carries TypeID and
            // CourseName.
            return ExecuteDataSet("select TypeID,CourseName from WX.dbo.School_Course where SchoolId=@SchoolID order by sort",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 可作跟进人的教职工：部门（空或 -1 为全部）与姓名筛选
        /// </summary>
        public DataSet GetFollowManList(string pOrgID, string pCondition)
        {
            // An empty or "-1" department means no department filter, and an empty condition means
            // no name filter; the name test is a substring LIKE, so an input such as "Li" matches
            // any name containing it.
            return ExecuteDataSet(@"select p.TID as PersonID,p.RealName,p.LoginName from MS07_CMSPersonInfo p
                where p.SchoolID=@SchoolID and p.IsDelete=0
                    and (@OrgID='' or @OrgID='-1' or p.TID in (select PersonID from TS05_02_Person_Org where OrgID=@OrgID and IsDelete=0))
                    and (@Condition='' or p.RealName like '%'+@Condition+'%') order by p.RealName",
                new { CurrentUserInfo.SchoolID, OrgID = pOrgID ?? "", Condition = pCondition ?? "" });
        }

        /// <summary>
        /// 本校在读学生（按姓名或家长电话筛选）：Tables[0] 第 (begin, end] 条，Tables[1] 总数
        /// </summary>
        public DataSet GetStudentList(string pCondition, int pBegin, int pEnd)
        {
            var args = Args(pBegin, pEnd);
            // Condition is added on top of the standard Args keys because the student filter below
            // references it.
            args["Condition"] = pCondition ?? "";
            // Only students whose StudentStatus is 'A' are listed; the condition matches a
            // substring of either the name or the guardian phone, and results are ordered by name.
            return Page(@"select s.StudentID,s.UserName,s.StudentName,s.Sex,s.Birthday,s.Gardian_Name,s.Gardian_Tel
                from WX.dbo.Fenvobex_Student s where s.ClientId=@SchoolID and s.StudentStatus='A'
                    and (@Condition='' or s.StudentName like '%'+@Condition+'%' or s.Gardian_Tel like '%'+@Condition+'%')", "a.StudentName", args);
        }
        #endregion

        #region 咨询
        /// <summary>
        /// 市场咨询列表：创建日期在范围内，pConditions 为别名 ms46 上的条件
        /// </summary>
        public DataSet GetConsultListForMarket(string pConditions, string pBeginDate, string pEndDate, int pBegin, int pEnd, string pOrderBy)
        {
            // pConditions is appended after the creation-date filter and must start with "and";
            // pOrderBy comes from the caller and must name output columns of ConsultRows through
            // alias a, e.g. a.CreateDate desc.
            return Page(ConsultRows + InPeriod("ms46.CreateDateTime") + " " + pConditions, pOrderBy, Args(pBegin, pEnd, pBeginDate, pEndDate));
        }

        /// <summary>
        /// 销售咨询列表：pSearchType 为 1 时只列当前人员跟进的，为 2 时只列未分配的，其余为全部
        /// </summary>
        public DataSet GetConsultListForSale(string pConditions, string pBeginDate, string pEndDate, int pBegin, int pEnd, string pSearchType, string pOrderBy)
        {
            // Any other pSearchType, including null, adds no scope; "2" treats both a null and an
            // empty FollowPersonID as unassigned.
            string scope = pSearchType == "1" ? " and ms46.FollowPersonID=@PersonID"
                : pSearchType == "2" ? " and isnull(ms46.FollowPersonID,'')=''" : "";
            // Scope goes before the caller's conditions, and both filters share the same ms46
            // alias.
            return Page(ConsultRows + InPeriod("ms46.CreateDateTime") + scope + " " + pConditions, pOrderBy, Args(pBegin, pEnd, pBeginDate, pEndDate));
        }

        /// <summary>
        /// 咨询详情：Tables[0] 咨询，Tables[1] 客户标签
        /// </summary>
        public DataSet GetConsultDetail(string pConsultID)
        {
            var args = Args();
            // ConsultID is bound once and used by both statements below.
            args["ConsultID"] = pConsultID ?? "";
            // Two result sets: the consult row and its labels; a label without a matching shared
            // or same-school dictionary entry still appears, with a null LabelName.
            return ExecuteDataSet(ConsultRows + @" and ms46.TID=@ConsultID
                select l.LabelID,d.DictName as LabelName from TS46_01_ConsultLabel l
                left join Sale_Dictionary d on d.DictType='Label' and d.DictID=l.LabelID and (d.SchoolID is null or d.SchoolID=l.SchoolID)
                where l.ConsultID=@ConsultID and l.SchoolID=@SchoolID and l.IsDelete=0", args);
        }

        /// <summary>
        /// 咨询的跟进记录，新的在前
        /// </summary>
        public DataSet GetFollowRecordList(string pConsultID)
        {
            // NextConsultDate on these records is what the Daily reminder checks against today.
            return ExecuteDataSet(@"select r.TID,r.ConsultID,r.Content,r.NextConsultDate,r.CreateDateTime as FollowDate,r.CreatePersonID,p.RealName as FollowPersonName
                from TS46_02_FollowRecord r left join MS07_CMSPersonInfo p on p.TID=r.CreatePersonID
                where r.ConsultID=@ConsultID and r.SchoolID=@SchoolID and r.IsDelete=0 order by r.CreateDateTime desc",
                new { ConsultID = pConsultID ?? "", CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 期间内全校的咨询数、分配数、跟进数、约课数、试听数、订单数与订单金额
        /// </summary>
        public DataSet GetPeriodSummary(string pBeginDate, string pEndDate)
        {
            // A single row of seven scalar subqueries, each filtered by its own date column:
            // consults by creation date, shares by ShareDate, follow records by creation date,
            // appointments and attendances by AppointDate, and orders by OrderDate.
            return ExecuteDataSet(@"select
                (select count(*) from MS46_SaleConsult ms46 where ms46.SchoolID=@SchoolID and ms46.IsDelete=0" + InPeriod("ms46.CreateDateTime") + @") as ConsultNum
                ,(select count(*) from MS46_SaleConsult ms46 where ms46.SchoolID=@SchoolID and ms46.IsDelete=0" + InPeriod("ms46.ShareDate") + @") as ShareNum
                ,(select count(*) from TS46_02_FollowRecord r where r.SchoolID=@SchoolID and r.IsDelete=0" + InPeriod("r.CreateDateTime") + @") as FollowNum
                ,(select count(*) from TS46_04_AppointClass ac where ac.SchoolID=@SchoolID and ac.IsDelete=0" + InPeriod("ac.AppointDate") + @") as AppointNum
                ,(select count(*) from TS46_04_AppointClass ac where ac.SchoolID=@SchoolID and ac.IsDelete=0 and ac.IsAttend=1" + InPeriod("ac.AppointDate") + @") as AttendNum
                ,(select count(*) from MS61_OrderOnline o where o.SchoolID=@SchoolID and o.IsDelete=0" + InPeriod("o.OrderDate") + @") as OrderNum
                ,(select isnull(sum(o.OrderAmount),0) from MS61_OrderOnline o where o.SchoolID=@SchoolID and o.IsDelete=0" + InPeriod("o.OrderDate") + ") as OrderAmount",
                Args(0, 0, pBeginDate, pEndDate));
        }

        /// <summary>
        /// 当前人员跟进的、其学生在期间内有订单的咨询：Tables[0] 分页，Tables[1] 总数，Tables[2] 订单数与金额
        /// </summary>
        public DataSet GetOrderForSale(string pBeginDate, string pEndDate, int pBegin, int pEnd)
        {
            // Starts with " from" so it can follow either select list; it is reused below for the
            // consult filter and the summary.
            string orders = " from MS61_OrderOnline o where o.SchoolID=@SchoolID and o.IsDelete=0" + InPeriod("o.OrderDate");
            // Tables[0] and Tables[1] list this person's consults whose student has an order in
            // the period; a consult with a null StudentID never matches. Tables[2] counts those
            // orders one per order, not per consult, and PayAmount sums only orders with IsPay=1.
            return Page(ConsultRows + " and ms46.FollowPersonID=@PersonID and ms46.StudentID in (select o.StudentID" + orders + ")",
                "a.FollowDate desc,a.CreateDate desc", Args(pBegin, pEnd, pBeginDate, pEndDate),
                @"select count(*) as OrderNum,isnull(sum(o.OrderAmount),0) as OrderAmount,isnull(sum(case when o.IsPay=1 then o.OrderAmount else 0 end),0) as PayAmount"
                    + orders + " and o.StudentID in (select StudentID from MS46_SaleConsult where SchoolID=@SchoolID and IsDelete=0 and FollowPersonID=@PersonID)");
        }

        /// <summary>
        /// 扫码报名生成的咨询（创建人 sync）
        /// </summary>
        public DataSet GetListByQrCode(string pBeginDate, string pEndDate, int pBegin, int pEnd)
        {
            // Only consults whose creator ID is 'sync', filtered by creation date and newest
            // first.
            return Page(ConsultRows + " and ms46.CreatePersonID='sync'" + InPeriod("ms46.CreateDateTime"), "a.CreateDate desc", Args(pBegin, pEnd, pBeginDate, pEndDate));
        }

        /// <summary>
        /// 办理报名时选择咨询：pWhere 为别名 a 上的条件
        /// </summary>
        public DataSet GetConsultInfoForOrder(string pWhere, int pBegin, int pEnd)
        {
            // Wrapping ConsultRows as alias a lets pWhere use the output names, such as
            // FollowPersonName; no date filter is applied here.
            return Page("select a.* from (" + ConsultRows + ") a where 1=1" + pWhere, "a.CreateDate desc", Args(pBegin, pEnd));
        }

        /// <summary>
        /// 相同电话的咨询
        /// </summary>
        public DataSet GetPhoneNoForCheck(string pPhoneNo)
        {
            var args = Args();
            // PhoneNo is added to the default Args so both phone columns can be compared with one
            // parameter.
            args["PhoneNo"] = pPhoneNo ?? "";
            // A match on either the landline or the mobile column counts, oldest first; the result
            // is not paged, so the order by here is allowed.
            return ExecuteDataSet(ConsultRows + " and (ms46.ParentTel=@PhoneNo or ms46.ParentMobile=@PhoneNo) order by ms46.CreateDateTime", args);
        }
        #endregion

        #region 约课
        /// <summary>
        /// 约课列表：市场看全校，销售只看自己跟进的咨询；试听日期在范围内
        /// </summary>
        public DataSet GetAppiontList(string pBeginDate, string pEndDate, int pBegin, int pEnd, string pCondition, bool pForSale)
        {
            // AppointRows ends in "where 1=1 ", so the period filter on t.AppointDate, the sales
            // scope and pCondition can each append "and" terms; pCondition must start with "and".
            return Page(AppointRows + InPeriod("t.AppointDate") + (pForSale ? " and t.FollowPersonID=@PersonID" : "") + pCondition,
                "a.AppointDate desc", Args(pBegin, pEnd, pBeginDate, pEndDate));
        }

        /// <summary>
        /// 咨询的约课（咨询ID为空时为全部），pWhere 为别名 t 上的条件
        /// </summary>
        public DataSet GetFollowAppointInfo(string pConsultID, int pBegin, int pEnd, string pWhere)
        {
            var args = Args(pBegin, pEnd);
            args["ConsultID"] = pConsultID ?? "";
            // An empty ConsultID disables the consult filter, so every appointment of the school
            // is listed.
            return Page(AppointRows + " and (@ConsultID='' or t.ConsultID=@ConsultID)" + pWhere, "a.AppointDate desc", args);
        }
        #endregion

        #region 统计
        /// <summary>
        /// 按人员统计：市场按创建人（创建日期在期间内），销售按跟进人（分配日期在期间内）。
        /// Tables[0] 每人的咨询、跟进、约课、试听、成单数（分页），Tables[1] 人数，Tables[2] 合计，Tables[3] 按咨询数的前 10 名
        /// </summary>
        public DataSet GetStatistics(string pBeginDate, string pEndDate, int pBegin, int pEnd, bool pForSale)
        {
            // The flag picks both the grouping column and, below, the period column: ShareDate for
            // sales, creation date for marketing.
            string person = pForSale ? "ms46.FollowPersonID" : "ms46.CreatePersonID";
            // Follow records and appointments are counted per consult in grouped subqueries before
            // joining, so the join never multiplies consult rows. od is a distinct list of
            // students, so each consult adds at most 1 to OrderNum. Only the consults are limited
            // to the period. A person with three consults, one having two follow records and
            // another one, gets ConsultNum 3 and FollowNum 3. Consults without a person are left
            // out.
            string rows = @"select g.PersonID,isnull(p.RealName,g.PersonID) as RealName,g.ConsultNum,g.FollowNum,g.AppointNum,g.AttendNum,g.OrderNum from (
                    select " + person + @" as PersonID,count(*) as ConsultNum,isnull(sum(fr.FollowNum),0) as FollowNum,isnull(sum(ap.AppointNum),0) as AppointNum
                        ,isnull(sum(ap.AttendNum),0) as AttendNum,sum(case when od.StudentID is null then 0 else 1 end) as OrderNum
                    from MS46_SaleConsult ms46
                    left join (select ConsultID,count(*) as FollowNum from TS46_02_FollowRecord where SchoolID=@SchoolID and IsDelete=0 group by ConsultID) fr on fr.ConsultID=ms46.TID
                    left join (select ConsultID,count(*) as AppointNum,sum(case when IsAttend=1 then 1 else 0 end) as AttendNum
                        from TS46_04_AppointClass where SchoolID=@SchoolID and IsDelete=0 group by ConsultID) ap on ap.ConsultID=ms46.TID
                    left join (select distinct StudentID from MS61_OrderOnline where SchoolID=@SchoolID and IsDelete=0) od on od.StudentID=ms46.StudentID
                    where ms46.SchoolID=@SchoolID and ms46.IsDelete=0 and isnull(" + person + ",'')<>''" + InPeriod(pForSale ? "ms46.ShareDate" : "ms46.CreateDateTime") + @"
                    group by " + person + @") g
                left join MS07_CMSPersonInfo p on p.TID=g.PersonID";
            // The row set is reused three times: the paged page, Tables[2] with sums over all
            // people rather than the page, and Tables[3] ranking the first 10 by the same
            // ConsultNum and RealName ordering as the list.
            return Page(rows, "a.ConsultNum desc,a.RealName", Args(pBegin, pEnd, pBeginDate, pEndDate),
                @"select isnull(sum(ConsultNum),0) as ConsultNum,isnull(sum(FollowNum),0) as FollowNum,isnull(sum(AppointNum),0) as AppointNum
                    ,isnull(sum(AttendNum),0) as AttendNum,isnull(sum(OrderNum),0) as OrderNum from (" + rows + @") a
                select * from (select row_number() over (order by a.ConsultNum desc,a.RealName) as Ranking,a.* from (" + rows + ") a) r where Ranking<=10 order by Ranking");
        }
        #endregion

        #region 工作台提醒
        /// <summary>
        /// 提醒的行集（均为当前人员跟进的咨询）：Following 待跟进（别名 a，未跟进过），Daily 今天应跟进（别名 t），
        /// OrderAmount 未付款订单（别名 t），BackFollow 已试听未回访（别名 t），Audition 待试听（别名 t）
        /// </summary>
        private static string RemindRows(string pRemind)
        {
            // Each kind returns a row set ending in a condition, so GetRemind can append pWhere; a
            // name matching no case, including "Audition", falls to the default.
            switch (pRemind)
            {
                case "Following":
                    // A CallNum that is null or 0 marks a consult as never followed; it uses
                    // ConsultRows, so pWhere works on its output names through alias a.
                    return "select a.* from (" + ConsultRows + " and ms46.FollowPersonID=@PersonID and isnull(ms46.CallNum,0)=0) a where 1=1 ";
                case "Daily":
                    // The today-to-tomorrow range matches a NextConsultDate at any time today;
                    // this is one row per follow record, so a consult with two records due today
                    // appears twice.
                    return @"select t.* from (select r.TID,r.ConsultID,r.Content,r.NextConsultDate,r.CreateDateTime as FollowDate,ms46.StudentName,ms46.ParentTel
                        from TS46_02_FollowRecord r join MS46_SaleConsult ms46 on ms46.TID=r.ConsultID and ms46.IsDelete=0
                        where r.SchoolID=@SchoolID and r.IsDelete=0 and ms46.FollowPersonID=@PersonID
                            and r.NextConsultDate>=@Today and r.NextConsultDate<@Tomorrow) t where 1=1 ";
                case "OrderAmount":
                    // Unpaid means IsPay null or 0; orders join consults by student and school, so
                    // an order appears once for each of this person's consults on the same
                    // student.
                    return @"select t.* from (select o.TID as OrderID,o.OrderNo,o.OrderDate,isnull(o.OrderAmount,0) as OrderAmount,ms46.TID as ConsultID,ms46.StudentName,ms46.ParentTel
                        from MS61_OrderOnline o join MS46_SaleConsult ms46 on ms46.StudentID=o.StudentID and ms46.SchoolID=o.SchoolID and ms46.IsDelete=0
                        where o.SchoolID=@SchoolID and o.IsDelete=0 and isnull(o.IsPay,0)=0 and ms46.FollowPersonID=@PersonID) t where 1=1 ";
                case "BackFollow":
                    // Attended appointments with no non-deleted callback row.
                    return AppointRows + @" and t.FollowPersonID=@PersonID and t.IsAttend=1
                        and not exists(select 1 from TS46_05_AppointClass_CallBack cb where cb.AppointID=t.TID and cb.IsDelete=0)";
                default:
                    // Every unattended appointment of this person's consults, including past ones
                    // that AStatus marks '2'.
                    return AppointRows + " and t.FollowPersonID=@PersonID and isnull(t.IsAttend,0)=0";
            }
        }

        /// <summary>
        /// 提醒列表：Tables[0] 第 (begin, end] 条，Tables[1] 总数；pWhere 为行集别名上的条件
        /// </summary>
        public DataSet GetRemind(string pRemind, string pWhere, int pBegin, int pEnd)
        {
            // Page re-wraps the row set as alias a, so these orders use a whatever the inner
            // alias; Audition and any unknown name sort by AppointDate.
            string order = pRemind == "Following" ? "a.CreateDate desc" : pRemind == "Daily" ? "a.NextConsultDate" : pRemind == "OrderAmount" ? "a.OrderDate desc" : "a.AppointDate desc";
            // pWhere goes after the reminder's own conditions and must use the inner alias, a for
            // Following and t for the others.
            return Page(RemindRows(pRemind) + pWhere, order, Args(pBegin, pEnd));
        }

        /// <summary>
        /// 各提醒的条数
        /// </summary>
        public DataSet GetRemindNum()
        {
            // Counts each reminder row set with the same SQL that GetRemind pages, without pWhere,
            // so a count equals that list's unfiltered total; Args supplies the person and the
            // dates.
            return ExecuteDataSet(@"select (select count(*) from (" + RemindRows("Following") + @") x) as FollowingNum
                ,(select count(*) from (" + RemindRows("Daily") + @") x) as DailyNum
                ,(select count(*) from (" + RemindRows("OrderAmount") + @") x) as OrderAmountNum
                ,(select count(*) from (" + RemindRows("BackFollow") + @") x) as BackFollowNum
                ,(select count(*) from (" + RemindRows("Audition") + ") x) as AuditionNum", Args());
        }
        #endregion
    }
}
