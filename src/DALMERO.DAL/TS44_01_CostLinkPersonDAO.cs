/*
 * Gives table access to TS44_01_CostLinkPersonInfo records through BaseTableDAO, adding a bulk
 * delete of one cost entry's linked people inside a caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 费用日志关联人员 DAO
    /// </summary>
    public class TS44_01_CostLinkPersonDAO : BaseTableDAO<TS44_01_CostLinkPersonInfo>
    {
        public TS44_01_CostLinkPersonDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除费用日志的全部关联人员
        /// </summary>
        public void DeleteByCostID(string pCostID, IDbTransaction pTran)
        {
            // SchoolID comes from CurrentUserInfo, not from the caller, so only rows of the
            // current user's school with this CostID are deleted.
            DeleteWhere("SchoolID=@SchoolID and CostID=@CostID",
                new Dictionary<string, object> { { "SchoolID", CurrentUserInfo.SchoolID }, { "CostID", pCostID } }, pTran);
        }
    }
}
