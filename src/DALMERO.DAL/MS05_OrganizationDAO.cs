/*
 * Applies the generic table DAO to MS05_OrganizationInfo, so it reads and writes table
 * MS05_Organization, adding nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学校部门 DAO
    /// </summary>
    public class MS05_OrganizationDAO : BaseTableDAO<MS05_OrganizationInfo>
    {
        public MS05_OrganizationDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
