using System;
using System.Collections.Generic;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.ExamPaper
{
    /// <summary>
    /// Carries the fields of several exam-paper requests at once: listing, saving a paper, adding a
    /// question and edition data. Whatever a request leaves out stays null for strings and nested
    /// objects and 0 for ints. A reader therefore cannot tell an omitted sort or paging value from
    /// an explicit 0.
    /// </summary>
    public class ExamPaperRP : DALMERO.ApplicationService.Base.BaseAPIRequestParameter
    {
        /// <summary>
        /// 试题使用范围
        /// </summary>
        public string ExamRange { get; set; }
        /// <summary>
        /// 试题类型
        /// </summary>
        public string ExamType { get; set; }
        /// <summary>
        /// 试题使用方式
        /// </summary>
        public string ExamMode { get; set; }
        /// <summary>
        /// 版本类型
        /// </summary>
        public string EditionType { get; set; }
        /// <summary>
        /// 是否用于数字化教学
        /// </summary>
        public string IsDigAll { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public string DetailID { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int sort { get; set; }
        /// <summary>
        /// 作业ID
        /// </summary>
        public string ExamID { get; set; }
        /// <summary>
        /// 作业code
        /// </summary>
        public string ExamCode { get; set; }
        /// <summary>
        /// 表列名，对应数据库中的表名
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 当前页面数，最小值为1
        /// </summary>
        public int PageIndex
        {
            // An int has no null state, so an omitted page index reads as 0, not as missing.
            get;
            set;
        }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageNum
        {
            // Follows the same rule as PageIndex: it is 0 when absent, and this type checks no
            // bounds.
            get;
            set;
        }
        /// <summary>
        /// 排序规则
        /// </summary>
        public string OrderBy
        {
            // Free-form string with no validation in this type. It is null when the request sends
            // none.
            get;
            set;
        }
        /// <summary>
        /// 是否使用
        /// </summary>
        public string IsUse { get; set; }
        /// <summary>
        /// 新增试卷
        /// </summary>
        public SaveData SaveData { get; set; }
        /// <summary>
        /// 新增试题
        /// </summary>
        public AddQsInfo AddQsInfo { get; set; }
        /// <summary>
        /// 根据版本生成试卷
        /// </summary>
        public Edition Edition { get; set; }
    }
    /// <summary>
    /// 新增试卷
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// 试卷ID
        /// </summary>
        public string ExamID { get; set; }
        /// <summary>
        /// 试卷名称
        /// </summary>
        public string TestName { get; set; }
        /// <summary>
        /// 试卷范围
        /// </summary>
        public string Range { get; set; }
        /// <summary>
        /// 试卷使用方式
        /// </summary>
        public string Mode { get; set; }
        /// <summary>
        /// 试卷类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 试卷总题目绩
        /// </summary>
        public int QsNum { get; set; }
        /// <summary>
        /// 试卷总分
        /// </summary>
        public int SumScore { get; set; }
        /// <summary>
        /// 单词数量
        /// </summary>
        public int WordNum { get; set; }
        /// <summary>
        /// 句子数量
        /// </summary>
        public int SentenceNum { get; set; }
        /// <summary>
        /// 对话数量
        /// </summary>
        public int TalkNum { get; set; }
        /// <summary>
        /// 短文数量
        /// </summary>
        public int EssayNum { get; set; }
        /// <summary>
        /// 试卷内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 版本类型
        /// </summary>
        public string EditionType { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsUse { get; set; }
        /// <summary>
        /// Entries that pair a paper-detail ID with its score and position. The list is null, not
        /// empty, when the request omits it, so check for null before iterating.
        /// </summary>
        public List<QsDetail> detail { get; set; }
    }
    /// <summary>
    /// 添加作业
    /// </summary>
    public class AddQsInfo
    {
        /// <summary>
        /// 试卷ID
        /// </summary>
        public string ExamID { get; set; }
        /// <summary>
        /// 试题ID
        /// </summary>
        public string QsID { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int sort { get; set; }
    }
    /// <summary>
    /// 试卷详细信息
    /// </summary>
    public class QsDetail
    {
        /// <summary>
        /// 试卷详细ID
        /// </summary>
        public string DetailID { get; set; }
        /// <summary>
        /// 分数
        /// </summary>
        public int Score { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int sort { get; set; }
    }
    /// <summary>
    /// 修改版本
    /// </summary>
    public class Edition
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string ECode { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string EName { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        public string ParentCode { get; set; }
        /// <summary>
        /// 图标
        /// </summary>
        public string ImgUrl { get; set; }
        /// <summary>
        /// 版本级别
        /// </summary>
        public int Level { get; set; }
    }
}
