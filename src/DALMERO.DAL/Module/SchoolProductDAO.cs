/*
 * Builds headquarters sales statistics from order detail lines, dated by their order's OrderDate.
 * Two shared subqueries are spliced into most statements: ProductSql adds three category names to
 * each product, and SaleSql returns detail lines within a date range. Dictionary methods supply
 * categories, clients and product types for filter lists. The statistics methods group sales by
 * first-, second- or third-level category, list a category's products with stock and per-client
 * totals, and list one product's purchases. Several statements run as one batch, so each result
 * set comes back as a separate table, in statement order.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 总部产品销售统计 DAO：销售即总部向学校的订单明细（按订单日期）
    /// </summary>
    public class SchoolProductDAO : BaseDAO
    {
        public SchoolProductDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 公用子查询
        /// <summary>
        /// 产品及其三级分类名称
        /// </summary>
        internal const string ProductSql = @"(select p.ProductID,p.ProductName,p.ProductType,p.Classification1,p.Classification2,p.Classification3,p.StockNum
                ,s1.StructName as Classification1Name,s2.StructName as Classification2Name,s3.StructName as Classification3Name
            from WX.dbo.Res_Product p
            left join WX.dbo.School_Product_Struct s1 on s1.StructID=p.Classification1
            left join WX.dbo.School_Product_Struct s2 on s2.StructID=p.Classification2
            left join WX.dbo.School_Product_Struct s3 on s3.StructID=p.Classification3)";

        /// <summary>
        /// 订单日期在 [@BeginDate, @EndDate] 内的销售明细
        /// </summary>
        internal const string SaleSql = @"(select d.OrderID,d.ProductID,isnull(d.OutNum,0) as OutNum,isnull(d.OrderAmount,0) as OrderAmount,o.ClientID,o.OrderDate
            from WX.dbo.School_Order_Dtl d join WX.dbo.School_Order o on o.OrderID=d.OrderID
            where o.OrderDate>=@BeginDate and o.OrderDate<DateAdd(day,1,@EndDate))";
        #endregion

        #region 字典
        /// <summary>
        /// 一级分类
        /// </summary>
        public DataSet GetStructOneList()
        {
            return ExecuteDataSet("select StructID,StructName from WX.dbo.School_Product_Struct where StructLevel=1 order by StructID");
        }

        /// <summary>
        /// 二级分类，pStrSqlAdd 为追加的条件（ParentID）
        /// </summary>
        public DataSet GetStructSecList(string pStrSqlAdd)
        {
            // pStrSqlAdd is appended right after StructLevel=2 and before order by. An empty
            // string returns every second-level category.
            return ExecuteDataSet("select StructID,StructName,ParentID from WX.dbo.School_Product_Struct where StructLevel=2" + pStrSqlAdd + " order by StructID");
        }

        /// <summary>
        /// 三级分类（小类）
        /// </summary>
        public DataSet GetStructThreeList()
        {
            return ExecuteDataSet("select StructID,StructName,ParentID from WX.dbo.School_Product_Struct where StructLevel=3 order by StructID");
        }

        /// <summary>
        /// 客户（学校）
        /// </summary>
        public DataSet GetClientList()
        {
            return ExecuteDataSet("select ClientId as ClientID,UserName,ClientName,ClientType from IAS.dbo.Fenvobex_Client order by UserName");
        }

        /// <summary>
        /// 产品类型
        /// </summary>
        public DataSet GetProductType()
        {
            return ExecuteDataSet("select distinct ProductType from WX.dbo.Res_Product where ProductType is not null order by ProductType");
        }
        #endregion

        #region 按分类统计
        /// <summary>
        /// 各一级分类的销售额（Tables[0]），及各二级分类的销售额与数量（Tables[1]）
        /// </summary>
        public DataSet GetInfoInTypeOne(string pBeginDate, string pEndDate)
        {
            // Pairs each sales line in range with its product's first- and second-level category
            // IDs.
            string sale = "(select p.Classification1,p.Classification2,x.OutNum,x.OrderAmount from WX.dbo.Res_Product p join " + SaleSql + " x on x.ProductID=p.ProductID)";
            // Starting from School_Product_Struct with a left join lists every category, even one
            // with no sales, and isnull gives it SumAmount 0. The second statement groups by
            // StructID as well as name, so same-named categories under different parents stay
            // separate. Its ParentID links each row to the first table's StructID.
            return ExecuteDataSet(@"select s.StructID,s.StructName,isnull(sum(v.OrderAmount),0) as SumAmount from WX.dbo.School_Product_Struct s
                    left join " + sale + @" v on v.Classification1=s.StructID
                where s.StructLevel=1 group by s.StructID,s.StructName order by s.StructID
                select s.ParentID,s.StructName,isnull(sum(v.OrderAmount),0) as SumAmount,isnull(sum(v.OutNum),0) as ProNum from WX.dbo.School_Product_Struct s
                    left join " + sale + @" v on v.Classification2=s.StructID
                where s.StructLevel=2 group by s.StructID,s.ParentID,s.StructName order by s.StructID",
                new { BeginDate = pBeginDate, EndDate = pEndDate });
        }

        /// <summary>
        /// 各小类的销售额（Tables[0]），及小类下各产品的销售额（Tables[1]：StructName 小类，StructName2 产品）
        /// </summary>
        public DataSet GetInfoInTypeThree(string pBeginDate, string pEndDate)
        {
            // Products with no third-level category name are dropped.
            string sale = "from " + ProductSql + " t join " + SaleSql + " x on x.ProductID=t.ProductID where t.Classification3Name is not null";
            // Grouping is by category name, not ID, so same-named small classes are merged. The
            // inner join lists only categories with sales in range.
            return ExecuteDataSet("select t.Classification3Name as StructName,sum(x.OrderAmount) as OrderAmount " + sale + @" group by t.Classification3Name order by t.Classification3Name
                select t.Classification3Name as StructName,t.ProductName as StructName2,sum(x.OrderAmount) as OrderAmount " + sale + @"
                group by t.Classification3Name,t.ProductName order by t.Classification3Name,t.ProductName",
                new { BeginDate = pBeginDate, EndDate = pEndDate });
        }

        /// <summary>
        /// 一级分类（pStructID，"0" 为全部）下的产品
        /// </summary>
        public DataSet GetDetailInTypeOne(string pStructID, string pBeginDate, string pEndDate, string pStrSqlAdd, int pBegin, int pEnd, string pOrderBy)
        {
            return GetProductDetail("t.Classification1", pStructID, pBeginDate, pEndDate, pStrSqlAdd, pBegin, pEnd, pOrderBy);
        }

        /// <summary>
        /// 小类（名称 pStructName，"0" 为全部）下的产品
        /// </summary>
        public DataSet GetDetailInTypeThree(string pStructName, string pBeginDate, string pEndDate, string pStrSqlAdd, int pBegin, int pEnd, string pOrderBy)
        {
            return GetProductDetail("t.Classification3Name", pStructName, pBeginDate, pEndDate, pStrSqlAdd, pBegin, pEnd, pOrderBy);
        }

        /// <summary>
        /// 分类下的产品：Tables[0] 为分页的产品及其销售，Tables[1] 为全部符合条件产品的库存，Tables[2] 为总数，Tables[3] 为按客户类型及客户的购买
        /// </summary>
        /// <param name="pStructColumn">产品（别名 t）的分类列</param>
        private DataSet GetProductDetail(string pStructColumn, string pStruct, string pBeginDate, string pEndDate, string pStrSqlAdd, int pBegin, int pEnd, string pOrderBy)
        {
            // With @Struct='0', the category test is always true and every category is included.
            // pStrSqlAdd goes into the where clause of both the product query and the per-client
            // query, so it must be valid wherever alias t is in scope.
            string where = " where (@Struct='0' or " + pStructColumn + "=@Struct)" + pStrSqlAdd;
            // Sales are summed per product in v before the left join, so each product appears
            // once. Unsold products get SaleNum and SaleAmount 0.
            string from = @"select t.ProductID,t.ProductName,t.ProductType,t.Classification1Name,t.Classification2Name,t.Classification3Name,t.StockNum
                    ,isnull(v.SaleNum,0) as SaleNum,isnull(v.SaleAmount,0) as SaleAmount
                from " + ProductSql + @" t
                left join (select ProductID,sum(OutNum) as SaleNum,sum(OrderAmount) as SaleAmount from " + SaleSql + " x group by ProductID) v on v.ProductID=t.ProductID" + where;
            // SurplusNum is stock minus sales in the date range, e.g. StockNum 50 and SaleNum 12
            // give 38. The per-client query joins sales directly, so it lists only clients who
            // bought in the range.
            return ExecuteDataSet(PageSql(from, pOrderBy, false) + @"
                select ProductID,ProductName,StockNum,SaleNum,StockNum-SaleNum as SurplusNum from (" + from + @") s order by ProductID
                select count(*) from (" + from + @") s
                select c.ClientType,c.ClientName,sum(x.OutNum) as SaleNum,sum(x.OrderAmount) as SaleAmount
                from " + SaleSql + " x join " + ProductSql + " t on t.ProductID=x.ProductID join IAS.dbo.Fenvobex_Client c on c.ClientId=x.ClientID" + where + @"
                group by c.ClientType,c.ClientName order by c.ClientType,c.ClientName",
                new { Struct = pStruct, BeginDate = pBeginDate, EndDate = pEndDate, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 单个产品的购买记录：Tables[0] 为分页记录，Tables[1] 为总数，Tables[2] 为按客户类型合计
        /// </summary>
        public DataSet GetSingleBuyInfo(string pProductID, string pBeginDate, string pEndDate, string pStrSqlAdd, int pBegin, int pEnd, string pOrderBy)
        {
            // The page and the per-type totals share this from clause, so they cover the same
            // product, date range and pStrSqlAdd filter.
            string from = " from " + SaleSql + " t join IAS.dbo.Fenvobex_Client c on c.ClientId=t.ClientID where t.ProductID=@ProductID" + pStrSqlAdd;
            // count(distinct t.ClientID) counts each client once per ClientType, however many
            // orders it placed.
            return ExecuteDataSet(PageSql("select t.OrderID,t.OrderDate,t.ClientID,c.UserName,c.ClientName,c.ClientType,t.OutNum,t.OrderAmount" + from, pOrderBy) + @"
                select c.ClientType,count(distinct t.ClientID) as ClientNum,sum(t.OutNum) as OutNum,sum(t.OrderAmount) as OrderAmount" + from + " group by c.ClientType",
                new { ProductID = pProductID, BeginDate = pBeginDate, EndDate = pEndDate, Begin = pBegin, End = pEnd });
        }
        #endregion
    }
}
