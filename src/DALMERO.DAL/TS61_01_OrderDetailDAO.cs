/*
 * Gives table access to TS61_01_OrderDetailInfo records through BaseTableDAO, adding a bulk delete
 * of one order's detail rows inside a caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 在线订单明细 DAO
    /// </summary>
    public class TS61_01_OrderDetailDAO : BaseTableDAO<TS61_01_OrderDetailInfo>
    {
        public TS61_01_OrderDetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 在线订单（Sale.OnlineOrder）
        /// <summary>
        /// 删除订单的全部明细
        /// </summary>
        public void DeleteByOrderID(string pOrderID, IDbTransaction pTran)
        {
            // Filters on OrderID alone, with no SchoolID term, and runs in pTran so it commits or
            // rolls back with the caller's other steps.
            DeleteWhere("OrderID=@OrderID", new Dictionary<string, object> { { "OrderID", pOrderID } }, pTran);
        }
        #endregion
    }
}
