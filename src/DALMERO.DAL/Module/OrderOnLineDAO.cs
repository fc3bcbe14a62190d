/*
 * Handles data access for the WeChat shop: resource and course-series products, online orders with
 * their lines and follow-ups, and students' course rights. Order queries page with row_number,
 * returning the window (begin, end] plus a total count. The school order list is assembled by
 * SchoolOrders and GetSchoolOrderPage, and callers add their own filters. OrderLines joins each
 * line to both product catalogs, so either kind's picture and duration appear. Date filters pass
 * through DateOr. Writes use the caller's transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 在线订单与资源产品 DAO（微信商城的课程系列产品、在线订单及其跟进、学生课程权限）
    /// </summary>
    public class OrderOnLineDAO : BaseDAO
    {
        public OrderOnLineDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 资源产品与开通账号
        /// <summary>
        /// 资源产品：Tables[0] 为产品（ProductID, ProductName, ProductPrice, ProductDuration 月数），不存在时无行
        /// </summary>
        public DataSet GetResProduct(string pProductID)
        {
            // Returns an empty table when the product ID is unknown.
            return ExecuteDataSet("select ProductID,ProductName,ProductPrice,ProductDuration from WX.dbo.Res_Product where ProductID=@ProductID",
                new { ProductID = pProductID });
        }

        /// <summary>
        /// 教师可选的资源产品（按中英文名称筛选）：Tables[0] 产品，Tables[1] 资源类型（Value）
        /// </summary>
        public DataSet GetProductForTeacher(string pKeyword)
        {
            // A null keyword becomes empty and matches all products. Both statements share this
            // FROM, so the type list covers only the filtered products.
            string from = @" from WX.dbo.Res_Product t where (@Keyword='' or t.ProductName like '%'+@Keyword+'%' or t.EnglishName like '%'+@Keyword+'%')";
            return ExecuteDataSet(@"select t.ProductName as ChineseName,t.EnglishName,t.ProductPicUrl as DirectoryPhoto,t.ProductID,t.ProductDuration
                    ,t.ProductNumber,t.ResourcesTypeName" + from + @" order by t.ProductID
                select distinct t.ResourcesTypeName as Value" + from + " order by Value", new { Keyword = pKeyword ?? "" });
        }

        /// <summary>
        /// 记录人员购买产品的已付订单及其明细行（一份），返回订单号
        /// </summary>
        public string CreatePersonOrder(string pPersonID, string pProductID, decimal pPrice, IDbTransaction pTran)
        {
            // The order number is the current local time to the millisecond: 17 digits.
            string orderNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // OrderID is generated here so the detail row can reference the header within the same
            // batch. The order is stored as paid with a price of pPrice. The line has quantity 1,
            // and its buy and cost price both equal pPrice. The person ID goes into StudentID. The
            // product name is read from Res_Product and is null when the product is missing.
            ExecuteNonQuery(@"insert into MS61_OrderOnline(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,OrderNo,OrderDate,IsPay,OrderAmount,PayDate,StudentID)
                    values(@OrderID,@SchoolID,getdate(),@Operator,getdate(),@Operator,0,@OrderNo,getdate(),1,@Price,getdate(),@PersonID)
                insert into TS61_01_OrderDetail(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,OrderID,ProductID,ProductName,BuyNum,BuyPrice,CostPrice)
                    values(newid(),@SchoolID,getdate(),@Operator,getdate(),@Operator,0,@OrderID,@ProductID
                        ,(select ProductName from WX.dbo.Res_Product where ProductID=@ProductID),1,@Price,@Price)",
                new { OrderID = Guid.NewGuid(), OrderNo = orderNo, CurrentUserInfo.SchoolID, Operator = CurrentUserInfo.PersonID, Price = pPrice, PersonID = pPersonID, ProductID = pProductID }, pTran);
            // Returns the readable order number, not the TID.
            return orderNo;
        }
        #endregion

        #region 在线订单（Sale.OnlineOrder）
        /// <summary>
        /// 订单明细及其产品（在线商城产品或资源产品；以 " and d.OrderID..." 结尾补全条件）
        /// </summary>
        private const string OrderLines = @"select d.TID,d.OrderID,d.ProductID,d.ProductName,isnull(p.ProductPicUrl,r.ProductPicUrl) as ProductPicUrl,isnull(d.BuyNum,0) as BuyNum,isnull(d.BuyPrice,0) as BuyPrice
                ,isnull(d.CostPrice,0) as CostPrice,isnull(p.ProductDuration,isnull(r.ProductDuration,0)) as ProductDuration,p.SeriesID
            from TS61_01_OrderDetail d left join WX.dbo.School_Product p on p.ProductID=d.ProductID
                left join WX.dbo.Res_Product r on r.ProductID=d.ProductID where d.IsDelete=0";

        /// <summary>
        /// 在售的课程系列产品（各时长的价格）
        /// </summary>
        /// <param name="pWhere">产品上的条件（以 and 开头，列名不带别名）</param>
        public DataSet GetProductOL(string pWhere)
        {
            // pWhere is appended as raw SQL with no parameters. It must start with " and" and
            // carry its values inline. Products come back shortest duration first.
            return ExecuteDataSet(@"select ProductID,ProductName,isnull(ProductPrice,0) as ProductPrice,isnull(CostPrice,0) as CostPrice
                    ,isnull(ProductDuration,0) as ProductDuration,SeriesID,ProductPicUrl
                from WX.dbo.School_Product where 1=1" + pWhere + " order by ProductDuration");
        }

        /// <summary>
        /// 学生的在线订单：Tables[0] 为第 (begin, end] 条（新的在前），Tables[1] 为总数，Tables[2] 为这些订单的明细
        /// </summary>
        public DataSet GetStudentOrderList(string pStudentID, string pBeginDate, string pEndDate, int pBegin, int pEnd)
        {
            // The end date covers its whole day: OrderDate < EndDate + 1 day includes an order at
            // 23:59 that day.
            string orders = @" from MS61_OrderOnline where IsDelete=0 and StudentID=@StudentID
                and OrderDate>=@BeginDate and OrderDate<DateAdd(day,1,@EndDate)";
            string sql = @"select TID,OrderNo,OrderDate,IsPay,OrderAmount,PayDate from (
                    select row_number() over (order by OrderDate desc) as __rn,TID,OrderNo,OrderDate,IsPay,isnull(OrderAmount,0) as OrderAmount,PayDate" + orders + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + orders + @"
                " + OrderLines + " and d.OrderID in (select TID" + orders + ")";
            // Blank or "-1" dates become wide defaults, so the range is open on that side.
            return ExecuteDataSet(sql, new { StudentID = pStudentID, BeginDate = DateOr(pBeginDate, "1900-01-01"), EndDate = DateOr(pEndDate, "2099-01-01"), Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 订单：Tables[0] 为订单，Tables[1] 为其明细
        /// </summary>
        public DataSet GetOrderByID(string pOrderID)
        {
            // Both statements skip deleted rows. The second has the same column shape as
            // GetSeriesByOrderID.
            return ExecuteDataSet(@"select * from MS61_OrderOnline where TID=@OrderID and IsDelete=0
                " + OrderLines + " and d.OrderID=@OrderID", new { OrderID = pOrderID });
        }

        /// <summary>
        /// 学生持有的该课程系列的有效权限（到期日不早于今天）
        /// </summary>
        public DataSet CheckStudentSeries(string pStudentID, string pSeriesID)
        {
            // DateTime.Today is midnight today, so a right ending today still counts. The table is
            // empty when no right is held.
            return ExecuteDataSet(@"select TID,StudentID,SeriesID,EndDate from MS53_StudentCourseRight
                where IsDelete=0 and StudentID=@StudentID and SeriesID=@SeriesID and EndDate>=@Today", new { StudentID = pStudentID, SeriesID = pSeriesID, Today = DateTime.Today });
        }

        /// <summary>
        /// 当前学校的在线订单（别名 t）：pWhere 为 t 上的条件，日期为下单日期
        /// </summary>
        private string SchoolOrders(string pWhere)
        {
            // Wrapping the query as t lets pWhere filter on computed columns. FollowStatus is '1'
            // when any non-deleted follow-up exists. Products joins the non-deleted line names
            // with commas. OrderID repeats TID, so filters can use either.
            return @" from (select o.TID as OrderID,o.TID,o.OrderNo,o.OrderDate,o.IsPay,isnull(o.OrderAmount,0) as OrderAmount,o.PayDate
                    ,o.StudentID,o.OpenID,o.OpenName,o.PhoneNo,o.Address,o.MicCode
                    ,case when exists(select 1 from TS61_02_OrderFollow f where f.OrderID=o.TID and f.IsDelete=0) then '1' else '0' end as FollowStatus
                    ,(select string_agg(d.ProductName,',') from TS61_01_OrderDetail d where d.OrderID=o.TID and d.IsDelete=0) as Products
                from MS61_OrderOnline o where o.SchoolID=@SchoolID and o.IsDelete=0
                    and o.OrderDate>=@BeginDate and o.OrderDate<DateAdd(day,1,@EndDate)) t where 1=1" + pWhere;
        }

        /// <summary>
        /// 按条件分页：Tables[0] 为第 (begin, end] 条（新的在前），Tables[1] 为总数
        /// </summary>
        private DataSet GetSchoolOrderPage(string pWhere, string pMore, string pBeginDate, string pEndDate, string pCondition, int pBegin, int pEnd)
        {
            string from = SchoolOrders(pWhere);
            // The count reuses the same FROM, so it matches the paged filter. pMore is appended
            // after the count and becomes an extra result table.
            string sql = @"select * from (select row_number() over (order by t.OrderDate desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from + pMore;
            // Condition is always passed, null included. Only filters that mention @Condition use
            // it.
            return ExecuteDataSet(sql, new
            {
                CurrentUserInfo.SchoolID, BeginDate = DateOr(pBeginDate, "1900-01-01"), EndDate = DateOr(pEndDate, "2099-01-01"),
                Condition = pCondition, Begin = pBegin, End = pEnd
            });
        }

        /// <summary>
        /// 在线订单列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，Tables[2] 为课程系列（SeriesID, SeriesName）
        /// </summary>
        /// <param name="pCondition">订单号、联系人或电话中包含的文字</param>
        public DataSet GetOrderOLList(string pCondition, string pBeginDate, string pEndDate, int pBegin, int pEnd)
        {
            // An empty condition adds no filter. Otherwise the text is searched in the order
            // number, contact name and phone.
            string where = string.IsNullOrEmpty(pCondition) ? "" : " and (t.OrderNo like '%'+@Condition+'%' or t.OpenName like '%'+@Condition+'%' or t.PhoneNo like '%'+@Condition+'%')";
            return GetSchoolOrderPage(where, @"
                select SeriesID,min(ProductName) as SeriesName from WX.dbo.School_Product where SeriesID not like '%,%' group by SeriesID order by SeriesID", pBeginDate, pEndDate, pCondition, pBegin, pEnd);
        }

        /// <summary>
        /// 待跟进的在线订单：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">t 上的条件（FollowStatus、IsPay、OrderID、OpenName、PhoneNo、Products）</param>
        public DataSet GetOrderOLToFollow(string pWhere, string pBeginDate, string pEndDate, int pBegin, int pEnd)
        {
            // No Condition value is supplied, so pWhere must carry its values inline.
            return GetSchoolOrderPage(pWhere, "", pBeginDate, pEndDate, null, pBegin, pEnd);
        }

        /// <summary>
        /// 订单的跟进记录：Tables[0] 为第 (begin, end] 条（新的在前），Tables[1] 为总数
        /// </summary>
        public DataSet GetFollowList(string pOrderID, int pBegin, int pEnd)
        {
            // The author name comes from the staff table and is null when the author is not staff.
            string sql = @"select TID,OrderID,Content,CreateDateTime,CreatePersonID,CreatePersonName from (
                    select row_number() over (order by f.CreateDateTime desc) as __rn,f.TID,f.OrderID,f.Content,f.CreateDateTime,f.CreatePersonID,p.RealName as CreatePersonName
                    from TS61_02_OrderFollow f left join MS07_CMSPersonInfo p on p.TID=f.CreatePersonID
                    where f.IsDelete=0 and f.OrderID=@OrderID) p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*) from TS61_02_OrderFollow where IsDelete=0 and OrderID=@OrderID";
            return ExecuteDataSet(sql, new { OrderID = pOrderID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 当前学校中账号为该手机号的学生（StudentID）
        /// </summary>
        public DataSet CheckStudentUsername(string pPhoneNo)
        {
            // Students are matched by ClientId equal to the school ID. Several students can share
            // one user name.
            return ExecuteDataSet("select StudentID,StudentName from WX.dbo.Fenvobex_Student where ClientId=@SchoolID and UserName=@PhoneNo",
                new { CurrentUserInfo.SchoolID, PhoneNo = pPhoneNo });
        }

        /// <summary>
        /// 订单各明细的课程系列（SeriesID，逗号分隔）及时长（ProductDuration，月）
        /// </summary>
        public DataSet GetSeriesByOrderID(string pOrderID)
        {
            return ExecuteDataSet(OrderLines + " and d.OrderID=@OrderID", new { OrderID = pOrderID });
        }

        /// <summary>
        /// 当前学校中账号为该手机号的学生已有的课程权限：每个系列一行，EndDate 为最晚到期日
        /// </summary>
        public DataSet GetStudentSeries(string pPhoneNo)
        {
            // Gives one row per series with the latest EndDate across every student of this school
            // using that user name. Expired rights are included.
            return ExecuteDataSet(@"select r.SeriesID,max(r.EndDate) as EndDate from MS53_StudentCourseRight r
                    inner join WX.dbo.Fenvobex_Student s on s.StudentID=r.StudentID
                where r.IsDelete=0 and s.ClientId=@SchoolID and s.UserName=@PhoneNo group by r.SeriesID", new { CurrentUserInfo.SchoolID, PhoneNo = pPhoneNo });
        }

        /// <summary>
        /// 在事务中执行带参数的语句
        /// </summary>
        public int ExtSql(string pSql, SqlParameter[] pArgs, IDbTransaction pTran)
        {
            // Parameter names lose their leading @ to become dictionary keys: "@TID" becomes
            // "TID". ToDictionary throws on duplicate names.
            return ExecuteNonQuery(pSql, pArgs.ToDictionary(p => p.ParameterName.TrimStart('@'), p => p.Value), pTran);
        }

        /// <summary>
        /// 客户端日期，为空时取默认值
        /// </summary>
        private static string DateOr(string pDate, string pDefault)
        {
            // Null, empty and "-1" all mean "not set": DateOr("-1", d) returns d. Any other value
            // is passed through unchecked.
            return string.IsNullOrEmpty(pDate) || pDate == "-1" ? pDefault : pDate;
        }
        #endregion
    }
}
