using System.Collections.Generic;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.QuestionBank
{
    /// <summary>
    /// 请求参数
    /// </summary>
    public class QuestionBankRP : BaseAPIRequestParameter
    {

        /// <summary>
        /// 获取或设置 提交模式 新增OR修改
        /// </summary>
        public string ModeType { get; set; }

        /// <summary>
        /// 获取或设置 元素类型
        /// </summary>
        public string EleType { get; set; }

        /// <summary>
        /// 获取或设置 题目类型
        /// </summary>        
        public string QsMode { get; set; }

        /// <summary>
        /// 获取或设置 试卷ID
        /// </summary>        
        public string ExamID { get; set; }

        /// <summary>
        /// 获取或设置 试卷内容主键
        /// </summary>        
        public string ModeDetailID { get; set; }

        /// <summary>
        /// 获取或设置 是否启用
        /// </summary>        
        public int? IsEnabled { get; set; }

        /// <summary>
        /// 获取或设置 词汇种类
        /// </summary>
        public string WordType { get; set; }

        /// <summary>
        /// 获取或设置 人名种类
        /// </summary>        
        public string NameType { get; set; }

        /// <summary>
        /// 获取或设置 元音种类
        /// </summary>
        public string VowelType { get; set; }

        /// <summary>
        /// 获取或设置 辅音种类
        /// </summary>
        public string ConsonantType { get; set; }

        /// <summary>
        /// 获取或设置 时态种类
        /// </summary>
        public string TenseType { get; set; }

        /// <summary>
        /// 获取或设置 语态种类
        /// </summary>
        public string VoiceType { get; set; }

        /// <summary>
        /// 获取或设置 句子种类
        /// </summary>
        public string SentenceType { get; set; }

        /// <summary>
        /// 获取或设置 话题种类
        /// </summary>
        public string ThemeType { get; set; }

        /// <summary>
        /// 获取或设置 场景种类
        /// </summary>
        public string SceneType { get; set; }

        /// <summary>
        /// 获取或设置 版本种类
        /// </summary>
        public string EditionType { get; set; }

        /// <summary>
        /// 获取或设置 查询条件
        /// </summary>       
        public string Condition { get; set; }

        /// <summary>
        /// 获取或设置 题目ID
        /// </summary>        
        public string QsTid { get; set; }

        /// <summary>
        /// 获取或设置 元素ID
        /// </summary>
        public string EleTid { get; set; }

        /// <summary>
        /// 获取或设置 范围类型
        /// </summary>
        public string RangType { get; set; }

        /// <summary>
        /// 获取或设置 首字母
        /// </summary>
        public string FirstLetter { get; set; }

        /// <summary>
        /// 获取或设置 当前面页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 获取或设置 每页多少条
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 获取或设置 排序字段
        /// </summary>
        public string OrderBy { get; set; }

        /// <summary>
        /// 获取或设置 语言key值
        /// </summary>
        public string LanguageKey { get; set; }
        
        /// <summary>
        /// 获取或设置 知识点类型
        /// </summary>
        public string knowledge { get; set; }
        
        /// <summary>
        /// 获取或设置 题目名称（中文）
        /// </summary>        
        public string QsTitle { get; set; }

        /// <summary>
        /// 获取或设置  题库View搜索类型（1：项目视图，2：试卷视图）
        /// </summary>
        public string SearchType { get; set; }


        /// <summary>
        /// 获取或设置 保存数据类型
        /// </summary>
        public SaveData SaveData { get; set; }

        /// <summary>
        /// 获取或设置 选项保存数据
        /// </summary>
        public List<SaveData> ListSaveData { get; set; }
    }


    /// <summary>
    /// 获取或设置 界面保存数据类型
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// 获取或设置 元素ID
        /// </summary>        
        public string TID { get; set; }

        /// <summary>
        /// 获取或设置 题目名称（英文）
        /// </summary>        
        public string EnTitle { get; set; }

        /// <summary>
        /// 获取或设置 题目名称（中文）
        /// </summary>        
        public string CnTitle { get; set; }

        /// <summary>
        /// 获取或设置 题目图片
        /// </summary>        
        public string QsImg { get; set; }

        /// <summary>
        /// 获取或设置 题目音频
        /// </summary>        
        public string QsAudio { get; set; }

        /// <summary>
        /// 获取或设置 题目模式
        /// </summary>        
        public string QsMode { get; set; }


        /// <summary>
        /// 获取或设置 题目模式类型
        /// </summary>        
        public string QsModeType { get; set; }



        /// <summary>
        /// 获取或设置 答案
        /// </summary>        
        public string Answer { get; set; }


        /// <summary>
        /// 获取或设置 是否显示题目名称
        /// </summary>        
        public int IsShowTitle { get; set; }

        /// <summary>
        /// 获取或设置 是否显示题目图片
        /// </summary>        
        public int IsShowImg { get; set; }

        /// <summary>
        /// 获取或设置 是否显示题目音频
        /// </summary>        
        public int IsShowAudio { get; set; }


        /// <summary>
        /// 获取或设置 词汇种类
        /// </summary>
        public string WordType { get; set; }        

        /// <summary>
        /// 获取或设置 人名种类
        /// </summary>        
        public string NameType { get; set; }

        /// <summary>
        /// 获取或设置 元音种类
        /// </summary>
        public string VowelType { get; set; }

        /// <summary>
        /// 获取或设置 辅音种类
        /// </summary>
        public string ConsonantType { get; set; }

        /// <summary>
        /// 获取或设置 时态种类
        /// </summary>
        public string TenseType { get; set; }

        /// <summary>
        /// 获取或设置 语态种类
        /// </summary>
        public string VoiceType { get; set; }

        /// <summary>
        /// 获取或设置 句子种类
        /// </summary>
        public string SentenceType { get; set; }

        /// <summary>
        /// 获取或设置 话题种类
        /// </summary>
        public string ThemeType { get; set; }

        /// <summary>
        /// 获取或设置 场景种类
        /// </summary>
        public string SceneType { get; set; }

        /// <summary>
        /// 获取或设置 版本种类
        /// </summary>
        public string EditionType { get; set; }

       
        /// <summary>
        /// 获取或设置 是否启用
        /// </summary> 
        public int IsEnabled { get; set; }


        /// <summary>
        /// 获取或设置 备注
        /// </summary>       
        public string Remark { get; set; }


        /// <summary>
        /// 获取或设置 语言key值
        /// </summary>
        public string  LanguageKey { get; set; }


        /// <summary>
        /// 获取或设置 选项
        /// </summary>
        public List<SaveDetail> detail { get; set; }

        /// <summary>
        /// 获取或设置 连线题图片
        /// </summary>
        public List<LineImgs> lineImgs { get; set; }

        /// <summary>
        /// 获取或设置 对白题音频
        /// </summary>
        public List<TalkWords> talkWords
        {
            // This auto-property has no initializer, so it stays null until something assigns it,
            // the same as detail and lineImgs. Readers must treat null (never set) separately from
            // an empty list (set but with no entries) before iterating. The lower-case name is
            // kept as written because it is the name the property binds under. Renaming it, or
            // changing its case, can stop existing request data from filling it.
            get; set;
        }


    }

    /// <summary>
    /// 获取或设置 保存数据选项
    /// </summary>
    public class SaveDetail
    {
        /// <summary>
        /// 获取或设置 文本选项
        /// </summary>
        public string TextOption { get; set; }

        /// <summary>
        /// 获取或设置 图片选项
        /// </summary>
        public string ImgOption { get; set; }

        /// <summary>
        /// 获取或设置 语音选项
        /// </summary>
        public string AudioOption { get; set; }


        /// <summary>
        /// 获取或设置 选项代码
        /// </summary>
        public string OptionCode { get; set; }


        /// <summary>
        /// 获取或设置 选项排序
        /// </summary>
        public int? OptionSort { get; set; }
    }

    /// <summary>
    /// 获取或设置 连线题图片
    /// </summary>
    public class LineImgs
    {
        /// <summary>
        /// 获取或设置 图片类型
        /// </summary>
        public string ImgType { get; set; }
        /// <summary>
        /// 获取或设置 图片地址
        /// </summary>
        public string ImgUrl { get; set; }
        /// <summary>
        /// 获取或设置 词语顺序
        /// </summary>
        public int sort { get; set; }
    }


    /// <summary>
    /// Dialogue-question audio entry: one audio URL and its position among the entries of the same
    /// question. Unlike SaveDetail.OptionSort, sort is a plain int rather than int?, so an entry
    /// that never had sort set reads as 0. Such an entry cannot be told apart from one deliberately
    /// placed at 0, and two such entries tie. Any code that orders these entries by sort has to
    /// accept duplicate values, because nothing here enforces uniqueness or a starting value.
    /// </summary>
    public class TalkWords
    {
        /// <summary>
        /// 获取或设置 音频
        /// </summary>
        public string AudioUrl { get; set; }

        /// <summary>
        /// 获取或设置 词语顺序
        /// </summary>
        public int sort { get; set; }
    }
}
