/*
 * Binds the generic table DAO to MS33_DoLaudInfo, so it reads and writes table MS33_DoLaud, adding
 * nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 点赞 DAO
    /// </summary>
    public class MS33_DoLaudDAO : BaseTableDAO<MS33_DoLaudInfo>
    {
        public MS33_DoLaudDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
