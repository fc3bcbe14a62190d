/*
 * Serves the school order-account screens. ProcessRequest picks a handler by the current user's
 * Behavior string. Each handler asks SchoolOrderDAO for a DataSet and returns one table, or an
 * anonymous object wrapping several, in OrderRD.Datas. GetAccOrderList builds an SQL filter from
 * the request: a chain of " and ..." clauses that it hands to the DAO with a row range. Every
 * free-text value placed inside a quoted literal there first passes through SafeSql; the label
 * name is only compared against fixed values.
 */
using System;
using System.Linq;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility;
using DALMERO.Utility;

namespace DALMERO.ApplicationService.Module.ModuleAPI.SchoolOrder.Order
{
    public class OrderAH : BaseActionHandler<OrderRP, OrderRD>
    {
        protected override OrderRD ProcessRequest(APIRequest<OrderRP> pRequest)
        {
            object data = null;
            #region 功能	
            // An unmatched Behavior leaves data null, so the response carries Datas = null rather
            // than an error.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetAccHead": //获取订单头部信息
                    data = GetAccHead(pRequest);
                    break;
                case "GetAccOrderList": //获取订单列表头信息
                    data = GetAccOrderList(pRequest);
                    break;
                case "GetAccOrderDetail": //获取订单详情
                    data = GetAccOrderDetail(pRequest);
                    break;
            }
            #endregion
            return new OrderRD()
            {
                Datas = data
            };
        }

