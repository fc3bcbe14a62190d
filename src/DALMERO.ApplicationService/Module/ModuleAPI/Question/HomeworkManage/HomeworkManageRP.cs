using System.Collections.Generic;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.HomeworkManage
{
    /// <summary>
    /// Carries paging and filter fields alongside the save payloads. Fields a request does not send
    /// keep their defaults: null for strings, zero for ints.
    /// </summary>
    public class HomeworkManageRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        public string CourseID { get; set; }

        /// <summary>
        /// 模板ID
        /// </summary>
        public string ModeID { get; set; }

        /// <summary>
        /// 提交ID
        /// </summary>
        public string SubmitID { get; set; }

        /// <summary>
        /// 作业编号
        /// </summary>
        public string SubmitCode { get; set; }

        /// <summary>
        /// 小测卷
        /// </summary>
        public string ExamCode { get; set; }


        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页几条
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 排序方式单元 月份
        /// </summary>
        public string SortType { get; set; }

        /// <summary>
        /// 查看类别 对 错 全部
        /// </summary>
        public string ShowType { get; set; }



        /// <summary>
        /// Null unless the request sends an answer payload.
        /// </summary>
        public SaveData SaveData { get; set; }
        public SaveLog SaveLog { get; set; }
    }

    /// <summary>
    /// courseId here is an int, while HomeworkManageRP.CourseID is a string, so values need
    /// converting between them.
    /// </summary>
    public class SaveLog
    {
        /// <summary>
        /// 学生id
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 作业id
        /// </summary>
        public string HomeworkID { get; set; }

        /// <summary>
        /// 课程名字
        /// </summary>
        public string CourseUnitName { get; set; }

        /// <summary>
        /// 系列ID
        /// </summary>
        public int SeriesID { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public int courseId { get; set; }

    }

    /// <summary>
    /// AnswerTime appears here and again on each DetailSelect and DetailTalk. Nothing in this type
    /// ties the total to the per-item values.
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// 答题编号
        /// </summary>
        public string SubmitCode { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 小测卷tid
        /// </summary>
        public string ExamID { get; set; }

        /// <summary>
        /// 答题时间
        /// </summary>
        public int AnswerTime { get; set; }

        /// <summary>
        /// Lower-case names serialize as they stand, so renaming changes the field names. Null when
        /// no items of this kind are sent.
        /// </summary>
        public List<DetailSelect> selects { get; set; }

        public List<DetailTalk> talks { get; set; }

    }

    /// <summary>
    /// IsRight holds 0 or 1 as an int, not a bool.
    /// </summary>
    public class DetailSelect
    {
        /// <summary>
        /// 小测卷题目ID
        /// </summary>
        public string ExDetailID { get; set; }

        /// <summary>
        /// 学生答案
        /// </summary>
        public string StudentAnswer { get; set; }

        /// <summary>
        /// 是否正确 0 1
        /// </summary>
        public int IsRight { get; set; }

        /// <summary>
        /// 答题时间
        /// </summary>
        public int AnswerTime { get; set; }

    }

    /// <summary>
    /// TalkScore is a separate field and is not derived here from the four sub-scores.
    /// </summary>
    public class DetailTalk
    {
        /// <summary>
        /// 小测卷题目ID
        /// </summary>
        public string ExDetailID { get; set; }

        /// <summary>
        /// 第一个分数： 表示存在这个单词
        /// </summary>
        public int Integrity { get; set; }

        /// <summary>
        /// 第二个分数：指根据母语者将各个单词联系流畅，比如连读、语调、重音、语句流畅度
        /// </summary>
        public int Fluency { get; set; }

        /// <summary>
        /// 第三个分数：指单词重读弱读，比如这两个分数可以感受同一句话，怎么说的更好 ，表示准确度
        /// </summary>
        public int Speaks { get; set; }

        /// <summary>
        /// 第四个分数：表示单词的发音匹配度
        /// </summary>
        public int Phoneme { get; set; }

        /// <summary>
        /// 本句分数
        /// </summary>
        public int TalkScore { get; set; }

        /// <summary>
        /// 学生音频
        /// </summary>
        public string StudentAudioUrl { get; set; }

        /// <summary>
        /// 答题时间
        /// </summary>
        public int AnswerTime { get; set; }


        /// <summary>
        /// 语句标题
        /// </summary>
        public string QsTitle { get; set; }

        /// <summary>
        /// 系统音频
        /// </summary>
        public string SysAudioUrl { get; set; }

    }
}
