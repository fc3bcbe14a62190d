/*
 * Reads homework content, student submissions and report data, each method running one
 * parameterized SQL batch through the base class and returning all result sets as a DataSet. A
 * submission row in MS75_StudentExamingLog links to paper records in TS75_01_ExamDetailLog by
 * LogID, and those records link to questions through ExamID. The shared SQL fragments nest these
 * links, so one submission id reaches its answers, questions and question media. The integral
 * methods are read-only: they give the school's homework score rules and the unscored paper
 * records.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// X-World（YOYO）作业 DAO：单元与模板内容、做题记录、报告与积分
    /// </summary>
    public class HomeworkInfoDAO : BaseDAO
    {
        public HomeworkInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 常量
        /// <summary>
        /// 同一单元中排在该模板之后的模板（第一行为下一个模板）
        /// </summary>
        private const string NextModeSql = @"
            select n.Mode_Id from CMS_S_YOYO_Mode m join CMS_S_YOYO_Mode n on n.Unit_Id=m.Unit_Id and n.Mode_Sort>m.Mode_Sort
            where m.Mode_Id=@ModeID order by n.Mode_Sort";

        /// <summary>
        /// 学生 l.StudentID 所在的班级（没有时为 -1）
        /// </summary>
        private const string ClassIDSql = @"cast(isnull((select max(cs.Class_ID) from School_Class_Student cs
            where cs.StudentID=l.StudentID and isnull(cs.IsDelete,0)=0),-1) as nvarchar(20)) as ClassID";

        /// <summary>
        /// 做题记录 @TID 中的试卷记录
        /// </summary>
        private const string DetailLogSql = "select TID from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@TID";

        /// <summary>
        /// 做题记录 @TID 中各试卷的题目
        /// </summary>
        private const string QuestionSql = @"select e.TID from TS72_01_ExamDetail e where e.IsDelete=0
            and e.ExamID in (select ExamID from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@TID)";
        #endregion

        #region 单元与模板
        /// <summary>
        /// 课程的作业单元
        /// </summary>
        public DataSet GetHomeworkPage(string pCourseID)
        {
            // ModeNum is a correlated count per unit, so a unit with no templates is still listed
            // with ModeNum 0, and units come back in their Sort order.
            return ExecuteDataSet(@"select u.Unit_Id,u.Course_Id,u.Unit_Name,u.EBookUrl,u.Sort,
                    (select count(*) from CMS_S_YOYO_Mode m where m.Unit_Id=u.Unit_Id) as ModeNum
                from CMS_S_YOYO_Unit u where u.Course_Id=@CourseID order by u.Sort", new { CourseID = pCourseID });
        }

        /// <summary>
        /// 模板的内容：Tables[0] 内容，Tables[1] 下一个模板
        /// </summary>
        public DataSet GetHomeworkDetailPage(string pModeID)
        {
            // NextModeSql is appended after a newline, so the batch gives two result sets. It
            // self-joins the template's unit and keeps templates with a strictly greater
            // Mode_Sort. For sorts 1, 2, 3, asking for sort 1 yields the templates at 2 and 3, and
            // the first row is the next one. The last template gives an empty Tables[1], and a
            // template sharing its Mode_Sort is never counted as next.
            return ExecuteDataSet(@"select Mode_Id,Eng_Sentence,Chn_Sentence,Pic_Url,Audio_Url,Video_Url,AudioLength,Sort
                from CMS_S_YOYO_ModeContent where Mode_Id=@ModeID order by Sort" + NextModeSql, new { ModeID = pModeID });
        }

        /// <summary>
        /// 模板：Tables[0] 模板，Tables[1] 下一个模板
        /// </summary>
        public DataSet GetHomeworkPageByModeID(string pModeID)
        {
            // Uses the same two-table layout as the content query: Tables[0] holds the template
            // row, or no rows for an unknown id, and Tables[1] lists the later templates of its
            // unit with the next one first.
            return ExecuteDataSet(@"select Mode_Id,Mode_Cover_Pic,Mode_Name,Mode_Type,Mode_BgColor,Mode_Sort,Statistic_Type,LinkUrl
                from CMS_S_YOYO_Mode where Mode_Id=@ModeID" + NextModeSql, new { ModeID = pModeID });
        }

        /// <summary>
        /// 小测卷的题目题型（LinkUrl）与试卷名称
        /// </summary>
        public DataSet GetHomeworkQsType(string pExamCode)
        {
            // Returns one row per question of the paper, in question sort order, repeating
            // TestName on every row. The left join keeps questions that have no question mode, and
            // their LinkUrl becomes an empty string instead of null.
            return ExecuteDataSet(@"select isnull(m.LinkUrl,'') as LinkUrl,p.TestName from MS72_ExamPaper p
                join TS72_01_ExamDetail e on e.ExamID=p.TID and e.IsDelete=0
                left join MS74_QuestionMode m on m.TID=e.Qs_Mode
                where p.IsDelete=0 and p.ExamCode=@ExamCode order by e.sort", new { ExamCode = pExamCode });
        }
        #endregion

        #region 做题记录
        /// <summary>
        /// 按提交编号取得做题记录ID
        /// </summary>
        public DataSet GetSubmitIDBySubmitCode(string pSubmitCode)
        {
            // Deleted submissions are filtered out, so a soft-deleted code returns an empty table.
            // The caller reads the first row's TID as the submission id.
            return ExecuteDataSet("select TID from MS75_StudentExamingLog where IsDelete=0 and SubmitCode=@SubmitCode", new { SubmitCode = pSubmitCode });
        }

        /// <summary>
        /// 学生的做题记录（按提交编号）：TID、HomeworkID 与学生所在班级
        /// </summary>
        public DataSet GetHomeworkByCode(string pSubmitCode, string pStudentID)
        {
            // Matching on both the code and the student means another student's submission with
            // the same code returns no row. A missing HomeworkID reads as '0'. ClassIDSql takes
            // the highest active Class_ID as text, or '-1' when the student is in no class.
            return ExecuteDataSet(@"select l.TID,isnull(l.HomeworkID,'0') as HomeworkID," + ClassIDSql + @"
                from MS75_StudentExamingLog l where l.IsDelete=0 and l.SubmitCode=@SubmitCode and l.StudentID=@StudentID",
                new { SubmitCode = pSubmitCode, StudentID = pStudentID });
        }

        /// <summary>
        /// 当前学校完成测试作业、口语作业的积分
        /// </summary>
        public DataSet GetReportSetIntegral()
        {
            // Folds the school's 'homework' rules into one row by summing the scores of each named
            // rule. Two active rows with the same name add together, and a school with neither
            // rule gets 0 and 0, never an empty result.
            return ExecuteDataSet(@"select isnull(sum(case when ScoreName=N'完成测试作业' then Score else 0 end),0) as FinishTest,
                    isnull(sum(case when ScoreName=N'完成口语作业' then Score else 0 end),0) as FinishSpoken
                from MS11_ScoreSet where IsDelete=0 and SchoolID=@SchoolID and ScoreType='homework'", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 做题记录中尚未加积分的试卷记录
        /// </summary>
        public DataSet GetHomeworkByID(string pSubmitID)
        {
            // The inner join returns one row per active paper record of the submission, with the
            // submission fields repeated on each row. Once IsAddScore is set, the query returns no
            // rows, which lets callers skip awarding twice. Missing scores read as -1 and a
            // missing Integral as 0.
            return ExecuteDataSet(@"select l.SchoolID,isnull(l.HomeworkID,'0') as HomeworkID,l.StudentID," + ClassIDSql + @",l.TID,
                    isnull(d.TestScore,-1) as TestScore,isnull(d.TalkScore,-1) as TalkScore,isnull(d.Integral,0) as Integral,isnull(l.IsAddScore,0) as IsAddScore
                from MS75_StudentExamingLog l join TS75_01_ExamDetailLog d on d.LogID=l.TID and d.IsDelete=0
                where l.IsDelete=0 and l.TID=@SubmitID and isnull(l.IsAddScore,0)=0", new { SubmitID = pSubmitID });
        }

        /// <summary>
        /// 做题记录所得的积分合计
        /// </summary>
        public DataSet GetScoreByID(string pSubmitID)
        {
            // Returns a single unnamed column holding the total Integral of the submission's paper
            // records, and 0 when it has none.
            return ExecuteDataSet("select isnull(sum(Integral),0) from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@SubmitID", new { SubmitID = pSubmitID });
        }
        #endregion

        #region 报告
        /// <summary>
        /// 作业报告：[0] 提交，[1] 试卷记录，[2] 选择题作答，[3] 口语作答，[4] 题目，[5] 选项，[6] 配图，[7] 单词音频
        /// </summary>
        public DataSet GetReportByTID(string pTID)
        {
            // {0} is filled with a column name. The -1 'not scored' marker is excluded before
            // averaging, so papers scoring 80, -1 and 90 average to 85. When every paper is -1,
            // the average is null, and the outer isnull turns it back into -1.
            string scoreOf = "(select cast(avg({0}) as int) from TS75_01_ExamDetailLog where IsDelete=0 and LogID=l.TID and {0}<>-1)";
            // Eight selects run in one batch, and every one is scoped by @TID. DetailLogSql
            // selects the submission's paper records for the answer tables. QuestionSql selects
            // the questions of those papers for the question, option, picture and word-audio
            // tables. Answers are left-joined to their questions only so they can be ordered by
            // question sort.
            string sql = @"select l.TID,l.SchoolID,s.ClientName as SchoolName,l.StudentID,st.StudentName,st.Photo_Url as PhotoUrl,
                    isnull((select sum(ExamingTime) from TS75_01_ExamDetailLog where IsDelete=0 and LogID=l.TID),0) as ExamingTime,
                    isnull(" + string.Format(scoreOf, "TalkScore") + ",-1) as TalkScore,isnull(" + string.Format(scoreOf, "TestScore") + @",-1) as TestScore,
                    u.EBookUrl,l.CourseUnitName
                from MS75_StudentExamingLog l
                left join MS02_SchoolInfo s on s.TID=l.SchoolID
                left join Fenvobex_Student st on st.StudentID=l.StudentID
                left join CMS_S_YOYO_Unit u on u.Unit_Id=l.HomeworkID
                where l.IsDelete=0 and l.TID=@TID
                select TID,LogID,ExamID,isnull(ExamingTime,0) as ExamingTime,isnull(TestScore,-1) as TestScore,isnull(TalkScore,-1) as TalkScore
                from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@TID order by CreateDateTime
                select a.TID,a.ExQuestionID,a.StudentAnswer,isnull(a.IsRight,0) as IsRight,isnull(a.AnswerTime,0) as AnswerTime
                from TS75_02_SelectDetailLog a left join TS72_01_ExamDetail e on e.TID=a.ExQuestionID
                where a.IsDelete=0 and a.DetailID in (" + DetailLogSql + @") order by e.sort
                select a.TID,a.ExQuestionID,a.StudentAudioUrl,a.TalkScore,isnull(a.AnswerTime,0) as AnswerTime,a.QsTitle,a.SysAudioUrl
                from TS75_03_TalkDetailLog a left join TS72_01_ExamDetail e on e.TID=a.ExQuestionID
                where a.IsDelete=0 and a.DetailID in (" + DetailLogSql + @") order by e.sort
                select e.TID,m.ModeType,m.ModeName,e.OriginalQsCode,e.Qs_Mode,e.EN_Title,e.CN_Title,e.Qs_Img,e.Qs_Audio,
                    e.IsShowAudio,e.IsShowImg,e.IsShowTitle,m.LinkUrl,e.Answer
                from TS72_01_ExamDetail e left join MS74_QuestionMode m on m.TID=e.Qs_Mode
                where e.TID in (" + QuestionSql + @") order by e.sort
                select TID,DetailID,TextOption as OptionText,ImgOption as OptionImg,AudioOption as OptionAudio,Code,sort
                from TS72_02_ExamDetail_Option where IsDelete=0 and DetailID in (" + QuestionSql + @") order by sort
                select TID,DetailID,ImgType,ImgUrl,sort from TS72_03_ExamDetail_Line where IsDelete=0 and DetailID in (" + QuestionSql + @") order by sort
                select TID,DetailID,AudioUrl,sort from TS72_04_ExamDetail_WordAudio where IsDelete=0 and DetailID in (" + QuestionSql + ") order by sort";
            // The index order of Tables in the summary comment follows the select order above.
            // Reordering the selects shifts every index that callers read.
            return ExecuteDataSet(sql, new { TID = pTID });
        }

        /// <summary>
        /// 口语雷达图：各项口语分的平均
        /// </summary>
        public DataSet GetReportTalkRadar(string pTID)
        {
            // Averages each speaking sub-score over all spoken answers of the submission's paper
            // records. With no spoken answers the averages are null, and isnull reports 0.
            return ExecuteDataSet(@"select isnull(avg(Integrity),0) as Integrity,isnull(avg(Fluency),0) as Fluency,
                    isnull(avg(Speaks),0) as Speaks,isnull(avg(Phoneme),0) as Phoneme
                from TS75_03_TalkDetailLog where IsDelete=0 and DetailID in (" + DetailLogSql + ")", new { TID = pTID });
        }

        /// <summary>
        /// 综合雷达图：选择题平均分、口语平均分、选择题正确率
        /// </summary>
        public DataSet GetReportTotalRadar(string pTID)
        {
            // Unlike the report header, unscored papers average to 0 here, not -1. RightRate is
            // 100 × right answers ÷ answers, so 2 right out of 3 computes 100*2/3.
            return ExecuteDataSet(@"select isnull((select avg(TestScore) from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@TID and TestScore<>-1),0) as TestScore,
                    isnull((select avg(TalkScore) from TS75_01_ExamDetailLog where IsDelete=0 and LogID=@TID and TalkScore<>-1),0) as TalkScore,
                    isnull((select 100*sum(IsRight)/count(*) from TS75_02_SelectDetailLog where IsDelete=0 and DetailID in (" + DetailLogSql + @")),0) as RightRate",
                new { TID = pTID });
        }
        #endregion
    }
}
