/*
 * Back end for a school micro-site: site settings, teachers, courses and student showcase entries.
 * ProcessRequest routes by the current user's Behavior. Read actions pass a code or ID, an
 * optional LIKE filter and page bounds to MicSchoolDAO and return its tables. Write actions open a
 * transaction, fill one entity object, and Create, UpdateNotNull or Delete it through that
 * entity's DAO. Most writes first map MicCode to a school ID with GetSchoolID and store it in
 * CurrentUserInfo in place, so the user object given to later DAOs carries that school. An empty
 * record ID means create; a present one means update.
 */
#region 命名空间

using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Data;
using System.IO;
using Newtonsoft.Json;

#endregion

namespace DALMERO.ApplicationService.Module.ModuleAPI.WxProgram.MicSchool
{
    public class MicSchoolAH : BaseActionHandler<MicSchoolRP, MicSchoolRD>
    {
        protected override MicSchoolRD ProcessRequest(APIRequest<MicSchoolRP> pRequest)
        {
            object result = null;
            // An unmatched Behavior falls through to default and returns Datas as null.
            switch (this.CurrentUserInfo.Behavior)
            {
                case "GetMicSchoolInfo":
                    result = this.GetMicSchoolInfo(pRequest);
                    break;
                case "GetMicWebList":
                    result = this.GetMicWebList(pRequest);
                    break;
                case "GetMicWebDetail":
                    result = this.GetMicWebDetail(pRequest);
                    break;
                case "GetMicTeacherList":
                    result = this.GetMicTeacherList(pRequest);
                    break;
                case "GetMicTeacherDetail":
                    result = this.GetMicTeacherDetail(pRequest);
                    break;
                case "GetMicCourseList":
                    result = this.GetMicCourseList(pRequest);
                    break;
                case "GetMicCourseDetail":
                    result = this.GetMicCourseDetail(pRequest);
                    break;
                case "GetMicStudentList":
                    result = this.GetMicStudentList(pRequest);
                    break;
                case "GetMicStudentDetail":
                    result = this.GetMicStudentDetail(pRequest);
                    break;
                case "CheckMicCode":
                    result = this.CheckMicCode(pRequest);
                    break;
                case "SaveMicWeb":
                    result = this.SaveMicWeb(pRequest);
                    break;
                case "DeleteMicWeb":
                    result = this.DeleteMicWeb(pRequest);
                    break;
                case "SaveMicTeacher":
                    result = this.SaveMicTeacher(pRequest);
                    break;
                case "ActShowMicTeacher":
                    result = this.ActShowMicTeacher(pRequest);
                    break;
                case "DeleteMicTeacher":
                    result = this.DeleteMicTeacher(pRequest);
                    break;
                case "SaveMicCourse":
                    result = this.SaveMicCourse(pRequest);
                    break;
                case "ActShowMicCourse":
                    result = this.ActShowMicCourse(pRequest);
                    break;
                case "DeleteMicCourse":
                    result = this.DeleteMicCourse(pRequest);
                    break;
                case "SaveMicStudent":
                    result = this.SaveMicStudent(pRequest);
                    break;
                case "DeleteMicStudent":
                    result = this.DeleteMicStudent(pRequest);
                    break;

                default:
                    break;
            }
           
            return new MicSchoolRD
            {
                Datas = result
            };
        }

        /// <summary>
        /// 获取题型样式列表
        /// </summary>
        /// <returns></returns>
        public object GetQuestionModeList(APIRequest<MicSchoolRP> pRequest)
        {
            QuestionBankDAO questionDAO = new QuestionBankDAO(CurrentUserInfo);
            DataSet ds = questionDAO.GetQuestionModeList();
            var modeTypeTable = ds.Tables[0];
            var modeTable = ds.Tables[1];
            var result = new List<object>();
            var modeType = new object();

