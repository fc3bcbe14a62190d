/*
 * Serves the exam-paper API. One entry point dispatches on the current user's Behavior string to a
 * handler, and the handler's result is returned in the Datas field. The read handlers cover
 * dropdown categories, the paper list, paper detail and the edition tree. They query DataSets
 * whose tables are read by fixed position, and they nest child rows under parent rows using
 * DataTable.Select filters. Every write handler opens its own transaction from TransactionHelper
 * and passes it to its DAO writes. On OperationExpection it rolls back if the connection is still
 * open and rethrows as APIException. A paper is built in steps: AddExamInfo creates an empty
 * disabled record and returns its ID, AddQsInExam adds questions to it, and ActivationOrUpdateExam
 * fills in its details and enables it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMERO.Entity;
using DALMERO.DAL;
using DALMERO.BLL.Common;
using DALMERO.ApplicationService.Base;
using DALMERO.DAL.Base;
using DALMERO.BLL.Module;
using DALMERO.DAL.Module;


namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.ExamPaper
{
    /// <summary>
    /// 获取试卷类型、试卷方式
    /// </summary>
    public class ExamPaperAH : BaseActionHandler<ExamPaperRP, ExamPaperRD>
    {
        /// <summary>
        /// The dispatch key is CurrentUserInfo.Behavior, not a request parameter. An unmatched
        /// Behavior leaves returnData null, so the response carries Datas = null instead of an
        /// error.
        /// </summary>
        protected override ExamPaperRD ProcessRequest(APIRequest<ExamPaperRP> pRequest)
        {
            Object returnData = null;
            switch (CurrentUserInfo.Behavior)
            {
                //试卷范围
                case "GetExamRange":
                    returnData = GetExamRange(pRequest);
                    break;
                //试卷类型
                case "GetQsExamType":
                    returnData = GetQsExamType(pRequest);
                    break;
                //试卷方式
                case "GetQsExamMode":
                    returnData = GetQsExamMode(pRequest);
                    break;
                //获取题目购物车数量
                case "GetShoppingNum":
                    returnData = GetShoppingNum(pRequest);
                    break;
                //获取试卷列表
                case "GetExamList":
                    returnData = GetExamList(pRequest);
                    break;
                //获取试卷详情
                case "GetExamDetail":
                    returnData = GetExamDetail(pRequest);
                    break;
                //获取横版类别
                case "GetEditionList":
                    returnData = GetEditionList(pRequest);
                    break;
                //激活试卷基本信息
                case "AddExamInfo":
                    returnData = AddExamInfo(pRequest);
                    break;
                //激活试卷添加题目信息
                case "AddQsInExam":
                    returnData = AddQsInExam(pRequest);
                    break;
                //删除试卷题目
                case "DeleteQsInExam":
                    returnData = DeleteQsInExam(pRequest);
                    break;
                //激活或更新试卷
                case "ActivationOrUpdateExam":
                    returnData = ActivationOrUpdateExam(pRequest);
                    break;
                //删除试卷
                case "DeleteExam":
                    returnData = DeleteExam(pRequest);
                    break;
                //复制试卷
                case "CopyExamInfo":
                    returnData = CopyExamInfo(pRequest);
                    break;
                //试卷横版添加编辑
                case "SaveEdition":
                    returnData = SaveEdition(pRequest);
                    break;
                //试卷横版删除
                case "DeleteEdition":
                    returnData = DeleteEdition(pRequest);
                    break;
                //添加使用、添加未使用
                case "ChangeUse":
                    returnData = ChangeUse(pRequest);
                    break;
                //修改题目排序
                case "ChangeQsSort":
                    returnData = ChangeQsSort(pRequest);
                    break;
                // Returns the child editions of the last code in the request's comma-separated
                // EditionType.
                case "GetNextEditionList":
                    returnData = GetNextEditionList(pRequest);
                    break;
            }
            // Each handler returns a plain object (an anonymous type, a list, a DataTable or a
            // string), and the front end receives it in Datas as is.
            return new ExamPaperRD() { Datas = returnData };
        }

        //试卷范围
        public object GetExamRange(APIRequest<ExamPaperRP> pRequest)
        {
            // The three dropdown handlers differ only in the category code they pass to
            // GetQsCommonTypeByCodeCategory; none of them reads pRequest.
            return GetQsCommonTypeByCodeCategory("Q012");
        }
        //试卷类型
        public object GetQsExamType(APIRequest<ExamPaperRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q013");
        }
        //试卷方式
        public object GetQsExamMode(APIRequest<ExamPaperRP> pRequest)
        {
            return GetQsCommonTypeByCodeCategory("Q014");
        }

        /// <summary>
        /// 通过类别key获取对应的下拉款数据
        /// </summary>
        /// <param name="CodeCategory">类别key</param>
        public object GetQsCommonTypeByCodeCategory(string CodeCategory)
        {
            // GetQsCommonType must return two tables in this order. The first holds the parent
            // entries. The second holds the child entries, which link to a parent through ParentID
            // equal to the parent's TID.
            DataSet dsType = new QuestionBankDAO(CurrentUserInfo).GetQsCommonType(CodeCategory);
            DataTable dtType = dsType.Tables[0];
            DataTable dtValue = dsType.Tables[1];
            //1、前台--已分类查询时的数据结构,每一项分类包含三项，Key即Code,Value分类名称，column三级分类数组
            //出啊能数据结构
            var returnList = new List<object> { };
            //其中一个分类
            var item = new Object();
            //获得他的子类
            var childList = new List<Object> { };
            //一个子类
            var childItem = new Object();

            // A new childList is created for every parent, so children never carry over between
            // parents. A parent with no matching child rows gets an empty ChildColumn list, not
            // null. For example, parent TID "A" with two child rows whose ParentID is "A" yields
            // one item whose ChildColumn holds two Key/Value pairs.
            foreach (DataRow dr in dtType.Rows)
            {
                item = new Object();
                childList = new List<Object> { };
                // The filter compares ParentID as a quoted string against the parent's TID text.
                // Only rows whose ParentID text equals that TID exactly are selected.
                foreach (DataRow childDr in dtValue.Select(" ParentID='" + dr["TID"].ToString() + "'"))
                {
                    childItem = new Object();
                    childItem = new { Key = childDr["Key"].ToString(), Value = childDr["Value"].ToString() };
                    childList.Add(childItem);
                }
                item = new { Key = dr["Key"].ToString(), Value = dr["Value"].ToString(), ChildColumn = childList };
                returnList.Add(item);
            }
            return returnList;
        }

        //获取试卷获取题目购物车数量
        public object GetShoppingNum(APIRequest<ExamPaperRP> pRequest)
        {
            // ExamID is passed to the DAO unchecked. The DAO's first two tables are returned
            // unchanged as FirstPart and SecondPart.
            String ExamID = pRequest.Parameters.ExamID;
            DataSet dsShopping = new QuestionBankDAO(CurrentUserInfo).GetShoppingNum(ExamID);
            return new { FirstPart = dsShopping.Tables[0], SecondPart = dsShopping.Tables[1] };
        }

        //获取试卷列表
        public object GetExamList(APIRequest<ExamPaperRP> pRequest)
        {
            // PageIndex is 1-based. Page 1 with PageNum 10 gives startIndex 0 and endIndex 10, and
            // page 3 gives 20 and 30. How the DAO treats these bounds (inclusive or exclusive) is
            // decided inside GetExamList.
            Int32 pageIndex = pRequest.Parameters.PageIndex;
            Int32 pageSize = pRequest.Parameters.PageNum;

            Int32 startIndex = (pageIndex - 1) * pageSize;
            Int32 endIndex = pageIndex * pageSize;

            String Condition = pRequest.Parameters.Condition;
            String ExamRange = pRequest.Parameters.ExamRange;
            String ExamType = pRequest.Parameters.ExamType;
            String ExamMode = pRequest.Parameters.ExamMode;
            string EditionType = pRequest.Parameters.EditionType;
            string IsUse = pRequest.Parameters.IsUse;

            // cond collects extra WHERE fragments, each starting with " and ", for the DAO to
            // append. An empty value or "-1" means no filter on that field. Single quotes in the
            // text filters are doubled before they are embedded.
            String cond = "";
            if (!string.IsNullOrEmpty(ExamRange) && ExamRange != "-1")
            {
                cond += " and t.[Range]='" + ExamRange.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(ExamType) && ExamType != "-1")
            {
                cond += " and t.[Type]='" + ExamType.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(ExamMode) && ExamMode != "-1")
            {
                cond += " and t.Mode='" + ExamMode.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(EditionType) && EditionType != "-1")
            {
                // EditionType is matched as a substring because the stored column holds a
                // comma-separated list of edition codes (it is split on commas further down). A
                // filter of "B" therefore matches a stored "A,B,C".
                cond += " and t.EditionType like '%" + EditionType.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // The two LIKE tests are wrapped in parentheses so the OR does not escape the
                // preceding AND conditions. The keyword matches either the test name or the exam
                // code.
                cond += " and (t.TestName like '%" + Condition.Replace("'", "''") + "%' or t.ExamCode like '%" + Condition.Replace("'", "''") + "%' )";
            }

            int isUseValue;
            // IsUse is applied only when it parses as an integer. A non-numeric value is silently
            // ignored, and a parsed value is embedded as a number without quotes.
            if (!string.IsNullOrEmpty(IsUse) && IsUse != "-1" && int.TryParse(IsUse, out isUseValue))
            {
                cond += " and t.IsUse = " + isUseValue;
            }

            // Expected DataSet layout: Tables[0] is the current page of papers, Tables[1] holds
            // the total count in its first cell, Tables[2] holds per-paper counts keyed by TID and
            // KCode, Tables[3] lists the KCode values, and Tables[4] maps ECode to EName.
            DataSet ds = new QuestionBankDAO(CurrentUserInfo).GetExamList(cond, startIndex, endIndex);
            DataTable ExamList = ds.Tables[0];
            DataTable NumList = ds.Tables[2];
            DataTable KList = ds.Tables[3];
            String kcodeColumn = "";
            // Pivots the counts into one column per KCode, named "KCode" plus the code. If KList
            // holds codes 1 and 2, every paper gains KCode1 and KCode2. A paper with a NumList row
            // (TID X, KCode 1, KNum 5) gets KCode1 = "5" and KCode2 = "0".
            for (int i = 0; i < KList.Rows.Count; i++)
            {
                kcodeColumn = "KCode" + KList.Rows[i]["KCode"].ToString();
                ExamList.Columns.Add(kcodeColumn);
                foreach (DataRow dr in ExamList.Rows)
                {
                    // KCode is compared without quotes, so the Select expression compares it as a
                    // number. TID is compared as quoted text.
                    DataRow[] rows = NumList.Select(" TID='" + dr["TID"].ToString() + "' and KCode=" + KList.Rows[i]["KCode"].ToString());
                    if (rows.Length > 0)
                    {
                        dr[kcodeColumn] = rows[0]["KNum"].ToString();
                    }
                    else
                    {
                        dr[kcodeColumn] = "0";
                    }
                }
            }
            DataTable Edition = ds.Tables[4];
            // The list always exposes exactly five edition-name columns, whatever the number of
            // codes a paper has.
            ExamList.Columns.Add("Edition1");
            ExamList.Columns.Add("Edition2");
            ExamList.Columns.Add("Edition3");
            ExamList.Columns.Add("Edition4");
            ExamList.Columns.Add("Edition5");
            string editionTypes = "";
            foreach (DataRow dr in ExamList.Rows)
            {
                editionTypes = dr["EditionType"].ToString();
                if (!string.IsNullOrEmpty(editionTypes))
                {
                    // Only the first five codes are translated and any further codes are ignored.
                    // A code with no match in Edition leaves its column unset. For example, "A,B"
                    // fills Edition1 with A's name and Edition2 with B's name, and leaves Edition3
                    // to Edition5 empty.
                    string[] cols = editionTypes.Split(new char[] { ',' });
                    if (cols.Length > 0)
                    {
                        for (int i = 0; i < cols.Length && i < 5; i++)
                        {
                            DataRow[] editionRows = Edition.Select(" ECode='" + cols[i] + "'");
                            if (editionRows.Length > 0)
                            {
                                dr["Edition" + (i + 1)] = editionRows[0]["EName"].ToString();
                            }
                        }
                    }
                }
            }
            // SecondPart is the total row count as text, for paging. Tables[1] must contain at
            // least one row.
            return new
            {
                FirstPart = ExamList,
                SecondPart = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        //获取试卷详情
        public object GetExamDetail(APIRequest<ExamPaperRP> pRequest)
        {
            // Both ExamID and ExamCode are passed, and the DAO decides which one identifies the
            // paper. Its five tables must come back in the order used below.
            String ExamID = pRequest.Parameters.ExamID;
            String ExamCode = pRequest.Parameters.ExamCode;
            DataSet dsExam = new QuestionBankDAO(CurrentUserInfo).GetExamDetail(ExamID, ExamCode);
            //基本信息
            DataTable BasicInfoTable = dsExam.Tables[0];
            //试题篮
            DataTable QSDetailTable = dsExam.Tables[1];
            //选项表
            DataTable QSOptionTable = dsExam.Tables[2];
            //题图片表
            DataTable QSImageTable = dsExam.Tables[3];
            //题音频表
            DataTable QSAudioTable = dsExam.Tables[4];

            Object returnList = new Object();

            // When the paper is not found, the method returns a bare new Object() rather than null
            // or an empty list.
            if (BasicInfoTable.Rows.Count > 0)
            {
                //题目对象
                Object questionObject = new Object();
                //选项集合
                var QSOptionList = new List<Object> { };
                //选项对象
                Object optionObject = new Object();
                //题图片集合
                var QSImageList = new List<Object> { };
                //题图片对象
                Object QSImageObject = new Object();
                //题音频集合
                var QSAudioList = new List<Object> { };
                //题音频对象
                Object QSAudioObject = new Object();
                //题目集合
                var QSDetail = new List<Object> { };
                // Each basket row becomes one question. Its options, images and audio are gathered
                // from the other tables by matching their DetailID to the question's TID, and new
                // lists are created per question so they never mix.
                foreach (DataRow dr in QSDetailTable.Rows)
                {
                    //选项集合
                    QSOptionList = new List<Object> { };
                    // The DetailID filter is textual. Child rows come out in the order
                    // DataTable.Select returns them, and their own sort field is passed along for
                    // the front end to order by.
                    foreach (DataRow option in QSOptionTable.Select(" DetailID='" + dr["TID"].ToString() + "'"))
                    {
                        //选项对象
                        optionObject = new Object();
                        optionObject = new
                        {
                            OptionID = option["TID"].ToString(),//选项Key
                            OptionCode = option["Code"].ToString(),//选项编码
                            TextOption = option["TextOption"].ToString(),//选项文字
                            ImgOption = option["ImgOption"].ToString(),//选项图片
                            AudioOption = option["AudioOption"].ToString(),//选项音频
                            sort = option["sort"].ToString()//排序
                        };
                        QSOptionList.Add(optionObject);
                    }

                    //题图片集合
                    QSImageList = new List<Object> { };
                    foreach (DataRow QSImage in QSImageTable.Select(" DetailID='" + dr["TID"].ToString() + "'"))
                    {
                        //题图片对象
                        QSImageObject = new Object();
                        QSImageObject = new
                        {
                            ID = QSImage["TID"].ToString(),//ID
                            Type = QSImage["ImgType"].ToString(),//类型
                            URL = QSImage["ImgUrl"].ToString(), //链接
                            sort = QSImage["sort"].ToString()//排序
                        };
                        QSImageList.Add(QSImageObject);
                    }
                    QSAudioList = new List<Object> { };
                    foreach (DataRow QSAudio in QSAudioTable.Select(" DetailID='" + dr["TID"].ToString() + "'"))
                    {
                        //题音频对象
                        QSAudioObject = new Object();
                        QSAudioObject = new
                        {
                            URL = QSAudio["AudioUrl"].ToString(), //链接
                            sort = QSAudio["sort"].ToString()//排序
                        };
                        QSAudioList.Add(QSAudioObject);
                    }
                    // The question object flattens the basket row and attaches the three child
                    // lists. DetailID is the basket row's TID, which DeleteQsInExam, ChangeQsSort
                    // and ActivationOrUpdateExam later use to address this question.
                    questionObject = new Object();
                    questionObject = new
                    {
                        DetailID = dr["TID"].ToString(),//题目Key，题目篮里的
                        Qs_Mode = dr["Qs_Mode"].ToString(),//题型
                        OriginalQsCode = dr["OriginalQsCode"].ToString(),//题目编码
                        QsModeName = dr["QsModeName"].ToString(),//题型名称
                        LinkUrl = dr["LinkUrl"].ToString(),//原题访问链接
                        CN_Title = dr["CN_Title"].ToString(),//中文标题
                        EN_Title = dr["EN_Title"].ToString(),//英文标题
                        Qs_Audio = dr["Qs_Audio"].ToString(),//音频
                        Qs_Img = dr["Qs_Img"].ToString(),//图片名称
                        IsShowAudio = dr["IsShowAudio"].ToString(),//是否隐藏音频 1显示
                        IsShowImg = dr["IsShowImg"].ToString(),//是否隐藏图片 1显示
                        IsShowTitle = dr["IsShowTitle"].ToString(),//是否隐藏题目 1显示
                        Answer = dr["Answer"].ToString(),//答案
                        Score = dr["Score"].ToString(),//分数
                        sort = dr["sort"].ToString(),//排序
                        Options = QSOptionList,//选项集合
                        QSImage = QSImageList,//题图片集合
                        QSAudio = QSAudioList//题音频集合
                    };
                    QSDetail.Add(questionObject);
                }
                // The paper header is taken from the first row of BasicInfoTable only, and the
                // question list built above is attached as QSDetail.
                returnList = new
                {
                    ExamID = BasicInfoTable.Rows[0]["TID"].ToString(),
                    ExamCode = BasicInfoTable.Rows[0]["ExamCode"].ToString(),
                    TestName = BasicInfoTable.Rows[0]["TestName"].ToString(),
                    Range = BasicInfoTable.Rows[0]["Range"].ToString(),
                    RangeName = BasicInfoTable.Rows[0]["RangeName"].ToString(),
                    Type = BasicInfoTable.Rows[0]["Type"].ToString(),
                    TypeName = BasicInfoTable.Rows[0]["TypeName"].ToString(),
                    Mode = BasicInfoTable.Rows[0]["Mode"].ToString(),
                    ModeName = BasicInfoTable.Rows[0]["ModeName"].ToString(),
                    WordNum = BasicInfoTable.Rows[0]["WordNum"].ToString(),
                    SentenceNum = BasicInfoTable.Rows[0]["SentenceNum"].ToString(),
                    TalkNum = BasicInfoTable.Rows[0]["TalkNum"].ToString(),
                    EssayNum = BasicInfoTable.Rows[0]["EssayNum"].ToString(),
                    QsNum = BasicInfoTable.Rows[0]["QsNum"].ToString(),
                    SumScore = BasicInfoTable.Rows[0]["SumScore"].ToString(),
                    EditionType = BasicInfoTable.Rows[0]["EditionType"].ToString(),
                    Content = BasicInfoTable.Rows[0]["Content"].ToString(),
                    QSDetail = QSDetail
                };
            }
            return returnList;
        }

        //获取横版类别
        public object GetEditionList(APIRequest<ExamPaperRP> pRequest)
        {
            // IsDigAll is forwarded to DigObject. When it is null or empty, every descendant is
            // included. When it is any other value, nodes below the second level are included only
            // if they have children of their own.
            String IsDigAll = pRequest.Parameters.IsDigAll;
            DataSet dsEdition = new QuestionBankDAO(CurrentUserInfo).GetEditionList();
            DataTable dtType = dsEdition.Tables[0];
            DataTable dtValue = dsEdition.Tables[1];
            Object item = new Object();
            // With no top-level rows the method returns a bare new Object(), not an empty list.
            if (dtType.Rows.Count > 0)
            {
                Object childItem = new Object();
                List<Object> childColumn = new List<Object> { };
                List<Object> editionList = new List<Object> { };
                for (int i = 0; i < dtType.Rows.Count; i++)
                {
                    childColumn = new List<Object> { };
                    // Second-level editions are found in dtValue by a ParentCode equal to the
                    // top-level ECode. They are always included whatever IsDigAll holds, and the
                    // IsDigAll filter only applies from DigObject onward.
                    DataRow[] rows = dtValue.Select(" ParentCode='" + dtType.Rows[i]["ECode"].ToString() + "'");
                    if (rows.Length > 0)
                    {
                        foreach (DataRow dr in rows)
                        {
                            childItem = new Object();
                            childItem = new
                            {
                                ECode = dr["ECode"].ToString(),
                                EName = dr["EName"].ToString(),
                                Level = dr["lvl"].ToString(),
                                ParentCode = dr["ParentCode"].ToString(),
                                ImgUrl = dr["ImgUrl"].ToString(),
                                HasImg = dr["HasImg"].ToString(),
                                ChildColumn = DigObject(dtValue, dr["ECode"].ToString(), dr["EName"].ToString(), IsDigAll)//递归添加
                            };
                            childColumn.Add(childItem);
                        }
                    }
                    editionList.Add(new
                    {
                        ECode = dtType.Rows[i]["ECode"].ToString(),
                        EName = dtType.Rows[i]["EName"].ToString(),
                        Level = dtType.Rows[i]["lvl"].ToString(),
                        ParentCode = dtType.Rows[i]["ParentCode"].ToString(),
                        ImgUrl = dtType.Rows[i]["ImgUrl"].ToString(),
                        HasImg = dtType.Rows[i]["HasImg"].ToString(),
                        ChildColumn = childColumn
                    });
                }
                item = editionList;
            }
            return item;
        }

        /// <summary>
        /// Recursively builds the ChildColumn tree under Code from the same flat table, one Select
        /// per level. The recursion stops only at a code with no child rows. The Name argument is
        /// passed along but is not used to build the result.
        /// </summary>
        private object DigObject(DataTable dt, String Code, String Name, String IsDigAll)
        {
            Object item = new Object();
            DataRow[] rows = dt.Select(" ParentCode='" + Code + "'");
            var childColumn = new List<Object> { };
            if (rows.Length > 0)
            {
                foreach (DataRow dr in rows)
                {
                    // When IsDigAll is set, a row with no children is skipped. For example, with
                    // IsDigAll set, a node whose only child H has no children returns an empty
                    // list, because the child rows exist but none qualifies.
                    if (string.IsNullOrEmpty(IsDigAll))
                    {
                        item = new Object();
                        item = new
                        {
                            ECode = dr["ECode"].ToString(),
                            EName = dr["EName"].ToString(),
                            Level = dr["lvl"].ToString(),
                            ParentCode = dr["ParentCode"].ToString(),
                            ImgUrl = dr["ImgUrl"].ToString(),
                            HasImg = dr["HasImg"].ToString(),
                            ChildColumn = DigObject(dt, dr["ECode"].ToString(), dr["EName"].ToString(), IsDigAll)
                        };
                        childColumn.Add(item);
                    }
                    else
                    {
                        DataRow[] childRows = dt.Select(" ParentCode='" + dr["ECode"].ToString() + "'");
                        if (childRows.Length > 0)
                        {
                            item = new Object();
                            item = new
                            {
                                ECode = dr["ECode"].ToString(),
                                EName = dr["EName"].ToString(),
                                Level = dr["lvl"].ToString(),
                                ParentCode = dr["ParentCode"].ToString(),
                                ImgUrl = dr["ImgUrl"].ToString(),
                                HasImg = dr["HasImg"].ToString(),
                                ChildColumn = DigObject(dt, dr["ECode"].ToString(), dr["EName"].ToString(), IsDigAll)
                            };
                            childColumn.Add(item);
                        }
                    }
                }
                // When child rows exist the result is a list, which can be empty after filtering.
                // When no child rows exist the result is an empty string, so the front end sees
                // ChildColumn as either a list or "".
                item = childColumn;
            }
            else
            {
                item = "";
            }
            return item;
        }

        //获取下一级版本专辑集合
        public object GetNextEditionList(APIRequest<ExamPaperRP> pRequest)
        {
            // EditionType is a comma-separated path of codes, and the last one is taken as the
            // parent. For example, "A,B,C" fetches the children of "C", and a value without commas
            // is used whole. EditionType must be non-null for Split.
            String[] editionCodes = pRequest.Parameters.EditionType.Split(new char[] { ',' });
            string ParentCode = editionCodes[editionCodes.Length - 1];
            DataSet dsNextEdition = new QuestionBankDAO(CurrentUserInfo).GetNextEditionList(ParentCode);
            return dsNextEdition.Tables[0];
        }

        //激活试卷添加基本信息
        public object AddExamInfo(APIRequest<ExamPaperRP> pRequest)
        {
            SaveData saveData = pRequest.Parameters.SaveData;
            String TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS72_ExamPaperDAO _mS72_ExamPaperDAO = new MS72_ExamPaperDAO(CurrentUserInfo);
                    MS72_ExamPaperInfo _mS72_ExamPaperInfo = new MS72_ExamPaperInfo();
                    // The new GUID is both the record key and the return value, so the caller can
                    // use it for the AddQsInExam and ActivationOrUpdateExam calls that follow.
                    _mS72_ExamPaperInfo.TID = Guid.NewGuid();
                    TID = _mS72_ExamPaperInfo.TID.ToString();
                    // The paper starts disabled (IsEnabled 0) and unused (IsUse 0).
                    // ActivationOrUpdateExam later sets IsEnabled to 1, and ChangeUse sets IsUse.
                    _mS72_ExamPaperInfo.IsEnabled = 0;
                    _mS72_ExamPaperInfo.IsUse = 0;
                    // The 17-character timestamp, which includes milliseconds, loses its first two
                    // year digits and becomes the 15-character ExamCode.
                    String time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    time = time.Substring(2,time.Length-2);
                    _mS72_ExamPaperInfo.ExamCode = time;
                    _mS72_ExamPaperDAO.Create(_mS72_ExamPaperInfo, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rollback is attempted only while the connection is still open. The finally
                    // block disposes the transaction in every case, and the original error code
                    // and message are passed on in APIException.
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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

        //激活试卷添加题目信息
        public object AddQsInExam(APIRequest<ExamPaperRP> pRequest)
        {
            // Both ExamID and QsID must be non-empty. If either is missing, nothing is written,
            // the empty transaction is committed and "" is returned.
            AddQsInfo addQsInfo = pRequest.Parameters.AddQsInfo;
            string strStatus = "";

            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS72_ExamPaperInfo _mS72_ExamPaperInfo = new MS72_ExamPaperInfo();
                    MS72_ExamPaperDAO _mS72_ExamPaperDAO = new MS72_ExamPaperDAO(CurrentUserInfo);
                    if (!string.IsNullOrEmpty(addQsInfo.ExamID) && !string.IsNullOrEmpty(addQsInfo.QsID))
                    {
                        //查询试卷详细
                        _mS72_ExamPaperInfo = _mS72_ExamPaperDAO.GetByID(Guid.Parse(addQsInfo.ExamID));
                        //获取试卷题目最大排序
                        int maxsort = Convert.ToInt32(new QuestionBankDAO(CurrentUserInfo).GetMaxSort(addQsInfo.ExamID).Tables[0].Rows[0][0].ToString()) + 1;
                        //查询题目的详细信息
                        DataSet dsQsDetail = new QuestionBankDAO(CurrentUserInfo).GetQsDetail(addQsInfo.QsID);
                        // Each examSorts entry has the form "paperTID|sort" and is handed to
                        // QuestionExamBLL.AddQsInExam, here with a single entry. If the paper ID
                        // does not resolve to a record, no question is added and strStatus stays
                        // "".
                        List<string> examSorts = new List<string>();
                        if (_mS72_ExamPaperInfo != null)
                        {
                            examSorts.Add(_mS72_ExamPaperInfo.TID.ToString() + "|" + maxsort);
                            strStatus = new QuestionExamBLL(CurrentUserInfo).AddQsInExam(examSorts, dsQsDetail, addQsInfo.QsID, trans);
                        }
                    }             
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return strStatus;
        }

        //删除试卷题目
        public object DeleteQsInExam(APIRequest<ExamPaperRP> pRequest)
        {
            // When the basket row is linked to an exam plan, the linked plan-question record is
            // deleted and the plan mode's AddNum is reduced by one before the basket row itself is
            // deleted, all inside the same transaction.
            String DetailID = pRequest.Parameters.DetailID;
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(DetailID))
                    {
                        // Only the first plan row returned is used. A basket row with no plan link
                        // skips straight to deleting the question.
                        DataTable dtPlanDetail = new QuestionBankDAO(CurrentUserInfo).GetPlanByQsDetailIDForDelete(DetailID).Tables[0];
                        if (dtPlanDetail.Rows.Count > 0)
                        {
                            String PlanQsTID = dtPlanDetail.Rows[0]["PlanQsTID"].ToString();
                            String PlanModeTID = dtPlanDetail.Rows[0]["PlanModeTID"].ToString();
                            // AddNum is read before the PlanModeTID check, and the value written
                            // back is one less. For example, an AddNum of 3 is stored as 2.
                            Int32 AddNum = Convert.ToInt32(dtPlanDetail.Rows[0]["AddNum"]);
                            if (!string.IsNullOrEmpty(PlanQsTID))
                            {
                                //删除计划题目表中的记录
                                TS76_03_PlanDetail_QsInfoDAO _tS76_03_PlanDetail_QsInfoDAO = new TS76_03_PlanDetail_QsInfoDAO(CurrentUserInfo);
                                TS76_03_PlanDetail_QsInfoInfo _tS76_03_PlanDetail_QsInfoInfo = new TS76_03_PlanDetail_QsInfoInfo();
                                _tS76_03_PlanDetail_QsInfoInfo.TID = Guid.Parse(PlanQsTID);
                                _tS76_03_PlanDetail_QsInfoDAO.Delete(_tS76_03_PlanDetail_QsInfoInfo, trans);
                            }
                            if (!string.IsNullOrEmpty(PlanModeTID))
                            {
                                //更新计划题型表中题目添加数量
                                TS76_02_ExamPlan_DetailDAO _tS76_02_ExamPlan_DetailDAO = new TS76_02_ExamPlan_DetailDAO(CurrentUserInfo);
                                TS76_02_ExamPlan_DetailInfo _tS76_02_ExamPlan_DetailInfo = new TS76_02_ExamPlan_DetailInfo();
                                _tS76_02_ExamPlan_DetailInfo.TID = Guid.Parse(PlanModeTID);
                                // The Info object is created fresh, so only TID and AddNum are set
                                // on it when UpdateNotNull is called.
                                _tS76_02_ExamPlan_DetailInfo.AddNum = AddNum - 1;
                                _tS76_02_ExamPlan_DetailDAO.UpdateNotNull(_tS76_02_ExamPlan_DetailInfo, trans);
                            }
                        }
                        //删除试卷对应的题
                        new TS72_01_ExamDetailDAO(CurrentUserInfo).DeleteByDetailID(DetailID, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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

        //激活或更新试卷
        public object ActivationOrUpdateExam(APIRequest<ExamPaperRP> pRequest)
        {
            // ExamID must parse as a GUID. The existing record is loaded so that fields not listed
            // here keep their stored values when UpdateNotNull writes the record back.
            SaveData saveData = pRequest.Parameters.SaveData;
            String ExamTID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    ExamTID = saveData.ExamID;
                    MS72_ExamPaperDAO _mS72_ExamPaperDAO = new MS72_ExamPaperDAO(CurrentUserInfo);
                    MS72_ExamPaperInfo _mS72_ExamPaperInfo = new MS72_ExamPaperInfo();
                    _mS72_ExamPaperInfo = _mS72_ExamPaperDAO.GetByID(Guid.Parse(saveData.ExamID));
                    //试卷基本信息
                    _mS72_ExamPaperInfo.TestName = saveData.TestName;//试卷名
                    _mS72_ExamPaperInfo.Range = saveData.Range;//试卷范围
                    _mS72_ExamPaperInfo.Mode = saveData.Mode;//试卷方式
                    _mS72_ExamPaperInfo.Type = saveData.Type;//试卷类型
                    _mS72_ExamPaperInfo.QsNum = saveData.QsNum;//题数
                    _mS72_ExamPaperInfo.SumScore = saveData.SumScore;//总分
                    _mS72_ExamPaperInfo.WordNum = saveData.WordNum;//单词
                    _mS72_ExamPaperInfo.SentenceNum = saveData.SentenceNum;//句子
                    _mS72_ExamPaperInfo.TalkNum = saveData.TalkNum;//会话
                    _mS72_ExamPaperInfo.EssayNum = saveData.EssayNum;//文章
                    // Setting IsEnabled to 1 is what turns the draft created by AddExamInfo into
                    // an active paper. The same call also serves later edits.
                    _mS72_ExamPaperInfo.IsEnabled = 1;//是否启用
                    _mS72_ExamPaperInfo.Content = saveData.Content;//附加内容
                    _mS72_ExamPaperInfo.EditionType = saveData.EditionType;//所用版本                    
                    
                    //保存试卷题目
                    TS72_01_ExamDetailDAO _tS72_01_ExamDetailDAO = new TS72_01_ExamDetailDAO(CurrentUserInfo);
                    //修改试卷详情表中的分值
                    TS72_01_ExamDetailInfo[] _tS72_01_ExamDetailInfo = _tS72_01_ExamDetailDAO.QueryByExamID(saveData.ExamID);
                    TS72_01_ExamDetailInfo _tS72_01_ExamDetailInfoOne = new TS72_01_ExamDetailInfo();
                    List<TS72_01_ExamDetailInfo> UpdateInfo = new List<TS72_01_ExamDetailInfo> { };
                    // A null detail list updates only the paper header.
                    if(saveData.detail!=null){
                        foreach(QsDetail item in saveData.detail){
                           List<TS72_01_ExamDetailInfo> matchedDetails = _tS72_01_ExamDetailInfo.Where(a => a.TID.ToString() == item.DetailID).ToList();
                           if (matchedDetails != null && matchedDetails.Count > 0)
                           {
                               _tS72_01_ExamDetailInfoOne = new TS72_01_ExamDetailInfo();
                               _tS72_01_ExamDetailInfoOne = matchedDetails[0];
                               _tS72_01_ExamDetailInfoOne.Score = item.Score;
                               _tS72_01_ExamDetailInfoOne.sort = item.sort;
                               UpdateInfo.Add(_tS72_01_ExamDetailInfoOne);
                           }                            
                        }
                    }
                    // The header is written first and then each matched detail row, all in one
                    // transaction, so an OperationExpection during any of these writes rolls back
                    // all of them.
                    _mS72_ExamPaperDAO.UpdateNotNull(_mS72_ExamPaperInfo, trans);
                    foreach (TS72_01_ExamDetailInfo item in UpdateInfo)
                    {
                        _tS72_01_ExamDetailDAO.UpdateNotNull(item, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return ExamTID;
        }

        //删除试卷
        public object DeleteExam(APIRequest<ExamPaperRP> pRequest)
        {
            // An empty ExamID deletes nothing and still returns "". Otherwise, the plan found for
            // the paper (only the first row of the lookup) is deleted before the paper itself,
            // within the same transaction.
            String ExamID = pRequest.Parameters.ExamID;
            String Result = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(ExamID))
                    {
                        DataTable dtPlan = new QuestionBankDAO(CurrentUserInfo).GetPlanByExamIDForDelete(ExamID).Tables[0];
                        if (dtPlan.Rows.Count > 0)
                        {
                            new QuestionBankDAO(CurrentUserInfo).DeletePlanByExamID(dtPlan.Rows[0]["TID"].ToString(), trans);
                        }
                        new MS72_ExamPaperDAO(CurrentUserInfo).DeleteByExamID(ExamID, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return Result;
        }

        //复制试卷
        public object CopyExamInfo(APIRequest<ExamPaperRP> pRequest)
        {
            // The source paper is read through the same GetExamDetail query the detail view uses.
            // Only Tables[0] and Tables[1] are needed here.
            String ExamID = pRequest.Parameters.ExamID;
            String ExamCode = pRequest.Parameters.ExamCode;
            DataSet dsExam = new QuestionBankDAO(CurrentUserInfo).GetExamDetail(ExamID, ExamCode);
            //基本信息
            DataTable BasicInfoTable = dsExam.Tables[0];
            //试题篮
            DataTable QSDetailTable = dsExam.Tables[1];
            String strStatus = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    // If the source paper is not found, nothing is created, the transaction is not
                    // committed and "" is returned.
                    if (BasicInfoTable.Rows.Count > 0)
                    {
                        MS72_ExamPaperDAO _mS72_ExamPaperDAO = new MS72_ExamPaperDAO(CurrentUserInfo);
                        MS72_ExamPaperInfo _mS72_ExamPaperInfo = new MS72_ExamPaperInfo();
                        _mS72_ExamPaperInfo.TID = Guid.NewGuid();
                        strStatus = _mS72_ExamPaperInfo.TID.ToString();
                        // The copy gets a new GUID and a fresh timestamp ExamCode, starts enabled
                        // and unused, and has "----复制" appended to the source name. Range, Type,
                        // Mode, EditionType and Content are copied, while the count and score
                        // fields are not set here.
                        _mS72_ExamPaperInfo.IsEnabled = 1;
                        _mS72_ExamPaperInfo.IsUse = 0;
                        String time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        time = time.Substring(2, time.Length - 2);
                        _mS72_ExamPaperInfo.ExamCode = time;
                        _mS72_ExamPaperInfo.TestName = BasicInfoTable.Rows[0]["TestName"].ToString() + "----复制";
                        _mS72_ExamPaperInfo.Range = BasicInfoTable.Rows[0]["Range"].ToString();
                        _mS72_ExamPaperInfo.Type = BasicInfoTable.Rows[0]["Type"].ToString();
                        _mS72_ExamPaperInfo.Mode = BasicInfoTable.Rows[0]["Mode"].ToString();
                        _mS72_ExamPaperInfo.EditionType = BasicInfoTable.Rows[0]["EditionType"].ToString();
                        _mS72_ExamPaperInfo.Content = BasicInfoTable.Rows[0]["Content"].ToString();
                        _mS72_ExamPaperDAO.Create(_mS72_ExamPaperInfo, trans);
                        // Each question is re-added from the question bank through its
                        // OriginalQuestionID rather than by cloning the basket row.
                        // QuestionExamBLL.AddQsInExam receives the new paper's TID and the
                        // original sort value.
                        foreach (DataRow dr in QSDetailTable.Rows)
                        {
                            
                            //计划从【未使用】和【已使用】啦直接添加时，需要记录的两个信息
                            //试题篮原题目的ID
                            String QsID = dr["OriginalQuestionID"].ToString();
                            //原题目的排序
                            String SortType = dr["sort"].ToString();
                            DataSet dsQsDetail = new QuestionBankDAO(CurrentUserInfo).GetQsDetail(QsID);
                            List<string> examSorts = new List<string> { };
                            // Reusing the source's sort value keeps the copied questions in the
                            // same order. The new paper is empty, so GetMaxSort is not consulted.
                            examSorts.Add(strStatus + "|" + SortType);
                            new QuestionExamBLL(CurrentUserInfo).AddQsInExam(examSorts, dsQsDetail, QsID, trans);
                        }
                        trans.Commit();
                    }
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return strStatus;
        }

        //添加使用、添加未使用
        public object ChangeUse(APIRequest<ExamPaperRP> pRequest)
        {
            // Only TID and IsUse are set on a fresh Info object passed to UpdateNotNull. An empty
            // ExamID makes the call a no-op that still commits and returns "".
            SaveData saveData = pRequest.Parameters.SaveData;
            String Result = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS72_ExamPaperDAO _mS72_ExamPaperDAO = new MS72_ExamPaperDAO(CurrentUserInfo);
                    MS72_ExamPaperInfo _mS72_ExamPaperInfo = new MS72_ExamPaperInfo();
                    if (!string.IsNullOrEmpty(saveData.ExamID))
                    {
                        _mS72_ExamPaperInfo.TID = Guid.Parse(saveData.ExamID);
                        _mS72_ExamPaperInfo.IsUse = saveData.IsUse;
                        _mS72_ExamPaperDAO.UpdateNotNull(_mS72_ExamPaperInfo, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return Result;
        }

        //修改题目排序
        public object ChangeQsSort(APIRequest<ExamPaperRP> pRequest)
        {
            // sort is the target position. The current position comes from the "rn" column of
            // GetThisSort.
            String DetailID = pRequest.Parameters.DetailID;
            Int32 sort = pRequest.Parameters.sort;

            DataTable dtSort = new QuestionBankDAO(CurrentUserInfo).GetThisSort(DetailID).Tables[0];
            Int32 currentSort = 0;
            // If no row is found, currentSort stays 0, so any positive target takes the
            // ChangeQsSortAsc branch.
            if (dtSort.Rows.Count > 0)
            {
                currentSort = Convert.ToInt32(dtSort.Rows[0]["rn"]);
            }
            String Result = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(DetailID))
                    {
                        // Moving a question earlier runs ChangeQsSortDesc, and moving it later
                        // runs ChangeQsSortAsc. For example, moving from position 5 to 2 takes the
                        // first branch, from 2 to 5 the second, and an equal position writes
                        // nothing.
                        if (currentSort > sort)
                        {
                            //对应的都往下，+1
                            new QuestionBankDAO(CurrentUserInfo).ChangeQsSortDesc(DetailID, sort, trans);
                        }
                        if (currentSort < sort)
                        {
                            //对应的都往上移 ，-1
                            new QuestionBankDAO(CurrentUserInfo).ChangeQsSortAsc(DetailID, sort, trans);
                        }
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return Result;
        }



        //试卷横版添加编辑
        public object SaveEdition(APIRequest<ExamPaperRP> pRequest)
        {
            // An empty ECode means a new edition, which is added under ParentCode with the given
            // Level and ImgUrl. A non-empty ECode modifies that edition's name and image, and
            // ParentCode and Level are ignored in that case.
            Edition edition = pRequest.Parameters.Edition;
            String Result = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (string.IsNullOrEmpty(edition.ECode))
                    {

                        new MS73_ExamPaper_EditionDAO(CurrentUserInfo).AddEdition(edition.EName,edition.ParentCode,edition.Level,edition.ImgUrl, trans);
                    }
                    else
                    {
                        new MS73_ExamPaper_EditionDAO(CurrentUserInfo).ModifyEdition(edition.EName, edition.ECode, edition.ImgUrl, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return Result;
        }

        //试卷横版删除
        public object DeleteEdition(APIRequest<ExamPaperRP> pRequest)
        {
            // ECode is passed to the DAO without any check here, and Result is always returned as
            // "".
            Edition edition = pRequest.Parameters.Edition;
            String Result = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                   
                    new MS73_ExamPaper_EditionDAO(CurrentUserInfo).DeleteEdition(edition.ECode, trans);
                    
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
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
            return Result;
        }
    }
}
