using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 网上订单 DAO
    /// </summary>
    public class MS61_OrderOnlineDAO : BaseTableDAO<MS61_OrderOnlineInfo>
    {
        public MS61_OrderOnlineDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
