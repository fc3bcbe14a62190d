/*
 * Binds the generic table DAO to MS42_DepartmentGroupInfo, so it reads and writes table
 * MS42_DepartmentGroup, adding nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 部门群组 DAO
    /// </summary>
    public class MS42_DepartmentGroupDAO : BaseTableDAO<MS42_DepartmentGroupInfo>
    {
        public MS42_DepartmentGroupDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
