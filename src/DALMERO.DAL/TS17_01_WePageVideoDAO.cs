/*
 * Gives table access to TS17_01_WePageVideoInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 首页视频 DAO
    /// </summary>
    public class TS17_01_WePageVideoDAO : BaseTableDAO<TS17_01_WePageVideoInfo>
    {
        public TS17_01_WePageVideoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
