/*
 * Binds the generic table DAO to MS16_WeChat_Consult_LogInfo, so its table is
 * MS16_WeChat_Consult_Log; no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 活动报名（咨询） DAO
    /// </summary>
    public class MS16_WeChat_Consult_LogDAO : BaseTableDAO<MS16_WeChat_Consult_LogInfo>
    {
        public MS16_WeChat_Consult_LogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
