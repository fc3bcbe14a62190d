/*
 * Reads and writes, through the BaseDAO execute helpers, the data behind school management: the
 * current school's child schools, its staff accounts, head-office clients with their finance,
 * product sales, service logs and stages, and lookup lists. Most list methods append a
 * caller-written condition string that begins with 'and' after a fixed 'where 1=1'. They number
 * rows with row_number, return the (begin, end] slice, and add a count or sum statement in the
 * same batch, so callers read results by table index. CurrentUserInfo's SchoolID and PersonID
 * scope several queries. The init and sync methods run caller-supplied SQL inside the caller's
 * transaction, and the upload methods run caller SQL outside any transaction.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 学校管理 DAO（当前学校管理的学校及其教职工账户）
    /// </summary>
    public class SchoolDAO : BaseDAO
    {
        /// <summary>
        /// The user info goes to BaseDAO; CurrentUserInfo.SchoolID and PersonID, read below, are
        /// the values that scope several queries.
        /// </summary>
        public SchoolDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 字典
        /// <summary>
        /// 职位列表
        /// </summary>
        public DataSet GetPoison()
        {
            // Soft-deleted positions are left out, and TID comes back as PositionID, the value
            // staff rows hold in Position (see the join in GetPersonList).
            return ExecuteDataSet("select TID as PositionID,PositionName from MS08_Position where IsDelete=0 order by PositionName");
        }

        /// <summary>
        /// 可负责学校的销售：当前学校启用的教职工
        /// </summary>
        public DataSet GetBussinessMan()
        {
            // Only non-deleted staff of the current school whose AccountStatus is 'on'; TID comes
            // back as BussinessMan, the column a school row keeps its sales person in.
            return ExecuteDataSet(@"select TID as BussinessMan,RealName as BussinessManName from MS07_CMSPersonInfo
                where SchoolID=@SchoolID and IsDelete=0 and AccountStatus='on' order by RealName", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学校可开通的权限
        /// </summary>
        public DataSet GetRigths()
        {
            // Unfiltered: every right in the IAS rights table, ordered by RID, the same key
            // GetSchoolByID returns for a school's rights.
            return ExecuteDataSet("select RID,RightName from IAS.dbo.Fenvobex_Rights order by RID");
        }
        #endregion

        #region 学校
        /// <summary>
        /// 学校列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（以 and 开头）</param>
        public DataSet GetSchoolList(string pFilter, int pBegin, int pEnd)
        {
            // The inner select keeps non-deleted children of the current school and repeats
            // ClientStatus as SchoolStatus, so the filter may use either name; 'where 1=1' lets
            // pFilter start with 'and', and an empty filter keeps every row. The same text feeds
            // the count, so the total matches the filter.
            string from = @" from (select s.*,s.ClientStatus as SchoolStatus from MS02_SchoolInfo s
                    where s.ParentID=@SchoolID and s.IsDelete=0) t where 1=1" + pFilter;
            // Rows are numbered newest CreateDateTime first; with Begin 20 and End 40 the outer
            // where keeps __rn 21 through 40, and the second statement returns the unpaged count
            // as Tables[1].
            string sql = @"select TID,UserName,ClientName,InsertName,ClientType,BussinessManName,ContactsName,ContactsPhone
                    ,Address_Province,Address_City,Address_District,SchoolStatus,IsWhiteList,CreateDateTime from (
                    select row_number() over (order by t.CreateDateTime desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from;
            // The anonymous object supplies @SchoolID, @Begin and @End.
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 学校详情：Tables[0] 为学校，Tables[1] 为其权限
        /// </summary>
        public DataSet GetSchoolByID(string pSchoolID)
        {
            // Both statements share @TID; a deleted or unknown school gives an empty Tables[0],
            // and a school with no rights gives an empty Tables[1].
            return ExecuteDataSet(@"select TID,ParentID,UserName,Password,ClientName,InsertName,ClientType,Distributor,BussinessMan,BussinessManName
                    ,ContactsName,ContactsPhone,Address_Province,Address_City,Address_District,Address_Detail,Postcode,Remark
                    ,ClientStatus as SchoolStatus,IsWhiteList
                from MS02_SchoolInfo where TID=@TID and IsDelete=0
                select RID from IAS.dbo.Fenvobex_Client_Rights where ClientID=@TID", new { TID = pSchoolID });
        }

        /// <summary>
        /// 建议的新学校编号（C + 四位数字）
        /// </summary>
        public DataSet GetSchoolCode()
        {
            // Strips C from every five-character UserName starting with C, takes the largest
            // number and adds one, then left-pads to four digits: a maximum of C0041 gives
            // 41+1=42, '0000'+'42' cut to its right four characters is '0042', so C0042; with no
            // matching names isnull yields C0001.
            return ExecuteDataSet(@"select 'C' + right('0000' + cast(isnull(max(cast(replace(UserName,'C','') as int)),0) + 1 as varchar(10)),4)
                from MS02_SchoolInfo where UserName like 'C____'");
        }

        /// <summary>
        /// 登录名是否已被使用（教职工、学校及小程序账户）
        /// </summary>
        public DataSet CheckUserName(string pLoginName)
        {
            // Union all over staff login names (non-deleted only), client user names and
            // contact-person user names; any row means the name is taken, and a name used in
            // several places returns several rows.
            return ExecuteDataSet(@"select LoginName from MS07_CMSPersonInfo where LoginName=@LoginName and IsDelete=0
                union all
                select UserName from IAS.dbo.Fenvobex_Client where UserName=@LoginName
                union all
                select Username from IAS.dbo.Fenvobex_ContactPerson where Username=@LoginName", new { LoginName = pLoginName });
        }
        #endregion

        #region 教职工
        /// <summary>
        /// 当前学校的教职工账户：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（以 and 开头）</param>
        public DataSet GetPersonList(string pFilter, int pBegin, int pEnd)
        {
            // The left join keeps staff whose Position is empty or unknown, with a null
            // PositionName; the filter works on alias t, so it may use PositionName as well as
            // staff columns.
            string from = @" from (select s.*,o.PositionName from MS07_CMSPersonInfo s
                    left join MS08_Position o on o.TID=s.Position
                    where s.SchoolID=@SchoolID and s.IsDelete=0) t where 1=1" + pFilter;
            // Same paging scheme as GetSchoolList: newest CreateDateTime first, rows (Begin, End],
            // then the filtered count.
            string sql = @"select TID,LoginName,RealName,Sex,Mobile,Position,PositionName,EntryDate,AccountStatus from (
                    select row_number() over (order by t.CreateDateTime desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 教职工详情
        /// </summary>
        public DataSet GetPersonByID(string pPersonID)
        {
            // A deleted or unknown ID returns an empty table, not an error.
            return ExecuteDataSet(@"select TID,LoginName,RealName,Sex,Origin,MaritalStatus,Birthday,Address,Telephone,Mobile,ContactMan,ContactManTele
                    ,IDCardNo,Education,Position,OnboardTime,Email,QQ,MSN,SalaryAccount,EntryDate,PhotoUrl,AccountStatus
                from MS07_CMSPersonInfo where TID=@TID and IsDelete=0", new { TID = pPersonID });
        }
        #endregion

        #region 客户（总部的加盟校）
        /// <summary>
        /// 客户（别名 A）及其客户经理姓名
        /// </summary>
        private const string ClientSql = @"select A.ClientId,A.UserName,A.ClientName,A.ClientType,A.BussinessMan,s.BussinessManName,A.Stage,A.CreateTime
                ,A.ClientStatus,A.Telephone,A.Address_Province,A.Address_City
            from IAS.dbo.Fenvobex_Client A left join MS02_SchoolInfo s on s.TID=A.ClientId and s.IsDelete=0";

        /// <summary>
        /// 登录人员的职位（部门）：PositionName
        /// </summary>
        public DataSet GetSysLoginPersonOrg()
        {
            // The inner join on a non-deleted position means a user with no position, or with a
            // deleted one, gets no row.
            return ExecuteDataSet(@"select o.PositionName,p.RealName as PersonName from MS07_CMSPersonInfo p
                    join MS08_Position o on o.TID=p.Position and o.IsDelete=0
                where p.TID=@PersonID and p.IsDelete=0", new { CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 客户列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pCondition">别名 A 上的条件（以 and 开头）</param>
        public DataSet GetClientSchoolList(int pBegin, int pEnd, string pCondition, string pOrderBy)
        {
            // The condition goes after 'where 1=1' on ClientSql, so it may address alias A or s;
            // PageSql builds the paged statement over this source with the given order, and
            // @Begin/@End pick the slice.
            return ExecuteDataSet(PageSql(ClientSql + " where 1=1" + pCondition, pOrderBy), new { Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 客户列表及订单日期在 [pBeginDate, pEndDate] 内的收支：Tables[0] 分页，Tables[1] 总数，Tables[2] 合计
        /// </summary>
        public DataSet GetClientFinanceList(int pBegin, int pEnd, string pCondition, string pOrderBy, string pBeginDate, string pEndDate)
        {
            // Order sums are grouped per client before the join, so each client stays one row. An
            // order counts when OrderDate is on or after BeginDate and before the day after
            // EndDate, so any time on the end day is included. The balance comes from BalanceSql
            // and ignores the date range; missing values become 0 through isnull.
            string from = @"select c.*,isnull(f.AddAmount,0) as AddAmount,isnull(f.MinusAmount,0) as MinusAmount,isnull(b.CurrentBalance,0) as CurrentBalance
                from (" + ClientSql + " where 1=1" + pCondition + @") c
                left join (select ClientID,sum(AddAmount) as AddAmount,sum(MinusAmount) as MinusAmount from WX.dbo.School_Order
                    where OrderDate>=@BeginDate and OrderDate<DateAdd(day,1,@EndDate) group by ClientID) f on f.ClientID=c.ClientId
                left join (" + BalanceSql + ") b on b.ClientID=c.ClientId";
            // The totals statement wraps the same unpaged source, so Tables[2] sums every filtered
            // client, not just the page.
            return ExecuteDataSet(PageSql(from, pOrderBy) + @"
                select isnull(sum(AddAmount),0) as AddAmount,isnull(sum(MinusAmount),0) as MinusAmount,isnull(sum(CurrentBalance),0) as CurrentBalance from (" + from + ") t",
                new { Begin = pBegin, End = pEnd, BeginDate = pBeginDate, EndDate = pEndDate });
        }

        /// <summary>
        /// 各客户的账户余额：最近一张订单之后的余额
        /// </summary>
        private const string BalanceSql = @"select ClientID,CurrentBalance from (select row_number() over (partition by ClientID order by CreateDate desc) as __rn
                ,ClientID,CurrentBalance from WX.dbo.School_Order) b where __rn=1";

        /// <summary>
        /// 客户的订单：Tables[0] 客户及余额，Tables[1] 分页订单（别名 o），Tables[2] 总数，Tables[3] 合计，Tables[4] 订单明细
        /// </summary>
        public DataSet GetClientFinanceDetail(string pClientID, string pCondition, int pBegin, int pEnd, string pOrderBy)
        {
            // pCondition narrows orders on alias o and is reused for the paged list, the totals
            // and the detail lines, so all three cover the same orders.
            string orders = " from WX.dbo.School_Order o where o.ClientID=@ClientID" + pCondition;
            // The first statement left joins the latest balance, giving 0 for a client with no
            // orders. A null OrderStatus is treated as 0 and shown as not completed; only 1 counts
            // as completed. Detail rows join back to School_Order so pCondition can filter them,
            // and a product missing from Res_Product leaves ProductName null.
            return ExecuteDataSet(@"select A.ClientId,A.UserName,A.ClientName,isnull(b.CurrentBalance,0) as CurrentBalance from IAS.dbo.Fenvobex_Client A
                    left join (" + BalanceSql + @") b on b.ClientID=A.ClientId where A.ClientId=@ClientID
                " + PageSql(@"select o.OrderID,o.OrderDate,o.CreateDate,o.OrderType,o.CollectionCompany,isnull(o.OrderStatus,0) as OrderStatus
                    ,case isnull(o.OrderStatus,0) when 1 then '已完成' else '未完成' end as OrderStatusName
                    ,o.MinusAmount,o.jiameng,o.xiangmu,o.ziyou,o.waigou,o.qita,o.youhui,o.tuifei,o.tuikuan,o.AddAmount,o.CurrentBalance,o.zhuanxiang" + orders, pOrderBy) + @"
                select isnull(sum(o.AddAmount),0) as AddAmount,isnull(sum(o.MinusAmount),0) as MinusAmount" + orders + @"
                select d.OrderID,d.ProductID,p.ProductName,isnull(d.OutNum,0) as OutNum,isnull(d.OrderAmount,0) as OrderAmount,d.Notes
                from WX.dbo.School_Order_Dtl d join WX.dbo.School_Order o on o.OrderID=d.OrderID
                left join WX.dbo.Res_Product p on p.ProductID=d.ProductID where o.ClientID=@ClientID" + pCondition,
                new { ClientID = pClientID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 客户在日期内购买的产品：Tables[0] 分页，Tables[1] 总数，Tables[2] 合计
        /// </summary>
        /// <param name="pCondition">产品列（Classification1~3、ProductID、ProductName）上的条件</param>
        public DataSet GetClientProductDetail(string pClientID, string pBeginDate, string pEndDate, string pCondition, int pBegin, int pEnd, string pOrderBy)
        {
            // Sales from SchoolProductDAO.SaleSql are grouped per product of ProductSql into g,
            // and pCondition filters g after grouping, so it sees the summed OutNum and
            // OrderAmount as well as product columns; @BeginDate and @EndDate are supplied for
            // those fragments, as nothing here reads them.
            string from = @"select * from (select t.ProductID,t.ProductName,t.ProductType,t.Classification1,t.Classification2,t.Classification3
                    ,t.Classification1Name,t.Classification2Name,t.Classification3Name,sum(x.OutNum) as OutNum,sum(x.OrderAmount) as OrderAmount
                from " + SchoolProductDAO.SaleSql + " x join " + SchoolProductDAO.ProductSql + @" t on t.ProductID=x.ProductID
                where x.ClientID=@ClientID
                group by t.ProductID,t.ProductName,t.ProductType,t.Classification1,t.Classification2,t.Classification3
                    ,t.Classification1Name,t.Classification2Name,t.Classification3Name) g where 1=1" + pCondition;
            // Tables[2] sums quantity and amount over all filtered products; isnull returns 0 when
            // none match.
            return ExecuteDataSet(PageSql(from, pOrderBy) + @"
                select isnull(sum(OutNum),0) as OutNum,isnull(sum(OrderAmount),0) as OrderAmount from (" + from + ") t",
                new { ClientID = pClientID, BeginDate = pBeginDate, EndDate = pEndDate, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 服务日志：Tables[0] 客户，Tables[1] 联系人，Tables[2] 分页日志（别名 a），Tables[3] 图片，Tables[4] 附件，Tables[5] 总数，Tables[6] 客户的全部日志图片
        /// </summary>
        public DataSet GetServerLog(string pClientID, string pCondition, int pBegin, int pEnd)
        {
            // Images of every non-deleted log of the client, not only of the page; this text is
            // emitted twice, as Tables[3] and Tables[6].
            string images = @"select i.TID,i.LogID,i.ImgUrl from TS38_01_SchoolServerLog_Img i
                join MS38_SchoolServerLog a on a.TID=i.LogID and a.IsDelete=0 where a.SchoolID=@ClientID and i.IsDelete=0 order by i.CreateDateTime";
            // pCondition narrows logs on alias a (or p) and is shared by the page and the count;
            // the person shown is the log's last updater.
            string logs = @" from MS38_SchoolServerLog a left join MS07_CMSPersonInfo p on p.TID=a.LastUpdatePersonID
                where a.SchoolID=@ClientID and a.IsDelete=0" + pCondition;
            // Logs are ordered by TitleDate, the alias of CreateDateTime, newest first, with
            // PageSql's third argument false; the count is issued separately below as Tables[5].
            string page = PageSql("select a.TID,a.Title,a.Content,a.IsImportant,a.Stage,a.Link,a.CreateDateTime as TitleDate,a.LastUpdateDateTime"
                + ",a.LastUpdatePersonID as PersonID,p.RealName as PersonName" + logs, "TitleDate desc", false);
            // The statement order fixes the table indexes callers read: client, contacts, log
            // page, images, files, count, images again.
            return ExecuteDataSet(ClientSql + @" where A.ClientId=@ClientID
                select ContactPersonId,Username,RealName,Sex,Telephone,AccountType from IAS.dbo.Fenvobex_ContactPerson where ClientId=@ClientID order by CreateTime
                " + page + images + @"
                select f.TID,f.LogID,f.FilesUrl from TS38_02_SchoolServerLog_Files f
                    join MS38_SchoolServerLog a on a.TID=f.LogID and a.IsDelete=0 where a.SchoolID=@ClientID and f.IsDelete=0 order by f.CreateDateTime
                select count(*)" + logs + @"
                " + images, new { ClientID = pClientID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 服务日志详情：Tables[0] 日志，Tables[1] 图片，Tables[2] 附件
        /// </summary>
        public DataSet GetServerLogDetail(string pLogID)
        {
            // Soft-deleted images and files are skipped, but they are matched by LogID alone, so
            // they are returned even when the log is deleted and Tables[0] is empty.
            return ExecuteDataSet(@"select TID,Title,Content,IsImportant,Link,Stage from MS38_SchoolServerLog where TID=@LogID and IsDelete=0
                select TID,LogID,ImgUrl from TS38_01_SchoolServerLog_Img where LogID=@LogID and IsDelete=0 order by CreateDateTime
                select TID,LogID,FilesUrl from TS38_02_SchoolServerLog_Files where LogID=@LogID and IsDelete=0 order by CreateDateTime", new { LogID = pLogID });
        }

        /// <summary>
        /// 客户的阶段：Tables[0] 各阶段日期，Tables[1] 当前阶段
        /// </summary>
        public DataSet GetSchoolStageInfo(string pClientID)
        {
            // Tables[1] is the stage stored on the client row, the value ModifyStageInfo writes.
            return ExecuteDataSet(@"select TID,SchoolID,StageName,BeginDate,EndDate,sort from MS37_SchoolStage where SchoolID=@ClientID and IsDelete=0 order by sort
                select Stage from IAS.dbo.Fenvobex_Client where ClientId=@ClientID", new { ClientID = pClientID });
        }

        /// <summary>
        /// 按阶段日期重算当前学校（客户）的当前阶段：已开始的阶段中排序最大者
        /// </summary>
        public void ModifyStageInfo()
        {
            // Among the current school's stages whose BeginDate is not later than now, the highest
            // sort wins and its name is written to the client row with the school's ID: with sorts
            // 1, 2, 3 where only 1 and 2 have begun, Stage becomes the sort-2 name. If no stage
            // has begun, max returns null and Stage is set to null.
            ExecuteNonQuery(@"update IAS.dbo.Fenvobex_Client set Stage=(select s.StageName from MS37_SchoolStage s where s.SchoolID=@SchoolID and s.IsDelete=0
                    and s.sort=(select max(sort) from MS37_SchoolStage where SchoolID=@SchoolID and IsDelete=0 and BeginDate<=getdate()))
                where ClientId=@SchoolID", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 加盟校
        /// </summary>
        public DataSet GetLeagueSchoolList()
        {
            // Only clients whose ClientType is exactly '加盟校', ordered by UserName.
            return ExecuteDataSet("select ClientId,UserName,ClientName from IAS.dbo.Fenvobex_Client where ClientType='加盟校' order by UserName");
        }

        /// <summary>
        /// 客户类型
        /// </summary>
        public DataSet GetClientType()
        {
            // Distinct client types, with null and empty values removed.
            return ExecuteDataSet("select distinct ClientType from IAS.dbo.Fenvobex_Client where ClientType is not null and ClientType<>'' order by ClientType");
        }
        #endregion

        #region 初始化与同步（在事务中执行）
        /// <summary>
        /// 执行带参数的同步语句
        /// </summary>
        public void SyncOldSchool(string pSql, SqlParameter[] pArgs, IDbTransaction pTran)
        {
            // The SqlParameter array becomes a name-to-value dictionary with the leading @
            // removed, so @SchoolID becomes SchoolID. ToDictionary throws ArgumentNullException on
            // a null array and ArgumentException on two parameters with the same name. The
            // statement joins pTran, so it commits or rolls back with the caller's other steps.
            ExecuteNonQuery(pSql, pArgs.ToDictionary(p => p.ParameterName.TrimStart('@'), p => p.Value), pTran);
        }

        /// <summary>
        /// 执行初始化语句（可为多条语句）
        /// </summary>
        public void InitSchool(string pSql, IDbTransaction pTran)
        {
            // No parameters, so any values must already be in pSql; runs inside pTran.
            ExecuteNonQuery(pSql, null, pTran);
        }

        /// <summary>
        /// 执行初始化语句并返回其查询结果（如 select @@IDENTITY）
        /// </summary>
        public DataTable ReInitSchool(string pSql, IDbTransaction pTran)
        {
            // Returns the batch's query result as a table, read inside the same transaction as the
            // preceding inserts.
            return ExecuteDataTable(pSql, null, pTran);
        }

        /// <summary>
        /// 初始化学校的积分规则
        /// </summary>
        public void InitSchoolScore(string pSchoolID, IDbTransaction pTran)
        {
            // Inserts four homework score rules, each with a new GUID, the given school, and the
            // current user as creator and last updater; sort 1 to 4 sets their order.
            ExecuteNonQuery(@"insert into MS11_ScoreSet(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete
                    ,ScoreType,ScoreName,Score,sort)
                select newid(),@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,t.ScoreType,t.ScoreName,t.Score,t.sort
                from (
                    select 'homework' as ScoreType,'完成测试作业' as ScoreName,10 as Score,1 as sort
                    union all
                    select 'homework','完成口语作业',10,2
                    union all
                    select 'homework','作业被点赞',1,3
                    union all
                    select 'homework','作业被分享',1,4
                ) as t", new { SchoolID = pSchoolID, CurrentUserInfo.PersonID }, pTran);
        }
        #endregion

        #region 上传处理程序（UpLoadsHandler）
        /// <summary>
        /// 执行调用方拼好的语句（可为多条语句，不在事务中）
        /// </summary>
        /// <param name="pArgs">参数对象：每个属性对应一个 @参数</param>
        public void SaveUrl(string pSql, object pArgs = null)
        {
            // The properties of the arguments object become @parameters; null means the statement
            // takes none.
            ExecuteNonQuery(pSql, pArgs);
        }

        /// <summary>
        /// 执行调用方拼好的查询
        /// </summary>
        public DataSet GetDataSet(string pSql)
        {
            // Runs the caller's query with no parameters and returns all its result tables.
            return ExecuteDataSet(pSql);
        }
        #endregion
    }
}
