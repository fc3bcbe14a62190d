/*
 * Gives table access to TS46_05_AppointClass_CallBackInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试听回访 DAO
    /// </summary>
    public class TS46_05_AppointClass_CallBackDAO : BaseTableDAO<TS46_05_AppointClass_CallBackInfo>
    {
        public TS46_05_AppointClass_CallBackDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
