/*
 * Binds the generic table DAO to MS14_WeChat_InActivity_LogInfo, which maps to table
 * MS14_WeChat_InActivity_Log, with nothing added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 活动参与记录 DAO
    /// </summary>
    public class MS14_WeChat_InActivity_LogDAO : BaseTableDAO<MS14_WeChat_InActivity_LogInfo>
    {
        public MS14_WeChat_InActivity_LogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
