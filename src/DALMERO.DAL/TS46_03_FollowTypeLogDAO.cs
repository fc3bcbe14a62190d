/*
 * Gives table access to TS46_03_FollowTypeLogInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 跟进状态日志 DAO
    /// </summary>
    public class TS46_03_FollowTypeLogDAO : BaseTableDAO<TS46_03_FollowTypeLogInfo>
    {
        public TS46_03_FollowTypeLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