            var modes = new List<object>();
            var mode = new object();
            foreach (DataRow modeTypeRow in modeTypeTable.Rows)
            {
                modes = new List<object>();
                foreach (DataRow modeRow in modeTable.Select(" ModeType='" + modeTypeRow["ModeType"].ToString() + "'"))
                {
                    mode = new { TID = modeRow["TID"].ToString(), ModeName = modeRow["ModeName"].ToString(), LinkUrl = modeRow["LinkUrl"].ToString() };
                    modes.Add(mode);
                }

                modeType = new { ModeType = modeTypeRow["ModeType"].ToString(), Details = modes };
                result.Add(modeType);
            }
            return result;
        }

        /// <summary>
        /// 微官网--获取相关信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicSchoolInfo(APIRequest<MicSchoolRP> pRequest)
        {
            var MicCode = pRequest.Parameters.MicCode;

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            // The four tables come back as t1 to t4 in the order the DAO returns them.
            DataSet ds = dao.GetMicSchoolInfo(MicCode);

            return new { t1 = ds.Tables[0], t2 = ds.Tables[1], t3 = ds.Tables[2],t4=ds.Tables[3] };
        }

        /// <summary>
        /// 微官网--微官网列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicWebList(APIRequest<MicSchoolRP> pRequest)
        {
            var pageIndex = pRequest.Parameters.PageIndex;
            var pageNum = pRequest.Parameters.PageNum;
            // 1-based page to row bounds: page 2 with 10 per page gives startIndex 10 and endIndex
            // 20.
            var startIndex = (pageIndex - 1) * pageNum;
            var endIndex = pageIndex * pageNum;

            var condition = pRequest.Parameters.Condition;
            string WhereSql = "";
            if (!string.IsNullOrEmpty(condition))
            {
                // Quotes are doubled before the term is placed in a LIKE literal; the term matches
                // the user name or the school name.
                condition = condition.Replace("'", "''");
                WhereSql += " and (t.UserName like '%" + condition + "%' or t.SchoolName like '%" + condition + "%' )";
            }

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            DataSet ds = dao.GetMicWebList(WhereSql,startIndex,endIndex);
            // Table 1 must hold a one-cell row count; an empty table there makes Rows[0] throw.
            return new { data = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString() };
        }

        /// <summary>
        /// 微官网--微官网详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicWebDetail(APIRequest<MicSchoolRP> pRequest)
        {
            var MicCode = pRequest.Parameters.MicCode;

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            DataSet ds = dao.GetMicWebDetail(MicCode);
            var siteTable = ds.Tables[0];
            var clientTable = ds.Tables[1];
            var emptyTable = ds.Tables[2];

            // Falls back through the three tables: the site record if one exists, else the client
            // row, else the third table, which is returned as is even when empty.
            if (siteTable.Rows.Count > 0)
            {
                return siteTable;
            }
            if (clientTable.Rows.Count > 0)
            {
                return clientTable;
            }
            return emptyTable;
        }

        #region 教师
        /// <summary>
        /// 微官网--教师列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicTeacherList(APIRequest<MicSchoolRP> pRequest)
        {
            var pageIndex = pRequest.Parameters.PageIndex;
            var pageNum = pRequest.Parameters.PageNum;
            var startIndex = (pageIndex - 1) * pageNum;
            // Same page-to-bounds mapping as the site list: page 3 of 10 gives 20 and 30.
            var endIndex = pageIndex * pageNum;

            var MicCode = pRequest.Parameters.MicCode;
            var condition = pRequest.Parameters.Condition;
            string WhereSql = "";
            if (!string.IsNullOrEmpty(condition))
            {
                // Quote doubling keeps the term inside its literal; the filter matches teacher
                // real names only, and MicCode is passed separately to scope the list.
                condition = condition.Replace("'", "''");
                WhereSql += " and (t.RealName like '%" + condition + "%')";
            }

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            DataSet ds = dao.GetMicTeacherList(MicCode, WhereSql, startIndex, endIndex);
            // Returns the page rows and the total count, the count read from the one-cell second
            // table.
            return new { data = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString() };
        }

