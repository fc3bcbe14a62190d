/*
 * Exercises the StudentOrder.OrderManage behaviours of ModuleAPI: recharge and enrolment orders
 * made through Add, withdrawals through CashCaptial, deletion, listing and Excel export. The tests
 * check balances, the per-student ledger and the database rows left behind. Every call goes
 * through Order, which sends this instance's school id unless another is given; passing a fresh
 * Guid there is how tests check that an action from another school leaves this school's data
 * untouched. The WeChat server started once in the static field records the messages the service
 * sends, so tests can check which parents were reminded.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using WeChatApi;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 学生账户 StudentOrder.OrderManage：充值、报名、提现订单及实收，余额与流水，删除，导出，家长的微信订单提醒
    /// </summary>
    public class StudentOrderTests
    {
        /// <summary>
        /// 微信服务器 API 的替代品（地址见 App.config 的 WeChatApiUrl）
        /// </summary>
        internal static readonly WeChatServer WeChat = StartWeChat();

        /// <summary>
        /// Starts the server during type initialisation, so it is listening before any test of this
        /// class runs; UpLoadsHandlerTests forces this initialiser as well.
        /// </summary>
        private static WeChatServer StartWeChat()
        {
            var server = new WeChatServer("http://127.0.0.1:18198/");
            server.Start();
            return server;
        }

        /// <summary>
        /// A new Guid per test instance, used as the default school id of every Order call.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// Fails the test on a non-zero ResultCode, with the whole answer as the message, and
        /// returns Data.Datas. When schoolID is given, it replaces this instance's school for that
        /// one call.
        /// </summary>
        private JToken Order(string behavior, object parameters, string schoolID = null)
        {
            var answer = Api.Call("ModuleAPI", "StudentOrder.OrderManage", schoolID ?? school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// 充值或报名（studentID 为空时新建学生），返回订单ID
        /// </summary>
        private string Add(string studentID, string type, decimal amount, decimal balance, string label = "", string name = "张小明", params decimal[] pays)
        {
            // type is the order type, amount the order total, and balance the balance the caller
            // last saw. Each value in pays becomes one payment line of pay type "2"; with no pays,
            // the order carries no payment lines. Every student gets the same parent phone number
            // unless it is changed here.
            return (string)Order("AddCaptialInfo", new
            {
                SaveData = new
                {
                    OrderType = type, TotalAmount = amount, Balance = balance, OrderLabel = label,
                    payinfo = pays.Select(p => new { PayType = "2", PayMoney = p, PayAccount = "", InvoiceNo = "" }),
                    student = new { StudentID = studentID, StudentName = name, Sex = "2", Birthday = "2015-05-01", ParentName = "张先生", PhoneNo = "13900000001" }
                }
            });
        }

        /// <summary>
        /// Reads the student an order belongs to straight from Student_Order; this is how the tests
        /// learn the id of a student that Add created.
        /// </summary>
        private static string StudentOf(string orderID)
        {
            return (string)Api.Scalar("select StudentID from Student_Order where OrderID='" + orderID + "'");
        }

        private decimal Balance(string studentID)
        {
            // totalbalance comes back as a string and is parsed to decimal.
            return decimal.Parse((string)Order("GetStudentBalance", new { StudentID = studentID })["totalbalance"]);
        }

        private JObject List(string sType, string condition = "")
        {
            // Always asks for page 1 of 10 rows, with no label filter ("-1") and no date limits.
            // sType selects the order-type group; null leaves the group to the service, which the
            // list test shows returns recharges only.
            return (JObject)Order("GetOrderList", new { PageIndex = 1, PageNum = 10, sType, Condition = condition, LabelID = "-1", BeginDate = "", EndDate = "" });
        }

        [Fact]
        public void Two_recharges_and_a_withdrawal_set_balance_and_ledger_and_remind_the_bound_parent_only()
        {
            // The first recharge happens before the parent is bound, so only the two later orders
            // should reach the bound openID.
            string student = StudentOf(Add("", "充值", 100m, 0m, pays: 100m));
            string openID = "openid-" + student;
            // Binds the openID to the student through MS10_WeChart_Person, keyed by OrgPersonID.
            Api.Sql(string.Format("insert into MS10_WeChart_Person(TID,IsDelete,OpenID,OrgPersonID) values('{0}',0,'{1}','{2}')", Guid.NewGuid(), openID, student));
            Add(student, "充值", 50m, Balance(student), pays: 50m);
            string cash = (string)Order("CashCaptial", new { StudentID = student, TotalAmount = 30m });

            // 100 + 50 - 30 = 120.
            Assert.Equal(120m, Balance(student));
            var ledger = (JObject)Order("GetPersonalCaptial", new { StudentID = student, PageIndex = 1, PageNum = 10 });
            Assert.Equal("3", (string)ledger["totalcount"]);
            Assert.Equal(120m, decimal.Parse((string)ledger["totalbalance"]));
            // The ledger lists entries newest first, and the withdrawal carries a negative
            // DoAmount.
            Assert.Equal(new[] { -30m, 50m, 100m }, ledger["dt"].Select(r => (decimal)r["DoAmount"]));
            Assert.Equal(cash, (string)ledger["dt"][0]["OrderID"]);


            var sent = WeChat.Sent.Where(m => (string)m["touser"] == openID).ToList();
            // keyword2 carries the order type, in the order the messages were sent. The withdrawal
            // reminder's remark includes the balance after it, 120.
            Assert.Equal(new[] { "充值", "提现" }, sent.Select(m => (string)m["data"]["keyword2"]["value"]));
            Assert.Contains("120", (string)sent[1]["data"]["remark"]["value"]);
            Assert.Equal("order-reminder", (string)sent[1]["template_id"]);

            // This student has no binding, so neither of its recharges may send anything; its
            // second recharge has no payment lines.
            string other = StudentOf(Add("", "充值", 10m, 0m, name: "李四"));
            Add(other, "充值", 10m, 10m);
            Assert.DoesNotContain(WeChat.Sent, m => ((string)m["touser"]).EndsWith(other));
        }

        [Fact]
        public void A_recharge_adds_to_the_balance_of_the_ledger_not_to_the_one_the_client_last_saw()
        {
            string student = StudentOf(Add("", "充值", 100m, 0m, pays: 100m));
            // The client reports a balance of 0 although the ledger holds 100; the result of 150
            // shows the service adds to the ledger's own balance.
            Add(student, "充值", 50m, 0m, pays: 50m);
            Assert.Equal(150m, Balance(student));
        }

        [Fact]
        public void Each_student_made_from_a_phone_number_gets_a_password_of_its_own()
        {
            // Reads the password of the student that an order created.
            Func<string, string> password = orderID => (string)Api.Scalar("select s.Password from Fenvobex_Student s inner join Student_Order o on o.StudentID=s.StudentID where o.OrderID='" + orderID + "'");
            string first = password(Add("", "充值", 10m, 0m, name: "孙一"));
            Assert.Equal(8, first.Length);
            // Both students share the default parent phone number, so the same phone must still
            // give different 8-character passwords.
            Assert.NotEqual(first, password(Add("", "充值", 10m, 0m, name: "孙二")));
        }

        [Fact]
        public void The_order_list_is_filtered_by_type_groups_and_text_and_totalled_within_the_school()
        {
            // The first student has a labelled recharge of 100 paid as 60 + 40, an enrolment of
            // 300 with 200 paid, and a withdrawal of 20; a second student then recharges 70.
            string student = StudentOf(Add("", "充值", 100m, 0m, "暑期", "王五", 60m, 40m));
            Add(student, "报名", 300m, 100m, "钢琴", "王五", 200m);
            Order("CashCaptial", new { StudentID = student, TotalAmount = 20m });
            Add("", "充值", 70m, 0m, "", "赵六", 70m, 0m);
            // The same student withdraws 5 under another school id; that order must not show up in
            // this school's lists.
            Order("CashCaptial", new { StudentID = student, TotalAmount = 5m }, Guid.NewGuid().ToString());

            // With no sType only recharges come back: 2 orders totalling 100 + 70 = 170, listed
            // newest first.
            var recharges = List(null);
            Assert.Equal("2", (string)recharges["totalcount"]);
            Assert.Equal(170m, decimal.Parse((string)recharges["totalamount"]));
            Assert.Equal(new[] { 70m, 100m }, recharges["dt"].Select(r => (decimal)r["NetReceiptsAmount"]));

            // Filtering by both recharge and withdrawal plus the first student's name gives that
            // student's withdrawal, then its recharge. The 5 withdrawn under the other school and
            // the enrolment are left out.
            Assert.Equal(new[] { "提现", "充值" }, List("充值,提现", "王五")["dt"].Select(r => (string)r["OrderType"]));
            // The filter group is "报班", while the order was saved with type "报名". The row carries
            // the label, the parent phone and net receipts of 200, the amount actually paid out of
            // the 300 total.
            var enrol = List("报班");
            Assert.Equal("钢琴", (string)enrol["dt"].Single()["OrderLabel"]);
            Assert.Equal("13900000001", (string)enrol["dt"].Single()["PhoneNo"]);
            Assert.Equal(200m, (decimal)enrol["dt"].Single()["NetReceiptsAmount"]);
        }

        [Fact]
        public void A_deleted_order_takes_its_receivable_receipts_and_ledger_rows_with_it()
        {
            string first = Add("", "充值", 100m, 0m, pays: 100m);
            string student = StudentOf(first);
            // The second order has two payment lines, so deleting it must remove two receipts.
            string second = Add(student, "充值", 50m, 100m, pays: new[] { 20m, 30m });

            Order("DeleteOrderCaptial", new { OrderID = second });
            // Deleting the first order under another school id must leave it in place, which the
            // balance of 100 and the list count of 1 below confirm.
            Order("DeleteOrderCaptial", new { OrderID = first }, Guid.NewGuid().ToString());

            // Every query is formatted with the second order's id.
            Func<string, long> count = sql => Convert.ToInt64(Api.Scalar(string.Format(sql, second)));
            Assert.Equal(0, count("select count(*) from Student_Order where OrderID='{0}'"));
            Assert.Equal(0, count("select count(*) from Student_Order_Receivable where OrderID='{0}'"));
            // This count takes no id: no receipt anywhere may be left without its receivable.
            Assert.Equal(0, count("select count(*) from Student_Order_Receipts r where not exists(select 1 from Student_Order_Receivable v where v.ReceivableID=r.ReceivableID)"));
            // Ledger rows of the deleted order may remain only if they are marked deleted.
            Assert.Equal(0, count("select count(*) from MS28_StudentCapital where OrderID='{0}' and IsDelete=0"));
            Assert.Equal(100m, Balance(student));
            Assert.Equal("1", (string)List("充值")["totalcount"]);
        }

        [Fact]
        public void Revoking_an_earlier_order_takes_its_amount_out_of_the_later_balances()
        {
            string student = StudentOf(Add("", "充值", 100m, 0m, pays: 100m));
            string second = Add(student, "充值", 50m, 100m, pays: 50m);
            // The balances run 100, 150 and 170 before the middle order of 50 is revoked.
            Add(student, "充值", 20m, 150m, pays: 20m);

            Order("DeleteOrderCaptial", new { OrderID = second });
            // 170 - 50 = 120. The later ledger row's surplus is recomputed from 170 to 120, while
            // the earliest row stays at 100; rows are listed newest first.
            Assert.Equal(120m, Balance(student));
            Assert.Equal(new[] { 120m, 100m }, Order("GetPersonalCaptial", new { StudentID = student, PageIndex = 1, PageNum = 10 })["dt"].Select(r => (decimal)r["surplusAmount"]));
        }

        [Fact]
        public void The_student_list_shows_balances_and_the_export_writes_the_ledger_to_xlsx()
        {
            string student = StudentOf(Add("", "充值", 80m, 0m, "", "陈七", 80m));
            // The second student enrols with no payment and does not match Condition "陈".
            Add("", "报名", 10m, 0m, "", "周八");

            var students = (JArray)Order("GetOrderStudentListForShow", new { Condition = "陈", BeginDate = "", EndDate = "" });
            Assert.Equal(student, (string)students.Single()["StudentID"]);
            Assert.Equal(80m, (decimal)students.Single()["surplusAmount"]);

            // Returns a path relative to the application base directory, where the file is then
            // opened.
            string file = (string)Order("ExportStudentAccountList", new { sType = "充值,报班" });
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                // Row 0 holds the headers, and the data rows follow newest first, so the
                // enrolment's student comes before the recharge's.
                Assert.Equal("订单号", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.Equal(new[] { "周八", "陈七" }, new[] { 1, 2 }.Select(r => sheet.GetRow(r).GetCell(2).StringCellValue));
                // The amount is written as text, and the missing row 3 shows there are exactly two
                // data rows.
                Assert.Equal("80", sheet.GetRow(2).GetCell(6).StringCellValue);
                Assert.Null(sheet.GetRow(3));
            }
        }
    }
}
