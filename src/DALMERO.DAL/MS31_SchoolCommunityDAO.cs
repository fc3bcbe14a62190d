/*
 * Binds the generic table DAO to MS31_SchoolCommunityInfo; rows live in table
 * MS31_SchoolCommunity, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 微社区帖子 DAO
    /// </summary>
    public class MS31_SchoolCommunityDAO : BaseTableDAO<MS31_SchoolCommunityInfo>
    {
        public MS31_SchoolCommunityDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
