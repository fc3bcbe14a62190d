/*
 * Drives the activity, level game, community, like and share scoring, and notice modules through
 * the in-process gateway and checks their answers. Call wraps each request in the ModuleAPI
 * envelope under the instance's school ID and fails unless ResultCode is 0. The wrong-request test
 * sends through Api.Call directly to see a non-zero code. The like and share tests register a real
 * school with classed students through NewSchool, seed rows with Api.Sql, and read results back
 * with Api.Scalar where an answer lacks them.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 活动页、闯关游戏、校园微社区、点赞积分与系统通知（Activity / CommonActivity / Community / Lauds / Notice）
    /// </summary>
    [Collection("MS32_Notice")]
    public class ActivityCommunityTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test works under its own random
        /// school ID and sees none of the rows other tests saved under theirs.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// Defaults to person-1 and this instance's school; a null schoolID means that school.
        /// Fails with the full answer as its message unless ResultCode is 0, and returns the Data
        /// part, not Data.Datas.
        /// </summary>
        private JToken Call(string action, string behavior, object parameters, string person = "person-1", string schoolID = null)
        {
            var answer = Api.Call("ModuleAPI", action, new { SchoolID = schoolID ?? school, PersonID = person, Behavior = behavior, Parameters = parameters });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"];
        }

        private string SaveActivity(string title, string tempType, string person = "person-1", string schoolID = null)
        {
            // The TID is chosen here and upper-cased so that GetActivityByID can later be asked
            // with the lower-case form, checking that the lookup ignores case.
            string tid = Guid.NewGuid().ToString().ToUpper();
            Call("Activity.ActivityTemplate", "SaveActivity", new { ActivityInfo = new { TID = tid, Title = title, PageLink = "http://h5.example/" + title, TempType = tempType, ActivityDate = "2027-01-20", ActiveAddress = "礼堂" } }, person, schoolID);
            return tid;
        }

        [Fact]
        public void Activities_are_saved_listed_per_person_opened_and_updated_and_templates_list_apart()
        {
            // Only first is kept, to be updated and looked up below. The other saves add rows that
            // GetMyActivity must leave out: another person's activity, a template, and another
            // school's template.
            string first = SaveActivity("元旦汇演", "1");
            SaveActivity("春季运动会", "2");
            SaveActivity("别人的活动", "1", "person-2");
            SaveActivity("海报模板", "template");
            SaveActivity("他校模板", "template", schoolID: Guid.NewGuid().ToString());
            // Re-sending the TID with only Title and ActiveAddress updates the row; the asserts
            // below expect ActivityDate and PageLink to keep their first values.
            Call("Activity.ActivityTemplate", "SaveActivity", new { ActivityInfo = new { TID = first, Title = "元旦晚会", ActiveAddress = "操场" } });

            var mine = Call("Activity.ActivityTemplate", "GetMyActivity", new { })["Datas"];
            // Only person-1's non-template activities in this school, the later-created one first
            // even though the first one was updated after it.
            Assert.Equal(new[] { "春季运动会", "元旦晚会" }, mine.Select(r => (string)r["Title"]));

            var one = Call("Activity.ActivityTemplate", "GetActivityByID", new { TID = first.ToLower() })["Datas"].Single();
            Assert.Equal("操场", (string)one["ActiveAddress"]);
            Assert.Equal("2027-01-20", (string)one["ActivityDate"]);
            Assert.Equal("http://h5.example/元旦汇演", (string)one["PageLink"]);

            // Exactly one template is expected, since the other school's template stays out.
            Assert.Equal("海报模板", (string)Call("Activity.ActivityTemplate", "GetTemplate", new { })["Datas"].Single()["Title"]);
        }

        [Fact]
        public void A_stage_cleared_twice_rewards_its_image_once_and_the_third_stage_opens_the_next_level()
        {
            const string student = "student-nian";
            // Reads the current level of the given AType for this student; clear always saves a
            // stage of level 1 of AType 1 with an image.
            Func<int, int> level = type => (int)Call("CommonActivity.CommonActivity", "GetWA_Level", new { AType = type }, student)["Level"];
            Action<int, string> clear = (stage, img) => Call("CommonActivity.CommonActivity", "SaveWA_Level", new { AType = 1, Level = 1, ClassNo = stage, ImgID = img }, student);

            Assert.Equal(1, level(1));
            clear(1, "img-a");
            clear(2, "img-b");
            // Clearing stage 2 again must not add to img-b's count, which the image list below
            // still shows as 1.
            clear(2, "img-b");
            // Two distinct stages cleared are not enough to move on.
            Assert.Equal(1, level(1));
            var images = Call("CommonActivity.CommonActivity", "GetWA_Level_Img", new { AType = 1 }, student)["Datas"];
            Assert.Equal(new[] { "img-a:1", "img-b:1" }, images.Select(r => r["ImgID"] + ":" + r["ICount"]));

            clear(3, "img-c");
            // The third stage raises AType 1 to level 2, while AType 2, never played, still
            // reports 1.
            Assert.Equal(2, level(1));
            Assert.Equal(1, level(2));
        }

        [Fact]
        public void Posts_list_top_first_with_threaded_replies_marks_and_search()
        {
            Func<string, string, string> post = (title, parent) =>
            {
                Call("Community.CommunityManage", "SaveCommunity", new { Title = title, MainContent = title + "的内容", ParentID = parent });
                // SaveCommunity's answer is not used; the TID is read back from the table by title
                // within this school, so titles in this test must stay unique.
                return (string)Api.Scalar("select TID from MS31_SchoolCommunity where Title='" + title + "' and SchoolID='" + school + "'");
            };
            Func<string, JToken> list = query => Call("Community.CommunityManage", "GetCommunityList", new { Common = query, PageIndex = 1, PageNum = 10 })["Datas"];
            string older = post("周末郊游", null);
            string newer = post("作业求助", null);
            // Before anything is topped, the later post lists first.
            Assert.Equal(new[] { "作业求助", "周末郊游" }, list("")["List"].Select(r => (string)r["Title"]));

            string reply = post("我也去", older);
            // A reply to a reply, so the thread under older is two deep.
            post("带上相机", reply);
            Call("Community.CommunityManage", "Top", new { TID = newer });
            Call("Community.CommunityManage", "Essence", new { TID = older });
            Call("Community.CommunityManage", "Good", new { TID = older });
            // person-1 marks Good twice, yet GoodNum below is 2 with person-2's mark, so a repeat
            // from the same person is not counted again.
            Call("Community.CommunityManage", "Good", new { TID = older });
            Call("Community.CommunityManage", "Good", new { TID = older }, "person-2");
            Call("Community.CommunityManage", "See", new { TID = older }, "person-2");

            var all = list("");
            // Replies are not counted as posts, leaving two top-level posts; topping newer keeps
            // it first.
            Assert.Equal("2", (string)all["TotalNum"]);
            Assert.Equal(new[] { "作业求助", "周末郊游" }, all["List"].Select(r => (string)r["Title"]));
            var trip = all["List"][1];
            // For older as seen by person-1: essence set, both replies counted including the
            // nested one, two Good marks including this person's, not seen by person-1 but seen
            // once by person-2.
            Assert.Equal(new[] { 1, 2, 2, 1, 0, 1 }, new[] { "IsEssence", "ReplyNum", "GoodNum", "IsGood", "IsSee", "SeeNum" }.Select(c => (int)trip[c]));
            // Set because the post has replies.
            Assert.NotNull((DateTime?)trip["LastAnswerDateTime"]);
            // Only the post whose title contains the term is listed; replies are not.
            Assert.Equal(new[] { "周末郊游" }, list("郊游")["List"].Select(r => (string)r["Title"]));

            var thread = Call("Community.CommunityManage", "GetCommunityDetail", new { TID = older, PageIndex = 1, PageNum = 2 })["Datas"];
            // TotalNum counts the root and both replies (3), but a page size of 2 returns only the
            // root and the direct reply.
            Assert.Equal("3", (string)thread["TotalNum"]);
            Assert.Equal(new[] { "周末郊游", "我也去" }, thread["List"].Select(r => (string)r["Title"]));

            // Passing TID updates the post; an empty ParentID keeps it top-level.
            Call("Community.CommunityManage", "SaveCommunity", new { TID = newer, Title = "作业求助（已解决）", MainContent = "谢谢", ParentID = "" });
            Call("Community.CommunityManage", "Delete", new { TID = older });
            // After deleting older, only the renamed post remains.
            Assert.Equal(new[] { "作业求助（已解决）" }, list("")["List"].Select(r => (string)r["Title"]));
        }

        /// <summary>
        /// 新建学校（带在班级中的示例学生），student 为其中一名
        /// </summary>
        private static string NewSchool(out string student)
        {
            // UserName gets a random suffix so each call registers a new account; Data.Datas of
            // the answer is the new SchoolID.
            string created = (string)Api.Call("SystemAPI", "Page.School", Guid.NewGuid().ToString(), "SaveInfo", new { SaveData = new { UserName = "s" + Guid.NewGuid().ToString("N").Substring(0, 10), Password = "pw", ClientName = "点赞学校", ContactsName = "王老师", ContactsPhone = "13700000000", ClientRights = "" } })["Data"]["Datas"];
            // Takes the smallest StudentID among the new school's class enrolments, so student is
            // one placed in a class.
            student = (string)Api.Scalar("select min(StudentID) from School_Class_Student where SchoolID='" + created + "' ");
            return created;
        }

        [Fact]
        public void A_liked_homework_rewards_its_classed_student_for_the_first_three_likes_only()
        {
            string student;
            string created = NewSchool(out student);
            string homework = Guid.NewGuid().ToString(), lonely = Guid.NewGuid().ToString();
            // Two homework records: one owned by the classed student, one by 'no-class', which has
            // no class enrolment.
            Api.Sql(string.Format("insert into MS75_StudentExamingLog(TID,SchoolID,IsDelete,StudentID) values('{0}','{2}',0,'{3}'),('{1}','{2}',0,'no-class')", homework, lonely, created, student));

            foreach (var liker in new[] { "p1", "p2", "p3", "p4" })
            {
                // Four different people like the homework; the score sums below expect only three
                // points.
                Call("Lauds.LaudsManage", "HomeworkLauds", new { RecordID = homework, RType = "homework", PersonID = liker });
            }
            // Liking the other record, with an empty PersonID, must give its owner no score row.
            Call("Lauds.LaudsManage", "HomeworkLauds", new { RecordID = lonely, RType = "homework", PersonID = "" });

            var num = Call("Lauds.LaudsManage", "GetRecordLaudNum", new { RecordID = homework, RType = "homework", PersonID = "p2" })["Datas"].Single();
            Assert.Equal(4, (int)num["LaudNum"]);
            // Asked as p2, one of the likers.
            Assert.Equal(1, (int)num["IsLaud"]);
            // Sums come back from the provider as long values, hence 3L. The points land in the
            // new school even though the like calls were sent under this instance's school ID.
            Assert.Equal(3L, Api.Scalar("select sum(score) from TS11_01_PersonScore where SchoolID='" + created + "' and PersonID='" + student + "' and ModuleType='homework'"));
            Assert.Equal(3L, Api.Scalar("select sum(Score) from Student_Score_Record where SchoolID='" + created + "' and StudentID='" + student + "' and ClassID is not null"));
            // Counts across all schools.
            Assert.Equal(0L, Api.Scalar("select count(*) from TS11_01_PersonScore where PersonID='no-class'"));
        }

        [Fact]
        public void A_shared_homework_rewards_its_classed_student_once_in_the_points_list()
        {
            string student;
            string created = NewSchool(out student);
            string homework = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into MS75_StudentExamingLog(TID,SchoolID,IsDelete,StudentID) values('{0}','{1}',0,'{2}')", homework, created, student));

            Call("Lauds.LaudsManage", "HomeworkShare", new { RecordID = homework, RType = "homework", PersonID = "p1" });
            // A second share from another person is expected to add nothing: one list entry and a
            // total of 1.
            Call("Lauds.LaudsManage", "HomeworkShare", new { RecordID = homework, RType = "homework", PersonID = "p2" });

            // Read under the new school's ID, where the reward was recorded.
            var points = Call("Score.ScoreManage", "GetCashScoreList", new { StudentID = student }, schoolID: created)["Datas"].Single();
            Assert.Equal(new[] { "作业被分享", "1", homework }, new[] { "ScoreName", "score", "ModuleID" }.Select(c => (string)points[c]));
            Assert.Equal(1L, Api.Scalar("select sum(Score) from Student_Score_Record where SchoolID='" + created + "' and StudentID='" + student + "'"));
        }

        [Fact]
        public void A_notice_marked_seen_leaves_the_unseen_list_of_that_person_only()
        {
            string shared = Guid.NewGuid().ToString();
            // Four notices: two system ones for this school, an activity one with no school, and a
            // system one for another school; shared is the no-school row.
            Api.Sql(string.Format(@"insert into MS32_Notice(TID,SchoolID,CreateDateTime,IsDelete,Type,Title) values
                ('{0}','{1}','2026-12-01',0,'system','升级通知'),('{2}','{1}','2026-12-05',0,'system','放假通知'),
                ('{3}',null,'2026-12-03',0,'activity','全平台活动'),('{4}','other-school','2026-12-06',0,'system','他校通知')",
                Guid.NewGuid(), school, Guid.NewGuid(), shared, Guid.NewGuid()));
            try
            {
                SeeNotices();
            }
            finally
            {
                // The no-school notice is counted in this school's list (activity:1), so it is
                // removed even when an assertion fails; tests in the MS32_Notice collection do not
                // run in parallel with one another while it exists.
                Api.Sql("delete from MS32_Notice where TID='" + shared + "'");
            }
        }

        private void SeeNotices()
        {
            // Builds Type:UnSeeNum pairs joined by commas for one person, e.g. activity:1,system:2
            // before anything is seen.
            Func<string, string> unseen = person => string.Join(",", Call("Notice.NoticeManage", "GetUnSee", new { }, person)["Datas"].Select(r => r["Type"] + ":" + r["UnSeeNum"]));
            // The first entry is the most recent unseen notice of this school; the other school's
            // later notice is not included.
            string newest = (string)Call("Notice.NoticeManage", "GetNewestUnSee", new { })["Datas"].First()["TID"];
            Assert.Equal("activity:1,system:2", unseen("person-1"));

            Call("Notice.NoticeManage", "See", new { TID = newest, Type = "system" });
            // Seeing the same notice twice lowers the system count by one only, and only for
            // person-1.
            Call("Notice.NoticeManage", "See", new { TID = newest, Type = "system" });

            Assert.Equal("activity:1,system:1", unseen("person-1"));
            Assert.Equal("activity:1,system:2", unseen("person-2"));
            // The list stays newest first without the seen notice and still includes the no-school
            // one.
            Assert.Equal(new[] { "全平台活动", "升级通知" }, Call("Notice.NoticeManage", "GetNewestUnSee", new { })["Datas"].Select(r => (string)r["Title"]));
        }

        [Fact]
        public void A_mistaken_request_is_answered_as_the_code_writes()
        {
            // Sent through Api.Call because Call would fail on the non-zero code; SaveActivity
            // without a TID answers 500 and saves nothing.
            var noTID = Api.Call("ModuleAPI", "Activity.ActivityTemplate", new { SchoolID = school, Behavior = "SaveActivity", Parameters = new { ActivityInfo = new { Title = "无ID" } } });
            Assert.Equal(500, (int)noTID["ResultCode"]);
            Assert.Empty(Call("Activity.ActivityTemplate", "GetMyActivity", new { })["Datas"]);
            // An unknown behavior still answers ResultCode 0, with a null Datas.
            Assert.Equal(JTokenType.Null, Call("Notice.NoticeManage", "Unknown", new { })["Datas"].Type);
        }
    }
}
