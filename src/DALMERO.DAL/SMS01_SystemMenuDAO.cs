/*
 * Table access to SMS01_SystemMenuInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 系统菜单 DAO
    /// </summary>
    public class SMS01_SystemMenuDAO : BaseTableDAO<SMS01_SystemMenuInfo>
    {
        public SMS01_SystemMenuDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
