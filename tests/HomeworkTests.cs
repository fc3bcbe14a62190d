/*
 * Exercises the X-World homework handler against a school registered through the system API. The
 * constructor seeds a student in class 7, a unit with two modes and out-of-order content, three
 * question modes, a choice paper and a talk paper. A test first submits a homework to obtain a
 * submit code. It then posts answers under that code and reads back content, reports and points.
 * Ids are random for each test instance, except the shared class id and mode links.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// X-World 作业 Question.HomeworkManage：单元与模板内容、提交作答、评分、报告与积分
    /// </summary>
    public class HomeworkTests
    {
        /// <summary>
        /// Unit, course and mode ids are integer columns, so they come from one shared Random.
        /// </summary>
        private static readonly Random Ids = new Random();

        /// <summary>
        /// This value serves as Unit_Id, Course_Id and the first Mode_Id, with unit + 1 as the
        /// second mode. Next returns at most int.MaxValue - 1, so unit + 1 cannot overflow.
        /// </summary>
        private readonly int unit = Ids.Next(1, int.MaxValue);
        private readonly string student = Guid.NewGuid().ToString();
        private readonly string paper = Guid.NewGuid().ToString();
        private readonly string talkPaper = Guid.NewGuid().ToString();
        /// <summary>
        /// The talk paper is found by this 12-character ExamCode, while the choice paper's ExamCode
        /// equals its TID.
        /// </summary>
        private readonly string talkCode = Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// The first two ids are the choice paper's questions and the last two the talk paper's, as
        /// Answer assumes by position.
        /// </summary>
        private readonly string[] qs = Enumerable.Range(0, 4).Select(i => Guid.NewGuid().ToString()).ToArray();
        private readonly string school;

        public HomeworkTests()
        {
            school = (string)Api.Call("SystemAPI", "Page.School", Guid.NewGuid().ToString(), "SaveInfo",
                new { SaveData = new { UserName = "h" + unit, Password = "pw", ClientName = "星桥学校", ClientRights = "" } })["Data"]["Datas"];
            string word = Guid.NewGuid().ToString(), sentence = Guid.NewGuid().ToString(), talk = Guid.NewGuid().ToString();
            // Content and options are inserted with sort 2 before sort 1 so that ordering can be
            // checked. The student joins class 7, which the points are recorded under.
            Api.Sql(string.Format(@"insert into Fenvobex_Student(StudentID,ClientId,StudentName,Photo_Url) values('{0}','{1}','小明','p.png')
                insert into School_Class_Student(TID,Class_ID,StudentID,IsDelete) values(newid(),7,'{0}',0)
                insert into CMS_S_YOYO_Unit(Unit_Id,Course_Id,Unit_Name,EBookUrl,Sort) values({2},{2},'Unit 1','book.pdf',1)
                insert into CMS_S_YOYO_Mode(Mode_Id,Unit_Id,Mode_Name,Mode_Sort,LinkUrl) values({2},{2},'Words',1,'test1')
                insert into CMS_S_YOYO_Mode(Mode_Id,Unit_Id,Mode_Name,Mode_Sort,LinkUrl) values({2}+1,{2},'Talk',2,'test9')
                insert into CMS_S_YOYO_ModeContent(Mode_Id,Eng_Sentence,Chn_Sentence,Sort) values({2},'cat','猫',2)
                insert into CMS_S_YOYO_ModeContent(Mode_Id,Eng_Sentence,Chn_Sentence,Sort) values({2},'dog','狗',1)
                insert into MS74_QuestionMode(TID,IsDelete,ModeType,ModeName,LinkUrl) values('{3}',0,'单词','看图选词','test1')
                insert into MS74_QuestionMode(TID,IsDelete,ModeType,ModeName,LinkUrl) values('{4}',0,'句型','选句','test2')
                insert into MS74_QuestionMode(TID,IsDelete,ModeType,ModeName,LinkUrl) values('{5}',0,'对话','跟读','test9')
                insert into MS72_ExamPaper(TID,IsDelete,ExamCode,TestName,IsUse) values('{6}',0,'{6}','Unit 1 test',1)
                insert into MS72_ExamPaper(TID,IsDelete,ExamCode,TestName,IsUse) values('{7}',0,'{8}','Unit 1 talk',1)
                insert into TS72_01_ExamDetail(TID,IsDelete,ExamID,Qs_Mode,EN_Title,Answer,sort) values('{9}',0,'{6}','{3}','cat','A',1)
                insert into TS72_01_ExamDetail(TID,IsDelete,ExamID,Qs_Mode,EN_Title,Answer,sort) values('{10}',0,'{6}','{4}','I am','B',2)
                insert into TS72_01_ExamDetail(TID,IsDelete,ExamID,Qs_Mode,EN_Title,sort) values('{11}',0,'{7}','{5}','Hello',1)
                insert into TS72_01_ExamDetail(TID,IsDelete,ExamID,Qs_Mode,EN_Title,sort) values('{12}',0,'{7}','{5}','Bye',2)
                insert into TS72_02_ExamDetail_Option(TID,IsDelete,DetailID,Code,TextOption,sort) values(newid(),0,'{9}','B','dog',2)
                insert into TS72_02_ExamDetail_Option(TID,IsDelete,DetailID,Code,TextOption,sort) values(newid(),0,'{9}','A','cat',1)",
                student, school, unit, word, sentence, talk, paper, talkPaper, talkCode, qs[0], qs[1], qs[2], qs[3]));
        }

        private JToken Homework(string behavior, object parameters)
        {
            var answer = Api.Call("ModuleAPI", "Question.HomeworkManage", school, behavior, parameters);
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        private string Submit()
        {
            // Opens a homework for the seeded student on this unit and returns the submit code
            // that answers must carry.
            return (string)Homework("SubmitHomeworkInfo", new { SaveLog = new { StudentID = student, HomeworkID = unit.ToString(), CourseUnitName = "Unit 1", SeriesID = 1, courseId = unit } });
        }

        /// <summary>
        /// Each rights entry marks a choice question right, with answer A, or wrong, with answer C.
        /// Each talk score fills TalkScore and Integrity for the next talk question. The result is
        /// the log id.
        /// </summary>
        private string Answer(string code, string examID, int[] rights, int[] talkScores, string studentID = null)
        {
            return (string)Homework("SubmitAnswerInfo", new { SaveData = new {
                SubmitCode = code, StudentID = studentID ?? student, ExamID = examID, AnswerTime = 90,
                selects = rights.Select((r, i) => new { ExDetailID = qs[i], StudentAnswer = r == 1 ? "A" : "C", IsRight = r, AnswerTime = 30 }),
                talks = talkScores.Select((s, i) => new { ExDetailID = qs[2 + i], TalkScore = s, Integrity = s, Fluency = 80, Speaks = 70, Phoneme = 60, AnswerTime = 12, QsTitle = "Hello" }) } });
        }

        private static long Count(string sql)
        {
            return Convert.ToInt64(Api.Scalar(sql));
        }

        [Fact]
        public void A_unit_lists_its_modes_content_in_order_with_the_next_mode()
        {
            // Content comes back by Sort, so dog (1) precedes cat (2), and each row names the next
            // mode. The last mode's rModeId is empty.
            Assert.Equal("Unit 1", (string)Homework("GetHomeworkPage", new { CourseID = unit.ToString() }).Single()["Unit_Name"]);

            var content = Homework("GetHomeworkDetailPage", new { ModeID = unit.ToString() });
            Assert.Equal(new[] { "dog", "cat" }, content.Select(c => (string)c["EngTitle"]));
            Assert.Equal((unit + 1).ToString(), (string)content[0]["rModeId"]);

            var mode = Homework("GetHomeworkPageByModeID", new { ModeID = (unit + 1).ToString() });
            Assert.Equal("test9", (string)mode["LinkUrl"]);
            Assert.Equal("", (string)mode["rModeId"]);
        }

        [Fact]
        public void A_submission_is_scored_reported_and_its_points_are_credited_once()
        {
            // Answers under one code share one log: a repeated choice answer and the talk answer
            // both return the same id, and that log holds two right choice details.
            string code = Submit();
            Assert.Equal(15, code.Length);
            Answer(code, paper, new[] { 0, 0 }, new int[0]);
            string log = Answer(code, paper, new[] { 1, 1 }, new int[0]);
            Assert.Equal(log, Answer(code, talkPaper, new int[0], new[] { 70, 90 }));
            Assert.Equal(2, Count("select count(*) from TS75_02_SelectDetailLog where IsDelete=0 and IsRight=1"
                + " and DetailID in (select TID from TS75_01_ExamDetailLog where IsDelete=0 and LogID='" + log + "')"));

            // Two right choices give 100, and talk scores of 70 and 90 average to 80. The counts
            // follow the question modes: one word, one sentence and two dialogue questions.
            // Options come back by sort, A before B. Asked by log id alone, the report lists no
            // choice questions.
            var report = Homework("GetHomeworkReport", new { SubmitCode = code, ShowType = "3" });
            Assert.Equal("100", (string)report["selectScore"]);
            Assert.Equal("80", (string)report["talkScore"]);
            Assert.Equal("小明", (string)report["StudentName"]);
            Assert.Equal("星桥学校", (string)report["SchoolName"]);
            Assert.Equal("book.pdf", (string)report["WorkUrl"]);
            Assert.Equal(new[] { 1, 1, 2 }, new[] { (int)report["wordNum"], (int)report["sentenceNum"], (int)report["dialogueNum"] });
            var questions = report["testPaper"]["WorkTableCombinationList"];
            Assert.Equal(new[] { qs[0], qs[1] }, questions.Select(q => (string)q["TID"]));
            Assert.Equal(new[] { "A", "B" }, questions[0]["levelOptionList"].Select(o => (string)o["Code"]));
            Assert.Equal(2, report["specTestPaper"]["DetailsTalkList"].Count());
            Assert.Equal("80", (string)report["specTestPaper"]["SpecScore"]);
            Assert.Empty(Homework("GetHomeworkReport", new { SubmitID = log })["testPaper"]["WorkTableCombinationList"]);

            // 选择 100 分得 10 分，口语 80 分得 10-2 分；再加一次不重复记分
            Assert.Equal(18, (int)Homework("AddIntegral", new { SubmitID = log }));
            // A repeat AddIntegral answers 18 again, the class total stays 18, and the talk remark
            // is recorded once.
            Assert.Equal(18, (int)Homework("AddIntegral", new { SubmitID = log }));
            Assert.Equal(18, Count("select sum(Score) from Student_Score_Record where ClassID='7' and StudentID='" + student + "'"));
            Assert.Equal(1, Count("select count(*) from Student_Score_Record where Remark='完成X-World口语作业' and StudentID='" + student + "'"));
        }

        [Fact]
        public void Points_are_zero_below_60_and_for_quiz_papers_and_answers_need_a_known_submit_code()
        {
            // One right answer out of two falls below 60 and earns no points.
            string log = Answer(Submit(), paper, new[] { 1, 0 }, new int[0]);
            Assert.Equal(0, (int)Homework("AddIntegral", new { SubmitID = log }));

            // A quiz started by ExamCode reports the type speck and a submitID that serves as a
            // submit code. Its log takes the paper's TestName, and it earns 0 even at full talk
            // scores.
            var quiz = Homework("SubmitTestingPaperLog", new { ExamCode = talkCode });
            Assert.Equal("speck", (string)quiz["type"]);
            string quizLog = Answer((string)quiz["submitID"], talkPaper, new int[0], new[] { 100, 100 }, "1FEE6342-C784-4420-9D24-6260A6880F47");
            Assert.Equal("Unit 1 talk", (string)Api.Scalar("select CourseUnitName from MS75_StudentExamingLog where TID='" + quizLog + "'"));
            Assert.Equal(0, (int)Homework("AddIntegral", new { SubmitID = quizLog }));
            Assert.Equal(0, Count("select count(*) from Student_Score_Record where StudentID='" + student + "'"));

            // An empty or unknown submit code returns an empty string and writes no detail rows.
            string answered = "select count(*) from TS75_01_ExamDetailLog where ExamID='" + paper + "'";
            long before = Count(answered);
            Assert.Equal("", Answer("", paper, new[] { 1, 1 }, new int[0]));
            Assert.Equal("", Answer("000000000000000", paper, new[] { 1, 1 }, new int[0]));
            Assert.Equal(before, Count(answered));
        }
    }
}
