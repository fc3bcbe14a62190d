/*
 * Binds the generic table DAO to MS37_SchoolStageInfo, so it reads and writes table
 * MS37_SchoolStage, adding nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 校区阶段 DAO
    /// </summary>
    public class MS37_SchoolStageDAO : BaseTableDAO<MS37_SchoolStageInfo>
    {
        public MS37_SchoolStageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