        /// <summary>
        /// Doubles each single quote so a value spliced between quotes in the filter stays one SQL
        /// string literal, e.g. O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static string SafeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取订单头部信息
        /// </summary>
        public object GetAccHead(APIRequest<OrderRP> pRequest)
        {
            // Request parameters are not read here; the DAO gets only CurrentUserInfo, and only
            // its first table is returned.
            System.Data.DataSet ds = new SchoolOrderDAO(CurrentUserInfo).GetAccHead();
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取订单列表头信息
        /// </summary>
        public object GetAccOrderList(APIRequest<OrderRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            // Turns a 1-based page into the row bounds the DAO takes: PageIndex 3 with PageNum 20
            // gives BeginNum 40 and EndNum 60. PageIndex 0 yields a negative BeginNum.
            int BeginNum = (PageIndex - 1) * PageNum;
            int EndNum = PageIndex * PageNum;
            string Condition = SafeSql(pRequest.Parameters.Condition);
            string filter = "";
            string LabelName = pRequest.Parameters.LabelName;
            string BeginDate = SafeSql(pRequest.Parameters.BeginDate);
            string EndDate = SafeSql(pRequest.Parameters.EndDate);
            string OrderType = SafeSql(pRequest.Parameters.OrderType);
            // An empty or "-1" date means no bound. A fixed wide bound is then written instead, so
            // the filter always has both date clauses.
            if (!string.IsNullOrEmpty(BeginDate) && BeginDate != "-1")
            {
                filter += " and t.CreateDate>='" + BeginDate + "'";
            }
            else
            {
                filter += " and t.CreateDate>='1900-01-01'";
            }
            if (!string.IsNullOrEmpty(EndDate) && EndDate != "-1")
            {
                // Compares below the day after EndDate, so rows at any time on the end day itself
                // are included.
                filter += " and t.CreateDate<DateAdd(day,1,'" + EndDate + "')";
            }
            else
            {
                filter += " and t.CreateDate<'2099-01-01'";
            }
            // "全部" is the select-all value and adds no clause.
            if (!string.IsNullOrEmpty(OrderType) && OrderType != "全部")
            {
                filter += " and t.OrderType = '" + OrderType + "'";
            }
            if (!string.IsNullOrEmpty(LabelName) && LabelName != "全部")
            {
                // Each label keeps only orders whose detail or special rows, for this school's
                // ClientID, contain the listed product codes; the union covers both detail tables.
                // 资源产品 takes every product outside the two member codes. A label matching none of
                // the three adds nothing.
                if (LabelName == "学生会员")
                {
                    filter += string.Format(@" and t.OrderID in (
                       select distinct d.OrderID
                       from WX.dbo.School_Order_Dtl as d
                       inner join WX.dbo.School_Order as o on d.OrderID = o.OrderID
                       where ClientID = '{0}' and d.ProductID in ('P380')
                       union all
	                   select distinct d.OrderID 
	                   from WX.dbo.School_Order_Special as d
	                   inner join WX.dbo.School_Order as o on d.OrderID=o.OrderID
	                   where ClientID='{0}' and d.ProductID in ('P380') 
                    )", CurrentUserInfo.SchoolID);
                }
                if (LabelName == "教师会员")
                {
                    filter += string.Format(@" and t.OrderID in (
                       select distinct d.OrderID
                       from WX.dbo.School_Order_Dtl as d
                       inner join WX.dbo.School_Order as o on d.OrderID = o.OrderID
                       where ClientID = '{0}' and d.ProductID in ('P379')
                       union all
	                   select distinct d.OrderID 
	                   from WX.dbo.School_Order_Special as d
	                   inner join WX.dbo.School_Order as o on d.OrderID=o.OrderID
	                   where ClientID='{0}' and d.ProductID in ('P379') 
                    )", CurrentUserInfo.SchoolID);
                }
                if (LabelName == "资源产品")
                {
                    filter += string.Format(@" and t.OrderID in (
                       select distinct d.OrderID
                       from WX.dbo.School_Order_Dtl as d
                       inner join WX.dbo.School_Order as o on d.OrderID = o.OrderID
                       where ClientID = '{0}' and d.ProductID not in ('P379','P380')
                       union all
	                   select distinct d.OrderID 
	                   from WX.dbo.School_Order_Special as d
	                   inner join WX.dbo.School_Order as o on d.OrderID=o.OrderID
	                   where ClientID='{0}' and d.ProductID not in ('P379','P380')
                    )", CurrentUserInfo.SchoolID);
                }
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // Condition is a substring match on the order ID only.
                filter += " and (t.OrderID like '%" + Condition + "%')";
            }
            System.Data.DataSet ds = new SchoolOrderDAO(CurrentUserInfo).GetAccOrderList(filter, BeginNum, EndNum);
            // The DAO result must hold three tables: the page rows, a one-cell total count and a
            // one-cell total amount. An empty second or third table makes Rows[0] throw
            // IndexOutOfRangeException.
            return new
            {
                dt = ds.Tables[0],
                totalcount = ds.Tables[1].Rows[0][0].ToString(),
                totalamount = ds.Tables[2].Rows[0][0].ToString()
            };
        }


        /// <summary>
        /// 获取订单详情
        /// </summary>
        public object GetAccOrderDetail(APIRequest<OrderRP> pRequest)
        {
            string orderID = pRequest.Parameters.OrderID;
            // The order ID goes to the DAO as given; only the first table of the result is
            // returned.
            System.Data.DataSet ds = new SchoolOrderDAO(CurrentUserInfo).GetAccOrderDetail(orderID);
            return ds.Tables[0];
        }
    }


    /// <summary>
    /// Datas holds whatever the chosen handler returned: a DataTable, an anonymous object, or null.
    /// </summary>
    public class OrderRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    /// <summary>
    /// Of these fields, this handler reads OrderID, LabelName, BeginDate, EndDate, OrderType,
    /// Condition, PageIndex and PageNum.
    /// </summary>
    public class OrderRP : BaseAPIRequestParameter
    {
        public string OrderID { get; set; }
        public string SchoolID { get; set; }
        public string StudentID { get; set; }
        public string LabelName { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string OrderType { get; set; }
        public string Condition { get; set; }
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        public string OrderBy { get; set; }
        public decimal TotalAmount { get; set; }

        public SaveData SaveData { get; set; }
    }
}
