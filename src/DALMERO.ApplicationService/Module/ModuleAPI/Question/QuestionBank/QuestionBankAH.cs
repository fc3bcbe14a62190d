/*
 * Serves question-bank API requests. ProcessRequest picks a handler from the current user's
 * Behavior string and wraps whatever that handler returns in a QuestionBankRD. Read handlers turn
 * request parameters into SQL condition fragments that start with " and ", pass them to
 * QuestionBankDAO, and reshape the returned DataSet into nested anonymous objects or enriched
 * DataTables. They rely on each DAO method returning its tables in a fixed order. Write handlers
 * open one transaction from TransactionHelper, create or update element, question, option,
 * guide-image and word-audio rows through per-table DAOs, and commit; an OperationExpection rolls
 * back and is rethrown as APIException. EscapeSql and IsSafeOrderBy are shared by the condition
 * builders.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.ApplicationService.Module.ModuleAPI.Question.QuestionBank;
using System.Text.RegularExpressions;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.QuestionBank
{
    /// <summary>
    /// 题库处理类
    /// </summary>
    public class QuestionBankAH : BaseActionHandler<QuestionBankRP, QuestionBankRD>
    {
        #region ProcessRequest
        /// <summary>
        /// Dispatch is keyed on CurrentUserInfo.Behavior, not on anything inside pRequest, which is
        /// only forwarded. Each case calls one handler with the same request and stores its result.
        /// A behavior that matches no case leaves datas null, so the caller gets a QuestionBankRD
        /// whose Datas is null instead of an error. Adding an endpoint needs a new case here and a
        /// handler with the same signature.
        /// </summary>
        protected override QuestionBankRD ProcessRequest(APIRequest<QuestionBankRP> pRequest)
        {
            object datas = null;

            switch (CurrentUserInfo.Behavior)
            {
                case "GetQuestionModeList":
                    datas = GetQuestionModeList(pRequest);
                    break;
                case "GetQuestionModeByType":
                    datas = GetQuestionModeByType(pRequest);
                    break;
                case "GetQsWordType":
                    datas = GetQsWordType(pRequest);
                    break;
                case "GetQsNameType":
                    datas = GetQsNameType(pRequest);
                    break;
                case "GetQsVowelType":
                    datas = GetQsVowelType(pRequest);
                    break;
                case "GetQsConsonantType":
                    datas = GetQsConsonantType(pRequest);
                    break;
                case "GetQsTenseType":
                    datas = GetQsTenseType(pRequest);
                    break;
                case "GetQsVoiceType":
                    datas = GetQsVoiceType(pRequest);
                    break;
                case "GetQsSentenceType":
                    datas = GetQsSentenceType(pRequest);
                    break;
                case "GetQsThemeType":
                    datas = GetQsThemeType(pRequest);
                    break;
                case "GetQsSceneType":
                    datas = GetQsSceneType(pRequest);
                    break;
                case "GetQsEditionType":
                    datas = GetQsEditionType(pRequest);
                    break;
                case "GetQsKnowledge":
                    datas = GetQsKnowledge(pRequest);
                    break;
                //查询题库元素列表
                case "GetElementList":
                    datas = GetElementList(pRequest);
                    break;
                //查询题库元素详情
                case "GetElementDetail":
                    datas = GetElementDetail(pRequest);
                    break;
                //查询题目列表
                case "GetQsList":
                    datas = GetQsList(pRequest);
                    break;
                case "GetQsDetail":
                    datas = GetQsDetail(pRequest);
                    break;
                //查询可新增的元素列表，与元素库对比之后，没有的元素可新增
                case "GetElementForCheck":
                    datas = GetElementForCheck(pRequest);
                    break;
                case "GetEleRange":
                    datas = GetEleRange(pRequest);
                    break;
                case "SaveElementInfo":
                    datas = SaveElementInfo(pRequest);
                    break;
                case "DeleteElementInfo":
                    datas = DeleteElementInfo(pRequest);
                    break;
                case "AddQsInfo":
                    datas = AddQsInfo(pRequest);
                    break;
                case "UpdateQsInfo":
                    datas = UpdateQsInfo(pRequest);
                    break;
                case "DeleteQsInfo":
                    datas = DeleteQsInfo(pRequest);
                    break;
                case "ActivationQsInfo":
                    datas = ActivationQsInfo(pRequest);
                    break;
                case "AddListQsInfo":
                    datas = AddListQsInfo(pRequest);
                    break;
                case "SyncQsToExam":
                    datas = SyncQsToExam(pRequest);
                    break;
            }

            // Datas is typed object because the handlers return different shapes: lists of
            // anonymous objects, anonymous wrappers with Data and Count, raw DataTables, a string
            // id or an empty string.
            return new QuestionBankRD { Datas = datas };
        }
        #endregion

        #region 获取题型
        //获取题型
        public object GetQuestionModeList(APIRequest<QuestionBankRP> pRequest)
        {
            // The DAO result is read as mode types in Tables[0] and their detail pages in
            // Tables[1]. Both indexes are used without checks, so a DataSet with fewer tables
            // throws IndexOutOfRangeException.
            DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetQuestionModeList();
            DataTable dt = ds.Tables[0];
            DataTable dtModeDetail = ds.Tables[1];

            var datas = new List<Object>();
            Object modeData = new Object();


            var modeDetailData = new List<Object>();
            Object modedetail = new Object();

            // One output entry is produced per Tables[0] row, in the order the DAO returned them.
            // Duplicate ModeType rows would each get the same detail list.
            foreach (DataRow item in dt.Rows)
            {
                modeData = new Object();
                modeDetailData = new List<Object>();


                // DataTable.Select filters the detail rows whose ModeType equals this mode's
                // value. A mode with no detail rows still gets an entry, with an empty Detail
                // list.
                foreach (DataRow item1 in dtModeDetail.Select(" ModeType='" + item["ModeType"].ToString() + "'"))
                {
                    modedetail = new Object();
                    modedetail = new
                    {
                        TID = item1["TID"].ToString(),
                        ModeName = item1["ModeName"].ToString(),
                        LinkUrl = item1["LinkUrl"].ToString()
                    };
                    modeDetailData.Add(modedetail);
                }
                // Each entry has the shape { ModeType, Detail: [ { TID, ModeName, LinkUrl }, ... ]
                // }. All values go through ToString, so a DBNull column becomes an empty string.
                modeData = new
                {
                    ModeType = item["ModeType"].ToString(),
                    Detail = modeDetailData
                };
                datas.Add(modeData);
            }
            return datas;
        }

        //根据模式页面类型查找该模式类型页面的题型列表
        public object GetQuestionModeByType(APIRequest<QuestionBankRP> pRequest)
        {
            // A null or empty ModeType adds no condition, so the DAO receives an empty fragment.
            // Otherwise the fragment starts with " and ", which lets the DAO append it after its
            // own WHERE clause. The first table is returned unchanged as a DataTable.
            string ModeType = pRequest.Parameters.ModeType;
            string cond = "";
            if (!string.IsNullOrEmpty(ModeType))
            {
                cond += " and ModeType='" + EscapeSql(ModeType) + "'";
            }
            DataSet dt = new QuestionBankDAO(CurrentUserInfo).GetQuestionModeByType(cond);
            return dt.Tables[0];
        }

        //查询单词词性
        public object GetQsWordType(APIRequest<QuestionBankRP> pRequest)
        {
            // Like the other Get…Type wrappers in this region, it ignores pRequest and only fixes
            // the category code passed to GetQsCommonTypeByCodeCategory. Every one of them
            // therefore returns the same two-level Key/Value/Detail shape and differs only in the
            // rows the DAO selects for that category.
            return GetQsCommonTypeByCodeCategory("Q003");
        }

        //查询字母名称-类型
        public object GetQsNameType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q005");
        }

        //查询元音类型
        public object GetQsVowelType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q010");
        }


        //查询辅音类型
        public object GetQsConsonantType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q011");
        }


        //查询时态
        public object GetQsTenseType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q007");
        }

        //查询语态
        public object GetQsVoiceType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q008");
        }

        //查询句型
        public object GetQsSentenceType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q006");
        }

        //查询主题
        public object GetQsThemeType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q009");
        }

        //查询场景
        public object GetQsSceneType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q002");
        }

        //查询版本
        public object GetQsEditionType(APIRequest<QuestionBankRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q001");
        }

        //查询知识点
        public object GetQsKnowledge(APIRequest<QuestionBankRP> pRequest)
        {
            // Knowledge points go through the same lookup, so their children are attached by
            // ParentID and use the same swapped Key/Value naming in Detail.
            return GetQsCommonTypeByCodeCategory("Q015");
        }
        /// <summary>
        /// Turns a two-table DAO result into a parent/child list. Tables[0] holds the parent
        /// entries and Tables[1] the children, and a child is attached to a parent when its
        /// ParentID equals that parent's TID. The parent's TID is used only for matching and is not
        /// put in the output.
        /// </summary>
        public object GetQsCommonTypeByCodeCategory(string CodeCategory)
        {
            DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetQsCommonType(CodeCategory);
            DataTable dt = ds.Tables[0];
            DataTable dtChild = ds.Tables[1];

            var datas = new List<Object>();
            Object typeData = new Object();


            var childList = new List<Object>();
            Object childItem = new Object();

            foreach (DataRow item in dt.Rows)
            {
                typeData = new Object();
                childList = new List<Object>();


                // The filter compares ParentID with the parent's TID as text, so children must
                // store the same string form of that id. A parent without matching children gets
                // an empty Detail list.
                foreach (DataRow item1 in dtChild.Select(" ParentID='" + item["TID"].ToString() + "'"))
                {
                    childItem = new Object();
                    // Child entries take the row's Key column as Value and its Value column as
                    // Key, the opposite of the parent entries built below. A child row with Key
                    // "2" and Value "plural" is returned as { Value: "2", Key: "plural" }.
                    // Changing this mapping changes what callers receive in Detail.
                    childItem = new
                    {
                        Value = item1["Key"].ToString(),
                        Key = item1["Value"].ToString()
                    };
                    childList.Add(childItem);
                }
                typeData = new
                {
                    Key = item["Key"].ToString(),
                    Value = item["Value"].ToString(),
                    Detail = childList
                };
                datas.Add(typeData);
            }
            return datas;
        }
        #endregion

        #region 元素相关操作接口
        //查询题库元素列表
        public object GetElementList(APIRequest<QuestionBankRP> pRequest)
        {
            // Paging bounds come from a 1-based PageIndex. Page 3 with PageNum 10 gives startNum
            // 20 and endNum 30. A PageIndex of 0 gives a negative startNum. Both values go to the
            // DAO unchanged.
            int pageindex = pRequest.Parameters.PageIndex;
            int pagenum = pRequest.Parameters.PageNum;
            int startNum = (pageindex - 1) * pagenum;
            int endNum = pageindex * pagenum;
            string Condition = pRequest.Parameters.Condition;
            //题库元素的题型
            string ModeType = pRequest.Parameters.ModeType;
            //题库元素英文的首字母
            string FirstLetter = pRequest.Parameters.FirstLetter;
            //排序方式
            string OrderBy = pRequest.Parameters.OrderBy;

            string cond = "";

            string word_type = pRequest.Parameters.WordType;//单词词性
            string name_type = pRequest.Parameters.NameType;//字母名称
            string vowel_type = pRequest.Parameters.VowelType;//元音类型
            string consonant_type = pRequest.Parameters.ConsonantType;//辅音类型
            string tense_type = pRequest.Parameters.TenseType;//时态
            string voice_type = pRequest.Parameters.VoiceType;//语态
            string sentence_type = pRequest.Parameters.SentenceType;//句型
            string theme_type = pRequest.Parameters.ThemeType;//主题
            string scene_type = pRequest.Parameters.SceneType;//场景
            string edition_type = pRequest.Parameters.EditionType;//版本
            // Each classification filter is skipped when its value is null, empty or "-1". The
            // match is a LIKE substring test, so a value "1" also matches stored values such as
            // "11" or "3,1". GetQsList rebuilds the same ten filters.
            if (!string.IsNullOrEmpty(word_type) && word_type != "-1")
            {
                cond += " and t.word_type like '%" + EscapeSql(word_type) + "%'";
            }
            if (!string.IsNullOrEmpty(name_type) && name_type != "-1")
            {
                cond += " and t.name_type like '%" + EscapeSql(name_type) + "%'";
            }
            if (!string.IsNullOrEmpty(vowel_type) && vowel_type != "-1")
            {
                cond += " and t.vowel_type like '%" + EscapeSql(vowel_type) + "%'";
            }
            if (!string.IsNullOrEmpty(consonant_type) && consonant_type != "-1")
            {
                cond += " and t.consonant_type like '%" + EscapeSql(consonant_type) + "%'";
            }
            if (!string.IsNullOrEmpty(tense_type) && tense_type != "-1")
            {
                cond += " and t.tense_type like '%" + EscapeSql(tense_type) + "%'";
            }
            if (!string.IsNullOrEmpty(voice_type) && voice_type != "-1")
            {
                cond += " and t.voice_type like '%" + EscapeSql(voice_type) + "%'";
            }
            if (!string.IsNullOrEmpty(sentence_type) && sentence_type != "-1")
            {
                cond += " and t.sentence_type like '%" + EscapeSql(sentence_type) + "%'";
            }
            if (!string.IsNullOrEmpty(theme_type) && theme_type != "-1")
            {
                cond += " and t.theme_type like '%" + EscapeSql(theme_type) + "%'";
            }
            if (!string.IsNullOrEmpty(scene_type) && scene_type != "-1")
            {
                cond += " and t.scene_type like '%" + EscapeSql(scene_type) + "%'";
            }
            if (!string.IsNullOrEmpty(edition_type) && edition_type != "-1")
            {
                cond += " and t.edition_type like '%" + EscapeSql(edition_type) + "%'";
            }

            // The keyword's quotes are doubled in place here, not through EscapeSql. The escaped
            // text is embedded in the fragment and is also passed to the DAO as its last argument.
            // The same variable then decides the default sort below.
            if (!string.IsNullOrEmpty(Condition))
            {
                if (Condition.Contains("'"))
                {
                    Condition = Condition.Replace("'", "''");
                }
                // A row matches when the keyword occurs anywhere in EN_Title, CN_Title or Remark;
                // these three tests are ORed inside one parenthesised group, so they combine with
                // the other filters by AND.
                cond += " and (t.EN_Title like '%" + Condition + "%' or t.CN_Title like '%" + Condition + "%' or t.Remark like '%" + Condition + "%')";
            }
            //首字母只查询英文
            if (!string.IsNullOrEmpty(FirstLetter) && FirstLetter != "-1")
            {
                // The prefix test runs against both EN_Title and CN_Title. A leading Chinese
                // character can therefore select rows by CN_Title as well.
                cond += " and (t.EN_Title like '"+ EscapeSql(FirstLetter) + "%' or t.CN_Title like '" + EscapeSql(FirstLetter) + "%')";
            }
            //按语言查询数据
            string LanguageKey = pRequest.Parameters.LanguageKey;
            // A comma list becomes a quoted IN list: "EN,CN" yields " and t.LanguageKey in
            // ('EN','CN')". The Substring call drops the trailing comma that the loop adds after
            // the last item. An input of "," splits into two empty items and yields in ('','').
            if (!string.IsNullOrEmpty(LanguageKey) && LanguageKey != "")
            {
                string[] arrlang = LanguageKey.Split(',');
                string langStr = "";
                foreach (string item in arrlang)
                {
                    langStr += "'" + EscapeSql(item) + "',";
                }
                langStr = langStr.Substring(0, langStr.Length - 1);
                cond += " and t.LanguageKey in (" + langStr + ")";
            }

            // An OrderBy that fails IsSafeOrderBy is dropped silently and not reported to the
            // caller. With no usable OrderBy, a keyword search sorts by EnIndex, EN_Title,
            // CnIndex, CN_Title, and a plain listing sorts newest first. EnIndex and CnIndex are
            // not columns this method adds, so the DAO query has to provide them.
            if (!string.IsNullOrEmpty(OrderBy) && !IsSafeOrderBy(OrderBy))
            {
                OrderBy = null;
            }
            if (string.IsNullOrEmpty(OrderBy))
            {
                if (!string.IsNullOrEmpty(Condition))
                {
                    OrderBy = " EnIndex,t.EN_Title,CnIndex,t.CN_Title";
                }
                else
                {
                    OrderBy = " CreateDateTime desc";
                }
            }
            // The DAO returns the page rows in Tables[0], the total match count in the first cell
            // of Tables[1], and the word-audio rows for the listed elements in Tables[2].
            DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetElementList(ModeType, cond, startNum, endNum, OrderBy, Condition);
            DataTable dt = ds.Tables[0];
            DataTable dtWordAudio = ds.Tables[2];
            // QsAudioName is a display name derived from the stored Qs_Audio path. Rows with an
            // empty path leave the new column DBNull, which the output below turns into an empty
            // string.
            dt.Columns.Add("QsAudioName");
            //查询所有题库元素音频，转为元素名称
            string audioName = "";
            foreach (DataRow item in dt.Rows)
            {
                audioName = "";
                audioName = item["Qs_Audio"].ToString();
                if (!string.IsNullOrEmpty(audioName))
                {
                    // Only backslash separators are split, and the text after the last dot is
                    // taken as the extension. For dir\apple.mp3 this gives audioName apple.mp3,
                    // ext mp3 and nameNoExt apple. The file name has to contain a dot, otherwise
                    // ext is the whole name and the Substring length turns negative, which throws
                    // ArgumentOutOfRangeException.
                    string[] arrPath = audioName.Split('\\');
                    audioName = arrPath[arrPath.Length - 1];
                    string ext = audioName.Split('.')[audioName.Split('.').Length - 1];
                    string nameNoExt = audioName.Substring(0, audioName.Length - ext.Length - 1);
                    string[] arrNamePart = nameNoExt.Split('-');
                    // A name without a hyphen is returned as it is, with its extension. Otherwise
                    // only the last hyphen-separated part is treated as a possible timestamp
                    // suffix.
                    if (arrNamePart.Length == 1)
                    {
                        item["QsAudioName"] = arrNamePart[0] + "."+ext;
                    }
                    else
                    {
                        string timeStamp = arrNamePart[arrNamePart.Length - 1];
                       
                        DateTime audioTime;
                        // The suffix and its hyphen are removed only when the suffix parses
                        // exactly as a 17-character stamp in the pattern shown, read with the
                        // current culture. So apple-<stamp>.mp3 becomes apple.mp3, while
                        // ice-cream.mp3 keeps its full name because "cream" does not parse.
                        if (DateTime.TryParseExact(timeStamp, "yyyyMMddhhmmssfff", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out audioTime))
                        {
                            item["QsAudioName"] = nameNoExt.Substring(0, nameNoExt.Length - timeStamp.Length - 1) + "." + ext;
                        }
                        else
                        {
                            item["QsAudioName"] = nameNoExt + "." + ext;
                        }
                       
                    }
                }
            }
            //组装题库元素

            var datas = new List<Object>();
            Object eleData = new Object();

            var wordaudios = new List<Object>();

            Object eleworddata = new Object();

            foreach (DataRow item in dt.Rows)
            {
                // Word-audio rows belong to an element when their ele_ID equals its TID. An
                // element without any gets an empty talkWordAudios list.
                DataRow[] drs = dtWordAudio.Select(" ele_ID= '" + item["TID"].ToString() + "'");
                wordaudios = new List<Object>();
                if (drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        eleworddata = new Object();
                        eleworddata = new
                        {
                            AudioUrl = dr["AudioUrl"].ToString()
                        };
                        wordaudios.Add(eleworddata);
                    }
                }
                eleData = new Object();
                // Each output entry copies the element columns as strings, including __rn and the
                // *_name columns. All of them must exist in Tables[0]; an absent column makes the
                // DataRow indexer throw ArgumentException.
                eleData = new
                {
                    TID = item["TID"].ToString(),
                    Qs_Mode = item["Qs_Mode"].ToString(),
                    QsModeName = item["QsModeName"].ToString(),
                    CreateDateTime = item["CreateDateTime"].ToString(),
                    EN_Title = item["EN_Title"].ToString(),
                    CN_Title = item["CN_Title"].ToString(),
                    word_type = item["word_type"].ToString(),
                    name_type = item["name_type"].ToString(),
                    vowel_type = item["vowel_type"].ToString(),
                    consonant_type = item["consonant_type"].ToString(),
                    tense_type = item["tense_type"].ToString(),
                    voice_type = item["voice_type"].ToString(),
                    sentence_type = item["sentence_type"].ToString(),
                    theme_type = item["theme_type"].ToString(),
                    scene_type = item["scene_type"].ToString(),
                    edition_type = item["edition_type"].ToString(),
                    LinkUrl = item["LinkUrl"].ToString(),
                    Qs_Audio = item["Qs_Audio"].ToString(),
                    Qs_Img = item["Qs_Img"].ToString(),
                    __rn = item["__rn"].ToString(),
                    word_type_name = item["word_type_name"].ToString(),
                    name_type_name = item["name_type_name"].ToString(),
                    vowel_type_name = item["vowel_type_name"].ToString(),
                    consonant_type_name = item["consonant_type_name"].ToString(),
                    tense_type_name = item["tense_type_name"].ToString(),
                    voice_type_name = item["voice_type_name"].ToString(),
                    sentence_type_name = item["sentence_type_name"].ToString(),
                    theme_type_name = item["theme_type_name"].ToString(),
                    scene_type_name = item["scene_type_name"].ToString(),
                    edition_type_name = item["edition_type_name"].ToString(),
                    QsAudioName = item["QsAudioName"].ToString(),
                    Remark = item["Remark"].ToString(),
                    talkWordAudios = wordaudios
                };
                datas.Add(eleData);
            }
            // Count is the text of the first cell of Tables[1], so that table needs at least one
            // row even when the page itself is empty.
            return new
            {
                Data = datas,
                Count = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        //查询题库元素详情
        public object GetElementDetail(APIRequest<QuestionBankRP> pRequest)
        {
            // The element id arrives in the QsTid parameter. Both tables are returned unchanged:
            // the element row or rows in Tables[0] and the element's line images in Tables[1].
            string EleTid = pRequest.Parameters.QsTid;
            DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetElementDetail(EleTid);


            return new
            {
                QsInfo = ds.Tables[0],
                LineImgs = ds.Tables[1]
            };
        }

        //查询题目列表
        public object GetQsList(APIRequest<QuestionBankRP> pRequest)
        {
            // Uses the same 1-based paging as GetElementList; page 2 with PageNum 20 gives
            // startNum 20 and endNum 40.
            int pageindex = pRequest.Parameters.PageIndex;
            int pagenum = pRequest.Parameters.PageNum;
            int startNum = (pageindex - 1) * pagenum;
            int endNum = pageindex * pagenum;
            string Condition = pRequest.Parameters.Condition;
            //题目模式
            string QsMode = pRequest.Parameters.QsMode;
            //题目类型
            string ModeType = pRequest.Parameters.ModeType;
            System.Int32? IsEnabled = pRequest.Parameters.IsEnabled;

            string knowledge = pRequest.Parameters.knowledge;
            string ExamID = pRequest.Parameters.ExamID;

            //模式详细ID
            string ModeDetailID = pRequest.Parameters.ModeDetailID;
            //排序方式
            string OrderBy = pRequest.Parameters.OrderBy;

            string cond = "";
            string word_type = pRequest.Parameters.WordType;//单词词性
            string name_type = pRequest.Parameters.NameType;//字母名称
            string vowel_type = pRequest.Parameters.VowelType;//元音类型
            string consonant_type = pRequest.Parameters.ConsonantType;//辅音类型
            string tense_type = pRequest.Parameters.TenseType;//时态
            string voice_type = pRequest.Parameters.VoiceType;//语态
            string sentence_type = pRequest.Parameters.SentenceType;//句型
            string theme_type = pRequest.Parameters.ThemeType;//主题
            string scene_type = pRequest.Parameters.SceneType;//场景
            string edition_type = pRequest.Parameters.EditionType;//版本
            if (!string.IsNullOrEmpty(word_type) && word_type != "-1")
            {
                cond += " and t.word_type like '%" + EscapeSql(word_type) + "%'";
            }
            if (!string.IsNullOrEmpty(name_type) && name_type != "-1")
            {
                cond += " and t.name_type like '%" + EscapeSql(name_type) + "%'";
            }
            if (!string.IsNullOrEmpty(vowel_type) && vowel_type != "-1")
            {
                cond += " and t.vowel_type like '%" + EscapeSql(vowel_type) + "%'";
            }
            if (!string.IsNullOrEmpty(consonant_type) && consonant_type != "-1")
            {
                cond += " and t.consonant_type like '%" + EscapeSql(consonant_type) + "%'";
            }
            if (!string.IsNullOrEmpty(tense_type) && tense_type != "-1")
            {
                cond += " and t.tense_type like '%" + EscapeSql(tense_type) + "%'";
            }
            if (!string.IsNullOrEmpty(voice_type) && voice_type != "-1")
            {
                cond += " and t.voice_type like '%" + EscapeSql(voice_type) + "%'";
            }
            if (!string.IsNullOrEmpty(sentence_type) && sentence_type != "-1")
            {
                cond += " and t.sentence_type like '%" + EscapeSql(sentence_type) + "%'";
            }
            if (!string.IsNullOrEmpty(theme_type) && theme_type != "-1")
            {
                cond += " and t.theme_type like '%" + EscapeSql(theme_type) + "%'";
            }
            if (!string.IsNullOrEmpty(scene_type) && scene_type != "-1")
            {
                cond += " and t.scene_type like '%" + EscapeSql(scene_type) + "%'";
            }
            if (!string.IsNullOrEmpty(edition_type) && edition_type != "-1")
            {
                cond += " and t.edition_type like '%" + EscapeSql(edition_type) + "%'";
            }
            // The question mode is an exact match, unlike the LIKE filters above.
            if (!string.IsNullOrEmpty(QsMode) && QsMode != "-1")
            {
                cond += " and t.Qs_Mode='" + EscapeSql(QsMode) + "'";
            }

            // IsEnabled is nullable. Null and -1 both leave the filter out, and any other number
            // is embedded as quoted text; 1 gives " and t.IsEnabled='1'".
            if (IsEnabled != null && IsEnabled != -1)
            {
                cond += " and t.IsEnabled='" + IsEnabled + "'";
            }

            if (!string.IsNullOrEmpty(knowledge) && knowledge != "-1")
            {
                // knowCode holds a comma list. Wrapping both the column and the search value in
                // commas makes only whole codes match. For knowCode "3,12" the column becomes
                // ",3,12,", which matches knowledge "12" but not "1".
                cond += " and ','+t.knowCode+',' like '%," + EscapeSql(knowledge) + ",%'";
            }

            if (!string.IsNullOrEmpty(Condition))
            {
                if (Condition.Contains("'"))
                {
                    Condition = Condition.Replace("'", "''");
                }
                // Titles and QsCode are substring matches, while Remark is matched only as a
                // prefix here.
                cond += " and (t.EN_Title like '%" + Condition + "%' or t.CN_Title like '%" + Condition + "%'  or t.QsCode like '%" + Condition + "%' or t.Remark like '" + Condition + "%' )";
            }



            // Results sort newest first unless the client sends an OrderBy that IsSafeOrderBy
            // accepts; that value is then used verbatim, padded with spaces. ExamID and
            // ModeDetailID go to the DAO without any checks in this method.
            string orderSql = " CreateDateTime desc";
            if (!string.IsNullOrEmpty(OrderBy) && IsSafeOrderBy(OrderBy))
            {
                orderSql = " " + OrderBy + " ";
            }
            DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetQsList(ModeType, cond, startNum, endNum, ExamID, ModeDetailID, orderSql);

           
            // Tables[2] maps edition codes (ECode) to names (EName), and Tables[3] lists the
            // knowledge codes (KCode) used for the flag columns below.
            DataTable dt = ds.Tables[0];
            DataTable dtEdition = ds.Tables[2];
            DataTable dtKnowledge = ds.Tables[3];
            string strKcode = "";
            // For each knowledge code, one string column named "KCode" plus the code is added. It
            // holds "1" when the row's comma-wrapped knowCode contains that code and "0"
            // otherwise. With codes 4 and 7 and a row whose knowCode is "4,9", KCode4 is "1" and
            // KCode7 is "0". Duplicate KCode values would add the same column name twice, which
            // DataColumnCollection rejects with DuplicateNameException.
            for (int i = 0; i < dtKnowledge.Rows.Count; i++)
            {
                strKcode = "KCode" + dtKnowledge.Rows[i]["KCode"].ToString();
                dt.Columns.Add(strKcode);
                foreach (DataRow item in dt.Rows)
                {
                    if (("," + item["knowCode"] + ",").Contains("," + dtKnowledge.Rows[i]["KCode"] + ","))
                    {
                        item[strKcode] = "1";
                    }
                    else
                    {
                        item[strKcode] = "0";
                    }
                }
            }

            //组装题目单词 加载版本信息
            dt.Columns.Add("Edition1");
            dt.Columns.Add("Edition2");
            dt.Columns.Add("Edition3");
            dt.Columns.Add("Edition4");
            dt.Columns.Add("Edition5");
            string editions = "";
            // Up to five codes from the row's comma-separated edition_type are resolved to names
            // in Edition1 to Edition5, in stored order. For "A,B", Edition1 and Edition2 get the
            // EName of A and of B. Codes after the fifth are ignored, and a code with no matching
            // ECode leaves its column DBNull.
            foreach (DataRow drr in dt.Rows)
            {
                editions = drr["edition_type"].ToString();
                if (!string.IsNullOrEmpty(editions))
                {
                    string[] arrEdition = editions.Split(',');
                    if (arrEdition.Length > 0)
                    {
                        for (int i = 0; i < arrEdition.Length && i < 5; i++)
                        {
                            DataRow[] drrs = dtEdition.Select(" ECode='" + arrEdition[i] + "'");
                            if (drrs.Length > 0)
                            {
                                drr["Edition" + (i + 1)] = drrs[0]["EName"].ToString();
                            }
                        }
                    }
                }
            }
            // Data is ds.Tables[0], the same DataTable object as dt, so it carries the KCode and
            // Edition columns added above.
            return new
            {
                Data = ds.Tables[0],
                Count = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        //查询题目详情
        public object GetQsDetail(APIRequest<QuestionBankRP> pRequest)
        {
            // The tables come back in a fixed order: the question row, its options, its guide
            // images, and the audio rows for its dialogue words. SyncQsToExam also calls
            // GetQsDetail and passes the whole DataSet on to AddQsInExam.
            string QsTid = pRequest.Parameters.QsTid;

            DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetQsDetail(QsTid);
            DataTable dtQs = ds.Tables[0];//题目基本信息
            DataTable dtOption = ds.Tables[1];//题目选项
            DataTable dtLineImg = ds.Tables[2];//题目引导图
            DataTable dtWordAudio = ds.Tables[3];//题目引导图音频
            Object options = new Object();

            var dataOp = new List<Object>();
            var ImgrightData = new List<Object>();
            var ImgwrongData = new List<Object>();
            var audData = new List<Object>();
            // Options keep the DAO's row order. OptionSort is passed through as text and is not
            // used for ordering here.
            foreach (DataRow item2 in dtOption.Rows)
            {
                options = new Object();
                options = new
                {
                    TID = item2["TID"].ToString(),
                    TextOption = item2["TextOption"].ToString(),
                    ImgOption = item2["ImgOption"].ToString(),
                    AudioOption = item2["AudioOption"].ToString(),
                    OptionCode = item2["OptionCode"].ToString(),
                    OptionSort = item2["OptionSort"].ToString()

                };
                dataOp.Add(options);
            }

            // Only an ImgType of exactly "right" goes to ImgRight. Every other value, including an
            // empty one, lands in ImgWrong.
            foreach (DataRow item3 in dtLineImg.Rows)
            {
                if (item3["ImgType"].ToString() == "right")
                {
                    options = new Object();
                    options = new
                    {
                        TID = item3["TID"].ToString(),
                        ImgUrl = item3["ImgUrl"].ToString(),
                        sort = item3["sort"].ToString()
                    };
                    ImgrightData.Add(options);
                }
                else
                {
                    options = new Object();
                    options = new
                    {
                        TID = item3["TID"].ToString(),
                        ImgUrl = item3["ImgUrl"].ToString(),
                        sort = item3["sort"].ToString()
                    };
                    ImgwrongData.Add(options);
                }
            }
            //获取对话单词
            List<Object> wordData = new List<Object>();
            // Dialogue words come from the first question row's EN_Title with the listed
            // punctuation removed, split on single spaces. When there is no question row, the
            // source is empty and yields one empty word. "Hello, world!" becomes ["Hello",
            // "world"].
            string[] talkword = Regex.Replace(dtQs.Rows.Count > 0 ? dtQs.Rows[0]["EN_Title"].ToString() : "", "[\\-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”-]", "").Split(' ');
            string word = "";
            // Audio rows are paired with words by position, so the DAO's row order decides which
            // word each audio gets. With three audio rows and two words, the third entry gets an
            // empty Word. Words without an audio row are dropped, and double spaces in the title
            // create empty words that shift the pairing.
            for (int i = 0; i < dtWordAudio.Rows.Count; i++)
            {
                word = "";
                if (talkword.Length > i)
                {
                    word = talkword[i];
                }
                options = new Object();
                options = new
                {
                    TID = dtWordAudio.Rows[i]["TID"].ToString(),
                    Word = word,
                    AudioUrl = dtWordAudio.Rows[i]["AudioUrl"].ToString(),
                    sort = dtWordAudio.Rows[i]["sort"].ToString()
                };
                wordData.Add(options);
            }


            // QsInfo is returned as the raw DataTable, while options, images and dialogue words
            // are lists of anonymous objects with every value as a string.
            return new
            {
                QsInfo = dtQs,
                Options = dataOp,
                ImgRight = ImgrightData,
                ImgWrong = ImgwrongData,
                talkWords = wordData
            };
        }


        //查询可新增的元素列表，与元素库对比之后，没有的元素可新增
        public object GetElementForCheck(APIRequest<QuestionBankRP> pRequest)
        {

            // Splits a title into pieces and reports, for each piece, whether an element with that
            // title exists. A null or empty QsTitle skips the lookup and returns a bare object
            // with no properties.
            string EnTitle = pRequest.Parameters.QsTitle;
            object data = new Object();

            if (!string.IsNullOrEmpty(EnTitle))
            {
                // Punctuation is removed before splitting, so "apple, pear." is checked as "apple"
                // and "pear". Apostrophes are kept and doubled for the SQL literals built below.
                EnTitle = Regex.Replace(EnTitle, "[\\-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”-]", "").Trim();
                if (EnTitle.Contains("'"))
                {
                    EnTitle = EnTitle.Replace("'", "''");
                }
                string type = "en";
                char[] arrTitleChar = EnTitle.ToCharArray();
                if (arrTitleChar.Length > 0)
                {
                    // Only the first character decides the split mode. A code point from 0x4E00 to
                    // 0x9FCB, the CJK Unified Ideographs range, selects per-character splitting.
                    // Anything else, including a mixed title that starts with a Latin letter, is
                    // split on spaces.
                    if ((int)arrTitleChar[0] >= 0x4E00 && (int)arrTitleChar[0] <= 0x9FCB)
                    {
                        type = "cn";
                    }
                    else
                    {
                        type = "en";
                    }
                }

                string[] arrName;
                if (type == "en")
                {
                    arrName = EnTitle.Split(' ');
                }
                else
                {
                    // A Chinese title is split into single characters, so a two-character title
                    // becomes two one-character pieces; any spaces in it become pieces of their
                    // own.
                    string[] arrChar = new string[arrTitleChar.Length];
                    for (int i = 0; i < arrTitleChar.Length; i++)
                    {
                        arrChar[i] = arrTitleChar[i].ToString();
                    }
                    arrName = arrChar;
                }

                string strName = "";
                List<string> names = new List<string>();
                // Builds the quoted IN list from the pieces and keeps them in names, in order and
                // with duplicates. "red apple" gives " and (t.EN_Title in ('red','apple') or
                // t.CN_Title in ('red','apple'))". An empty piece from a double space is included
                // as ''.
                for (int i = 0; i < arrName.Length; i++)
                {
                    names.Add(arrName[i]);
                    if (i != 0)
                    {
                        strName += ",";
                    }
                    strName += "'" + arrName[i] + "'";
                }
                if (!string.IsNullOrEmpty(strName))
                {
                    strName = " and (t.EN_Title in (" + strName + ") or t.CN_Title in (" + strName + "))";
                }
                DataTable dt = (new QuestionBankDAO(CurrentUserInfo)).GetElementForCheck(strName).Tables[0];

                var datas = new List<Object>();
                Object modeData = new Object();
                foreach (string name in names)
                {
                    // Names still hold doubled quotes, and DataTable expressions also read '' as
                    // one quote, so the Select compares against the unescaped title. The quotes
                    // are undoubled again for the returned EN_Title. Only the first matching row
                    // supplies TID, audio and image.
                    DataRow[] drs = dt.Select(" EN_Title='" + name + "'");
                    if (drs.Length > 0)
                    {
                        modeData = new
                        {
                            TID = drs[0]["TID"].ToString(),
                            EN_Title = name.Replace("''", "'"),
                            Qs_Audio = drs[0]["Qs_Audio"].ToString(),
                            Qs_Img = drs[0]["Qs_Img"].ToString(),
                            IsAvailable = "true"
                        };
                    }
                    else
                    {
                        modeData = new
                        {
                            TID = "",
                            EN_Title = name.Replace("''", "'"),
                            Qs_Audio = "",
                            Qs_Img = "",
                            IsAvailable = "false"
                        };
                    }
                    datas.Add(modeData);
                }
                data = datas;
            }

            return data;
        }


        //查询元素可选取范围
        public object GetEleRange(APIRequest<QuestionBankRP> pRequest)
        {
            // Lists the elements in the same range as a given element, paged like GetElementList.
            // Without an EleTid, or when no element row is found, it returns a bare object and
            // does not call GetElementRangeList.
            string EleTid = pRequest.Parameters.EleTid;
            string RangType = pRequest.Parameters.RangType;
            string Condition = pRequest.Parameters.Condition;
            int pageindex = pRequest.Parameters.PageIndex;
            int pagenum = pRequest.Parameters.PageNum;
            int startNum = (pageindex - 1) * pagenum;
            int endNum = pageindex * pagenum;
            object data =new Object();
            if (!string.IsNullOrEmpty(EleTid))
            {
                DataTable dt = (new QuestionBankDAO(CurrentUserInfo)).GetElementDetail(EleTid).Tables[0];

              
                if (!string.IsNullOrEmpty(Condition))
                {
                    // The keyword becomes its own SQL fragment and is passed to the DAO separately
                    // from the range condition. Titles are substring matches and Remark is a
                    // prefix match.
                    Condition = " and (t.EN_Title like '%" + EscapeSql(Condition) + "%' or t.CN_Title like '%" + EscapeSql(Condition) + "%' or t.Remark like '" + EscapeSql(Condition) + "%')";
                }
                if (dt.Rows.Count > 0)
                {
                    string cond = "";

                    // In "edit" mode the range is every element whose Remark contains this
                    // element's Remark. An empty Remark gives like '%%', which any non-null Remark
                    // satisfies.
                    if (RangType == "edit")
                    {
                        string remark = dt.Rows[0]["Remark"].ToString();
                        cond = " and Remark like '%" + EscapeSql(remark) + "%'";
                    }
                    else
                    {
                        // Any other RangType ORs together one LIKE test per comma-separated value
                        // of nine classification columns of the element; edition_type is not among
                        // them. For word_type "1,3" and theme_type "7" the condition is " and (
                        // word_type like '%1%'  or  word_type like '%3%'  or  theme_type like
                        // '%7%' )".
                        List<string> typeConds = new List<string>();
                        string wordType = dt.Rows[0]["word_type"].ToString();
                        string nameType = dt.Rows[0]["name_type"].ToString();
                        string vowelType = dt.Rows[0]["vowel_type"].ToString();
                        string consonantType = dt.Rows[0]["consonant_type"].ToString();
                        string tenseType = dt.Rows[0]["tense_type"].ToString();
                        string voiceType = dt.Rows[0]["voice_type"].ToString();
                        string sentenceType = dt.Rows[0]["sentence_type"].ToString();
                        string themeType = dt.Rows[0]["theme_type"].ToString();
                        string sceneType = dt.Rows[0]["scene_type"].ToString();

                        if (!string.IsNullOrEmpty(wordType))
                        {
                            foreach (string item in wordType.Split(','))
                            {
                                typeConds.Add(" word_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(nameType))
                        {
                            foreach (string item in nameType.Split(','))
                            {
                                typeConds.Add(" name_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(vowelType))
                        {
                            foreach (string item in vowelType.Split(','))
                            {
                                typeConds.Add(" vowel_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(consonantType))
                        {
                            foreach (string item in consonantType.Split(','))
                            {
                                typeConds.Add(" consonant_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(tenseType))
                        {
                            foreach (string item in tenseType.Split(','))
                            {
                                typeConds.Add(" tense_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(voiceType))
                        {
                            foreach (string item in voiceType.Split(','))
                            {
                                typeConds.Add(" voice_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(sentenceType))
                        {
                            foreach (string item in sentenceType.Split(','))
                            {
                                typeConds.Add(" sentence_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(themeType))
                        {
                            foreach (string item in themeType.Split(','))
                            {
                                typeConds.Add(" theme_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }
                        if (!string.IsNullOrEmpty(sceneType))
                        {
                            foreach (string item in sceneType.Split(','))
                            {
                                typeConds.Add(" scene_type like '%" + EscapeSql(item) + "%' ");
                            }
                        }

                        if (typeConds.Count > 0)
                        {
                            for (int i = 0; i < typeConds.Count; i++)
                            {
                                if (i != 0)
                                {
                                    cond += " or ";
                                }
                                cond += typeConds[i];
                            }
                            cond = " and ("+cond+")";
                        }
                        else
                        {
                            // An element with no classification values gets a condition that is
                            // always false, so the page is empty, while Count is still read from
                            // Tables[1].
                            cond = " and 1=0";

                        }
                    }
                    // startNum and endNum follow the same 1-based paging. The range condition and
                    // the keyword fragment travel as separate arguments.
                    DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetElementRangeList(startNum, endNum, cond,Condition);
                    data = new
                    {
                        Data = ds.Tables[0],
                        Count = ds.Tables[1].Rows[0][0].ToString()
                    };
                }
               
               
            }

         

            return data;
        }
        #endregion

        #region 元素保存和删除操作
        //保存元素
        public object SaveElementInfo(APIRequest<QuestionBankRP> pRequest)
        {
            // Creates an element when SaveData.TID is empty and otherwise updates the element with
            // that id, then writes its word audios, all inside one transaction. Returns the
            // element id as a string once committed.
            SaveData saveData = pRequest.Parameters.SaveData;
            string TID = "";
            // The using block disposes the transaction's connection, and the finally block
            // disposes the transaction itself.
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    // The QsModeType text is mapped to a mode TID through the element mode table.
                    // An unknown or empty type leaves Qs_Mode unset on the info object.
                    DataTable dtModeType = (new QuestionBankDAO(CurrentUserInfo)).GetEleQsModeType().Tables[0];
                    string QsMode = "";
                    if (!string.IsNullOrEmpty(saveData.QsModeType))
                    {
                        DataRow[] drsType = dtModeType.Select(" ModeType='" + saveData.QsModeType + "'");
                        if (drsType.Length > 0)
                        {
                            QsMode = drsType[0]["TID"].ToString();
                        }
                    }
                    //元素
                    MS70_Questions_ElementDAO qsElementDAO = new MS70_Questions_ElementDAO(CurrentUserInfo);
                    MS70_Questions_ElementInfo qsInfo = new MS70_Questions_ElementInfo();

                    if (!string.IsNullOrEmpty(saveData.TID))
                    {
                        // Guid.Parse throws FormatException for a malformed TID. That is not an
                        // OperationExpection, so it bypasses the catch and leaves only through the
                        // finally block.
                        qsInfo.TID = Guid.Parse(saveData.TID);
                    }
                    else
                    {
                        qsInfo.TID = Guid.NewGuid();
                    }
                    if (!string.IsNullOrEmpty(saveData.EnTitle))
                    {
                        qsInfo.EN_Title = saveData.EnTitle;
                        qsInfo.Label = saveData.EnTitle;
                    }
                    // When both titles are given, Label ends up as the Chinese title because it is
                    // assigned last. When only one is given, Label copies that one.
                    if (!string.IsNullOrEmpty(saveData.CnTitle))
                    {
                        qsInfo.CN_Title = saveData.CnTitle;
                        qsInfo.Label = saveData.CnTitle;
                    }
                    if (!string.IsNullOrEmpty(saveData.QsImg))
                    {
                        qsInfo.Qs_Img = saveData.QsImg;
                    }
                    if (!string.IsNullOrEmpty(saveData.QsAudio))
                    {
                        qsInfo.Qs_Audio = saveData.QsAudio;
                    }
                    if (!string.IsNullOrEmpty(QsMode))
                    {
                        qsInfo.Qs_Mode = QsMode;
                    }
                    // Remark is assigned even when null or empty, unlike the other optional
                    // fields, which are set only when supplied.
                    qsInfo.Remark = saveData.Remark;
                    if (!string.IsNullOrEmpty(saveData.LanguageKey))
                    {
                        qsInfo.LanguageKey = saveData.LanguageKey;
                    }
                    else
                    {
                        // Elements saved without a LanguageKey are stored as "EN", so
                        // GetElementList's language filter finds them under that key.
                        qsInfo.LanguageKey = "EN";
                    }
                    if (!string.IsNullOrEmpty(saveData.WordType))
                    {
                        qsInfo.word_type = saveData.WordType;
                    }
                    if (!string.IsNullOrEmpty(saveData.NameType))
                    {
                        qsInfo.name_type = saveData.NameType;
                    }
                    // A vowel type the DAO does not find is added as a new system key. Tables[0]
                    // holds the existing matches and Tables[1] the next id. With no match and a
                    // next id of 12, the element stores "12", and a key is created in the category
                    // GetQsVowelType reads, with Key "12", sort 12 and the submitted text as
                    // Value, in this transaction. When Tables[0] has rows, the value is stored as
                    // submitted.
                    if (!string.IsNullOrEmpty(saveData.VowelType))
                    {
                       DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetVowelTypeForAdd(saveData.VowelType);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            qsInfo.vowel_type = saveData.VowelType;
                        }
                        else
                        {
                            // Convert.ToInt32 reads the first cell of Tables[1], so that table
                            // must have a row whenever no match was found.
                            Int32 id = Convert.ToInt32(ds.Tables[1].Rows[0][0]);
                            qsInfo.vowel_type = id.ToString();
                            SCM01_SystemKeyInfoDAO skeydao = new SCM01_SystemKeyInfoDAO(CurrentUserInfo);
                            SCM01_SystemKeyInfoInfo skeyInfo = new SCM01_SystemKeyInfoInfo();
                            skeyInfo.TID = Guid.NewGuid();
                            skeyInfo.CodeCategory = "Q010";
                            skeyInfo.IsEnabled = 1;
                            skeyInfo.Key = id.ToString();
                            skeyInfo.Language = "CN";
                            skeyInfo.sort = id;
                            skeyInfo.Value = saveData.VowelType;
                            skeyInfo.Remark = "题库元素类--元音";
                            skeydao.Create(skeyInfo, trans);
                        }
                    }
                    // Consonant types take the same create-if-absent path, using the category
                    // GetQsConsonantType reads.
                    if (!string.IsNullOrEmpty(saveData.ConsonantType))
                    {
                        DataSet ds = (new QuestionBankDAO(CurrentUserInfo)).GetConsonantTypeForAdd(saveData.ConsonantType);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            qsInfo.consonant_type = saveData.ConsonantType;
                        }
                        else
                        {
                            Int32 id = Convert.ToInt32(ds.Tables[1].Rows[0][0]);
                            qsInfo.consonant_type = id.ToString();
                            SCM01_SystemKeyInfoDAO skeydao = new SCM01_SystemKeyInfoDAO(CurrentUserInfo);
                            SCM01_SystemKeyInfoInfo skeyInfo = new SCM01_SystemKeyInfoInfo();
                            skeyInfo.TID = Guid.NewGuid();
                            skeyInfo.CodeCategory = "Q011";
                            skeyInfo.IsEnabled = 1;
                            skeyInfo.Key = id.ToString();
                            skeyInfo.Language = "CN";
                            skeyInfo.sort = id;
                            skeyInfo.Value = saveData.ConsonantType;
                            skeyInfo.Remark = "题库元素类--辅音";
                            skeydao.Create(skeyInfo, trans);
                        }
                    }
                    if (!string.IsNullOrEmpty(saveData.TenseType))
                    {
                        qsInfo.tense_type = saveData.TenseType;
                    }
                    if (!string.IsNullOrEmpty(saveData.VoiceType))
                    {
                        qsInfo.voice_type = saveData.VoiceType;
                    }
                    if (!string.IsNullOrEmpty(saveData.SentenceType))
                    {
                        qsInfo.sentence_type = saveData.SentenceType;
                    }
                    if (!string.IsNullOrEmpty(saveData.ThemeType))
                    {
                        qsInfo.theme_type = saveData.ThemeType;
                    }
                    if (!string.IsNullOrEmpty(saveData.SceneType))
                    {
                        qsInfo.scene_type = saveData.SceneType;
                    }
                    if (!string.IsNullOrEmpty(saveData.EditionType))
                    {
                        qsInfo.edition_type = saveData.EditionType;
                    }

                    //元素
                    TS70_02_Element_ExtendForWordAudioDAO audioextendDAO = new TS70_02_Element_ExtendForWordAudioDAO(CurrentUserInfo);
                    TS70_02_Element_ExtendForWordAudioInfo audextendInfo = new TS70_02_Element_ExtendForWordAudioInfo();
                    List<TS70_02_Element_ExtendForWordAudioInfo> audioList = new List<TS70_02_Element_ExtendForWordAudioInfo>();

                    // Each submitted word audio becomes a new row with a fresh GUID, and its
                    // ele_ID is the element's TID. That TID is already fixed here, whether it was
                    // parsed or newly generated.
                    if (saveData.talkWords != null)
                    {
                        foreach (TalkWords talk in saveData.talkWords)
                        {
                            audextendInfo = new TS70_02_Element_ExtendForWordAudioInfo();
                            audextendInfo.TID = Guid.NewGuid();
                            audextendInfo.ele_ID = qsInfo.TID.ToString();
                            audextendInfo.AudioUrl = talk.AudioUrl;
                            audextendInfo.sort = talk.sort;
                            audioList.Add(audextendInfo);
                        }
                    }

                    #region 操作数据库
                    //先删除所有旧数据
                    new MS70_Questions_ElementDAO(CurrentUserInfo).DeleteQsAndEleOptionsByQsTids(qsInfo.TID.ToString(), trans);
                    //操作元素
                    if (!string.IsNullOrEmpty(saveData.TID))
                    {
                        // An existing id goes through UpdateNotNull and a new one through Create.
                        // The delete call just before uses the same TID and the same transaction,
                        // so a rollback also undoes whatever it removed.
                        qsElementDAO.UpdateNotNull(qsInfo, trans);
                    }
                    else
                    {
                        qsElementDAO.Create(qsInfo, trans);
                    }

                    // Audio rows are created after the element row, in the order they were
                    // submitted.
                    foreach (TS70_02_Element_ExtendForWordAudioInfo item in audioList)
                    {
                        audioextendDAO.Create(item, trans);
                    }
                    #endregion

                    TID = qsInfo.TID.ToString();
                    // The id is set just before Commit, so it is returned only when the whole save
                    // went through.
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rollback runs only while the connection is still open. The
                    // OperationExpection's error code and message are carried over into the
                    // APIException.
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }

        //删除元素
        public object DeleteElementInfo(APIRequest<QuestionBankRP> pRequest)
        {
            // EleTids goes to the DAO as one string, so a comma list deletes several elements in
            // one transaction. An empty value commits without deleting, and the method returns an
            // empty string.
            string EleTids = pRequest.Parameters.EleTid;

            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(EleTids))
                    {
                        new MS70_Questions_ElementDAO(CurrentUserInfo).DeleteByEleTids(EleTids, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return "";
        }
        #endregion

        #region 题目保存和删除操作
        //添加题目
        public object AddQsInfo(APIRequest<QuestionBankRP> pRequest)
        {
            //元素数据
            SaveData savedata = pRequest.Parameters.SaveData;

            string TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    //操作题目
                    MS71_QuestionsBankDAO qsDAO = new MS71_QuestionsBankDAO(CurrentUserInfo);
                    MS71_QuestionsBankInfo qsInfo = new MS71_QuestionsBankInfo();
                    List<MS71_QuestionsBankInfo> qsInfoList = new List<MS71_QuestionsBankInfo>();
                    // One GUID ties the question together: it is the stem row's TID, every
                    // option's ParentID, and the ele_ID of every guide image and word audio.
                    Guid qsTid = Guid.NewGuid();

                    //题目信息
                    qsInfo = new MS71_QuestionsBankInfo();
                    qsInfo.TID = qsTid;
                    // Stem and options live in the same question table and are told apart by
                    // ele_Mode. The options built below use their own marker and point to the stem
                    // through ParentID.
                    qsInfo.ele_Mode = "题干";
                    qsInfo.Qs_Mode = savedata.QsMode;

                    qsInfo.Qs_Img = savedata.QsImg;
                    qsInfo.Qs_Audio = savedata.QsAudio;
                    qsInfo.EN_Title = savedata.EnTitle;
                    qsInfo.CN_Title = savedata.CnTitle;
                    if (!string.IsNullOrEmpty(savedata.Answer))
                    {
                        qsInfo.answer = savedata.Answer;
                    }
                    qsInfo.IsShowAudio = savedata.IsShowAudio;
                    qsInfo.IsShowImg = savedata.IsShowImg;
                    qsInfo.IsShowTitle = savedata.IsShowTitle;
                    // New questions start disabled, with IsSync 0.
                    qsInfo.IsEnabled = 0;
                    // QsCode is the current time as yyyyMMddHHmmssfff with its first two
                    // characters removed, which leaves 15 digits down to the millisecond. Two
                    // questions added in the same millisecond get the same code.
                    string strcode = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    qsInfo.QsCode = strcode.Substring(2, strcode.Length - 2);
                    qsInfo.Remark = savedata.Remark;
                    qsInfo.IsSync = 0;
                    if (!string.IsNullOrEmpty(savedata.WordType))
                    {
                        qsInfo.word_type = savedata.WordType;
                    }
                    if (!string.IsNullOrEmpty(savedata.NameType))
                    {
                        qsInfo.name_type = savedata.NameType;
                    }
                    if (!string.IsNullOrEmpty(savedata.VowelType))
                    {
                        qsInfo.vowel_type = savedata.VowelType;
                    }
                    if (!string.IsNullOrEmpty(savedata.ConsonantType))
                    {
                        qsInfo.consonant_type = savedata.ConsonantType;
                    }
                    if (!string.IsNullOrEmpty(savedata.TenseType))
                    {
                        qsInfo.tense_type = savedata.TenseType;
                    }
                    if (!string.IsNullOrEmpty(savedata.VoiceType))
                    {
                        qsInfo.voice_type = savedata.VoiceType;
                    }
                    if (!string.IsNullOrEmpty(savedata.SentenceType))
                    {
                        qsInfo.sentence_type = savedata.SentenceType;
                    }
                    if (!string.IsNullOrEmpty(savedata.ThemeType))
                    {
                        qsInfo.theme_type = savedata.ThemeType;
                    }
                    if (!string.IsNullOrEmpty(savedata.SceneType))
                    {
                        qsInfo.scene_type = savedata.SceneType;
                    }
                    if (!string.IsNullOrEmpty(savedata.EditionType))
                    {
                        qsInfo.edition_type = savedata.EditionType;
                    }
                    qsInfoList.Add(qsInfo);
                    //选项操作
                    if (savedata.detail != null)
                    {
                        foreach (SaveDetail item in savedata.detail)
                        {
                            qsInfo = new MS71_QuestionsBankInfo();
                            qsInfo.TID = Guid.NewGuid();
                            if (!string.IsNullOrEmpty(item.TextOption))
                            {
                                // Option text is stored in CN_Title, and the option's image and
                                // audio in Qs_Img and Qs_Audio. Empty values leave those fields
                                // unset.
                                qsInfo.CN_Title = item.TextOption;
                            }
                            if (!string.IsNullOrEmpty(item.ImgOption))
                            {
                                qsInfo.Qs_Img = item.ImgOption;
                            }
                            if (!string.IsNullOrEmpty(item.AudioOption))
                            {
                                qsInfo.Qs_Audio = item.AudioOption;
                            }
                            qsInfo.ele_Mode = "选项";
                            qsInfo.ParentID = qsTid.ToString();
                            qsInfo.OptionCode = item.OptionCode;
                            qsInfo.OptionSort = item.OptionSort;
                            qsInfoList.Add(qsInfo);
                        }
                    }

                    //扩展操作-引导图片
                    TS71_01_Element_ExtendForLineDAO lineextendDAO = new TS71_01_Element_ExtendForLineDAO(CurrentUserInfo);
                    TS71_01_Element_ExtendForLineInfo lineextendInfo = new TS71_01_Element_ExtendForLineInfo();
                    List<TS71_01_Element_ExtendForLineInfo> lineList = new List<TS71_01_Element_ExtendForLineInfo>();

                    if (savedata.lineImgs != null)
                    {
                        foreach (LineImgs line in savedata.lineImgs)
                        {
                            lineextendInfo = new TS71_01_Element_ExtendForLineInfo();
                            lineextendInfo.TID = Guid.NewGuid();
                            lineextendInfo.ele_ID = qsTid.ToString();
                            lineextendInfo.ImgType = line.ImgType;
                            lineextendInfo.ImgUrl = line.ImgUrl;
                            lineextendInfo.sort = line.sort;
                            lineList.Add(lineextendInfo);
                        }
                    }

                    //扩展操作-对话单词
                    TS71_02_Element_ExtendForWordAudioDAO audioextendDAO = new TS71_02_Element_ExtendForWordAudioDAO(CurrentUserInfo);
                    TS71_02_Element_ExtendForWordAudioInfo audextendInfo = new TS71_02_Element_ExtendForWordAudioInfo();
                    List<TS71_02_Element_ExtendForWordAudioInfo> audioList = new List<TS71_02_Element_ExtendForWordAudioInfo>();

                    if (savedata.talkWords != null)
                    {
                        foreach (TalkWords talk in savedata.talkWords)
                        {
                            audextendInfo = new TS71_02_Element_ExtendForWordAudioInfo();
                            audextendInfo.TID = Guid.NewGuid();
                            audextendInfo.ele_ID = qsTid.ToString();
                            audextendInfo.AudioUrl = talk.AudioUrl;
                            audextendInfo.sort = talk.sort;
                            audioList.Add(audextendInfo);
                        }
                    }

                    #region 操作数据库
                    //操作题目
                    foreach (MS71_QuestionsBankInfo item in qsInfoList)
                    {
                        // Rows are written in a fixed order: stem, options, guide images, then
                        // word audios, all in one transaction. An OperationExpection anywhere
                        // rolls all of them back.
                        qsDAO.Create(item, trans);
                    }

                    foreach (TS71_01_Element_ExtendForLineInfo item in lineList)
                    {
                        lineextendDAO.Create(item, trans);
                    }
                    foreach (TS71_02_Element_ExtendForWordAudioInfo item in audioList)
                    {
                        audioextendDAO.Create(item, trans);
                    }
                    #endregion

                    TID = qsTid.ToString();
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }
        //批量新增题目
        public object AddListQsInfo(APIRequest<QuestionBankRP> pRequest)
        {
            //元素数据
            List<SaveData> listSavedata = pRequest.Parameters.ListSaveData;

            string TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    int i = 0;
                    // Each item goes through the same steps as AddQsInfo, with its own new GUID
                    // tying its stem, options, images and audios together.
                    foreach (SaveData savedata in listSavedata)
                    {
                        //操作题目
                        MS71_QuestionsBankDAO qsDAO = new MS71_QuestionsBankDAO(CurrentUserInfo);
                        MS71_QuestionsBankInfo qsInfo = new MS71_QuestionsBankInfo();
                        List<MS71_QuestionsBankInfo> qsInfoList = new List<MS71_QuestionsBankInfo>();
                        Guid qsTid = Guid.NewGuid();

                        //题目信息
                        qsInfo = new MS71_QuestionsBankInfo();
                        qsInfo.TID = qsTid;
                        qsInfo.ele_Mode = "题干";
                        qsInfo.Qs_Mode = savedata.QsMode;

                        qsInfo.Qs_Img = savedata.QsImg;
                        qsInfo.Qs_Audio = savedata.QsAudio;
                        qsInfo.EN_Title = savedata.EnTitle;
                        qsInfo.CN_Title = savedata.CnTitle;
                        if (!string.IsNullOrEmpty(savedata.Answer))
                        {
                            qsInfo.answer = savedata.Answer;
                        }
                        qsInfo.IsShowAudio = savedata.IsShowAudio;
                        qsInfo.IsShowImg = savedata.IsShowImg;
                        qsInfo.IsShowTitle = savedata.IsShowTitle;
                        qsInfo.IsEnabled = 0;
                        string strcode = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        // i counts the items already processed and is added to the parsed 15-digit
                        // stamp. Items created in one millisecond therefore still get distinct
                        // codes; the third item gets stamp + 2.
                        qsInfo.QsCode = (Convert.ToInt64(strcode.Substring(2, strcode.Length - 2)) + i).ToString();
                        qsInfo.Remark = savedata.Remark;
                        qsInfo.IsSync = 0;
                        if (!string.IsNullOrEmpty(savedata.WordType))
                        {
                            qsInfo.word_type = savedata.WordType;
                        }
                        if (!string.IsNullOrEmpty(savedata.NameType))
                        {
                            qsInfo.name_type = savedata.NameType;
                        }
                        if (!string.IsNullOrEmpty(savedata.VowelType))
                        {
                            qsInfo.vowel_type = savedata.VowelType;
                        }
                        if (!string.IsNullOrEmpty(savedata.ConsonantType))
                        {
                            qsInfo.consonant_type = savedata.ConsonantType;
                        }
                        if (!string.IsNullOrEmpty(savedata.TenseType))
                        {
                            qsInfo.tense_type = savedata.TenseType;
                        }
                        if (!string.IsNullOrEmpty(savedata.VoiceType))
                        {
                            qsInfo.voice_type = savedata.VoiceType;
                        }
                        if (!string.IsNullOrEmpty(savedata.SentenceType))
                        {
                            qsInfo.sentence_type = savedata.SentenceType;
                        }
                        if (!string.IsNullOrEmpty(savedata.ThemeType))
                        {
                            qsInfo.theme_type = savedata.ThemeType;
                        }
                        if (!string.IsNullOrEmpty(savedata.SceneType))
                        {
                            qsInfo.scene_type = savedata.SceneType;
                        }
                        if (!string.IsNullOrEmpty(savedata.EditionType))
                        {
                            qsInfo.edition_type = savedata.EditionType;
                        }
                        qsInfoList.Add(qsInfo);
                        //选项操作
                        if (savedata.detail != null)
                        {
                            foreach (SaveDetail item in savedata.detail)
                            {
                                qsInfo = new MS71_QuestionsBankInfo();
                                qsInfo.TID = Guid.NewGuid();
                                if (!string.IsNullOrEmpty(item.TextOption))
                                {
                                    qsInfo.CN_Title = item.TextOption;
                                }
                                if (!string.IsNullOrEmpty(item.ImgOption))
                                {
                                    qsInfo.Qs_Img = item.ImgOption;
                                }
                                if (!string.IsNullOrEmpty(item.AudioOption))
                                {
                                    qsInfo.Qs_Audio = item.AudioOption;
                                }
                                qsInfo.ele_Mode = "选项";
                                qsInfo.ParentID = qsTid.ToString();
                                qsInfo.OptionCode = item.OptionCode;
                                qsInfo.OptionSort = item.OptionSort;
                                qsInfoList.Add(qsInfo);
                            }
                        }

                        //扩展操作-引导图片
                        TS71_01_Element_ExtendForLineDAO lineextendDAO = new TS71_01_Element_ExtendForLineDAO(CurrentUserInfo);
                        TS71_01_Element_ExtendForLineInfo lineextendInfo = new TS71_01_Element_ExtendForLineInfo();
                        List<TS71_01_Element_ExtendForLineInfo> lineList = new List<TS71_01_Element_ExtendForLineInfo>();

                        if (savedata.lineImgs != null)
                        {
                            foreach (LineImgs line in savedata.lineImgs)
                            {
                                lineextendInfo = new TS71_01_Element_ExtendForLineInfo();
                                lineextendInfo.TID = Guid.NewGuid();
                                lineextendInfo.ele_ID = qsTid.ToString();
                                lineextendInfo.ImgType = line.ImgType;
                                lineextendInfo.ImgUrl = line.ImgUrl;
                                lineextendInfo.sort = line.sort;
                                lineList.Add(lineextendInfo);
                            }
                        }

                        //扩展操作-对话单词
                        TS71_02_Element_ExtendForWordAudioDAO audioextendDAO = new TS71_02_Element_ExtendForWordAudioDAO(CurrentUserInfo);
                        TS71_02_Element_ExtendForWordAudioInfo audextendInfo = new TS71_02_Element_ExtendForWordAudioInfo();
                        List<TS71_02_Element_ExtendForWordAudioInfo> audioList = new List<TS71_02_Element_ExtendForWordAudioInfo>();

                        if (savedata.talkWords != null)
                        {
                            foreach (TalkWords talk in savedata.talkWords)
                            {
                                audextendInfo = new TS71_02_Element_ExtendForWordAudioInfo();
                                audextendInfo.TID = Guid.NewGuid();
                                audextendInfo.ele_ID = qsTid.ToString();
                                audextendInfo.AudioUrl = talk.AudioUrl;
                                audextendInfo.sort = talk.sort;
                                audioList.Add(audextendInfo);
                            }
                        }

                        #region 操作数据库
                        //操作题目
                        foreach (MS71_QuestionsBankInfo item in qsInfoList)
                        {
                            qsDAO.Create(item, trans);
                        }

                        foreach (TS71_01_Element_ExtendForLineInfo item in lineList)
                        {
                            lineextendDAO.Create(item, trans);
                        }
                        foreach (TS71_02_Element_ExtendForWordAudioInfo item in audioList)
                        {
                            audioextendDAO.Create(item, trans);
                        }
                        #endregion
                        i++;
                    }
                    // A single Commit after the loop makes the batch all-or-nothing. An
                    // OperationExpection on any item also rolls back the items written before it.
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }

        /// <summary>
        /// 修改题目信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object UpdateQsInfo(APIRequest<QuestionBankRP> pRequest)
        {
            // Updates an existing question in place and rebuilds its options. With an empty
            // SaveData.TID no lists are filled, the transaction commits with no writes, and an
            // empty string is returned.
            SaveData savedata = pRequest.Parameters.SaveData; //元素数据

            string TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    //操作题目
                    MS71_QuestionsBankDAO qsDAO = new MS71_QuestionsBankDAO(CurrentUserInfo);
                    MS71_QuestionsBankInfo qsInfo = new MS71_QuestionsBankInfo();
                    List<MS71_QuestionsBankInfo> qsInfoList = new List<MS71_QuestionsBankInfo>();
                    List<MS71_QuestionsBankInfo> qsOptionsList = new List<MS71_QuestionsBankInfo>();


                    //扩展操作-引导图片
                    TS71_01_Element_ExtendForLineDAO lineextendDAO = new TS71_01_Element_ExtendForLineDAO(CurrentUserInfo);
                    TS71_01_Element_ExtendForLineInfo lineextendInfo = new TS71_01_Element_ExtendForLineInfo();
                    List<TS71_01_Element_ExtendForLineInfo> lineList = new List<TS71_01_Element_ExtendForLineInfo>();


                    //扩展操作-对话单词
                    TS71_02_Element_ExtendForWordAudioDAO audioextendDAO = new TS71_02_Element_ExtendForWordAudioDAO(CurrentUserInfo);
                    TS71_02_Element_ExtendForWordAudioInfo audextendInfo = new TS71_02_Element_ExtendForWordAudioInfo();
                    List<TS71_02_Element_ExtendForWordAudioInfo> audioList = new List<TS71_02_Element_ExtendForWordAudioInfo>();

                    //修改语法：如果已绑定考试则该题目是否加入考试为是，然后更改sync 标识为1 需重新同步。
                    if (!string.IsNullOrEmpty(savedata.TID))
                    {
                        //查询考试中是否已经引用过来
                        int isInExam = (new QuestionBankDAO(CurrentUserInfo)).GetQsInExamInfo(savedata.TID).Tables[0].Rows.Count > 0 ? 1 : 0;
                        //修改题目
                        qsInfo = qsDAO.GetByID(Guid.Parse(savedata.TID));
                        // The stored row is loaded with GetByID, and only the text fields supplied
                        // in SaveData overwrite it. Empty strings keep the current values, so a
                        // title or remark cannot be cleared through this path.
                        if (!string.IsNullOrEmpty(savedata.EnTitle))
                        {
                            qsInfo.EN_Title = savedata.EnTitle;
                        }
                        if (!string.IsNullOrEmpty(savedata.CnTitle))
                        {
                            qsInfo.CN_Title = savedata.CnTitle;
                        }
                        if (!string.IsNullOrEmpty(savedata.QsImg))
                        {
                            qsInfo.Qs_Img = savedata.QsImg;
                        }
                        if (!string.IsNullOrEmpty(savedata.QsAudio))
                        {
                            qsInfo.Qs_Audio = savedata.QsAudio;
                        }
                        if (!string.IsNullOrEmpty(savedata.Answer))
                        {
                            qsInfo.answer = savedata.Answer;
                        }
                        if (!string.IsNullOrEmpty(savedata.Remark))
                        {
                            qsInfo.Remark = savedata.Remark;
                        }

                        // The three display flags are copied unconditionally, unlike the text
                        // fields above.
                        qsInfo.IsShowAudio = savedata.IsShowAudio;
                        qsInfo.IsShowImg = savedata.IsShowImg;
                        qsInfo.IsShowTitle = savedata.IsShowTitle;

                        qsInfo.IsEnabled = 0;
                        // Every update disables the question again. IsSync becomes 1 when
                        // GetQsInExamInfo returned any row for this question, so SyncQsToExam has
                        // to push the change to the exams; otherwise it is 0.
                        qsInfo.IsSync = isInExam;

                        if (!string.IsNullOrEmpty(savedata.WordType))
                        {
                            qsInfo.word_type = savedata.WordType;
                        }
                        if (!string.IsNullOrEmpty(savedata.NameType))
                        {
                            qsInfo.name_type = savedata.NameType;
                        }
                        if (!string.IsNullOrEmpty(savedata.VowelType))
                        {
                            qsInfo.vowel_type = savedata.VowelType;
                        }
                        if (!string.IsNullOrEmpty(savedata.ConsonantType))
                        {
                            qsInfo.consonant_type = savedata.ConsonantType;
                        }
                        if (!string.IsNullOrEmpty(savedata.TenseType))
                        {
                            qsInfo.tense_type = savedata.TenseType;
                        }
                        if (!string.IsNullOrEmpty(savedata.VoiceType))
                        {
                            qsInfo.voice_type = savedata.VoiceType;
                        }
                        if (!string.IsNullOrEmpty(savedata.SentenceType))
                        {
                            qsInfo.sentence_type = savedata.SentenceType;
                        }
                        if (!string.IsNullOrEmpty(savedata.ThemeType))
                        {
                            qsInfo.theme_type = savedata.ThemeType;
                        }
                        if (!string.IsNullOrEmpty(savedata.SceneType))
                        {
                            qsInfo.scene_type = savedata.SceneType;
                        }
                        if (!string.IsNullOrEmpty(savedata.EditionType))
                        {
                            qsInfo.edition_type = savedata.EditionType;
                        }
                        qsInfoList.Add(qsInfo);
                        //先删除选项
                        qsDAO.DeleteQsOptionsByQsTids(savedata.TID, trans);
                        //选项操作
                        if (savedata.detail != null)
                        {
                            // Options are rebuilt from scratch. The existing options were deleted
                            // just above inside the transaction, and each submitted option becomes
                            // a new row with a fresh GUID whose ParentID is the question's TID
                            // string.
                            foreach (SaveDetail item in savedata.detail)
                            {
                                qsInfo = new MS71_QuestionsBankInfo();
                                qsInfo.TID = Guid.NewGuid();
                                if (!string.IsNullOrEmpty(item.TextOption))
                                {
                                    qsInfo.CN_Title = item.TextOption;
                                }
                                if (!string.IsNullOrEmpty(item.ImgOption))
                                {
                                    qsInfo.Qs_Img = item.ImgOption;
                                }
                                if (!string.IsNullOrEmpty(item.AudioOption))
                                {
                                    qsInfo.Qs_Audio = item.AudioOption;
                                }
                                qsInfo.ele_Mode = "选项";
                                qsInfo.ParentID = savedata.TID;
                                qsInfo.OptionCode = item.OptionCode;
                                qsInfo.OptionSort = item.OptionSort;
                                qsOptionsList.Add(qsInfo);
                            }
                        }

                        //扩展操作-引导图片

                        if (savedata.lineImgs != null)
                        {
                            // Guide images and word audios are built with fresh GUIDs and created
                            // below. Options are the only child rows this method deletes first.
                            foreach (LineImgs line in savedata.lineImgs)
                            {
                                lineextendInfo = new TS71_01_Element_ExtendForLineInfo();
                                lineextendInfo.TID = Guid.NewGuid();
                                lineextendInfo.ele_ID = savedata.TID;
                                lineextendInfo.ImgType = line.ImgType;
                                lineextendInfo.ImgUrl = line.ImgUrl;
                                lineextendInfo.sort = line.sort;
                                lineList.Add(lineextendInfo);
                            }
                        }

                        //扩展操作-对话单词
                        if (savedata.talkWords != null)
                        {
                            foreach (TalkWords talk in savedata.talkWords)
                            {
                                audextendInfo = new TS71_02_Element_ExtendForWordAudioInfo();
                                audextendInfo.TID = Guid.NewGuid();
                                audextendInfo.ele_ID = savedata.TID;
                                audextendInfo.AudioUrl = talk.AudioUrl;
                                audextendInfo.sort = talk.sort;
                                audioList.Add(audextendInfo);
                            }
                        }

                        TID = savedata.TID;
                    }
                    #region 操作数据库
                    //操作题目
                    foreach (MS71_QuestionsBankInfo item in qsInfoList)
                    {
                        // The stem is written with UpdateNotNull, then the new options, guide
                        // images and word audios are created, in that order and in the same
                        // transaction as the option delete.
                        qsDAO.UpdateNotNull(item, trans);
                    }

                    foreach (MS71_QuestionsBankInfo item in qsOptionsList)
                    {
                        qsDAO.Create(item, trans);
                    }

                    foreach (TS71_01_Element_ExtendForLineInfo item in lineList)
                    {
                        lineextendDAO.Create(item, trans);
                    }
                    foreach (TS71_02_Element_ExtendForWordAudioInfo item in audioList)
                    {
                        audioextendDAO.Create(item, trans);
                    }
                    #endregion

                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }


        //删除一条或者多条题目，多条题目以逗号分隔[自动删除绑定相关考试数据]
        public object DeleteQsInfo(APIRequest<QuestionBankRP> pRequest)
        {
            // QsTid may hold one id or a comma list, and the whole string goes to the DAO in one
            // transaction. An empty value commits without deleting.
            string QsTids = pRequest.Parameters.QsTid;

            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(QsTids))
                    {
                        new MS71_QuestionsBankDAO(CurrentUserInfo).DeleteQsAndEleByQsTids(QsTids, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return "";
        }
        //一个或者多个题目开通或者关闭;多个id以逗号隔开
        public object ActivationQsInfo(APIRequest<QuestionBankRP> pRequest)
        {
            // The ids are handed to the DAO as given. The method returns an empty string whether
            // or not anything changed.
            string QsTids = pRequest.Parameters.QsTid;
            string TID = "";

            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(QsTids))
                    {
                        new MS71_QuestionsBankDAO(CurrentUserInfo).ActivationQsInfoByQsTids(QsTids, trans);
                    }

                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }

        //同步题目
        public object SyncQsToExam(APIRequest<QuestionBankRP> pRequest)
        {
            // Refreshes every exam copy of a question: existing exam-detail rows are deleted and
            // re-added from the current question data, then the question's sync flag is cleared.
            string QsTid = pRequest.Parameters.QsTid;

            string TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    // An empty QsTid skips all work and commits an empty transaction. A QsTid that
                    // is not a GUID makes Guid.Parse throw FormatException further down, and that
                    // exception is not caught here.
                    if (!string.IsNullOrEmpty(QsTid))
                    {
                        //查询该题目在考试中的引用集合
                        TS72_01_ExamDetailDAO exdetaildao = new TS72_01_ExamDetailDAO(CurrentUserInfo);
                        List<TS72_01_ExamDetailInfo> exdetailInfolist = new List<TS72_01_ExamDetailInfo>();
                        exdetailInfolist = exdetaildao.QueryByOrgQsID(QsTid);
                        //查询该题目的详细信息
                        DataSet dsQs = (new QuestionBankDAO(CurrentUserInfo)).GetQsDetail(QsTid);
                        List<string> examSorts = new List<string>();
                        // Each exam reference is deleted, and its position is remembered as
                        // ExamID|sort; exam id X with sort 3 gives "X|3". References with an empty
                        // ExamID are deleted but not recorded, so they are not re-created.
                        foreach (TS72_01_ExamDetailInfo item in exdetailInfolist)
                        {
                            //删除关联数据
                            exdetaildao.DeleteByDetailID(item.TID.ToString(), trans);

                            if (!string.IsNullOrEmpty(item.ExamID))
                            {
                                examSorts.Add(item.ExamID + "|" + item.sort.ToString());
                            }

                        }

                        //批量添加考试关联题目
                        TID = new QuestionExamBLL(CurrentUserInfo).AddQsInExam(examSorts, dsQs, QsTid, trans);

                        // AddQsInExam re-creates the exam rows from the recorded positions and the
                        // question detail, and its return value is what this method returns. Only
                        // TID, IsSync and SyncDateTime are set on this fresh info object before
                        // UpdateNotNull marks the question as synced at the current server time.
                        MS71_QuestionsBankInfo qsinfo = new MS71_QuestionsBankInfo();

                        qsinfo.TID = Guid.Parse(QsTid);
                        qsinfo.IsSync = 0;
                        qsinfo.SyncDateTime = DateTime.Now;
                        new MS71_QuestionsBankDAO(CurrentUserInfo).UpdateNotNull(qsinfo, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }
        #endregion

        #region 条件拼接辅助
        //转义SQL字符串中的单引号
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value can sit inside a SQL string literal: "O'Neil"
            // becomes "O''Neil". Null passes through. LIKE wildcards such as % and _ are left as
            // they are, so they still act as wildcards inside the patterns built above.
            return value == null ? null : value.Replace("'", "''");
        }

        //排序字段只允许字母、数字、下划线、逗号、点和空格
        private static bool IsSafeOrderBy(string orderBy)
        {
            // In .NET, \w matches Unicode letters, digits and underscore, so "CreateDateTime desc,
            // t.EN_Title" passes, while text with quotes, parentheses, hyphens or semicolons
            // fails. An empty string fails because + needs at least one character, but callers
            // test for empty before calling.
            return Regex.IsMatch(orderBy, @"^[\w\s,.]+$");
        }
        #endregion
    }
}
