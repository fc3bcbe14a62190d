/*
 * Gives table access to TS17_02_FrontPageBannerInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 首页轮播图 DAO
    /// </summary>
    public class TS17_02_FrontPageBannerDAO : BaseTableDAO<TS17_02_FrontPageBannerInfo>
    {
        public TS17_02_FrontPageBannerDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
