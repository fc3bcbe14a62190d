/*
 * Serves the CwCloud admin API for a step tree and for the classrooms that hang off its nodes.
 * ProcessRequest picks a handler by the current user's Behavior string and wraps whatever that
 * handler returns in CwCloudRD.Datas. Read handlers build a SQL condition string, doubling single
 * quotes in text values, pass it to CwCloudDAO and return the first table. Write handlers open one
 * transaction and fill an entity with the fields they set. They then call Create, UpdateNotNull or
 * Delete on the matching DAO and commit. Saving a classroom may also clear and rebuild its detail
 * rows inside that same transaction.
 */
using System;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility;

using System.Collections.Generic;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CwCloud
{
    /// <summary>
    /// Handles CwCloudRP requests. CurrentUserInfo supplies both the Behavior that selects the
    /// operation and the context that every DAO and transaction helper is built with.
    /// </summary>
    public class CwCloudAH:BaseActionHandler<CwCloudRP, CwCloudRD>
    {
        protected override CwCloudRD ProcessRequest(APIRequest<CwCloudRP> pRequest)
        {
            object datas = null;

            // Behavior is read from CurrentUserInfo, not from the request parameters, and must
            // match a case exactly. A value with no case falls through with datas still null, so
            // the response carries Datas = null rather than an error.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetCwType":
                    datas = GetCwType(pRequest);
                    break;
                case "GetCwPkType":
                    datas = GetCwPkType(pRequest);
                    break;
                case "GetCwPkMode":
                    datas = GetCwPkMode(pRequest);
                    break;
                case "GetStepTreeList":
                    datas = GetStepTreeList(pRequest);
                    break;
                case "GetCwPannelList":
                    datas = GetCwPannelList(pRequest);
                    break;
                case "GetCwPannelDetail":
                    datas = GetCwPannelDetail(pRequest);
                    break;
                case "GetModelForShow":
                    datas = GetModelForShow(pRequest);
                    break;
                case "GetCwAIDtlForUpdate":
                    datas = GetCwAIDtlForUpdate(pRequest);
                    break;
                case "SaveStep":
                    datas = SaveStep(pRequest);
                    break;
                case "DeleteStep":
                    datas = DeleteStep(pRequest);
                    break;
                case "LockOrNotStep":
                    datas = LockOrNotStep(pRequest);
                    break;
                case "SortStep":
                    datas = SortStep(pRequest);
                    break;
                case "CreateCwRoom":
                    datas = CreateCwRoom(pRequest);
                    break;
                case "SaveCwRoom":
                    datas = SaveCwRoom(pRequest);
                    break;
                case "SaveCwRoomAISec":
                    datas = SaveCwRoomAISec(pRequest);
                    break;  
                case "DeleteCwRoom":
                    datas = DeleteCwRoom(pRequest);
                    break;
                case "LockOrNotCwRoom":
                    datas = LockOrNotCwRoom(pRequest);
                    break;
                case "SortCwRoom":
                    datas = SortCwRoom(pRequest);
                    break;
            }
            // Write handlers give back an id string or an empty string, and read handlers give
            // back a table or an anonymous object; either goes out as Datas.
            return new CwCloudRD { Datas = datas };

        }

        /// <summary>
        /// Lookup lists: each of these three ignores the request and returns the first table of the
        /// DAO's DataSet.
        /// </summary>
        public object GetCwType(APIRequest<CwCloudRP> pRequest)
        {
            return new CwCloudDAO(CurrentUserInfo).GetCwType().Tables[0];
        }
        public object GetCwPkType(APIRequest<CwCloudRP> pRequest)
        {
            return new CwCloudDAO(CurrentUserInfo).GetCwPkType().Tables[0];
        }
        public object GetCwPkMode(APIRequest<CwCloudRP> pRequest)
        {
            return new CwCloudDAO(CurrentUserInfo).GetCwPkMode().Tables[0];
        }
        /// <summary>
        /// Lists the children of one tree node. Both filter fragments start with " and ", so they
        /// chain onto each other in the where string.
        /// </summary>
        public object GetStepTreeList(APIRequest<CwCloudRP> pRequest)
        {
            string parentID = pRequest.Parameters.ParentID;
            string showLock = pRequest.Parameters.ShowLock;
            string where = "";
            // An empty or missing ParentID selects root nodes, whose ParentID is null or empty.
            // Otherwise quotes in the id are doubled before it is spliced into the literal, so a'b
            // becomes 'a''b'.
            if (string.IsNullOrEmpty(parentID))
            {
                where += " and isnull(ParentID,'')=''";
            }
            else
            {
                where += " and ParentID ='" + parentID.Replace("'", "''") + "'";
            }
            int lockValue;
            // ShowLock filters only when it parses as an integer. "0" adds " and Islock =0", while
            // an empty or non-numeric value such as "x" lists locked and unlocked nodes alike.
            if (!string.IsNullOrEmpty(showLock) && int.TryParse(showLock, out lockValue))
            {
                where += " and Islock =" + lockValue;
            }
            return new { TreeInfo = new CwCloudDAO(CurrentUserInfo).GetStepTreeList(where).Tables[0] };
        }
        /// <summary>
        /// Returns the classrooms under one tree node, split into a Common list and an AI list. A
        /// missing TreeID is refused before any query runs.
        /// </summary>
        public object GetCwPannelList(APIRequest<CwCloudRP> pRequest)
        {
            string treeID = pRequest.Parameters.TreeID;
            string showLock = pRequest.Parameters.ShowLock;
            string where = "" ;
            if (!string.IsNullOrEmpty(treeID))
            {
                
                where += " and d.TreeID ='" + treeID.Replace("'", "''") + "'";
                int lockValue;
                // ShowLock "1" adds no lock filter, so every classroom under the node is listed.
                // Any other integer, for example "0", keeps only rows with that Islock value, and
                // a non-numeric value is ignored.
                if (!string.IsNullOrEmpty(showLock)&&showLock!="1" && int.TryParse(showLock, out lockValue))
                {
                    where += " and d.Islock =" + lockValue;
                }
                DataTable cwPannel = new CwCloudDAO(CurrentUserInfo).GetClassroomPannel(where).Tables[0];
                // Rows are split in memory by PannelType. A row whose PannelType is neither
                // 'Common' nor 'AI' goes into neither list and does not appear in the response.
                DataRow[] commonRows = cwPannel.Select(" PannelType='Common'");

              

                List<object> common = new List<object>();
                List<object> ai;
                foreach (DataRow row in commonRows)
                {
                    // Each row becomes a flat object of strings in which CwID is exposed as TID.
                    // DBNull columns become empty strings through ToString.
                    common.Add(new {  TID = row["CwID"].ToString(), Title = row["Title"].ToString(),IsLock = row["IsLock"].ToString(), Sort = row["sort"].ToString(), CwType = row["CwType"].ToString(), CwTypeName = row["CwTypeName"].ToString(), PannelType = row["PannelType"].ToString(), IsNewest = row["IsNewest"].ToString(), IconUrl = row["IconUrl"].ToString() });
                }
                DataRow[] aiRows = cwPannel.Select(" PannelType='AI'");
                ai = new List<object>();
                foreach (DataRow row in aiRows)
                {
                    // Uses the same projection as the Common list, so both arrays have one shape.
                    ai.Add(new {  TID = row["CwID"].ToString(), Title = row["Title"].ToString(),IsLock= row["IsLock"].ToString(), Sort = row["sort"].ToString(), CwType = row["CwType"].ToString(), CwTypeName = row["CwTypeName"].ToString(), PannelType = row["PannelType"].ToString(), IsNewest = row["IsNewest"].ToString(), IconUrl = row["IconUrl"].ToString() });
                }

                return new { Common = common, AI = ai };
            }
            else
            {
                // The client receives status code 400 with this message text.
                throw new APIException(400, "上级TreeID不能为空");
            }
        }
        /// <summary>
        /// Returns the detail rows of one classroom. ShowLock is not parsed: any non-empty value
        /// other than "1", for example "0", restricts the rows to d.IsLock=1, while an empty value
        /// or "1" applies no lock filter.
        /// </summary>
        public object GetCwPannelDetail(APIRequest<CwCloudRP> pRequest)
        {
            string cwID = pRequest.Parameters.CwID;
            string showLock = pRequest.Parameters.ShowLock;
            string where = "";
            if (!string.IsNullOrEmpty(showLock) && showLock != "1")
            {
                where += " and d.IsLock=1";
            }
            return new { CwDtlInfo = new CwCloudDAO(CurrentUserInfo).GetCwPannelDetail(cwID, where).Tables[0] };
        }
        /// <summary>
        /// This method and GetCwAIDtlForUpdate pass the id straight to the DAO and return its first
        /// table under a named property. GetCwAIDtlForUpdate reuses the CwDtlInfo name that
        /// GetCwPannelDetail uses.
        /// </summary>
        public object GetModelForShow(APIRequest<CwCloudRP> pRequest)
        {
            string modelID = pRequest.Parameters.ModelID;
            return new { ModelInfo = new CwCloudDAO(CurrentUserInfo).GetModelForShow(modelID).Tables[0] };
        }
        public object GetCwAIDtlForUpdate(APIRequest<CwCloudRP> pRequest)
        {
            string cwID = pRequest.Parameters.CwID;
            return new { CwDtlInfo = new CwCloudDAO(CurrentUserInfo).GetCwAIDtlForUpdate(cwID).Tables[0] };
        }

        /// <summary>
        /// Creates or updates one tree node and returns its id as a string. A non-empty StepID
        /// selects the update path; otherwise a new Guid is generated and the node is inserted.
        /// </summary>
        public object SaveStep(APIRequest<CwCloudRP> pRequest)
        {
            // This is the CwCloud SaveData from CwCloudRP. If it is absent, the first dereference
            // inside the try throws, and that exception is not translated by the catch.
            SaveData saveData = pRequest.Parameters.SaveData;
            string strStepID = "";
            // The helper returns a transaction together with its connection. The using block
            // disposes that connection when the method leaves, whether it commits or throws.
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS85_CwStepTreeDAO dao = new MS85_CwStepTreeDAO(CurrentUserInfo);
                    MS85_CwStepTreeInfo info = new MS85_CwStepTreeInfo();
                    if (!string.IsNullOrEmpty(saveData.StepID))
                    {
                        // Guid.Parse throws on a malformed StepID. That exception is not an
                        // OperationExpection, so it leaves the method untranslated while the
                        // finally block still disposes the transaction.
                        info.TID = Guid.Parse(saveData.StepID);
                    }
                    else
                    {
                        info.TID = Guid.NewGuid();
                    }
                    // The id is captured before the write, in Guid's lowercase hyphenated form.
                    // For example, an update sent with an uppercase StepID returns that id
                    // lowercased.
                    strStepID = info.TID.ToString();
                    info.ParentID = saveData.ParentID;
                    info.FstName = saveData.FstName;
                    info.SecName = saveData.SecName;
                    info.Describe = saveData.Describe;
                    info.ImgUrl = saveData.ImgUrl;
                    info.Remark = saveData.Remark;
                    // Only a new node gets defaults: sort 0, IsCreateRoom 0, and IsLock 1 for a
                    // root (no ParentID) but 0 for a child. The update branch sets none of these
                    // three fields.
                    if (string.IsNullOrEmpty(saveData.StepID))
                    {
                        info.sort = 0;
                        if (string.IsNullOrEmpty(saveData.ParentID))
                        {
                            info.IsLock = 1;
                        }
                        else
                        {
                            info.IsLock = 0;
                        }
                        info.IsCreateRoom = 0;
                        dao.Create(info, trans);
                    }
                    else
                    {
                        dao.UpdateNotNull(info, trans);
                    }
                    // Commit runs only after the write returns. strStepID is returned only when
                    // the try block completes.
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rollback is attempted only while the connection is still open. The
                    // OperationExpection's code and message are then rethrown as an APIException,
                    // so callers see an API error and not the DAO's exception type.
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strStepID;
        }
        /// <summary>
        /// Deletes one tree node by id in its own transaction. Only the id is set on the entity
        /// handed to Delete, and the result is an empty string rather than the deleted id.
        /// </summary>
        public object DeleteStep(APIRequest<CwCloudRP> pRequest)
        {

            string stepID = pRequest.Parameters.StepID;
            string strStepID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS85_CwStepTreeDAO dao = new MS85_CwStepTreeDAO(CurrentUserInfo);
                    MS85_CwStepTreeInfo info = new MS85_CwStepTreeInfo();
                    info.TID = Guid.Parse(stepID);
                    dao.Delete(info, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strStepID;
        }
        /// <summary>
        /// Sets one node's IsLock to the request's integer. That value is 0 when IsLock is omitted,
        /// because CwCloudRP.IsLock is a non-nullable int. Returns an empty string.
        /// </summary>
        public object LockOrNotStep(APIRequest<CwCloudRP> pRequest)
        {
            string stepID = pRequest.Parameters.StepID;
            int isLock = pRequest.Parameters.IsLock;
            string strStepID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS85_CwStepTreeDAO dao = new MS85_CwStepTreeDAO(CurrentUserInfo);
                    MS85_CwStepTreeInfo info = new MS85_CwStepTreeInfo();
                    info.TID = Guid.Parse(stepID);
                    info.IsLock = isLock;
                    dao.UpdateNotNull(info, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strStepID;
        }
        /// <summary>
        /// Writes the request's Sort onto this one node only; sibling sort values are not changed.
        /// Sort is 0 when omitted, and the method returns an empty string.
        /// </summary>
        public object SortStep(APIRequest<CwCloudRP> pRequest)
        {
            string stepID = pRequest.Parameters.StepID;
            int sort = pRequest.Parameters.Sort;
            string strStepID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS85_CwStepTreeDAO dao = new MS85_CwStepTreeDAO(CurrentUserInfo);
                    MS85_CwStepTreeInfo info = new MS85_CwStepTreeInfo();
                    info.TID = Guid.Parse(stepID);
                    info.sort = sort;
                    dao.UpdateNotNull(info, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strStepID;
        }
        /// <summary>
        /// Marks a tree node as having a classroom by setting IsCreateRoom to 1; no classroom row
        /// is created here. Returns the node id in normalized lowercase Guid form.
        /// </summary>
        public object CreateCwRoom(APIRequest<CwCloudRP> pRequest)
        {
            string stepID = pRequest.Parameters.StepID;
          
            string strStepID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS85_CwStepTreeDAO dao = new MS85_CwStepTreeDAO(CurrentUserInfo);
                    MS85_CwStepTreeInfo info = new MS85_CwStepTreeInfo();
                    info.TID = Guid.Parse(stepID);
                    strStepID = info.TID.ToString();
                    info.IsCreateRoom = 1;
                    dao.UpdateNotNull(info, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strStepID;
        }

        /// <summary>
        /// Creates or updates a classroom and returns its id. When the classroom is bound to a
        /// model that has rows, its detail rows are replaced with a copy of that model's rows, all
        /// in one transaction.
        /// </summary>
        public object SaveCwRoom(APIRequest<CwCloudRP> pRequest)
        {
            SaveCwRoom saveData = pRequest.Parameters.SaveCwRoom;
            DataTable dtCwModelDtl = new DataTable();
            // The model's rows are read before the transaction opens, through a separate DAO call.
            // With no CwModelID the table stays an empty DataTable without columns, so the copy
            // step below is skipped.
            if (!string.IsNullOrEmpty(saveData.CwModelID))
            {
                dtCwModelDtl = new CwCloudDAO(CurrentUserInfo).GetCwModelForSync(saveData.CwModelID).Tables[0];
            }

            string strRoomID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS86_DecClassroomDAO dao = new MS86_DecClassroomDAO(CurrentUserInfo);
                    MS86_DecClassroomInfo info = new MS86_DecClassroomInfo();
                    if (!string.IsNullOrEmpty(saveData.CwID))
                    {
                        info.TID = Guid.Parse(saveData.CwID);
                    }
                    else
                    {
                        info.TID = Guid.NewGuid();
                    }
                    // The id string is fixed before any write, so DeleteOldCw and every detail
                    // row's RoomID use the same value as the classroom.
                    strRoomID = info.TID.ToString();
                    info.TreeID = saveData.TreeID;
                    info.Title = saveData.Title;
                    info.PannelType = saveData.PannelType;
                    info.CwType = saveData.CwType;
                    info.CwModelID = saveData.CwModelID;
                    info.CwModelEdNo = saveData.CwModelEdNo;
                    info.Remark = saveData.Remark;
                    // A new classroom starts with sort 0 and IsLock 0; the update branch sets
                    // neither.
                    if (string.IsNullOrEmpty(saveData.CwID))
                    {
                        info.sort = 0;
                        info.IsLock = 0;
                        dao.Create(info, trans);
                    }
                    else
                    {
                        dao.UpdateNotNull(info, trans);
                    }
                    // Details are rebuilt only when the model returned rows, and DeleteOldCw is
                    // called for this classroom before the copies are inserted. With no model, or
                    // a model with zero rows, both the delete and the copy are skipped, so
                    // existing details stay.
                    if (dtCwModelDtl.Rows.Count > 0)
                    {
                        new CwCloudDAO(CurrentUserInfo).DeleteOldCw(strRoomID, trans);
                        TS86_01_ClassroomCwDetailDAO roomCwDaoDtl = new TS86_01_ClassroomCwDetailDAO(CurrentUserInfo);
                        TS86_01_ClassroomCwDetailInfo roomInfoDtl = new TS86_01_ClassroomCwDetailInfo();
                        int i = 0;
                        foreach (DataRow row in dtCwModelDtl.Rows)
                        {
                            // Sort follows the model's row order starting at 1: three model rows
                            // become details with sort 1, 2 and 3.
                            i++;

                            roomInfoDtl = new TS86_01_ClassroomCwDetailInfo();
                            // Each copy gets a fresh id and points at this classroom through
                            // RoomID, while ModelID takes the source row's ModelID column.
                            roomInfoDtl.TID = Guid.NewGuid();
                            roomInfoDtl.RoomID = strRoomID;
                            roomInfoDtl.ModelID = row["ModelID"].ToString();
                            roomInfoDtl.Title = row["Title"].ToString();
                            roomInfoDtl.Describe = row["Describe"].ToString();
                            roomInfoDtl.ImgUrl = row["ImgUrl"].ToString();
                            roomInfoDtl.FileUrl = row["FileUrl"].ToString();
                            roomInfoDtl.FileName = row["FileName"].ToString();
                            roomInfoDtl.PKType = row["PKType"].ToString();
                            roomInfoDtl.PKMode = row["PKMode"].ToString();
                            roomInfoDtl.TestCode = row["TestCode"].ToString();
                            roomInfoDtl.sort = i;
                            roomInfoDtl.RM1 = row["RM1"].ToString();
                            roomInfoDtl.RM2 = row["RM2"].ToString();
                            roomInfoDtl.RM3 = row["RM3"].ToString();
                            roomInfoDtl.RM4 = row["RM4"].ToString();
                            roomCwDaoDtl.Create(roomInfoDtl, trans);
                        }
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strRoomID;
        }
        /// <summary>
        /// Saves an AI-type classroom whose single detail row comes from the request instead of a
        /// model. Unlike SaveCwRoom, it never sets CwModelID or CwModelEdNo.
        /// </summary>
        public object SaveCwRoomAISec(APIRequest<CwCloudRP> pRequest)
        {
            SaveCwRoom saveData = pRequest.Parameters.SaveCwRoom;
            string strRoomID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS86_DecClassroomDAO dao = new MS86_DecClassroomDAO(CurrentUserInfo);
                    MS86_DecClassroomInfo info = new MS86_DecClassroomInfo();
                    if (!string.IsNullOrEmpty(saveData.CwID))
                    {
                        info.TID = Guid.Parse(saveData.CwID);
                    }
                    else
                    {
                        info.TID = Guid.NewGuid();
                    }
                    strRoomID = info.TID.ToString();
                    info.TreeID = saveData.TreeID;
                    info.Title = saveData.Title;
                    info.PannelType = saveData.PannelType;
                    info.CwType = saveData.CwType;
                    info.Remark = saveData.Remark;
                    if (string.IsNullOrEmpty(saveData.CwID))
                    {
                        info.sort = 0;
                        info.IsLock = 0;
                        dao.Create(info, trans);
                    }
                    else
                    {
                        dao.UpdateNotNull(info, trans);
                    }
                    // DeleteOldCw runs before the insert on every save, even for a new classroom,
                    // and then exactly one detail row with sort 0 is created.
                    new CwCloudDAO(CurrentUserInfo).DeleteOldCw(strRoomID, trans);
                    TS86_01_ClassroomCwDetailDAO roomCwDaoDtl = new TS86_01_ClassroomCwDetailDAO(CurrentUserInfo);
                    TS86_01_ClassroomCwDetailInfo roomInfoDtl = new TS86_01_ClassroomCwDetailInfo();

                    // The detail row takes the title, image, PK settings, TestCode and RM1 to RM4
                    // from the request. ModelID, Describe and the file fields are not set.
                    roomInfoDtl = new TS86_01_ClassroomCwDetailInfo();
                    roomInfoDtl.TID = Guid.NewGuid();
                    roomInfoDtl.RoomID = strRoomID;
                    roomInfoDtl.Title = saveData.Title;
                    roomInfoDtl.ImgUrl = saveData.ImgUrl;
                    roomInfoDtl.PKType = saveData.PKType;
                    roomInfoDtl.PKMode = saveData.PKMode;
                    roomInfoDtl.TestCode = saveData.TestCode;
                    roomInfoDtl.sort = 0;
                    roomInfoDtl.RM1 = saveData.RM1;
                    roomInfoDtl.RM2 = saveData.RM2;
                    roomInfoDtl.RM3 = saveData.RM3;
                    roomInfoDtl.RM4 = saveData.RM4;
                    roomCwDaoDtl.Create(roomInfoDtl, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strRoomID;
        }
        /// <summary>
        /// Deletes a classroom and then calls DeleteOldCw for its details in the same transaction.
        /// Both are committed together only when both calls return. Returns an empty string.
        /// </summary>
        public object DeleteCwRoom(APIRequest<CwCloudRP> pRequest)
        {

            string cwID = pRequest.Parameters.CwID;
            string strRoomID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS86_DecClassroomDAO dao = new MS86_DecClassroomDAO(CurrentUserInfo);
                    MS86_DecClassroomInfo info = new MS86_DecClassroomInfo();
                    info.TID = Guid.Parse(cwID);
                    dao.Delete(info, trans);
                    new CwCloudDAO(CurrentUserInfo).DeleteOldCw(info.TID.ToString(), trans);
                    trans.Commit();

                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strRoomID;
        }
        /// <summary>
        /// Sets one classroom's IsLock to the request's integer, which is 0 when omitted. Returns
        /// an empty string.
        /// </summary>
        public object LockOrNotCwRoom(APIRequest<CwCloudRP> pRequest)
        {
            string cwID = pRequest.Parameters.CwID;
            int isLock = pRequest.Parameters.IsLock;
            string strCWID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS86_DecClassroomDAO dao = new MS86_DecClassroomDAO(CurrentUserInfo);
                    MS86_DecClassroomInfo info = new MS86_DecClassroomInfo();
                    info.TID = Guid.Parse(cwID);
                    info.IsLock = isLock;
                    dao.UpdateNotNull(info, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strCWID;
        }
        /// <summary>
        /// Writes the request's Sort onto this one classroom only; other classrooms keep their sort
        /// values. Returns an empty string.
        /// </summary>
        public object SortCwRoom(APIRequest<CwCloudRP> pRequest)
        {
            string cwID = pRequest.Parameters.CwID;
            int sort = pRequest.Parameters.Sort;
            string strCWID = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS86_DecClassroomDAO dao = new MS86_DecClassroomDAO(CurrentUserInfo);
                    MS86_DecClassroomInfo info = new MS86_DecClassroomInfo();
                    info.TID = Guid.Parse(cwID);
                    info.sort = sort;
                    dao.UpdateNotNull(info, trans);
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == System.Data.ConnectionState.Open)
                    {
                        //回滚事务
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
            return strCWID;
        }
    }
}
