using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 人员的会员开通 DAO
    /// </summary>
    public class MS62_Person_ResourcesDAO : BaseTableDAO<MS62_Person_ResourcesInfo>
    {
        public MS62_Person_ResourcesDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
