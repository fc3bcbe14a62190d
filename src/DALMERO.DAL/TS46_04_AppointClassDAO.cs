/*
 * Gives table access to TS46_04_AppointClassInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试听约课 DAO
    /// </summary>
    public class TS46_04_AppointClassDAO : BaseTableDAO<TS46_04_AppointClassInfo>
    {
        public TS46_04_AppointClassDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
