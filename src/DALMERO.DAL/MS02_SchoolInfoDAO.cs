/*
 * Applies the shared table DAO operations to MS02_SchoolInfoInfo, whose table resolves to
 * MS02_SchoolInfo, adding nothing else.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学校 DAO
    /// </summary>
    public class MS02_SchoolInfoDAO : BaseTableDAO<MS02_SchoolInfoInfo>
    {
        public MS02_SchoolInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
