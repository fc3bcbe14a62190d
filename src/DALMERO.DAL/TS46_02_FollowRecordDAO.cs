/*
 * Gives table access to TS46_02_FollowRecordInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 跟进记录 DAO
    /// </summary>
    public class TS46_02_FollowRecordDAO : BaseTableDAO<TS46_02_FollowRecordInfo>
    {
        public TS46_02_FollowRecordDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
