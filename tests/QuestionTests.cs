/*
 * Exercises the question-bank, exam-paper, exam-plan and points behaviors end to end through
 * Api.Call on "ModuleAPI". Each test works inside a random school ID, so counts such as "1" see
 * only rows made by that test. Call is the single funnel: it sends action, school and behavior,
 * fails unless ResultCode is 0, and unwraps Data.Datas. Bank, Paper and Plan only fix the action
 * name. Lookup rows and question modes are seeded straight into tables with Api.Sql and then read
 * back through the API. Steps inside each test depend on their order, for example a question must
 * exist before a paper or plan can take it.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 题库 Question.QuestionBank、试卷 Question.ExamPaper、组卷计划 Question.ExamPlan 与积分 Score.ScoreManage，均限于当前学校
    /// </summary>
    public class QuestionTests
    {
        /// <summary>
        /// xUnit builds a new instance for every Fact, so each test gets its own school GUID and
        /// never sees another test's rows.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// schoolID overrides the per-test school; passing a fresh GUID queries an empty school to
        /// prove results are scoped by school. The assert message carries the whole answer, so a
        /// failing behavior shows its error text.
        /// </summary>
        private JToken Call(string action, string behavior, object parameters, string schoolID = null)
        {
            var answer = Api.Call("ModuleAPI", action, schoolID ?? school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        private JToken Bank(string behavior, object parameters)
        {
            return Call("Question.QuestionBank", behavior, parameters);
        }

        private JToken Paper(string behavior, object parameters)
        {
            return Call("Question.ExamPaper", behavior, parameters);
        }

        private JToken Plan(string behavior, object parameters)
        {
            return Call("Question.ExamPlan", behavior, parameters);
        }

        /// <summary>
        /// Returns the new question's TID taken from Datas. Options are sent B (sort 2) before A
        /// (sort 1), so a read that yields "first", "second" shows ordering by OptionSort rather
        /// than insert order. The question gets one right image, one wrong image and one talk-word
        /// audio.
        /// </summary>
        private string AddQs(string enTitle, string mode = "m1", string edition = "0001,0002")
        {
            return (string)Bank("AddQsInfo", new
            {
                SaveData = new
                {
                    EnTitle = enTitle, CnTitle = "中文", QsMode = mode, Answer = "B", IsShowTitle = 1, EditionType = edition,
                    detail = new[] { new { TextOption = "second", OptionCode = "B", OptionSort = 2 }, new { TextOption = "first", OptionCode = "A", OptionSort = 1 } },
                    lineImgs = new[] { new { ImgType = "right", ImgUrl = "r.png", sort = 1 }, new { ImgType = "wrong", ImgUrl = "w.png", sort = 2 } },
                    talkWords = new[] { new { AudioUrl = "a1.mp3", sort = 1 } }
                }
            });
        }

        private JToken ExamDetail(string examID)
        {
            return Paper("GetExamDetail", new { ExamID = examID });
        }

        /// <summary>
        /// Values are spliced into the SQL text, so none may contain a quote. A null parentID
        /// writes SQL null, otherwise it is quoted; tid lets a caller fix the row ID so a child row
        /// can point at it as its ParentID.
        /// </summary>
        private static void Key(string category, string key, string value, string parentID = null, string tid = null)
        {
            Api.Sql(string.Format("insert into SCM01_SystemKeyInfo(TID,IsDelete,CodeCategory,[Key],Value,IsEnabled,sort,ParentID) values ('{0}',0,'{1}','{2}','{3}',1,1,{4})",
                tid ?? Guid.NewGuid().ToString(), category, key, value, parentID == null ? "null" : "'" + parentID + "'"));
        }

        /// <summary>
        /// The mode row is inserted with ModeType 'ele-word' so that QsModeType below resolves to
        /// the name 单词. A random six-character key under Q003 makes the word-type name 名词 unique to
        /// this run.
        /// </summary>
        [Fact]
        public void Elements_are_saved_listed_with_type_names_checked_and_their_word_audios_replaced_on_edit()
        {
            string mode = Guid.NewGuid().ToString();
            Api.Sql("insert into MS74_QuestionMode(TID,IsDelete,ModeType,ModeName,LinkUrl,sort) values ('" + mode + "',0,'ele-word','单词','/w',1)");
            string noun = Guid.NewGuid().ToString("N").Substring(0, 6);
            Key("Q003", noun, "名词");
            // The listing later reports QsAudioName as "apple.mp3", so the folder prefix and the
            // hyphenated suffix are stripped from the stored path.
            string apple = (string)Bank("SaveElementInfo", new { SaveData = new { EnTitle = "apple", CnTitle = "苹果", QsModeType = "ele-word", WordType = noun,
                QsAudio = "x\\apple-20240101093015123.mp3", talkWords = new[] { new { AudioUrl = "ap1.mp3", sort = 1 }, new { AudioUrl = "ap2.mp3", sort = 2 } } } });
            // VowelType names no lookup row, and the listing returns it unchanged as
            // vowel_type_name.
            Bank("SaveElementInfo", new { SaveData = new { EnTitle = "banana", VowelType = "新元音" + noun } });

            // Condition "app" is a partial match on the title, so only apple is returned and Count
            // is "1".
            var list = Bank("GetElementList", new { PageIndex = 1, PageNum = 10, Condition = "app" });
            Assert.Equal("1", (string)list["Count"]);
            var row = list["Data"].Single();
            Assert.Equal(new[] { "apple", "单词", "名词", "apple.mp3", "苹果" },
                new[] { (string)row["EN_Title"], (string)row["QsModeName"], (string)row["word_type_name"], (string)row["QsAudioName"], (string)row["CN_Title"] });
            Assert.Equal(new[] { "ap1.mp3", "ap2.mp3" }, row["talkWordAudios"].Select(a => (string)a["AudioUrl"]));
            var banana = Bank("GetElementList", new { PageIndex = 1, PageNum = 10, Condition = "banana" })["Data"].Single();
            Assert.Equal("新元音" + noun, (string)banana["vowel_type_name"]);

            // The edit passes the TID in upper case and omits EnTitle. The detail below still
            // shows EN_Title "apple", so the row is found despite the case change and absent
            // fields keep their values. The talk-word audios are replaced as a whole set, leaving
            // only ap3.mp3.
            Bank("SaveElementInfo", new { SaveData = new { TID = apple.ToUpper(), Remark = "fruit", talkWords = new[] { new { AudioUrl = "ap3.mp3", sort = 1 } } } });
            var detail = Bank("GetElementDetail", new { QsTid = apple });
            Assert.Equal("fruit", (string)detail["QsInfo"][0]["Remark"]);
            Assert.Equal("apple", (string)detail["QsInfo"][0]["EN_Title"]);
            // GetElementDetail returns the element's word audios under the LineImgs key.
            Assert.Equal(new[] { "ap3.mp3" }, detail["LineImgs"].Select(a => (string)a["AudioUrl"]));

            // One result comes back per word of the title, in order. Only the middle word, apple,
            // is found despite the capitals and punctuation around it, and that entry carries
            // apple's TID.
            var check = Bank("GetElementForCheck", new { QsTitle = "An apple, please!" });
            Assert.Equal(new[] { "false", "true", "false" }, check.Select(c => (string)c["IsAvailable"]));
            Assert.Equal(apple, (string)check[1]["TID"]);

            Bank("DeleteElementInfo", new { EleTid = apple });
            // After the delete only banana remains; the last line repeats the query for an
            // unrelated school and expects zero.
            Assert.Equal("1", (string)Bank("GetElementList", new { PageIndex = 1, PageNum = 10 })["Count"]);
            Assert.Equal("0", (string)Call("Question.QuestionBank", "GetElementList", new { PageIndex = 1, PageNum = 10 }, Guid.NewGuid().ToString())["Count"]);
        }

        /// <summary>
        /// The parent row is given a known TID so the child row, whose key is "9" plus the same
        /// key, can reference it.
        /// </summary>
        [Fact]
        public void Lookup_lists_group_children_under_their_parents()
        {
            string parent = Guid.NewGuid().ToString();
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            Key("Q012", key, "全册", null, parent);
            Key("Q012", "9" + key, "第一单元", parent);
            // GetExamRange nests child rows under their parent's ChildColumn; the parent is found
            // by its random key among any other Q012 rows.
            var range = Paper("GetExamRange", new { }).Single(r => (string)r["Key"] == key);
            Assert.Equal("第一单元", (string)range["ChildColumn"].Single()["Value"]);
            var bank = Bank("GetQsKnowledge", new { });
            // The knowledge list is asserted as exactly keys 1 to 4, independent of the rows
            // seeded above.
            Assert.Equal(new[] { "1", "2", "3", "4" }, bank.Select(k => (string)k["Key"]));
        }

        [Fact]
        public void A_question_keeps_its_options_in_order_and_an_edit_replaces_them_without_duplicates()
        {
            string qs = AddQs("Is it a cat?");
            var detail = Bank("GetQsDetail", new { QsTid = qs });
            Assert.Equal(new[] { "first", "second" }, detail["Options"].Select(o => (string)o["TextOption"]));
            Assert.Equal("r.png", (string)detail["ImgRight"].Single()["ImgUrl"]);
            // The single talk-word entry sent by AddQs comes back with Word "Is", the first word
            // of the title.
            Assert.Equal("Is", (string)detail["talkWords"].Single()["Word"]);

            // The update sends one option and one right image and no talk words. The asserts that
            // follow show that options, images and talk words are each replaced as whole sets, so
            // the wrong image and the talk word are gone.
            Bank("UpdateQsInfo", new { SaveData = new { TID = qs, EnTitle = "Is it a dog?", detail = new[] { new { TextOption = "only", OptionCode = "A", OptionSort = 1 } },
                lineImgs = new[] { new { ImgType = "right", ImgUrl = "r2.png", sort = 1 } } } });
            detail = Bank("GetQsDetail", new { QsTid = qs });
            Assert.Equal("Is it a dog?", (string)detail["QsInfo"][0]["EN_Title"]);
            Assert.Equal("only", (string)detail["Options"].Single()["TextOption"]);
            Assert.Equal("r2.png", (string)detail["ImgRight"].Single()["ImgUrl"]);
            Assert.Empty(detail["ImgWrong"]);
            Assert.Empty(detail["talkWords"]);

            Bank("ActivationQsInfo", new { QsTid = qs });
            AddQs("Second one");
            // Only the activated question has IsEnabled 1, so the second question is filtered out.
            var enabled = Bank("GetQsList", new { PageIndex = 1, PageNum = 10, IsEnabled = 1 });
            Assert.Equal("1", (string)enabled["Count"]);
            Assert.Equal("Is it a dog?", (string)enabled["Data"].Single()["EN_Title"]);
            Assert.Equal("0", (string)enabled["Data"].Single()["KCode1"]);
            // The page size is 1 and the order is by EN_Title. "Is it a dog?" sorts before "Second
            // one", so page 2 holds "Second one", while Count still reports the total of 2.
            var page2 = Bank("GetQsList", new { PageIndex = 2, PageNum = 1, OrderBy = "EN_Title" });
            Assert.Equal("2", (string)page2["Count"]);
            Assert.Equal("Second one", (string)page2["Data"].Single()["EN_Title"]);

            Bank("DeleteQsInfo", new { QsTid = qs });
            Assert.Equal("1", (string)Bank("GetQsList", new { PageIndex = 1, PageNum = 10 })["Count"]);
        }

        [Fact]
        public void A_paper_takes_questions_reorders_them_activates_and_copies_them()
        {
            string q1 = AddQs("one"), q2 = AddQs("two"), q3 = AddQs("three");
            // An empty SaveData is enough to create a draft paper; Datas is its ID.
            string exam = (string)Paper("AddExamInfo", new { SaveData = new { } });
            foreach (string q in new[] { q1, q2, q3 })
            {
                Paper("AddQsInExam", new { AddQsInfo = new { ExamID = exam, QsID = q } });
            }
            var questions = ExamDetail(exam)["QSDetail"];
            Assert.Equal(new[] { "one", "two", "three" }, questions.Select(q => (string)q["EN_Title"]));
            // Options are copied into the paper along with each question and keep their A, B
            // order.
            Assert.Equal(new[] { "A", "B" }, questions[0]["Options"].Select(o => (string)o["OptionCode"]));

            // Trace: one=1, two=2, three=3. Moving three to 1 gives three, one, two. Moving one to
            // 3 gives three, two, one, and the sorts are renumbered 1 to 3 with no gaps.
            Paper("ChangeQsSort", new { DetailID = (string)questions[2]["DetailID"], sort = 1 });
            Paper("ChangeQsSort", new { DetailID = (string)questions[0]["DetailID"], sort = 3 });
            questions = ExamDetail(exam)["QSDetail"];
            Assert.Equal(new[] { "three", "two", "one" }, questions.Select(q => (string)q["EN_Title"]));
            Assert.Equal(new[] { "1", "2", "3" }, questions.Select(q => (string)q["sort"]));

            Paper("DeleteQsInExam", new { DetailID = (string)questions[1]["DetailID"] });
            // A paper that has not been activated is left out of the list's FirstPart.
            Assert.Empty(Paper("GetExamList", new { PageIndex = 1, PageNum = 10 })["FirstPart"]);
            // Activation renames the paper and, in the same call, updates the score and sort of
            // the listed detail rows.
            Paper("ActivationOrUpdateExam", new { SaveData = new { ExamID = exam, TestName = "Unit 1", QsNum = 2, SumScore = 10, EditionType = "0001",
                detail = new[] { new { DetailID = (string)questions[0]["DetailID"], Score = 6, sort = 1 } } } });
            var list = Paper("GetExamList", new { PageIndex = 1, PageNum = 10, Condition = "Unit" });
            Assert.Equal("Unit 1", (string)list["FirstPart"].Single()["TestName"]);
            // QsNum counts the two questions left after the delete.
            Assert.Equal("2", (string)Paper("GetShoppingNum", new { ExamID = exam })["SecondPart"][0]["QsNum"]);

            // The copy's TestName gains the "----复制" suffix. Its questions and their options are
            // duplicated under new DetailIDs, so the two papers share no detail rows.
            string copy = (string)Paper("CopyExamInfo", new { ExamID = exam });
            var copied = ExamDetail(copy);
            Assert.Equal("Unit 1----复制", (string)copied["TestName"]);
            Assert.Equal(new[] { "three", "one" }, copied["QSDetail"].Select(q => (string)q["EN_Title"]));
            Assert.Equal(2, copied["QSDetail"][1]["Options"].Count());
            Assert.NotEqual((string)questions[0]["DetailID"], (string)copied["QSDetail"][0]["DetailID"]);

            // Deleting the original leaves the copy as the only listed paper, and the deleted
            // paper's detail reads back empty.
            Paper("DeleteExam", new { ExamID = exam });
            Assert.Equal(copy, (string)Paper("GetExamList", new { PageIndex = 1, PageNum = 10 })["FirstPart"].Single()["TID"]);
            Assert.Empty(ExamDetail(exam));
        }

        [Fact]
        public void Syncing_a_changed_question_updates_the_papers_that_use_it()
        {
            string qs = AddQs("old title");
            string exam = (string)Paper("AddExamInfo", new { SaveData = new { } });
            Paper("AddQsInExam", new { AddQsInfo = new { ExamID = exam, QsID = qs } });
            // Editing a bank question raises its IsSync flag and leaves the paper's stored copy
            // untouched, which still shows "old title".
            Bank("UpdateQsInfo", new { SaveData = new { TID = qs, EnTitle = "new title", detail = new[] { new { TextOption = "x", OptionCode = "A", OptionSort = 1 } } } });
            Assert.Equal("1", (string)Bank("GetQsDetail", new { QsTid = qs })["QsInfo"][0]["IsSync"]);
            Assert.Equal("old title", (string)ExamDetail(exam)["QSDetail"].Single()["EN_Title"]);

            // SyncQsToExam pushes the current title and options into every paper holding the
            // question, then clears IsSync back to "0".
            Bank("SyncQsToExam", new { QsTid = qs });
            var synced = ExamDetail(exam)["QSDetail"].Single();
            Assert.Equal("new title", (string)synced["EN_Title"]);
            Assert.Equal("x", (string)synced["Options"].Single()["TextOption"]);
            Assert.Equal("0", (string)Bank("GetQsDetail", new { QsTid = qs })["QsInfo"][0]["IsSync"]);
        }

        [Fact]
        public void The_edition_tree_is_built_renamed_and_pruned()
        {
            // A level-1 save with no ECode creates a root and assigns it a code, which is read
            // back from the list.
            Paper("SaveEdition", new { Edition = new { EName = "人教版", Level = 1 } });
            var root = Paper("GetEditionList", new { }).Single();
            Paper("SaveEdition", new { Edition = new { EName = "三年级", ParentCode = (string)root["ECode"], Level = 2 } });
            string grade = (string)Paper("GetNextEditionList", new { EditionType = (string)root["ECode"] }).Single()["ECode"];
            Paper("SaveEdition", new { Edition = new { EName = "上册", ParentCode = grade, Level = 3, ImgUrl = "b.png" } });
            // A save that names an existing ECode renames that node instead of adding a new one.
            Paper("SaveEdition", new { Edition = new { ECode = grade, EName = "三年级（新）" } });

            var tree = Paper("GetEditionList", new { }).Single();
            var child = tree["ChildColumn"].Single();
            Assert.Equal("三年级（新）", (string)child["EName"]);
            // HasImg is "1" because the level-3 node was saved with an ImgUrl.
            Assert.Equal("1", (string)child["ChildColumn"].Single()["HasImg"]);

            // Deleting the grade also removes its level-3 child: querying by the comma-joined path
            // root,grade returns nothing.
            Paper("DeleteEdition", new { Edition = new { ECode = grade } });
            Assert.Empty(Paper("GetEditionList", new { })[0]["ChildColumn"]);
            Assert.Empty(Paper("GetNextEditionList", new { EditionType = root["ECode"] + "," + grade }));
        }

        [Fact]
        public void Editions_added_in_one_transaction_get_their_own_codes()
        {
            // Drives the DAO directly so that both inserts share one uncommitted transaction.
            var user = new Infrastructure.Utility.App.BasicUserInfo { SchoolID = school, PersonID = "person-1" };
            var dao = new DAL.MS73_ExamPaper_EditionDAO(user);
            var trans = new DAL.Base.TransactionHelper(user).CreateTransaction();
            using (trans.Connection)
            {
                // The second AddEdition must see the first one's code inside the transaction,
                // otherwise both roots would get 0001. The codes are sorted before comparing
                // because list order is not part of the check.
                dao.AddEdition("人教版", null, 1, null, trans);
                dao.AddEdition("外研版", null, 1, null, trans);
                trans.Commit();
            }
            Assert.Equal(new[] { "0001", "0002" }, Paper("GetEditionList", new { }).Select(e => (string)e["ECode"]).OrderBy(c => c));
        }

        [Fact]
        public void A_plan_picks_questions_and_syncs_a_mode_into_a_paper_that_fills_its_quota()
        {
            string type = Guid.NewGuid().ToString();
            // The mode row supplies the question type that both questions and the plan quota refer
            // to.
            Api.Sql("insert into MS74_QuestionMode(TID,IsDelete,ModeType,ModeName,sort) values ('" + type + "',0,'plan','选择题',1)");
            string q1 = AddQs("first", type, "0001,0002,0003"), q2 = AddQs("second", type, "0001,0002,0003");
            Bank("UpdateQsInfo", new { SaveData = new { TID = q2, EnTitle = "second" } });
            // knowCode is written directly; GetQsNumByMode below reports KCode4 as "1" for this
            // question.
            Api.Sql("update MS71_QuestionsBank set knowCode='2,4' where TID='" + q2 + "'");

            // Creating a plan of type "unit" generates four mode rows, and the first one receives
            // the quota.
            string plan = (string)Plan("AddPlanInfo", new { PlanType = "unit", EditionTypeCode = "0001,0002,0003" });
            var modes = Plan("GetPlanDetail", new { PlanID = plan })["List"];
            Assert.Equal(4, modes.Count());
            string mode = (string)modes[0]["ModeDetailID"];
            // The quota sets PlanNum and AddNum to 2 for the first mode and this question type.
            Plan("ActivationOrUpdatePlan", new { SaveData = new { PlanID = plan, EditionTypeCode = "0001,0002,0003",
                modeList = new[] { new { ModeDetailID = mode, ModeTypeID = "1", ModeTypeName = "练习" } },
                qsTypeList = new[] { new { ModeDetailID = mode, QsTypeID = type, PlanNum = 2, AddNum = 2 } } } });
            // q2 is added before q1, and the synced paper lists "second", "first", so the paper
            // follows the order in which questions were added to the plan.
            Plan("AddQsInPlan", new { AddQsInfo = new { ModeDetailID = mode, QsTypeID = type, QsID = q2 } });
            Plan("AddQsInPlan", new { AddQsInfo = new { ModeDetailID = mode, QsTypeID = type, QsID = q1 } });

            var quota = Plan("GetPlanDetail", new { PlanID = plan })["List"][0]["qsList"].Single();
            // The quota reads back its type name, plan number and bank count of 2 together with
            // the per-category counts listed.
            Assert.Equal(new[] { "选择题", "2", "2", "0", "1", "0", "1" }, new[] { "QsModeName", "QsPlanNum", "BankNum", "Verify", "Easy", "Daily", "Exam" }.Select(k => (string)quota[k]));
            Assert.Equal("1", (string)Plan("GetQsNumByMode", new { ModeDetailID = mode, QsTypeID = type, EditionTypeCode = "0001,0002,0003" })[0]["KCode4"]);

            // Without an ExamID, SyncExamInfo creates a new paper and returns its ID; the TestName
            // is also stored on the plan's mode.
            var synced = Plan("SyncExamInfo", new { SyncExam = new { ModeDetailID = mode, TestName = "计划试卷" } });
            string exam = (string)synced["ExamID"];
            Assert.Equal(new[] { "second", "first" }, ExamDetail(exam)["QSDetail"].Select(q => (string)q["EN_Title"]));
            Assert.Equal("计划试卷", (string)Plan("GetPlanDetail", new { PlanID = plan })["List"][0]["TestName"]);
            // Filtering by "0001,0002" still finds the plan saved under "0001,0002,0003", and it
            // is not yet complete.
            var plans = Plan("GetPlanList", new { PageIndex = 1, PageNum = 10, EditionTypeCode = "0001,0002" });
            Assert.Equal("1", (string)plans["list"].Single()["KCode2"]);
            Assert.Equal("0", (string)plans["list"].Single()["IsComplete"]);

            // QsDetailID here takes the question ID q1.
            Plan("DeleteQsInPlan", new { QsDetailID = q1, ModeDetailID = mode });
            // Passing the existing ExamID rewrites that paper from the plan, so only "second"
            // remains in it.
            Plan("SyncExamInfo", new { SyncExam = new { ModeDetailID = mode, ExamID = exam, TestName = "计划试卷" } });
            var detail = ExamDetail(exam)["QSDetail"].Single();
            Assert.Equal("second", (string)detail["EN_Title"]);
            // Removing the question from the paper leaves the plan's QsAddNum at 1 and empties
            // GetPlanExamTable.
            Paper("DeleteQsInExam", new { DetailID = (string)detail["DetailID"] });
            Assert.Equal("1", (string)Plan("GetPlanDetail", new { PlanID = plan })["List"][0]["qsList"][0]["QsAddNum"]);
            Assert.Empty(Plan("GetPlanExamTable", new { ModeDetailID = mode }));

            // CompletePlan flips IsComplete to "1"; after DeletePlan the same filter counts zero
            // plans.
            Plan("CompletePlan", new { PlanID = plan });
            Assert.Equal("1", (string)Plan("GetPlanList", new { PageIndex = 1, PageNum = 10, EditionTypeCode = "0001" })["list"].Single()["IsComplete"]);
            Plan("DeletePlan", new { PlanID = plan });
            Assert.Equal("0", (string)Plan("GetPlanList", new { PageIndex = 1, PageNum = 10, EditionTypeCode = "0001" })["count"]);
        }

        [Fact]
        public void Points_rules_come_from_the_school_setup_and_a_student_sees_only_their_points()
        {
            string code = "s" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // Creating a school through Page.School seeds its homework points rules; the four
            // names are checked in the order they come back.
            var created = Api.Call("SystemAPI", "Page.School", school, "SaveInfo", new { SaveData = new { UserName = code, Password = "pw", ClientName = "积分学校", ContactsName = "王", ContactsPhone = "1", ClientRights = "" } });
            string newSchool = (string)created["Data"]["Datas"];
            var rules = Call("Score.ScoreManage", "GetSystem", new { Type = "homework" }, newSchool);
            Assert.Equal(new[] { "完成测试作业", "完成口语作业", "作业被点赞", "作业被分享" }, rules.Select(r => (string)r["ScoreName"]));
            // Only stu-1's row links to a rule, through ScoreID. stu-2's row has no ScoreID and
            // must not appear in stu-1's list.
            Api.Sql(string.Format("insert into TS11_01_PersonScore(TID,SchoolID,IsDelete,PersonID,ScoreID,score,ModuleType,CreateDateTime) values ('{0}','{1}',0,'stu-1','{2}',10,'homework','2026-01-01')",
                Guid.NewGuid(), newSchool, rules[0]["TID"]));
            Api.Sql(string.Format("insert into TS11_01_PersonScore(TID,SchoolID,IsDelete,PersonID,score) values ('{0}','{1}',0,'stu-2',5)", Guid.NewGuid(), newSchool));
            var points = Call("Score.ScoreManage", "GetCashScoreList", new { StudentID = "stu-1" }, newSchool).Single();
            Assert.Equal("完成测试作业", (string)points["ScoreName"]);
            Assert.Equal(10, (int)points["score"]);
            // A school with no setup has no rules, so FirstOrDefault on the empty result gives
            // null.
            Assert.Null(Call("Score.ScoreManage", "GetSystem", new { }, Guid.NewGuid().ToString()).FirstOrDefault());
        }
    }
}
