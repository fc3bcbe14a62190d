/*
 * Serves report requests. ProcessRequest picks a handler from the caller's Behavior string. Each
 * handler reads dates, paging, sort and filter values from the request parameters, calls a
 * ReportToExcelDAO or CostDAO query with them, and wraps the returned DataSet tables for the
 * response. Paged handlers turn PageIndex and PageNum into a row-number window and return the page
 * with the total count as text, sometimes with a totals table. Export handlers fetch whole result
 * sets, may widen them into one column group per class, channel or course listed in a lookup
 * table, describe one or two header rows and hand rows and headers to ExportBLL.ExportToExcel.
 * Filter text that this class splices into SQL fragments is either quote-doubled by EscapeSqlValue
 * or parsed as an integer, and sort text passes through SafeSqlOrder, whose null result makes the
 * handler fall back to a fixed default order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
namespace DALMERO.ApplicationService.Module.ModuleAPI.ExportExcel.ExportExcelManage
{
    /// <summary>
    /// Action handler whose request type carries every filter, paging and sort value and whose
    /// response type carries one untyped Datas payload. Every public method takes the same request
    /// object, so the dispatcher can call any of them the same way, and each method reads only the
    /// parameters it needs.
    /// </summary>
    public class ExportExcelManageAH : BaseActionHandler<ExportExcelManageRP, ExportExcelManageRD>
    {

        /// <summary>
        /// Routes on CurrentUserInfo.Behavior rather than on anything in pRequest, so the caller
        /// selects the report through CurrentUserInfo while one parameters object serves every
        /// report. Each case stores whatever its handler returns, and the shapes differ:
        /// ReturnValue, tuples, a bare DataTable or the ExportToExcel result. The client must
        /// therefore know which shape belongs to which Behavior.
        /// </summary>
        protected override ExportExcelManageRD ProcessRequest(APIRequest<ExportExcelManageRP> pRequest)
        {
            // Stays null when Behavior matches no case, so an unknown or empty Behavior yields a
            // response whose Datas is null rather than an error. A null Behavior also falls
            // through, because a C# switch on a null string matches no case label and does not
            // throw.
            object datas = null;
            // Labels are compared with ordinary case-sensitive string equality, so Behavior must
            // match exactly: ReportForTeacherNaming works, reportforteachernaming does not. Report
            // cases build Excel exports, while Table, Get, Label and Month cases return query
            // data. Several cases share one DAO query and differ only in how they wrap it.
            switch (CurrentUserInfo.Behavior)
            {
                case "ReportForTeacherNaming":
                    datas = ReportForTeacherNaming(pRequest);
                    break;
                case "ReportForStudentNaming":
                    datas = ReportForStudentNaming(pRequest);
                    break;
                case "ReportForSuplusNaming":
                    datas = ReportForSuplusNaming(pRequest);
                    break;
                case "ReportForSalesKPI":
                    datas = ReportForSalesKPI(pRequest);
                    break;
                case "ReportForStudentEnter":
                    datas = ReportForStudentEnter(pRequest);
                    break;
                case "ReportForChannel":
                    datas = ReportForChannel(pRequest);
                    break;
                case "ReportForOrderRefundInfo":
                    datas = ReportForOrderRefundInfo(pRequest);
                    break;
                case "ReportForSaleInfo":
                    datas = ReportForSaleInfo(pRequest);
                    break;
                case "ReportForOrderAccounting":
                    datas = ReportForOrderAccounting(pRequest);
                    break;
                case "ReportForSaleInfoInChannel":
                    datas = ReportForSaleInfoInChannel(pRequest);
                    break;
                case "ReportForSaleInfoInCourse":
                    datas = ReportForSaleInfoInCourse(pRequest);
                    break;
                case "TableForTeacherNamingMain":
                    datas = TableForTeacherNamingMain(pRequest);
                    break;
                case "TableForTeacherNamingDetail":
                    datas = TableForTeacherNamingDetail(pRequest);
                    break;
                case "TableForStudentNamingMain":
                    datas = TableForStudentNamingMain(pRequest);
                    break;
                case "TableForStudentNamingDetail":
                    datas = TableForStudentNamingDetail(pRequest);
                    break;
                case "TableForClassSurplusNaming":
                    datas = TableForClassSurplusNaming(pRequest);
                    break;
                case "TableForOrderInfo":
                    datas = TableForOrderInfo(pRequest);
                    break;
                case "TableForOrderRefundInfo":
                    datas = TableForOrderRefundInfo(pRequest);
                    break;
                case "TableForStudentEnter":
                    datas = TableForStudentEnter(pRequest);
                    break;
                case "TableForSaleInfoInCourse":
                    datas = TableForSaleInfoInCourse(pRequest);
                    break;
                case "TableForMarketInfoInCourse":
                    datas = TableForMarketInfoInCourse(pRequest);
                    break;
                case "TableForSaleInfoInChannel":
                    datas = TableForSaleInfoInChannel(pRequest);
                    break;
                case "GetTeacherInfo":
                    datas = GetTeacherInfo(pRequest);
                    break;
                case "GetStudentInfo":
                    datas = GetStudentInfo(pRequest);
                    break;
                case "GetClassInfo":
                    datas = GetClassInfo(pRequest);
                    break;
                case "GetChannelInfo":
                    datas = GetChannelInfo(pRequest);
                    break;
                case "GetCourseInfo":
                    datas = GetCourseInfo(pRequest);
                    break;
                case "TableForFinancialDetails":
                    datas = TableForFinancialDetails(pRequest);
                    break;
                case "TableForLineInDetails":
                    datas = TableForLineInDetails(pRequest);
                    break;
                case "TableForPieInDetails":
                    datas = TableForPieInDetails(pRequest);
                    break;
                case "TableForTeacherAchieve":
                    datas = TableForTeacherAchieve(pRequest);
                    break;
                case "TableForTeacherList":
                    datas = TableForTeacherList(pRequest);
                    break;
                case "TableForSaleAchieve":
                    datas = TableForSaleAchieve(pRequest);
                    break;
                case "TableForSaleList":
                    datas = TableForSaleList(pRequest);
                    break;
                case "TableForStudentInClassMoney":
                    datas = TableForStudentInClassMoney(pRequest);
                    break;
                case "TableForStudentInNaming":
                    datas = TableForStudentInNaming(pRequest);
                    break;
                case "TableForStudentInClassNum":
                    datas = TableForStudentInClassNum(pRequest);
                    break;
                case "TableForStudentInSubject":
                    datas = TableForStudentInSubject(pRequest);
                    break;
                case "TableForStudentList":
                    datas = TableForStudentList(pRequest);
                    break;
                case "TableForCourseAchieve":
                    datas = TableForCourseAchieve(pRequest);
                    break;
                case "TableForCourseList":
                    datas = TableForCourseList(pRequest);
                    break;
                case "TableForStudentInMonthList":
                    datas = TableForStudentInMonthList(pRequest);
                    break;
                case "TableForStudentInMonthLine":
                    datas = TableForStudentInMonthLine(pRequest);
                    break;
                case "TableForClassType":
                    datas = TableForClassType(pRequest);
                    break;
                case "TableForFeeInMonthPie":
                    datas = TableForFeeInMonthPie(pRequest);
                    break;
                case "TableForFeeInMonthList":
                    datas = TableForFeeInMonthList(pRequest);
                    break;
                case "LabelForFinancialDetails":
                    datas = LabelForFinancialDetails(pRequest);
                    break;
                case "MonthFinancialAmount":
                    datas = MonthFinancialAmount(pRequest);
                    break;
            }
            // Wraps whichever handler result was produced without inspecting it. Exceptions raised
            // by a handler, such as a missing count row, are not caught here and propagate out of
            // ProcessRequest.
            return new ExportExcelManageRD
            {
                Datas = datas
            };
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL string literal:
        /// O'Neil becomes O''Neil, which reads back as O'Neil inside '...'. Null stays null and
        /// empty stays empty, so callers can keep using string.IsNullOrEmpty to decide whether to
        /// add a filter at all. Nothing else is changed, so LIKE wildcards such as % and _ in the
        /// value keep their pattern meaning.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Checks a sort clause by character class instead of parsing it. The value comes back
        /// unchanged only if every character is a letter, digit, underscore, space, comma, period
        /// or square bracket; any other character makes the result null. Callers treat null the
        /// same as empty and substitute their default order. Example: "Name desc, Age asc" passes
        /// as is, while "Name desc;" returns null because of the semicolon.
        /// </summary>
        private static string SafeSqlOrder(string value)
        {
            // Null or empty input is returned as given, so the caller's IsNullOrEmpty check still
            // selects the default order.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            foreach (char ch in value)
            {
                // char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII, so
                // names written in other scripts pass. Quotes, parentheses, semicolons, hyphens
                // and operators all fall outside the allowed set.
                if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != ' ' && ch != ',' && ch != '.' && ch != '[' && ch != ']')
                {
                    return null;
                }
            }
            return value;
        }

        /// <summary>
        /// Returns one page of the per-teacher summary together with the total row count and a
        /// totals table. The DAO result is read as three tables in a fixed order: the page rows, a
        /// one-cell count and the totals. Because the count is read from ds.Tables[1].Rows[0][0],
        /// an empty count table or fewer than three tables makes this method throw.
        /// </summary>
        public Object TableForTeacherNamingMain(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            // A clause rejected by SafeSqlOrder comes back as null and lands in the same default
            // branch as a missing one. Unacceptable input therefore sorts by ClassAmount
            // descending instead of failing.
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " ClassAmount desc";
            }

            // Converts a 1-based PageIndex and PageNum into the row-number window passed to the
            // DAO. For PageIndex 3 and PageNum 20, minRn is 40 and maxRn is 60. PageIndex 0 gives
            // a negative minRn, and PageNum 0 gives the window 0 to 0. The products use default
            // unchecked int arithmetic, so very large values wrap around instead of throwing.
            // Whether the bounds are inclusive is decided by the DAO query.
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            // A fresh DAO is created for each call with the current user info. No DAO instance is
            // held in a field of this handler.
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForTeacherNamingMain(BeginDate, EndDate, minRn, maxRn, OrderBy);

            // count is text, not a number: the first cell of the count table converted with
            // ToString.
            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Detail page for a single teacher. TeacherID is handed to the DAO as received. There is
        /// no sort parameter, so row order is whatever the DAO query fixes. Paging and the
        /// three-table result follow TableForTeacherNamingMain.
        /// </summary>
        public Object TableForTeacherNamingDetail(APIRequest<ExportExcelManageRP> pRequest)
        {
            string TeacherID = pRequest.Parameters.TeacherID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForTeacherNamingDetail(BeginDate, EndDate, minRn, maxRn, TeacherID);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Per-student summary page with an optional class-status filter that is built here as a
        /// SQL fragment. Sorting, paging and the three-table result follow
        /// TableForTeacherNamingMain.
        /// </summary>
        public Object TableForStudentNamingMain(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " ClassAmount desc";
            }
            // Starts empty, so when no status is given the DAO receives an empty fragment and no
            // status condition is added.
            string ClassStatus = "";
            string ClassStatusSql = EscapeSqlValue(pRequest.Parameters.ClassStatus);
            // The status is quote-doubled before being wrapped in quotes. The fragment begins with
            // " and" and refers to alias t, so it only reads correctly when appended after an
            // existing condition on a source aliased t. Example: status 1 becomes " and
            // t.ClassStatus='1'".
            if (!string.IsNullOrEmpty(ClassStatusSql))
            {
                ClassStatus = " and t.ClassStatus='" + ClassStatusSql + "'";
            }
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentNamingMain(BeginDate, EndDate, minRn, maxRn, OrderBy, ClassStatus);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Detail page for one student. It mirrors TableForTeacherNamingDetail, with StudentID as
        /// the key and no sort parameter.
        /// </summary>
        public Object TableForStudentNamingDetail(APIRequest<ExportExcelManageRP> pRequest)
        {
            string StudentID = pRequest.Parameters.StudentID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentNamingDetail(BeginDate, EndDate, minRn, maxRn, StudentID);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Class surplus page. Unlike TableForStudentNamingMain, this method does not build a SQL
        /// fragment: ClassID and ClassStatus go to the DAO as received, so their effect on the
        /// query is decided inside the DAO method. Sorting and paging follow the main handlers.
        /// </summary>
        public Object TableForClassSurplusNaming(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string ClassID = pRequest.Parameters.ClassID;
            string ClassStatus = pRequest.Parameters.ClassStatus;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " ClassAmount desc";
            }
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForClassSurplusNaming(BeginDate, EndDate, minRn, maxRn, ClassID, ClassStatus, OrderBy);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Paged order list, newest first by default. ReportForSalesKPI and
        /// ReportForOrderAccounting call the same DAO query with a very wide window to export it,
        /// so a change to its columns also changes those exports.
        /// </summary>
        public Object TableForOrderInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " OrderDate desc";
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForOrderInfo(BeginDate, EndDate, minRn, maxRn, OrderBy);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Paged refund list, sorted by return date by default. ReportForOrderRefundInfo reuses the
        /// same DAO query for its export with its own fixed sort.
        /// </summary>
        public Object TableForOrderRefundInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " ReturnDate desc";
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForOrderRefundInfo(BeginDate, EndDate, minRn, maxRn, OrderBy);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Same paging and sorting as the other list handlers. The three results come back as a
        /// Tuple of page table, count text and third table instead of a ReturnValue, so the
        /// payload's member names differ from ReturnValue's rows, count and totalData.
        /// </summary>
        public Object TableForStudentEnter(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " TotalAmount desc";
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentEnter(BeginDate, EndDate, minRn, maxRn, OrderBy);

            return new Tuple<DataTable, string, DataTable>(ds.Tables[0], ds.Tables[1].Rows[0][0].ToString(), ds.Tables[2]);
        }
        /// <summary>
        /// Per-course sales page, filtered by optional course text and an optional channel number.
        /// Only the page table and the count text are returned, as a two-item Tuple.
        /// </summary>
        public Object TableForSaleInfoInCourse(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            // The course value is escaped here because it is later placed inside a quoted LIKE
            // pattern. The channel value is not escaped, because it only reaches SQL after parsing
            // as an integer.
            string Course = EscapeSqlValue(pRequest.Parameters.CourseID);
            string Channel = pRequest.Parameters.ChannelID;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " OrderAmount desc";
            }
            string where = "";
            int ChannelValue;

            // Both empty and -1 mean no course filter. The condition is a substring match on
            // a.ConsultCourse: CourseID Math gives " and a.ConsultCourse like '%Math%'".
            if (Course != null && Course != "" && Course != "-1")
            {
                where = where + " and a.ConsultCourse like '%" + Course + "%'";
            }
            // The channel condition is added only when the text parses as an int, and the parsed
            // number, not the raw text, is concatenated: 7 gives " and a.ChannelID = 7", while abc
            // or 7x adds nothing. The -1 check runs before parsing, so -1, which would parse, is
            // still treated as no filter.
            if (Channel != null && Channel != "" && Channel != "-1" && int.TryParse(Channel, out ChannelValue))
            {
                where = where + " and a.ChannelID = " + ChannelValue;
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            // where is either empty or a run of conditions that each start with " and", so it is
            // shaped to follow an existing condition in the DAO's query.
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForSaleInfoInCourse(BeginDate, EndDate, minRn, maxRn, where, OrderBy);

            return new Tuple<DataTable, string>(ds.Tables[0], ds.Tables[1].Rows[0][0].ToString());
        }

        /// <summary>
        /// Builds exactly the same where fragment as TableForSaleInfoInCourse but calls the
        /// market-side DAO query. A change to the course or channel rules applies to both only if
        /// it is made in both.
        /// </summary>
        public Object TableForMarketInfoInCourse(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string Course = EscapeSqlValue(pRequest.Parameters.CourseID);
            string Channel = pRequest.Parameters.ChannelID;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " OrderAmount desc";
            }
            string where = "";
            int ChannelValue;

            if (Course != null && Course != "" && Course != "-1")
            {
                where = where + " and a.ConsultCourse like '%" + Course + "%'";
            }
            if (Channel != null && Channel != "" && Channel != "-1" && int.TryParse(Channel, out ChannelValue))
            {
                where = where + " and a.ChannelID = " + ChannelValue;
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForMarketInfoInCourse(BeginDate, EndDate, minRn, maxRn, where, OrderBy);

            return new Tuple<DataTable, string>(ds.Tables[0], ds.Tables[1].Rows[0][0].ToString());
        }
        /// <summary>
        /// Per-channel sales page with no filters beyond the dates. It returns the page and count
        /// text as a Tuple, like the course variant.
        /// </summary>
        public Object TableForSaleInfoInChannel(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " OrderAmount desc";
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForSaleInfoInChannel(BeginDate, EndDate, minRn, maxRn, OrderBy);

            return new Tuple<DataTable, string>(ds.Tables[0], ds.Tables[1].Rows[0][0].ToString());
        }

        #region 导出EXCEL
        /// <summary>
        /// Builds the teacher export by pivoting. Tables[0] holds the base rows keyed by TeacherID,
        /// Tables[1] holds figures per teacher and class, and Tables[2] lists the classes that
        /// become column groups. For each class, three columns are added to the base table and
        /// filled from the matching detail, and one group header cell is added above three
        /// sub-headers. The ExportToExcel result is returned as is.
        /// </summary>
        public Object ReportForTeacherNaming(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet data = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).ReportForTeacherNaming(BeginDate, EndDate);
            DataTable rows = data.Tables[0];
            DataTable details = data.Tables[1];
            DataTable headers = data.Tables[2];

            // The first header row holds the fixed columns. Each has colspan 2, matching the two
            // header rows built here. Class groups added later carry a rowspan equal to the number
            // of sub-columns beneath them. HeadID values match column names in rows.
            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "教师名称", colspan = 2, rowspan = 1, HeadID = "PersonName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级数", colspan = 2, rowspan = 1, HeadID = "ClassNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学生数", colspan = 2, rowspan = 1, HeadID = "StudentNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "点名次数", colspan = 2, rowspan = 1, HeadID = "NamingNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "总课耗", colspan = 2, rowspan = 1, HeadID = "NamingAmount" });

            // The second header row repeats each fixed column with span 1. The loop then appends
            // the per-class sub-headers, so the fixed cells come first and the class cells follow
            // in header order.
            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "教师名称", colspan = 1, rowspan = 1, HeadID = "PersonName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "班级数", colspan = 1, rowspan = 1, HeadID = "ClassNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "学生数", colspan = 1, rowspan = 1, HeadID = "StudentNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "点名次数", colspan = 1, rowspan = 1, HeadID = "NamingNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "总课耗", colspan = 1, rowspan = 1, HeadID = "NamingAmount" });

            // i numbers the class groups from 0 in the order of headers.Rows and is used as the
            // suffix that links header cells, added columns and copied values. With two classes,
            // the added columns are StudentNum0, NamingNum0, NamingMoney0, StudentNum1, NamingNum1
            // and NamingMoney1.
            int i = 0;
            foreach (DataRow header in headers.Rows)
            {
                // The class-name cell has an empty HeadID because it labels a group rather than
                // matching a data column. Its rowspan of 3 equals the three sub-headers added
                // right after it.
                firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = header["ClassName"].ToString(), colspan = 1, rowspan = 3, HeadID = "" });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "学生数", colspan = 1, rowspan = 1, HeadID = "StudentNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "点名人数", colspan = 1, rowspan = 1, HeadID = "NamingNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "课耗", colspan = 1, rowspan = 1, HeadID = "NamingMoney" + i });

                // Columns.Add with only a name creates string columns, which is why the copied
                // values below go through ToString. Base rows with no matching detail keep DBNull
                // in these cells.
                rows.Columns.Add("StudentNum" + i);
                rows.Columns.Add("NamingNum" + i);
                rows.Columns.Add("NamingMoney" + i);

                foreach (DataRow row in rows.Rows)
                {
                    // DataTable.Select scans the details table once per base row per class, so the
                    // work grows with rows times classes times detail rows. TeacherID is quoted as
                    // text in the filter, while ClassId is inserted without quotes. Only the first
                    // match is used.
                    DataRow[] matches = details.Select(" TeacherID='" + row["TeacherID"].ToString() + "' and ClassId=" + header["ClassId"].ToString() + "");
                    if (matches.Length > 0)
                    {
                        row["StudentNum" + i] = matches[0]["StudentNum"].ToString();
                        row["NamingNum" + i] = matches[0]["NamingNum"].ToString();
                        row["NamingMoney" + i] = matches[0]["NamingAmount"].ToString();
                    }
                }

                i++;
            }

            // Header rows are passed in display order, group row first and sub-header row second.
            // The sheet title is the first argument.
            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("教师课耗表", heads, rows);
        }
        /// <summary>
        /// Student export built with the same pivot as ReportForTeacherNaming. It is keyed by
        /// StudentID and ClassID, has ten fixed columns, and adds six figures per class instead of
        /// three.
        /// </summary>
        public Object ReportForStudentNaming(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet data = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).ReportForStudentNaming(BeginDate, EndDate);
            DataTable rows = data.Tables[0];
            DataTable details = data.Tables[1];
            DataTable headers = data.Tables[2];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学生姓名", colspan = 2, rowspan = 1, HeadID = "StudentName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "注册账号", colspan = 2, rowspan = 1, HeadID = "UserName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "联系方式", colspan = 2, rowspan = 1, HeadID = "PhoneNo" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级数", colspan = 2, rowspan = 1, HeadID = "ClassCount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "总课时", colspan = 2, rowspan = 1, HeadID = "SumClassNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "消耗课时", colspan = 2, rowspan = 1, HeadID = "SumNamingNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "剩余课时", colspan = 2, rowspan = 1, HeadID = "SumSuplusNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "总课耗", colspan = 2, rowspan = 1, HeadID = "SumClassAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "消耗课耗", colspan = 2, rowspan = 1, HeadID = "SumNamingAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "剩余课耗", colspan = 2, rowspan = 1, HeadID = "SumSuplusAmount" });

            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "注册账号", colspan = 1, rowspan = 1, HeadID = "UserName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "联系方式", colspan = 1, rowspan = 1, HeadID = "PhoneNo" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "班级数", colspan = 1, rowspan = 1, HeadID = "ClassCount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "总课时", colspan = 1, rowspan = 1, HeadID = "SumClassNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "消耗课时", colspan = 1, rowspan = 1, HeadID = "SumNamingNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "剩余课时", colspan = 1, rowspan = 1, HeadID = "SumSuplusNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "总课耗", colspan = 1, rowspan = 1, HeadID = "SumClassAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "消耗课耗", colspan = 1, rowspan = 1, HeadID = "SumNamingAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "剩余课耗", colspan = 1, rowspan = 1, HeadID = "SumSuplusAmount" });

            int i = 0;
            foreach (DataRow header in headers.Rows)
            {
                // A rowspan of 6 equals the six sub-headers and six added columns per class that
                // follow. Changing the number of per-class figures requires changing this span as
                // well.
                firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = header["ClassName"].ToString(), colspan = 1, rowspan = 6, HeadID = "" });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "总课时", colspan = 1, rowspan = 1, HeadID = "SumClassNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "消耗课时", colspan = 1, rowspan = 1, HeadID = "SumNamingNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "剩余课时", colspan = 1, rowspan = 1, HeadID = "SumSuplusNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "总课耗", colspan = 1, rowspan = 1, HeadID = "SumClassAmount" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "消耗课耗", colspan = 1, rowspan = 1, HeadID = "SumNamingAmount" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "剩余课耗", colspan = 1, rowspan = 1, HeadID = "SumSuplusAmount" + i });

                rows.Columns.Add("SumClassNum" + i);
                rows.Columns.Add("SumNamingNum" + i);
                rows.Columns.Add("SumSuplusNum" + i);
                rows.Columns.Add("SumClassAmount" + i);
                rows.Columns.Add("SumNamingAmount" + i);
                rows.Columns.Add("SumSuplusAmount" + i);

                foreach (DataRow row in rows.Rows)
                {
                    // Same first-match lookup as the teacher export. The details table must have
                    // StudentID and ClassID columns, or Select throws when it evaluates the
                    // expression.
                    DataRow[] matches = details.Select(" StudentID='" + row["StudentID"].ToString() + "' and ClassID=" + header["ClassID"].ToString() + "");
                    if (matches.Length > 0)
                    {
                        row["SumClassNum" + i] = matches[0]["SumClassNum"].ToString();
                        row["SumNamingNum" + i] = matches[0]["SumNamingNum"].ToString();
                        row["SumSuplusNum" + i] = matches[0]["SumSuplusNum"].ToString();
                        row["SumClassAmount" + i] = matches[0]["SumClassAmount"].ToString();
                        row["SumNamingAmount" + i] = matches[0]["SumNamingAmount"].ToString();
                        row["SumSuplusAmount" + i] = matches[0]["SumSuplusAmount"].ToString();
                    }
                }

                i++;
            }

            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("学生课耗表", heads, rows);
        }
        /// <summary>
        /// Exports the full order list through the paged DAO query with a window of 0 to 1000000,
        /// so the row cap comes from that window. Only Tables[0] is used; the count and totals that
        /// the query also returns are ignored. A single header row is built.
        /// </summary>
        public Object ReportForSalesKPI(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            // The caller's sort is accepted or rejected with the same rule as in the paged
            // handlers, so the sheet follows the on-screen order when the same OrderBy is sent.
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " OrderDate desc";
            }
            int minRn = 0;
            int maxRn = 1000000;

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForOrderInfo(BeginDate, EndDate, minRn, maxRn, OrderBy).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "报名日期", colspan = 2, rowspan = 1, HeadID = "OrderDate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学生姓名", colspan = 2, rowspan = 1, HeadID = "StudentName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "报名班级", colspan = 2, rowspan = 1, HeadID = "ClassName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级定价", colspan = 2, rowspan = 1, HeadID = "ClassAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "缴费金额", colspan = 2, rowspan = 1, HeadID = "ClassOrderAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "退费", colspan = 2, rowspan = 1, HeadID = "ReturnMoney" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "性质", colspan = 2, rowspan = 1, HeadID = "OrderType" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "订单号", colspan = 2, rowspan = 1, HeadID = "OrderNo" });


            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("销售KPI报表", heads, rows);
        }
        /// <summary>
        /// Exports enrolment rows through the same DAO query as TableForStudentEnter, with a window
        /// of 0 to 1000000. It builds a two-row header: a sequence column plus two groups, one over
        /// four student columns and one over ten order columns.
        /// </summary>
        public Object ReportForStudentEnter(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " TotalAmount desc";
            }
            int minRn = 0;
            int maxRn = 1000000;

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentEnter(BeginDate, EndDate, minRn, maxRn, OrderBy).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "序号", colspan = 2, rowspan = 1, HeadID = "__rn" });
            // Group spans count the second-row cells beneath each group: four for StudentName,
            // Age, Sex and PhoneNo, and ten for OrderDate through CreatePersonName. Adding or
            // removing a sub-column requires changing these numbers.
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学生信息", colspan = 1, rowspan = 4, HeadID = "" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "订单信息", colspan = 1, rowspan = 10, HeadID = "" });

            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "序号", colspan = 1, rowspan = 1, HeadID = "__rn" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "年龄", colspan = 1, rowspan = 1, HeadID = "Age" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "性别", colspan = 1, rowspan = 1, HeadID = "Sex" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "联系方式", colspan = 1, rowspan = 1, HeadID = "PhoneNo" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "报名日期", colspan = 1, rowspan = 1, HeadID = "OrderDate" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "客户来源", colspan = 1, rowspan = 1, HeadID = "ChannelName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "推荐人", colspan = 1, rowspan = 1, HeadID = "SalePersonName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "交易内容", colspan = 1, rowspan = 1, HeadID = "ClassName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "原报名费用", colspan = 1, rowspan = 1, HeadID = "TotalAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "应收报名费用", colspan = 1, rowspan = 1, HeadID = "ReceivableAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "应收班级费用", colspan = 1, rowspan = 1, HeadID = "ClassOrderAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "应收杂费", colspan = 1, rowspan = 1, HeadID = "Fees" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "实收金额", colspan = 1, rowspan = 1, HeadID = "TureReceptMoney" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "经办人", colspan = 1, rowspan = 1, HeadID = "CreatePersonName" });


            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("学生课耗表", heads, rows);
        }
        /// <summary>
        /// Single-header export of the surplus figures from Tables[0] of its own DAO query. Every
        /// header cell spans 1 by 1 because there is only one header row and no groups.
        /// </summary>
        public Object ReportForSuplusNaming(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).ReportForSuplusNaming(BeginDate, EndDate).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级名称", colspan = 1, rowspan = 1, HeadID = "ClassName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级总课时", colspan = 1, rowspan = 1, HeadID = "ClassNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级收入", colspan = 1, rowspan = 1, HeadID = "ClassAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "平均课时费", colspan = 1, rowspan = 1, HeadID = "AvgNamingPrice" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "已耗课时", colspan = 1, rowspan = 1, HeadID = "NamingNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "已耗金额", colspan = 1, rowspan = 1, HeadID = "NamingAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "未耗课时", colspan = 1, rowspan = 1, HeadID = "SuplusNamingNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "未耗金额", colspan = 1, rowspan = 1, HeadID = "SuplusNamingAmount" });


            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("剩余课时汇总表", heads, rows);
        }
        /// <summary>
        /// Channel export with a two-row header. The channel name spans both rows, and one group
        /// cell spans the nine figure columns listed in the second row.
        /// </summary>
        public Object ReportForChannel(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).ReportForChannel(BeginDate, EndDate).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "名单来源", colspan = 2, rowspan = 1, HeadID = "ChannelName" });
            // The rowspan of 9 counts the second-row cells from ConsultCount through
            // AvgOrderAmount.
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "总计", colspan = 1, rowspan = 9, HeadID = "" });

            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "名单来源", colspan = 1, rowspan = 1, HeadID = "ChannelName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "名单数", colspan = 1, rowspan = 1, HeadID = "ConsultCount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "预约数", colspan = 1, rowspan = 1, HeadID = "YuyueCount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "预约率", colspan = 1, rowspan = 1, HeadID = "YuyueRate" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "实际到访", colspan = 1, rowspan = 1, HeadID = "ShitingCount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "到访率", colspan = 1, rowspan = 1, HeadID = "ShitingRate" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "签单数", colspan = 1, rowspan = 1, HeadID = "QianDanCount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "签单率", colspan = 1, rowspan = 1, HeadID = "QianDanRate" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "总金额", colspan = 1, rowspan = 1, HeadID = "OrderAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "平均客单", colspan = 1, rowspan = 1, HeadID = "AvgOrderAmount" });

            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("签单来源分析表", heads, rows);
        }

        /// <summary>
        /// Refund export through the paged refund query with a window of 0 to 10000000. It uses a
        /// fixed sort instead of the caller's OrderBy, and only the page table is used.
        /// </summary>
        public Object ReportForOrderRefundInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int minRn = 0;
            int maxRn = 10000000;
            string OrderBy = " OrderAmount desc";

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForOrderRefundInfo(BeginDate, EndDate, minRn, maxRn, OrderBy).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "退费日期", colspan = 1, rowspan = 1, HeadID = "ReturnDate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "退单号", colspan = 1, rowspan = 1, HeadID = "OrderNo" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "报名班级", colspan = 1, rowspan = 1, HeadID = "ClassName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "班级定价", colspan = 1, rowspan = 1, HeadID = "ClassAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "缴费金额", colspan = 1, rowspan = 1, HeadID = "ClassOrderAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "已耗金额", colspan = 1, rowspan = 1, HeadID = "NamingAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "退费金额", colspan = 1, rowspan = 1, HeadID = "ReturnAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "客户来源", colspan = 1, rowspan = 1, HeadID = "ChannelName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "推荐人", colspan = 1, rowspan = 1, HeadID = "RecommendPersonName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "经办人", colspan = 1, rowspan = 1, HeadID = "CreatePersonName" });

            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("退费分析表", heads, rows);
        }
        /// <summary>
        /// Sales export that calls the per-course sales query with an empty where fragment, so no
        /// course or channel filter applies. It uses a fixed sort, and only Tables[0] reaches the
        /// sheet under a single header row.
        /// </summary>
        public Object ReportForSaleInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int minRn = 0;
            int maxRn = 10000000;
            string OrderBy = " OrderAmount desc";

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForSaleInfoInCourse(BeginDate, EndDate, minRn, maxRn, "", OrderBy).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "销售姓名", colspan = 1, rowspan = 1, HeadID = "PersonName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "名单数", colspan = 1, rowspan = 1, HeadID = "ConsultCount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "预约数", colspan = 1, rowspan = 1, HeadID = "YuyueCount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "预约率", colspan = 1, rowspan = 1, HeadID = "YuyueRate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "实际到访", colspan = 1, rowspan = 1, HeadID = "ShitingCount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "到访率", colspan = 1, rowspan = 1, HeadID = "ShitingRate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "签单数", colspan = 1, rowspan = 1, HeadID = "QianDanCount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "签单率", colspan = 1, rowspan = 1, HeadID = "QianDanRate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "总金额", colspan = 1, rowspan = 1, HeadID = "OrderAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "平均客单", colspan = 1, rowspan = 1, HeadID = "AvgOrderAmount" });


            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("销售签单分析表", heads, rows);
        }
        /// <summary>
        /// Cash accounting export. It reuses the order query with the literal window 0 to 1000000
        /// and a fixed newest-first order, so the caller's OrderBy is not read. The header has a
        /// sequence column and two groups of four columns each.
        /// </summary>
        public Object ReportForOrderAccounting(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataTable rows = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForOrderInfo(BeginDate, EndDate, 0, 1000000, " OrderDate desc").Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            // The student group covers StudentName, Age, Sex and PhoneNo, and the order group
            // covers OrderDate, ReceivableAmount, NetReceiptsAmount and RollOutAmount, four cells
            // each.
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "序号", colspan = 2, rowspan = 1, HeadID = "__rn" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学生信息", colspan = 1, rowspan = 4, HeadID = "" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "订单信息", colspan = 1, rowspan = 4, HeadID = "" });

            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();

            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "序号", colspan = 1, rowspan = 1, HeadID = "__rn" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "年龄", colspan = 1, rowspan = 1, HeadID = "Age" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "性别", colspan = 1, rowspan = 1, HeadID = "Sex" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "联系方式", colspan = 1, rowspan = 1, HeadID = "PhoneNo" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "报名日期", colspan = 1, rowspan = 1, HeadID = "OrderDate" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "课程总费用", colspan = 1, rowspan = 1, HeadID = "ReceivableAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "缴费金额", colspan = 1, rowspan = 1, HeadID = "NetReceiptsAmount" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "退费", colspan = 1, rowspan = 1, HeadID = "RollOutAmount" });

            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("现金收入核算表", heads, rows);
        }
        /// <summary>
        /// Sales-by-channel export built with the same pivot as ReportForTeacherNaming. Base rows
        /// are keyed by PersonID, details by PersonID and ChannelID, and each channel in Tables[2]
        /// gets one three-column group.
        /// </summary>
        public Object ReportForSaleInfoInChannel(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet data = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).ReportForSaleInfoInChannel(BeginDate, EndDate);
            DataTable rows = data.Tables[0];
            DataTable details = data.Tables[1];
            DataTable headers = data.Tables[2];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "销售姓名", colspan = 2, rowspan = 1, HeadID = "PersonName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "新增咨询学员数(总)", colspan = 2, rowspan = 1, HeadID = "ConsultNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "报名学员人次(总)", colspan = 2, rowspan = 1, HeadID = "SaleNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "转化率(总)", colspan = 2, rowspan = 1, HeadID = "AllRate" });

            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "销售姓名", colspan = 1, rowspan = 1, HeadID = "PersonName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "新增咨询学员数(总)", colspan = 1, rowspan = 1, HeadID = "ConsultNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "报名学员人次(总)", colspan = 1, rowspan = 1, HeadID = "SaleNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "转化率(总)", colspan = 1, rowspan = 1, HeadID = "AllRate" });

            int i = 0;
            foreach (DataRow header in headers.Rows)
            {
                firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = header["ChannelName"].ToString(), colspan = 1, rowspan = 3, HeadID = "" });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "新增未签约学员数", colspan = 1, rowspan = 1, HeadID = "conNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "报名学员人次", colspan = 1, rowspan = 1, HeadID = "orNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "转化率", colspan = 1, rowspan = 1, HeadID = "Rate" + i });

                // Per-channel columns are named conNum, orNum and Rate with the group index
                // appended. The sub-headers above use the same suffixed names as their HeadID.
                rows.Columns.Add("conNum" + i);
                rows.Columns.Add("orNum" + i);
                rows.Columns.Add("Rate" + i);

                foreach (DataRow row in rows.Rows)
                {
                    // PersonID is quoted and ChannelID is inserted bare in the Select filter. A
                    // salesperson with no figures for a channel keeps empty cells in that
                    // channel's group.
                    DataRow[] matches = details.Select(" PersonID='" + row["PersonID"].ToString() + "' and ChannelID=" + header["ChannelID"].ToString() + "");
                    if (matches.Length > 0)
                    {
                        row["conNum" + i] = matches[0]["conNum"].ToString();
                        row["orNum" + i] = matches[0]["orNum"].ToString();
                        row["Rate" + i] = matches[0]["Rate"].ToString();
                    }
                }

                i++;
            }

            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("教师课耗表", heads, rows);
        }
        /// <summary>
        /// Sales-by-course export using the same pivot as the channel variant, with CourseID and
        /// CourseName in place of the channel fields. It adds a fifth fixed column for the total
        /// order amount.
        /// </summary>
        public Object ReportForSaleInfoInCourse(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet data = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).ReportForSaleInfoInCourse(BeginDate, EndDate);
            DataTable rows = data.Tables[0];
            DataTable details = data.Tables[1];
            DataTable headers = data.Tables[2];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "销售姓名", colspan = 2, rowspan = 1, HeadID = "PersonName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "新增咨询学员数(总)", colspan = 2, rowspan = 1, HeadID = "ConsultNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "报名学员人次(总)", colspan = 2, rowspan = 1, HeadID = "SaleNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "转化率(总)", colspan = 2, rowspan = 1, HeadID = "AllRate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "签单金额(总)", colspan = 2, rowspan = 1, HeadID = "OrderAmount" });

            List<BLL.Module.ExportBLL.HeadColumns> secondRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "销售姓名", colspan = 1, rowspan = 1, HeadID = "PersonName" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "新增咨询学员数(总)", colspan = 1, rowspan = 1, HeadID = "ConsultNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "报名学员人次(总)", colspan = 1, rowspan = 1, HeadID = "SaleNum" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "转化率(总)", colspan = 1, rowspan = 1, HeadID = "AllRate" });
            secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "签单金额(总)", colspan = 1, rowspan = 1, HeadID = "OrderAmount" });

            int i = 0;
            foreach (DataRow header in headers.Rows)
            {
                firstRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = header["CourseName"].ToString(), colspan = 1, rowspan = 3, HeadID = "" });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "新增咨询学员数", colspan = 1, rowspan = 1, HeadID = "conNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "报名学员人次", colspan = 1, rowspan = 1, HeadID = "orNum" + i });
                secondRow.Add(new BLL.Module.ExportBLL.HeadColumns { rn = 2, HeadText = "转化率", colspan = 1, rowspan = 1, HeadID = "Rate" + i });

                rows.Columns.Add("conNum" + i);
                rows.Columns.Add("orNum" + i);
                rows.Columns.Add("Rate" + i);

                foreach (DataRow row in rows.Rows)
                {
                    // The details table must expose PersonID and CourseID. Only the first matching
                    // detail row for each salesperson and course is copied.
                    DataRow[] matches = details.Select(" PersonID='" + row["PersonID"].ToString() + "' and CourseID=" + header["CourseID"].ToString() + "");
                    if (matches.Length > 0)
                    {
                        row["conNum" + i] = matches[0]["conNum"].ToString();
                        row["orNum" + i] = matches[0]["orNum"].ToString();
                        row["Rate" + i] = matches[0]["Rate"].ToString();
                    }
                }

                i++;
            }

            List<BLL.Module.ExportBLL.Head> heads = new List<BLL.Module.ExportBLL.Head>();
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = firstRow });
            heads.Add(new BLL.Module.ExportBLL.Head { Rows = secondRow });
            return new BLL.Module.ExportBLL(CurrentUserInfo).ExportToExcel("课程签单分析表", heads, rows);
        }

        #endregion

        #region 高级筛选
        /// <summary>
        /// Lookup list for filter choices. The DAO call takes no arguments, so the dates and paging
        /// values read from the request do not change the result, which is the first table as
        /// returned.
        /// </summary>
        public Object GetTeacherInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetTeacherInfo();

            return ds.Tables[0];
        }
        /// <summary>
        /// Only the date range is passed on. The first table is returned whole, with no paging
        /// applied here.
        /// </summary>
        public Object GetStudentInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string TeacherID = pRequest.Parameters.TeacherID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetStudentInfo(BeginDate, EndDate);

            return ds.Tables[0];
        }
        /// <summary>
        /// Only the date range is passed on. The first table is returned whole, with no paging
        /// applied here.
        /// </summary>
        public Object GetClassInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string TeacherID = pRequest.Parameters.TeacherID;
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetClassInfo(BeginDate, EndDate);

            return ds.Tables[0];
        }
        /// <summary>
        /// The DAO call takes no arguments, so the result does not depend on the request. The first
        /// table is returned as is.
        /// </summary>
        public Object GetChannelInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetChannelInfo();

            return ds.Tables[0];
        }
        /// <summary>
        /// The DAO call takes no arguments, so the result does not depend on the request. The first
        /// table is returned as is.
        /// </summary>
        public Object GetCourseInfo(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetCourseInfo();

            return ds.Tables[0];
        }
        #endregion

        #region 财务管理
        /// <summary>
        /// Returns the first three tables of the financial detail query as a Tuple. The DAO must
        /// return at least three tables, or the indexing throws.
        /// </summary>
        public Object TableForFinancialDetails(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForFinancialDetails(BeginDate, EndDate);

            return new Tuple<DataTable, DataTable, DataTable>(ds.Tables[0], ds.Tables[1], ds.Tables[2]);
        }
        /// <summary>
        /// Wraps the single table in a one-item Tuple, so the client receives it as Item1 rather
        /// than as a bare table, unlike LabelForFinancialDetails.
        /// </summary>
        public Object TableForLineInDetails(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForLineInDetails(BeginDate, EndDate);
            return new Tuple<DataTable>(ds.Tables[0]);
        }
        /// <summary>
        /// Same three-table Tuple shape as TableForFinancialDetails, taken from the pie query.
        /// </summary>
        public Object TableForPieInDetails(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForPieInDetails(BeginDate, EndDate);
            return new Tuple<DataTable, DataTable, DataTable>(ds.Tables[0], ds.Tables[1], ds.Tables[2]);
        }
        #endregion

        #region 销售管理
        /// <summary>
        /// Returns seven tables in a seven-item Tuple, the largest shape in this class. The DAO
        /// must return at least seven tables, and their order fixes Item1 through Item7.
        /// </summary>
        public Object TableForTeacherAchieve(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForTeacherAchieve(BeginDate, EndDate);
            return new Tuple<DataTable, DataTable, DataTable, DataTable, DataTable, DataTable, DataTable>
                (ds.Tables[0], ds.Tables[1], ds.Tables[2], ds.Tables[3], ds.Tables[4], ds.Tables[5], ds.Tables[6]);
        }
        /// <summary>
        /// Paged teacher list with an optional free-text search over user name, telephone and real
        /// name. The resulting sort always ends with AllMoney desc, either as the default or
        /// appended after the caller's keys.
        /// </summary>
        public Object TableForTeacherList(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string CommonCondition = EscapeSqlValue(pRequest.Parameters.CommonCondition);
            if (!string.IsNullOrEmpty(CommonCondition))
            {
                // The escaped search text is repeated in three LIKE patterns joined by or and
                // wrapped in parentheses, so the or cannot widen the conditions this fragment is
                // appended to. Example: text 138 gives "and (Username like '%138%' or Telephone
                // like '%138%' or RealName like '%138%')".
                CommonCondition = "and (Username like '%" + CommonCondition + "%' or Telephone like '%" + CommonCondition + "%' or RealName like '%" + CommonCondition + "%')";
            }
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " AllMoney desc";
            }
            else
            {
                // AllMoney desc becomes the tie-breaker after the caller's keys: "RealName asc"
                // becomes "RealName asc ,AllMoney desc". A rejected or empty sort goes to the
                // default branch instead, so AllMoney desc appears exactly once on both paths.
                OrderBy += " ,AllMoney desc";
            }
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForTeacherList(BeginDate, EndDate, minRn, maxRn, CommonCondition, OrderBy);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        /// <summary>
        /// Six-table Tuple from the sales achievement query. Item1 through Item6 follow the DAO's
        /// table order, and fewer than six tables makes the indexing throw.
        /// </summary>
        public Object TableForSaleAchieve(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForSaleAchieve(BeginDate, EndDate); 
            return new Tuple<DataTable, DataTable, DataTable, DataTable, DataTable, DataTable>
                (ds.Tables[0], ds.Tables[1], ds.Tables[2], ds.Tables[3], ds.Tables[4], ds.Tables[5]);
        }
        /// <summary>
        /// Paged sales list. The search over Username, Telephone and PersonName and the sort
        /// handling mirror TableForTeacherList, with TotalMoney desc as both the default and the
        /// appended tie-breaker.
        /// </summary>
        public Object TableForSaleList(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string CommonCondition = EscapeSqlValue(pRequest.Parameters.CommonCondition);
            if (!string.IsNullOrEmpty(CommonCondition))
            {
                CommonCondition = "and  (Username like '%" + CommonCondition + "%' or Telephone like '%" + CommonCondition + "%' or PersonName like '%" + CommonCondition + "%')";
            }
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            // The sort is resolved after the paging window here, in the opposite order to
            // TableForTeacherList. The two steps share no values, so their order has no effect.
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " TotalMoney desc";
            }
            else
            {
                OrderBy += " ,TotalMoney desc";
            }

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForSaleList(BeginDate, EndDate, minRn, maxRn, CommonCondition, OrderBy);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        #endregion

        #region 学员管理
        /// <summary>
        /// Student ranking by class money. Here the request's SortType, not OrderBy, goes through
        /// SafeSqlOrder and defaults to desc. Any value made only of allowed characters passes, for
        /// example asc or desc, and the DAO decides where it is placed in the query.
        /// </summary>
        public Object TableForStudentInClassMoney(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            string SortType = SafeSqlOrder(pRequest.Parameters.SortType);
            if (string.IsNullOrEmpty(SortType))
            {
                SortType = " desc";
            }

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentInClassMoney(BeginDate, EndDate, SortType);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same SortType rule as TableForStudentInClassMoney, applied to the naming query. Only the
        /// first table is returned.
        /// </summary>
        public Object TableForStudentInNaming(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            string SortType = SafeSqlOrder(pRequest.Parameters.SortType);
            if (string.IsNullOrEmpty(SortType))
            {
                SortType = " desc";
            }

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentInNaming(BeginDate, EndDate, SortType);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same SortType rule as the other student rankings, applied to the class-count query. Only
        /// the first table is returned.
        /// </summary>
        public Object TableForStudentInClassNum(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            string SortType = SafeSqlOrder(pRequest.Parameters.SortType);
            if (string.IsNullOrEmpty(SortType))
            {
                SortType = " desc";
            }

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentInClassNum(BeginDate, EndDate, SortType);
            return ds.Tables[0];
        }
        /// <summary>
        /// Subject ranking that returns two tables as a Tuple. SortType handling matches the other
        /// student rankings.
        /// </summary>
        public Object TableForStudentInSubject(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;

            string SortType = SafeSqlOrder(pRequest.Parameters.SortType);
            if (string.IsNullOrEmpty(SortType))
            {
                SortType = " desc";
            }

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentInSubject(BeginDate, EndDate, SortType);
            return new Tuple<DataTable, DataTable>(ds.Tables[0], ds.Tables[1]);
        }
        /// <summary>
        /// Paged student list. The search covers Username, Gardian_Tel and StudentName, and
        /// AlreadyMoney desc is both the default sort and the appended tie-breaker, as in
        /// TableForTeacherList.
        /// </summary>
        public Object TableForStudentList(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string CommonCondition = EscapeSqlValue(pRequest.Parameters.CommonCondition);
            if (!string.IsNullOrEmpty(CommonCondition))
            {
                CommonCondition = "and (Username like '%" + CommonCondition + "%' or Gardian_Tel like '%" + CommonCondition + "%' or StudentName like '%" + CommonCondition + "%')";
            }
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " AlreadyMoney desc";
            }
            else
            {
                OrderBy += " ,AlreadyMoney desc";
            }
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentList(BeginDate, EndDate, minRn, maxRn, CommonCondition, OrderBy);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        #endregion

        #region 班级管理
        /// <summary>
        /// Three-table Tuple from the course achievement query, filtered by dates only.
        /// </summary>
        public Object TableForCourseAchieve(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
 
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForCourseAchieve(BeginDate, EndDate);

            return new Tuple<DataTable, DataTable, DataTable>(ds.Tables[0], ds.Tables[1], ds.Tables[2]);
        }
        /// <summary>
        /// Paged class list with a search fragment over Class_Name, Class_ID and ClassTypeName.
        /// There is no sort parameter, so row order comes from the DAO query.
        /// </summary>
        public Object TableForCourseList(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string CommonCondition = EscapeSqlValue(pRequest.Parameters.CommonCondition);
            if (!string.IsNullOrEmpty(CommonCondition))
            {
                // Class_ID is matched with LIKE as text, so searching 12 also finds 112 and 120.
                CommonCondition = " and (Class_Name like '%" + CommonCondition + "%' or Class_ID like '%" + CommonCondition + "%' or ClassTypeName like '%" + CommonCondition + "%')";
            }
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;
 
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForCourseList(BeginDate, EndDate, minRn, maxRn, CommonCondition);

            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        #endregion

        #region 生源管理
        /// <summary>
        /// Monthly intake page whose columns depend on the class types stored in the database. It
        /// first reads all types, builds a bracketed column list and a matching select list, then
        /// passes both to the DAO along with the paging window and sort. It returns the page and
        /// count text as a Tuple, or null when no class types exist.
        /// </summary>
        public Object TableForStudentInMonthList(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            // GetClassType is queried on every call, so newly added types appear as new columns.
            // TableForClassType returns the same table to the client.
            DataTable ClassType = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetClassType().Tables[0];
            string TitleColumn = "";
            string DataColumn = "";
            if (ClassType.Rows.Count > 0)
            {

                // A separator is added before every item except the first. With types A and B, the
                // loop yields TitleColumn [A],[B] and DataColumn isnull(t.[A],0) as
                // [A],isnull(t.[B],0) as [B].
                for (int i = 0; i < ClassType.Rows.Count; i++)
                {
                    if (i != 0)
                    {
                        TitleColumn = TitleColumn + ",";
                        DataColumn = DataColumn + ",";
                    }
                    TitleColumn = TitleColumn + "[" + ClassType.Rows[i]["TypeName"].ToString() + "]";
                    // isnull turns a missing value for a type into 0, and the alias keeps each
                    // column named after its TypeName.
                    DataColumn = DataColumn + "isnull(t.[" + ClassType.Rows[i]["TypeName"].ToString() + "],0) as [" + ClassType.Rows[i]["TypeName"].ToString() + "]";

                }
                // After wrapping, TitleColumn for types A and B is ([A],[B]), a parenthesised list
                // of bracket-quoted identifiers.
                TitleColumn = "(" + TitleColumn + ")";
            }
            else
            {
                // With no class types there are no columns to build, so the method returns null
                // before querying and the response Datas is null.
                return null;
            }

            // The default order is StatisticsMonth ascending, so months read oldest first unless
            // the caller sends an accepted sort.
            string OrderBy = SafeSqlOrder(pRequest.Parameters.OrderBy);
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " StatisticsMonth asc";
            }

            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentInMonthList(BeginDate, EndDate, minRn, maxRn, TitleColumn, DataColumn, OrderBy);
            return new Tuple<DataTable, string>(ds.Tables[0], ds.Tables[1].Rows[0][0].ToString());
        }
        /// <summary>
        /// Chart data for monthly intake over the date range. Only the dates go to the DAO, and the
        /// first table is returned as is.
        /// </summary>
        public Object TableForStudentInMonthLine(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).TableForStudentInMonthLine(BeginDate, EndDate);

            return ds.Tables[0];
        }
        /// <summary>
        /// Returns the class type list that TableForStudentInMonthList turns into columns. The
        /// request is not read.
        /// </summary>
        public Object TableForClassType(APIRequest<ExportExcelManageRP> pRequest)
        {
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).GetClassType();
            return ds.Tables[0];
        }
        #endregion

        #region 生支管理
        /// <summary>
        /// Uses CostDAO instead of ReportToExcelDAO. LabelDate is passed as the month, and two
        /// tables come back as a Tuple.
        /// </summary>
        public Object TableForFeeInMonthPie(APIRequest<ExportExcelManageRP> pRequest)
        {
            string Month = pRequest.Parameters.LabelDate;
            DataSet ds = new DAL.Module.CostDAO(CurrentUserInfo).TableForFeeInMonthPie(Month);
            return new Tuple<DataTable, DataTable>(ds.Tables[0], ds.Tables[1]);
        }
        /// <summary>
        /// Paged cost list for one month from CostDAO. It uses the usual PageIndex and PageNum
        /// window and the three-table ReturnValue result.
        /// </summary>
        public Object TableForFeeInMonthList(APIRequest<ExportExcelManageRP> pRequest)
        {
            string Month = pRequest.Parameters.LabelDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int minRn = (PageIndex - 1) * PageNum;
            int maxRn = PageIndex * PageNum;
            DataSet ds = new DAL.Module.CostDAO(CurrentUserInfo).TableForFeeInMonthList(Month, minRn, maxRn);
            return new ReturnValue { rows = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString(), totalData = ds.Tables[2] };
        }
        #endregion
        /// <summary>
        /// Returns the first table of the financial label query for the date range, without any
        /// wrapper.
        /// </summary>
        public Object LabelForFinancialDetails(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).LabelForFinancialDetails(BeginDate, EndDate);
            return ds.Tables[0];
        }
        /// <summary>
        /// Returns the first table of the monthly financial amount query, without any wrapper.
        /// </summary>
        public Object MonthFinancialAmount(APIRequest<ExportExcelManageRP> pRequest)
        {
            string BeginDate = pRequest.Parameters.BeginDate;
            string EndDate = pRequest.Parameters.EndDate;
            DataSet ds = new DAL.Module.ReportToExcelDAO(CurrentUserInfo).MonthFinancialAmount(BeginDate, EndDate);
            return ds.Tables[0];
        }
        /// <summary>
        /// Named result for paged handlers: rows is the current page, count is the total row count
        /// as text, and totalData is the third table. Several paged handlers return tuples instead,
        /// so clients must expect either shape depending on Behavior.
        /// </summary>
        public class ReturnValue
        {
            public DataTable rows { get; set; }
            /// <summary>
            /// Kept as a string because it is produced with ToString from a DataRow cell. A DBNull
            /// count therefore becomes an empty string, not zero.
            /// </summary>
            public string count { get; set; }
            public DataTable totalData { get; set; }
        }
    }
}
