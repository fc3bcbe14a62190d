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
    }
}
