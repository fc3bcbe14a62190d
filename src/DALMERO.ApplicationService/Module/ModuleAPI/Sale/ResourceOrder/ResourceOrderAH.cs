/*
 * Serves resource-order API calls for a signed-in user. ProcessRequest picks a handler by the
 * caller's Behavior string, and each handler reads its inputs from ResourceOrderRP, queries
 * OrderOnLineDAO or other data objects, and shapes the result into ResourceOrderRD.Datas. Read
 * handlers turn multi-table DataSets into nested lists by filtering a child table for each parent
 * row. SaveResOrder and DeleteOrder run their writes inside a transaction from TransactionHelper.
 * They commit on success, and when OperationExpection is thrown they roll back and rethrow it as
 * APIException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DALMERO.ApplicationService.Base;
using DALMERO.BLL;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Utility;
using DALMERO.Infrastructure.Utility;
using System.Data.SqlClient;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.ResourceOrder
{
    public class ResourceOrderAH : BaseActionHandler<ResourceOrderRP, ResourceOrderRD>
    {
        /// <summary>
        /// Dispatches on CurrentUserInfo.Behavior, not on anything in the request parameters; an
        /// unmatched behavior leaves ReturnData null, so the response still comes back with Datas
        /// set to null rather than an error.
        /// </summary>
        protected override ResourceOrderRD ProcessRequest(APIRequest<ResourceOrderRP> pRequest)
        {
            object ReturnData = null;            
            switch(this.CurrentUserInfo.Behavior)
            {
                case "GetStudentOrderList":
                    ReturnData = GetStudentOrderList(pRequest);
                    break;
                case "GetOrderByID":
                    ReturnData = GetOrderByID(pRequest);
                    break;
                case "CheckStudentSeries":
                    ReturnData = CheckStudentSeries(pRequest);
                    break;
                case "SaveResOrder":
                    ReturnData = SaveResOrder(pRequest);
                    break;
                case "DeleteOrder":
                    ReturnData = DeleteOrder(pRequest);
                    break;
                // The GetProductOL behavior is served by GetProductForTeacher; the case label and
                // the method name differ.
                case "GetProductOL":               
                    ReturnData = GetProductForTeacher(pRequest);
                    break;
            }

            return new ResourceOrderRD { Datas = ReturnData };
        }


        /// 根据类型获取产品
        /// <summary>
        /// 根据类型获取产品
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetProductForTeacher(APIRequest<ResourceOrderRP> pRequest)
        {
            string PType = pRequest.Parameters.Condition;
            string cond = "";
            if (!string.IsNullOrEmpty(PType))
            {
                cond = cond + " and (t.ChineseName like '%" + PType + "%' or t.EnglishName like '%" + PType + "%')";
            }
            // The DAO gets the raw Condition text and must return two tables: products first, then
            // the resource type names in a column called Value.
            DataSet ds = new OrderOnLineDAO(this.CurrentUserInfo).GetProductForTeacher(PType);
            DataTable dtProduct = ds.Tables[0];
            DataTable dtByResType = ds.Tables[1];

            //根据产品类型进行分组
            List<object> list = new List<object>();
            object typeGroup = new object();
            List<object> listProduct = new List<object>();
            object objProduct = new object();
            // Groups products by type by filtering the product table on ResourcesTypeName equal to
            // each type row's Value. A type with no products still appears with an empty Data
            // list, and a product whose type is absent from the second table is not returned.
            // Example: types A and B with products p1(A) and p2(A) give [{A,[p1,p2]},{B,[]}].
            foreach (DataRow drByResType in dtByResType.Rows)
            {
                // A new list per type is required; reusing one list would make every group share
                // the same products.
                listProduct = new List<object>();
                DataRow[] drProducts = dtProduct.Select(" ResourcesTypeName='" + drByResType["Value"].ToString() + "'");
                foreach (DataRow drProduct in drProducts)
                {
                    objProduct = new object();
                    objProduct = new
                    {
                        ChineseName = drProduct["ChineseName"].ToString(),
                        EnglishName = drProduct["EnglishName"].ToString(),
                        DirectoryPhoto = drProduct["DirectoryPhoto"].ToString(),
                        ProductID = drProduct["ProductID"].ToString(),
                        ProductDuration = drProduct["ProductDuration"].ToString(),
                        ProductNumber = drProduct["ProductNumber"].ToString(),
                        ResourcesTypeName = drProduct["ResourcesTypeName"].ToString()
                    };
                    listProduct.Add(objProduct);
                }
                typeGroup = new object();
                typeGroup = new
                {
                    ResourcesTypeName = drByResType["Value"].ToString(),
                    Data = listProduct
                };
                list.Add(typeGroup);
            }
            return list;
        }

        public object GetStudentOrderList(APIRequest<ResourceOrderRP> pRequest)
        {
            string StuID = pRequest.Parameters.StudentID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            //计算出下边界
            int i_begin;
            // Example: PageIndex 3 with PageNum 10 gives i_begin 20 and i_end 30, which are passed
            // to the DAO as that page's bounds; a PageIndex of 0 or less gives negative bounds.
            i_begin = (PageIndex - 1) * PageNum;
            //计预出上边界
            int i_end;
            i_end = PageIndex * PageNum;

            #region var
            // Three tables are expected: the page of orders, a count table, and the detail lines
            // for those orders.
            DataSet ds = new OrderOnLineDAO(this.CurrentUserInfo).GetStudentOrderList(StuID, BeginDate, EndDate, i_begin, i_end);
            DataTable dtOrder = ds.Tables[0];
            DataTable dtOrderCount = ds.Tables[1];
            DataTable dtDtl = ds.Tables[2];

            object objOrder = new object();
            object objDtl = new object();
            List<object> alOrder = new List<object>();
            List<object> alDtl = new List<object>();
            #endregion

            foreach (DataRow drOrder in dtOrder.Rows)
            {
                alDtl = new List<object>();
                // Detail lines are matched to an order when their OrderID column equals the
                // order's TID.
                DataRow[] drArray = dtDtl.Select(" OrderID='" + drOrder["TID"].ToString() + "'");
                foreach (DataRow drDtl in drArray)
                {
                    objDtl = new object();
                    objDtl = new
                    {
                        ProductName = drDtl["ProductName"].ToString(),
                        ProductPicUrl = drDtl["ProductPicUrl"].ToString(),
                        BuyNum = Convert.ToInt32(drDtl["BuyNum"]),
                        BuyPrice = Convert.ToDouble(drDtl["BuyPrice"]),
                        BuyAmount = Convert.ToDouble(drDtl["BuyNum"]) * Convert.ToDouble(drDtl["BuyPrice"]),
                        ProductDuration = drDtl["ProductDuration"].ToString() + "个月"
                    };
                    alDtl.Add(objDtl);
                }

                objOrder = new object();
                objOrder = new
                {
                    OrderID = drOrder["TID"].ToString(),
                    OrderNO = drOrder["OrderNo"].ToString(),
                    OrderDate = drOrder["OrderDate"].ToString(),
                    IsPay = drOrder["IsPay"].ToString(),
                    OrderAmount = Convert.ToDouble(drOrder["OrderAmount"]),
                    PayDate = drOrder["PayDate"].ToString(),
                    Detail = alDtl
                };

                alOrder.Add(objOrder);
            }

            // ListCount is the first cell of the count table, returned as a string and separate
            // from the number of orders on this page; an empty count table throws here.
            return new
            {
                
                OrderList = alOrder,
                ListCount = dtOrderCount.Rows[0][0].ToString()
            };
        }
        /// <summary>
        /// Returns both DataTables as they are, with the order header expected in the first table
        /// and its lines in the second.
        /// </summary>
        public object GetOrderByID(APIRequest<ResourceOrderRP> pRequest)
        {
            string OrderID = pRequest.Parameters.OrderID;
            DataSet ds = new OrderOnLineDAO(this.CurrentUserInfo).GetOrderByID(OrderID);
            DataTable dtOrder = ds.Tables[0];
            DataTable dtOrderDtl = ds.Tables[1];
            return new
            {
                Order = dtOrder,
                OrderDtl = dtOrderDtl
            };
        }
        public object CheckStudentSeries(APIRequest<ResourceOrderRP> pRequest)
        {
            string StudentID = pRequest.Parameters.StudentID;
            string SeriesID = pRequest.Parameters.SeriesID;
            DataSet ds = new OrderOnLineDAO(this.CurrentUserInfo).CheckStudentSeries(StudentID, SeriesID);
            // The result is the number of rows the check query returns for this student and
            // series; zero means no rows were found.
            return ds.Tables[0].Rows.Count;
        }
        public object SaveResOrder(APIRequest<ResourceOrderRP> pRequest)
        {
            SaveData saveData = pRequest.Parameters.SaveData;

            //查询产品表信息
            DataTable dtPro = new OrderOnLineDAO(this.CurrentUserInfo).GetResProduct(saveData.ProductID).Tables[0];
            decimal CostPrice = 0.0M;
            string ProductName = "";
            int ProductDuration = 1;
            // If the product is not found, the order is still created with a zero cost price, an
            // empty name and a one-month duration.
            if (dtPro.Rows.Count > 0)
            {
                CostPrice = Convert.ToDecimal(dtPro.Rows[0]["ProductPrice"]);
                ProductName = dtPro.Rows[0]["ProductName"].ToString();
                ProductDuration = Convert.ToInt32(dtPro.Rows[0]["ProductDuration"].ToString());
            }


            string OrderNO = "";
            //查询机构人员类型表
            DataTable dtType = new EmployeeManageDAO(this.CurrentUserInfo).GetActivateByPerson(saveData.PType).Tables[0];
            string strActivatID = "";
            // The activation ID is the TID of the row for this PersonID among the activations of
            // the given person type; with no match it stays empty and is passed on as an empty
            // string.
            DataRow[] dr = dtType.Select(" PersonID='" + saveData.PersonID + "'");
            if (dr.Length != 0)
            {
                strActivatID = dr[0]["TID"].ToString();
            }

            

            //开启事务
            IDbTransaction tran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            // Disposing the connection when this block ends closes it whether the commit succeeds
            // or an exception escapes.
            using (tran.Connection)
            {
                try
                {
                    string EffectiveDate = "";//有效日期
                    // The effective date is today plus the product duration in months, formatted
                    // yyyy-MM-dd; for example, a 12-month product expires on the same day of the
                    // month one year later.
                    EffectiveDate = DateTime.Now.AddMonths(ProductDuration).ToString("yyyy-MM-dd");

                    //处理业务
                    OrderNO = new SchoolOrderBLL(this.CurrentUserInfo).CreateOrderForPersonInSchool(strActivatID, EffectiveDate, saveData.ProductID, saveData.PersonID, saveData.PType, CostPrice, ProductDuration, tran);

                    tran.Commit();
                }
                catch (OperationExpection oe)
                {
                    // Rollback is attempted only while the connection is still open, and the error
                    // is then surfaced as APIException with the same code and message. Other
                    // exception types pass through this catch unchanged.
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }


            return OrderNO;

        }
        public object DeleteOrder(APIRequest<ResourceOrderRP> pRequest)
        {
            string OrderID = pRequest.Parameters.OrderID;
            string OrderTID = "";
            //开启事务
            IDbTransaction tran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS61_OrderOnlineDAO orderDAO = new MS61_OrderOnlineDAO(this.CurrentUserInfo);
                    TS61_01_OrderDetailDAO detailDAO = new TS61_01_OrderDetailDAO(this.CurrentUserInfo);
                    Entity.MS61_OrderOnlineInfo orderModel = new Entity.MS61_OrderOnlineInfo();
                    Entity.TS61_01_OrderDetailInfo detailModel = new Entity.TS61_01_OrderDetailInfo();
                    // With an empty OrderID nothing is deleted, the unused transaction is
                    // committed, and an empty string is returned.
                    if (!string.IsNullOrEmpty(OrderID))
                    {
                        // Guid.Parse throws FormatException on a malformed ID, which is not an
                        // OperationExpection.
                        orderModel = orderDAO.GetByID(Guid.Parse(OrderID));
                        OrderTID = orderModel.TID.ToString();
                        // The header and its detail lines are deleted in the same transaction, so
                        // both deletions take effect only when Commit is reached.
                        orderDAO.Delete(orderModel, tran);                        
                        detailDAO.DeleteByOrderID(OrderID, tran);
                    }
                    tran.Commit();
                }
                catch (OperationExpection oe)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            
            // Returns the deleted order's TID as read back from the database, or an empty string
            // when no ID was given.
            return OrderTID;
        }
    }

    /// <summary>
    /// Response wrapper whose Datas holds whatever the selected handler returned: grouped lists, an
    /// anonymous object, a row count or an order number.
    /// </summary>
    public class ResourceOrderRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    /// <summary>
    /// Holds the inputs for all behaviors, and each handler reads only the fields it needs; for
    /// example, the paging fields are read only by GetStudentOrderList and SaveData only by
    /// SaveResOrder.
    /// </summary>
    public class ResourceOrderRP : BaseAPIRequestParameter
    {
        public string OrderID { get; set; }
        public string StudentID { get; set; }
        public string SeriesID { get; set; }
        /// <summary>
        /// Condition is the product search text for the GetProductOL behavior.
        /// </summary>
        public string Condition { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }

        /// <summary>
        /// 页码（第几页）
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageNum { get; set; }
        /// <summary>
        /// Payload for the SaveResOrder behavior.
        /// </summary>
        public SaveData SaveData { get; set; }
    }

    /// <summary>
    /// SaveResOrder reads PersonID, ProductID and PType from this object to look up the product and
    /// activation before creating the order.
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string TID { get; set; }
        public string PersonID { get; set; }
        public string ProductID { get; set; }
        public string PType { get; set; }
        public int IsRenew { get; set; }
        public SaveData()
        {

        }
    }

    /// <summary>
    /// Order line that keeps the purchase price and the cost price separately, both as decimal.
    /// </summary>
    public class OrderDtl
    {
        public string OrderID { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public int BuyNum { get; set; }
        public Decimal BuyPrice { get; set; }
        public Decimal CostPrice { get; set; }
        
    }

}
