/*
 * Reads and writes the current school's student account data: orders with their receivables and
 * receipts in WX.dbo tables, and per-student ledger rows in MS28_StudentCapital. Each student's
 * newest non-deleted ledger row holds the balance in surplusAmount. The list queries page with
 * row_number and send several statements in one batch, so one call returns a DataSet whose tables
 * follow statement order. The write methods run in a transaction the caller owns: AddOrder yields
 * an order ID and number, AddReceivable attaches an amount to the order, and AddReceipts records
 * payments that OrderSql sums into the order's received amount.
 */
using System;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 学生账户 DAO（充值、报名、提现订单及其应收、实收，账户流水与余额）
    /// </summary>
    public class StudentOrderDAO : BaseDAO
    {
        /// <summary>
        /// Most statements below scope by CurrentUserInfo.SchoolID and stamp
        /// CurrentUserInfo.PersonID as the operator, so the user info given here decides which
        /// school's data a call touches.
        /// </summary>
        public StudentOrderDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 当前学校各学生的最新流水（别名 b，__rn = 1 为最新一笔，surplusAmount 即余额）
        /// </summary>
        internal const string Balances = @" (select row_number() over (partition by StudentID order by CreateDateTime desc) as __rn,StudentID,surplusAmount
                from MS28_StudentCapital where IsDelete=0 and SchoolID=@SchoolID) b";

        /// <summary>
        /// 当前学校的账户订单（含学生姓名、电话、经办人与实收 NetReceiptsAmount）
        /// </summary>
        internal const string OrderSql = @"select o.OrderID,o.OrderNo,o.OrderType,o.OrderLabel,o.TotalAmount,o.CreateDate,o.StudentID
                    ,s.StudentName,s.Gardian_Tel as PhoneNo,p.RealName as CreatePersonName
                    ,isnull((select sum(r.PayMoney) from WX.dbo.Student_Order_Receipts r
                        inner join WX.dbo.Student_Order_Receivable v on v.ReceivableID=r.ReceivableID where v.OrderID=o.OrderID),0) as NetReceiptsAmount
                from WX.dbo.Student_Order o
                    left join WX.dbo.Fenvobex_Student s on s.StudentID=o.StudentID
                    left join MS07_CMSPersonInfo p on p.TID=o.CreateMan
                where o.ClientID=@SchoolID";

        #region 查询
        /// <summary>
        /// 账户订单列表：Tables[0] 为第 (begin, end] 条（新的在前），Tables[1] 为总数，Tables[2] 为订单总额
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（以 and 开头）</param>
        public DataSet GetOrderList(string pFilter, int pBegin, int pEnd)
        {
            // The same from clause feeds the page, the count and the sum, so all three see one
            // filter; because it follows where 1=1, pFilter must start with and, e.g. " and
            // t.TotalAmount>0".
            string from = " from (" + OrderSql + ") t where 1=1" + pFilter;
            // Rows are numbered newest first, with Begin exclusive and End inclusive: Begin=20,
            // End=40 returns rows 21 to 40, the second page of 20.
            string sql = @"select * from (select row_number() over (order by t.CreateDate desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from + @"
                select isnull(sum(t.TotalAmount),0)" + from;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 学生的账户流水：Tables[0] 为第 (begin, end] 条（新的在前），Tables[1] 为总数，Tables[2] 为余额（无流水时无行）
        /// </summary>
        public DataSet GetPersonalCaptial(string pStudentID, int pBegin, int pEnd)
        {
            // Rows with IsDelete=1 are left out of the page and the count, and Balances drops them
            // too.
            string from = " from MS28_StudentCapital where IsDelete=0 and SchoolID=@SchoolID and StudentID=@StudentID";
            // The balance statement ranks the whole school's ledger in Balances, then keeps this
            // student's rank-1 row, so a student with no ledger rows gets an empty third table
            // rather than a zero.
            string sql = @"select TID,OrderID,OrderNo,StudentID,DoType,DoAmount,surplusAmount,CreateDateTime from (
                    select row_number() over (order by CreateDateTime desc) as __rn,*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from + @"
                select b.surplusAmount from" + Balances + " where b.__rn=1 and b.StudentID=@StudentID";
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, StudentID = pStudentID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 学生余额：最新一笔流水的 surplusAmount（无流水时无行）
        /// </summary>
        public DataSet GetStudentBalance(string pStudentID)
        {
            // isnull only replaces a null surplusAmount on the newest row; a student with no rows
            // still yields no row, so code reading Rows[0] needs to check for an empty table.
            return ExecuteDataSet("select isnull(b.surplusAmount,0) as surplusAmount from" + Balances + " where b.__rn=1 and b.StudentID=@StudentID",
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID });
        }

        /// <summary>
        /// 当前学校的学生及其余额
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（CreateTime、StudentName、Username）</param>
        public DataSet GetOrderStudentListForShow(string pFilter)
        {
            // The rank test sits in the join condition, not in where, so the left join keeps
            // students without ledger rows and gives them 0. pFilter applies to the outer alias t,
            // so it can test the renamed Username and the computed surplusAmount. There is no
            // paging.
            return ExecuteDataSet(@"select * from (select s.StudentID,s.UserName as Username,s.StudentName,s.Sex,s.Gardian_Name as ParentName,s.Gardian_Tel as PhoneNo
                    ,s.CreateTime,isnull(b.surplusAmount,0) as surplusAmount
                from WX.dbo.Fenvobex_Student s left join" + Balances + @" on b.StudentID=s.StudentID and b.__rn=1
                where s.ClientId=@SchoolID) t where 1=1" + pFilter + " order by t.CreateTime desc", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学生绑定的微信（OpenID）
        /// </summary>
        public DataSet GetStudentWeChatInfo(string pStudentID)
        {
            // Null and empty OpenIDs are dropped; the lookup is not limited to the current school,
            // and a student bound to several accounts yields several rows.
            return ExecuteDataSet("select OpenID from MS10_WeChart_Person where IsDelete=0 and OrgPersonID=@StudentID and isnull(OpenID,'')<>''",
                new { StudentID = pStudentID });
        }
        #endregion

        #region 写入（在事务中执行）
        /// <summary>
        /// 新建当前学校的学生（账号为家长手机号，密码为随机的 8 位），返回学生ID
        /// </summary>
        public string AddStudent(string pStudentName, string pSex, string pParentName, string pPhoneNo, string pBirthday, IDbTransaction pTran)
        {
            string studentID = Guid.NewGuid().ToString();
            // The parent's phone number fills both UserName and Gardian_Tel. The password is the
            // first 8 of the 32 hex digits of a new GUID in "N" format; an empty or null birthday
            // is stored as NULL.
            ExecuteNonQuery(@"insert into WX.dbo.Fenvobex_Student(StudentID,ClientId,UserName,Password,StudentName,Sex,Birthday,Gardian_Name,Gardian_Tel,StudentStatus,CreateTime,IsEnabled)
                values(@StudentID,@SchoolID,@PhoneNo,@Password,@StudentName,@Sex,@Birthday,@ParentName,@PhoneNo,'A',getdate(),1)", new
            {
                StudentID = studentID, CurrentUserInfo.SchoolID, PhoneNo = pPhoneNo, Password = Guid.NewGuid().ToString("N").Substring(0, 8), StudentName = pStudentName, Sex = pSex,
                Birthday = string.IsNullOrEmpty(pBirthday) ? null : pBirthday, ParentName = pParentName
            }, pTran);
            return studentID;
        }

        /// <summary>
        /// 新建账户订单，生成订单号，返回订单ID
        /// </summary>
        public string AddOrder(string pStudentID, string pOrderType, decimal pTotalAmount, string pOrderLabel, ref string pOrderNo, IDbTransaction pTran)
        {
            string orderID = Guid.NewGuid().ToString();
            // Any value the caller put in pOrderNo is overwritten; the number goes back through
            // ref while the ID is returned.
            pOrderNo = OrderNoHelper.NextBillNumber();
            // CreateMan holds the operator's PersonID, which OrderSql joins to
            // MS07_CMSPersonInfo.TID for CreatePersonName.
            ExecuteNonQuery(@"insert into WX.dbo.Student_Order(OrderID,ClientID,StudentID,OrderNo,OrderType,OrderLabel,TotalAmount,CreateDate,CreateMan)
                values(@OrderID,@SchoolID,@StudentID,@OrderNo,@OrderType,@OrderLabel,@TotalAmount,getdate(),@PersonID)", new
            {
                OrderID = orderID, CurrentUserInfo.SchoolID, StudentID = pStudentID, OrderNo = pOrderNo, OrderType = pOrderType,
                OrderLabel = pOrderLabel, TotalAmount = pTotalAmount, CurrentUserInfo.PersonID
            }, pTran);
            return orderID;
        }

        /// <summary>
        /// 新建订单的应收，返回应收ID
        /// </summary>
        public string AddReceivable(string pOrderID, decimal pAmount, IDbTransaction pTran)
        {
            string receivableID = Guid.NewGuid().ToString();
            ExecuteNonQuery(@"insert into WX.dbo.Student_Order_Receivable(ReceivableID,OrderID,Amount,CreateDate)
                values(@ReceivableID,@OrderID,@Amount,getdate())", new { ReceivableID = receivableID, OrderID = pOrderID, Amount = pAmount }, pTran);
            return receivableID;
        }

        /// <summary>
        /// 新建一笔实收
        /// </summary>
        /// <param name="pPayType">1 未付，2 现金，3 微信，4 校园卡，5 银行卡，6 支付宝</param>
        public void AddReceipts(string pReceivableID, decimal pPayMoney, string pPayAccount, string pInvoiceNo, string pPayType, IDbTransaction pTran)
        {
            // The receipt key comes from newid() in SQL, so nothing is returned; PayMoney is what
            // OrderSql sums into NetReceiptsAmount.
            ExecuteNonQuery(@"insert into WX.dbo.Student_Order_Receipts(ReceiptsID,ReceivableID,PayMoney,PayAccount,InvoiceNo,PayType,CreateDate)
                values(newid(),@ReceivableID,@PayMoney,@PayAccount,@InvoiceNo,@PayType,getdate())", new
            {
                ReceivableID = pReceivableID, PayMoney = pPayMoney, PayAccount = pPayAccount, InvoiceNo = pInvoiceNo, PayType = pPayType
            }, pTran);
        }

        /// <summary>
        /// 删除（撤销）当前学校的账户订单及其应收、实收和账户流水（其后各笔流水的余额减去该笔金额）
        /// </summary>
        public void DeleteOrderCaptial(string pOrderID, IDbTransaction pTran)
        {
            // Order matters. Receipts go first, as they are found only through receivables, which
            // are deleted next. Later balances are shifted while the order's ledger row is still
            // IsDelete=0, since both subqueries read it; that row is then soft-deleted, and the
            // order row goes last. Only the same student's rows created after the order's row
            // change: balances 100, 150 (the order, +50), 180 leave 100 and 130. Each statement
            // checks the school, so another school's order ID changes nothing.
            ExecuteNonQuery(@"delete from WX.dbo.Student_Order_Receipts where ReceivableID in (select v.ReceivableID from WX.dbo.Student_Order_Receivable v
                    inner join WX.dbo.Student_Order o on o.OrderID=v.OrderID where o.OrderID=@OrderID and o.ClientID=@SchoolID)
                delete from WX.dbo.Student_Order_Receivable where OrderID in (select OrderID from WX.dbo.Student_Order where OrderID=@OrderID and ClientID=@SchoolID)
                update MS28_StudentCapital set surplusAmount=surplusAmount-(select d.DoAmount from MS28_StudentCapital d where d.OrderID=@OrderID and d.SchoolID=@SchoolID and d.IsDelete=0)
                    where SchoolID=@SchoolID and IsDelete=0 and exists(select 1 from MS28_StudentCapital d where d.OrderID=@OrderID and d.SchoolID=@SchoolID and d.IsDelete=0
                        and d.StudentID=MS28_StudentCapital.StudentID and d.CreateDateTime<MS28_StudentCapital.CreateDateTime)
                update MS28_StudentCapital set IsDelete=1,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID where OrderID=@OrderID and SchoolID=@SchoolID and IsDelete=0
                delete from WX.dbo.Student_Order where OrderID=@OrderID and ClientID=@SchoolID", new { OrderID = pOrderID, CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID }, pTran);
        }
        #endregion
    }
}
