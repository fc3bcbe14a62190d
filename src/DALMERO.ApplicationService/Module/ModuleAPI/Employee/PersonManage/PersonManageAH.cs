/*
 * Serves the person-management API calls. ProcessRequest reads the Behavior of the current user
 * info and routes the request either to the paged employee list or to the photo save. It then
 * wraps the returned object in a PersonManageRD. The list goes through EmployeeManageBLL, while
 * the save writes straight to the person DAO inside a transaction opened from the same user info.
 */
using System;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
using DALMERO.DAL.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.PersonManage
{
    public class PersonManageAH : BaseActionHandler<PersonManageRP, PersonManageRD>
    {
        protected override PersonManageRD ProcessRequest(APIRequest<PersonManageRP> pRequest)
        {
            // Stays null for any Behavior that matches neither case, so the response then carries
            // null Datas rather than an error.
            object result = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetEmployeeList":
                    result = GetEmployeeList(pRequest);
                    break;
                case "SavePersonInfo":
                    result = SavePersonInfo(pRequest);
                    break;
            }
            PersonManageRD rd = new PersonManageRD();
            rd.Datas = result;

            return rd;
        }
        public object GetEmployeeList(APIRequest<PersonManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrganizationID = pRequest.Parameters.OrganizationID;
            string OrderBy = pRequest.Parameters.OrderBy;
            EmployeeManageBLL bll = new EmployeeManageBLL(this.CurrentUserInfo);
            var result = bll.GetEmployeeList(PageIndex,PageNum,OrganizationID,OrderBy);
            // Reads the first table as the page of rows, and the first cell of the second table as
            // the total count, sent as a string.
            return new
            {
                Table = result.Tables[0],
                TotalCount = result.Tables[1].Rows[0][0].ToString()
            };
        }

        public object SavePersonInfo(APIRequest<PersonManageRP> pRequest)
        {
            var pInfo = pRequest.Parameters.SaveData;
            string personID = "";
            IDbTransaction trans = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    DALMERO.DAL.MS07_CMSPersonInfoDAO dal = new DALMERO.DAL.MS07_CMSPersonInfoDAO(this.CurrentUserInfo);
                    // Only TID and PhotoUrl are set on the entity. TID comes from Guid.Parse, so a
                    // PersonID that is not GUID text throws before any write.
                    dal.UpdateNotNull(new MS07_CMSPersonInfoInfo { TID = Guid.Parse(pInfo.PersonID), PhotoUrl = pInfo.ImgUrl }, trans);
                    personID = pInfo.PersonID;
                    trans.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return personID;
        }
    }
}
