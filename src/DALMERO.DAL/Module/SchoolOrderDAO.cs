/*
 * Reads one school's purchase account. It returns a header with the school's order count, total
 * amount and latest order date, a paged order list with count and amount totals, and the lines of
 * a single order. Every query filters School_Order by the SchoolID from the user info given to the
 * constructor, so only that school's orders are returned.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 学校采购账户 DAO（学校向总部订购的会员、资源产品订单）
    /// </summary>
    public class SchoolOrderDAO : BaseDAO
    {
        public SchoolOrderDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 采购账户（SchoolOrder.Order）
        /// <summary>
        /// 账户头部：当前学校及其订单数、订单总额、最近下单时间
        /// </summary>
        public DataSet GetAccHead()
        {
            // Each correlated subquery scans the school's orders separately. For a school with no
            // orders, OrderCount is 0, isnull turns OrderAmount into 0, and LastOrderDate stays
            // null.
            return ExecuteDataSet(@"select c.ClientId as ClientID,c.UserName,c.ClientName
                    ,(select count(*) from WX.dbo.School_Order o where o.ClientID=c.ClientId) as OrderCount
                    ,(select isnull(sum(o.OrderAmount),0) from WX.dbo.School_Order o where o.ClientID=c.ClientId) as OrderAmount
                    ,(select max(o.CreateDate) from WX.dbo.School_Order o where o.ClientID=c.ClientId) as LastOrderDate
                from IAS.dbo.Fenvobex_Client c where c.ClientId=@SchoolID", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 订单列表：Tables[0] 为第 (begin, end] 条（新的在前），Tables[1] 为总数，Tables[2] 为总金额
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（以 and 开头）</param>
        public DataSet GetAccOrderList(string pFilter, int pBegin, int pEnd)
        {
            // All three statements reuse this from clause, so the page, the count and the sum
            // cover the same filtered rows. pFilter follows where 1=1 directly.
            string from = @" from (select o.OrderID,o.ClientID,o.OrderType,o.OrderDate,o.CreateDate,isnull(o.OrderAmount,0) as OrderAmount,o.Notes
                    from WX.dbo.School_Order o where o.ClientID=@SchoolID) t where 1=1" + pFilter;
            // Rows are numbered newest first. With Begin=20 and End=40, the page holds rows 21 to
            // 40.
            string sql = @"select OrderID,OrderType,OrderDate,CreateDate,OrderAmount,Notes from (
                    select row_number() over (order by t.CreateDate desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from + @"
                select isnull(sum(t.OrderAmount),0)" + from;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 订单明细（普通明细与特价明细）及产品名称
        /// </summary>
        public DataSet GetAccOrderDetail(string pOrderID)
        {
            // {0} is the LineType literal and {1} the detail table. The join to School_Order on
            // ClientID returns nothing for an order of another school.
            string lines = @"select d.OrderID,d.ProductID,p.ProductName,d.OutNum,d.OrderAmount,{0} as LineType from WX.dbo.{1} d
                    inner join WX.dbo.School_Order o on o.OrderID=d.OrderID
                    left join WX.dbo.Res_Product p on p.ProductID=d.ProductID
                where d.OrderID=@OrderID and o.ClientID=@SchoolID";
            // union all keeps both sets of lines, which are told apart by LineType 'Dtl' or
            // 'Special'.
            return ExecuteDataSet(string.Format(lines, "'Dtl'", "School_Order_Dtl") + " union all " + string.Format(lines, "'Special'", "School_Order_Special"),
                new { CurrentUserInfo.SchoolID, OrderID = pOrderID });
        }
        #endregion
    }
}
