/*
 * Binds the generic table DAO to MS38_SchoolServerLogInfo; rows live in table
 * MS38_SchoolServerLog, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 校区服务日志 DAO
    /// </summary>
    public class MS38_SchoolServerLogDAO : BaseTableDAO<MS38_SchoolServerLogInfo>
    {
        public MS38_SchoolServerLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
