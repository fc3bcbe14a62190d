/*
 * Checks the ExportExcel.ExportExcelManage reports against a school created through Page.School,
 * whose setup supplies a teacher named 示范教师 and class students found by query. The constructor
 * runs again for every test and adds a piano class, enrolments, roll calls, orders and costs. Each
 * test then reads table behaviors through Report and opens the exported workbooks with NPOI to
 * compare cells. Scalar, Order and Cost all target the school field, so the constructor must set
 * that field before calling them. Exported files are read from the path the API returns, resolved
 * against the application's base directory.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 报表 ExportExcel.ExportExcelManage：在经 Page.School 新建的学校上，点名、订单、费用计入统计与导出
    /// </summary>
    public class ReportTests
    {
        private readonly string school;

        private readonly string teacher;

        private readonly string[] students;

        /// <summary>
        /// The shared December range with a page of 10, used by most reports.
        /// </summary>
        private static readonly object December = new { BeginDate = "2026-12-01", EndDate = "2026-12-31", PageIndex = 1, PageNum = 10 };

        /// <summary>
        /// 示范教师的班级：两个演示学生各买 10 课次 500 元；12 月点名 3 + 1 次，1 月 1 次；12 月报名 500、退款 100；费用 12 月 300、11 月 200
        /// </summary>
        public ReportTests()
        {
            // A random user name keeps each school creation unique; Datas holds the new school's
            // ID.
            var answer = Api.Call("SystemAPI", "Page.School", Guid.NewGuid().ToString(), "SaveInfo",
                new { SaveData = new { UserName = "r" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "pw", ClientName = "报表学校", ContactsName = "李校长", ContactsPhone = "137", ClientRights = "R1" } });
            school = (string)answer["Data"]["Datas"];
            teacher = Scalar("select ContactPersonId from Fenvobex_ContactPerson where ClientId='{0}' and RealName='示范教师'");
            // Takes the lowest and highest StudentID in the school as the two students used
            // throughout.
            students = new[] { Scalar("select min(StudentID) from School_Class_Student where SchoolID='{0}'"), Scalar("select max(StudentID) from School_Class_Student where SchoolID='{0}'") };
            // 10 lessons for 500 gives 50 per lesson, the rate behind every amount asserted below;
            // the status 'on' is what the ClassStatus filters test.
            Api.Sql(string.Format(@"insert into School_Class_Profile(School_ID,Class_Name,Class_Number,Class_Price,Class_Status,BeginDate,EndDate,IsDelete,IsCommon,TeacherID,ClassTypeID)
                values('{0}','钢琴班',10,500,'on','2026-01-01','2027-06-30',0,0,'{1}',4)", school, teacher));
            // Reads back the class just inserted as the largest Class_ID of the school.
            string cls = Scalar("select max(Class_ID) from School_Class_Profile where School_ID='{0}'");
            foreach (string student in students)
            {
                Api.Sql(string.Format("insert into School_Class_Student(TID,Class_ID,StudentID,IsDelete,StudyType,CreateDateTime,SchoolID,ClassNum,ClassAmount) values('{0}',{1},'{2}',0,1,'2026-12-02','{3}',10,500)",
                    Guid.NewGuid(), cls, student, school));
            }
            // Student 0 has three December roll calls, the last at 18:00 on the final day, so an
            // EndDate of the 31st must include that whole day. Student 1 has one. The January call
            // falls outside December and only shows in unfiltered totals.
            foreach (var naming in new[] { new { student = 0, date = "2026-12-03" }, new { student = 0, date = "2026-12-10" }, new { student = 0, date = "2026-12-31 18:00:00" }, new { student = 1, date = "2026-12-10" }, new { student = 0, date = "2026-01-15" } })
            {
                Api.Sql(string.Format("insert into School_Class_Naming(TID,SchoolID,Class_ID,StudentID,NamingDate,IsAttend,IsDelete) values('{0}','{1}',{2},'{3}','{4}',1,0)",
                    Guid.NewGuid(), school, cls, students[naming.student], naming.date));
            }
            Order(students[0], "报名", 500m);
            Order(students[1], "余额退款", 100m);
            Cost("2026-12", 300m);
            Cost("2026-11", 200m);
            // Moves every order of the school to one December time, so they fall in the December
            // range regardless of when the test runs.
            Api.Sql(string.Format("update Student_Order set CreateDate='2026-12-05 10:00:00' where ClientID='{0}'", school));
        }

        private string Scalar(string sql)
        {
            // Fills {0} in the query with the school ID.
            return Convert.ToString(Api.Scalar(string.Format(sql, school)));
        }

        private void Order(string student, string type, decimal amount)
        {
            // Uses the object form of Api.Call so the teacher is the acting person; one payment
            // line covers the full amount.
            var answer = Api.Call("ModuleAPI", "StudentOrder.OrderManage", new { SchoolID = school, PersonID = teacher, Behavior = "AddCaptialInfo", Parameters = new { SaveData = new {
                OrderType = type, TotalAmount = amount, Balance = 0m, OrderLabel = "钢琴班", payinfo = new[] { new { PayType = "2", PayMoney = amount, PayAccount = "", InvoiceNo = "" } },
                student = new { StudentID = student } } } });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
        }

        private void Cost(string month, decimal money)
        {
            var answer = Api.Call("ModuleAPI", "Cost.CostManage", school, "SaveCostDetail", new { SaveDetailData = new { LabelDate = month, CostName = "房租", CostType = 1, CostMoney = money, Remark = "" } });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
        }

        private JToken Report(string behavior, object parameters)
        {
            var answer = Api.Call("ModuleAPI", "ExportExcel.ExportExcelManage", school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], behavior + ": " + answer);
            return answer["Data"]["Datas"];
        }

        private static XSSFWorkbook Open(JToken url)
        {
            // The workbook is fully loaded in the constructor, so the file stream can be closed
            // before the workbook is used.
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)url)))
            {
                return new XSSFWorkbook(stream);
            }
        }

        [Fact]
        public void Teacher_lesson_consumption_counts_the_roll_calls_of_the_period_and_its_export_holds_the_same_rows()
        {
            var page = Report("TableForTeacherNamingMain", December);
            Assert.Equal("1", (string)page["count"]);
            var row = page["rows"].Single();
            Assert.Equal("示范教师", (string)row["PersonName"]);
            // 4 December roll calls at 50 each gives NamingAmount 200, and StudentNum 2 covers
            // both students; the January call is excluded.
            Assert.Equal(4, (int)row["NamingNum"]);
            Assert.Equal(200m, (decimal)row["NamingAmount"]);
            Assert.Equal(2, (int)row["StudentNum"]);
            Assert.Equal(200m, (decimal)page["totalData"][0]["NamingAmount"]);
            var detail = Report("TableForTeacherNamingDetail", new { BeginDate = "2026-12-01", EndDate = "2026-12-31", PageIndex = 1, PageNum = 10, TeacherID = teacher });
            Assert.Equal("4", (string)detail["count"]);

            var sheet = Open(Report("ReportForTeacherNaming", December)).GetSheetAt(0);
            // The sheet has two header rows and one teacher row at index 2. Class names appear as
            // header cells, with 钢琴班 in column 5.
            Assert.Equal(3, sheet.PhysicalNumberOfRows);
            Assert.Equal("示范教师", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal("4", sheet.GetRow(2).GetCell(3).StringCellValue);
            Assert.Equal("钢琴班", sheet.GetRow(0).GetCell(5).StringCellValue);
        }

        [Fact]
        public void Student_pages_keep_the_period_total_and_a_class_status_filter_leaves_rows_out()
        {
            // With a page size of 1 sorted descending, page 1 holds student 0 with 3 and page 2
            // holds student 1 with 1. totalData stays 4 on each page because it sums the whole
            // period, not just the page.
            var first = Report("TableForStudentNamingMain", new { BeginDate = "2026-12-01", EndDate = "2026-12-31", PageIndex = 1, PageNum = 1, OrderBy = "SumNamingNum desc" });
            Assert.Equal("12", (string)first["count"]);
            Assert.Equal(3, (int)first["rows"].Single()["SumNamingNum"]);
            Assert.Equal(4, (int)first["totalData"][0]["SumNamingNum"]);
            var second = Report("TableForStudentNamingMain", new { BeginDate = "2026-12-01", EndDate = "2026-12-31", PageIndex = 2, PageNum = 1, OrderBy = "SumNamingNum desc" });
            Assert.Equal(1, (int)second["rows"].Single()["SumNamingNum"]);
            var all = Report("TableForStudentNamingMain", new { PageIndex = 1, PageNum = 10 });
            // With no dates the total is 5, which includes the January roll call.
            Assert.Equal(5, (int)all["totalData"][0]["SumNamingNum"]);
            Assert.Equal("0", (string)Report("TableForStudentNamingMain", new { PageIndex = 1, PageNum = 10, ClassStatus = "off" })["count"]);
            var surplus = Report("TableForClassSurplusNaming", new { PageIndex = 1, PageNum = 10, ClassStatus = "on", OrderBy = "ClassName" })["rows"].Single(r => (string)r["ClassName"] == "钢琴班");
            // 20 lessons bought minus 5 attended leaves 15, and 15 × 50 = 750.
            Assert.Equal(15, (int)surplus["SuplusNamingNum"]);
            Assert.Equal(750m, (decimal)surplus["SuplusNamingAmount"]);
            // The export uses the December range, so its consumed columns show 4 lessons and 200
            // for 钢琴班.
            var sheet = Open(Report("ReportForSuplusNaming", December)).GetSheetAt(0);
            var piano = Enumerable.Range(1, sheet.LastRowNum).Select(sheet.GetRow).Single(r => r.GetCell(0).StringCellValue == "钢琴班");
            Assert.Equal(new[] { "已耗课时", "4", "已耗金额", "200" }, new[] { sheet.GetRow(0).GetCell(4), piano.GetCell(4), sheet.GetRow(0).GetCell(5), piano.GetCell(5) }.Select(c => c.StringCellValue));
        }

        [Fact]
        public void Orders_refunds_and_enrolments_are_told_apart_and_their_exports_hold_the_rows()
        {
            var orders = Report("TableForOrderInfo", December);
            Assert.Equal("2", (string)orders["count"]);
            Assert.Equal(100m, (decimal)orders["totalData"][0]["ReturnAmount"]);
            var refund = Report("TableForOrderRefundInfo", December);
            Assert.Equal(100m, (decimal)refund["rows"].Single()["ReturnAmount"]);
            // The refunding student attended once, so NamingAmount is 1 × 50 = 50.
            Assert.Equal(50m, (decimal)refund["rows"].Single()["NamingAmount"]);
            Assert.Equal(500m, (decimal)Report("TableForStudentEnter", December)["Item1"].Single()["TotalAmount"]);
            // No order falls in November, since the constructor moved all orders to December.
            Assert.Equal("0", (string)Report("TableForOrderInfo", new { BeginDate = "2026-11-01", EndDate = "2026-11-30", PageIndex = 1, PageNum = 10 })["count"]);

            Assert.Equal(3, Open(Report("ReportForSalesKPI", December)).GetSheetAt(0).PhysicalNumberOfRows);
            var accounting = Open(Report("ReportForOrderAccounting", December)).GetSheetAt(0);
            // Two header rows plus the two orders; the refund's 100 appears in column 8 of one of
            // the two data rows.
            Assert.Equal(4, accounting.PhysicalNumberOfRows);
            Assert.Contains("100", new[] { accounting.GetRow(2).GetCell(8).StringCellValue, accounting.GetRow(3).GetCell(8).StringCellValue });
        }

        [Fact]
        public void Finance_and_expenses_count_the_month_and_an_unknown_behavior_gives_nothing()
        {
            var label = Report("LabelForFinancialDetails", December)[0];
            Assert.Equal(500m, (decimal)label["OrderAmount"]);
            Assert.Equal(300m, (decimal)label["CostAmount"]);
            // 500 enrolment minus 300 cost minus 100 refund gives a profit of 100.
            Assert.Equal(100m, (decimal)label["ProfitAmount"]);
            var list = Report("TableForFeeInMonthList", new { LabelDate = "2026-12", PageIndex = 1, PageNum = 10 });
            Assert.Equal("1", (string)list["count"]);
            // The first property of the totals row holds the month's cost sum.
            Assert.Equal(300m, (decimal)list["totalData"][0].First.First);
            Assert.Equal(300m, (decimal)Report("TableForFeeInMonthPie", new { LabelDate = "2026-12" })["Item2"][0]["CostMoney"]);
            var months = Report("MonthFinancialAmount", new { BeginDate = "2026-11-01", EndDate = "2026-12-31" });
            Assert.Equal(new[] { "2026-11", "2026-12" }, months.Select(m => (string)m["StatisticsMonth"]));
            // An unknown behavior still returns ResultCode 0, with a null Datas.
            Assert.Equal(JTokenType.Null, Report("NoSuchReport", December).Type);
        }

        [Fact]
        public void Sales_conversion_counts_leads_trial_visits_and_signed_orders_and_the_course_and_channel_filters_apply()
        {
            string[] leads = new[] { "13500000001", "13500000002" }.Select(tel =>
            {
                var answer = Api.Call("ModuleAPI", "Sale.ConsultManage", new { SchoolID = school, PersonID = teacher, Behavior = "SaveConsult",
                    Parameters = new { SaveData = new { StudentName = "客户" + tel, ParentTel = tel, ConsultType = 1, ChannelID = 1, ListCourseName = "钢琴" } } });
                return (string)answer["Data"]["Datas"];
            }).ToArray();
            // Links the first lead to student 0, whose 500 enrolment then counts as a signed
            // order, and assigns it to the teacher.
            Api.Sql(string.Format("update MS46_SaleConsult set StudentID='{0}',FollowPersonID='{1}' where TID='{2}'", students[0], teacher, leads[0]));
            Api.Call("ModuleAPI", "Sale.ConsultManage", new { SchoolID = school, PersonID = teacher, Behavior = "SaveAppointClass",
                Parameters = new { SaveAppoint = new { ConsultID = leads[0], ClassID = 1, IsAttend = 1, AppointDate = "2026-12-20" } } });

            var mine = Report("TableForSaleInfoInCourse", new { PageIndex = 1, PageNum = 10, CourseID = "钢琴" })["Item1"].Single(r => (string)r["PersonID"] == teacher);
            // The teacher has one lead, one booking, one attended trial and one signed order;
            // QianDanRate 100 is signed over consulted as a percentage.
            Assert.Equal(new[] { 1, 1, 1, 1, 100 }, new[] { "ConsultCount", "YuyueCount", "ShitingCount", "QianDanCount", "QianDanRate" }.Select(c => (int)mine[c]));
            Assert.Equal(500m, (decimal)mine["OrderAmount"]);
            // Both leads were saved under channel 1, so the channel report counts 2.
            Assert.Equal("2", (string)Report("TableForSaleInfoInChannel", new { PageIndex = 1, PageNum = 10 })["Item1"].Single()["ConsultCount"]);
            Assert.Empty(Report("TableForSaleInfoInCourse", new { PageIndex = 1, PageNum = 10, ChannelID = "2" })["Item1"]);
            Assert.Empty(Report("TableForSaleInfoInCourse", new { PageIndex = 1, PageNum = 10, CourseID = "舞蹈" })["Item1"]);

            // The course row gives the export a 钢琴 column, which lands at column 5 of the header.
            Api.Sql(string.Format("insert into School_Course(TypeID,SchoolId,CourseName,sort) values(1,'{0}','钢琴',99)", school));
            var sheet = Open(Report("ReportForSaleInfoInCourse", new { })).GetSheetAt(0);
            Assert.Equal("钢琴", sheet.GetRow(0).GetCell(5).StringCellValue);
            // The search starts at row 2 to skip the two header rows.
            var row = Enumerable.Range(2, sheet.LastRowNum - 1).Select(sheet.GetRow).Single(r => r.GetCell(0).StringCellValue == "示范教师");
            Assert.Equal(new[] { "1", "500", "1", "1", "100" }, new[] { 1, 4, 5, 6, 7 }.Select(c => row.GetCell(c).StringCellValue));
        }

        [Fact]
        public void Every_report_behavior_answers()
        {
            // Each behavior gets the same broad parameter set, and the test checks only that the
            // call succeeds and Datas is not null.
            foreach (string behavior in ("ReportForStudentNaming ReportForSuplusNaming ReportForStudentEnter ReportForChannel ReportForOrderRefundInfo ReportForSaleInfo "
                + "ReportForSaleInfoInChannel ReportForSaleInfoInCourse TableForSaleInfoInCourse TableForMarketInfoInCourse TableForSaleInfoInChannel GetTeacherInfo "
                + "GetStudentInfo GetClassInfo GetChannelInfo GetCourseInfo TableForFinancialDetails TableForLineInDetails TableForPieInDetails TableForTeacherAchieve "
                + "TableForTeacherList TableForSaleAchieve TableForSaleList TableForStudentInClassMoney TableForStudentInNaming TableForStudentInClassNum "
                + "TableForStudentInSubject TableForStudentList TableForCourseAchieve TableForCourseList TableForStudentInMonthList TableForStudentInMonthLine TableForClassType").Split(' '))
            {
                Assert.NotNull(Report(behavior, new { BeginDate = "2026-12-01", EndDate = "2026-12-31", PageIndex = 1, PageNum = 10, CommonCondition = "示范", CourseID = "钢琴", ChannelID = "1" }));
            }
        }
    }
}
