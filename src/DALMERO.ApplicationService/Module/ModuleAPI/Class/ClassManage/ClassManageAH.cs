/*
 * Serves the class and package management API. ProcessRequest picks one action from the current
 * user's Behavior string and wraps that action's return value in ClassManageRD.Datas. The list
 * actions read filters and paging from ClassManageRP and escape each value with SqlEscape. They
 * append the values to an SQL fragment whose pieces each begin with " and", turn the page into row
 * bounds, and hand both to ClassBLL or ClassDAO; each returns the first result table with a total
 * count from the second. The package detail and package creation views share
 * GetClassDetailInfoByClassID, which turns class IDs into an IN list and merges each class row
 * with its fees. SavePackage and DeletePackage run their writes inside one transaction from
 * TransactionHelper and commit only after every write in the try block has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.ClassManage
{
    public partial class ClassManageAH : BaseActionHandler<ClassManageRP, ClassManageRD>
    {
        /// <summary>
        /// 执行调用方法
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        protected override ClassManageRD ProcessRequest(APIRequest<ClassManageRP> pRequest)
        {

            // Stays null for a Behavior no case matches, so the response then carries Datas = null
            // instead of an error.
            object datas = null;
            // The action is chosen by CurrentUserInfo.Behavior, not by any field of ClassManageRP.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetCourseType": datas = GetCourseType(pRequest); break;//获取课程类型
                case "GetClassType": datas = GetClassType(pRequest); break;//获取班级类型
                case "GetClassListForChoose": datas = GetClassListForChoose(pRequest); break;//获取班级列表（班级选择）
                case "GetClassListForOrderChoose": datas = GetClassListForOrderChoose(pRequest); break;//获取班级列表（班级训练营选择：正课相关）
                case "GetStudentClassList": datas = GetStudentClassList(pRequest); break;//获取学生班级列表（班级管理：我的班级列表）
                case "GetMyClassInfoForAdd": datas = GetMyClassInfoForAdd(pRequest); break;//获取我的班级信息（用于创建正课）
                case "GetClassBaseInfo": datas = GetClassBaseInfo(pRequest); break;//获取班级基本信息
                case "GetPackageList": datas = GetPackageList(pRequest); break;//获取套餐列表
                case "GetPackageByProductID": datas = GetPackageByProductID(pRequest); break;//根据套餐编号获取套餐详情
                case "GetClassInfoForCreate": datas = GetClassInfoForCreate(pRequest); break;//根据班级id集合查询班级信息（用于创建套餐班级）
                case "SavePackage": datas = SavePackage(pRequest); break;//保存套餐信息
                case "DeletePackage": datas = DeletePackage(pRequest); break;//删除套餐信息
            }
            return new ClassManageRD()
            {
                Datas = datas
            };
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value can sit inside a single-quoted SQL literal,
            // e.g. it's becomes it''s; null stays null, and every filter value below passes
            // through here.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取课程类型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCourseType(APIRequest<ClassManageRP> pRequest)
        {
            // Only the first table of the BLL's DataSet is returned.
            return new ClassBLL(CurrentUserInfo).GetCourseType().Tables[0];
        }
        /// <summary>
        /// 获取班级类型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassType(APIRequest<ClassManageRP> pRequest)
        {
            // Same shape as GetCourseType: the first table of the DataSet goes back as is.
            return new ClassBLL(CurrentUserInfo).GetClassType().Tables[0];
        }
        /// <summary>
        /// 获取班级基本信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassBaseInfo(APIRequest<ClassManageRP> pRequest)
        {
            // ClassID is passed on unchecked; the first result table is returned under the key
            // classData.
            string classID = pRequest.Parameters.ClassID;
            var dt = new ClassBLL(CurrentUserInfo).GetClassBaseInfo(classID).Tables[0];
            return new
            {
                classData = dt
            };
        }
        #region 正课：班级相关
        /// <summary>
        /// 获取班级列表数据
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassListForChoose(APIRequest<ClassManageRP> pRequest)
        {
            var condition = pRequest.Parameters.Condition;//搜索条件
            var beginDate = pRequest.Parameters.BeginDate;
            var endDate = pRequest.Parameters.EndDate;
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            // Row bounds for the requested page, e.g. PageIndex 3 and PageNum 20 give minRn 40 and
            // maxRn 60; nothing clamps them, so PageIndex 0 gives a negative minRn.
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;
            var courseType = pRequest.Parameters.CourseType;
            var classType = pRequest.Parameters.ClassType;
            var openStatus = pRequest.Parameters.OpenStatus;
            var studentID = pRequest.Parameters.StudentID;//学生编号
            // Starts empty, so with no filters the BLL receives an empty fragment; each filter
            // appends one clause beginning with " and".
            var where = "";
            if (!string.IsNullOrEmpty(condition))
            {
                where += " and c.ClassName like '%" + SqlEscape(condition) + "%'";
            }
            // A value of -1, like an empty value, turns the filter off; course type uses LIKE
            // '%x%', so a value of 1 also matches 10 or 21, while class type and open status below
            // match exactly.
            if (!string.IsNullOrEmpty(courseType) && courseType != "-1")
            {
                where += " and c.CourseTypeID like '%" + SqlEscape(courseType) + "%'";
            }
            if (!string.IsNullOrEmpty(classType) && classType != "-1")
            {
                where += " and c.ClassTypeID='" + SqlEscape(classType) + "'";
            }
            if (!string.IsNullOrEmpty(openStatus) && openStatus != "-1")
            {
                where += " and c.OpenStatus='" + SqlEscape(openStatus) + "'";
            }
            // The end date is applied only when a begin date is set; the upper bound is the day
            // after the end date, exclusive, so every time on the end day itself still matches.
            if (!string.IsNullOrEmpty(beginDate))
            {
                where += " and c.BeginDate>='" + SqlEscape(beginDate) + "'";
                if (!string.IsNullOrEmpty(endDate))
                {
                    where += " and c.BeginDate<DATEADD(DAY,1,'" + SqlEscape(endDate) + "')";
                }
            }
            // Limits the list to classes that have a row for this student in School_Class_Student
            // with IsDelete=0.
            if (!string.IsNullOrEmpty(studentID))
            {
                where += " and c.ClassID in (select distinct Class_ID from WX.dbo.School_Class_Student where StudentID='" + SqlEscape(studentID) + "' and IsDelete=0)";
            }
            var dsResult = new ClassBLL(CurrentUserInfo).GetClassListForChoose(minRn, maxRn, where);

            // Expects the page rows in Tables[0] and the total row count in the first cell of
            // Tables[1]; the count goes back as a string.
            return new
            {
                dtResult = dsResult.Tables[0],
                totalCount = dsResult.Tables[1].Rows[0][0].ToString()
            };
        }
        /// <summary>
        /// 获取班级列表数据（班级训练营选择）
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassListForOrderChoose(APIRequest<ClassManageRP> pRequest)
        {
            var condition = pRequest.Parameters.Condition;//搜索条件
            var beginDate = pRequest.Parameters.BeginDate;
            var endDate = pRequest.Parameters.EndDate;
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;
            var courseType = pRequest.Parameters.CourseType;
            var classType = pRequest.Parameters.ClassType;
            var openStatus = pRequest.Parameters.OpenStatus;
            var studentID = pRequest.Parameters.StudentID;
            var where = "";
            // Unlike the other lists, these clauses use alias a, the search text matches
            // ProductName, class type is a substring match, and the status column is ClassStatus.
            if (!string.IsNullOrEmpty(condition))
            {
                where += " and a.ProductName like '%" + SqlEscape(condition) + "%'";
            }
            if (!string.IsNullOrEmpty(courseType) && courseType != "-1")
            {
                where += " and a.CourseTypeID like '%" + SqlEscape(courseType) + "%'";
            }
            if (!string.IsNullOrEmpty(classType) && classType != "-1")
            {
                where += " and a.ClassTypeID like '%" + SqlEscape(classType) + "%'";
            }
            if (!string.IsNullOrEmpty(openStatus) && openStatus != "-1")
            {
                where += " and a.ClassStatus='" + SqlEscape(openStatus) + "'";
            }
            // Only a lower date bound is applied in this list.
            if (!string.IsNullOrEmpty(beginDate))
            {
                where += " and a.BeginDate >='" + SqlEscape(beginDate) + "'";
            }
            // The student ID goes to the DAO as its own argument instead of into the where
            // fragment, and this call bypasses ClassBLL.
            var dsResult = new ClassDAO(CurrentUserInfo).GetClassListForOrderChoose(minRn, maxRn, studentID, where);
            return new
            {
                dtResult = dsResult.Tables[0],
                totalCount = dsResult.Tables[1].Rows[0][0].ToString()
            };
        }
        /// <summary>
        /// 获取学生班级列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetStudentClassList(APIRequest<ClassManageRP> pRequest)
        {
            var condition = pRequest.Parameters.Condition;//搜索条件
            var beginDate = pRequest.Parameters.BeginDate;
            var endDate = pRequest.Parameters.EndDate;
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;
            var courseType = pRequest.Parameters.CourseType;
            var classType = pRequest.Parameters.ClassType;
            var openStatus = pRequest.Parameters.OpenStatus;
            var studentID = pRequest.Parameters.StudentID;
            var where = "";
            if (!string.IsNullOrEmpty(condition))
            {
                where += " and c.ClassName like '%" + SqlEscape(condition) + "%'";
            }
            if (!string.IsNullOrEmpty(courseType) && courseType != "-1")
            {
                where += " and c.CourseTypeID like '%" + SqlEscape(courseType) + "%'";
            }
            if (!string.IsNullOrEmpty(classType) && classType != "-1")
            {
                where += " and c.ClassTypeID='" + SqlEscape(classType) + "'";
            }
            if (!string.IsNullOrEmpty(openStatus) && openStatus != "-1")
            {
                where += " and c.OpenStatus='" + SqlEscape(openStatus) + "'";
            }
            if (!string.IsNullOrEmpty(beginDate))
            {
                where += " and c.BeginDate>='" + SqlEscape(beginDate) + "'";
                if (!string.IsNullOrEmpty(endDate))
                {
                    where += " and c.BeginDate<DATEADD(DAY,1,'" + SqlEscape(endDate) + "')";
                }
            }
            // Here -1 also turns the student filter off, and the clause compares c.StudentID
            // directly instead of using a subquery.
            if (!string.IsNullOrEmpty(studentID) && studentID != "-1")
            {
                where += " and c.StudentID='" + SqlEscape(studentID) + "'";
            }
            var dsResult = new ClassBLL(CurrentUserInfo).GetStudentClassList(minRn, maxRn, where);
            return new
            {
                dtResult = dsResult.Tables[0],
                totalCount = dsResult.Tables[1].Rows[0][0].ToString()
            };
        }
        /// <summary>
        /// 获取我的班级信息（用于创建正课）
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMyClassInfoForAdd(APIRequest<ClassManageRP> pRequest)
        {
            var condition = pRequest.Parameters.Condition;//搜索条件
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;
            var studentID = pRequest.Parameters.StudentID;
            var where = "";
            // The parentheses keep the OR inside one clause, so a match on either name cannot
            // override the conditions the fragment is appended to.
            if (!string.IsNullOrEmpty(condition))
            {
                where += " and (t.ClassName like '%" + SqlEscape(condition) + "%' or t.TeacherName like '%" + SqlEscape(condition) + "%')";
            }
            // The where fragment precedes studentID in this call, the reverse of
            // GetClassListForOrderChoose.
            var dsResult = new ClassDAO(CurrentUserInfo).GetMyClassInfoForAdd(minRn, maxRn, where, studentID);
            return new
            {
                dtResult = dsResult.Tables[0],
                totalCount = dsResult.Tables[1].Rows[0][0].ToString()
            };
        }
        #endregion
        #region 套餐管理
        /// <summary>
        /// 获取套餐列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetPackageList(APIRequest<ClassManageRP> pRequest)
        {
            var condition = pRequest.Parameters.Condition;//搜索条件
            var beginDate = pRequest.Parameters.BeginDate;
            var endDate = pRequest.Parameters.EndDate;
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;
            var courseType = pRequest.Parameters.CourseType;
            var classType = pRequest.Parameters.ClassType;
            var openStatus = pRequest.Parameters.OpenStatus;
            // Same filters and clauses as GetClassListForChoose without the student filter, sent
            // to ClassDAO.GetPackageList.
            var where = "";
            if (!string.IsNullOrEmpty(condition))
            {
                where += " and c.ClassName like '%" + SqlEscape(condition) + "%'";
            }
            if (!string.IsNullOrEmpty(courseType) && courseType != "-1")
            {
                where += " and c.CourseTypeID like '%" + SqlEscape(courseType) + "%'";
            }
            if (!string.IsNullOrEmpty(classType) && classType != "-1")
            {
                where += " and c.ClassTypeID='" + SqlEscape(classType) + "'";
            }
            if (!string.IsNullOrEmpty(openStatus) && openStatus != "-1")
            {
                where += " and c.OpenStatus='" + SqlEscape(openStatus) + "'";
            }
            if (!string.IsNullOrEmpty(beginDate))
            {
                where += " and c.BeginDate>='" + SqlEscape(beginDate) + "'";
                if (!string.IsNullOrEmpty(endDate))
                {
                    where += " and c.BeginDate<DATEADD(DAY,1,'" + SqlEscape(endDate) + "')";
                }
            }
            var dsResult = new ClassDAO(CurrentUserInfo).GetPackageList(minRn, maxRn, where);

            return new
            {
                dtResult = dsResult.Tables[0],
                totalCount = dsResult.Tables[1].Rows[0][0].ToString()
            };
        }
        /// <summary>
        /// 根据套餐编号获取套餐详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetPackageByProductID(APIRequest<ClassManageRP> pRequest)
        {
            var productID = pRequest.Parameters.ProductID;
            var studentID = pRequest.Parameters.StudentID;
            // Each returned row carries one class of the package together with the package's own
            // fields.
            var dt = new ClassDAO(CurrentUserInfo).GetPackageByProductID(productID).Tables[0];
            var listClassID = new List<string>();
            // Replaced on every row, so it ends up holding the last row's product fields; with no
            // rows it stays a bare object and the class list comes back empty.
            var productEntity = new object();
            foreach (DataRow item in dt.Rows)
            {
                listClassID.Add(item["ClassID"].ToString());
                productEntity = new
                {
                    ProductID = item["ProductID"].ToString(),
                    ProductName = item["ProductName"].ToString(),
                    BeginDate = item["BeginDate"].ToString(),
                    EndDate = item["EndDate"].ToString()
                };
            }
            // Both productID and studentID go on to the detail query; GetClassInfoForCreate passes
            // empty strings for them instead.
            var classData = GetClassDetailInfoByClassID(listClassID, productID, studentID);
            return new
            {
                productEntity = productEntity,
                classData = classData
            };
        }
        /// <summary>
        /// 根据班级编号获取班级详情
        /// </summary>
        /// <param name="listClassID"></param>
        /// <returns></returns>
        public object GetClassDetailInfoByClassID(List<string> ListClassID, string ProductID, string StudentID)
        {
            var lstClass = new List<object>();
            // With no IDs the query is skipped and an empty list is returned.
            if (ListClassID.Count > 0)
            {
                var listClassID = "(";
                foreach (var classID in ListClassID)
                {
                    int parsedClassID;
                    // Only IDs that parse as int enter the list, so blanks from a split string and
                    // non-numeric text are dropped.
                    if (int.TryParse(classID, out parsedClassID))
                        listClassID += parsedClassID + ",";
                }
                // Cuts the trailing comma and closes the list, e.g. ["12","x","7"] builds "(12,7,"
                // which becomes "(12,7)".
                listClassID = listClassID.Substring(0, listClassID.Length - 1) + ")";
                var dss = new ClassDAO(CurrentUserInfo).GetClassDetailInfoByClassID(listClassID, ProductID, StudentID);
                var dt = dss.Tables[0];
                // The second table holds the fees of all requested classes; each fee is matched
                // back to its class by ClassID below.
                var dtFee = dss.Tables[1];
                Fees fee = new Fees();
                foreach (DataRow r in dt.Rows)
                {
                    // These columns are converted directly, so each must be non-null, since
                    // Convert throws on DBNull.
                    decimal ClassPrice = Convert.ToDecimal(r["ClassPrice"]);
                    int ClassNum = Convert.ToInt32(r["ClassNum"]);
                    // A package price or count of 0 falls back to the class's own value, e.g.
                    // ClassPrice 300 with PackClassPrice 0 gives 300, while PackClassNum 8 with
                    // ClassNum 10 stays 8; PackClassNum is held as decimal.
                    decimal PackClassPrice = Convert.ToDecimal(r["PackClassPrice"]) == 0 ? ClassPrice : Convert.ToDecimal(r["PackClassPrice"]);
                    decimal PackClassNum = Convert.ToInt32(r["PackClassNum"]) == 0 ? ClassNum : Convert.ToInt32(r["PackClassNum"]);
                    var classFees = new List<Fees>();

                    // DataTable.Select filter on this class's ID and the textbook fee type; the ID
                    // is written into the expression unquoted.
                    var textbookRows = dtFee.Select(" ClassID=" + r["ClassID"].ToString() + " and FeesType='教材'");
                    if (textbookRows.Length > 0)
                    {
                        foreach (var item in textbookRows)
                        {
                            fee = new Fees();
                            fee.FeeName = item["FeesName"].ToString();
                            fee.FeeMoney = Convert.ToDecimal(item["FeesPrice"]);
                            classFees.Add(fee);
                        }
                    }
                    var classMiscellaneous = new List<Fees>();
                    // Same lookup for miscellaneous fees; a class with no matching rows gets an
                    // empty list, not null.
                    var miscellaneousRows = dtFee.Select(" ClassID=" + r["ClassID"].ToString() + " and FeesType='杂费'");
                    if (miscellaneousRows.Length > 0)
                    {
                        foreach (var item in miscellaneousRows)
                        {
                            fee = new Fees();
                            fee.FeeName = item["FeesName"].ToString();
                            fee.FeeMoney = Convert.ToDecimal(item["FeesPrice"]);
                            classMiscellaneous.Add(fee);
                        }
                    }
                    // One anonymous object per class row, in the first table's order, combining
                    // the row's columns, the price and count fallbacks and both fee lists.
                    lstClass.Add(new
                    {
                        ClassID = r["ClassID"].ToString(),
                        ClassName = r["ClassName"].ToString(),
                        ClassPaName = r["ClassPaName"].ToString(),
                        TeacherName = r["TeacherName"].ToString(),
                        CourseName = r["CourseName"].ToString(),
                        SeriesName = r["SeriesName"].ToString(),
                        ClassTypeName = r["ClassTypeName"].ToString(),
                        ClassDate = r["ClassDate"].ToString(),
                        ClassPrice = ClassPrice,
                        ClassNum = ClassNum,
                        PackClassPrice = PackClassPrice,
                        PackClassNum = PackClassNum,
                        IsAttend = r["IsAttend"].ToString(),
                        IsBegin = r["IsBegin"].ToString(),
                        NamingNum = r["NamingNum"].ToString(),
                        SurplusNum = r["SurplusNum"].ToString(),
                        SurplusAmount = r["SurplusAmount"].ToString(),
                        ClassPeriod = r["ClassPeriod"].ToString(),
                        classFees = classFees,
                        classMiscellaneous = classMiscellaneous
                    });
                }
            }
            return lstClass;
        }
        /// <summary>
        /// 根据班级id集合查询班级信息（用于创建套餐班级）
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassInfoForCreate(APIRequest<ClassManageRP> pRequest)
        {
            var listClassID = pRequest.Parameters.ListClassID;
            // A null or empty ListClassID returns null rather than an empty classData.
            if (!string.IsNullOrEmpty(listClassID))
            {
                var lstClassID = new List<string>();
                // Split keeps empty entries, e.g. "3,,5" yields a blank that the detail method
                // then drops because it does not parse as int.
                foreach (var classID in listClassID.Split(','))
                {
                    lstClassID.Add(classID);
                }
                // The product and student IDs are passed as empty strings.
                var classData = GetClassDetailInfoByClassID(lstClassID,"","");
                return new
                {
                    classData = classData
                };
            }
            return null;
        }
        /// <summary>
        /// 保存套餐信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SavePackage(APIRequest<ClassManageRP> pRequest)
        {
            var productModel = pRequest.Parameters.SaveData;
            string result = "";
            // The using block disposes the connection; the delete and every insert below share
            // this transaction, so none of them is committed unless the whole loop finishes.
            var trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    var classProductDao = new MS06_ClassProductDAO(CurrentUserInfo);
                    var model = new MS06_ClassProductInfo();
                    var dao = new ClassDAO(CurrentUserInfo);
                    var id = "";
                    // Editing an existing package deletes all its rows and rewrites them under the
                    // same ProductID, so classes left out of Children leave the package; a blank
                    // ProductID starts a new package with a fresh GUID.
                    if (!string.IsNullOrEmpty(productModel.ProductID))
                    {
                        dao.DeletePackageByProductID(productModel.ProductID, trans);
                        id = productModel.ProductID;
                    }
                    else
                    {
                        id = Guid.NewGuid().ToString();
                    }
                    // Children must be non-null; each entry becomes one row carrying the shared
                    // package ID, name and dates plus that class's ID, count and price.
                    foreach (var item in productModel.Children)
                    {
                        model = new MS06_ClassProductInfo();
                        // Every row gets its own TID, while the shared ProductID ties the rows of
                        // one package together.
                        model.TID = Guid.NewGuid();
                        model.ProductID = id;
                        model.ProductName = productModel.ProductName;
                        // A blank date leaves the model's date unset; a non-blank string that
                        // Convert.ToDateTime cannot parse throws FormatException.
                        if (!string.IsNullOrEmpty(productModel.BeginDate))
                        {
                            model.BeginDate = Convert.ToDateTime(productModel.BeginDate);
                        }
                        if (!string.IsNullOrEmpty(productModel.EndDate))
                        {
                            model.EndDate = Convert.ToDateTime(productModel.EndDate);
                        }
                        model.ClassID = item.ClassID;
                        model.ClassNum = item.ClassNum;
                        model.ClassPrice = item.ClassPrice;
                        // Marks each written row as a package row.
                        model.IsPackage = 1;
                        classProductDao.Create(model, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Only OperationExpection is caught: the transaction is rolled back while its
                    // connection is still open, then the error is rethrown as APIException with
                    // the same code and message.
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Runs on success and on failure, so the transaction is disposed on every
                    // path.
                    trans.Dispose();
                }
            }
            // An empty string on success; failure is reported only through the thrown exception.
            return result;
        }
        /// <summary>
        /// DeletePackage
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeletePackage(APIRequest<ClassManageRP> pRequest)
        {
            // ProductID is not checked here and reaches DeletePackageByProductID as is.
            var productID = pRequest.Parameters.ProductID;
            string result = "";
            var trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    var classProductDao = new MS06_ClassProductDAO(CurrentUserInfo);
                    var model = new MS06_ClassProductInfo();
                    var dao = new ClassDAO(CurrentUserInfo);
                    // Removes every row of the package inside the transaction; SavePackage uses
                    // the same call to clear a package before rewriting it.
                    dao.DeletePackageByProductID(productID, trans);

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
            // An empty string on success, as in SavePackage.
            return result;
        }
        #endregion
    }
}
