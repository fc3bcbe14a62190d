/*
 * Serves the question-bank, exam-paper and exam-plan screens of the current school. Most lists go
 * through Paged, which wraps a query as derived table t, numbers it with row_number, and returns
 * the (Begin, End] slice, the total and any extra statements as further tables. Fragments such as
 * Modes, KCodes, KnowJoin, Papers, Picks, QsTypes and BankNum rely on fixed aliases and parameter
 * names, so each caller binds the @SchoolID, @Stem or @PlanID it needs. Key names are resolved
 * either in SQL subqueries or in memory by FillTypeNames. The writes (reordering, unlinking,
 * soft-deleting quotas) run in the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 题库、试卷与组卷计划 DAO（当前学校；题型与键值字典另含各校共用行，SchoolID 为空）
    /// </summary>
    public class QuestionBankDAO : BaseDAO
    {
        public QuestionBankDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 课件选用试卷
        /// <summary>
        /// 可选用的试卷（别名 t）：Tables[0] 为第 (from, to] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头）</param>
        public DataSet GetExamListForCwSelected(string pWhere, int pResultFrom, int pResultTo)
        {
            // pWhere is appended after the fixed filters, so it must start with ' and' and use
            // alias t; the count repeats the same fragment.
            string papers = " from MS72_ExamPaper t where t.SchoolID=@SchoolID and t.IsDelete=0" + pWhere;
            // ExamCode breaks ties between papers created at the same moment, which keeps page
            // boundaries stable; From 0 and To 20 return the first 20.
            return ExecuteDataSet(@"select * from (select row_number() over (order by t.CreateDateTime desc,t.ExamCode) as __rn,
                    t.TID,t.ExamCode,t.TestName,t.[Type],t.Mode,t.EditionType" + papers + @") p
                where __rn>@From and __rn<=@To order by __rn
                select count(*)" + papers, new { CurrentUserInfo.SchoolID, From = pResultFrom, To = pResultTo });
        }
        #endregion

        #region 题库（QuestionBankAH）
        /// <summary>
        /// 题干标识（MS71_QuestionsBank.ele_Mode）
        /// </summary>
        private const string Stem = "题干";

        /// <summary>
        /// 当前学校可用的题型
        /// </summary>
        private const string Modes = " from MS74_QuestionMode where IsDelete=0 and isnull(SchoolID,@SchoolID)=@SchoolID";

        /// <summary>
        /// 元素、题目的类型列及其键值类别
        /// </summary>
        private static readonly string[][] TypeCategories =
        {
            new[] { "word_type", "Q003" }, new[] { "name_type", "Q005" }, new[] { "vowel_type", "Q010" }, new[] { "consonant_type", "Q011" },
            new[] { "tense_type", "Q007" }, new[] { "voice_type", "Q008" }, new[] { "sentence_type", "Q006" }, new[] { "theme_type", "Q009" },
            new[] { "scene_type", "Q002" }, new[] { "edition_type", "Q001" }
        };

        /// <summary>
        /// 题型分组：Tables[0] 为题型类别，Tables[1] 为全部题型
        /// </summary>
        public DataSet GetQuestionModeList()
        {
            // Modes keeps the school's modes plus shared ones, because isnull(SchoolID,@SchoolID)
            // turns a null SchoolID into a match. The two selects are split by a line break and
            // come back as two tables.
            return ExecuteDataSet("select distinct ModeType" + Modes + " order by ModeType\n select TID,ModeName,LinkUrl,ModeType" + Modes + " order by sort",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 题型列表
        /// </summary>
        /// <param name="pCond">附加条件（如 and ModeType='x'）</param>
        public DataSet GetQuestionModeByType(string pCond)
        {
            // pCond is appended raw after the Modes filter, so it must begin with ' and'.
            return ExecuteDataSet("select TID,ModeType,ModeName,LinkUrl,sort" + Modes + pCond + " order by sort", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 可用于元素的题型（TID, ModeType）
        /// </summary>
        public DataSet GetEleQsModeType()
        {
            // An empty condition returns every mode available to the school.
            return GetQuestionModeByType("");
        }

        /// <summary>
        /// 键值类别的选项：Tables[0] 为一级，Tables[1] 为下级（ParentID 为一级的 TID）
        /// </summary>
        public DataSet GetQsCommonType(string pCodeCategory)
        {
            // Both shared and school rows match, but only enabled ones.
            const string keys = @"select TID,[Key],Value,ParentID from SCM01_SystemKeyInfo
                where CodeCategory=@Category and IsDelete=0 and IsEnabled=1 and isnull(SchoolID,@SchoolID)=@SchoolID";
            // Top-level options have a null or empty ParentID, and both levels are ordered by
            // sort.
            return ExecuteDataSet(keys + " and isnull(ParentID,'')='' order by sort\n" + keys + " and isnull(ParentID,'')<>'' order by sort",
                new { Category = pCodeCategory, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 元素分页列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，Tables[2] 为元素的单词音频
        /// </summary>
        /// <param name="pModeType">题型类别，空为全部</param>
        /// <param name="pCond">附加条件（别名 t）</param>
        /// <param name="pOrderBy">排序</param>
        /// <param name="pCondition">搜索词（单引号已双写），用于 EnIndex/CnIndex 匹配度</param>
        public DataSet GetElementList(string pModeType, string pCond, int pBegin, int pEnd, string pOrderBy, string pCondition)
        {
            // EnIndex and CnIndex rank how well a title matches the search. With Cond 'app', the
            // title 'app' gives 0, 'apple' gives 1 and 'happy' gives 2. An empty ModeType skips
            // the mode filter.
            string inner = @"select e.TID,e.Qs_Mode,m.ModeName as QsModeName,m.LinkUrl,e.CreateDateTime,e.EN_Title,e.CN_Title,e.Qs_Audio,e.Qs_Img,e.Remark,e.LanguageKey,
                    e.word_type,e.name_type,e.vowel_type,e.consonant_type,e.tense_type,e.voice_type,e.sentence_type,e.theme_type,e.scene_type,e.edition_type,
                    case when e.EN_Title=@Cond then 0 when e.EN_Title like @Cond+'%' then 1 else 2 end as EnIndex,
                    case when e.CN_Title=@Cond then 0 when e.CN_Title like @Cond+'%' then 1 else 2 end as CnIndex
                from MS70_Questions_Element e left join MS74_QuestionMode m on m.TID=e.Qs_Mode
                where e.SchoolID=@SchoolID and e.IsDelete=0 and (@ModeType='' or m.ModeType=@ModeType)";
            // The audio query reuses inner and pCond, so it lists audio for every element matching
            // the filter, not just the page. The search term arrives with single quotes doubled
            // for inline SQL; it is undoubled here because it is bound as a parameter. A null mode
            // type or term is bound as an empty string.
            DataSet ds = Paged(inner, pCond, pOrderBy, @"select a.ele_ID,a.AudioUrl from TS70_02_Element_ExtendForWordAudio a
                where a.IsDelete=0 and a.ele_ID in (select t.TID from (" + inner + ") t where 1=1" + pCond + ") order by a.sort",
                new { CurrentUserInfo.SchoolID, ModeType = pModeType ?? "", Cond = (pCondition ?? "").Replace("''", "'"), Begin = pBegin, End = pEnd });
            // Only the page table gets *_name columns, and FillTypeNames runs one more query for
            // the key values.
            FillTypeNames(ds.Tables[0]);
            return ds;
        }

        /// <summary>
        /// 元素详情：Tables[0] 为元素，Tables[1] 为其单词音频
        /// </summary>
        public DataSet GetElementDetail(string pEleTid)
        {
            return ExecuteDataSet(@"select * from MS70_Questions_Element where TID=@TID and SchoolID=@SchoolID and IsDelete=0
                select TID,ele_ID,AudioUrl,sort from TS70_02_Element_ExtendForWordAudio where ele_ID=@TID and IsDelete=0 order by sort",
                new { TID = pEleTid ?? "", CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 元素库中符合条件的元素（别名 t）
        /// </summary>
        public DataSet GetElementForCheck(string pCond)
        {
            // pCond is appended raw and must use alias t.
            return ExecuteDataSet("select t.TID,t.EN_Title,t.CN_Title,t.Qs_Audio,t.Qs_Img from MS70_Questions_Element t where t.SchoolID=@SchoolID and t.IsDelete=0" + pCond,
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 可选作元素范围的元素分页列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pCond">类型或备注条件（列名不加别名）</param>
        /// <param name="pCondition">搜索条件（别名 t）</param>
        public DataSet GetElementRangeList(int pBegin, int pEnd, string pCond, string pCondition)
        {
            // Column names stay bare inside the query, but pCond plus pCondition and the order '
            // CreateDateTime desc' are applied to the derived table t; no extra statement follows.
            return Paged(@"select TID,EN_Title,CN_Title,Qs_Img,Qs_Audio,Qs_Mode,Remark,CreateDateTime,word_type,name_type,vowel_type,consonant_type,
                    tense_type,voice_type,sentence_type,theme_type,scene_type,edition_type
                from MS70_Questions_Element where SchoolID=@SchoolID and IsDelete=0", pCond + pCondition, " CreateDateTime desc", "",
                new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 元音类型：Tables[0] 为键等于该值的已有行，Tables[1] 为下一个键
        /// </summary>
        public DataSet GetVowelTypeForAdd(string pValue)
        {
            // Q010 is the category TypeCategories pairs with vowel_type; the consonant method
            // below uses Q011 the same way.
            return GetKeyForAdd("Q010", pValue);
        }

        /// <summary>
        /// 辅音类型：Tables[0] 为键等于该值的已有行，Tables[1] 为下一个键
        /// </summary>
        public DataSet GetConsonantTypeForAdd(string pValue)
        {
            return GetKeyForAdd("Q011", pValue);
        }

        /// <summary>
        /// 题目分页列表（题干）：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，Tables[2] 为教材版本，Tables[3] 为知识点编码
        /// </summary>
        /// <param name="pExamID">试卷ID：IsInExam 标出已在该试卷中的题目</param>
        /// <param name="pModeDetailID">计划模式ID：IsInPlan 标出已被该模式选取的题目</param>
        public DataSet GetQsList(string pModeType, string pCond, int pBegin, int pEnd, string pExamID, string pModeDetailID, string pOrderBy)
        {
            // Only stem rows, whose ele_Mode equals Stem, are listed; options are rows of the same
            // table linked by ParentID. IsInExam and IsInPlan flag a question that an undeleted
            // row links to the given paper or plan mode; null IDs are bound as empty strings. The
            // extra statements return the school's editions and the knowledge codes.
            return Paged(@"select q.*,m.ModeName as QsModeName,m.ModeType,m.LinkUrl,
                    case when exists(select 1 from TS72_01_ExamDetail d where d.ExamID=@ExamID and d.OriginalQuestionID=q.TID and d.IsDelete=0) then 1 else 0 end as IsInExam,
                    case when exists(select 1 from TS76_03_PlanDetail_QsInfo p where p.ModeID=@ModeDetailID and p.QsID=q.TID and p.IsDelete=0) then 1 else 0 end as IsInPlan
                from MS71_QuestionsBank q left join MS74_QuestionMode m on m.TID=q.Qs_Mode
                where q.SchoolID=@SchoolID and q.IsDelete=0 and q.ele_Mode=@Stem and (@ModeType='' or m.ModeType=@ModeType)", pCond, pOrderBy,
                "select ECode,EName" + Editions + "\n" + KCodes + " order by KCode",
                new { CurrentUserInfo.SchoolID, Stem, ModeType = pModeType ?? "", ExamID = pExamID ?? "", ModeDetailID = pModeDetailID ?? "", Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 题目详情：Tables[0] 为题干，Tables[1] 为选项，Tables[2] 为引导图，Tables[3] 为单词音频
        /// </summary>
        public DataSet GetQsDetail(string pQsTid)
        {
            // Options are the rows whose ParentID is the question, renamed into text, image and
            // audio option columns and ordered by OptionSort.
            return ExecuteDataSet(@"select * from MS71_QuestionsBank where TID=@TID and SchoolID=@SchoolID and IsDelete=0
                select TID,CN_Title as TextOption,Qs_Img as ImgOption,Qs_Audio as AudioOption,OptionCode,OptionSort from MS71_QuestionsBank
                    where ParentID=@TID and IsDelete=0 order by OptionSort
                select TID,ImgType,ImgUrl,sort from TS71_01_Element_ExtendForLine where ele_ID=@TID and IsDelete=0 order by sort
                select TID,AudioUrl,sort from TS71_02_Element_ExtendForWordAudio where ele_ID=@TID and IsDelete=0 order by sort",
                new { TID = pQsTid ?? "", CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 试卷中引用该题目的题目
        /// </summary>
        public DataSet GetQsInExamInfo(string pQsTid)
        {
            return ExecuteDataSet("select TID,ExamID,sort from TS72_01_ExamDetail where OriginalQuestionID=@QsID and SchoolID=@SchoolID and IsDelete=0",
                new { QsID = pQsTid, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 类别中键等于该值的行，及下一个整数键
        /// </summary>
        private DataSet GetKeyForAdd(string pCategory, string pValue)
        {
            // Shared rows are read too, so the next key is above every shared and school key of
            // the category.
            const string keys = " from SCM01_SystemKeyInfo where CodeCategory=@Category and IsDelete=0 and isnull(SchoolID,@SchoolID)=@SchoolID";
            // Each key is cast to int: keys 1, 2 and 5 give 6, and a category with no keys gives
            // 1.
            return ExecuteDataSet("select TID,[Key],Value" + keys + " and [Key]=@Value\n select isnull(max(cast([Key] as int)),0)+1" + keys,
                new { Category = pCategory, Value = pValue, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 加入各类型列的名称列（*_type_name：逗号分隔的键对应的值）
        /// </summary>
        private void FillTypeNames(DataTable pTable)
        {
            // Loads every visible key of all categories once, keyed as 'Category|Key' without
            // regard to case. When a key appears twice, for example as a shared row and a school
            // row, the first row read wins.
            var names = ExecuteDataTable("select CodeCategory,[Key],Value from SCM01_SystemKeyInfo where IsDelete=0 and isnull(SchoolID,@SchoolID)=@SchoolID",
                new { CurrentUserInfo.SchoolID }).Rows.Cast<DataRow>()
                .GroupBy(r => r["CodeCategory"] + "|" + r["Key"], StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First()["Value"].ToString(), StringComparer.OrdinalIgnoreCase);
            foreach (string[] type in TypeCategories)
            {
                // Columns.Add throws when a column of that name already exists, so the table must
                // not carry *_name columns yet.
                pTable.Columns.Add(type[0] + "_name");
                foreach (DataRow row in pTable.Rows)
                {
                    string name;
                    // The cell is split on commas, each part trimmed and looked up. For example,
                    // edition_type '1, 3,9', with Q001 keys 1 and 3 mapped to A and B, gives
                    // 'A,B', and the unknown 9 is dropped. An empty or DBNull cell gives an empty
                    // name.
                    row[type[0] + "_name"] = string.Join(",", row[type[0]].ToString().Split(',')
                        .Select(k => names.TryGetValue(type[1] + "|" + k.Trim(), out name) ? name : null).Where(n => n != null));
                }
            }
        }

        /// <summary>
        /// 分页查询：Tables[0] 为按排序第 (@Begin, @End] 条（含 __rn），Tables[1] 为总数，其后为附加查询的结果
        /// </summary>
        /// <param name="pInner">查询（外层别名 t）</param>
        /// <param name="pCond">附加条件（别名 t）</param>
        /// <param name="pMore">附加查询</param>
        private DataSet Paged(string pInner, string pCond, string pOrderBy, string pMore, object pArgs)
        {
            // where 1=1 lets pCond be empty or start with ' and'. pCond and pOrderBy must name
            // columns of t without any other alias.
            string from = " from (" + pInner + ") t where 1=1" + pCond;
            // row_number follows pOrderBy, and the outer filter keeps __rn above Begin and up to
            // End, so Begin 20 and End 40 give rows 21 to 40 in __rn order. pMore comes last and
            // shares the same parameters.
            return ExecuteDataSet("select * from (select row_number() over (order by " + pOrderBy + ") as __rn,t.*" + from
                + ") p where __rn>@Begin and __rn<=@End order by __rn\n select count(*)" + from + "\n" + pMore, pArgs);
        }
        #endregion

        #region 试卷（ExamPaperAH）
        /// <summary>
        /// 当前学校的教材版本（FROM 及条件）
        /// </summary>
        private const string Editions = " from MS73_ExamPaper_Edition where SchoolID=@SchoolID and IsDelete=0";

        /// <summary>
        /// 知识点编码（Q015 的键）
        /// </summary>
        private const string KCodes = @"select distinct cast([Key] as int) as KCode from SCM01_SystemKeyInfo
            where CodeCategory='Q015' and IsDelete=0 and IsEnabled=1 and isnull(SchoolID,@SchoolID)=@SchoolID";

        /// <summary>
        /// 按别名 x 的 knowCode 关联知识点编码 k
        /// </summary>
        private const string KnowJoin = " join (" + KCodes + ") k on ','+x.knowCode+',' like '%,'+cast(k.KCode as varchar(10))+',%'";

        /// <summary>
        /// 当前学校的试卷（别名 e），含范围、类型、方式名称
        /// </summary>
        private const string Papers = @"select e.TID,e.ExamCode,e.TestName,e.[Range],e.[Type],e.Mode,e.QsNum,e.SumScore,e.WordNum,e.SentenceNum,e.TalkNum,e.EssayNum,
                e.IsEnabled,e.IsUse,e.Content,e.EditionType,e.CreateDateTime,
                (select max(k.Value) from SCM01_SystemKeyInfo k where k.CodeCategory='Q012' and k.[Key]=e.[Range] and k.IsDelete=0) as RangeName,
                (select max(k.Value) from SCM01_SystemKeyInfo k where k.CodeCategory='Q013' and k.[Key]=e.[Type] and k.IsDelete=0) as TypeName,
                (select max(k.Value) from SCM01_SystemKeyInfo k where k.CodeCategory='Q014' and k.[Key]=e.Mode and k.IsDelete=0) as ModeName
            from MS72_ExamPaper e where e.SchoolID=@SchoolID and e.IsDelete=0";

        /// <summary>
        /// 教材版本节点的列
        /// </summary>
        private const string EditionNodes = "select ECode,EName,lvl,ParentCode,ImgUrl,case when isnull(ImgUrl,'')='' then 0 else 1 end as HasImg" + Editions;

        /// <summary>
        /// 试卷题目篮：Tables[0] 为按题型的题数，Tables[1] 为总题数与总分
        /// </summary>
        public DataSet GetShoppingNum(string pExamID)
        {
            // Counts are grouped by mode, so a mode missing from MS74 is still counted, under a
            // null name. On an empty paper the second select gives QsNum 0 and SumScore 0.
            return ExecuteDataSet(@"select d.Qs_Mode,m.ModeName as QsModeName,m.ModeType,count(*) as QsNum
                from TS72_01_ExamDetail d left join MS74_QuestionMode m on m.TID=d.Qs_Mode
                where d.ExamID=@ExamID and d.SchoolID=@SchoolID and d.IsDelete=0 group by d.Qs_Mode,m.ModeName,m.ModeType
                select count(*) as QsNum,isnull(sum(Score),0) as SumScore from TS72_01_ExamDetail where ExamID=@ExamID and SchoolID=@SchoolID and IsDelete=0",
                new { ExamID = pExamID ?? "", CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 已启用试卷的分页列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，
        /// Tables[2] 为各试卷按知识点的题数（TID, KCode, KNum），Tables[3] 为知识点编码，Tables[4] 为教材版本
        /// </summary>
        /// <param name="pCond">附加条件（别名 t）</param>
        public DataSet GetExamList(string pCond, int pBegin, int pEnd)
        {
            // Papers names Range, Type and Mode from key categories Q012 to Q014 using max(),
            // which gives one name or null. Knowledge counts join each question's comma-separated
            // knowCode to KCodes through KnowJoin. It wraps both sides in commas, so code 3
            // matches '1,3,12' but not '13', and a question with two codes counts once for each.
            // These counts cover every paper of the school, not only the page.
            return Paged(Papers + " and e.IsEnabled=1", pCond, " CreateDateTime desc",
                @"select d.ExamID as TID,k.KCode,count(*) as KNum from TS72_01_ExamDetail d join MS71_QuestionsBank x on x.TID=d.OriginalQuestionID" + KnowJoin + @"
                    where d.SchoolID=@SchoolID and d.IsDelete=0 group by d.ExamID,k.KCode
                " + KCodes + " order by KCode\n select ECode,EName" + Editions,
                new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 试卷详情（按ID或编码）：Tables[0] 为试卷，Tables[1] 为题目，Tables[2] 为选项，Tables[3] 为引导图，Tables[4] 为单词音频
        /// </summary>
        public DataSet GetExamDetail(string pExamID, string pExamCode)
        {
            // details selects the undeleted questions of the paper matched by ID or code within
            // the current school. It is reused for the question table and as the key set for
            // options, line images and word audio.
            const string details = " from TS72_01_ExamDetail d where d.IsDelete=0 and d.ExamID in (select e.TID from MS72_ExamPaper e where e.SchoolID=@SchoolID and e.IsDelete=0 and (e.TID=@ExamID or e.ExamCode=@ExamCode))";
            // Questions come back in sort order. A null ID or code is bound as an empty string, so
            // either one alone can match.
            return ExecuteDataSet(Papers + @" and (e.TID=@ExamID or e.ExamCode=@ExamCode)
                select d.TID,d.OriginalQuestionID,d.Qs_Mode,d.OriginalQsCode,m.ModeName as QsModeName,m.LinkUrl,d.CN_Title,d.EN_Title,d.Qs_Audio,d.Qs_Img,
                    d.IsShowAudio,d.IsShowImg,d.IsShowTitle,d.Answer,d.Score,d.sort
                from (select *" + details + @") d left join MS74_QuestionMode m on m.TID=d.Qs_Mode order by d.sort
                select o.TID,o.DetailID,o.Code,o.TextOption,o.ImgOption,o.AudioOption,o.sort from TS72_02_ExamDetail_Option o
                    where o.IsDelete=0 and o.DetailID in (select d.TID" + details + @") order by o.sort
                select i.TID,i.DetailID,i.ImgType,i.ImgUrl,i.sort from TS72_03_ExamDetail_Line i
                    where i.IsDelete=0 and i.DetailID in (select d.TID" + details + @") order by i.sort
                select a.DetailID,a.AudioUrl,a.sort from TS72_04_ExamDetail_WordAudio a
                    where a.IsDelete=0 and a.DetailID in (select d.TID" + details + ") order by a.sort",
                new { CurrentUserInfo.SchoolID, ExamID = pExamID ?? "", ExamCode = pExamCode ?? "" });
        }

        /// <summary>
        /// 教材版本树：Tables[0] 为顶级节点，Tables[1] 为其余节点
        /// </summary>
        public DataSet GetEditionList()
        {
            // Top-level nodes have a null or empty ParentCode; HasImg is 1 when ImgUrl is
            // non-empty.
            return ExecuteDataSet(EditionNodes + " and isnull(ParentCode,'')='' order by ECode\n" + EditionNodes + " and isnull(ParentCode,'')<>'' order by ECode",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 版本节点的直接下级
        /// </summary>
        public DataSet GetNextEditionList(string pParentCode)
        {
            return ExecuteDataSet(EditionNodes + " and ParentCode=@ParentCode order by ECode", new { CurrentUserInfo.SchoolID, ParentCode = pParentCode });
        }

        /// <summary>
        /// 试卷题目的最大排序（没有题目时为 0）
        /// </summary>
        public DataSet GetMaxSort(string pExamID)
        {
            // The value is returned bare, and an empty paper gives 0.
            return ExecuteDataSet("select isnull(max(sort),0) from TS72_01_ExamDetail where ExamID=@ExamID and SchoolID=@SchoolID and IsDelete=0",
                new { ExamID = pExamID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 试卷题目对应的计划选题（PlanQsTID）与题型配额（PlanModeTID, AddNum）
        /// </summary>
        public DataSet GetPlanByQsDetailIDForDelete(string pDetailID)
        {
            // Starts from the paper question and finds each undeleted plan mode linked to its
            // paper, that mode's pick of the same question, and the quota for the pick's type. The
            // left joins with isnull give '' and 0 when no pick or quota exists, and a paper
            // linked from two modes gives two rows.
            return ExecuteDataSet(@"select isnull(p.TID,'') as PlanQsTID,isnull(q.TID,'') as PlanModeTID,isnull(q.AddNum,0) as AddNum
                from TS72_01_ExamDetail d join TS76_01_ExamPlan_Mode m on m.ExamID=d.ExamID and m.IsDelete=0
                left join TS76_03_PlanDetail_QsInfo p on p.ModeID=m.TID and p.QsID=d.OriginalQuestionID and p.IsDelete=0
                left join TS76_02_ExamPlan_Detail q on q.ModeID=m.TID and q.QsTypeID=p.QsMode and q.IsDelete=0
                where d.TID=@DetailID and d.SchoolID=@SchoolID and d.IsDelete=0", new { DetailID = pDetailID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 由该试卷生成的计划模式（TID）
        /// </summary>
        public DataSet GetPlanByExamIDForDelete(string pExamID)
        {
            return ExecuteDataSet("select TID from TS76_01_ExamPlan_Mode where ExamID=@ExamID and SchoolID=@SchoolID and IsDelete=0",
                new { ExamID = pExamID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 解除计划模式与试卷的关联，其计划回到未完成
        /// </summary>
        /// <param name="pModeDetailID">计划模式ID</param>
        public void DeletePlanByExamID(string pModeDetailID, IDbTransaction pTran)
        {
            // The second update finds the plan through the mode row by TID, which the first update
            // leaves in place, so it still finds the plan; both updates run in the caller's
            // transaction.
            ExecuteNonQuery(@"update TS76_01_ExamPlan_Mode set ExamID=null,ExamCode=null where TID=@ModeID and SchoolID=@SchoolID
                update MS76_ExamPlan set IsComplete=0 where TID in (select PlanID from TS76_01_ExamPlan_Mode where TID=@ModeID)",
                new { ModeID = pModeDetailID, CurrentUserInfo.SchoolID }, pTran);
        }

        /// <summary>
        /// 试卷题目在试卷中的位置（rn，从 1 起）
        /// </summary>
        public DataSet GetThisSort(string pDetailID)
        {
            // Uses the same order as MoveQs (sort, then TID), so rn is the position MoveQs works
            // with. An unknown detail, or one from another school, gives no row.
            return ExecuteDataSet(@"select rn from (select TID,row_number() over (order by sort,TID) as rn from TS72_01_ExamDetail
                    where IsDelete=0 and ExamID in (select ExamID from TS72_01_ExamDetail where TID=@DetailID and SchoolID=@SchoolID)) x
                where TID=@DetailID", new { DetailID = pDetailID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 题目上移到第 sort 位
        /// </summary>
        public void ChangeQsSortDesc(string pDetailID, int pSort, IDbTransaction pTran)
        {
            // Both directions delegate to MoveQs, which places the question by its target position
            // alone.
            MoveQs(pDetailID, pSort, pTran);
        }

        /// <summary>
        /// 题目下移到第 sort 位
        /// </summary>
        public void ChangeQsSortAsc(string pDetailID, int pSort, IDbTransaction pTran)
        {
            MoveQs(pDetailID, pSort, pTran);
        }

        /// <summary>
        /// 把题目移到试卷的第 sort 位，全卷重新按 1..n 排序
        /// （先在独立连接上读：事务中先读后写，遇其他连接已提交时 SQLite 无法升级为写）
        /// </summary>
        private void MoveQs(string pDetailID, int pSort, IDbTransaction pTran)
        {
            // Lists the paper's questions in their current order, using TID as a tiebreak so equal
            // sort values still give a fixed order.
            List<string> ids = ExecuteDataTable(@"select TID from TS72_01_ExamDetail where IsDelete=0
                and ExamID in (select ExamID from TS72_01_ExamDetail where TID=@DetailID and SchoolID=@SchoolID) order by sort,TID",
                new { DetailID = pDetailID, CurrentUserInfo.SchoolID }).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
            // IDs are compared without regard to case.
            int from = ids.FindIndex(id => string.Equals(id, pDetailID, StringComparison.OrdinalIgnoreCase));
            // A detail outside the current school's papers gives an empty list, so nothing is
            // rewritten.
            if (from < 0)
            {
                return;
            }
            ids.RemoveAt(from);
            // pSort is 1-based and clamped. For example, with [A,B,C,D], moving D to 2 first
            // removes it, leaving [A,B,C], then inserts it at index 1, giving [A,D,B,C]. A pSort
            // of 0 or less puts the question first; one beyond the count puts it last.
            ids.Insert(Math.Max(0, Math.Min(pSort - 1, ids.Count)), pDetailID);
            var args = new Dictionary<string, object>();
            string sql = "";
            // Every question is rewritten with a sort from 1 to n, which also closes gaps and
            // removes duplicates in the old values.
            for (int i = 0; i < ids.Count; i++)
            {
                // Each TID gets its own parameter, T0, T1 and so on.
                args["T" + i] = ids[i];
                sql += "update TS72_01_ExamDetail set sort=" + (i + 1) + " where TID=@T" + i + "\n";
            }
            // The whole batch runs in the caller's transaction.
            ExecuteNonQuery(sql, args, pTran);
        }
        #endregion

        #region 组卷计划（ExamPlanAH）
        /// <summary>
        /// 当前学校计划模式的选题（别名 p 选题、m 模式、q 题目、qm 题型）
        /// </summary>
        private const string Picks = @"select p.TID as QsDetailID,m.PlanID,p.ModeID as ModeDetailID,p.QsMode as QsTypeID,p.QsID,q.QsCode,q.EN_Title,q.CN_Title,q.knowCode,
                qm.ModeName,p.CreateDateTime
            from TS76_03_PlanDetail_QsInfo p join TS76_01_ExamPlan_Mode m on m.TID=p.ModeID and m.IsDelete=0
            left join MS71_QuestionsBank q on q.TID=p.QsID left join MS74_QuestionMode qm on qm.TID=p.QsMode
            where p.IsDelete=0 and p.SchoolID=@SchoolID";

        /// <summary>
        /// 计划 @PlanID 各模式的题型配额（ModeDetailID, QsTypeID, qTID）
        /// </summary>
        private const string QsTypes = @"select d.ModeID as ModeDetailID,d.QsTypeID,d.TID as qTID from TS76_02_ExamPlan_Detail d
            join TS76_01_ExamPlan_Mode m on m.TID=d.ModeID and m.IsDelete=0 where d.IsDelete=0 and m.PlanID=@PlanID and m.SchoolID=@SchoolID";

        /// <summary>
        /// 题库中题型 {0}、教材版本路径以 {1} 开头的题目数
        /// </summary>
        private const string BankNum = @"(select count(*) from MS71_QuestionsBank b where b.SchoolID=@SchoolID and b.IsDelete=0 and b.ele_Mode=@Stem
            and b.Qs_Mode={0} and b.edition_type like {1}+'%')";

        /// <summary>
        /// 练习题型
        /// </summary>
        public DataSet GetExamQsType()
        {
            // Returns the same modes as Modes, renamed to the plan screen's column names.
            return ExecuteDataSet("select TID as QsTypeID,ModeName,ModeType as QsModeType,LinkUrl" + Modes + " order by sort", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 练习模式（试卷方式 Q014）
        /// </summary>
        public DataSet GetExamMode()
        {
            // Returns only enabled Q014 keys visible to the school, in sort order.
            return ExecuteDataSet(@"select [Key] as ModeTypeID,Value as ModeTypeName from SCM01_SystemKeyInfo
                where CodeCategory='Q014' and IsDelete=0 and IsEnabled=1 and isnull(SchoolID,@SchoolID)=@SchoolID order by sort", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 题型在教材版本下的题库题数（Tables[0]），该模式已选该题型题目的知识点（Tables[1]），知识点编码（Tables[2]）
        /// </summary>
        public DataSet GetQsNumByMode(string pModeDetailID, string pEditionTypeCodes, string pQsTypeID)
        {
            // BankNum is filled with parameters here. It counts the school's stem questions of
            // this type whose edition_type starts with the given path, so a question under a
            // deeper version also counts for its parent path. The second select returns the
            // knowCode strings of this mode's picks of that type as stored, and the caller splits
            // them.
            return ExecuteDataSet("select " + string.Format(BankNum, "@QsTypeID", "@Edition") + @" as BankNum
                select knowCode as KCode from (" + Picks + @" and p.ModeID=@ModeID and p.QsMode=@QsTypeID) x
                " + KCodes + " order by KCode",
                new { CurrentUserInfo.SchoolID, Stem, QsTypeID = pQsTypeID ?? "", Edition = pEditionTypeCodes ?? "", ModeID = pModeDetailID ?? "" });
        }

        /// <summary>
        /// 教材版本下计划的分页列表：Tables[0] 为第 (min, max] 条，Tables[1] 为总数，
        /// Tables[2] 为各计划按知识点的选题数（PlanID, KCode, KNum），Tables[3] 为知识点编码
        /// </summary>
        /// <param name="pEditionTypeCodes">教材版本路径</param>
        public DataSet GetPlanList(string pLastEditionCode, string pEditionTypeCodes, string pSortType, int pMinIndex, int pMaxIndex)
        {
            // ExamNum counts the plan's modes that are linked to a paper. A plan matches when its
            // Range starts with the given edition path. The knowledge counts join Picks through
            // KnowJoin and cover every plan of the school.
            return Paged(@"select p.TID as PlanID,p.PlanType,p.[Range] as EditionTypeCode,p.IsEnabled,isnull(p.IsComplete,0) as IsComplete,p.CreateDateTime,
                    (select count(*) from TS76_01_ExamPlan_Mode m where m.PlanID=p.TID and m.IsDelete=0 and isnull(m.ExamID,'')<>'') as ExamNum
                from MS76_ExamPlan p where p.SchoolID=@SchoolID and p.IsDelete=0 and p.[Range] like @Edition+'%'", "", " CreateDateTime desc",
                "select x.PlanID,k.KCode,count(*) as KNum from (" + Picks + ") x" + KnowJoin + " group by x.PlanID,k.KCode\n" + KCodes + " order by KCode",
                new { CurrentUserInfo.SchoolID, Edition = pEditionTypeCodes, Begin = pMinIndex, End = pMaxIndex });
        }

        /// <summary>
        /// 计划详情：Tables[0] 计划，[1] 模式，[2] 题型配额，[3] 选题，[4] 已选题型的知识点，[5] 知识点编码
        /// </summary>
        public DataSet GetPlanDetail(string pPlanID)
        {
            // Quotas come from QsTypes joined to their detail rows, with AddNum and PlanNum
            // defaulting to 0 and BankNum counted against the plan's own Range. The plan's picks
            // are listed in the order they were picked. The distinct type and code pairs show
            // which knowledge points each picked type already covers.
            return ExecuteDataSet(@"select TID,[Range] as EditionTypeID from MS76_ExamPlan where TID=@PlanID and SchoolID=@SchoolID and IsDelete=0
                select m.TID as ModeDetailID,m.ModeID as ModeTypeID,m.ModeName as ModeTypeName,m.TypeID,m.ExamCode,m.ExamID,e.TestName
                from TS76_01_ExamPlan_Mode m left join MS72_ExamPaper e on e.TID=m.ExamID and e.IsDelete=0
                where m.PlanID=@PlanID and m.SchoolID=@SchoolID and m.IsDelete=0 order by m.TypeID
                select d.ModeDetailID,d.QsTypeID,qm.ModeName,qm.ModeType as QsModeType,qm.LinkUrl,isnull(t.AddNum,0) as AddNum,isnull(t.PlanNum,0) as PlanNum,
                    " + string.Format(BankNum, "d.QsTypeID", "p.[Range]") + @" as BankNum
                from (" + QsTypes + @") d join TS76_02_ExamPlan_Detail t on t.TID=d.qTID join MS76_ExamPlan p on p.TID=@PlanID
                left join MS74_QuestionMode qm on qm.TID=d.QsTypeID
                " + Picks + @" and m.PlanID=@PlanID order by p.CreateDateTime
                select distinct x.QsTypeID,k.KCode from (" + Picks + " and m.PlanID=@PlanID) x" + KnowJoin + "\n" + KCodes + " order by KCode",
                new { PlanID = pPlanID ?? "", CurrentUserInfo.SchoolID, Stem });
        }

        /// <summary>
        /// 计划模式的选题（按选取先后）
        /// </summary>
        public DataSet GetPlanExamTable(string pModeDetailID)
        {
            // Picks returns only undeleted picks of the current school whose mode is also
            // undeleted.
            return ExecuteDataSet(Picks + " and p.ModeID=@ModeID order by p.CreateDateTime", new { CurrentUserInfo.SchoolID, ModeID = pModeDetailID ?? "" });
        }

        /// <summary>
        /// 同步试卷用的模式选题（QsID，按选取先后）
        /// </summary>
        public DataSet GetQsForSyncExam(string pModeDetailID)
        {
            // Returns the same rows as GetPlanExamTable.
            return GetPlanExamTable(pModeDetailID);
        }

        /// <summary>
        /// 同一上级版本下同类型、已有模式的计划（作模板，最新的在前）
        /// </summary>
        /// <param name="pParentEdition">上级教材版本路径</param>
        public DataSet GetPlanIsHasMode(string pParentEdition, string pPlanType)
        {
            // A plan qualifies only when it has at least one undeleted mode. Matching the Range
            // prefix takes plans under the parent path, newest first.
            return ExecuteDataSet(@"select p.TID from MS76_ExamPlan p where p.SchoolID=@SchoolID and p.IsDelete=0 and p.PlanType=@PlanType
                and p.[Range] like @Edition+'%' and exists(select 1 from TS76_01_ExamPlan_Mode m where m.PlanID=p.TID and m.IsDelete=0)
                order by p.CreateDateTime desc", new { CurrentUserInfo.SchoolID, PlanType = pPlanType, Edition = pParentEdition });
        }

        /// <summary>
        /// 模板计划的模式（Tables[0]）与题型配额（Tables[1]）
        /// </summary>
        public DataSet GetPlanNewMode(string pPlanID, string pEditionTypeCode)
        {
            // The second table is QsTypes, bound by the same @PlanID, so the quotas belong to the
            // plan whose modes are listed.
            return ExecuteDataSet(@"select TID as ModeDetailID,ModeID as ModeTypeID,TypeID from TS76_01_ExamPlan_Mode
                where PlanID=@PlanID and SchoolID=@SchoolID and IsDelete=0 order by TypeID
                " + QsTypes, new { PlanID = pPlanID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 计划现有的题型配额（ModeDetailID, QsTypeID, qTID）
        /// </summary>
        public DataSet GetQsTypeListForUpdate(string pPlanID)
        {
            return ExecuteDataSet(QsTypes, new { PlanID = pPlanID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 删除题型配额及其模式中该题型的选题
        /// </summary>
        /// <param name="pIDs">配额ID（TS76_02_ExamPlan_Detail.TID）</param>
        public void DeletePlanQsTypeList(List<string> pIDs, IDbTransaction pTran)
        {
            // SchoolID is seeded into args so both updates can filter on it next to the ID
            // parameters.
            var args = new Dictionary<string, object> { { "SchoolID", CurrentUserInfo.SchoolID } };
            // InList receives the comma-joined quota IDs together with args, and the text it
            // returns follows 'in' in both updates.
            string ids = InList(string.Join(",", pIDs), args);
            // Picks are soft-deleted first, matched on the mode and type of any listed quota; then
            // the quotas themselves are soft-deleted. Both updates run in the caller's
            // transaction.
            ExecuteNonQuery(@"update TS76_03_PlanDetail_QsInfo set IsDelete=1 where SchoolID=@SchoolID and exists(select 1 from TS76_02_ExamPlan_Detail d
                    where d.TID in " + ids + @" and d.ModeID=TS76_03_PlanDetail_QsInfo.ModeID and d.QsTypeID=TS76_03_PlanDetail_QsInfo.QsMode)
                update TS76_02_ExamPlan_Detail set IsDelete=1 where SchoolID=@SchoolID and TID in " + ids, args, pTran);
        }

        /// <summary>
        /// 试卷现有的题目（TID）
        /// </summary>
        public DataSet GetQsInExamForSyncExam(string pExamID)
        {
            return ExecuteDataSet("select TID from TS72_01_ExamDetail where ExamID=@ExamID and SchoolID=@SchoolID and IsDelete=0",
                new { ExamID = pExamID, CurrentUserInfo.SchoolID });
        }
        #endregion
    }
}
