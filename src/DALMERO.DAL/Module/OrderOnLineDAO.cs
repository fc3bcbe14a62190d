using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 网上订单与资源产品 DAO（当前学校）
    /// </summary>
    public class OrderOnLineDAO : BaseDAO
    {
        public OrderOnLineDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 资源订单
        /// <summary>
        /// 订单明细及其产品（别名 d，产品 r）
        /// </summary>
        private const string DetailRows = @"select d.TID,d.OrderID,d.ProductID,isnull(d.ProductName,r.ProductName) as ProductName,r.ProductPicUrl
                ,isnull(d.BuyNum,0) as BuyNum,isnull(d.BuyPrice,0) as BuyPrice,d.CostPrice,isnull(r.ProductDuration,0) as ProductDuration
            from TS61_01_OrderDetail d left join MS60_ResourceProduct r on r.ProductID=d.ProductID
            where d.SchoolID=@SchoolID and d.IsDelete=0";

        /// <summary>
        /// 学生的订单（下单日期在范围内，新的在前）：Tables[0] 第 (begin, end] 条，Tables[1] 总数，Tables[2] 这些订单的明细
        /// </summary>
        public DataSet GetStudentOrderList(string pStudentID, string pBeginDate, string pEndDate, int pBegin, int pEnd)
        {
            string from = @" from MS61_OrderOnline o where o.SchoolID=@SchoolID and o.IsDelete=0 and o.StudentID=@StudentID
                and (@BeginDate='' or o.OrderDate>=@BeginDate) and (@EndDate='' or o.OrderDate<DateAdd(day,1,@EndDate))";
            string page = @"select TID,OrderNo,OrderDate,IsPay,OrderAmount,PayDate,__rn from (
                    select row_number() over (order by o.OrderDate desc,o.CreateDateTime desc) as __rn,o.TID,o.OrderNo,o.OrderDate
                        ,isnull(o.IsPay,0) as IsPay,isnull(o.OrderAmount,0) as OrderAmount,o.PayDate" + from + @") p
                where __rn>@Begin and __rn<=@End";
            return ExecuteDataSet(page + @" order by __rn
                select count(*)" + from + @"
                " + DetailRows + " and d.OrderID in (select TID from (" + page + ") q)",
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "", BeginDate = pBeginDate ?? "", EndDate = pEndDate ?? "", Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 订单：Tables[0] 订单，Tables[1] 明细
        /// </summary>
        public DataSet GetOrderByID(string pOrderID)
        {
            return ExecuteDataSet(@"select * from MS61_OrderOnline where TID=@OrderID and SchoolID=@SchoolID and IsDelete=0
                " + DetailRows + " and d.OrderID=@OrderID", new { CurrentUserInfo.SchoolID, OrderID = pOrderID ?? "" });
        }

        /// <summary>
        /// 学生在有效期内的课程系列权限
        /// </summary>
        public DataSet CheckStudentSeries(string pStudentID, string pSeriesID)
        {
            return ExecuteDataSet(@"select TID,StudentID,SeriesID,EndDate from MS53_StudentCourseRight
                where SchoolID=@SchoolID and IsDelete=0 and StudentID=@StudentID and SeriesID=@SeriesID and EndDate>=@Today",
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID ?? "", SeriesID = pSeriesID ?? "", Today = System.DateTime.Today });
        }
        #endregion

        #region 资源产品
        /// <summary>
        /// 资源产品（ProductPrice、ProductName、ProductDuration 月数）
        /// </summary>
        public DataSet GetResProduct(string pProductID)
        {
            return ExecuteDataSet(@"select ProductID,ProductName,isnull(ProductPrice,0) as ProductPrice,isnull(ProductDuration,1) as ProductDuration
                from MS60_ResourceProduct where ProductID=@ProductID and IsDelete=0", new { ProductID = pProductID ?? "" });
        }

        /// <summary>
        /// 教师可选的资源产品（按中英文名称筛选）：Tables[0] 产品，Tables[1] 资源类型（Value）
        /// </summary>
        public DataSet GetProductForTeacher(string pKeyword)
        {
            string from = @" from MS60_ResourceProduct t where t.IsDelete=0
                and (@Keyword='' or t.ProductName like '%'+@Keyword+'%' or t.EnglishName like '%'+@Keyword+'%')";
            return ExecuteDataSet(@"select t.ProductName as ChineseName,t.EnglishName,t.ProductPicUrl as DirectoryPhoto,t.ProductID,t.ProductDuration
                    ,t.ProductNumber,t.ResourcesTypeName" + from + @" order by t.ProductID
                select distinct t.ResourcesTypeName as Value" + from + " order by Value", new { Keyword = pKeyword ?? "" });
        }
        #endregion
    }
}
