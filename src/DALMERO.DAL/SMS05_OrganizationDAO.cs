/*
 * Table access to SMS05_OrganizationInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 系统部门 DAO
    /// </summary>
    public class SMS05_OrganizationDAO : BaseTableDAO<SMS05_OrganizationInfo>
    {
        public SMS05_OrganizationDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
