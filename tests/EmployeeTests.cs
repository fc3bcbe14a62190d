/*
 * Integration tests that drive the Employee module through the ModuleAPI gateway, each under a
 * school id of its own. Helpers write fixtures straight into the database: staff rows, client
 * accounts and recharges. Then one API call changes state and another call, or a direct query,
 * reads it back. The money tests rest on the two products seeded once by the static constructor,
 * priced 100 for 12 months. Recharge rows are summed by Balance, so every charge shows up as a
 * drop of exactly that price.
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
    /// 员工 Employee.OrgManage / PersonManage / Salary / DtGroup：部门、教职工、开通账号、工资与部门群组，均限于当前学校
    /// </summary>
    public class EmployeeTests
    {
        /// <summary>
        /// Product name passed as PType to the bill list; it is the same text as the ProductName
        /// seeded for P379.
        /// </summary>
        private const string Teacher = "教师会员";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh school id and sees
        /// only the rows it created; Single() calls and exact totals rely on that.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// The not-exists guards leave one row per product id on reruns; the price of 100 and the
        /// 12 months are what the activation tests assert as the charge and the NextPayDate offset.
        /// </summary>
        static EmployeeTests()
        {
            // 资源产品（总部的产品目录）：教师会员与学生会员，100 元 12 个月
            Api.Sql(@"insert into WX.dbo.Res_Product(ProductID,ProductName,ProductPrice,ProductDuration)
                select 'P379','教师会员',100,12 where not exists(select 1 from WX.dbo.Res_Product where ProductID='P379')
                insert into WX.dbo.Res_Product(ProductID,ProductName,ProductPrice,ProductDuration)
                select 'P380','学生会员',100,12 where not exists(select 1 from WX.dbo.Res_Product where ProductID='P380')");
        }

        /// <summary>
        /// Sends an Employee action for this school and fails the test unless ResultCode is 0,
        /// using the whole answer as the message. It returns only Data.Datas.
        /// </summary>
        private JToken Call(string action, string behavior, object parameters)
        {
            var answer = Api.Call("ModuleAPI", "Employee." + action, school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        private JToken Org(string behavior, object parameters)
        {
            return Call("OrgManage", behavior, parameters);
        }

        /// <summary>
        /// Inserts a live, undeleted staff row and returns its TID; the name plus eight GUID
        /// characters keeps repeated names distinct while prefix and name searches still match.
        /// </summary>
        private string Staff(string name)
        {
            string id = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into MS07_CMSPersonInfo(TID,SchoolID,IsDelete,LoginName,RealName,AccountStatus) values('{0}','{1}',0,'{2}','{2}','on')", id, school, name + id.Substring(0, 8)));
            return id;
        }

        /// <summary>
        /// Creates a client contact account, the kind that ActivateTeacher and RenewTeacher charge
        /// for, named the same way as Staff.
        /// </summary>
        private string TeacherAccount(string name)
        {
            string id = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into Fenvobex_ContactPerson(ContactPersonId,ClientId,Username,RealName,AccountStatus,IsEnabled) values('{0}','{1}','{2}','{2}','on',1)", id, school, name + id.Substring(0, 8)));
            return id;
        }

        /// <summary>
        /// 学校充值：自由资金（productID 为空）或专用于某产品的资金（资源产品已载入）
        /// </summary>
        internal static void Recharge(string schoolID, decimal money, string productID = null)
        {
            string order = Guid.NewGuid().ToString();
            // Writes one order header and one amount row. With no productID the amount goes to
            // School_Order_Dtl as free money under CZ; with one, it goes to School_Order_Special
            // for that product. For example, Recharge(school, 150m) adds a single Dtl row of 150.
            Api.Sql(string.Format(@"insert into WX.dbo.School_Order(OrderID,ClientID,CreateDate,OrderType) values('{0}','{1}',getdate(),'充值')
                insert into WX.dbo.{2}(OrderID,ProductID,AddAmount) values('{0}','{3}',{4})", order, schoolID, productID == null ? "School_Order_Dtl" : "School_Order_Special", productID ?? "CZ", money));
        }

        /// <summary>
        /// Returns the sum of AddAmount minus MinusAmount over this school's orders in the given
        /// table, or 0 if there are none. After a recharge of 150 and one opening at 100, it reads
        /// 50.
        /// </summary>
        private decimal Balance(string table)
        {
            return Convert.ToDecimal(Api.Scalar(string.Format("select ifnull(sum(d.AddAmount-d.MinusAmount),0) from {0} d join School_Order o on o.OrderID=d.OrderID where o.ClientID='{1}'", table, school)));
        }

        /// <summary>
        /// A null scalar becomes a null date, which the tests read as no opening recorded.
        /// </summary>
        private DateTime? NextPayDate(string person)
        {
            object value = Api.Scalar(string.Format("select NextPayDate from MS62_Person_Resources where PersonID='{0}' and IsDelete=0", person));
            return value == null ? (DateTime?)null : Convert.ToDateTime(value);
        }

        /// <summary>
        /// Level 2 rows hang under the school id itself and level 3 rows under a department; sort
        /// orders siblings. Returns the id the service answers with.
        /// </summary>
        private string SaveOrg(string name, string level, string parentID, int sort)
        {
            return (string)Org("SaveOrg", new { SaveData = new { OrgName = name, Level = level, ParentID = parentID, sort } });
        }

        [Fact]
        public void Departments_come_back_in_the_tree_and_hold_menus_and_staff()
        {
            string teaching = SaveOrg("教学部", "2", school, 1);
            string english = SaveOrg("英语组", "3", teaching, 1);
            SaveOrg("财务部", "2", school, 2);
            // Saving again with an existing TID renames the row in place and returns the same id.
            Assert.Equal(english, (string)Org("SaveOrg", new { SaveData = new { TID = english, OrgName = "英语教研组", Level = "3", ParentID = teaching, sort = 1 } }));

            // The root is the school, and lineList lists the level-2 departments by sort before
            // the level-3 group. The group's Label holds its parent's id.
            var tree = Org("GetOrgTree", new { });
            Assert.Equal(school, (string)tree["orgObj"]["OrgID"]);
            Assert.Equal(new[] { "教学部", "财务部", "英语教研组" }, tree["lineList"].Select(o => (string)o["OrgName"]));
            Assert.Equal(teaching, (string)tree["lineList"][2]["Label"]);
            // The group is the only nested child of the first department, and the DtGroup
            // child-org list holds only level-3 rows.
            var nodes = Org("GetOrgNodeList", new { });
            Assert.Equal("英语教研组", (string)nodes[0]["children"].Single()["label"]);
            Assert.Equal("英语教研组", (string)Call("DtGroup", "GetChildOrgList", new { }).Single()["OrgName"]);

            string menu = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into SMS01_SystemMenu(TID,IsDelete,MenuName,Level,sort) values('{0}',0,'员工{0}',1,1)", menu));
            // Ids are upper-cased here and later to check that they still match the lower-case ids
            // the test created.
            Org("SaveOrgMenu", new { SaveMenu = new { OrgID = english.ToUpper(), MenuID = menu.ToUpper() } });
            // With a comma list, IsCheck is 1 when any listed org holds the menu. The parent alone
            // gets 0, so grants do not pass upward.
            var menus = Org("GetMenuByOrg", new { ListOrgID = teaching + "," + english.ToUpper() });
            Assert.Equal(1, (int)menus.Single(m => (string)m["id"] == menu)["IsCheck"]);
            Assert.Equal(0, (int)Org("GetMenuByOrg", new { ListOrgID = teaching }).Single(m => (string)m["id"] == menu)["IsCheck"]);

            string ann = Staff("Ann"), bob = Staff("Bob");
            Org("SaveOrgPerson", new { SavePerson = new { OrgID = english.ToUpper(), PersonID = ann + "," + bob } });
            // Listing the parent department includes its child group's members; the name filter
            // keeps one person, whose OrganizationName is the group.
            var inTeaching = Org("GetPersonList", new { OrgID = teaching, CommonCondition = "ann", PageIndex = 1, PageNum = 10, AccountStatus = "-1" });
            Assert.Equal("1", (string)inTeaching["RecordCnt"]);
            Assert.Equal("英语教研组", (string)inTeaching["AllRows"][0]["OrganizationName"]);
            // With PageNum 1, TotalCount still counts both members while Table holds one row.
            // Ordering by name descending puts the name that sorts last first.
            var employees = Call("PersonManage", "GetEmployeeList", new { OrganizationID = english, OrderBy = "PersonName desc", PageIndex = 1, PageNum = 1 });
            Assert.Equal("2", (string)employees["TotalCount"]);
            Assert.Equal(bob, (string)employees["Table"].Single()["PersonID"]);

            // The menu reaches the person only through the group. After DeleteOrg the menu is
            // gone, the group leaves the tree, and its employee list is empty.
            Assert.Equal(menu, (string)GrantedMenus(ann).Single()["TID"]);
            Org("DeleteOrg", new { OrgID = english });
            Assert.Empty(GrantedMenus(ann));
            Assert.Equal(new[] { "教学部", "财务部" }, Org("GetOrgTree", new { })["lineList"].Select(o => (string)o["OrgName"]));
            Assert.Equal("0", (string)Call("PersonManage", "GetEmployeeList", new { OrganizationID = english, PageIndex = 1, PageNum = 10 })["TotalCount"]);
        }

        /// <summary>
        /// 人员经所属部门获得授权的一级菜单
        /// </summary>
        private JArray GrantedMenus(string person)
        {
            // Uses the raw Api.Call form because this behavior needs a PersonID beside SchoolID,
            // which Call cannot send. ResultCode is not checked here.
            return (JArray)Api.Call("ModuleAPI", "Employee.OrgManage", new { SchoolID = school, PersonID = person, Behavior = "GetOrgMenu", Parameters = new { MenuLevel = 1 } })["Data"]["Datas"];
        }

        [Fact]
        public void A_saved_photo_shows_in_the_employee_list()
        {
            string ann = Staff("Ann");
            string photo = "http://www.school-site.example/WebSiteResourcesFiles//EmployeeImgs//ann-20260101.png";
            // SavePersonInfo answers with the person id, and the stored ImgUrl is expected back
            // unchanged as PhotoUrl.
            Assert.Equal(ann, (string)Call("PersonManage", "SavePersonInfo", new { SaveData = new { PersonID = ann, ImgUrl = photo, Salary = 3000 } }));
            // An empty OrganizationID lists staff across all departments; this school has one
            // person.
            var row = Call("PersonManage", "GetEmployeeList", new { OrganizationID = "", PageIndex = 1, PageNum = 10 })["Table"].Single();
            Assert.Equal(photo, (string)row["PhotoUrl"]);
        }

        [Fact]
        public void Invalidating_an_account_removes_its_memberships()
        {
            string dept = SaveOrg("教务部", "2", school, 1);
            string ann = Staff("Ann"), bob = Staff("Bob");
            Org("SaveOrgPerson", new { SavePerson = new { OrgID = dept, PersonID = ann + "," + bob } });

            Org("ChangePersonStatus", new { ListPersonID = ann, AccountStatus = "invalid" });
            Org("ChangePersonStatus", new { ListPersonID = bob, AccountStatus = "off" });

            // The department keeps the member set to off but drops the invalid one. The invalid
            // member's row still exists with that status.
            var list = Org("GetPersonList", new { OrgID = dept, PageIndex = 1, PageNum = 10 });
            Assert.Equal(bob, (string)list["AllRows"].Single()["PersonID"]);
            Assert.Equal("off", (string)list["AllRows"].Single()["AccountStatus"]);
            Assert.Equal("invalid", (string)Api.Scalar(string.Format("select AccountStatus from MS07_CMSPersonInfo where TID='{0}'", ann)));
        }

        [Fact]
        public void Opening_teacher_accounts_is_charged_to_the_school_balance_and_skipped_when_short()
        {
            string ann = TeacherAccount("Ann"), bob = TeacherAccount("Bob");
            // With nothing recharged, the opening records no resource row.
            Org("ActivateTeacher", new { ListPersonID = ann });
            Assert.Null(NextPayDate(ann));

            // A balance of 150 covers one opening of 100 but not two. The first listed account is
            // charged and gets a 12-month end date, the second is skipped, and 150 - 100 = 50
            // remains.
            Recharge(school, 150m);
            Org("ActivateTeacher", new { ListPersonID = ann + "," + bob });

            Assert.Equal(DateTime.Today.AddMonths(12), NextPayDate(ann));
            Assert.Null(NextPayDate(bob));
            Assert.Equal(50m, Balance("School_Order_Dtl"));
            // The bill's OrderID points at an MS61_OrderOnline row whose StudentID holds the
            // teacher id, and SumRows totals the 100 charged.
            var teachers = Org("GetActivateTeacherList", new { CommonCondition = "Ann", PageIndex = 1, PageNum = 10 });
            Assert.Equal(1, (int)teachers["AllRows"].Single()["IsActivation"]);
            var bills = Org("GetDetailBillList", new { PType = Teacher, BeginDate = DateTime.Today.ToString("yyyy-MM-dd"), EndDate = DateTime.Today.ToString("yyyy-MM-dd"), PageIndex = 1, PageNum = 10 });
            Assert.Equal("1", (string)bills["RecordCnt"]);
            Assert.Equal(ann, Api.Scalar(string.Format("select StudentID from MS61_OrderOnline where TID='{0}'", bills["AllRows"][0]["OrderID"])));
            Assert.Equal(100m, (decimal)bills["SumRows"][0]["TotalAmount"]);
            Assert.Equal("0", (string)Org("GetDetailBillList", new { PType = "学生会员", PageIndex = 1, PageNum = 10 })["RecordCnt"]);

            // 仍有效时再开通：不扣款，只恢复自动续费
            string activateID = (string)teachers["AllRows"][0]["ActivateID"];
            // CloseActivate needs the ActivateID read from the list above.
            Org("CloseActivate", new { ActivateID = activateID });
            Org("ActivateTeacher", new { ListPersonID = ann });
            Assert.Equal(50m, Balance("School_Order_Dtl"));
            Assert.Equal(1, (int)Org("GetActivateTeacherList", new { CommonCondition = "Ann", PageIndex = 1, PageNum = 10 })["AllRows"][0]["IsRenew"]);
        }

        [Fact]
        public void An_account_opening_is_listed_with_its_amount_in_the_purchase_account()
        {
            Recharge(school, 100m);
            Org("ActivateTeacher", new { ListPersonID = TeacherAccount("Ann") });

            // The opening is read back from the SchoolOrder module's purchase list, filtered to
            // account openings, and from its order detail.
            var orders = Api.Call("ModuleAPI", "SchoolOrder.Order", school, "GetAccOrderList", new { PageIndex = 1, PageNum = 10, OrderType = "开通账号" })["Data"]["Datas"];
            Assert.Equal(100m, (decimal)orders["dt"].Single()["OrderAmount"]);
            var line = Api.Call("ModuleAPI", "SchoolOrder.Order", school, "GetAccOrderDetail", new { OrderID = (string)orders["dt"][0]["OrderID"] })["Data"]["Datas"].Single();
            Assert.Equal(100m, (decimal)line["OrderAmount"]);
        }

        [Fact]
        public void Renewal_uses_dedicated_money_first_and_extends_a_future_end_date()
        {
            string ann = TeacherAccount("Ann");
            Recharge(school, 100m);
            Org("ActivateTeacher", new { ListPersonID = ann });
            Recharge(school, 100m, "P379");
            Recharge(school, 100m, "P380");

            // There are two renewals but money for only one. The first draws the teacher product's
            // dedicated 100. The second finds no free money and leaves the student product's 100
            // alone. The end date grows from 12 to 24 months, counted from the existing future
            // date, and there are two bills: the opening and one renewal.
            Org("RenewTeacher", new { ListPersonID = ann });
            Org("RenewTeacher", new { ListPersonID = ann });

            Assert.Equal(DateTime.Today.AddMonths(24), NextPayDate(ann));
            Assert.Equal(0m, Balance("School_Order_Dtl"));
            Assert.Equal(100m, Balance("School_Order_Special"));
            Assert.Equal("2", (string)Org("GetDetailBillList", new { CommonCondition = "Ann", PageIndex = 1, PageNum = 10 })["RecordCnt"]);
        }

        [Fact]
        public void Student_accounts_are_listed_with_their_opening_state()
        {
            string id = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into Fenvobex_Student(StudentID,ClientId,UserName,StudentName) values('{0}','{1}','s{2}','小明')", id, school, id.Substring(0, 8)));
            Recharge(school, 100m);
            Org("ActivateStudent", new { ListPersonID = id });

            // The list shows the opening with a 12-month end date, and the school's only bill
            // carries the student product.
            var students = Org("GetActivateStudentList", new { CommonCondition = "小明", PageIndex = 1, PageNum = 10 });
            Assert.Equal(1, (int)students["AllRows"].Single()["IsActivation"]);
            Assert.Equal(DateTime.Today.AddMonths(12), (DateTime)students["AllRows"][0]["NextPayDate"]);
            Assert.Equal("学生会员", (string)Org("GetDetailBillList", new { PageIndex = 1, PageNum = 10 })["AllRows"][0]["PType"]);
        }

        [Fact]
        public void A_saved_salary_shows_in_its_period_reports_and_export()
        {
            string ann = Staff("Ann"), bob = Staff("Bob");
            string dept = SaveOrg("销售部", "2", school, 1);
            Org("SaveOrgPerson", new { SavePerson = new { OrgID = dept, PersonID = ann } });
            // A cost of 30 linked to the first person in the same month is what surfaces below as
            // FeeMoney.
            Api.Sql(string.Format(@"insert into MS44_SchoolCostDetail(TID,SchoolID,IsDelete,LabelDate,CostMoney) values('{0}','{1}',0,'2026-11-05',30)
                insert into TS44_01_CostLinkPerson(TID,SchoolID,IsDelete,CostID,PersonID) values('{2}','{1}',0,'{0}','{3}')", Guid.NewGuid(), school, Guid.NewGuid(), ann));

            // The total comes from the parts: 3000 + 200 bonus + 100 commission - 50 leave = 3250.
            string tid = (string)Call("Salary", "SaveSalary", new { SaveData = new { PersonID = ann, LabelDate = "2026-11", Salary = 3000m, BonusMoney = 200m, SaleCommission = 100m, LeaveMoney = 50m, IsPay = 1, Remark = "十一月" } });

            // The list covers every staff member, so TotalCount is 2 with one salary saved. The
            // unsaved member comes last with an empty TID, and Table1 sums the saved totals.
            var list = Call("Salary", "GetSalaryList", new { LabelDate = "2026-11", PageIndex = 1, PageNum = 10, OrganizationID = "", OrderBy = "TotalSalary desc", CommonCondition = "" });
            Assert.Equal("2", (string)list["TotalCount"]);
            var row = list["Table"][0];
            Assert.Equal(tid, (string)row["TID"]);
            Assert.Equal(3250m, (decimal)row["TotalSalary"]);
            Assert.Equal(30m, (decimal)row["FeeMoney"]);
            Assert.Equal("销售部", (string)row["OrganizationName"]);
            Assert.Equal("", (string)list["Table"][1]["TID"]);
            Assert.Equal(3250m, (decimal)list["Table1"][0]["TotalSalary"]);

            // Saving again with the TID and an explicit TotalSalary overrides the derived 3250,
            // and the bonus that was left out still reports as 200.
            Call("Salary", "SaveSalary", new { SaveData = new { TID = tid, PersonID = ann, LabelDate = "2026-11", TotalSalary = 3000m } });
            var report = Call("Salary", "GetSalaryReportList", new { LabelDate = "2026-11", PageIndex = 1, PageNum = 10, OrganizationID = dept });
            Assert.Equal(3000m, (decimal)report["Table"].Single()["TotalSalary"]);
            Assert.Equal(200m, (decimal)Call("Salary", "GetBounsReportList", new { LabelDate = "2026-11", PageIndex = 1, PageNum = 10, SortType = "x;drop" })["Table"].Single()["BonusMoney"]);
            Assert.Equal("0", (string)Call("Salary", "GetSalaryReportList", new { LabelDate = "2026-12", PageIndex = 1, PageNum = 10 })["TotalCount"]);

            // The returned path is resolved against the application base directory. In the first
            // sheet, row 0 is the header and one of the two data rows holds the text 3000 at
            // column index 11.
            string path = (string)Call("Salary", "ExportSalary", new { LabelDate = "2026-11" });
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path)))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                Assert.Equal("员工姓名", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Contains(Enumerable.Range(1, 2).Select(r => sheet.GetRow(r).GetCell(11).StringCellValue), v => v == "3000");
            }
        }

        [Fact]
        public void A_new_salary_entry_keeps_the_total_it_was_saved_with()
        {
            string ann = Staff("Ann");
            // The given total of 2800 is kept, although the parts would give 3200.
            Call("Salary", "SaveSalary", new { SaveData = new { PersonID = ann, LabelDate = "2026-09", Salary = 3000m, BonusMoney = 200m, TotalSalary = 2800m } });

            var rows = Call("Salary", "GetSalaryList", new { LabelDate = "2026-09", PageIndex = 1, PageNum = 10 })["Table"];
            Assert.Equal(2800m, (decimal)rows.Single(r => (string)r["TID"] != "")["TotalSalary"]);
        }

        [Fact]
        public void Amounts_with_cents_keep_them_after_a_whole_number_row()
        {
            string ann = Staff("Ann"), bob = Staff("Bob");
            // A whole amount is saved before one with cents, and the cents must survive in both
            // Salary and TotalSalary.
            Call("Salary", "SaveSalary", new { SaveData = new { PersonID = ann, LabelDate = "2026-10", Salary = 3000m } });
            Call("Salary", "SaveSalary", new { SaveData = new { PersonID = bob, LabelDate = "2026-10", Salary = 2500.5m } });

            var rows = Call("Salary", "GetSalaryList", new { LabelDate = "2026-10", PageIndex = 1, PageNum = 10, OrderBy = "TotalSalary desc" })["Table"];
            Assert.Equal(new[] { 3000m, 2500.5m }, rows.Select(r => (decimal)r["Salary"]));
            Assert.Equal(2500.5m, (decimal)rows[1]["TotalSalary"]);
        }

        [Fact]
        public void A_group_is_saved_with_its_members_listed_and_deleted()
        {
            string boss = Staff("Boss"), ann = Staff("Ann"), bob = Staff("Bob");
            // The manager, passed upper-cased, is left out of the person list, which leaves 2.
            Assert.Equal(2, Call("DtGroup", "GetPersonList", new { OrganizationID = "", ManagePersonID = boss.ToUpper() }).Count());

            string group = (string)Call("DtGroup", "SaveGroup", new { SaveData = new { GroupName = "教研群", GroupType = "1", ManagePersonID = boss, ListPersonID = ann + "," + bob } });
            // Saving with the TID renames the group and cuts it to one member. GroupType, not sent
            // again, stays 1.
            Call("DtGroup", "SaveGroup", new { SaveData = new { TID = group, GroupName = "英语教研群", ManagePersonID = boss, ListPersonID = ann } });

            var groups = Call("DtGroup", "GetGroupList", new { });
            Assert.Equal("英语教研群", (string)groups.Single()["GroupName"]);
            Assert.Equal(1, (int)groups[0]["MemberCount"]);
            // Staff names carry a GUID suffix, so only the prefix is compared.
            Assert.StartsWith("Boss", (string)groups[0]["ManagePersonName"]);
            var detail = Call("DtGroup", "GetDetailForUpdate", new { GroupID = group });
            Assert.Equal("1", (string)detail["groupList"].Single()["GroupType"]);
            Assert.Equal(ann, (string)detail["memberList"].Single()["PersonID"]);
            Assert.Equal("英语教研群", (string)Call("DtGroup", "GetGroupDetail", new { GroupID = group }).Single()["GroupName"]);

            Call("DtGroup", "DeleteGroup", new { GroupID = group });
            Assert.Empty(Call("DtGroup", "GetGroupList", new { }));
            Assert.Empty(Call("DtGroup", "GetGroupDetail", new { GroupID = group }));
        }
    }
}
