/*
 * Serves the school service log API by reading the behaviour name from CurrentUserInfo.Behavior
 * and dispatching to one method, whose result is wrapped in SchoolServerLogRD.Datas. The list
 * queries turn request filters into a SQL fragment of " and ..." clauses. They quote strings
 * through EscapeSql, check sort text through CheckOrderBy and turn page number and size into a row
 * window. They pass all of this to SchoolBLL or SchoolDAO and reshape the returned DataSet by
 * table position. The save and delete methods each run in one transaction from TransactionHelper.
 * They commit on success, roll back and rethrow OperationExpection as APIException, and dispose
 * the transaction in finally.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.BLL.Module;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.SchoolServerLog
{
    public class SchoolServerLogAH : BaseActionHandler<SchoolServerLogRP, SchoolServerLogRD>
    {
        protected override SchoolServerLogRD ProcessRequest(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Stays null when the behaviour matches no case, so an unknown behaviour yields a
            // response with Datas = null rather than an error.
            object responseData = null;
            // Dispatch is an exact, case-sensitive match on the behaviour string.
            switch (CurrentUserInfo.Behavior)
            {
                //搜索学校列表
                case "GetSchoolList":
                    responseData = GetSchoolList(pRequest);
                    break;
                //学校服务日志
                case "GetServerLog":
                    responseData = GetServerLog(pRequest);
                    break;
                //学校阶段信息
                case "GetSchoolStageInfo":
                    responseData = GetSchoolStageInfo(pRequest);
                    break;
                //学校服务日志详情
                case "GetServerLogDetail":
                    responseData = GetServerLogDetail(pRequest);
                    break;
                //获取当前登录人的部门信息
                case "GetLoginPersonOrgForCheck":
                    responseData = GetLoginPersonOrgForCheck(pRequest);
                    break;
                //加盟校
                case "GetLeagueSchoolList":
                    responseData = GetLeagueSchoolList(pRequest);
                    break;
                //客户经理
                case "GetManagePersonList":
                    responseData = GetManagePersonList(pRequest);
                    break;
                //客户类型
                case "GetClientType":
                    responseData = GetClientType(pRequest);
                    break;
                //学校财务流水
                case "GetClientFinanceList":
                    responseData = GetClientFinanceList(pRequest);
                    break;
                //获取客户的财务详情
                case "GetClientFinanceDetail":
                    responseData = GetClientFinanceDetail(pRequest);
                    break;
                //获取客户的产品详情
                case "GetClientProductDetail":
                    responseData = GetClientProductDetail(pRequest);
                    break;
                //保存学校阶段信息
                case "SaveStageInfo":
                    responseData = SaveStageInfo(pRequest);
                    break;
                //保存学校服务
                case "SaveServerLogInfo":
                    responseData = SaveServerLogInfo(pRequest);
                    break;
                //删除学校服务记录
                case "DeleteServerLogInfo":
                    responseData = DeleteServerLogInfo(pRequest);
                    break;
                //删除图片
                case "DeleteLogImg":
                    responseData = DeleteLogImg(pRequest);
                    break;
                //删除附件
                case "DeleteLogFile":
                    responseData = DeleteLogFile(pRequest);
                    break;
                default:
                    break;
            }

            // Every behaviour, read or write, is returned through the same wrapper, so clients
            // always unpack Datas.
            return new SchoolServerLogRD
            {
                Datas = responseData
            };
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal: O'Neil
            // becomes O''Neil. Null passes through, and the later IsNullOrEmpty checks treat it as
            // no filter.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 校验排序字段，不合法时返回null
        /// </summary>
        private static string CheckOrderBy(string orderby)
        {
            // Null or empty sort text comes back unchanged, and every caller then substitutes its
            // own default order.
            if (string.IsNullOrEmpty(orderby))
            {
                return orderby;
            }
            // One sort term is optional spaces, then a name made only of word characters, dots and
            // square brackets, then an optional asc or desc. The full pattern accepts a
            // comma-separated list of such terms, ignoring case.
            var item = @"\s*[\w\.\[\]]+(\s+(asc|desc))?\s*";
            // Example: "A.ClientName desc, [Stage]" matches and is returned as is. "Stage; x"
            // fails because ';' fits no term, so the method returns null.
            if (Regex.IsMatch(orderby, "^" + item + "(," + item + ")*$", RegexOptions.IgnoreCase))
            {
                return orderby;
            }
            // Null makes every caller fall back to its default ORDER BY, so rejected sort text is
            // ignored rather than reported.
            return null;
        }

        /// <summary>
        /// 搜索学校列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetSchoolList(APIRequest<SchoolServerLogRP> pRequest)
        {
            int pageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int StartRowIndex = 0;
            int EndRowIndex = 10;
            // Row window from a 1-based page: page 3 with 20 rows gives StartRowIndex 40 and
            // EndRowIndex 60. The initial 0 and 10 are always overwritten. PageIndex 0 gives
            // -PageNum and 0, and PageNum 0 makes both bounds 0.
            StartRowIndex = (pageIndex - 1) * PageNum;
            EndRowIndex = pageIndex * PageNum ;
            string common = EscapeSql(pRequest.Parameters.Common);
            string stage= EscapeSql(pRequest.Parameters.Stage);
            string manageperson = EscapeSql(pRequest.Parameters.ManagePersonID);
            string clienttype = EscapeSql(pRequest.Parameters.ClientType);
            string condition = "";
            if (!string.IsNullOrEmpty(common))
            {
                // Common matches UserName or ClientName by substring, so "abc" finds any school
                // whose account name or client name contains it.
                condition = condition + " and (A.UserName like '%" + common + "%' or A.ClientName like '%"+common+"%')";
            }
            // "-1" is the 'all' choice for stage, manager and client type, so it adds no clause,
            // just like an empty value.
            if (!string.IsNullOrEmpty(stage)&&stage!="-1")
            {
                condition = condition + " and A.Stage = '" + stage + "'";
            }
            if (!string.IsNullOrEmpty(manageperson)&&manageperson!="-1")
            {
                // The manager filter uses LIKE, so an ID that is a substring of a longer
                // BussinessMan value also matches.
                condition = condition + " and A.BussinessMan like '%" + manageperson + "%'";
            }
            if (!string.IsNullOrEmpty(clienttype)&&clienttype!="-1")
            {
                condition = condition + " and A.ClientType = '" + clienttype + "'";
            }
            // Visibility rule: only when the first row of the login person's org table has
            // PositionName equal to the literal below does the user see every school. Otherwise a
            // clause keeps only rows whose BussinessMan contains the user's own PersonID. An empty
            // org table counts as not matching.
            var personorg = new SchoolBLL(CurrentUserInfo).GetSysLoginPersonOrg();
            bool isManagePerson = false;
            if(personorg.Tables[0].Rows.Count > 0 && personorg.Tables[0].Rows[0]["PositionName"].ToString() == "管理部")
            {
                isManagePerson = true;
            }
            if(!isManagePerson)
            {
                // The as-cast expects CurrentUserInfo to be a BasicUserInfo; any other type gives
                // null, and reading PersonID then throws NullReferenceException.
                condition = condition + " and A.BussinessMan like '%" + (CurrentUserInfo as DALMERO.Infrastructure.Utility.App.BasicUserInfo).PersonID + "%'";
            }

            // Missing or rejected sort text falls back to newest first by CreateTime.
            string orderby = CheckOrderBy(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " CreateTime desc";
            }


            var ds = new SchoolBLL(CurrentUserInfo).GetSchoolList(StartRowIndex, EndRowIndex, condition, orderby);
            // Tables[0] is the page of rows and Tables[1] holds the total count in a single cell,
            // returned as a string.
            return new { Table= ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString() };
        }
        /// <summary>
        /// 获取学校服务日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetServerLog(APIRequest<SchoolServerLogRP> pRequest)
        {
            // ClientID goes to SchoolBLL as its own argument instead of into the condition text,
            // so it is not run through EscapeSql here.
            string clientid = pRequest.Parameters.ClientID;
            string stage = EscapeSql(pRequest.Parameters.Stage);
            string manageperson = EscapeSql(pRequest.Parameters.ManagePersonID);
            string isimportant = pRequest.Parameters.IsImportant;
            int pageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int StartRowIndex = 0;
            int EndRowIndex = 10;
            StartRowIndex = (pageIndex - 1) * PageNum;
            EndRowIndex = pageIndex * PageNum;

            string condition = "";
            if (!string.IsNullOrEmpty(stage)&&stage!="-1")
            {
                condition = condition + " and a.Stage='" + stage + "'";

            }

            if (!string.IsNullOrEmpty(manageperson)&&manageperson!="-1")
            {
                // Unlike the LIKE match on BussinessMan in the school lists, the manager here must
                // equal LastUpdatePersonID exactly.
                condition = condition + " and a.LastUpdatePersonID='" + manageperson + "'";

            }
            int important;
            // Filters only when IsImportant parses as an int other than 0. "1" adds " and
            // a.IsImportant=1" unquoted, while "0", "" or "yes" add nothing, so this filter cannot
            // select rows with IsImportant 0.
            if (!string.IsNullOrEmpty(isimportant)&&isimportant!="0"&&int.TryParse(isimportant, out important))
            {
                condition = condition + " and a.IsImportant=" + important + "";

            }
            var ds = new SchoolBLL(CurrentUserInfo).GetServerLog(clientid, condition, StartRowIndex, EndRowIndex);

            // Tables are read by position: 2 holds the log rows, 3 their images and 4 their files,
            // and each image or file row points at its log through LogID.
            var yearmonth = ds.Tables[2];
            var img = ds.Tables[3];
            var file = ds.Tables[4];
            var imgList = new List<object>();
            var fileList = new List<object>();
            var logs = new List<object>();
            if (yearmonth.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in yearmonth.Rows)
                {
                    object logItem = null;
                    // The lists are recreated for every log row, so each log carries only its own
                    // images and files rather than a growing shared list.
                    imgList = new List<object>();
                    fileList = new List<object>();
                    // DataTable.Select with LogID equal to this row's TID picks the attachments.
                    // TID is quoted as a string literal in the filter expression.
                    var logImgs = img.Select(" LogID='" + row["TID"].ToString() + "'");
                    var logFiles = file.Select(" LogID='" + row["TID"].ToString() + "'");
                    foreach (System.Data.DataRow rowimg in logImgs)
                    {
                        imgList.Add(new
                        {
                            TID = rowimg["TID"].ToString(),
                            ImgUrl = rowimg["ImgUrl"].ToString()
                        });
                    }
                    foreach (System.Data.DataRow rowfile in logFiles)
                    {
                        // The display name is the last segment after a backslash:
                        // "upload\docs\plan.docx" gives "plan.docx", and a path without
                        // backslashes is kept whole.
                        var pathParts = rowfile["FilesUrl"].ToString().Split('\\');
                        fileList.Add(new
                        {
                            TID = rowfile["TID"].ToString(),
                            ImgUrl = rowfile["FilesUrl"].ToString(),
                            Name = pathParts[pathParts.Length - 1]
                        });
                    }
                    logItem = new
                    {
                        TID = row["TID"].ToString(),
                        Title = row["Title"].ToString(),
                        Content = row["Content"].ToString(),
                        IsImportant = row["IsImportant"].ToString(),
                        TitleDate = row["TitleDate"].ToString(),
                        LastUpdateDateTime = row["LastUpdateDateTime"].ToString(),
                        PersonID = row["PersonID"].ToString(),
                        PersonName = row["PersonName"].ToString(),
                        Link = row["Link"].ToString(),
                        ImgLt = imgList,
                        FileLt = fileList
                    };
                    logs.Add(logItem);
                }
               
            }
            // Tables 0 and 1 are returned unchanged, the count comes from the single cell of table
            // 5, and table 6 is passed back raw as ImgLt beside the per-log lists built above.
            return new { LogSchoolT = ds.Tables[0], LogLxrT = ds.Tables[1], YearMonthT = logs, count=ds.Tables[5].Rows[0][0].ToString(),ImgLt=ds.Tables[6] };

        }


        /// <summary>
        /// Returns the two tables SchoolBLL yields for the client straight through, under the names
        /// SchoolStage and Stage.
        /// </summary>
        public object GetSchoolStageInfo(APIRequest<SchoolServerLogRP> pRequest)
        {
            string clientid = pRequest.Parameters.ClientID;


            var ds = new SchoolBLL(CurrentUserInfo).GetSchoolStageInfo(clientid);
            return new { SchoolStage = ds.Tables[0],Stage = ds.Tables[1]};

        }

        /// <summary>
        /// Uses the same per-log grouping as GetServerLog, but the logs are table 0, images table 1
        /// and files table 2. The result is a bare list, empty when no log matches, and it carries
        /// Stage instead of author and date fields.
        /// </summary>
        public object GetServerLogDetail(APIRequest<SchoolServerLogRP> pRequest)
        {
            string logid = pRequest.Parameters.LogID;
            var ds=new SchoolBLL(CurrentUserInfo).GetServerLogDetail(logid);
            var log = ds.Tables[0];
            var img = ds.Tables[1];
            var file = ds.Tables[2];
            var imgList = new List<object>();
            var fileList = new List<object>();
            var logs = new List<object>();
            if (log.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in log.Rows)
                {
                    object logItem = null;
                    imgList = new List<object>();
                    fileList = new List<object>();
                    var logImgs = img.Select(" LogID='" + row["TID"].ToString() + "'");
                    var logFiles = file.Select(" LogID='" + row["TID"].ToString() + "'");
                    foreach(System.Data.DataRow rowimg in logImgs)
                    {
                        imgList.Add(new
                        {
                            TID=rowimg["TID"].ToString(),
                            ImgUrl=rowimg["ImgUrl"].ToString()
                        });
                    }
                    foreach(System.Data.DataRow rowfile in logFiles)
                    {
                        var pathParts = rowfile["FilesUrl"].ToString().Split('\\');
                        fileList.Add(new
                        {
                            TID = rowfile["TID"].ToString(),
                            ImgUrl = rowfile["FilesUrl"].ToString(),
                            Name = pathParts[pathParts.Length-1]
                        });
                    }
                    logItem = new
                    {
                        TID=row["TID"].ToString(),
                        Title=row["Title"].ToString(),
                        Content=row["Content"].ToString(),
                        IsImportant=row["IsImportant"].ToString(),
                        Link=row["Link"].ToString(),
                        Stage=row["Stage"].ToString(),
                        ImgLt = imgList,
                        FileLt = fileList
                    };
                    logs.Add(logItem);
                }
            
                
            }
            return logs;
        }

        /// <summary>
        /// Exposes the first table of the login person's org data, the same source the list methods
        /// read PositionName from to decide row visibility.
        /// </summary>
        public object GetLoginPersonOrgForCheck(APIRequest<SchoolServerLogRP> pRequest)
        {

            return new SchoolBLL(CurrentUserInfo).GetSysLoginPersonOrg().Tables[0];
        }

        /// <summary>
        /// 加盟校
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetLeagueSchoolList(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Lookup data is returned as the first table of the BLL result, with no filter, paging
            // or visibility restriction.
            return new SchoolBLL(CurrentUserInfo).GetLeagueSchoolList().Tables[0];
        }
        /// <summary>
        /// 客户经理
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetManagePersonList(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Like the other lookups, the first table is returned as is.
            return new SchoolBLL(CurrentUserInfo).GetManagePersonList().Tables[0];
        }
        /// <summary>
        /// 客户类型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClientType(APIRequest<SchoolServerLogRP> pRequest)
        {
            return new SchoolBLL(CurrentUserInfo).GetClientType().Tables[0];
        }
        /// <summary>
        /// 客户财务流水
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClientFinanceList(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Applies the same filter, visibility and sort handling as GetSchoolList, then adds a
            // date range and a totals table.
            int pageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int StartRowIndex = 0;
            int EndRowIndex = 10;
            StartRowIndex = (pageIndex - 1) * PageNum;
            EndRowIndex = pageIndex * PageNum;
            string common = EscapeSql(pRequest.Parameters.Common);
            string stage = EscapeSql(pRequest.Parameters.Stage);
            string manageperson = EscapeSql(pRequest.Parameters.ManagePersonID);
            string clienttype = EscapeSql(pRequest.Parameters.ClientType);
            string condition = "";
            if (!string.IsNullOrEmpty(common))
            {
                condition = condition + " and (A.UserName like '%" + common + "%' or A.ClientName like '%" + common + "%')";
            }
            if (!string.IsNullOrEmpty(stage) && stage != "-1")
            {
                condition = condition + " and A.Stage = '" + stage + "'";
            }
            if (!string.IsNullOrEmpty(manageperson) && manageperson != "-1")
            {
                condition = condition + " and A.BussinessMan like '%" + manageperson + "%'";
            }
            if (!string.IsNullOrEmpty(clienttype) && clienttype != "-1")
            {
                condition = condition + " and A.ClientType = '" + clienttype + "'";
            }

            var personorg = new SchoolBLL(CurrentUserInfo).GetSysLoginPersonOrg();
            bool isManagePerson = false;
            if (personorg.Tables[0].Rows.Count > 0 && personorg.Tables[0].Rows[0]["PositionName"].ToString() == "管理部")
            {
                isManagePerson = true;
            }
            if (!isManagePerson)
            {
                condition = condition + " and A.BussinessMan like '%" + (CurrentUserInfo as DALMERO.Infrastructure.Utility.App.BasicUserInfo).PersonID + "%'";
            }

            string orderby = CheckOrderBy(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " CreateTime desc";
            }

            //时间范围


            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            // A missing date becomes a wide fixed bound, so the range excludes nothing by default.
            // Both dates go to SchoolBLL as separate arguments, not into the condition text.
            if (string.IsNullOrEmpty(beginDate)) { beginDate = "1900-01-01"; }

            if (string.IsNullOrEmpty(endDate)) { endDate = "2099-01-01"; }

            var ds = new SchoolBLL(CurrentUserInfo).GetClientFinanceList(StartRowIndex, EndRowIndex, condition, orderby, beginDate, endDate);
            // Table 2 comes back as Total beside the page rows and the count.
            return new { Table = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), Total = ds.Tables[2] };
        }
        /// <summary>
        /// 客户订单详情 -产品信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClientFinanceDetail(APIRequest<SchoolServerLogRP> pRequest)
        { 
            // ClientID goes as its own argument. The filters here target order columns under the
            // alias o.
            string clientID = pRequest.Parameters.ClientID;
            int pageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int StartRowIndex = 0;
            int EndRowIndex = 10;
            StartRowIndex = (pageIndex - 1) * PageNum;
            EndRowIndex = pageIndex * PageNum;

            string condition = "";
            string orderStatus= EscapeSql(pRequest.Parameters.OrderStatus);
            string common = EscapeSql(pRequest.Parameters.Common);
            // OrderStatus is matched against o.OrderType; "-1" or empty keeps every type.
            if (!string.IsNullOrEmpty(orderStatus)&&orderStatus!="-1")
            {
                condition = condition + " and o.OrderType='" + orderStatus + "'";
            }

            string beginDate = EscapeSql(pRequest.Parameters.BeginDate);
            string endDate = EscapeSql(pRequest.Parameters.EndDate);

            string company = EscapeSql(pRequest.Parameters.CollectionCompany);
            if(string.IsNullOrEmpty(beginDate))
            {
                // Both date bounds are always written into the condition, using wide fixed values
                // when a date is missing.
                condition += " and o.OrderDate>='1900-01-01'";
            }else
            {
                condition = condition + " and o.OrderDate>='" + beginDate + "'";
            }
            if(string.IsNullOrEmpty(endDate))
            {
                condition += " and o.OrderDate<'2099-01-01'";
            }else
            {
                // Comparing with the next day keeps the end date inclusive: an end date D keeps
                // every order timed anywhere on D, because the bound is D plus one day, exclusive.
                condition = condition + " and o.OrderDate<DateAdd(day,1,'"+endDate+"')";
            }
            if (!string.IsNullOrEmpty(common))
            {
                // Here Common searches the order number by substring rather than school names.
                condition = condition + " and o.OrderID like '%" + common + "%'";
            }

            if (!string.IsNullOrEmpty(company) && company != "-1")
            {
                condition = condition + " and o.CollectionCompany like '%" + company + "%'";
            }
            string orderby = CheckOrderBy(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(orderby))
            {
                // The default sort is newest first by CreateDate.
                orderby = " CreateDate desc";
            }

            var ds = new SchoolBLL(CurrentUserInfo).GetClientFinanceDetail(clientID, condition, StartRowIndex, EndRowIndex, orderby);

            // Tables by position: 1 holds one row per order, and 4 holds product lines linked to
            // their order by OrderID.
            var orderTable = ds.Tables[1];
            var productTable = ds.Tables[4];
            var orders = new List<object>();
            List<object> products = new List<object>();
            foreach (System.Data.DataRow row in orderTable.Rows)
            {
                products = new List<object>();
                // Each order's product lines are picked by OrderID into a fresh list, so orders do
                // not share products.
                var orderProducts = productTable.Select(" OrderID='" + row["OrderID"].ToString() + "'");

                foreach (var productRow in orderProducts)
                {
                    products.Add(new
                    {
                        OrderID = productRow["OrderID"].ToString(),
                        ProductID = productRow["ProductID"].ToString(),
                        ProductName = productRow["ProductName"].ToString(),
                        OutNum = Convert.ToInt32(productRow["OutNum"]),
                        Amount = Convert.ToInt32(productRow["OrderAmount"]),
                        Notes = productRow["Notes"].ToString()
                    });
                }

                orders.Add(new
                {
                    OrderDate = row["OrderDate"].ToString(),
                    OrderID = row["OrderID"].ToString(),
                    OrderType = row["OrderType"].ToString(),
                    CollectionCompany = row["CollectionCompany"].ToString(),
                    MinusAmount = Convert.ToDecimal(row["MinusAmount"]),
                    jiameng = Convert.ToDecimal(row["jiameng"]),
                    xiangmu = Convert.ToDecimal(row["xiangmu"]),
                    ziyou = Convert.ToDecimal(row["ziyou"]),
                    waigou = Convert.ToDecimal(row["waigou"]),
                    qita = Convert.ToDecimal(row["qita"]),
                    youhui = Convert.ToDecimal(row["youhui"]),
                    tuifei = Convert.ToDecimal(row["tuifei"]),
                    tuikuan = Convert.ToDecimal(row["tuikuan"]),
                    AddAmount=Convert.ToDecimal(row["AddAmount"]),
                    CurrentBalance=Convert.ToDecimal(row["CurrentBalance"]),
                    zhuanxiang = Convert.ToDecimal(row["zhuanxiang"]),
                    OrderStatusName=row["OrderStatusName"].ToString(),
                    OrderStatus=Convert.ToInt32(row["OrderStatus"]),
                    row_number=Convert.ToInt32(row["__rn"]), 
                    Productdetail = products
                });
            }
            // Table 0 is returned as is, table 2 gives the count and table 3 the totals. The
            // nested order list replaces raw table 1.
            return new { Table = ds.Tables[0], TableProduct = orders, count = ds.Tables[2].Rows[0][0].ToString(), Total = ds.Tables[3] };

        }
        /// <summary>
        /// 客户一段时间内的产品情况
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClientProductDetail(APIRequest<SchoolServerLogRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int pageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int StartRowIndex = 0;
            int EndRowIndex = 10;
            StartRowIndex = (pageIndex - 1) * PageNum;
            EndRowIndex = pageIndex * PageNum;

            // ClientID and the dates go to SchoolDAO as separate arguments and are not joined into
            // the condition, so they are not passed through EscapeSql.
            string clientid = pRequest.Parameters.ClientID;
            string common = EscapeSql(pRequest.Parameters.Common);
            string orderby = CheckOrderBy(pRequest.Parameters.OrderBy);
            string condition = "";
            string classification1 = EscapeSql(pRequest.Parameters.Classification1);
            string classification2 = EscapeSql(pRequest.Parameters.Classification2);
            string classification3 = EscapeSql(pRequest.Parameters.Classification3);
            if (!string.IsNullOrEmpty(classification1)&&classification1!="-1")
            {
                // A plain assignment works because condition is still empty at this point; the
                // next two classifications append to it.
                condition = " and Classification1 = '" + classification1 + "'";
            }
            if (!string.IsNullOrEmpty(classification2)&&classification2!="-1")
            {
                condition = condition + " and Classification2 = '" + classification2 + "'";
            }
            if (!string.IsNullOrEmpty(classification3)&&classification3!="-1")
            {
                condition = condition + " and Classification3 = '" + classification3 + "'";
            }
            if (!string.IsNullOrEmpty(common))
            {
                // Common matches product ID or product name by substring.
                condition = condition + " and (ProductID like '%" + common + "%' or ProductName like '%" + common + "%')";
            }
            if (string.IsNullOrEmpty(BeginDate))
            {
                // The default start bound here is a later fixed date than the finance list uses,
                // so the default range differs between the two calls.
                BeginDate = "2010-01-01";
            }
            if (string.IsNullOrEmpty(EndDate))
            {
                EndDate = "2099-01-01";
            }

            if (string.IsNullOrEmpty(orderby))
            {
                // orderby is null or empty here, and concatenating null with a string yields the
                // string, so the result is " ProductID asc".
                orderby += " ProductID asc";
            }

            // This call goes to SchoolDAO directly instead of through SchoolBLL.
            var ds = new DALMERO.DAL.Module.SchoolDAO(CurrentUserInfo).GetClientProductDetail(clientid, BeginDate, EndDate, condition, StartRowIndex, EndRowIndex,orderby);
            return new { Table = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), Total = ds.Tables[2] };

        }
        /// <summary>
        /// 保存阶段信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveStageInfo(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Each StageData item updates one stage row by TID, all inside one shared transaction
            // committed once after the loop.
            var data = pRequest.Parameters.StageData;
            string tid = "";
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            // The using block disposes the transaction's connection at its end; the finally inside
            // disposes the transaction itself before that.
            using (var conn = tran.Connection)
            {
                try
                {
                    var dao = new MS37_SchoolStageDAO(CurrentUserInfo);
                    var info = new Entity.MS37_SchoolStageInfo();

                    foreach (var item in data)
                    {

                        (CurrentUserInfo as DALMERO.Infrastructure.Utility.App.BasicUserInfo).SchoolID = item.ClientID;
                        // Items with an empty ClientID are skipped silently. SchoolID on the
                        // current user is set from each item before this check, so it ends up
                        // holding the last item's ClientID.
                        if (!string.IsNullOrEmpty(item.ClientID))
                        {

                            // A fresh entity per item sets only TID and whichever dates are given,
                            // then goes to UpdateNotNull; an empty date string leaves that field
                            // unset. Guid.Parse throws FormatException on a malformed TID.
                            info = new Entity.MS37_SchoolStageInfo();

                            info.TID = Guid.Parse(item.TID);
                            if (!string.IsNullOrEmpty(item.BeginDate))
                            {
                                info.BeginDate = Convert.ToDateTime(item.BeginDate);
                            }
                            if (!string.IsNullOrEmpty(item.EndDate))
                            {
                                info.EndDate = Convert.ToDateTime(item.EndDate);
                            }
                            dao.UpdateNotNull(info, tran);
                        }
                    }

                    // ModifyStageInfo runs after Commit and outside the transaction, so a failure
                    // there leaves the stage updates already committed.
                    tran.Commit();
                    new DALMERO.DAL.Module.SchoolDAO(CurrentUserInfo).ModifyStageInfo();

                }
                catch (OperationExpection ex)
                {
                    // Only OperationExpection reaches this handler, which rolls back while the
                    // connection is open and rethrows as APIException with the same code and
                    // message. Other exceptions, such as FormatException from Guid.Parse, pass up
                    // unchanged after finally runs.
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            // Always returns the empty string; no stage IDs come back to the caller.
            return tid;
        }

        /// <summary>
        /// 保存学校服务日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveServerLogInfo(APIRequest<SchoolServerLogRP> pRequest)
        {
            var data = pRequest.Parameters.ServerLog;
            string tid = "";
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            using (var conn = tran.Connection)
            {
                try
                {
                   
                    var dao = new MS38_SchoolServerLogDAO(CurrentUserInfo);
                    var info = new Entity.MS38_SchoolServerLogInfo();
                    
                        // With an empty ClientID nothing is written, Commit is never called and ""
                        // is returned.
                        if(!string.IsNullOrEmpty(data.ClientID))
                        {
                            (CurrentUserInfo as DALMERO.Infrastructure.Utility.App.BasicUserInfo).SchoolID = data.ClientID;
                            // A given TID loads that log through GetByID and edits it. Without
                            // one, a new Guid goes onto the blank entity and the row is created
                            // below.
                            if (!string.IsNullOrEmpty(data.TID))
                            {
                                info = dao.GetByID(Guid.Parse(data.TID));
                            }
                            else
                            {
                                info.TID = Guid.NewGuid();
                            }
                            info.Title = data.Title;
                            info.Content = data.Content;

                            info.Link = data.Link;
                            info.Stage = data.Stage;
                            info.IsImportant = data.IsImportant;
                            // The same TID test picks update or insert, so the write matches how
                            // the entity was obtained above.
                            if (!string.IsNullOrEmpty(data.TID))
                            {

                                dao.UpdateNotNull(info, tran);
                            }
                            else
                            {
                                dao.Create(info, tran);
                            }
                            // The returned value is the saved row's TID, new or existing, as a
                            // string.
                            tid = info.TID.ToString();
                            tran.Commit();
                        }
                    


                }
                catch (OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return tid;
        }
        /// <summary>
        /// 删除学校服务日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteServerLogInfo(APIRequest<SchoolServerLogRP> pRequest)
        {
            // An empty LogID still commits the empty transaction and returns EmptyResponseData, so
            // the caller sees success.
            string logid = pRequest.Parameters.LogID;

            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            using (var conn = tran.Connection)
            {
                try
                {
                    var dao = new MS38_SchoolServerLogDAO(CurrentUserInfo);
                    var info = new Entity.MS38_SchoolServerLogInfo();
                    if (!string.IsNullOrEmpty(logid))
                    {
                        // The row is loaded by ID first and then deleted through the DAO inside
                        // the transaction.
                        info = dao.GetByID(Guid.Parse(logid));
                        dao.Delete(info, tran);
                    }
                    tran.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return new EmptyResponseData();
        }

        /// <summary>
        /// 删除学校服务日志的图片
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteLogImg(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Same load-then-delete pattern as DeleteServerLogInfo, for one image row identified
            // by ImgID.
            string imgID = pRequest.Parameters.ImgID;

            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            using (var conn = tran.Connection)
            {
                try
                {
                    var dao = new TS38_01_SchoolServerLog_ImgDAO(CurrentUserInfo);
                    var info = new Entity.TS38_01_SchoolServerLog_ImgInfo();
                    if (!string.IsNullOrEmpty(imgID))
                    {
                        info = dao.GetByID(Guid.Parse(imgID));
                        dao.Delete(info, tran);
                    }
                    tran.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return new EmptyResponseData();
        }

        /// <summary>
        /// 删除学校服务日志的附件
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteLogFile(APIRequest<SchoolServerLogRP> pRequest)
        {
            // Same load-then-delete pattern, for one attached-file row identified by FileID.
            string fileid = pRequest.Parameters.FileID;
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            using (var conn = tran.Connection)
            {
                try
                {
                    var dao = new TS38_02_SchoolServerLog_FilesDAO(CurrentUserInfo);
                    var info = new Entity.TS38_02_SchoolServerLog_FilesInfo();
                    if (!string.IsNullOrEmpty(fileid))
                    {
                        info = dao.GetByID(Guid.Parse(fileid));
                        dao.Delete(info, tran);
                    }
                    tran.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return new EmptyResponseData();
        }

    }
}
