/*
 * Gives table access to TS18_01_Person_HelpInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 好友的助力 DAO
    /// </summary>
    public class TS18_01_Person_HelpDAO : BaseTableDAO<TS18_01_Person_HelpInfo>
    {
        public TS18_01_Person_HelpDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
