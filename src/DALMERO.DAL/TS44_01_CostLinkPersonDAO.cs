using System;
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
            ExecuteNonQuery(@"update TS44_01_CostLinkPerson set IsDelete=1,LastUpdateDateTime=@Now,LastUpdatePersonID=@PersonID
                where SchoolID=@SchoolID and CostID=@CostID and IsDelete=0",
                new { Now = DateTime.Now, CurrentUserInfo.PersonID, CurrentUserInfo.SchoolID, CostID = pCostID }, pTran);
        }
    }
}
