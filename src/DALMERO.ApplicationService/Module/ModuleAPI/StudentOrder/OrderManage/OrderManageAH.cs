/*
 * Handles student account orders and the running balance ledger. ProcessRequest dispatches on the
 * current user's Behavior. The read actions build SQL filter fragments and page bounds for
 * StudentOrderDAO. The write actions open a transaction from TransactionHelper, write the order
 * rows and an MS28 ledger row inside it, commit, then send a template message through SendMsg to
 * each bound WeChat account. A balance is the surplusAmount on the row GetStudentBalance returns,
 * and each new ledger row stores the previous balance plus its own signed amount. The balance must
 * therefore be read before the new row is written.
 */
using System;
using System.Collections.Generic;
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.WeChat;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility;

namespace DALMERO.ApplicationService.Module.ModuleAPI.StudentOrder.OrderManage
{
    public class OrderManageAH : BaseActionHandler<OrderManageRP, OrderManageRD>
    {
        protected override OrderManageRD ProcessRequest(APIRequest<OrderManageRP> pRequest)
        {
            object data = null;
            #region 功能	
            // An unmatched Behavior leaves data null, so Datas is null in the response.
            switch (CurrentUserInfo.Behavior)
            { 
                case "GetOrderList":            //获取订单列表
                    data = GetOrderList(pRequest);
                    break;
                case "GetPersonalCaptial":      //获取个人账户明细
                    data = GetPersonalCaptial(pRequest);
                    break;
                case "GetStudentBalance":       //查看个人账户余额
                    data = GetStudentBalance(pRequest);
                    break;
                case "GetOrderStudentListForShow": //学生账户操作流水表：获取账户余额列表
                    data = GetOrderStudentListForShow(pRequest);
                    break;
                case "ExportStudentAccountList":   //学生账户操作流水表：导出
                    data = ExportStudentAccountList(pRequest);
                    break;
                case "AddCaptialInfo":          //充值(报读订单)
                    data = AddCaptialInfo(pRequest);
                    break;
                case "DeleteOrderCaptial":      //删除(撤销)账户信息
                    data = DeleteOrderCaptial(pRequest);
                    break;
                case "CashCaptial":             //提现
                    data = CashCaptial(pRequest);
                    break; 
            }
            #endregion
            return new OrderManageRD()
            {
                Datas = data,
            };

        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted literal in the filter, e.g.
        /// a name containing ' becomes ''; null stays null.
        /// </summary>
        private static string SafeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        public object GetOrderList(APIRequest<OrderManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            // Page bounds from a 1-based page: PageIndex 2 with PageNum 15 gives BeginNum 15 and
            // EndNum 30.
            int BeginNum = (PageIndex - 1) * PageNum;
            int EndNum = PageIndex * PageNum;
            string Condition = SafeSql(pRequest.Parameters.Condition);
            string filter = "";
            string LabelID = SafeSql(pRequest.Parameters.LabelID);
            string BeginDate = SafeSql(pRequest.Parameters.BeginDate);
            string EndDate = SafeSql(pRequest.Parameters.EndDate);
            string sType = pRequest.Parameters.sType;
            // sType is a comma-separated list of groups, and each known group expands to the order
            // types it covers; "充值,提现" becomes '充值','余额退款','提现','兑现'. Unknown items add nothing.
            // Without sType, only 充值 orders are listed.
            if (!string.IsNullOrEmpty(sType))
            {
                string orderTypes = "";
                foreach (string item in sType.Split(','))
                {
                    if (item == "充值")
                    {
                        orderTypes += "'充值','余额退款',";
                    }
                    else if (item == "提现")
                    {
                        orderTypes += "'提现','兑现',";
                    }
                    else if (item == "报班")
                    {
                        orderTypes += "'报名','拓课','升班','续班','换课','杂费',";
                    }
                }
                // Drops the trailing comma left by the loop. If no item matched, orderTypes is
                // empty and Substring(0, -1) throws ArgumentOutOfRangeException.
                orderTypes = orderTypes.Substring(0, orderTypes.Length - 1);
                filter += " and t.OrderType in (" + orderTypes + ")";
            }
            else
            {
                filter += " and t.OrderType = '充值'";
            }
            if (!string.IsNullOrEmpty(LabelID) && LabelID != "-1")
            {
                // LabelID is a substring match on OrderLabel, so a label found anywhere inside a
                // longer stored label string also matches.
                filter += " and t.OrderLabel like '%" + LabelID + "%'";
            }
            // An empty or "-1" date means no bound; a fixed wide bound is written so both date
            // clauses are always present.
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
                // Upper bound is the day after EndDate with a strict less-than, so the whole end
                // day counts.
                filter += " and t.CreateDate<DateAdd(day,1,'" + EndDate + "')";
            }
            else
            {
                filter += " and t.CreateDate<'2099-01-01'";
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // Condition matches either the student name or the order number.
                filter += " and (t.StudentName like '%" + Condition + "%' or t.OrderNo like '%" + Condition + "%' )";
            }
            System.Data.DataSet ds = new StudentOrderDAO(CurrentUserInfo).GetOrderList(filter, BeginNum, EndNum);
            // The DAO result must hold the page rows, then one-cell count and amount tables; an
            // empty count or amount table makes Rows[0] throw.
            return new
            {
                dt = ds.Tables[0],
                totalcount = ds.Tables[1].Rows[0][0].ToString(),
                totalamount = ds.Tables[2].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 获取个人账户明细
        /// </summary>
        public object GetPersonalCaptial(APIRequest<OrderManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int BeginNum = (PageIndex - 1) * PageNum;
            int EndNum = PageIndex * PageNum;
            string studentID = pRequest.Parameters.StudentID;
            // Table 0 is the page of ledger rows, table 1 the row count, and table 2 the current
            // balance row.
            System.Data.DataSet ds = new StudentOrderDAO(CurrentUserInfo).GetPersonalCaptial(studentID, BeginNum, EndNum);
            string TotalBalance = "0";
            // A student with no balance row reports "0" instead of failing.
            if (ds.Tables[2].Rows.Count > 0)
            { 
                TotalBalance = ds.Tables[2].Rows[0]["surplusAmount"].ToString();
            }
            return new
            {
                dt = ds.Tables[0],
                totalcount = ds.Tables[1].Rows[0][0].ToString(),
                totalbalance = TotalBalance
            };
        }

        /// <summary>
        /// 获取学生余额
        /// </summary>
        public object GetStudentBalance(APIRequest<OrderManageRP> pRequest)
        {
            string studentID = pRequest.Parameters.StudentID;
            // The balance is the surplusAmount of the first row returned; with no rows the
            // response reports "0".
            System.Data.DataSet ds = new StudentOrderDAO(CurrentUserInfo).GetStudentBalance(studentID);
            System.Data.DataTable dt = ds.Tables[0];
            string TotalBalance = "0";
            if (dt.Rows.Count > 0)
            {
                TotalBalance = dt.Rows[0]["surplusAmount"].ToString();
            }
            return new
            {
                totalbalance = TotalBalance
            };
        }

        /// <summary>
        /// 学生账户操作流水表：获取账户余额列表
        /// </summary>
        public object GetOrderStudentListForShow(APIRequest<OrderManageRP> pRequest)
        {
            string Condition = SafeSql(pRequest.Parameters.Condition);
            string BeginDate = SafeSql(pRequest.Parameters.BeginDate);
            string EndDate = SafeSql(pRequest.Parameters.EndDate);
            string filter = "";
            // This list filters on CreateTime, not CreateDate. Empty or "-1" dates fall back to
            // wide bounds, and the end day is included, as in the order list.
            if (!string.IsNullOrEmpty(BeginDate) && BeginDate != "-1")
            {
                filter += " and t.CreateTime>='" + BeginDate + "'";
            }
            else
            {
                filter += " and t.CreateTime>='1900-01-01'";
            }
            if (!string.IsNullOrEmpty(EndDate) && EndDate != "-1")
            {
                filter += " and t.CreateTime<DateAdd(day,1,'" + EndDate + "')";
            }
            else
            {
                filter += " and t.CreateTime<'2099-01-01'";
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                filter += " and (t.StudentName like '%" + Condition + "%' or t.Username like '%" + Condition + "%' )";
            }
            // No paging here: the whole filtered first table is returned.
            System.Data.DataSet ds = new StudentOrderDAO(CurrentUserInfo).GetOrderStudentListForShow(filter);
            return ds.Tables[0];
        }

        /// <summary>
        /// 学生账户操作流水表：导出
        /// </summary>
        public object ExportStudentAccountList(APIRequest<OrderManageRP> pRequest)
        {
            // These values go straight into the begin and end bounds that GetOrderList otherwise
            // gets from the page maths. The export therefore asks for rows 0 to 1,000,000 in one
            // call.
            int PageIndex = 0;
            int PageNum = 1000000;
            string Condition = SafeSql(pRequest.Parameters.Condition);
            string filter = "";
            string LabelID = SafeSql(pRequest.Parameters.LabelID);
            string BeginDate = SafeSql(pRequest.Parameters.BeginDate);
            string EndDate = SafeSql(pRequest.Parameters.EndDate);
            string sType = pRequest.Parameters.sType;
            // Same sType expansion and trailing-comma trim as GetOrderList, with the same
            // exception when no item matches.
            if (!string.IsNullOrEmpty(sType))
            {
                string orderTypes = "";
                foreach (string item in sType.Split(','))
                {
                    if (item == "充值")
                    {
                        orderTypes += "'充值','余额退款',";
                    }
                    else if (item == "提现")
                    {
                        orderTypes += "'提现','兑现',";
                    }
                    else if (item == "报班")
                    {
                        orderTypes += "'报名','拓课','升班','续班','换课','杂费',";
                    }
                }
                orderTypes = orderTypes.Substring(0, orderTypes.Length - 1);
                filter += " and t.OrderType in (" + orderTypes + ")";
            }
            else
            {
                filter += " and t.OrderType = '充值'";
            }
            if (!string.IsNullOrEmpty(LabelID) && LabelID != "-1")
            {
                filter += " and t.OrderLabel like '%" + LabelID + "%'";
            }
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
                filter += " and t.CreateDate<DateAdd(day,1,'" + EndDate + "')";
            }
            else
            {
                filter += " and t.CreateDate<'2099-01-01'";
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                filter += " and (t.StudentName like '%" + Condition + "%' or t.OrderNo like '%" + Condition + "%' )";
            }
            // Same filter as the on-screen order list, so the export matches what the list shows
            // for the same parameters.
            System.Data.DataSet ds = new StudentOrderDAO(CurrentUserInfo).GetOrderList(filter, PageIndex, PageNum);
            System.Data.DataTable dt = ds.Tables[0];

            // One header row of single-cell captions; each HeadID pairs a caption with the dt
            // column it is meant to show.
            List<BLL.Module.ExportBLL.HeadColumns> headLevel2 = new List<BLL.Module.ExportBLL.HeadColumns>();
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "日期", colspan = 1, rowspan = 1, HeadID = "CreateDate" });
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "订单号", colspan = 1, rowspan = 1, HeadID = "OrderNO" });
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "联系方式", colspan = 1, rowspan = 1, HeadID = "PhoneNo" });
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "经办人", colspan = 1, rowspan = 1, HeadID = "CreatePersonName" });
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "交易内容", colspan = 1, rowspan = 1, HeadID = "OrderType" });
            headLevel2.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "实收", colspan = 1, rowspan = 1, HeadID = "NetReceiptsAmount" });
            List<BLL.Module.ExportBLL.Head> head = new List<BLL.Module.ExportBLL.Head>();
            head.Add(new BLL.Module.ExportBLL.Head() { Rows = headLevel2 });
            // ExportBLL's result is returned as Datas together with the export title passed here.
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("学生账户操作流水表", head, dt);
        }

        /// <summary>
        /// 充值(报读订单)
        /// </summary>
        public object AddCaptialInfo(APIRequest<OrderManageRP> pRequest)
        {
            // SaveData carries the student, the order fields and the payment lines. A null
            // SaveData, student or payinfo throws NullReferenceException, which the
            // OperationExpection catch does not translate.
            SaveData SaveData = pRequest.Parameters.SaveData;
            string orderID = "";
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            // Disposing the connection at the end of this block closes it whether or not the
            // transaction committed.
            using (tran.Connection)
            {
                try
                {
                    List<string> openidlist = new List<string>();
                    StudentInfo student = SaveData.student;
                    string studentID = "";
                    // An empty StudentID creates the student inside the transaction. Only an
                    // existing student is looked up for bound WeChat accounts, so a newly created
                    // one gets no message.
                    if (string.IsNullOrEmpty(student.StudentID))
                    {
                        studentID = new StudentOrderDAO(CurrentUserInfo).AddStudent(student.StudentName, student.Sex, student.ParentName, student.PhoneNo, student.Birthday, tran);
                    }
                    else
                    {
                        studentID = student.StudentID;

                        System.Data.DataTable wxdt = new StudentOrderDAO(CurrentUserInfo).GetStudentWeChatInfo(studentID).Tables[0];
                        if (wxdt.Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow dr in wxdt.Rows)
                            {
                                // Each OpenID row becomes one recipient of the confirmation sent
                                // after commit.
                                openidlist.Add(dr["OpenID"].ToString());
                            }
                        }
                    }
                    string OrderNo = "";
                    // AddOrder returns the order ID and fills OrderNo through ref. The number is
                    // stored on the ledger row and shown in the message.
                    orderID = new StudentOrderDAO(CurrentUserInfo).AddOrder(studentID, SaveData.OrderType, SaveData.TotalAmount, SaveData.OrderLabel, ref OrderNo, tran);
                    // One receivable for the full amount, then one receipt per payment line, all
                    // under the same transaction.
                    string ReceivableID = new StudentOrderDAO(CurrentUserInfo).AddReceivable(orderID, SaveData.TotalAmount, tran);
                    foreach (PayInfo item in SaveData.payinfo)
                    {
                        new StudentOrderDAO(CurrentUserInfo).AddReceipts(ReceivableID, item.PayMoney, item.PayAccount, item.InvoiceNo, item.PayType, tran);
                    }
                    //账户余额（最新一笔流水）
                    System.Data.DataTable dt = new StudentOrderDAO(CurrentUserInfo).GetStudentBalance(studentID).Tables[0];
                    // Previous balance, or 0 when the student has no ledger row yet; it is read
                    // before the new row is created.
                    decimal Balance = dt.Rows.Count > 0 ? Convert.ToDecimal(dt.Rows[0]["surplusAmount"]) : 0;
                    //生成账户流水明细
                    MS28_StudentCapitalDAO studentCapitalDAO = new MS28_StudentCapitalDAO(CurrentUserInfo);
                    // Sign rule: 充值 adds and every other OrderType subtracts, using the absolute
                    // amount. With balance 100 and TotalAmount 30, 充值 gives DoAmount 30 and
                    // surplusAmount 130, while 报名 gives −30 and 70. A negative TotalAmount is
                    // treated like its absolute value.
                    MS28_StudentCapitalInfo studentCapitalInfo = new MS28_StudentCapitalInfo()
                    {
                        TID = Guid.NewGuid(),
                        OrderID = orderID,
                        OrderNo = OrderNo,
                        StudentID = studentID,
                        DoType = SaveData.OrderType,
                        DoAmount = SaveData.OrderType == "充值" ? System.Math.Abs(SaveData.TotalAmount) : System.Math.Abs(SaveData.TotalAmount) * -1,  //(充值+;提现-)
                        surplusAmount = (SaveData.OrderType == "充值" ? System.Math.Abs(SaveData.TotalAmount) : System.Math.Abs(SaveData.TotalAmount) * -1) + Balance //余额
                    };
                    studentCapitalDAO.Create(studentCapitalInfo, tran);
                    // Commits before any message is sent, so a notification only goes out after
                    // the rows are saved.
                    tran.Commit();

                    if (openidlist.Count > 0)
                    {
                        //发送微信模板消息
                        SendMsg sendMsg = new SendMsg();
                        OrderReminder msginfo;
                        // One template message per bound OpenID. The amount shown is the signed
                        // DoAmount, and the remark shows the new surplusAmount.
                        foreach (string openid in openidlist)
                        {
                            msginfo = new OrderReminder();
                            msginfo.Openid = openid;
                            // The link is the same fixed parent-site address for every recipient.
                            msginfo.Url = "http://www.school-portal.example/ParentSite_New/index.aspx?username=demo01";
                            msginfo.FirstValue = "您好，您已" + SaveData.OrderType + "成功。\n";
                            msginfo.KeyWord1Value = Convert.ToString(studentCapitalInfo.DoAmount);
                            msginfo.KeyWord2Value = SaveData.OrderType;
                            // The timestamp uses the server's local clock.
                            msginfo.KeyWord3Value = DateTime.Now.ToString("yyyy年M月d日 HH:mm");
                            msginfo.KeyWord4Value = OrderNo;
                            msginfo.RemarkValue = "您的账户余额 " + studentCapitalInfo.surplusAmount + " 元。感谢您的支持。";
                            sendMsg.OrderReminder(ref msginfo);
                        }
                    }
                }
                catch (OperationExpection exp)
                {
                    // Rolls back only while the connection is open, then rethrows as APIException
                    // with the same code and message. Only OperationExpection is translated; other
                    // exceptions propagate after finally disposes the transaction.
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // Returns the order ID produced by AddOrder.
            return orderID;
        }

        /// <summary>
        /// 删除(撤销)账户信息
        /// </summary>
        public object DeleteOrderCaptial(APIRequest<OrderManageRP> pRequest)
        {
            string orderID = pRequest.Parameters.OrderID;
            string TID = "";
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // The whole deletion is this one DAO call inside the transaction; which rows
                    // it removes is decided by StudentOrderDAO.
                    new StudentOrderDAO(CurrentUserInfo).DeleteOrderCaptial(orderID, tran);
                    tran.Commit();
                }
                catch (OperationExpection exp)
                {
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // TID is never assigned, so the result is always an empty string.
            return TID;
        }

        /// <summary>
        /// 提现
        /// </summary>
        public object CashCaptial(APIRequest<OrderManageRP> pRequest)
        {
            string studentID = pRequest.Parameters.StudentID;
            decimal TotalAmount = pRequest.Parameters.TotalAmount;
            string OrderID = "";

            // The balance and the WeChat bindings are both read before the transaction starts.
            System.Data.DataTable dt = new StudentOrderDAO(CurrentUserInfo).GetStudentBalance(studentID).Tables[0];
            decimal TotalBalance = 0;
            if (dt.Rows.Count > 0)
            {
                TotalBalance = Convert.ToDecimal(dt.Rows[0]["surplusAmount"]);
            }

            //获取学生绑定微信信息
            System.Data.DataTable wxdt = new StudentOrderDAO(CurrentUserInfo).GetStudentWeChatInfo(studentID).Tables[0];

            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    string OrderNo = "";
                    // TotalAmount is stored on the order as sent, while the ledger row below uses
                    // its absolute value.
                    string orderID = new StudentOrderDAO(CurrentUserInfo).AddOrder(studentID, "提现", TotalAmount, "", ref OrderNo, tran);
                    OrderID = orderID;
                    //生成账户流水明细
                    MS28_StudentCapitalDAO studentCapitalDAO = new MS28_StudentCapitalDAO(CurrentUserInfo);
                    // A withdrawal always subtracts: balance 200 with TotalAmount 50 or −50 gives
                    // DoAmount −50 and surplusAmount 150. The balance is not compared with the
                    // amount, so surplusAmount goes below zero when the amount exceeds it.
                    MS28_StudentCapitalInfo studentCapitalInfo = new MS28_StudentCapitalInfo()
                    {
                        TID = Guid.NewGuid(),
                        OrderID = orderID,
                        OrderNo = OrderNo,
                        StudentID = studentID,
                        DoType = "提现",
                        DoAmount = System.Math.Abs(TotalAmount) * -1, //提现-
                        surplusAmount = TotalBalance - System.Math.Abs(TotalAmount)
                    };
                    studentCapitalDAO.Create(studentCapitalInfo, tran);
                    // Commit precedes the messages, which go only to accounts found before the
                    // transaction.
                    tran.Commit();

                    //发送微信模板消息
                    SendMsg sendMsg = new SendMsg();
                    OrderReminder msginfo;
                    if (wxdt.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in wxdt.Rows)
                        { 
                            msginfo = new OrderReminder();
                            msginfo.Openid = dr["OpenID"].ToString();
                            msginfo.Url = "http://www.school-portal.example/ParentSite_New/index.aspx?username=demo01";
                            msginfo.FirstValue = "您好，您已提现成功。\n";
                            // The message shows the absolute amount, and the remark shows the new
                            // surplusAmount.
                            msginfo.KeyWord1Value = Convert.ToString(System.Math.Abs(TotalAmount));
                            msginfo.KeyWord2Value = "提现";
                            msginfo.KeyWord3Value = DateTime.Now.ToString("yyyy年M月d日 HH:mm");
                            msginfo.KeyWord4Value = OrderNo;
                            msginfo.RemarkValue = "您的账户余额 " + studentCapitalInfo.surplusAmount + " 元。感谢您的支持。";
                            sendMsg.OrderReminder(ref msginfo);
                        }
                    }
                }
                catch (OperationExpection exp)
                {
                    if (tran.Connection != null && tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // Returns the new withdrawal order's ID.
            return OrderID;
        }
    }


    public class OrderManageRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    /// <summary>
    /// SaveData is read only by AddCaptialInfo, and TotalAmount only by CashCaptial.
    /// </summary>
    public class OrderManageRP : BaseAPIRequestParameter
    {
        public string OrderID { get; set; }
        public string StudentID { get; set; }
        public string LabelID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string sType { get; set; }
        public string Condition { get; set; }
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        public string OrderBy { get; set; }
        public decimal TotalAmount { get; set; }

        public SaveData SaveData { get; set; }
    }

    /// <summary>
    /// Payload for AddCaptialInfo. OrderType decides the ledger sign, with only 充值 positive.
    /// TotalAmount is used for the order, the receivable and the ledger row.
    /// </summary>
    public class SaveData
    {
        public string OrderID { get; set; }
        public string OrderType { get; set; }
        public decimal TotalAmount { get; set; }
        public string OrderLabel { get; set; }
        /// <summary>
        /// AddCaptialInfo takes the balance from the ledger and does not read this value.
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// Each entry becomes one receipt under the order's single receivable.
        /// </summary>
        public List<PayInfo> payinfo { get; set; }

        public StudentInfo student { get; set; }
    }

    /// <summary>
    /// One payment line; PayMoney, PayAccount, InvoiceNo and PayType are passed to AddReceipts as
    /// given.
    /// </summary>
    public class PayInfo
    {
        public string PayType { get; set; }

        public decimal PayMoney { get; set; }

        public string PayAccount { get; set; }

        public string InvoiceNo { get; set; }
    }

    /// <summary>
    /// Student data for AddCaptialInfo. When StudentID is empty, the remaining fields are passed to
    /// AddStudent to create the student.
    /// </summary>
    public class StudentInfo
    {
        /// <summary>
        /// 主键-学生id(如果没有主键则为新建)
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 学生姓名StudentName
        /// </summary>
        public string StudentName { get; set; }

        /// <summary>
        /// 性别Sex(0-默认,1-女,2-男)
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 出生日期Birthday(yyyy-MM-dd)
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// 家长姓名ParentName
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// 联系方式PhoneNo
        /// </summary>
        public string PhoneNo { get; set; }
    }

}
