/*
 * Binds the generic table DAO to MS44_SchoolCostDetailInfo; rows live in table
 * MS44_SchoolCostDetail, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 费用日志 DAO
    /// </summary>
    public class MS44_SchoolCostDetailDAO : BaseTableDAO<MS44_SchoolCostDetailInfo>
    {
        public MS44_SchoolCostDetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
