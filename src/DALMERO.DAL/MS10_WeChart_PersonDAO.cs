using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 小程序用户（粉丝） DAO
    /// </summary>
    public class MS10_WeChart_PersonDAO : BaseTableDAO<MS10_WeChart_PersonInfo>
    {
        public MS10_WeChart_PersonDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
