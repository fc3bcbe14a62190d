/*
 * Serves the student-service log API: ProcessRequest picks a handler by the caller's Behavior
 * string and wraps its result in StudentServerRD.Datas. Read handlers build SQL filter fragments
 * and pass them to StudentInfoDAO, narrowing them to the caller's own PersonID unless UserInfoDAO
 * reports a principal. Write handlers open a transaction from TransactionHelper, check ownership
 * with IsOwnLog, change one row through a table DAO, and commit. IsOwnLog is the shared gate for
 * every detail, save and delete request that names a log, image or file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMERO.ApplicationService.Base;
using DALMERO.DAL;
using DALMERO.DAL.Module;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using System.Data;
using DALMERO.BLL.Common;
using DALMERO.ApplicationService.Module.ModuleAPI.Class.StudentServer;
using DALMERO.Utility;
namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.StudentServer
{
    public class StudentServerAH : BaseActionHandler<StudentServerRP, StudentServerRD>
    {   
        /// <summary>
        /// Dispatches on CurrentUserInfo.Behavior, not on the request body. An unmatched Behavior
        /// hits no case, so Datas stays null and the caller gets a response with null Datas instead
        /// of an error.
        /// </summary>
        protected override StudentServerRD ProcessRequest(APIRequest<StudentServerRP> pRequest)
        {
            object Datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                #region 针学生服务
                case "GetServerPersonList"://获取管理人列表
                    Datas = GetServerPersonList(pRequest);
                    break;
                case "GetServerLog"://学生服务里德日志列表
                    Datas = GetServerLog(pRequest);
                    break;
                case "GetServerLogDetail"://日志详情
                    Datas = GetServerLogDetail(pRequest);
                    break;
                case "GetClassPaList"://全部班级
                    Datas = GetClassPaList(pRequest);
                    break;
                case "SaveServerLog"://保存日志
                    Datas = SaveServerLog(pRequest);
                    break;
                case "DeleteServerLogInfo"://删除日志
                    Datas = DeleteServerLogInfo(pRequest);
                    break;
                case "DeleteLogImg":////删除日志图片
                    Datas = DeleteLogImg(pRequest);
                    break;
                case "DeleteLogFile":////删除日志附件
                    Datas = DeleteLogFile(pRequest);
                    break;
                #endregion
            }
            

            return new StudentServerRD()
            {
                Datas = Datas
            };
        }
        #region 针对学生服务操作
        /// <summary>
        /// 获取管理人列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetServerPersonList(APIRequest<StudentServerRP> pRequest)
        {
            string studentID = pRequest.Parameters.StudentID;
            string strWhere = "";
            // Non-principals see only rows whose t.PersonID is their own, while a principal passes
            // an empty filter. The fragment begins with " and", so it has to follow an existing
            // condition.
            if (!new UserInfoDAO(CurrentUserInfo).CheckIsPrincipal())
            {
                strWhere += " and t.PersonID ='" + CurrentUserInfo.PersonID + "'";
            }
            return new StudentInfoDAO(CurrentUserInfo).GetServerPersonList(studentID, strWhere).Tables[0];
        }
        /// <summary>
        /// 获取全部班级
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassPaList(APIRequest<StudentServerRP> pRequest)
        {
            string strWhere = "";
            if (!new UserInfoDAO(CurrentUserInfo).CheckIsPrincipal())
            {
                // Applies the same principal rule as GetServerPersonList, keyed here on
                // p.ContactPersonId, so a non-principal lists only classes they are the contact
                // person for.
                strWhere += " and p.ContactPersonId = '" + CurrentUserInfo.PersonID + "' ";
            }
            return new StudentInfoDAO(CurrentUserInfo).GetClassPaList(strWhere).Tables[0];
        }
        /// <summary>
        /// 获取日志列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetServerLog(APIRequest<StudentServerRP> pRequest)
        {
            string studentID = pRequest.Parameters.StudentID;
            string ManagePersonID = pRequest.Parameters.ManagePersonID;
            int? IsImportant = pRequest.Parameters.IsImportant;
            int curpage = pRequest.Parameters.PageIndex;
            int perpage = pRequest.Parameters.PageNum;
            int Min = 0;
            int Max = 10;
            #region 设置页面开始行数，结束行数
            // Converts a 1-based page into a row window. PageIndex 3 with PageNum 10 gives Min 20
            // and Max 30. Nothing checks the range, so PageIndex 0 gives Min -10.
            Min = (curpage - 1) * perpage;
            Max = curpage * perpage;
            #endregion
            string strWhere = "";
            // An empty value and "-1" both mean no manager filter. Any other ID filters on
            // a.LastUpdatePersonID, with single quotes doubled inside the SQL literal.
            if (!string.IsNullOrEmpty(ManagePersonID))
            {
                if (ManagePersonID != "-1") strWhere += " and a.LastUpdatePersonID='" + ManagePersonID.Replace("'", "''") + "'";
            }
            // Both null and 0 mean every importance level. Any other value is appended as a
            // number, so 1 gives " and a.IsImportant=1".
            if (IsImportant != null)
            {
                if (IsImportant != 0)
                    strWhere += " and a.IsImportant=" + IsImportant + "";
            }
            // This filter is on a.PersonID, the log's author, and is separate from the manager
            // filter on a.LastUpdatePersonID, so both can apply at once.
            if (!new UserInfoDAO(CurrentUserInfo).CheckIsPrincipal())
            {
                strWhere += " and a.PersonID ='" + CurrentUserInfo.PersonID + "'";
            }
            // The DataSet is read by position: table 0 is the page of logs, 1 their images, 2
            // their attachments, and 3 a single cell holding the total count.
            DataSet ds = new StudentInfoDAO(CurrentUserInfo).GetServerLog(studentID, strWhere,Min, Max);
            DataTable dtInfo = ds.Tables[0];
            DataTable dtImg = ds.Tables[1];
            DataTable dtFile = ds.Tables[2];
            var logList = new List<object>();
            var ImgUrl = new List<object>();
            var FileUrl = new List<object>();
            if (dtInfo.Rows.Count > 0)
            {
                foreach (DataRow row in dtInfo.Rows)
                {
                    object entry = null;
                    // Fresh lists are made for each log row so that each entry owns its images and
                    // files. Reusing the outer lists would make every entry share one growing
                    // collection.
                    ImgUrl = new List<object>();
                    FileUrl = new List<object>();
                    // DataTable.Select filters the already-loaded image and file tables by this
                    // log's TID in memory, without another database call.
                    DataRow[] Img = dtImg.Select(string.Format(" LogID='{0}'", row["TID"].ToString()));
                    DataRow[] File = dtFile.Select(string.Format(" LogID='{0}'", row["TID"].ToString()));
                    foreach (DataRow Imgrow in Img)
                    {
                        ImgUrl.Add(new
                        {
                            TID = Imgrow["TID"].ToString(),
                            ImgUrl = Imgrow["ImgUrl"].ToString()
                        });
                    }
                    foreach (DataRow Filerow in File)
                    {
                        // The display name is the last backslash-separated segment, so
                        // upload\2\report.pdf gives report.pdf, and a path with no backslash
                        // yields the whole string.
                        string[] splits = Filerow["FilesUrl"].ToString().Split('\\');
                        FileUrl.Add(new
                        {
                            TID = Filerow["TID"].ToString(),
                            FilesUrl = Filerow["FilesUrl"].ToString(),
                            FilesName = splits[splits.Length - 1]
                        });
                    }
                    // Every field goes through ToString, so a DBNull column becomes an empty
                    // string and dates use the current culture's format.
                    entry = new
                    {
                        TID = row["TID"].ToString(),
                        Title = row["Title"].ToString(),
                        Content = row["Content"].ToString(),
                        IsImportant = row["IsImportant"].ToString(),
                        TitleDate = row["TitleDate"].ToString(),
                        LastUpdateDateTime = row["LastUpdateDateTime"].ToString(),
                        PersonID = row["PersonID"].ToString(),
                        PersonName= row["PersonName"].ToString(),
                        ImgUrl = ImgUrl,
                        FileUrl= FileUrl
                    };
                    logList.Add(entry);
                }
            }

            // TotalCount counts all pages and is returned as a string. Table 3 is read even when
            // the page is empty, so it must hold at least one row, or Rows[0] throws.
            return new
            {
                Data = logList,
                TotalCount = ds.Tables[3].Rows[0][0].ToString()
            };
        }
        /// <summary>
        /// 日志详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetServerLogDetail(APIRequest<StudentServerRP> pRequest)
        {
            string LogID = pRequest.Parameters.LogID;//日志ID
            // A log that fails IsOwnLog, including an unparsable or unknown LogID, returns an
            // empty list rather than an error, so a forbidden log looks the same as a missing one.
            if (!IsOwnLog(LogID))
            {
                return new List<object>();
            }
            DataSet ds = new StudentInfoDAO(CurrentUserInfo).GetServerLogDetail(LogID);
            DataTable dtInfo = ds.Tables[0];
            DataTable dtImg = ds.Tables[1];
            DataTable dtFile = ds.Tables[2];
            var ImgUrl = new List<object>();
            var FileUrl = new List<object>();
            var AllList = new List<object>();
            if (dtInfo.Rows.Count > 0)
            {
                object entry = null;
                foreach (DataRow row in dtInfo.Rows)
                {
                    entry = null;
                    ImgUrl = new List<object>();
                    FileUrl = new List<object>();
                    DataRow[] Img = dtImg.Select(string.Format(" LogID='{0}'", row["TID"].ToString()));
                    DataRow[] File = dtFile.Select(string.Format(" LogID='{0}'", row["TID"].ToString()));
                    foreach (DataRow Imgrow in Img)
                    {
                        ImgUrl.Add(new
                        {
                            TID = Imgrow["TID"].ToString(),
                            ImgUrl = Imgrow["ImgUrl"].ToString()
                        });
                    }
                    foreach (DataRow Filerow in File)
                    {
                        string[] arrStr = Filerow["FilesUrl"].ToString().Split('\\');
                        FileUrl.Add(new
                        {
                            TID = Filerow["TID"].ToString(),
                            FilesUrl = Filerow["FilesUrl"].ToString(),
                            FilesName = arrStr[arrStr.Length - 1]
                        });
                    }
                    // Unlike the list entry in GetServerLog, this entry has no date or author
                    // fields.
                    entry = new
                    {
                        TID = row["TID"].ToString(),
                        Title = row["Title"].ToString(),
                        Content = row["Content"].ToString(),
                        IsImportant = row["IsImportant"].ToString(),
                        ImgUrl = ImgUrl,
                        FileUrl = FileUrl
                    };
                    AllList.Add(entry);
                }
            }
            return AllList;
        }
        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveServerLog(APIRequest<StudentServerRP> pRequest)
        {
            // SaveData is read before the try block with no null check, so a request without it
            // throws NullReferenceException before any transaction handling.
            SaveData saveData = pRequest.Parameters.SaveData;
            string TID = "";
            // The connection belongs to the transaction, so the using block disposes it after
            // Commit or after an error.
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS51_StudentServerLogDAO dao = new MS51_StudentServerLogDAO(CurrentUserInfo);
                    MS51_StudentServerLogInfo logInfo = new MS51_StudentServerLogInfo();
                    // A non-empty TID means update, and IsOwnLog must pass before the row is
                    // loaded. Because IsOwnLog already parsed this ID and found the log,
                    // Guid.Parse and GetByID here see a valid, existing row. An empty TID means
                    // insert with a fresh Guid.
                    if (!string.IsNullOrEmpty(saveData.TID))
                    {
                        if (!IsOwnLog(saveData.TID)) throw new APIException(Const.ERROR_CODES.INVALID_REQUEST_PARAMETER, "只能操作自己的日志");
                        logInfo = dao.GetByID(Guid.Parse(saveData.TID));
                    }
                    else
                    {
                        logInfo.TID = Guid.NewGuid();
                    }
                    logInfo.Title = saveData.Title;
                    logInfo.Content = saveData.Content;
                    // Null becomes 0, and otherwise the string is converted, so "1" gives 1. A
                    // non-numeric value makes Convert.ToInt32 throw FormatException, which the
                    // OperationExpection handler does not catch.
                    logInfo.IsImportant = saveData.IsImportant == null ? 0 : Convert.ToInt32(saveData.IsImportant);
                    logInfo.StudentID = saveData.StudentID;
                    // PersonID is set to the caller even on an update, where it replaces the
                    // author that GetByID loaded.
                    logInfo.PersonID = CurrentUserInfo.PersonID;
                    // The same TID test picks UpdateNotNull or Create. Both are given trans, so
                    // the Commit below covers them.
                    if (!string.IsNullOrEmpty(saveData.TID))
                    {
                        dao.UpdateNotNull(logInfo, trans);
                    }
                    else
                    {
                        dao.Create(logInfo, trans);
                    }
                    // The new ID is captured before Commit and returned, so an insert reports the
                    // Guid it created.
                    TID = logInfo.TID.ToString();

                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();//事务回滚
                        trans.Dispose(); //释放事务对象
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();   //释放事务对象
                }
            }
            return TID;
        }
        /// <summary>
        /// 删除日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteServerLogInfo(APIRequest<StudentServerRP> pRequest)
        {
            string LogID = pRequest.Parameters.LogID;
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS51_StudentServerLogDAO dao = new MS51_StudentServerLogDAO(CurrentUserInfo);
                    MS51_StudentServerLogInfo logInfo = new MS51_StudentServerLogInfo();
                    // An empty LogID deletes nothing but still commits and returns an empty
                    // response. IsOwnLog runs before Guid.Parse, so a malformed LogID ends in the
                    // ownership APIException, not a FormatException.
                    if (!string.IsNullOrEmpty(LogID))
                    {
                        if (!IsOwnLog(LogID)) throw new APIException(Const.ERROR_CODES.INVALID_REQUEST_PARAMETER, "只能操作自己的日志");
                        logInfo = dao.GetByID(Guid.Parse(LogID));
                        // Only the log row is deleted here. This method does not touch the log's
                        // image or attachment rows.
                        dao.Delete(logInfo, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();//事务回滚
                        trans.Dispose(); //释放事务对象
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();   //释放事务对象
                }
            }
            return new EmptyResponseData();
        }
        /// <summary>
        /// 删除日志图片
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteLogImg(APIRequest<StudentServerRP> pRequest)
        {
            string ImgID = pRequest.Parameters.ImgID;
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS51_01_StudentServerLog_ImgDAO dao = new TS51_01_StudentServerLog_ImgDAO(CurrentUserInfo);
                    TS51_01_StudentServerLog_ImgInfo imgInfo = new TS51_01_StudentServerLog_ImgInfo();
                    // The image row is loaded first because ownership is checked through its
                    // parent LogID. For an unknown ImgID, imgInfo?.LogID is null and IsOwnLog
                    // returns false. A malformed ImgID, unlike LogID, reaches Guid.Parse unchecked
                    // and throws FormatException.
                    if (!string.IsNullOrEmpty(ImgID))
                    {
                        imgInfo = dao.GetByID(Guid.Parse(ImgID));
                        if (!IsOwnLog(imgInfo?.LogID)) throw new APIException(Const.ERROR_CODES.INVALID_REQUEST_PARAMETER, "只能操作自己的日志");
                        dao.Delete(imgInfo, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();//事务回滚
                        trans.Dispose(); //释放事务对象
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();   //释放事务对象
                }
            }
            return new EmptyResponseData();
        }
        /// <summary>
        /// 删除日志附件
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteLogFile(APIRequest<StudentServerRP> pRequest)
        {
            string FileID = pRequest.Parameters.FileID;
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS51_02_StudentServerLog_FilesDAO dao = new TS51_02_StudentServerLog_FilesDAO(CurrentUserInfo);
                    TS51_02_StudentServerLog_FilesInfo fileInfo = new TS51_02_StudentServerLog_FilesInfo();
                    if (!string.IsNullOrEmpty(FileID))
                    {
                        // Uses the same order as DeleteLogImg: load the attachment, check its
                        // parent log's ownership, then delete.
                        fileInfo = dao.GetByID(Guid.Parse(FileID));
                        if (!IsOwnLog(fileInfo?.LogID)) throw new APIException(Const.ERROR_CODES.INVALID_REQUEST_PARAMETER, "只能操作自己的日志");
                        dao.Delete(fileInfo, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();//事务回滚
                        trans.Dispose(); //释放事务对象
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();   //释放事务对象
                }
            }
            return new EmptyResponseData();
        }
        /// <summary>
        /// 日志是否当前用户可查看、修改：与日志列表相同，为本校的日志，非校长只限自己记录的日志
        /// </summary>
        /// <param name="pLogID">日志ID</param>
        /// <returns></returns>
        private bool IsOwnLog(string pLogID)
        {
            Guid logID;
            // TryParse turns a null or malformed ID into a null log instead of an exception, so
            // the method returns false.
            MS51_StudentServerLogInfo log = Guid.TryParse(pLogID, out logID) ? new MS51_StudentServerLogDAO(CurrentUserInfo).GetByID(logID) : null;
            // Requires the log's SchoolID to match the caller's, ignoring case, and then either
            // the caller wrote the log or is a principal. A principal from another school still
            // gets false.
            return log != null && string.Equals(log.SchoolID, CurrentUserInfo.SchoolID, StringComparison.OrdinalIgnoreCase)
                && (string.Equals(log.PersonID, CurrentUserInfo.PersonID, StringComparison.OrdinalIgnoreCase) || new UserInfoDAO(CurrentUserInfo).CheckIsPrincipal());
        }
        #endregion
    }
}
