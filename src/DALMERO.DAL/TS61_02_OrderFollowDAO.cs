/*
 * Gives table access to TS61_02_OrderFollowInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 在线订单跟进记录 DAO
    /// </summary>
    public class TS61_02_OrderFollowDAO : BaseTableDAO<TS61_02_OrderFollowInfo>
    {
        public TS61_02_OrderFollowDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