        /// <summary>
        /// 微官网--教师详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicTeacherDetail(APIRequest<MicSchoolRP> pRequest)
        {
            var TeacherID = pRequest.Parameters.TeacherID;

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            // Looks up by TeacherID rather than the micro-site row TID; only the first table is
            // returned.
            DataSet ds = dao.GetMicTeacherDetail(TeacherID);
            return ds.Tables[0];
        }
        #endregion 

        #region 课程
        /// <summary>
        /// 微官网--课程列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicCourseList(APIRequest<MicSchoolRP> pRequest)
        {
            var pageIndex = pRequest.Parameters.PageIndex;
            var pageNum = pRequest.Parameters.PageNum;
            var startIndex = (pageIndex - 1) * pageNum;
            var endIndex = pageIndex * pageNum;
            
            var MicCode = pRequest.Parameters.MicCode;
            var condition = pRequest.Parameters.Condition;
            string WhereSql = "";
            if (!string.IsNullOrEmpty(condition))
            {
                condition = condition.Replace("'", "''");
                // The course filter matches on course name only; an empty condition lists every
                // course for the MicCode.
                WhereSql += " and (t.CourseName like '%" + condition + "%' )";
            }

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            DataSet ds = dao.GetMicCourseList(MicCode, WhereSql, startIndex, endIndex);
            return new { data = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString() };
        }

        /// <summary>
        /// 微官网--课程详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicCourseDetail(APIRequest<MicSchoolRP> pRequest)
        {
            var TID = pRequest.Parameters.TID;

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            // Course detail is fetched by record TID; only the first table is returned.
            DataSet ds = dao.GetMicCourseDetail(TID);
            return ds.Tables[0];
        }
        #endregion

        #region 学生风采
        /// <summary>
        ///  微官网--学生风采列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicStudentList(APIRequest<MicSchoolRP> pRequest)
        {
            var pageIndex = pRequest.Parameters.PageIndex;
            var pageNum = pRequest.Parameters.PageNum;
            var startIndex = (pageIndex - 1) * pageNum;
            var endIndex = pageIndex * pageNum;
            
            var MicCode = pRequest.Parameters.MicCode;
            var condition = pRequest.Parameters.Condition;
            string WhereSql = "";
            if (!string.IsNullOrEmpty(condition))
            {
                condition = condition.Replace("'", "''");
                // The showcase filter matches on StyleTitle only.
                WhereSql += " and (t.StyleTitle like '%" + condition + "%' )";
            }

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            DataSet ds = dao.GetMicStudentList(MicCode, WhereSql, startIndex, endIndex);
            return new { data = ds.Tables[0], count = ds.Tables[1].Rows[0][0].ToString() };
        }

        /// <summary>
        ///  微官网--学生风采详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMicStudentDetail(APIRequest<MicSchoolRP> pRequest)
        {
            var TID = pRequest.Parameters.TID;

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            // Showcase detail by record TID; only the first table is returned.
            DataSet ds = dao.GetMicStudentDetail(TID);
            return ds.Tables[0];
        }
        #endregion

        #region 保存
        /// <summary>
        /// 微官网编码判重
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object CheckMicCode(APIRequest<MicSchoolRP> pRequest)
        {
            var MicID = pRequest.Parameters.MicID;
            var MicCode = pRequest.Parameters.MicCode;

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);
            var dt = dao.CheckMicCode(MicCode).Tables[0];
            // Only a new site, with empty MicID, is checked. Editing an existing site skips the
            // check even when the code already exists.
            if (string.IsNullOrEmpty(MicID))
            {
                if (dt.Rows.Count > 0)
                {
                    // Code 205 is raised as soon as any row with the code is found.
                    throw new APIException(205, "学校代码已经被占用");
                }
            } 
            // An empty string means the code passed the check.
            return "";
        }

