/*
 * Serves cost-management API calls. The behavior name in the current user context picks one
 * handler. Read handlers return what CostBLL yields. Write handlers create, update or delete cost
 * types, cost templates, cost log entries and cost-to-person links through the DAO classes, all
 * inside one transaction from TransactionHelper, and turn an OperationExpection into an
 * APIException after rolling back. Each handler's return value becomes CostManageRD.Datas, so the
 * client gets a table, an anonymous object, an id string or an EmptyResponseData depending on the
 * behavior.
 */
using System;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Cost.CostManage
{
    public class CostManageAH : BaseActionHandler<CostManageRP, CostManageRD>
    {
        protected override CostManageRD ProcessRequest(APIRequest<CostManageRP> pRequest)
        {
            object responseData = null;

            // The switch is keyed on CurrentUserInfo.Behavior, not on the request parameters. A
            // behavior name not listed here leaves responseData null, and the response is still
            // returned with Datas null.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetTypeList":
                    responseData = GetTypeList(pRequest);
                    break;
                case "GetModelList":
                    responseData = GetModelList(pRequest);
                    break;
                case "GetCostDetailList":
                    responseData = GetCostDetailList(pRequest);
                    break;
                case "SaveCostType":
                    responseData = SaveCostType(pRequest);
                    break;
                case "DeleteCostType":
                    responseData = DeleteCostType(pRequest);
                    break;
                case "SaveCostModel":
                    responseData = SaveCostModel(pRequest);
                    break;
                case "DeleteCostModel":
                    responseData = DeleteCostModel(pRequest);
                    break;
                case "SaveCostDetail":
                    responseData = SaveCostDetail(pRequest);
                    break;
                case "DeleteCostDetail":
                    responseData = DeleteCostDetail(pRequest);
                    break;
                case "CostLinkPerson":
                    responseData = CostLinkPerson(pRequest);
                    break;
            }

            // Every branch, an unmatched one included, ends in this same wrapper, so handlers only
            // decide what goes into Datas.
            return new CostManageRD
            {

                Datas = responseData
            };
        }

        /// <summary>
        /// 获取费用类型列表
        /// </summary>
        public object GetTypeList(APIRequest<CostManageRP> pRequest)
        {
            // Returns CostBLL.GetTypeList's result as it is, while GetModelList below unwraps a
            // DataSet to its first table.
            return new CostBLL(CurrentUserInfo).GetTypeList();
        }

        /// <summary>
        /// 获取费用列表
        /// </summary>
        public object GetModelList(APIRequest<CostManageRP> pRequest)
        {
            // Only Tables[0] is sent back; other tables in the DataSet are not included.
            return new CostBLL(CurrentUserInfo).GetModelList().Tables[0];
        }

        /// <summary>
        /// 获取费用日志列表
        /// </summary>
        public object GetCostDetailList(APIRequest<CostManageRP> pRequest)
        {
            #region  参数
            // The date filter, paging values, type filter and sort key are passed unchanged to
            // CostBLL with no range or null check here, so an int never set in the request arrives
            // as 0.
            string labelDate = pRequest.Parameters.LabelDate;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int typeID = pRequest.Parameters.TypeID;
            string sortType = pRequest.Parameters.SortType;
            #endregion

            DataSet ds = new CostBLL(CurrentUserInfo).GetCostDetailList(labelDate, pageIndex, pageNum, typeID, sortType);
            // Expects the page of log rows in Tables[0] and a single total in the first cell of
            // Tables[1], sent as a string. An empty second table would make Rows[0] throw
            // IndexOutOfRangeException.
            return new
            {
                listInfo = ds.Tables[0],
                totalMoney = ds.Tables[1].Rows[0][0].ToString(),
            };
        }

        /// <summary>
        /// 保存费用类型信息
        /// </summary>
        public object SaveCostType(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // TypeID doubles as the mode switch: 0 creates a new type, and any other value renames
            // the stored type with that number.
            SaveType saveData = pRequest.Parameters.SaveType;
            #endregion

            MS45_SchoolCostTypeDAO dao = new MS45_SchoolCostTypeDAO(CurrentUserInfo);
            MS45_SchoolCostTypeInfo objinfo = new MS45_SchoolCostTypeInfo();
            if (saveData.TypeID != 0)
            {
                // Loads the stored record so that only TypeName is changed before the update.
                objinfo = dao.GetByTypeID(saveData.TypeID);
                objinfo.TypeName = saveData.TypeName;
            }
            else
            {
                // New type numbers are assigned here, not by the database. They are one above the
                // maximum from GetMaxCostTypeNo, so a maximum of 7 gives 8. When the query returns
                // no row the number is 1.
                DataTable dt = new CostBLL(CurrentUserInfo).GetMaxCostTypeNo();
                int maxTypeID = 0;
                if (dt.Rows.Count > 0)
                {                    
                    maxTypeID = Convert.ToInt32(dt.Rows[0][0]) + 1;
                }
                else
                {
                    maxTypeID++;
                }

                // A new record gets a fresh Guid as TID besides its numeric TypeID. This file
                // finds types by TypeID through GetByTypeID, not by TID.
                objinfo.TID = Guid.NewGuid();
                objinfo.TypeID = maxTypeID;
                objinfo.TypeName = saveData.TypeName;
            }

            #region 使用事务的方式保存
            // The using block disposes the transaction's connection when it exits, after the
            // finally has disposed the transaction, whether the block succeeded or failed.
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    // This repeats the TypeID test above so that a loaded record is updated and a
                    // newly built one is created. Changing one test without the other would pair a
                    // record with the wrong write.
                    if (saveData.TypeID != 0)
                    {
                        dao.UpdateNotNull(objinfo, trans);
                    }
                    else
                    {                        
                        dao.Create(objinfo, trans);
                    }
                    trans.Commit();
                }
                #region catch与finally
                catch (OperationExpection ex)
                {
                    // Rolls back only while the connection is still open, then rethrows as
                    // APIException with the DAO error's code and message. Other exception types
                    // skip this block and propagate as they are, and finally and using still
                    // dispose.
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Runs on every path, even after the dispose in the catch block, so the
                    // transaction is released before the using block disposes its connection.
                    trans.Dispose();
                }
                #endregion
            }
            #endregion
            return new EmptyResponseData();
        }

        /// <summary>
        /// 删除费用类型信息
        /// </summary>
        public object DeleteCostType(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // A TypeID of 0 skips the lookup and the delete, so the transaction commits with no
            // change.
            int typeID = pRequest.Parameters.TypeID;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS45_SchoolCostTypeDAO dao = new MS45_SchoolCostTypeDAO(CurrentUserInfo);
                    MS45_SchoolCostTypeInfo objinfo = new MS45_SchoolCostTypeInfo();
                    if (typeID != 0)
                    {
                        // The type is found by its numeric TypeID, then deleted as an entity
                        // inside the transaction.
                        objinfo = dao.GetByTypeID(typeID);
                        dao.Delete(objinfo, trans);
                    }

                    trans.Commit();
                }
                #region catch与finally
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
                #endregion
            }
            #endregion
            return new EmptyResponseData();
        }

        /// <summary>
        /// 保存费用模板信息
        /// </summary>
        public object SaveCostModel(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // Filled with the template's TID only after the write, so a successful call returns
            // the id of the saved row.
            string modelTID = "";
            SaveModelData saveData = pRequest.Parameters.SaveModelData;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS43_SchoolCostModelDAO dao = new MS43_SchoolCostModelDAO(CurrentUserInfo);
                    MS43_SchoolCostModelInfo objinfo = new MS43_SchoolCostModelInfo();
                    // A null or empty TID means a new template with a fresh Guid. Any other value
                    // goes through Guid.Parse, which throws FormatException for non-Guid text, and
                    // that exception is not the type caught below.
                    if (saveData.TID != "" && saveData.TID != null)
                    {
                        objinfo = dao.GetByID(Guid.Parse(saveData.TID));
                    }
                    else
                    {
                        objinfo.TID = Guid.NewGuid();
                    }

                    // The editable fields are set from the request on both paths; the nullable
                    // CostType and CostMoney may be null here.
                    objinfo.CostMoney = saveData.CostMoney;
                    objinfo.CostName = saveData.CostName;
                    objinfo.CostType = saveData.CostType;
                    objinfo.Remark = saveData.Remark;

                    if (saveData.TID != "" && saveData.TID != null)
                    {
                        dao.UpdateNotNull(objinfo, trans);
                    }
                    else
                    {
                        dao.Create(objinfo, trans);
                    }

                    // This is the new Guid on create or the stored TID on update, and it becomes
                    // the response, so the client can refer to the template it just saved.
                    modelTID = objinfo.TID.ToString();

                    trans.Commit();
                }
                #region catch与finally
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
                #endregion
            }
            #endregion
            return modelTID;
        }

        /// <summary>
        /// 删除费用模板信息
        /// </summary>
        public object DeleteCostModel(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // An empty or null ModelTID, or one whose template GetByID does not return, commits
            // without deleting. The null check keeps a missing template from reaching Delete.
            string modelTID = pRequest.Parameters.ModelTID;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS43_SchoolCostModelDAO dao = new MS43_SchoolCostModelDAO(CurrentUserInfo);
                    MS43_SchoolCostModelInfo objinfo = new MS43_SchoolCostModelInfo();
                    if (modelTID != "" && modelTID != null)
                    {
                        objinfo = dao.GetByID(Guid.Parse(modelTID));
                        if (objinfo != null)
                        {
                            dao.Delete(objinfo, trans);
                        }
                    }

                    trans.Commit();
                }
                #region catch与finally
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
                #endregion
            }
            #endregion
            return new EmptyResponseData();
        }

        /// <summary>
        /// 保存费用日志
        /// </summary>
        public object SaveCostDetail(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // As in SaveCostModel, costTID gets the saved log entry's TID and is returned as the
            // response.
            string costTID = "";
            SaveDetailData saveData = pRequest.Parameters.SaveDetailData;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    #region 保存情况信息
                    MS44_SchoolCostDetailDAO dao = new MS44_SchoolCostDetailDAO(CurrentUserInfo);
                    MS44_SchoolCostDetailInfo objinfo = new MS44_SchoolCostDetailInfo();

                    // Same create-or-update choice as SaveCostModel: a null or empty TID creates
                    // an entry with a new Guid, and anything else must parse as a Guid and is
                    // loaded.
                    if (saveData.TID != "" && saveData.TID != null)
                    {
                        objinfo = dao.GetByID(Guid.Parse(saveData.TID));
                    }
                    else
                    {
                        objinfo.TID = Guid.NewGuid();
                    }

                    objinfo.LabelDate = saveData.LabelDate;
                    objinfo.CostName = saveData.CostName;
                    objinfo.CostType = saveData.CostType;
                    // IsOrlModel is written as 0 on every save through this method, for new and
                    // updated entries alike.
                    objinfo.IsOrlModel = 0;
                    objinfo.CostMoney = saveData.CostMoney;
                    objinfo.Remark = saveData.Remark;

                    if (saveData.TID != "" && saveData.TID != null)
                    {
                        dao.UpdateNotNull(objinfo, trans);
                    }
                    else
                    {
                        dao.Create(objinfo, trans);
                    }

                    costTID = objinfo.TID.ToString();

                    trans.Commit();
                    #endregion
                }
                #region catch与finally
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
                #endregion
            }
            #endregion
            return costTID;

        }

        /// <summary>
        /// 删除费用日志
        /// </summary>
        public object DeleteCostDetail(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // A null or empty CostTID commits an empty transaction. Otherwise the entry is loaded
            // by its parsed Guid and deleted.
            string costTID = pRequest.Parameters.CostTID;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS44_SchoolCostDetailDAO dao = new MS44_SchoolCostDetailDAO(CurrentUserInfo);
                    MS44_SchoolCostDetailInfo objinfo = new MS44_SchoolCostDetailInfo();
                    if (costTID != "" && costTID != null)
                    {
                        objinfo = dao.GetByID(Guid.Parse(costTID));
                        dao.Delete(objinfo, trans);
                    }

                    trans.Commit();
                }
                #region catch与finally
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
                #endregion
            }
            #endregion
            return new EmptyResponseData();
        }

        /// <summary>
        /// 费用日志关联人员
        /// </summary>
        public object CostLinkPerson(APIRequest<CostManageRP> pRequest)
        {
            #region 参数
            // Replaces the whole person list of one cost log entry: existing links are removed
            // first, then one link row is added for each id.
            SaveLink saveData = pRequest.Parameters.SaveLink;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    TS44_01_CostLinkPersonDAO dao = new TS44_01_CostLinkPersonDAO(CurrentUserInfo);
                    TS44_01_CostLinkPersonInfo objinfo = new TS44_01_CostLinkPersonInfo();
                    if (saveData.CostTID != "")
                    {
                        // Deleting before inserting makes this a full replacement, so sending the
                        // same list twice leaves one set of links rather than duplicates. An empty
                        // ListPersonID just clears the links.
                        dao.DeleteByCostID(saveData.CostTID, trans);
                        if (saveData.ListPersonID != "")
                        {
                            // Ids are split on commas without trimming. For example, "p1,p2" adds
                            // rows with PersonID p1 and p2, while "p1, p2" keeps the leading space
                            // in the second id, and an empty element between two commas is
                            // inserted too.
                            foreach (var item in saveData.ListPersonID.Split(','))
                            {
                                // One entity instance is reused across iterations, so a fresh TID
                                // is set each time before Create to give every row its own key.
                                objinfo.TID = Guid.NewGuid();
                                objinfo.CostID = saveData.CostTID;
                                objinfo.PersonID = item;
                                dao.Create(objinfo, trans);
                            }
                        }
                    }
                    
                    // The delete and all the inserts commit together, so a handled failure in any
                    // insert also rolls back the delete.
                    trans.Commit();
                }
                #region catch与finally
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
                #endregion
            }
            #endregion
            return new EmptyResponseData();
        }
    }
}
