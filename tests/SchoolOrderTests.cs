/*
 * Checks a school's purchase account against rows the constructor inserts. This school has two
 * purchases and a refund, another client has one purchase, and there are order lines, one special
 * line and one resource product. Each test reads the account head, a filtered order list and order
 * lines through Order, which fails on a nonzero ResultCode.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 学校采购账户 SchoolOrder.Order：账户头部、订单列表（按会员/资源产品、类型、日期、单号筛选）、订单明细
    /// </summary>
    public class SchoolOrderTests
    {
        /// <summary>
        /// Used as this school's ClientId in the seeded rows and as the school argument of every
        /// call.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// The tag is both the second client's ID and the eight-character prefix of every order ID,
        /// so Substring(8) turns "tag-2" into "-2".
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public SchoolOrderTests()
        {
            Api.Sql(string.Format(@"insert into Fenvobex_Client(ClientId,UserName,ClientName) values('{0}','C{1}','星桥学校'),('{1}','D{1}','别校')
                insert into School_Order(OrderID,ClientID,OrderType,OrderDate,CreateDate,OrderAmount) values
                    ('{1}-1','{0}','采购','2026-03-01','2026-03-01 10:00:00.000',100),('{1}-2','{0}','采购','2026-04-01','2026-04-01 10:00:00.000',250),
                    ('{1}-3','{0}','退款','2026-05-01','2026-05-01 10:00:00.000',-50),('{1}-4','{1}','采购','2026-04-01','2026-04-01 10:00:00.000',999)
                insert into School_Order_Dtl(OrderID,ProductID,OutNum,OrderAmount) values('{1}-1','P380',1,100),('{1}-2','R{1}',2,200),('{1}-4','P380',1,999)
                insert into School_Order_Special(OrderID,ProductID,OutNum,OrderAmount) values('{1}-2','P379',1,50)
                insert into Res_Product(ProductID,ProductName) values('R{1}','绘本资源包')", school, tag));
        }

        private JToken Order(string behavior, object parameters)
        {
            var answer = Api.Call("ModuleAPI", "SchoolOrder.Order", school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// Each filter defaults to "全部" for the label and type, "-1" for both dates, and empty
        /// search text. The tests use these defaults to leave a filter unset.
        /// </summary>
        private JToken List(string label, string type = "全部", string begin = "-1", string end = "-1", string condition = "")
        {
            return Order("GetAccOrderList", new { PageIndex = 1, PageNum = 10, LabelName = label, OrderType = type, BeginDate = begin, EndDate = end, Condition = condition });
        }

        [Fact]
        public void The_account_shows_the_schools_orders_filtered_by_product_kind_type_and_dates_with_their_lines()
        {
            var head = Order("GetAccHead", new { })[0];
            Assert.Equal(3, (int)head["OrderCount"]);
            // 100 + 250 - 50 = 300 over this school's three orders. The other client's 999 is not
            // counted.
            Assert.Equal(300m, (decimal)head["OrderAmount"]);

            var all = List("全部");
            // Orders are expected newest first: the May refund, then April, then March.
            Assert.Equal(new[] { "-3", "-2", "-1" }, all["dt"].Select(r => ((string)r["OrderID"]).Substring(8)));
            Assert.Equal("300", (string)all["totalamount"]);
            // 学生会员 is expected to pick order 1 (line P380), and both 教师会员 and 资源产品 to pick order 2
            // (special line P379 and the R product).
            Assert.Equal(new[] { "-1" }, List("学生会员")["dt"].Select(r => ((string)r["OrderID"]).Substring(8)));
            Assert.Equal(new[] { "-2" }, List("教师会员")["dt"].Select(r => ((string)r["OrderID"]).Substring(8)));
            Assert.Equal(new[] { "-2" }, List("资源产品")["dt"].Select(r => ((string)r["OrderID"]).Substring(8)));
            Assert.Equal("1", (string)List("全部", "退款")["totalcount"]);
            // The range from March 1 to April 1 includes both ends: 100 + 250 = 350.
            Assert.Equal("350", (string)List("全部", begin: "2026-03-01", end: "2026-04-01")["totalamount"]);
            Assert.Equal("1", (string)List("全部", condition: tag + "-2")["totalcount"]);

            var lines = Order("GetAccOrderDetail", new { OrderID = tag + "-2" });
            // Order 2's lines come from both the order lines and the special lines. The R product
            // is named from Res_Product.
            Assert.Equal(new[] { "P379", "R" + tag }, lines.Select(l => (string)l["ProductID"]).OrderBy(p => p));
            Assert.Equal("绘本资源包", (string)lines.Single(l => (string)l["ProductID"] == "R" + tag)["ProductName"]);
            // Order 4 belongs to the other client, so this school gets no lines for it.
            Assert.Empty(Order("GetAccOrderDetail", new { OrderID = tag + "-4" }));
        }
    }
}
