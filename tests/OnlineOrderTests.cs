/*
 * Tests online course orders through Sale.OnlineOrder against a school and three products added in
 * the constructor. Orders are placed and completed with an empty school ID, so the handler has to
 * find the school from MicCode. Online fails on a nonzero ResultCode and returns Data.Datas.
 * Completing an order creates or reuses a student by phone and extends a course right for each
 * series listed in a product's SeriesID; EndDate reads those rights back from
 * MS53_StudentCourseRight.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 在线订单 Sale.OnlineOrder：课程系列产品、下单（按微校代码定学校）、列表与跟进、完成后开通课程权限
    /// </summary>
    public class OnlineOrderTests
    {
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// The codes are random per instance so each test's school and products do not collide with
        /// others.
        /// </summary>
        private readonly string micCode = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private readonly string series = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public OnlineOrderTests()
        {
            Api.Sql(string.Format("insert into Fenvobex_Client(ClientId,UserName,ClientName) values('{0}','{1}','星桥学校')", school, micCode));
            // The -3 and -12 products cover one series for 3 and 12 months. The -6 product lists
            // two series, comma-separated, the second being the series with "B" appended.
            Api.Sql(string.Format(@"insert into School_Product(ProductID,ProductName,ProductPrice,CostPrice,ProductDuration,SeriesID,ProductPicUrl) values
                ('{0}-3','自然拼读',300,100,3,'{0}','p.png'),('{0}-12','自然拼读',1000,300,12,'{0}','p.png'),('{0}-6','拼读+绘本',500,200,6,'{0},{0}B','q.png')", series));
        }

        private JToken Online(string behavior, object parameters, string schoolID = null)
        {
            var answer = Api.Call("ModuleAPI", "Sale.OnlineOrder", schoolID ?? school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// 经微信商城（不带学校）下单，返回订单ID
        /// </summary>
        private string Place(string phone, params string[] products)
        {
            // The empty school ID leaves MicCode to pick the school. Each listed product becomes
            // one line with quantity 1.
            return (string)Online("SaveOrder", new
            {
                SaveData = new { MicCode = micCode, OpenID = "o-" + phone, PhoneNo = phone, OpenName = "林妈妈", Address = "海淀", listOrderDtl = products.Select(p => new { ProductID = p, BuyNum = 1 }) }
            }, "");
        }

        private string Complete(string orderID, string phone)
        {
            return (string)Online("SupplementOrder", new { SaveData = new { MicCode = micCode, TID = orderID, PhoneNo = phone, OpenName = "林小林", Sex = "1" } }, "");
        }

        private static DateTime EndDate(string phone, string seriesID)
        {
            // Returns the latest end date over all rights of the students with that user name in
            // the series.
            return Convert.ToDateTime(Api.Scalar(string.Format(@"select max(r.EndDate) from MS53_StudentCourseRight r inner join Fenvobex_Student s on s.StudentID=r.StudentID
                where s.UserName='{0}' and r.SeriesID='{1}'", phone, seriesID)));
        }

        [Fact]
        public void An_online_order_is_priced_listed_followed_up_and_grants_its_series_once_completed()
        {
            var product = Online("GetProductOL", new { SeriesID = series });
            // Only the two products whose SeriesID is exactly this series are listed, ordered 3
            // then 12.
            Assert.Equal(new[] { 3, 12 }, product["DurationList"].Select(d => (int)d["ProductDuration"]));
            Assert.Equal("3个月", (string)product["DurationList"][0]["ProductDurationStr"]);

            string phone = "138" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The unknown product is dropped: the amount is 300 + 500 = 800 and the order has 2
            // lines.
            string order = Place(phone, series + "-3", series + "-6", "no-such-product");
            var read = Online("GetOrderByID", new { OrderID = order });
            Assert.Equal(800m, (decimal)read["Mater"][0]["OrderAmount"]);
            Assert.Equal(school, (string)read["Mater"][0]["SchoolID"]);
            Assert.Equal(2, read["Detail"].Count());

            var list = Online("GetOrderOLList", new { Condition = phone, PageIndex = 1, PageNum = 10 });
            Assert.Equal("1", (string)list["PageCount"]);
            Assert.Equal("自然拼读,拼读+绘本", (string)list["Datas"][0]["Products"]);
            Assert.Contains(list["Series"], s => (string)s["SeriesID"] == series);

            // The Condition 绘本 matches the order through its 拼读+绘本 product. After SaveFollow the
            // order leaves the unfollowed list and shows in the followed one.
            Func<string, JToken> toFollow = follow => Online("GetOrderOLToFollow", new { IsFollow = follow, IsPay = "0", Condition = "绘本", PageIndex = 1, PageNum = 10 });
            Assert.Equal("1", (string)toFollow("0")["PageCount"]);
            Online("SaveFollow", new { OrderFollow = new { OrderID = order, Content = "已电话联系" } });
            Assert.Equal("0", (string)toFollow("0")["PageCount"]);
            Assert.Equal(order, (string)toFollow("1")["Datas"][0]["OrderID"]);
            Assert.Equal("已电话联系", (string)Online("GetFollowList", new { OrderID = order, PageIndex = 1, PageNum = 10 })["Datas"][0]["Content"]);

            Assert.Equal(order, Complete(order, phone));
            string student = (string)Api.Scalar(string.Format("select StudentID from Fenvobex_Student where UserName='{0}' and ClientId='{1}'", phone, school));
            // Both products cover the series, so its right runs 3 + 6 = 9 months from today. The B
            // series is covered only by the 6-month product.
            Assert.Equal(DateTime.Today.AddMonths(9), EndDate(phone, series));
            Assert.Equal(DateTime.Today.AddMonths(6), EndDate(phone, series + "B"));
            Assert.Equal(1, (int)Online("CheckStudentSeries", new { StudentID = student, SeriesID = series }));
            Assert.Equal(0, (int)Online("CheckStudentSeries", new { StudentID = student, SeriesID = "other" }));

            var mine = Online("GetStudentOrderList", new { StudentID = student, PageIndex = 1, PageNum = 10 });
            Assert.Equal("1", (string)mine["PageCount"]);
            Assert.Equal(new[] { "3个月", "6个月" }, mine["Datas"][0]["DtlDatas"].Select(d => (string)d["Duration"]).OrderBy(d => d));
        }

        [Fact]
        public void A_valid_right_is_extended_from_its_end_date_and_an_expired_one_from_today()
        {
            string phone = "139" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Complete(Place(phone, series + "-3"), phone);
            Complete(Place(phone, series + "-12"), phone);
            // A still-valid right is extended from its end date: today plus 3, then plus 12. The
            // same phone reuses one student row.
            Assert.Equal(DateTime.Today.AddMonths(3).AddMonths(12), EndDate(phone, series));
            Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from Fenvobex_Student where UserName='" + phone + "'")));

            // Moving the end date into the past makes the next completion start again from today,
            // giving today plus 3.
            Api.Sql(string.Format("update MS53_StudentCourseRight set EndDate='2020-01-01' where SeriesID='{0}'", series));
            Complete(Place(phone, series + "-3"), phone);
            Assert.Equal(DateTime.Today.AddMonths(3), EndDate(phone, series));
        }

        [Fact]
        public void A_student_made_for_a_completed_order_gets_a_password_of_its_own()
        {
            Func<string, string> password = phone =>
            {
                Complete(Place(phone, series + "-3"), phone);
                return (string)Api.Scalar("select Password from Fenvobex_Student where UserName='" + phone + "'");
            };
            string first = password("136" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // Each new student gets an 8-character password, and two students get different ones.
            Assert.Equal(8, first.Length);
            Assert.NotEqual(first, password("136" + Guid.NewGuid().ToString("N").Substring(0, 8)));
        }

        [Fact]
        public void A_deleted_order_leaves_the_lists_with_its_lines()
        {
            string phone = "137" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string order = Place(phone, series + "-3");

            // DeleteOrder answers with the order ID. The order then leaves the lists, and none of
            // its lines remain undeleted.
            Assert.Equal(order, (string)Online("DeleteOrder", new { OrderID = order }));

            Assert.Empty(Online("GetOrderByID", new { OrderID = order })["Mater"]);
            Assert.Equal("0", (string)Online("GetOrderOLList", new { Condition = phone, PageIndex = 1, PageNum = 10 })["PageCount"]);
            Assert.Equal(0L, Convert.ToInt64(Api.Scalar("select count(*) from TS61_01_OrderDetail where IsDelete=0 and OrderID='" + order + "'")));
        }
    }
}
