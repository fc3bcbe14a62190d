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
            string labelDate = pRequest.Parameters.OrganizationID;
            int 页索引 = pRequest.Parameters.PageIndex;
            int 页记录数量 = pRequest.Parameters.PageNum;
            #endregion

            return new EmployeeManageBLL(CurrentUserInfo).GetGroupListInfo().Tables[0];
        }

        /// <summary>
        /// 获取群组详情
        /// </summary>
        public object GetGroupDetailInfo(APIRequest<DtGroupRP> pRequest)
        {
            string groupID = pRequest.Parameters.GroupID;
            return new EmployeeManageBLL(CurrentUserInfo).GetGroupDetailInfo(groupID).Tables[0];
        }

        /// <summary>
        /// 获取群组详情修改
        /// </summary>
        public object GetGroupDetailForUpdate(APIRequest<DtGroupRP> pRequest)
        {
            string groupID = pRequest.Parameters.GroupID;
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
                    MS42_DepartmentGroupInfo objinfo = new MS42_DepartmentGroupInfo();
                    MS42_DepartmentGroupInfo infoByID;
                    TS42_01_GroupMemberDAO ts42_01_dao = new TS42_01_GroupMemberDAO(CurrentUserInfo);
                    #region 群组基本信息
                    if (saveData.TID != "" && saveData.TID != null)
                    {
                        infoByID = dao.GetByID(Guid.Parse(saveData.TID));
                    }
                    else
                    {
                        infoByID = null;
                    }
                    if (infoByID != null)
                    {
                        objinfo = infoByID;
                    }
                    else
                    {
                        objinfo.TID = Guid.NewGuid();
                    }
                    objinfo.ManagePersonID = saveData.ManagePersonID;
                    objinfo.Remark = saveData.Remark;
                    objinfo.GroupType = saveData.GroupType;
                    objinfo.HeadImgUrl = saveData.HeadImgUrl;
                    objinfo.GroupName = saveData.GroupName;
                    if (infoByID != null)
                    {
                        dao.UpdateNotNull(objinfo, trans);
                        //先删除群成员信息
                        ts42_01_dao.DeleteByGroupID(objinfo.TID.ToString(), trans);
                    }
                    else
                    {
                        dao.Create(objinfo, trans);
                    }
                    #endregion

                    #region 群组成员信息
                    if (!string.IsNullOrEmpty(saveData.ListPersonID))
                    {                        
                        TS42_01_GroupMemberInfo ts42_01_objinfo = new TS42_01_GroupMemberInfo();
                        string[] pers = saveData.ListPersonID.Split(',');
                        foreach(var item in pers)
                        {
                            ts42_01_objinfo = new TS42_01_GroupMemberInfo();
                            ts42_01_objinfo.TID = Guid.NewGuid();
                            ts42_01_objinfo.GroupID = objinfo.TID.ToString();
                            ts42_01_objinfo.PersonID = item;
                            ts42_01_dao.Create(ts42_01_objinfo, trans);
                        }
                       
                    }
                    #endregion

                    groupID = objinfo.TID.ToString();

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
            return groupID;
        }
        /// <summary>
        /// 删除群组
        /// </summary>
        public object DeleteGroup(APIRequest<DtGroupRP> pRequest)
        {
            #region 参数
            string groupID = pRequest.Parameters.GroupID;
            #endregion

            #region 使用事务的方式保存
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    MS42_DepartmentGroupDAO dao = new MS42_DepartmentGroupDAO(CurrentUserInfo);
                    MS42_DepartmentGroupInfo objinfo = new MS42_DepartmentGroupInfo();
                    MS42_DepartmentGroupInfo infoByID;
                    TS42_01_GroupMemberDAO ts42_01_dao = new TS42_01_GroupMemberDAO(CurrentUserInfo);
                    #region info字段
                    if (!string.IsNullOrEmpty(groupID))
                    {
                        infoByID = dao.GetByID(Guid.Parse(groupID));
                    }
                    else
                    {
                        infoByID = null;
                    }
                    if (infoByID != null)
                    {
                        objinfo = infoByID;
                    }
                    if (infoByID != null)
                    {
                        dao.Delete(objinfo, trans);
                        //删除多对多群组成员表
                        ts42_01_dao.DeleteByGroupID(objinfo.TID.ToString(), trans);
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

                return new EmptyResponseData();
            }
            #endregion
        }
       
    }
}
