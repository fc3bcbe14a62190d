/*
 * Tests call the WxProgram.WxManage and WxProgram.MicSchool behaviours through Api.Call. Each test
 * seeds its own client row, with a fresh id and login code, in the constructor. Wx and Mic assert
 * ResultCode 0 and return Data.Datas; Fails asserts one given code. Wx and Fails pass the school
 * id, while Mic passes an empty one. Tests chain behaviours, saving and then listing or reading
 * details, and some check rows directly through Api.Sql and Api.Scalar.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 微信小程序 WxProgram.WxManage（活动、参与、助力、报名、首页、账号、模板购买）与 WxProgram.MicSchool（微官网）
    /// </summary>
    public class WxProgramTests
    {
        /// <summary>
        /// The client id of this test's school. A new one is made per test instance.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// Used both as the client's UserName and as the MicCode of every save.
        /// </summary>
        private readonly string code = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public WxProgramTests()
        {
            // The seeded client supplies the school name "星桥学校" that lists and the front page
            // report.
            Api.Sql(string.Format("insert into Fenvobex_Client(ClientId,UserName,ClientName) values('{0}','{1}','星桥学校')", school, code));
        }

        private static JObject Call(string action, string behavior, object parameters, string schoolID)
        {
            // Behaviours are addressed as "WxProgram." plus the action under ModuleAPI.
            return Api.Call("ModuleAPI", "WxProgram." + action, schoolID, behavior, parameters);
        }

        private JToken Wx(string behavior, object parameters)
        {
            var answer = Call("WxManage", behavior, parameters, school);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        private JToken Mic(string behavior, object parameters)
        {
            var answer = Call("MicSchool", behavior, parameters, "");
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// Always sends this test's school id, then checks only ResultCode.
        /// </summary>
        private void Fails(int code, string action, string behavior, object parameters)
        {
            var answer = Call(action, behavior, parameters, school);
            Assert.True(code == (int)answer["ResultCode"], answer.ToString());
        }

        private string SaveAct(int beginDays, int endDays)
        {
            // Dates are offsets in days from today. Two images and one text block are sent, and
            // the call returns the new activity's id.
            return (string)Wx("SaveActInfo", new { SaveData = new { ActName = "春季开放日", ActTitle = "欢迎", MicCode = code,
                BeginDate = DateTime.Now.AddDays(beginDays).ToString("yyyy-MM-dd"), EndDate = DateTime.Now.AddDays(endDays).ToString("yyyy-MM-dd"),
                ImgUrl = new[] { "a.jpg", "b.jpg" }, ListContent = new[] { new { Content = "第一段", CType = "text", sort = 1 } } } });
        }

        private string SaveCardAct(int isTemp)
        {
            // IsTemp 1 saves a template. The second card starts locked, and UnLockNum 2 means two
            // helps open it.
            return (string)Wx("SaveCardActInfo", new { SaveCardData = new { ActName = "集卡", MicCode = code, UnLockNum = 2, IsTemp = isTemp,
                ListCard = new[] { new { Title = "封面", sort = 1, IsLock = "false" }, new { Title = "奖品", sort = 2, IsLock = "True" } } } });
        }

        [Fact]
        public void A_common_activity_is_listed_opened_joined_liked_signed_up_and_reported()
        {
            // Started yesterday and ends in 30 days, so it counts as running once released.
            string act = SaveAct(-1, 30);
            // "开放" matches part of the name "春季开放日".
            Assert.Equal("1", (string)Wx("GetActivityList", new { MicCode = code, PageIndex = 1, PageNum = 10, Condition = "开放" })["rcount"]);
            var detail = Wx("GetActivityDetail", new { ActivityID = act });
            // dt1 holds one row per saved image.
            Assert.Equal(2, detail["dt1"].Count());
            Assert.Equal("第一段", (string)detail["listCard"].Single()["listContent"].Single()["content"]);
            Wx("ReleaseAct", new { ActivityID = act, IsRelease = 1 });
            Assert.Equal("进行中", (string)Wx("GetReleaseActivity", new { MicCode = code }).Single()["ActStatus"]);

            // The first entry has no PersonID. The second, below, belongs to a fan registered by
            // phone.
            string first = (string)Wx("SaveInCLog", new { InCData = new { ActivityID = act, OpenID = "o1", WeName = "甲", MicCode = code, InTitle = "我的作品", UpLoadImgUrl = new[] { "p.jpg" } } });
            string fan = (string)Wx("SaveWxAccount", new { AccountData = new { PersonID = "", PhoneNo = "13900000000", OpenID = "o2", MicCode = code } })["PersonID"];
            Wx("SaveInCLog", new { InCData = new { ActivityID = act, PersonID = fan, OpenID = "o2", WeName = "乙", MicCode = code } });
            // o2 likes the first entry twice and o1 once.
            Wx("SaveLoads", new { LaudData = new { LogID = first, OpenID = "o2", WeName = "乙" } });
            Wx("SaveLoads", new { LaudData = new { LogID = first, OpenID = "o2", WeName = "乙" } });
            Wx("SaveLoads", new { LaudData = new { LogID = first, OpenID = "o1", WeName = "甲" } });
            // A like without an OpenID is refused with 300.
            Fails(300, "WxManage", "SaveLoads", new { LaudData = new { LogID = first } });

            var entries = Wx("GetInActList", new { ActivityID = act, OpenID = "o2", PageIndex = 1, PageNum = 10 });
            Assert.Equal("2", (string)entries["rcount"]);
            var liked = entries["dt"].Single(e => (string)e["tid"] == first);
            // Seen as o2: lnum 2, islaud 1 because o2 liked it, isMy 0 because the entry is o1's,
            // plus the school name and the single image.
            Assert.Equal(new[] { "2", "1", "0", "星桥学校", "p.jpg" }, new[] { (string)liked["lnum"], (string)liked["islaud"], (string)liked["isMy"], (string)liked["schoolname"], (string)liked["listImgs"].Single() });
            Assert.Equal(3, Wx("GetInActDetail", new { LogID = first, OpenID = "o1" })["lstLaudName"].Count());

            Wx("SaveWxConsultInfo", new { WxConsultData = new { ActivityID = act, OpenID = "o2", PersonName = "王小明", PhoneNo = "13900000000", Birthday = "2015-05-01" } });
            // Condition "-1" lists every activity. This school has one, with 2 entries and 1
            // consultation.
            var report = Wx("GetInActReport", new { PageIndex = 1, PageNum = 10, Condition = "-1" });
            Assert.Equal(new[] { 2, 1 }, new[] { (int)report["dt"].Single()["InNum"], (int)report["dt"].Single()["ConsultNum"] });
            // "1390" matches the start of the consult phone number 13900000000, which leads to the
            // fan's entry by 乙.
            var signUps = Wx("GetInActReportDetail", new { ActivityID = act, Condition = "1390" });
            Assert.Equal("乙", (string)signUps["dt"].Single()["WeName"]);

            Wx("DeleteInCLog", new { LogID = first });
            // After the deletion one entry remains.
            Assert.Equal("1", (string)Wx("GetInActList", new { ActivityID = act, PageIndex = 1, PageNum = 10 })["rcount"]);
        }

        [Fact]
        public void Entries_are_refused_before_the_start_and_after_the_end()
        {
            // Starts in 2 days, so the entry is refused as not yet begun.
            var early = Call("WxManage", "SaveInCLog", new { InCData = new { ActivityID = SaveAct(2, 30), OpenID = "o1" } }, school);
            Assert.Equal("活动尚未开始", (string)early["Message"]);
            // Ended 2 days ago, which gives ResultCode 205.
            var late = Call("WxManage", "SaveInCLog", new { InCData = new { ActivityID = SaveAct(-30, -2), OpenID = "o1" } }, school);
            Assert.Equal(205, (int)late["ResultCode"]);
            Assert.Equal("活动已经结束", (string)late["Message"]);
        }

        [Fact]
        public void A_card_unlocks_once_its_help_count_is_reached_and_each_friend_helps_once()
        {
            string act = SaveCardAct(0);
            string help = (string)Wx("ReleaseCardHelp", new { PersonID = "person-1", ActivityID = act });
            // Releasing help again for the same person and activity returns the same help id.
            Assert.Equal(help, (string)Wx("ReleaseCardHelp", new { PersonID = "person-1", ActivityID = act }));
            // Reads the prize card's lock flag, which was saved as "True" and is read back as
            // "true".
            Func<string> prizeLock = () => (string)Wx("GetReleaseActDetail", new { ActivityID = act, PageIndex = 1, PageNum = 10 })["listCard"].Single(c => (string)c["title"] == "奖品")["islock"];
            Assert.Equal("true", prizeLock());

            Wx("HelpCard", new { InHelpData = new { HelpID = help, PersonID = "f1", WeName = "朋友一" } });
            // The same friend helping twice is refused with 202, and one help alone does not reach
            // UnLockNum 2.
            Fails(202, "WxManage", "HelpCard", new { InHelpData = new { HelpID = help, PersonID = "f1" } });
            Assert.Equal("true", prizeLock());
            Wx("HelpCard", new { InHelpData = new { HelpID = help, PersonID = "f2", WeName = "朋友二" } });
            // The second distinct friend reaches 2, and the prize card unlocks.
            Assert.Equal("false", prizeLock());

            var board = Wx("GetActHelpList", new { PersonID = "person-1", ActivityID = act });
            // Helpers are listed in the order they helped. MinuNum is 0 once the count is reached.
            Assert.Equal(new[] { "朋友一", "朋友二" }, board["list"].Select(h => (string)h["wename"]));
            Assert.Equal(0, (int)board["MinuNum"]);
        }

        [Fact]
        public void A_template_is_bought_only_when_priced_and_covered_by_the_balance_then_copied()
        {
            string temp = SaveCardAct(1);
            // A template whose product has no price cannot be bought: 204.
            Fails(204, "WxManage", "BuyActTemp", new { TempID = temp });
            // Prices the template's linked product at 100 for 6 months.
            Api.Sql(string.Format("update Colago_Product set ProductPrice=100,ProductDuration=6 where ProductID=(select LinkProductID from MS13_WeChart_Activity where TID='{0}')", temp));
            // With no balance for the school yet, the purchase is refused with 304.
            Fails(304, "WxManage", "BuyActTemp", new { TempID = temp });
            // A recharge of 150 covers the price.
            Api.Sql(string.Format("insert into School_Order(OrderID,ClientID,CreateDate,OrderType,CurrentBalance) values('{0}','{1}','2026-01-01 00:00:00.000','recharge',150)", Guid.NewGuid(), school));

            string right = (string)Wx("BuyActTemp", new { TempID = temp });
            // The right runs 6 months from today.
            Assert.Equal(DateTime.Now.AddMonths(6).ToString("yyyy-MM-dd"), Convert.ToDateTime(Api.Scalar(string.Format("select EndDate from MS19_SchoolActivityRight where TID='{0}'", right))).ToString("yyyy-MM-dd"));
            // The purchase is recorded on a non-recharge order with 150 − 100 = 50 left.
            Assert.Equal(50m, Convert.ToDecimal(Api.Scalar(string.Format("select CurrentBalance from School_Order where ClientID='{0}' and OrderType<>'recharge'", school))));
            Assert.NotEmpty((string)Wx("GetActivityTemp", new { MicCode = code }).Single(t => (string)t["TID"] == temp)["RightEndDate"]);
            // A second purchase is refused with 304.
            Fails(304, "WxManage", "BuyActTemp", new { TempID = temp });

            // Copying the bought template keeps its cards in their saved order.
            string copy = (string)Wx("SaveActByTemp", new { TempID = temp, MicCode = code });
            var cards = Wx("GetActivityDetail", new { ActivityID = copy })["listCard"];
            Assert.Equal(new[] { "封面", "奖品" }, cards.Select(c => (string)c["title"]));
        }

        [Fact]
        public void The_front_page_is_made_from_the_model_and_shows_its_banners_and_videos()
        {
            // On a fresh code the first read creates the page and returns its id.
            string page = (string)Wx("GetFrontPageDetail", new { MicCode = code })["TID"];
            Wx("SaveFrontBanner", new { FrontData = new { WePageID = page, BannerTitle = "招生", BannerImgUrl = "b.jpg", IsLink = 0 } });
            // The video shown as "intro.mp4" is the last URL segment with the hyphen part before
            // the extension removed.
            string video = (string)Wx("SaveFrontVideo", new { FrontData = new { WePageID = page, Title = "介绍", VideoUrl = "http://x/v/intro-20260101.mp4" } });

            var front = Wx("GetFrontPageDetail", new { MicCode = code });
            Assert.Equal(new[] { page, "星桥学校", "招生", "intro.mp4" }, new[] { (string)front["TID"], (string)front["ClientName"], (string)front["listBanner"].Single()["bannertitle"], (string)front["listVideo"].Single()["videoname"] });
            // Deleting the video leaves the banner in place.
            Wx("DeleteFrontVideo", new { TID = video });
            Assert.Empty(Wx("GetFrontPageVideo", new { MicCode = code }));
            Assert.Equal("b.jpg", (string)Wx("GetFrontPageBanner", new { MicCode = code }).Single()["BannerImgUrl"]);
        }

        [Fact]
        public void A_front_video_whose_file_name_has_no_hyphen_keeps_that_name()
        {
            string page = (string)Wx("GetFrontPageDetail", new { MicCode = code })["TID"];
            // With no hyphen in the name, the name is kept whole.
            Wx("SaveFrontVideo", new { FrontData = new { WePageID = page, Title = "开学", VideoUrl = "http://x/v/open.mp4" } });

            Assert.Equal("open.mp4", (string)Wx("GetFrontPageVideo", new { MicCode = code }).Single()["VideoName"]);
        }

        [Fact]
        public void A_phone_registers_one_fan_and_a_staff_login_binds_with_its_password()
        {
            string person = (string)Wx("SaveWxAccount", new { AccountData = new { PersonID = "", PhoneNo = "13800000001", OpenID = "o9", WeName = "丙", MicCode = code } })["PersonID"];
            // The same phone without a PersonID returns the existing person, so one phone makes
            // one fan.
            Assert.Equal(person, (string)Wx("SaveWxAccount", new { AccountData = new { PhoneNo = "13800000001", MicCode = code } })["PersonID"]);
            Assert.Equal("1", (string)Wx("GetWeChatPersonList", new { MicCode = code, PageIndex = 1, PageNum = 10, Condition = "1380" })["rcount"]);

            string login = "t" + code;
            // A staff row with password "Pw1". The bind below succeeds with "pw1".
            Api.Sql(string.Format("insert into MS07_CMSPersonInfo(TID,SchoolID,IsDelete,LoginName,Password,RealName) values('{0}','{1}',0,'{2}','Pw1','李老师')", Guid.NewGuid(), school, login));
            // A wrong password or an unknown login is refused with 300.
            Fails(300, "WxManage", "BindAccount", new { BindData = new { Username = login, Password = "bad", OpenID = "o9" } });
            Fails(300, "WxManage", "BindAccount", new { BindData = new { Username = "nobody", Password = "x", OpenID = "o9" } });
            string bound = (string)Wx("BindAccount", new { BindData = new { Username = login, Password = "pw1", OpenID = "o9" } });

            // Binding does not add a second row for openid o9.
            Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from MS10_WeChart_Person where IsDelete=0 and OpenID='o9'")));
            // The bound row takes the staff member's real name.
            Assert.Equal("李老师", (string)Api.Scalar(string.Format("select OrgPersonName from MS10_WeChart_Person where TID='{0}' and MicCode='{1}'", bound, code)));
        }

        [Fact]
        public void Accounts_made_from_phone_numbers_get_a_password_each_that_an_update_keeps()
        {
            string first = (string)Wx("SaveWxAccount", new { AccountData = new { PersonID = "", PhoneNo = "13800000011", OpenID = "o11", MicCode = code } })["PersonID"];
            string second = (string)Wx("SaveWxAccount", new { AccountData = new { PersonID = "", PhoneNo = "13800000012", OpenID = "o12", MicCode = code } })["PersonID"];
            Func<string, string> password = id => (string)Api.Scalar(string.Format("select Password from MS10_WeChart_Person where TID='{0}'", id));
            string kept = password(second);

            // Each account made from a phone gets 8 lower-case hex digits as its password, and the
            // two differ.
            Assert.Matches("^[0-9a-f]{8}$", kept);
            Assert.NotEqual(password(first), kept);
            // Updating the phone of an existing PersonID leaves its password unchanged.
            Wx("SaveWxAccount", new { AccountData = new { PersonID = second, PhoneNo = "13800000013", MicCode = code } });
            Assert.Equal(kept, password(second));
        }

        [Fact]
        public void A_micro_site_shows_its_shown_teachers_and_courses_and_its_code_is_reserved()
        {
            // Mic passes no school id, yet the saved site is tied to the client seeded in the
            // constructor, whose UserName equals the code.
            string mic = (string)Mic("SaveMicWeb", new { SaveData = new { MicCode = code, SchoolName = "星桥学校", ContactPerson = "王老师" } });
            // A taken code checked without a MicID gives 205. With the site's own MicID it passes
            // with an empty result.
            Assert.Equal(205, (int)Call("MicSchool", "CheckMicCode", new { MicCode = code }, "")["ResultCode"]);
            Assert.Equal("", (string)Mic("CheckMicCode", new { MicCode = code, MicID = mic }));
            Assert.Equal(school, (string)Api.Scalar(string.Format("select SchoolID from MS15_MicSchoolWeb where TID='{0}'", mic)));

            string t1 = (string)Mic("SaveMicTeacher", new { SaveTeacher = new { MicID = mic, MicCode = code, RealName = "张老师" } });
            Mic("SaveMicTeacher", new { SaveTeacher = new { MicID = mic, MicCode = code, RealName = "赵老师" } });
            string course = (string)Mic("SaveMicCourse", new { SaveCourse = new { MicID = mic, MicCode = code, CourseName = "美术", VideoUrl = "http://x/art-123.mp4" } });
            Mic("SaveMicStudent", new { SaveStudent = new { MicID = mic, MicCode = code, StyleTitle = "画展" } });
            // A teacher saved without a MicID is refused with 205.
            Assert.Equal(205, (int)Call("MicSchool", "SaveMicTeacher", new { SaveTeacher = new { MicCode = code, RealName = "无站" } }, "")["ResultCode"]);

            var site = Mic("GetMicSchoolInfo", new { MicCode = code });
            // t1 to t4 hold the site, its shown teachers, its shown courses with video names
            // trimmed like "art-123.mp4" to "art.mp4", and its student showcase.
            Assert.Equal(new[] { "星桥学校", "2", "art.mp4", "画展" }, new[] { (string)site["t1"].Single()["SchoolName"], site["t2"].Count().ToString(), (string)site["t3"].Single()["VideoName"], (string)site["t4"].Single()["StyleTitle"] });

            // Hiding a teacher or setting a course status to "0" removes it from the site view.
            Mic("ActShowMicTeacher", new { SaveTeacher = new { TID = t1, MicID = mic, MicCode = code, IsShow = "0" } });
            Mic("ActShowMicCourse", new { SaveCourse = new { TID = course, CourseStatus = "0" } });
            site = Mic("GetMicSchoolInfo", new { MicCode = code });
            Assert.Equal("赵老师", (string)site["t2"].Single()["RealName"]);
            Assert.Empty(site["t3"]);
            // The teacher list still counts both teachers, the hidden one included.
            Assert.Equal("2", (string)Mic("GetMicTeacherList", new { MicCode = code, PageIndex = 1, PageNum = 10 })["count"]);
            // The site list is searched by the code and reports the client's UserName.
            Assert.Equal(code, (string)Mic("GetMicWebList", new { PageIndex = 1, PageNum = 10, Condition = code })["data"].Single()["UserName"]);
        }
    }
}