        /// <summary>
        /// 保存微官网信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveMicWeb(APIRequest<MicSchoolRP> pRequest)
            {
            var savedata = pRequest.Parameters.SaveData;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    //地区信息字典
                    MicSchoolDAO micdao = new MicSchoolDAO(CurrentUserInfo);
                    // The place dictionary is loaded once and then searched in memory below by
                    // name and level.
                    var cityTable = micdao.GetCityInfo().Tables[0];

                    MS15_MicSchoolWebInfo info = new MS15_MicSchoolWebInfo();
                    MS15_MicSchoolWebDAO dao = new MS15_MicSchoolWebDAO(CurrentUserInfo);

                    // An empty MicID means a new site with a fresh GUID. Otherwise MicID must be a
                    // GUID string, or Guid.Parse throws FormatException, which the
                    // OperationExpection catch does not translate.
                    if (string.IsNullOrEmpty(savedata.MicID))
                    {
                        info.TID = Guid.NewGuid();
                    }
                    else
                    {
                        info.TID = Guid.Parse(savedata.MicID);
                    }
                    TID = info.TID.ToString();

                    info.MicCode = savedata.MicCode;
                    // MicCode is stored as both the site code and the school code.
                    info.SchoolCode = savedata.MicCode;
                    string schoolid = GetSchoolID(savedata.MicCode);
                    // When the code maps to no school, a new GUID becomes the school ID. Either
                    // way CurrentUserInfo carries the chosen ID from here on.
                    if (string.IsNullOrEmpty(schoolid))
                    {
                        info.SchoolID = System.Guid.NewGuid().ToString();
                        ((BasicUserInfo)CurrentUserInfo).SchoolID = info.SchoolID;
                    }
                    else
                    {
                        info.SchoolID = schoolid;
                        ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                    }

                    info.BannerTitle = savedata.BannerTitle;
                    info.BannerSubtitle = savedata.BannerSubtitle;
                    info.SchoolName = savedata.SchoolName;
                    info.LogoUrl = savedata.LogoUrl;
                    info.QrCodeUrl = savedata.QrCodeUrl;
                    info.ContactPerson = savedata.ContactPerson;
                    info.ContactNumber = savedata.ContactNumber;
                    info.ShowContactPerson = savedata.ShowContactPerson;
                    // Names become dictionary IDs, with citySortId 1, 2 and 3 marking province,
                    // city and district. The first match wins; an unknown or empty name leaves the
                    // field unset.
                    if (!string.IsNullOrEmpty(savedata.Province))
                    {
                        //省
                        var cities = cityTable.Select(" cityName='" + savedata.Province + "' and citySortId=1");

                        if (cities.Length > 0)
                        {
                            info.Province = cities[0]["cityId"].ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(savedata.City))
                    {
                        //市
                        var cities = cityTable.Select(" cityName='" + savedata.City + "' and citySortId=2");

                        if (cities.Length > 0)
                        {
                            info.City = cities[0]["cityId"].ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(savedata.District))
                    {
                        //区
                        var cities = cityTable.Select(" cityName='" + savedata.District + "' and citySortId=3");

                        if (cities.Length > 0)
                        {
                            info.District = cities[0]["cityId"].ToString();
                        }
                    }
                    info.DetailAddress = savedata.DetailAddress;
                    info.Pic1 = savedata.Pic1;
                    info.Pic2 = savedata.Pic2;
                    info.Pic3 = savedata.Pic3;
                    info.Pic4 = savedata.Pic4;

                    info.SchoolIntroduce = savedata.SchoolIntroduce;
                    info.TeacherIntroduce = savedata.TeacherIntroduce;
                    info.CourseIntroduce = savedata.CourseIntroduce;
                    info.StudentIntroduce = savedata.StudentIntroduce;
                    info.Feature = savedata.Feature;
                    // A new site also gets a WeChat login record in the same transaction, so both
                    // rows commit or neither does.
                    if (string.IsNullOrEmpty(savedata.MicID))
                    {
                        dao.Create(info, trans);

                        MS10_WeChart_PersonDAO wxPersonDAO = new MS10_WeChart_PersonDAO(CurrentUserInfo);

                        MS10_WeChart_PersonInfo wxPerson = new MS10_WeChart_PersonInfo();
                        wxPerson.TID = Guid.NewGuid();
                        // The login user name is the MicCode, and the account type is fixed to
                        // teacher.
                        wxPerson.UserName = info.MicCode;
                        // The school ID is parsed back to a GUID for the lookup; when no school
                        // row matches, the password stays null.
                        MS02_SchoolInfoInfo school = new MS02_SchoolInfoDAO(CurrentUserInfo).GetByID(Guid.Parse(info.SchoolID));
                        wxPerson.Password = school == null ? null : school.Password;
                        wxPerson.AccType = "teacher";
                        wxPerson.MicCode = info.MicCode;

                        wxPersonDAO.Create(wxPerson, trans);
                    }
                    else
                    {
                        // An existing site is updated through UpdateNotNull with the filled
                        // object; the login record is not touched.
                        dao.UpdateNotNull(info, trans);
                    }
                    trans.Commit();

                }
                catch (OperationExpection opex)
                {
                    // Rolls back only while the connection is open, then rethrows as APIException
                    // with the original code and message.
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // Returns the site TID as a string, whether new or existing.
            return TID;
        }

        /// <summary>
        /// 微官网--删除微官网
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteMicWeb(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveData;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    string schoolid = GetSchoolID(savedata.MicCode);
                    MS15_MicSchoolWebInfo info = new MS15_MicSchoolWebInfo();
                    MS15_MicSchoolWebDAO dao = new MS15_MicSchoolWebDAO(CurrentUserInfo);
                    // Deletion happens only when MicCode maps to a school. Otherwise nothing is
                    // deleted or committed, and the call still returns normally.
                    if (!string.IsNullOrEmpty(schoolid))
                    {
                        ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        // Only TID is set on the entity passed to Delete; MicID must be a GUID
                        // string.
                        info.TID = Guid.Parse(savedata.MicID);
                        dao.Delete(info, trans);

                        trans.Commit();
                    }
                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // TID is never assigned here, so "" is returned in every case.
            return TID;
        }

        /// <summary>
        /// 微官网--保存教师
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveMicTeacher(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveTeacher;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_03_MicWeb_TeacherInfo info = new TS15_03_MicWeb_TeacherInfo();
                    TS15_03_MicWeb_TeacherDAO dao = new TS15_03_MicWeb_TeacherDAO(CurrentUserInfo);
                    
                    // MicID is required; without it, code 205 is thrown before any write.
                    if (!string.IsNullOrEmpty(savedata.MicID))
                    {
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            info.TID = Guid.NewGuid();
                        }
                        else
                        {
                            info.TID = Guid.Parse(savedata.TID);
                        }
                        TID = info.TID.ToString();

                        info.MicID = savedata.MicID;
                        info.MicCode = savedata.MicCode;
                        info.SchoolCode = savedata.MicCode;
                        // Same school resolution as SaveMicWeb, including the fresh GUID when the
                        // code has no school.
                        string schoolid = GetSchoolID(savedata.MicCode);
                        if (string.IsNullOrEmpty(schoolid))
                        {
                            info.SchoolID = System.Guid.NewGuid().ToString();
                            ((BasicUserInfo)CurrentUserInfo).SchoolID = info.SchoolID;
                        }
                        else
                        {
                            info.SchoolID = schoolid;
                            ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        }
                        info.Major = savedata.Major;
                        info.Pic_Url = savedata.Pic_Url;
                        info.RealName = savedata.RealName;
                        info.TeachingCharacteristics = savedata.TeachingCharacteristics;
                        // TeacherID gets a new GUID when the request leaves it empty.
                        if (string.IsNullOrEmpty(savedata.TeacherID))
                        {
                            info.TeacherID = Guid.NewGuid().ToString();
                        }
                        else
                        {
                            info.TeacherID = savedata.TeacherID;
                        }
                        // New teacher rows start shown with IsShow 1; updates do not set IsShow.
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            info.IsShow = 1;
                            dao.Create(info, trans);
                        }
                        else
                        {
                            dao.UpdateNotNull(info, trans);
                        }
                        trans.Commit();
                    }
                    else
                    {
                        throw new APIException(205, "请先创建微官网");
                    }
                   
                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // Returns the teacher row TID, new or existing.
            return TID;
        }
        /// <summary>
        /// 微官网--是否展示
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object ActShowMicTeacher(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveTeacher;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_03_MicWeb_TeacherInfo info = new TS15_03_MicWeb_TeacherInfo();
                    TS15_03_MicWeb_TeacherDAO dao = new TS15_03_MicWeb_TeacherDAO(CurrentUserInfo);

                    if (!string.IsNullOrEmpty(savedata.MicID))
                    {
                        // Without a TID, a new row is built by copying the teacher's fields from
                        // GetMicTeacherDetail(TeacherID). If that teacher is not found, only the
                        // keys and IsShow are filled. With a TID, only the site keys and the show
                        // flag are sent to UpdateNotNull.
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            info.TID = Guid.NewGuid();

                            // The school is resolved only on the create path; updates leave
                            // SchoolID unset.
                            string schoolid = GetSchoolID(savedata.MicCode);
                            if (string.IsNullOrEmpty(schoolid))
                            {
                                info.SchoolID = System.Guid.NewGuid().ToString();
                                ((BasicUserInfo)CurrentUserInfo).SchoolID = info.SchoolID;
                            }
                            else
                            {
                                info.SchoolID = schoolid;
                                ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                            }

                            MicSchoolDAO mdao = new MicSchoolDAO(CurrentUserInfo);
                            DataTable dt = mdao.GetMicTeacherDetail(savedata.TeacherID).Tables[0];
                            if (dt.Rows.Count > 0)
                            {
                                info.TeacherID = dt.Rows[0]["TeacherID"].ToString();
                                info.Major = dt.Rows[0]["Major"].ToString();
                                info.Pic_Url = dt.Rows[0]["Pic_Url"].ToString();
                                info.RealName = dt.Rows[0]["RealName"].ToString();
                                info.TeachingCharacteristics = dt.Rows[0]["TeachingCharacteristics"].ToString();
                            }
                        }
                        else
                        {
                            info.TID = Guid.Parse(savedata.TID);
                        }
                        TID = info.TID.ToString();

                        info.MicID = savedata.MicID;
                        info.MicCode = savedata.MicCode;
                        info.SchoolCode = savedata.MicCode;
                        // An empty IsShow means hidden (0). Otherwise it must be numeric text such
                        // as "1", or Convert.ToInt32 throws FormatException.
                        if (string.IsNullOrEmpty(savedata.IsShow))
                        {
                            info.IsShow = 0;
                        }
                        else
                        {
                            info.IsShow = Convert.ToInt32(savedata.IsShow);
                        }
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            dao.Create(info, trans);
                        }
                        else
                        {
                            dao.UpdateNotNull(info, trans);
                        }
                        trans.Commit();
                    }
                    else
                    {
                        throw new APIException(205, "请先创建微官网");
                    }

                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // Returns the row TID, new or existing.
            return TID;
        }
        /// <summary>
        /// 微官网--删除教师
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteMicTeacher(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveTeacher;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_03_MicWeb_TeacherInfo info = new TS15_03_MicWeb_TeacherInfo();
                    TS15_03_MicWeb_TeacherDAO dao = new TS15_03_MicWeb_TeacherDAO(CurrentUserInfo);

                    string schoolid = GetSchoolID(savedata.MicCode);
                    // Deletion happens only when MicCode maps to a school; otherwise nothing is
                    // deleted and "" is still returned.
                    if (!string.IsNullOrEmpty(schoolid))
                    {
                        ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        // TID must be a GUID string; only TID is set on the entity passed to
                        // Delete.
                        info.TID = Guid.Parse(savedata.TID);
                        dao.Delete(info, trans);

                        trans.Commit();
                    }
                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }

        /// <summary>
        /// 微官网--保存课程
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveMicCourse(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveCourse;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_02_MicWeb_CourseInfo info = new TS15_02_MicWeb_CourseInfo();
                    TS15_02_MicWeb_CourseDAO dao = new TS15_02_MicWeb_CourseDAO(CurrentUserInfo);
                    // MicID is required; without it, code 205 is thrown.
                    if (!string.IsNullOrEmpty(savedata.MicID))
                    {
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            info.TID = Guid.NewGuid();
                        }
                        else
                        {
                            info.TID = Guid.Parse(savedata.TID);
                        }
                        TID = info.TID.ToString();

                        string schoolid = GetSchoolID(savedata.MicCode);
                        if (string.IsNullOrEmpty(schoolid))
                        {
                            info.SchoolID = System.Guid.NewGuid().ToString();
                            ((BasicUserInfo)CurrentUserInfo).SchoolID = info.SchoolID;
                        }
                        else
                        {
                            info.SchoolID = schoolid;
                            ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        }

                        info.MicID = savedata.MicID;
                        info.MicCode = savedata.MicCode;
                        info.SchoolCode = savedata.MicCode;
                        info.CourseName = savedata.CourseName;
                        info.CourseTarget = savedata.CourseTarget;
                        info.CourseRemark = savedata.CourseRemark;
                        info.CoursePicture = savedata.CoursePicture;
                        info.CourseStatus = savedata.CourseStatus;
                        info.VideoUrl = savedata.VideoUrl;
                        info.VideoTitle = savedata.VideoTitle;
                        info.VideoFrontImgUrl = savedata.VideoFrontImgUrl;
                        info.IsLink = savedata.IsLink;
                        info.LinkUrl = savedata.LinkUrl;

                        // The stored video name is the last path segment with everything from its
                        // last dash up to the extension removed. A URL ending in intro-1234.mp4
                        // gives intro.mp4, and a name with no dash is kept whole. The extension is
                        // the text after the last dot, so clip-9, with no dot, becomes
                        // clip.clip-9.
                        if (!string.IsNullOrEmpty(info.VideoUrl))
                        {
                            //视频的文件名
                            var urlParts = info.VideoUrl.Split('/');
                            var fileName = urlParts[urlParts.Length - 1];
                            var nameParts = fileName.Split('.');
                            var extension = nameParts[nameParts.Length-1];

                            //去掉时间戳
                            var dashIndex = fileName.LastIndexOf('-');
                            var videoName = "";
                            if (dashIndex >= 0)
                            {
                                videoName = fileName.Substring(0, dashIndex)+ "." + extension;
                            }
                            else
                            {
                                videoName = fileName;
                            }

                            info.VideoName = videoName;
                        }
                        // An empty TID creates the course, otherwise it is updated; in both cases
                        // VideoName is taken from VideoUrl as above.
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            
                            dao.Create(info, trans);
                        }
                        else
                        {
                            dao.UpdateNotNull(info, trans);
                        }
                        trans.Commit();
                    }
                    else
                    {
                        throw new APIException(205, "请先创建微官网");
                    }

                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // Returns the course row TID, new or existing.
            return TID;
        }

        /// <summary>
        /// 微官网--课程改变状态
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object ActShowMicCourse(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveCourse;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_02_MicWeb_CourseInfo info = new TS15_02_MicWeb_CourseInfo();
                    TS15_02_MicWeb_CourseDAO dao = new TS15_02_MicWeb_CourseDAO(CurrentUserInfo);

                    // Only TID and CourseStatus are set, so only the status changes; no MicID or
                    // school check is made. An empty or malformed TID makes Guid.Parse throw
                    // FormatException.
                    info.TID = Guid.Parse(savedata.TID);
                    info.CourseStatus = savedata.CourseStatus;
                    dao.UpdateNotNull(info, trans);

                    trans.Commit();
                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // TID is never assigned, so "" is returned.
            return TID;
        }

        /// <summary>
        /// 微官网--删除课程
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteMicCourse(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveCourse;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_02_MicWeb_CourseInfo info = new TS15_02_MicWeb_CourseInfo();
                    TS15_02_MicWeb_CourseDAO dao = new TS15_02_MicWeb_CourseDAO(CurrentUserInfo);

                    string schoolid = GetSchoolID(savedata.MicCode);
                    // Deletion happens only when MicCode maps to a school; otherwise nothing is
                    // deleted and the call returns normally.
                    if (!string.IsNullOrEmpty(schoolid))
                    {
                        ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        info.TID = Guid.Parse(savedata.TID);
                        dao.Delete(info, trans);

                        trans.Commit();
                    }
                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // Returns "" in every case.
            return TID;
        }

        /// <summary>
        /// 微官网--保存学生风采
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveMicStudent(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveStudent;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_01_MicWeb_StudentInfo info = new TS15_01_MicWeb_StudentInfo();
                    TS15_01_MicWeb_StudentDAO dao = new TS15_01_MicWeb_StudentDAO(CurrentUserInfo);

                    // MicID is required; without it, code 205 is thrown.
                    if (!string.IsNullOrEmpty(savedata.MicID))
                    {
                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            info.TID = Guid.NewGuid();
                        }
                        else
                        {
                            info.TID = Guid.Parse(savedata.TID);
                        }
                        TID = info.TID.ToString();

                        // Same school resolution as the other saves: the existing ID, or a fresh
                        // GUID when the code has none.
                        string schoolid = GetSchoolID(savedata.MicCode);
                        if (string.IsNullOrEmpty(schoolid))
                        {
                            info.SchoolID = System.Guid.NewGuid().ToString();
                            ((BasicUserInfo)CurrentUserInfo).SchoolID = info.SchoolID;
                        }
                        else
                        {
                            info.SchoolID = schoolid;
                            ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        }

                        info.MicID = savedata.MicID;
                        info.MicCode = savedata.MicCode;
                        info.SchoolCode = savedata.MicCode;
                        // The showcase holds only a title and a photo besides its keys.
                        info.StyleTitle = savedata.StyleTitle;
                        info.StylePhoto = savedata.StylePhoto;

                        if (string.IsNullOrEmpty(savedata.TID))
                        {
                            dao.Create(info, trans);
                        }
                        else
                        {
                            dao.UpdateNotNull(info, trans);
                        }
                        trans.Commit();
                    }
                    else
                    {
                        throw new APIException(205, "请先创建微官网");
                    }

                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            // Returns the showcase row TID, new or existing.
            return TID;
        }

        /// <summary>
        /// 微官网--删除学生风采
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteMicStudent(APIRequest<MicSchoolRP> pRequest)
        {
            var savedata = pRequest.Parameters.SaveStudent;
            var TID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS15_01_MicWeb_StudentInfo info = new TS15_01_MicWeb_StudentInfo();
                    TS15_01_MicWeb_StudentDAO dao = new TS15_01_MicWeb_StudentDAO(CurrentUserInfo);

                    string schoolid = GetSchoolID(savedata.MicCode);
                    // Deletion happens only when MicCode maps to a school; the returned TID stays
                    // "".
                    if (!string.IsNullOrEmpty(schoolid))
                    {
                        ((BasicUserInfo)CurrentUserInfo).SchoolID = schoolid;
                        info.TID = Guid.Parse(savedata.TID);
                        dao.Delete(info, trans);

                        trans.Commit();
                    }
                }
                catch (OperationExpection opex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(opex.ErrorCode, opex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return TID;
        }
        #endregion

        /// <summary>
        /// 根据学校代码获取学校ID
        /// </summary>
        /// <param name="MicCode"></param>
        /// <returns></returns>
        public string GetSchoolID(string MicCode)
        {
            // Returns the first column of the first row, or "" when the code matches no school;
            // callers treat "" as no school found.
            string SchoolID = "";

            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);

            DataTable dt = dao.GetSchoolIDByMicCode(MicCode).Tables[0];
            if (dt.Rows.Count > 0)
            {
                SchoolID = dt.Rows[0][0].ToString();
            }
            return SchoolID;
        }
    
    }

}
