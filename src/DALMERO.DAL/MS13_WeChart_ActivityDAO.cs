/*
 * Binds the generic table DAO to MS13_WeChart_ActivityInfo, giving soft-deleting insert, update
 * and select on table MS13_WeChart_Activity.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 小程序活动（含活动模板） DAO
    /// </summary>
    public class MS13_WeChart_ActivityDAO : BaseTableDAO<MS13_WeChart_ActivityInfo>
    {
        public MS13_WeChart_ActivityDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
