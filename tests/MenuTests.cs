/*
 * Exercises the menu, department, grant and home page behaviours of Page.MenuManage, plus
 * Menu.GetMenu for navigation. Menu wraps Api.Call with the instance's school and person, fails
 * the test on a nonzero ResultCode, and returns Data.Datas. Saved menus and departments are found
 * back by name through SQL, with a per-instance tag appended so only this test's rows match.
 * JoinOrg links the instance's person to a department directly in SMS07_PersonOrg, which is how
 * department grants and school initialisation reach that person.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 系统菜单 Page.MenuManage 与导航菜单 Menu.GetMenu
    /// </summary>
    public class MenuTests
    {
        private readonly string school = Guid.NewGuid().ToString();
        private readonly string person = Guid.NewGuid().ToString();
        /// <summary>
        /// The tag is 8 hex characters appended to every menu and department name, which keeps name
        /// lookups from matching rows of other tests.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        private JToken Menu(string behavior, object parameters, string schoolID = null)
        {
            // A null schoolID falls back to the instance's school. The assertion message carries
            // the whole reply so a failure shows the server's answer.
            var answer = Api.Call("SystemAPI", "Page.MenuManage", new { SchoolID = schoolID ?? school, PersonID = person, Behavior = behavior, Parameters = parameters });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// 建一个菜单组和其下的两个菜单，返回 (组, 菜单1, 菜单2) 的 TID
        /// </summary>
        private string[] AddMenus()
        {
            // The group is saved and looked up first because its two children need its TID as
            // ParentID.
            Menu("SaveMenu", new { SaveData = new[] { new { MenuName = "组" + tag, Level = 1, sort = 1, MenuUrl = "", ParentID = "" } } });
            string group = FindMenu("组" + tag);
            Menu("SaveMenu", new { SaveData = new[] {
                new { MenuName = "甲" + tag, Level = 2, sort = 2, MenuUrl = "a.html", ParentID = group },
                new { MenuName = "乙" + tag, Level = 2, sort = 3, MenuUrl = "b.html", ParentID = group } } });
            // The returned order is fixed: index 0 is the group, 1 is 甲 and 2 is 乙.
            return new[] { group, FindMenu("甲" + tag), FindMenu("乙" + tag) };
        }

        private string FindMenu(string name)
        {
            // The lookup filters on IsDelete=0, so a deleted menu is not found by name.
            return (string)Api.Scalar("select TID from SMS01_SystemMenu where IsDelete=0 and MenuName='" + name + "'");
        }

        private string AddOrg(string name, string parentID)
        {
            // The tests pass "-1" as parentID for a top-level department.
            Menu("SaveOrg", new { SaveOrg = new[] { new { OrgName = name + tag, ParentID = parentID, Sort = 1 } } });
            return (string)Api.Scalar("select TID from SMS05_Organization where IsDelete=0 and OrgName='" + name + tag + "'");
        }

        private void JoinOrg(string orgID)
        {
            Api.Sql(string.Format("insert into SMS07_PersonOrg(TID,SchoolID,IsDelete,OrgID,PersonID) values('{0}','{1}',0,'{2}','{3}')", Guid.NewGuid(), school, orgID, person));
        }

        [Fact]
        public void Saved_menus_come_back_as_a_tree_and_an_edit_or_delete_shows_there()
        {
            string[] ids = AddMenus();
            // Saving with an existing TID edits 乙 into 丙. It is sent with an empty ParentID, yet
            // the asserts below still find it under the group.
            Menu("SaveMenu", new { SaveData = new[] { new { TID = ids[2], MenuName = "丙" + tag, Level = 2, sort = 3, MenuUrl = "c.html", ParentID = "" } } });
            Menu("DeleteMenu", new { MenuID = ids[1] });

            // The two tree calls use different shapes: GetMenuForTree gives TID and children,
            // while GetMenuForSysTree gives id and nodes.
            var group = Menu("GetMenuForTree", new { }).Single(m => (string)m["TID"] == ids[0]);
            var node = Menu("GetMenuForSysTree", new { }).Single(m => (string)m["id"] == ids[0]);

            Assert.Equal(new[] { "丙" + tag }, group["children"].Select(c => (string)c["MenuName"]));
            Assert.Equal(ids[0], (string)group["children"][0]["ParentID"]);
            Assert.Equal(new[] { ids[2] }, node["nodes"].Select(c => (string)c["id"]));
            Assert.Equal("c.html", (string)Menu("GetMenuDetail", new { MenuID = ids[2] })[0]["MenuUrl"]);
            Assert.Contains(Menu("GetMenuParentNode", new { }), m => (string)m["TID"] == ids[0]);
        }

        [Fact]
        public void Departments_form_a_two_level_tree_under_the_root()
        {
            string top = AddOrg("教学部", "-1");
            string sub = AddOrg("英语组", top);

            var node = Menu("GetOrgForTree", new { }).Single(n => (string)n["id"] == top);
            var detail = Menu("GetOrgDetail", new { OrgID = top })[0];

            Assert.Equal(new[] { sub }, node["nodes"].Select(n => (string)n["id"]));
            // A department saved under "-1" reads back with this fixed ParentID and with Level
            // "2". Its own sub-department is not offered as a parent node.
            Assert.Equal("0EE30540-6857-4458-A274-AB557E9A38EE", (string)detail["ParentID"]);
            Assert.Equal("2", (string)detail["Level"]);
            Assert.DoesNotContain(Menu("GetOrgParentNode", new { }), n => (string)n["OrgID"] == sub);
        }

        [Fact]
        public void Menu_grants_of_a_department_are_replaced_and_give_its_people_their_navigation()
        {
            string[] ids = AddMenus();
            string org = AddOrg("教务", "-1");
            JoinOrg(org);
            Menu("SaveOrgMenu", new { SaveRela = new { OrgID = org, ListMenuID = new[] { ids[1], ids[2] } } });
            // The second grant save replaces the first, so only 甲 stays granted.
            Menu("SaveOrgMenu", new { SaveRela = new { OrgID = org, ListMenuID = new[] { ids[1] } } });

            Assert.Equal(new[] { ids[1] }, Menu("GetOrgMenu", new { OrgID = org }).Select(m => (string)m["MenuID"]));

            // Parent lists the granted menu's group. Children of the group lists only the granted
            // 甲, and a person in no department gets an empty list.
            var parents = Api.Call("MenuAPI", "Menu.GetMenu", new { SchoolID = school, PersonID = person, Behavior = "Parent", Parameters = new { } });
            var children = Api.Call("MenuAPI", "Menu.GetMenu", new { SchoolID = school, PersonID = person, Behavior = "Children", Parameters = new { Code = ids[0] } });
            var stranger = Api.Call("MenuAPI", "Menu.GetMenu", new { SchoolID = school, PersonID = Guid.NewGuid().ToString(), Behavior = "Children", Parameters = new { Code = ids[0] } });

            Assert.Contains(parents["Data"]["Datas"], m => (string)m["TID"] == ids[0]);
            Assert.Equal(new[] { ids[1] }, children["Data"]["Datas"].Select(m => (string)m["TID"]));
            Assert.Empty(stranger["Data"]["Datas"]);
        }

        [Fact]
        public void A_person_picks_menus_among_the_granted_ones()
        {
            string[] ids = AddMenus();
            string org = AddOrg("销售", "-1");
            JoinOrg(org);
            Menu("SaveOrgMenu", new { SaveRela = new { OrgID = org, ListMenuID = new[] { ids[1] } } });
            // The personal pick is replaced as well, leaving only 乙 picked, which was never
            // granted.
            Menu("SavePersonalMenu", new { PersonID = person, MenuID = ids[1] + "," + ids[2] });
            Menu("SavePersonalMenu", new { PersonID = person, MenuID = ids[2] });

            var page = Menu("GetMenuPageList", new { }).Single(g => (string)g["FatherClass"] == "组" + tag)["childClass"];
            var mine = Menu("GetMineMenuList", new { });

            // The group's children come in sort order 甲, 乙. IsCheck marks the personal pick and
            // IsRight marks the department grant, so the two flags differ here.
            Assert.Equal(new[] { "0", "1" }, page.Select(c => (string)c["IsCheck"]));
            Assert.Equal(new[] { "1", "0" }, page.Select(c => (string)c["IsRight"]));
            // The pick of an ungranted 乙 still shows in childTable, with its group in listTable.
            Assert.Equal(new[] { ids[0] }, mine["listTable"].Select(m => (string)m["MenuID"]));
            Assert.Equal(new[] { ids[2] }, mine["childTable"].Select(m => (string)m["MenuID"]));
        }

        [Fact]
        public void The_mini_program_menu_list_is_paged_and_limited_to_the_school_group()
        {
            string[] ids = AddMenus();
            string other = Guid.NewGuid().ToString();
            // Two clients are added with tag-based user names: this test's school and an outside
            // one.
            Api.Sql(string.Format("insert into Fenvobex_Client(ClientId,UserName,ClientName,ClientStatus) values('{0}','G{1}','本校','on')", school, tag));
            Api.Sql(string.Format("insert into Fenvobex_Client(ClientId,UserName,ClientName,ClientStatus) values('{0}','H{1}','外校','on')", other, tag));
            Menu("SavePersonalMenu", new { PersonID = person, MenuID = ids[1] + "," + ids[2] });

            // With one row per page, page 2 of the two picked menus holds only 乙, while TotalCount
            // still reports both.
            var own = Menu("GetMenuMediaList", new { PageIndex = 2, PageNum = 1 });
            var outside = Menu("GetMenuMediaList", new { PageIndex = 1, PageNum = 10 }, other);
            // The outside school sees none of the picks, and this fixed school ID sees both.
            var platform = Menu("GetMenuMediaList", new { PageIndex = 1, PageNum = 10 }, "A7C2E178-FB18-40C8-9E16-E118A6A796BF");

            Assert.Equal("2", (string)own["TotalCount"]);
            Assert.Equal(ids[2], (string)own["listTable"].Single()["MenuID"]);
            Assert.Equal("0", (string)outside["TotalCount"]);
            Assert.Equal("2", (string)platform["TotalCount"]);
        }

        [Fact]
        public void Initialising_a_school_gives_its_people_the_menus_of_their_departments()
        {
            string[] ids = AddMenus();
            string org = AddOrg("校务", "-1");
            JoinOrg(org);
            Menu("SaveOrgMenu", new { SaveRela = new { OrgID = org, ListMenuID = new[] { ids[1], ids[2] } } });

            // After InitSystem the person's own list holds both menus granted to the department,
            // with no personal save made.
            Menu("InitSystem", new { SchoolCode = "C0001" });

            Assert.Equal(new[] { ids[1], ids[2] }, Menu("GetMineMenuList", new { })["childTable"].Select(m => (string)m["MenuID"]));
        }
        [Fact]
        public void The_home_page_mini_apps_hide_school_affairs_on_the_main_page_and_more_for_one_school()
        {
            // The sort values are 1, 2 and 3 in insert order, and the asserted lists follow that
            // order.
            int sort = 1;
            foreach (string name in new[] { "校务表单", "H5活动", "课表" + tag })
            {
                Api.Sql(string.Format("insert into SMS09_MainPage(TID,IsDelete,PageType,PageName,PageUrl,sort) values('{0}',0,'app','{1}','{1}.html',{2})", Guid.NewGuid(), name, sort++));
            }

            // The main page leaves out 校务表单, while this fixed school ID with an empty PageType
            // leaves out H5活动 instead. urlTable starts with the first app shown.
            var main = Menu("GetMainPageOther", new { PageType = "main" });
            var special = Menu("GetMainPageOther", new { PageType = "" }, "b63db738-8b78-4531-9b69-70ee26422975");

            Assert.Equal(new[] { "H5活动", "课表" + tag }, main["Table"].Select(a => (string)a["PageName"]));
            Assert.Equal("H5活动.html", (string)main["urlTable"][0]["PageUrl"]);
            Assert.Equal(new[] { "校务表单", "课表" + tag }, special["Table"].Select(a => (string)a["PageName"]));
        }
        [Fact]
        public void The_mini_program_home_and_account_show_the_data_of_the_persons_school()
        {
            string code = "m" + tag;
            // SaveInfo creates a school and returns its new ID. Its administrator contact is then
            // found by the user name given.
            var created = Api.Call("SystemAPI", "Page.School", school, "SaveInfo", new { SaveData = new { UserName = code, Password = "pw", ClientName = "晨光学校", ContactsName = "赵校长", ContactsPhone = "13711112222", ClientRights = "R1" } });
            string newSchool = (string)created["Data"]["Datas"];
            string admin = (string)Api.Scalar("select ContactPersonId from Fenvobex_ContactPerson where Username='" + code + "'");
            // Each row is school, type and name: a picture and a news item for the new school, and
            // a picture for the test's school that must not show.
            foreach (var row in new[] { new[] { newSchool, "picture", "图一" }, new[] { newSchool, "news", "开学通知" }, new[] { school, "picture", "别校图" } })
            {
                Api.Sql(string.Format("insert into SMS09_MainPage(TID,SchoolID,IsDelete,PageType,PageName,sort) values('{0}','{1}',0,'{2}','{3}',1)", Guid.NewGuid(), row[0], row[1], row[2]));
            }

            var home = Menu("GetResAndNews", new { PersonID = admin });
            var account = Menu("GetAccountResInfo", new { PersonID = admin });

            Assert.Equal("晨光学校", (string)home["schoolName"].Single()["SchoolName"]);
            Assert.Equal(new[] { "图一" }, home["pictures"].Select(p => (string)p["PageName"]));
            Assert.Equal(new[] { "开学通知" }, home["nList"].Select(p => (string)p["PageName"]));
            // cList is expected to hold 12 entries, none of them inserted by this test.
            Assert.Equal(12, home["cList"].Count());
            Assert.Equal("赵校长", (string)account["RealName"]);
            Assert.Equal("13711112222", (string)account["Phone"]);
            // The department 校长 and the campus 总校区 are not inserted by this test, so they come
            // from the school created by SaveInfo.
            Assert.Equal("校长", (string)account["OrgName"]);
            Assert.Equal("总校区", (string)account["collageArea"].Single()["OrganizationName"]);
            // An unknown person gets an empty object, not an error code.
            Assert.Empty((JObject)Menu("GetAccountResInfo", new { PersonID = Guid.NewGuid().ToString() }));
        }
    }
}
