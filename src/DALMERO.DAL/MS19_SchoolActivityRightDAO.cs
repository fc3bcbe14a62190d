/*
 * Binds the generic table DAO to MS19_SchoolActivityRightInfo; rows live in table
 * MS19_SchoolActivityRight, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学校购买的活动模板使用权 DAO
    /// </summary>
    public class MS19_SchoolActivityRightDAO : BaseTableDAO<MS19_SchoolActivityRightInfo>
    {
        public MS19_SchoolActivityRightDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
