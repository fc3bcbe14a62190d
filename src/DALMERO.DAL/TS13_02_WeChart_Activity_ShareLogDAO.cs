/*
 * Table access to TS13_02_WeChart_Activity_ShareLogInfo records, using only the operations
 * inherited from BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 活动分享记录 DAO
    /// </summary>
    public class TS13_02_WeChart_Activity_ShareLogDAO : BaseTableDAO<TS13_02_WeChart_Activity_ShareLogInfo>
    {
        public TS13_02_WeChart_Activity_ShareLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
