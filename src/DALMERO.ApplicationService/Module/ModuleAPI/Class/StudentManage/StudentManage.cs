/*
 * Serves a student-management API in which one handler runs a query, a delete or an Excel export,
 * chosen by the current user's Behavior string, and reads filters, paging and sort from the shared
 * StudentManageRP. The list methods build a SQL condition fragment as text and hand it, with a row
 * range and a sort clause, to StudentInfoDAO. Before a filter string is placed in that text, its
 * single quotes are doubled, and sort text is kept only if it passes a character check. When
 * CheckIsPrincipal is false, some queries also limit rows to the caller's PersonID. Paged queries
 * return the first result table and a total count from the second; exports fetch up to a million
 * rows and send them, with a one-row header layout, to ExportBLL.
 */
using System;
using System.Collections.Generic;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;
using DALMERO.BLL.Module;
using System.Data;
using System.Data.OleDb;
using DALMERO.Infrastructure.Utility.App;
using DALMERO.DAL.Module;
using DALMERO.DAL.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.StudentManage
{
    #region 请求参数
    /// <summary>
    /// 请求参数
    /// </summary>
    public class StudentManageRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public string ClassPa { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public string OrderBy { get; set; }
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public string ListClassID { get; set; }
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public string Common { get; set; }
        /// <summary>
        /// 课程类型
        /// </summary>
        public string CourseType { get; set; }
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public int? endClassNum { get; set; }
        /// <summary>
        /// 查询公共字段
        /// </summary>
        public int? startClassNum { get; set; }
        /// <summary>
        /// Student key read by GetStudentInfo, GetStudentClass, GetStudentStudyInfo,
        /// GetStudentBaseAttendInfo and DeleteStuInfo.
        /// </summary>
        public string StudentID { get; set; }
        public string ClassID { get; set; }
        /// <summary>
        /// PageIndex counts from 1: the paged methods turn it into the row range
        /// (PageIndex-1)*PageNum to PageIndex*PageNum, so page 3 of 20 asks for rows 40 to 60. If
        /// neither value is sent, both default to 0, which gives the range 0 to 0.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        /// <summary>
        /// 续班率
        /// </summary>
        public int? AttendRate { get; set; }
        /// <summary>
        /// 班级名单数开始
        /// </summary>
        public int? beginInClassNum { get; set; }
        /// <summary>
        /// 班级名单数结束
        /// </summary>
        public int? endInClassNum { get; set; }
        
    }
    #endregion
    #region 公共响应数据体
    /// <summary>
    /// 公共响应数据体
    /// </summary>
    public class StudentManageRD : IAPIResponseData
    {
        /// <summary>
        /// Holds whatever the chosen behavior returned: an anonymous object of tables, an ExportBLL
        /// result, an empty string after a delete, or null when the behavior is not recognised.
        /// </summary>
        public object Datas { get; set; }

    }
    #endregion
    #region 接口处理器
    /// <summary>
    /// 接口处理器
    /// </summary>
    public class StudentManageAH : BaseActionHandler<StudentManageRP, StudentManageRD>
    {
        /// <summary>
        /// The action is picked by CurrentUserInfo.Behavior, not by any request field. The behavior
        /// "GetStudentList" maps to GetStudentServerList. An unknown behavior falls to default and
        /// returns a response whose Datas is null, with no error.
        /// </summary>
        protected override StudentManageRD ProcessRequest(APIRequest<StudentManageRP> pRequest)
        {
            Object datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetStudentForOverClass":
                       datas = GetStudentForOverClass(pRequest);
                    break;
                case "GetStudentList":
                    datas = GetStudentServerList(pRequest);
                    break;
                case "GetStudentInfo":
                    datas = GetStudentInfo(pRequest);
                    break;
                case "GetStudentClass":
                    datas = GetStudentClass(pRequest);
                    break;
                case "GetStudentStudyInfo":
                    datas = GetStudentStudyInfo(pRequest);
                    break;
                case "GetStudentBaseAttendInfo":
                    datas = GetStudentBaseAttendInfo(pRequest);
                    break;
                case "GetStuList":
                    datas = GetStuList(pRequest);
                    break;
                case "DeleteStuInfo":
                    datas = DeleteStuInfo(pRequest);
                    break;
                case "ExportStudentForOverClass":
                    datas = ExportStudentForOverClass(pRequest);
                    break;
                case "ExportStudentByClassID":
                    datas = ExportStudentByClassID(pRequest);
                    break;
                case "ExportStuInfo":
                    datas = ExportStuInfo(pRequest);
                    break;
                default:
                    break;
            }
            return new StudentManageRD() { Datas=datas };
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example O'Neil becomes O''Neil. Null stays null, so the callers' IsNullOrEmpty
            // checks still skip an absent filter.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 排序只允许字段名、空格、点和逗号
        /// </summary>
        private static string SafeOrderBy(string value)
        {
            // The pattern accepts only word characters, whitespace, dots and commas, so
            // "t.CreateTime desc, t.StudentName" passes and "t.Age)" does not. A rejected value
            // becomes null, and each caller then falls back to its default sort.
            if (string.IsNullOrEmpty(value) || Regex.IsMatch(value, @"^[\w\s.,]+$"))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// 查询续班池列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentForOverClass(APIRequest<StudentManageRP> pRequest)
        {
            string common = EscapeSql(pRequest.Parameters.Common);
            string beginDate = EscapeSql(pRequest.Parameters.BeginDate);
            string endDate = EscapeSql(pRequest.Parameters.EndDate);
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            string orderby = SafeOrderBy(pRequest.Parameters.OrderBy);
            // The row range is passed to the DAO as a start and an end; for example PageIndex 2
            // with PageNum 10 gives 10 and 20.
            int startIndex = (pageIndex - 1) * pageNum;
            int endIndex = pageIndex * pageNum;

            int? beginClassNum = pRequest.Parameters.startClassNum;
            // A start of null or 0 both end up as 0. An end of null or 0 becomes 1000000, so a
            // caller cannot ask for an upper bound of 0; sending 0 means no practical limit.
            if (beginClassNum == null || beginClassNum == 0)
            {
                beginClassNum = 0;

            }
            int? endClassNum = pRequest.Parameters.endClassNum;
            if (endClassNum == null || endClassNum == 0)
            {
                endClassNum = 1000000;
            }
            string everyWhere = "";
            if (!string.IsNullOrEmpty(common))
            {
                // The keyword is matched as a substring against five columns. All the ORs sit
                // inside one pair of parentheses so they stay grouped under the leading "and".
                everyWhere += " and (t.StudentUserName like '%" + common + "%' or t.StudentName like '%" + common + "%'";
                everyWhere += " or t.ClassName like '%" + common + "%' or t.TeacherName like '%" + common + "%'";
                everyWhere += " or t.ClassPaName like '%" + common + "%' )";

            }
            // Unlike the other filters, the SurplusNum range is always added, using the defaults
            // above when the caller sends nothing.
            everyWhere += " and t.SurplusNum >= " + beginClassNum;
            everyWhere += " and t.SurplusNum <= " + endClassNum;
            if (!string.IsNullOrEmpty(beginDate))
            {
                everyWhere += " and t.EndDate >= '" + beginDate + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                // Comparing with less-than against the next day includes the whole end date, even
                // rows with a time later that day.
                everyWhere += " and t.EndDate < DateAdd(day,1,'" + endDate + "')";
            }
            if (string.IsNullOrEmpty(orderby))
            {
                // Default sort when OrderBy was empty or was rejected by SafeOrderBy.
                orderby = " t.NamingNum desc";
            }
            int? AttendRate = pRequest.Parameters.AttendRate;
            if (AttendRate != null&& AttendRate != 0)
            {
                everyWhere += " and t.AttendRate <= "+ AttendRate;
            }
            int? beginInClassNum = pRequest.Parameters.beginInClassNum;
            // Only null is replaced here, because an explicit 0 already means the same lower
            // bound.
            if (beginInClassNum == null)
            {
                beginInClassNum = 0;

            }
            int? endInClassNum = pRequest.Parameters.endInClassNum;
            if (endInClassNum == null || endInClassNum == 0)
            {
                endInClassNum = 100;
            }
            everyWhere += " and t.InClassNum >= " + beginInClassNum + " and t.InClassNum <=" + endInClassNum;
            string cond = "";
            // Non-principal users are limited to rows whose p.ClassPA equals their PersonID. This
            // goes in a separate cond argument, not in everyWhere, so the DAO can place it apart
            // from the t-aliased filters.
            if (!new UserInfoDAO(this.CurrentUserInfo).CheckIsPrincipal())
            {
                cond += " and p.ClassPA ='"+this.CurrentUserInfo.PersonID+"'";
            }
            DataSet ds = new StudentInfoDAO(this.CurrentUserInfo).GetStudentForOverClass(startIndex, endIndex, everyWhere, orderby, cond);
            // The DAO's DataSet must hold at least two tables, the second with at least one row;
            // the count is returned as a string.
            return new { data = ds.Tables[0], totalCount = ds.Tables[1].Rows[0][0].ToString() };

        }
        /// <summary>
        /// 根据UserID获取该UserID下的学生信息
        /// 最终返回学生信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentServerList(APIRequest<StudentManageRP> pRequest)
        {
            string common = EscapeSql(pRequest.Parameters.Common);
            string classPa = EscapeSql(pRequest.Parameters.ClassPa);
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            string orderby = SafeOrderBy(pRequest.Parameters.OrderBy);
            int startIndex = (pageIndex - 1) * pageNum;
            int endIndex = pageIndex * pageNum;

            string everyWhere = "";
            if (!string.IsNullOrEmpty(common))
            {
                everyWhere += " and (t.UserName like '%" + common + "%' or t.StudentName like '%" + common + "%')";

            }
            // A classPa of "-1" means no class-PA filter, the same as leaving it empty.
            if (!string.IsNullOrEmpty(classPa) && classPa != "-1")
            {
                everyWhere += " and t.ClassPa like '%" + classPa + "%' ";

            }
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " t.CreateTime desc";
            }
            if (!new UserInfoDAO(this.CurrentUserInfo).CheckIsPrincipal())
            {
                // Here the non-principal limit is a LIKE substring match on t.ClassPa added to
                // everyWhere, not an exact match passed as a separate cond as in the pool queries.
                everyWhere += " and t.ClassPa like '%" + this.CurrentUserInfo.PersonID + "%' ";
            }
            DataSet ds = new StudentInfoDAO(this.CurrentUserInfo).GetStudentList(startIndex, endIndex, everyWhere, orderby);
            return new { data = ds.Tables[0], totalCount = ds.Tables[1].Rows[0][0].ToString() };

        }

        /// <summary>
        /// 查询学生基本信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentInfo(APIRequest<StudentManageRP> pRequest)
        {
            string studentID = EscapeSql(pRequest.Parameters.StudentID);
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int startIndex = (pageIndex - 1) * pageNum;
            int endIndex = pageIndex * pageNum;
            string cond = "";
            if (!string.IsNullOrEmpty(studentID))
            {
                // StudentID is the only filter. When it is empty, the paged result covers every
                // row the DAO query returns.
                cond += " and a.StudentID='"+ studentID + "'";
            }
            DataSet ds = new StudentInfoDAO(this.CurrentUserInfo).GetStudentInfo(startIndex,endIndex,cond);

            return new { data = ds.Tables[0], totalCount = ds.Tables[1].Rows[0][0].ToString() };
        }

        /// <summary>
        /// 查询开班信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentClass(APIRequest<StudentManageRP> pRequest)
        {
            string StudentID = pRequest.Parameters.StudentID;
            // The principal check gives an exact p.ClassPa match for non-principals, passed to the
            // DAO along with the student ID.
            bool isPrincipal = new UserInfoDAO(CurrentUserInfo).CheckIsPrincipal();
            string cond = "";
            if (!isPrincipal)
            {
                cond += " and p.ClassPa ='" + this.CurrentUserInfo.PersonID + "'";
            }
            DataSet DS = new StudentInfoDAO(this.CurrentUserInfo).GetStudentClass(StudentID,cond);
            // The DAO must return two tables; the second is exposed as TrialClass.
            return new { data = DS.Tables[0], TrialClass = DS.Tables[1] };
        }

        /// <summary>
        /// 查询学生学习资金
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentStudyInfo(APIRequest<StudentManageRP> pRequest)
        {
            string StudentID = pRequest.Parameters.StudentID;
            DataSet DS = new StudentInfoDAO(this.CurrentUserInfo).GetStudentStudyInfo(StudentID);
            // Expects four tables from the DAO, in the order Student, Class, OverClass, EditLog.
            return new { Student = DS.Tables[0], Class = DS.Tables[1],OverClass= DS.Tables[2], EditLog = DS.Tables[3] };
        }

        /// <summary>
        /// 查询班级基础列表及关注度
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStudentBaseAttendInfo(APIRequest<StudentManageRP> pRequest)
        {
            string StudentID = pRequest.Parameters.StudentID;
            string ClassID = pRequest.Parameters.ClassID;
            DataSet DS = new StudentInfoDAO(this.CurrentUserInfo).GetStudentBaseAttendInfo(StudentID, ClassID);
            // The DAO is given both the student and the class ID and must return two tables, Base
            // and Attend.
            return new { Base = DS.Tables[0],Attend= DS.Tables[1] };
        }

        /// <summary>
        /// 查询学生列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object GetStuList(APIRequest<StudentManageRP> pRequest)
        {
            // Builds the same keyword filter as GetStudentServerList but adds no class-PA or
            // principal restriction.
            string common = EscapeSql(pRequest.Parameters.Common);
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            string orderby = SafeOrderBy(pRequest.Parameters.OrderBy);
            int startIndex = (pageIndex - 1) * pageNum;
            int endIndex = pageIndex * pageNum;

            string everyWhere = "";
            if (!string.IsNullOrEmpty(common))
            {
                everyWhere += " and (t.UserName like '%" + common + "%' or t.StudentName like '%" + common + "%')";

            }

            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " t.CreateTime desc";
            }
            DataSet ds = new StudentInfoDAO(this.CurrentUserInfo).GetStuList(startIndex, endIndex, everyWhere, orderby);
            // Besides the page and the count, a third result table is passed back as Head, so the
            // DAO must return at least three tables.
            return new { data = ds.Tables[0], totalCount = ds.Tables[1].Rows[0][0].ToString(),Head=ds.Tables[2] };

        }

        /// <summary>
        /// 删除学生信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object DeleteStuInfo(APIRequest<StudentManageRP> pRequest)
        {
            string studentID = pRequest.Parameters.StudentID;
            string retValue = "";
            // The DAO delete runs inside a transaction from TransactionHelper; the using block
            // disposes the transaction's connection when it ends.
            System.Data.IDbTransaction trn = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (trn.Connection)
            {
                

                // Commit happens only if the DAO call returns without throwing, so a failure
                // inside DeleteStuInfo leaves nothing committed by this method.
                try
                {
                    new StudentInfoDAO(this.CurrentUserInfo).DeleteStuInfo(studentID,trn);
                    trn.Commit();

                }
                catch (OperationExpection ex)
                {
                    // On OperationExpection the transaction is rolled back only if its connection
                    // is still open. The error is then rethrown as an APIException with the same
                    // code and message; exceptions of other types are not caught here.
                    if (trn.Connection != null && trn.Connection.State == System.Data.ConnectionState.Open)
                    {
                        trn.Rollback();
                        trn.Dispose();
                    }

                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Runs after both commit and failure, so the transaction is disposed on every
                    // path.
                    trn.Dispose();
                }
            }

            // On success the response carries an empty string.
            return retValue;
        }

        /// <summary>
        /// 导出续班池
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object ExportStudentForOverClass(APIRequest<StudentManageRP> pRequest)
        {
            // Uses the same filters and defaults as GetStudentForOverClass; a filter changed in
            // one should be changed in the other so the export matches the on-screen pool.
            string common = EscapeSql(pRequest.Parameters.Common);
            string beginDate = EscapeSql(pRequest.Parameters.BeginDate);
            string endDate = EscapeSql(pRequest.Parameters.EndDate);
            string orderby = SafeOrderBy(pRequest.Parameters.OrderBy);
            //导出所有数据
            int startIndex = 0;
            // A fixed range of 0 to 1000000 fetches all matching rows in one call in place of a
            // page.
            int endIndex = 1000000;
            int? beginClassNum = pRequest.Parameters.startClassNum;
            if (beginClassNum == null || beginClassNum == 0)
            {
                beginClassNum = 0;

            }
            int? endClassNum = pRequest.Parameters.endClassNum;
            if (endClassNum == null || endClassNum == 0)
            {
                endClassNum = 1000000;
            }
            string everyWhere = "";
            if (!string.IsNullOrEmpty(common))
            {
                everyWhere += " and (t.StudentUserName like '%" + common + "%' or t.StudentName like '%" + common + "%'";
                everyWhere += " or t.ClassName like '%" + common + "%' or t.TeacherName like '%" + common + "%'";
                everyWhere += " or t.ClassPaName like '%" + common + "%' )";

            }
            everyWhere += " and t.SurplusNum >= " + beginClassNum;
            everyWhere += " and t.SurplusNum <= " + endClassNum;
            if (!string.IsNullOrEmpty(beginDate))
            {
                everyWhere += " and t.EndDate >= '" + beginDate + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                everyWhere += " and t.EndDate < DateAdd(day,1,'" + endDate + "')";
            }
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " t.NamingNum desc";
            }
            int? AttendRate = pRequest.Parameters.AttendRate;
            if (AttendRate != null && AttendRate != 0)
            {
                everyWhere += " and t.AttendRate <= " + AttendRate;
            }
            int? beginInClassNum = pRequest.Parameters.beginInClassNum;
            if (beginInClassNum == null)
            {
                beginInClassNum = 0;

            }
            int? endInClassNum = pRequest.Parameters.endInClassNum;
            if (endInClassNum == null || endInClassNum == 0)
            {
                endInClassNum = 100;
            }
            everyWhere += " and t.InClassNum >= " + beginInClassNum + " and t.InClassNum <=" + endInClassNum;
            string cond = "";
            if (!new UserInfoDAO(this.CurrentUserInfo).CheckIsPrincipal())
            {
                cond += " and p.ClassPA ='" + this.CurrentUserInfo.PersonID + "'";
            }
            // Only the first table is used; the count table the DAO also returns is ignored.
            DataTable dt =  new StudentInfoDAO(this.CurrentUserInfo).GetStudentForOverClass(startIndex, endIndex, everyWhere, orderby, cond).Tables[0]; 
            
           

            // Each entry is one cell in header row rn 1, with a caption in HeadText and a key in
            // HeadID; colspan and rowspan of 1 mean no cells are merged.
            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "学生账号", colspan = 1, rowspan = 1, HeadID = "StudentUserName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "班级名称", colspan = 1, rowspan = 1, HeadID = "ClassName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "开课时间", colspan = 1, rowspan = 1, HeadID = "BeginDate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "结课时间", colspan = 1, rowspan = 1, HeadID = "EndDate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "授课教师", colspan = 1, rowspan = 1, HeadID = "TeacherName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "班主任", colspan = 1, rowspan = 1, HeadID = "ClassPaName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "课次总数", colspan = 1, rowspan = 1, HeadID = "ClassNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "剩余课次", colspan = 1, rowspan = 1, HeadID = "SurplusNum" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "家长手机号", colspan = 1, rowspan = 1, HeadID = "ParentPhone" });
            
            List<BLL.Module.ExportBLL.Head> mergeList = new List<BLL.Module.ExportBLL.Head>();
            // The header layout is a list of Head rows, and here it holds a single row.
            mergeList.Add(new BLL.Module.ExportBLL.Head() { Rows = firstRow });
           // The first argument is the sheet title; the ExportBLL result is returned as the
           // response's Datas.
           return new ExportBLL(this.CurrentUserInfo).ExportToExcel("学生续班池列表", mergeList, dt);

        }

        /// <summary>
        /// 导出班级学生列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object ExportStudentByClassID(APIRequest<StudentManageRP> pRequest)
        {
            // Exports every student of the given class in one call, with no paging, sort or
            // principal check.
            string classid = pRequest.Parameters.ClassID;
            DataTable dt = new StudentInfoDAO(this.CurrentUserInfo).ExportStudentByClassID(classid).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "学生账号", colspan = 1, rowspan = 1, HeadID = "UserName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "生日", colspan = 1, rowspan = 1, HeadID = "Birthday" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "年龄", colspan = 1, rowspan = 1, HeadID = "Age" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "性别", colspan = 1, rowspan = 1, HeadID = "Sex" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "推荐人", colspan = 1, rowspan = 1, HeadID = "RecommendPersonName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "家长姓名1", colspan = 1, rowspan = 1, HeadID = "Gardian_Name" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "家长电话1", colspan = 1, rowspan = 1, HeadID = "Gardian_Tel" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "家长姓名2", colspan = 1, rowspan = 1, HeadID = "Gardian2_Name" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "家长电话2", colspan = 1, rowspan = 1, HeadID = "Gardian2_Tel" });

            List<BLL.Module.ExportBLL.Head> mergeList = new List<BLL.Module.ExportBLL.Head>();
            mergeList.Add(new BLL.Module.ExportBLL.Head() { Rows = firstRow });
            // Same single-row header pattern as the continuation-pool export, with its own columns
            // and title.
            return new ExportBLL(this.CurrentUserInfo).ExportToExcel("班级学生列表", mergeList, dt);

        }

        /// <summary>
        /// 导出学生列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public Object ExportStuInfo(APIRequest<StudentManageRP> pRequest)
        {
            string common = EscapeSql(pRequest.Parameters.Common);

            string orderby = SafeOrderBy(pRequest.Parameters.OrderBy);
            // Same keyword filter and default sort as GetStuList, but with the fixed 0 to 1000000
            // range so one call returns every matching row.
            int startIndex = 0;
            int endIndex = 1000000;

            string everyWhere = "";
            if (!string.IsNullOrEmpty(common))
            {
                everyWhere += " and (t.UserName like '%" + common + "%' or t.StudentName like '%" + common + "%')";

            }

            if (string.IsNullOrEmpty(orderby))
            {
                orderby = " t.CreateTime desc";
            }
            // Only the first table of GetStuList is used; the count and Head tables are not needed
            // for the export.
            DataTable dt = new StudentInfoDAO(this.CurrentUserInfo).GetStuList(startIndex, endIndex, everyWhere, orderby).Tables[0];

            List<BLL.Module.ExportBLL.HeadColumns> firstRow = new List<BLL.Module.ExportBLL.HeadColumns>();
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "学生账号", colspan = 1, rowspan = 1, HeadID = "UserName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "学生姓名", colspan = 1, rowspan = 1, HeadID = "StudentName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "年龄", colspan = 1, rowspan = 1, HeadID = "Age" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "所属班级", colspan = 1, rowspan = 1, HeadID = "ClassName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "报名课程", colspan = 1, rowspan = 1, HeadID = "CourseName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "积分", colspan = 1, rowspan = 1, HeadID = "Integral" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "账户余额", colspan = 1, rowspan = 1, HeadID = "AcAmount" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "账号状态", colspan = 1, rowspan = 1, HeadID = "AccountType" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "创建日期", colspan = 1, rowspan = 1, HeadID = "CreateTime" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "自动续费", colspan = 1, rowspan = 1, HeadID = "IsRenewName" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "本次付费时间", colspan = 1, rowspan = 1, HeadID = "ThisPayDate" });
            firstRow.Add(new BLL.Module.ExportBLL.HeadColumns() { rn = 1, HeadText = "下次付费时间", colspan = 1, rowspan = 1, HeadID = "NextPayDate" });

            List<BLL.Module.ExportBLL.Head> mergeList = new List<BLL.Module.ExportBLL.Head>();
            mergeList.Add(new BLL.Module.ExportBLL.Head() { Rows = firstRow });
            // The twelve columns above form the single header row of the student list file.
            return new ExportBLL(this.CurrentUserInfo).ExportToExcel("学生列表", mergeList, dt);

        }
    }

    #endregion

}
