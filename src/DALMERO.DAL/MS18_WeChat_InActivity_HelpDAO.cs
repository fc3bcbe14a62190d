/*
 * Binds the generic table DAO to MS18_WeChat_InActivity_HelpInfo, which maps to table
 * MS18_WeChat_InActivity_Help, with nothing added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 卡片活动的助力 DAO
    /// </summary>
    public class MS18_WeChat_InActivity_HelpDAO : BaseTableDAO<MS18_WeChat_InActivity_HelpInfo>
    {
        public MS18_WeChat_InActivity_HelpDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
