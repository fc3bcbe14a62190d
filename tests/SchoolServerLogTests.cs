/*
 * Tests the headquarters client pages, Page.SchoolServerLog, and product sales statistics,
 * Page.SchoolProduct, under one office ID. The constructor creates a manager whose position is 管理部
 * and a salesperson, then two clients: A handled by the salesperson and B by the manager. Every
 * login name, user name, product and order ID starts with a random prefix, so searches on that
 * prefix see only this test's rows. SeedOrders builds a three-level product category tree, two
 * products and three orders that the finance and sales-statistics tests add up.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 总部 Page.SchoolServerLog（客户、阶段、服务日志、订单与产品）与 Page.SchoolProduct（产品销售统计）
    /// </summary>
    public class SchoolServerLogTests
    {
        private readonly string office = Guid.NewGuid().ToString();
        /// <summary>
        /// The prefix is "h" plus six hex characters. Passing it as Common limits the client lists
        /// to the two clients created here.
        /// </summary>
        private readonly string prefix = "h" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly string manager;
        private readonly string sales;
        private readonly string schoolA;
        private readonly string schoolB;

        public SchoolServerLogTests()
        {
            string position = Guid.NewGuid().ToString();
            Api.Sql("insert into MS08_Position(TID,IsDelete,PositionName) values('" + position + "',0,'管理部')");
            // No caller is passed while the people are being created. Only the manager gets the
            // 管理部 position.
            manager = (string)Call("SystemAPI", "Page.School", null, "SavePersonInfo", new { SavePersonData = new { LoginName = prefix + "m", RealName = "经理", Position = position } });
            sales = (string)Call("SystemAPI", "Page.School", null, "SavePersonInfo", new { SavePersonData = new { LoginName = prefix + "s", RealName = "销售" } });
            schoolA = SaveSchool("1", sales);
            schoolB = SaveSchool("2", manager);
        }

        /// <summary>
        /// SchoolID is always the office ID. The person varies, so visibility rules can be checked
        /// per caller.
        /// </summary>
        private JToken Call(string type, string action, string person, string behavior, object parameters)
        {
            var answer = Api.Call(type, action, new { SchoolID = office, PersonID = person, Behavior = behavior, Parameters = parameters });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        private JToken Log(string behavior, object parameters, string person = null)
        {
            return Call("SystemAPI", "Page.SchoolServerLog", person ?? manager, behavior, parameters);
        }

        private JToken Product(string behavior, object parameters)
        {
            return Call("SystemAPI", "Page.SchoolProduct", manager, behavior, parameters);
        }

        /// <summary>
        /// The user name is the prefix plus the number, which puts client 1 before client 2 when
        /// sorted by UserName. Returns the new client's ID.
        /// </summary>
        private string SaveSchool(string no, string bussinessMan)
        {
            return (string)Call("SystemAPI", "Page.School", null, "SaveInfo", new { SaveData = new { UserName = prefix + no, ClientName = "客户" + no, ContactsName = "王", ClientType = "加盟校", BussinessMan = bussinessMan, ClientRights = "" } });
        }

        /// <summary>
        /// 一个产品分类树（一级、二级、小类），两个产品，学校 A 的两张订单（其一在日期外）与学校 B 的一张
        /// </summary>
        private string[] SeedOrders()
        {
            // Each category's ID comes from @@IDENTITY and is used as the next category's
            // ParentID, giving a chain of levels 1, 2 and 3.
            string one = Insert("insert into School_Product_Struct(StructName,ParentID,StructLevel) values('" + prefix + "教材',0,1)");
            string two = Insert("insert into School_Product_Struct(StructName,ParentID,StructLevel) values('绘本'," + one + ",2)");
            string three = Insert("insert into School_Product_Struct(StructName,ParentID,StructLevel) values('" + prefix + "小类'," + two + ",3)");
            string[] products = { prefix + "P1", prefix + "P2" };
            foreach (string p in products)
            {
                // Both products belong to all three categories, so category totals include both of
                // them.
                Api.Sql(string.Format("insert into Res_Product(ProductID,ProductName,ProductType,Classification1,Classification2,Classification3,StockNum) values('{0}','{0}名','图书',{1},{2},{3},100)", p, one, two, three));
            }
            // O1 is client A on 2026-03-01: two P1 for 200 and one P2 for 50, 250 in all. O2 is
            // client A in 2025 and outside every 2026 range. O3 is client B on 2026-03-05: one P1
            // for 100.
            Order("O1", schoolA, "2026-03-01", products[0], 2, 200m, products[1], 1, 50m);
            Order("O2", schoolA, "2025-01-01", products[0], 5, 500m, null, 0, 0m);
            Order("O3", schoolB, "2026-03-05", products[0], 1, 100m, null, 0, 0m);
            // Returns the level-1 category ID and the first product ID for the tests that filter
            // by them.
            return new[] { one, products[0] };
        }

        private static string Insert(string sql)
        {
            return Api.Scalar(sql + " select @@IDENTITY").ToString();
        }

        private void Order(string no, string client, string date, string p1, int n1, decimal a1, string p2, int n2, decimal a2)
        {
            // MinusAmount and ziyou are both the order total, and CurrentBalance is its negative.
            // For O1 they are 250, 250 and -250.
            Api.Sql(string.Format("insert into School_Order(OrderID,ClientID,OrderDate,CreateDate,OrderType,OrderStatus,MinusAmount,ziyou,CurrentBalance) values('{0}','{1}','{2}','{2}','采购',1,{3},{3},-{3})", prefix + no, client, date, a1 + a2));
            Api.Sql(string.Format("insert into School_Order_Dtl(OrderID,ProductID,OutNum,OrderAmount) values('{0}','{1}',{2},{3})", prefix + no, p1, n1, a1));
            if (p2 != null)
            {
                Api.Sql(string.Format("insert into School_Order_Dtl(OrderID,ProductID,OutNum,OrderAmount) values('{0}','{1}',{2},{3})", prefix + no, p2, n2, a2));
            }
        }

        [Fact]
        public void The_management_department_sees_every_client_and_a_salesperson_only_their_own()
        {
            var all = Log("GetSchoolList", new { PageIndex = 1, PageNum = 10, Common = prefix, OrderBy = "UserName asc" });
            Assert.Equal("2", (string)all["count"]);
            // The manager sees both clients, A then B, by UserName.
            Assert.Equal(new[] { schoolA, schoolB }, all["Table"].Select(r => (string)r["ClientId"]));

            // The salesperson is the business man only for A, so only A is listed.
            var own = Log("GetSchoolList", new { PageIndex = 1, PageNum = 10, Common = prefix }, sales);
            Assert.Equal(schoolA, (string)own["Table"].Single()["ClientId"]);
            Assert.Equal("管理部", (string)Log("GetLoginPersonOrgForCheck", new { }).Single()["PositionName"]);
            // Only the manager has a position, so the salesperson's check returns nothing.
            Assert.Empty(Log("GetLoginPersonOrgForCheck", new { }, sales));
        }

        [Fact]
        public void Stage_dates_set_the_current_stage_and_log_entries_are_listed_with_images_until_deleted()
        {
            var stages = Log("GetSchoolStageInfo", new { ClientID = schoolA })["SchoolStage"];
            // The first two stages get begin dates 2025-01-01 and 2025-02-01, from the index i +
            // 1, and end dates 2025-12-31.
            Log("SaveStageInfo", new { StageData = stages.Take(2).Select((s, i) => new { TID = (string)s["TID"], ClientID = schoolA, BeginDate = "2025-0" + (i + 1) + "-01", EndDate = "2025-12-31" }) });

            var saved = Log("GetSchoolStageInfo", new { ClientID = schoolA });
            Assert.Equal(new DateTime(2025, 2, 1), (DateTime)saved["SchoolStage"][1]["BeginDate"]);
            // The current stage is expected to be "筹备期", and filtering clients by it returns A.
            Assert.Equal("筹备期", (string)saved["Stage"].Single()["Stage"]);
            Assert.Equal(schoolA, (string)Log("GetSchoolList", new { PageIndex = 1, PageNum = 10, Common = prefix, Stage = "筹备期" })["Table"].Single()["ClientId"]);

            string first = (string)Log("SaveServerLogInfo", new { ServerLog = new { ClientID = schoolA, Title = "回访", Content = "开业准备", Stage = "筹备期", IsImportant = 1 } });
            string second = (string)Log("SaveServerLogInfo", new { ServerLog = new { ClientID = schoolA, Title = "培训", Stage = "筹备期" } });
            // Editing by TID changes the second log's title to "教师培训". A save without ClientID
            // returns an empty string instead of an ID.
            Log("SaveServerLogInfo", new { ServerLog = new { TID = second, ClientID = schoolA, Title = "教师培训" } });
            Assert.Equal("", (string)Log("SaveServerLogInfo", new { ServerLog = new { Title = "无客户" } }));
            // The image row is written directly and linked to the first log through its TID.
            Api.Sql(string.Format("insert into TS38_01_SchoolServerLog_Img select '{0}','{1}',getdate(),'p',getdate(),'p',0,'{2}','WebSiteResourcesFiles\\SchoolServerLog\\Img\\a.jpg'", Guid.NewGuid(), office, first));

            var logs = Log("GetServerLog", new { ClientID = schoolA, PageIndex = 1, PageNum = 10 });
            Assert.Equal("2", (string)logs["count"]);
            Assert.Equal("经理", (string)logs["YearMonthT"][0]["PersonName"]);
            // The titles are sorted by length, 4 characters before 2, so the check does not depend
            // on server order.
            Assert.Equal(new[] { "教师培训", "回访" }, logs["YearMonthT"].Select(l => (string)l["Title"]).OrderByDescending(t => t.Length));
            Assert.Single(logs["YearMonthT"].Single(l => (string)l["TID"] == first)["ImgLt"]);
            Assert.Equal("1", (string)Log("GetServerLog", new { ClientID = schoolA, PageIndex = 1, PageNum = 10, IsImportant = "1" })["count"]);
            Assert.Equal("开业准备", (string)Log("GetServerLogDetail", new { LogID = first }).Single()["Content"]);

            // The image ID is read from the top-level ImgLt list. Deleting it and the second log
            // leaves one log and no images.
            Log("DeleteLogImg", new { ImgID = (string)logs["ImgLt"].Single()["TID"] });
            Log("DeleteServerLogInfo", new { LogID = second });
            var left = Log("GetServerLog", new { ClientID = schoolA, PageIndex = 1, PageNum = 10 });
            Assert.Equal(first, (string)left["YearMonthT"].Single()["TID"]);
            Assert.Empty(left["ImgLt"]);
        }

        [Fact]
        public void A_client_finance_and_products_add_up_its_orders_in_the_date_range()
        {
            SeedOrders();
            // From 2026-01-01 to 2026-03-01, client A's O1 (250) falls on the end date and is
            // counted. Client B's O3 is on March 5, outside the range, so B totals 0.
            var finance = Log("GetClientFinanceList", new { PageIndex = 1, PageNum = 10, Common = prefix, BeginDate = "2026-01-01", EndDate = "2026-03-01", OrderBy = "UserName asc" });
            Assert.Equal(new[] { 250m, 0m }, finance["Table"].Select(r => (decimal)r["MinusAmount"]));
            Assert.Equal(-250m, (decimal)finance["Table"][0]["CurrentBalance"]);

            // With only a begin date of 2026-01-01, O2 from 2025 is left out. O1 remains with its
            // two lines.
            var detail = Log("GetClientFinanceDetail", new { ClientID = schoolA, PageIndex = 1, PageNum = 10, BeginDate = "2026-01-01" });
            Assert.Equal("1", (string)detail["count"]);
            Assert.Equal(2, detail["TableProduct"].Single()["Productdetail"].Count());

            var products = Log("GetClientProductDetail", new { ClientID = schoolA, PageIndex = 1, PageNum = 10, Common = prefix + "P1" });
            // No dates are given, so P1's quantity adds O1 and O2: 2 + 5 = 7.
            Assert.Equal(7, (int)products["Table"].Single()["OutNum"]);
        }

        [Fact]
        public void Client_products_match_every_classification_filter_given()
        {
            string[] seed = SeedOrders();
            string two = Api.Scalar("select Classification2 from Res_Product where ProductID='" + seed[1] + "'").ToString();
            string other = Insert("insert into School_Product_Struct(StructName,ParentID,StructLevel) values('" + prefix + "其他',0,1)");

            // With both classification filters matching, both products are listed. Changing the
            // level-1 filter to another category leaves none, so every filter given must match.
            var both = Log("GetClientProductDetail", new { ClientID = schoolA, PageIndex = 1, PageNum = 10, Classification1 = seed[0], Classification2 = two });
            var none = Log("GetClientProductDetail", new { ClientID = schoolA, PageIndex = 1, PageNum = 10, Classification1 = other, Classification2 = two });
            Assert.Equal("2", (string)both["count"]);
            Assert.Equal("0", (string)none["count"]);
        }

        [Fact]
        public void Category_sales_and_a_product_buyers_match_the_order_lines()
        {
            string[] seed = SeedOrders();
            var dates = new { BeginDate = "2026-01-01", EndDate = "2026-12-31" };

            var top = Product("GetInfoInTypeOne", dates).Single(s => (string)s["structID"] == seed[0]);
            // In 2026, O1 (250) and O3 (100) make 350 for the category. The product count is 4: P1
            // 2 + 1 and P2 1.
            Assert.Equal("350", (string)top["sumAmount"]);
            Assert.Equal("4", (string)top["listInfoSec"].Single()["proNum"]);
            Assert.Equal("350", (string)Product("GetInfoInTypeThree", dates).Single(s => (string)s["structName"] == prefix + "小类")["sumAmount"]);
            Assert.Equal(seed[0], (string)Product("GetStructSecList", new { StructID = seed[0] }).Single()["ParentID"]);

            var detail = Product("GetDetailInTypeOne", new { StructID = seed[0], dates.BeginDate, dates.EndDate, PageIndex = 1, PageNum = 1 });
            // One product per page, with two in total. The row shown has SaleNum 3, which is P1's
            // 2 + 1.
            Assert.Equal("2", (string)detail["TotalNum"]);
            Assert.Equal(3, (int)detail["ProInfo"].Single()["SaleNum"]);

            var buyers = Product("GetSingleBuyInfo", new { ProductID = seed[1], dates.BeginDate, dates.EndDate, PageIndex = 1, PageNum = 10 });
            // P1's buyers are expected in the order B (March 5), then A (March 1). Both are
            // counted under one client type.
            Assert.Equal(new[] { schoolB, schoolA }, buyers["SingleBuyInfo"].Select(r => (string)r["ClientID"]));
            Assert.Equal(2, (int)buyers["ClientTypeInfo"].Single()["ClientNum"]);
        }
    }
}
