/*
 * Exercises the CMS module end to end through Api.Call, with each test working in its own randomly
 * generated school ID. Raw returns the whole answer so that refusals can be checked, while Cms
 * asserts ResultCode 0 and unwraps Data.Datas. SaveModel and SaveStep build the shared fixtures: a
 * three-item model and nodes of the step tree. Some tests seed tables directly with Api.Sql, then
 * read the rows back through the API. The later tests chain models, steps, rooms, classes and
 * students.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 课件：CMS.CwModel 模型与标签、CMS.CwCloud 阶梯树与课件包、CMS.CmsClass 班级与学生、CMS.CmsManage 统计、CMS.TablePages 页面树
    /// </summary>
    public class CmsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh school and its
        /// counts and numbering start from nothing.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        private JObject Raw(string action, string behavior, object parameters, string schoolID = null)
        {
            // The explicit schoolID lets a call run as another school, which is how the tests
            // check that data stays scoped to the school that saved it.
            return Api.Call("ModuleAPI", "CMS." + action, schoolID ?? school, behavior, parameters);
        }

        private JToken Cms(string action, string behavior, object parameters, string schoolID = null)
        {
            // On failure the message carries the full answer, so the server's error text shows in
            // the test output.
            var answer = Raw(action, behavior, parameters, schoolID);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// 三步的模型：第一步（封面）、Step A、Step B
        /// </summary>
        private string SaveModel(string type = "h5", string label = "")
        {
            // SaveModelOne returns the new model ID as Datas, and its cover image becomes the
            // first item, which has an empty title.
            string model = (string)Cms("CwModel", "SaveModelOne", new { SaveData = new { CwTitle = "Animals", CwType = type, Label = label, FstImgUrl = "cover.png", PKType = "race" } });
            foreach (var title in new[] { "Step A", "Step B" })
            {
                // Step A gets sort 1 and Step B gets sort 2, so they follow the cover in that
                // order until SortSecDetail moves one.
                Cms("CwModel", "SaveModelSecDetail", new { SaveSecDetail = new { ModeID = model, Title = title, ImgUrl = title + ".png", ImgName = title, sort = title == "Step A" ? 1 : 2 } });
            }
            return model;
        }

        private string SaveStep(string name, string parentID = null)
        {
            return (string)Cms("CwCloud", "SaveStep", new { SaveData = new { ParentID = parentID, FstName = name } });
        }

        private JToken Models(object filter)
        {
            return Cms("CwModel", "GetCwModelList", filter)["CwModelList"];
        }

        [Fact]
        public void A_models_steps_come_back_in_order_after_a_move_and_publishing_filters_the_list()
        {
            // Seeding a 'race' pktype code lets the model's PKType resolve to race.html as
            // PKSceneUrl.
            Api.Sql("insert into MS82_CwCode(TID,CodeType,Code,CodeName,Url,ImgUrl,sort) values(newid(),'pktype','race','赛跑','race.html','race.png',1)");
            string model = SaveModel("ppt");
            var steps = Cms("CwModel", "GetCwModelDtlSec", new { ModelID = model })["Data"]["DetailConetnt"];
            Assert.Equal(new[] { "", "Step A", "Step B" }, steps.Select(s => (string)s["Title"]));

            // steps[1] is Step A. Giving it sort 3 puts it after Step B (sort 2), and the untitled
            // cover stays first.
            Cms("CwModel", "SortSecDetail", new { DetailID = (string)steps[1]["DetailID"], Sort = 3 });
            // Deleting an unknown DetailID still returns ResultCode 0 and leaves the model's items
            // untouched.
            Cms("CwModel", "DeleteSecDetail", new { DetailID = Guid.NewGuid().ToString() });
            steps = Cms("CwModel", "GetCwModelDtlSec", new { ModelID = model })["Data"]["DetailConetnt"];
            Assert.Equal(new[] { "", "Step B", "Step A" }, steps.Select(s => (string)s["Title"]));
            var one = Cms("CwModel", "GetCwModelDtlOne", new { ModelID = model })["Data"];
            // ImgUrl comes from FstImgUrl and PKSceneUrl from the seeded code row, so both fields
            // prove that the join works.
            Assert.Equal(new[] { "cover.png", "race.html" }, new[] { (string)one["ImgUrl"], (string)one["PKSceneUrl"] });

            var listed = Models(new { PageIndex = 1, PageNum = 10, IsMine = "1" }).Single();
            // A model that has not been released reports this conversion status in the list.
            Assert.Equal("待转换", (string)listed["CwStatus"]);
            Assert.Equal("cover.png", (string)listed["ImgUrl"]);
            // ReleaseType "1" lists only released models, and none exist yet.
            Assert.Empty(Models(new { PageIndex = 1, PageNum = 10, ReleaseType = "1" }));
            Cms("CwModel", "ReleaseCwOrNot", new { ModelID = model, IsRelease = 1 });
            // Releasing gives the model an edition number that starts with "RS". Once released,
            // the model no longer appears under ReleaseType "0".
            Assert.StartsWith("RS", (string)Models(new { PageIndex = 1, PageNum = 10, ReleaseType = "1" }).Single()["EditionNo"]);
            Assert.Empty(Models(new { PageIndex = 1, PageNum = 10, ReleaseType = "0" }));
            // A fresh school sees none of this school's models.
            Assert.Empty(Models(new { PageIndex = 1, PageNum = 10 }, Guid.NewGuid().ToString()));
        }

        private JToken Models(object filter, string schoolID)
        {
            return Cms("CwModel", "GetCwModelList", filter, schoolID)["CwModelList"];
        }

        [Fact]
        public void A_duplicate_label_is_refused_and_models_are_filtered_by_label()
        {
            var first = Cms("CwModel", "SaveLabel", new { SaveLabel = new { LabelName = "Grammar", SchoolCode = "C01" } });
            var second = Cms("CwModel", "SaveLabel", new { SaveLabel = new { LabelName = "Words", SchoolCode = "C01" } });
            // Label numbers follow a per-school sequence, so the first two labels in a fresh
            // school are LB000001 and LB000002.
            Assert.Equal(new[] { "LB000001", "LB000002" }, new[] { (string)first["LabelNo"], (string)second["LabelNo"] });

            var duplicate = Raw("CwModel", "SaveLabel", new { SaveLabel = new { LabelName = " Grammar ", SchoolCode = "C01" } });
            // The name is compared after trimming, so " Grammar " counts as a duplicate and the
            // call fails with 400 rather than 0.
            Assert.Equal(400, (int)duplicate["ResultCode"]);

            SaveModel(label: "LB000002");
            // A model can carry several labels as a comma-separated list of label numbers.
            SaveModel(label: "LB000001,LB000002");
            // Only the second model contains LB000001, so exactly one matches that filter.
            Assert.Single(Models(new { PageIndex = 1, PageNum = 10, LabelNo = "LB000001" }));
            // With one row per page, page 2 still reports TotalNum 2, which shows the total counts
            // every match and not just the page.
            Assert.Equal(2, (int)Cms("CwModel", "GetCwModelList", new { PageIndex = 2, PageNum = 1, LabelNo = "LB000002" })["TotalNum"]);
            // Page one of size one yields the later model, whose LabelList resolves both numbers
            // to their names.
            var model = Models(new { PageIndex = 1, PageNum = 1 }).Single();
            var labels = Cms("CwModel", "GetCwModelDtlOne", new { ModelID = (string)model["ModelID"] })["Data"]["LabelList"];
            Assert.Equal(new[] { "Grammar", "Words" }, labels.Select(l => (string)l["LabelName"]));

            var stored = Cms("CwModel", "GetLabelForUpdate", new { })["Data"];
            Cms("CwModel", "DeleteLabel", new { LabelID = (string)stored[0]["TID"] });
            // The first stored label is Grammar, so deleting it leaves only Words in GetLabel.
            Assert.Equal("Words", (string)Cms("CwModel", "GetLabel", new { }).Single()["LabelName"]);
        }

        [Fact]
        public void A_room_takes_the_items_of_its_model_and_a_cms_class_bound_to_it_lists_its_students()
        {
            string model = SaveModel();
            string level = SaveStep("Level 1");
            string unit = SaveStep("Unit 1", level);
            SaveStep("Level 2");
            // Without a ParentID only the top-level steps come back, which are Level 1 and Level 2
            // but not Unit 1.
            Assert.Equal(2, Cms("CwCloud", "GetStepTreeList", new { })["TreeInfo"].Count());
            Assert.Equal("Unit 1", (string)Cms("CwCloud", "GetStepTreeList", new { ParentID = level, ShowLock = "0" })["TreeInfo"].Single()["FstName"]);

            // A room given a CwModelID copies that model's items, and SaveCwRoom returns the new
            // room ID.
            string room = (string)Cms("CwCloud", "SaveCwRoom", new { SaveCwRoom = new { TreeID = unit, Title = "Animals", PannelType = "Common", CwType = "h5", CwModelID = model } });
            Cms("CwCloud", "SaveCwRoomAISec", new { SaveCwRoom = new { TreeID = unit, Title = "Race", PannelType = "AI", CwType = "ai", PKType = "race", TestCode = "T1" } });
            var items = Cms("CwCloud", "GetCwPannelDetail", new { CwID = room })["CwDtlInfo"];
            Assert.Equal(new[] { "", "Step A", "Step B" }, items.Select(i => (string)i["Title"]));
            Assert.Equal(new[] { "cover.png", "Step A.png", "Step B.png" }, items.Select(i => (string)i["ImgUrl"]));
            // The copied items are renumbered 1 to 3 in model order, and RM2 keeps each item's
            // step title.
            Assert.Equal(new[] { 1, 2, 3 }, items.Select(i => (int)i["sort"]));
            Assert.Equal("Step A", (string)items[1]["RM2"]);

            var pannels = Cms("CwCloud", "GetCwPannelList", new { TreeID = unit });
            // GetCwPannelList groups rooms under their PannelType, so the common room and the AI
            // room appear under separate keys.
            Assert.Equal(room, (string)pannels["Common"].Single()["TID"]);
            Assert.Equal("Race", (string)pannels["AI"].Single()["Title"]);
            // Omitting TreeID is refused with 400.
            Assert.Equal(400, (int)Raw("CwCloud", "GetCwPannelList", new { ShowLock = "0" })["ResultCode"]);

            // GetCwTree includes only steps that have rooms, so Level 2 is missing and Level 1 has
            // Unit 1 as its only child.
            var tree = Cms("CmsClass", "GetCwTree", new { }).Single();
            Assert.Equal(level, (string)tree["key"]);
            Assert.Equal(unit, (string)tree["children"].Single()["key"]);

            // The class is bound to the unit through CwRoomID, which supplies ResName and the
            // rooms listed by GetClassRoomBase.
            string cls = (string)Cms("CmsClass", "SaveCmsClass", new { SaveData = new { ClassName = "一班", TeacherName = "王老师", CwRoomID = unit } });
            string other = (string)Cms("CmsClass", "SaveCmsClass", new { SaveData = new { ClassName = "二班" } });
            // Saving the same username twice into cls leaves one student there, while saving it
            // into the other class counts separately.
            foreach (var c in new[] { cls, cls, other })
            {
                Cms("CmsClass", "SaveStudent", new { SaveStudent = new { StudentName = "小红", Username = "xh01", CwClassID = c } });
            }
            var students = Cms("CmsClass", "GetCmsClassStudent", new { CwClassID = cls })["list"];
            Assert.Equal("xh01", (string)students.Single()["Username"]);
            var mine = Cms("CmsClass", "GetCmsClassList", new { })["mine"];
            Assert.Equal(new[] { "1", "1" }, mine.Select(c => (string)c["StudentNum"]));
            Assert.Equal("Unit 1", (string)mine.Single(c => (string)c["CwClassID"] == cls)["ResName"]);
            // The unit holds two rooms, the common Animals room and the AI Race room, so detail
            // has two entries.
            Assert.Equal(2, Cms("CmsClass", "GetClassRoomBase", new { CwClassID = cls })["detail"].Count());

            Cms("CmsClass", "DeleteStudent", new { StudentID = (string)students[0]["StudentID"], CwClassID = cls });
            Assert.Empty(Cms("CmsClass", "GetCmsClassStudent", new { CwClassID = cls })["list"]);
            Assert.Empty(Cms("CmsClass", "GetCmsClassList", new { }, Guid.NewGuid().ToString())["mine"]);
        }

        [Fact]
        public void The_class_tree_is_empty_when_no_room_is_under_a_step_of_the_school()
        {
            string otherStep = (string)Cms("CwCloud", "SaveStep", new { SaveData = new { FstName = "Level 1" } }, Guid.NewGuid().ToString());
            // The room is saved in this school, but its step belongs to another school, so nothing
            // here qualifies for the tree.
            Cms("CwCloud", "SaveCwRoom", new { SaveCwRoom = new { TreeID = otherStep, Title = "A", PannelType = "Common" } });
            Assert.Empty(Cms("CmsClass", "GetCwTree", new { }));
        }

        [Fact]
        public void Rooms_are_sorted_and_locked_and_exam_papers_are_filtered_for_a_step()
        {
            string unit = SaveStep("Unit 1", SaveStep("Level 1"));
            string a = (string)Cms("CwCloud", "SaveCwRoom", new { SaveCwRoom = new { TreeID = unit, Title = "A", PannelType = "Common" } });
            string b = (string)Cms("CwCloud", "SaveCwRoom", new { SaveCwRoom = new { TreeID = unit, Title = "B", PannelType = "Common" } });
            // Giving A sort 2 puts B, which has the lower sort, first in the list.
            Cms("CwCloud", "SortCwRoom", new { CwID = a, Sort = 2 });
            Cms("CwCloud", "LockOrNotCwRoom", new { CwID = b, IsLock = 1 });
            Assert.Equal(new[] { "B", "A" }, Cms("CwCloud", "GetCwPannelList", new { TreeID = unit })["Common"].Select(r => (string)r["Title"]));
            // ShowLock "0" hides locked rooms, so B drops out and only A remains.
            Assert.Equal("A", (string)Cms("CwCloud", "GetCwPannelList", new { TreeID = unit, ShowLock = "0" })["Common"].Single()["Title"]);
            Cms("CwCloud", "DeleteCwRoom", new { CwID = a });
            Assert.Equal("B", (string)Cms("CmsClass", "GetCwRoomList", new { TreeID = unit })["ware"].Single()["Title"]);

            // A unique ten-character prefix keeps these exam codes apart from any other rows that
            // the Condition search might match.
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            Api.Sql(string.Format(@"insert into MS72_ExamPaper(TID,SchoolID,IsDelete,ExamCode,TestName,[Type],Mode,EditionType,IsUse) values(newid(),'{1}',0,'{0}1','Unit test','T1','M1','E1,E2',1)
                insert into MS72_ExamPaper(TID,SchoolID,IsDelete,ExamCode,TestName,[Type],Mode,EditionType,IsUse) values(newid(),'{1}',0,'{0}2','Unit test','T2','M1','E2',1)
                insert into MS72_ExamPaper(TID,SchoolID,IsDelete,ExamCode,TestName,[Type],Mode,EditionType,IsUse) values(newid(),'{1}',0,'{0}3','Unit test','T1','M1','E2',0)", code, school));
            // Only paper 1 matches. Paper 2 has type T2, paper 3 has IsUse 0, and paper 1's
            // 'E1,E2' list contains E2.
            var exams = Cms("CwModel", "GetExamList", new { Condition = code, ExamType = "T1", EditionType = "E2", PageIndex = 1, PageNum = 10 });
            Assert.Equal(code + "1", (string)exams["CwModelList"].Single()["ExamCode"]);
            // Without type filters, the two papers in use still match, and TotalNum counts both
            // even on a one-row page.
            Assert.Equal("2", (string)Cms("CwModel", "GetExamList", new { Condition = code, PageIndex = 2, PageNum = 1 })["TotalNum"]);
        }

        [Fact]
        public void School_activity_is_counted_per_school_in_the_date_range()
        {
            string code = "cms" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The school row makes the school findable by its UserName through the Common filter.
            Api.Sql("insert into MS02_SchoolInfo(TID,IsDelete,UserName,ClientName) values('" + school + "',0,'" + code + "','星桥学校')");
            Cms("CmsClass", "SaveCmsClass", new { SaveData = new { ClassName = "一班" } });
            Cms("CmsClass", "SaveCmsClass", new { SaveData = new { ClassName = "二班" } });
            SaveModel();

            var stats = Cms("CmsManage", "GetSchoolStatistics", new { Common = code, PageIndex = 1, PageNum = 10, OrderBy = "ModelAmount desc" });
            var row = stats["SchoolAH"].Single();
            // The school has two classes and one model.
            Assert.Equal(new[] { 2, 1 }, new[] { (int)row["ClassAmount"], (int)row["ModelAmount"] });
            Assert.Equal("1", (string)stats["TotalNum"]);
            string tomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            // With BeginDate set to tomorrow, the school still appears, but nothing falls in the
            // range, so ClassAmount is 0.
            row = Cms("CmsManage", "GetSchoolStatistics", new { Common = code, BeginDate = tomorrow, PageIndex = 1, PageNum = 10, OrderBy = "1; drop table MS95_CmsClass" })["SchoolAH"].Single();
            Assert.Equal(0, (int)row["ClassAmount"]);
        }

        [Fact]
        public void A_page_lists_its_child_pages()
        {
            string root = Guid.NewGuid().ToString();
            Api.Sql(string.Format(@"insert into CMS_TablePages(TID,SchoolID,IsDelete,PageName,sort) values('{0}','{1}',0,'首页',1)
                insert into CMS_TablePages(TID,SchoolID,IsDelete,PageName,sort,RM2) values(newid(),'{1}',0,'课程',2,'{0}')
                insert into CMS_TablePages(TID,SchoolID,IsDelete,PageName,sort,RM2) values(newid(),'{1}',0,'简介',1,'{0}')", root, school));
            // Children are found through RM2 and ordered by sort, so 简介 (sort 1) comes before 课程
            // (sort 2).
            Assert.Equal(new[] { "简介", "课程" }, Cms("TablePages", "GetPages", new { ParentID = root }).Select(p => (string)p["PageName"]));
            // Without a ParentID only pages with no parent are listed.
            Assert.Equal("首页", (string)Cms("TablePages", "GetPages", new { }).Single()["PageName"]);
        }
    }
}
