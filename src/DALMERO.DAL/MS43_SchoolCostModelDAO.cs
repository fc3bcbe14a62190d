/*
 * Binds the generic table DAO to MS43_SchoolCostModelInfo, so it reads and writes table
 * MS43_SchoolCostModel, adding nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 费用模板 DAO
    /// </summary>
    public class MS43_SchoolCostModelDAO : BaseTableDAO<MS43_SchoolCostModelInfo>
    {
        public MS43_SchoolCostModelDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
