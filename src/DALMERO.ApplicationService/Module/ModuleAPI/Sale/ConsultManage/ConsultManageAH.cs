/*
 * Handles every consult API request: ProcessRequest picks a method by the caller's Behavior string
 * and returns that method's result in ConsultManageRD.Datas. Query methods read filters from the
 * shared ConsultManageRP, build WHERE and ORDER BY fragments as text with SafeSql and SafeOrderBy,
 * add page bounds, and hand them to ConsultBLL or ConsultManageDAO before reshaping the returned
 * DataSet tables. Save and delete methods each open one transaction and write, through the table
 * DAOs, the consult row and its label, follow-type log, follow record, appointment or callback
 * rows, then commit. The two export methods rerun the sale queries as one oversized page and pass
 * the rows to ExportBLL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMERO.ApplicationService.Base;
using System.Data;
using DALMERO.Utility;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL.Module;


namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.ConsultManage
{
    /// <summary>
    /// Action handler for consult records. BaseActionHandler supplies CurrentUserInfo, and every
    /// BLL and DAO below is constructed with it, so all reads and writes in one request act for the
    /// same user.
    /// </summary>
    public class ConsultManageAH : BaseActionHandler<ConsultManageRP, ConsultManageRD>
    {
        /// <summary>
        /// The dispatch key comes from CurrentUserInfo.Behavior, not from pRequest.Parameters. Each
        /// method reads only the parameter fields it needs from the one shared ConsultManageRP, so
        /// most fields are empty for any given call.
        /// </summary>
        protected override ConsultManageRD ProcessRequest(APIRequest<ConsultManageRP> pRequest)
        {
            object Datas = null;
            // A Behavior that matches no case leaves Datas null, and a response is still built and
            // returned with Datas null instead of an error being raised.
            switch (CurrentUserInfo.Behavior)
            {
                // The behavior name CheckIsManage maps to GetLoginInfo; this is the one case whose
                // string differs from its method name, so a search by behavior string lands here.
                case "CheckIsManage": Datas = GetLoginInfo(pRequest); break;
                case "GetCreatePersonList": Datas = GetCreatePersonList(pRequest); break;
                case "GetChannelList": Datas = GetChannelList(pRequest); break;
                case "GetConsultTypeList": Datas = GetConsultTypeList(pRequest); break;
                case "GetIntentionLevelList": Datas = GetIntentionLevelList(pRequest); break;
                case "GetFollowStatusList": Datas = GetFollowStatusList(pRequest); break;
                case "GetLabelList": Datas = GetLabelList(pRequest); break;
                case "GetCourseList": Datas = GetCourseList(pRequest); break;
                case "GetFollowManList": Datas = GetFollowManList(pRequest); break;
                case "GetStudentList": Datas = GetStudentList(pRequest); break;
                case "GetConsultList": Datas = GetConsultList(pRequest); break;
                case "GetConsultListForSale": Datas = GetConsultListForSale(pRequest); break;
                case "GetFollowRecordList": Datas = GetFollowRecordList(pRequest); break;
                case "GetConsultHead": Datas = GetConsultHead(pRequest); break;
                case "GetOrderForSale": Datas = GetOrderForSale(pRequest); break;
                case "GetConsultDetail": Datas = GetConsultDetail(pRequest); break;
                case "GetListByQrCode": Datas = GetListByQrCode(pRequest); break;
                case "GetStatisticsForMarket": Datas = GetStatisticsForMarket(pRequest); break;
                case "GetStatisticsForSale": Datas = GetStatisticsForSale(pRequest); break;
                case "GetAppiontList": Datas = GetAppiontList(pRequest); break;
                case "GetAppiontListForSale": Datas = GetAppiontListForSale(pRequest); break;
                case "GetPhoneNoForCheck": Datas = GetPhoneNoForCheck(pRequest); break;
                case "GetConsultInfoForOrder": Datas = GetConsultInfoForOrder(pRequest); break;
                case "GetFollowAppointInfo": Datas = GetFollowAppointInfo(pRequest); break;
                // The cases from SaveConsult to SaveAppointCallBack write data, each in its own
                // transaction; the last two build Excel exports.
                case "SaveConsult": Datas = SaveConsult(pRequest); break;
                case "DeleteConsult": Datas = DeleteConsult(pRequest); break;
                case "SaveFollowRecord": Datas = SaveFollowRecord(pRequest); break;
                case "SaveFollowMan": Datas = SaveFollowMan(pRequest); break;
                case "SaveFollowType": Datas = SaveFollowType(pRequest); break;
                case "SaveAppointClass": Datas = SaveAppointClass(pRequest); break;
                case "SaveAppointCallBack": Datas = SaveAppointCallBack(pRequest); break;
                case "ExcelFortOrderForSale": Datas = ExcelFortOrderForSale(pRequest); break;
                case "ExcelConsultListForSale": Datas = ExcelConsultListForSale(pRequest); break;

            }
            // The chosen method's result is stored as an untyped object: a DataTable, an anonymous
            // object with List and Count, a new row's ID string, EmptyResponseData, or the
            // ExportToExcel result.
            var res = new ConsultManageRD();
            res.Datas = Datas;
            return res;

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SafeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal: O'Brien
            // becomes O''Brien. Null is returned unchanged, and concatenating null into a string
            // yields an empty literal ''. Only quotes are changed; % and _ in a value still act as
            // wildcards inside the like patterns built below.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 咨询列表的列（排序可用）
        /// </summary>
        private static readonly string[] OrderColumns = { "TID", "OrderNo", "CustomSource", "StudentID", "StudentName", "Sex", "ParentName", "ParentTel",
            "ParentMobile", "WeChatNo", "Birthday", "Age", "ChannelID", "ChannelName", "ConsultType", "ConsultTypeName", "IntroducePersonID", "IntentionLevel",
            "IntentionLevelName", "Content", "FollowPersonID", "FollowPersonName", "ListCourseID", "ListCourseName", "OldSchoolName", "InvitationPerson",
            "Stage", "Institution", "CallNum", "FollowContent", "FollowDate", "LastFollowType", "FollowTypeName", "ShareDate", "CreateDateTime",
            "CreateDate", "CreateDateTime1", "CreatePersonID", "CreatePersonName" };

        /// <summary>
        /// 排序："列名[ asc|desc]"，多列以逗号分隔，列名可带别名 a.；由列表的列名与方向重新组成，有不认识的部分时返回空（用默认排序）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SafeOrderBy(string value)
        {
            // Rebuilds the sort clause from OrderColumns entries and the two fixed directions, so
            // no text from the request is copied into the ORDER BY. Example: "createdate DESC ,
            // a.age" splits into "createdate DESC " and " a.age"; the first yields column
            // CreateDate with " desc", the second Age with no direction, and the result is
            // "a.CreateDate desc,a.Age".
            List<string> items = new List<string>();
            // Empty pieces from doubled or trailing commas are dropped, and a null value becomes
            // an empty string; no pieces means an empty result, which every caller treats as "use
            // the default order".
            foreach (string item in (value ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splitting on spaces with RemoveEmptyEntries tolerates repeated spaces, so "Age
                // desc" gives exactly two parts; a tab is not a separator and stays inside the
                // token.
                string[] parts = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A column token matches either the bare name or the name with an a. prefix; any
                // other prefix, such as b.Age, finds nothing and leaves column null.
                string column = parts.Length == 0 ? null : OrderColumns.FirstOrDefault(c => string.Equals(c, parts[0], StringComparison.OrdinalIgnoreCase)
                    || string.Equals("a." + c, parts[0], StringComparison.OrdinalIgnoreCase));
                // One part means no direction (an empty suffix). Exactly two parts need asc or
                // desc in any case, mapped to the canonical " asc" or " desc" with its leading
                // space. Three or more parts give null.
                string direction = parts.Length == 1 ? "" : parts.Length != 2 ? null
                    : new[] { " asc", " desc" }.FirstOrDefault(d => string.Equals(d.Trim(), parts[1], StringComparison.OrdinalIgnoreCase));
                // One bad piece discards the whole sort, not just that piece: "Age desc,Foo"
                // returns "" even though "Age desc" alone is valid.
                if (column == null || direction == null)
                {
                    return "";
                }
                // Every column is re-prefixed with a., so the query receiving this fragment must
                // expose its rows under the alias a.
                items.Add("a." + column + direction);
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// 销售市场判断
        /// getLogin
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetLoginInfo(APIRequest<ConsultManageRP> pRequest)
        {
            // The BLL result is returned unchanged, with no table unwrapping; the request
            // parameters are not read.
            return new ConsultBLL(CurrentUserInfo).GetLoginInfo();
        }

        /// <summary>
        /// 创建人
        /// getCreatePersonList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetCreatePersonList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetCreatePersonList();

            // The BLL returns a DataSet, and this lookup and those that follow hand back only
            // Tables[0], so the client receives a single list of rows and any further tables are
            // dropped.
            return RD.Tables[0];
        }

        /// <summary>
        /// 渠道来源
        /// getChannelList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetChannelList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetChannelList();

            // Same shape as GetCreatePersonList: no parameters are read and only the first table
            // is returned.
            return RD.Tables[0];
        }

        /// <summary>
        /// 咨询类型
        /// getConsultTypeList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetConsultTypeList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetConsultTypeList();

            // Same shape as the other lookups; the request is ignored and the first table is
            // returned.
            return RD.Tables[0];
        }

        /// <summary>
        /// 意向等级
        /// getIntentionLevelList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetIntentionLevelList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetIntentionLevelList();

            return RD.Tables[0];
        }

        /// <summary>
        /// 跟进状态
        /// getFollowStatusList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetFollowStatusList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetFollowStatusList();

            return RD.Tables[0];
        }

        /// <summary>
        /// 客户标签
        /// getLabelList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetLabelList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetLabelList();

            return RD.Tables[0];
        }

        /// <summary>
        /// 咨询课程
        /// getCourseList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetCourseList(APIRequest<ConsultManageRP> pRequest)
        {
            var RD = new ConsultBLL(CurrentUserInfo).GetCourseList();

            return RD.Tables[0];
        }

        /// <summary>
        /// 跟进人
        /// getFollowManList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetFollowManList(APIRequest<ConsultManageRP> pRequest)
        {
            // OrgID and Condition are passed on exactly as received; unlike the filters built in
            // GetConsultList, they are not run through SafeSql in this handler.
            string OrgID = pRequest.Parameters.OrgID;
            string Condition = pRequest.Parameters.Condition;

            var RD = new ConsultBLL(CurrentUserInfo).GetFollowManList(OrgID, Condition);

            return RD.Tables[0];
        }

        /// <summary>
        /// 学生列表
        /// getStudentList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentList(APIRequest<ConsultManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            string Condition = pRequest.Parameters.Condition;

            // PageIndex and PageNum go to the BLL as raw page values, whereas GetListByQrCode and
            // the consult lists convert them into row bounds in this handler first.
            var RD = new ConsultBLL(CurrentUserInfo).GetStudentList(Condition, PageIndex, PageNum);

            // Paged results pair the rows of Tables[0] with a total from the first cell of
            // Tables[1], sent as a string; a DataSet with no second table, or a second table with
            // no rows, throws here.
            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 由二维码获取有效单据
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetListByQrCode(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // Row bounds for the DAO: page 3 of 20 rows gives begin 40 and end 60, and page 1
            // gives 0 and PageNum. A PageIndex of 0 makes begin negative, for example -20 with a
            // page size of 20.
            int beginNumberIndex = (PageIndex - 1) * PageNum;
            int endNumberIndex = PageIndex * PageNum;

            // Goes straight to ConsultManageDAO, bypassing ConsultBLL, with the date range strings
            // as received and no parsing here.
            var RD = new ConsultManageDAO(CurrentUserInfo).GetListByQrCode(BeginDate, EndDate, beginNumberIndex, endNumberIndex);

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 咨询信息查询
        /// getConsultList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetConsultList(APIRequest<ConsultManageRP> pRequest)
        {
            // Each string filter below is skipped when empty or equal to "-1", so those values
            // mean "no filter" and add nothing to Conditions.
            string PersonID = pRequest.Parameters.PersonID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // Same row-bound conversion as GetListByQrCode: (PageIndex - 1) * PageNum up to
            // PageIndex * PageNum.
            int beginNumberIndex = (PageIndex - 1) * PageNum;
            int endNumberIndex = PageIndex * PageNum;

            string IntentionLevel = pRequest.Parameters.IntentionLevel;
            string FollowType = pRequest.Parameters.FollowType;
            string ConsultType = pRequest.Parameters.ConsultType;

            string Label = pRequest.Parameters.Label;               //客户标签

            string FollowBeginDate = pRequest.Parameters.FollowBeginDate;
            string FollowEndDate = pRequest.Parameters.FollowEndDate;

            double StartAge = pRequest.Parameters.StartAge;
            double EndAge = pRequest.Parameters.EndAge;

            string Condition = pRequest.Parameters.Condition;
            // The sort is checked before any filter is built; an unrecognized sort yields an empty
            // string and the default order further down.
            string OrderBy = SafeOrderBy(pRequest.Parameters.OrderBy);

            // Conditions is a chain of " and ..." clauses appended to the query's own WHERE, each
            // referring to the consult row through the alias ms46; it starts empty so that no
            // filters means no extra clauses.
            string Conditions = "";
            if (!string.IsNullOrEmpty(PersonID) && PersonID != "-1")
            {
                // String filters are embedded as quoted literals after SafeSql doubles their
                // quotes, leaving type conversion to SQL, so numeric-looking values such as
                // IntentionLevel are also compared as quoted literals.
                Conditions += " and ms46.CreatePersonID='" + SafeSql(PersonID) + "'";
            }
            if (!string.IsNullOrEmpty(IntentionLevel) && IntentionLevel != "-1")
            {
                Conditions += " and ms46.IntentionLevel='" + SafeSql(IntentionLevel) + "'";
            }
            if (!string.IsNullOrEmpty(FollowType) && FollowType != "-1")
            {
                Conditions += "and ms46.LastFollowType='" + SafeSql(FollowType) + "'";
            }
            if (!string.IsNullOrEmpty(ConsultType) && ConsultType != "-1")
            {
                Conditions += " and ms46.ConsultType='" + SafeSql(ConsultType) + "'";
            }
            if (!string.IsNullOrEmpty(FollowBeginDate))
            {
                // FollowBeginDate is an inclusive lower bound and is passed as text, which SQL
                // converts when comparing with LastFollowDate.
                Conditions += " and ms46.LastFollowDate>='" + SafeSql(FollowBeginDate) + "'";
            }
            if (!string.IsNullOrEmpty(FollowEndDate))
            {
                // The end date is parsed in C#, moved one day forward and compared strictly, so
                // every time on the end day itself matches: an end of the 10th produces
                // LastFollowDate < the 11th. An unparseable date throws FormatException from
                // Convert.ToDateTime.
                Conditions += " and ms46.LastFollowDate<'" + Convert.ToDateTime(FollowEndDate).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            if (!string.IsNullOrEmpty(Label) && Label != "-1")
            {
                // Keeps consults that have a label row with IsDelete = 0 and the chosen LabelID.
                // The fragment names @SchoolID, so the command that receives Conditions has to
                // define that parameter.
                Conditions += " and ms46.TID in (";
                Conditions += "   select distinct ts46.ConsultID";
                Conditions += "   from TS46_01_ConsultLabel as ts46";
                Conditions += "   where ts46.IsDelete = 0 and ts46.LabelID='" + SafeSql(Label) + "' ";
                Conditions += "      and ts46.SchoolID = @SchoolID";
                Conditions += " )";
            }
            if (StartAge != 0)
            {
                // Age is counted in whole months between Birthday and now, so StartAge 3.5 becomes
                // >= 42. A null Birthday is replaced by GETDATE(), giving 0 months, so such rows
                // fail any positive StartAge but pass every EndAge. Zero means unset for both
                // bounds.
                Conditions += " and DATEDIFF(month, isnull(ms46.Birthday, GETDATE()),getdate())>=" + (StartAge * 12);
            }
            if (EndAge != 0)
            {
                Conditions += " and DATEDIFF(month, isnull(ms46.Birthday, GETDATE()),getdate())<=" + (EndAge * 12);
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // Free text matches StudentName or ParentTel anywhere in the value; the
                // parentheses keep the or from escaping the surrounding and chain.
                Conditions += " and (ms46.StudentName like '%" + SafeSql(Condition) + "%' or ms46.ParentTel like '%" + SafeSql(Condition) + "%')";
            }
            if (string.IsNullOrEmpty(OrderBy))
            {
                // Default sort used when SafeOrderBy returned nothing; unlike SafeOrderBy output
                // it has no a. prefix and starts with a space.
                OrderBy = " CreateDateTime1 desc";
            }

            // The list is fetched through GetConsultListForMarket; BeginDate and EndDate go as
            // separate arguments rather than as clauses in Conditions.
            var RD = new ConsultBLL(CurrentUserInfo).GetConsultListForMarket(Conditions, BeginDate, EndDate, beginNumberIndex, endNumberIndex, OrderBy);

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 全部单据(销售)
        /// getConsultListForSale    
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetConsultListForSale(APIRequest<ConsultManageRP> pRequest)
        {
            // Sale-side list: it takes the same filters as GetConsultList plus channel, stage,
            // follow count, share dates, follow person and SearchType, and a wider text search.
            string PersonID = pRequest.Parameters.PersonID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            int beginNumberIndex = (PageIndex - 1) * PageNum;
            int endNumberIndex = PageIndex * PageNum;

            string IntentionLevel = pRequest.Parameters.IntentionLevel;
            string FollowType = pRequest.Parameters.FollowType;
            string ConsultType = pRequest.Parameters.ConsultType;
            string Label = pRequest.Parameters.Label;
            string Stage = pRequest.Parameters.Stage;

            int bFollowNum = pRequest.Parameters.bFollowNum;
            int eFollowNum = pRequest.Parameters.eFollowNum;

            string FollowBeginDate = pRequest.Parameters.FollowBeginDate;
            string FollowEndDate = pRequest.Parameters.FollowEndDate;

            string ShareBeginDate = pRequest.Parameters.ShareBeginDate;
            string ShareEndDate = pRequest.Parameters.ShareEndDate;

            string ChannelID = pRequest.Parameters.ChannelID;

            double StartAge = pRequest.Parameters.StartAge;
            double EndAge = pRequest.Parameters.EndAge;

            string Condition = pRequest.Parameters.Condition;
            string SearchType = pRequest.Parameters.SearchType;
            string FollowPersonID = pRequest.Parameters.FollowPersonID;

            string OrderBy = SafeOrderBy(pRequest.Parameters.OrderBy);

            string Conditions = "";
            if (!string.IsNullOrEmpty(PersonID) && PersonID != "-1")
            {
                Conditions += " and ms46.CreatePersonID='" + SafeSql(PersonID) + "'";
            }
            if (!string.IsNullOrEmpty(IntentionLevel) && IntentionLevel != "-1")
            {
                Conditions += " and ms46.IntentionLevel='" + SafeSql(IntentionLevel) + "'";
            }
            if (!string.IsNullOrEmpty(FollowType) && FollowType != "-1")
            {
                Conditions += "and ms46.LastFollowType='" + SafeSql(FollowType) + "'";
            }
            if (!string.IsNullOrEmpty(ConsultType) && ConsultType != "-1")
            {
                Conditions += " and ms46.ConsultType='" + SafeSql(ConsultType) + "'";
            }
            if (!string.IsNullOrEmpty(ChannelID) && ChannelID != "-1")
            {
                Conditions += " and ms46.ChannelID='" + SafeSql(ChannelID) + "'";
            }
            if (!string.IsNullOrEmpty(Stage) && Stage != "-1")
            {
                Conditions += " and ms46.Stage='" + SafeSql(Stage) + "'";
            }
            // bFollowNum and eFollowNum bound CallNum inclusively; 0 or a negative value leaves
            // that bound unset, and a null CallNum counts as 0 through isnull. Example: 2 and 5
            // keep consults followed two to five times.
            if (bFollowNum > 0)
            {
                Conditions += " and isnull(ms46.CallNum,0)>=" + bFollowNum;
            }
            if (eFollowNum > 0)
            {
                Conditions += " and isnull(ms46.CallNum,0)<=" + eFollowNum;
            }
            // The share-date range applies only when both ends are given; one end alone is
            // ignored. The end is extended by a day on the SQL side with DateAdd, while the
            // follow-date filter below does the same step in C#.
            if (!string.IsNullOrEmpty(ShareBeginDate) && !string.IsNullOrEmpty(ShareEndDate))
            {
                Conditions += " and (ms46.ShareDate>='" + SafeSql(ShareBeginDate) + "' and ms46.ShareDate<DateAdd(day,1,'" + SafeSql(ShareEndDate) + "'))";
            }
            if (!string.IsNullOrEmpty(FollowBeginDate))
            {
                Conditions += " and ms46.LastFollowDate>='" + SafeSql(FollowBeginDate) + "'";
            }
            if (!string.IsNullOrEmpty(FollowEndDate))
            {
                Conditions += " and ms46.LastFollowDate<'" + Convert.ToDateTime(FollowEndDate).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            if (!string.IsNullOrEmpty(Label) && Label != "-1")
            {
                Conditions += " and ms46.TID in (";
                Conditions += "   select distinct ts46.ConsultID";
                Conditions += "   from TS46_01_ConsultLabel as ts46";
                Conditions += "   where ts46.IsDelete = 0 and ts46.LabelID='" + SafeSql(Label) + "' ";
                Conditions += "      and ts46.SchoolID = @SchoolID";
                Conditions += " )";
            }
            if (StartAge != 0)
            {
                Conditions += " and DATEDIFF(month, isnull(ms46.Birthday, GETDATE()),getdate())>=" + (StartAge * 12);
            }
            if (EndAge != 0)
            {
                Conditions += " and DATEDIFF(month, isnull(ms46.Birthday, GETDATE()),getdate())<=" + (EndAge * 12);
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // The sale search covers five fields and uses the alias c for RealName, so the
                // sale query must join a row source named c. The opening parenthesis here closes
                // only on the third append, so these three lines must stay together.
                Conditions += " and (ms46.StudentName like '%" + SafeSql(Condition) + "%' or ms46.ParentTel like '%" + SafeSql(Condition) + "%'";
                Conditions += "    or ms46.Content like '%" + SafeSql(Condition) + "%' or c.RealName like '%" + SafeSql(Condition) + "%'";
                Conditions += "    or ms46.OldSchoolName like '%" + SafeSql(Condition) + "%')";
            }
            if (!string.IsNullOrEmpty(FollowPersonID))
            {
                // FollowPersonID has no "-1" sentinel: any non-empty value, "-1" included, filters
                // on that ID.
                Conditions += " and ms46.FollowPersonID= '" + SafeSql(FollowPersonID) + "'";
            }
            if (string.IsNullOrEmpty(OrderBy))
            {
                // Default sale order is newest share date first, then newest creation date.
                OrderBy = " a.ShareDate desc,a.CreateDate desc";
            }

            // FollowType is also passed as a separate argument in addition to its clause in
            // Conditions, together with SearchType and the checked sort.
            var RD = new ConsultBLL(CurrentUserInfo).GetConsultListForSale(Conditions, BeginDate, EndDate, beginNumberIndex, endNumberIndex, SearchType, OrderBy, FollowType);

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 获取咨询详情
        /// getConsultDetail
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetConsultDetail(APIRequest<ConsultManageRP> pRequest)
        {
            // ConsultID is passed through as a string; no Guid parsing happens in this handler.
            string ConsultID = pRequest.Parameters.ConsultID;

            var RD = new ConsultBLL(CurrentUserInfo).GetConsultDetail(ConsultID);

            // Tables[0] holds the detail and Tables[1] the consult's labels; both are returned as
            // whole tables, with no check that Detail has a row.
            return new
            {
                Detail = RD.Tables[0],
                Label = RD.Tables[1]
            };
        }

        /// <summary>
        /// 跟进记录
        /// getFollowRecordList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetFollowRecordList(APIRequest<ConsultManageRP> pRequest)
        {
            string ConsultID = pRequest.Parameters.ConsultID;

            // Returns every follow record the BLL finds for the consult as one table, with no
            // paging.
            var RD = new ConsultBLL(CurrentUserInfo).GetFollowRecordList(ConsultID);

            return RD.Tables[0];
        }

        /// <summary>
        /// 顶部时间筛选接口
        /// getConsultHead
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetConsultHead(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            // BeginDate and EndDate pass through without parsing; the header figures come back as
            // the first table only.
            var RD = new ConsultBLL(CurrentUserInfo).GetConsultHead(BeginDate, EndDate);

            return RD.Tables[0];
        }

        /// <summary>
        /// 已成单(销售)
        /// GetOrderForSale 
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetOrderForSale(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // Unlike the consult lists, the raw PageIndex and PageNum go to the BLL instead of row
            // bounds computed here.
            var RD = new ConsultBLL(CurrentUserInfo).GetOrderForSale(BeginDate, EndDate, PageIndex, PageNum);

            // A third table carries order statistics alongside the page of rows and the count.
            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString(),

                OrderStatistics = RD.Tables[2]
            };
        }

        /// <summary>
        /// 销售市场统计数据
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStatisticsForMarket(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // Page values go to the BLL raw. Four tables are expected in order: per-person rows,
            // their total count, follow and callback data, and the ranking.
            var RD = new ConsultBLL(CurrentUserInfo).GetStatisticsForMarket(BeginDate, EndDate, PageIndex, PageNum);

            return new
            {
                PersonalDatas = RD.Tables[0],                       //咨询分析统计

                PersonCount = RD.Tables[1].Rows[0][0].ToString(),   //咨询分析统计总数

                FollowCallData = RD.Tables[2],                       //跟进回电统计

                RankingDatas = RD.Tables[3]              //排行榜
            };
        }

        /// <summary>
        /// 销售销售统计数据
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStatisticsForSale(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // Same four-table result as GetStatisticsForMarket; only the BLL method called
            // differs.
            var RD = new ConsultBLL(CurrentUserInfo).GetStatisticsForSale(BeginDate, EndDate, PageIndex, PageNum);

            return new
            {
                PersonalDatas = RD.Tables[0],                       //咨询分析统计

                PersonCount = RD.Tables[1].Rows[0][0].ToString(),   //咨询分析统计总数

                FollowCallData = RD.Tables[2],                       //跟进回电统计

                RankingDatas = RD.Tables[3]              //排行榜
            };
        }

        /// <summary>
        /// 约课查询方法
        /// getAppiontList
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetAppiontList(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            string AStatus = pRequest.Parameters.AStatus;

            string Condition = "";

            // AStatus becomes a clause on the alias t; empty or "-1" means all statuses.
            if (!string.IsNullOrEmpty(AStatus) && AStatus != "-1")
            {
                Condition += " and t.AStatus = '" + SafeSql(AStatus) + "'";
            }

            // The last argument tells the BLL which side is asking: this method sends "市场" and
            // GetAppiontListForSale sends "销售", the only difference between the two.
            var RD = new ConsultBLL(CurrentUserInfo).GetAppiontList(BeginDate, EndDate, PageIndex, PageNum, Condition,"市场");

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 约课查询方法(销售)
        /// GetAppiontListForSale
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetAppiontListForSale(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            string AStatus = pRequest.Parameters.AStatus;

            string Condition = "";

            if (!string.IsNullOrEmpty(AStatus) && AStatus != "-1")
            {
                Condition += " and t.AStatus = '" + SafeSql(AStatus) + "'";
            }

            // Identical to GetAppiontList apart from the "销售" argument.
            var RD = new ConsultBLL(CurrentUserInfo).GetAppiontList(BeginDate, EndDate, PageIndex, PageNum, Condition,"销售");

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 手机号码检查
        /// getPhoneNoForCheck
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetPhoneNoForCheck(APIRequest<ConsultManageRP> pRequest)
        {
            string PhoneNo = pRequest.Parameters.PhoneNo;

            // Returns whatever rows the BLL finds for the phone number as one table; the handler
            // draws no conclusion and leaves interpreting an empty or non-empty result to the
            // caller.
            var RD = new ConsultBLL(CurrentUserInfo).GetPhoneNoForCheck(PhoneNo);

            return RD.Tables[0];
        }

        /// <summary>
        /// 报表办理选择咨询查询方法
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetConsultInfoForOrder(APIRequest<ConsultManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            int beginNumberIndex = (PageIndex - 1) * PageNum;
            int endNumberIndex = PageIndex * PageNum;

            string Condition = pRequest.Parameters.Condition;

            string where = "";

            // The search matches StudentName or ParentTel through the alias a, not ms46, so it
            // belongs to the DAO's own query.
            if (!string.IsNullOrEmpty(Condition))
            {
                where += " and (a.StudentName like '%" + SafeSql(Condition) + "%' or a.ParentTel like '%" + SafeSql(Condition) + "%')";
            }

            // Goes directly to ConsultManageDAO with the row bounds computed above.
            var RD = new ConsultManageDAO(CurrentUserInfo).GetConsultInfoForOrder(where, beginNumberIndex, endNumberIndex);

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 约课临期或超期信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetFollowAppointInfo(APIRequest<ConsultManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            int beginNumberIndex = (PageIndex - 1) * PageNum;
            int endNumberIndex = PageIndex * PageNum;

            // IsAppoint is an int and is appended without quotes, so only a number can reach SQL.
            // The clause is always added, so 0 selects rows with t.IsAppoint=0 rather than meaning
            // "all".
            int IsAppoint = pRequest.Parameters.IsAppoint;      //是否从临期与超期跳转

            string ConsultID = pRequest.Parameters.ConsultID;

            string where = "";

            where += " and t.IsAppoint=" + IsAppoint;

            var RD = new ConsultManageDAO(CurrentUserInfo).GetFollowAppointInfo(ConsultID, beginNumberIndex, endNumberIndex, where);

            return new
            {
                List = RD.Tables[0],
                Count = RD.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 保存咨询
        /// saveConsult
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object SaveConsult(APIRequest<ConsultManageRP> pRequest)
        {
            // SaveData holds the form fields; a null SaveData throws NullReferenceException on the
            // first access, which the OperationExpection handler below does not catch.
            SaveData SaveData = pRequest.Parameters.SaveData;

            string ConsultID = "";

            // The helper returns a transaction on an open connection; the using block disposes
            // that connection on every exit, and each DAO call below receives Transaction so all
            // writes commit or roll back together.
            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    #region 业务处理部分
                    var MS46_SaleConsult = new DALMERO.DAL.MS46_SaleConsultDAO(CurrentUserInfo);                           //咨询表
                    var SaveMS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();
                    var OldMS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();
                    var SaveTS46_03_FollowTypeLog = new DALMERO.Entity.TS46_03_FollowTypeLogInfo();        //跟进状态日志

                    var TS46_01_ConsultLabel = new DALMERO.DAL.TS46_01_ConsultLabelDAO(CurrentUserInfo);                 //客户标签

                    // A non-empty TID selects edit mode; Guid.Parse throws FormatException for a
                    // malformed TID. A TID that parses but matches no row leaves
                    // OldMS46_SaleConsult null, so the save falls through to create, using a new
                    // Guid rather than the one supplied.
                    if (SaveData.TID != "" && SaveData.TID != null)
                    {
                        OldMS46_SaleConsult = MS46_SaleConsult.GetByID(Guid.Parse(SaveData.TID));
                    }
                    else
                    {
                        OldMS46_SaleConsult = null;
                    }

                    if (OldMS46_SaleConsult != null)      //修改
                    {
                        // Edit works on the loaded entity, so fields not assigned below keep their
                        // stored values.
                        SaveMS46_SaleConsult = OldMS46_SaleConsult;
                    }
                    else                                  //新增
                    {
                        SaveMS46_SaleConsult.TID = Guid.NewGuid();
                        // The current time to the millisecond gives 17 digits, plus "01" makes 19
                        // characters; dropping the first two (the leading digits of the four-digit
                        // year) leaves 17, starting with the two-digit year. Two creates in the
                        // same millisecond produce the same number.
                        string OrderNo = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "01";
                        OrderNo = OrderNo.Substring(2, OrderNo.Length - 2);
                        SaveMS46_SaleConsult.OrderNo = OrderNo;
                        // New consults start at follow type 1 with customer source "新增"; the log
                        // row prepared below records the same type, so the log and LastFollowType
                        // agree from the start.
                        SaveMS46_SaleConsult.LastFollowType = 1;
                        SaveMS46_SaleConsult.CustomSource = "新增";

                        SaveTS46_03_FollowTypeLog.TID = Guid.NewGuid();
                        SaveTS46_03_FollowTypeLog.ConsultID = SaveMS46_SaleConsult.TID.ToString();
                        SaveTS46_03_FollowTypeLog.FollowType = 1;
                    }

                    // StudentID is overwritten only when supplied, so an edit without it keeps the
                    // existing link; the fields after it are assigned on the entity
                    // unconditionally, empty values included.
                    if (!string.IsNullOrEmpty(SaveData.StudentID))
                    {
                        SaveMS46_SaleConsult.StudentID = SaveData.StudentID;
                    }
                    SaveMS46_SaleConsult.StudentName = SaveData.StudentName; 
                    SaveMS46_SaleConsult.Sex = SaveData.Sex;
                    SaveMS46_SaleConsult.ParentName = SaveData.ParentName;
                    SaveMS46_SaleConsult.ParentTel = SaveData.ParentTel;
                    SaveMS46_SaleConsult.ParentMobile = SaveData.ParentMobile;
                    SaveMS46_SaleConsult.WeChatNo = SaveData.WeChatNo;

                    DateTime ParsedBirthday = DateTime.Now;

                    // TryParse only validates; the text is converted again and stored as a
                    // yyyy-MM-dd string, dropping any time part. An empty or unparseable Birthday
                    // leaves the field as it was: the stored value on edit, unset on create.
                    if (DateTime.TryParse(SaveData.Birthday, out ParsedBirthday))
                    {
                        SaveMS46_SaleConsult.Birthday = Convert.ToDateTime(SaveData.Birthday).ToString("yyyy-MM-dd");
                    }
                    SaveMS46_SaleConsult.ChannelID = SaveData.ChannelID;
                    SaveMS46_SaleConsult.ConsultType = SaveData.ConsultType;

                    // IntroducePersonID is stored only for consult type 6 with a non-empty ID; for
                    // any other type the entity keeps whatever it already held.
                    if (SaveMS46_SaleConsult.ConsultType == 6 && !string.IsNullOrEmpty(SaveData.IntroducePersonID))
                    {
                        SaveMS46_SaleConsult.IntroducePersonID = SaveData.IntroducePersonID;
                    }

                    // A null IntentionLevel defaults to 1 on edit as well as create, so an edit
                    // request that omits the level sets it to 1.
                    if (SaveData.IntentionLevel != null)
                    {
                        SaveMS46_SaleConsult.IntentionLevel = SaveData.IntentionLevel;
                    }
                    else
                    {
                        SaveMS46_SaleConsult.IntentionLevel = 1;
                    }
                    SaveMS46_SaleConsult.Content = SaveData.Content;
                    SaveMS46_SaleConsult.FollowPersonID = SaveData.FollowPersonID;
                    SaveMS46_SaleConsult.ListCourseID = SaveData.ListCourseID;
                    SaveMS46_SaleConsult.ListCourseName = SaveData.ListCourseName;
                    SaveMS46_SaleConsult.OldSchoolName = SaveData.OldSchoolName;
                    SaveMS46_SaleConsult.InvitationPerson = SaveData.InvitationPerson;
                    SaveMS46_SaleConsult.Stage = SaveData.Stage;
                    SaveMS46_SaleConsult.Institution = SaveData.Institution;

                    #region 保存咨询

                    // Edit replaces the label set: all of the consult's labels are deleted here
                    // and the list below is written fresh, so an empty ListLabelID on edit leaves
                    // the consult with no labels.
                    if (OldMS46_SaleConsult != null)   //修改
                    {
                        MS46_SaleConsult.UpdateNotNull(SaveMS46_SaleConsult, Transaction);

                        TS46_01_ConsultLabel.DeleteByConsultID(SaveMS46_SaleConsult.TID.ToString(), Transaction);
                    }
                    else       //新增      
                    {
                        // Create inserts the consult first, then its first follow-type log row,
                        // both within the same transaction.
                        MS46_SaleConsult.Create(SaveMS46_SaleConsult, Transaction);

                        new DALMERO.DAL.TS46_03_FollowTypeLogDAO(CurrentUserInfo).Create(SaveTS46_03_FollowTypeLog, Transaction);
                    }

                    
                    #endregion

                    #region 保存客户标签
                    if (!string.IsNullOrEmpty(SaveData.ListLabelID))
                    {
                        var SaveTS46_01_ConsultLabel = new DALMERO.Entity.TS46_01_ConsultLabelInfo();

                        // Each comma-separated piece is used as given, untrimmed: "a,b" gives two
                        // label rows, each with a new TID and the consult's ID.
                        string[] ListLabelID = SaveData.ListLabelID.Split(',');

                        foreach (string LabelID in ListLabelID)
                        {
                            // A new entity per label, so each Create call receives its own object
                            // and TID.
                            SaveTS46_01_ConsultLabel = new DALMERO.Entity.TS46_01_ConsultLabelInfo();

                            SaveTS46_01_ConsultLabel.TID = Guid.NewGuid();

                            SaveTS46_01_ConsultLabel.ConsultID = SaveMS46_SaleConsult.TID.ToString();

                            SaveTS46_01_ConsultLabel.LabelID = LabelID;

                            TS46_01_ConsultLabel.Create(SaveTS46_01_ConsultLabel, Transaction);
                        }
                    }
                    #endregion

                    // The returned ID is the consult's TID, new or existing, and is only set once
                    // every write above has succeeded.
                    ConsultID = SaveMS46_SaleConsult.TID.ToString();

                    #endregion
                    // Commit happens only after the consult, the log and the labels have all been
                    // written.
                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    // Only OperationExpection is handled: if the connection is still open the
                    // transaction is rolled back, then the error is rethrown as APIException with
                    // the same code and message. Other exception types skip this block and leave
                    // through finally.
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Runs after both the commit and the rethrow, so the transaction is released
                    // on every path.
                    Transaction.Dispose();
                }
            }

            return ConsultID;
        }

        /// <summary>
        /// 删除咨询
        /// deleteConsult 
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object DeleteConsult(APIRequest<ConsultManageRP> pRequest)
        {
            // ConsultID is the only input; it selects the consult whose row and labels are
            // removed.
            string ConsultID = pRequest.Parameters.ConsultID;

            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    #region 业务处理部分
                    var MS46_SaleConsult = new DALMERO.DAL.MS46_SaleConsultDAO(CurrentUserInfo);             //咨询表
                    var SaveMS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();
                    var OldMS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();

                    var DaoTS46_01_ConsultLabel = new DALMERO.DAL.TS46_01_ConsultLabelDAO(CurrentUserInfo);   //客户标签

                    // An empty ConsultID, or one with no matching row, skips both deletes; the
                    // transaction still commits and EmptyResponseData is returned, so deleting a
                    // missing consult reports success.
                    if (!string.IsNullOrEmpty(ConsultID))
                    {
                        OldMS46_SaleConsult = MS46_SaleConsult.GetByID(Guid.Parse(ConsultID));
                    }
                    else
                    {
                        OldMS46_SaleConsult = null;
                    }

                    if (OldMS46_SaleConsult != null)      //修改
                    {
                        SaveMS46_SaleConsult = OldMS46_SaleConsult;
                    }

                    #region 删除咨询
                    if (OldMS46_SaleConsult != null)
                    {
                        // The consult row is removed first, then its labels by ConsultID, in one
                        // transaction; follow records, follow-type logs and appointments are not
                        // touched here.
                        MS46_SaleConsult.Delete(SaveMS46_SaleConsult, Transaction);

                        DaoTS46_01_ConsultLabel.DeleteByConsultID(SaveMS46_SaleConsult.TID.ToString(), Transaction);
                    }
                    #endregion

        

                    #endregion
                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    // Same handling as in SaveConsult: roll back while the connection is open,
                    // then rethrow as APIException.
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    Transaction.Dispose();
                }
            }

            // Delete returns an empty response object, not the deleted ID.
            return new EmptyResponseData();
        }



        /// <summary>
        /// 保存跟进记录
        /// saveFollowRecord
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object SaveFollowRecord(APIRequest<ConsultManageRP> pRequest)
        {
            SaveData SaveData = pRequest.Parameters.SaveData;

            string TID = "";

            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    #region 业务处理部分

                    var TS46_02_FollowRecord = new DALMERO.DAL.TS46_02_FollowRecordDAO(CurrentUserInfo);                           //跟进记录表
                    var Save_TS46_02_FollowRecord = new DALMERO.Entity.TS46_02_FollowRecordInfo();

                    

                    // Without a TID nothing is written and an empty string is returned.
                    // SaveData.TID here is the consult's ID, not a follow record's.
                    if (!string.IsNullOrEmpty(SaveData.TID))
                    {
                        var MS46_SaleConsult = new DALMERO.DAL.MS46_SaleConsultDAO(CurrentUserInfo);
                        var SaveMS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();

                        SaveMS46_SaleConsult = MS46_SaleConsult.GetByID(Guid.Parse(SaveData.TID));

                        // CallNum counts follow records: null becomes 1, otherwise it grows by
                        // one, so 4 becomes 5. This is the count the bFollowNum and eFollowNum
                        // filters test.
                        if (SaveMS46_SaleConsult.CallNum == null)
                        {
                            SaveMS46_SaleConsult.CallNum = 1;
                        }
                        else
                        {
                            SaveMS46_SaleConsult.CallNum += 1;
                        }

                        // The newest content and time are copied onto the consult row, which is
                        // where the list filters on LastFollowDate read them; LastFollowType is
                        // not changed by a follow record.
                        SaveMS46_SaleConsult.LastFollowContent = SaveData.FollowRecord;
                        SaveMS46_SaleConsult.LastFollowDate = DateTime.Now;

                        MS46_SaleConsult.UpdateNotNull(SaveMS46_SaleConsult, Transaction);

                        Save_TS46_02_FollowRecord.TID = Guid.NewGuid();

                        Save_TS46_02_FollowRecord.ConsultID = SaveData.TID;
                        Save_TS46_02_FollowRecord.Content = SaveData.FollowRecord;
                        // NextConsultDate is stored only when FollowType is 9 and a date is given;
                        // DateTime.Parse throws FormatException on unreadable text.
                        if (SaveData.FollowType == 9 && !string.IsNullOrEmpty(SaveData.NextConsultDate))
                        {
                            Save_TS46_02_FollowRecord.NextConsultDate = DateTime.Parse(SaveData.NextConsultDate);
                        }

                        // The consult update and the record insert share the transaction, so
                        // CallNum and the record count rise together or not at all.
                        TS46_02_FollowRecord.Create(Save_TS46_02_FollowRecord, Transaction);

                        // The returned ID is that of the new follow record, not the consult.
                        TID = Save_TS46_02_FollowRecord.TID.ToString();
                    }
                    #endregion
                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    Transaction.Dispose();
                }
            }

            return TID;
        }

        /// <summary>
        /// 跟进状态修改
        /// saveFollowType
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object SaveFollowType(APIRequest<ConsultManageRP> pRequest)
        {
            SaveData SaveData = pRequest.Parameters.SaveData;

            string TID = "";

            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    #region 业务处理部分

                    var TS46_03_FollowType = new DALMERO.DAL.TS46_03_FollowTypeLogDAO(CurrentUserInfo);                           //跟进状态日志
                    var Save_TS46_03_FollowType = new DALMERO.Entity.TS46_03_FollowTypeLogInfo();

                    

                    // Without a TID nothing is written and an empty string is returned.
                    if (!string.IsNullOrEmpty(SaveData.TID))
                    {
                        var MS46_SaleConsult = new DALMERO.DAL.MS46_SaleConsultDAO(CurrentUserInfo);
                        var SaveMS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();

                        // Instead of loading the row, a fresh entity carrying the key and the
                        // three new values is passed to UpdateNotNull.
                        SaveMS46_SaleConsult.TID = Guid.Parse(SaveData.TID);
                        SaveMS46_SaleConsult.LastFollowType = SaveData.FollowType;
                        SaveMS46_SaleConsult.LastFollowDate = DateTime.Now;
                        // IntentionLevel is copied as sent, even when null.
                        SaveMS46_SaleConsult.IntentionLevel = SaveData.IntentionLevel;

                        MS46_SaleConsult.UpdateNotNull(SaveMS46_SaleConsult, Transaction);

                        // Each status change appends a log row, so the log keeps every type the
                        // consult has passed through while LastFollowType holds only the latest.
                        Save_TS46_03_FollowType.TID = Guid.NewGuid();

                        Save_TS46_03_FollowType.ConsultID = SaveData.TID;
                        Save_TS46_03_FollowType.FollowType = SaveData.FollowType;

                        TS46_03_FollowType.Create(Save_TS46_03_FollowType, Transaction);

                        TID = Save_TS46_03_FollowType.TID.ToString();
                    }
                    #endregion
                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    Transaction.Dispose();
                }
            }

            return TID;
        }

        /// <summary>
        /// 分配跟进人
        /// saveFollowMan
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object SaveFollowMan(APIRequest<ConsultManageRP> pRequest)
        {
            SaveData SaveData = pRequest.Parameters.SaveData;

            string TID = "";

            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    #region 业务处理部分
                    var MS46_SaleConsult = new DALMERO.DAL.MS46_SaleConsultDAO(CurrentUserInfo);

                    List<string> List = new List<string>();

                    if (!string.IsNullOrEmpty(SaveData.TID))
                    {
                        // TID holds one or more consult IDs separated by commas; every consult
                        // found receives the same follow person.
                        string[] TIDs = SaveData.TID.Split(',');

                        foreach (string i in TIDs)
                        {
                            List.Add(i);
                        }

                        // QueryByListTID loads all requested rows in one call; IDs with no row are
                        // simply absent from the result.
                        var ListMS46_SaleConsult = MS46_SaleConsult.QueryByListTID(List);

                        if (ListMS46_SaleConsult.Length > 0)
                        {
                            var TS46_03_FollowTypeLog = new DALMERO.DAL.TS46_03_FollowTypeLogDAO(CurrentUserInfo);

                            var SaveTS46_03_FollowTypeLog = new DALMERO.Entity.TS46_03_FollowTypeLogInfo();

                            foreach (var SaveMS46_SaleConsult in ListMS46_SaleConsult)
                            {
                                if (SaveMS46_SaleConsult != null)
                                {
                                    // Assignment marks the consult with source "分配", stamps
                                    // ShareDate, which the share-date filter and the sale default
                                    // order read, and sets follow type 2.
                                    SaveMS46_SaleConsult.CustomSource = "分配";
                                    SaveMS46_SaleConsult.FollowPersonID = SaveData.FollowPersonID;
                                    SaveMS46_SaleConsult.ShareDate = DateTime.Now;
                                    SaveMS46_SaleConsult.LastFollowType = 2;
                                    MS46_SaleConsult.UpdateNotNull(SaveMS46_SaleConsult, Transaction);

                                    if (!string.IsNullOrEmpty(SaveData.TID))
                                    {
                                        // One log entity is reused, with a fresh TID before each
                                        // Create, giving one type-2 log row per assigned consult.
                                        SaveTS46_03_FollowTypeLog.TID = Guid.NewGuid();
                                        SaveTS46_03_FollowTypeLog.ConsultID = SaveMS46_SaleConsult.TID.ToString();
                                        SaveTS46_03_FollowTypeLog.FollowType = 2;

                                        TS46_03_FollowTypeLog.Create(SaveTS46_03_FollowTypeLog, Transaction);
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    Transaction.Dispose();
                }
            }

            return TID;
        }

        /// <summary>
        /// 保存试听课预约
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object SaveAppointClass(APIRequest<ConsultManageRP> pRequest)
        {
            // Appointment data arrives in SaveAppoint, not in SaveData.
            SaveAppoint SaveData = pRequest.Parameters.SaveAppoint;

            string TID = "";

            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    var TS46_04_AppointClass = new DALMERO.DAL.TS46_04_AppointClassDAO(CurrentUserInfo);
                    var Save_TS46_04_AppointClass = new DALMERO.Entity.TS46_04_AppointClassInfo();
                    var Old_TS46_04_AppointClass = new DALMERO.Entity.TS46_04_AppointClassInfo();

                    var TS46_03_FollowTypeLog = new DALMERO.DAL.TS46_03_FollowTypeLogDAO(CurrentUserInfo);
                    var Save_TS46_03_FollowTypeLog = new DALMERO.Entity.TS46_03_FollowTypeLogInfo();

                    var MS46_SaleConsult = new DALMERO.DAL.MS46_SaleConsultDAO(CurrentUserInfo);
                    var Save_MS46_SaleConsult = new DALMERO.Entity.MS46_SaleConsultInfo();

                    // Same create-or-edit rule as SaveConsult: an empty TID or one with no row
                    // creates a new appointment with a new Guid.
                    if (!string.IsNullOrEmpty(SaveData.TID))
                    {
                        Old_TS46_04_AppointClass = TS46_04_AppointClass.GetByID(Guid.Parse(SaveData.TID));
                    }
                    else
                    {
                        Old_TS46_04_AppointClass = null;
                    }

                    if (Old_TS46_04_AppointClass != null)
                    {
                        Save_TS46_04_AppointClass = Old_TS46_04_AppointClass;
                    }
                    else
                    {
                        Save_TS46_04_AppointClass.TID = Guid.NewGuid();

                        string No = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "01";
                        No = No.Substring(2, No.Length - 2);

                        // AppointNo is "Y" followed by the same 17-digit timestamp scheme as
                        // OrderNo in SaveConsult.
                        Save_TS46_04_AppointClass.AppointNo = "Y" + No;
                    }

                    // ConsultID and ClassID are assigned on edit too, so an edit can move an
                    // appointment to another consult or class.
                    Save_TS46_04_AppointClass.ConsultID = SaveData.ConsultID;
                    Save_TS46_04_AppointClass.ClassID = SaveData.ClassID;

                    // ConsultID must be a valid Guid string; Guid.Parse throws otherwise, before
                    // any write has been made.
                    Save_MS46_SaleConsult = MS46_SaleConsult.GetByID(Guid.Parse(SaveData.ConsultID));

                    // An empty AppointDate leaves the date as it was: the stored value on edit,
                    // unset on create.
                    if (!string.IsNullOrEmpty(SaveData.AppointDate))
                    {
                        Save_TS46_04_AppointClass.AppointDate = Convert.ToDateTime(SaveData.AppointDate);
                    }
                    
                    Save_TS46_04_AppointClass.IsAttend = SaveData.IsAttend;

                    if (Old_TS46_04_AppointClass != null)
                    {
                        TS46_04_AppointClass.UpdateNotNull(Save_TS46_04_AppointClass, Transaction);
                    }
                    else
                    {
                        TS46_04_AppointClass.Create(Save_TS46_04_AppointClass, Transaction);
                    }

                    Save_TS46_03_FollowTypeLog.TID = Guid.NewGuid();
                    // IsAttend 0 logs follow type 3 and any other value logs 4; the log row is
                    // written on every save, edits included.
                    Save_TS46_03_FollowTypeLog.FollowType = SaveData.IsAttend == 0 ? 3 : 4;
                    Save_TS46_03_FollowTypeLog.ConsultID = SaveData.ConsultID;
                    TS46_03_FollowTypeLog.Create(Save_TS46_03_FollowTypeLog, Transaction);

                    // The consult's LastFollowType mirrors the type just logged, and
                    // LastFollowDate is set to now.
                    Save_MS46_SaleConsult.LastFollowType = Save_TS46_03_FollowTypeLog.FollowType;
                    Save_MS46_SaleConsult.LastFollowDate = DateTime.Now;
                    MS46_SaleConsult.UpdateNotNull(Save_MS46_SaleConsult, Transaction);

                    // The returned ID is the appointment's TID, new or existing.
                    TID = Save_TS46_04_AppointClass.TID.ToString();

                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    Transaction.Dispose();
                }
            }

            return TID;
        }

        /// <summary>
        /// 约课回访记录
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object SaveAppointCallBack(APIRequest<ConsultManageRP> pRequest)
        {
            SaveAppoint SaveData = pRequest.Parameters.SaveAppoint;

            string TID = "";

            var Transaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (Transaction.Connection)
            {
                try
                {
                    var TS46_05_AppointClass_CallBack = new DALMERO.DAL.TS46_05_AppointClass_CallBackDAO(CurrentUserInfo);
                    var Save_TS46_05_AppointClass_CallBack = new DALMERO.Entity.TS46_05_AppointClass_CallBackInfo();

                    // Always inserts a new callback row. SaveData.TID here is the appointment's ID
                    // and is stored as AppointID; the value returned is the new callback row's ID.
                    Save_TS46_05_AppointClass_CallBack.TID = Guid.NewGuid();
                    Save_TS46_05_AppointClass_CallBack.AppointID = SaveData.TID;
                    Save_TS46_05_AppointClass_CallBack.Content = SaveData.Content;

                    TS46_05_AppointClass_CallBack.Create(Save_TS46_05_AppointClass_CallBack, Transaction);

                    TID = Save_TS46_05_AppointClass_CallBack.TID.ToString();

                    Transaction.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (Transaction.Connection != null && Transaction.Connection.State == ConnectionState.Open)
                    {
                        Transaction.Rollback();
                        Transaction.Dispose();
                    }

                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    Transaction.Dispose();
                }
            }

            return TID;
        }

        /// <summary>
        /// 已成单(销售)
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object ExcelFortOrderForSale(APIRequest<ConsultManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            // Page 1 with a page size of 1,000,000 fetches the whole date range as one page; rows
            // beyond that size are left out.
            int PageIndex = 1;
            int PageNum = 1000000;

            var RD = new ConsultBLL(CurrentUserInfo).GetOrderForSale(BeginDate, EndDate, PageIndex, PageNum);

            #region 表头
            List<ExportBLL.HeadColumns> Rows = new List<ExportBLL.HeadColumns>();

            // Each HeadColumns is one cell of header row rn 1. HeadID must equal a column name in
            // Tables[0], and the order of this list sets the column order in the sheet.
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "客户来源", colspan = 1, rowspan = 1, HeadID = "CustomSource" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "订单号", colspan = 1, rowspan = 1, HeadID = "OrderNo" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "联系方式", colspan = 1, rowspan = 1, HeadID = "ParentTel" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "咨询课程", colspan = 1, rowspan = 1, HeadID = "ListCourseName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "意向度", colspan = 1, rowspan = 1, HeadID = "IntentionLevelName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "跟进状态", colspan = 1, rowspan = 1, HeadID = "FollowTypeName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "跟进记录", colspan = 1, rowspan = 1, HeadID = "FollowContent" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "跟进日期", colspan = 1, rowspan = 1, HeadID = "FollowDate" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "渠道来源", colspan = 1, rowspan = 1, HeadID = "ChannelName" });

            List<ExportBLL.Head> Columns = new List<ExportBLL.Head>();

            // One Head wraps the single header row.
            Columns.Add(new ExportBLL.Head
            {
                Rows = Rows
            });
            #endregion

            // Only Tables[0] is exported; the count and statistics tables from the same call are
            // not used.
            return new ExportBLL(CurrentUserInfo).ExportToExcel("销售咨询跟进单据", Columns, RD.Tables[0]);
        }


        /// <summary>
        /// 全部单据导出(销售)
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object ExcelConsultListForSale(APIRequest<ConsultManageRP> pRequest)
        {
            string PersonID = pRequest.Parameters.PersonID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // Fixed row bounds 0 to 100000 stand in for paging, so the export covers the filtered
            // list up to that bound.
            int beginNumberIndex = 0;
            int endNumberIndex = 100000;

            string IntentionLevel = pRequest.Parameters.IntentionLevel;
            string FollowType = pRequest.Parameters.FollowType;
            string ConsultType = pRequest.Parameters.ConsultType;
            string Label = pRequest.Parameters.Label;
            string Stage = pRequest.Parameters.Stage;

            int bFollowNum = pRequest.Parameters.bFollowNum;
            int eFollowNum = pRequest.Parameters.eFollowNum;

            string FollowBeginDate = pRequest.Parameters.FollowBeginDate;
            string FollowEndDate = pRequest.Parameters.FollowEndDate;

            string ShareBeginDate = pRequest.Parameters.ShareBeginDate;
            string ShareEndDate = pRequest.Parameters.ShareEndDate;

            string ChannelID = pRequest.Parameters.ChannelID;

            string Condition = pRequest.Parameters.Condition;
            string FollowPersonID = pRequest.Parameters.FollowPersonID;

            // The filters below repeat GetConsultListForSale clause for clause; a change to one
            // list's filtering has to be made in both for the export to match the screen.
            string Conditions = "";
            if (!string.IsNullOrEmpty(PersonID) && PersonID != "-1")
            {
                Conditions += " and ms46.CreatePersonID='" + SafeSql(PersonID) + "'";
            }
            if (!string.IsNullOrEmpty(IntentionLevel) && IntentionLevel != "-1")
            {
                Conditions += " and ms46.IntentionLevel='" + SafeSql(IntentionLevel) + "'";
            }
            if (!string.IsNullOrEmpty(FollowType) && FollowType != "-1")
            {
                Conditions += "and ms46.LastFollowType='" + SafeSql(FollowType) + "'";
            }
            if (!string.IsNullOrEmpty(ConsultType) && ConsultType != "-1")
            {
                Conditions += " and ms46.ConsultType='" + SafeSql(ConsultType) + "'";
            }
            if (!string.IsNullOrEmpty(ChannelID) && ChannelID != "-1")
            {
                Conditions += " and ms46.ChannelID='" + SafeSql(ChannelID) + "'";
            }
            if (!string.IsNullOrEmpty(Stage) && Stage != "-1")
            {
                Conditions += " and ms46.Stage='" + SafeSql(Stage) + "'";
            }
            if (bFollowNum > 0)
            {
                Conditions += " and isnull(ms46.CallNum,0)>=" + bFollowNum;
            }
            if (eFollowNum > 0)
            {
                Conditions += " and isnull(ms46.CallNum,0)<=" + eFollowNum;
            }

            if (!string.IsNullOrEmpty(ShareBeginDate) && !string.IsNullOrEmpty(ShareEndDate))
            {
                Conditions += " and (ms46.ShareDate>='" + SafeSql(ShareBeginDate) + "' and ms46.ShareDate<DateAdd(day,1,'" + SafeSql(ShareEndDate) + "'))";
            }

            // StartAge and EndAge feed the same month-based age clauses as in the on-screen lists.
            double StartAge = pRequest.Parameters.StartAge;
            double EndAge = pRequest.Parameters.EndAge;

            if (!string.IsNullOrEmpty(FollowBeginDate))
            {
                Conditions += " and ms46.LastFollowDate>='" + SafeSql(FollowBeginDate) + "'";
            }
            if (!string.IsNullOrEmpty(FollowEndDate))
            {
                Conditions += " and ms46.LastFollowDate<'" + Convert.ToDateTime(FollowEndDate).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            if (!string.IsNullOrEmpty(Label) && Label != "-1")
            {
                Conditions += " and ms46.TID in (";
                Conditions += "   select distinct ts46.ConsultID";
                Conditions += "   from TS46_01_ConsultLabel as ts46";
                Conditions += "   where ts46.IsDelete = 0 and ts46.LabelID='" + SafeSql(Label) + "' ";
                Conditions += "      and ts46.SchoolID = @SchoolID";
                Conditions += " )";
            }
            if (StartAge != 0)
            {
                Conditions += " and DATEDIFF(month, isnull(ms46.Birthday, GETDATE()),getdate())>=" + (StartAge * 12);
            }
            if (EndAge != 0)
            {
                Conditions += " and DATEDIFF(month, isnull(ms46.Birthday, GETDATE()),getdate())<=" + (EndAge * 12);
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                Conditions += " and (ms46.StudentName like '%" + SafeSql(Condition) + "%' or ms46.ParentTel like '%" + SafeSql(Condition) + "%'";
                Conditions += "    or ms46.Content like '%" + SafeSql(Condition) + "%' or c.RealName like '%" + SafeSql(Condition) + "%'";
                Conditions += "    or ms46.OldSchoolName like '%" + SafeSql(Condition) + "%')";
            }
            if (!string.IsNullOrEmpty(FollowPersonID))
            {
                Conditions += " and ms46.FollowPersonID= '" + SafeSql(FollowPersonID) + "'";
            }

            // The sort is checked the same way and falls back to the same default as
            // GetConsultListForSale.
            string OrderBy = SafeOrderBy(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " a.ShareDate desc,a.CreateDate desc";
            }

            string SearchType = pRequest.Parameters.SearchType;
            // The same BLL call as the on-screen sale list, with SearchType and FollowType passed
            // alongside Conditions.
            var RD = new ConsultBLL(CurrentUserInfo).GetConsultListForSale(Conditions, BeginDate, EndDate, beginNumberIndex, endNumberIndex, SearchType, OrderBy, FollowType);

            #region 表头
            List<ExportBLL.HeadColumns> Rows = new List<ExportBLL.HeadColumns>();

            // Header cells for the export; each HeadID must match a column returned by
            // GetConsultListForSale.
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "创建时间", colspan = 1, rowspan = 1, HeadID = "CreateDateTime" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "创建人", colspan = 1, rowspan = 1, HeadID = "CreatePersonName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "订单号", colspan = 1, rowspan = 1, HeadID = "OrderNo" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "年龄", colspan = 1, rowspan = 1, HeadID = "Age" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "联系方式", colspan = 1, rowspan = 1, HeadID = "ParentTel" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "咨询课程", colspan = 1, rowspan = 1, HeadID = "ListCourseName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "意向度", colspan = 1, rowspan = 1, HeadID = "IntentionLevelName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "咨询状态", colspan = 1, rowspan = 1, HeadID = "FollowTypeName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "跟进人", colspan = 1, rowspan = 1, HeadID = "FollowPersonName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "最近跟进记录", colspan = 1, rowspan = 1, HeadID = "FollowContent" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "最近跟进日期", colspan = 1, rowspan = 1, HeadID = "FollowDate" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "跟进次数", colspan = 1, rowspan = 1, HeadID = "CallNum" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "渠道来源", colspan = 1, rowspan = 1, HeadID = "ChannelName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "小区或学校", colspan = 1, rowspan = 1, HeadID = "OldSchoolName" });
            Rows.Add(new ExportBLL.HeadColumns { rn = 1, HeadText = "邀约人", colspan = 1, rowspan = 1, HeadID = "InvitationPerson" });

            List<ExportBLL.Head> Columns = new List<ExportBLL.Head>();

            Columns.Add(new ExportBLL.Head
            {
                Rows = Rows
            });
            #endregion

            // Exports only the rows table; the count table is not used.
            return new ExportBLL(CurrentUserInfo).ExportToExcel("销售咨询全部单据", Columns, RD.Tables[0]);
        }
    }
}
