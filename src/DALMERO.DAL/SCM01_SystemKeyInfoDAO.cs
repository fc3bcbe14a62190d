/*
 * Table access to SCM01_SystemKeyInfoInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 系统键值字典 DAO
    /// </summary>
    public class SCM01_SystemKeyInfoDAO : BaseTableDAO<SCM01_SystemKeyInfoInfo>
    {
        public SCM01_SystemKeyInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
