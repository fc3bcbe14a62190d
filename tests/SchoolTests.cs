/*
 * Drives the Page.School behaviours of SystemAPI from end to end. Each test creates schools or
 * staff through the service, then checks the results in three ways: through the service's own read
 * behaviours, through Login.CheckLogin, and through direct SQL counts on the tables the service
 * writes. Every school call goes through School, which sends this instance's platform value and
 * fails the test on any non-zero ResultCode, so the helpers only return data from successful
 * calls. xUnit builds a new instance for every test, so each test gets its own platform value, and
 * its list assertions expect to see only what that test created.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 学校管理 Page.School：新建学校（含初始数据）、学校列表与状态、教职工账户
    /// </summary>
    public class SchoolTests
    {
        /// <summary>
        /// A fresh Guid per test instance, sent as the platform argument of every School call.
        /// </summary>
        private readonly string platform = Guid.NewGuid().ToString();

        /// <summary>
        /// Sends one behaviour to Page.School and asserts ResultCode 0, using the whole answer as
        /// the failure message so a rejected call shows the service's reply. It returns Data.Datas,
        /// whose shape depends on the behaviour: an id string, an object with Num and List, or an
        /// array of rows.
        /// </summary>
        private JToken School(string behavior, object parameters)
        {
            var answer = Api.Call("SystemAPI", "Page.School", platform, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// Yields an 11-character name, "s" plus the first 10 of the 32 hex digits of a Guid, so
        /// login names and school codes are unlikely to clash across tests or runs.
        /// </summary>
        private static string NewName()
        {
            return "s" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Creates a school when tid is null and edits the school with that TID otherwise. The code
        /// becomes the login UserName, the password is always "pw", and rights is a comma-separated
        /// list such as "R1,R2", or empty. Returns the school id the service hands back.
        /// </summary>
        private string SaveSchool(string code, string rights, string tid = null, string name = "星桥学校")
        {
            return (string)School("SaveInfo", new { SaveData = new { TID = tid, UserName = code, Password = "pw", ClientName = name, ContactsName = "王老师", ContactsPhone = "13700000000", ClientRights = rights } });
        }

        /// <summary>
        /// Creates a staff account under this test's platform and returns its id; later edits of
        /// that account go through SavePersonInfo with a TID.
        /// </summary>
        private string SavePerson(string loginName, string password)
        {
            return (string)School("SavePersonInfo", new { SavePersonData = new { LoginName = loginName, Password = password, RealName = "李老师", EntryDate = "2024-03-01" } });
        }

        /// <summary>
        /// Calls Login.CheckLogin through the overload that takes no platform value. The tests read
        /// its ResultCode, expecting 0 when the login is accepted, 100 for a wrong password and 101
        /// for a disabled account.
        /// </summary>
        private static JObject CheckLogin(string userName, string password)
        {
            return Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = userName, Password = password } });
        }

        /// <summary>
        /// Fills every {0} in sql with id via string.Format and converts the scalar to long, so
        /// count(*) and sum(...) results compare the same way whatever numeric type the database
        /// returns.
        /// </summary>
        private static long Count(string sql, string id)
        {
            return Convert.ToInt64(Api.Scalar(string.Format(sql, id)));
        }

        /// <summary>
        /// The list result is an object with Num, the total as a string, and List, the rows of the
        /// requested page.
        /// </summary>
        private JObject SchoolList(object filter)
        {
            return (JObject)School("GetSchoolList", filter);
        }

        [Fact]
        public void A_created_school_is_listed_and_read_back_with_its_rights_and_its_accounts_have_its_password()
        {
            string code = NewName();
            // Two rights should give two authorityInfo rows below; the rows are sorted before
            // comparing because the order the service returns them in is not asserted.
            string id = SaveSchool(code, "R1,R2");

            var list = SchoolList(new { PageIndex = 1, PageNum = 10 });
            // Expects this school to be the only one under this test's platform value.
            Assert.Equal("1", (string)list["Num"]);
            Assert.Equal(id, (string)list["List"].Single()["TID"]);
            var school = School("GetSchoolByID", new { SchoolID = id });
            Assert.Equal(code, (string)school["baseInfo"].Single()["UserName"]);
            Assert.Equal("on", (string)school["baseInfo"].Single()["SchoolStatus"]);
            Assert.Equal(new[] { "R1", "R2" }, school["authorityInfo"].Select(r => (string)r["RID"]).OrderBy(r => r));

            var login = CheckLogin(code, "pw");
            Assert.True(0 == (int)login["ResultCode"], login.ToString());
            Assert.Equal(id, (string)login["Data"]["SchoolID"]);
            // Any password other than the school's is refused with code 100.
            Assert.Equal(100, (int)CheckLogin(code, "123456")["ResultCode"]);
            // 18 is the 3 staff accounts plus the 15 demo students that creation seeds (see the
            // next test), all of which must carry the school's password "pw".
            Assert.Equal(18, Count(@"select (select count(*) from Fenvobex_ContactPerson where ClientId='{0}' and Password='pw')
                + (select count(*) from Fenvobex_Student where ClientId='{0}' and Password='pw')", id));
        }

        [Fact]
        public void Creating_a_school_seeds_its_own_types_courses_staff_and_demo_students()
        {
            // Each count below is filtered by the new school's id, so rows seeded for other
            // schools do not affect it.
            string id = SaveSchool(NewName(), "R1");

            // Sums TypeID instead of counting rows, so the assertion pins which type ids are
            // present, not only how many; deleted rows are excluded.
            Assert.Equal(15, Count("select sum(TypeID) from MS45_SchoolCostType where SchoolID='{0}' and IsDelete=0", id));
            Assert.Equal(5, Count("select count(*) from MS37_SchoolStage where SchoolID='{0}'", id));
            Assert.Equal(12, Count("select count(*) from School_Course where SchoolId='{0}' and TypeID is not null", id));
            Assert.Equal(16, Count("select count(*) from tb_SundryFees where SchoolID='{0}'", id));
            Assert.Equal(15, Count("select count(*) from Fenvobex_Student where ClientId='{0}'", id));
            // Counts class memberships only in the school's common classes, and only where the
            // membership's own SchoolID also matches.
            Assert.Equal(12, Count(@"select count(*) from School_Class_Student s join School_Class_Profile c on c.Class_ID=s.Class_ID
                where c.School_ID='{0}' and c.IsCommon=1 and s.SchoolID='{0}'", id));
            Assert.Equal(3, Count("select count(*) from SMS07_PersonOrg where SchoolID='{0}' and OrgID is not null", id));
            // The school starts with 3 staff accounts, and the next query expects exactly 1 of
            // them to hold a position of this school that has rights attached.
            Assert.Equal(3, Count(@"select count(*) from Fenvobex_ContactPerson p where p.ClientId='{0}'", id));
            Assert.Equal(1, Count(@"select count(*) from Fenvobex_ContactPerson p join School_Position o on o.PositionID=p.PositionID and o.SchoolID='{0}'
                join School_Position_Right r on r.PositionID=o.PositionID where p.ClientId='{0}'", id));
            Assert.Equal(4, Count("select count(*) from MS11_ScoreSet where SchoolID='{0}'", id));
            // The client row that mirrors the school must exist and be active.
            Assert.Equal(1, Count("select count(*) from Fenvobex_Client where ClientId='{0}' and ClientStatus='on'", id));
        }

        [Fact]
        public void Editing_a_school_returns_its_id_and_replaces_its_name_and_rights()
        {
            string code = NewName();
            string id = SaveSchool(code, "R1,R2");

            // Sends the id in upper case. The edit must still match the TID regardless of case and
            // return the id in its original form, and rights "R3" must replace R1 and R2 rather
            // than be added to them.
            Assert.Equal(id, SaveSchool(code, "R3", id.ToUpper(), "星桥学校二部"));

            var school = School("GetSchoolByID", new { SchoolID = id });
            Assert.Equal("星桥学校二部", (string)school["baseInfo"].Single()["ClientName"]);
            Assert.Equal("R3", (string)school["authorityInfo"].Single()["RID"]);
            // The new name must also reach the Fenvobex_Client row. The school row count staying
            // at 1 shows that the edit did not insert a second school.
            Assert.Equal("星桥学校二部", (string)Api.Scalar(string.Format("select ClientName from Fenvobex_Client where ClientId='{0}'", id)));
            Assert.Equal(1, Count("select count(*) from MS02_SchoolInfo where TID='{0}'", id));
        }

        [Fact]
        public void Editing_keeps_a_schools_whitelist_and_a_disabled_staff_account_disabled()
        {
            string code = NewName(), name = NewName();
            string id = SaveSchool(code, "R1");
            // The whitelist flag is set before the edit, and the edit's SaveData carries no
            // whitelist field, so the IsWhite filter below finds the school only if the edit kept
            // the flag.
            School("ChangeIsWhite", new { SchoolID = id, IsWhite = "1" });
            SaveSchool(code, "R1", id, "星桥学校二部");
            string person = SavePerson(name, "abc");
            School("ChangePersonStatus", new { PersonID = person, AccountStatus = "off" });
            // This edit sends neither AccountStatus nor Password, so the login below must still be
            // refused as disabled (101) rather than accepted.
            School("SavePersonInfo", new { SavePersonData = new { TID = person, LoginName = name, RealName = "李明" } });

            Assert.Equal(id, (string)SchoolList(new { PageIndex = 1, PageNum = 10, IsWhite = "1" })["List"].Single()["TID"]);
            Assert.Equal(101, (int)CheckLogin(name, "abc")["ResultCode"]);
        }

        [Fact]
        public void The_school_list_filters_by_status_whitelist_and_name_and_pages()
        {
            // Both schools have no rights. a is given status "con" and b the whitelist flag, so
            // each filter below should single out one of them.
            string a = SaveSchool(NewName(), "", name: "东城校区"), b = SaveSchool(NewName(), "", name: "西城校区");
            School("ChangeSchoolStatus", new { SchoolID = a, SchoolStatus = "con" });
            School("ChangeIsWhite", new { SchoolID = b, IsWhite = "1" });

            Assert.Equal(a, (string)SchoolList(new { PageIndex = 1, PageNum = 10, SchoolStatus = "con" })["List"].Single()["TID"]);
            // The status change must also be written to the client row.
            Assert.Equal("con", (string)Api.Scalar(string.Format("select ClientStatus from Fenvobex_Client where ClientId='{0}'", a)));
            Assert.Equal(b, (string)SchoolList(new { PageIndex = 1, PageNum = 10, IsWhite = "1" })["List"].Single()["TID"]);
            // Condition matches part of the school name.
            Assert.Equal(b, (string)SchoolList(new { PageIndex = 1, PageNum = 10, Condition = "西城" })["List"].Single()["TID"]);
            // "-1" for both filters lists every status and every whitelist value. With one row per
            // page, Num "2" counts both schools, and page 2 holding a means b sorts before it.
            var second = SchoolList(new { PageIndex = 2, PageNum = 1, SchoolStatus = "-1", IsWhite = "-1" });
            Assert.Equal("2", (string)second["Num"]);
            Assert.Equal(a, (string)second["List"].Single()["TID"]);
        }

        [Fact]
        public void The_proposed_school_code_follows_the_highest_C_code()
        {
            // These rows are written straight into MS02_SchoolInfo without any platform value,
            // with codes of the form C plus four digits.
            Api.Sql("insert into MS02_SchoolInfo(TID,IsDelete,UserName) values('" + Guid.NewGuid() + "',0,'C0007')");
            Api.Sql("insert into MS02_SchoolInfo(TID,IsDelete,UserName) values('" + Guid.NewGuid() + "',0,'C0012')");

            // The proposed code is the highest numeric part plus one, kept at four digits: 12 + 1
            // gives "C0013".
            Assert.Equal("C0013", (string)School("GetSchoolCode", new { }));
        }

        [Fact]
        public void CheckUserName_reports_staff_and_school_login_names_as_taken()
        {
            string staff = NewName(), code = NewName();
            SavePerson(staff, "abc");
            SaveSchool(code, "");

            // The staff name is sent in upper case, so the check must ignore case; the result
            // comes back as the string "true" or "false".
            Assert.Equal("true", (string)School("CheckUserName", new { LoginName = staff.ToUpper() }));
            // Creating a school also makes a login name of its code followed by "sy001", which
            // must count as taken.
            Assert.Equal("true", (string)School("CheckUserName", new { LoginName = code + "sy001" }));
            Assert.Equal("false", (string)School("CheckUserName", new { LoginName = NewName() }));
        }

        [Fact]
        public void A_staff_account_is_created_edited_and_disabled_within_the_school()
        {
            string name = NewName();
            string id = SavePerson(name, "abc");
            // Editing with the TID returns the same id; the fields sent here replace the real name
            // and add a mobile number.
            Assert.Equal(id, (string)School("SavePersonInfo", new { SavePersonData = new { TID = id, LoginName = name, RealName = "李明", Mobile = "13900000000" } }));
            School("ChangePersonStatus", new { PersonID = id, AccountStatus = "off" });

            var person = School("GetPersonByID", new { PersonID = id }).Single();
            Assert.Equal("李明", (string)person["RealName"]);
            Assert.Equal("13900000000", (string)person["Mobile"]);
            // Filters by status and by the new real name. Num "1" and the row's status show the
            // disable took effect, and the count of "0" for "on" shows there is no other active
            // staff member under this platform.
            var off = (JObject)School("GetPersonList", new { PageIndex = 1, PageNum = 10, AccountStatus = "off", Condition = "李明" });
            Assert.Equal("1", (string)off["Num"]);
            Assert.Equal("off", (string)off["List"].Single()["AccountStatus"]);
            Assert.Equal("0", (string)School("GetPersonList", new { PageIndex = 1, PageNum = 10, AccountStatus = "on" })["Num"]);
            Assert.Equal(101, (int)CheckLogin(name, "abc")["ResultCode"]);
        }

        [Fact]
        public void ChangePassword_changes_the_password_that_login_accepts()
        {
            string name = NewName();
            string id = SavePerson(name, "old1");

            // Only the new password is sent; afterwards the old password must be refused (100) and
            // the new one accepted (0).
            School("ChangePassword", new { PersonID = id, Password = "new2" });

            Assert.Equal(100, (int)CheckLogin(name, "old1")["ResultCode"]);
            Assert.Equal(0, (int)CheckLogin(name, "new2")["ResultCode"]);
        }

        [Fact]
        public void The_form_lists_positions_rights_and_the_schools_active_staff_as_salespeople()
        {
            // The same random name serves as the position's PositionName and as the right's RID,
            // so each inserted row can be picked out. Contains is used because these lists also
            // return rows that do not belong to this test.
            string position = Guid.NewGuid().ToString(), right = NewName();
            Api.Sql("insert into MS08_Position(TID,IsDelete,PositionName) values('" + position + "',0,'" + right + "')");
            Api.Sql("insert into Fenvobex_Rights(RID,RightName) values('" + right + "','班级管理')");
            string staff = SavePerson(NewName(), "abc");

            Assert.Contains(School("GetPoison", new { }), r => (string)r["PositionID"] == position && (string)r["PositionName"] == right);
            Assert.Contains(School("GetRigths", new { }), r => (string)r["RID"] == right && (string)r["RightName"] == "班级管理");
            // Single: the only active staff member under this platform is the one just saved, and
            // the BussinessMan field carries its id.
            Assert.Equal(staff, (string)School("GetBussinessMan", new { }).Single()["BussinessMan"]);
        }
    }
}
