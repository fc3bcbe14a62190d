/*
 * Serves department-group API calls. The behavior name in the current user context picks one
 * handler. Read handlers pass ids to EmployeeManageBLL and return its tables, and the two write
 * handlers save or delete a group together with its member rows. Group rows and member rows go
 * through separate DAOs but share one transaction, so a group and its member list are committed or
 * discarded together. Each handler's return value becomes DtGroupRD.Datas.
 */
using System;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.DtGroup
{
    public class DtGroupAH : BaseActionHandler<DtGroupRP, DtGroupRD>
    {
        protected override DtGroupRD ProcessRequest(APIRequest<DtGroupRP> pRequest)
        {
            object responseData = null;
            
            // Behavior names not matched here leave Datas null. GetGroupList, GetGroupDetail and
            // GetDetailForUpdate map to methods with other names, so searching for a method name
            // will not find its behavior string.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetOrganizationList":
                    responseData = GetOrganizationList(pRequest);
                    break;
                case "GetChildOrgList":
                    responseData = GetChildOrgList(pRequest);
                    break;
                case "GetPersonList":
                    responseData = GetPersonList(pRequest);
                    break;
                case "GetGroupList":
                    responseData = GetGroupListInfo(pRequest);
                    break;
                case "GetGroupDetail":
                    responseData = GetGroupDetailInfo(pRequest);
                    break;
                case "GetDetailForUpdate":
                    responseData = GetGroupDetailForUpdate(pRequest);
                    break;
                case "SaveGroup":
                    responseData = SaveGroup(pRequest);
                    break;
                case "DeleteGroup":
                    responseData = DeleteGroup(pRequest);
                    break;
            }

            return new DtGroupRD
            {

                Datas = responseData
            };
        }

        /// <summary>
        /// 获取部门列表
        /// </summary>
        public object GetOrganizationList(APIRequest<DtGroupRP> pRequest)
        {
            // Both organization lookups take nothing from the request and return only the first
            // table of the DataSet the BLL returns.
            return new EmployeeManageBLL(CurrentUserInfo).GetOrganizationList().Tables[0];
        }

        /// <summary>
        /// 获取子部门列表
        /// </summary>
        public object GetChildOrgList(APIRequest<DtGroupRP> pRequest)
        {
            return new EmployeeManageBLL(CurrentUserInfo).GetChildOrgList().Tables[0];
        }

        /// <summary>
        /// 获取不属于当前部门用户的列表
        /// </summary>
        public object GetPersonList(APIRequest<DtGroupRP> pRequest)
        {
            #region 参数
            // OrganizationID and ManagePersonID go straight to GetPersonNotInGroup with no null or
            // format check.
            string organizationID = pRequest.Parameters.OrganizationID;
            string managePersonID = pRequest.Parameters.ManagePersonID;
            #endregion

            return new EmployeeManageBLL(CurrentUserInfo).GetPersonNotInGroup(organizationID, managePersonID).Tables[0];
        }
        /// <summary>
        /// 获取群组列表
        /// </summary>
        public object GetGroupListInfo(APIRequest<DtGroupRP> pRequest)
        {
            #region  参数
            string organizationID = pRequest.Parameters.OrganizationID;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            #endregion

            return new EmployeeManageBLL(CurrentUserInfo).GetGroupListInfo().Tables[0];
        }

        /// <summary>
        /// 获取群组详情
        /// </summary>
        public object GetGroupDetailInfo(APIRequest<DtGroupRP> pRequest)
        {
            // The group id string is passed on unchecked, and only Tables[0] of the result is
            // returned.
            string groupID = pRequest.Parameters.GroupID;
            return new EmployeeManageBLL(CurrentUserInfo).GetGroupDetailInfo(groupID).Tables[0];
        }

        /// <summary>
        /// 获取群组详情修改
        /// </summary>
        public object GetGroupDetailForUpdate(APIRequest<DtGroupRP> pRequest)
        {
            string groupID = pRequest.Parameters.GroupID;
            // Expects the group rows in Tables[0] and its members in Tables[1]; both are returned
            // side by side in one object.
            DataSet ds = new EmployeeManageBLL(CurrentUserInfo).GetGroupDetailForUpdate(groupID);
            return new
            {
                groupList = ds.Tables[0],
                memberList = ds.Tables[1]
            };
        }

        /// <summary>
        /// 保存群组
        /// </summary>
        public object SaveGroup(APIRequest<DtGroupRP> pRequest)
        {
            #region 参数
            // groupID stays empty until the writes succeed, then holds the saved group's TID,
            // which is the response.
            SaveData saveData = pRequest.Parameters.SaveData;
            string groupID = "";
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    #region 保存情况信息
                    MS42_DepartmentGroupDAO dao = new MS42_DepartmentGroupDAO(CurrentUserInfo);
                    MS42_DepartmentGroupInfo group = new MS42_DepartmentGroupInfo();
                    MS42_DepartmentGroupInfo existing;
                    TS42_01_GroupMemberDAO memberDAO = new TS42_01_GroupMemberDAO(CurrentUserInfo);
                    #region 群组基本信息
                    // A group counts as existing only when TID is non-empty and GetByID returns a
                    // record. A TID that parses but yields null falls through to create with a new
                    // Guid, so the id the client sent is not kept.
                    if (saveData.TID != "" && saveData.TID != null)
                    {
                        existing = dao.GetByID(Guid.Parse(saveData.TID));
                    }
                    else
                    {
                        existing = null;
                    }
                    if (existing != null)
                    {
                        group = existing;
                    }
                    else
                    {
                        group.TID = Guid.NewGuid();
                    }
                    // These five fields are set from the request on both the create path and the
                    // update path.
                    group.ManagePersonID = saveData.ManagePersonID;
                    group.Remark = saveData.Remark;
                    group.GroupType = saveData.GroupType;
                    group.HeadImgUrl = saveData.HeadImgUrl;
                    group.GroupName = saveData.GroupName;
                    if (existing != null)
                    {
                        // On update the member rows are deleted right after the group row is
                        // updated, so the loop below rebuilds the membership from scratch. A new
                        // group has no members yet and skips the delete.
                        dao.UpdateNotNull(group, trans);
                        //先删除群成员信息
                        memberDAO.DeleteByGroupID(group.TID.ToString(), trans);
                    }
                    else
                    {
                        dao.Create(group, trans);
                    }
                    #endregion

                    #region 群组成员信息
                    // With a null or empty ListPersonID no members are inserted, which leaves an
                    // updated group with no members at all.
                    if (!string.IsNullOrEmpty(saveData.ListPersonID))
                    {                        
                        TS42_01_GroupMemberInfo member = new TS42_01_GroupMemberInfo();
                        // Ids are split on commas without trimming: "a,b,c" creates three member
                        // rows, each with a new TID and the group's TID as GroupID.
                        string[] personIDs = saveData.ListPersonID.Split(',');
                        foreach(var personID in personIDs)
                        {
                            member = new TS42_01_GroupMemberInfo();
                            member.TID = Guid.NewGuid();
                            member.GroupID = group.TID.ToString();
                            member.PersonID = personID;
                            memberDAO.Create(member, trans);
                        }
                       
                    }
                    #endregion

                    groupID = group.TID.ToString();

                    // The group write, the member delete and all member inserts commit together
                    // here.
                    trans.Commit();
                    #endregion
                }
                #region catch与finally
                catch (OperationExpection ex)
                {
                    // Same recovery as the other handlers: roll back while the connection is open,
                    // then rethrow the error's code and message as APIException. Finally and using
                    // dispose the transaction and the connection on every path.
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
            return groupID;
        }
        /// <summary>
        /// 删除群组
        /// </summary>
        public object DeleteGroup(APIRequest<DtGroupRP> pRequest)
        {
            #region 参数
            // An empty groupID, or one for which GetByID returns null, deletes nothing and commits
            // an empty transaction. A non-empty value that is not a Guid makes Guid.Parse throw.
            string groupID = pRequest.Parameters.GroupID;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS42_DepartmentGroupDAO dao = new MS42_DepartmentGroupDAO(CurrentUserInfo);
                    MS42_DepartmentGroupInfo group = new MS42_DepartmentGroupInfo();
                    MS42_DepartmentGroupInfo existing;
                    TS42_01_GroupMemberDAO memberDAO = new TS42_01_GroupMemberDAO(CurrentUserInfo);
                    #region info字段
                    if (!string.IsNullOrEmpty(groupID))
                    {
                        existing = dao.GetByID(Guid.Parse(groupID));
                    }
                    else
                    {
                        existing = null;
                    }
                    if (existing != null)
                    {
                        group = existing;
                    }
                    if (existing != null)
                    {
                        // The group row and its member rows are removed in the same transaction,
                        // so after commit neither remains without the other.
                        dao.Delete(group, trans);
                        //删除多对多群组成员表
                        memberDAO.DeleteByGroupID(group.TID.ToString(), trans);
                    }
                    #endregion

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

                // The response is built inside the using block, after the finally has disposed the
                // transaction. The connection is disposed as the return leaves the block.
                return new EmptyResponseData();
            }
            #endregion
        }
       
    }
}
