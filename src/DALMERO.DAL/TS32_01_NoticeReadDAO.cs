/*
 * Gives table access to TS32_01_NoticeReadInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 通知查看记录 DAO
    /// </summary>
    public class TS32_01_NoticeReadDAO : BaseTableDAO<TS32_01_NoticeReadInfo>
    {
        public TS32_01_NoticeReadDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
