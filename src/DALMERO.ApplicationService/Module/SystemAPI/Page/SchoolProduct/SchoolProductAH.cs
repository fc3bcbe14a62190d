/*
 * Serves the school product sales report API: ProcessRequest uses the current user's Behavior
 * string to pick one query method, then wraps that method's result in SchoolProductRD.Datas. Each
 * query method reads SchoolProductRP fields and fills in defaults for missing dates, ids and sort
 * order. It may also build an optional " and ..." SQL condition fragment, then calls a new
 * SchoolProductDAO bound to CurrentUserInfo. Lookup methods return the first DataTable unchanged.
 * The two statistics methods nest second-level rows under each top-level row, and the detail
 * methods return one page of rows, extra tables and a total count. EscapeSql doubles quotes in
 * filter values, and IsSafeOrderBy screens the caller's sort clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.DAL.Module;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.SchoolProduct
{
    /// <summary>
    /// Handles every behavior of this API through one ProcessRequest override, so adding an
    /// endpoint means adding a case here and a matching method below.
    /// </summary>
    public class SchoolProductAH : BaseActionHandler<SchoolProductRP, SchoolProductRD>
    {
        protected override SchoolProductRD ProcessRequest(APIRequest<SchoolProductRP> pRequest)
        {
            object objInfo = null;
            // The behavior comes from CurrentUserInfo, not from the request parameters, so the
            // same parameter object serves all ten cases.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetStructOneList":
                    objInfo = GetStructOneList(pRequest);
                    break;
                case "GetStructSecList":
                    objInfo = GetStructSecList(pRequest);
                    break;
                case "GetStructThreeList":
                    objInfo = GetStructThreeList(pRequest);
                    break;
                case "GetClientList":
                    objInfo = GetClientList(pRequest);
                    break;
                case "GetProductType":
                    objInfo = GetProductType(pRequest);
                    break;
                case "GetInfoInTypeOne":
                    objInfo = GetInfoInTypeOne(pRequest);
                    break;
                case "GetDetailInTypeOne":
                    objInfo = GetDetailInTypeOne(pRequest);
                    break;
                case "GetSingleBuyInfo":
                    objInfo = GetSingleBuyInfo(pRequest);
                    break;
                case "GetInfoInTypeThree":
                    objInfo = GetInfoInTypeThree(pRequest);
                    break;
                case "GetDetailInTypeThree":
                    objInfo = GetDetailInTypeThree(pRequest);
                    break;
                // An unknown behavior falls through with objInfo still null, so the response
                // carries Datas = null rather than an error.
                default:
                    break;
            }
            return new SchoolProductRD { Datas = objInfo };
        }
        /// <summary>
        /// 获取大类商品名称
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetStructOneList(APIRequest<SchoolProductRP> pRequest)
        {
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            return productDAO.GetStructOneList().Tables[0];
        }
        /// <summary>
        /// 获取大类商品下属二级分类名称
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetStructSecList(APIRequest<SchoolProductRP> pRequest)
        {
            // The filter is added only when StructID parses as a long, so "12" yields " and
            // ParentID=12". An empty or non-numeric value sends an empty fragment, and the DAO
            // then gets no parent filter.
            string structID = pRequest.Parameters.StructID;
            string strSqlAdd = "";
            if (!string.IsNullOrEmpty(structID))
            {
                long parentID;
                if (long.TryParse(structID, out parentID))
                {
                    strSqlAdd += " and ParentID=" + parentID;
                }
            }
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            return productDAO.GetStructSecList(strSqlAdd).Tables[0];
        }
        /// <summary>
        /// 获取大类商品下属三级分类名称
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetStructThreeList(APIRequest<SchoolProductRP> pRequest)
        {
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            return productDAO.GetStructThreeList().Tables[0];
        }
        /// <summary>
        /// 获取客户类型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClientList(APIRequest<SchoolProductRP> pRequest)
        {
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            return productDAO.GetClientList().Tables[0];
        }
        /// <summary>
        /// 获取商品类别
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetProductType(APIRequest<SchoolProductRP> pRequest)
        {
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            return productDAO.GetProductType().Tables[0];
        }
        /// <summary>
        /// 商品大类统计
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetInfoInTypeOne(APIRequest<SchoolProductRP> pRequest)
        {
            // Missing dates widen the range to 2010-01-01 through 2099-01-01, so an empty request
            // covers all recorded sales.
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;

            if (string.IsNullOrEmpty(beginDate))
            {
                beginDate = "2010-01-01";
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = "2099-01-01";
            }
            //获取所有大类名称以及统计
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            DataSet dataSetInfo = productDAO.GetInfoInTypeOne(beginDate, endDate);
            // The DAO is expected to return top-level categories in table 0 and second-level
            // categories, with a ParentID column, in table 1.
            DataTable dtOne = dataSetInfo.Tables[0];
            DataTable dtSec = dataSetInfo.Tables[1];
            //获取二级名称以及销量以及商品名称
            List<Object> listAllInfo = new List<Object>();
            List<Object> listInfoSec = new List<Object>();
            if (dtOne.Rows.Count > 0)
            {
                foreach (DataRow drRow in dtOne.Rows)
                {
                    // DataTable.Select matches children whose ParentID equals this row's StructID.
                    // For example, StructID 5 gives the filter " ParentID=5".
                    DataRow[] drSec = dtSec.Select(" ParentID=" + drRow["StructID"].ToString());
                    // A fresh list for each top-level row keeps children from leaking between
                    // categories. A category with no matches still gets an empty listInfoSec.
                    listInfoSec = new List<Object>();
                    if (drSec.Length > 0)
                    {
                        foreach (DataRow drSecInfo in drSec)
                        {
                            object objSecInfo = null;
                            objSecInfo = new
                            {
                                structName = drSecInfo["StructName"].ToString(),
                                sumAmount = drSecInfo["SumAmount"].ToString(),
                                proNum = drSecInfo["ProNum"].ToString()
                            };
                            listInfoSec.Add(objSecInfo);
                        }
                    }                    
                    object objInfo = null;
                    // All values are turned into strings, so numeric totals reach the client as
                    // text.
                    objInfo = new
                    {
                        structID = drRow["StructID"].ToString(),
                        structName = drRow["StructName"].ToString(),
                        sumAmount = drRow["SumAmount"].ToString(),
                        listInfoSec = listInfoSec
                    };
                    listAllInfo.Add(objInfo);
                }
            }
            return listAllInfo;
        }
        /// <summary>
        /// 商品大类详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetDetailInTypeOne(APIRequest<SchoolProductRP> pRequest)
        {
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int begin = 0;
            int end = 10;
            // Page bounds are derived from the one-based page index: with PageIndex 3 and PageNum
            // 20, begin is 40 and end is 60. PageIndex 0 gives a negative begin.
            begin = (pageIndex - 1) * pageNum;
            end = pageIndex * pageNum;
            string structID = pRequest.Parameters.StructID;
            string struct2Name = pRequest.Parameters.Struct2Name;
            string struct3Name = pRequest.Parameters.Struct3Name;
            string common = pRequest.Parameters.Common;
            string orderBy = pRequest.Parameters.OrderBy;
            string strSqlAdd = "";
            //下拉搜索
            if (!string.IsNullOrEmpty(struct2Name) && struct2Name != "-1")
            {
                strSqlAdd += " and t.Classification2Name='" + EscapeSql(struct2Name) + "'";
            }
            if (!string.IsNullOrEmpty(struct3Name) && struct3Name != "-1")
            {
                strSqlAdd += " and t.Classification3Name='" + EscapeSql(struct3Name) + "'";
            }
            //搜索框
            if (!string.IsNullOrEmpty(common))
            {
                // The search box matches a substring of either ProductID or ProductName. For
                // example, "pen" adds "like '%pen%'" to both columns.
                strSqlAdd += " and (t.ProductID like '%" + EscapeSql(common) + "%' or t.ProductName like '%" + EscapeSql(common) + "%')";
            }
            
            if (string.IsNullOrEmpty(beginDate))
            {
                beginDate = "2010-01-01";
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = "2099-01-01";
            }
            // A missing StructID becomes "0" before it is passed to the DAO.
            if (string.IsNullOrEmpty(structID))
            {
                structID = "0";
            }
            // An OrderBy holding anything outside the allowed characters is dropped rather than
            // rejected, and the default ordering is used instead.
            if (!IsSafeOrderBy(orderBy))
            {
                orderBy = "";
            }
            // This default runs after the check above, so both a missing and a rejected OrderBy
            // end up as " ProductID ASC".
            if(string.IsNullOrEmpty(orderBy))
            {
                orderBy += " ProductID ASC";
            }            
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            DataSet dataSetInfo = productDAO.GetDetailInTypeOne(structID, beginDate, endDate,strSqlAdd, begin, end, orderBy);
            // The DAO is expected to return four tables here: page rows, stock info, a single-cell
            // total count, and type/user data.
            DataTable dtInfo = dataSetInfo.Tables[0];
            DataTable dtStockInfo = dataSetInfo.Tables[1];
            // TotalNum is read from the first cell of table 2, so that table must have at least
            // one row.
            string TotalNum = dataSetInfo.Tables[2].Rows[0][0].ToString();
            DataTable dtTypeAndUser = dataSetInfo.Tables[3];
            return new
            {
                ProInfo = dtInfo,
                ProStockInfo = dtStockInfo,
                TotalNum = TotalNum,
                ProTypeAndUser= dtTypeAndUser
            }; ;
        }
        /// <summary>
        /// 获取单品详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetSingleBuyInfo(APIRequest<SchoolProductRP> pRequest)
        {
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int begin = 0;
            int end = 10;
            begin = (pageIndex - 1) * pageNum;
            end = pageIndex * pageNum;
            string productID = pRequest.Parameters.ProductID;
            string clientID = pRequest.Parameters.ClientID;
            string common = pRequest.Parameters.Common;
            string orderBy = pRequest.Parameters.OrderBy;
            string strSqlAdd = "";
            //下拉搜索
            if (!string.IsNullOrEmpty(clientID) && clientID!="-1")
            {
                strSqlAdd += " and t.ClientID='" + EscapeSql(clientID) + "'";
            }
            //搜索框
            if (!string.IsNullOrEmpty(common))
            {
                // The search box here matches a substring of the user name or the client name.
                strSqlAdd += " and (c.UserName like '%" + EscapeSql(common) + "%' or c.ClientName like '%" + EscapeSql(common) + "%')";
            }

            if (string.IsNullOrEmpty(beginDate))
            {
                beginDate = "2010-01-01";
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = "2099-01-01";
            }
            // A missing ProductID becomes "0" before it reaches the DAO.
            if (string.IsNullOrEmpty(productID))
            {
                productID = "0";
            }
            if (!IsSafeOrderBy(orderBy))
            {
                orderBy = "";
            }
            if (string.IsNullOrEmpty(orderBy))
            {
                // Purchase rows default to newest order first.
                orderBy += " OrderDate desc";
            }
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            DataSet dataSetInfo = productDAO.GetSingleBuyInfo(productID, beginDate, endDate, strSqlAdd, begin, end, orderBy);
            DataTable dtInfo = dataSetInfo.Tables[0];
            // This method uses a three-table layout: rows, a single-cell count in table 1, and
            // client type info in table 2.
            string TotalNum = dataSetInfo.Tables[1].Rows[0][0].ToString();
            DataTable dtClientinfo = dataSetInfo.Tables[2];
            return new
            {
                SingleBuyInfo = dtInfo,
                TotalNum = TotalNum,
                ClientTypeInfo = dtClientinfo
            }; ;
        }
        /// <summary>
        /// 商品小类统计
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetInfoInTypeThree(APIRequest<SchoolProductRP> pRequest)
        {
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;

            if (string.IsNullOrEmpty(beginDate))
            {
                beginDate = "2010-01-01";
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = "2099-01-01";
            }
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            // Table 0 holds top-level groups keyed by StructName, and table 1 holds sub-rows that
            // repeat StructName next to StructName2 and OrderAmount.
            DataSet dataSetInfo = productDAO.GetInfoInTypeThree(beginDate, endDate);
            DataTable dtOne = dataSetInfo.Tables[0];
            DataTable dtSec = dataSetInfo.Tables[1];
            List<Object> listAllInfo = new List<Object>();
            List<Object> listInfoSec = new List<Object>();
            if (dtOne.Rows.Count > 0)
            {
                foreach (DataRow drRow in dtOne.Rows)
                {
                    // Children are matched by name, not by id. Quotes are doubled because
                    // DataTable filter expressions also use '' inside quoted text, so a name like
                    // O'Neil becomes 'O''Neil'.
                    DataRow[] drSec = dtSec.Select(" StructName='" + EscapeSql(drRow["StructName"].ToString())+"'");
                    listInfoSec = new List<Object>();
                    if (drSec.Length > 0)
                    {
                        foreach (DataRow drSecInfo in drSec)
                        {
                            object objSecInfo = null;
                            objSecInfo = new
                            {
                                structName2 = drSecInfo["StructName2"].ToString(),
                                sumAmount = drSecInfo["OrderAmount"].ToString()
                            };
                            listInfoSec.Add(objSecInfo);
                        }
                    }
                    object objInfo = null;
                    objInfo = new
                    {
                        structName = drRow["StructName"].ToString(),
                        sumAmount = drRow["OrderAmount"].ToString(),
                        listInfoSec = listInfoSec
                    };
                    listAllInfo.Add(objInfo);
                }
            }
            return listAllInfo;
        }
        /// <summary>
        /// 商品小类详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetDetailInTypeThree(APIRequest<SchoolProductRP> pRequest)
        {
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int begin = 0;
            int end = 10;
            begin = (pageIndex - 1) * pageNum;
            end = pageIndex * pageNum;
            string structName = pRequest.Parameters.StructName;
            string struct1Name = pRequest.Parameters.Struct1Name;
            string productType = pRequest.Parameters.ProductType;
            string common = pRequest.Parameters.Common;
            string orderBy = pRequest.Parameters.OrderBy;
            string strSqlAdd = "";
            //下拉搜索
            if (!string.IsNullOrEmpty(struct1Name) && struct1Name != "-1")
            {
                // These filters narrow by top-level category name and by product type. In each
                // case "-1" or empty means no filter.
                strSqlAdd += " and t.Classification1Name='" + EscapeSql(struct1Name) + "'";
            }
            if (!string.IsNullOrEmpty(productType) && productType != "-1")
            {
                strSqlAdd += " and t.ProductType='" + EscapeSql(productType) + "'";
            }
            //搜索框
            if (!string.IsNullOrEmpty(common))
            {
                strSqlAdd += " and (t.ProductID like '%" + EscapeSql(common) + "%' or t.ProductName like '%" + EscapeSql(common) + "%')";
            }

            if (string.IsNullOrEmpty(beginDate))
            {
                beginDate = "2010-01-01";
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = "2099-01-01";
            }
            // A missing StructName becomes "0" before it reaches the DAO.
            if (string.IsNullOrEmpty(structName))
            {
                structName = "0";
            }
            if (!IsSafeOrderBy(orderBy))
            {
                orderBy = "";
            }
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy += " ProductID ASC";
            }
            SchoolProductDAO productDAO = new SchoolProductDAO(CurrentUserInfo);
            // The returned shape matches GetDetailInTypeOne (ProInfo, ProStockInfo, TotalNum,
            // ProTypeAndUser), so the same client view can render both.
            DataSet dataSetInfo = productDAO.GetDetailInTypeThree(structName, beginDate, endDate, strSqlAdd, begin, end, orderBy);
            DataTable dtInfo = dataSetInfo.Tables[0];
            DataTable dtStockInfo = dataSetInfo.Tables[1];
            string TotalNum = dataSetInfo.Tables[2].Rows[0][0].ToString();
            DataTable dtTypeAndUser = dataSetInfo.Tables[3];
            return new
            {
                ProInfo = dtInfo,
                ProStockInfo = dtStockInfo,
                TotalNum = TotalNum,
                ProTypeAndUser = dtTypeAndUser
            }; ;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a value inside its quoted SQL literal. For example,
            // a'b becomes a''b. A null value makes Replace throw.
            return value.Replace("'", "''");
        }
        /// <summary>
        /// 排序字段只允许字母、数字、空格、逗号、点和方括号
        /// </summary>
        private static bool IsSafeOrderBy(string orderBy)
        {
            // Null or empty input returns true, and the callers then apply their default sort.
            // Otherwise only word characters, whitespace, commas, dots and square brackets may
            // appear, so "Name desc, [Qty]" passes and "Name;" does not.
            return string.IsNullOrEmpty(orderBy) || Regex.IsMatch(orderBy, @"^[\w\s,.\[\]]+$");
        }
    }

    /// <summary>
    /// Response wrapper. Datas holds whatever the chosen behavior returned: a DataTable, a list of
    /// anonymous objects, or an anonymous object with several tables.
    /// </summary>
    public class SchoolProductRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
