using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 网上订单明细 DAO
    /// </summary>
    public class TS61_01_OrderDetailDAO : BaseTableDAO<TS61_01_OrderDetailInfo>
    {
        public TS61_01_OrderDetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除订单的全部明细
        /// </summary>
        public void DeleteByOrderID(string pOrderID, IDbTransaction pTran)
        {
            DeleteWhere("SchoolID=@SchoolID and OrderID=@OrderID",
                new Dictionary<string, object> { { "SchoolID", CurrentUserInfo.SchoolID }, { "OrderID", pOrderID } }, pTran);
        }
    }
}
