using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 人员与部门 DAO
    /// </summary>
    public class EmployeeManageDAO : BaseDAO
    {
        public EmployeeManageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 系统部门树：Tables[0] 部门（OrgID, OrgName），Tables[1] 下级部门（OrgID, OrgName, ParentID）
        /// </summary>
        public DataSet GetOrgForSysTree()
        {
            return ExecuteDataSet(@"select TID as OrgID,OrgName from SMS05_Organization where IsDelete=0 and Level='2' order by sort
                select TID as OrgID,OrgName,ParentID from SMS05_Organization where IsDelete=0 and Level='3' order by sort");
        }

        #region 会员开通（资源订单）
        /// <summary>
        /// 本校某类人员（教师会员、学生会员）的会员开通：TID、PersonID、NextPayDate
        /// </summary>
        public DataSet GetActivateByPerson(string pPType)
        {
            return ExecuteDataSet(@"select TID,PersonID,NextPayDate,IsRenew from MS62_Person_Resources
                where SchoolID=@SchoolID and IsDelete=0 and PType=@PType order by NextPayDate desc", new { CurrentUserInfo.SchoolID, PType = pPType ?? "" });
        }
        #endregion
    }
}
