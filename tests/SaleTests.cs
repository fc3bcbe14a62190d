/*
 * Exercises the sales module through the module API: leads, assignment, follow-ups, trial classes,
 * workbench reminders, exports, resource orders, resource products, series rights and system
 * notices. Each test seeds data with raw SQL or save behaviors, then reads it back through list,
 * detail, reminder and statistics behaviors and asserts names, counts and labels. Every request
 * passes through Call, which sends the school, caller, behavior and parameters, fails the test
 * unless ResultCode is 0, and returns Data.Datas. Export behaviors return a relative path to an
 * xlsx file, which ReadColumn opens and reads one column from. The class is in the MS32_Notice
 * xUnit collection, so it does not run in parallel with other classes in that collection.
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
    /// 销售 Sale.ConsultManage、Sale.ConsultTable、Sale.ResourceOrder：咨询、分配与跟进、约课、工作台提醒、导出、资源订单
    /// </summary>
    [Collection("MS32_Notice")]
    public class SaleTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own school ID.
        /// Asserted counts, such as two leads in the list, depend on that school holding only the
        /// rows the test itself saved.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// The caller defaults to "person-1". Tests pass "sales-1" or "sales-2" where the result
        /// depends on who asks, such as leads assigned to the caller or that caller's reminders.
        /// The assertion message is the whole answer, so a failing call shows the server's reply.
        /// </summary>
        private JToken Call(string action, string behavior, object parameters, string personID = "person-1")
        {
            var answer = Api.Call("ModuleAPI", "Sale." + action, new { SchoolID = school, PersonID = personID, Behavior = behavior, Parameters = parameters });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        private JToken Consult(string behavior, object parameters, string personID = "person-1")
        {
            return Call("ConsultManage", behavior, parameters, personID);
        }

        /// <summary>
        /// Unlike Consult, this has no default caller, so every workbench call must name whose
        /// reminders or lists it reads.
        /// </summary>
        private JToken Table(string behavior, object parameters, string personID)
        {
            return Call("ConsultTable", behavior, parameters, personID);
        }

        /// <summary>
        /// Builds the smallest lead: a name, a phone, ConsultType 1 and ChannelID 1. The returned
        /// string is used as the lead's ID in later calls.
        /// </summary>
        private string SaveLead(string name, string tel, object extra = null)
        {
            var data = JObject.FromObject(new { StudentName = name, ParentTel = tel, ConsultType = 1, ChannelID = 1 });
            if (extra != null)
            {
                // Properties in extra replace defaults with the same name. Passing ChannelID = 2
                // overrides channel 1, and passing TID makes the save edit that lead instead of
                // adding one.
                data.Merge(JObject.FromObject(extra));
            }
            return (string)Consult("SaveConsult", new { SaveData = data });
        }

        /// <summary>
        /// Sorts the names so assertions do not depend on the order the server returns rows in. The
        /// sort test uses inOrder instead.
        /// </summary>
        private static string[] Names(JToken list)
        {
            return list.Select(r => (string)r["StudentName"]).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Saved_leads_come_back_in_the_list_and_details_with_labels_and_can_be_edited_and_deleted()
        {
            // Label 7 must exist in this school's dictionary before the save, so that ListLabelID
            // "7" comes back as the label name "高意向".
            Api.Sql("insert into Sale_Dictionary(SchoolID,DictType,DictID,DictName,sort) values ('" + school + "','Label',7,'高意向',1)");
            string first = SaveLead("小明", "13800000001", new { ListLabelID = "7", Birthday = "2018-05-01", IntentionLevel = 2 });
            SaveLead("小红", "13800000002");

            var list = Consult("GetConsultList", new { PageIndex = 1, PageNum = 10 });
            Assert.Equal("2", (string)list["Count"]);
            Assert.Equal(new[] { "小明", "小红" }, Names(list["List"]));

            var detail = Consult("GetConsultDetail", new { ConsultID = first });
            // IntentionLevel 2, saved above, is expected to read back as "较强", and a lead that has
            // just been saved has the follow type name "新增".
            Assert.Equal("较强", (string)detail["Detail"].Single()["IntentionLevelName"]);
            Assert.Equal("新增", (string)detail["Detail"].Single()["FollowTypeName"]);
            Assert.Equal("高意向", (string)detail["Label"].Single()["LabelName"]);
            Assert.Equal("高意向", (string)Consult("GetLabelList", new { }).Single()["DictName"]);

            // Saving again with the first lead's TID edits that lead. The empty ListLabelID is
            // expected to remove its label, as the empty Label list shows.
            SaveLead("小明明", "13800000001", new { TID = first, ListLabelID = "" });
            detail = Consult("GetConsultDetail", new { ConsultID = first });
            Assert.Equal("小明明", (string)detail["Detail"].Single()["StudentName"]);
            Assert.Empty(detail["Label"]);

            Consult("DeleteConsult", new { ConsultID = first });
            Assert.Equal(new[] { "小红" }, Names(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10 })["List"]));
        }

        [Fact]
        public void List_filters_combine_label_follow_status_age_and_search_text()
        {
            Api.Sql("insert into Sale_Dictionary(SchoolID,DictType,DictID,DictName,sort) values ('" + school + "','Label',3,'老客户',1)");
            // 甲 is eight years old and has label 3, and 乙 is three years old. Later follow-type
            // and intention changes are made to 甲 only, so each filter below selects exactly one
            // of the two.
            string labelled = SaveLead("甲", "13900000001", new { ListLabelID = "3", Birthday = DateTime.Today.AddYears(-8).ToString("yyyy-MM-dd") });
            SaveLead("乙", "13900000002", new { Birthday = DateTime.Today.AddYears(-3).ToString("yyyy-MM-dd") });
            Consult("SaveFollowType", new { SaveData = new { TID = labelled, FollowType = 9, IntentionLevel = 3 } });

            // 跟进状态条件在第一个时也要可用（原文缺少前导空格）
            Assert.Equal(new[] { "甲" }, Names(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, FollowType = "9" })["List"]));
            Assert.Equal(new[] { "甲" }, Names(Consult("GetConsultListForSale", new { PageIndex = 1, PageNum = 10, FollowType = "9", IntentionLevel = "3" })["List"]));
            Assert.Equal(new[] { "甲" }, Names(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, Label = "3" })["List"]));
            // An age range of 2 to 5 contains 乙 (age 3) but not 甲 (age 8).
            Assert.Equal(new[] { "乙" }, Names(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, StartAge = 2.0, EndAge = 5.0 })["List"]));
            // Search text "0002" matches the end of 乙's phone number 13900000002, so it selects 乙
            // only.
            Assert.Equal(new[] { "乙" }, Names(Consult("GetConsultListForSale", new { PageIndex = 1, PageNum = 10, Condition = "0002" })["List"]));
            // Search text containing quotes and a comparison that is always true must return an
            // empty list rather than every lead.
            Assert.Empty(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, Condition = "x' or '1'='1" })["List"]);
        }

        [Fact]
        public void A_duplicate_phone_number_is_found_within_the_school_only_and_a_sign_up_lead_counts_as_from_a_QR_code()
        {
            SaveLead("丙", "13700000009");
            // This row is written directly with CustomSource "新增" and creator "sync", the form a
            // sign-up lead is expected to take. Only it, and not 丙 saved through SaveConsult, may
            // appear in the QR-code list.
            Api.Sql(string.Format("insert into MS46_SaleConsult(TID,SchoolID,CreateDateTime,CreatePersonID,IsDelete,CustomSource,StudentName,ParentTel) values ('{0}','{1}',getdate(),'sync',0,'新增','扫码','13700000007')",
                Guid.NewGuid(), school));
            Assert.Equal(new[] { "扫码" }, Names(Consult("GetListByQrCode", new { PageIndex = 1, PageNum = 10 })["List"]));

            Assert.Equal("丙", (string)Consult("GetPhoneNoForCheck", new { PhoneNo = "13700000009" }).Single()["StudentName"]);
            Assert.Empty(Consult("GetPhoneNoForCheck", new { PhoneNo = "13700000008" }));
            // The same number asked for under a different school ID finds nothing, so the
            // duplicate check is limited to one school.
            Assert.Empty(Api.Call("ModuleAPI", "Sale.ConsultManage", Guid.NewGuid().ToString(), "GetPhoneNoForCheck", new { PhoneNo = "13700000009" })["Data"]["Datas"]);
        }

        [Fact]
        public void A_member_of_a_school_department_is_offered_as_a_follow_person()
        {
            string ann = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into MS07_CMSPersonInfo(TID,SchoolID,IsDelete,LoginName,RealName) values('{0}','{1}',0,'ann','Ann')", ann, school));
            // Creates a level-2 department whose parent is the school, then adds Ann to it.
            // GetFollowManList for that department must then offer her person ID.
            string dept = (string)Api.Call("ModuleAPI", "Employee.OrgManage", school, "SaveOrg", new { SaveData = new { OrgName = "销售部", Level = "2", ParentID = school, sort = 1 } })["Data"]["Datas"];
            Api.Call("ModuleAPI", "Employee.OrgManage", school, "SaveOrgPerson", new { SavePerson = new { OrgID = dept, PersonID = ann } });

            Assert.Equal(ann, (string)Consult("GetFollowManList", new { OrgID = dept, Condition = "" }).Single()["PersonID"]);
        }

        [Fact]
        public void An_assigned_lead_shows_in_the_assignees_list_and_a_follow_up_with_a_next_date_in_that_days_reminders()
        {
            string lead = SaveLead("丁", "13600000001");
            string other = SaveLead("戊", "13600000002");
            // The two leads go to different salespeople, so each caller's lists and reminders can
            // be checked for including only that caller's own lead.
            Consult("SaveFollowMan", new { SaveData = new { TID = lead, FollowPersonID = "sales-1" } });
            Consult("SaveFollowMan", new { SaveData = new { TID = other, FollowPersonID = "sales-2" } });

            // SearchType "1" with caller sales-1 is expected to return only the lead assigned to
            // sales-1. Its follow type name changes to "已分配".
            var mine = Consult("GetConsultListForSale", new { PageIndex = 1, PageNum = 10, SearchType = "1" }, "sales-1");
            Assert.Equal(new[] { "丁" }, Names(mine["List"]));
            Assert.Equal("已分配", (string)mine["List"].Single()["FollowTypeName"]);
            // An assigned lead that has no follow record yet appears in its assignee's following
            // reminders.
            Assert.Equal(new[] { "丁" }, Names(Table("GetRemindFollowing", new { PageIndex = 1, PageNum = 10 }, "sales-1")["Datas"]));

            // sales-1's next contact date is today, and sales-2's is seven days away. This
            // separates the daily reminders for the two callers.
            Consult("SaveFollowRecord", new { SaveData = new { TID = lead, FollowRecord = "明天再约", FollowType = 9, NextConsultDate = DateTime.Today.ToString("yyyy-MM-dd") } }, "sales-1");
            Consult("SaveFollowRecord", new { SaveData = new { TID = other, FollowRecord = "下周", FollowType = 9, NextConsultDate = DateTime.Today.AddDays(7).ToString("yyyy-MM-dd") } }, "sales-2");

            var daily = Table("GetRemindDaily", new { PageIndex = 1, PageNum = 10 }, "sales-1");
            Assert.Equal("1", (string)daily["PageCount"]);
            Assert.Equal("明天再约", (string)daily["Datas"].Single()["Content"]);
            Assert.Empty(Table("GetRemindDaily", new { PageIndex = 1, PageNum = 10 }, "sales-2")["Datas"]);
            // After a follow record, the lead leaves the following reminders. The counts from
            // GetRemindNum must match: one daily reminder and zero following reminders.
            Assert.Empty(Table("GetRemindFollowing", new { PageIndex = 1, PageNum = 10 }, "sales-1")["Datas"]);
            var num = Table("GetRemindNum", new { }, "sales-1").Single();
            Assert.Equal(1, (int)num["DailyNum"]);
            Assert.Equal(0, (int)num["FollowingNum"]);

            var records = Consult("GetFollowRecordList", new { ConsultID = lead });
            Assert.Equal("明天再约", (string)records.Single()["Content"]);
            // One follow record gives a CallNum of 1.
            Assert.Equal(1, (int)Consult("GetConsultDetail", new { ConsultID = lead })["Detail"].Single()["CallNum"]);
        }

        [Fact]
        public void A_trial_class_appointment_shows_in_the_trial_list_then_asks_for_a_call_back_once_attended()
        {
            string lead = SaveLead("己", "13500000001");
            Consult("SaveFollowMan", new { SaveData = new { TID = lead, FollowPersonID = "sales-1" } });
            // The appointment is three days ahead and not attended. The returned ID is used below
            // to mark attendance and to match the callback reminder.
            string appoint = (string)Consult("SaveAppointClass", new { SaveAppoint = new { ConsultID = lead, ClassID = 1, IsAttend = 0, AppointDate = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd") } }, "sales-1");

            Assert.Equal(new[] { "己" }, Names(Table("GetAuditionClassList", new { PageIndex = 1, PageNum = 10 }, "sales-1")["Datas"]));
            Assert.Equal("1", (string)Consult("GetAppiontListForSale", new { PageIndex = 1, PageNum = 10, AStatus = "0" }, "sales-1")["Count"]);
            // sales-2 has no appointments, so its list is empty while sales-1's count with AStatus
            // "0" is 1.
            Assert.Empty(Consult("GetAppiontListForSale", new { PageIndex = 1, PageNum = 10 }, "sales-2")["List"]);
            Assert.Equal("已约课", (string)Consult("GetConsultDetail", new { ConsultID = lead })["Detail"].Single()["FollowTypeName"]);

            // Saving again with the appointment's TID and IsAttend 1 marks it attended. This moves
            // it from the trial list to the attended list and into the callback reminders.
            Consult("SaveAppointClass", new { SaveAppoint = new { TID = appoint, ConsultID = lead, IsAttend = 1 } }, "sales-1");
            Assert.Equal("1", (string)Consult("GetAppiontList", new { PageIndex = 1, PageNum = 10, AStatus = "1" })["Count"]);
            Assert.Empty(Table("GetAuditionClassList", new { PageIndex = 1, PageNum = 10 }, "sales-1")["Datas"]);
            Assert.Equal(appoint, (string)Table("GetRemindBackFollow", new { PageIndex = 1, PageNum = 10 }, "sales-1")["Datas"].Single()["TID"]);

            // Saving a callback removes the appointment from the callback reminders. The
            // statistics then show one attendance, and the ranking holds sales-1 only.
            Consult("SaveAppointCallBack", new { SaveAppoint = new { TID = appoint, Content = "很满意" } }, "sales-1");
            Assert.Empty(Table("GetRemindBackFollow", new { PageIndex = 1, PageNum = 10 }, "sales-1")["Datas"]);
            var stats = Consult("GetStatisticsForSale", new { PageIndex = 1, PageNum = 10 });
            Assert.Equal(1, (int)stats["PersonalDatas"].Single()["AttendNum"]);
            Assert.Equal("sales-1", (string)stats["RankingDatas"].Single()["PersonID"]);
        }

        [Fact]
        public void Both_exports_write_a_workbook_holding_the_leads()
        {
            // StudentID "stu-1" links this lead to the person who places the resource order below.
            // That is how the lead shows up in sales-1's order list.
            string lead = SaveLead("庚", "13400000001", new { StudentID = "stu-1" });
            SaveLead("辛", "13400000002");
            Consult("SaveFollowMan", new { SaveData = new { TID = lead, FollowPersonID = "sales-1" } });
            Call("ResourceOrder", "SaveResOrder", new { SaveData = new { PersonID = "stu-1", ProductID = "P380", PType = "学生会员" } });

            var orders = Consult("GetOrderForSale", new { PageIndex = 1, PageNum = 10 }, "sales-1");
            Assert.Equal(new[] { "庚" }, Names(orders["List"]));
            Assert.Equal(1, (int)orders["OrderStatistics"].Single()["OrderNum"]);
            var achieve = Table("GetSchoolAchieve", new { BeginDate = DateTime.Today.ToString("yyyy-MM-dd"), EndDate = DateTime.Today.ToString("yyyy-MM-dd") }, "sales-1").Single();
            // Today's expected achievement counts are ConsultNum 2, ShareNum 1 and OrderNum 1,
            // from the two leads saved and the one order above.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { (int)achieve["ConsultNum"], (int)achieve["ShareNum"], (int)achieve["OrderNum"] });

            // GetCell is zero-based, so column 3 is the fourth column of the lead export, and
            // column 2 is the third column of the order export. Both are expected to hold student
            // names.
            Assert.Equal(new[] { "庚", "辛" }, ReadColumn((string)Consult("ExcelConsultListForSale", new { }), 3));
            Assert.Equal(new[] { "庚" }, ReadColumn((string)Consult("ExcelFortOrderForSale", new { }, "sales-1"), 2));
        }

        [Fact]
        public void The_export_keeps_the_sales_lists_filters()
        {
            // 壬 has Stage "小学", channel 1, assignee sales-1 and one follow record. 癸 has channel 2
            // and none of the rest. Each filter in the loop must therefore select 壬 alone.
            string lead = SaveLead("壬", "13300000001", new { Stage = "小学" });
            SaveLead("癸", "13300000002", new { ChannelID = 2 });
            Consult("SaveFollowMan", new { SaveData = new { TID = lead, FollowPersonID = "sales-1" } });
            Consult("SaveFollowRecord", new { SaveData = new { TID = lead, FollowRecord = "已联系", FollowType = 9 } }, "sales-1");

            foreach (var filter in new object[] { new { ChannelID = "1" }, new { Stage = "小学" }, new { Condition = "0001" }, new { FollowPersonID = "sales-1" }, new { bFollowNum = 1 } })
            {
                // The list call needs paging values merged in, while the export gets the bare
                // filter, so both must agree with no paging given.
                var list = JObject.FromObject(new { PageIndex = 1, PageNum = 10 });
                list.Merge(JObject.FromObject(filter));
                Assert.Equal(new[] { "壬" }, Names(Consult("GetConsultListForSale", list)["List"]));
                Assert.Equal(new[] { "壬" }, ReadColumn((string)Consult("ExcelConsultListForSale", filter), 3));
            }
        }

        [Fact]
        public void A_follow_date_range_may_be_left_open_in_the_lists_and_the_export()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string lead = SaveLead("壬", "13300000001");
            SaveLead("癸", "13300000002");
            // Only 壬 gets a next contact date, today's. 癸 has none, so a date filter keeps 壬 only.
            Consult("SaveFollowRecord", new { SaveData = new { TID = lead, FollowRecord = "已联系", FollowType = 9, NextConsultDate = today } });

            // The range is left open in two ways: with no end date, and with an empty end date.
            // Both must behave the same in the two lists and in the export.
            foreach (var filter in new object[] { new { FollowBeginDate = today }, new { FollowBeginDate = today, FollowEndDate = "" } })
            {
                var list = JObject.FromObject(new { PageIndex = 1, PageNum = 10 });
                list.Merge(JObject.FromObject(filter));
                Assert.Equal(new[] { "壬" }, Names(Consult("GetConsultList", list)["List"]));
                Assert.Equal(new[] { "壬" }, Names(Consult("GetConsultListForSale", list)["List"]));
                Assert.Equal(new[] { "壬" }, ReadColumn((string)Consult("ExcelConsultListForSale", filter), 3));
            }
            // An end date of yesterday excludes 壬, whose date is today, and also excludes 癸, which
            // has no date.
            Assert.Empty(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, FollowEndDate = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") })["List"]);
        }

        [Fact]
        public void The_lists_sort_by_a_column_they_offer_and_otherwise_by_their_default_order()
        {
            SaveLead("子", "13200000001");
            SaveLead("丑", "13200000002");
            // Keeps the server's row order, unlike Names, because the order itself is what is
            // asserted.
            Func<JToken, string[]> inOrder = list => list.Select(r => (string)r["StudentName"]).ToArray();

            // A name sort, descending, expects 子 before 丑, which is the reverse of the order
            // expected from the other four calls.
            Assert.Equal(new[] { "子", "丑" }, inOrder(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, OrderBy = "StudentName desc" })["List"]));
            Assert.Equal(new[] { "丑", "子" }, inOrder(Consult("GetConsultListForSale", new { PageIndex = 1, PageNum = 10, OrderBy = "a.StudentName asc, CreateDate" })["List"]));
            // Sorting by Grade, or by the compound text above, is expected to give 丑 (saved
            // second) before 子. The export must follow the same order.
            Assert.Equal(new[] { "丑", "子" }, inOrder(Consult("GetConsultList", new { PageIndex = 1, PageNum = 10, OrderBy = "Grade desc" })["List"]));
            Assert.Equal(new[] { "丑", "子" }, inOrder(Consult("GetConsultListForSale", new { PageIndex = 1, PageNum = 10, OrderBy = "Grade" })["List"]));
            Assert.Equal(new[] { "丑", "子" }, ReadColumn((string)Consult("ExcelConsultListForSale", new { OrderBy = "Grade desc" }), 3));
        }

        private static string[] ReadColumn(string url, int column)
        {
            // The returned URL is relative and is resolved against the application's base
            // directory.
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url)))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                // LastRowNum is the zero-based index of the last row, so Range(1, LastRowNum)
                // skips the header row and reads every data row. With a header and two leads,
                // LastRowNum is 2, so rows 1 and 2 are read. A sheet with only a header gives no
                // names. The names are sorted like Names.
                return Enumerable.Range(1, sheet.LastRowNum).Select(r => sheet.GetRow(r).GetCell(column).StringCellValue).OrderBy(n => n).ToArray();
            }
        }

        [Fact]
        public void A_membership_order_lists_opens_extends_the_activation_and_leaves_the_list_when_deleted()
        {
            string product = "P" + Guid.NewGuid().ToString("N");
            // Price 120 and duration 12 are checked below as the order amount, "12个月" and a
            // BuyPrice of 120.
            Api.Sql("insert into Res_Product(ProductID,ProductName,ProductPrice,ProductDuration) values ('" + product + "','教师会员',120,12)");
            Call("ResourceOrder", "SaveResOrder", new { SaveData = new { PersonID = "t-1", ProductID = product, PType = "教师会员" } });
            // The same membership is ordered twice, and both orders must be listed. The person's
            // resource row count must still be 1, not 2.
            Call("ResourceOrder", "SaveResOrder", new { SaveData = new { PersonID = "t-1", ProductID = product, PType = "教师会员" } });

            // PageNum 1 returns one order, while ListCount reports both.
            var list = Call("ResourceOrder", "GetStudentOrderList", new { StudentID = "t-1", PageIndex = 1, PageNum = 1 });
            Assert.Equal("2", (string)list["ListCount"]);
            var order = list["OrderList"].Single();
            Assert.Equal(120.0, (double)order["OrderAmount"]);
            Assert.Equal("12个月", (string)order["Detail"].Single()["ProductDuration"]);
            Assert.Equal("教师会员", (string)order["Detail"].Single()["ProductName"]);
            Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from MS62_Person_Resources where PersonID='t-1' and SchoolID='" + school + "'")));

            string id = (string)order["OrderID"];
            var opened = Call("ResourceOrder", "GetOrderByID", new { OrderID = id });
            // The list names the field OrderNO and the single-order result names it OrderNo. Both
            // must hold the same value.
            Assert.Equal((string)order["OrderNO"], (string)opened["Order"].Single()["OrderNo"]);
            Assert.Equal(120m, (decimal)opened["OrderDtl"].Single()["BuyPrice"]);

            // DeleteOrder returns the deleted order's ID. Afterwards ListCount drops to "1", and
            // the order can no longer be opened.
            Assert.Equal(id, (string)Call("ResourceOrder", "DeleteOrder", new { OrderID = id }));
            Assert.Equal("1", (string)Call("ResourceOrder", "GetStudentOrderList", new { StudentID = "t-1", PageIndex = 1, PageNum = 10 })["ListCount"]);
            Assert.Empty(Call("ResourceOrder", "GetOrderByID", new { OrderID = id })["Order"]);
        }

        [Fact]
        public void Resource_products_come_back_grouped_by_type()
        {
            // The eight-character tag appears in every product name and ID, so searching with it
            // returns only these three products.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Api.Sql(string.Format(@"insert into Res_Product(ProductID,ProductName,EnglishName,ProductDuration,ProductNumber,ResourcesTypeName) values
                ('{0}1','绘本{0}','Book',12,1,'绘本'),('{0}2','动画{0}','Cartoon',6,2,'动画'),('{0}3','绘本二{0}','Book 2',12,1,'绘本')", tag));
            var groups = Call("ResourceOrder", "GetProductOL", new { Condition = tag });
            // Two groups are expected, "动画" first. The "绘本" group holds products 1 and 3 in ID
            // order.
            Assert.Equal(new[] { "动画", "绘本" }, groups.Select(g => (string)g["ResourcesTypeName"]));
            Assert.Equal(new[] { tag + "1", tag + "3" }, groups[1]["Data"].Select(p => (string)p["ProductID"]));
        }

        [Fact]
        public void The_series_check_answers_yes_only_for_a_series_the_student_holds_unexpired()
        {
            // S1 ends in 2999 and S2 ended in 2001. stu-8 holds neither series, so only stu-9 with
            // S1 answers 1.
            Api.Sql(string.Format(@"insert into MS53_StudentCourseRight(TID,SchoolID,IsDelete,StudentID,SeriesID,EndDate) values ('{0}','{1}',0,'stu-9','S1','2999-01-01 00:00:00.000');
                insert into MS53_StudentCourseRight(TID,SchoolID,IsDelete,StudentID,SeriesID,EndDate) values ('{2}','{1}',0,'stu-9','S2','2001-01-01 00:00:00.000')",
                Guid.NewGuid(), school, Guid.NewGuid()));

            Assert.Equal(1, (int)Call("ResourceOrder", "CheckStudentSeries", new { StudentID = "stu-9", SeriesID = "S1" }));
            Assert.Equal(0, (int)Call("ResourceOrder", "CheckStudentSeries", new { StudentID = "stu-9", SeriesID = "S2" }));
            Assert.Equal(0, (int)Call("ResourceOrder", "CheckStudentSeries", new { StudentID = "stu-8", SeriesID = "S1" }));
        }

        [Fact]
        public void System_notices_are_the_shared_ones_and_the_schools_own_newest_first()
        {
            string shared = Guid.NewGuid().ToString();
            // The notices are a shared one with no school, one for this school, and one for
            // another school. The other school's notice is the newest, but it must not be shown.
            Api.Sql(string.Format(@"insert into MS32_Notice(TID,SchoolID,CreateDateTime,IsDelete,Title) values ('{0}',null,'2026-01-01 08:00:00.000',0,'全体');
                insert into MS32_Notice(TID,SchoolID,CreateDateTime,IsDelete,Title) values ('{1}','{2}','2026-02-01 08:00:00.000',0,'本校');
                insert into MS32_Notice(TID,SchoolID,CreateDateTime,IsDelete,Title) values ('{3}','other','2026-03-01 08:00:00.000',0,'他校')",
                shared, Guid.NewGuid(), school, Guid.NewGuid()));
            try
            {
                // With one notice per page, the first page holds this school's February notice
                // ahead of the shared January one. PageCount is "2" for the two notices visible.
                var notices = Table("GetSystemNotice", new { PageIndex = 1, PageNum = 1 }, "sales-1");
                Assert.Equal("本校", (string)notices["Datas"].Single()["Title"]);
                Assert.Equal("2", (string)notices["PageCount"]);
            }
            finally
            {
                // Only the shared row is removed, because its null SchoolID puts it in the results
                // for any school. The other two rows carry school IDs.
                Api.Sql("delete from MS32_Notice where TID='" + shared + "'");
            }
        }
    }
}
