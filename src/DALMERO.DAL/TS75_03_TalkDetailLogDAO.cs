/*
 * Binds BaseTableDAO to TS75_03_TalkDetailLogInfo and adds no members; the constructor only passes
 * user info on.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 口语作答 DAO
    /// </summary>
    public class TS75_03_TalkDetailLogDAO : BaseTableDAO<TS75_03_TalkDetailLogInfo>
    {
        public TS75_03_TalkDetailLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
