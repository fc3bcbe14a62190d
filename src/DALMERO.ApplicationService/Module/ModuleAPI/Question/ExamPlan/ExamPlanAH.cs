/*
 * Serves the exam plan API. One handler picks an operation from the current user's behavior
 * string, reads the fields it needs from ExamPlanRP and wraps the result in ExamPlanRD.Datas. Read
 * operations take positional tables from QuestionBankDAO DataSets and reshape them, often adding
 * one "KCode<code>" column per KCode catalogue row, filled through DataTable.Select lookups. Write
 * operations each open their own transaction and run DAO creates, updates and deletes on it. They
 * commit at the end, or on OperationExpection roll back and rethrow as APIException. A plan owns
 * mode rows and each mode owns question-type detail rows; SyncExamInfo turns a mode's questions
 * into an exam paper and links that paper back to the mode.
 */
using System;
using System.Data;
using System.Linq;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.ExamPlan
{
    /// <summary>
    /// Every operation here builds its DAOs from CurrentUserInfo, which also supplies the dispatch
    /// key, so the handler holds no other state between calls.
    /// </summary>
    public class ExamPlanAH : BaseActionHandler<ExamPlanRP, ExamPlanRD>
    {
        /// <summary>
        /// Dispatches on CurrentUserInfo.Behavior, not on a request field. An unrecognised behavior
        /// leaves objRD null, so the response carries Datas = null rather than an error.
        /// </summary>
        protected override ExamPlanRD ProcessRequest(APIRequest<ExamPlanRP> pRequest)
        {
            object objRD = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetExamQsType":
                    objRD = GetExamQsType(pRequest);
                    break;
                case "GetExamMode":
                    objRD = GetExamMode(pRequest);
                    break;
                case "GetQsNumByMode":
                    objRD = GetQsNumByMode(pRequest);
                    break;
                case "GetPlanList":
                    objRD = GetPlanList(pRequest);
                    break;
                case "GetPlanDetail":
                    objRD = GetPlanDetail(pRequest);
                    break;
                case "GetPlanExamTable":
                    objRD = GetPlanExamTable(pRequest);
                    break;
                case "AddPlanInfo":
                    objRD = AddPlanInfo(pRequest);
                    break;
                case "ActivationOrUpdatePlan":
                    objRD = ActivationOrUpdatePlan(pRequest);
                    break;
                case "AddQsInPlan":
                    objRD = AddQsInPlan(pRequest);
                    break;
                case "DeleteQsInPlan":
                    objRD = DeleteQsInPlan(pRequest);
                    break;
                case "DeletePlan":
                    objRD = DeletePlan(pRequest);
                    break;
                case "SyncExamInfo":
                    objRD = SyncExamInfo(pRequest);
                    break;
                case "CompletePlan":
                    objRD = CompletePlan(pRequest);
                    break;
                default:
                    break;
            }
            return new ExamPlanRD()
            {
                Datas = objRD
            };
        }
        /// <summary>
        /// 获取练习模式
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetExamMode(APIRequest<ExamPlanRP> pRequest)
        {
            // Only the first table of the returned DataSet is passed back; any further tables are
            // dropped.
            return new QuestionBankDAO(CurrentUserInfo).GetExamMode().Tables[0];
        }
        /// <summary>
        /// 获取练习题型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetExamQsType(APIRequest<ExamPlanRP> pRequest)
        {
            // Same shape as GetExamMode: the first table is returned as it is.
            return new QuestionBankDAO(CurrentUserInfo).GetExamQsType().Tables[0];
        }
        /// <summary>
        /// Returns the question-count table for a mode, edition list and question type, widened
        /// with one flag column per KCode. The flag is "1" when that KCode appears in any picked
        /// row and "0" otherwise, and it is written only into the first row of table 0, so that
        /// table needs at least one row.
        /// </summary>
        public object GetQsNumByMode(APIRequest<ExamPlanRP> pRequest)
        {
            ExamPlanRP param = pRequest.Parameters;
            string modeDetailID = param.ModeDetailID;
            string curEditionTypeList = param.EditionTypeCode;
            string qsTypeID = param.QsTypeID;
            // The DataSet is read by position: table 0 holds counts, table 1 the picked KCode
            // lists and table 2 the KCode catalogue. A different result-set order would misassign
            // them.
            DataSet ds = new QuestionBankDAO(this.CurrentUserInfo).GetQsNumByMode(modeDetailID, curEditionTypeList, qsTypeID);
            DataTable qsNum = ds.Tables[0];
            DataTable pickedKCodes = ds.Tables[1];
            DataTable kInfo = ds.Tables[2];
            string column = "";
            for (int i = 0; i < kInfo.Rows.Count; i++)
            {
                // The column name is the KCode with a "KCode" prefix, so KCode 3 becomes column
                // "KCode3".
                column = "KCode" + kInfo.Rows[i]["KCode"].ToString();
                qsNum.Columns.Add(column);
                foreach (DataRow row in pickedKCodes.Rows)
                {
                    // Both sides are wrapped in commas so only whole comma-separated tokens match.
                    // For KCode 2, the value "1,12" becomes ",1,12," and does not contain ",2,",
                    // while "2,5" becomes ",2,5," and does.
                    if (("," + row["KCode"] + ",").Contains("," + kInfo.Rows[i]["KCode"] + ","))
                    {
                        // The first match sets "1" and stops the scan, so a later non-matching row
                        // can't overwrite it.
                        qsNum.Rows[0][column] = "1";
                        break;
                    }
                    else
                    {
                        // Non-matching rows write "0" provisionally, and if no row matches, "0" is
                        // what remains. With no picked rows at all the inner loop never runs and
                        // the cell stays empty.
                        qsNum.Rows[0][column] = "0";
                    }
                }
            }
            return qsNum;
        }
        /// <summary>
        /// 获取试卷列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetPlanList(APIRequest<ExamPlanRP> pRequest)
        {
            // Pages the plan list for the given edition codes and adds a per-KCode count column to
            // every plan row on the page.
            ExamPlanRP param = pRequest.Parameters;
            int pageIndex = param.PageIndex;
            int pageNum = param.PageNum;
            // Turns the 1-based page into a row range: PageIndex 3 with PageNum 10 gives minIndex
            // 20 and maxIndex 30.
            int minIndex = (pageIndex - 1) * pageNum;
            int maxIndex = pageIndex * pageNum;
            string condition = param.Condition;
            string sortType = "";
            string curEditionTypeList = param.EditionTypeCode;
            // EditionTypeCode is a comma-separated list and its last element is passed on
            // separately: "a,b,c" yields "c", and a value without commas is its own last element.
            string[] editionCodes = curEditionTypeList.Split(',');
            string lastEditionCode = editionCodes[editionCodes.Length - 1];
            // Tables are used by position: 0 holds the plans, 1 the total count, 2 the per-plan
            // KCode counts and 3 the KCode catalogue.
            DataSet ds = new QuestionBankDAO(CurrentUserInfo).GetPlanList(lastEditionCode, curEditionTypeList, sortType, minIndex, maxIndex);
            DataTable res = ds.Tables[0];
            DataTable kNumInfo = ds.Tables[2];
            DataTable kInfo = ds.Tables[3];
            string column = "";
            for (int i = 0; i < kInfo.Rows.Count; i++)
            {
                column = "KCode" + kInfo.Rows[i]["KCode"].ToString();
                res.Columns.Add(column);
                foreach (DataRow row in res.Rows)
                {
                    // PlanID is escaped and quoted as a string literal, while KCode is inserted as
                    // an unquoted literal into the filter expression.
                    DataRow[] dr = kNumInfo.Select(" PlanID='" + EscapeFilterValue(row["PlanID"].ToString()) + "' and KCode=" + kInfo.Rows[i]["KCode"].ToString());
                    if (dr.Length > 0)
                    {
                        // Only the first matching row's KNum is used; a plan with no entry for
                        // this KCode gets "0".
                        row[column] = dr[0]["KNum"].ToString();
                    }
                    else
                    {
                        row[column] = "0";
                    }
                }
            }
            // count comes from the single cell of table 1 and is returned as a string beside the
            // page of rows.
            return new { list = res, count = ds.Tables[1].Rows[0][0].ToString() };
        }
        /// <summary>
        /// 获取试卷详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetPlanDetail(APIRequest<ExamPlanRP> pRequest)
        {
            // Builds a nested view of one plan: its modes, each with the question types assigned
            // to it, plus the plan's type table.
            string planID = pRequest.Parameters.PlanID;
            // Six tables are read by position: plan, modes, question types per mode, type info,
            // planned type/KCode pairs and the KCode catalogue.
            DataSet ds = new QuestionBankDAO(this.CurrentUserInfo).GetPlanDetail(planID);
            DataTable planInfo = ds.Tables[0];
            DataTable modeInfo = ds.Tables[1];
            DataTable qsInfo = ds.Tables[2];
            DataTable typeInfo = ds.Tables[3];
            DataTable qsPlanedType = ds.Tables[4];
            DataTable kInfo = ds.Tables[5];
            string column = "";
            for (int i = 0; i < kInfo.Rows.Count; i++)
            {
                column = "KCode" + kInfo.Rows[i]["KCode"].ToString();
                qsInfo.Columns.Add(column);
                foreach (DataRow row in qsInfo.Rows)
                {
                    // A question-type row is flagged "1" for a KCode when any planned pair matches
                    // both its QsTypeID and that KCode.
                    DataRow[] qt = qsPlanedType.Select(" QsTypeID='" + EscapeFilterValue(row["QsTypeID"].ToString()) + "' and KCode=" + kInfo.Rows[i]["KCode"].ToString());
                    if (qt.Length > 0)
                    {
                        row[column] = "1";
                    }
                    else
                    {
                        row[column] = "0";
                    }
                }
            }
            // Stays a bare object when no plan row comes back, so an unknown PlanID yields an
            // empty object instead of an exception.
            object res = new object();
            if (planInfo.Rows.Count > 0)
            {
                object exam = new object();
                System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
                object q = new object();
                System.Collections.Generic.List<object> qs = new System.Collections.Generic.List<object>();
                foreach (DataRow row in modeInfo.Rows)
                {
                    qs = new System.Collections.Generic.List<object>();
                    // Question-type rows are grouped under each mode by ModeDetailID; rows whose
                    // ModeDetailID matches no mode row appear nowhere in the result.
                    DataRow[] dr = qsInfo.Select(" ModeDetailID='" + EscapeFilterValue(row["ModeDetailID"].ToString()) + "'");
                    if (dr.Length > 0)
                    {
                        foreach (DataRow qrow in dr)
                        {
                            q = new object();
                            // Verify, Easy, Daily and Exam read columns KCode1 to KCode4. Those
                            // columns exist only if the loop above added them, so the KCode
                            // catalogue must contain codes 1 through 4.
                            q = new
                            {
                                QsTypeID = qrow["QsTypeID"].ToString(),
                                QsModeName = qrow["ModeName"].ToString(),
                                QsModeType = qrow["QsModeType"].ToString(),
                                QsLinkUrl = qrow["LinkUrl"].ToString(),
                                QsAddNum = qrow["AddNum"].ToString(),
                                QsPlanNum = qrow["PlanNum"].ToString(),
                                BankNum = qrow["BankNum"].ToString(),
                                Verify = qrow["KCode1"].ToString(),
                                Easy = qrow["KCode2"].ToString(),
                                Daily = qrow["KCode3"].ToString(),
                                Exam = qrow["KCode4"].ToString()
                            };
                            qs.Add(q);
                        }
                    }
                    else
                    {
                        // A mode with no question types still gets one placeholder entry with
                        // empty IDs and zero counts, so qsList is never empty. The placeholder has
                        // no link, KCode or flag fields.
                        q = new object();
                        q = new
                        {
                            QsTypeID = "",
                            QsModeName = "",
                            QsModeType = "",
                            QsAddNum = 0,
                            QsPlanNum = 0,
                            BankNum = 0
                        };
                        qs.Add(q);
                    }
                    exam = new object();
                    exam = new
                    {
                        ModeDetailID = row["ModeDetailID"].ToString(),
                        ModeTypeID = row["ModeTypeID"].ToString(),
                        ModeTypeName = row["ModeTypeName"].ToString(),
                        ExamCode = row["ExamCode"].ToString(),
                        ExamID = row["ExamID"].ToString(),
                        TestName = row["TestName"].ToString(),
                        qsList = qs
                    };
                    list.Add(exam);
                }
                // PlanID and EditionTypeCode come from the first plan row's TID and EditionTypeID;
                // ExamInfo is the type table passed through unchanged.
                res = new
                {
                    PlanID = planInfo.Rows[0]["TID"].ToString(),
                    EditionTypeCode = planInfo.Rows[0]["EditionTypeID"].ToString(),
                    List = list,
                    ExamInfo = typeInfo
                };
            }
            return res;
        }

        /// <summary>
        /// 获取当前试卷包含 模式的题组信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetPlanExamTable(APIRequest<ExamPlanRP> pRequest)
        {
            string modeDetailID = pRequest.Parameters.ModeDetailID;
            // Returns only the first table of the mode's exam table query.
            return new QuestionBankDAO(CurrentUserInfo).GetPlanExamTable(modeDetailID).Tables[0];
        }
        /// <summary>
        /// 新建试卷Model
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object AddPlanInfo(APIRequest<ExamPlanRP> pRequest)
        {
            // Creates a disabled plan for a plan type and edition code and returns its new TID, or
            // an empty string when either input is empty. Its modes are copied from an existing
            // plan when one is found; otherwise four blank modes are created.
            string planType = pRequest.Parameters.PlanType;//试卷类型
            var pEditionType = pRequest.Parameters.EditionTypeCode;//教材版本
            string newGuid = "";
            // The transaction owns the connection: the using block disposes it on exit, and the
            // commit comes only after every write in the try block. An OperationExpection rolls
            // back while the connection is still open and is rethrown as APIException.
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(planType) && !string.IsNullOrEmpty(pEditionType))
                    {
                        // Drops the last five characters to form the lookup key, e.g. "ABCDE12345"
                        // becomes "ABCDE". The code must be at least five characters long, or
                        // Substring throws.
                        string curEditionType = pEditionType.Substring(0, pEditionType.Length - 5);
                        // Looks for an existing plan of the same type for the shortened edition;
                        // only the first row's TID is used as the template.
                        var list = new QuestionBankDAO(CurrentUserInfo).GetPlanIsHasMode(curEditionType, planType).Tables[0];
                        var newmode = new DataSet();
                        if (list.Rows.Count > 0)
                        {
                            var planid = list.Rows[0]["TID"].ToString();
                            newmode = new QuestionBankDAO(CurrentUserInfo).GetPlanNewMode(planid, pEditionType);
                        }
                        MS76_ExamPlanDAO planDao = new MS76_ExamPlanDAO(CurrentUserInfo);
                        MS76_ExamPlanInfo planInfo = new MS76_ExamPlanInfo();
                        planInfo.TID = Guid.NewGuid();
                        newGuid = planInfo.TID.ToString();
                        // New plans start with IsEnabled 0; ActivationOrUpdatePlan later sets it
                        // to 1.
                        planInfo.IsEnabled = 0;
                        planInfo.PlanType = planType;
                        // Range stores the full edition code, not the shortened lookup key.
                        planInfo.Range = pEditionType;
                        planDao.Create(planInfo, trans);
                        TS76_01_ExamPlan_ModeDAO modeDao = new TS76_01_ExamPlan_ModeDAO(CurrentUserInfo);
                        TS76_01_ExamPlan_ModeInfo modeInfo = new TS76_01_ExamPlan_ModeInfo();
                        TS76_02_ExamPlan_DetailDAO detailDao = new TS76_02_ExamPlan_DetailDAO(CurrentUserInfo);
                        TS76_02_ExamPlan_DetailInfo detailInfo = new TS76_02_ExamPlan_DetailInfo();
                        if (list.Rows.Count > 0)
                        {
                            // The template's first table supplies mode rows and its second the
                            // question-type rows, matched to modes by ModeDetailID. If no tables
                            // come back, the plan is created with no modes at all.
                            if (newmode.Tables.Count > 0)
                            {
                                var mode = newmode.Tables[0];
                                var detail = newmode.Tables[1];
                                foreach (DataRow row in mode.Rows)
                                {
                                    modeInfo = new TS76_01_ExamPlan_ModeInfo();
                                    // Each copied mode gets a fresh TID, and its detail rows point
                                    // at that new TID rather than the template's ModeDetailID, so
                                    // the copy shares no rows with the template.
                                    modeInfo.TID = Guid.NewGuid();
                                    modeInfo.PlanID = newGuid;
                                    modeInfo.ModeID = row["ModeTypeID"].ToString();
                                    modeInfo.TypeID = row["TypeID"].ToString();
                                    modeDao.Create(modeInfo, trans);
                                    DataRow[] qstype = detail.Select(" ModeDetailID='" + EscapeFilterValue(row["ModeDetailID"].ToString()) + "'");
                                    if (qstype.Length > 0)
                                    {
                                        foreach (DataRow rows in qstype)
                                        {
                                            detailInfo = new TS76_02_ExamPlan_DetailInfo();
                                            detailInfo.TID = Guid.NewGuid();
                                            detailInfo.ModeID = modeInfo.TID.ToString();
                                            detailInfo.QsTypeID = rows["QsTypeID"].ToString();
                                            detailDao.Create(detailInfo, trans);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a template, exactly four modes are created, with TypeID "0"
                            // to "3" and no ModeID.
                            for (int i = 0; i < 4; i++)
                            {
                                modeInfo = new TS76_01_ExamPlan_ModeInfo();
                                modeInfo.TID = Guid.NewGuid();
                                modeInfo.PlanID = newGuid;
                                modeInfo.TypeID = i.ToString();
                                modeDao.Create(modeInfo, trans);
                            }
                        }
                    }

                    // Commit also runs when the inputs were empty and nothing was written.
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
            // Empty unless a plan was created above.
            return newGuid;
        }
        /// <summary>
        /// 激活或修改试卷
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object ActivationOrUpdatePlan(APIRequest<ExamPlanRP> pRequest)
        {
            // Enables a plan and brings its modes and question-type rows in line with SaveData.
            // Returns the PlanID as given; when it is empty, nothing is written.
            SaveData saveData = pRequest.Parameters.SaveData;
            string newGuid = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    newGuid = saveData.PlanID;
                    if (!string.IsNullOrEmpty(saveData.PlanID))
                    {
                        // The stored question-type rows are read before any write, so both passes
                        // below compare against the state before this call.
                        DataTable oldQsList = new QuestionBankDAO(CurrentUserInfo).GetQsTypeListForUpdate(saveData.PlanID).Tables[0];

                        MS76_ExamPlanDAO planDao = new MS76_ExamPlanDAO(CurrentUserInfo);
                        MS76_ExamPlanInfo planInfo = new MS76_ExamPlanInfo();
                        // PlanID must be a GUID string; Guid.Parse throws a FormatException
                        // otherwise.
                        planInfo.TID = Guid.Parse(saveData.PlanID);
                        planInfo.Range = saveData.EditionTypeCode;
                        planInfo.IsEnabled = 1;
                        planDao.UpdateNotNull(planInfo, trans);

                        var modeList = saveData.modeList;
                        TS76_01_ExamPlan_ModeDAO modeDao = new TS76_01_ExamPlan_ModeDAO(CurrentUserInfo);
                        TS76_01_ExamPlan_ModeInfo modeInfo = new TS76_01_ExamPlan_ModeInfo();
                        // Modes without a ModeDetailID are skipped. Existing modes are only
                        // updated here, never created.
                        foreach (var item in modeList)
                        {
                            if (!string.IsNullOrEmpty(item.ModeDetailID))
                            {
                                modeInfo = new TS76_01_ExamPlan_ModeInfo();
                                modeInfo.TID = Guid.Parse(item.ModeDetailID);
                                modeInfo.ModeID = item.ModeTypeID;
                                modeInfo.ModeName = item.ModeTypeName;
                                modeDao.UpdateNotNull(modeInfo, trans);
                            }
                        }

                        var qsTypeList = saveData.qsTypeList;
                        TS76_02_ExamPlan_DetailDAO qsTypeDao = new TS76_02_ExamPlan_DetailDAO(CurrentUserInfo);
                        TS76_02_ExamPlan_DetailInfo qsTypeInfo = new TS76_02_ExamPlan_DetailInfo();
                        string modeid = "";
                        string qstype = "";
                        System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
                        // First pass: stored rows with no matching incoming (ModeDetailID,
                        // QsTypeID) pair are collected by qTID for deletion. Both sides are
                        // upper-cased, so IDs that differ only in letter case still match.
                        foreach (DataRow item in oldQsList.Rows)
                        {
                            modeid = item["ModeDetailID"].ToString().ToUpper();
                            qstype = item["QsTypeID"].ToString().ToUpper();
                            if (qsTypeList.Where(q => q.ModeDetailID.ToUpper() == modeid && q.QsTypeID.ToUpper() == qstype).ToList().Count == 0)
                            {
                                ids.Add(item["qTID"].ToString());
                            }
                        }
                        // Deletion runs as one call, and only when at least one stored row has no
                        // incoming match.
                        if (ids.Count > 0)
                        {
                            new QuestionBankDAO(CurrentUserInfo).DeletePlanQsTypeList(ids, trans);
                        }

                        // Second pass: incoming pairs not among the stored rows are inserted with
                        // fresh TIDs, and found pairs get PlanNum and AddNum updated on every
                        // matching stored row. With stored (M1,T1) and (M1,T2) and incoming
                        // (M1,T2) and (M1,T3), T1 is deleted, T2 updated and T3 created.
                        foreach (var item in qsTypeList)
                        {
                            var dr = oldQsList.Select(" ModeDetailID='" + EscapeFilterValue(item.ModeDetailID) + "' and QsTypeID='" + EscapeFilterValue(item.QsTypeID) + "'");
                            if (dr.Length == 0)
                            {
                                qsTypeInfo = new TS76_02_ExamPlan_DetailInfo();
                                qsTypeInfo.TID = Guid.NewGuid();
                                // A detail row's ModeID holds the mode's ModeDetailID, the same
                                // link AddPlanInfo writes.
                                qsTypeInfo.ModeID = item.ModeDetailID;
                                qsTypeInfo.QsTypeID = item.QsTypeID;
                                qsTypeInfo.PlanNum = item.PlanNum;
                                qsTypeInfo.AddNum = item.AddNum;
                                qsTypeDao.Create(qsTypeInfo, trans);
                            }
                            else
                            {
                                foreach (DataRow drs in dr)
                                {
                                    qsTypeInfo = new TS76_02_ExamPlan_DetailInfo();
                                    qsTypeInfo.TID = Guid.Parse(drs["qTID"].ToString());
                                    qsTypeInfo.PlanNum = item.PlanNum;
                                    qsTypeInfo.AddNum = item.AddNum;
                                    qsTypeDao.UpdateNotNull(qsTypeInfo, trans);
                                }
                            }

                        }
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
            return newGuid;
        }
        /// <summary>
        /// 保存试卷详情的题型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object AddQsInPlan(APIRequest<ExamPlanRP> pRequest)
        {
            // Adds one question to a mode when both ModeDetailID and QsID are set. Returns an
            // empty string whether or not a row was written.
            AddQsInfo saveData = pRequest.Parameters.AddQsInfo;
            string newGuid = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS76_03_PlanDetail_QsInfoDAO qsinfoDao = new TS76_03_PlanDetail_QsInfoDAO(CurrentUserInfo);
                    TS76_03_PlanDetail_QsInfoInfo qsinfoInfo = new TS76_03_PlanDetail_QsInfoInfo();
                    if (!string.IsNullOrEmpty(saveData.ModeDetailID) && !string.IsNullOrEmpty(saveData.QsID))
                    {
                        qsinfoInfo = new TS76_03_PlanDetail_QsInfoInfo();
                        qsinfoInfo.TID = Guid.NewGuid();
                        qsinfoInfo.ModeID = saveData.ModeDetailID;
                        // The incoming QsTypeID is stored in the QsMode field.
                        qsinfoInfo.QsMode = saveData.QsTypeID;
                        qsinfoInfo.QsID = saveData.QsID;
                        qsinfoDao.Create(qsinfoInfo, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
            return newGuid;
        }
        /// <summary>
        /// 删除试卷详情的题量
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteQsInPlan(APIRequest<ExamPlanRP> pRequest)
        {
            // Deletes by QsDetailID only when it is set; ModeDetailID is passed along as given,
            // even when empty.
            var id = pRequest.Parameters.QsDetailID;
            var modeId = pRequest.Parameters.ModeDetailID;
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        new TS76_03_PlanDetail_QsInfoDAO(CurrentUserInfo).DeleteByDetailID(id, modeId, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
        /// <summary>
        /// 删除未完成的试卷
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeletePlan(APIRequest<ExamPlanRP> pRequest)
        {
            // Deletes by PlanID through DeleteByExamID; an empty PlanID commits an empty
            // transaction. Always returns an empty string.
            var id = pRequest.Parameters.PlanID;
            string newGuid = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        MS76_ExamPlanDAO planDao = new MS76_ExamPlanDAO(CurrentUserInfo);
                        planDao.DeleteByExamID(id, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
            return newGuid;
        }
        /// <summary>
        /// 同步试卷
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SyncExamInfo(APIRequest<ExamPlanRP> pRequest)
        {
            // Rebuilds the exam paper for one mode from that mode's current questions and returns
            // the paper ID, the code generated for a new paper, and the test name. It creates a
            // paper or reuses the given ExamID, replaces its question rows and saves its fields.
            // It then links the mode to the paper and calls ChangeIsCompleteByModeDetailID.
            SyncExam saveData = pRequest.Parameters.SyncExam;
            string newGuid = "";
            string examCode = "";
            string testName = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(saveData.ModeDetailID))
                    {
                        MS72_ExamPaperDAO examPaperDao = new MS72_ExamPaperDAO(CurrentUserInfo);
                        MS72_ExamPaperInfo examPaperInfo = new MS72_ExamPaperInfo();
                        // An empty ExamID means a new paper, which starts with IsUse 0 and gets a
                        // generated code.
                        if (string.IsNullOrEmpty(saveData.ExamID))
                        {
                            examPaperInfo.TID = Guid.NewGuid();
                            newGuid = examPaperInfo.TID.ToString();
                            examPaperInfo.IsUse = 0;
                            // The current local time to the millisecond gives 17 digits; removing
                            // the first two digits of the year leaves a 15-digit code.
                            string examcode = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                            examcode = examcode.Substring(2, examcode.Length - 2);
                            examCode = examcode;
                            examPaperInfo.ExamCode = examcode;
                        }
                        else
                        {
                            // For an existing paper no code is generated, so ExamCode is returned
                            // empty.
                            examPaperInfo.TID = Guid.Parse(saveData.ExamID);
                            newGuid = saveData.ExamID;
                        }
                        //获取当前试卷中所有的试题
                        var dtQsList = new QuestionBankDAO(CurrentUserInfo).GetQsForSyncExam(saveData.ModeDetailID).Tables[0];
                        // All question details are fetched before anything is deleted, so a
                        // failure here leaves the paper untouched. With no questions, an existing
                        // paper is left as it is and its ID is still returned, and no new paper is
                        // created.
                        if (dtQsList.Rows.Count > 0)
                        {
                            System.Collections.Generic.Dictionary<string, DataSet> qsDetailRes = new System.Collections.Generic.Dictionary<string, DataSet>();
                            System.Collections.Generic.List<string> examSorts = new System.Collections.Generic.List<string>();
                            // Keys take the form "<paperID>|<position>#<QsID>" with a 1-based
                            // position, e.g. "P|3#Q9" for the third question. The position keeps
                            // keys unique even if the same QsID appears twice.
                            for (int i = 1; i <= dtQsList.Rows.Count; i++)
                            {
                                var res = new QuestionBankDAO(CurrentUserInfo).GetQsDetail(dtQsList.Rows[i - 1]["QsID"].ToString());
                                qsDetailRes.Add(newGuid + "|" + i.ToString() + "#" + dtQsList.Rows[i - 1]["QsID"].ToString(), res);
                            }
                            //删除现在试卷中的试题
                            if (!string.IsNullOrEmpty(saveData.ExamID))
                            {
                                // The paper's existing question rows are deleted one by one before
                                // the fresh set is added.
                                TS72_01_ExamDetailDAO examDetailDao = new TS72_01_ExamDetailDAO(CurrentUserInfo);
                                var dtExamDetail = new QuestionBankDAO(CurrentUserInfo).GetQsInExamForSyncExam(saveData.ExamID).Tables[0];
                                foreach (DataRow item in dtExamDetail.Rows)
                                {
                                    examDetailDao.DeleteByDetailID(item["TID"].ToString(), trans);
                                }
                            }
                            //把先前获取的题目信息添加到当前试卷中
                            foreach (var res in qsDetailRes)
                            {
                                examSorts = new System.Collections.Generic.List<string>();
                                // Each key is split at '#': the part before it, e.g. "P|3",
                                // becomes the single sort entry, and the part after it is the
                                // question ID.
                                examSorts.Add(res.Key.Split('#')[0]);
                                new QuestionExamBLL(CurrentUserInfo).AddQsInExam(examSorts, res.Value, res.Key.Split('#')[1], trans);
                            }
                            //保存试卷
                            examPaperInfo.TestName = saveData.TestName;
                            testName = saveData.TestName;
                            // Paper fields are copied from SyncExam, and the paper is enabled
                            // whether new or existing.
                            examPaperInfo.Range = saveData.Range;
                            examPaperInfo.Mode = saveData.Mode;
                            examPaperInfo.Type = saveData.Type;
                            examPaperInfo.EditionType = saveData.EditionType;
                            examPaperInfo.Content = saveData.Content;
                            examPaperInfo.IsEnabled = 1;
                            // Create is used for a new paper and UpdateNotNull for an existing
                            // one, following the same ExamID test as above.
                            if (string.IsNullOrEmpty(saveData.ExamID))
                            {
                                examPaperDao.Create(examPaperInfo, trans);
                            }
                            else
                            {
                                examPaperDao.UpdateNotNull(examPaperInfo, trans);
                            }
                            TS76_01_ExamPlan_ModeDAO modeDao = new TS76_01_ExamPlan_ModeDAO(CurrentUserInfo);
                            TS76_01_ExamPlan_ModeInfo modeInfo = new TS76_01_ExamPlan_ModeInfo();
                            // Writes the paper's TID and code onto the mode row; ModeDetailID must
                            // parse as a GUID.
                            modeInfo.TID = Guid.Parse(saveData.ModeDetailID);
                            modeInfo.ExamID = examPaperInfo.TID.ToString();
                            modeInfo.ExamCode = examPaperInfo.ExamCode;
                            modeDao.UpdateNotNull(modeInfo, trans);

                            // Runs inside the same transaction, so it commits or rolls back
                            // together with the paper.
                            new MS76_ExamPlanDAO(CurrentUserInfo).ChangeIsCompleteByModeDetailID(saveData.ModeDetailID, trans);
                        }
                        else if (string.IsNullOrEmpty(saveData.ExamID))
                        {
                            //没有试题时不建试卷，也不返回试卷
                            newGuid = "";
                            examCode = "";
                        }
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
            // TestName stays empty when no questions were synced.
            return new { ExamID = newGuid, ExamCode = examCode, TestName = testName };
        }
        /// <summary>
        /// 完成试卷
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object CompletePlan(APIRequest<ExamPlanRP> pRequest)
        {
            // Calls ChangeIsCompleteByPlanID for a non-empty PlanID in its own transaction, and
            // always returns null.
            var id = pRequest.Parameters.PlanID;
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        new MS76_ExamPlanDAO(CurrentUserInfo).ChangeIsCompleteByPlanID(id, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if ((trans.Connection != null) && (trans.Connection.State == ConnectionState.Open))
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
            return null;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal: ab'c
        /// becomes ab''c. null is returned unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
