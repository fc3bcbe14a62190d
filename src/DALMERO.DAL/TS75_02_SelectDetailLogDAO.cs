/*
 * Binds BaseTableDAO to TS75_02_SelectDetailLogInfo and adds no members; the constructor only
 * passes user info on.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 选择题作答 DAO
    /// </summary>
    public class TS75_02_SelectDetailLogDAO : BaseTableDAO<TS75_02_SelectDetailLogInfo>
    {
        public TS75_02_SelectDetailLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
