/*
 * Serves the statistics and reminder API for Pa server tables. ProcessRequest selects an action
 * from the current user's Behavior and wraps its return value in PaServerTableRD.Datas. The
 * statistics actions forward dates or page bounds to TeacherDAO and return its first table; the
 * paged ones also return a total count taken from the second table. AddRemind and DeleteRemind
 * switch one of three reminder flags (continue, add or naming) on or off for a comma-separated
 * list of IDs. Each runs inside its own transaction and commits only after all its writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.PaServerTable
{
    public class PaServerTableAH : BaseActionHandler<PaServerTableRP, PaServerTableRD>
    {
        /// <summary>
        /// 执行调用方法
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        protected override PaServerTableRD ProcessRequest(APIRequest<PaServerTableRP> pRequest)
        {

            // Stays null for a Behavior no case matches, which then yields Datas = null.
            object datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetClassByPa": datas = GetClassByPa(pRequest); break;//获取Pa分配班级老师的汇总情况（用于统计表格头部展示）
                case "GetSchoolAchieve": datas = GetSchoolAchieve(pRequest); break;//获取学部业绩统计
                case "GetContinueInfo": datas = GetContinueInfo(pRequest); break;//续费数据统计
                case "GetAddInfo": datas = GetAddInfo(pRequest); break;//增报数据统计
                case "GetIntroduceInfo": datas = GetIntroduceInfo(pRequest); break;//介绍数据统计
                case "GetNamingInfo": datas = GetNamingInfo(pRequest); break;//起名数据统计
                case "GetHeadCount": datas = GetHeadCount(pRequest); break;//Pa Server 人数数据统计
                case "AddRemind": datas = AddRemind(pRequest); break;//添加续费、增报待分配的提醒
                case "DeleteRemind": datas = DeleteRemind(pRequest); break;//删除续费、增报待分配的提醒
            }
            return new PaServerTableRD()
            {
                Datas = datas
            };
        }
        /// <summary>
        /// 获取Pa分配班级老师的汇总情况（用于统计表格头部展示）二期新表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetClassByPa(APIRequest<PaServerTableRP> pRequest)
        {
            // No request parameters are read; the first table of TeacherDAO's result goes back as
            // is.
            return new TeacherDAO(CurrentUserInfo).GetClassByPa().Tables[0];
        }
        /// <summary>
        /// 获取学部业绩统计
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetSchoolAchieve(APIRequest<PaServerTableRP> pRequest)
        {
            // The dates are passed on as the raw request strings, with no parsing here.
            var beginDate = pRequest.Parameters.BeginDate;
            var endDate = pRequest.Parameters.EndDate;

            return new TeacherDAO(CurrentUserInfo).GetSchoolAchieve(beginDate, endDate).Tables[0];
        }
        /// <summary>
        /// 获取续费分配相关信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetContinueInfo(APIRequest<PaServerTableRP> pRequest)
        {
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            // Row bounds for the page, e.g. PageIndex 2 with PageNum 50 give minRn 50 and maxRn
            // 100.
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;

            var dsResult = new TeacherDAO(CurrentUserInfo).GetContinueInfo(minRn, maxRn);

            // Page rows come from Tables[0]; the total count, as a string, comes from the first
            // cell of Tables[1].
            return new { dtResult = dsResult.Tables[0], totalCount = dsResult.Tables[1].Rows[0][0].ToString() };
        }
        /// <summary>
        /// 获取增报分配相关信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetAddInfo(APIRequest<PaServerTableRP> pRequest)
        {
            // Paging and result shape match GetContinueInfo; only the DAO method differs.
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;

            var dsResult = new TeacherDAO(CurrentUserInfo).GetAddInfo(minRn, maxRn);

            return new { dtResult = dsResult.Tables[0], totalCount = dsResult.Tables[1].Rows[0][0].ToString() };
        }
        /// <summary>
        /// 获取介绍分配相关信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetIntroduceInfo(APIRequest<PaServerTableRP> pRequest)
        {
            // Same paging and result shape as GetContinueInfo.
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;

            var dsResult = new TeacherDAO(CurrentUserInfo).GetIntroduceInfo(minRn, maxRn);

            return new { dtResult = dsResult.Tables[0], totalCount = dsResult.Tables[1].Rows[0][0].ToString() };
        }
        /// <summary>
        /// 获取起名分配相关信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetNamingInfo(APIRequest<PaServerTableRP> pRequest)
        {
            // Same paging and result shape as GetContinueInfo.
            var pageIndex = pRequest.Parameters.PageIndex;  //分页数
            var pageNum = pRequest.Parameters.PageNum;
            int minRn = (pageIndex - 1) * pageNum;
            int maxRn = pageIndex * pageNum;

            var dsResult = new TeacherDAO(CurrentUserInfo).GetNamingInfo(minRn, maxRn);

            return new { dtResult = dsResult.Tables[0], totalCount = dsResult.Tables[1].Rows[0][0].ToString() };
        }
        /// <summary>
        /// 获取Client服务人数相关信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetHeadCount(APIRequest<PaServerTableRP> pRequest)
        {
            // Unpaged: the whole first table is returned.
            return new TeacherDAO(CurrentUserInfo).GetHeadCount().Tables[0];
        }
        /// <summary>
        /// 添加续费、增报待分配的提醒
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object AddRemind(APIRequest<PaServerTableRP> pRequest)
        {
            // SaveData must be non-null; its TID field holds comma-separated IDs that are matched
            // against RelationID below.
            RemindData remindData = pRequest.Parameters.SaveData;
            var trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    var tID = remindData.TID;
                    var tids = new List<string>();
                    // With an empty RemindType nothing is written, but the transaction is still
                    // committed and null is returned.
                    if (!string.IsNullOrEmpty(remindData.RemindType))
                    {
                        // Split keeps empty entries, so "a,,b" yields three IDs including a blank
                        // one.
                        foreach (string ID in tID.Split(','))
                        {
                            tids.Add(ID);
                        }


                        var dao = new MS52_PersonServer_StudentDAO(CurrentUserInfo);
                        // A single query loads the existing records for all IDs, so the loop below
                        // needs no further reads.
                        MS52_PersonServer_StudentInfo[] arrInfo = dao.QueryByListRID(tids);
                        var info = new MS52_PersonServer_StudentInfo();
                        var insertList = new List<MS52_PersonServer_StudentInfo>();
                        var updateList = new List<MS52_PersonServer_StudentInfo>();

                        foreach (var rid in tids)
                        {
                            // If several records share this RelationID, only the first one is
                            // updated.
                            var existing = arrInfo.Where(a => a.RelationID == rid).ToList();
                            info = new MS52_PersonServer_StudentInfo();
                            if (existing.Count > 0)
                            {
                                info = existing[0];
                                // An existing record gets only the requested flag set to 1 and
                                // keeps its other flags; with an unrecognised type the record is
                                // unchanged but still queued for update.
                                if (remindData.RemindType == "continue")
                                    info.IsRemindContinue = 1;

                                if (remindData.RemindType == "add")
                                    info.IsRemindAdd = 1;

                                if (remindData.RemindType == "naming")
                                    info.IsRemindNaming = 1;
                                updateList.Add(info);
                            }
                            else
                            {
                                // A new record belongs to the current user's PersonID and has only
                                // the requested flag at 1, e.g. RemindType "add" gives IsRemindAdd
                                // 1 and the other two 0; an unrecognised type gives all three 0.
                                info.TID = Guid.NewGuid();
                                info.PersonID = CurrentUserInfo.PersonID;
                                info.RelationID = rid;
                                info.IsRemindContinue = remindData.RemindType == "continue" ? 1 : 0;
                                info.IsRemindAdd = remindData.RemindType == "add" ? 1 : 0;
                                info.IsRemindNaming = remindData.RemindType == "naming" ? 1 : 0;
                                insertList.Add(info);
                            }
                        }

                        // Inserts run before updates, all on the same transaction.
                        foreach (var item in insertList)
                        {
                            dao.Create(item, trans);
                        }

                        foreach (var item in updateList)
                        {
                            // UpdateNotNull receives the loaded record with one flag changed.
                            dao.UpdateNotNull(item, trans);
                        }
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Only OperationExpection is caught; it triggers a rollback while the
                    // connection is still open and is rethrown as APIException with its code and
                    // message.
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Disposes the transaction on every path.
                    trans.Dispose();
                }
            }
            // Returns null on success.
            return null;
        }
        /// <summary>
        /// 删除续费、增报待分配的提醒
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteRemind(APIRequest<PaServerTableRP> pRequest)
        {
            RemindData remindData = pRequest.Parameters.SaveData;
            var trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    string whereString = "";
                    // Counts the IDs already written, so a comma goes only between entries.
                    int j = 0;
                    var tID = remindData.TID;
                    if (!string.IsNullOrEmpty(remindData.RemindType))
                    {
                        // Here the IDs are matched against the TID column, whereas AddRemind
                        // matches them against RelationID.
                        foreach (var ID in tID.Split(','))
                        {
                            // Blank entries are skipped, e.g. "a,,b" gives 'a','b'.
                            if (!string.IsNullOrEmpty(ID))
                            {
                                if (j != 0)
                                    whereString += ",";

                                // Each ID is quoted with its single quotes doubled, the same
                                // escaping that ClassManageAH applies in SqlEscape.
                                whereString += "'" + ID.Replace("'", "''") + "'";
                                j++;
                            }
                        }
                        // With IDs the filter becomes " TID in ('a','b')"; with none it stays
                        // empty.
                        if (!string.IsNullOrEmpty(whereString))
                            whereString = " TID in (" + whereString + ")";

                        var columnName = "";
                        // Maps the reminder type to its flag column; an unrecognised type leaves
                        // columnName empty.
                        switch (remindData.RemindType)
                        {
                            case "continue": columnName = "IsRemindContinue"; break;
                            case "add": columnName = "IsRemindAdd"; break;
                            case "naming": columnName = "IsRemindNaming"; break;
                        }
                        // Passes the flag column, the filter and 0, the counterpart of the 1 that
                        // AddRemind writes.
                        new TeacherDAO(CurrentUserInfo).SaveRemind(columnName, whereString, 0, trans);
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
            // Returns null on success.
            return null;
        }
    }
}
